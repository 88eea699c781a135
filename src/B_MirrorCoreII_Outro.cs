/*
 * Plays a defeated boss's death animation as a four-phase sequence kept in outroPhase and
 * outroTimer. The boss first sinks and turns slowly, held above the room floor. Then it falls
 * under gravity until it first hits the floor. It then bounces between floor and ceiling, each
 * bounce faster, until it leaves the camera view to the left. After a short wait it sets off the
 * final explosion and removes itself. Each frame it also keeps the style meter alive, spawns
 * random explosions and winds up the shake intensity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II {
    public class B_MirrorCoreII_Outro : Boss {
        Texture2D spriteSheet;

        float rotationRad;
        float rotationSpeedRad;
        
        int outroPhase;
        float outroTimer;

        const int SHAKE_AMOUNT_MIN = 4;
        const int SHAKE_AMOUNT_MAX = 48;

        public B_MirrorCoreII_Outro() : base() {
            Width = 320;
            Height = 512;
            weight = 0;

            alwaysUpdate = true;
            invincible = true;
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        protected override void loadContent() {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/1_mirrorCore");
            base.loadContent();
        }

        public override void Initialize() {
            outroPhase = 0;
            outroTimer = 0;
            
            rotationRad = 0;
            rotationSpeedRad = 0;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds) {
            MIRIZOStyleEngine.Persist();

            extraUpdates = 1;

            if (outroPhase == 0) {
                rotationRad += MathHelper.ToRadians(1) * MIRIZOTimeEngine.TimeSpeed;
                // A fixed downward drift, not an acceleration. The check below stops the body from
                // passing the floor during these 750 ms.
                velocity.Y = 1;

                //Constrain!
                if (MaxY > BossRoom_MaxY) {
                    center.Y = BossRoom_MaxY - Height / 2;
                }

                outroTimer += elapsedTimeMilliseconds;
                if (outroTimer >= 750) {
                    outroTimer = 0;
                    outroPhase++;
                }
            }
            else if (outroPhase == 1) {
                //Gravity falling
                velocity.Y += 0.1f * MIRIZOTimeEngine.TimeSpeed;
                rotationRad += MathHelper.ToRadians(1) * MIRIZOTimeEngine.TimeSpeed;

                if (MaxY > BossRoom_MaxY) {
                    // Starts the first bounce up and to the left, with a backward spin of 12
                    // degrees per frame.
                    velocity.X = -5;
                    velocity.Y = -8;
                    Game1.Camera.Shake(SHAKE_AMOUNT_MAX, 0.95f);
                    MIRIZOAudioEngine.PlaySound("Mirror Core MK2 Death Bounce", Center);
                    rotationSpeedRad = MathHelper.ToRadians(-12);

                    outroTimer = 0;
                    outroPhase++;
                }
            }
            else if (outroPhase == 2) {
                //Bounce
                rotationRad += rotationSpeedRad * MIRIZOTimeEngine.TimeSpeed;

                // Only counts a wall hit while moving toward it, so a bounce is not undone on the
                // next frame while the body is still past the edge.
                if ((Velocity.Y < 0 && MinY < BossRoom_MinY) || (Velocity.Y > 0 && MaxY > BossRoom_MaxY)) {
                    // Each bounce speeds up the spin and the motion: X goes -5, -15, -45, and Y
                    // goes -8, 12, -18.
                    rotationSpeedRad -= MathHelper.ToRadians(2);
                    velocity.X *= 3;
                    velocity.Y *= -1.5f;
                    Game1.Camera.Shake(SHAKE_AMOUNT_MAX, 0.975f);
                    
                    MIRIZOAudioEngine.PlaySound("Mirror Core MK2 Death Bounce", Center);
                }

                // Ends once the body's right edge is 256 pixels left of the visible area.
                if (MaxX < Game1.Camera.ViewArea.Left - 256) {
                    outroTimer = 0;
                    outroPhase++;
                }
            }
            else {
                outroTimer += elapsedTimeMilliseconds;
                if (outroTimer >= 700) {
                    MIRIZOAudioEngine.PlaySound("Mirror Core MK2 DEATH EXPLOSION STEREO");
                    ((GameState_Playing)GameState_Playing.GetInstance()).FlashScreen(Color.White, 600);
                    Game1.Camera.Shake(128, 0.975f);

                    // The final explosions and metal burst are placed left of the room, where the
                    // body flew off.
                    MakeParticle_FinalExplosion(new Vector2(BossRoom_MinX - 320, BossRoom_CenterY + 256), false, 256);
                    MakeParticle_FinalExplosion(new Vector2(BossRoom_MinX - 128, BossRoom_CenterY - 256), false, 256);

                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(new Vector2(BossRoom_MinX - 256, BossRoom_CenterY), 32, 1, 40, 80, 8, SHAKE_AMOUNT_MAX, 100, 300, 1000, 1250, true, 32, 192, false);

                    alive = false;
                }
            }

            base.Update(elapsedTimeMilliseconds);

            makeParticles_RandomExplosions(elapsedTimeMilliseconds);
            // Grows by 0.5 per frame at normal time speed, never leaving the 4 to 48 range.
            ShakeIntensity = MathHelper.Clamp(ShakeIntensity + (0.5f * MIRIZOTimeEngine.TimeSpeed), SHAKE_AMOUNT_MIN, SHAKE_AMOUNT_MAX);
        }

        Vector2 core_Position {
            get {
                // The core sits 220 pixels (55 times the 4x scale) from the center, in the
                // direction of the body's rotation, and shakes with it.
                return Center + ShakeVector + Vector2.Transform(new Vector2(55, 0) * 4, Matrix.CreateRotationZ(rotationRad));
            }
        }

        public override void Draw(SpriteBatch spriteBatch) {
            spriteBatch.Draw(spriteSheet, Center + ShakeVector, new Rectangle(0, 0, 164, 160), Color.White, rotationRad, new Vector2(82, 80), 4 * 1, SpriteEffects.None, 0);
            // The core is drawn without rotation, so only its position follows the spinning body.
            spriteBatch.Draw(spriteSheet, core_Position, new Rectangle(258, 0, 40, 40), Color.White, 0, new Vector2(20, 20), 4 * 1, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
    }
}
