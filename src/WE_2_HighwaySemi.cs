/*
 * Draws a semi truck on the highway level: a grey backing piece, a coloured body, one spinning
 * wheel and an exhaust stream. Update eases toward a random vertical shake, toggles the wheel
 * frame and emits exhaust puffs unless they are disabled. Draw offsets the backing and body by the
 * shake but not the wheel. ShakeVector exposes the current offset so attached metal plates can
 * follow it. Initialize restores the exhaust, the foreground draw order and the default colour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class WE_2_HighwaySemi:WorldEntity
    {
        Texture2D spriteSheet;

        public bool InBackground = false;

        float wheelAnimTimer = 0.0f;
        float fxTimer = 0.0f;

        int wheelFrameX = 0;

        // Sprite properties
        Vector2 textureCoords = Vector2.Zero;

        /// <summary>
        /// Cleared by DisableExhaust and set again only by Initialize.
        /// </summary>
        bool playExhaustFX = true;

        Vector2 desiredShakeVector = Vector2.Zero;
        Vector2 shakeVector = Vector2.Zero;

        public WE_2_HighwaySemi()
            : base()
        {
            this.Width = 144*4;
            this.Height = 128*4;
            
            this.ignoreAllCollisions = true;
        }

        public override int GetDrawOrder()
        {
            // -6000 behind the scene when in the background, otherwise 50, the same values the car
            // uses.
            if (this.InBackground) { return -6000; }
            else { return 50; }
        }

        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/2_highway_entities");

            base.loadContent();
        }

        /// <summary>
        /// All colours share x 271. Cases 1 and 2 move down one or two 103 px body heights, and any
        /// other number uses y 0.
        /// </summary>
        public void SetColour(int colourNumber)
        {
            switch (colourNumber)
            {
                case 1: textureCoords = new Vector2(271, 103); break;
                case 2: textureCoords = new Vector2(271, 103 * 2); break;
                default: textureCoords = new Vector2(271, 0); break;
            }
        }

        private Color drawColour
        {
            get
            {
                // Background semis are dimmed to 80 grey.
                if (this.InBackground) { return new Color(80, 80, 80); }
                else { return Color.White; }
            }
        }

        /// <summary>
        /// Stops new exhaust puffs until the next Initialize.
        /// </summary>
        public void DisableExhaust()
        {
            this.playExhaustFX = false;
        }

        public override void Initialize()
        {
            this.playExhaustFX = true;

            this.InBackground = false;
            base.Initialize();
            // Sprite properties
            this.textureCoords = new Vector2(271, 0);
        }

        /// <summary>
        /// Read each update by attached metal plates, which copy it while this semi is alive.
        /// </summary>
        public Vector2 ShakeVector
        {
            get { return this.shakeVector; }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            this.desiredShakeVector.X = 0.0f;
            this.desiredShakeVector.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 12.0f;

            // At TimeSpeed 1 this eases halfway toward the new random target: from 0 toward -4 it
            // gives -2.
            this.shakeVector = Vector2.Lerp(this.shakeVector, this.desiredShakeVector, 0.5f * MIRIZOTimeEngine.TimeSpeed);

            wheelAnimTimer += elapsedTimeMilliseconds;
            if (wheelAnimTimer >= 31.0f)
            {
                wheelFrameX++;
                if (wheelFrameX > 1) { wheelFrameX = 0; }

                wheelAnimTimer = 0.0f;
            }

            if (this.playExhaustFX)
            {
                fxTimer += elapsedTimeMilliseconds;
                // Puffs need 62 ms here. With the random negative reset below, they come roughly
                // every 62 to 92 ms, sparser than the car's.
                if (fxTimer >= 62.0f)
                {
                    // Emitted 212 px left of and 340 px above the centre, at scale 5 rather than
                    // the car's 4.
                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                        this.Center + (new Vector2(-53, -85) * 4.0f),                       // Position
                        MIRIZOUtility.GetRandomVector2(-80, -50) * 16,                         // Velocity
                        0,                                                                  // Rotation
                        new Rectangle(298, 236, 18, 18),                                    // Source rectangle
                        null,                                                                // source rectangle centre
                        Color.White,                                                        // colour
                        255,                                                                // alpha
                        4.0f,                                                               // alpha velocity
                        0.0f,                                                               // rotation velocity
                        0.0f,                                                               // gravity velocity
                        5.0f,                                                               // scale
                        1.0f,                                                               // scale velocity
                        32,                                                                 // existance length
                        5,                                                                  // draw order
                        true,                                                               // is glowy
                        0,                                                                  // 0 = debris, 1 = particle
                        -1,                                                                 // health (for debris only)
                        true,
                        false
                        );

                    // Starting below zero adds up to about 30 ms of random delay before the next
                    // puff.
                    this.fxTimer = Game1.RandomNumber.Next(-30, 0);
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// The backing piece is drawn at 128 grey whatever InBackground says. Only the backing and
        /// body take the shake. The single wheel reads x 765 and y 0 or 52 by frame, and is drawn
        /// 152 px right of and 208 px below the centre.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draw the base truck model
            spriteBatch.Draw(this.spriteSheet, this.Center + this.shakeVector + (new Vector2(-50 * 4, -28 * 4)), new Rectangle(793, 230, 3*8, 128), new Color(128, 128, 128), 0.0f, new Vector2(3 * 4.0f, 16 * 4.0f), 4.0f, SpriteEffects.None, 0.0f);
            // draw the main body
            spriteBatch.Draw(this.spriteSheet, this.Center + this.shakeVector, new Rectangle((int)textureCoords.X, (int)textureCoords.Y, 155, 103), drawColour, 0.0f, new Vector2(77.0f, 51.0f), 4.0f, SpriteEffects.None, 0.0f);
            // draw the front grill
            DrawSemiFG(spriteBatch);
            // Draw the wheels
            spriteBatch.Draw(this.spriteSheet, this.Center + new Vector2(38 * 4, 52 * 4), new Rectangle(765, wheelFrameX*13*4, 13*4, 13*4), drawColour, 0.0f, new Vector2(6.5f * 4.0f, 6.5f * 4.0f), 4.0f, SpriteEffects.None, 0.0f);
            base.Draw(spriteBatch);
        }

        public void DrawSemiFG(SpriteBatch spriteBatch)
        {
        }
    }
}
