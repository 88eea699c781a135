/*
 * An invisible box entity that only shows up when hitbox drawing is switched on, and then as a
 * translucent orange rectangle over its bounds. It skips entity and tile collision itself and is
 * updated every frame whatever its position. The bullet-blocking flag is cleared on each
 * Initialize, so it has to be set after initialization.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Bleed_II
{
    /// <summary>
    /// collision box for level meshdata
    /// </summary>
    public class BlockingVolume : Entity
    {
        #region member variables
        private bool blocksBullets;
        #endregion
        #region constructors
        public BlockingVolume()
            : base()
        {
            collidesWithEntities = false;
            collidesWithTiles = false;
            alwaysUpdate = true;
        }
        #endregion
        #region properties
        public bool BlocksBullets
        {
            get { return blocksBullets; }
            set { blocksBullets = value; }
        }
        #endregion
        #region functions

        public void KillMe()
        {
            // Clearing alive is the only way this class ends itself.
            alive = false;
        }
        #endregion
        #region entity functions

        public override void Initialize()
        {
            // Runs before the base Initialize, so each reinitialized volume starts out not
            // blocking bullets.
            BlocksBullets = false;
            base.Initialize();
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (MIRIZOCheatEngine.DrawHitboxes == false) { return; }

            spriteBatch.Draw(Game1.Empty, new Rectangle((int)MinX, (int)MinY, Width, Height), new Color(255, 128, 0, 128));
        }
        #endregion
    }
}
