/*
 * An enemy bullet that only reacts to semi core and vehicle platform hurtboxes, which the base
 * check must also accept, and dies on the first contact without calling any damage hook.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class EB_Coop_ValentineBullet : EnemyBullet_Generic
    {
        public EB_Coop_ValentineBullet()
        {
            collidesWithTiles = true;
            collidesWithEntities = true;
            alwaysUpdate = true;
        }
        #region Overriding Methods
        protected override bool isRelevant(Entity entity)
        {
            return (entity is WE_Coop_SemiCore_Hurtbox ||
                    entity is WE_Coop_VehiclePlatform_Hurtbox) && base.isRelevant(entity);
        }
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            die();
        }


        #endregion


    }
}
