/*
 * Builds the Virtual challenge arena from three background layers and the tutorial tileset.
 * Initialize sets tileSet before calling Level_Challenge.Initialize, so the base call already
 * finds it. No music track is assigned here, so the arena keeps whatever value the base
 * constructor leaves.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary> The Virtual arena of challenge mode. </summary>
    public class Level_Challenge_0_virtual : Level_Challenge
    {
        public Level_Challenge_0_virtual()
            : base()
        {
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/0_tutorial/0_tutorial_gradient", Vector2.Zero, 1f, 5f, BGTileSettings.None, Vector2.Zero));
            // Both tiled layers have a last vector on Y only: -0.75 for this one and -1.5 for the
            // next.
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/0_tutorial/0_tutorial_codeBlocksBG", Vector2.Zero, 0.75f, 4f, BGTileSettings.Both, new Vector2(0, -0.75f)));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/0_tutorial/0_tutorial_codeBlocksMG", Vector2.Zero, 0.4f, 4f, BGTileSettings.Both, new Vector2(0, -1.5f)));
        }

        public override void Initialize()
        {
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/0_tutorial");

            base.Initialize();
        }
    }
}
