/*
 * Plays a boss's death sequence. A spinning shield sprite first eases onto the body while the
 * shake and spin speed ramp up. The body is then launched and ricochets inside the boss room until
 * seven counted bounces end it in a final explosion. Update drives every step and shares its
 * timers, shake, spin and outroPhase with Draw, which renders the body and the shield as two
 * separate sprites. A looping electricity cue follows the body, and one-shot sounds mark shield
 * half-turns and wall bounces.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_RoboWhite_Outro : Boss
    {
        Texture2D spriteSheet;

        //Variables
        float rotation_deg = 0;//rotation
        /// <summary>
        /// Degrees added to the shield rotation per update; Update raises it by 0.5 per update up
        /// to a cap of 32.
        /// </summary>
        float spinSpeed = 1.5f;

        /// <summary>
        /// Random jitter applied only to the body sprite in Draw; Update sets its length to
        /// shakeAmount.
        /// </summary>
        Vector2 shakeOffset = Vector2.Zero;
        Vector2 particleDirection = Vector2.Zero;
        /// <summary>
        /// Jitter radius in pixels; it grows by 0.1 per update up to 20, and reaching 15 is one of
        /// the conditions for leaving phase 0.
        /// </summary>
        float shakeAmount = 4;

        MIRIZOAudioEngine.LoopingCue loopingCue_electricity;

        float animTimer;
        int animFrameX;

        Vector2 shieldPosition = Vector2.Zero;
        
        /// <summary>
        /// Wall hits counted in phase 1; only the side walls and the floor add to it, and 7 ends
        /// the outro.
        /// </summary>
        int bounces;
        float fxTimer;

        /// <summary>
        /// 0 while the shield settles onto the body, 1 once the body has been launched; nothing
        /// here sets it back.
        /// </summary>
        int outroPhase;

        /// <summary>
        /// Rotation from the previous update, used to detect when the shield crosses into a new
        /// half-turn.
        /// </summary>
        float previousShieldRotDeg;

        public B_RoboWhite_Outro()
            : base()
        {
            // A 320 by 320 box with no weight that ignores tiles and entities, so only the
            // explicit wall checks in Update keep it inside the room.
            Width = 320;
            Height = 320;
            weight = 0f;
            alwaysUpdate = true;
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboWhite");
            base.loadContent();
        }

        public float Rotation_Deg
        {
            get
            {
                return rotation_deg;
            }
            // Keeps the angle in 0..360 with a single add or subtract of 360, which is enough for
            // steps under one turn; 370 becomes 10 and -5 becomes 355.
            set
            {
                rotation_deg = value;

                if (rotation_deg < 0)
                    rotation_deg += 360;

                if (rotation_deg > 360)
                    rotation_deg -= 360;
            }
        }

        public override void Initialize()
        {
            loopingCue_electricity = MIRIZOAudioEngine.CreateLoopingCue("Robo-White Death Loop", 0, 0);

            fxTimer = 0;
            outroPhase = 0;

            shakeOffset = Vector2.Zero;

            shakeAmount = 4;

            animFrameX = 2;
            animTimer = 0;

            spinSpeed = 1.5f;

            bounces = 0;

            shieldPosition = Vector2.Zero;
            // On a fresh instance previousShieldRotDeg is 0, so starting at 90 gives the same
            // half-turn index and no spin sound on the first update.
            Rotation_Deg = 90f;

            base.Initialize();
        }


        public override void Update(float elapsedTimeMilliseconds)
        {
            loopingCue_electricity.Update(Center, Velocity.Length(), 1f, 15f);

            // Integer division by 180 gives the half-turn the angle is in, and a change plays the
            // spin sound; 170 to 185 goes from 0 to 1, and 350 wrapping to 10 goes from 1 to 0.
            if (Math.Abs((int)(Rotation_Deg / 180f) - (int)(previousShieldRotDeg / 180f)) > 0)
            {
                MIRIZOAudioEngine.PlaySound("Robo-White Shield Spin", shieldPosition, 0.85f, -99f, false);
            }
            previousShieldRotDeg = Rotation_Deg;

            MIRIZOStyleEngine.Persist();

            //Visual updates _________________________________________________________________________________________
            animTimer += elapsedTimeMilliseconds;
            // Every 41 ms the body cycles frames 2, 3, 4 and emits two streaks placed 96 to 224
            // pixels out along a random direction, moving outward and rotated to face it.
            if (animTimer >= 41f)
            {
                animTimer = 0;
                animFrameX++;
                if (animFrameX > 4)
                    animFrameX = 2;

                for (int x = 0; x < 2; x++)
                {
                    particleDirection = MIRIZOUtility.GetRandomVector2();

                    MIRIZOParticleEngine.GetInstance().MakeParticle
                    (
                        Center + particleDirection * Game1.RandomNumber.Next(96, 224),
                        particleDirection * Game1.RandomNumber.Next(10, 20),
                        0,
                        new Rectangle(234, 0, 6, 17),
                        new Vector2(2),
                        Color.White,
                        255,// initialTransparency,
                        0,
                        MIRIZOUtility.Vector2ToRadians(particleDirection),
                        0,
                        4,
                        1,
                        Game1.RandomNumber.Next(20, 40),
                        3,
                        true,
                        0,
                        -1,
                        false,
                        false
                    );
                }
            }

            shakeOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
            shakeOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;

            

            // Normalizing fixes the jitter length at shakeAmount while keeping a random direction.
            shakeOffset = MIRIZOUtility.SafeNormalize(shakeOffset) * shakeAmount;
            
            // Both ramps run per update, scaled by TimeSpeed; at TimeSpeed 1 the shake goes from 4
            // to 15 in about 110 updates and the spin from 1.5 to 32 in 61.
            shakeAmount += 0.1f * MIRIZOTimeEngine.TimeSpeed;
            if (shakeAmount >= 20f)
                shakeAmount = 20;

            spinSpeed += 0.5f * MIRIZOTimeEngine.TimeSpeed;
            if (spinSpeed >= 32)
                spinSpeed = 32;

            Rotation_Deg += spinSpeed * MIRIZOTimeEngine.TimeSpeed;

            //Explosions_______________________________________________________________________________________________
            fxTimer += elapsedTimeMilliseconds;

            // An independent 41 ms timer adds one more streak, placed farther out at 160 to 320
            // pixels from the centre.
            if (fxTimer >= 41f)
            {
                fxTimer = 0;

                particleDirection = MIRIZOUtility.GetRandomVector2();

                MIRIZOParticleEngine.GetInstance().MakeParticle
                (
                    Center + particleDirection * Game1.RandomNumber.Next(160, 320),
                    particleDirection * Game1.RandomNumber.Next(10, 20),
                    0,
                    new Rectangle(234, 0, 6, 17),
                    new Vector2(2),
                    Color.White,
                    255,// initialTransparency,
                    0,
                    MIRIZOUtility.Vector2ToRadians(particleDirection),
                    0,
                    4,
                    1,
                    Game1.RandomNumber.Next(20, 40),
                    3,
                    true,
                    0,
                    -1,
                    false,
                    false
                );
            }

            makeParticles_RandomExplosions(elapsedTimeMilliseconds, -9999, -9999, -9999, -9999, "Explosion Small");

            //Actions _________________________________________________________________________________________________
            if (outroPhase == 0)
            {
                // Moves the shield 10 percent of the remaining distance to Center each update,
                // times TimeSpeed, so it closes in quickly and then slows.
                shieldPosition = Vector2.Lerp(shieldPosition, Center, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                // Launch needs the shake to reach 15 and the shield to be within 8 pixels, so the
                // body never leaves before the shield has caught up.
                if (shakeAmount >= 15)
                {
                    if ((shieldPosition - Center).Length() <= 8f)
                    {
                        Velocity = MIRIZOUtility.GetRandomVector2(120, 140) * 25;

                        outroPhase++;

                        bounces = 0;
                    }
                }
            }
            else //phase 1
            {
                // Flipping a velocity component on contact bounces the body; the ceiling check
                // below flips Y without counting a bounce and its sound has no limit, so only the
                // side walls and the floor move the ending closer.
                if (MinX < BossRoom_MinX || MaxX > BossRoom_MaxX)
                {
                    velocity.X *= -1;

                    bounces++;

                    if (bounces < 7)
                    {
                        MIRIZOAudioEngine.PlaySound("Robo-White Death Bounce", Center, 1f, -99f, true);
                    }
                }
                if (MaxY > BossRoom_MaxY)
                {
                    velocity.Y *= -1;

                    bounces++;

                    if (bounces < 7)
                    {
                        MIRIZOAudioEngine.PlaySound("Robo-White Death Bounce", Center, 1f, -99f, true);
                    }
                }

                if (MinY < BossRoom_MinY)
                {
                    velocity.Y *= -1;

                    MIRIZOAudioEngine.PlaySound("Robo-White Death Bounce", Center, 1f, -99f, true);
                }

                if (bounces >= 7)
                {
                    die();
                }

                // Integer division raises extraUpdates as bounces add up: 0 or 1 bounces give 2, 2
                // or 3 give 3, and 6 gives 5.
                extraUpdates = (bounces / 2) + 2;
            }

            

            base.Update(elapsedTimeMilliseconds);

            // This runs after base.Update so that during the bounce phase the shield sits on the
            // body's position after it has moved.
            if(outroPhase > 0)
                shieldPosition = Center;
        }


        /// <summary>
        /// Replaces the normal death with a final explosion and a metal burst, mutes the
        /// electricity loop, then clears alive.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            MakeParticle_FinalExplosion(Center, true, 192, true, 0f, true, false);
            loopingCue_electricity.Volume = 0;

            MIRIZOParticleEngine.GetInstance().Make_MetalBurst(Center, 20, 3, -60, 60, 8, 32, 0, 125, 400, 800, true, 64, 256, false);

            alive = false;
        }

        public void SetShieldProperties(Vector2 position, float rotationDeg)
        {
            // Initialize overwrites both values, so a call made before it has no lasting effect;
            // in phase 0 the shield then eases from this position toward Center.
            shieldPosition = position;
            Rotation_Deg = rotationDeg;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The body uses frame animFrameX from the top row (x is 88 times 2, 3 or 4), with a
            // fixed 90 degree turn and 4x scale about its centre, offset by the shake.
            spriteBatch.Draw(
                spriteSheet,
                Center + shakeOffset + FlinchVector,
                new Rectangle(88 * animFrameX, 0, 88, 88),
                Color.White,
                MathHelper.ToRadians(90),
                new Vector2(44, 44),
                4f,
                SpriteEffects.None,
                0f
            );

            // The shield is a separate 110 by 110 cell drawn at shieldPosition and rotated by
            // Rotation_Deg, so in phase 0 it can sit apart from the body.
            spriteBatch.Draw(
                spriteSheet,
                shieldPosition,
                new Rectangle(110, 88, 110, 110),
                Color.White,
                MathHelper.ToRadians(Rotation_Deg),
                new Vector2(55, 55),
                4f,
                SpriteEffects.None,
                0f
            );

            base.Draw(spriteBatch);
        }
    }
}
