using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// A cluster of scenery that comes apart over time: what stays is drawn from sourceRectangle
    /// of the level's tileset image, centred on the world position at 4x, and the pieces added
    /// with AddElement sit on top of it until each one's time is up and it falls away.
    /// </summary>
    public class BackgroundDestruction
    {
        #region Variables

        private const float SCALE = 4f;

        private Rectangle sourceRectangle;
        private Vector2 center;
        private List<BackgroundDestructionElement> elements = new List<BackgroundDestructionElement>();

        /// <summary>
        /// Milliseconds of Update so far; the elements break off by it.
        /// </summary>
        private float timer = 0f;

        #endregion

        public BackgroundDestruction(Rectangle sourceRectangle, Vector2 center)
        {
            this.sourceRectangle = sourceRectangle;
            this.center = center;
        }

        public void AddElement(BackgroundDestructionElement element)
        {
            elements.Add(element);
        }

        #region Update & Draw

        public void Update(float elapsedTimeMilliseconds)
        {
            timer += elapsedTimeMilliseconds;

            foreach (BackgroundDestructionElement element in elements)
            {
                element.Update(timer, elapsedTimeMilliseconds);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            Texture2D texture = GameState_Playing.CurrentLevel.TileSet;

            spriteBatch.Draw(texture, center, sourceRectangle, Color.White, 0f,
                new Vector2(sourceRectangle.Width, sourceRectangle.Height) * 0.5f, SCALE, SpriteEffects.None, 0);

            foreach (BackgroundDestructionElement element in elements)
            {
                element.Draw(spriteBatch, texture, center, SCALE);
            }
        }

        #endregion
    }
}
