/*
 * Completes a transition with no animation: the first Update after a fade-out begins moves to
 * Waiting, and the first Update after a fade-in begins moves to Done. GetInstance supplies one
 * shared instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class Transition_Instant : MIRIZOTransition
    {
        private static Transition_Instant instance;

        private Transition_Instant()
        {
            Initialize();
        }

        public static Transition_Instant GetInstance()
        {
            if (instance == null)
            {
                instance = new Transition_Instant();
            }

            return instance;
        }

        public override void Update(GameTime gameTime)
        {
            // Each fading state finishes within a single update.
            switch (this.State)
            {
                case TransitionState.FadeOut:
                    this.state = TransitionState.Waiting;
                    break;
                case TransitionState.Waiting:
                    break;
                case TransitionState.FadeIn:
                    this.state = TransitionState.Done;
                    break;
                case TransitionState.Done:
                    break;

            }
        }
    }
}
