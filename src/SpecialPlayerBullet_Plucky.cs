/*
 * Fires a small projectile that moves against tiles and detects entity hits itself. Each Update
 * clamps velocity and then runs a move-and-collide step 1 + extraUpdates times. Each step tests
 * every relevant active entity against an 80-pixel square around the center. A hit goes through
 * onCollision, which damages the target (normal form only) and calls die. In die the normal form
 * leaves a small puff and sometimes a heart, while the powerful form set by MarkAsPowerful spawns
 * three stacked explosions. Only the powerful form is drawn, and MarkAsPowerful must come after
 * Initialize, which resets the bullet to the normal form.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Steamworks;

namespace Bleed_II
{
    public class SpecialPlayerBullet_Plucky : PlayerBullet
    {
        //yyyy
        //==============================
        //properties

        public bool IsPowerful {
			get {return isPowerful;}
		}

        //yyyy
        //==============================
        //constants

        private const int TILE_HITBOX_DIMENSIONS = 4;

        /// <summary>
        /// Entity hits use this 80-pixel square centered on Center instead of the 4-pixel
        /// Width/Height, which only shapes tile movement.
        /// </summary>
        private const int ENTITY_HITBOX_DIMENSIONS = 80;
        /// <summary>
        /// Coarse distance cutoff for entity tests: 57 is about half the diagonal of the 80-pixel
        /// square (40 × √2 ≈ 56.6), so the circle roughly encloses the square.
        /// </summary>
        private const float ENTITY_HITBOX_RADIUS = 57f;

        /// <summary>
        /// This is a per-axis cap, so a diagonal speed can still reach about 42.4 (30 × √2).
        /// </summary>
        private const float MAX_VELOCITY = 30f;

        //yyyy
        //==============================
        //members

        private bool isPowerful;
        /// <summary>
        /// Current column of the four-frame wave animation, cycling 0 to 3; it is read only by
        /// Draw.
        /// </summary>
        private int animFrameX;
        /// <summary>
        /// Milliseconds accumulated toward the next animation frame.
        /// </summary>
        private float animTimer;

        //yyyy
        //==============================
        //init functions

        Vector2 simulatedAdjVector = Vector2.Zero;
        /// <summary>
        /// Scratch vectors reused across collision steps. Vector2 is a struct, so the values handed
        /// back from them are copies.
        /// </summary>
        Vector2 simulatedHelperVector = Vector2.Zero;

        public SpecialPlayerBullet_Plucky()
        {
            // Code used by the normal shot in damage calls; MarkAsPowerful switches it to 77777,
            // and the explosions in die carry whichever code is current.
            weaponCode = 88888;

            Width = TILE_HITBOX_DIMENSIONS;
            Height = TILE_HITBOX_DIMENSIONS;

            // Entity collision is turned off because simulatedBaseUpdate runs its own entity tests
            // with the larger square.
            collidesWithEntities = false;
            collidesWithTiles = true;

            damage = 7;

            // Twelve extra steps per Update, so a normal shot steps 13 times a frame unless it
            // dies sooner.
            extraUpdates = 12;
        }

        /// <summary>
        /// Restores the normal form, so a reused bullet that was powerful goes back to weapon code
        /// 88888 and 12 extra steps before the base setup runs.
        /// </summary>
        public override void Initialize()
        {
            isPowerful = false;
            extraUpdates = 12;

            animFrameX = 0;
            animTimer = 0f;

            weaponCode = 88888;

            base.Initialize();
        }

        /// <summary>
        /// Switches to the powerful form: a different weapon code, a visible sprite, no direct
        /// damage, explosions on death, and 10 extra steps (11 per Update). It must be called after
        /// Initialize, which would undo it.
        /// </summary>
        public void MarkAsPowerful() {
            weaponCode = 77777;

            isPowerful = true;

            extraUpdates = 10;
        }

        //yyyy
        //==============================
        //update

        private float simulatedMinX {
			// Left edge of the entity square. Together with the three edges below it, the square
			// spans Center ± 40 on each axis.
			get {return Center.X - ENTITY_HITBOX_DIMENSIONS/2;}
		}

		private float simulatedMaxX {
			get {return Center.X + ENTITY_HITBOX_DIMENSIONS/2;}
		}

		private float simulatedMinY {
			get {return Center.Y - ENTITY_HITBOX_DIMENSIONS/2;}
		}

		private float simulatedMaxY {
			get {return Center.Y + ENTITY_HITBOX_DIMENSIONS/2;}
		}

        /// <summary>
        /// One sub-step: move against tiles, then test each active entity. The break stops a dead
        /// bullet from hitting more entities in the same step. A zero vector means no hit, so
        /// onCollision is skipped.
        /// </summary>
        private void simulatedBaseUpdate(float elapsedTimeMilliseconds)
        {
            moveAndRespondToTiles(elapsedTimeMilliseconds);

            foreach (Entity currentEntity in MIRIZOEntityEngine.ActiveEntities)
            {
                if (!Alive)
                    break;

                if (!isRelevant(currentEntity))
                    continue;

                simulatedAdjVector = simulatedCheckForCollisions(currentEntity);

                if (simulatedAdjVector != Vector2.Zero) {
                    onCollision(currentEntity, simulatedAdjVector);
                }
            }

        }

        /// <summary>
        /// Returns the push-out vector along the shallower axis, or zero when there is no overlap.
        /// Sloped floors never yield a vector; an overlapping one is passed to onSlopeCollision
        /// instead, so onCollision never sees it.
        /// </summary>
        private Vector2 simulatedCheckForCollisions(Entity other)
		{
			Vector2 deltaPosition = this.Center - other.Center;

			// The cheap distance test rejects far entities before any box test.
			if (deltaPosition.Length() > ENTITY_HITBOX_RADIUS + other.Radius)
			{
				return Vector2.Zero;
			}
			else if (other is SlopedFloor)
			{
                if (this.simulatedMinX < other.MaxX && this.simulatedMaxX > other.MinX && this.simulatedMinY < other.MaxY && this.simulatedMaxY > other.MinY)
                {
                    onSlopeCollision((SlopedFloor)other);
                }

				return Vector2.Zero;
			}
			else
			{
				// The helper is reset first, so a non-overlapping box returns zero rather than the
				// previous step's vector.
				this.simulatedHelperVector = Vector2.Zero;

				if (this.simulatedMinX < other.MaxX && this.simulatedMaxX > other.MinX && this.simulatedMinY < other.MaxY && this.simulatedMaxY > other.MinY)
				{
					float adjustment = 0f;
					float currentLowestAdjustment = 0f;

					// Horizontal push, negative when this bullet is left of the other. Example:
					// this center x 100 gives a square spanning 60..140; another entity spanning
					// 130..200 gives 130 − 140 = −10.
					if (this.Center.X < other.Center.X)
						adjustment = (other.MinX - this.simulatedMaxX);
					else
						adjustment = (other.MaxX - this.simulatedMinX);

					currentLowestAdjustment = adjustment;
					this.simulatedHelperVector.X = 1;
                    this.simulatedHelperVector.Y = 0;

                    // Vertical push, built the same way from the other's top or bottom edge.
                    if (this.Center.Y < other.Center.Y)
                        adjustment = (other.MinY - this.simulatedMaxY);
                    else
                        adjustment = (other.MaxY - this.simulatedMinY);

                    // The vertical push wins unless it exceeds the horizontal one by 4 or more, so
                    // near-ties lean vertical. Example: x −10 and y 12 gives 12 < 14, so the
                    // result is (0, 12).
                    if (Math.Abs(adjustment) < Math.Abs(currentLowestAdjustment) + TILE_HITBOX_DIMENSIONS)
					{
						currentLowestAdjustment = adjustment;
						this.simulatedHelperVector.X = 0;
						this.simulatedHelperVector.Y = 1;
					}

					// Scales the chosen unit axis by the signed push distance.
					this.simulatedHelperVector *= currentLowestAdjustment;
					return this.simulatedHelperVector;
				}

				return this.simulatedHelperVector;
			}
		}

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (!Alive)
                return;

            // Clamp each axis to ±30 before any sub-step moves the bullet.
            if (velocity.X > MAX_VELOCITY)
            {
                velocity.X = MAX_VELOCITY;
            }
            else if (velocity.X < -MAX_VELOCITY)
            {
                velocity.X = -MAX_VELOCITY;
            }

            if (velocity.Y > MAX_VELOCITY)
            {
                velocity.Y = MAX_VELOCITY;
            }
            else if (velocity.Y < -MAX_VELOCITY)
            {
                velocity.Y = -MAX_VELOCITY;
            }

            // The first step always runs. Up to extraUpdates more follow, each given the full
            // elapsed time, and they stop as soon as a step kills the bullet.
            simulatedBaseUpdate(elapsedTimeMilliseconds);

			for (int i = 0; i < extraUpdates; i++)
			{
				if (!this.Alive)
					break;

				simulatedBaseUpdate(elapsedTimeMilliseconds);
			}

            animTimer += elapsedTimeMilliseconds;
            // Advances one of four frames every 41 ms. Resetting the timer to 0 drops any
            // overshoot.
            if (animTimer >= 41f)
            {
                animFrameX++;
                if (animFrameX > 3)
                    animFrameX = 0;

                animTimer = 0f;
            }

            // Out of range when more than 1024 px past any camera edge. Setting alive directly
            // skips die, so no explosion or particles appear.
            if (MaxX < (GameState_Playing.Camera.ViewArea.Left - 1024) ||
                    MinX > (GameState_Playing.Camera.ViewArea.Right + 1024) ||
                    MaxY < (GameState_Playing.Camera.ViewArea.Top - 1024) ||
                    MinY > (GameState_Playing.Camera.ViewArea.Bottom + 1024))
            {
                alive = false;
            }
        }

        //yyyy
        //==============================
        //die

        protected override void die(bool hitInvincibleEnemy)
        {
            // The three explosions grow in size while their third parameter halves (260, 130, 65).
            // Only the middle one runs CheckForSpecialInteractions, and all three carry the
            // powerful weapon code and the bullet's owner.
            if (isPowerful)
            {
                //large explosion
                PlayerBullet_Explosion generatedExplosion = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Explosion>(this.Center, MIRIZOUtility.SafeNormalize(this.Velocity));
                generatedExplosion.SetParameters(320, 320, 260, this.weaponCode);
                generatedExplosion.SetOwner(Owner);

                //massive explosion
                generatedExplosion = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Explosion>(this.Center, MIRIZOUtility.SafeNormalize(this.Velocity));
                generatedExplosion.SetParameters(512, 512, 130, this.weaponCode);
                generatedExplosion.SetOwner(Owner);
                generatedExplosion.CheckForSpecialInteractions(0f, false);

                //gigantic explosion
                generatedExplosion = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Explosion>(this.Center, MIRIZOUtility.SafeNormalize(this.Velocity));
                generatedExplosion.SetParameters(768, 768, 65, this.weaponCode);
                generatedExplosion.SetOwner(Owner);

                //particle only
                Boss.MakeParticle_FinalExplosion(this.Center, false, 256, true, 0f, true);
            }
            else
            {
                //ya!
                MIRIZOAudioEngine.PlaySound("Small Drone Appear from smoke", Center, 0.8f);

                //small explosion
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(Game1.RandomNumber.Next(-48, 48), Game1.RandomNumber.Next(-48, 48)),
                    Vector2.Zero,
                    0f,
                    new Rectangle(0, 598, 40, 40),
                    null,
                    Color.White,
                    MIRIZOParticleEngine.FULLY_OPAQUE,
                    0f,
                    MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                    0f,
                    4f,
                    1f,
                    48,
                    8,
                    true,
                    0,
                    -1,
                    true);

                //lil heart
                if (!isPowerful && MIRIZOUtility.GetRandomBool(50)) {
                    // Half of normal deaths add a rising heart using one of five 46-px-wide frames
                    // (Next(0, 5) gives 0..4). Both particles are offset by −48..47 px per axis.
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(Game1.RandomNumber.Next(-48, 48), Game1.RandomNumber.Next(-48, 48)),
                        new Vector2(0f, -2f),
                        0f,
                        new Rectangle(790 + (Game1.RandomNumber.Next(0, 5) * 46), 64, 46, 24),
                        null,
                        Color.White,
                        MIRIZOParticleEngine.FULLY_OPAQUE,
                        0f,
                        MathHelper.ToRadians(Game1.RandomNumber.Next(-20, 20)),
                        0f,
                        4f,
                        1.01f,
                        1,
                        0,
                        false,
                        0,
                        250,
                        false,
                        false);
                }
            }

            // The base death runs after the effects are spawned at the bullet's final Center.
            base.die(hitInvincibleEnemy);
        }
        
        //yyyy
        //==============================
        //draw

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Normal shots are never drawn, not even through base.Draw; only powerful ones show
            // the animated wave aimed along the velocity.
            if (!isPowerful)
                return;

            spriteBatch.Draw(OwnerSpriteSheet,
                Center,
                new Rectangle(572 + (animFrameX * 15), 176, 15, 68),
                Color.White,
                MIRIZOUtility.Vector2ToRadians(Velocity),
                new Vector2(7, 12), //setting origin to "tip" of wave rather than center
                4f,
                SpriteEffects.None,
                0f);

            base.Draw(spriteBatch);

            // Debug overlay showing the 80-pixel entity square, not the 4-pixel tile box.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                //yyyy
                //collision bounds
                spriteBatch.Draw(Game1.Empty,
                new Rectangle((int)this.simulatedMinX, (int)this.simulatedMinY, ENTITY_HITBOX_DIMENSIONS, ENTITY_HITBOX_DIMENSIONS),
                new Color(128, 128, 128, 128));
            }
        }

        //yyyy
        //==============================
        //collisions

        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            //hit a tile
            if (other is BlockingVolume && ((BlockingVolume)other).BlocksBullets &&
                this.Alive) {

                // A bullet-blocking volume ends the shot; the Alive check above keeps die from
                // running twice.
                die(true);

                return;
            }

            // Powerful shots deal no direct damage here; their damage comes from the explosions
            // spawned in die. The Alive guards make die and its effects run once.
            if (other is Enemy) {
                //Damage enemy
                if (!isPowerful) {
                    ((Enemy)other).TakeDamage(Damage, weaponCode, velocity, Owner);
                }

                if (this.Alive) {
                    die(((Enemy)other).Invincible);
                }
            }
            else if (other is EnemyHitbox) {
                //Damage box owner
                if (!isPowerful) {
                    ((EnemyHitbox)other).TakeDamage(Damage, weaponCode, velocity, Owner);
                }

                if (this.Alive) {
                    die(((EnemyHitbox)other).Invincible);
                }
            }
            else if (other is WorldEntity) {
                //hit the thing
                ((WorldEntity)other).WasHit(Damage, weaponCode, velocity);

                // World entities are hit in both forms, unlike enemies and enemy hitboxes.
                if (this.Alive) {
                    die(((WorldEntity)other).IsInvincible);
                }
            }
        }
    }
}
