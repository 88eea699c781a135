/*
 * Gives an Enemy an extra damageable region that forwards hits to its owner. A hit passes the
 * hitbox's own invincibility check and damage cap, then owner.TakeDamage applies the owner's own
 * checks. Each update copies the owner's damage and knockback onto the hitbox. Once the owner is
 * null or no longer alive, the next update moves the hitbox to (-9999, -9999) and drops the owner.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class EnemyHitbox : DamagingEntity
    {
        protected Enemy owner;
        public bool Invincible;
        /// <summary>
        /// Zero or below, including the default -1, means no cap.
        /// </summary>
        private int damageCap = -1;

        public EnemyHitbox()
            : base()
        {
            Width = 128;
            Height = 128;

            weight = 0;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        public Enemy Owner { get { return owner; } set { owner = value; } }

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            if (owner != null && owner.Alive)
            {
                owner.WasReflected_Perfect(reflectDirection, player);
            }
        }

        public void MarkAlwaysUpdate()
        {
            this.alwaysUpdate = true;
        }

        public int DamageCap
        {
            get { return damageCap; }
            set { damageCap = value; }
        }

        public override void Initialize()
        {
            Invincible = false;
            damageCap = -1;
            
            alwaysUpdate = true;

            base.Initialize();
        }

        public void Deactivate()
        {
            this.alive = false;
        }

        /// <summary>
        /// Activate and Deactivate only toggle alive and leave the owner link in place.
        /// </summary>
        public void Activate()
        {
            this.alive = true;
        }

        public void TakeDamage(int damageAmount, int weaponCode, Vector2 bulletDirection, Player damageSource)
        {
            if (owner == null || !owner.Alive)
            {
                return;
            }

            if (Invincible)
            {
                owner.TriggerInvincibleHitBehaviour(bulletDirection);
                MIRIZOStyleEngine.Alert_HitInvincibleEnemy();
                return;
            }

            // Example: with a cap of 20, a 35-point hit reaches the owner as 20; the owner's
            // limitDamage and per-update totals still apply afterwards.
            if (DamageCap > 0)
            {
                if (damageAmount > DamageCap)
                {
                    damageAmount = DamageCap;
                }
            }

            owner.TakeDamage(damageAmount, weaponCode, bulletDirection, damageSource);
        }

        protected virtual void die()
        {
            this.center = new Vector2(-9999);
            owner = null;
            alive = false;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (owner == null || !owner.Alive)
            {
                die();
                return;
            }

            damage = owner.Damage;
            knockback = owner.Knockback; // We're just going to copy the values onto this hitbox, for the sake of consistency

            updateReflectOverlay();
        }
    }
}
