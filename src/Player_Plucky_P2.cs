/*
 * A second-player Plucky that keeps all of the base behaviour but uses its own sprite sheet and
 * particle colour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class Player_Plucky_P2 : Player_Plucky
    {
        public Player_Plucky_P2() : base()
        {

        }

        protected override void loadContent()
        {
            base.loadContent();

            // base.loadContent runs first, so these two values replace the ones it set.
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Player/spriteSheet_plucky_P2");
            this.particleColour = new Color(255, 200, 40);
        }
    }
}
