/*
 * Plays a scripted character sequence as a phase state machine. The character is hidden until
 * Trigger, then runs left to a target x, stops, plays a short animation, and after that loops
 * between two idle poses with random pauses. cinePhase picks the branch in Update and animFrameX
 * picks the sprite column in Draw. cineTimer counts up for fixed holds and down for random ones.
 * Initialize returns the character to the hidden phase 0.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class WE_1_PhoneGuy:WorldEntity
    {
        Texture2D spriteSheet;

        float targetX = 0.0f;

        /// <summary>
        /// 0 is hidden, 1 to 5 are the one-time run and stop, and 100 to 103 are the repeating idle
        /// loop.
        /// </summary>
        int cinePhase = 0;
        int animFrameX = 0;
        float cineTimer = 0.0f;
        float animTimer = 0.0f;

        public WE_1_PhoneGuy()
            : base()
        {
            this.Width = 8*4;
            this.Height = 32*4;

            this.weight = 1.0f;

            this.collidesWithEntities = false;
            this.collidesWithTiles = true;
            this.ignoreAllCollisions = true;
        }

        public override int GetDrawOrder()
        {
            return 1;
        }

        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/1_city_entities");

            base.loadContent();
        }

        /// <summary>
        /// Calling this again restarts from the run phase but keeps the current frame. targetX
        /// should lie left of the centre, since the run only moves left.
        /// </summary>
        public void Trigger(float targetX)
        {
            this.targetX = targetX;

            this.cinePhase = 1;
            this.cineTimer = 0.0f;
        }

        public override void Initialize()
        {
            this.cinePhase = 0;
            this.cineTimer = 0.0f;
            this.animFrameX = 0;
            this.animTimer = 0.0f;
            this.targetX = 0.0f;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (this.cinePhase == 1)
            {
                // Run animation
                this.animTimer += elapsedTimeMilliseconds;
                if (this.animTimer >= 83.0f)
                {
                    this.animFrameX++;
                    this.animTimer = 0.0f;
                }
                // This is checked on every update, not only when the frame steps, so the run
                // frames cycle 0 to 5.
                if (this.animFrameX > 5) { this.animFrameX = 0; }
                // Run movement
                this.velocity.X = -3.0f;

                // If targetX is already at or right of the centre, this passes on the first update
                // and the character snaps to targetX without running.
                if (this.Center.X <= this.targetX)
                {
                    this.velocity.X = 0.0f;
                    this.center.X = this.targetX;
                    this.animFrameX = 6;
                    this.animTimer = 0.0f;

                    this.cinePhase++;
                    this.cineTimer = 0.0f;
                }
            }
            else if (this.cinePhase == 2)
            {
                this.animFrameX = 6;
                this.animTimer = 0.0f;

                this.cineTimer += elapsedTimeMilliseconds;
                // Holds frame 6 for 800 ms, then continues from frame 7.
                if (this.cineTimer >= 800.0f)
                {
                    this.animFrameX = 7;
                    this.animTimer = 0.0f;

                    this.cineTimer = 0.0f;
                    this.cinePhase++;
                }
            }
            else if (this.cinePhase == 3)
            {
                this.animTimer += elapsedTimeMilliseconds;
                if (this.animTimer >= 83.0f)
                {
                    this.animFrameX++;
                    this.animTimer = 0.0f;
                }

                // Starting from frame 7, two 83 ms steps reach frame 9.
                if (this.animFrameX >= 9)
                {
                    this.animFrameX = 9;
                    this.animTimer = 0.0f;

                    this.cinePhase++;
                    this.cineTimer = 0.0f;
                }
            }
            else if (this.cinePhase == 4)
            {
                this.animFrameX = 9;
                this.animTimer = 0.0f;

                this.cineTimer += elapsedTimeMilliseconds;
                // Holds frame 9 for 500 ms. The frame does not change when the phase ends.
                if (this.cineTimer >= 500.0f)
                {
                    this.animFrameX = 9;
                    this.animTimer = 0.0f;

                    this.cineTimer = 0.0f;
                    this.cinePhase++;
                }
            }
            else if (this.cinePhase == 5)
            {
                this.animTimer += elapsedTimeMilliseconds;
                if (this.animTimer >= 83.0f)
                {
                    this.animFrameX++;
                    this.animTimer = 0.0f;
                }

                // Three steps take frame 9 to 12. A random pause of roughly 250 to 2000 ms is then
                // loaded as a countdown.
                if (this.animFrameX >= 12)
                {
                    this.animFrameX = 12;
                    this.animTimer = 0.0f;

                    this.cinePhase = 100;
                    this.cineTimer = Game1.RandomNumber.Next(250, 2000);
                }
            }
            else if (this.cinePhase == 100)
            {
                this.animFrameX = 12;

                // Counts down, unlike phases 2 and 4, because the random hold was stored directly
                // in cineTimer.
                this.cineTimer -= elapsedTimeMilliseconds;
                if (this.cineTimer <= 0.0f)
                {
                    this.animFrameX = 12;
                    this.animTimer = 0.0f;

                    this.cineTimer = 0.0f;
                    this.cinePhase++;
                }
            }
            else if (this.cinePhase == 101)
            {
                this.animTimer += elapsedTimeMilliseconds;
                if (this.animTimer >= 83.0f)
                {
                    this.animFrameX++;
                    this.animTimer = 0.0f;
                }

                // Plays frames 13 to 15 forward, then loads another random pause.
                if (this.animFrameX >= 15)
                {
                    this.animFrameX = 15;
                    this.animTimer = 0.0f;

                    this.cinePhase++;
                    this.cineTimer = Game1.RandomNumber.Next(250, 2000);
                }
            }
            else if (this.cinePhase == 102)
            {
                this.animFrameX = 15;

                this.cineTimer -= elapsedTimeMilliseconds;
                if (this.cineTimer <= 0.0f)
                {
                    this.animFrameX = 15;
                    this.animTimer = 0.0f;

                    this.cineTimer = 0.0f;
                    this.cinePhase++;
                }
            }
            else if (this.cinePhase == 103)
            {
                // Steps back from 15 to 12 at a slower 111 ms pace and then returns to phase 100.
                // Frames 12 to 15 therefore repeat indefinitely, with a fresh random pause at each
                // end.
                this.animTimer += elapsedTimeMilliseconds;
                if (this.animTimer >= 111.0f)
                {
                    this.animFrameX--;
                    this.animTimer = 0.0f;
                }

                if (this.animFrameX <= 12)
                {
                    this.animFrameX = 12;
                    this.animTimer = 0.0f;

                    this.cinePhase = 100;
                    this.cineTimer = Game1.RandomNumber.Next(250, 2000);
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Phase 0 keeps the character invisible until Trigger.
            if (this.cinePhase <= 0) { return; }

            // Columns are 32 px wide at y 338, so frame 15 reads x 480. The 192 grey tint darkens
            // the sprite, and origin (16, 32) sets where Center falls.
            spriteBatch.Draw(this.spriteSheet, this.Center, new Rectangle(this.animFrameX*(8*4), 87*4-10, 8*4, 50), new Color(192, 192, 192), 0.0f, new Vector2(8.0f*2.0f, 8.0f*4.0f), 4.0f, SpriteEffects.None, 0.0f);

            base.Draw(spriteBatch);
        }
    }
}
