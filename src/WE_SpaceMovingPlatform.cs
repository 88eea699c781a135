/*
 * A platform that rests at its start position until either player's center enters its trigger
 * area. It then shakes through a 500 ms warning and slides to its triggered position, playing a
 * lock-in sound once when it settles. It removes generic enemy bullets that hit it and ignores all
 * other entities for collision. SetParameters sets the path and trigger area and derives a
 * direction, but that direction only decides which way the platform shakes and how its frame is
 * drawn, not the path it takes. Its normal Draw is empty, so it appears only through DrawSpecial,
 * which needs a sprite sheet passed in.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Steamworks;

namespace Bleed_II {
    public class WE_SpaceMovingPlatform : WorldEntity {

        private enum MoveDirection {
            Up, Down, Left, Right
        }

        private bool isTriggered;
        private bool playedSound;
        /// <summary>
        /// Both positions default to zero, so an Initialize that runs before SetParameters
        /// teleports the platform to the origin.
        /// </summary>
        private Vector2 startPosition = Vector2.Zero;
        private Vector2 triggeredPosition = Vector2.Zero;
        private int moveSpeed = 8;
        /// <summary>
        /// An empty rectangle contains no point, so the platform never triggers until SetParameters
        /// supplies an area.
        /// </summary>
        private Rectangle triggerArea = new Rectangle();
        private MoveDirection moveDirection;
        private float moveWarnTimer;
        /// <summary>
        /// The warning time, in milliseconds, counted down before the platform starts moving.
        /// </summary>
        private int MOVE_WARN_TIME {
            get { return 500; }
        }

        //Shaking
        private Vector2 shakeVector = Vector2.Zero;
        private Vector2 desiredShakeVector = Vector2.Zero;
        private float shakeIntensity;


        public WE_SpaceMovingPlatform() : base() {
            this.Width = 128;
            this.Height = 128;
            this.alwaysUpdate = true;
            this.collidesWithEntities = true;
            this.blocksPlayer = true;
            this.blocksBigShots = true;
            this.wallJumpable = true;
            this.isInvincible = true;
        }


        /// <summary>
        /// True only once the platform is triggered and while its step length is above 1, the same
        /// threshold at which Update plays the lock-in sound.
        /// </summary>
        public bool IsMoving {
            get {
                if (this.isTriggered) {
                    if (this.Velocity.Length() > 1) { return true; }
                }
                return false;
            }
        }


        /// <summary>
        /// The platform is teleported back to the start before base.Initialize runs, and the shake
        /// is cleared after it.
        /// </summary>
        public override void Initialize() {
            this.Teleport(this.startPosition);
            this.isTriggered = false;
            this.playedSound = false;
            this.moveWarnTimer = 0f;
            base.Initialize();

            this.shakeVector = Vector2.Zero;
            this.shakeIntensity = 0f;
        }


        public void OverrideDirection(int direction) {
            // Values outside 0 to 3 are clamped, so 7 becomes 3 (Right) and -2 becomes 0 (Up). The
            // mapping follows the order of the enum declaration.
            direction = (int)MathHelper.Clamp(direction, 0, 3);
            this.moveDirection = (MoveDirection)direction;
        }


        public void SetParameters(Vector2 startPosition, Vector2 triggeredPosition, int moveSpeed, Rectangle triggerArea) {
            this.startPosition = startPosition;
            this.triggeredPosition = triggeredPosition;
            this.moveSpeed = moveSpeed;
            this.triggerArea = triggerArea;

            // A vertical difference wins over a horizontal one. A start of (0, 0) with a target of
            // (100, 50) gives Down, and equal positions fall through to Left.
            if (triggeredPosition.Y > startPosition.Y) {
                this.moveDirection = MoveDirection.Down;
            }
            else if (triggeredPosition.Y < startPosition.Y) {
                this.moveDirection = MoveDirection.Up;
            }
            else if (triggeredPosition.X > startPosition.X) {
                this.moveDirection = MoveDirection.Right;
            }
            else {
                this.moveDirection = MoveDirection.Left;
            }
            this.Teleport(startPosition);
            this.isTriggered = false;
            this.moveWarnTimer = 0f;

            // Each call adds another 6 pixels to Height, so calling it twice grows the platform by
            // 12.
            this.Height += 6;
        }


        public override void Update(float elapsedTimeMilliseconds) {
            if (this.isTriggered) {
                if (this.moveWarnTimer <= 0f) {
                    // Each step covers 8% of the remaining distance, capped at moveSpeed. With a
                    // speed of 8, a target 300 away gives 24, which is cut to 8, and one 50 away
                    // gives 4. The platform therefore travels at full speed until it is within 100
                    // pixels and then eases in.
                    this.Velocity = Vector2.Lerp(this.Center, this.triggeredPosition, 0.08f) - this.Center;
                    if (this.Velocity.Length() > this.moveSpeed) {
                        this.Velocity = MIRIZOUtility.SafeNormalize(this.Velocity) * this.moveSpeed;
                    }

                    // The step falls to 1 or less once the platform is within about 12.5 pixels.
                    // playedSound keeps the sound to a single play per trigger.
                    if (this.Velocity.Length() <= 1f && !this.playedSound) {
                        MIRIZOAudioEngine.PlaySound("Platform lock into place", this.Center, 1f, -99f, true);
                        this.playedSound = true;
                    }
                }
                else {
                    // The shake intensity is held at 16 while the warning runs, so it only starts
                    // to decay after the platform begins moving.
                    this.moveWarnTimer -= elapsedTimeMilliseconds;
                    this.shakeIntensity = 16;
                }
            }
            else {
                // Only player centers are tested. The platform does not move on the update that
                // triggers it, because movement waits for the warning timer.
                if (this.triggerArea.Contains((int)Game1.Player.Center.X, (int)Game1.Player.Center.Y) ||
                    (Game1.IsCoop && this.triggerArea.Contains((int)Game1.PlayerTwo.Center.X, (int)Game1.PlayerTwo.Center.Y))) {
                    this.isTriggered = true;
                    this.moveWarnTimer = this.MOVE_WARN_TIME;
                }
            }

            base.Update(elapsedTimeMilliseconds);


            // Each update picks a random offset per axis, zeroes the axis across the movement
            // direction, and scales the result by intensity. The shake vector then moves 80% of
            // the way toward that offset, and intensity loses 10% per update. For example, with
            // TimeSpeed 1 an intensity of 16 falls to about 5.6 after 10 updates.
            this.desiredShakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            this.desiredShakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            if (this.moveDirection == MoveDirection.Up || this.moveDirection == MoveDirection.Down) {
                this.desiredShakeVector.X = 0f;
            }
            if (this.moveDirection == MoveDirection.Left || this.moveDirection == MoveDirection.Right) {
                this.desiredShakeVector.Y = 0f;
            }
            this.desiredShakeVector = this.desiredShakeVector * this.shakeIntensity;
            this.shakeVector = Vector2.Lerp(this.shakeVector, this.desiredShakeVector, 0.8f * MIRIZOTimeEngine.TimeSpeed);
            this.shakeIntensity = MathHelper.Lerp(this.shakeIntensity, 0f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
        }


        public void KillMe() {
            this.alive = false;
        }

        /// <summary>
        /// Only generic enemy bullets are considered for collisions, and for those the base rules
        /// still decide.
        /// </summary>
        protected override bool isRelevant(Entity entity) {
            if (entity is EnemyBullet_Generic) {
                return base.isRelevant(entity);
            }
            else {
                return false;
            }
        }

        protected override void onCollision(Entity other, Vector2 adjVector) {
            if (other is EnemyBullet_Generic) {
                ((EnemyBullet_Generic)other).KillMe();
            }

            base.onCollision(other, adjVector);
        }

        public override void Draw(SpriteBatch spriteBatch) {
        }


        private Vector2 drawPosition {
            get {
                return this.Center + this.shakeVector;
            }
        }
        public void DrawSpecial(SpriteBatch spriteBatch, Texture2D spriteSheet) {
            // A 2 by 2 source scaled by half the width and half the height fills exactly Width by
            // Height around the shaken center.
            spriteBatch.Draw(spriteSheet, this.drawPosition, new Rectangle(410, 924, 2, 2), Color.White,
                0f, new Vector2(1, 1), new Vector2(this.Width, this.Height) * 0.5f, SpriteEffects.None, 0);
            // Edge strips come from a 2 by 34 source scaled to the full side length and 136 thick,
            // and sit 64 pixels inside each side. The strip on the side opposite the movement
            // direction is skipped, so moving Down leaves out the top strip.
            if (this.moveDirection != MoveDirection.Down) {
                spriteBatch.Draw(spriteSheet, new Vector2(this.drawPosition.X, this.MinY + this.shakeVector.Y + 64f), new Rectangle(400, 922, 2, 34), Color.White,
                    0f, new Vector2(1, 17), new Vector2(this.Width / 2f, 4), SpriteEffects.None, 0);
            }
            if (this.moveDirection != MoveDirection.Up) {
                spriteBatch.Draw(spriteSheet, new Vector2(this.drawPosition.X, this.MaxY + this.shakeVector.Y - 64f), new Rectangle(400, 922, 2, 34), Color.White,
                    0f, new Vector2(1, 17), new Vector2(this.Width / 2f, 4), SpriteEffects.FlipVertically, 0);
            }
            if (this.moveDirection != MoveDirection.Right) {
                spriteBatch.Draw(spriteSheet, new Vector2(this.MinX + this.shakeVector.X + 64, this.drawPosition.Y), new Rectangle(400, 922, 2, 34), Color.White,
                    MathHelper.ToRadians(-90), new Vector2(1, 17), new Vector2(this.Height / 2f, 4), SpriteEffects.None, 0);
            }
            if (this.moveDirection != MoveDirection.Left) {
                spriteBatch.Draw(spriteSheet, new Vector2(this.MaxX + this.shakeVector.X - 64, this.drawPosition.Y), new Rectangle(400, 922, 2, 34), Color.White,
                    MathHelper.ToRadians(90), new Vector2(1, 17), new Vector2(this.Height / 2f, 4), SpriteEffects.None, 0);
            }

            // Large 136-pixel corner pieces go on the two corners of the side the platform moves
            // toward. For example, Up draws the top-left and top-right corners.
            if (this.moveDirection == MoveDirection.Up || this.moveDirection == MoveDirection.Left) {
                spriteBatch.Draw(spriteSheet, new Vector2(this.MinX + this.shakeVector.X + 64f, this.MinY + this.shakeVector.Y + 64f), new Rectangle(358, 854,
                    34, 34), Color.White, 0f, new Vector2(17, 17), 4, SpriteEffects.None, 0);
            }
            if (this.moveDirection == MoveDirection.Up || this.moveDirection == MoveDirection.Right) {
                spriteBatch.Draw(spriteSheet, new Vector2(this.MaxX + this.shakeVector.X - 64f, this.MinY + this.shakeVector.Y + 64f), new Rectangle(392, 854,
                    34, 34), Color.White, 0f, new Vector2(17, 17), 4, SpriteEffects.None, 0);
            }
            if (this.moveDirection == MoveDirection.Down || this.moveDirection == MoveDirection.Left) {
                spriteBatch.Draw(spriteSheet, new Vector2(this.MinX + this.shakeVector.X + 64f, this.MaxY + this.shakeVector.Y - 64f), new Rectangle(358, 888,
                    34, 34), Color.White, 0f, new Vector2(17, 17), 4, SpriteEffects.None, 0);
            }
            if (this.moveDirection == MoveDirection.Down || this.moveDirection == MoveDirection.Right) {
                spriteBatch.Draw(spriteSheet, new Vector2(this.MaxX + this.shakeVector.X - 64f, this.MaxY + this.shakeVector.Y - 64f), new Rectangle(392, 888,
                    34, 34), Color.White, 0f, new Vector2(17, 17), 4, SpriteEffects.None, 0);
            }

            // Two 32 by 32 end pieces, each rotated or flipped for its corner, cover the corners
            // of the opposite side. The final else handles Right and places them top-left and
            // bottom-left.
            if (this.moveDirection == MoveDirection.Up) {
                spriteBatch.Draw(spriteSheet, new Vector2(this.MinX + this.shakeVector.X + 64f, this.MaxY + this.shakeVector.Y - 64f), new Rectangle(359, 923,
                    32, 32), Color.White, MathHelper.ToRadians(-90f), new Vector2(16, 16), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(spriteSheet, new Vector2(this.MaxX + this.shakeVector.X - 64f, this.MaxY + this.shakeVector.Y - 64f), new Rectangle(359, 923,
                    32, 32), Color.White, MathHelper.ToRadians(90f), new Vector2(16, 16), 4, SpriteEffects.FlipHorizontally, 0);
            }
            else if (this.moveDirection == MoveDirection.Down) {
                spriteBatch.Draw(spriteSheet, new Vector2(this.MinX + this.shakeVector.X + 64f, this.MinY + this.shakeVector.Y + 64f), new Rectangle(359, 923,
                    32, 32), Color.White, MathHelper.ToRadians(-90f), new Vector2(16, 16), 4, SpriteEffects.FlipHorizontally, 0);
                spriteBatch.Draw(spriteSheet, new Vector2(this.MaxX + this.shakeVector.X - 64f, this.MinY + this.shakeVector.Y + 64f), new Rectangle(359, 923,
                    32, 32), Color.White, MathHelper.ToRadians(90f), new Vector2(16, 16), 4, SpriteEffects.None, 0);
            }
            else if (this.moveDirection == MoveDirection.Left) {
                spriteBatch.Draw(spriteSheet, new Vector2(this.MaxX + this.shakeVector.X - 64f, this.MinY + this.shakeVector.Y + 64f), new Rectangle(359, 923,
                    32, 32), Color.White, 0f, new Vector2(16, 16), 4, SpriteEffects.FlipHorizontally, 0);
                spriteBatch.Draw(spriteSheet, new Vector2(this.MaxX + this.shakeVector.X - 64f, this.MaxY + this.shakeVector.Y - 64f), new Rectangle(359, 923,
                    32, 32), Color.White, MathHelper.ToRadians(180f), new Vector2(16, 16), 4, SpriteEffects.None, 0);
            }
            else {
                spriteBatch.Draw(spriteSheet, new Vector2(this.MinX + this.shakeVector.X + 64f, this.MinY + this.shakeVector.Y + 64f), new Rectangle(359, 923,
                    32, 32), Color.White, 0f, new Vector2(16, 16), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(spriteSheet, new Vector2(this.MinX + this.shakeVector.X + 64f, this.MaxY + this.shakeVector.Y - 64f), new Rectangle(359, 923,
                    32, 32), Color.White, 0f, new Vector2(16, 16), 4, SpriteEffects.FlipVertically, 0);
            }

            // With the hitbox cheat on, a half-transparent grey box marks the unshaken bounds.
            if (MIRIZOCheatEngine.DrawHitboxes) {
                spriteBatch.Draw(Game1.Empty, new Rectangle((int)this.MinX, (int)this.MinY, this.Width, this.Height), new Color(128, 128, 128, 128));
            }
        }

    }
}
