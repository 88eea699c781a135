/*
 * Drives one flying enemy bird whose movement comes from four behaviours: flying straight right,
 * flying right then turning toward the player, steadily turning toward the player, or stopping,
 * aiming and charging. Update runs the chosen behaviour's steering and frame animation. After the
 * base update, it kills the bird when the bird leaves the room vertically or, once locked on,
 * leaves the camera view sideways. SetBehaviour, SwarmPlayer and SetBossRoomDimensions configure
 * the bird from outside, and Draw renders an exhaust sprite behind the rotated body. Dying spawns
 * either an outro entity or an explosion particle, plus debris.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class E_Sky_Bird_Swarm : Enemy
    {
        /// <summary>
        /// Update switches on this value every frame; SwarmPlayer moves a bird into Swarm and
        /// starts its warm-up timer at the same time.
        /// </summary>
        public enum BirdBehaviour
        {
            Straight,
            StraightThenHoming,
            Homing,
            Swarm,
        }

        #region Fields

        #region Assets

        Texture2D spriteSheet;

        #endregion

        /// <summary>
        /// Room bounds start as 0..9999 until SetBossRoomDimensions replaces them; Update compares
        /// Center.Y against MinY and MaxY to remove birds leaving vertically, and
        /// StraightThenHoming uses the X range.
        /// </summary>
        protected int bossRoom_MaxX = 9999;
        protected int bossRoom_MaxY = 9999;
        protected int bossRoom_MinX;
        protected int bossRoom_MinY;

        BirdBehaviour birdBehaviour;
        /// <summary>
        /// Step within the current behaviour: 0 is the approach or warm-up stage of Swarm and
        /// StraightThenHoming, and higher values are their charging or turning stage.
        /// </summary>
        int birdPhase;
        /// <summary>
        /// Milliseconds of Swarm warm-up left once the bird has come to rest; it counts down only
        /// in phase 0.
        /// </summary>
        float birdTimer;

        /// <summary>
        /// Random point the drawing wiggle eases toward; it is replaced once offsetVector gets
        /// within 1 pixel of it.
        /// </summary>
        private Vector2 targetOffsetVector = Vector2.Zero;

        /// <summary>
        /// Animation clock in milliseconds; Homing, StraightThenHoming and Swarm count it up to a
        /// frame step, Straight counts it down, and a negative value delays the next frame.
        /// </summary>
        float animTimer;
        int animFrameX;

        float exhaustAnimTimer;
        int exhaustAnimFrameX;

        /// <summary>
        /// Speed used by Straight, StraightThenHoming and Homing; Initialize rerolls it from the
        /// difficulty's min and max.
        /// </summary>
        int moveSpeed = 12;

        /// <summary>
        /// Visual jitter added only when drawing, so it never moves Center.
        /// </summary>
        Vector2 offsetVector = Vector2.Zero;

        /// <summary>
        /// Milliseconds left after touching a tile; while it is positive, GetDrawOrder returns the
        /// higher value.
        /// </summary>
        float inGroundTimer;

        #region Rotation / Lock-On

        /// <summary>
        /// 0 deg = straight up. 90 deg = right. 180 deg = down. 270 deg = left.
        /// </summary>
        float rotation_deg;

        /// <summary>
        /// Total degrees turned while homing; once this passes 250 the bird locks on and stops
        /// steering.
        /// </summary>
        float rotationTrackerDeg;
        /// <summary>
        /// Set when the bird stops steering or is committed to leaving; while it is true, leaving
        /// the camera view sideways kills the bird.
        /// </summary>
        bool lockedOn;

        #endregion

        #endregion

        #region Constructors

        public E_Sky_Bird_Swarm()
        {
            Width = 64;
            Height = 64;

            // Initialize turns tile collisions back on only in endless mode.
            collidesWithEntities = false;
            collidesWithTiles = false;

            // Initialize replaces this with the difficulty's swarm bird health.
            maxHealth = 12;

            damage = 10;
            knockback = 10;

            alwaysUpdate = true;
        }

        #endregion

        #region Methods

        #region Logic

        /// <summary>
        /// While inGroundTimer runs after a tile hit, the order value is 5250 instead of 525.
        /// </summary>
        public override int GetDrawOrder()
        {
            if (inGroundTimer > 0)
                return 5250;

            return 525;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>(@"Sprites/Enemies/enemies");

            base.loadContent();
        }

        /// <summary>
        /// Adds 180 degrees to the angle of the given vector and drops the sign. Both homing cases
        /// pass the player-to-bird offset and compare the result with Rotation_Deg, so the 180
        /// flips that direction to bird-to-player.
        /// </summary>
        float vector2ToDegrees_Special(Vector2 input)
        {
            return System.Math.Abs(MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(input)) + 180f);
        }

        public float Rotation_Deg
        {
            get { return rotation_deg; }
            // Wraps by a single 360 step, so values from -360 to 720 land in 0..360: 370 becomes
            // 10, -15 becomes 345, and exactly 360 is kept.
            set
            {
                rotation_deg = value;
                if (rotation_deg < 0) rotation_deg += 360f;
                if (rotation_deg > 360) rotation_deg -= 360f;
            }
        }

        /// <summary>
        /// Heading in radians for the rotation matrices and SpriteBatch.
        /// </summary>
        float rotationRad
        {
            get { return MathHelper.ToRadians(Rotation_Deg); }
        }

        public int BossRoom_MinX { get { return bossRoom_MinX; } }
        public int BossRoom_MaxX { get { return bossRoom_MaxX; } }
        public int BossRoom_MinY { get { return bossRoom_MinY; } }
        public int BossRoom_MaxY { get { return bossRoom_MaxY; } }
        /// <summary>
        /// Midpoint of the room; for example, MinX 1000 and MaxX 3000 give 2000.
        /// </summary>
        public int BossRoom_CenterX { get { return (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f); } }
        public int BossRoom_CenterY { get { return (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f); } }
        public int BossRoom_Width { get { return BossRoom_MaxX - BossRoom_MinX; } }
        public int BossRoom_Height { get { return BossRoom_MaxY - BossRoom_MinY; } }
        /// <summary>
        /// Only stores the four bounds; the swarm manager passes its own room with MaxY extended by
        /// eight tiles.
        /// </summary>
        public virtual void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            bossRoom_MinX = minX;
            bossRoom_MaxX = maxX;
            bossRoom_MinY = minY;
            bossRoom_MaxY = maxY;
        }

        /// <summary>
        /// StraightThenHoming is kept only when a random roll against the difficulty's
        /// _swarmChanceOfTurning succeeds; otherwise the bird flies straight and never turns.
        /// </summary>
        public void SetBehaviour(BirdBehaviour behaviour)
        {
            birdBehaviour = behaviour;
            if (birdBehaviour == BirdBehaviour.StraightThenHoming && 
                !MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(B_RedSprite._swarmChanceOfTurning)))
                birdBehaviour = BirdBehaviour.Straight;
        }

        /// <summary>
        /// Resets the heading to 90 degrees (right), clears locking, phase and timer, defaults to
        /// Homing, and rerolls health, speed and the animation start. rotationTrackerDeg is reset
        /// only here, so the 250-degree turning budget spans the bird's whole life.
        /// </summary>
        public override void Initialize()
        {
            Rotation_Deg = 90f;
            rotationTrackerDeg = 0;
            lockedOn = false;

            birdPhase = 0;
            birdTimer = 0;
            birdBehaviour = BirdBehaviour.Homing;

            maxHealth = MIRIZODifficultyEngine.GetValue(B_RedSprite._swarmBirdHealth);

            base.Initialize();

            // Starting on frame 7 with a negative timer holds that frame: Homing adds time until
            // the timer reaches 96, so the first frame change comes after about 596 to 1345 ms.
            animFrameX = 7;
            animTimer = -Game1.RandomNumber.Next(500, 1250);

            // Random.Next excludes the upper bound, so the speed ranges from the difficulty
            // minimum to one below its maximum.
            moveSpeed = Game1.RandomNumber.Next(
                MIRIZODifficultyEngine.GetValue(B_RedSprite._idleBirdMoveSpeedMin),
                MIRIZODifficultyEngine.GetValue(B_RedSprite._idleBirdMoveSpeedMax));

            inGroundTimer = 0;

            collidesWithTiles = false;

            if (GameState_Playing.IsEndlessMode)
                collidesWithTiles = true;
        }

        /// <summary>
        /// Switches the bird into the stop-aim-charge behaviour from any other behaviour, playing
        /// the turn sound and drawing a random warm-up delay from the difficulty range.
        /// </summary>
        public void SwarmPlayer()
        {
            // Repeated calls do nothing once the bird is swarming, so the warm-up timer and sound
            // are not restarted mid-charge.
            if (birdBehaviour == BirdBehaviour.Swarm)
                return;

            MIRIZOAudioEngine.PlaySound("Red Sprite Purple Bird Turn Towards Player", Center);
            birdBehaviour = BirdBehaviour.Swarm;
            lockedOn = false;
            birdPhase = 0;
            birdTimer = Game1.RandomNumber.Next(
                MIRIZODifficultyEngine.GetValue(B_RedSprite._swarmBirdWarmupMin),
                MIRIZODifficultyEngine.GetValue(B_RedSprite._swarmBirdWarmupMax));
        }

        /// <summary>
        /// The behaviour's steering first sets Velocity and Rotation_Deg, then the base update
        /// runs. After that, the removal checks, the drawing wiggle and the exhaust animation run
        /// for every behaviour.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            switch (birdBehaviour)
            {
                case BirdBehaviour.Swarm:
                    // Warm-up: each update the heading blends 10% (scaled by TimeSpeed) from its
                    // current unit direction toward the unit direction to the player, and speed
                    // bleeds off by the same factor.
                    if (birdPhase == 0)
                    {
                        Vector2 newDirection = Vector2.Lerp(
                                Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(rotationRad)),
                                MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center),
                                0.1f * MIRIZOTimeEngine.TimeSpeed);
                        Rotation_Deg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(newDirection));

                        Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        // The warm-up countdown starts only once the bird has nearly stopped,
                        // below 0.25 speed, so the total pause is the slow-down time plus the
                        // drawn delay.
                        if (Velocity.Length() < 0.25f)
                        {
                            birdTimer -= elapsedTimeMilliseconds;
                            if (birdTimer <= 0)
                            {   
                                MIRIZOAudioEngine.PlaySound("Red Sprite Purple Bird Charge at Player LOOP", Center);

                                // Launches along the final heading at unit speed; this non-zero
                                // start gives phase 1 a direction to keep while it grows the
                                // speed.
                                Velocity = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(rotationRad));
                                birdPhase++;
                                birdTimer = 0;
                            }
                        }
                    }
                    else
                    {
                        // Charge: the direction stays fixed while speed eases 6% per update toward
                        // the difficulty's swarm speed. lockedOn lets the off-screen check remove
                        // the bird when it flies past a side of the view.
                        lockedOn = true;
                        Velocity = Vector2.Lerp(Velocity,
                            MIRIZOUtility.SafeNormalize(Velocity) * MIRIZODifficultyEngine.GetValue(
                                B_RedSprite._swarmBirdMoveSpeed), 0.06f * MIRIZOTimeEngine.TimeSpeed);
                    }

                    // Flaps through frames 0..7, one step per 50 ms.
                    animTimer += elapsedTimeMilliseconds;
                    if (animTimer >= 50)
                    {
                        animFrameX++;
                        if (animFrameX > 7)
                            animFrameX = 0;

                        animTimer = 0;
                    }

                    break;
                // Straight: fixed heading of 90 degrees, flying right at moveSpeed.
                case BirdBehaviour.Straight:
                    {
                        Rotation_Deg = 90;

                        // Locks on only once past the right edge of the view, so the later
                        // off-screen check kills the bird in that same update; while it is still
                        // left of the view it is kept alive.
                        if (Center.X > Game1.Camera.ViewArea.Right)
                            lockedOn = true;
                        else
                            lockedOn = false;

                        // Gliding pattern: the timer counts down. Above 0 the bird shows frame 1;
                        // from 0 to -400 it shows a frame rolled from 0..2, rolled again while the
                        // result is 1. After that, a new 500..2499 ms hold begins.
                        animTimer -= elapsedTimeMilliseconds;
                        if (animTimer < -400)
                            animTimer = Game1.RandomNumber.Next(500, 2500);

                        if (animTimer > 0)
                        {
                            animFrameX = 1;
                        }
                        else
                        {
                            if (animFrameX == 1)
                                animFrameX = Game1.RandomNumber.Next(0, 3);
                        }

                        #region Update Velocity

                        // Unit heading vector times moveSpeed; the same form is recomputed for
                        // StraightThenHoming and Homing.
                        Velocity = MIRIZOUtility.SafeNormalize(Vector2.Transform(
                            new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg)))) * moveSpeed;

                        #endregion
                    }
                    break;
                case BirdBehaviour.StraightThenHoming:
                    // The approach phase flies right with the same gliding animation as Straight.
                    if (birdPhase == 0)
                    {
                        Rotation_Deg = 90;
                        lockedOn = false;

                        // The bird starts turning once it is past three quarters of the room's
                        // width and more than 256 pixels right of the player; with a room of
                        // 0..4000, it must be beyond X 3000.
                        if (Center.X > MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.75f))
                            if (Center.X > PlayerTarget.Center.X + 256)
                            {
                                birdPhase++;
                                birdTimer = 0;
                            }

                        animTimer -= elapsedTimeMilliseconds;
                        if (animTimer < -400)
                            animTimer = Game1.RandomNumber.Next(500, 2500);

                        if (animTimer > 0)
                        {
                            animFrameX = 1;
                        }
                        else
                        {
                            if (animFrameX == 1)
                                animFrameX = Game1.RandomNumber.Next(0, 3);
                        }
                    }
                    else
                    {
                        if (!lockedOn)
                        {
                            // Turn phase: steers 1.5 degrees per update, scaled by TimeSpeed,
                            // toward the player until within 15 degrees, then snaps to the target
                            // and locks on.
                            float currentDeg = Rotation_Deg;
                            float targetDeg = vector2ToDegrees_Special(Center - PlayerTarget.Center);
                            float degOff = Math.Abs(currentDeg - targetDeg);
                            float degInc = 1.5f * MIRIZOTimeEngine.TimeSpeed;

                            if (degOff < 15f)
                            {
                                Rotation_Deg = targetDeg;
                                lockedOn = true;
                            }
                            else
                            {
                                // Picks the shorter way round. Current 90 and target 60 differ by
                                // 30 with current larger, so the heading decreases. Current 350
                                // and target 10 differ by 340 with current larger, so the heading
                                // increases and the setter wraps past 360.
                                if ((degOff > 180 && currentDeg < targetDeg) || (degOff < 180 && currentDeg > targetDeg))
                                    degInc *= -1f;

                                Rotation_Deg += degInc;
                                rotationTrackerDeg += Math.Abs(degInc);
                                // A bird that turns more than 250 degrees in total without lining
                                // up gives up and keeps its heading.
                                if (rotationTrackerDeg > 250) lockedOn = true;
                            }
                        }

                        // Flaps frames 0..7 every 66 ms while turning.
                        animTimer += elapsedTimeMilliseconds;
                        if (animTimer >= 66)
                        {
                            animFrameX++;
                            if (animFrameX > 7)
                                animFrameX = 0;

                            animTimer = 0;
                        }
                    }

                    #region Update Velocity

                    // Applied in both phases, so the phase 1 turn bends the flight path at once.
                    Velocity = MIRIZOUtility.SafeNormalize(Vector2.Transform(
                        new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg)))) * moveSpeed;

                    #endregion
                    break;
                case BirdBehaviour.Homing:
                    #region Rotate Direction if not Locked On

                    // Homing: until locked on, nudges the heading toward the player.
                    if (!lockedOn)
                    {
                        float currentDeg = Rotation_Deg;
                        float targetDeg = vector2ToDegrees_Special(Center - PlayerTarget.Center);
                        float degOff = Math.Abs(currentDeg - targetDeg);
                        float degInc = 1.25f * MIRIZOTimeEngine.TimeSpeed;

                        // Snaps to the target when within one TimeSpeed-scaled degree; this snap
                        // does not lock on, so tracking continues.
                        if (degOff < 1f * MIRIZOTimeEngine.TimeSpeed)
                        {
                            Rotation_Deg = targetDeg;
                        }
                        else
                        {
                            // Steps only in the increasing-degree direction, by 1.25 per update
                            // scaled by TimeSpeed, and locks on after 250 degrees in total.
                            Rotation_Deg += degInc;
                            rotationTrackerDeg += Math.Abs(degInc);
                            if (rotationTrackerDeg > 250) lockedOn = true;
                        }
                    }


                    #endregion

                    #region Update Velocity

                    Velocity = MIRIZOUtility.SafeNormalize(Vector2.Transform(
                        new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg)))) * moveSpeed;

                    #endregion

                    #region Run Animation

                    // Flaps frames 0..7 every 96 ms; wrapping from 7 to 0 may play the turn sound,
                    // depending on the GetRandomBool(25) roll.
                    animTimer += elapsedTimeMilliseconds;
                    if (animTimer >= 96)
                    {
                        animFrameX++;
                        if (animFrameX > 7)
                        {
                            if (MIRIZOUtility.GetRandomBool(25))
                                MIRIZOAudioEngine.PlaySound("Red Sprite Purple Bird Occasional Turn", Center, 0.875f);

                            animFrameX = 0;
                        }

                        animTimer = 0;

                        // Landing on frame 7 resets the timer to between -500 and -1249 ms,
                        // holding that frame for about 596 to 1345 ms before the next flap cycle.
                        if (animFrameX == 7)
                            animTimer = -Game1.RandomNumber.Next(500, 1250);
                    }

                    #endregion
                    break;
            }

            base.Update(elapsedTimeMilliseconds);

            // Counts down the tile-touch window set by the collision handlers.
            if (inGroundTimer > 0)
                inGroundTimer -= elapsedTimeMilliseconds;

            #region Outside Boss Room Check

            // Leaving the room vertically kills the bird only while it is still moving outward
            // faster than 2, so a bird briefly outside but heading back is kept.
            if (Velocity.Y < -2 && Center.Y < BossRoom_MinY)
                alive = false;
            else if (Velocity.Y > 2 && Center.Y > BossRoom_MaxY)
                alive = false;

            #endregion

            // The sideways exit is checked only once the bird is locked on, so birds that spawn
            // outside the view and fly in are not removed before entering.
            if (lockedOn)
            {
                if ((Velocity.X < 0 && Center.X < Game1.Camera.ViewArea.Left) ||
                    (Velocity.X > 0 && Center.X > Game1.Camera.ViewArea.Right))
                    alive = false;
            }

            #region Offset Vector (wiggle around)

            // Drawing wiggle: once the offset is within 1 pixel of its target, a new random target
            // scaled by 8 is chosen, and the offset eases 10% toward it each update, scaled by
            // TimeSpeed.
            if ((offsetVector - targetOffsetVector).Length() < 1f)
                targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 8f;

            offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector,
                0.1f * MIRIZOTimeEngine.TimeSpeed);

            #endregion

            #region Animate Exhaust

            // The exhaust cycles frames 0..2, one step per 31 ms, whatever the behaviour.
            exhaustAnimTimer += elapsedTimeMilliseconds;
            if (exhaustAnimTimer >= 31)
            {
                exhaustAnimFrameX++;
                if (exhaustAnimFrameX > 2)
                    exhaustAnimFrameX = 0;

                exhaustAnimTimer = 0;
            }

            #endregion
                }
        
        /// <summary>
        /// Any tile contact starts a 125 ms window that raises the draw order; the handler leaves
        /// velocity unchanged.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            inGroundTimer = 125;
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            inGroundTimer = 125;
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            inGroundTimer = 125;
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            inGroundTimer = 125;
        }

        /// <summary>
        /// Kills the bird as not killed by the player, so die skips the level alert but still plays
        /// the death effects.
        /// </summary>
        public void KillMe()
        {
            die(false);
        }

        /// <summary>
        /// 80 pixels behind the body: forward is (0,-1) rotated by the heading, and (0,80) points
        /// the opposite way.
        /// </summary>
        Vector2 exhaustPosition
        {
            get { return Center + Vector2.Transform(new Vector2(0, 80), Matrix.CreateRotationZ(rotationRad)); }
        }
        #endregion

        #region Drawing

        /// <summary>
        /// Draws the exhaust before the body, both with the bird's rotation and with the wiggle and
        /// FlinchVector added.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Exhaust frames are 20x32 cells stacked down one column of the sheet, picked by
            // exhaustAnimFrameX.
            spriteBatch.Draw(
               spriteSheet,
               exhaustPosition + offsetVector + FlinchVector,
               new Rectangle((int)1000, (int)(exhaustAnimFrameX * 32), (int)20, (int)32),
               Color.White,
               rotationRad,
               new Vector2(10f, 10f),
               4.5f,
               SpriteEffects.None,
               0f);

            // Body frames are 40x40 cells along one row, picked by animFrameX and rotated about
            // their middle.
            spriteBatch.Draw(
                spriteSheet,
                Center + offsetVector + FlinchVector,
                new Rectangle((int)(animFrameX * 40), (int)522, (int)40, (int)40),
                Color.White,
                rotationRad,
                new Vector2(20f, 20f),
                4f,
                SpriteEffects.None,
                0f);

            base.Draw(spriteBatch);
        }

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Red Sprite Get Hit", Center);

            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        /// <summary>
        /// Only a player kill on the airship level alerts the level; every death then plays the
        /// effects below before calling the base die.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer)
            {
                if (GameState_Playing.CurrentLevel != null && GameState_Playing.CurrentLevel is Level_3_airship_1)
                {
                    ((Level_3_airship_1)GameState_Playing.CurrentLevel).Alert_KilledRespawningEnemy();
                }
            }

            E_Bird_Outro p;

            // The GetRandomBool(25) roll chooses between an outro entity, which takes over this
            // bird's position, velocity and heading, and a stationary explosion particle.
            if (MIRIZOUtility.GetRandomBool(25))
            {
                p = MIRIZOEntityEngine.MakeGenericEntity<E_Bird_Outro>(Center, Velocity);
                p.RotationDeg = Rotation_Deg;
            }
            else
            {
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(104, 104, 52, 52),
                   null, Color.White, 255, 0f, 0f, 0f, 4f, 1f, 30, 2, true, 0, -1, true);
            }

            // The third argument is drawn from 8.25 to 9.24.
            MIRIZOAudioEngine.PlaySound("Explosion Small", Center, (float)(Game1.RandomNumber.Next(825, 925) * 0.01f));

            Vector2 randomVel = Vector2.Zero;

            // Two debris particles are made, each starting 16 pixels out along its own random
            // direction and moving at six times that vector, with a random angle of 0 to 359
            // degrees.
            randomVel = MIRIZOUtility.GetRandomVector2();

            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + (randomVel * 16), randomVel * 6, 0, new Rectangle(26, 26, 26, 26),
                                                                null, Color.White, 255, 0f,
                                                                MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0f, 4f, 1f, 32, 7, true, 0, -1, true);

            randomVel = MIRIZOUtility.GetRandomVector2();

            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + (randomVel * 16), randomVel * 6, 0, new Rectangle(26, 26, 26, 26),
                                                                null, Color.White, 255, 0f,
                                                                MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0f, 4f, 1f, 32, 7, true, 0, -1, true);

            base.die(killedByPlayer);
        }

        #endregion
        #endregion
    }
}
