/*
 * Plays the scripted entrance for the second ninja phase, moved forward one step of introPhase at
 * a time by Update. The ninja vanishes in smoke, and a growing, fading-in shadow appears near the
 * right side of the room. The ninja then drops from the shadow onto the floor with a camera shake,
 * holds a landing loop and plays a jump cue. It shows a sword pose, turns toward the player, and
 * replaces itself with a B_Ninja_PII that gets the room bounds and its facing. Draw renders the
 * shadow first and picks the ninja's sprite region by phase; introTimer is reset on every phase
 * change.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_Ninja_PII_Intro : Boss
    {
        #region Fields (13) 

        /// <summary>
        /// Holds both the ninja frames and the shadow frames that Draw cuts out of it; it is loaded
        /// in loadContent.
        /// </summary>
        private Texture2D spriteSheet;
        /// <summary>
        /// Phases 0 to 6 each have their own branch in Update, and every value of 7 or more runs
        /// the final hand-off branch.
        /// </summary>
        private int introPhase;
        /// <summary>
        /// Milliseconds spent in the current phase, set back to 0 whenever introPhase advances.
        /// </summary>
        private float introTimer;
        private bool isFacingRight;
        /// <summary>
        /// In phase 2 shadowScale is lerped from this value up to SHADOW_MAX_SCALE.
        /// </summary>
        private const float SHADOW_MIN_SCALE = 1.0f;
        private const float SHADOW_MAX_SCALE = 4.0f;
        /// <summary>
        /// The shadow animation runs in every phase, independent of introPhase: frames 0 to 3, one
        /// step per 31 ms.
        /// </summary>
        private float shadowAnimTimer;
        private int shadowAnimFrameX;
        private int animFrameX;
        private int animFrameY;
        private float animTimer;
        /// <summary>
        /// Initialize sets this to the far offscreen point (-9999, -9999), and it returns there
        /// once the ninja drops, so the shadow is only visible during phases 2 and 3.
        /// </summary>
        private Vector2 shadowPosition = Vector2.Zero;
        private float shadowScale = 1.0f;

        #endregion Fields 

        #region Constructors (1) 

        public B_Ninja_PII_Intro()
        {
            Width = 50;
            Height = 192;
            // The intro is a non-combat actor, but collidesWithTiles stays on so the phase 3 fall
            // can end on the floor through OnGround.
            ignoreAllCollisions = true;
            alwaysUpdate = true;
            invincible = true;
            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        #endregion Constructors 

        #region Properties (3) 

        private float shadowAlpha
        {
            // Maps the scale 1 to 2.5 onto alpha 0 to 255, since (scale - 1) * 2 / 3 reaches 1 at
            // 2.5. For example, scale 1.75 gives a factor of 0.5, so alpha is 127.5. Lerp does not
            // clamp its amount, so without the Clamp a scale of 4 would give 510.
            get { return MathHelper.Clamp(MathHelper.Lerp(0, 255, (shadowScale - 1) * 2 / (4-1)), 0, 255); }
        }

        private Color shadowColour
        {
            // The alpha is already clamped to 0 to 255, so the byte cast only drops the fraction.
            get { return new Color(255, 255, 255, (int)(byte)shadowAlpha); }
        }

        private SpriteEffects spriteEffects
        {
            get
            {
                // The sprite is drawn unflipped only when facing right; otherwise it is mirrored.
                if (isFacingRight)
                {
                    return SpriteEffects.None;
                }
                else
                {
                    return SpriteEffects.FlipHorizontally;
                }
            }
        }

        #endregion Properties 

        #region Methods (4) 

        // Protected Methods (1) 

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/3_ninja");
            base.loadContent();
        }

        // Public Methods (3) 

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The shadow is drawn before the ninja so the ninja appears on top. The origin (32,
            // 32) centres the 64x64 frame on shadowPosition, and the frame is scaled by
            // shadowScale.
            spriteBatch.Draw(spriteSheet, shadowPosition, new Rectangle(512 + 64 * shadowAnimFrameX, 324, 64, 64), shadowColour, 0, new Vector2(32, 32), shadowScale, SpriteEffects.None, 0);
            // Phases 0 to 5 use 68x90 frames whose rows start at y = 144. From phase 6 on, Draw
            // uses 64x72 frames starting at x = 256, which is the sword and standing set.
            if (introPhase < 6)
            {
                spriteBatch.Draw(spriteSheet, Center, new Rectangle(animFrameX * 68, 144 + animFrameY * 90, 68, 90), Color.White, 0, new Vector2(34, 60), 4, spriteEffects, 0);
            }
            else
            {
                spriteBatch.Draw(spriteSheet, Center, new Rectangle(256 + animFrameX * 64, animFrameY * 72, 64, 72), Color.White, 0, new Vector2(32, 47), 4, spriteEffects, 0);
            }
            base.Draw(spriteBatch);
        }

        public override void Initialize()
        {
            introPhase = 0;
            introTimer = 0;
            // Keeps the shadow offscreen until phase 1 gives it its position.
            shadowPosition = new Vector2(-9999);
            isFacingRight = false;
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();
            // weight and extraUpdates are cleared every frame, so only phase 3, which sets them
            // again, gives the ninja gravity.
            weight = 0;
            extraUpdates = 0;

            // Runs for a single frame: smoke bursts at the spawn point, then the ninja is parked
            // offscreen.
            if (introPhase == 0)
            {
                makeSmokeParticles();
                isFacingRight = false;
                center = new Vector2(-9999);

                introPhase++;
                introTimer = 0;
            }
            else if (introPhase == 1)
            {
                introTimer += elapsedTimeMilliseconds;
                // After 750 ms the shadow appears 85% of the way from the room's centre X to its
                // max X, at centre Y. For example, centre 1000 and max 2000 give x = 1850.
                if (introTimer >= 750)
                {
                        shadowPosition = new Vector2(MathHelper.Lerp(BossRoom_CenterX, BossRoom_MaxX, 0.85f), BossRoom_CenterY);
                        animFrameX = 6;
                        animFrameY = 1;

                        introPhase++;
                        introTimer = 0;
                }
            }
            else if (introPhase == 2)
            {
                introTimer += elapsedTimeMilliseconds;
                // The shadow grows over twice the difficulty's shadow time. With 500 ms that is
                // 1000 ms, and at 250 ms the scale is 1.75. The factor is not clamped, so on the
                // last frame the scale can pass 4 slightly.
                shadowScale = MathHelper.Lerp(SHADOW_MIN_SCALE, SHADOW_MAX_SCALE, introTimer / (MIRIZODifficultyEngine.GetValue(B_Ninja_PI._shadowTime)*2));
                if (introTimer >= MIRIZODifficultyEngine.GetValue(B_Ninja_PI._shadowTime) * 2)
                {
                    // The ninja takes the shadow's spot with a small downward velocity and the
                    // shadow is hidden. The smoke is made after the move, so it bursts at the new
                    // position.
                    center = shadowPosition;
                    velocity.X = 0;
                    velocity.Y = 4;
                    shadowPosition = new Vector2(-9999);

                    makeSmokeParticles();

                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 3)
            {
                animFrameX = 6;
                animFrameY = 1;
                weight = 2;
                extraUpdates = 1;

                // Landing happens on real ground contact or, failing that, once the bottom edge
                // passes the room floor. In the second case the centre is snapped so the feet sit
                // on the floor (Height / 2 = 96).
                if (OnGround || MaxY > BossRoom_MaxY)
                {
                    animFrameX = 7;
                    animFrameY = 1;
                    animTimer = 0;

                    if (!OnGround)
                    {
                        center.Y = BossRoom_MaxY - Height / 2;
                    }
                    // Gravity and motion stop here so the ninja stays put through the landing
                    // effects.
                    weight = 0;
                    Velocity = Vector2.Zero;

                    Game1.Camera.Shake(24, 0.95f);
                    MIRIZOAudioEngine.PlaySound("Ninja Charge hits ground", Center, 0.8f);
                    Player.PlayEnvironmentalSound_Land(Center, 1);


                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 4)
            {
                Velocity = Vector2.Zero;
                animFrameY = 1;
                animTimer += elapsedTimeMilliseconds;
                // Frames 7 to 10 loop at 66 ms each. The range check wraps 11 back to 7 and also
                // repairs any frame value coming in from outside that range. The loop lasts 1000
                // ms.
                if (animTimer >= 66)
                {
                    animFrameX++;
                    animTimer = 0;
                }
                if (animFrameX < 7 || animFrameX > 10)
                {
                    animFrameX = 7;
                }

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 1000)
                {
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 5)
            {
                introTimer += elapsedTimeMilliseconds;
                // This phase only waits 600 ms, then plays the jump cues; no movement is applied.
                if (introTimer >= 600)
                {
                    MIRIZOAudioEngine.PlaySound("Ninja Jump", Center);
                    MIRIZOAudioEngine.PlaySound("Ninja Jump STEREO");

                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 6)
            {
                // Frame 6 of row 0 in the 64x72 set is held for 300 ms. Then Update switches to
                // frame 0 of row 1, where the final phase's animation starts.
                animFrameX = 6;
                animFrameY = 0;

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 300)
                {
                    MIRIZOAudioEngine.PlaySound("Ninja Put Away Sword", Center);
                    animFrameX = 0;
                    animFrameY = 1;

                    introPhase++;
                    introTimer = 0;
                }
            }
            else
            {
                // Facing only changes while the player's centre is past MaxX or MinX. While it
                // lies between them, the previous facing is kept.
                if (Game1.Player.Center.X > MaxX)
                {
                    isFacingRight = true;
                }
                if (Game1.Player.Center.X < MinX)
                {
                    isFacingRight = false;
                }

                animFrameY = 1;
                animTimer += elapsedTimeMilliseconds;
                // Frames step from 0 to 7 every 62 ms and then hold on 7.
                if (animTimer >= 62)
                {
                    animFrameX++;
                    if (animFrameX > 7)
                    {
                        animFrameX = 7;
                    }
                    animTimer = 0;
                }

                introTimer += elapsedTimeMilliseconds;
                // After 500 ms the real boss is created at this centre with the same room bounds
                // and registered. It is given the current flip so the hand-off shows no turn, and
                // then the intro removes itself.
                if (introTimer >= 500)
                {
                    B_Ninja_PII B_Ninja_PII = MIRIZOEntityEngine.MakeGenericEntity<B_Ninja_PII>(center, Vector2.Zero);
                    B_Ninja_PII.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                    MIRIZOBossEngine.GetInstance().RegisterBoss(B_Ninja_PII);
                    B_Ninja_PII.SpriteEffects = spriteEffects;
                    die(false);
                }
            }

            base.Update(elapsedTimeMilliseconds);

            shadowAnimTimer += elapsedTimeMilliseconds;
            if (shadowAnimTimer >= 31)
            {
                shadowAnimFrameX++;
                if (shadowAnimFrameX > 3)
                {
                    shadowAnimFrameX = 0;
                }
		        shadowAnimTimer = 0;
            }
        }

        #endregion Methods 

        #region Private Methods (2) 

        private void makeSmokeParticles()
        {
            makeBigSmoke(Center, Vector2.Zero);
            MIRIZOAudioEngine.PlaySound("Ninja Smoke", Center);

            // The angle offset is a random 0 to 89 degrees applied to all seven puffs.
            float a = Game1.RandomNumber.Next(0, 90);
            a = Game1.RandomNumber.Next(0, 90);
            int numToCreate = 7;
            Vector2 direction;
            for (int x = 0; x < numToCreate; ++x)
            {
                // Seven directions are spaced 360/7, about 51.4 degrees, apart, starting from
                // straight up, (0, -1), rotated by the offset.
                direction = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(a + ((360f / numToCreate) * x))));
                // Each puff is placed 16 to 79 px out along its direction and moves at 4 to 15
                // along it. Its vertical speed is cut to 60%, so the ring spreads wider than tall.
                makeBigSmoke(Center + direction * (float)Game1.RandomNumber.Next(16, 80), (direction * (float)Game1.RandomNumber.Next(4, 16)) * new Vector2(1, 0.6f));
            }
        }

        private void makeBigSmoke(Vector2 position, Vector2 velocity)
        {
            // One puff uses the 26x26 source rectangle at (192, 560) with a random start rotation
            // of 0 to 359 degrees. The remaining arguments are passed straight to the particle
            // engine.
            MIRIZOParticleEngine.GetInstance().MakeParticle(position, velocity, 0, new Rectangle(192, 560, 26, 26), null, Color.White, 255, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0, 4, 1, Game1.RandomNumber.Next(24, 40), 5, true);
        }

        #endregion Private Methods 
    }
}
