/*
 * Drives the screen animation of a rotatable television prop and draws it as two layers from one
 * sprite sheet. Callers pick a state with SetAnimation, and Update turns that state into a screen
 * row, tvFrameY, using tvAnimTimer. Draw puts that row over the TV body and skips the screen when
 * the row is -1. The talking state reads the shared dialogue engine on every update, and the
 * turn-off state steps through its rows and then switches itself to Off.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class BE_7_TelevisionBG : BackgroundEntity
    {
        public enum TVAnimation
        {
            Plucky,
            Static,
            RivalSilent,
            RivalTalking,
            TurnOff,
            Off
        }

        /// <summary>
        /// Starts Off, so a new TV shows only its body until a state is set.
        /// </summary>
        private TVAnimation tvAnimation = TVAnimation.Off;
        /// <summary>
        /// Row of the screen strip in the sheet, 42 source pixels per row; -1 means no screen layer
        /// is drawn.
        /// </summary>
        private int tvFrameY;
        private float tvAnimTimer;


        /// <summary>
        /// Applied to both layers in Draw, which share one position, so the screen turns with the
        /// body.
        /// </summary>
        public float RotationRad = 0;



        /// <summary>
        /// Depth 0 in the base keeps CenterFinal equal to the given center, so the TV stays fixed
        /// in the world; scale is 4, with no tiling and no auto-scroll.
        /// </summary>
        public BE_7_TelevisionBG(Vector2 center)
            : base("Sprites/Levels/7_final_entities", center, 0, 4, BGTileSettings.None, Vector2.Zero)
        { }

        #region GETTER

        public TVAnimation CurrentAnimation
        {
            get { return tvAnimation; }
        }

        #endregion

        #region SETTER

        /// <summary>
        /// Setting the current state again returns early, so a running cycle is not restarted; a
        /// new state zeroes the timer, which makes the counting-down states flip on their next
        /// update.
        /// </summary>
        public void SetAnimation(TVAnimation newAnimation)
        {
            if (tvAnimation == newAnimation) { return; }

            tvAnimation = newAnimation;
            tvAnimTimer = 0;
        }

        #endregion

        #region UPDATE & DRAW

        public override void Update(float elapsedTimeMilliseconds)
        {
            switch (tvAnimation)
            {
                case (TVAnimation.Plucky):
                    {
                        // Flickers between rows 0 and 1, holding each for a random interval drawn
                        // from 50 to 400 ms.
                        tvAnimTimer -= elapsedTimeMilliseconds;

                        if (tvAnimTimer <= 0)
                        {
                            tvAnimTimer = Game1.RandomNumber.Next(50, 400);

                            if (tvFrameY == 0)
                            {
                                tvFrameY = 1;
                            }
                            else
                            {
                                tvFrameY = 0;
                            }
                        }

                        // Coming in from another state's row, the flip above already lands on 0 or
                        // 1; the clamp keeps the row inside this state's range.
                        tvFrameY = (int)MathHelper.Clamp(tvFrameY, 0, 1);

                        break;
                    }
                case (TVAnimation.Static):
                    {
                        tvAnimTimer -= elapsedTimeMilliseconds;

                        if (tvAnimTimer <= 0)
                        {
                            // Fixed 80 ms per row, alternating rows 2 and 3.
                            tvAnimTimer = 80;

                            if (tvFrameY == 2)
                            {
                                tvFrameY = 3;
                            }
                            else
                            {
                                tvFrameY = 2;
                            }
                        }

                        tvFrameY = (int)MathHelper.Clamp(tvFrameY, 2, 3);

                        break;
                    }
                case (TVAnimation.RivalSilent):
                    {
                        tvFrameY = 4;

                        break;
                    }
                case (TVAnimation.RivalTalking):
                    {
                        // Rows 5 and 6 alternate at random 50 to 200 ms intervals.
                        tvAnimTimer -= elapsedTimeMilliseconds;

                        if (tvAnimTimer <= 0)
                        {
                            if (tvFrameY == 5)
                            {
                                tvFrameY = 6;
                            }
                            else
                            {
                                tvFrameY = 5;
                            }

                            tvAnimTimer = Game1.RandomNumber.Next(50, 200);
                        }

                        // With no active dialogue, or once the current line is done, the row is
                        // held at 5, so the alternation only shows while a line is still running.
                        if (MIRIZODialogueEngine.GetInstance().IsActive == false || MIRIZODialogueEngine.GetInstance().IsCurrentLineFinished)
                        {
                            tvFrameY = 5;
                        }

                        tvFrameY = (int)MathHelper.Clamp(tvFrameY, 5, 6);

                        break;
                    }
                case (TVAnimation.TurnOff):
                    {
                        // Counts up rather than down; 2000 / 32 is integer division, giving 62 ms
                        // per row.
                        tvAnimTimer += elapsedTimeMilliseconds;

                        if (tvAnimTimer >= 2000 / 32)
                        {
                            tvAnimTimer = 0;

                            tvFrameY++;
                        }

                        // Entering from any earlier row (the timer was reset by SetAnimation)
                        // jumps straight to row 7; the rows then go 7, 8, and the step past 8
                        // hides the screen and hands over to Off, about 124 ms in all.
                        if (tvFrameY < 7)
                        {
                            tvFrameY = 7;
                        }

                        if (tvFrameY > 8)
                        {
                            tvFrameY = -1;

                            tvAnimation = TVAnimation.Off;
                        }

                        break;
                    }
                case (TVAnimation.Off):
                    {
                        tvFrameY = -1;

                        break;
                    }
            }

            // The base update only applies auto-scroll, which this entity's constructor sets to
            // zero.
            base.Update(elapsedTimeMilliseconds);
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            #region DRAW TV

            // Origin is in source pixels: 50 * 4 / 2f - 12 = 88 and 5 * 4 / 2f = 10, inside the
            // 100x56 body rect.
            spriteBatch.Draw(
                BackgroundTexture,
                CenterFinal,
                new Rectangle(50, 230, 100, 56),
                Color.White,
                RotationRad,
                new Vector2(50 * 4 / 2f - 12, 5 * 4 / 2f),
                Scale,
                SpriteEffects.None,
                0);

            if (tvFrameY >= 0)
            {
                // Screen rows start at y 124 in a 90x42 column, so row 5 reads from y 124 + 210 =
                // 334; origin (83, 6) places it on the body at the same CenterFinal and rotation.
                spriteBatch.Draw(
                    BackgroundTexture,
                    CenterFinal,
                    new Rectangle(350, 124 + (tvFrameY * 42), 90, 42),
                    Color.White,
                    RotationRad,
                    new Vector2(45 * 4 / 2f - 7, 3 * 4 / 2f),
                    Scale,
                    SpriteEffects.None,
                    0);
            }

            #endregion
        }

        #endregion
    }
}
