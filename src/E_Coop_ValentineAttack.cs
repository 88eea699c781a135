/*
 * A damaging hitbox that exists for a single update. It marks itself dead straight after its base
 * update and reacts only to semi-core and vehicle-platform hurtboxes, telling each one that it was
 * hit by this attack.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class E_Coop_ValentineAttack : Enemy
    {
        public E_Coop_ValentineAttack()
            : base()
        {
            Width = 80;
            Height = 80;
            invincible = true;
            maxHealth = 9999;
            damage = 10;
            knockback = 20;

            alwaysUpdate = true;
            collidesWithEntities = true;
            collidesWithTiles = false;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);

            alive = false; //Survives only for one frame at a time, is recreated by valentine constantly if valentine is summoning sigils
        }

        /// <summary>
        /// Only these two hurtbox types, and only those the base check also accepts, can reach
        /// onCollision.
        /// </summary>
        protected override bool isRelevant(Entity entity) => (entity is WE_Coop_SemiCore_Hurtbox || entity is WE_Coop_VehiclePlatform_Hurtbox) && base.isRelevant(entity);

        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            if (other is WE_Coop_SemiCore_Hurtbox)
            {
                ((WE_Coop_SemiCore_Hurtbox)other).WasHitByValentineAttack();
            }
            // Vehicle platform hurtboxes are passed the value 8 on every hit.
            if (other is WE_Coop_VehiclePlatform_Hurtbox)
            {
                ((WE_Coop_VehiclePlatform_Hurtbox)other).WasHitByValentineAttack(8);
            }
        }
    }
}
