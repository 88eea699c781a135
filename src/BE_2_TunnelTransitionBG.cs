/*
 * Draws a tunnel mouth as a back and a front layer, each mirrored horizontally when
 * IsTunnelEntrance is false, so the same art serves both ends. The front layer also culls itself
 * against the camera, stretches thin texture strips out to the view's top and bottom edges, and
 * fills the view beyond the sprite on one side with black.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    /// <summary>
    /// Back layer of the tunnel transition; it has no culling of its own.
    /// </summary>
    public class BE_2_TunnelTransitionBG : BackgroundEntity
    {
        public bool IsTunnelEntrance = true;

        public BE_2_TunnelTransitionBG(Vector2 center)
        : base(@"Sprites/Backgrounds/2_highway/tunnel/2_tunnel_transitionBG", center, 0f, 4f, BGTileSettings.None, Vector2.Zero)
        {
        }

        /// <summary>
        /// Entrances draw the art as authored; exits mirror it.
        /// </summary>
        private SpriteEffects spriteEffects { get { if (IsTunnelEntrance) return SpriteEffects.None; else return SpriteEffects.FlipHorizontally; } }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Origin (224, 192) in texels is pinned to CenterFinal and scaled by DrawScale, so at
            // scale 4 a texel 224 left of it lands 896 px left of CenterFinal.
            spriteBatch.Draw(BackgroundTexture, CenterFinal, null, Color.White, 0f, new Vector2(224, 192), DrawScale, spriteEffects, 0);
        }
    }

    public class BE_2_TunnelTransitionFG : BackgroundEntity
    {
        public bool IsTunnelEntrance = true;

        public BE_2_TunnelTransitionFG(Vector2 center)
        : base(@"Sprites/Backgrounds/2_highway/tunnel/2_tunnel_transitionFG", center, 0f, 4f, BGTileSettings.None, Vector2.Zero)
        {
        }

        /// <summary>
        /// The bounds treat the frame as 448 x 128 texels centered on origin (224, 64); at
        /// DrawScale 4 top and bottom sit 256 px from CenterFinal.
        /// </summary>
        private float spriteTop { get { return CenterFinal.Y - (64 * DrawScale); } }
        private float spriteBottom { get { return CenterFinal.Y + (64 * DrawScale); } }

        /// <summary>
        /// At DrawScale 4 the edges are 896 px from CenterFinal, 1792 px apart.
        /// </summary>
        private float spriteLeft { get { return CenterFinal.X - (224 * DrawScale); } }
        private float spriteRight { get { return CenterFinal.X + (224 * DrawScale); } }

        private SpriteEffects spriteEffects { get { if (IsTunnelEntrance) return SpriteEffects.None; else return SpriteEffects.FlipHorizontally; } }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Culling keeps 1024 px of slack on one side: an entrance is skipped only once its
            // right edge is over 1024 px left of the view or its left edge is past the view's
            // right. Exits use the mirror rule. While the sprite is within that slack, the black
            // fill beyond it still spans the view.
            if ((IsTunnelEntrance && (spriteRight < Game1.Camera.ViewArea.Left - 1024f || spriteLeft > Game1.Camera.ViewArea.Right)) || (IsTunnelEntrance == false && (spriteLeft > Game1.Camera.ViewArea.Right + 1024f || spriteRight < Game1.Camera.ViewArea.Left)))
                return;
            
            // Same origin as the bounds above, so the drawn frame matches spriteTop, spriteBottom,
            // spriteLeft and spriteRight.
            spriteBatch.Draw(BackgroundTexture, CenterFinal, null, Color.White, 0f, new Vector2(224, 64), DrawScale, spriteEffects, 0);
            
            // Both branches stretch 448 x 16 texel strips across the sprite's scaled width: row 96
            // from spriteBottom to the view's bottom, and row 0 from the view's top to 16 px past
            // spriteTop. Then Game1.Empty tinted black fills the view to the right of an entrance,
            // or to the left of an exit only while the exit's left edge is inside the view.
            // Math.Abs keeps the rectangle sizes nonnegative.
            if (IsTunnelEntrance)
            {
                // ^.^
                spriteBatch.Draw(BackgroundTexture, new Rectangle((int)spriteLeft, (int)(spriteBottom), (int)(448 * DrawScale), (int)Math.Abs(Game1.Camera.ViewArea.Bottom - spriteBottom)), new Rectangle(0, 96, 448, 16), Color.White);

                // v.v
                spriteBatch.Draw(BackgroundTexture, new Rectangle((int)spriteLeft, Game1.Camera.ViewArea.Top, (int)(448 * DrawScale), (int)Math.Abs(spriteTop - Game1.Camera.ViewArea.Top) + 16), new Rectangle(0, 0, 448, 16), Color.White);

                // title covering asset
                spriteBatch.Draw(Game1.Empty, new Rectangle((int)spriteRight, Game1.Camera.ViewArea.Top, (int)Math.Abs(Game1.Camera.ViewArea.Right - spriteRight), Game1.Camera.ViewArea.Height), null, Color.Black);
            }
            else
            {
                // ^.^
                spriteBatch.Draw(BackgroundTexture, new Rectangle((int)spriteLeft, (int)(spriteBottom), (int)(448 * DrawScale), (int)Math.Abs(Game1.Camera.ViewArea.Bottom - spriteBottom)), new Rectangle(0, 96, 448, 16), Color.White, 0f, new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0);

                // v.v
                spriteBatch.Draw(BackgroundTexture, new Rectangle((int)spriteLeft, Game1.Camera.ViewArea.Top, (int)(448 * DrawScale), (int)Math.Abs(spriteTop - Game1.Camera.ViewArea.Top) + 16), new Rectangle(0, 0, 448, 16), Color.White, 0f, new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0);

                // title covering asset
                if (spriteLeft - Game1.Camera.ViewArea.Left > 0)
                    spriteBatch.Draw(Game1.Empty, new Rectangle(Game1.Camera.ViewArea.Left, Game1.Camera.ViewArea.Top, (int)Math.Abs(spriteLeft - Game1.Camera.ViewArea.Left), Game1.Camera.ViewArea.Height), null, Color.Black);
            }
        }
    }
}
