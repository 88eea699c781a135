/*
 * Plays the scripted entrance of the shield invader boss as a small state machine, then swaps
 * itself for the real boss. Each Update runs one phase chosen by introPhase: fall onto the room
 * floor, crouch for 600 ms, jump and land again, hold a squat for one update, then spawn and
 * register a B_ShieldInvader and mark this entity dead. SetBossRoomDimensions must be called
 * before the first Update, because every phase measures the floor from BossRoom_MaxY. Until then
 * the room spans 0 to 9999 on both axes.
 */
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class B_ShieldInvader_Intro : E_InvaderBase
    {
        #region FIELDS
        /// <summary>
        /// Room bounds in world units. The spawned boss receives them unchanged in phase 4.
        /// </summary>
        private int bossRoom_MinX;
        private int bossRoom_MaxX = 9999;
        private int bossRoom_MinY;
        private int bossRoom_MaxY = 9999;

        /// <summary>
        /// Milliseconds spent in the current phase. It is reset to zero on every phase change.
        /// </summary>
        private float introTimer;
        private int introPhase;
        #endregion

        public B_ShieldInvader_Intro()
        {
            alwaysUpdate = true;
            ignoreAllCollisions = true;
            invincible = true;

            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        #region PROPERTIES
        public int BossRoom_MinX { get { return bossRoom_MinX; } }
        public int BossRoom_MaxX { get { return bossRoom_MaxX; } }
        public int BossRoom_MinY { get { return bossRoom_MinY; } }
        public int BossRoom_MaxY { get { return bossRoom_MaxY; } }

        /// <summary>
        /// Midpoint of the horizontal bounds, truncated by the int cast. For example, 100 and 301
        /// give 200.5, which becomes 200.
        /// </summary>
        public int BossRoom_CenterX { get { return (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f); } }
        public int BossRoom_CenterY { get { return (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f); } }
        public int BossRoom_Width { get { return BossRoom_MaxX - BossRoom_MinX; } }
        public int BossRoom_Height { get { return BossRoom_MaxY - BossRoom_MinY; } }
        #endregion

        #region METHODS
        public virtual void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            this.bossRoom_MinX = minX;
            this.bossRoom_MaxX = maxX;
            this.bossRoom_MinY = minY;
            this.bossRoom_MaxY = maxY;
        }

        public override void Initialize()
        {
            this.introPhase = 0;
            this.introTimer = 0f;

            HeadType = InvaderHeadType.Default;
            WeaponType = InvaderWeaponType.RocketLauncher;
            BackpackType = InvaderBackpackType.Shield;

            // weight is assigned after base.Initialize so that this value wins over anything the
            // base sets.
            base.Initialize();

            weight = 4f;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            // PHASE 0: Fall into the room.
            #region PHASE 0
            if (introPhase == 0)
            {
                Velocity = Vector2.Zero;
                genericAnimate(elapsedTimeMilliseconds, 2, 1, 1, 12f);

                // The fall moves the position directly by 32 units per update, scaled by
                // MIRIZOTimeEngine.TimeSpeed, with velocity held at zero.
                center.Y += 32 * MIRIZOTimeEngine.TimeSpeed;

                // Landing is detected once the bottom edge passes the floor. The next line snaps
                // the center back so the bottom sits exactly on BossRoom_MaxY.
                if (MaxY > BossRoom_MaxY)
                {
                    MIRIZOAudioEngine.PlaySound("Invader Land", Vector2.Lerp(Center, Game1.Camera.Center, 0.75f));
                    Game1.Camera.Shake(24f, 0.975f);
                    this.center.Y = BossRoom_MaxY - Height / 2;

                    // Four dust clouds are spread from the left edge to the right edge. Their
                    // velocities point outward, so the outer ones move faster.
                    MIRIZOParticleEngine.GetInstance().Make_DustCloud(new Vector2(MinX, MaxY), new Vector2(-9f, 0f), true);
                    MIRIZOParticleEngine.GetInstance().Make_DustCloud(new Vector2(Center.X - 16f, MaxY), new Vector2(-3f, 0f));
                    MIRIZOParticleEngine.GetInstance().Make_DustCloud(new Vector2(Center.X + 16f, MaxY), new Vector2(4f, 0f));
                    MIRIZOParticleEngine.GetInstance().Make_DustCloud(new Vector2(MaxX, MaxY), new Vector2(8f, 0f), true);

                    genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12f);

                    introPhase++;
                    introTimer = 0f;
                }
            }
            #endregion

            // PHASE 1: Squat for 0.6 seconds before jumping.
            #region PHASE 1
            else if (introPhase == 1)
            {
                Velocity = Vector2.Zero;
                genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12f);

                this.center.Y = BossRoom_MaxY - Height / 2;

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 600f)
                {
                    // A negative Y velocity moves upward, so this launches the jump. The landing
                    // check in phase 2 ends the jump.
                    velocity.Y = -16f;

                    MIRIZOAudioEngine.PlaySound("Invader Jump", Center);

                    genericAnimate(elapsedTimeMilliseconds, 2, 0, 0, 12f);

                    introPhase++;
                    introTimer = 0f;
                }
            }
            #endregion

            // PHASE 2: Fly into the air and back down..
            #region PHASE 2
            else if (introPhase == 2)
            {
                // Picks the frame from vertical speed. Rising faster than 6 shows frame 0, falling
                // faster than 6 shows frame 1, and anything between shows frame 2.
                if (velocity.Y < -6f)
                    genericAnimate(elapsedTimeMilliseconds, 2, 0, 0, 12f);
                else if (velocity.Y > 6f)
                    genericAnimate(elapsedTimeMilliseconds, 2, 1, 1, 12f);
                else
                    genericAnimate(elapsedTimeMilliseconds, 2, 2, 2, 12f);

                if (MaxY > BossRoom_MaxY)
                {
                    this.center.Y = BossRoom_MaxY - Height / 2;
                    Velocity = Vector2.Zero;
                    genericAnimate(elapsedTimeMilliseconds, 0, 0, 4, 12f);

                    introPhase++;
                    introTimer = 0f;
                }
            }
            #endregion

            // PHASE 3: Squat for one frame, then immediately bring in the other invader..
            #region PHASE 3
            else if (introPhase == 3)
            {
                Velocity = Vector2.Zero;
                genericAnimate(elapsedTimeMilliseconds, 3, 4, 5, 12f);

                this.center.Y = BossRoom_MaxY - Height / 2;

                // Phase 3 always advances after a single update, so the squat frame is shown
                // exactly once before the handover.
                introPhase++;
                introTimer = 0f;
            }
            #endregion

            // PHASE 4: Create the boss, and destory this intro..
            #region PHASE 4
            else if (introPhase == 4)
            {
                Velocity = Vector2.Zero;

                genericAnimate(elapsedTimeMilliseconds, 3, 4, 5, 12f);

                this.center.Y = BossRoom_MaxY - Height / 2;

                // The boss is created at the same center with the current (zero) velocity, and it
                // copies the animation frame and facing. This keeps the swap from showing a
                // visible jump.
                B_ShieldInvader boss = MIRIZOEntityEngine.MakeGenericEntity<B_ShieldInvader>(Center, Velocity);
                boss.AssumeAnimation(animFrameBodyX, animFrameBodyY, isFacingRight);
                boss.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                MIRIZOBossEngine.GetInstance().RegisterBoss(boss);

                boss.InvaderColour = this.InvaderColour;

                // introPhase is not advanced here. Setting alive to false is what ends the intro.
                alive = false;
            }
            #endregion

            #region Post Intro Phase
            // Facing only flips once the player is fully past an edge of this entity. While the
            // player stands within its horizontal span, the previous facing is kept.
            if (Game1.Player.Center.X < MinX)
                isFacingRight = false;
            if (Game1.Player.Center.X > MaxX)
                isFacingRight = true;

            animate_arm_defaultRotation();
            animate_head_lookForward();

            base.Update(elapsedTimeMilliseconds);

            // The hitboxes are moved far off-screen after base.Update. This means whatever
            // base.Update does to them is overridden for the frame, and nothing can touch them.
            hb_T.Teleport(new Vector2(-9999f));
            hb_M.Teleport(new Vector2(-9999f));
            hb_B.Teleport(new Vector2(-9999f));
            #endregion
        }
        #endregion
    }
}
