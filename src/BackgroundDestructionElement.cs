using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// One piece of a BackgroundDestruction cluster: a part of the level's tileset image drawn at
    /// an offset from the cluster's centre until its time comes, then it breaks off and falls.
    /// </summary>
    public class BackgroundDestructionElement
    {
        #region Variables

        private Rectangle sourceRectangle;
        private Vector2 offset;
        /// <summary>
        /// Cluster time (ms) at which the piece breaks off.
        /// </summary>
        private int breakTime;

        private bool broken = false;
        private Vector2 fallOffset = Vector2.Zero;
        private Vector2 fallVelocity = Vector2.Zero;
        private float rotation = 0f;
        private float rotationSpeed = 0f;

        #endregion

        public BackgroundDestructionElement(Rectangle sourceRectangle, Vector2 offset, int breakTime)
        {
            this.sourceRectangle = sourceRectangle;
            this.offset = offset;
            this.breakTime = breakTime;
        }

        #region Update & Draw

        /// <summary>
        /// clusterTimer is the time the cluster has run; elapsedTimeMilliseconds the step just
        /// added to it.
        /// </summary>
        public void Update(float clusterTimer, float elapsedTimeMilliseconds)
        {
            if (!broken)
            {
                if (clusterTimer < breakTime)
                    return;

                // It comes loose with a small nudge away from the cluster centre and a slow spin.
                broken = true;
                fallVelocity = new Vector2(MathHelper.Clamp(offset.X * 0.02f, -2f, 2f), -2f);
                rotationSpeed = offset.X >= 0 ? 0.02f : -0.02f;
            }

            // The cluster is stepped 10 ms per frame at normal speed, so one step is one frame.
            float frames = elapsedTimeMilliseconds / 10f;
            fallVelocity += GameState_Playing.Gravity * frames;
            fallOffset += fallVelocity * frames;
            rotation += rotationSpeed * frames;
        }

        public void Draw(SpriteBatch spriteBatch, Texture2D texture, Vector2 clusterCenter, float scale)
        {
            spriteBatch.Draw(texture, clusterCenter + offset + fallOffset, sourceRectangle, Color.White, rotation,
                new Vector2(sourceRectangle.Width, sourceRectangle.Height) * 0.5f, scale, SpriteEffects.None, 0);
        }

        #endregion
    }
}
