/*
 * Plays the co-op shield invader boss's scripted entrance: the entity drops onto the boss-room
 * floor, waits, hops, lands again, and then replaces itself with a real B_ShieldInvader_COOP.
 * Update runs a phase counter from 0 to 4, and introTimer is reset on each phase change and used
 * only for the one timed wait. The floor for every landing test is BossRoom_MaxY, which starts at
 * 9999, so SetBossRoomDimensions has to run before the fall ends somewhere sensible. The entity is
 * invincible and ignores collisions, and its three hitboxes are moved far away on every update.
 */
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    public class B_ShieldInvader_COOP_Intro : E_InvaderBase
    {
        public B_ShieldInvader_COOP_Intro()
        {
            alwaysUpdate = true;
            ignoreAllCollisions = true;
            invincible = true;

            collidesWithEntities = false;
            collidesWithTiles = false;
            collidesWithPassThruTiles = true;
        }

        #region "Invader Settings"
        //BOSS ROOM GETTERS / SETTERS
        private int bossRoom_MaxX = 9999, bossRoom_MaxY = 9999, bossRoom_MinX, bossRoom_MinY;
        public int BossRoom_MinX { get { return bossRoom_MinX; } }
        public int BossRoom_MaxX { get { return bossRoom_MaxX; } }
        public int BossRoom_MinY { get { return bossRoom_MinY; } }
        public int BossRoom_MaxY { get { return bossRoom_MaxY; } }
        /// <summary>
        /// The midpoint is truncated to int: min 100 and max 301 give Lerp 200.5, which returns
        /// 200.
        /// </summary>
        public int BossRoom_CenterX { get {return (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f); } }
        public int BossRoom_CenterY { get {return (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f); } }
        public int BossRoom_Width { get { return BossRoom_MaxX - BossRoom_MinX; } }
        public int BossRoom_Height { get { return BossRoom_MaxY - BossRoom_MinY; } }
        /// <summary>
        /// Arguments are min-X, max-X, min-Y, max-Y, stored as given with no check that each min is
        /// below its max.
        /// </summary>
        public virtual void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            bossRoom_MinX = minX;
            bossRoom_MaxX = maxX;
            bossRoom_MinY = minY;
            bossRoom_MaxY = maxY;
        }
        #endregion
        #region "Intro Phase"
        private int introPhase;
        private float introTimer;
        #endregion

        #region "Initialize/Update"
        //INIT
        public override void Initialize()
        {
            // Resetting the phase makes a reinitialised entity start again from the fall.
            introPhase = 0;
            introTimer = 0;

            // The loadout is set before base.Initialize, so it is in place while the base
            // initialisation runs.
            HeadType = InvaderHeadType.Default;
            WeaponType = InvaderWeaponType.RocketLauncher;
            BackpackType = InvaderBackpackType.Shield;

            base.Initialize();
            
            // Assigned after base.Initialize, so this weight is the one in effect afterwards,
            // whatever the base sets.
            weight = 4;
        }
        //UPDATE
        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();
            if (introPhase == 0)
            {
                // Velocity is zeroed so the fall comes only from the direct position change below.
                Velocity = Vector2.Zero;

                genericAnimate(elapsedTimeMilliseconds, 2, 1, 1, 12);

                // Falls 32 px per update, scaled by time speed: a TimeSpeed of 0.5 gives 16 px.
                center.Y += 32 * MIRIZOTimeEngine.TimeSpeed;

                // The 32 px steps can carry the bottom edge past the floor by up to one step, and
                // the snap below corrects this.
                if (MaxY > BossRoom_MaxY)
                {
                    // The sound is placed 75% of the way from the invader toward the camera
                    // centre.
                    MIRIZOAudioEngine.PlaySound("Invader Land", Vector2.Lerp(Center, Game1.Camera.Center, 0.75f));
                    Game1.Camera.Shake(24, 0.975f);

                    // Puts the bottom edge on the floor: with a floor at 800 and a height of 96,
                    // the centre goes to 752.
                    center.Y = BossRoom_MaxY - Height / 2;

                    MIRIZOParticleEngine.GetInstance().Make_DustCloud(new Vector2(MinX, MaxY), new Vector2(-9, 0), true);
                    MIRIZOParticleEngine.GetInstance().Make_DustCloud(new Vector2(Center.X - 16, MaxY), new Vector2(-3, 0));
                    MIRIZOParticleEngine.GetInstance().Make_DustCloud(new Vector2(Center.X + 16, MaxY), new Vector2(4f, 0));
                    MIRIZOParticleEngine.GetInstance().Make_DustCloud(new Vector2(MaxX, MaxY), new Vector2(8, 0), true);

                    genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12);

                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 1)
            {
                Velocity = Vector2.Zero;

                genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12);

                // The entity is re-pinned on every update so nothing moves it off the floor during
                // the 600 ms wait.
                center.Y = BossRoom_MaxY - Height / 2;

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 600)
                {
                    // Velocity was zeroed at the top of this branch, so only the vertical
                    // component is set, giving a straight upward hop.
                    velocity.Y = -16f;
                    MIRIZOAudioEngine.PlaySound("Invader Jump", Center);

                    genericAnimate(elapsedTimeMilliseconds, 2,  0, 0, 12);

                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 2)
            {
                // Velocity is not zeroed in this phase. The frame depends on vertical speed: above
                // 6 upward shows frame 0, above 6 downward shows frame 1, and near the apex shows
                // frame 2.
                if (velocity.Y < -6)
                {
                    genericAnimate(elapsedTimeMilliseconds, 2, 0, 0, 12);
                }
                else if (velocity.Y > 6)
                {
                    genericAnimate(elapsedTimeMilliseconds, 2, 1, 1, 12);
                }
                else
                {
                    genericAnimate(elapsedTimeMilliseconds, 2, 2, 2, 12);
                }

                // The test is strict, so a bottom edge resting exactly on the floor, as it does at
                // take-off, does not count as landing.
                if (MaxY > BossRoom_MaxY)
                {
                    center.Y = BossRoom_MaxY - Height / 2;

                    Velocity = Vector2.Zero;

                    genericAnimate(elapsedTimeMilliseconds, 0, 0, 4, 12);

                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 3)
            {
                // This phase lasts exactly one update: it shows the landing frame and advances
                // unconditionally.
                Velocity = Vector2.Zero;

                genericAnimate(elapsedTimeMilliseconds, 3, 4, 5, 12);

                center.Y = BossRoom_MaxY - Height / 2;

                introPhase++;
                introTimer = 0;
            }
            else if (introPhase == 4)
            {
                //Ends intro phase
                Velocity = Vector2.Zero;

                genericAnimate(elapsedTimeMilliseconds, 3, 4, 5, 12);

                center.Y = BossRoom_MaxY - Height / 2;

                // The boss is created at the same centre with zero velocity and takes the current
                // frame and facing, so the swap is not visible. It also gets the same room bounds
                // and colour before registration.
                B_ShieldInvader_COOP Boss = MIRIZOEntityEngine.MakeGenericEntity<B_ShieldInvader_COOP>(Center, Velocity);
                Boss.AssumeAnimation(animFrameBodyX, animFrameBodyY, isFacingRight);
                Boss.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                Boss.InvaderColour = InvaderColour;
                MIRIZOBossEngine.GetInstance().RegisterBoss(Boss);

                // The rest of Update still runs on this final update.
                alive = false;
            }

            // Facing changes only when the player's centre is fully past one side. While the
            // player is within the invader's horizontal span, the previous facing is kept.
            if (Game1.Player.Center.X < MinX)
            {
                isFacingRight = false;
            }
            if (Game1.Player.Center.X > MaxX)
            {
                isFacingRight = true;
            }
            animate_arm_defaultRotation();
            animate_head_lookForward();
            base.Update(elapsedTimeMilliseconds);

            // Done after base.Update, so every update ends with all three hitboxes at (-9999,
            // -9999).
            hb_T.Teleport(new Vector2(-9999));
            hb_M.Teleport(new Vector2(-9999));
            hb_B.Teleport(new Vector2(-9999));
        }
        #endregion
    }
}
