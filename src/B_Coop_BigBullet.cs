/*
 * A large enemy projectile that cycles a two-frame animation and runs its base update twice per
 * frame. It dies on touching any tile side or any relevant entity, and dying spawns an explosion.
 * The only entity it treats as relevant is WE_Coop_SemiCore_Hurtbox, which it notifies on impact
 * while shaking the camera. ReflectType chooses the sprite column in Draw and the particle column
 * in WasAbsorbed. A perfect reflect hands the bullet off to a new player-owned ball.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_Coop_BigBullet : EnemyBullet
    {
        //anims
        int animFrameX;
        float animTimer;

        //constructor
        public B_Coop_BigBullet() : base()
        {
            // The hitbox is 168 square, while Draw renders a 66 px frame at scale 4, which is 264
            // px on screen.
            Width = 168;
            Height = 168;
            damage = 10;
            alwaysUpdate = true;
            collidesWithEntities = true;
            collidesWithTiles = true;
        }

        //GetDrawOrder
        public override int GetDrawOrder()
        {
            return 510;
        }

        //update
        public override void Update(float elapsedTimeMilliseconds)
        {
            //anim
            animTimer += elapsedTimeMilliseconds;
            // Every update past 50 ms toggles animFrameX between 0 and 1, and the leftover time is
            // discarded.
            if (animTimer > 50)
            {
                animTimer = 0;
                animFrameX += 1;
                if (animFrameX > 1)
                {
                    animFrameX = 0;
                }
            }

            //super, twice: the boss fires it at a half speed (_bigBulletsShotHalfSpeed)
            base.Update(elapsedTimeMilliseconds);
            base.Update(elapsedTimeMilliseconds);
        }

        //tile collision
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            // All four tile sides end the bullet through die(), so the explosion spawns whichever
            // surface it hits.
            die();
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            die();
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            die();
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            die();
        }

        //die
        protected override void die()
        {
            // The explosion is created before base.die() so it can still read this bullet's
            // Center. Absorption skips this path and leaves no explosion.
            EnemyBullet_Explosion _e = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(Center, Vector2.Zero);
            _e.SetParameters(224, 224, 10, true);
            base.die();
        }

        //onCollision
        protected override bool isRelevant(Entity entity)
        {
            // Only the semi-core hurtbox passes the filter, and even then base.isRelevant has the
            // final say. Players and other entities get false and never reach onCollision.
            if(entity is WE_Coop_SemiCore_Hurtbox)
            {
                return base.isRelevant(entity);
            }
            return false;
        }
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            if(other is WE_Coop_SemiCore_Hurtbox)
            {
                (other as WE_Coop_SemiCore_Hurtbox).WasHitByValentineAttack();
                Game1.Camera.Shake(50, 0.95f);
            }
            // The bullet dies after any relevant collision, whether or not it was the hurtbox.
            die();
        }

        //drawing
        public override void Draw(SpriteBatch spriteBatch)
        {
            // mO selects a 132 px block, which holds two 66 px animation frames. Enemy uses block
            // 1, Unreflectable uses block 2, and any other type uses block 0. For example, Enemy
            // on frame 1 gives source x = 242 + 132 + 66 = 440.
            int mO = 0;
            if (ReflectType == ReflectType.Enemy)
            {
                mO = 1;
            }
            if(ReflectType == ReflectType.Unreflectable)
            {
                mO = 2;
            }
            // The sprite is rotated to face along Velocity around its 33,33 frame centre.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                Center,
                new Rectangle(242 + mO * 132 + animFrameX * 66, 674, 66, 66),
                Color.White,
                MIRIZOUtility.Vector2ToRadians(Velocity),
                new Vector2(33, 33),
                4,
                SpriteEffects.None,
                0);
            base.Draw(spriteBatch);
        }

        //WasReflected_Perfect
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // The replacement player bullet starts at this centre, moving 15 units along
            // reflectDirection, and keeps this bullet's reflectType and the reflecting player as
            // owner.
            PlayerBullet_ReflectedBullet _x = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_ReflectedBullet>(Center, reflectDirection * 15f);
            _x.SetProperties(BulletStyle.Ball256, reflectType);
            _x.SetOwner(player);
            base.WasReflected_Perfect(reflectDirection, player);
        }

        //WasAbsorbed
        public override void WasAbsorbed()
        {
            // This mapping differs from Draw: Yellow uses column 0, Unreflectable uses 2, and
            // every other type, including Enemy, uses 1.
            int mO = 1;
            if (ReflectType == ReflectType.Yellow)
            {
                mO = 0;
            }
            if (ReflectType == ReflectType.Unreflectable)
            {
                mO = 2;
            }
            // The absorb particle spawns 32 px ahead along the normalised velocity and is rotated
            // to match it.
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + (MIRIZOUtility.SafeNormalize(Velocity) * 32),
                MIRIZOUtility.SafeNormalize(Velocity),
                0,
                new Rectangle(790, 88 + mO * 58, 58, 58),
                new Vector2(29, 29),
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
            // Setting alive directly bypasses die(), so an absorbed bullet spawns no explosion.
            alive = false;
        }
    }
}
