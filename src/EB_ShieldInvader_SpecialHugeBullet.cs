/*
 * A huge 168-pixel enemy bullet that hits tiles but not entities, animates between two frames and
 * is drawn rotated to its velocity in a colour picked by its reflect type. A perfect reflect
 * spawns a large player-owned reflected shot. Absorbing it shows a particle and ends it. Its own
 * death plays a small explosion sound and leaves a 256 by 256 explosion that carries this bullet's
 * damage.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class EB_ShieldInvader_SpecialHugeBullet : EnemyBullet
    {
        public EB_ShieldInvader_SpecialHugeBullet()
        {
            Width = 168;
            Height = 168;

            damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Huge);
            absorbHealAmount = SPECIAL_ABSORB_HEAL_AMOUNT;

            alwaysUpdate = true;

            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        #region "Parameters"
        /// <summary>
        /// A fixed 80, assigned both in the constructor and in Initialize.
        /// </summary>
        private int SPECIAL_ABSORB_HEAL_AMOUNT { get { return 80; } }
        #endregion
        #region "Lifetime"
        private float animTimer;
        private int animFrameX;
        #endregion

        #region "Initialize/Update"
        public override void Initialize()
        {
            // Damage and heal amount are reassigned on every Initialize, so a reused instance
            // picks up the current difficulty value.
            absorbHealAmount = SPECIAL_ABSORB_HEAL_AMOUNT;
            damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Huge);
            
            base.Initialize();
        }
        public override void Update(float elapsedTimeMilliseconds)
        {
            //Animation
            animTimer += elapsedTimeMilliseconds;
            // The frame toggles between 0 and 1 once more than 50 ms has accumulated. Resetting
            // the timer to 0 drops any time beyond 50.
            if (animTimer > 50)
            {
                animTimer = 0;
                animFrameX++;
                if (animFrameX > 1)
                {
                    animFrameX = 0;
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }
        #endregion


        #region "Collisions"
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Column index: Yellow is 0, Unreflectable is 2 and every other reflect type is 1.
            int colour = 1;
            if (ReflectType == ReflectType.Yellow) colour = 0;
            if (ReflectType == ReflectType.Unreflectable) colour = 2;
            
            // Source x is 242 + colour*132 + frame*66, so Unreflectable on frame 1 reads from x
            // 572. The 66-pixel cell is centred on (33, 33) and scaled 4x to 264 px.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center, new Rectangle(242 + colour * 132 + animFrameX * 66, 674, 66, 66), Color.White, MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(33), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // The shot moves at 15 times reflectDirection, so a unit direction gives speed 15, and
            // it keeps this bullet's reflect type.
            PlayerBullet_ReflectedBullet_Large reflected = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_ReflectedBullet_Large>(Center, reflectDirection * 15);
            reflected.SetProperties(BulletStyle.Ball256, reflectType);
            reflected.SetOwner(player);

            base.WasReflected_Perfect(reflectDirection, player);
        }
        public override void WasAbsorbed()
        {
            // Same colour index as Draw, here choosing a 58-pixel row at y 88, 146 or 204 for the
            // absorb particle.
            int colour = 1;
            if (ReflectType == ReflectType.Yellow) colour = 0;
            if (ReflectType == ReflectType.Unreflectable) colour = 2;

            MIRIZOParticleEngine.GetInstance().MakeParticle(
                Center + MIRIZOUtility.SafeNormalize(Velocity) * 32,
                MIRIZOUtility.SafeNormalize(Velocity),
                0,
                new Rectangle(790, 88 + colour * 58, 58, 58),
                new Vector2(29),
                Color.White,
                255,
                0,
                MIRIZOUtility.Vector2ToRadians(Velocity),
                0,
                4,
                1,
                24,
                3,
                true);

            // Ends the bullet by clearing alive directly rather than through die.
            alive = false;
        }

        protected override void die()
        {
            MIRIZOAudioEngine.PlayCommonSound_ExplosionSmall(Center);

            EnemyBullet_Explosion explosion = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(Center, Vector2.Zero);
            // The explosion is 256 by 256 and reuses this bullet's Damage.
            explosion.SetParameters(256, 256, Damage, true, 1);

            base.die();
        }
        #endregion
    }
}
