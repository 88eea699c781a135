/*
 * Draws a level decoration that stands still, ignores all collisions and loops a two-frame
 * animation from the city-entities sprite sheet. Update advances the frame on a timer, and Draw
 * cuts out the matching cell.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class WE_1_CivilianJames:WorldEntity
    {
        Texture2D spriteSheet;

        int animFrameX = 0;
        float animTimer = 0.0f;

        public WE_1_CivilianJames()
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

        public override void Update(float elapsedTimeMilliseconds)
        {
            // The timer resets to zero instead of subtracting 83, so leftover time is dropped and
            // each frame lasts at least 83 ms. Frames alternate 0, 1, 0.
            this.animTimer += elapsedTimeMilliseconds;
            if (this.animTimer >= 83.0f)
            {
                this.animFrameX++;
                if (this.animFrameX > 1) { this.animFrameX = 0; }
                this.animTimer = 0.0f;
            }

            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Frame 0 reads x 372 and frame 1 reads x 420. The 48x26 cell is scaled 4x around
            // origin (24, 23), so Center lands on that point of the sprite.
            spriteBatch.Draw(this.spriteSheet, this.Center, new Rectangle(372 + (this.animFrameX * 48), 388, 48, 26), Color.White, 0.0f, new Vector2(24.0f, 23.0f), 4.0f, SpriteEffects.None, 0.0f);

            base.Draw(spriteBatch);
        }
    }
}
