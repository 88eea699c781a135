/*
 * Fires a laser whose strength depends on how long the weapon has sat ready. Update accumulates
 * charge while the owner's weapon engine reports a zero cooldown timer, steps the shot through
 * four strength levels and sets the weapon's cooldown for each. Fire_Primary then reads that level
 * to choose damage, shake, rumble, sound and particles before dropping back to the weakest level.
 * After each shot the front arm plays a short recoil, and no back arm is drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class Weapon_LaserRifle : Weapon
    {
        /// <summary>
        /// The numeric values double as the index passed to the laser bullet and as a multiplier
        /// for shake, particle scale and spark count.
        /// </summary>
        private enum LaserStrength { Weak = 0, Moderate = 1, Strong = 2, Massive = 3 }

        private PlayerBullet_Melee meleeBullet;
        private LaserStrength laserStrength;
        /// <summary>
        /// Milliseconds of uninterrupted readiness. Fire_Primary and any non-charging frame zero
        /// it.
        /// </summary>
        private float chargeTimer;
        private float animTimer;
        /// <summary>
        /// Recoil frame, set to 5 on firing and stepped down to 0 by Update.
        /// </summary>
        private int armFrameX;

        private Vector2 shotPosition = Vector2.Zero;
        private Vector2 particleDirection = Vector2.Zero;

        public Weapon_LaserRifle()
        {
            friendlyName = "Weapons_Laser_FriendlyName";
            muzzlePosition = new Vector2(-16, -160);
            // Update overwrites this every frame, capping it at 250.
            cooldown = 500;
        }

        /// <summary>
        /// Returns to an uncharged state with the same 125 ms cooldown that Update uses when
        /// charging is interrupted.
        /// </summary>
        public override void Reset()
        {
            if (meleeBullet != null)
            { meleeBullet = null; }
            shotPosition = Vector2.Zero;
            particleDirection = Vector2.Zero;

            cooldown = 125;
            laserStrength = LaserStrength.Weak;
            chargeTimer = 0f;
            animTimer = 0;
            armFrameX = 0;
        }

        public override void Fire_Primary(Vector2 shotDirection)
        {
            armFrameX = 5;
            // Shake grows with strength, from 12 for Weak to 48 for Massive.
            shakeIntensity = 12 * ((int)laserStrength + 1);
            shakeDegredation = 0.96f;
            shotPosition = Owner.MuzzlePosition_FrontHand;
            int laserDamage = 100;

            // Every defined level replaces the starting 100: 18, 23, 60 or 154 damage from Weak to
            // Massive.
            switch (laserStrength)
            {
                case LaserStrength.Weak:
                    laserDamage = 18;
                    break;
                case LaserStrength.Moderate:
                    laserDamage = 23;
                    break;
                case LaserStrength.Strong:
                    laserDamage = 60;
                    break;
                case LaserStrength.Massive:
                    laserDamage = 154;
                    break;
            }

            // The beam starts 16 units ahead of the front hand along the aim and receives the
            // strength index along with its damage.
            PlayerBullet_Laser playerBullet_Laser = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Laser>(shotPosition + shotDirection * 16, Vector2.Zero);
            playerBullet_Laser.SetOwner(Owner);
            playerBullet_Laser.Fire(shotPosition + shotDirection * 16, shotDirection, (int)laserStrength, laserDamage);

            // Rumble has three tiers: heavy for Massive, light for Weak, and a medium tier shared
            // by Moderate and Strong.
            if (laserStrength == LaserStrength.Massive)
            {
                MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 200, 0.75f, new Vector2(0.85f, 0.85f));
            }

            else if (laserStrength == LaserStrength.Weak)
            {
                MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 50, 0.25f, new Vector2(0.2f, 0.2f));
            }

            else
            {
                MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 75, 0.5f, new Vector2(0.5f, 0.5f));
            }

            bool persistent = false;
            string soundKey = "Lazer Medium";

            // Only the Massive sound is played with the persistent flag set; Moderate and Strong
            // share the medium sound.
            if (laserStrength == LaserStrength.Massive)
            {
                soundKey = "Lazer Strong";
                persistent = true;
            }

            else if (laserStrength == LaserStrength.Weak)
            {
                soundKey = "Lazer Weak";
            }

            MIRIZOAudioEngine.PlaySound(soundKey, Owner.Center, 1f, -99f, persistent);

            // Muzzle Particle
            MIRIZOParticleEngine.GetInstance().MakeParticle(shotPosition, Vector2.Zero,
                0,
                new Rectangle(240, 358, 40, 40),
                null,
                Color.White,
                Weapon_KatanaPistols.MuzzleFlashAlpha,
                0f, MIRIZOUtility.Vector2ToRadians(shotDirection),
                0f,
                3 + 0.75f * (int)laserStrength,
                1,
                32,
                3,
                true, 0, -1, false, false
                );

            // Spark count is 2 plus the level, so 2 to 5. Each level pushes the spark start 12
            // units further from the muzzle, so Weak sparks start exactly at it.
            for (int i = 0; i < 2 + (int)laserStrength; i++)
            {
                particleDirection = MIRIZOUtility.GetRandomVector2();

                MIRIZOParticleEngine.GetInstance().MakeParticle(shotPosition + particleDirection * 12 * (int)laserStrength, particleDirection * Game1.RandomNumber.Next(4, 16),
                                0,
                                new Rectangle(288, 162, 12, 12),
                                null,
                                Color.White,
                                byte.MaxValue,
                                0f, 0,
                                0f,
                                4,
                                1,
                                28,
                                3,
                                true, 0, -1, false, false
                                );
            }

            // Clearing charge and level means every shot must charge again from Weak.
            laserStrength = LaserStrength.Weak;
            chargeTimer = 0;

            base.Fire_Primary(shotDirection);
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Charging proceeds only when the engine's cooldown timer is exactly zero, this weapon
            // is current and the owner is unhurt. Any other frame discards the charge.
            if (Owner.WeaponEngine.CooldownTimer == 0 && Owner.WeaponEngine.CurrentWeapon is Weapon_LaserRifle
                && Owner.IsHurt == false)
            {
                chargeTimer += elapsedTimeMilliseconds;

                // Charge over 700, 300 and 125 ms selects Massive, Strong and Moderate. For
                // example, 400 ms gives Strong with cooldown 300, which the cap below cuts to 250.
                if (chargeTimer > 700)
                {
                    // The charged sound and burst play only on the frame the level first becomes
                    // Massive, since later frames already see Massive.
                    if (laserStrength != LaserStrength.Massive)
                    {
                        MIRIZOAudioEngine.PlaySound("Lazer Charged", Owner.Center, 1f, -99f, false);

                        // Particles
                        MIRIZOParticleEngine.GetInstance().MakeParticle(new Vector2(Owner.MinX, Owner.MaxY), new Vector2(-5, -1),
                        0,
                        new Rectangle(780, 433, 26, 26),
                        null,
                        Color.White,
                        byte.MaxValue,
                        0f, MathHelper.ToRadians(10),
                        0f,
                        4,
                        1,
                        24,
                        5,
                        true, 0, -1, true, true
                        );

                        MIRIZOParticleEngine.GetInstance().MakeParticle(new Vector2(Owner.MaxX, Owner.MaxY), new Vector2(5, -1),
                        0,
                        new Rectangle(780, 433, 26, 26),
                        null,
                        Color.White,
                        byte.MaxValue,
                        0f, MathHelper.ToRadians(-25),
                        0f,
                        4,
                        1,
                        24,
                        5,
                        true, 0, -1, true, true
                        );

                        MIRIZOParticleEngine.GetInstance().MakeParticle(Owner.Center, Vector2.Zero,
                            0,
                            new Rectangle(156, 52, 52, 52),
                            null,
                            new Color(180, 180, 255),
                            128,
                            12f, 0f,
                            0,
                            8f,
                            0.95f,
                            16, 0,
                            false, 0, -1, true, true
                            );
                    }

                    laserStrength = LaserStrength.Massive;
                    cooldown = 700;
                }

                else if (chargeTimer > 300)
                {
                    laserStrength = LaserStrength.Strong;
                    cooldown = 300;
                }

                else if (chargeTimer > 125)
                {
                    laserStrength = LaserStrength.Moderate;
                    cooldown = 125;
                }

                else
                {
                    laserStrength = LaserStrength.Weak;
                    cooldown = 120;
                }
            }

            else
            {
                chargeTimer = 0;
                laserStrength = LaserStrength.Weak;
                cooldown = 125;
            }

            // Because of this cap, Strong and Massive both end up with a cooldown of 250.
            if (cooldown > 250) { cooldown = 250; }

            // Steps the recoil frame down once every 25 ms.
            if (armFrameX > 0)
            {
                animTimer += elapsedTimeMilliseconds;

                if (animTimer >= 25)
                {
                    animTimer = 0;
                    armFrameX--;
                    if (armFrameX < 0) { armFrameX = 0; }
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Clamping to 0..2 makes frames 5, 4 and 3 all show the third column. The full-recoil pose
        /// therefore holds for about 75 ms before easing back.
        /// </summary>
        public override void DrawFrontArm(SpriteBatch spriteBatch, Vector2 frontShoulderCenter, SpriteEffects spriteEffects)
        {
            spriteBatch.Draw(Owner.SpriteSheet, frontShoulderCenter,
                    new Rectangle(456 + (int)MathHelper.Clamp(armFrameX, 0, 2) * 36, 108, 36, 52),
                    Color.White, MIRIZOUtility.Vector2ToRadians(Owner.WeaponEngine.ShotDirection), new Vector2(18, 45), 4, spriteEffects, 0f);
        }

        public override void DrawBackArm(SpriteBatch spriteBatch, Vector2 backShoulderCenter, SpriteEffects spriteEffects)
        { }
    }
}
