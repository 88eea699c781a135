/*
 * Plays the Robo-Bunny boss entrance, then swaps itself for the fighting boss. Update steps
 * through a phase counter. Phase 0 holds the bunny above the camera while a growing shake builds,
 * and after 500 ms it fires debris and starts the first air dash. Phases 1 to 4 each wait for the
 * current dash to land, pause 75 ms and launch the next. Phase 5 waits 400 ms and plays a vocal,
 * and the last phase waits 750 ms, spawns and registers B_RoboBunny and removes this entity.
 * UpdateAirDash moves the body toward airDashTarget, and a zero target is the "not dashing" state
 * read by InAirDash, RotationBodyRad and Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_RoboBunny_Intro : Boss
    {
        public B_RoboBunny_Intro()
            : base()
        {
            // Zero weight and disabled tile and entity collisions let the bunny hang above the
            // screen and pass through walls while dashing. alwaysUpdate and alwaysDraw keep the
            // sequence running while it starts outside the camera view.
            this.Width = 80;
            this.Height = 80;
            this.weight = 0.0f;
            this.alwaysUpdate = true;
            this.alwaysDraw = true;
            this.ignoreAllCollisions = true;

            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
        }

        protected override void loadContent()
        {
            // Draw takes every body, head and arm frame from this one sheet.
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboBunny");
            base.loadContent();
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // The starting spot is a quarter of the way across the room and 320 px above the top
            // of the camera view, so the bunny begins off-screen. For a room spanning X 0 to 1600
            // this gives X = 400.
            center = new Vector2(
                MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.25f),
                Game1.Camera.ViewArea.Top - 320
            );
        }

        public override void Initialize()
        {
            // Resets to phase 0 with no dash in progress, since a zero airDashTarget means idle.
            introTimer = 0;
            introPhase = 0;

            airDashTarget = Vector2.Zero;
            base.Initialize();
        }

        #region [Circle around arena]
        private Texture2D spriteSheet;

        /// <summary>
        /// Milliseconds spent in the current phase, reset to 0 each time the phase advances.
        /// </summary>
        private float introTimer;
        /// <summary>
        /// Runs from 0 to 6, and every value from 6 upward is the final hand-over phase.
        /// </summary>
        private int introPhase;

        private Vector2 circleCenter { get { return new Vector2(BossRoom_CenterX, BossRoom_CenterY); } }
        /// <summary>
        /// The radius is 37.5% of the shorter room side (half of it, times 0.75), so the circle
        /// fits inside the room. A 1600 by 900 room gives 900 × 0.375 = 337.5 px.
        /// </summary>
        private float circleRadius { get { return Math.Min(BossRoom_MaxX - BossRoom_MinX, BossRoom_MaxY - BossRoom_MinY) * 0.5f * 0.75f; } }

        /// <summary>
        /// Rotates the point straight above circleCenter by rotationDeg, giving an offset of (r·sin
        /// θ, −r·cos θ). With screen Y growing downward, 0 is the top, 90 is the right-hand side
        /// and positive angles run clockwise.
        /// </summary>
        private Vector2 getPositionAroundCircle(float rotationDeg)
        {
            return circleCenter + Vector2.Transform(new Vector2(0, -circleRadius), Matrix.CreateRotationZ(MathHelper.ToRadians(rotationDeg)));
        }
        #endregion


        #region [Update]
        /// <summary>
        /// Simulated milliseconds since the last dash trail particle, reset when a particle spawns
        /// or a dash lands.
        /// </summary>
        private float fxTimer;

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();
            // Forced on every frame, so whenever an arm is drawn it is the pistol arm.
            usingPistols = true;

            // The bunny turns to face the player only when the player is fully past either side of
            // its box. While the two overlap horizontally, the last facing is kept, and
            // UpdateAirDash overrides this during dashes.
            if (Game1.Player.Center.X > MaxX)
            {
                spriteEffectsBody = SpriteEffects.None;
            }

            if (Game1.Player.Center.X < MinX)
            {
                spriteEffectsBody = SpriteEffects.FlipHorizontally;
            }

            if (introPhase == 0)
            {
                // Pinned above the camera on every frame of phase 0, so it stays hidden even if
                // the camera moves before the explosion.
                center = new Vector2(
                    MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.25f),
                    Game1.Camera.ViewArea.Top - 320
                );

                float introDuration = 800.0f;

                // Shake strength is read before the timer increments and grows with it. It is 16
                // at 400 ms and just under 20 on the last frame before 500 ms. The 800 ms divisor
                // is never reached because the phase ends at 500.
                Game1.Camera.Shake(32.0f * (introTimer / introDuration), 0.95f);

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 500)
                {
                    // Explosions
                    {
                        // Each of the 32 debris pieces starts 128 px above the room's top edge,
                        // between 160 px left and 159 px right of the bunny (Random.Next excludes
                        // its upper bound). Each is pushed along a random vector scaled by an
                        // integer from 4 to 47.
                        for (int i = 0; i < 32; i++)
                        {
                            Level_4_launch_3.MakeParticle_Debris(new Vector2(Center.X + Game1.RandomNumber.Next(-160, 160), BossRoom_MinY - 128), MIRIZOUtility.GetRandomVector2(125, 165) * Game1.RandomNumber.Next(4, 48), 1250);
                        }

                        Game1.Camera.Shake(64.0f, 0.95f);
                        MIRIZOAudioEngine.PlaySound("Explosion Medium", volumeModifier: 0.85f);
                    }
                    
                    MIRIZOAudioEngine.PlaySound("Robo-Bunny Quick Jump", Center);

                    // The first dash target. With the next four (144, 0, -144, 72), these are the
                    // five corners of a regular pentagon spaced 72° apart. Each jump skips one
                    // corner, so the flight path traces a five-pointed star.
                    airDashTarget = getPositionAroundCircle(-72);
                    introTimer = 0;
                    introPhase++;
                }
            }
            else if (introPhase == 1)
            {
                // Phases 1 to 4 share this shape. The timer only runs once the previous dash has
                // landed, so each jump starts 75 ms after arrival however long the flight took.
                if (!InAirDash)
                {
                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 75.0f)
                    {
                        MIRIZOAudioEngine.PlaySound("Robo-Bunny Quick Jump", Center);
                        airDashTarget = getPositionAroundCircle(72 * 2);
                        introTimer = 0;
                        introPhase++;
                    }
                }
            }
            else if (introPhase == 2)
            {
                if (!InAirDash)
                {
                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 75.0f)
                    {
                        MIRIZOAudioEngine.PlaySound("Robo-Bunny Quick Jump", Center);
                        airDashTarget = getPositionAroundCircle(0);
                        introTimer = 0;
                        introPhase++;
                    }
                }
            }
            else if (introPhase == 3)
            {
                if (!InAirDash)
                {
                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 75.0f)
                    {
                        MIRIZOAudioEngine.PlaySound("Robo-Bunny Quick Jump", Center);
                        airDashTarget = getPositionAroundCircle(-72 * 2);
                        introTimer = 0;
                        introPhase++;
                    }
                }
            }
            else if (introPhase == 4)
            {
                if (!InAirDash)
                {
                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 75.0f)
                    {
                        MIRIZOAudioEngine.PlaySound("Robo-Bunny Quick Jump", Center);
                        airDashTarget = getPositionAroundCircle(72);
                        introTimer = 0;
                        introPhase++;
                    }
                }
            }
            else if (introPhase == 5)
            {
                // After the fifth landing at 72° no target is set, so the bunny holds that corner
                // for 400 ms before the vocal.
                if (!InAirDash)
                {
                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 400.0f)
                    {
                        MIRIZOAudioEngine.PlaySound("Robo-Bunny Intro Vocal", Center);
                        introTimer = 0;
                        introPhase++;
                    }
                }
            }
            else
            {
                // Final phase: 750 ms after the vocal, the real boss takes over at this entity's
                // current Center.
                introTimer += elapsedTimeMilliseconds;

                if (introTimer >= 750.0f)
                {
                    // Spawn real boss.
                    var bunny = MIRIZOEntityEngine.MakeGenericEntity<B_RoboBunny>(Center, Vector2.Zero);
                    // The new boss gets the same room bounds and inherits the current facing and
                    // head frame, so the swap shows no jump in pose.
                    bunny.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                    bunny.SetAnimation(spriteEffectsBody, headFrameY);

                    MIRIZOBossEngine.GetInstance().RegisterBoss(bunny);

                    die(false);
                }
            }


            // Runs after the phase logic, so a target set earlier this frame starts moving on the
            // same frame.
            UpdateAirDash(elapsedTimeMilliseconds);


            // UpdateAirDash may clear this flag in slow motion or on landing. It is set again here
            // so base.Update always runs with collisions ignored.
            ignoreAllCollisions = true;
            base.Update(elapsedTimeMilliseconds);

            // Idle animation advances one column every 125 ms through 0, 1, 2 and wraps, so a full
            // cycle takes 375 ms.
            animTimer += elapsedTimeMilliseconds;
            if (animTimer >= 125)
            {
                animTimer = 0;

                animFrameX++;
                if (animFrameX > 2)
                {
                    animFrameX = 0;
                }
            }
        }
        #endregion


        #region [AirDash]
        /// <summary>
        /// Zero doubles as "no dash", so a target of exactly (0, 0) would never start a dash.
        /// </summary>
        private Vector2 airDashTarget = Vector2.Zero;

        private bool InAirDash { get { if (airDashTarget != Vector2.Zero) return true; return false; } }

        private void UpdateAirDash(float elapsedTimeMilliseconds)
        {
            if (airDashTarget == Vector2.Zero) return;

            // Moves 20 px per step toward the target, with the direction recomputed each update
            // from the current Center.
            Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, airDashTarget) * 20;

            if (Velocity.X > 0)
            {
                spriteEffectsBody = SpriteEffects.None;
            }
            else
            {
                spriteEffectsBody = SpriteEffects.FlipHorizontally;
            }

            // At near-normal time, extraUpdates is raised to 10 and the body ignores collisions.
            // In slow motion it is 0 and collisions return. The arrival check below counts this as
            // 11 or 1 steps per frame.
            if (MIRIZOTimeEngine.TimeSpeed >= 0.9f)
            {
                extraUpdates = 10;
                ignoreAllCollisions = true;
            }
            else
            {
                extraUpdates = 0;
                ignoreAllCollisions = false;
            }

            // The arrival tolerance equals one frame of travel: 20 px × (extraUpdates + 1), so 220
            // px at normal speed and 20 px in slow motion. Snapping to the target then stops the
            // next frame from overshooting it.
            if ((Center - airDashTarget).Length() <= (20 * (extraUpdates + 1)))
            {
                center = airDashTarget;

                ignoreAllCollisions = false;

                // FX END
                {
                    // Spawns two landing particles, a cyan burst and a shape rotated to face back
                    // along -Velocity. They must be made before Velocity is cleared below, since
                    // the second one reads it.
                    fxTimer = 0;
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0.0f, new Rectangle(156, 52, 52, 52), null, new Color(54, 255, 224), 255, 24, 0, 0, 4f, 1.1f, 1, 0, false, 0, -1, false, false);
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0.0f, new Rectangle(340, 150, 66, 75), new Vector2(34, 45), Color.White, 192, 24, MIRIZOUtility.Vector2ToRadians(-Velocity), 0, 5f, 1.05f, 1, 0, false, 0, -1, false, false);
                }

                // Clearing the target ends the dash, which makes InAirDash false so Update's phase
                // timer can run.
                airDashTarget = Vector2.Zero;
                Velocity = Vector2.Zero;
            }
            else
            {
                // FX DURING
                {
                    // Trail spacing uses simulated time, elapsed × (extraUpdates + 1). At normal
                    // speed a 16 ms frame counts as 176 ms and emits one particle per frame,
                    // because the timer resets rather than subtracting. In slow motion a particle
                    // spawns about every 31 ms.
                    fxTimer += elapsedTimeMilliseconds * (extraUpdates + 1);
                    if (fxTimer >= 31)
                    {
                        fxTimer = 0;

                        // Each trail particle appears 64 px behind the body, opposite Velocity,
                        // and is rotated to the direction of travel.
                        MIRIZOParticleEngine.GetInstance().MakeParticle(Center - (MIRIZOUtility.SafeNormalize(Velocity) * 64), Vector2.Zero, 0.0f, new Rectangle(406, 106, 40, 53), null, Color.White, 160, 24, MIRIZOUtility.Vector2ToRadians(Velocity), 0, 4.5f, 1.1f, 40, 1, false, 0, -1, false, false);
                    }
                }
            }
        }
        #endregion


        #region [Angle calculations]
        private int headFrameY;
        private Vector2 headLookAt = Vector2.Zero;

        /// <summary>
        /// Offset (4, -84) from Center, passed through a Z rotation built from RotationBodyRad.
        /// Outside dashes that angle is 0, so the head sits 84 px above and 4 px right of Center.
        /// </summary>
        private Vector2 HeadPosition
        {
            get
            {
                return (Center + Vector2.Transform(new Vector2(4, -84), Matrix.CreateRotationZ(MathHelper.ToRadians(RotationBodyRad))));
            }
        }

        /// <summary>
        /// The shoulder is 20 px above Center and 16 px to the side, mirrored with the body's
        /// facing: left of Center when unflipped and right when flipped.
        /// </summary>
        private Vector2 ArmPivotPosition
        {
            get
            {
                if (spriteEffectsBody == SpriteEffects.None)
                {
                    return (Center + Vector2.Transform(new Vector2(-16, -20), Matrix.CreateRotationZ(RotationBodyRad)));
                }
                else
                {
                    return (Center + Vector2.Transform(new Vector2(16, -20), Matrix.CreateRotationZ(RotationBodyRad)));
                }
            }
        }

        /// <summary>
        /// Lies 128 px up the arm and 24 px sideways from the pivot, with the sideways sign
        /// mirrored by spriteEffectsArm, then rotated by armRotationRad.
        /// </summary>
        private Vector2 MuzzlePosition
        {
            get
            {
                if (spriteEffectsArm == SpriteEffects.None)
                {
                    return (ArmPivotPosition + Vector2.Transform(new Vector2(-24, -128), Matrix.CreateRotationZ((armRotationRad))));
                }
                else
                {
                    return (ArmPivotPosition + Vector2.Transform(new Vector2(24, -128), Matrix.CreateRotationZ((armRotationRad))));
                }
            }
        }

        /// <summary>
        /// The body tilts to the dash direction and is upright (0) whenever no target is set.
        /// </summary>
        private float RotationBodyRad
        {
            get
            {
                if (this.InAirDash)
                {
                    return MIRIZOUtility.Vector2ToRadians(Velocity);
                }
                else
                {
                    return 0;
                }
            }
        }

        private float armRotationRad;
        private bool usingPistols = true;
        #endregion


        #region [Eye animation]
        private SpriteEffects spriteEffectsArm;
        private SpriteEffects spriteEffectsBody;

        private int animFrameX;
        private float animTimer;

        public override void Draw(SpriteBatch spriteBatch)
        {
            // During a dash the body is drawn only in slow motion (TimeSpeed below 0.9), using the
            // column at x = 288 rotated to the flight angle. At normal speed, only the trail
            // particles from UpdateAirDash show the bunny.
            if (InAirDash)
            {
                if (MIRIZOTimeEngine.TimeSpeed < 0.9f)
                {
                    spriteBatch.Draw(this.spriteSheet,
                    Center + FlinchVector,
                    new Rectangle(48 * 6, 0, 48, 84),
                    Color.White,
                    RotationBodyRad,
                    new Vector2(48 / 2, 84 / 2),
                    4,
                    spriteEffectsBody,
                         0);
                }
            }
            else
            {
                // Body frames are 48 × 84 texels at column animFrameX, drawn at 4× (192 × 336 px)
                // around their centre.
                spriteBatch.Draw(this.spriteSheet,
                Center + FlinchVector,
                new Rectangle(48 * animFrameX, 0, 48, 84),
                Color.White,
                0,
                new Vector2(48 / 2, 84 / 2),
                4,
                spriteEffectsBody,
                     0);

                // A second pass over the body tinted with ReflectColour, with its column set by
                // ReflectTextureOffset and the animation frame.
                spriteBatch.Draw(this.spriteSheet,
                Center + FlinchVector,
                new Rectangle(this.ReflectTextureOffset * 150 + ((animFrameX - 3) * 50), 320, 50, 84),
                ReflectColour,
                0,
                new Vector2(25, 42),
                4,
                spriteEffectsBody,
                     0);

                // The head and arm layers are drawn only while headLookAt is non-zero, and the
                // head turns to face along that vector.
                if (headLookAt != Vector2.Zero)
                {
                    // Head
                    spriteBatch.Draw(this.spriteSheet,
                    HeadPosition + FlinchVector,
                    new Rectangle(464, headFrameY * 40, 40, 40),
                    Color.White,
                    MIRIZOUtility.Vector2ToRadians(headLookAt),
                    new Vector2(40 / 2, 40 / 2),
                    4,
                    SpriteEffects.None,
                         0);

                    spriteBatch.Draw(this.spriteSheet,
                    HeadPosition + FlinchVector,
                    new Rectangle(432 + (this.ReflectTextureOffset * 40), 318 + (headFrameY * 40), 40, 40),
                    this.ReflectColour,
                    MIRIZOUtility.Vector2ToRadians(headLookAt),
                    new Vector2(40 / 2, 40 / 2),
                    4,
                    SpriteEffects.None,
                         0);

                    // Arm
                    if (this.usingPistols == true)
                    {
                        // The pistol arm's origin sits 12 texels below its middle, so it turns
                        // about the shoulder point.
                        spriteBatch.Draw(this.spriteSheet,
                     ArmPivotPosition + FlinchVector,
                     new Rectangle(388, 192, 36, 42),
                     Color.White,
                     armRotationRad,
                     new Vector2(36 / 2, 42 / 2 + 12),
                     4,
                     spriteEffectsArm,
                          0);
                    }
                    else
                    {
                        // The other arm is drawn plainly, then again with its reflect-tinted row.
                        // Both passes pivot 13 texels below their middle.
                        spriteBatch.Draw(this.spriteSheet,
                     ArmPivotPosition + FlinchVector,
                     new Rectangle(256, 192, 44, 46),
                     Color.White,
                     armRotationRad,
                     new Vector2(44 / 2, 46 / 2 + 13),
                     4,
                     spriteEffectsArm,
                          0);

                        spriteBatch.Draw(this.spriteSheet,
                     ArmPivotPosition + FlinchVector,
                     new Rectangle(300, 318 + (this.ReflectTextureOffset * 46), 44, 46),
                     this.ReflectColour,
                     armRotationRad,
                     new Vector2(44 / 2, 46 / 2 + 13),
                     4,
                     spriteEffectsArm,
                          0);
                    }
                }
            }

            base.Draw(spriteBatch);
        }
        #endregion
    }
}
