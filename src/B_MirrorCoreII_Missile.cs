/*
 * Drives one boss missile through three phases, chosen by missilePhase and timed by missileTimer.
 * It first slides left toward targetX, which SetBossRoomDimensions sets, and turns its nose toward
 * the nearer floor or ceiling. After a warning delay it launches and steers until it nears that
 * edge, where it blasts the edge and snaps onto it. It then runs left along the edge, leaving
 * timed explosions behind it, and removes itself past the room's left side. Speeds, delays and
 * explosion sizes are read from the difficulty engine on each use, so a difficulty change takes
 * effect mid-flight.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Bleed_II {
    public class B_MirrorCoreII_Missile : Boss{
        Texture2D spriteSheet;

        float targetX;

        float rotationRad;

        /// <summary>
        /// animTimer paces the sprite frames and fire trail, while missileTimer is reused by every
        /// phase and reset at each phase change.
        /// </summary>
        float animTimer, missileTimer;
        int missilePhase;

        int animFrameX;

        /// <summary>
        /// X position where the missile hit the floor or ceiling. Phase 2 mirrors its explosions
        /// around this point.
        /// </summary>
        int explosionOffset;

        public B_MirrorCoreII_Missile() {
            Width = 50;
            Height = 50;

            weight = 0f;
            maxHealth = 9999;
            invincible = true;
            damage = 10;
            knockback = 0;
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        public override int GetDrawOrder() {
            return 210;
        }

        protected override void loadContent() {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/1_mirrorCore");
            base.loadContent();
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY) {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            // Computed from the current Center, so the missile's position must already be set
            // before the room dimensions are given. It aims 192 pixels left of where it was
            // spawned.
            targetX = Center.X - 192;
        }

        public override void Initialize() {
            // At -90 degrees, the (0, -speed) vector used below rotates to (-speed, 0), so the
            // missile starts pointing left.
            rotationRad = MathHelper.ToRadians(-90);
            missilePhase = 0;
            missileTimer = 0;
            explosionOffset = 0;
            extraUpdates = 0;
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds) {
            int missileSpeed = MIRIZODifficultyEngine.GetValue(B_MirrorCoreII._misslSpeed);

            if (missilePhase == 0) {
                missileTimer += elapsedTimeMilliseconds;

                // Eases 15% of the remaining gap per frame at normal time speed, so the approach
                // slows as it nears the target and never lands exactly on it.
                center.X = MathHelper.Lerp(center.X, targetX, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                // The turning and launch countdown begin only once the missile is close enough,
                // while missileTimer has been counting since spawn.
                if (Math.Abs(center.X - targetX) < 64f * MIRIZOTimeEngine.TimeSpeed) {
                    if (Center.Y > BossRoom_CenterY) {
                        // Below the room's middle, the nose turns toward -202.5 degrees, which
                        // points down and a little back to the right. Above the middle it turns
                        // the other way, up to 22.5 degrees.
                        rotationRad = MathHelper.Clamp(rotationRad - MathHelper.ToRadians(0.8f) * MIRIZOTimeEngine.TimeSpeed, MathHelper.ToRadians(-202.5f), MathHelper.ToRadians(-90));
                    }
                    else {
                        rotationRad = MathHelper.Clamp(rotationRad + MathHelper.ToRadians(0.6f) * MIRIZOTimeEngine.TimeSpeed, MathHelper.ToRadians(-90), MathHelper.ToRadians(22.5f));
                    }

                    if (missileTimer > MIRIZODifficultyEngine.GetValue(B_MirrorCoreII._misslWarningTime)) {
                        velocity = Vector2.Transform(new Vector2(0, -missileSpeed), Matrix.CreateRotationZ(rotationRad));

                        missilePhase++;
                        missileTimer = 0;
                    }
                }
            }
            else if (missilePhase == 1) {
                // Keeps steering at 3 degrees per frame after launch, toward the same edge as in
                // phase 0, with wider limits of -225 and 45 degrees.
                if (Center.Y > BossRoom_CenterY) {
                    rotationRad = MathHelper.Clamp(rotationRad - MathHelper.ToRadians(3) * MIRIZOTimeEngine.TimeSpeed, MathHelper.ToRadians(-225), MathHelper.ToRadians(-90));
                }
                else {
                    rotationRad = MathHelper.Clamp(rotationRad + MathHelper.ToRadians(3) * MIRIZOTimeEngine.TimeSpeed, MathHelper.ToRadians(-90), MathHelper.ToRadians(45));
                }

                velocity = Vector2.Transform(new Vector2(0, -missileSpeed), Matrix.CreateRotationZ(rotationRad));

                // Triggers 96 pixels before the edge, so the missile never reaches the wall on its
                // own path.
                if (Center.Y - 96 < BossRoom_MinY || Center.Y + 96 > BossRoom_MaxY) {
                    EnemyBullet_Explosion bExp = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(new Vector2(Center.X, Center.Y > BossRoom_CenterY ? BossRoom_MaxY : BossRoom_MinY), Vector2.Zero);
                    bExp.SetParameters(256, 256, 10, true);
                    // Only X is set here, because phase 2 forces Y to zero every frame.
                    velocity.X = -(MIRIZODifficultyEngine.GetValue(B_MirrorCoreII._misslInitialSpeed));

                    explosionOffset = (int)Center.X;

                    if (Center.Y < BossRoom_CenterY) {
                        center.Y = BossRoom_MinY;
                        missileTimer = 0;
                    }
                    else {
                        center.Y = BossRoom_MaxY;
                        missileTimer = MIRIZODifficultyEngine.GetValue(B_MirrorCoreII._misslExplosionEvery) / 2;
                    }

                    missilePhase++;
                    missileTimer = 0;
                }
            }
            else {
                missileTimer += elapsedTimeMilliseconds;

                if (missileTimer >= MIRIZODifficultyEngine.GetValue(B_MirrorCoreII._misslExplosionEvery)) {
                    float constraintX = MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.75f);
                    // Progress from the left wall to three quarters of the way across, clamped to
                    // 0..1. With MinX 0 and MaxX 1000, constraintX is 750, so Center.X 375 gives
                    // 0.5.
                    float perc = MathHelper.Clamp((Center.X - BossRoom_MinX) / (constraintX - BossRoom_MinX), 0, 1);

                    // Explosions shrink from the maximum size near the left wall to the minimum
                    // size toward the right.
                    int explosionSize = (int)MathHelper.Lerp(MIRIZODifficultyEngine.GetValue(B_MirrorCoreII._misslExplosionSizeMax), MIRIZODifficultyEngine.GetValue(B_MirrorCoreII._misslExplosionSizeMin), perc);

                    EnemyBullet_Explosion enemyBullet;
                    enemyBullet = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(Center, Vector2.Zero);
                    enemyBullet.SetParameters(explosionSize, explosionSize, 10, true);
                    missileTimer = 0;

                    // On the right half of that span, a second explosion is placed as far to the
                    // right of the impact point as the missile now is to its left. With impact 800
                    // and Center.X 700, it lands at 900.
                    if (perc >= 0.5f) {
                        enemyBullet = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(new Vector2(explosionOffset + Math.Abs(explosionOffset - Center.X), Center.Y), Vector2.Zero);
                        enemyBullet.SetParameters(explosionSize, explosionSize, 10, true);
                    }
                }

                extraUpdates = 1;
                // With TimeSpeed 1 this multiplies velocity.X by the speed factor each frame. At
                // other time speeds, only that fraction of the change is applied.
                velocity.X += (velocity.X * MIRIZODifficultyEngine.GetValue(B_MirrorCoreII._misslSpeedFactor) - velocity.X) * MIRIZOTimeEngine.TimeSpeed;
                velocity.Y = 0;

                if (Center.X < BossRoom_MinX - 512) {
                    alive = false;
                }
            }

            base.Update(elapsedTimeMilliseconds);

            animTimer += elapsedTimeMilliseconds;

            if (animTimer >= 50) {
                animFrameX++;
                if (animFrameX > 2) {
                    animFrameX = 0;
                }
                // The trail starts 112 pixels from the center, opposite the nose, because the
                // offset is +Y while the flight vector is -Y, and it is pushed against the current
                // velocity.
                MIRIZOParticleEngine.GetInstance().Make_FireTrail(Center + Vector2.Transform(new Vector2(0, 28) * 4, Matrix.CreateRotationZ(rotationRad)), -Velocity, false, false);
                animTimer = 0;
            }
            
        }

        public void KillMe() {
            alive = false;
        }

        public override void Draw(SpriteBatch spriteBatch) {
            // Hidden from phase 2 on, so only its explosions show while it runs along the edge.
            // Frames are 32 by 64, rotated about their center and drawn at 4x.
            if (missilePhase <= 1) spriteBatch.Draw(spriteSheet, Center, new Rectangle(164 + animFrameX * 32, 96, 32, 64), Color.White, rotationRad, new Vector2(16, 32), 4 * 1, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
    }
}
