using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Ramp prop with a single fixed sprite, so it has no SetColour. It shakes with its parent or
    /// on its own.
    /// </summary>
    public class WE_2_HighwaySemi_Ramp : WorldEntity
    {
        #region Fields
        // Graphics
        private Texture2D spriteSheet;
        /// <summary>
        /// When true, draw order is -6000 instead of 50 and the tint is (80, 80, 80).
        /// </summary>
        public bool InBackground;

        /// <summary>
        /// This may be null. Update then uses its own shake.
        /// </summary>
        private WE_2_HighwaySemi parent;

        // Shake!
        Vector2 desiredShakeVector = Vector2.Zero;
        Vector2 shakeVector = Vector2.Zero;
        #endregion

        #region Properties
        public WE_2_HighwaySemi_Ramp()
            : base()
        {
            // Set up the physical aspects of the entity, though they are not used at runtime
            this.Width = 20 * 32;
            // The sprite at scale 4 covers 648x88.
            this.Height = 80;

            this.ignoreAllCollisions = true;
        }

        public override int GetDrawOrder()
        {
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

        #region Colours
        private Color drawColour
        {
            get
            {
                if (InBackground) return new Color(80, 80, 80);

                return Color.White;
            }
        }
        #endregion

        /// <summary>
        /// Initializes the objects values prior to reuse.
        /// </summary>
        public override void Initialize()
        {
            // Cleared on reuse so the ramp does not follow a previous vehicle.
            parent = null;

            InBackground = false;
        
            // Call the base method
            base.Initialize();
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
            // The fallback shake targets a random vertical offset in [-6, 6), eased in by 0.5 *
            // TimeSpeed.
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
            //Ramp
            spriteBatch.Draw(this.spriteSheet, Center + shakeVector, new Rectangle(600, 480, 162, 22), this.drawColour, 0, new Vector2(81, 11), 4, SpriteEffects.None, 0);

            // Call the base method
            base.Draw(spriteBatch);
        }
    }
}
