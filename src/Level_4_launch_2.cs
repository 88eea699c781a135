/*
 * Holds state shared across this partial level class: two background entities, left and right
 * weak-point gates, left and right blocking volumes, and a minimum autoscroll speed constant.
 */
using Bleed_II.Entities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public partial class Level_4_launch_2 : Level
    {
        BackgroundEntity beDebrisBG;
        BackgroundEntity beDebrisFG;
        E_WeakPointGate weakPointGateL;
        E_WeakPointGate weakPointGateR;
        BlockingVolume bvLeft;
        BlockingVolume bvRight;

        private const int MIN_AUTOSCROLL_SPEED = 5;
    }
}
