/*
 * Plays the RoboGuppy's death animation. Every frame it picks a random jitter of length
 * shakeAmount, cycles the mouth frames 0 to 3 with a sound on each wrap, and every 41 ms spawns
 * explosions and an outward-flying shard. A two-phase machine plays a defeat sound, waits 500 ms,
 * then sinks and rotates the body while shakeAmount grows; at 20 it fires the final explosion and
 * metal burst and clears alive. Draw applies the shared jitter and rotation to the body and mouth
 * so they move as one piece.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_RoboGuppy_Outro : Boss
    {
        private Texture2D spriteSheet;

        public B_RoboGuppy_Outro()
        {
            Width = 360;
            Height = 360;
            weight = 0;
            alwaysUpdate = true;
            ignoreAllCollisions = true;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboGuppy");
            base.loadContent();
        }
        
        private float animTimerMouth;
        private float fxTimer;
        private int mouthFrameX;

        private float rotation_deg;
        
        public override void Initialize()
        {
            animTimerMouth = 0;
            mouthFrameX = 0;
            
            fxTimer = 0;
            
            // Resets the jitter length, which grows in phase 1 and ends the sequence when it
            // reaches 20.
            shakeAmount = 4;

            outroTimer = 0;
            outroPhase = 0;

            Velocity = Vector2.Zero;

            Rotation_Deg = 0;
            
            base.Initialize();
        }

        private float Rotation_Deg
        {
            get
            {
                return rotation_deg;
            }
            // Wraps by a single 360 step, e.g. -0.15 becomes 359.85.
            set
            {
                rotation_deg = value;
                if (rotation_deg < 0)
                {
                    rotation_deg += 360;
                }
                if (rotation_deg > 360)
                {
                    rotation_deg -= 360;
                }
            }
        }
        
        private Vector2 shakeOffset = Vector2.Zero;
        private float shakeAmount = 4;
        private Vector2 particleDirection = Vector2.Zero;
        private float outroTimer;
        private int outroPhase;
        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            shakeOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
            shakeOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            // A random direction scaled to shakeAmount. Draw adds it to both sprites, so the body
            // and mouth jitter together.
            shakeOffset = MIRIZOUtility.SafeNormalize(shakeOffset) * shakeAmount;

            animTimerMouth += elapsedTimeMilliseconds;
            // Advances the mouth every 31 ms. The sound plays each time frame 3 wraps back to 0,
            // i.e. every fourth step.
            if (animTimerMouth >= 31)
            {
                animTimerMouth = 0;
                ++mouthFrameX;
                if (mouthFrameX > 3)
                {
                    MIRIZOAudioEngine.PlaySound("Robo-Guppy Mouth Death", Center);
                    mouthFrameX = 0;
                }
            }
            
            
            fxTimer += elapsedTimeMilliseconds;

            // Effects fire on a 41 ms cadence, and resetting to 0 drops any overshoot.
            if (fxTimer >= 41)
            {
                fxTimer = 0;
                MakeParticle_LittleExplosion((int)MinX, (int)MaxX, (int)MinY, (int)MaxY);

                if (MIRIZOUtility.GetRandomBool(10))
                {
                    MakeParticle_BigExplosion((int) MinX, (int) MaxX, (int) MinY, (int) MaxY);
                }

                // The shard starts 160..319 px out along a random direction, travels further out
                // along it at 10..19, and is rotated to face that way.
                particleDirection = MIRIZOUtility.GetRandomVector2();

                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    Center + particleDirection*Game1.RandomNumber.Next(160,320),
                    particleDirection * Game1.RandomNumber.Next(10, 20),
                    0,
                    new Rectangle(234, 0, 6, 17),
                    new Vector2(2,2),
                    Color.White,
                    255,
                    0,
                    MIRIZOUtility.Vector2ToRadians(particleDirection),
                    0,
                    4,
                    1,
                    Game1.RandomNumber.Next(20,40),
                    3,
                    true,
                    0,
                    -1,
                    false,
                    false
                );
            }

            
            if (outroPhase == 0)
            {
                // outroTimer is only 0 or less on entry. Setting it to 1 makes the defeat sound
                // play once, then 500 ms (1000/2f) pass before sinking starts.
                if (outroTimer <= 0)
                {
                    outroTimer = 1;
                    MIRIZOAudioEngine.PlaySound("Robo-Guppy HP0",Center,1,-99,true);
                }

                outroTimer += elapsedTimeMilliseconds;
                if (outroTimer >= 1000/2f)
                {
                    outroTimer = 0;
                    ++outroPhase;
                }
            } else if (outroPhase == 1)
            {
                
                // A constant downward velocity, set every frame, over the zero velocity from
                // Initialize.
                velocity.Y = 1.25f;
                Rotation_Deg -= 2.25f/15f * MIRIZOTimeEngine.TimeSpeed;
                // At TimeSpeed 1, shake grows 0.1 and rotation falls 0.15 per frame, so going from
                // 4 to 20 takes 160 frames and turns the body 24°.
                shakeAmount += 1.5f / 15f * MIRIZOTimeEngine.TimeSpeed;
                
                if (shakeAmount >= 20)
                {
                    shakeAmount = 20;
                    MakeParticle_FinalExplosion(Center);
                        
                    
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(Center,
                        20, 3, -70, 70, 8, 32, 0, 125,
                        400,
                        800,
                        true,
                        64,
                        224
                    );
                    // Clears alive directly instead of calling die.
                    alive = false;
                }
            }
            
            base.Update(elapsedTimeMilliseconds);
        }

        private Vector2 MouthPosition
        {
            get
            {
                // Rotates the 68 px mouth offset by the body's angle so the mouth stays fixed to
                // the rotated body.
                return Center + Vector2.Transform(new Vector2(0, 68), Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg)));
            }
        }
        
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Both sprites take the angle in radians and rotate about their own centres, at a
            // fixed scale of 4.
            spriteBatch.Draw(spriteSheet, Center + shakeOffset, 
                new Rectangle (0, 0, 160, 160), 
                Color.White, MathHelper.ToRadians(Rotation_Deg), new Vector2 (80, 80), 4, SpriteEffects.None, 0);
            spriteBatch.Draw (spriteSheet, MouthPosition + shakeOffset, 
                new Rectangle (mouthFrameX * 84, 160, 84, 30), 
                Color.White, MathHelper.ToRadians(Rotation_Deg), new Vector2 (42, 15), 4, SpriteEffects.None, 0);
            
            base.Draw(spriteBatch);
        }
    }
}
