/*
 * Plays Rival's defeat as a sequence of phases stepped by Update. SetAnimations sets his facing
 * and launches him upward. Phase 0 spins him in the air until he lands. Phase 1 slides him toward
 * a stop on frame 0 for 400 ms. Phase 2 plays the next frames and ends in a second impact. The
 * last phase holds the final frame. IsFinished reports when that last phase is reached, and Draw
 * picks the rotated or the animated sprite from the current phase.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#pragma warning disable 1591

namespace Bleed_II {
    /// <summary>
    /// Rival's defeat sequence.
    /// </summary>
    public class B_Rival_Outro : Boss {

        public B_Rival_Outro() : base() {
            Width = 40;
            Height = 160;
            weight = 3;

            maxHealth = 9999;

            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = true;
            ignoreAllCollisions = true;
        }

        protected override void loadContent() {
            spriteSheet = Game1.Instance.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Bosses/7_rival");

            base.loadContent();
        }

        /// <summary>
        /// Launches the body up and backward: facing right gives a velocity of (-12, -20), and
        /// facing left gives (12, -20). Within 288 pixels of a room wall, the facing is forced so
        /// the launch carries him away from that wall.
        /// </summary>
        public void SetAnimations(bool _isFacingRight) {
            isFacingRight = _isFacingRight;

            //If too close to wall, force him to face opposite way
            if (Center.X < BossRoom_MinX + 72 * 4) { isFacingRight = false; }
            if (Center.X > BossRoom_MaxX - 72 * 4) { isFacingRight = true; }


            velocity.X = -12;
            velocity.Y = -20;

            if (!isFacingRight) {
                velocity.X *= -1;
            }

        }

        /// <summary>
        /// True from phase 3 onward, which begins once phase 2 plays its second impact.
        /// </summary>
        public bool IsFinished {
            get {
                if (outroPhase <= 2) { return false; }
                return true;
            }
        }

        float outroTimer;
        int outroPhase;

        float rotationRad;

        float animTimer;
        int animFrameX;

        public override void Initialize() {

            outroTimer = 0;
            outroPhase = 0;
            rotationRad = 0;

            animTimer = 0;
            animFrameX = 0;

            base.Initialize();
        }

        bool isFacingRight = true;

        public override void Update(float elapsedTimeMilliseconds) {
            MIRIZOStyleEngine.Persist();
            if (outroPhase == 0) {
                //Spin
                animTimer += elapsedTimeMilliseconds;
                // Rotates 30 degrees every 15 ms, one full turn per 180 ms. The direction depends
                // on the facing.
                if (animTimer >= 5 * 3) {
                    if (isFacingRight) {
                        rotationRad -= MathHelper.ToRadians(30);
                    }
                    else {
                        rotationRad += MathHelper.ToRadians(30);
                    }
                    animTimer = 0;
                }

                // Landing plays the first impact effects and moves to phase 1. From then on Draw
                // ignores rotationRad.
                if (OnGround) {
                    Game1.Camera.Shake(25, 0.95f);
                    MIRIZOAudioEngine.PlaySound("Rival Get Hit", Center, 1, -99);
                    Player.PlayEnvironmentalSound_Land(Center, 1);
                    var xPos = Center.X;
                    B_Rival.MakeLandingDust(new Vector2(xPos, MaxY));

                    animFrameX = 0;
                    animTimer = 0;

                    outroPhase++;
                    outroTimer = 0;
                }
            }
            else if (outroPhase == 1) {
                // At normal time speed, horizontal speed loses 7.5% toward zero on each update: 12
                // becomes 11.1, then about 10.27.
                velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.075f * MIRIZOTimeEngine.TimeSpeed);

                animFrameX = 0;
                animTimer = 0;

                outroTimer += elapsedTimeMilliseconds;
                // Holds frame 0 for 400 ms while he slides.
                if (outroTimer >= 100f * 4) {
                    outroPhase++;
                    outroTimer = 0;
                }
            }
            else if (outroPhase == 2) {
                velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.075f * MIRIZOTimeEngine.TimeSpeed);

                animTimer += elapsedTimeMilliseconds;
                // Advances one frame every 41 ms. Reaching frame 3 plays the second, weaker shake
                // and moves to the final phase.
                if (animTimer >= 41) {
                    animFrameX++;
                    animTimer = 0;
                }
                if (animFrameX >= 3) {
                    Game1.Camera.Shake(15, 0.925f);
                    MIRIZOAudioEngine.PlaySound("Rival Get Hit", Center, 1, -99);
                    Player.PlayEnvironmentalSound_Land(Center, 1);
                    outroPhase++;
                    outroTimer = 0;
                }
            }
            else {
                velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.075f * MIRIZOTimeEngine.TimeSpeed);

                // The final phase holds frame 3 and keeps slowing him.
                animFrameX = 3;

            }
            base.Update(elapsedTimeMilliseconds);

            // Stops horizontal motion once he is within 256 pixels of the wall he is sliding
            // toward.
            if (Velocity.X < 0 && Center.X < BossRoom_MinX + 64 * 4) { velocity.X = 0; }
            if (Velocity.X > 0 && Center.X > BossRoom_MaxX - 64 * 4) { velocity.X = 0; }
        }

        Texture2D spriteSheet;

        SpriteEffects spriteEffects {
            get {
                if (isFacingRight) { return SpriteEffects.None; }
                return SpriteEffects.FlipHorizontally;
            }
        }

        public override void Draw(SpriteBatch spriteBatch) {
            // The airborne phase draws the rotated sprite from the sheet's left edge. Later phases
            // pick x = 128 + animFrameX × 64, unrotated, so frame 3 reads from x = 320.
            if (outroPhase == 0) {
                spriteBatch.Draw(spriteSheet,
                                 Center,
                                 new Rectangle(0, 370, 64, 62),
                                 Color.White,
                                 rotationRad,
                                 new Vector2(32, 31),
                                 4,
                                 spriteEffects,
                                 0);
            }
            else {
                spriteBatch.Draw(spriteSheet,
                                 Center,
                                 new Rectangle(
                                     32 * 4 + animFrameX * 16 * 4,
                                     370,
                                     64, 62),
                                 Color.White,
                                 0,
                                 new Vector2(32, 31),
                                 4,
                                 spriteEffects,
                                 0);
            }
            base.Draw(spriteBatch);
        }

    }
}
