/*
 * A burning piece of wreckage, lobbed as an enemy, that spins and trails a flickering flame behind
 * its direction of travel. Initialize picks a random start angle and weight. It reacts only to
 * semi core and vehicle platform hurtboxes, calling their hit hooks, and it is destroyed by any
 * such contact or by any tile. How it dies sets the effect: a kill by the player leaves only
 * particles, while any other death spawns a damaging explosion.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class E_Coop_TruckWreckage : Enemy
    {
        #region Private Fields
        private Texture2D spriteSheet;
        private int spriteIndexX;
        private int spriteIndexY;

        private float rotationRad;
        
        
        private float flame_animTimer;
        private int flame_animFrameX;
        private float flame_scale = 4.0f;
        private Vector2 flame_offset = Vector2.Zero;


        #endregion

        #region Constructor
        public E_Coop_TruckWreckage()
        {
            Width = 96;
            Height = 96;
            // Replaced in Initialize by a random 1.00 to 1.24.
            weight = 1.5f;
            maxHealth = 16;
            damage = 10;
            knockback = 20;
            alwaysUpdate = true;//So that Enemy is Active off screen
            blocksBigShots = false;
            collidesWithEntities = true;
            collidesWithTiles = true;
        }
        #endregion


        #region Overriding Methods
        protected override void loadContent()
        {
            #region spriteSheet
            spriteSheet = Game1.Instance.Content.Load<Texture2D>(@"Sprites/Bosses/2_coop");
            #endregion

            base.loadContent();



        }
        #endregion

        #region Public Methods

        public override void Initialize()
        {
            //make the mob how he should randomly spawn in
            spriteIndexX = Game1.RandomNumber.Next(0, 2);
            spriteIndexY = Game1.RandomNumber.Next(0, 2);

            // Next's upper bound is exclusive, so the start angle is a whole degree from 0 to 359.
            rotationRad = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));

            // Gives 100..124 times 0.01, so the weight is 1.00 to 1.24.
            weight = Game1.RandomNumber.Next(100, 125) * 0.01f;

            base.Initialize();

        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Turns 5° per frame, scaled by TimeSpeed.
            rotationRad -= MathHelper.ToRadians(5) * MIRIZOTimeEngine.TimeSpeed;

            flame_animTimer += elapsedTimeMilliseconds;
            // The flame frame switches between 0 and 1 once 41 ms have built up.
            if (flame_animTimer >= 41.0f)
            {
                flame_animFrameX++;
                if(flame_animFrameX > 1)
                {
                    flame_animFrameX = 0;
                }
                flame_animTimer = 0.0f;
            }

            // The flame sits 48 units behind the direction of travel, with up to 8 units of random
            // jitter. Its scale is redrawn each frame from 3.0 to 4.4.
            flame_offset = MIRIZOUtility.GetRandomVector2() * 8 - MIRIZOUtility.SafeNormalize(Velocity) * 48;
            flame_scale = Game1.RandomNumber.Next(30, 45) * 0.1f;
            base.Update(elapsedTimeMilliseconds);
            
        }

        protected override bool isRelevant(Entity entity)
        {
            return (entity is WE_Coop_SemiCore_Hurtbox || 
                    entity is WE_Coop_VehiclePlatform_Hurtbox) &&
                   base.isRelevant(entity);
        }

        /// <summary>
        /// The platform hook gets 15. Either way die(false) follows, so a hit always spawns the
        /// damaging explosion.
        /// </summary>
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            if(other is WE_Coop_SemiCore_Hurtbox)
            {
                ((WE_Coop_SemiCore_Hurtbox)other).WasHitByValentineAttack();
            }
            if(other is WE_Coop_VehiclePlatform_Hurtbox)
            {
                ((WE_Coop_VehiclePlatform_Hurtbox)other).WasHitByValentineAttack(15);
            }

            die(false);


            
        }

        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }
        protected override void die(bool killedByPlayer = true)
        {
            // Only a player kill skips the explosion entity.
            if (killedByPlayer)
            {
                MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 7, 6.0f);
            }
            else
            {

                EnemyBullet_Explosion bullet = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(Center, Vector2.Zero);
                bullet.SetParameters(256, 256, 10, true, 1.0f);
            }
            MIRIZOAudioEngine.PlayCommonSound_ExplosionSmall(Center);
            base.die(killedByPlayer);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            #region Flame
            // Drawn before the body so the flame appears behind it; both add FlinchVector.
            spriteBatch.Draw(
                            spriteSheet,
                            Center + flame_offset + FlinchVector,
                            new Rectangle(374 + flame_animFrameX * 48, 396, 48, 48),
                            Color.White,
                            0.0f,
                            new Vector2(24, 24),
                            flame_scale,
                            SpriteEffects.None,
                            0.0f);
            #endregion

            #region Sprite
            spriteBatch.Draw(
                            spriteSheet,
                            Center + FlinchVector,
                            new Rectangle(374, 300, 48, 48),
                            Color.White,
                            rotationRad,
                            new Vector2(24, 24),
                            4.0f,
                            SpriteEffects.None,
                            0.0f);
            #endregion


            base.Draw(spriteBatch);
        }

        #endregion

    }

}
