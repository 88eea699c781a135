/*
 * Draws a semi trailer's bed as one sprite turned 90 degrees, with four animated wheels, all from
 * a shared sprite sheet. An owning WE_2_HighwaySemi is attached through AssignParent. While that
 * owner exists and is alive, Update copies its ShakeVector so the bed jitters in step with it;
 * otherwise the bed makes its own vertical jitter. SetColour picks the bed's sprite-sheet region,
 * and InBackground changes both draw order and tint. Initialize clears the owner and flag for
 * reuse, so the caller must call AssignParent and SetColour again afterwards.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class WE_2_HighwaySemi_Bed : WorldEntity
    {
        #region Fields
        // Graphics
        private Texture2D spriteSheet;
        public bool InBackground;

        private WE_2_HighwaySemi parent;

        // Animation
        float wheelAnimTimer;
        int wheelFrameX;

        /// <summary>
        /// Top-left of the bed's source region. Draw reads a 41x272 rectangle from here, rotates it
        /// 90 degrees and scales it by 4, which gives 1088 by 164 on screen; the 1088 matches Width
        /// (34 * 32).
        /// </summary>
        Vector2 textureCoords = Vector2.Zero;

        // Shake!
        Vector2 desiredShakeVector = Vector2.Zero;
        Vector2 shakeVector = Vector2.Zero;
        #endregion

        #region Properties
        public WE_2_HighwaySemi_Bed()
            : base()
        {
            // Set up the physical aspects of the entity, though they are not used at runtime
            this.Width = 34 * 32;
            this.Height = 8 * 32;

            this.ignoreAllCollisions = true;
        }

        public override int GetDrawOrder()
        {
            // Background pieces sort far behind at -6000 and foreground ones at 50, so the same
            // entity can serve either layer.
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
            // Any number other than 1 or 2, including 0 or a negative, falls to the default
            // region, which is the same one Initialize sets.
            switch (colourNumber)
            {
                case 1: textureCoords = new Vector2(683, 0); break;
                case 2: textureCoords = new Vector2(724, 0); break;
                default: textureCoords = new Vector2(642, 0); break;
            }
        }

        #region Colours
        private Color drawColour
        {
            get
            {
                // Background copies are darkened to (80,80,80) instead of being drawn at full
                // white.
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
            parent = null;

            InBackground = false;
        
            // Call the base method
            base.Initialize();

            // This is assigned after base.Initialize, so a reused bed always returns with the
            // default region until SetColour is called.
            textureCoords = new Vector2(642, 0);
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
            // With no owner, or a dead one, the bed jitters by itself. The Y target is (r - 0.5) *
            // 12, so for r in [0,1) it lies in [-6,6). Lerp with amount 0.5 * TimeSpeed moves
            // halfway toward that target per update at TimeSpeed 1.
            if (parent == null || !parent.Alive)
            {
                desiredShakeVector.X = 0;
                desiredShakeVector.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 12;
                shakeVector = Vector2.Lerp(shakeVector, desiredShakeVector, 0.5f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
                this.shakeVector = parent.ShakeVector;

            wheelAnimTimer += elapsedTimeMilliseconds;
            // After 31 ms or more, the wheel frame toggles between 0 and 1. Resetting the timer to
            // 0 drops any overshoot, so a 40 ms update still advances only one frame.
            if (wheelAnimTimer >= 31)
            {
                wheelFrameX++;
                if (wheelFrameX > 1) wheelFrameX = 0;

                wheelAnimTimer = 0;
            }

            // Call the base method
            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Draw the object.
        /// </summary>
        /// <param name="spriteBatch"></param>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Bed
            spriteBatch.Draw(this.spriteSheet, Center + this.shakeVector, new Rectangle((int)this.textureCoords.X, (int)this.textureCoords.Y, 41, 272), this.drawColour, MathHelper.ToRadians(90), new Vector2(20, 136), 4, SpriteEffects.None, 0);

            //Wheel
            spriteBatch.Draw(this.spriteSheet, Center + new Vector2(-424, 72), new Rectangle(765, wheelFrameX * 52, 52, 52), this.drawColour, 0, new Vector2(26, 26), 4, SpriteEffects.None, 0);
            // Wheel frames are read at y = wheelFrameX * 52 (0 or 52). The wheels are placed from
            // Center without shakeVector, so they stay put while the bed jitters. Their offsets of
            // ±216 and ±424 are symmetric about Center.
            spriteBatch.Draw(this.spriteSheet, Center + new Vector2(-216, 72), new Rectangle(765, wheelFrameX * 52, 52, 52), this.drawColour, 0, new Vector2(26, 26), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(this.spriteSheet, Center + new Vector2(216, 72), new Rectangle(765, wheelFrameX * 52, 52, 52), this.drawColour, 0, new Vector2(26, 26), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(this.spriteSheet, Center + new Vector2(424, 72), new Rectangle(765, wheelFrameX * 52, 52, 52), this.drawColour, 0, new Vector2(26, 26), 4, SpriteEffects.None, 0);

            // Call the base method
            base.Draw(spriteBatch);
        }
    }
}
