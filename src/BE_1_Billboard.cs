/*
 * Draws one of five stacked billboard images from the city entity sheet at the entity's position,
 * picking the image row from the number given at construction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class BE_1_Billboard : BackgroundEntity
    {
        int billboardNumber;

        public BE_1_Billboard(Vector2 center, int billboardNumber)
            : base("Sprites/Levels/1_city_entities", center, 0f, 4, BGTileSettings.None, Vector2.Zero)
        {
            // Clamping to 0 to 4 keeps the source row inside the five 96-pixel rows read in Draw,
            // so for example 7 becomes 4 and the row starts at y = 384.
            this.billboardNumber = (int)MathHelper.Clamp(billboardNumber, 0, 4);
        }


        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(BackgroundTexture, CenterFinal,
                new Rectangle(534, billboardNumber * 96, 216, 96), Color.White,
                0, new Vector2(-4, -4), 4, SpriteEffects.None, 0);
        }
    }
}
