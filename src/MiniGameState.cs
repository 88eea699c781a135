using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Base of the overlays (pause, loadout, level clear, intro...) that a MIRIZOGameState shows
    /// over itself with SetMiniState. While one is set, the owning state only runs its background
    /// update and hands the frame to BeginUpdate here.
    /// </summary>
    public abstract class MiniGameState
    {
        /// <summary>
        /// The state that set this overlay; CloseMe clears the overlay from it.
        /// </summary>
        private MIRIZOGameState parent;

        /// <summary>
        /// As with MIRIZOGameState, the constructor calls the virtual loadContent, so an override
        /// runs before the derived class's own constructor body.
        /// </summary>
        public MiniGameState()
        {
            loadContent();
        }

        protected virtual void loadContent() { }
        public virtual void ReloadMenus() { loadContent(); }

        /// <summary>
        /// Called by MIRIZOGameState.SetMiniState before the overlay becomes current.
        /// </summary>
        public virtual void Reset(MIRIZOGameState parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Called by the owning state once a frame while this overlay is current.
        /// </summary>
        public void BeginUpdate(GameTime gameTime)
        {
            Update(gameTime);
        }

        /// <summary>
        /// Subclasses do their own work, then call base.Update, which handles the menu input.
        /// </summary>
        protected virtual void Update(GameTime gameTime)
        {
            processInput();
        }

        /// <summary>
        /// Removes this overlay from the state that shows it.
        /// </summary>
        public void CloseMe()
        {
            parent.SetMiniState(null);
        }

        #region Methods - Input Processing
        /// <summary>
        /// The same menu input as MIRIZOGameState: skipped during a screen transition, otherwise
        /// each press is checked on its own in this order.
        /// </summary>
        private void processInput()
        {
            if (MIRIZOGameStateEngine.InTransition == true) return;
            if (MIRIZOInputEngine.ButtonPressed_OK == true)
            {
                pressedOK();
            }
            if (MIRIZOInputEngine.ButtonPressed_Cancel == true)
            {
                pressedCancel();
            }
            if (MIRIZOInputEngine.ButtonPressed_Up == true)
            {
                moveUp();
            }
            if (MIRIZOInputEngine.ButtonPressed_Down == true)
            {
                moveDown();
            }
            if (MIRIZOInputEngine.ButtonPressed_Left == true)
            {
                moveLeft();
            }
            if (MIRIZOInputEngine.ButtonPressed_Right == true)
            {
                moveRight();
            }
        }

        protected virtual void moveUp() { }
        protected virtual void moveDown() { }
        protected virtual void moveLeft() { }
        protected virtual void moveRight() { }

        protected virtual void pressedOK() { }
        protected virtual void pressedCancel() { }
        #endregion

        /// <summary>
        /// Drawn after the owning state, inside a SpriteBatch the owning state has begun.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch) { }
    }
}
