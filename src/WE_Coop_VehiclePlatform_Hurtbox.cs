/*
 * Forwards hits taken by a player-blocking box to a WE_Coop_VehiclePlatform while that platform is
 * alive. Initialize clears the parent, so SetParent must come after it or hits are dropped.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Steamworks;

namespace Bleed_II
{
    public class WE_Coop_VehiclePlatform_Hurtbox : WorldEntity
    {
        private WE_Coop_VehiclePlatform parent;

        public WE_Coop_VehiclePlatform_Hurtbox() : base()
        {
            Width = 64;
            Height = 64;

            collidesWithEntities = false;
            collidesWithTiles = false;

            isInvincible = true;
            alwaysUpdate = true;

            blocksPlayer = true;
        }

        public void SetParent(WE_Coop_VehiclePlatform parent)
        {
            this.parent = parent;
        }

        public void WasHitByValentineAttack(int damage)
        {
            if (parent != null && parent.Alive)
                parent.Command_TakeDamage(damage);
        }

        public override void Initialize()
        {
            parent = null;

            base.Initialize();
        }

        public void KillMe()
        {
            // Moves the box far off-screen before marking it dead.
            center.X = -9999;
            center.Y = -9999;
            alive = false;
        }
    }
}
