/*
 * Animates a background object that sets off small explosions and shakes at random intervals until
 * Trigger starts a timed build-up. During the build-up, explosions come faster, the camera shake
 * grows, a build-up sound plays once and a white overlay fades in. ReadyToExplode turns true once
 * that overlay is fully opaque, so callers poll it after calling Trigger. Initialize clears the
 * triggered state and moves the entity far away. Update also turns a decaying shakeIntensity into
 * the random jitter that Draw applies to both sprites.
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
    public class BE_1_BlastJumper : BackgroundEntity
    {
        /// <summary>
        /// Build-up length in milliseconds; introTimer is clamped to it, so introTimer /
        /// BUILDUP_DURATION runs from 0 to 1.
        /// </summary>
        private const float BUILDUP_DURATION = 1250;

        Vector2 shakeVector = Vector2.Zero;
        float whiteAlpha, introTimer;
        bool isTriggered;

        float explosionTimer;

        bool playedSound_buildUp;
        float shakeIntensity;

        public bool IsFacingRight;

        public BE_1_BlastJumper()
            : base("Sprites/Levels/1_city_entities", new Vector2(-9999), 0f, 4, BGTileSettings.None, Vector2.Zero)
        {
        }
        public void Initialize()
        {
            isTriggered = false;

            whiteAlpha = introTimer = 0;
            CenterActual = new Vector2(-9999);
        }
        public void Trigger()
        {
            // Repeated calls while already triggered are ignored, so the build-up is never
            // restarted.
            if (isTriggered)
                return;
            isTriggered = true;

            introTimer = 0;
            whiteAlpha = 0;
            playedSound_buildUp = false;
        }


        public bool ReadyToExplode
        {
            get
            {
                if (isTriggered && whiteAlpha >= 255)
                    return true;
                return false;
            }
        }
        public override void Update(float elapsedTimeMilliseconds)
        {
            if (isTriggered)
            {
                introTimer += elapsedTimeMilliseconds;
                explosionTimer += elapsedTimeMilliseconds;
                // The interval shrinks as the build-up progresses: 250 * |1.25 - t| gives 312.5 ms
                // at t = 0 and 62.5 ms once introTimer is clamped at t = 1.
                if (explosionTimer > 250 * Math.Abs(1.25f - introTimer / BUILDUP_DURATION))
                {
                    Vector2 direction = MIRIZOUtility.GetRandomVector2();

                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(CenterFinal + direction * 160, direction * 4, false);

                    MIRIZOAudioEngine.PlaySound("Explosion Small", CenterFinal, (Game1.RandomNumber.Next(70, 100) * 0.01f));




                    // Camera shake and local jitter both scale with progress, reaching 24 and 48
                    // at the end of the build-up.
                    Game1.Camera.Shake(24 * (introTimer / BUILDUP_DURATION), 0.95f);
                    shakeIntensity = 48 * (introTimer / BUILDUP_DURATION);
                    explosionTimer = 0;
                }

                // Starts the build-up sound 85 ms before the build-up ends; the flag limits it to
                // one play per Trigger.
                if (introTimer >= (BUILDUP_DURATION - 85))
                {
                    if (!playedSound_buildUp)
                    {
                        MIRIZOAudioEngine.PlaySound("Blast Jumper Build up for mega explosion death", CenterFinal);
                        playedSound_buildUp = true;
                    }
                }
                if (introTimer >= BUILDUP_DURATION)
                {
                    introTimer = BUILDUP_DURATION;
                    // After the build-up, the overlay gains 8 alpha per frame at normal time
                    // speed, so it reaches 255 after about 32 frames and ReadyToExplode becomes
                    // true.
                    whiteAlpha = MathHelper.Clamp(whiteAlpha + 8 * MIRIZOTimeEngine.TimeSpeed, 0, 255);
                }
            }
            else
            {
                explosionTimer += elapsedTimeMilliseconds;
                if (explosionTimer > 250)
                {
                    Vector2 direction = MIRIZOUtility.GetRandomVector2();

                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(CenterFinal + direction * 160, direction * 4, false);

                    MIRIZOAudioEngine.PlaySound("Explosion Small", CenterFinal, (Game1.RandomNumber.Next(70, 100) * 0.01f));



                    shakeIntensity = Game1.RandomNumber.Next(4, 24);
                    // A random reset value from -640 to 124 means the next idle explosion comes
                    // after roughly 126 to 890 ms, which keeps the idle bursts irregular.
                    explosionTimer = Game1.RandomNumber.Next(-640, 125);
                }
            }

            // A new random jitter is scaled by shakeIntensity, which then drops by 10% of its
            // value per frame at normal time speed.
            shakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            shakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            shakeVector *= shakeIntensity;
            shakeIntensity = MathHelper.Lerp(shakeIntensity, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);

            base.Update(elapsedTimeMilliseconds);
        }



        private SpriteEffects spriteEffects
        {
            get
            {
                if (!IsFacingRight)
                    return SpriteEffects.None;
                return SpriteEffects.FlipHorizontally;
            }
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The grey-tinted base is drawn first, then a same-sized white frame on top using
            // whiteAlpha, so the object fades to white near the end.
            spriteBatch.Draw(BackgroundTexture, CenterFinal + shakeVector,
                new Rectangle(132, 254, 134, 84), new Color(160, 160, 160),
                0, new Vector2(67, 42), 4f, spriteEffects, 0);

            spriteBatch.Draw(BackgroundTexture, CenterFinal + shakeVector,
                new Rectangle(266, 254, 134, 84), new Color(255, 255, 255, (int)whiteAlpha),
                0, new Vector2(67, 42), 4f, spriteEffects, 0);
        }
    }
}
