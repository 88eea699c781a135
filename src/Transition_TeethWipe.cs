/*
 * Wipes a black panel with a column of diamond-shaped teeth across the screen from left to right.
 * FadeOut slides the panel in from off the left edge until it covers the screen, then waits.
 * FadeIn keeps it moving right until it has gone off the right side, then parks it back at the
 * left. GetInstance supplies a single shared instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class Transition_TeethWipe : MIRIZOTransition
    {
        private static Transition_TeethWipe instance;

        /// <summary>
        /// Panel position: -700 is the parked spot off the left edge, and 640 is where the panel
        /// covers the 1280-wide screen.
        /// </summary>
        private Vector2 wipeCenter = new Vector2(-700, 360);
        const int WIPE_SPEED = 80;

        private Transition_TeethWipe()
        {
            Initialize();
        }

        public static Transition_TeethWipe GetInstance()
        {
            if (instance == null)
            {
                instance = new Transition_TeethWipe();
            }

            return instance;
        }

        protected override void Initialize()
        {
            wipeCenter = new Vector2(-700, 360);
        }

        public override void Update(GameTime gameTime)
        {
            wipeCenter.Y = 360;
            switch (this.State)
            {
                case TransitionState.FadeOut:
                    // At 80 per update, the panel takes 17 updates to go from -700 to 640.
                    wipeCenter.X += WIPE_SPEED;

                    if (wipeCenter.X >= 640)
                    {
                        wipeCenter.X = 640;
                        this.state = TransitionState.Waiting;
                    }
                    break;
                case TransitionState.Waiting:
                    //Waiting for new state to take over.
                    wipeCenter.X = 640;
                    break;
                case TransitionState.FadeIn:
                    wipeCenter.X += WIPE_SPEED;

                    // Another 17 updates carry the panel from 640 past 2000, and it then parks at
                    // -700 for the next run.
                    if (wipeCenter.X >= 2000)
                    {
                        wipeCenter.X = -700;
                        this.state = TransitionState.Done;
                    }
                    break;
                case TransitionState.Done:
                    wipeCenter.X = -700;
                    break;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(
                Game1.Empty,
                wipeCenter,
                null,
                Color.Black,
                0,
                Vector2.One,
                new Vector2(650, 360),
                SpriteEffects.None,
                0
                );

            int offsetX = 645;

            // Teeth sit on the right edge while the panel is still covering the screen. Once it
            // moves past 640 they switch to the left edge, so they always face the uncovered part
            // of the screen.
            if(wipeCenter.X > 640)
            {
                offsetX *= -1;
            }

            // Eight teeth, 100 px apart starting at y 50, each a square turned 45 degrees.
            for (int i = 0; i < 8; i++)
            {
                spriteBatch.Draw(
                Game1.Empty,
                new Vector2(wipeCenter.X + offsetX, 50 + (i * 100)),
                null,
                Color.Black,
                MathHelper.ToRadians(45),
                Vector2.One,
                40,
                SpriteEffects.None,
                0
                );
            }
        }
    }
}
