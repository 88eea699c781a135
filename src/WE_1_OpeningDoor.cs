/*
 * Plays a one-shot door-opening animation with a camera shake, a sound and a burst of particles.
 * The door sits idle on frame 0 until Trigger arms its timer. Update then steps through frames 0
 * to 3 and fires the effects once on reaching the last frame, while Draw selects the frame by
 * sheet row. Initialize disarms it again, so the door can be replayed after a reset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class WE_1_OpeningDoor:WorldEntity
    {
        Texture2D spriteSheet;

        /// <summary>
        /// A negative value means the door is idle. Update only runs the animation while this is
        /// zero or more.
        /// </summary>
        float doorTimer = -1.0f;
        int doorFrameY = 0;

        public WE_1_OpeningDoor()
            : base()
        {
            this.Width = 64;
            this.Height = 64;

            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
            this.ignoreAllCollisions = true;
        }

        public override int GetDrawOrder()
        {
            return -4600;
        }

        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/1_city_entities");

            base.loadContent();
        }

        /// <summary>
        /// Restarts from frame 0 even mid-animation. The timer starts at 1 rather than 0, which is
        /// enough to pass the non-negative check in Update.
        /// </summary>
        public void Trigger()
        {
            this.doorFrameY = 0;
            this.doorTimer = 1.0f;
        }

        public override void Initialize()
        {
            this.doorFrameY = 0;
            this.doorTimer = -1.0f;
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Once doorFrameY reaches 3 this block is skipped, so the shake, sound and particles
            // happen once per Trigger.
            if (this.doorFrameY < 3 && this.doorTimer >= 0.0f)
            {
                this.doorTimer += elapsedTimeMilliseconds;

                // Each step needs 31 ms, so three steps reach frame 3 after about 93 ms, less the
                // 1 ms head start from Trigger.
                if (this.doorTimer >= 31.0f)
                {
                    this.doorFrameY++;
                    this.doorTimer = 0.0f;
                }

                if (this.doorFrameY >= 3)
                {
                    Game1.Camera.Shake(20.0f, 0.95f);

                    MIRIZOAudioEngine.PlaySound("Door slam open", this.Center);

                    Vector2 vector = Vector2.Zero;
                    // Angles of -100, -79 and -58 degrees rotate the unit vector (0, -1) to about
                    // (-0.98, 0.17), (-0.98, -0.19) and (-0.85, -0.53). This makes a fan to the
                    // left, from just below level to about 32 degrees up. Each particle starts
                    // roughly 32 to 96 px out along its direction and moves at 4 to 8 times it.
                    for (int x = 0; x < 3; x++)
                    {
                        vector = Vector2.Transform(new Vector2(0.0f, -1.0f), Matrix.CreateRotationZ(MathHelper.ToRadians(-100+(x*21))));

                        MIRIZOParticleEngine.GetInstance().MakeParticle(
                            this.Center + (vector*Game1.RandomNumber.Next(8*4, 24*4)),              // Position
                            vector*Game1.RandomNumber.Next(4, 8),                                   // Velocity
                            0,                                                                      // Rotation
                            new Rectangle(6*4+2, 6*4+2, 6*4+2, 6*4+2),                              // Source rectangle
                            null,                                                                   // source rectangle centre
                            Color.White,                                                            // colour
                            255,                                                                    // alpha
                            0.0f,                                                                   // alpha velocity
                            0.0f,                                                                   // rotation velocity
                            0.0f,                                                                   // gravity velocity
                            4.0f,                                                                   // scale
                            1.0f,                                                                   // scale velocity
                            24,                                                                      // existance length
                            7,                                                                      // draw order
                            true,                                                                   // is glowy
                            0,                                                                      // 0 = debris, 1 = particle
                            -1                                                                      // health (for debris only)
                            );
                    }

                    // Pins the frame at 3 so Draw keeps showing the open door and the guard above
                    // stays closed.
                    this.doorFrameY = 3;
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Rows are 50 px apart from y 116 at x 500, so frame 3 reads y 266.
            spriteBatch.Draw(this.spriteSheet, this.Center, new Rectangle(125 * 4, 29 * 4 + doorFrameY * (50), 34, 50), Color.White, 0.0f, new Vector2(8.25f * 4.0f, 8.5f * 4.0f), 4.0f, SpriteEffects.None, 0.0f);

            base.Draw(spriteBatch);
        }
    }
}
