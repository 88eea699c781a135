/*
 * Draws a truck cab with two animated wheels and, unless that is disabled, emits exhaust particles
 * on a varied timer. It has no owner, so Update always makes its own vertical shake, advances a
 * three-frame wheel cycle and spawns smoke through the particle engine. SetColour picks one of
 * three cab regions, and InBackground greys the truck and moves it to the back of the draw order.
 * Initialize re-enables the exhaust, clears the background flag and restores the default cab
 * region.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class WE_2_HighwayTruck : WorldEntity
    {
        #region Fields
        // Graphics
        private Texture2D spriteSheet;
        public bool InBackground;

        // Animation
        float wheelAnimTimer;
        int wheelFrameX;

        /// <summary>
        /// Cab source top-left. The regions are 100 pixels apart vertically, which matches the
        /// 216x100 cab sprite.
        /// </summary>
        Vector2 textureCoords = Vector2.Zero;

        /// <summary>
        /// Only DisableExhaust clears this, and Initialize sets it back to true, so a reused truck
        /// smokes again unless the caller disables it anew.
        /// </summary>
        bool playExhaustFX = true;
        /// <summary>
        /// Counts up toward 41 ms. It restarts from a negative value so that the gaps between puffs
        /// vary.
        /// </summary>
        float fxTimer = 0;

        // Shake!
        Vector2 desiredShakeVector = Vector2.Zero;
        Vector2 shakeVector = Vector2.Zero;
        #endregion

        #region Properties
        public WE_2_HighwayTruck()
            : base()
        {
            // Set up the physical aspects of the entity, though they are not used at runtime
            this.Width = 26 * 32;
            this.Height = 14 * 32;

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

        public void SetColour(int colourNumber)
        {
            switch (colourNumber)
            {
                case 1: textureCoords = new Vector2(426, 100); break;
                case 2: textureCoords = new Vector2(426, 200); break;
                // Colour 0 and any value other than 1 or 2 use the (426,0) region that Initialize
                // also sets.
                default: textureCoords = new Vector2(426, 0); break;
            }
        }

        #region Colours
        private Color drawColour
        {
            get
            {
                // Background trucks are tinted (80,80,80); foreground trucks are drawn white.
                if (InBackground) return new Color(80, 80, 80);

                return Color.White;
            }
        }
        #endregion

        public void DisableExhaust()
        {
            this.playExhaustFX = false;
        }

        /// <summary>
        /// Initializes the objects values prior to reuse.
        /// </summary>
        public override void Initialize()
        {
            playExhaustFX = true;

            InBackground = false;
        
            // Call the base method
            base.Initialize();

            textureCoords = new Vector2(426, 0);
        }

        /// <summary>
        /// Update the object.
        /// </summary>
        /// <param name="elapsedTimeMilliseconds"></param>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // The shake target's Y is (r - 0.5) * 12, within [-6,6) for r in [0,1). Lerp with
            // amount 0.5 * TimeSpeed covers half the gap per update at TimeSpeed 1 and does not
            // move at TimeSpeed 0.
            desiredShakeVector.X = 0;
            desiredShakeVector.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 12;
            shakeVector = Vector2.Lerp(shakeVector, desiredShakeVector, 0.5f * MIRIZOTimeEngine.TimeSpeed);

            wheelAnimTimer += elapsedTimeMilliseconds;
            // Wheel frames run 0, 1, 2 and wrap, one step per 31 ms or more. Resetting the timer
            // to 0 discards the overshoot.
            if (wheelAnimTimer >= 31)
            {
                wheelFrameX++;
                if (wheelFrameX > 2) wheelFrameX = 0;

                wheelAnimTimer = 0;
            }

            if (playExhaustFX)
            {
                fxTimer += elapsedTimeMilliseconds;
                if (fxTimer >= 41)
                {
                    // The spawn point is Center + (-424, 160), which is the offset (-106, 40)
                    // scaled by 4 like the sprites.
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(-106, 40) * 4, MIRIZOUtility.GetRandomVector2(-80, -50) * 16, 0, new Rectangle(298, 236, 18, 18), null, Color.White, 255, 4, 0, 0, 4, 1, 32, 5, true, 0, -1, true, false);
                    // If RandomNumber is a System.Random, Next(-30, 0) gives -30 to -1, so the
                    // next puff fires after another 42 to 71 ms.
                    fxTimer = Game1.RandomNumber.Next(-30, 0);
                }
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
            //Cab
            spriteBatch.Draw(this.spriteSheet, Center + shakeVector, new Rectangle((int)this.textureCoords.X, (int)this.textureCoords.Y, 216, 100), this.drawColour, 0, new Vector2(108, 50), 4, SpriteEffects.None, 0);

            //Wheel
            spriteBatch.Draw(this.spriteSheet, Center + new Vector2(-212, 168), new Rectangle(765, 104 + wheelFrameX * 42, 42, 42), this.drawColour, 0, new Vector2(21, 21), 4, SpriteEffects.None, 0);
            // Wheel cells start at y 104 and step 42 per frame (104, 146, 188). Like the bed's
            // wheels, they are drawn from Center without shakeVector, so only the cab jitters.
            spriteBatch.Draw(this.spriteSheet, Center + new Vector2(300, 168), new Rectangle(765, 104 + wheelFrameX * 42, 42, 42), this.drawColour, 0, new Vector2(21, 21), 4, SpriteEffects.None, 0);

            // Call the base method
            base.Draw(spriteBatch);
        }
    }
}
