/*
 * Sets a 900 pant time. On death it spawns a B_Valentine_PII_Intro at its center, passing on the
 * same room bounds and animation state before the base death runs.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class B_Valentine_PI_Outro : B_ValentineBase_Outro
    {
        #region INIT

        public B_Valentine_PI_Outro()
            : base()
        {
            OUTRO_PANT_TIME = 900;
        }

        #endregion

        #region DIE

        protected override void die(bool killedByPlayer = true)
        {
            var boss = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PII_Intro>(Center, Vector2.Zero);
            boss.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            boss.MatchAnimations(this);

            base.die(killedByPlayer);
        }

        #endregion
    }
}
