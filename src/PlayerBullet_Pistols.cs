/*
 * A pistol round that moves against tiles with a 4x4 box but tests entities against a separate
 * 80x80 square around its centre. Update caps the velocity, then simulatedBaseUpdate moves it
 * through moveAndRespondToTiles and runs its own entity pass, because the constructor turns off
 * the base entity collisions. Each hit goes through onCollision, which damages the target and
 * calls die to spawn impact or slash particles. Rounds more than 1024 units outside the camera
 * view are removed without effects, and Draw waits until one Update has run.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class PlayerBullet_Pistols : PlayerBullet
    {
        /// <summary>
        /// This box is used for moving against tiles, and it is also the margin that favours a
        /// vertical push in simulatedCheckForCollisions.
        /// </summary>
        const int TILE_HITBOX_DIMENSIONS = 4;
        const int ENTITY_HITBOX_DIMENSIONS = 80;
        /// <summary>
        /// This is the broad-phase reach of the 80x80 square: its half-diagonal is 40·√2 ≈ 56.6, so
        /// 57 covers the corners.
        /// </summary>
        const float ENTITY_HITBOX_RADIUS = 57;

        /// <summary>
        /// Update decrements this before any Draw test, so a round starting at 1 is first drawn
        /// only after it has moved once.
        /// </summary>
        int suppressDrawCounter = 1;
        /// <summary>
        /// These are scratch vectors, overwritten on every entity check.
        /// </summary>
        Vector2 simulatedAdjVector = Vector2.Zero;
        Vector2 simulatedHelperVector = Vector2.Zero;

        public PlayerBullet_Pistols()
        {
            weaponCode = 6;
            Width = TILE_HITBOX_DIMENSIONS;
            Height = TILE_HITBOX_DIMENSIONS;
            // Entity hits are tested by simulatedBaseUpdate with the larger square instead of the
            // tile-sized hitbox.
            collidesWithEntities = false;
            collidesWithTiles = true;
            damage = 10;
        }

        public override void Initialize()
        {
            // Initialize restores full damage, so MarkAsWeak only takes effect when it is called
            // after Initialize.
            damage = 10;
            suppressDrawCounter = 1;
            simulatedAdjVector = Vector2.Zero;
            simulatedHelperVector = Vector2.Zero;
            base.Initialize();
        }

        public void MarkAsWeak()
        {
            damage = 8;
        }

        #region Simulated hitbox
        /// <summary>
        /// ENTITY_HITBOX_DIMENSIONS / 2 is integer division giving 40, so the square spans Center
        /// ±40 on each axis.
        /// </summary>
        private float simulatedMinX { get { return Center.X - ENTITY_HITBOX_DIMENSIONS / 2; } }
        private float simulatedMaxX { get { return Center.X + ENTITY_HITBOX_DIMENSIONS / 2; } }
        private float simulatedMinY { get { return Center.Y - ENTITY_HITBOX_DIMENSIONS / 2; } }
        private float simulatedMaxY { get { return Center.Y + ENTITY_HITBOX_DIMENSIONS / 2; } }
        #endregion

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (!Alive)
                return;

            suppressDrawCounter--;

            // Each component is capped at 30 independently.
            if (velocity.X > 30)
                velocity.X = 30;
            else if (velocity.X < -30)
                velocity.X = -30;
            // Because the axes are capped separately, a diagonal round can reach (30, 30), about
            // 42.4 in length.
            if (velocity.Y > 30)
                velocity.Y = 30;
            else if (velocity.Y < -30)
                velocity.Y = -30;

            // The simulated update replaces the base Update: movement, tile response and entity
            // checks all happen here.
            simulatedBaseUpdate(elapsedTimeMilliseconds);

            // Setting alive directly skips die, so a culled round leaves no particles.
            if (MaxX < GameState_Playing.Camera.ViewArea.Left - 1024
                || MinX > GameState_Playing.Camera.ViewArea.Right + 1024
                || MaxY < GameState_Playing.Camera.ViewArea.Top - 1024
                || MinY > GameState_Playing.Camera.ViewArea.Bottom + 1024)
            {
                alive = false;
            }
        }

        private void simulatedBaseUpdate(float elapsedTimeMilliseconds)
        {
            // Movement and tile response come first, so the entity checks use the new position.
            moveAndRespondToTiles(elapsedTimeMilliseconds);

            foreach (Entity entity in MIRIZOEntityEngine.ActiveEntities)
            {
                // onCollision can kill the bullet partway through the loop, so one bullet never
                // hits several entities.
                if (!Alive)
                    break;
                if (!isRelevant(entity))
                    continue;

                simulatedAdjVector = simulatedCheckForCollisions(entity);
                // A zero vector means either no hit or a slope contact that
                // simulatedCheckForCollisions has already handled.
                if (simulatedAdjVector != Vector2.Zero)
                    onCollision(entity, simulatedAdjVector);
            }
        }

        /// <summary>
        /// Same as the base collision check, but with the simulated hitbox.
        /// </summary>
        private Vector2 simulatedCheckForCollisions(Entity other)
        {
            // The circle test comes first: an entity is skipped when its radius plus 57 is less
            // than the distance between the centres.
            Vector2 delta = this.Center - other.Center;
            if (delta.Length() > ENTITY_HITBOX_RADIUS + other.Radius)
                return Vector2.Zero;
            else if (other is SlopedFloor)
            {
                // Slopes only get onSlopeCollision and a zero result, so onCollision never sees
                // them.
                if (simulatedMinX < other.MaxX && simulatedMaxX > other.MinX && simulatedMinY < other.MaxY && simulatedMaxY > other.MinY)
                    onSlopeCollision((SlopedFloor)other);
                return Vector2.Zero;
            }

            simulatedHelperVector = Vector2.Zero;

            if (simulatedMinX < other.MaxX && simulatedMaxX > other.MinX && simulatedMinY < other.MaxY && simulatedMaxY > other.MinY)
            {
                float smallestDelta = 0, curDelta = 0;
                // The X push is negative when the round is left of the other's centre and positive
                // otherwise; strict overlap makes it non-zero.
                if (this.Center.X < other.Center.X)
                    curDelta = other.MinX - this.simulatedMaxX;
                else
                    curDelta = other.MaxX - this.simulatedMinX;
                smallestDelta = curDelta;
                simulatedHelperVector.X = 1;
                simulatedHelperVector.Y = 0;

                if (this.Center.Y < other.Center.Y)
                    curDelta = other.MinY - this.simulatedMaxY;
                else
                    curDelta = other.MaxY - this.simulatedMinY;
                // The vertical push wins unless it is at least 4 larger than the horizontal one.
                // Example: a round at (100,100) against a box of 130-230 by 50-150 centred on
                // (180,100) gives X = 130-140 = -10 and Y = 150-60 = 90; 90 is not under 14, so
                // the result is (-10, 0).
                if (Math.Abs(curDelta) < Math.Abs(smallestDelta) + TILE_HITBOX_DIMENSIONS)
                {
                    smallestDelta = curDelta;
                    simulatedHelperVector.X = 0;
                    simulatedHelperVector.Y = 1;
                }

                // The result is the signed push along the chosen axis only.
                simulatedHelperVector *= smallestDelta;
            }

            return simulatedHelperVector;
        }

        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            // A bullet-blocking volume ends the round with the slash only and takes no damage.
            if ((other is BlockingVolume) && ((BlockingVolume)other).BlocksBullets && Alive)
            {
                die(true);
                return;
            }

            if (other is Enemy)
            {
                ((Enemy)other).TakeDamage(Damage, weaponCode, velocity, Owner);
                // die runs only if the round is still alive after the hit has been applied.
                if (Alive)
                {
                    // An invincible target gets a ricochet spark and the slash; any other target
                    // gets the full impact burst.
                    if (((Enemy)other).Invincible)
                        MakeParticle_Ricochet();
                    die(((Enemy)other).Invincible);
                }
            }
            else if (other is EnemyHitbox)
            {
                ((EnemyHitbox)other).TakeDamage(Damage, weaponCode, velocity, Owner);
                if (Alive)
                {
                    if (((EnemyHitbox)other).Invincible)
                        MakeParticle_Ricochet();
                    die(((EnemyHitbox)other).Invincible);
                }
            }
            else if (other is WorldEntity)
            {
                ((WorldEntity)other).WasHit(Damage, weaponCode, velocity);
                // World entities never make a ricochet spark; the slash appears only when they are
                // invincible. Entity types not tested here are ignored, and the round flies on.
                if (Alive)
                    die(((WorldEntity)other).IsInvincible);
            }
        }

        protected override void die(bool hitInvincibleEnemy)
        {
            if (hitInvincibleEnemy)
            {
                // Only a slash.
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0,
                    new Rectangle(588, 287, 42, 42), null,
                    Color.White, 255, 0, 0, 0,
                    4, 1, 58, 3, true, 0, -1, false, false);
            }
            else
            {
                // In co-op, Wryn's rounds use other sprite regions: the shockwave one 40 px row
                // lower, and the burst particles from (288,162) instead of (544,223).
                int yOffset = 0;
                if (Game1.IsCoop && Owner is Player_Wryn)
                    yOffset = 1;

                // Casing, shockwave and burst.
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(Game1.RandomNumber.Next(-24, 24), Game1.RandomNumber.Next(-24, 24)), Vector2.Zero, 0,
                    new Rectangle(40, 284 + (yOffset * 40), 40, 40), null,
                    Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0,
                    4f, 1f, 64, 4, true, 0, -1, false, false);

                Vector2 randomVector = Vector2.Zero;
                for (int i = 0; i < 3; i++)
                {
                    randomVector = MIRIZOUtility.GetRandomVector2();
                    // Each of the three particles starts 16 units out along a random direction and
                    // moves outward at 12.
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center + (randomVector * 16), randomVector * 12, 0,
                        new Rectangle(544 - yOffset * 256, 223 - yOffset * 61, 12, 12), null,
                        Color.White, 255, 8, 0, 0,
                        4, 1, Game1.RandomNumber.Next(30, 40), 3, true, 0, -1, false, false);
                }
            }

            base.die(hitInvincibleEnemy);
        }

        /// <summary>
        /// A spark sent back 150-210 degrees from the travel direction, so it appears to bounce off.
        /// </summary>
        public void MakeParticle_Ricochet()
        {
            MIRIZOAudioEngine.PlaySound("Hit Invincible", Center);
            // Next excludes its upper bound, so the travel direction is turned by 150-209 degrees,
            // within 30 degrees of straight back.
            Vector2 direction = Vector2.Transform(MIRIZOUtility.SafeNormalize(Velocity), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(150, 210))));

            // The spark starts 32 units along that direction and flies at a speed of 32-63.
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + direction * 32, direction * Game1.RandomNumber.Next(32, 64), 0,
                new Rectangle(544, 287, 11, 86), new Vector2(6, 86),
                Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(direction), 0,
                4, 1f, 24, 3, true, 0, -1, MIRIZOUtility.GetRandomBool(), false);
        }

        /// <summary>
        /// In co-op the bullet sprite is taken 13 px further left, at x 509 instead of 522.
        /// </summary>
        private int coopOffsetX { get { if (Game1.IsCoop) return 1; return 0; } }

        /// <summary>
        /// With screen flashing disabled the bullet is drawn semi-transparent.
        /// </summary>
        private byte BulletAlpha
        {
            get
            {
                if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled)
                    return 255;
                return 160;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (suppressDrawCounter > 0)
                return;

            // The sprite is rotated to the travel direction around the origin (6,9) and drawn at
            // scale 4.
            spriteBatch.Draw(OwnerSpriteSheet, Center, new Rectangle(522 - (coopOffsetX * 13), 44, 13, 64), new Color((byte)255, (byte)255, (byte)255, BulletAlpha), MIRIZOUtility.Vector2ToRadians(Velocity),
                new Vector2(6, 9), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                // This debug overlay shows the 80x80 entity square.
                spriteBatch.Draw(Game1.Empty, new Rectangle((int)simulatedMinX, (int)simulatedMinY, ENTITY_HITBOX_DIMENSIONS, ENTITY_HITBOX_DIMENSIONS), new Color(128, 128, 128, 128));
            }
        }
    }
}
