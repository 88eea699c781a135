/*
 * Plays the Robo-White boss entrance as a state machine: introPhase picks one branch per Update,
 * and introTimer times the phases that wait. The core, at this entity's Center, and the shield,
 * drawn at shieldPosition, start 512 px above the room. After falling debris, the shield spins
 * down to the room center and the core follows. The shield then winds back to 0 degrees, and a
 * B_RoboWhiteCore is spawned at Center and registered before this entity dies. Every phase change
 * resets introTimer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Bleed_II
{
    /** 
     * Intro Boss
     */
    public class B_RoboWhite_Intro : Boss
    {
        private Texture2D spriteSheet;

        private Vector2 shieldPosition = Vector2.Zero;

        // Animation
        private float shieldRotation_deg;
        /// <summary>
        /// Compared with the current angle so the spin sound plays on each 180-degree crossing.
        /// </summary>
        private float previousShieldRotDeg = 0;
        /// <summary>
        /// Core sprite angle, turned toward the player every frame.
        /// </summary>
        private float coreRotation_rad;

        // Intro
        private float introTimer;
        /// <summary>
        /// Runs 0 to 6, one Update branch per value.
        /// </summary>
        private int introPhase;
        /// <summary>
        /// Milliseconds since the last debris spawn in phase 0.
        /// </summary>
        private float fxTimer;

        // Constructors
        public B_RoboWhite_Intro()
        {
            Width = 32 * 4;
            Height = 32 * 4;

            weight = 0;
            alwaysUpdate = true;

            ignoreAllCollisions = true;
            collidesWithTiles = false;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboWhite");
            base.loadContent();
        }

        public override void Initialize()
        {
            introTimer = 0;
            introPhase = 0;
            fxTimer = 0;
            base.Initialize();
        }

        private float ShieldRotation_Deg
        {
            get
            {
                return shieldRotation_deg;
            }
            // Wraps by one 360 step, so -22 becomes 338, as phase 4 relies on.
            set
            {
                shieldRotation_deg = value;
                if (shieldRotation_deg < 0)
                {
                    shieldRotation_deg += 360;
                }
                if (shieldRotation_deg > 360)
                {
                    shieldRotation_deg -= 360;
                }
            }
        }

        // Updates
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Same boundary test as the shield entity: (int)(deg / 180) changing between frames.
            if (Math.Abs((int)(ShieldRotation_Deg / 180) - (int)(previousShieldRotDeg / 180)) > 0)
            {
                MIRIZOAudioEngine.PlaySound("Robo-White Shield Spin", shieldPosition, 0.85f);
            }
            previousShieldRotDeg = ShieldRotation_Deg;

            MIRIZOStyleEngine.Persist();

            coreRotation_rad = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, Game1.Player.Center));

            if (introPhase == 0)
            {
                GameState_Playing.Camera.Shake(20, 0.95f);

                // Spawns debris every 62 ms above the room, within 160 px of its center X.
                fxTimer += elapsedTimeMilliseconds;
                if (fxTimer >= 62)
                {
                    Level_4_launch_3.MakeParticle_Debris(new Vector2(BossRoom_CenterX + Game1.RandomNumber.Next(-160, 160), BossRoom_MinY - 128), MIRIZOUtility.GetRandomVector2(170, 190) * Game1.RandomNumber.Next(8, 24), 800);
                    fxTimer = 0;
                }

                // Both parts are pinned 512 px above the room top for this phase: the core at 25%
                // of the width and the shield at 65%.
                center = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.25f), BossRoom_MinY - 512);
                shieldPosition = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.65f), BossRoom_MinY - 512);

                introTimer += elapsedTimeMilliseconds;
                // After one second, a burst of 24 debris, a stronger shake and the explosion sound
                // move on to phase 1.
                if (introTimer > 1000)
                {
                    for (int i = 0; i < 24; i++)
                    {
                        Level_4_launch_3.MakeParticle_Debris(new Vector2(BossRoom_CenterX + Game1.RandomNumber.Next(-160, 160), BossRoom_MinY - 128), MIRIZOUtility.GetRandomVector2(160, 200) * Game1.RandomNumber.Next(8, 32), 1250);
                    }

                    GameState_Playing.Camera.Shake(48, 0.95f);
                    MIRIZOAudioEngine.PlaySound("Explosion Medium", null, 0.85f);

                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 1)
            {
                // Spins 32 degrees per frame, scaled by TimeSpeed, while closing 10% of the gap to
                // room center each frame, so 300 px becomes 270. Easing alone never arrives, hence
                // the snap at 4 px.
                ShieldRotation_Deg -= 32 * MIRIZOTimeEngine.TimeSpeed;
                center = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.25f), BossRoom_MinY - 512);
                Vector2 targetPosition = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f));
                shieldPosition = Vector2.Lerp(shieldPosition, targetPosition, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                Vector2 distVect = shieldPosition - targetPosition;
                if (distVect.Length() <= 4)
                {
                    shieldPosition = targetPosition;
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 2)
            {
                ShieldRotation_Deg -= 32 * MIRIZOTimeEngine.TimeSpeed;
                introTimer += elapsedTimeMilliseconds;
                // Waits 100 ms, then bursts debris above the core's X and plays the appear sounds.
                if (introTimer > 100)
                {
                    for (int i = 0; i < 24; i++)
                    {
                        Vector2 position = Center;
                        Level_4_launch_3.MakeParticle_Debris(new Vector2(position.X + Game1.RandomNumber.Next(-128, 128), BossRoom_MinY - 128), MIRIZOUtility.GetRandomVector2(120, 160) * Game1.RandomNumber.Next(8, 32), 1250);
                    }
                    GameState_Playing.Camera.Shake(40, 0.95f);
                    MIRIZOAudioEngine.PlaySound("Explosion Medium", null, 0.85f);
                    MIRIZOAudioEngine.PlaySound("Robo-White Body Appear Intro", null, 1f,-99,true);

                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 3)
            {
                ShieldRotation_Deg -= 32 * MIRIZOTimeEngine.TimeSpeed;

                Vector2 targetPosition = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f));
                // The core closes 7.5% of its gap per frame. At 20 px the shield, not the core, is
                // snapped to the target, and the core keeps its eased position.
                center = Vector2.Lerp(center, targetPosition, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                
                if ((center - targetPosition).Length() <= 20)
                {
                    shieldPosition = targetPosition;
                    MIRIZOAudioEngine.PlaySound("Robo-White Body locked into Shield", Center, 1f, -99, true);
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 4)
            {
                ShieldRotation_Deg -= 32 * MIRIZOTimeEngine.TimeSpeed;
                // Ends on the first step that leaves the angle at 312 or more. In the downward
                // spin that means it has just wrapped past 0, e.g. 10 - 32 = -22 becomes 338.
                if (ShieldRotation_Deg >= 312)
                {
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 5)
            {
                // Eases toward 0 by 10% of the angle per frame, still decreasing, so 338 becomes
                // 304.2. At 4 or less it snaps to 0.
                ShieldRotation_Deg = MathHelper.Lerp(ShieldRotation_Deg, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                if (ShieldRotation_Deg <= 4)
                {
                    ShieldRotation_Deg = 0;
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 6)
            {
                introTimer += elapsedTimeMilliseconds;
                // After 100 ms, hands over to the real boss: the core is built at this Center with
                // the same room bounds and registered, then die(false) ends this entity without a
                // player kill.
                if (introTimer > 100)
                {
                    // Make main part
                    B_RoboWhiteCore core = MIRIZOEntityEngine.MakeGenericEntity<B_RoboWhiteCore>(Center, Vector2.Zero);
                    core.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                    MIRIZOBossEngine.GetInstance().RegisterBoss(core);

                    die(false);
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }

        protected override void die(bool killedByPlayer = true)
        {
            base.die(killedByPlayer);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The core uses an 88 px frame with origin (44, 44) and the shield a 110 px frame from
            // y 88 with origin (55, 55). Both are drawn at scale 4, so each rotates about its own
            // position.
            spriteBatch.Draw(spriteSheet, Center, new Rectangle(0 * 4, 0, 22 * 4, 22 * 4), Color.White, coreRotation_rad,
                new Vector2(44, 44), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, shieldPosition, new Rectangle(0, 22 * 4, 27 * 4 + 2, 27 * 4 + 2), Color.White, MathHelper.ToRadians(ShieldRotation_Deg),
                new Vector2(55f, 55f), 4, SpriteEffects.None, 0);
            base.Draw(spriteBatch);
        }
    }
}
