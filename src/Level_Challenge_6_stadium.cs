using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary> The Stadium arena of challenge mode. </summary>
    public class Level_Challenge_6_stadium : Level_Challenge
    {
        public Level_Challenge_6_stadium()
            : base()
        {
            this.musicTrack = "bgm_level6";
            // The stage stands behind the ring, fixed on the middle of the arena.
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/6_arena/6_arena_bg_stage", new Vector2(ARENA_WIDTH, ARENA_HEIGHT) * Game1.TileSize / 2, 0f, 4f, BGTileSettings.None, Vector2.Zero));
        }

        public override void Initialize()
        {
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/1_city_int");

            base.Initialize();
        }

        /// <summary>
        /// Enemy.cs reports a stylish kill here; the crowd of the stadium cheers for it.
        /// </summary>
        public void Alert_SomethingCoolHappened()
        {
            MIRIZOAudioEngine.PlaySound("Crowd Cheer STEREO", null);
        }
    }
}
