/*
 * Draws the arena crowd image and mirrors it horizontally at irregular intervals. Update
 * accumulates elapsed time and flips spriteEffects once the total reaches 300 ms.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class BE_6_CrowdBG : BackgroundEntity
    {
        float spriteEffectsTimer;
        SpriteEffects spriteEffects;

        public BE_6_CrowdBG() : base("Sprites/Backgrounds/6_arena/6_arena_bg_crowd", Vector2.Zero, 1.0f, 4f, BGTileSettings.None, Vector2.Zero)
        {
            
        }

        public override void Update( float elapsedTimeMilliseconds )
        {
            spriteEffectsTimer += elapsedTimeMilliseconds;
            if (spriteEffectsTimer >= 300)
            {
                if (spriteEffects == SpriteEffects.None)
                {
                    spriteEffects = SpriteEffects.FlipHorizontally;
                }
                else
                {
                    spriteEffects = SpriteEffects.None;
                }
                // Restarting from a random negative value instead of zero makes the next flip wait
                // roughly 300 to 800 ms.
                spriteEffectsTimer = Game1.RandomNumber.Next(-500, 0);
            }

            base.Update( elapsedTimeMilliseconds );
        }

        /// <summary>
        /// Same as a plain sprite draw from the base values, except for the current flip.
        /// </summary>
        public override void Draw( SpriteBatch spriteBatch )
        {
            spriteBatch.Draw(BackgroundTexture, CenterFinal, null, Colour, 0, Origin, Scale, spriteEffects, 0);
        }
    }
}
