/*
 * Builds the Lava challenge arena from one gradient background, reused from the tutorial set.
 * Initialize loads the lava tileset before the base call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bleed_II.EndlessMode;

namespace Bleed_II
{
    /// <summary> The Lava arena of challenge mode. </summary>
    public class Level_Challenge_3_lava : Level_Challenge
    {
        public Level_Challenge_3_lava()
            : base()
        {
            // The music is asked of the endless-mode engine for the Lava environment rather than
            // named here.
            this.musicTrack = MIRIZOEndlessModeEngine.GetMusicTrack(EndlessEnvironmentType.Lava);
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/0_tutorial/0_tutorial_gradient", Vector2.Zero, 1f, 5f, BGTileSettings.None, Vector2.Zero));
        }

        public override void Initialize()
        {
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/0_lava");

            base.Initialize();
        }
    }
}
