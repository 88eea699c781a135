/*
 * Runs a level decoration back and forth across a fixed strip while it loops a six-frame run
 * cycle, ignoring all collisions. SetRunArea captures the strip from the current centre. Update
 * reverses the horizontal velocity at the strip's edges, and Draw mirrors the sprite to face the
 * direction of travel.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class WE_1_CivilianMaja:WorldEntity
    {
        Texture2D spriteSheet;

        int animFrameX = 0;
        float animTimer = 0.0f;

        const int RUN_SPEED = 8;
        float runMinX = 0.0f;
        float runMaxX = 0.0f;

        public WE_1_CivilianMaja()
            : base()
        {
            this.Width = 32;
            this.Height = 32;
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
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
        /// Call this after the entity is placed, because it freezes a 512 px strip around the
        /// centre at that moment. For example, a centre at x 1000 gives bounds 744 to 1256. Until
        /// it runs, both bounds stay 0.
        /// </summary>
        public void SetRunArea()
        {
            this.runMinX = this.Center.X - 256.0f;
            this.runMaxX = this.Center.X + 256.0f;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            this.animTimer += elapsedTimeMilliseconds;
            // Frames 0 to 5 advance every 62 ms or more, since leftover time is dropped on reset.
            if (this.animTimer >= 62.0f)
            {
                this.animFrameX++;
                if (this.animFrameX > 5) { this.animFrameX = 0; }
                this.animTimer = 0.0f;
            }

            // A zero velocity, as after creation, is replaced by RUN_SPEED, so the first movement
            // is always to the right.
            if (this.Velocity.X ==0.0f)
            {
                this.velocity.X = RUN_SPEED;
            }

            // Velocity flips only while moving outward past a bound. An overshoot therefore
            // reverses once instead of flipping back and forth every frame while still outside.
            if ((this.Velocity.X > 0.0f && this.Center.X > this.runMaxX)
                || (this.Velocity.X < 0.0f && this.Center.X < this.runMinX))
            {
                this.velocity.X *= -1.0f;
            }

            base.Update(elapsedTimeMilliseconds);
        }

        private SpriteEffects spriteEffects
        {
            get
            {
                // Zero velocity falls to the flipped branch as well.
                if (this.Velocity.X > 0.0f) { return SpriteEffects.None; }
                else { return SpriteEffects.FlipHorizontally; }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Cells sit 42 px apart from x 0, so frame 5 reads x 210. Origin (21, 48) puts Center
            // near the bottom middle of the 42x50 cell.
            spriteBatch.Draw(this.spriteSheet, this.Center, new Rectangle(this.animFrameX*42, 438, 42, 50), Color.White, 0.0f, new Vector2(21.0f, 48.0f), 4.0f, this.spriteEffects, 0.0f);

            base.Draw(spriteBatch);
        }
    }
}
