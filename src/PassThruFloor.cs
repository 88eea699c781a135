/*
 * Defines a 128-by-128 entity that collides with neither tiles nor other entities.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class PassThruFloor : Entity
    {
        public PassThruFloor()
            : base()
        {
            Width = 128;
            Height = 128;

            collidesWithEntities = false;
            collidesWithTiles = false;
        }
    }
}
