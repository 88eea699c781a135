/*
 * A one-frame bullet that damages every enemy, enemy hitbox and world entity it overlaps, then
 * dies in the same Update. The laser spawns these with 75 percent of its damage.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    /// <summary>
    /// A bullet that only exists for one frame.  Hits all enemies and world entities it collides with.
    /// </summary>
    public class PlayerBullet_Melee : PlayerBullet
    {
        public PlayerBullet_Melee()
            : base()
        {
            damage = 5;
            weaponCode = 0;
            collidesWithTiles = false;
        }

        public void SetDamage(int damage)
        {
            // The result is truncated, e.g. 5 becomes 3 and 100 becomes 75.
            this.damage = (int)(damage * 0.75f);
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);
            // Dies after the base Update, where collisions are handled, so it still deals its
            // damage.
            die(false); //Die after we damage things.
        }

        /// <summary>
        /// Velocity is the hit direction, so bullets spawned with zero velocity pass a zero
        /// direction.
        /// </summary>
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            if (other is Enemy)
            {
                (other as Enemy).TakeDamage(Damage, weaponCode, velocity, Owner);
            }
            if (other is EnemyHitbox)
            {
                (other as EnemyHitbox).TakeDamage(Damage, weaponCode, velocity, Owner);
            }
            if (other is WorldEntity)
            {                
                (other as WorldEntity).WasHit(Damage, weaponCode, velocity);
            }
        }
    }
}
