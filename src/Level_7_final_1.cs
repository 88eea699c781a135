using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class Level_7_final_1 : Level
    {
        public Level_7_final_1()
            : base()
        {
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);
        }
    }
}
