/*
 * Runs the arrival sequence for the RoboGuppy fight as a four-phase state machine in Update. Phase
 * 0 rumbles, shakes the camera and rains debris. Phase 1 spirals the body in to the room's middle.
 * Phase 2 keeps spiralling and opens the mouth, and phase 3 closes the mouth, then spawns the real
 * B_RoboGuppy at its own Center and removes itself. Each phase resets introTimer when it advances.
 * The mouth frame set in phase 2 is counted down in phase 3 and read by Draw, which renders the
 * body and the mouth strip from one sprite sheet.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_RoboGuppy_Intro : Boss
    {
        private Texture2D spriteSheet;
        /// <summary>
        /// Distance from the room's middle at which the body orbits in phases 1 and 2. It shrinks
        /// toward 0 every frame there.
        /// </summary>
        private float circleRadius = 1;

        public B_RoboGuppy_Intro()
        {
            // A 360 by 360 box that ignores collisions and tiles, so the spiralling body can pass
            // over room geometry.
            Width = 360;
            Height = 360;
            weight = 0;
            alwaysUpdate = true;
            ignoreAllCollisions = true;
            collidesWithTiles = false;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboGuppy");
            base.loadContent();
        }

        private float mouthAnimTimer;
        /// <summary>
        /// Column of the mouth strip drawn by Draw; each column is 84 px wide, and 3 is fully open.
        /// </summary>
        private int mouthFrameX;

        private float rotation_deg;
        public override void Initialize()
        {
            introTimer = 0;
            introPhase =0;
            fxTimer = 0;

            mouthAnimTimer = 0;
            mouthFrameX = 0;

            rotation_deg = 0;

            // Starting radius of 25 tiles. Phase 1 ends once the radius is 32 or less, so the
            // field initializer of 1 would end it on the first frame; Initialize must therefore
            // run first.
            circleRadius = 25 * GameState_Playing.TILE_SIZE;
            base.Initialize();
        }

        private float Rotation_Deg
        {
            get
            {
                return rotation_deg;
            }
            // Wraps by a single 360 step in either direction, e.g. -4 becomes 356. A value beyond
            // ±720 stays out of range.
            set
            {
                rotation_deg = value;
                if (rotation_deg < 0)
                {
                    rotation_deg += 360;
                }
                if (rotation_deg > 360)
                {
                    rotation_deg -= 360;
                }
            }
        }

        private float introTimer;
        private int introPhase = 0;
        private float fxTimer;
        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            if (introPhase == 0)
            {
                // introTimer is only 0 or less on entry to phase 0, before any elapsed time is
                // added, so the long rumble plays once.
                if (introTimer <= 0)
                {
                    introTimer = 0;
                    MIRIZOAudioEngine.PlaySound("Rumble Rock Long");
                }

                GameState_Playing.Camera.Shake(20, 0.95f);

                fxTimer += elapsedTimeMilliseconds;

                // 1000/16 is integer division, giving 62. A debris particle drops about every 62
                // ms, and resetting to 0 discards any overshoot.
                if (fxTimer >= 1000/16) 
                {
                    // Debris spawns 128 px above the room top at MinX plus 0..319; Next's upper
                    // bound is exclusive, so the speed factor is 12..31.
                    Level_4_launch_3.MakeParticle_Debris(
                        new Vector2(BossRoom_MinX + Game1.RandomNumber.Next(0, 320), BossRoom_MinY - 128),
                        MIRIZOUtility.GetRandomVector2(115, 155) * Game1.RandomNumber.Next(12, 32), 800
                    );
                    fxTimer = 0;
                }

                introTimer += elapsedTimeMilliseconds;
                // After 1.5 s of rumbling, a burst of 32 debris pieces over the middle band
                // MinX+64..255 and a stronger shake mark the entrance.
                if (introTimer > 1500)
                {

                    MIRIZOAudioEngine.PlaySound("Explosion Medium", null, 0.9f);
                    MIRIZOAudioEngine.PlaySound("Robo-Guppy Appear", null, 1, -99, true);

                    for (int i = 0; i < 32; ++i)
                    {
                        Level_4_launch_3.MakeParticle_Debris(
                            new Vector2(BossRoom_MinX + Game1.RandomNumber.Next(64, 256), BossRoom_MinY - 128),
                            MIRIZOUtility.GetRandomVector2(105, 165) * Game1.RandomNumber.Next(12, 32), 1250
                        );
                    }
                    
                    GameState_Playing.Camera.Shake(64, 0.95f);

                    ++introPhase;
                    introTimer = 0;
                }
            }
            else if (introPhase == 1)
            {
                // The angle steps 4 per update scaled by TimeSpeed rather than by elapsed
                // milliseconds, so the spin rate follows frame count.
                rotation_deg -= 4 * MIRIZOTimeEngine.TimeSpeed;
                // Each frame keeps 96.8% of the radius. For example, a radius of 800 becomes 774.4
                // after one frame and needs about 99 frames to reach 32.
                circleRadius = MathHelper.Lerp(circleRadius, 0, 0.032f); 
                // The room midpoint plus (0, -radius) rotated by the angle; at 0° the body sits
                // directly above the middle on screen.
                center = Vector2.Lerp(
                    new Vector2(BossRoom_MinX, BossRoom_MinY),
                    new Vector2(BossRoom_MaxX, BossRoom_MaxY),
                    0.5f) + Vector2.Transform(new Vector2(0, -circleRadius), Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg)));

                if (circleRadius <= 32)
                {
                    ++introPhase;
                    introTimer = 0;
                }
            } else if (introPhase == 2) //open mouth
            {
                // Phase 2 repeats phase 1's spiral for 300 ms while the mouth opens.
                rotation_deg -= 4 * MIRIZOTimeEngine.TimeSpeed;
                circleRadius = MathHelper.Lerp(circleRadius, 0, 0.032f); 
                center = Vector2.Lerp(
                    new Vector2(BossRoom_MinX, BossRoom_MinY),
                    new Vector2(BossRoom_MaxX, BossRoom_MaxY),
                    0.5f) + Vector2.Transform(new Vector2(0, -circleRadius), Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg)));

                introTimer += elapsedTimeMilliseconds;

                if (introTimer >= 300)
                {
                    MIRIZOAudioEngine.PlaySound("Robo-Guppy Appear Mouth", Center,1,-99,true);
                    mouthFrameX = 3;
                    // -1000/1.25 is -800, so phase 3 waits 850 ms before the first close step at
                    // 50 ms. The remaining three steps bring the mouth shut at about 950 ms,
                    // before the 1500 ms spawn.
                    mouthAnimTimer = -1000 / 1.25f;
                    ++introPhase;
                    introTimer = 0;
                }
            } else if (introPhase == 3)
            {
                // introTimer is exactly 0 only on the first frame of phase 3. Setting it to 1
                // makes the big shake fire once.
                if (introTimer == 0)
                {
                    GameState_Playing.Camera.Shake(64, 0.98f);
                    introTimer = 1;
                }
                
                introTimer += elapsedTimeMilliseconds;
                
                if (introTimer >= 1500)
                {
                    // The real boss takes over at this body's Center with the same room bounds.
                    // die(false) removes the intro without counting it as a player kill.
                    B_RoboGuppy roboGuppy = MIRIZOEntityEngine.MakeGenericEntity<B_RoboGuppy>(Center, Vector2.Zero);
                    roboGuppy.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                    MIRIZOBossEngine.GetInstance().RegisterBoss(roboGuppy);
                    
                    die(false);
                }

                mouthAnimTimer += elapsedTimeMilliseconds;
                if (mouthAnimTimer > 1000/20f)
                {
                    --mouthFrameX;
                    // Clamps at 0 so the mouth stays closed.
                    if (mouthFrameX <= 0) mouthFrameX = 0;
                    mouthAnimTimer = 0;
                }
            }
            
            base.Update(elapsedTimeMilliseconds);
        }

        protected override void die(bool killedByPlayer = true)
        {
            base.die(killedByPlayer);
        }

        private float Scale
        {
            get
            {
                return 4;
            }
        }

        private Vector2 MouthPosition
        {
            get
            {
                // Scale/4 is 1, so the mouth sits 68 px below Center.
                return Center + new Vector2(0, 68) * (Scale/4);
            }
        }
        
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The 160 by 160 body frame uses its centre (80, 80) as origin, so at scale 4 it draws
            // as a 640 px square centred on Center; the mouth strip at row 160 is centred the same
            // way.
            spriteBatch.Draw(spriteSheet, Center, 
                new Rectangle (0, 0, 160, 160), 
                Color.White, 0, new Vector2 (80, 80), Scale, SpriteEffects.None, 0);
            spriteBatch.Draw (spriteSheet, MouthPosition, 
                new Rectangle (mouthFrameX * 84, 160, 84, 30), 
                Color.White, 0, new Vector2 (42, 15), Scale, SpriteEffects.None, 0);
            
            base.Draw(spriteBatch);
        }
    }
}
