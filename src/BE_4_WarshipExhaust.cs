/*
 * Draws one thruster flame whose size pulses through a five-step squash-and-stretch cycle. Update
 * advances the frame every 15 ms. It also eases thrusterScale a quarter of the way toward that
 * frame's target each update, so the flame changes smoothly rather than snapping. Draw multiplies
 * the eased scale by 12.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class BE_4_WarshipExhaust : BackgroundEntity
    {
        float thrusterAnimTimer;
        int thrusterAnimFrameX;

        Vector2 thrusterScale = Vector2.One;

        public BE_4_WarshipExhaust() :
            base("Sprites/Levels/4_launch_entities", new Vector2(-9999), 0, 4, BGTileSettings.None, Vector2.Zero)
        {
           
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);

            //Thruster Animation
            thrusterAnimTimer += elapsedTimeMilliseconds;
            if (thrusterAnimTimer >= 15)
            {
                thrusterAnimTimer = 0;

                thrusterAnimFrameX++;
                if (thrusterAnimFrameX > 4)
                    thrusterAnimFrameX = 0;
            }

            // At time speed 1, easing from (1, 1) toward frame 2's (1.1, 0.9) gives (1.025, 0.975)
            // on the first step.
            thrusterScale = 
                Vector2.Lerp(thrusterScale, getDesiredThrusterScale(thrusterAnimFrameX), 0.25f * MIRIZOTimeEngine.TimeSpeed);
        }

        private Vector2 getDesiredThrusterScale(int animFrameX)
        {
            // Frames above 4 wrap by fives; a negative frame matches no case and returns
            // Vector2.One.
            while (animFrameX > 4)
                animFrameX -= 5;

            Vector2 desiredScale = Vector2.One;

            switch (animFrameX)
            {
                case 0: desiredScale.X = 0.9f; desiredScale.Y = 1.1f; break;
                case 1: desiredScale.X = 1; desiredScale.Y = 1; break;
                case 2: desiredScale.X = 1.1f; desiredScale.Y = 0.9f; break;
                case 3: desiredScale.X = 1.2f; desiredScale.Y = 0.8f; break;
                case 4: desiredScale.X = 1.05f; desiredScale.Y = 0.95f; break;
            }

            return desiredScale;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The flame stretches around the origin (269, 80).
            spriteBatch.Draw(BackgroundTexture, CenterFinal, new Rectangle(52, 52, 312, 160), Color.White, 0, new Vector2(269, 80),
                thrusterScale * 4 * 3, SpriteEffects.None, 0);
        }
    }
}
