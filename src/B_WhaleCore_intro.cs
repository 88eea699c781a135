/*
 * Plays a scripted boss entrance, then hands over to the B_WhaleCore fight. The entity is set
 * above the room, shakes the camera while it waits, eases down to a fixed hover point, and then
 * spawns and registers a B_WhaleCore at its own centre before marking itself dead. Each Update
 * first advances the intro phase, then runs the cockpit, head, jet and wander animations. Draw
 * places every part by offsetting from drawOrigin, so the whole ship moves as one.
 * SetBossRoomDimensions sets the room bounds, and TARGET_X and TARGET_Y, the start position and
 * the spawn all depend on them.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    /// <summary>
    /// The constructor turns off collisions and damage, so this entity only follows its script and
    /// is never hit.
    /// </summary>
    public class B_WhaleCore_Intro : Boss
    {
        Texture2D spriteSheet;
        /// <summary>
        /// Created in Initialize and fed the ship's speed every Update. Its volume is set to 0 just
        /// before the handoff.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_thrusters;

        /// <summary>
        /// Nothing in this class changes it from 0. Every part position and jet angle still adds
        /// it, so a nonzero value would swing all parts around drawOrigin.
        /// </summary>
        float rotationRad = MathHelper.ToRadians(0f);
        /// <summary>
        /// offsetVector drifts toward targetOffsetVector, giving the hovering ship a slow random
        /// wobble that is added to drawOrigin.
        /// </summary>
        Vector2 offsetVector = Vector2.Zero;
        Vector2 targetOffsetVector = Vector2.Zero;

        /// <summary>
        /// Milliseconds spent in the current phase; reset to 0 at each phase change. Phases are 0
        /// (wait above), 1 (descend) and any other value (handoff).
        /// </summary>
        float introTimer = 0f;
        int introPhase = 0;

        /// <summary>
        /// Adds up milliseconds between jet particle bursts; see makeJetParticles.
        /// </summary>
        float jetParticleTimer = 0f;

        float cockpit_animTimer;
        int cockpit_animFrameX;
        int cockpit_animFrameY;
        /// <summary>
        /// Set to Idle at the start of every Update, so a phase must set another animation each
        /// frame to keep it.
        /// </summary>
        RivalCockpitAnimation cockpitAnimation;

        Vector2 rival_armDirectionVector = Vector2.Zero;
        int rival_headFrameY;
        /// <summary>
        /// Counts down in Update. While it is above 0, rival_ArmFrameY moves one row lower.
        /// </summary>
        float rival_armAnimTimer;

        /// <summary>
        /// 0 places the nuke flap at its closed position and 1 at its open position. At its default
        /// 0 the flap is drawn closed.
        /// </summary>
        float nukeFlap_Lerp;

        float jet_animTimer;
        int jet_animFrameX;
        /// <summary>
        /// 180 degrees turns the jet exhaust direction (0,-1) into (0,1), so flames and particles
        /// point down the screen.
        /// </summary>
        float jet_rotationRad = MathHelper.ToRadians(180f);

        /// <summary>
        /// Degrees; written through LaserCannon_RotationDeg, which wraps the value.
        /// </summary>
        float laserCannon_RotationDeg = 135f;

        public B_WhaleCore_Intro()
        {
            Width = 128;
            Height = 128;

            ignoreAllCollisions = true;
            collidesWithTiles = false;
            invincible = true;
        }
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_whaleCore");

            base.loadContent();
        }
        /// <summary>
        /// The hover point is 128 px right of the room's left edge and 12 tiles above its bottom
        /// edge.
        /// </summary>
        int TARGET_X { get { return BossRoom_MinX + 128; } }
        int TARGET_Y { get { return BossRoom_MaxY - 12 * Game1.TileSize; } }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // Starts 512 px above the top of the room, off screen, directly above the hover point.
            this.center.X = TARGET_X;
            this.center.Y = BossRoom_MinY - 512;
        }
        public override void Initialize()
        {
            loopingCue_thrusters = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Jet loop", 0);

            introTimer = 0f;
            introPhase = 0;

            base.Initialize();
        }
        /// <summary>
        /// The phase switch runs first, then base.Update, then the animation timers, so handoff and
        /// animation both happen in the same frame.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Passes the ship's position and its speed times 5 to the thruster loop before any
            // movement this frame.
            loopingCue_thrusters.Update(Center, Velocity.Length() * 5f, 1f, 15f);
            MIRIZOStyleEngine.Persist();

            cockpitAnimation = RivalCockpitAnimation.Idle;

            // X is pinned to the hover column every frame, so only Y changes during the intro.
            center.X = TARGET_X;
            switch (introPhase)
            {
                case 0:

                    // Stays 512 px above whichever is higher, the room top or the camera's top
                    // edge, so the ship stays hidden even if the camera scrolls up.
                    center.Y = Math.Min(BossRoom_MinY - 512, Game1.Camera.ViewArea.Top - 512);

                    float waitDuration = 600f;
                    introTimer += elapsedTimeMilliseconds;

                    // Shake grows linearly over the wait: 20 at 300 ms and 40 at 600 ms.
                    Game1.Camera.Shake((introTimer / waitDuration) * 40f, 0.05f);
                    if (introTimer >= waitDuration)
                    {
                        // Ends the wait with a large shake. The laugh plays only when the rival is
                        // not in use, placed three quarters of the way from the ship toward the
                        // camera centre.
                        Game1.Camera.Shake(64f, 0.95f);
                        if (!Game1.IsRivalInUse)
                            MIRIZOAudioEngine.PlaySound("Rival Laugh", Vector2.Lerp(Center, Game1.Camera.Center, 0.75f));
                        introPhase++;
                        introTimer = 0f;
                    }
                    break;

                case 1:
                    cockpitAnimation = RivalCockpitAnimation.Laughing;

                    float maxAmount = 35f;
                    // Moves 15% of the remaining distance each frame, capped at 35 px and scaled
                    // by time speed. For example, 800 px away gives 120, which is capped to 35;
                    // 100 px gives 15; 10 px gives 1.5. Because the step shrinks as it nears, the
                    // ship never lands exactly, and the threshold below ends the phase.
                    center.Y += MathHelper.Clamp(MathHelper.Lerp(Center.Y, (float)TARGET_Y, 0.15f) - Center.Y, -maxAmount, maxAmount) * MIRIZOTimeEngine.TimeSpeed;
                    // The 1250 ms hold counts only while the ship is within 4 px (scaled by time
                    // speed) of the hover point.
                    if (Math.Abs(Center.Y - TARGET_Y) < 4 * MIRIZOTimeEngine.TimeSpeed)
                    {
                        introTimer += elapsedTimeMilliseconds;
                        if (introTimer >= 1250f)
                        {
                            introPhase++;
                            introTimer = 0f;
                        }
                    }
                    break;


                // Handoff phase: after 250 ms, silences the thrusters and spawns the real boss at
                // the same centre. It passes the room bounds, the position and the current wander
                // offset and target, registers the new boss, and marks this entity dead.
                default:
                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 250f)
                    {
                        loopingCue_thrusters.Volume = 0;

                        B_WhaleCore b = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore>(Center, Vector2.Zero);
                        b.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                        b.SetAnimations(center, offsetVector, targetOffsetVector);
                        MIRIZOBossEngine.GetInstance().RegisterBoss(b);

                        this.alive = false;
                    }
                    break;
            }

            // The rest of Update still runs on the frame that sets alive to false.
            base.Update(elapsedTimeMilliseconds);

            cockpit_animTimer += elapsedTimeMilliseconds;
            if (cockpitAnimation == RivalCockpitAnimation.Damaged)
            {
                // Damaged adds half again, so its frames advance every about 83 ms instead of 125
                // ms.
                cockpit_animTimer += elapsedTimeMilliseconds * 0.5f;
            }
            if (rival_armAnimTimer > 0f)
            {
                rival_armAnimTimer -= elapsedTimeMilliseconds;
            }
            // Each tick moves one column along the row for the current animation: Idle row 0
            // (columns 0-3), Damaged row 1 (0-2), Laughing row 2 (0-2), Shooting row 3 (0-1).
            if (cockpit_animTimer >= 125f)
            {
                switch (cockpitAnimation)
                {
                    case RivalCockpitAnimation.Idle:
                        cockpit_animFrameY = 0;

                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 3)
                            cockpit_animFrameX = 0;

                        break;
                    case RivalCockpitAnimation.Damaged:
                        cockpit_animFrameY = 1;

                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 2)
                            cockpit_animFrameX = 0;

                        break;

                    case RivalCockpitAnimation.Laughing:
                        cockpit_animFrameY = 2;

                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 2)
                            cockpit_animFrameX = 0;

                        break;

                    case RivalCockpitAnimation.Fiddling:
                        cockpit_animFrameY = 0;

                        // Next(0,6) returns 0-5. Values 0-2 show that column of row 0. Values 3-5,
                        // half the time, show column 3 of row 1 or 2.
                        cockpit_animFrameX = Game1.RandomNumber.Next(0, 6);
                        if (cockpit_animFrameX >= 3)
                        {
                            cockpit_animFrameX = 3;
                            cockpit_animFrameY = Game1.RandomNumber.Next(1, 3);
                        }
                        break;

                    case RivalCockpitAnimation.Shooting:
                        cockpit_animFrameY = 3;

                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 1)
                            cockpit_animFrameX = 0;

                        break;
                }
                cockpit_animTimer = 0f;
            }
            // Clamp
            #region
            if (cockpitAnimation == RivalCockpitAnimation.Idle)
            {
                // Runs every frame, not just on ticks. A column left over from another animation,
                // such as column 3 from Idle, is pulled back into the current row's range at once,
                // so the source rectangle never points past that row's frames.
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 3);
                cockpit_animFrameY = 0;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Damaged)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 2);
                cockpit_animFrameY = 1;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Laughing)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 2);
                cockpit_animFrameY = 2;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Fiddling)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 3);
                cockpit_animFrameY = (int)MathHelper.Clamp(cockpit_animFrameY, 0, 2);
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Shooting)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 1);
                cockpit_animFrameY = 3;
            }
            #endregion

            // The argument order keeps 15% of the old direction and takes 85% of the direction to
            // the player each frame at time speed 1. The result is not renormalised, so it can be
            // shorter than 1 while turning.
            rival_armDirectionVector = Vector2.Lerp(MIRIZOUtility.NormalizedVectorFacingTarget(rival_ArmPivot, Game1.Player.Center), rival_armDirectionVector, 0.15f * MIRIZOTimeEngine.TimeSpeed);
            #region Set rival animation
            // Head
            float dot = Vector2.Dot(new Vector2(0, -1), MIRIZOUtility.SafeNormalize(rival_armDirectionVector));
            // dot equals minus the normalised Y. Above 0.9 means within about 26 degrees of
            // straight up, and below -0.9 means within that of straight down. An absolute value
            // under 0.4 counts as level (within about 24 degrees). Head rows are up 1, down 6,
            // left 3/0/5 and right 4/2/7 for level/higher/lower.
            if (dot > 0.9f)
            {
                // Up
                rival_headFrameY = 1;
            }
            else if (dot < -0.9f)
            {
                // Down
                rival_headFrameY = 6;
            }
            else if (rival_armDirectionVector.X < 0f)
            {
                // Left
                if (Math.Abs(dot) < 0.4f)
                {
                    // Flat
                    rival_headFrameY = 3;
                }
                else if (dot > 0f)
                {
                    // Higher
                    rival_headFrameY = 0;
                }
                else
                {
                    // Lower
                    rival_headFrameY = 5;
                }
            }
            else
            {
                // Right
                if (Math.Abs(dot) < 0.4f)
                {
                    // Flat
                    rival_headFrameY = 4;
                }
                else if (dot > 0f)
                {
                    // Higher
                    rival_headFrameY = 2;
                }
                else
                {
                    // Lower
                    rival_headFrameY = 7;
                }
            }
            #endregion

            #region Jets animation
            jet_animTimer += elapsedTimeMilliseconds;
            // Three flame frames, each shown for 20 ms.
            if (jet_animTimer >= 20f)
            {
                jet_animFrameX++;
                if (jet_animFrameX > 2)
                    jet_animFrameX = 0;

                jet_animTimer = 0f;
            }
            #endregion

            // Once the offset comes within 12 px of its target, a new random target is picked,
            // scaled by 40.
            if ((offsetVector - targetOffsetVector).Length() < 12)
            {
                targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 40f;
            }
            // Covers 4% of the remaining gap per frame at time speed 1, so the drift slows as it
            // arrives.
            offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.04f * MIRIZOTimeEngine.TimeSpeed);
            makeJetParticles(elapsedTimeMilliseconds);
        }
        /// <summary>
        /// Every 66 ms, emits one small explosion from each of the four jets. Each starts 96 px
        /// along the exhaust direction (downward) from its jet and moves along that direction at a
        /// random 8-15 speed.
        /// </summary>
        void makeJetParticles(float elapsedTimeMilliseconds)
        {
            // Particle
            #region
            jetParticleTimer += elapsedTimeMilliseconds;
            if (jetParticleTimer >= 66f)
            {
                Vector2 directionVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(jet_rotationRad + rotationRad));
                // One random offset, scaled by 32-63, is shared by all four jets in a burst, so
                // the four puffs sit at the same spot relative to their jets.
                Vector2 randomVector = MIRIZOUtility.GetRandomVector2() * (float)Game1.RandomNumber.Next(32, 64);

                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetB_Position + directionVector * 96f + randomVector, directionVector * (float)Game1.RandomNumber.Next(8, 16), false, 0);
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetBM_Position + directionVector * 96f + randomVector, directionVector * (float)Game1.RandomNumber.Next(8, 16), false, 0);
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetFM_Position + directionVector * 96f + randomVector, directionVector * (float)Game1.RandomNumber.Next(8, 16), false, 0);
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetF_Position + directionVector * 96f + randomVector, directionVector * (float)Game1.RandomNumber.Next(8, 16), false, 0);

                jetParticleTimer = 0f;
            }
            #endregion

        }

        /// <summary>
        /// Always None, so transformVector is always (1,1) and no part is mirrored.
        /// </summary>
        SpriteEffects spriteEffects { get { return SpriteEffects.None; } }
        /// <summary>
        /// Base shake, flinch and the wander offset all shift this point, and every part position
        /// below is built from it.
        /// </summary>
        Vector2 drawOrigin { get { return Center + ShakeVector + FlinchVector + offsetVector; } }
        Vector2 transformVector { get { return (spriteEffects == SpriteEffects.FlipHorizontally) ? new Vector2(-1, 1) : new Vector2(1, 1); } }

        /// <summary>
        /// Part offsets are sprite-sheet pixels times the draw scale of 4, rotated by rotationRad.
        /// For example, (160,-10) becomes (640,-40) from drawOrigin at rotation 0.
        /// </summary>
        Vector2 cockpit_Position { get { return drawOrigin + Vector2.Transform(new Vector2(160, -10) * 4f * transformVector, Matrix.CreateRotationZ(rotationRad)); } }

        Vector2 rival_HeadPosition { get { return cockpit_Position; } }
        Vector2 rival_ArmPivot { get { return drawOrigin + Vector2.Transform(new Vector2(158, -1) * 4f * transformVector, Matrix.CreateRotationZ(rotationRad)); } }
        SpriteEffects rival_ArmSpriteEffects
        {
            get
            {
                if (rival_armDirectionVector.X < 0f)
                    return SpriteEffects.FlipHorizontally;
                return SpriteEffects.None;
            }
        }
        Vector2 rival_MuzzlePosition { get { return rival_ArmPivot + MIRIZOUtility.SafeNormalize(rival_armDirectionVector) * 128f; } }
        /// <summary>
        /// Row 0 for a mostly sideways arm. When |X| is under 0.4, row 2 is used if the arm points
        /// up and row 4 if it points down. Each adds 1 while rival_armAnimTimer is running.
        /// </summary>
        int rival_ArmFrameY
        {
            get
            {
                int output = 0;

                if (Math.Abs(rival_armDirectionVector.X) < 0.4f)
                {
                    if(rival_armDirectionVector.Y <  0f)
                    {
                        output = 2;
                    }
                    else
                    {
                        output = 4;
                    }
                }
                if (rival_armAnimTimer > 0f)
                    output++;

                return output;
            }
        }

        Vector2 missileCannonT_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-214, -27) * 4f * transformVector, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 missileCannonM_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-214, -5) * 4f * transformVector, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 missileCannonB_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-214, 17) * 4f * transformVector, Matrix.CreateRotationZ(rotationRad)); } }

        Vector2 nukeFlap_Position { get { return Vector2.Lerp(nukeFlap_Position_CLOSED, nukeFlap_Position_OPEN, nukeFlap_Lerp); } }
        Vector2 nukeFlap_Position_CLOSED { get { return drawOrigin + Vector2.Transform(new Vector2(-18, -42) * 4f * transformVector, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 nukeFlap_Position_OPEN { get { return drawOrigin + Vector2.Transform(new Vector2(-18, -34) * 4f * transformVector, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 nukeSilo_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-18, -37) * 4f * transformVector, Matrix.CreateRotationZ(rotationRad)); } }

        Vector2 jetB_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-141, 45) * 4f * transformVector, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 jetBM_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-89, 45) * 4f * transformVector, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 jetFM_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-13, 45) * 4f * transformVector, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 jetF_Position { get { return drawOrigin + Vector2.Transform(new Vector2(39, 45) * 4f * transformVector, Matrix.CreateRotationZ(rotationRad)); } }

        Vector2 laser_Position { get { return drawOrigin + Vector2.Transform(new Vector2(95, 15) * 4f * transformVector, Matrix.CreateRotationZ(rotationRad)); } }
        /// <summary>
        /// The setter wraps by a single 360-degree step: -30 becomes 330 and 370 becomes 10.
        /// </summary>
        float LaserCannon_RotationDeg
        {
            get
            {
                return laserCannon_RotationDeg;
            }
            set
            {
                laserCannon_RotationDeg = value;
                if (laserCannon_RotationDeg < 0f)
                    laserCannon_RotationDeg += 360f;
                if (laserCannon_RotationDeg > 360f)
                    laserCannon_RotationDeg -= 360f;
            }
        }
        float LaserCannon_RotationRad { get { return MathHelper.ToRadians(LaserCannon_RotationDeg); } }
        /// <summary>
        /// Rotates (0,-1) by the cannon angle. At the default 135 degrees this gives about (0.71,
        /// 0.71), down and to the right on screen.
        /// </summary>
        Vector2 Laser_DirectionVector { get { return Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(LaserCannon_RotationRad)); } }
        Vector2 Laser_Origin { get { return laser_Position + Laser_DirectionVector * 112f; } }

        Vector2 finB_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-139, -52) * 4f * transformVector, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 finM_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-22, -61) * 4f * transformVector, Matrix.CreateRotationZ(rotationRad)); } }

        Color DrawColour { get { return Color.White; } }

        enum RivalCockpitAnimation
        {
            Idle,
            Damaged,
            Laughing,
            Fiddling,
            Shooting
        }

        /// <summary>
        /// Draw order sets layering: fins, body, nuke flap and silo, flames, jet housings, then
        /// cockpit and rival, and the laser cannon on top.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            #region Body
            spriteBatch.Draw(spriteSheet, finB_Position, new Rectangle(138, 383, 81, 54), DrawColour, rotationRad, new Vector2(40, 40), 4f, spriteEffects, 0f);
            spriteBatch.Draw(spriteSheet, finM_Position, new Rectangle(219, 383, 62, 54), DrawColour, rotationRad, new Vector2(31, 31), 4f, spriteEffects, 0f);

            spriteBatch.Draw(spriteSheet, drawOrigin, new Rectangle(0, 0, 408, 116), DrawColour, rotationRad, new Vector2(204, 52), 4f, spriteEffects, 0f);

            spriteBatch.Draw(spriteSheet, nukeFlap_Position, new Rectangle(545, 372, 96, 14), DrawColour, rotationRad, new Vector2(48, 7), 4f, spriteEffects, 0f);
            spriteBatch.Draw(spriteSheet, nukeSilo_Position, new Rectangle(545, 312, 104, 20), DrawColour, rotationRad, new Vector2(52, 10), 4f, spriteEffects, 0f);
            #endregion

            #region Jets
            // Flame frames are 46 px wide along the sheet. The angle adds 180 degrees to
            // jet_rotationRad (a full turn at rotation 0), and the top-centre origin hangs each
            // flame downward from its jet.
            spriteBatch.Draw(spriteSheet, jetB_Position, new Rectangle((int)(jet_animFrameX * 46), 374, 46, 64), DrawColour, jet_rotationRad + MathHelper.ToRadians(180) + rotationRad, new Vector2(23, 0), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, jetBM_Position, new Rectangle((int)(jet_animFrameX * 46), 374, 46, 64), DrawColour, jet_rotationRad + MathHelper.ToRadians(180) + rotationRad, new Vector2(23, 0), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, jetFM_Position, new Rectangle((int)(jet_animFrameX * 46), 374, 46, 64), DrawColour, jet_rotationRad + MathHelper.ToRadians(180) + rotationRad, new Vector2(23, 0), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, jetF_Position, new Rectangle((int)(jet_animFrameX * 46), 374, 46, 64), DrawColour, jet_rotationRad + MathHelper.ToRadians(180) + rotationRad, new Vector2(23, 0), 4f, SpriteEffects.None, 0f);

            spriteBatch.Draw(spriteSheet, jetB_Position, new Rectangle(409, 58, 58, 58), DrawColour, jet_rotationRad + rotationRad, new Vector2(29, 29), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, jetBM_Position, new Rectangle(409, 58, 58, 58), DrawColour, jet_rotationRad + rotationRad, new Vector2(29, 29), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, jetFM_Position, new Rectangle(409, 58, 58, 58), DrawColour, jet_rotationRad + rotationRad, new Vector2(29, 29), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, jetF_Position, new Rectangle(409, 58, 58, 58), DrawColour, jet_rotationRad + rotationRad, new Vector2(29, 29), 4f, SpriteEffects.None, 0f);
            #endregion

            // The cockpit, rival head and arm are drawn only when the rival is not in use. The
            // head and arm appear only during the Shooting animation.
            if (!Game1.IsRivalInUse)
            {
                #region Cockpit
                // Cockpit frames are 64 px cells starting at y 116, below the body image. For
                // example, Laughing column 2 reads from (128, 244).
                spriteBatch.Draw(spriteSheet, cockpit_Position, new Rectangle(cockpit_animFrameX * 64, 116 + cockpit_animFrameY * 64, 64, 64), DrawColour, rotationRad, new Vector2(32, 32), 4f, spriteEffects, 0f);

                if (this.cockpitAnimation == RivalCockpitAnimation.Shooting)
                {
                    spriteBatch.Draw(spriteSheet, rival_HeadPosition, new Rectangle(696, rival_headFrameY * 44, 44, 44), DrawColour, rotationRad, new Vector2(22, 22), 4f, spriteEffects, 0f);
                    spriteBatch.Draw(spriteSheet, rival_ArmPivot, new Rectangle(536, rival_ArmFrameY * 44, 20, 44), DrawColour, MIRIZOUtility.Vector2ToRadians(rival_armDirectionVector), new Vector2(10, 37), 4f, rival_ArmSpriteEffects, 0f);
                }
                #endregion
            }

            #region Laser Cannon
            // The cannon turns only by its own angle; rotationRad is not added here.
            spriteBatch.Draw(spriteSheet, laser_Position, new Rectangle(409, 0, 58, 58), DrawColour, LaserCannon_RotationRad, new Vector2(29, 33), 4f, SpriteEffects.None, 0f);
            #endregion

            base.Draw(spriteBatch);
        }
    }
}
