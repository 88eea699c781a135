/*
 * Spawns a fan of squids above its center and later fires them all with staggered warm-ups.
 * SetParameters places each squid's slot, AllSquidsInPosition reports when they have arrived, and
 * Command_LaunchSquids commands every squid, empties the list and ends the controller in one call,
 * leaving the squids to finish alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_Valentine_PII_SquidController : Boss
    {
        List<B_Valentine_PII_Squid> squidList = new List<B_Valentine_PII_Squid>();
        
        public B_Valentine_PII_SquidController() : base() { Width = 128; Height = 128; alwaysUpdate = true; ignoreAllCollisions = true; collidesWithTiles = false; }

        public override void Initialize()
        {
            squidList.Clear();
            
            base.Initialize();
        }

        public void SetParameters(int squidCount)
        {
            // (0, -lineLength) times (1.25, 0.6) is (0, -0.6·lineLength), so every slot sits 0.3
            // room heights from Center, fanned up to 60 degrees either side of straight up.
            float lineLength = BossRoom_Height * 0.5f;

            float angleSpread = 60;

            int indexDivideAmount = squidCount / 2;

            Vector2 targetPosition = Vector2.Zero;

            // For 5 squids, i runs -2 to 2 at 30-degree steps, -60 to 60; for 4, i = 0 is skipped,
            // giving -60, -30, 30, 60; for 0 none are made.
            for (int i = -indexDivideAmount; i <= indexDivideAmount; i++)
            {
                if (i == 0 && (squidCount % 2 == 0))
                    continue;

                targetPosition = Center + Vector2.Transform(new Vector2(0, -lineLength) * new Vector2(1.25f, 0.6f), Matrix.CreateRotationZ(MathHelper.ToRadians(i * (angleSpread / indexDivideAmount))));
                
                B_Valentine_PII_Squid squid = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PII_Squid>(Center, Vector2.Zero);
                squid.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                squid.SetParameters(targetPosition);

                squidList.Add(squid);
            }

            GetNewPlayerTarget();
        }

        /// <summary>
        /// True when the list is empty.
        /// </summary>
        public bool AllSquidsInPosition
        {
            get
            {
                bool squidsInPos = true;

                foreach (B_Valentine_PII_Squid squid in squidList)
                {
                    if (!squid.IsInPosition)
                    {
                        squidsInPos = false;
                        break;
                    }
                }

                return squidsInPos;
            }
        }

        void launchSquid_First(int extraWarmupTime)
        {
            if (squidList.Count <= 0)
                return;

            squidList[0].Command_Launch(extraWarmupTime);

            // Launched squids leave the list, so it only holds squids still waiting.
            squidList.RemoveAt(0);
        }

        void launchSquid_Last(int extraWarmupTime)
        {
            if (squidList.Count <= 0)
                return;

            int squidIndex = squidList.Count - 1;
            
            squidList[squidIndex].Command_Launch(extraWarmupTime);

            squidList.RemoveAt(squidIndex);
        }

        void launchSquid_Random(int extraWarmupTime)
        {
            if (squidList.Count <= 0)
                return;

            int squidIndex = Game1.RandomNumber.Next(0, squidList.Count);
            
            squidList[squidIndex].Command_Launch(extraWarmupTime);

            squidList.RemoveAt(squidIndex);
        }
        
        /// <summary>
        /// With a 300 ms cooldown and 4 squids the warm-ups are 0, 300, 600 and 900; when not
        /// random, one end of the fan is picked once and squids go in order from it.
        /// </summary>
        public void Command_LaunchSquids(int launchCooldown, bool launchRandomly)
        {
            int extraWarmupTime = 0;
            
            bool launchFrom_First = MIRIZOUtility.GetRandomBool();

            while (squidList.Count > 0)
            {
                if (launchRandomly)
                    launchSquid_Random(extraWarmupTime);
                else
                {
                    if (launchFrom_First)
                        launchSquid_First(extraWarmupTime);

                    if (!launchFrom_First)
                        launchSquid_Last(extraWarmupTime);
                }

                extraWarmupTime += launchCooldown;
            }

            // The controller ends as soon as every squid has its order; launched squids carry out
            // the rest alone.
            squidList.Clear();

            alive = false;
        }
        
        public void KillMe()
        {
            // Only squids still in the list are killed, and the controller's alive flag is left as
            // it is.
            foreach (B_Valentine_PII_Squid squid in squidList)
                squid.KillMe();
        }
    }
}
