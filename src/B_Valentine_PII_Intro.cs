/*
 * Hands the fight from the intro entity to the B_Valentine_PII boss at the moment the intro dies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_Valentine_PII_Intro : B_ValentineBase_Intro
    {
        public B_Valentine_PII_Intro() : base() { }
        
        protected override void die(bool killedByPlayer = true)
        {
            B_Valentine_PII boss = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PII>(Center, Vector2.Zero);
            boss.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            boss.MatchAnimations(this);
            // Room bounds and current animations are copied before IntroJustFinished, and the boss
            // is registered before the base death runs.
            boss.IntroJustFinished();

            MIRIZOBossEngine.GetInstance().RegisterBoss(boss);

            base.die(killedByPlayer);
        }
    }
}
