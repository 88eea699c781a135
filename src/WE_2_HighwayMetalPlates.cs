/*
 * Draws a strip of metal plates that shakes in step with a parent semi while one is assigned and
 * alive. Otherwise it uses its own eased random shake. AssignParent links the semi, and Initialize
 * clears both the link and the background flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class WE_2_HighwayMetalPlates:WorldEntity
    {
        Texture2D spriteSheet;

        public bool InBackground = false;

        /// <summary>
        /// Only read here: the plates copy the semi's shake and never change the semi.
        /// </summary>
        private WE_2_HighwaySemi parent = null;

        Vector2 desiredShakeVector = Vector2.Zero;
        Vector2 shakeVector = Vector2.Zero;

        public WE_2_HighwayMetalPlates()
            : base()
        {
            this.Width = 160*4;
            this.Height = 20*4;


            this.ignoreAllCollisions = true;
        }

        public override int GetDrawOrder()
        {
            // 45 when in front, one below the 50 used by the semi.
            if (this.InBackground) { return -6000; }
            else { return 45; }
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
                // Background plates use 64 grey, darker than the 80 used by background vehicles.
                if (this.InBackground) { return new Color(64, 64, 64); }
                else { return Color.White; }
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
            // Falls back to its own shake when no parent is set or the parent has died, so the
            // plates keep jittering on their own.
            if (parent == null || this.parent.Alive == false)
            {
                this.desiredShakeVector.X = 0.0f;
                this.desiredShakeVector.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 12.0f;

                this.shakeVector = Vector2.Lerp(this.shakeVector, this.desiredShakeVector, 0.5f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                // Copies the parent's current offset so plates and semi move as one. Because
                // shakeVector keeps that last value, a later switch to the fallback eases from it
                // without a jump.
                this.shakeVector = parent.ShakeVector;
            }

            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Reads the 130x38 cell at (600, 502) and scales it 4x around its centre, (65, 19).
            spriteBatch.Draw(this.spriteSheet, this.Center + this.shakeVector, new Rectangle(150 * 4, 125 * 4 + 2, 130, 38), drawColour, 0.0f, new Vector2(130 / 2, 38 / 2), 4.0f, SpriteEffects.None, 0.0f);

            base.Draw(spriteBatch);
        }
    }
}
