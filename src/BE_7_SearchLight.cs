/*
 * Draws a faint light beam that swings back and forth. Update eases its angle toward a target and,
 * on arrival, picks a new random target on the opposite side. SetRotation sets the start angle and
 * the first target, and the entity's scale also scales the swing speed.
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
    public class BE_7_SearchLight : BackgroundEntity
    {
        private float rotationDeg = 0;
        private float desiredRotationDeg = 0;


        public BE_7_SearchLight(Vector2 center, float scale) :
            base("Sprites/Levels/7_final_entities", center, 0, scale, BGTileSettings.None, Vector2.Zero)
        {
            // An alpha of 24 keeps the beam faint.
            Colour = new Color(150, 178, 206, 24);
        }
        public void SetRotation(float rotationDeg, float desiredRotationDeg)
        {
            this.rotationDeg = rotationDeg;
            this.desiredRotationDeg = desiredRotationDeg;
        }
        private float MOVE_SPEED_DEG { get { return 0.5f; } }
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Each step is 4 percent of the gap, capped at 0.5 degrees, then multiplied by
            // TimeSpeed and Scale / 4; at scale 2 the beam turns at half the speed it has at scale
            // 4.
            rotationDeg += MathHelper.Clamp((MathHelper.Lerp(rotationDeg, desiredRotationDeg, 0.04f) - rotationDeg), -MOVE_SPEED_DEG, MOVE_SPEED_DEG) * MIRIZOTimeEngine.TimeSpeed * (this.Scale / 4);
            if (Math.Abs(rotationDeg - desiredRotationDeg) < MOVE_SPEED_DEG * 0.5f)
            {
                // A negative target swaps to 30 to 44 degrees and any other to -45 to -31, so with
                // the default target of 0 the first new target is negative.
                if (desiredRotationDeg < 0)
                {
                    desiredRotationDeg = Game1.RandomNumber.Next(30, 45);
                }
                else
                {
                    desiredRotationDeg = Game1.RandomNumber.Next(-45, -30);
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The origin (25, 507) is near the bottom of the 512-tall frame, so the beam pivots at
            // its base; its height is stretched to 1.5 times the scale.
            spriteBatch.Draw(
                this.BackgroundTexture,
                this.CenterFinal,
                new Rectangle(0, 0, 50, 512),
                this.Colour,
                MathHelper.ToRadians(rotationDeg),
                new Vector2(25, 507), new Vector2(this.Scale, this.Scale * 1.5f),
                SpriteEffects.None,
                0f);
        }
    }
}
