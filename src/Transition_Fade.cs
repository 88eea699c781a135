/*
 * Fades a full-screen rectangle of a chosen colour in and out, sharing one instance handed out by
 * GetInstance. FadeOut raises alpha by fadeSpeed each update, FadeIn lowers it from opaque, and
 * Draw clamps the value into 0 to 255.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class Transition_Fade : MIRIZOTransition
    {
        private static Transition_Fade instance;
        /// <summary>
        /// These are static, so each GetInstance call resets speed and colour on the shared
        /// instance. Omitting the arguments restores 24 and black.
        /// </summary>
        private static int fadeSpeed = 24;
        private static Color fadeColour = Color.Black;
        /// <summary>
        /// Overshoots to 300 during fade-out, so the screen stays fully covered for a few updates
        /// after reaching 255 before the state moves to Waiting.
        /// </summary>
        private int fadeAlpha = 0;

        private Transition_Fade()
        {
            Initialize();
        }

        public static Transition_Fade GetInstance(Color? newFadeColour = null, int newFadeSpeed = 24)
        {
            if (instance == null)
            {
                instance = new Transition_Fade();
            }

            fadeSpeed = newFadeSpeed;

            if (newFadeColour.HasValue)
            {
                fadeColour = newFadeColour.Value;
            }
            else
            {
                fadeColour = Color.Black;
            }

            return instance;

        }

        protected override void Initialize()
        {
            fadeAlpha = 0;
        }

        public override void Update(GameTime gameTime)
        {
            switch (this.State)
            {
                case TransitionState.FadeOut:
                    // At 24 per update, alpha reaches 264 (drawn as 255) after 11 updates and 300
                    // after 13 updates, when the state becomes Waiting.
                    fadeAlpha += fadeSpeed;
                    if (fadeAlpha >= 300)
                    {
                        fadeAlpha = 300;
                        this.state = TransitionState.Waiting;
                    }
                    break;
                case TransitionState.Waiting:
                    fadeAlpha = 300;
                    //Waiting for new state to take over.
                    break;
                case TransitionState.FadeIn:
                    // FadeIn starts at 255, so at 24 per update alpha reaches zero after 11
                    // updates.
                    fadeAlpha -= fadeSpeed;
                    if (fadeAlpha <= 0)
                    {
                        fadeAlpha = 0;
                        this.state = TransitionState.Done;
                    }
                    break;
                case TransitionState.Done:
                    fadeAlpha = 0;
                    break;
            }
        }

        public override void FadeIn()
        {
            fadeAlpha = 255;
            base.FadeIn();
        }

        public override void FadeOut()
        {
            fadeAlpha = 0;
            base.FadeOut();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // fadeAlpha can be 300, so it is clamped to 0 to 255 before the byte cast.
            spriteBatch.Draw(
                Game1.Empty,
                new Rectangle(0, 0, 1280, 720),
                new Color((int)fadeColour.R, (int)fadeColour.G, (int)fadeColour.B, (int)(byte)MathHelper.Clamp((float)fadeAlpha, 0, 255))
                );
        }
    }
}
