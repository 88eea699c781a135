/*
 * Plays a water splash and an object flying up out of it. PlayAnimation chooses the object and
 * starts both parts. Update advances the six-row splash every 50 ms and raises the object by a
 * fixed step per update until it is well above the camera view. Draw renders the object behind the
 * splash, and an animFrameY of -1 or a flungObjectOffsetY of 0 marks that part as idle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class BE_7_WaterSplash : BackgroundEntity
    {
        /// <summary>
        /// The values double as sprite-sheet indexes for the grid lookup in Draw; Wryn and
        /// Rival_Opponent are drawn from their own rects instead.
        /// </summary>
        public enum FlungObject
        {
            Twyn = 0,
            Rival = 1,
            ClawedGirl = 2,
            White = 3,
            Valentine = 4,
            Plucky = 5,
            Wryn = 6,
            Rival_Opponent = 7
        }

        #region VARIABLES

        private FlungObject flungObject = FlungObject.Wryn;
        /// <summary>
        /// Height above the center in pixels; any positive value means the object is in flight.
        /// </summary>
        private float flungObjectOffsetY;
        private float flungObjectRotationRad;

        private int animFrameY = -1;
        private float animTimer;

        #endregion

        #region CONSTRUCTOR

        public BE_7_WaterSplash(Vector2 center)
            : base("Sprites/Levels/7_final_entities", center, 0, 4, BGTileSettings.None, Vector2.Zero)
        { }

        #endregion

        #region SETTERS

        public void PlayAnimation(FlungObject flungObject)
        {
            this.flungObject = flungObject;
            // Set to 1 rather than 0, because a zero offset means nothing is flying.
            flungObjectOffsetY = 1;
            flungObjectRotationRad = 0;

            animTimer = 0;
            animFrameY = 0;
        }

        #endregion

        #region UPDATE

        public override void Update(float elapsedTimeMilliseconds)
        {
            #region UPDATE ANIMATION

            if (animFrameY >= 0)
            {
                animTimer += elapsedTimeMilliseconds;

                // One row per 50 ms, so rows 0 to 5 last about 300 ms before the splash hides at
                // -1.
                if (animTimer >= 50)
                {
                    animFrameY++;
                    animTimer = 0;
                }

                if (animFrameY >= 6)
                {
                    animFrameY = -1;
                }
            }

            #endregion
            #region UPDATE FLING

            if (flungObjectOffsetY > 0)
            {
                if (flungObject == FlungObject.Rival_Opponent)
                {
                    // Only Rival_Opponent spins, 8 degrees per update at normal time speed.
                    flungObjectRotationRad += MathHelper.ToRadians(8) * MIRIZOTimeEngine.TimeSpeed;
                }

                // The step is per update call, not per millisecond, scaled only by time speed.
                flungObjectOffsetY += 25 * MIRIZOTimeEngine.TimeSpeed;

                // Flight ends once the drawn point is more than 128 pixels above the top of the
                // camera view, and the rotation resets with it.
                if (CenterFinal.Y - flungObjectOffsetY < Game1.Camera.ViewArea.Top - 128)
                {
                    flungObjectOffsetY = 0;
                    flungObjectRotationRad = 0;
                }
            }

            #endregion

            base.Update(elapsedTimeMilliseconds);
        }

        #endregion
        #region DRAW

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (flungObjectOffsetY > 0)
            {
                if (flungObject == FlungObject.Wryn)
                {
                    spriteBatch.Draw(
                    BackgroundTexture,
                    CenterFinal + new Vector2(0, -flungObjectOffsetY),
                    new Rectangle(308, 482, 20, 30),
                    Color.White,
                    0,
                    new Vector2(10, 15),
                    Scale,
                    SpriteEffects.None,
                    0);
                }
                else if (flungObject == FlungObject.Rival_Opponent)
                {
                    spriteBatch.Draw(
                    BackgroundTexture,
                    CenterFinal + new Vector2(0, -flungObjectOffsetY),
                    new Rectangle(328, 482, 20, 30),
                    Color.White,
                    flungObjectRotationRad,
                    new Vector2(10, 15),
                    Scale,
                    SpriteEffects.None,
                    0);
                }
                else
                {
                    // A grid of three 20x30 cells per row, starting at x 440, y 124: Plucky (5)
                    // gives column 2, row 1, so source (480, 154).
                    int frameX = (int)flungObject % 3;
                    int frameY = (int)flungObject / 3;

                    spriteBatch.Draw(
                    BackgroundTexture,
                    CenterFinal + new Vector2(0, -flungObjectOffsetY),
                    new Rectangle(440 + (frameX * 20), 124 + (frameY * 30), 20, 30),
                    Color.White,
                    flungObjectRotationRad,
                    new Vector2(10, 15),
                    Scale,
                    SpriteEffects.None,
                    0);
                }
            }

            if (animFrameY >= 0)
            {
                // Origin (25, 55) sits near the bottom of each 50x58 row, so the splash rises from
                // CenterFinal; it is drawn after the object, so it covers the object's base.
                spriteBatch.Draw(
                    BackgroundTexture,
                    CenterFinal,
                    new Rectangle(300, 124 + animFrameY * 58, 50, 58),
                    Color.White,
                    0,
                    new Vector2(25, 55),
                    Scale,
                    SpriteEffects.None,
                    0);
            }
        }

        #endregion
    }
}
