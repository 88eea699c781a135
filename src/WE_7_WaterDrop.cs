/*
 * A water drop that bursts when it touches any side of a tile, overlaps a hitbox of either player,
 * or overlaps a crawling core block that it has sunk into by more than 16 pixels. Bursting spawns
 * three droplet particles, plays a splash sound and marks the drop dead.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Steamworks;

namespace Bleed_II {
    public class WE_7_WaterDrop : WorldEntity {

        private Texture2D spriteSheet;

        public WE_7_WaterDrop() : base() {
            this.Width = 48;
            this.Height = 48;
            this.weight = 1f;

            this.blocksPlayer = false;
            this.alwaysUpdate = true;
            this.collidesWithEntities = false;
            this.collidesWithTiles = true;
            this.ignoreAllCollisions = true;
        }


        protected override void loadContent() {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/7_final_entities");
            base.loadContent();
        }


        public override void Update(float elapsedTimeMilliseconds) {
            base.Update(elapsedTimeMilliseconds);

            // Overlap is a circle test: the distance between the centers must be less than the sum
            // of the two radii. One hit is enough, so the loop stops there.
            foreach (PlayerHitbox hitbox in Game1.Player.HitboxEngine.HitboxList) {
                if ((hitbox.Center - this.Center).Length() < hitbox.Radius + this.Radius) {
                    this.die();
                    break;
                }
            }

            if (Game1.IsCoop) {
                foreach (PlayerHitbox hitbox in Game1.PlayerTwo.HitboxEngine.HitboxList) {
                    if ((hitbox.Center - this.Center).Length() < hitbox.Radius + this.Radius) {
                        this.die();
                        break;
                    }
                }
            }

            foreach (WE_CrawlingCore_Block block in MIRIZOEntityEngine.FindAllActive<WE_CrawlingCore_Block>()) {
                if ((block.Center - this.Center).Length() < block.Radius + this.Radius) {
                    // Besides the circle test, the drop's top must be above the block's bottom,
                    // and its bottom must be more than 16 pixels below the block's top. For
                    // example, with a block MinY of 500, a drop with MaxY 510 does not burst.
                    if (this.MinY < block.MaxY && this.MaxY > block.MinY + 16) {
                        this.die();
                        break;
                    }
                }
            }
        }


        public override void Draw(SpriteBatch spriteBatch) {
            // The 20 by 20 source is drawn at 4x, so it covers 80 by 80, with an origin of (10,
            // 11).
            spriteBatch.Draw(this.spriteSheet, this.Center, new Rectangle(300, 104, 20, 20), Color.White,
                0f, new Vector2(10, 11), 4, SpriteEffects.None, 0);
            base.Draw(spriteBatch);
        }


        private void die() {
            Vector2 dir = Vector2.Zero;
            // Each droplet takes a random direction, with X flipped half the time. It starts 8
            // direction-lengths from center and moves at that direction times a random 9 to 14,
            // because Next excludes its upper bound.
            for (int i = 0; i < 3; i++) {
                dir = MIRIZOUtility.GetRandomVector2(15, 30);
                if (MIRIZOUtility.GetRandomBool()) {
                    dir.X *= -1f;
                }
                MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center + (dir*8f), dir * Game1.RandomNumber.Next(9, 15),
                    1f * 2, new Rectangle(592, 223, 8, 12), null, Color.White, 255, 0f, 0f, 0, 4, 1f,
                    1, 0, false, 0, Game1.RandomNumber.Next(150, 300), false, false);
            }
            MIRIZOAudioEngine.PlaySound("Water Droplet HIT GROUND", this.Center);
            this.alive = false;
        }


        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber) {
            this.die();
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber) {
            this.die();
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber) {
            this.die();
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber) {
            this.die();
        }
    }
}
