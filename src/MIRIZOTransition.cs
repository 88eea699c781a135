using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Base of the screen transitions. MIRIZOGameStateEngine calls FadeOut, waits for the
    /// transition to reach Waiting, swaps the game state, calls FadeIn and leaves the transition
    /// once it reports Done. Each subclass moves state along in its own Update.
    /// </summary>
    public abstract class MIRIZOTransition
    {
        protected TransitionState state = TransitionState.Done;

        public TransitionState State { get { return state; } }

        protected virtual void Initialize() { }

        public virtual void Update(GameTime gameTime) { }

        /// <summary>
        /// Starts covering the screen; the transition reaches Waiting once it is fully covered.
        /// </summary>
        public virtual void FadeOut()
        {
            state = TransitionState.FadeOut;
        }

        /// <summary>
        /// Starts uncovering the new state; the transition reaches Done once it is clear.
        /// </summary>
        public virtual void FadeIn()
        {
            state = TransitionState.FadeIn;
        }

        /// <summary>
        /// Drawn over the current state, inside a SpriteBatch begun by the state engine with the
        /// 1280x720 virtual screen transform.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch) { }
    }
}
