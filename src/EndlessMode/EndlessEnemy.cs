/*
 * Endless-mode enemy base that adds an overridable KillMe, which only marks the enemy as not
 * alive.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    public class EndlessEnemy :Enemy
    {
        public EndlessEnemy() {}

        public virtual void KillMe()
        {
            this.alive = false;
        }
        
    }
}
