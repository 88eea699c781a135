/*
 * Runs a timed health pickup that flickers, shakes when shot and bursts into particles when it
 * expires, is destroyed or is collected. Update advances a three-frame animation, counts down the
 * 5000 ms lifetime unless the pickup is hidden, and eases the shake offset that Draw adds to the
 * sprite position. Damage through wasHit drains 60 points of health. When health reaches zero or
 * the lifetime ends, die clears the alive flag once and spawns the death effects.
 * Alert_WasPickedUp is the collection path, with its own sound and sparkles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class HealthPickup : WorldEntity
    {
        public HealthPickup()
        {
            Width = 120;
            Height = 120;

            collidesWithEntities = false;
            collidesWithTiles = false;

            blocksPlayer = false;

            alwaysUpdate = true;
        }
        public override int GetDrawOrder()
        {
            return 75;
        }
        private bool isHidden = false;

        public bool IsHidden
        {
            get { return isHidden; }
            set { isHidden = value; }
        }
        private int health = 60;

        private float disappearTimer = 0f;
        private int DISAPPEAR_TIME
        {
            get
            {
                return 5000;
            }
        }

        /// <summary>
        /// Resets lifetime, health, visibility and shake together so a pickup that is initialised
        /// again starts fresh.
        /// </summary>
        public override void Initialize()
        {
            isHidden = false;

            disappearTimer = DISAPPEAR_TIME;
            health = 60;

            // Reset Shake Fields
            shakeVector = Vector2.Zero;
            desiredShakeVector = Vector2.Zero;
            shakeIntensity = 0f;

            base.Initialize();
        }
        private int animFrameX = 0;
        private float animTimer = 0f;
        public override void Update(float elapsedTimeMilliseconds)
        {
            animTimer += elapsedTimeMilliseconds;

            // Frames advance every 100 ms; the leftover time is dropped rather than carried over.
            if (animTimer >= 100f)
            {
                animFrameX += 1;
                animTimer = 0f;
            }

            // Wraps frames 0, 1 and 2 back to 0, giving the three sprite columns that Draw reads
            // at x = 288, 326 and 364.
            if (animFrameX > 2 ||
                animFrameX < 0)
            {
                animFrameX = 0;
            }

            if (!IsHidden)
            {
                // Dividing by TimeSpeed drains the lifetime faster than elapsed time when
                // TimeSpeed is below 1: at 0.5, a 16 ms tick removes 32 ms.
                disappearTimer -= elapsedTimeMilliseconds / MIRIZOTimeEngine.TimeSpeed;

                if (disappearTimer <= 0f)
                {
                    die();
                }
            }

            updateShake();

            base.Update(elapsedTimeMilliseconds);
        }
        protected override void wasHit(int damageAmount, int weaponCode, Vector2 bulletDirection)
        {
            ShakeIntensity = 80f;

            // Damage adding up to 60 or more destroys the pickup; a hit that leaves health above
            // zero only shakes it and sheds two sparkles.
            health -= damageAmount;

            if (health <= 0)
            {
                MIRIZOAudioEngine.PlaySound("Robo Squid Get Hit", Center, 1f);
                die();
            }
            else
            {
                MIRIZOAudioEngine.PlaySound("Robo Squid Get Hit", Center, 1f);

                Vector2 tempQuad = Vector2.Zero;
                for (int i = 0; i < 2; i += 1)
                {
                    tempQuad = MIRIZOUtility.GetRandomVector2();

                    MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center + tempQuad * (float)Game1.RandomNumber.Next(64, 128), tempQuad * (float)Game1.RandomNumber.Next(2, 7),
                            0f, new Rectangle(544, 421, 20, 20), null, Color.White, 255, 0f, MIRIZOUtility.Vector2ToRadians(tempQuad), 0f, Game1.RandomNumber.Next(3, 6), 1f, 20, 1, false, 0, Game1.RandomNumber.Next(100, 300), true, false);
                }
            }

            // Runs on both branches, after die on a fatal hit.
            base.wasHit(damageAmount, weaponCode, bulletDirection);
        }

        // SHAKE
        protected float ShakeIntensity
        {
            get { return shakeIntensity; }
            set { shakeIntensity = value; }
        }
        protected Vector2 ShakeVector
        {
            get { return shakeVector; }
        }

        private float shakeIntensity = 0f;
        private Vector2 shakeVector = Vector2.Zero;
        private Vector2 desiredShakeVector = Vector2.Zero;

        private void updateShake()
        {
            desiredShakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            desiredShakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;

            // Each axis starts in [-0.5, 0.5), so an intensity of 80 aims the offset up to 40
            // pixels either way.
            desiredShakeVector *= shakeIntensity;

            shakeVector = Vector2.Lerp(shakeVector, desiredShakeVector, 0.9f * MIRIZOTimeEngine.TimeSpeed);

            // At TimeSpeed 1 the intensity keeps 90% per update (80, then 72, then 64.8), so a
            // shake fades over a few dozen updates.
            shakeIntensity = MathHelper.Lerp(shakeIntensity, 0f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
        }
        private void die()
        {
            // Guards against a second death, since both the lifetime check and a fatal hit can
            // reach here.
            if (!Alive) { return; }

            this.alive = false;

            MakeHealthExplosionParticles();
            MIRIZOAudioEngine.PlaySound("Health Pickup Death", Center);

            Vector2 tempQuad = Vector2.Zero;
            for (int i = 0; i < 8; i += 1)
            {
                tempQuad = MIRIZOUtility.GetRandomVector2();

                MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center + tempQuad * (float)Game1.RandomNumber.Next(64, 128), tempQuad * (float)Game1.RandomNumber.Next(4, 14),
                        0f, new Rectangle(544, 421, 20, 20), null, Color.White, 255, 0f, MIRIZOUtility.Vector2ToRadians(tempQuad), 0f, Game1.RandomNumber.Next(3, 6), 1f, 20, 1, false, 0, Game1.RandomNumber.Next(100, 500), true, false);
            }
        }
        public void MakeHealthExplosionParticles()
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero,
                0f, new Rectangle(0, 52, 52, 52), null, new Color(234, 24, 209), 255, 0f, 0f, 0f,
                6f, 1.025f, 24, 4, true, 0, -1, true, false);
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero,
                0f, new Rectangle(0, 200, 52, 52), null, new Color(242, 116, 227), 255, 0f, 0f, 0f,
                6f, 1.025f, 24, 4, true, 0, -1, true, false);
        }

        public void Alert_WasPickedUp()
        {
            MIRIZOAudioEngine.PlaySound("Health Pickup Get", this.Center);
            MakeHealthExplosionParticles();

            Vector2 tempQuad = Vector2.Zero;
            for (int i = 0; i < 8; i += 1)
            {
                tempQuad = MIRIZOUtility.GetRandomVector2();

                MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center + tempQuad * (float)Game1.RandomNumber.Next(64, 128), tempQuad * (float)Game1.RandomNumber.Next(2, 7),
                        -1f, new Rectangle(544, 421, 20, 20), null, Color.White, 255, 0f, 0f, 0f, Game1.RandomNumber.Next(3, 6), 1f, 20, 1, false, 0, Game1.RandomNumber.Next(150, 400), true, false);
            }

            this.alive = false;
        }
        /// <summary>
        /// Visibility per frame. A hidden pickup (one placed out of the way, which never expires)
        /// still reports true here, without the flicker.
        /// </summary>
        private bool drawHealthPickup
        {
            get
            {
                if (IsHidden)
                {
                    return true;
                }

                // Position within the current second of lifetime; for example, 3020 gives 20 and
                // 700 gives 700.
                int tempTimer = (int)(disappearTimer % 1000);
                if (disappearTimer <= 1000)
                {
                    // In the last second the sprite alternates 35 ms hidden and 35 ms shown: 700
                    // gives 700 % 70 = 0, which is hidden, while 735 gives 35, which is shown.
                    if (tempTimer % 70 < 35)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // Before the last second the sprite blinks off once per second, while the
                    // remainder is 40 or less; 3020 is hidden and 3500 is shown.
                    if (tempTimer > 40)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (drawHealthPickup)
            {
                // Origin 19 is half the 38-pixel frame, so at scale 4 the 152-pixel sprite is
                // centred on the shaken position.
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center + ShakeVector, new Rectangle(288 + animFrameX * 38, 602, 38, 38), Color.White, 0f, new Vector2(19f), 4f, SpriteEffects.None, 0f);
            }

            base.Draw(spriteBatch);
        }
    }
}
