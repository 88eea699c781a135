/*
 * Provides a tile-sized Entity whose Update and Draw do nothing, so it never moves, collides or
 * draws its hitbox.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class TileEntity : Entity
    {
        public TileEntity()
        {
            Width = GameState_Playing.TILE_SIZE;
            Height = GameState_Playing.TILE_SIZE;
        }

        public override void Update(float elapsedTimeMilliseconds) { }
        public override void Draw(SpriteBatch spriteBatch) { }
    }
}
