/*
 * Draws a foreground television with a flickering glow layer and a decaying shake, switching to a
 * broken image when IsBroken is set. Update runs a random glow timer and eases the shake offset
 * toward a random target scaled by ShakeIntensity. Callers raise ShakeIntensity, and it then
 * decays toward zero. Draw applies the shake only to the broken image, and Initialize puts every
 * field back to its starting value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class BE_7_TelevisionFG : BackgroundEntity
    {
        #region VARIABLES
        #region SCREEN EFFECTS

        /// <summary>
        /// Negative values are the dark gap; the glow shows while the timer is above 0.
        /// </summary>
        private float glowTimer = -500;

        #endregion
        #region SHAKE VARIABLES

        private Vector2 desiredShakeVector = Vector2.Zero;
        private Vector2 shakeVector = Vector2.Zero;

        #endregion

        #region TV/BG VARIABLES

        private int glowFrameY;

        /// <summary>
        /// Written by callers; Update lerps it 10% toward zero per update at normal time speed, so
        /// 10 becomes 9, then 8.1.
        /// </summary>
        public float ShakeIntensity;
        public bool IsBroken;

        #endregion

        #endregion

        #region CONSTRUCTOR

        public BE_7_TelevisionFG(Vector2 center)
            : base("Sprites/Levels/7_final_entities", center, 0, 4, BGTileSettings.None, Vector2.Zero)
        { }

        #endregion

        #region INITIALIZE

        public void Initialize()
        {
            IsBroken = false;
            desiredShakeVector = Vector2.Zero;
            shakeVector = Vector2.Zero;
            ShakeIntensity = 0;
            glowTimer = -500;
            glowFrameY = 0;
        }

        #endregion

        #region GETTERS

        public Vector2 ShakeVector
        {
            get { return shakeVector; }
        }

        #endregion

        #region UPDATE & DRAW

        public override void Update(float elapsedTimeMilliseconds)
        {
            #region UPDATE GLOW

            glowTimer += elapsedTimeMilliseconds;

            // After up to 150 ms lit, the timer jumps back to a random value from -400 to -150,
            // which gives a dark gap of that length before the next glow.
            if (glowTimer >= 150)
            {
                glowTimer = Game1.RandomNumber.Next(-400, -150);
            }

            if (glowTimer > 0)
            {
                glowFrameY = 1;
            }
            else
            {
                glowFrameY = 0;
            }

            #endregion
            #region UPDATE SHAKE

            // Subtracting 0.5 centres each axis on zero before scaling by the intensity, so zero
            // intensity gives a zero target.
            desiredShakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            desiredShakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            desiredShakeVector *= ShakeIntensity;

            // Moves 80% of the way to the new target each update, scaled by time speed, so the
            // offset closely follows the random target.
            shakeVector = Vector2.Lerp(shakeVector, desiredShakeVector, 0.8f * MIRIZOTimeEngine.TimeSpeed);
            ShakeIntensity = MathHelper.Lerp(ShakeIntensity, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);

            #endregion
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            #region DRAW BG/TV

            if (IsBroken)
            {
                // Only the broken image adds the shake offset; the intact image below ignores it.
                spriteBatch.Draw(
                    BackgroundTexture,
                    CenterFinal + ShakeVector,
                    new Rectangle(150, 100, 74, 50),
                    Color.White,
                    0,
                    new Vector2(37, 25),
                    Scale,
                    SpriteEffects.None,
                    0);
            }
            else
            {
                // The glow layer is drawn first at offset (40, -12), so the TV drawn after it
                // covers it; glowFrameY picks source y 150 or 200.
                spriteBatch.Draw(
                    BackgroundTexture,
                    CenterFinal + new Vector2(40, -12),
                    new Rectangle(150, 150 + (glowFrameY * 50), 74, 50),
                    Color.White,
                    0,
                    new Vector2(37, 25),
                    Scale,
                    SpriteEffects.None,
                    0);

                spriteBatch.Draw(
                    BackgroundTexture,
                    CenterFinal,
                    new Rectangle(150, 50, 74, 50),
                    Color.White,
                    0,
                    new Vector2(37, 25),
                    Scale,
                    SpriteEffects.None,
                    0);
            }

            #endregion
        }

        #endregion
    }
}
