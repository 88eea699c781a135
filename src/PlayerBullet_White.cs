/*
 * Runs a player bullet whose size, steps per frame, lifetime, sprite row and colour are graded by
 * the rank given in SetParameters. Update counts down the lifetime and expires the bullet with its
 * own shards when it runs out. It also runs a two-frame animation and a sparkle emitter whose rate
 * grows with extraUpdates, then calls base.Update for movement. die shows a hit flash whose size
 * depends on rank.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Steamworks;

namespace Bleed_II
{
    //==============================
    public class PlayerBullet_White : PlayerBullet
    {
        /// <summary>
        /// Lifetime in ms is 320 + 8 × rank, so rank 3 lasts 344 ms.
        /// </summary>
        const float LIFE_TIME_BASE = 320;
        const float LIFE_TIME_INCREASE = 8;

        private Vector2 particleDirection = Vector2.Zero;
        
        private int bulletRank = 0;
        private float animTimer = 0;
        private float lifeTimer = 0;
        private float fxTimer = 0;
        private int animFrameX = 0;
        private int offsetY = 0;

        //==============================
        public PlayerBullet_White() : base()
        {
            weaponCode = 11;
            Width = 50;
            Height = 50;
            damage = 4;
        }

        //==============================
        public void SetParameters(int bulletRank, int newDamageAmount)
        {
            // Each rank selects its own sprite row, 36 pixels apart.
            offsetY = bulletRank *36;

            // Ranks below 2 still take 2 extra steps, and ranks above 5 take 5.
            extraUpdates = (int)MathHelper.Clamp(bulletRank, 2, 5);

            this.bulletRank = bulletRank;
            lifeTimer = LIFE_TIME_BASE + bulletRank * LIFE_TIME_INCREASE;
            damage = newDamageAmount;
            // A random start from −50 to 99 keeps bullets fired together from emitting in step.
            fxTimer = Game1.RandomNumber.Next(-50, 100);

            // Ranks outside 1 to 5 keep the 40 default.
            int dimensions = 40;
            switch (bulletRank)
            {
                case 1:
                    dimensions = 40;
                break;

                case 2:
                    dimensions = 48;
                break;

                case 3:
                    dimensions = 52;
                break;

                case 4:
                    dimensions = 56;
                break;

                case 5:
                    dimensions = 64;
                break;
            }
            Width = dimensions;
            Height = dimensions;
        }

        //==============================
        //Pooling
        public override void Initialize()
        {
            bulletRank = 0;
            particleDirection = Vector2.Zero;
            animTimer = 0;
            lifeTimer = 0;
            fxTimer = 0;
            animFrameX = 0;
            offsetY = 0;

            base.Initialize();
        }
        
        //==============================
        private int ParticleBulletRank
        {
            get {
                return bulletRank;
            }
        }

        //==============================
        public override void Update(float elapsedTimeMilliseconds)
        {
            //elapsed time
            lifeTimer -= elapsedTimeMilliseconds;
            // Expiry sets alive directly instead of calling die, so die's flash is not shown;
            // three shards in the rank colour appear instead.
            if (lifeTimer <= 0)
            {
                alive = false;
                MIRIZOAudioEngine.PlaySound("Generic Bullet Break", new Vector2?(Center), 0.75f, -99f, false);
                for (int i = 0; i < 3; i += 1)
                {
                    particleDirection = MIRIZOUtility.GetRandomVector2();
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center + particleDirection * 4, particleDirection * Game1.RandomNumber.Next(1, 5), 0, new Rectangle(288, 150, 12, 12), null, Weapon_White.GetColourFromStyleRank(ParticleBulletRank), 255, 0, 0, 0, 4, 1, 24, 3);
                }
            }
            
            //Animation
            animTimer += elapsedTimeMilliseconds;
            // Alternates frames 0 and 1 every 41 ms or more.
            if (animTimer >= 41)
            {
                animTimer = 0;
                animFrameX += 1;
                if (animFrameX > 1)
                {
                    animFrameX = 0;
                }
            }

            // The emitter runs faster as extraUpdates grows: extraUpdates / 1.25 is clamped to 1
            // to 4, so 2 gives 1.6 times and 5 gives 4 times.
            fxTimer += elapsedTimeMilliseconds * MathHelper.Clamp(extraUpdates / 1.25f, 1, 4);
            if (fxTimer >= 166)
            {
                // Resets to a random −80 to 9 so the gap between sparkles varies.
                fxTimer = Game1.RandomNumber.Next(-80, 10);
                particleDirection = MIRIZOUtility.GetRandomVector2();
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + particleDirection *4, particleDirection *2, 0, new Rectangle(312, 150, 12, 12), null, Weapon_White.GetColourFromStyleRank(ParticleBulletRank), 255, 0, 0, 0, 4, 1, 24, 1);
            }

            base.Update(elapsedTimeMilliseconds);
        }

        //==============================
        protected override void die(bool hitInvincibleEnemy)
        {
            float rot = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2());
            particleDirection = MIRIZOUtility.GetRandomVector2() * 16;
            // Rank 3 and above uses the 26-pixel flash; lower ranks use the 18-pixel one. Both are
            // offset from Center by a random vector scaled by 16.
            if (bulletRank >= 3)
            {
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + particleDirection, Vector2.Zero, 0, new Rectangle(0, 0, 26, 26), null, Weapon_White.GetColourFromStyleRank(ParticleBulletRank), 255, 0, rot, 0, 5, 1, 20, 8, true, 0, -1, true);
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + particleDirection, Vector2.Zero, 0, new Rectangle(0, 174, 26, 26), null, Color.White, 255, 0, rot, 0, 5, 1, 20, 5, true, 0, -1, true);
            }
            else
            {
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + particleDirection, Vector2.Zero, 0, new Rectangle(0, 156, 18, 18), null, Weapon_White.GetColourFromStyleRank(ParticleBulletRank), 255, 0, rot, 0, 5, 1, 20, 7, true, 0, -1, true);
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + particleDirection, Vector2.Zero, 0, new Rectangle(156, 174, 18, 18), null, Color.White, 255, 0, rot, 0, 5, 1, 20, 5, true, 0, -1, true);
            }
            MIRIZOAudioEngine.PlaySound("Generic Bullet Break", new Vector2?(Center), 1f, -99f, false);
            base.die(hitInvincibleEnemy);
        }

        //==============================
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Frame X is 632 + 24 × animFrameX and row Y is 102 + offsetY; the origin is the
            // centre of the 24 by 36 frame, rotated to face Velocity and drawn at four times size.
            spriteBatch.Draw(OwnerSpriteSheet, Center, new Rectangle(632 + animFrameX * 24, 102 + offsetY, 24, 36), Color.White, MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(12, 18), 4, SpriteEffects.None, 0);
            base.Draw(spriteBatch);
        }
    }
}
