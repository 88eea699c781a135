using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary> The Security arena of challenge mode. </summary>
    public class Level_Challenge_7_security : Level_Challenge
    {
        public Level_Challenge_7_security()
            : base()
        {
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/0_tutorial/0_tutorial_codeBlocksMG", Vector2.Zero, 1f, 4f, BGTileSettings.Both, Vector2.Zero));
        }

        public override void Initialize()
        {
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/0_security");

            base.Initialize();
        }
    }
}
