/*
 * Plays a scripted boss entrance: an invincible, non-colliding invader drops into the boss room,
 * bounces, lands, holds two poses, then spawns a real B_OfficerInvader in its place and ends
 * itself. Update steps introPhase from 0 upward; each phase fixes position and animation, then
 * advances either when the body crosses the room floor (BossRoom_MaxY) or when introTimer passes a
 * threshold. Slowed time (TimeSpeed below 1) shortens the bounce and skips both timed holds. The
 * room bounds must be set through SetBossRoomDimensions before the fall. The final phase copies
 * its animation frame, facing and bounds to the new officer and registers it with the boss engine.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Bleed_II;

namespace Bleed_II
{
    public class B_OfficerInvader_Intro : E_InvaderBase
    {
        /// <summary>
        /// Room bounds in world units; MaxY is the landing floor and MinY/CenterX place the opening
        /// explosion. MaxX and MaxY default to 9999, so without SetBossRoomDimensions the fall
        /// continues down to Y 9999.
        /// </summary>
        private int bossRoom_MinX;
        private int bossRoom_MaxX = 9999;
        private int bossRoom_MinY;
        private int bossRoom_MaxY = 9999;

        /// <summary>
        /// Milliseconds spent in the current timed phase; every phase change resets it to 0.
        /// </summary>
        private float introTimer;

        /// <summary>
        /// Entrance step: 0 falling, 1 bouncing, 2 and 3 timed holds, any higher value spawns the
        /// real boss.
        /// </summary>
        private int introPhase;


        /// <summary>
        /// With tile and entity collision off, the fall is driven by moving center.Y directly and
        /// testing MaxY against BossRoom_MaxY; the landing snap uses half of Height 154, which is
        /// 77.
        /// </summary>
        public B_OfficerInvader_Intro()
        {
            alwaysUpdate = true;
            ignoreAllCollisions = true;
            invincible = true;

            Height = 154;

            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        public int BossRoom_MinX { get { return bossRoom_MinX; } }
        public int BossRoom_MaxX { get { return bossRoom_MaxX; } }
        public int BossRoom_MinY { get { return bossRoom_MinY; } }
        public int BossRoom_MaxY { get { return bossRoom_MaxY; } }
        /// <summary>
        /// Midpoint via Lerp at 0.5, then truncated: MinX 100 and MaxX 901 give 500.5, cast to 500.
        /// </summary>
        public int BossRoom_CenterX { get { return (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f); } }
        public int BossRoom_CenterY { get { return (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f); } }
        public int BossRoom_Width { get { return BossRoom_MaxX - BossRoom_MinX; } }
        public int BossRoom_Height { get { return BossRoom_MaxY - BossRoom_MinY; } }
        /// <summary>
        /// Stored as given with no min/max ordering check; the final phase hands these same four
        /// values to the spawned officer.
        /// </summary>
        public virtual void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            bossRoom_MinX = minX;
            bossRoom_MaxX = maxX;
            bossRoom_MinY = minY;
            bossRoom_MaxY = maxY;
        }

        /// <summary>
        /// Phase and timer reset so the fall restarts from the top; the appearance fields are set
        /// before base.Initialize runs.
        /// </summary>
        public override void Initialize()
        {
            introPhase = 0;
            introTimer = 0;

            HeadType = InvaderHeadType.Beret;
            WeaponType = InvaderWeaponType.Rifle;
            BackpackType = InvaderBackpackType.None;

            base.Initialize();

            weight = 2.5f;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            if (introPhase == 0)
            {
                // trigger a big ole wind-up explosion that shakes loads everywhere
                if (this.attackTimer == 0)
                {
                    MIRIZOAudioEngine.PlaySound("Explosion Medium", this.Center, 0.8f);
                    Game1.Camera.Shake(24f, 0.95f);
                    MIRIZOParticleEngine.GetInstance().Make_Explosion(
                        new Vector2(
                            this.BossRoom_CenterX,
                            this.BossRoom_MinY + Game1.TileSize
                        ),
                        10,
                        6f,
                        false
                    );
                    this.attackTimer = 1;
                }

                // The fall ignores velocity: Velocity is zeroed and center.Y moves 28 units per
                // update scaled by TimeSpeed, so at TimeSpeed 0.5 it drops 14.
                this.Velocity = Vector2.Zero;
                this.genericAnimate(elapsedTimeMilliseconds, 0, 7, 9, 24);
                this.center.Y += 7f * 4f * MIRIZOTimeEngine.TimeSpeed;

                // On crossing the floor the body is snapped so its bottom sits on BossRoom_MaxY
                // and given an upward velocity of -16, which phase 1 plays out as a bounce.
                if (this.MaxY > BossRoom_MaxY)
                {
                    // visor slam!
                    Game1.Camera.Shake(24f, 0.975f);
                    center.Y = BossRoom_MaxY - Height / 2;
                    velocity = new Vector2(0f, -16f);
                    // Four dust clouds along the bottom edge, pushed outward: -9 and -3 to the
                    // left, 4 and 8 to the right.
                    MIRIZOParticleEngine.GetInstance().Make_DustCloud(
                        new Vector2(this.MinX, this.MaxY),
                        new Vector2(-9f, 0f),
                        true
                    );
                    MIRIZOParticleEngine.GetInstance().Make_DustCloud(
                        new Vector2(this.Center.X - 16f, this.MaxY),
                        new Vector2(-3f, 0f),
                        false
                    );
                    MIRIZOParticleEngine.GetInstance().Make_DustCloud(
                        new Vector2(this.Center.X + 16f, this.MaxY),
                        new Vector2(4f, 0f),
                        false
                    );
                    MIRIZOParticleEngine.GetInstance().Make_DustCloud(
                        new Vector2(this.MaxX, this.MaxY),
                        new Vector2(8f, 0f),
                        true
                    );

                    MIRIZOAudioEngine.PlaySound("Invader Roll", this.Center, 1);
                    // The landing sound is placed 75% of the way from the body toward the camera
                    // centre.
                    MIRIZOAudioEngine.PlaySound("Invader Land",
                        Vector2.Lerp(
                            this.Center,
                            Game1.Camera.Center,
                            0.75f
                        ),
                        1
                    );

                    introPhase++;
                    introTimer = 0;

                    // In slowed time the -16 bounce is replaced by a downward 8, so phase 1's
                    // floor test, which needs Velocity.Y above 0, can trigger without a rising
                    // part.
                    if (MIRIZOTimeEngine.TimeSpeed < 1)
                        velocity.Y = 8f;
                }
            }

            else if (introPhase == 1)
            {
                // While rising the looping animation continues; once falling, row 4 is held and
                // the column steps down every 50 ms, clamped to 0..2 (a column of 5 becomes 2 at
                // once, then 1, then 0).
                if (this.Velocity.Y < 0)
                    this.genericAnimate(elapsedTimeMilliseconds, 0, 7, 9, 24);
                else
                {
                    this.animFrameBodyY = 4;
                    this.animTimerBody += elapsedTimeMilliseconds;
                    if (this.animTimerBody >= 50)
                    {
                        this.animFrameBodyX--;
                        this.animTimerBody = 0;
                    }
                    if (this.animFrameBodyX > 2)
                        this.animFrameBodyX = 2;
                    if (this.animFrameBodyX < 0)
                        this.animFrameBodyX = 0;
                }

                // Only a downward crossing counts, so the bounce, which starts right at the floor,
                // does not land again immediately.
                if (this.Velocity.Y > 0 && this.MaxY > BossRoom_MaxY)
                {
                    // slam!
                    Game1.Camera.Shake(16f, 0.975f);
                    center.Y = BossRoom_MaxY - Height / 2;
                    this.Velocity = Vector2.Zero;
                    MIRIZOAudioEngine.PlaySound("Invader Taunt", this.Center, 1);
                    this.genericAnimate(elapsedTimeMilliseconds, 3, 4, 5, 12);

                    introPhase++;
                    introTimer = 0;
                }
            }

            else if (introPhase == 2)
            {
                this.Velocity = Vector2.Zero;
                genericAnimate(elapsedTimeMilliseconds, 3, 4, 5, 12f);
                center.Y = BossRoom_MaxY - Height / 2;


                // Slowed time skips the 800 ms hold.
                if (MIRIZOTimeEngine.TimeSpeed < 1)
                {
                    introPhase++;
                    introTimer = 0;
                }
                else
                {
                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 800)
                    {
                        introPhase++;
                        introTimer = 0;
                    }
                }
            }

            else if (introPhase == 3)
            {
                // Holds the fixed frame column 5, row 3 for 500 ms (skipped in slowed time).
                this.Velocity = Vector2.Zero;
                center.Y = BossRoom_MaxY - Height / 2;
                animFrameBodyY = 3;
                animFrameBodyX = 5;

                if (MIRIZOTimeEngine.TimeSpeed < 1)
                {
                    introPhase++;
                    introTimer = 0;
                }
                else
                {
                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 500)
                    {
                        introPhase++;
                        introTimer = 0;
                    }
                }
            }

            else
            {
                // The new officer takes this body's center, zero velocity, current frame and
                // facing, and the room bounds; alive = false then ends this entity.
                this.Velocity = Vector2.Zero;
                genericAnimate(elapsedTimeMilliseconds, 3, 4, 5, 12);
                center.Y = BossRoom_MaxY - Height / 2;

                B_OfficerInvader newOfficer = MIRIZOEntityEngine.MakeGenericEntity<B_OfficerInvader>(this.Center, this.Velocity) as B_OfficerInvader;
                newOfficer.AssumeAnimation(this.animFrameBodyX, this.animFrameBodyY, this.isFacingRight);
                newOfficer.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);
                MIRIZOBossEngine.GetInstance().RegisterBoss(newOfficer);

                this.alive = false;
            }

            // Facing flips only when the player is fully past one side of the body; between MinX
            // and MaxX the previous facing is kept.
            if (Game1.Player.Center.X < this.MinX)
            {
                this.isFacingRight = false;
            }
            if (Game1.Player.Center.X > this.MaxX)
            {
                this.isFacingRight = true;
            }
            this.animate_arm_defaultRotation();
            this.animate_head_lookForward();

            // base.Update runs first, so the three hitboxes are then moved to (-9999, -9999) on
            // every frame, after it.
            base.Update(elapsedTimeMilliseconds);
            
            hb_T.Teleport(new Vector2(-9999, -9999));
            hb_M.Teleport(new Vector2(-9999, -9999));
            hb_B.Teleport(new Vector2(-9999, -9999));
        }
    }
}
