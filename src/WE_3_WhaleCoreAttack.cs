/*
 * A two-phase strike that first flies off screen and then comes back onto a target enemy. In
 * missile mode it moves left until it is 800 pixels past the camera view's left edge. It then
 * tracks the target's Y and moves right until it is 64 pixels short of the target, where it
 * explodes with sound and camera shake. Otherwise it rises until it is 1200 pixels above the
 * view's top. It then tracks the target's X and drops until it is 192 pixels above the target,
 * where it calls Boss.MakeParticle_FinalExplosion at the target's center. Initialize resets the
 * mode to missile and clears the target, so SetTarget and SetAttackType have to be called after
 * it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Steamworks;

namespace Bleed_II {
    public class WE_3_WhaleCoreAttack : WorldEntity {

        private Texture2D spriteSheet;
        private bool isMissile = true;
        private Enemy target;
        private bool targetAcquired;
        private float animTimer;
        private int animFrame;

        public WE_3_WhaleCoreAttack() : base() {
            this.Width = 128;
            this.Height = 128;
            this.alwaysUpdate = true;
            this.ignoreAllCollisions = true;
        }


        protected override void loadContent() {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_whaleCore");
            base.loadContent();
        }


        public void SetTarget(Enemy target) {
            this.target = target;
        }


        public void SetAttackType(bool isMissile) {
            this.isMissile = isMissile;
        }


        public override void Initialize() {
            this.target = null;
            this.targetAcquired = false;
            this.isMissile = true;
            base.Initialize();
        }


        /// <summary>
        /// Position changes by a fixed amount per update, scaled by TimeSpeed rather than by
        /// elapsedTimeMilliseconds. The step is 64 on the way out and 96 on the way back.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds) {
            if (!this.targetAcquired) {
                if (this.isMissile) {
                    this.center.X -= 64f * MIRIZOTimeEngine.TimeSpeed;
                    if (this.center.X < Game1.Camera.ViewArea.Left - 800) {
                        this.targetAcquired = true;
                    }
                }
                else {
                    this.center.Y -= 64f * MIRIZOTimeEngine.TimeSpeed;
                    if (this.center.Y < Game1.Camera.ViewArea.Top - 1200) {
                        this.targetAcquired = true;
                    }
                }
            }
            else { //target acquired
                // A missing or dead target ends the strike with no explosion. This check also
                // keeps die, which reads target.Center in the non-missile branch, from seeing a
                // null target.
                if (this.target == null || !this.target.Alive) {
                    this.alive = false;
                    return;
                }
                if (this.isMissile) {
                    this.center.Y = this.target.Center.Y;
                    this.center.X += 96f * MIRIZOTimeEngine.TimeSpeed;

                    if (this.center.X > this.target.Center.X - 64f) {
                        this.die();
                    }
                }
                else {
                    this.center.X = this.target.Center.X;
                    this.center.Y += 96f * MIRIZOTimeEngine.TimeSpeed;

                    if (this.center.Y > this.target.Center.Y - 192f) {
                        this.die();
                    }
                }
            }

            base.Update(elapsedTimeMilliseconds);

            //animation
            this.animTimer += elapsedTimeMilliseconds;
            // Every 31 ms the frame steps through 0, 1 and 2 and then wraps. The timer is reset to
            // zero, so any time past 31 ms is dropped rather than carried over.
            const float animTime = 31f;
            if (this.animTimer >= animTime) {
                this.animFrame++;
                if (animFrame > 2) { animFrame = 0; }

                // On each frame step, non-missile strikes leave a fire trail at a random X within
                // 96 of center. When Velocity.Y is positive it spawns 160 pixels above and is
                // pushed up; otherwise it spawns 160 below and is pushed down. Missiles leave a
                // trail only on the return leg, 128 pixels behind.
                if (!this.isMissile) {
                    if (this.Velocity.Y > 0) {
                        MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(this.Center.X + Game1.RandomNumber.Next(-96, 96),
                       this.Center.Y - 160), new Vector2(0f, -16f), true, true);
                    }
                    else {
                        MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(this.Center.X + Game1.RandomNumber.Next(-96, 96),
                       this.Center.Y + 160), new Vector2(0f, 16f), true, true);
                    }
                }
                else {
                    if (this.targetAcquired) {
                        MIRIZOParticleEngine.GetInstance().Make_FireTrail(this.Center + new Vector2(-128f, 0f), new Vector2(-16f, 0f), true, true);
                    }
                }

                this.animTimer = 0f;
            }
        }


        private void die() {
            if (this.isMissile) {
                MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(this.Center);
                MIRIZOParticleEngine.GetInstance().Make_Explosion(this.Center + MIRIZOUtility.GetRandomVector2() * 64f, 7, 6f, false);
                Game1.Camera.Shake(20f, 0.95f);
            }
            else {
                Boss.MakeParticle_FinalExplosion(this.target.Center, false, 256, true, 0f, true, false);
            }
            this.alive = false;
        }


        /// <summary>
        /// Missiles are turned -90 degrees on the way out and 90 degrees on the way back. The other
        /// type is turned 180 degrees while rising and 0 while falling.
        /// </summary>
        private float rotationRad {
            get {
                if (this.isMissile) {
                    if (!this.targetAcquired) {
                        return MathHelper.ToRadians(-90f);
                    }
                    else {
                        return MathHelper.ToRadians(90f);
                    }
                }
                else {
                    if (!this.targetAcquired) {
                        return MathHelper.ToRadians(180f);
                    }
                    else {
                        return 0f;
                    }
                }
            }
        }
        public override void Draw(SpriteBatch spriteBatch) {
            // Missile frames are 30 by 64 cells stacked down one column, so frame 2 reads from y
            // 128. The other type uses 70 by 104 cells placed side by side from x 264. Both are
            // drawn at 4x.
            if (this.isMissile) {
                spriteBatch.Draw(this.spriteSheet, this.Center, new Rectangle(506, this.animFrame * 64,
                    30, 64), Color.White,
               this.rotationRad, new Vector2(15, 32), 4, SpriteEffects.None, 0);
            }
            else {
                spriteBatch.Draw(this.spriteSheet, this.Center, new Rectangle(264 + animFrame * 70, 116,
                    70, 104), Color.White,
               this.rotationRad, new Vector2(35, 49), 4, SpriteEffects.None, 0);
            }
            base.Draw(spriteBatch);
        }

    }
}
