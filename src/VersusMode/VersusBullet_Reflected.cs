/*
 * Runs a bullet that moves against tiles with a 4-unit box but tests entities with an 80-unit
 * square around its center. Update clamps the velocity, then runs simulatedBaseUpdate once plus up
 * to extraUpdates more times while the bullet lives, and finally kills it when it strays more than
 * 1024 units outside the camera view. Each step moves against tiles and then walks the active
 * entities. simulatedCheckForCollisions supplies a push vector for each entity, and onCollision
 * turns a non-zero push into damage and a die call. Draw stays hidden until the first Update has
 * run, and Initialize resets the per-shot state.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Bleed_II;

namespace Bleed_II.VersusMode {
    public class VersusBullet_Reflected : VersusBullet {
        #region Constants
        /// <summary>
        /// Used as Width and Height for tile movement only; entity tests use the ±40 square from
        /// the simulated properties instead.
        /// </summary>
        private const int TILE_HITBOX_DIMENSIONS = 4;
        /// <summary>
        /// Side of the entity test square (2 × 40); it is used here only to size the debug hitbox
        /// overlay.
        /// </summary>
        private const int ENTITY_HITBOX_DIMENSIONS = 80;
        /// <summary>
        /// This is added to the other entity's Radius as a distance cutoff before any box test; 57
        /// is close to the half-diagonal of the 80-unit square (40·√2 ≈ 56.6).
        /// </summary>
        private const float ENTITY_HITBOX_RADIUS = 57.0f;
        #endregion

        /// <summary>
        /// Starts at 1 and drops by one on each Update, and Draw returns early while it is above
        /// zero, so the bullet first appears after its first Update.
        /// </summary>
        private int suppressDrawCounter = 1;
        
        #region Additionals
        // SIMULATED BOUNDARY
        // While the bounding boundary object for normal bullets is dependent on Height and Width,
        // reflected bullets should have a 40 unit boundary in every direction around the Center.
        // Therefore, the boundary object will no longer be dependent on Height and Width.
        // All those "simulated" values will count from (Center.X - 40) to (Center.X + 40) on X-axis,
        // and the same will go for Y-axis. As to make things easier, all values are stored as properties
        // in simulatedMinX, simulatedMaxX, simulatedMinY, simulatedMaxY. Call them whenever you need to.
        #endregion

        private Vector2 simulatedAdjVector = Vector2.Zero;
        /// <summary>
        /// Both vectors are scratch results reused by each collision check and cleared again in
        /// Initialize.
        /// </summary>
        private Vector2 simulatedHelperVector = Vector2.Zero;

        /// <summary>
        /// Entity contact comes from this class's own square test, so collidesWithEntities is off
        /// while tile collisions stay on; extraUpdates of 12 means up to 13 movement steps per
        /// Update.
        /// </summary>
        public VersusBullet_Reflected() {
            this.weaponCode = 6;

            this.Width = VersusBullet_Reflected.TILE_HITBOX_DIMENSIONS;
            this.Height = VersusBullet_Reflected.TILE_HITBOX_DIMENSIONS;

            this.collidesWithEntities = false;
            this.collidesWithTiles = true;
            this.damage = 10;

            this.extraUpdates = 12;
        }

        /// <summary>
        /// Puts damage back to 10, which undoes MarkAsWeak, and clears the draw delay and scratch
        /// vectors before the base setup runs.
        /// </summary>
        public override void Initialize() {
            this.damage = 10;
            suppressDrawCounter = 1;
            simulatedAdjVector = Vector2.Zero;
            simulatedHelperVector = Vector2.Zero;

            base.Initialize();
        }

        /// <summary>
        /// The lowered damage of 8 lasts only until the next Initialize resets it to 10.
        /// </summary>
        public void MarkAsWeak() {
            this.damage = 8;
        }

        #region Properties and Methods for different hitbox sizes
        /// <summary>
        /// These form a square of ±40 around Center that ignores Width and Height; for example,
        /// Center (100, 100) gives 60 to 140 on both axes.
        /// </summary>
        private float simulatedMinX { get { return Center.X - 40; } }
        private float simulatedMaxX { get { return Center.X + 40; } }
        private float simulatedMinY { get { return Center.Y - 40; } }
        private float simulatedMaxY { get { return Center.Y + 40; } }
        #endregion

        public override void Update(float elapsedTimeMilliseconds) {
            if (!this.Alive) {
                return;
            }

            // suppress drawing until the first update event has run
            suppressDrawCounter--;
            
            // limit velocity from getting too large because of emitter velocity
            if (this.velocity.X > 30) {
                this.velocity.X = 30;
            }
            else if (this.velocity.X < -30) {
                this.velocity.X = -30;
            }
            // Each axis is clamped to ±30 on its own, so a diagonal speed can still reach about
            // 42.4 (30·√2).
            if (this.velocity.Y > 30) {
                this.velocity.Y = 30;
            }
            else if (this.velocity.Y < -30) {
                this.velocity.Y = -30;
            }

            // Should run the OG Update at least once
            simulatedBaseUpdate(elapsedTimeMilliseconds);

            // The first step above always runs, and these 12 more stop as soon as a collision has
            // killed the bullet.
            for (int i = 0; i < this.extraUpdates; i++) {
                if (!this.Alive) {
                    break;
                }

                simulatedBaseUpdate(elapsedTimeMilliseconds);
            }

            // If it seems far from the active area, kill it
            if (this.MaxX < GameState_Playing.Camera.ViewArea.Left - 1024 ||
                this.MinX > GameState_Playing.Camera.ViewArea.Right + 1024 ||
                this.MaxY < GameState_Playing.Camera.ViewArea.Top - 1024 ||
                this.MinY > GameState_Playing.Camera.ViewArea.Bottom + 1024) {
                // The culling test reads MinX, MaxX, MinY and MaxY from the 4-unit tile box, not
                // from the 80-unit entity square.
                this.alive = false;
            }
        }

        /// <summary>
        /// One movement step. Tiles are resolved first, so the entity tests see the moved Center.
        /// Entities are checked in ActiveEntities order, and the loop stops once a hit kills the
        /// bullet.
        /// </summary>
        private void simulatedBaseUpdate(float aElapsedTimeMs) {
            this.moveAndRespondToTiles(aElapsedTimeMs);

            foreach (Entity e in MIRIZOEntityEngine.ActiveEntities) {
                if (!this.Alive) {
                    break;
                }

                if (!this.isRelevant(e)) {
                    continue;
                }

                this.simulatedAdjVector = this.simulatedCheckForCollisions(e);
                if (this.simulatedAdjVector != Vector2.Zero) {
                    this.onCollision(e, simulatedAdjVector);
                }
            }
        }

        /// <summary>
        /// Returns a push that separates the 80-unit square from other along one axis, or zero for
        /// no contact. The radius test rejects distant entities cheaply. A sloped floor is handled
        /// directly through onSlopeCollision and still returns zero, so onCollision never sees it.
        /// </summary>
        private Vector2 simulatedCheckForCollisions(Entity other) {
            // check if within range of 57px
            Vector2 relPos = this.Center - other.Center;
            if (relPos.Length() > ENTITY_HITBOX_RADIUS + other.Radius) {
                return Vector2.Zero;
            }

            // if so, consider the coordinates
            if (other is SlopedFloor) {
                if (simulatedMinX < other.MaxX &&
                    simulatedMaxX > other.MinX &&
                    simulatedMinY < other.MaxY &&
                    simulatedMaxY > other.MinY) {
                    this.onSlopeCollision((SlopedFloor)other);
                }
                return Vector2.Zero;
            }
            else {
                simulatedHelperVector = Vector2.Zero;

                if (simulatedMinX < other.MaxX &&
                    simulatedMaxX > other.MinX &&
                    simulatedMinY < other.MaxY &&
                    simulatedMaxY > other.MinY) {
                    // Example: with Center (100, 100) and a box spanning X 120–200 and Y 50–150
                    // with center (160, 100), the X gap is 120 − 140 = −20. Center.Y is not below
                    // 100, so the Y gap is 150 − 60 = 90. 90 is not under 20 + 4, so the result is
                    // (−20, 0).
                    float period = 0.0f;
                    float legnth = 0.0f;
                    if (this.Center.X < other.Center.X) {
                        period = other.MinX - this.simulatedMaxX;
                    }
                    else {
                        period = other.MaxX - this.simulatedMinX;
                    }
                    legnth = period;
                    this.simulatedHelperVector.X = 1.0f;
                    this.simulatedHelperVector.Y = 0.0f;

                    if (this.Center.Y < other.Center.Y) {
                        period = other.MinY - this.simulatedMaxY;
                    }
                    else {
                        period = other.MaxY - this.simulatedMinY;
                    }

                    // Y replaces the default X axis when its gap is smaller than the X gap plus 4,
                    // so Y also wins when its gap is up to 4 units larger.
                    if (Math.Abs(period) < Math.Abs(legnth) + TILE_HITBOX_DIMENSIONS) {
                        legnth = period;
                        this.simulatedHelperVector.X = 0.0f;
                        this.simulatedHelperVector.Y = 1.0f;
                    }

                    // The gap is negative when other lies on the positive side, so the signed push
                    // always points away from other.
                    this.simulatedHelperVector *= legnth;
                    return this.simulatedHelperVector;
                }
                else {
                    // Reached with no overlap, where the vector still holds the zero assigned
                    // above.
                    return this.simulatedHelperVector;
                }
            }
        }

        /// <summary>
        /// A hit on something invincible shows one impact particle. Any other hit shows a flash up
        /// to 24 units off-center plus three sparks. In coop with a Player_Wryn owner, coopOffset
        /// selects different atlas rectangles.
        /// </summary>
        protected override void die(bool hitInvincibleEnemy) {
            if (hitInvincibleEnemy) {
                MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center, Vector2.Zero, 0.0f, new Rectangle(588, 287, 42, 42), null, Color.White, 255, 0.0f, 0.0f, 0.0f, 4.0f, 1.0f, 58, 3, true, 0, -1, false, false);
            }
            else
            {
                int coopOffset = 0;
                if (Game1.IsCoop && this.Owner is Player_Wryn) { coopOffset = 1; }
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(Game1.RandomNumber.Next(-24, 24), Game1.RandomNumber.Next(-24, 24)), Vector2.Zero, 0.0f, new Rectangle(40, 284 + coopOffset * 40, 40, 40), null, Color.White, 255, 0.0f, MIRIZOUtility.Vector2ToRadians(this.Velocity), 0.0f, 4.0f, 1.0f, 64, 4, true, 0, -1, false, false);
                
                Vector2 vecRandom = Vector2.Zero;
                for (int i = 0; i < 3; i++)
                {
                    // Each spark starts 16 units out along a random direction and moves along that
                    // direction at 12 times its length.
                    vecRandom = MIRIZOUtility.GetRandomVector2();
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center + (vecRandom * 16), vecRandom * 12, 0.0f, new Rectangle(544 - coopOffset * 256, 223 - coopOffset * 61, 12, 12), null, Color.White, 255, 8.0f, 0.0f, 0.0f, 4.0f, 1.0f, Game1.RandomNumber.Next(30, 40), 3, true, 0, -1, false, false);
                }
            }

            base.die(hitInvincibleEnemy);
        }

        /// <summary>
        /// Plays the invincible-hit sound and throws one spark roughly back along the bullet's
        /// path. The normalized velocity is rotated by a random 150–209 degrees, and the spark
        /// spawns 32 units out at a speed of 32–63.
        /// </summary>
        private void makeParticle_Ricochet() {
            MIRIZOAudioEngine.PlaySound("Hit Invincible", this.Center, 1.0f, -99.0f, false);
            Vector2 vecRandom = Vector2.Transform(MIRIZOUtility.SafeNormalize(Velocity), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(150, 210))));
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + (32 * vecRandom), vecRandom * Game1.RandomNumber.Next(32, 64), 0.0f, new Rectangle(544, 287, 11, 86), new Vector2(6, 86), Color.White, 255, 0.0f, MIRIZOUtility.Vector2ToRadians(vecRandom), 0.0f, 4, 1, 24, 3, true, 0, -1, MIRIZOUtility.GetRandomBool(), false);
        }

        /// <summary>
        /// Returns 1 in coop, which moves the bullet's source rectangle 13 pixels left in Draw.
        /// </summary>
        private int coopOffsetX {
            get
            {
                if (Game1.IsCoop)
                    return 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Bullet opacity is 255 when screen flashing is enabled and 160 otherwise.
        /// </summary>
        private byte BulletAlpha {
            get {
                if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled) {
                    return 255;
                }
                else {
                    return 160;
                }
            }
        }

        /// <summary>
        /// The sprite is drawn at Center, rotated to Velocity and scaled by 4, before the base
        /// draw. The debug overlay shows the 80-unit entity square, not the tile box.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch) {
            if (this.suppressDrawCounter > 0) {
                return;
            }

            spriteBatch.Draw(OwnerSpriteSheet, Center,
                new Rectangle(522 - coopOffsetX * 13, 44, 13, 64), new Color(255, 255, 255, (int)BulletAlpha),
                MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(6, 9), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);

            if (MIRIZOCheatEngine.DrawHitboxes) {
                spriteBatch.Draw(Game1.Empty, new Rectangle((int)this.simulatedMinX, (int)this.simulatedMinY, VersusBullet_Reflected.ENTITY_HITBOX_DIMENSIONS, VersusBullet_Reflected.ENTITY_HITBOX_DIMENSIONS), new Color(128, 128, 128, 128));
            }
        }

        /// <summary>
        /// A blocking volume that stops bullets ends the bullet with the invincible-hit effect.
        /// Enemies and enemy hitboxes take damage first, and the bullet then dies only if it is
        /// still alive, ricocheting first when the target is invincible. World entities get WasHit
        /// and no ricochet. Any other entity type leaves the bullet flying.
        /// </summary>
        protected override void onCollision(Entity other, Vector2 adjVector) {
            if (other is BlockingVolume && ((BlockingVolume)other).BlocksBullets && this.Alive) {
                this.die(true);
                return;
            }

            if (other is Enemy) {
                ((Enemy)other).TakeDamage(this.Damage, this.weaponCode, this.velocity, this.Owner);

                if (this.Alive) {
                    if (((Enemy)other).Invincible == true) {
                        makeParticle_Ricochet();
                    }
                    this.die(((Enemy)other).Invincible);
                }
            }
            else if (other is EnemyHitbox) {
                ((EnemyHitbox)other).TakeDamage(this.Damage, this.weaponCode, this.velocity, this.Owner);

                if (this.Alive) {
                    if (((EnemyHitbox)other).Invincible == true) {
                        makeParticle_Ricochet();
                    }
                    this.die(((EnemyHitbox)other).Invincible);
                }
            }
            else if (other is WorldEntity) {
                ((WorldEntity)other).WasHit(this.Damage, this.weaponCode, this.velocity);

                if (this.Alive) {
                    this.die(((WorldEntity)other).IsInvincible);
                }
            }
        }
    }
}
