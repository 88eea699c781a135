/*
 * Runs a 64-pixel box linked to Rival that blocks big shots but not the player. It passes half of
 * each hit's damage to a live parent, then handles the hit itself with weapon code -1. KillMe
 * unlinks the parent before removal.
 */
#pragma warning disable 1591

namespace Bleed_II {

    public class WE_Rival_Hurtbox : WorldEntity {
        B_Rival parent;

        public WE_Rival_Hurtbox() : base() {
            Width = Height = 64;
            collidesWithEntities = false;
            collidesWithTiles = false;
            blocksBigShots = true;
            alwaysUpdate = true;

            blocksPlayer = false;
        }

        public B_Rival Parent { get { return parent; } }
        public void SetParent(B_Rival parent) {
            this.parent = parent;
        }

        protected override void wasHit(int damageAmount, int weaponCode, Microsoft.Xna.Framework.Vector2 bulletDirection) {
            //Alert parent
            if (parent != null && parent.Alive) {
                // Integer division rounds down, so 15 damage forwards 7.
                parent.TakeDamage(damageAmount / 2, weaponCode, bulletDirection, null);
            }
            base.wasHit(damageAmount, -1, bulletDirection);
        }

        public void KillMe() {
            parent = null;
            alive = false;
        }
    }

}
