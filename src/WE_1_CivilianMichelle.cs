/*
 * Draws a level decoration that stands still, ignores all collisions and loops a four-frame
 * animation from the city-entities sprite sheet. The frame is timed in Update and cut out in Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class WE_1_CivilianMichelle:WorldEntity
    {
        Texture2D spriteSheet;

        int animFrameX = 0;
        float animTimer = 0.0f;

        public WE_1_CivilianMichelle()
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
            this.animTimer += elapsedTimeMilliseconds;
            // Frames 0 to 3 advance every 71 ms or more, because leftover time is discarded when
            // the timer resets.
            if (this.animTimer >= 71.0f)
            {
                this.animFrameX++;
                if (this.animFrameX > 3) { this.animFrameX = 0; }
                this.animTimer = 0.0f;
            }

            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Cells sit 30 px apart from x 252, so frame 3 reads x 342. Origin (15, 37) puts
            // Center near the bottom middle of the 30x40 cell before the 4x scale.
            spriteBatch.Draw(this.spriteSheet, this.Center, new Rectangle(252 + (this.animFrameX * 30), 388, 30, 40), Color.White, 0.0f, new Vector2(15.0f, 37.0f), 4.0f, SpriteEffects.None, 0.0f);

            base.Draw(spriteBatch);
        }
    }
}
