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
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_buildingsFarBG", Vector2.Zero, 1f, 4f, BGTileSettings.Both, Vector2.Zero));
        }

        public override void Initialize()
        {
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/1_city_ext");

            base.Initialize();
        }
    }
}
