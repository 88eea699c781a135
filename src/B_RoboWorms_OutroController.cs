/*
 * Ends the fight after the controller dies. It waits until both worms are ready, then kills them
 * and launches a left and a right outro entity, and finally removes itself. Until then, both
 * outros are held off at (9999, 9999). AssignWorms uses the outros created in Initialize.
 */
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    public class B_RoboWorms_OutroController : Entity
    {
        public B_RoboWorms_OutroController()
            : base()
        {
            Width = 128; Height = 128;

            weight = 0.0f;

            alwaysUpdate = true;
            ignoreAllCollisions = true;
        }

        B_RoboWorm_Outro outroL;
        B_RoboWorm_Outro outroR;
        B_RoboWorm worm1;
        B_RoboWorm worm2;

        public override void Initialize()
        {
            outroL = MIRIZOEntityEngine.MakeGenericEntity<B_RoboWorm_Outro>(Vector2.Zero, Vector2.Zero);
            outroR = MIRIZOEntityEngine.MakeGenericEntity<B_RoboWorm_Outro>(Vector2.Zero, Vector2.Zero);

            base.Initialize();
        }

        public void AssignWorms(B_RoboWorm worm1, B_RoboWorm worm2)
        {
            this.worm1 = worm1;
            this.worm2 = worm2;

            // Both outros take the room bounds from the first worm.
            outroL.SetBossRoomDimensions(worm1.BossRoom_MinX, worm1.BossRoom_MaxX, worm1.BossRoom_MinY, worm1.BossRoom_MaxY);
            outroR.SetBossRoomDimensions(worm1.BossRoom_MinX, worm1.BossRoom_MaxX, worm1.BossRoom_MinY, worm1.BossRoom_MaxY);
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            // Without assigned worms, the controller ends itself right away.
            if (worm1 == null || worm2 == null)
            {
                alive = false;
            }
            else
            {
                if (worm1.IsReady && worm2.IsReady)
                {
                    worm1.KillMe();
                    worm2.KillMe();
                    
                    outroL.Launch(true);
                    outroR.Launch(false);
                    
                    alive = false;
                    // Returns early, so base.Update is skipped on the finishing frame.
                    return;
                }
                else
                {
                    outroL.TeleportHeadBodyAndTail(new Vector2(9999));
                    outroR.TeleportHeadBodyAndTail(new Vector2(9999));
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }
    }
}
