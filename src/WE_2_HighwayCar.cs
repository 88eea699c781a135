/*
 * Draws a moving car on the highway level: a jittering body, two spinning wheels and a stream of
 * exhaust particles. Update eases toward a random vertical shake, toggles the wheel frame and
 * emits particles at a randomized interval. Draw applies the shake to the body only. SetColour
 * picks the body cell, and InBackground moves the car to a far draw order and darkens it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class WE_2_HighwayCar:WorldEntity
    {
        Texture2D spriteSheet;

        /// <summary>
        /// Read on every draw and draw-order query, so it can be toggled at any time. Initialize
        /// clears it.
        /// </summary>
        public bool InBackground = false;

        float wheelAnimTimer = 0.0f;
        float fxTimer = 0.0f;

        int wheelFrameX = 0;

        // Sprite properties
        Vector2 textureCoords = Vector2.Zero;

        /// <summary>
        /// Each update picks a new random target, and shakeVector moves part way toward it. This
        /// gives a smoothed jitter rather than sudden jumps.
        /// </summary>
        Vector2 desiredShakeVector = Vector2.Zero;
        Vector2 shakeVector = Vector2.Zero;

        public WE_2_HighwayCar()
            : base()
        {
            this.Width = 176*4;
            this.Height = 64*4;

            this.ignoreAllCollisions = true;
        }

        public override int GetDrawOrder()
        {
            // -6000 for background cars and 50 otherwise. The background value matches the other
            // highway vehicles.
            if (this.InBackground) { return -6000; }
            else { return 50; }
        }

        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/2_highway_entities");

            base.loadContent();
        }

        /// <summary>
        /// Cases 1 to 3 step the cell 183 px right along the same row, and 4 uses its own cell. Any
        /// other number gives the default cell at x 0.
        /// </summary>
        public void SetColour(int colourNumber)
        {
            switch (colourNumber)
            {
                case 1: textureCoords = new Vector2(183, 77 * 4 + 1); break;
                case 2: textureCoords = new Vector2(183 * 2, 77 * 4 + 1); break;
                case 3: textureCoords = new Vector2(183 * 3, 77 * 4 + 1); break;
                case 4: textureCoords = new Vector2(817, 75 * 4); break;
                default: textureCoords = new Vector2(0.0f, 77 * 4 + 1); break;
            }
        }

        private Color drawColour
        {
            get
            {
                // Background cars are drawn at 80 grey so they read as distant.
                if (this.InBackground) { return new Color(80, 80, 80); }
                else { return Color.White; }
            }
        }

        public override void Initialize()
        {
            this.InBackground = false;
            base.Initialize();
            // Sprite properties
            this.textureCoords = new Vector2(0.0f, 77 * 4+1);
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            this.desiredShakeVector.X = 0.0f;
            // Subtracting 0.5 centres the random value on zero before it is scaled by 12.
            this.desiredShakeVector.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 12.0f;

            // At TimeSpeed 1 the shake covers half the gap each update: from 0 toward a target of
            // 4 it moves to 2. A lower TimeSpeed slows the easing.
            this.shakeVector = Vector2.Lerp(this.shakeVector, this.desiredShakeVector, 0.5f * MIRIZOTimeEngine.TimeSpeed);

            wheelAnimTimer += elapsedTimeMilliseconds;
            // Wheel frames 0 and 1 alternate every 31 ms or more.
            if (wheelAnimTimer >= 31.0f)
            {
                wheelFrameX++;
                if (wheelFrameX > 1) { wheelFrameX = 0; }

                wheelAnimTimer = 0.0f;
            }

            fxTimer += elapsedTimeMilliseconds;
            if (fxTimer >= 41.0f)
            {
                // Each puff spawns 360 px left of and 64 px below the centre, glows, and fades by
                // alpha velocity 4.
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    this.Center + (new Vector2(-90, 16) * 4.0f),                        // Position
                    MIRIZOUtility.GetRandomVector2(-80, -50) * 16,                         // Velocity
                    0,                                                                  // Rotation
                    new Rectangle(298, 236, 18, 18),                                    // Source rectangle
                    null,                                                          // source rectangle centre
                    Color.White,                                                        // colour
                    255,                                                                // alpha
                    4.0f,                                                               // alpha velocity
                    0.0f,                                                               // rotation velocity
                    0.0f,                                                               // gravity velocity
                    4.0f,                                                               // scale
                    1.0f,                                                               // scale velocity
                    32,                                                                 // existance length
                    5,                                                                  // draw order
                    true,                                                               // is glowy
                    0,                                                                  // 0 = debris, 1 = particle
                    -1,                                                                 // health (for debris only)
                    true,
                    false
                    );

                // Resetting to a negative value lengthens the next wait. The timer must climb from
                // as low as -30 back to 41, so puffs come roughly every 41 to 71 ms.
                this.fxTimer = Game1.RandomNumber.Next(-30, 0);
            }

            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The 183x51 cell is scaled 4x around (91, 25), so the body spans about 732 by 204 px
            // centred on Center plus the shake.
            spriteBatch.Draw(this.spriteSheet, this.Center + this.shakeVector, new Rectangle((int)textureCoords.X, (int)textureCoords.Y, 183, 51), drawColour, 0.0f, new Vector2(91.0f, 25.0f), 4.0f, SpriteEffects.None, 0.0f);

            // Wheels sit 192 px left and 224 px right of the centre, 92 px below it, and take no
            // shake. Their source x is 642 or 676 depending on the wheel frame.
            spriteBatch.Draw(this.spriteSheet, this.Center + new Vector2(-48 * 4, 23 * 4), new Rectangle(642 + wheelFrameX * 34, 68 * 4, 34, 34), drawColour, 0.0f, new Vector2(17.0f, 17.0f), 4.0f, SpriteEffects.None, 0.0f);
            spriteBatch.Draw(this.spriteSheet, this.Center + new Vector2(56 * 4, 23 * 4), new Rectangle(642 + wheelFrameX * 34, 68 * 4, 34, 34), drawColour, 0.0f, new Vector2(17.0f, 17.0f), 4.0f, SpriteEffects.None, 0.0f);

            base.Draw(spriteBatch);
        }
    }
}
