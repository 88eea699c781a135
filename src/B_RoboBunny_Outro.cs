/*
 * Plays the boss's closing sequence: every Update spawns sparks and random explosions, jitters the
 * drawn side piece, and steps outroPhase through four stages. Phase 0 waits and plays a sound.
 * Phase 1 eases the piece to a fixed spot near the room's floor. Phase 2 pauses. Phase 3 drops the
 * spinning shuttle sprite from above the room, and when it reaches the floor line, fires metal
 * bursts and a final explosion and sets alive to false. The shuttle here is only a sprite drawn at
 * shuttlePosition, not an entity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II {
    public class B_RoboBunny_Outro : Boss {

        private Texture2D spriteSheet;
        private float outroTimer;
        private float fxTimer;
        private int outroPhase; // 0) Magnet sound, 1) Part moves into place, 2) Short pause, 3) Shuttle drops.
        private float shuttleRotation_Deg;
        private Vector2 shakeOffset = Vector2.Zero;
        private Vector2 particleDirection = Vector2.Zero;
        /// <summary>
        /// Starts far off-screen so the shuttle stays unseen until phase 1 parks it above the room;
        /// Initialize resets it for the same reason.
        /// </summary>
        private Vector2 shuttlePosition = new Vector2(-9999);

        public B_RoboBunny_Outro()
            : base() {
            Width = 80;
            Height = 80;
            weight = 0f;
            alwaysUpdate = true;
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        protected override void loadContent() {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboBunny");
            base.loadContent();
        }

        public override void Initialize() {
            // Resetting the timers, phase and velocity lets a reused instance replay the sequence
            // from phase 0.
            shuttlePosition = new Vector2(-9999);
            fxTimer = 0f;
            outroTimer = 0f;
            outroPhase = 0;
            Velocity = Vector2.Zero;
            base.Initialize();
        }

        private float ShuttleRotation_Deg {
            get { return shuttleRotation_Deg; }
            set {
                shuttleRotation_Deg = value;
                // Wraps with a single add or subtract, which is enough for the 5-degree steps used
                // here: 2 - 5 = -3 becomes 357. A value of exactly 360 is kept as is.
                if (shuttleRotation_Deg > 360)
                    shuttleRotation_Deg -= 360;
                if (shuttleRotation_Deg < 0)
                    shuttleRotation_Deg += 360;
            }
        }

        public override void Update(float elapsedTimeMilliseconds) {

            MIRIZOStyleEngine.Persist();

            // The shuttle spins every update, and its X is held at the room's horizontal middle
            // even before it is shown.
            ShuttleRotation_Deg -= 5f * MIRIZOTimeEngine.TimeSpeed;
            shuttlePosition.X = MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f);

            shakeOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
            shakeOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            // A new random direction is picked each update, with a length of 4 to 7 pixels because
            // Next excludes its upper bound. Draw adds it to the side piece, so the piece jitters.
            shakeOffset = MIRIZOUtility.SafeNormalize(shakeOffset) * (float)Game1.RandomNumber.Next(4, 8);

            // The big show.
            fxTimer += elapsedTimeMilliseconds;
            // Every 62 ms, one spark spawns 96 to 159 pixels out from Center along a random
            // direction, moving further outward at 10 to 19 and rotated to face that way.
            if (fxTimer >= 62f) {
                fxTimer = 0;

                particleDirection = MIRIZOUtility.GetRandomVector2();
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + particleDirection * (float)Game1.RandomNumber.Next(96, 160),
                                                                     particleDirection * (float)Game1.RandomNumber.Next(10, 20),
                                                                     0,
                                                                     new Rectangle(234, 0, 6, 17),
                                                                     new Vector2(2, 2),
                                                                     Color.White,
                                                                     255,
                                                                     0,
                                                                     MIRIZOUtility.Vector2ToRadians(particleDirection),
                                                                     0,
                                                                     4,
                                                                     1,
                                                                     (int)Game1.RandomNumber.Next(20, 40),
                                                                     3,
                                                                     true,
                                                                     0,
                                                                     -1,
                                                                     false,
                                                                     false);
            }

            // This makes the boom-boom appear.
            makeParticles_RandomExplosions(elapsedTimeMilliseconds, -9999, -9999, -9999, -9999, "Explosion Small");

            // The cool bits
            if (outroPhase == 0) {
                outroTimer += elapsedTimeMilliseconds;
                // After 100 ms the magnet sound plays once, and outroTimer is zeroed for the next
                // phase.
                if (outroTimer >= 100f) {
                    MIRIZOAudioEngine.PlaySound("Robo-Bunny Magnet Spark", Center, 1f, -99f, true);
                    outroTimer = 0;
                    outroPhase++;
                }
            } else if (outroPhase == 1) {
                // Parks the shuttle 800 pixels above the room's top edge, ready for the drop in
                // phase 3.
                shuttlePosition.Y = BossRoom_MinY - 800;
                Vector2 finalPos = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f), BossRoom_MaxY - 192);
                
                // Moves 5% of the remaining distance per update at TimeSpeed 1, so it slows as it
                // nears. From 500 pixels away it takes about 122 updates to get within 1 pixel,
                // because 500 × 0.95^122 is just under 1.
                center = Vector2.Lerp(center, finalPos, 0.05f * MIRIZOTimeEngine.TimeSpeed);

                // The lerp alone would keep shrinking the gap without ever closing it. The 1-pixel
                // test ends the ease, and the snap puts the piece exactly on finalPos.
                if ((center - finalPos).Length() < 1) {
                    MIRIZOAudioEngine.PlaySound("Robo-Bunny Big Part Drop", Center, 1f, -99f, true);
                    center = finalPos;
                    outroPhase++;
                    outroTimer = 0;
                }
            } else if (outroPhase == 2) {
                shuttlePosition.Y = BossRoom_MinY - 800;
                outroTimer += elapsedTimeMilliseconds;
                // 2500 / 50 makes this a 50 ms pause.
                if (outroTimer >= 2500d / 50d) {
                    outroTimer = 0;
                    outroPhase++;
                }
            } else { 
                // else if outroPhase == 3.
                shuttlePosition.Y += 64f * MIRIZOTimeEngine.TimeSpeed;
                // Fires on the first update where the shuttle's centre plus 160 reaches
                // BossRoom_MaxY. The bursts and the final explosion appear at the piece's Center,
                // not at the shuttle.
                if (shuttlePosition.Y + 160 >= BossRoom_MaxY) {
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(Center, 16, 3, -60, 60, 20, 32, 0, 125, 500, 1000, true, 64, 320, false);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(Center, 16, 3, -60, 60, 8, 20, 0, 125, 300, 600, true, 64, 320, false);
                    MakeParticle_FinalExplosion(Center, true, 256, true, 0f, true, false);
                    alive = false;
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// The side piece is drawn first, so the shuttle sprite is layered over it. Both use scale
        /// 4 and rotate about the centre of their source rectangle.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch) {

            // Left Side.
            spriteBatch.Draw(spriteSheet,
                             Center + shakeOffset,
                             new Rectangle(384, 0, 48, 84),
                             Color.White,
                             0,
                             new Vector2(48 / 2, 84 / 2),
                             4,
                             SpriteEffects.None,
                             0);

            // Shuttle.
            spriteBatch.Draw(spriteSheet,
                 shuttlePosition,
                 new Rectangle(0, 192, 256, 128),
                 Color.White,
                 MathHelper.ToRadians(ShuttleRotation_Deg),
                 new Vector2(256 / 2, 128 / 2),
                 4,
                 SpriteEffects.None,
                 0f);


            base.Draw(spriteBatch);
        }

    }
}
