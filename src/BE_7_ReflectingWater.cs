/*
 * Draws a water strip. An image passed in as a render target is drawn upside down as a reflection,
 * a row of scrolling wave frames runs along its top, and a translucent blue tint covers both.
 * Update bobs the strip up and down between two offsets and advances the scroll values. SetTexture
 * must be called before Draw, because the base is built with a null texture path and Draw reads
 * the texture's size.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class BE_7_ReflectingWater : BackgroundEntity
    {
        private Texture2D waterTexture;
        private int height;

        private float waterTextureOffsetX = 0;
        /// <summary>
        /// Vertical offset in pixels added to the strip's top, eased back and forth between -12 and
        /// 12.
        /// </summary>
        private float waterPercentY = 0;
        private float targetWaterPercentY = 0;

        private const float WATER_SCROLL_SPEED_X = 2f;
        private float waterOffsetX = 0;

        public BE_7_ReflectingWater(Vector2 center, int height) :
            base(null, center, 0, 4, BGTileSettings.None, Vector2.Zero)
        {
            // Loaded separately because SetTexture replaces BackgroundTexture with the render
            // target.
            waterTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/7_final_entities");
            this.height = height;
            this.waterPercentY = WATER_Y_PERCENT_MIN;
            this.targetWaterPercentY = WATER_Y_PERCENT_MAX;
        }
        public void SetTexture(RenderTarget2D renderTarget)
        {
            this.BackgroundTexture = renderTarget;
        }
        private float WATER_Y_PERCENT_MIN { get { return -12f; } }
        private float WATER_Y_PERCENT_MAX { get { return 12f; } }
        public override void Update(float elapsedTimeMilliseconds)
        {
            //Parallax
            waterOffsetX += WATER_SCROLL_SPEED_X * MIRIZOTimeEngine.TimeSpeed;
            // Subtracting 128 once keeps the value within (0, 128] as it grows by 2 per step.
            if (waterOffsetX > 128)
            {
                waterOffsetX -= 128;
            }

            //Up and down
            this.waterPercentY = MathHelper.Lerp(this.waterPercentY, this.targetWaterPercentY, 0.03f * MIRIZOTimeEngine.TimeSpeed);
            // Lerp alone never reaches the target, so once within 0.25 the target flips to the
            // other limit, giving a continuous bob.
            if (Math.Abs(waterPercentY - this.targetWaterPercentY) < 0.25f)
            {
                if (targetWaterPercentY == WATER_Y_PERCENT_MAX)
                {
                    targetWaterPercentY = WATER_Y_PERCENT_MIN;
                }
                else
                {
                    targetWaterPercentY = WATER_Y_PERCENT_MAX;
                }
            }

            //Wind scroll
            waterTextureOffsetX -= 0.5f * MIRIZOTimeEngine.TimeSpeed;
            // Moves the wave source window left half a pixel per step; at 0 or below it jumps
            // forward by 128, one wave width, so the scroll repeats every 256 steps at TimeSpeed
            // 1.
            if (waterTextureOffsetX <= 0)
            {
                waterTextureOffsetX += 128;
            }

            base.Update(elapsedTimeMilliseconds);
        }
        private Rectangle DrawRectangle
        {
            get
            {
                Rectangle area = Game1.Camera.ViewArea;

                // Inset by two horizontal paddings on each side of the camera view and centred
                // vertically on the entity, plus the bob offset.
                return new Rectangle(
                    (int)(area.Left + Game1.Camera.Padding_Horizontal * 2),
                    (int)(this.CenterFinal.Y - (height * 0.5f) + waterPercentY),
                    (int)(Game1.Camera.ViewArea.Width - Game1.Camera.Padding_Horizontal * 4),
                    height);
            }
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Flipped upside-down
            spriteBatch.Draw(
                this.BackgroundTexture,
                this.DrawRectangle,
                //Source rectangle that skips the top quarter of the map draw
                new Rectangle(0, (int)(this.BackgroundTexture.Height * 0.25f), this.BackgroundTexture.Width, (int)(this.BackgroundTexture.Height * 0.6f)),
                Color.White,
                0f,
                Vector2.Zero,
                SpriteEffects.FlipVertically, 0f);

            // Seven wave frames for i from -3 to 3, each 128 wide at 4x, placed 512 pixels apart
            // around the view centre and 48 pixels below the strip's top.
            int waveWidth = 128;
            int waveHeight = 16;
            for (int i = -3; i <= 3; i++)
            {
                spriteBatch.Draw(
                //Waves
                waterTexture,
                    new Vector2(Game1.Camera.ViewArea.Center.X + (i * waveWidth * 4), this.DrawRectangle.Y + (waveHeight * 3)),
                    new Rectangle(51 + (int)waterTextureOffsetX, 483, waveWidth, waveHeight),
                    Color.White, 0, new Vector2((waveWidth / 2), waveHeight / 2), new Vector2(4, 6), SpriteEffects.None, 0f);
            }


            // The tint covers both the reflection and the waves at alpha 128.
            spriteBatch.Draw(Game1.Empty, this.DrawRectangle, null, new Color(53, 53, 105, 128));
        }
    }
}
