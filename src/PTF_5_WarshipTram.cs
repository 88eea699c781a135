/*
 * A wide, weightless platform that ignores entity and tile collisions, keeps updating, and is
 * drawn from one fixed region of a level sprite sheet. RestrictPlayers pins the player, and in
 * co-op the second player, inside its bounds whenever it is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Steamworks;

namespace Bleed_II {
    public class PTF_5_WarshipTram : PassThruFloor {

        private Texture2D spriteSheet;

        public PTF_5_WarshipTram() : base() {
            this.Width = Game1.TileSize * 20;
            this.Height = Game1.TileSize * 7 + 24;
            this.weight = 0f;

            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
            this.alwaysUpdate = true;
        }


        public override int GetDrawOrder() {
            return 100;
        }


        protected override void loadContent() {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/5_space_entities");
            base.loadContent();
        }


        public void RestrictPlayers() {
            // Each player's center X is clamped to a band 64 pixels inside either side. For
            // example, with MinX 1000 a player at X 1020 is moved to 1064 and keeps its Y. A
            // player whose bottom passes the top edge MinY is moved to Y MinY minus half its
            // height.
            if (Game1.Player.Center.X < this.MinX + 64) {
                Game1.Player.Teleport(new Vector2(this.MinX + 64, Game1.Player.Center.Y));
            }
            if (Game1.Player.Center.X > this.MaxX - 64) {
                Game1.Player.Teleport(new Vector2(this.MaxX - 64, Game1.Player.Center.Y));
            }
            if (Game1.Player.MaxY > this.MinY) {
                Game1.Player.Teleport(new Vector2(Game1.Player.Center.X, this.MinY - Game1.Player.Height / 2));
            }
            if (Game1.IsCoop) {
                if (Game1.PlayerTwo.Center.X < this.MinX + 64) {
                    Game1.PlayerTwo.Teleport(new Vector2(this.MinX + 64, Game1.PlayerTwo.Center.Y));
                }
                if (Game1.PlayerTwo.Center.X > this.MaxX - 64) {
                    Game1.PlayerTwo.Teleport(new Vector2(this.MaxX - 64, Game1.PlayerTwo.Center.Y));
                }
                if (Game1.PlayerTwo.MaxY > this.MinY) {
                    Game1.PlayerTwo.Teleport(new Vector2(Game1.PlayerTwo.Center.X, this.MinY - Game1.PlayerTwo.Height / 2));
                }
            }
        }


        public override void Draw(SpriteBatch spriteBatch) {
            // The 354 by 100 source is drawn at 4x, so it covers 1416 by 400 pixels. Its origin of
            // (177, 79) centers it horizontally and puts 316 pixels above Center and 84 below.
            spriteBatch.Draw(this.spriteSheet, this.Center, new Rectangle(470, 602, 354, 100), Color.White,
                0f, new Vector2(177, 79), 4, SpriteEffects.None, 0);
            base.Draw(spriteBatch);
        }
    }
}
