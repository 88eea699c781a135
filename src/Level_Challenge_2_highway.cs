/*
 * Builds the Highway challenge arena the same way as the City one. The constructor sets the music
 * and four background layers, and Initialize loads the tileset before the base call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary> The Highway arena of challenge mode. </summary>
    public class Level_Challenge_2_highway : Level_Challenge
    {
        public Level_Challenge_2_highway()
            : base()
        {
            this.musicTrack = "bgm_level2";
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_sky", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_clouds", new Vector2(0, -4 * Game1.TileSize), 0.95f, 4f, BGTileSettings.Horizontal, new Vector2(-2, 0)));
            // The last vector grows on X from layer to layer, -2, -6, then -16, while the sky
            // layer's stays zero.
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_cityBG", new Vector2(0, 2 * Game1.TileSize), 0.9f, 4f, BGTileSettings.Horizontal, new Vector2(-6, 0)));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_cityMG", new Vector2(0, 4 * Game1.TileSize), 0.8f, 4f, BGTileSettings.Horizontal, new Vector2(-16, 0)));
        }

        public override void Initialize()
        {
            // Shares the 1_city_ext tileset with the City arena.
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/1_city_ext");

            base.Initialize();
        }
    }
}
