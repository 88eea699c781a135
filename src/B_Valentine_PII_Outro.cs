/*
 * Sets OUTRO_PANT_TIME to 1900 and, on death, hands over to a B_Valentine_PIII_Intro spawned at
 * this entity's center.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_Valentine_PII_Outro : B_ValentineBase_Outro
    {
        public B_Valentine_PII_Outro() : base() { OUTRO_PANT_TIME = 1900; }

        protected override void die(bool killedByPlayer = true)
        {
            B_Valentine_PIII_Intro boss = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PIII_Intro>(Center, Vector2.Zero);
            boss.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            // The next intro receives this entity's room bounds and animation state before the
            // base death runs.
            boss.MatchAnimations(this);

            base.die(killedByPlayer);
        }
    }
}
