/*
 * Plays the entrance for the first ninja phase. It holds above the room, falls onto the floor with
 * a camera shake, then jumps back up. It vanishes in smoke near the top of the jump and, 750 ms
 * later, creates a B_Ninja_PI with the same room bounds, registers it and removes itself. Update
 * moves through introPhase 0 to 4, resetting introTimer on each step. Gravity is only switched on
 * for the jump phase.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_Ninja_PI_Intro : Boss
    {
        #region Fields (5) 

        private Texture2D spriteSheet;
        private int introPhase;
        private float introTimer;
        private int animFrameX;
        private int animFrameY;

        #endregion Fields 

        #region Constructors (1) 

        public B_Ninja_PI_Intro()
        {
            Width = 50;
            Height = 192;
            ignoreAllCollisions = true;
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        #endregion Constructors 

        #region Methods (5) 

        // Protected Methods (1) 

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/3_ninja");
            base.loadContent();
        }

        // Public Methods (4) 

        public override void Initialize()
        {
            introPhase = 0;
            introTimer = 0;
            base.Initialize();
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            // The start point is halfway between the room's min X and centre X, and 512 px above
            // its top. For example, a min X of 0 and a centre X of 1000 give x = 500.
            center = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_CenterX, 0.5f), BossRoom_MinY - 512);
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();
            // Cleared every frame so gravity only acts during phase 3.
            weight = 0;
            extraUpdates = 0;

            if (introPhase == 0)
            {
                // The position is reapplied every frame of phase 0, holding the ninja at the start
                // point for 250 ms.
                center = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_CenterX, 0.5f), BossRoom_MinY - 512);
                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 250)
                {
                    MIRIZOAudioEngine.PlaySound("Ninja Appear");
                    MIRIZOAudioEngine.PlaySound("Ninja Appear STEREO");

                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 1)
            {
                animFrameX = 2;
                animFrameY = 1;
                // Falls 40 px per frame at normal time speed, moving the centre directly.
                center.Y += 40 * MIRIZOTimeEngine.TimeSpeed;
                // The fall ends once the feet pass the floor (Height / 2 = 96 px). The centre is
                // snapped so the feet rest exactly on it.
                if (center.Y > BossRoom_MaxY - Height / 2)
                {
                    animFrameX = 0;
                    animFrameY = 1;
                    center.Y = BossRoom_MaxY - Height / 2;
                    MIRIZOAudioEngine.PlaySound("Ninja Charge hits ground", Center, 0.8f);

                    Game1.Camera.Shake(24, 0.975f);

                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 2)
            {
                animFrameX = 0;
                animFrameY = 1;
                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 800)
                {
                    MIRIZOAudioEngine.PlaySound("Ninja Jump", Center);
                    MIRIZOAudioEngine.PlaySound("Ninja Jump STEREO");
                    // Negative Y is upward; phase 3's weight of 2 then slows the rise.
                    velocity.Y = -24;

                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 3)
            {
                weight = 2;
                extraUpdates = 1;
                animFrameX = 2;
                animFrameY = 1;

                // The jump ends near its peak, once gravity has slowed the upward speed below 4
                // per frame at normal speed.
                if (Velocity.Y > -4 * MIRIZOTimeEngine.TimeSpeed)
                {
                    makeSmokeParticles();
                    // The smoke helper in this class makes no sound of its own, so the cue is
                    // played here.
                    MIRIZOAudioEngine.PlaySound("Ninja Smoke", Center);
                    // The next phase spawns the real boss at this parked centre.
                    center = new Vector2(-9999);
                    Velocity = Vector2.Zero;

                    introPhase++;
                    introTimer = 0;
                }
            }
            else
            {
                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 750)
                {
                    B_Ninja_PI B_Ninja_PI = MIRIZOEntityEngine.MakeGenericEntity<B_Ninja_PI>(center, Vector2.Zero);
                    B_Ninja_PI.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                    MIRIZOBossEngine.GetInstance().RegisterBoss(B_Ninja_PI);
                    die(false);
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Every phase uses the 68x90 frames starting at y = 144 and is never flipped.
            spriteBatch.Draw(spriteSheet, Center, new Rectangle(animFrameX * 68, 144 + animFrameY * 90, 68, 90), Color.White, 0, new Vector2(34, 60), 4, SpriteEffects.None, 0);
            base.Draw(spriteBatch);
        }

        #endregion Methods 

        #region Private Methods (2) 

        private void makeSmokeParticles()
        {
            makeBigSmoke(Center, Vector2.Zero);

            float a = Game1.RandomNumber.Next(0, 90);
            a = Game1.RandomNumber.Next(0, 90);
            int numToCreate = 7;
            Vector2 direction;
            for (int x = 0; x < numToCreate; ++x)
            {
                // The base direction is (0, -1), straight up; the seven puffs are then spread
                // evenly around it from a random 0 to 89 degree offset.
                direction = Vector2.Transform(new Vector2(0, 1*-1), Matrix.CreateRotationZ(MathHelper.ToRadians(a + ((360f / numToCreate) * x))));
                // Each puff is placed 16 to 79 px out and moves at 4 to 15 along its direction,
                // with vertical speed cut to 60%.
                makeBigSmoke(Center + direction * (float)Game1.RandomNumber.Next(16, 80), (direction * (float)Game1.RandomNumber.Next(4, 16)) * new Vector2(1, 0.6f));
            }
        }

        private void makeBigSmoke(Vector2 position, Vector2 velocity)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(position, velocity, 0, new Rectangle(192, 560, 26, 26), null, Color.White, 255, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0, 4, 1, Game1.RandomNumber.Next(24, 40), 5, true);
        }

        #endregion Private Methods 
    }
}
