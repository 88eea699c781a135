/*
 * Base type for level backdrop elements. It loads one texture, computes an on-screen position with
 * camera parallax and optional tiling, and draws the texture either once or as a tiled grid around
 * the camera. Depth sets how far the position follows the camera, and auto-scroll adds a moving
 * offset on each update. Derived classes override Update and Draw while reusing CenterFinal, Scale
 * and BackgroundTexture, and the reduced-motion setting slows only the auto-scroll.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class BackgroundEntity
    {
        #region VARIABLES

        /// <summary>
        /// Decides both the wrap in CenterFinal and which branch Draw takes.
        /// </summary>
        protected BGTileSettings TileSettings;

        private Color colour = Color.White;
        private Vector2 depth = Vector2.Zero;

        private Vector2 autoScrollSpeed = Vector2.Zero;
        private Vector2 autoScrollOffset = Vector2.Zero;

        private Vector2 center = Vector2.Zero;

        protected Texture2D BackgroundTexture;
        protected float Scale = 4f;

        #endregion

        #region CONSTRUCTOR & LOAD

        public BackgroundEntity(string assetName, Vector2 center, float depth, float scale, BGTileSettings tileSettings, Vector2 autoScrollSpeed)
        {
            // A null asset name uses Game1.Empty instead of loading content.
            if (assetName == null) { BackgroundTexture = Game1.Empty; }
            else { BackgroundTexture = Game1.Instance.Content.Load<Texture2D>(assetName); }

            this.center = center;
            // Goes through the clamping Depth setter, so the one value is used on both axes.
            Depth = new Vector2(depth);
            Scale = scale;
            TileSettings = tileSettings;

            this.autoScrollSpeed = autoScrollSpeed;

            Colour = Color.White;
        }

        #endregion

        #region GETTERS & SETTERS

        /// <summary>
        /// Returns 0 when there is no texture; callers multiply it by Scale to get tile sizes.
        /// </summary>
        protected int TextureWidth
        {
            get
            {
                if (BackgroundTexture == null) { return 0; }

                return BackgroundTexture.Width;
            }
        }

        protected int TextureHeight
        {
            get
            {
                if (BackgroundTexture == null) { return 0; }

                return BackgroundTexture.Height;
            }
        }

        /// <summary>
        /// The scale the texture is drawn at.
        /// </summary>
        protected float DrawScale
        {
            get { return Scale; }
        }

        /// <summary>
        /// Half the texture size in source pixels, so full-texture draws centre on CenterFinal.
        /// </summary>
        protected Vector2 Origin
        {
            get { return new Vector2(TextureWidth, TextureHeight) * 0.5f; }
        }

        public Color Colour
        {
            get { return colour; }
            set { colour = value; }
        }
        /// <summary>
        /// Writes only the A channel of the colour used by the base Draw; derived draws that pass
        /// their own colour ignore it.
        /// </summary>
        public byte Alpha
        {
            get { return colour.A; }
            set { colour.A = value; }
        }

        /// <summary>
        /// Each axis is clamped to -1..1: 0 keeps the element fixed in the world, 1 moves it with
        /// the camera, and negative values move it the other way.
        /// </summary>
        public Vector2 Depth
        {
            get { return depth; }
            set
            {
                depth.X = MathHelper.Clamp(value.X, -1, 1);
                depth.Y = MathHelper.Clamp(value.Y, -1, 1);
            }
        }

        public Vector2 AutoScrollSpeed
        {
            get { return autoScrollSpeed; }
            set { autoScrollSpeed = value; }
        }

        private Vector2 AutoScrollOffset
        {
            get { return autoScrollOffset; }
            set
            {
                autoScrollOffset = value;

                if (autoScrollOffset.X != 0)
                {
                    if (autoScrollOffset.X > TextureWidth * Scale)
                    {
                        autoScrollOffset.X -= TextureWidth * Scale;
                    }

                    if (autoScrollOffset.X < TextureWidth * Scale)
                    {
                        autoScrollOffset.X += TextureWidth * Scale;
                    }
                }

                // One add or subtract of the scaled texture height per set, so a step no larger
                // than one tile keeps Y between 0 and one tile height.
                if (autoScrollOffset.Y != 0)
                {
                    if (autoScrollOffset.Y > TextureHeight * Scale)
                    {
                        autoScrollOffset.Y -= TextureHeight * Scale;
                    }

                    if (autoScrollOffset.Y < 0)
                    {
                        autoScrollOffset.Y += TextureHeight * Scale;
                    }
                }
            }
        }
        /// <summary>
        /// Read-only public view of the offset; the setter stays private, so the wrapping runs on
        /// every change.
        /// </summary>
        public Vector2 AutoScrollOffset_READONLY
        {
            get { return AutoScrollOffset; }
        }

        public Vector2 CenterActual
        {
            get { return center; }
            set { center = value; }
        }

        public Vector2 CenterFinal
        {
            get
            {
                Vector2 final = Vector2.Zero;

                // Lerps by depth between the world position and the camera centre plus that
                // position: with depth 0.5, center.X 100 and camera X 1000, X = 100 + 0.5 * 1000 =
                // 600.
                final.X = MathHelper.Lerp(center.X, Game1.Camera.Center.X + center.X, Depth.X);
                final.Y = MathHelper.Lerp(center.Y, Game1.Camera.Center.Y + center.Y, Depth.Y);

                if (TileSettings == BGTileSettings.Horizontal || TileSettings == BGTileSettings.Both)
                {
                    // Wraps into one tile around the camera centre; C# % keeps the dividend's
                    // sign, so with a 256-pixel tile an offset of 600 becomes 88 and -600 becomes
                    // -88.
                    float remainderX = (final.X - GameState_Playing.Camera.Center.X) % (TextureWidth * Scale);
                    final.X = GameState_Playing.Camera.Center.X + remainderX;
                }

                if (TileSettings == BGTileSettings.Vertical || TileSettings == BGTileSettings.Both)
                {
                    float remainderY = (final.Y - GameState_Playing.Camera.Center.Y) % (TextureHeight * Scale);
                    final.Y = GameState_Playing.Camera.Center.Y + remainderY;
                }

                return final;
            }
        }

        /// <summary>
        /// 0.2 when the saved reduce-motion option is on, otherwise 1.
        /// </summary>
        protected static float REDUCED_MOTION_FACTOR
        {
            get
            {
                if (MIRIZOSaveGameEngine.CurrentData.ReduceMotion)
                {
                    return 0.2f;
                }

                return 1;
            }
        }

        #endregion

        #region UPDATE & DRAW

        public virtual void Update(float elapsedTimeMilliseconds)
        {
            // The offset grows by the speed on each update call, scaled by time speed and the
            // reduced-motion factor; the elapsed time is not used.
            if (autoScrollSpeed != Vector2.Zero)
            {
                AutoScrollOffset += autoScrollSpeed * MIRIZOTimeEngine.TimeSpeed * REDUCED_MOTION_FACTOR;
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            // The untiled draw ignores AutoScrollOffset and centres on Origin, half the texture.
            if (TileSettings == BGTileSettings.None)
            {
                spriteBatch.Draw(
                    BackgroundTexture,
                    CenterFinal,
                    null,
                    Colour,
                    0,
                    Origin,
                    Scale,
                    SpriteEffects.None,
                    0);
            }
            else if (TileSettings == BGTileSettings.Horizontal)
            {
                // Tiles needed per side: a 1920-wide view with a 256-pixel tile gives (int)7.5 / 2
                // + 1 = 4, and the loop then runs from -6 to 4, eleven copies.
                int tileXAmount = (int)(GameState_Playing.Camera.ViewArea.Width / (TextureWidth * Scale)) / 2 + 1;

                for (int tileOffsetX = -(tileXAmount + 2); tileOffsetX <= tileXAmount; tileOffsetX++)
                {
                    spriteBatch.Draw(
                    BackgroundTexture,
                    CenterFinal + AutoScrollOffset + new Vector2(TextureWidth * Scale * tileOffsetX, 0),
                    null,
                    Colour,
                    0,
                    Origin,
                    Scale,
                    SpriteEffects.None,
                    0);
                }
            }
            else if (TileSettings == BGTileSettings.Vertical)
            {
                // Same count for the height; this loop runs from -(n + 1) to n.
                int tileYAmount = (int)(GameState_Playing.Camera.ViewArea.Height / (TextureHeight * Scale)) / 2 + 1;

                for (int tileOffsetY = -(tileYAmount + 1); tileOffsetY <= tileYAmount; tileOffsetY++)
                {
                    spriteBatch.Draw(
                    BackgroundTexture,
                    CenterFinal + AutoScrollOffset + new Vector2(0, TextureHeight * Scale * tileOffsetY),
                    null,
                    Colour,
                    0,
                    Origin,
                    Scale,
                    SpriteEffects.None,
                    0);
                }
            }
            else
            {
                int tileXAmount = (int)(GameState_Playing.Camera.ViewArea.Width / (TextureWidth * Scale)) / 2 + 1;
                int tileYAmount = (int)(GameState_Playing.Camera.ViewArea.Height / (TextureHeight * Scale)) / 2 + 1;

                // Both axes are tiled as a grid, with every X offset paired with every Y offset.
                for (int tileOffsetX = -(tileXAmount + 1); tileOffsetX <= tileXAmount; tileOffsetX++)
                {
                    for (int tileOffsetY = -(tileYAmount + 1); tileOffsetY <= tileYAmount; tileOffsetY++)
                    {
                        spriteBatch.Draw(
                            BackgroundTexture,
                            CenterFinal + AutoScrollOffset + new Vector2(TextureWidth * Scale * tileOffsetX, TextureHeight * Scale * tileOffsetY),
                            null,
                            Colour,
                            0,
                            Origin,
                            Scale,
                            SpriteEffects.None,
                            0);
                    }
                }
            }
        }

        #endregion
    }
}
