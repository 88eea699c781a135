/*
 * Plays a scripted, non-fighting exit for a large wheeled boss: one opening explosion, a drop to
 * the floor, a pause, then a leftward drive until the boss removes itself well past the camera's
 * left edge. Update steps the phase counter introPhase using introTimer. The looping engine and
 * wheel sounds and the random small explosions run on every update, whatever the phase. Two
 * blocking volumes created in Initialize are moved to fixed offsets from the body after each base
 * update, so they travel with it. Draw layers hull, flaps, cockpit and wheels from one sprite
 * sheet at scale 4, using the animation frames that Update advances.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Steamworks;
using System.Xml.Serialization;

namespace Bleed_II
{
    public class B_SemiCore_Outro : Boss
    {
        private Texture2D spriteSheet;

        private enum RivalCockpitAnimation
        {
            Idle,
            Damaged,
            Laughing,
            Fiddling,
            Shooting
        }

        #region CTOR + Content + SetBossRoomDimensions
        public B_SemiCore_Outro()
        {
            // The 128 by 128 box is small next to the drawn vehicle; the much larger areas are the
            // two blocking volumes sized in Initialize.
            Width = 128;
            Height = 128;

            weight = 0; // has to be zero so that it doesn't fall down and die

            maxHealth = 3200;
            damage = 10;
            knockback = 20;
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
            // With every collision flag off, the body blocks nothing by itself, and Update sets
            // its movement directly through center and velocity.
            ignoreAllCollisions = true;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_semiCore");

            base.loadContent();
        }
        /// <summary>
        /// Container volume target is a sprite-pixel offset times the draw scale of 4, so (-204,
        /// -61) becomes (-816, -244) from Center; the cockpit one becomes (32, -212).
        /// </summary>
        private Vector2 hbContainer_Position { get { return Center + new Vector2(-204f, -61f) * 4; } }
        private Vector2 hbCockpit_Position { get { return Center + new Vector2(8f, -53f) * 4; } }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // Only a body that starts more than 2.5 tiles above the room floor clears the flag,
            // which lets phase 1 play the ground-impact sound once; a body already near the floor
            // lands silently. Initialize sets the flag back to true, so this takes effect only
            // when it runs after Initialize.
            if (Center.Y < BossRoom_MaxY - (2.5f * Game1.TileSize))
            {
                hasPlayedAudio = false;
            }
        }
        #endregion

        /// <summary>
        /// True means the landing sound must not play; phase 1 sets it back to true as soon as the
        /// sound fires, which keeps it to one play.
        /// </summary>
        bool hasPlayedAudio = true;

        #region Initialize
        public override void Initialize()
        {
            introTimer = 0f;
            introPhase = 0;

            // Both loops are created once here, then fed position and volume on every Update.
            loopingCue_engine = MIRIZOAudioEngine.CreateLoopingCue("Semi Core ENGINE LOOP", 0f, 0f);
            loopingCue_wheels = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Wheels on ground loop", 0f, 0f);
            hasPlayedAudio = true;

            we_container = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(Center, Vector2.Zero);
            // Sizes are sprite pixels times 4: 364 x 170 gives 1456 x 680 for the container, and
            // 64 x 154 gives 256 x 616 for the cockpit. Both spawn at Center with no velocity and
            // are repositioned on every Update.
            we_container.Width = (int)(364f * 4f);
            we_container.Height = (int)(170f * 4f);

            we_cockpit = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(Center, Vector2.Zero);
            we_cockpit.Width = (int)(64f * 4f);
            we_cockpit.Height = (int)(154f * 4f);

            base.Initialize();
        }

        private BlockingVolume we_container;
        private BlockingVolume we_cockpit;
        #endregion

        #region Update

        private MIRIZOAudioEngine.LoopingCue loopingCue_engine;
        private MIRIZOAudioEngine.LoopingCue loopingCue_wheels;

        private float introTimer;
        private int introPhase; // 0: hit show, 1: land on ground, 2: panic, 3: drive forward

        /// <summary>
        /// Every drawn part uses this angle, both as sprite rotation and to rotate the part offsets
        /// in the Draw properties.
        /// </summary>
        private float rotationRad;

        private float cockpit_animTimer;
        private int cockpit_animFrameX, cockpit_animFrameY;

        private RivalCockpitAnimation cockpitAnimation;

        private float wheels_animTimer;
        private int wheels_animFrameX;

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            // rumble

            float wheelsVol = 1f;
            {
                Vector2 cPt = Center;
                // Wheel rumble stays muted while Center.Y + 16 is still above the resting line
                // (floor minus two tiles), that is, until the body is within 16 units of where
                // phase 1 clamps it.
                if (cPt.Y + 16f < BossRoom_MaxY - (2 * Game1.TileSize))
                {
                    wheelsVol = 0f;
                }
                loopingCue_wheels.Update(Center, 0f, wheelsVol, 15f);
            }
            loopingCue_engine.Update(Center, 0f, 0.95f, 15f);

            // explosions

            makeParticles_RandomExplosions(elapsedTimeMilliseconds, (int)Center.X - (10 * Game1.TileSize), (int)Center.X - (2 * Game1.TileSize), (int)Center.Y - (4 * Game1.TileSize), (int)Center.Y - (1 * Game1.TileSize), "Explosion Small");

            // Phase 0 lasts a single update: one large explosion at the scaled offset (-296, -256)
            // from Center, then the phase advances and the timer resets.
            if (introPhase == 0)
            {
                // explosions at (-74f, -64f)
                MakeParticle_FinalExplosion(Center + new Vector2(-74f, -64f) * 4f, false, 256);

                introPhase++;
                introTimer = 0f;
            }
            else if (introPhase == 1)
            {
                // fly down

                velocity.X = -0.25f;
                // The fall is 30 units per update scaled by TimeSpeed rather than by elapsed
                // milliseconds, while a small leftward drift is set on each update of this phase.
                center.Y += 30f * MIRIZOTimeEngine.TimeSpeed;
                {
                    // Floor minus two tiles is the resting height; the first update that crosses
                    // it plays the landing sound, if armed, and snaps the body onto that line.
                    if (center.Y > BossRoom_MaxY - (2 * Game1.TileSize))
                    {
                        if (!hasPlayedAudio)
                        {
                            hasPlayedAudio = true;
                            MIRIZOAudioEngine.PlaySound("Semi Core Wheels land on ground", Center, 1f, -99f, true);
                        }
                        center.Y = BossRoom_MaxY - (2 * Game1.TileSize);
                    }
                }

                introTimer += elapsedTimeMilliseconds;
                // Both conditions must hold: at least 500 ms in this phase and the body resting on
                // the floor. A long fall therefore delays phase 2 past 500 ms.
                if (introTimer >= 500f && center.Y >= BossRoom_MaxY - (2 * Game1.TileSize))
                {
                    MIRIZOAudioEngine.PlaySound("Semi Core HP 0 inform", Center, 1f, -99f, true);

                    // The rival blast sound plays only when the rival is not in use, the same
                    // condition under which Draw shows the cockpit.
                    if (!Game1.IsRivalInUse)
                    {
                        MIRIZOAudioEngine.PlaySound("Rival Energy Blast Release", Center, 1f, -99f, false);
                    }

                    introPhase++;
                    introTimer = 0f;
                }
            }
            else if (introPhase == 2)
            {
                introTimer += elapsedTimeMilliseconds;
                // Phase 2 is a fixed 750 ms pause on the floor before the drive-away sound.
                if (introTimer >= 750f)
                {
                    MIRIZOAudioEngine.PlaySound("Semi Core Drive Away", Center, 1f, -99f, false);

                    introPhase++;
                    introTimer = 0f;
                }
            }
            else
            {
                // Leftward acceleration is 0.5 per update times TimeSpeed, capped at -24. At
                // TimeSpeed 1, starting from -0.25, the cap is hit on the 48th update (-24.25 is
                // clamped to -24).
                velocity.X -= 0.5f * MIRIZOTimeEngine.TimeSpeed;
                if (velocity.X < -24f)
                {
                    velocity.X = -24f;
                }

                // Removal happens once Center is more than 200 units left of the camera's left
                // edge; both loops are muted first, so their sound stops with the body.
                if (Center.X < Game1.Camera.ViewArea.Left - 200)
                {
                    // destroy
                    loopingCue_engine.Volume = 0f;
                    loopingCue_wheels.Volume = 0f;
                    this.die(false);
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // The volumes are placed after base.Update so they use this frame's final Center, and
            // they get the body's velocity so they move with it.
            we_container.Teleport(hbContainer_Position);
            we_container.Velocity = velocity;

            we_cockpit.Teleport(hbCockpit_Position);
            we_cockpit.Velocity = velocity;

            // The cockpit is forced into Damaged on every update, and Damaged adds half the
            // elapsed time again. The timer therefore runs at 1.5x, so a new frame comes after
            // about 83 ms instead of 125 ms (125 / 1.5).
            cockpitAnimation = RivalCockpitAnimation.Damaged;
            cockpit_animTimer += elapsedTimeMilliseconds;
            if (cockpitAnimation == RivalCockpitAnimation.Damaged)
            {
                cockpit_animTimer += elapsedTimeMilliseconds * 0.5f;
            }

            // On each tick the animation picks its sheet row and steps the column, wrapping at the
            // strip's last column; the timer then resets to 0, which drops any overshoot past 125
            // ms.
            if (cockpit_animTimer >= 125f)
            {
                switch (cockpitAnimation)
                {
                    case RivalCockpitAnimation.Idle:
                        cockpit_animFrameY = 0;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 3)
                        {
                            cockpit_animFrameX = 0;
                        }
                        break;
                    case RivalCockpitAnimation.Damaged:
                        // 1 Y offset

                        cockpit_animFrameY = 1;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 2)
                        {
                            cockpit_animFrameX = 0;
                        }

                        break;
                    case RivalCockpitAnimation.Laughing:
                        // 1 Y offset

                        cockpit_animFrameY = 2;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 2)
                        {
                            cockpit_animFrameX = 0;
                        }

                        break;
                    case RivalCockpitAnimation.Fiddling:
                        // unfixed Y offset

                        cockpit_animFrameY = 0;
                        cockpit_animFrameX = Game1.RandomNumber.Next(0, 6);
                        if (cockpit_animFrameX >= 3)
                        {
                            cockpit_animFrameX = 3;
                            cockpit_animFrameY = Game1.RandomNumber.Next(1, 3);
                        }
                        break;
                    case RivalCockpitAnimation.Shooting:
                        // 1 Y offset

                        cockpit_animFrameY = 3;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 1)
                        {
                            cockpit_animFrameX = 0;
                        }

                        break;
                    default:
                        break;
                }

                cockpit_animTimer = 0f;
            }

            // Clamping runs on every update, outside the tick, so the column and row always stay
            // inside the current animation's strip.
            if (cockpitAnimation == RivalCockpitAnimation.Idle)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0f, 3f);
                cockpit_animFrameY = 0;
            }
            // 1 Y
            else if (cockpitAnimation == RivalCockpitAnimation.Damaged)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0f, 2f);
                cockpit_animFrameY = 1;
            }
            // 1 Y
            else if (cockpitAnimation == RivalCockpitAnimation.Laughing)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0f, 2f);
                cockpit_animFrameY = 2;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Fiddling)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0f, 3f);
                cockpit_animFrameY = (int)MathHelper.Clamp(cockpit_animFrameY, 0f, 2f);
            }
            // 1 Y
            else if (cockpitAnimation == RivalCockpitAnimation.Shooting)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0f, 1f);
                cockpit_animFrameY = 3;
            }

            // Shake is set to 10 again on every update; Draw uses only its Y component, through
            // drawOrigin.
            ShakeIntensity = 10f;

            // The wheels alternate between two frames, switching once more than 31 ms have built
            // up.
            wheels_animTimer += elapsedTimeMilliseconds;
            if (wheels_animTimer > 31f)
            {
                wheels_animFrameX++;
                if (wheels_animFrameX > 1)
                {
                    wheels_animFrameX = 0;
                }

                wheels_animTimer = 0f;
            }
        }
        #endregion

        #region Draw
        /// <summary>
        /// origin is the unshaken centre used by the wheels, so they stay put while drawOrigin
        /// moves the hull, flaps and cockpit with the vertical shake and the flinch.
        /// </summary>
        private Vector2 origin { get { return Center; } }
        private Vector2 drawOrigin { get { return Center + new Vector2(0f, ShakeVector.Y) + FlinchVector; } }

        /// <summary>
        /// Part positions are sprite-pixel offsets times 4, rotated by rotationRad about the body.
        /// For example, with rotationRad at 0 the cockpit sits at (28, -396) from drawOrigin.
        /// </summary>
        private Vector2 cockpit_Position { get { return drawOrigin + Vector2.Transform(new Vector2(7f, -99f) * 4f, Matrix.CreateRotationZ(rotationRad)); } }

        /// <summary>
        /// Small wheels add FlinchVector before rotation, so the flinch turns with the offset,
        /// unlike the hull parts, which get it through drawOrigin.
        /// </summary>
        private Vector2 smallWheelB_Position { get { return origin + Vector2.Transform(new Vector2(-336f, 7f) * 4f + FlinchVector, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 smallWheelBM_Position { get { return origin + Vector2.Transform(new Vector2(-284f, 7f) * 4f + FlinchVector, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 smallWheelFM_Position { get { return origin + Vector2.Transform(new Vector2(-172f, 7f) * 4f + FlinchVector, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 smallWheelF_Position { get { return origin + Vector2.Transform(new Vector2(-120f, 7f) * 4f + FlinchVector, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 bigWheel_Position { get { return origin + FlinchVector; } }

        private Vector2 flapRoof_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-201f, -143f) * 4f, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 flapMissiles_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-326f, -86f) * 4f, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 flapJetL_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-266f, -48f) * 4f, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 flapJetR_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-136f, -48f) * 4f, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 flapLaser_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-76f, -86f) * 4f, Matrix.CreateRotationZ(rotationRad)); } }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Upper hull: the source width is (int)(105.5 * 4) = 422 and the height 174, pivoted
            // at (379, 148) in source pixels and scaled 4x.
            spriteBatch.Draw(spriteSheet, drawOrigin, new Rectangle(0, 0, (int)(105.5f * 4), 174), Color.White, rotationRad, new Vector2(379f, 148f), 4f, SpriteEffects.None, 0);

            spriteBatch.Draw(spriteSheet, flapRoof_Position, new Rectangle(634, 322, 108, 14), Color.White, rotationRad, new Vector2(54f, 7f), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, flapMissiles_Position, new Rectangle(360, 302, 74, 74), Color.White, rotationRad, new Vector2(37f, 37f), 4f, SpriteEffects.None, 0);
            // The laser and right-jet flaps reuse the missile and left-jet sources, mirrored with
            // FlipHorizontally.
            spriteBatch.Draw(spriteSheet, flapLaser_Position, new Rectangle(360, 302, 74, 74), Color.White, rotationRad, new Vector2(37f, 37f), 4f, SpriteEffects.FlipHorizontally, 0);
            spriteBatch.Draw(spriteSheet, flapJetL_Position, new Rectangle(434, 256, 108, 62), Color.White, rotationRad, new Vector2(54f, 31f), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, flapJetR_Position, new Rectangle(434, 256, 108, 62), Color.White, rotationRad, new Vector2(54f, 31f), 4f, SpriteEffects.FlipHorizontally, 0);

            // The lower hull layer is issued after the flaps at the same origin, with a 360 x 172
            // source and pivot (380, 148).
            spriteBatch.Draw(spriteSheet, drawOrigin, new Rectangle(0, 174, (int)(90 * 4), 43 * 4), Color.White, rotationRad, new Vector2(380f, 148f), 4f, SpriteEffects.None, 0);

            if (!Game1.IsRivalInUse)
            {
                // Cockpit frames are 64 x 64 cells starting at x 422. The Damaged cycle uses row
                // 1, so frame 2 reads from (550, 64).
                spriteBatch.Draw(spriteSheet, cockpit_Position, new Rectangle(422 + (cockpit_animFrameX * 64), cockpit_animFrameY * 64, 64, 64), Color.White, rotationRad, new Vector2(32f, 32f), 4f, SpriteEffects.None, 0);
            }

            // Small wheel frames step 52 px from x 434 on row 318, giving x 434 or 486.
            spriteBatch.Draw(spriteSheet, smallWheelB_Position, new Rectangle(434 + (wheels_animFrameX * 52), 318, 52, 52), Color.White, rotationRad, new Vector2(26f, 26f), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, smallWheelBM_Position, new Rectangle(434 + (wheels_animFrameX * 52), 318, 52, 52), Color.White, rotationRad, new Vector2(26f, 26f), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, smallWheelFM_Position, new Rectangle(434 + (wheels_animFrameX * 52), 318, 52, 52), Color.White, rotationRad, new Vector2(26f, 26f), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, smallWheelF_Position, new Rectangle(434 + (wheels_animFrameX * 52), 318, 52, 52), Color.White, rotationRad, new Vector2(26f, 26f), 4f, SpriteEffects.None, 0);

            // The big wheel uses 66 px frames from x 550 (550 or 616), then a fixed 38 x 38
            // overlay at the same point that does not animate.
            spriteBatch.Draw(spriteSheet, bigWheel_Position, new Rectangle(550 + (wheels_animFrameX * 66), 192, 66, 66), Color.White, rotationRad, new Vector2(33f, 33f), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, bigWheel_Position, new Rectangle(264, 346, 38, 38), Color.White, rotationRad, new Vector2(19f, 19f), 4f, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
        #endregion
    }
}
