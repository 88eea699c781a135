/*
 * Draws a second metal-plate strip from a different sheet cell, fixed at draw order -6010 and
 * always in full colour. Its shake follows the assigned semi while that semi is alive. Otherwise
 * it eases each update toward a random vertical offset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class WE_2_HighwayMetalPlates_PassThru:WorldEntity
    {
        Texture2D spriteSheet;

        public bool InBackground = false;

        private WE_2_HighwaySemi parent = null;

        Vector2 desiredShakeVector = Vector2.Zero;
        Vector2 shakeVector = Vector2.Zero;

        public WE_2_HighwayMetalPlates_PassThru()
            : base()
        {
            this.Width = 160*4;
            this.Height = 20*4;


            this.ignoreAllCollisions = true;
        }

        public override int GetDrawOrder()
        {
            // Fixed regardless of InBackground, 10 below the -6000 used by background vehicles.
            return -6010;
        }

        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/2_highway_entities");

            base.loadContent();
        }

        private Color drawColour
        {
            get
            {
                return Color.White;
            }
        }

        public override void Initialize()
        {
            this.parent = null;
            this.InBackground = false;
            base.Initialize();
        }

        public void AssignParent(WE_2_HighwaySemi parent)
        {
            this.parent = parent;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Same fallback as the plain plates: no parent, or a dead parent, means the strip uses
            // its own jitter.
            if (parent == null || this.parent.Alive == false)
            {
                this.desiredShakeVector.X = 0.0f;
                this.desiredShakeVector.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 12.0f;

                // At TimeSpeed 1 the offset moves halfway to the new target each update.
                this.shakeVector = Vector2.Lerp(this.shakeVector, this.desiredShakeVector, 0.5f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                // Copying the parent's value keeps this strip aligned with the semi body frame by
                // frame.
                this.shakeVector = parent.ShakeVector;
            }

            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Reads the 130x38 cell at (817, 320) and scales it 4x around (65, 19).
            spriteBatch.Draw(this.spriteSheet, this.Center + this.shakeVector, new Rectangle(817, 80 * 4, 130, 38), drawColour, 0.0f, new Vector2(130 / 2, 38 / 2), 4.0f, SpriteEffects.None, 0.0f);

            base.Draw(spriteBatch);
        }
    }
}
