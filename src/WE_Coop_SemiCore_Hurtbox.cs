/*
 * An invisible 64-square blocker that passes valentine hits on to its parent semi core. KillMe
 * detaches it, moves it to -9999 and removes it.
 */
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    public class WE_Coop_SemiCore_Hurtbox : WorldEntity
    {
        #region Private Fields
        private WE_Coop_SemiCore parent;
        #endregion

        #region Constructor
        public WE_Coop_SemiCore_Hurtbox()
        {
            Width = 64;
            Height = 64;


            collidesWithEntities = false;
            collidesWithTiles = false;
            isInvincible = true;
            alwaysUpdate = true;
            blocksPlayer = true;
        }
        #endregion

        #region Public Methods

        public void SetParent(WE_Coop_SemiCore parent)
        {
            this.parent = parent;
        }
        public void KillMe()
        {
            parent = null;
            center = new Vector2(-9999);
            alive = false;
        }

		/// <summary>
		/// Hits are ignored once the parent is cleared by KillMe or is no longer alive.
		/// </summary>
		public void WasHitByValentineAttack()
		{
			if (parent != null && parent.Alive)
			{
				parent.Command_TakeDamage();
			}
		}
		#endregion
	}
}
