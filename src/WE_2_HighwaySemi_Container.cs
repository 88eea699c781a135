/*
 * Draws a semi's long cargo container as a single 271x102 sprite, scaled by 4 around its centre.
 * An owner set through AssignParent supplies the shake offset while it is alive; without a live
 * owner, the container jitters on its own. SetColour selects one of three stacked sprite-sheet
 * regions. InBackground darkens the container and pushes it to the back of the draw order, and
 * Initialize resets the owner, the flag and the region for reuse.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class WE_2_HighwaySemi_Container : WorldEntity
    {
        #region Fields
        // Graphics
        private Texture2D spriteSheet;
        public bool InBackground;

        private WE_2_HighwaySemi parent;

        /// <summary>
        /// Source top-left of the chosen region. The three options sit 102 pixels apart vertically,
        /// which matches the 102-pixel sprite height used in Draw.
        /// </summary>
        Vector2 textureCoords = Vector2.Zero;

        // Shake!
        Vector2 desiredShakeVector = Vector2.Zero;
        Vector2 shakeVector = Vector2.Zero;
        #endregion

        #region Properties
        public WE_2_HighwaySemi_Container()
            : base()
        {
            // Set up the physical aspects of the entity, though they are not used at runtime
            this.Width = 34 * 32;
            this.Height = 12 * 32;

            this.ignoreAllCollisions = true;
        }

        public override int GetDrawOrder()
        {
            // Same split as the other semi parts: -6000 behind everything for background copies,
            // 50 otherwise.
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
            switch (colourNumber)
            {
                case 1: textureCoords = new Vector2(0, 102); break;
                case 2: textureCoords = new Vector2(0, 204); break;
                // Colour 0 and any unlisted value map to (0,0), which is also what Initialize
                // restores.
                default: textureCoords = new Vector2(0, 0); break;
            }
        }

        #region Colours
        private Color drawColour
        {
            get
            {
                // Background containers use a darker tint, (48,48,48), than the (80,80,80) that
                // the bed and truck use.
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

            // This is set after base.Initialize, so a reused container starts with the default
            // region until SetColour picks another.
            textureCoords = Vector2.Zero;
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
            // A live owner's ShakeVector is copied as it is, keeping this part aligned with the
            // rest of the rig. Otherwise the shake eases toward a new random Y offset each update,
            // within [-6,6) when NextFloat yields [0,1).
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
            spriteBatch.Draw(this.spriteSheet, Center + shakeVector, new Rectangle((int)this.textureCoords.X, (int)this.textureCoords.Y, 271, 102), this.drawColour, 0, new Vector2(135, 51), 4, SpriteEffects.None, 0);

            // Call the base method
            base.Draw(spriteBatch);
        }
    }
}
