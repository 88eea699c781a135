/*
 * A short-lived area hit that damages each entity it touches at most once, then removes itself
 * after 80 milliseconds of updates. Hits on enemies, enemy hitboxes and world objects are recorded
 * in alreadyHitList. Each landed hit is reported to a Player_ClawedGirl owner as a Dodge attack.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    public class SpecialPlayerBullet_CGirlDodge : PlayerBullet
    {
        private const int ATTACK_LIFE_TIME = 80;

        private float attackLifeTimer = ATTACK_LIFE_TIME;
        
        /// <summary>
        /// Entities already damaged. An enemy hitbox is recorded as its Owner, so an entity reached
        /// directly or through several of its hitboxes takes damage only once.
        /// </summary>
        private List<Entity> alreadyHitList = new List<Entity>();
        
        /// <summary>
        /// Creates and initializes a new SpecialPlayerBullet_CGirlDodge.
        /// </summary>
        public SpecialPlayerBullet_CGirlDodge()
        {
            weaponCode = 777;

            Width = 192;
            Height = 192;

            damage = 15;

            collidesWithTiles = false; 
        }

        public override void Initialize()
        {
            // Cleared together with the timer reset, so a reinitialized instance can hit the same
            // entities again and gets its full 80 ms.
            alreadyHitList.Clear();

            attackLifeTimer = ATTACK_LIFE_TIME;

            base.Initialize();
        }

        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            // Deal damage, if check to make sure we aren't dealing damage to the same object more than once.
            
            if (other is Enemy)
            {
                if (alreadyHitList.Contains(other)) return;
                alreadyHitList.Add((Enemy)other);

                ((Enemy)other).TakeDamage(Damage, weaponCode, velocity, Owner);

                //Alert the owner
                if (Owner is Player_ClawedGirl)
                {
                    ((Player_ClawedGirl)Owner).Alert_LandedAttack(Player_ClawedGirl.ClawedGirlAttack.Dodge, ((Enemy)other).Invincible);
                }
            }

            if (other is EnemyHitbox)
            {
                // A hitbox with no owner cannot be recorded, so it is skipped and takes no damage.
                if (((EnemyHitbox)other).Owner == null) return;
                if (alreadyHitList.Contains(((EnemyHitbox)other).Owner)) return;
                alreadyHitList.Add(((EnemyHitbox)other).Owner);

                ((EnemyHitbox)other).TakeDamage(Damage, weaponCode, velocity, Owner);

                //Alert the owner
                if (Owner is Player_ClawedGirl)
                {
                    ((Player_ClawedGirl)Owner).Alert_LandedAttack(Player_ClawedGirl.ClawedGirlAttack.Dodge, ((EnemyHitbox)other).Invincible);
                }
            }

            if (other is WorldEntity)
            {
                if (alreadyHitList.Contains(other)) return;
                alreadyHitList.Add(other);

                ((WorldEntity)other).WasHit(Damage, weaponCode, velocity);

                // A world object is reported only when it is not invincible, and then always as a
                // vulnerable hit.
                if (!((WorldEntity)other).IsInvincible && Owner is Player_ClawedGirl)
                {
                    ((Player_ClawedGirl)Owner).Alert_LandedAttack(Player_ClawedGirl.ClawedGirlAttack.Dodge, false);
                }
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // At 16 ms per update the timer falls to 64, 48, 32, 16 and then 0, so the fifth
            // update ends the attack, after its base update has run.
            attackLifeTimer -= elapsedTimeMilliseconds;

            base.Update(elapsedTimeMilliseconds);


            if (attackLifeTimer <= 0)
            {
                KillMe();
            }
        }

        public void KillMe()
        {
            // Ends the attack by setting alive directly instead of calling die; zeroing the timer
            // keeps it expired.
            alive = false;
            attackLifeTimer = 0;
        }
    }
}
