/*
 * Builds the Launch challenge arena. The constructor sets the music and two background layers, and
 * Initialize loads the launch tileset before the base call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary> The Launch arena of challenge mode. </summary>
    public class Level_Challenge_4_launch : Level_Challenge
    {
        public Level_Challenge_4_launch()
            : base()
        {
            this.musicTrack = "bgm_level4";
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_spaceBG", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero));
            // This debris layer tiles both ways and has a last vector on both axes: -16 on X and 8
            // on Y.
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallBG", Vector2.Zero, 0.9f, 4f, BGTileSettings.Both, new Vector2(-16, 8)));
        }

        public override void Initialize()
        {
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/4_launch");

            base.Initialize();
        }
    }
}
