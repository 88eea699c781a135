/*
 * Draws a square cargo front section as a 102x102 sprite, scaled by 4 (408 pixels across) around
 * its centre. It uses the same shake scheme as the other semi parts. A live owner assigned through
 * AssignParent sets the offset on each update; otherwise the piece jitters by itself. SetColour
 * chooses one of four cells in a 2x2 block on the sprite sheet, and InBackground controls tint and
 * draw order.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class WE_2_HighwaySemi_ContainerFront : WorldEntity
    {
        #region Fields
        // Graphics
        private Texture2D spriteSheet;
        public bool InBackground;

        private WE_2_HighwaySemi parent;

        /// <summary>
        /// Top-left of the chosen 102x102 cell. Initialize and the default case both use (772,358).
        /// </summary>
        Vector2 textureCoords = Vector2.Zero;

        // Shake!
        Vector2 desiredShakeVector = Vector2.Zero;
        Vector2 shakeVector = Vector2.Zero;
        #endregion

        #region Properties
        public WE_2_HighwaySemi_ContainerFront()
            : base()
        {
            // Set up the physical aspects of the entity, though they are not used at runtime
            this.Width = 12 * 32;
            this.Height = 12 * 32;

            this.ignoreAllCollisions = true;
        }

        public override int GetDrawOrder()
        {
            // Background copies sort at -6000, behind foreground entities at 50.
            if (InBackground)
                return -6000;
            else
                return 50;
        }
        #endregion

        protected override void loadContent()
        {
            // Load content from the content manager
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/2_highway_entities");

            // Call the base method
            base.loadContent();
        }

        public void SetColour(int colourNumber)
        {
            // The cells form a 2x2 grid: columns 772 and 874, rows 358 and 460, each 102 apart.
            // Colour 3 is accepted here but not by the bed or container. Any value outside 1 to 3
            // gets the (772,358) cell.
            switch (colourNumber)
            {
                case 1: textureCoords = new Vector2(874, 358); break;
                case 2: textureCoords = new Vector2(772, 460); break;
                case 3: textureCoords = new Vector2(874, 460); break;
                default: textureCoords = new Vector2(772, 358); break;
            }
        }

        #region Colours
        private Color drawColour
        {
            get
            {
                // Background fronts share the container's darker (48,48,48) tint, so the two
                // pieces match when drawn together.
                if (InBackground) return new Color(48, 48, 48);

                return Color.White;
            }
        }
        #endregion

        /// <summary>
        /// Initializes the objects values prior to reuse.
        /// </summary>
        public override void Initialize()
        {
            parent = null;

            InBackground = false;
        
            // Call the base method
            base.Initialize();

            // This is set after base.Initialize so that reuse always starts from the default cell.
            textureCoords = new Vector2(772, 358);
        }

        public void AssignParent(WE_2_HighwaySemi parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Update the object.
        /// </summary>
        /// <param name="elapsedTimeMilliseconds"></param>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Without a live owner, the shake target is (r - 0.5) * 12 on Y, with X held at 0.
            // Lerp eases toward it at 0.5 * TimeSpeed per update; with an owner, its ShakeVector
            // replaces the value outright.
            if (parent == null || !parent.Alive)
            {
                desiredShakeVector.X = 0;
                desiredShakeVector.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 12;
                shakeVector = Vector2.Lerp(shakeVector, desiredShakeVector, 0.5f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
                this.shakeVector = parent.ShakeVector;

            // Call the base method
            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Draw the object.
        /// </summary>
        /// <param name="spriteBatch"></param>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Container
            spriteBatch.Draw(this.spriteSheet, Center + shakeVector, new Rectangle((int)this.textureCoords.X, (int)this.textureCoords.Y, 102, 102), this.drawColour, 0, new Vector2(51, 51), 4, SpriteEffects.None, 0);

            // Call the base method
            base.Draw(spriteBatch);
        }
    }
}
