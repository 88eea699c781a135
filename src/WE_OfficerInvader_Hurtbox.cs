/*
 * A 64-pixel hit zone that passes the damage it takes on to an OfficerInvader boss set through
 * SetParent, as long as that boss is still alive. Its own hit handling then runs with weapon code
 * -1. KillMe drops the link to the parent before removing the zone, so later hits reach only the
 * zone itself.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II {
    public class WE_OfficerInvader_Hurtbox : WorldEntity{
        B_OfficerInvader parent;

        public WE_OfficerInvader_Hurtbox() {
            Width = 64;
            Height = 64;

            collidesWithEntities = false;
            collidesWithTiles = false;
            blocksBigShots = false;

            alwaysUpdate = true;

            blocksPlayer = false;
        }

        public B_OfficerInvader Parent {
            get { return parent; }
        }

        public void SetParent(B_OfficerInvader parent) {
            this.parent = parent;
        }

        protected override void wasHit(int damageAmount, int weaponCode, Vector2 bulletDirection) {
            if (parent != null && parent.Alive) {
                parent.TakeDamage(damageAmount, weaponCode, bulletDirection);
            }

            base.wasHit(damageAmount, -1, bulletDirection);
        }

        public void KillMe() {
            parent = null;
            alive = false;
        }
    }
}
