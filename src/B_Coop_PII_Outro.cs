/*
 * A scripted, non-colliding boss that plays the Valentine exit after the semi-core fight. Update
 * steps a phase counter driven by introTimer: a wait, a glide to a point right of room centre with
 * heavy shake, a frustration pose, a drop, and a fly-off that ends in die(false) once she is above
 * the camera. Each phase picks a frame range for valentine_animateBody. A float offset, a random
 * shake and the scarf cycle are applied every frame and combined in valentine_drawCenter for Draw.
 * Initialize must create the looping cues before Update uses them, and die silences them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bleed_II;

namespace Bleed_II
{
    public class B_Coop_PII_Outro : Boss
    {
        //textures
        Texture2D spriteSheet;
        Texture2D semiCore_SpriteSheet;

        //audio
        MIRIZOAudioEngine.LoopingCue loopingCue_engine;
        MIRIZOAudioEngine.LoopingCue loopingCue_wheels;

        //Intro values
        Vector2 targetCenter = Vector2.Zero;
        float introTimer;
        int introPhase;

        //Valentine values
        float valentine_shakeIntensity;
        Vector2 valentine_shakeVector = Vector2.Zero;
        Vector2 valentine_floatOffset = Vector2.Zero;
        Vector2 valentine_targetFloatOffset = Vector2.Zero;
        float valentine_bodyAnimTimer;
        int valentine_bodyAnimFrameX;
        int valentine_bodyAnimFrameY;
        float valentine_scarfAnimTimer;
        int valentine_scarfAnimFrameX;

        public B_Coop_PII_Outro()
            : base()
        {
            // ignoreAllCollisions and the disabled entity and tile collisions mean the outro is
            // moved only by its own script.
            Width = 40;
            Height = 176;
            weight = 0;
            maxHealth = 800;
            damage = 10;
            knockback = 20;
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }

        //load content
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_coop");
            semiCore_SpriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_semiCore");
            base.loadContent();
        }

        //SetBossRoomDimensions
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // The target lies halfway between the room's centre X and its right edge, at centre Y.
            // For example, CenterX 1000 and MaxX 2000 give X 1500.
            targetCenter = new Vector2(MathHelper.Lerp((float)BossRoom_CenterX, (float)BossRoom_MaxX, 0.5f), (float)BossRoom_CenterY);
        }

        //initialize
        public override void Initialize()
        {
            // The engine and wheel loops start at zero, and Update feeds them the camera centre
            // each frame.
            loopingCue_engine = MIRIZOAudioEngine.CreateLoopingCue("Semi Core ENGINE LOOP", 0, 0);
            loopingCue_wheels = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Wheels on ground loop", 0, 0);

            base.Initialize();
            // Resetting after base.Initialize restarts the outro at phase 0 each time the boss is
            // initialised.
            introTimer = 0;
            introPhase = 0;
        }

        //SetAnimations
        public void SetAnimations(int animFrameX)
        {
            // This forces body row 1 and alternates the column between 4 and 5. Any input other
            // than 4 yields 4, so 4 gives 5, while 5 or 0 give 4.
            valentine_bodyAnimFrameY = 1;

            //keep animations consistent
            if (animFrameX == 4) { animFrameX = 5; }
            else { animFrameX = 4; }

            valentine_bodyAnimFrameX = animFrameX;
        }

        //update
        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            loopingCue_engine.Update(Game1.Camera.Center, 0, 1, 15);
            loopingCue_wheels.Update(Game1.Camera.Center, 0, 1, 15);

            //intro
            if (introPhase == 0)
            {
                // Phase 0 only holds row 1 for 500 ms without advancing the frame.
                valentine_bodyAnimFrameY = 1;
                introTimer += elapsedTimeMilliseconds;
                if(introTimer >= 500)
                {
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 1)
            {
                // Each update closes 5% of the remaining distance at TimeSpeed 1. The approach is
                // therefore asymptotic, which is why the exit test uses a 4 px tolerance and then
                // snaps to the target.
                center = Vector2.Lerp(center, targetCenter, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                introTimer += elapsedTimeMilliseconds;
                valentine_animateBody(elapsedTimeMilliseconds, 0, 1, 2);
                // Shake intensity is reset to 6 on every update of this phase, so the decay at the
                // end of Update only takes effect once the phase ends.
                valentine_shakeIntensity = 6;
                Vector2 _difference = (center - targetCenter);
                // Both conditions must hold: the glide lasts at least 1000 ms even if the target
                // is reached sooner.
                if(_difference.Length() < 4 && introTimer >= 1000)
                {
                    center = targetCenter;
                    GameState_Playing.GetInstance().FlashScreen();
                    MIRIZOAudioEngine.PlaySound("Valentine Frustration", Center);
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if(introPhase == 2)
            {
                // Frames 3 to 5 are held for 1500 ms. Because animateBody resets out-of-range
                // frames to the minimum, entering from frame 1 jumps to 3 on the next tick.
                valentine_animateBody(elapsedTimeMilliseconds, 3, 5, 2);
                introTimer += elapsedTimeMilliseconds;
                if(introTimer >= 1500)
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Frustration2", Center);
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if(introPhase == 3)
            {
                valentine_animateBody(elapsedTimeMilliseconds, 0, 1, 2);
                // This drifts toward a point 64 px below the target for 500 ms before take-off.
                center = Vector2.Lerp(center, targetCenter + new Vector2(0f, 64f), 0.05f * MIRIZOTimeEngine.TimeSpeed);
                introTimer += elapsedTimeMilliseconds;
                if(introTimer >= 500)
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Fly Off Short", Center);
                    introPhase++;
                    introTimer = 0;
                }
            }
            else
            {
                valentine_animateBody(elapsedTimeMilliseconds, 6, 6, 2);
                // The rise is 35 px per update, scaled by TimeSpeed and not by elapsed time. Once
                // the centre is 256 px above the view top, die(false) removes her without counting
                // as a player kill.
                center.Y -= 35 * MIRIZOTimeEngine.TimeSpeed;
                if(center.Y < Game1.Camera.ViewArea.Top - 256)
                {
                    die(false);
                }
            }

            //super
            base.Update(elapsedTimeMilliseconds);

            //effects
            valentine_floatOffset = Vector2.Lerp(valentine_floatOffset, valentine_targetFloatOffset, 0.05f * MIRIZOTimeEngine.TimeSpeed);
            // Whenever the float offset comes within 8 px of its target, a new random target is
            // picked, which keeps the hover wandering continuously.
            if ((valentine_floatOffset - valentine_targetFloatOffset).Length() <= 8)
            {
                valentine_targetFloatOffset = MIRIZOUtility.GetRandomVector2() * 16;
            }

            valentine_scarfAnimTimer += elapsedTimeMilliseconds;
            // The scarf advances one of six frames every 31 ms.
            if (valentine_scarfAnimTimer >= 31)
            {
                valentine_scarfAnimFrameX++;
                if (valentine_scarfAnimFrameX > 5)
                {
                    valentine_scarfAnimFrameX = 0;
                }
                valentine_scarfAnimTimer = 0;
            }

            // The shake is a random unit direction times the current intensity, which then eases
            // toward zero by 5% per update.
            valentine_shakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            valentine_shakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            valentine_shakeVector = MIRIZOUtility.SafeNormalize(valentine_shakeVector);
            valentine_shakeVector *= valentine_shakeIntensity;

            valentine_shakeIntensity = MathHelper.Lerp(valentine_shakeIntensity, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed);
        }

        //die
        protected override void die(bool killedByPlayer = true)
        {
            // Both loops are muted before base.die so they stop along with the boss.
            loopingCue_engine.Volume = 0;
            loopingCue_wheels.Volume = 0;
            base.die(killedByPlayer);
        }

        //calculated
        Vector2 valentine_drawCenter
        {
            get
            {
                // Shake, hover float and the base flinch offset are added to Center. Both the
                // scarf and body draws use this sum so they stay aligned.
                return Center + valentine_shakeVector + valentine_floatOffset + FlinchVector;
            }
        }

        //animate body
        void valentine_animateBody(float elapsedTimeMilliseconds, int minFrameX, int maxFrameX, int frameY)
        {
            valentine_bodyAnimFrameY = frameY;

            valentine_bodyAnimTimer += elapsedTimeMilliseconds;
            if (valentine_bodyAnimTimer >= 62)
            {
                valentine_bodyAnimFrameX++;
                // Any frame outside the range, including one left over from a previous phase,
                // resets to minFrameX. This lets phases switch ranges without clearing the frame.
                if (valentine_bodyAnimFrameX > maxFrameX || valentine_bodyAnimFrameX < minFrameX)
                {
                    valentine_bodyAnimFrameX = minFrameX;
                }
                valentine_bodyAnimTimer = 0;
            }
        }

        //draw
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Valentine

            //Valentine: scarf
            spriteBatch.Draw(spriteSheet,
                valentine_drawCenter,
                new Rectangle(valentine_scarfAnimFrameX * 32, 256-32, 32, 16),
                Color.White,
                0,
                new Vector2(26, 8),
                4,
                SpriteEffects.None,
                0);

            //Valentine: body
            spriteBatch.Draw(spriteSheet,
                valentine_drawCenter,
                new Rectangle(valentine_bodyAnimFrameX * 50, 44+ valentine_bodyAnimFrameY*60, 50, 60),
                Color.White,
                0,
                new Vector2(25, 30),
                4,
                SpriteEffects.None,
                0);

            // The scarf is drawn first so the body covers it. The body source is x = frameX × 50
            // and y = 44 + frameY × 60, so row 2 starts at y 164.
            base.Draw(spriteBatch);
        }
    }
}
