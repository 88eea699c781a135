/*
 * Builds the City challenge arena. The constructor picks the music track and stacks four
 * background layers. Initialize loads the tileset before handing over to
 * Level_Challenge.Initialize, so the base call finds tileSet already set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary> The City arena of challenge mode. </summary>
    public class Level_Challenge_1_city : Level_Challenge
    {
        public Level_Challenge_1_city()
            : base()
        {
            this.musicTrack = "bgm_level1";
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_sunriseBG", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero));
            // Offsets are whole multiples of Game1.TileSize on Y: the clouds are 4 tiles up, and
            // the far and mid buildings are 2 and 4 tiles down. Only the clouds have a nonzero
            // last vector, (-2, 0).
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_cloudsBG", new Vector2(0, -4 * Game1.TileSize), 0.9f, 4f, BGTileSettings.Horizontal, new Vector2(-2, 0)));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_buildingsFarBG", new Vector2(0, 2 * Game1.TileSize), 0.8f, 4f, BGTileSettings.Horizontal, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_buildingsMidBG", new Vector2(0, 4 * Game1.TileSize), 0.6f, 4f, BGTileSettings.Horizontal, Vector2.Zero));
        }

        public override void Initialize()
        {
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/1_city_ext");

            base.Initialize();
        }
    }
}
