/*
 * Builds the Space challenge arena: a music track, a single untiled background, and the space
 * tileset loaded in Initialize before Level_Challenge.Initialize runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary> The Space arena of challenge mode. </summary>
    public class Level_Challenge_5_space : Level_Challenge
    {
        public Level_Challenge_5_space()
            : base()
        {
            this.musicTrack = "bgm_level5";
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/5_space/5_space_bg", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero));
        }

        public override void Initialize()
        {
            // Set first, so the base initialization already finds this arena's tileset.
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/5_space");

            base.Initialize();
        }
    }
}
