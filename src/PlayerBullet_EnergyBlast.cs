using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
	/// <summary>
	/// A slow blast that uses a hand-run collision pass with a larger entity hitbox than its tile
	/// hitbox, absorbs reflectable enemy bullets, and explodes on death.
	/// </summary>
	public class PlayerBullet_EnergyBlast : PlayerBullet
	{
		//-------------------------------------------------------------------
		// Constants, values
		//-------------------------------------------------------------------
		private const float BLAST_INITIAL_SCALE = 1.5f;
		private const int FPS = 40;
		private const int TILE_HITBOX_DIMENSIONS = 128;
		
		//entity hitbox dimensions vary based on scale
		private int ENTITY_HITBOX_DIMENSIONS
		{ get { return (int)(192.0f * blastScale); } }
		private float ENTITY_HITBOX_RADIUS
		{
			get
			{
				Vector2 v = new Vector2(ENTITY_HITBOX_DIMENSIONS, ENTITY_HITBOX_DIMENSIONS);
				// The diagonal of a square box: for 288, about 407. This is used only as a broad
				// distance pre-check.
				return v.Length();
			}
		}
		private const int ENERGY_BLAST_ABSORB_RADIUS = 85;  //radius of blast for effect
		private bool ENERGY_BLAST_ABSORBS_BULLETS { get { return true; } }
		
		//simulated hitbox min/max
		private float simulatedMinX { get { return this.Center.X - ENTITY_HITBOX_DIMENSIONS / 2; } }
		private float simulatedMaxX { get { return this.Center.X + ENTITY_HITBOX_DIMENSIONS / 2; } }
		private float simulatedMinY { get { return this.Center.Y - ENTITY_HITBOX_DIMENSIONS / 2; } }
		private float simulatedMaxY { get { return this.Center.Y + ENTITY_HITBOX_DIMENSIONS / 2; } }
		
		private Vector2 simulatedAdjVector = Vector2.Zero;
		private Vector2 simulatedHelperVector = Vector2.Zero;
		
		//values
		private int animFrameX;
		private float animTimer;
		private List<Entity> alreadyHitList = new List<Entity>();
		private float blastScale = BLAST_INITIAL_SCALE;
		private int explosionDamage;
		
		//constructor
		public PlayerBullet_EnergyBlast() : base()
		{
			weaponCode = 1;
			Width = TILE_HITBOX_DIMENSIONS;
			Height = TILE_HITBOX_DIMENSIONS;
			
			damage = 80;
			extraUpdates = 1;
		}
		
		//read-only
		public override int GetDrawOrder() { return 150; }
		
		private int ExplosionDamage
		{
			get { return explosionDamage; }
			set
			{
				// Explosion damage stays in 140..220; absorbing more than 10 basic (8 damage)
				// bullets, 140 + 80, reaches the cap.
				explosionDamage = (int)MathHelper.Clamp(value,
					140,
					220
				);
			}
		}
		
		//initialize
		public override void Initialize()
		{
			// Resets all per-shot state, because instances may be reused through Initialize.
			alreadyHitList.Clear();
			animFrameX = 0;
			animTimer = 0.0f;
			blastScale = BLAST_INITIAL_SCALE;
			simulatedAdjVector = Vector2.Zero;
			simulatedHelperVector = Vector2.Zero;
			ExplosionDamage = 140;
			
			base.Initialize();
		}
		
		//update
		public override void Update(float elapsedTimeMilliseconds)
		{
			// Skips everything once dead, so die and its explosions run only once per shot.
			if (!Alive) { return; }
			
			//anim
			animTimer += elapsedTimeMilliseconds;
			// 1000 / 40 = 25 ms per frame; the animation toggles between frames 0 and 1.
			if (animTimer > 1000.0f / FPS)
			{
				animTimer = 0.0f;
				
				//smoke
				Vector2 randUnit = MIRIZOUtility.GetRandomVector2();
				// Owner must be non-null here; Initialize sets it.
				Owner.MakeParticle_ColouredSmoke(this.Center + (randUnit * Game1.RandomNumber.Next(20,80) * blastScale),
					randUnit * 8.0f, false);
				
				animFrameX++;
				if (animFrameX > 1) { animFrameX = 0; }
			}
			
			//velocity limits
			if (velocity.X > 30.0f)
			{ velocity.X = 30.0f; }
			else if (velocity.X < -30.0f)
			{ velocity.X = -30.0f; }
			
			if (velocity.Y > 30.0f)
			{ velocity.Y = 30.0f; }
			else if (velocity.Y < -30.0f)
			{ velocity.Y = -30.0f; }
			
			// Replaces base.Update completely, so entity collisions use the larger simulated
			// hitbox instead of the tile hitbox.
			simulatedBaseUpdate(elapsedTimeMilliseconds);
			for (int x = 0; x < extraUpdates; x++)
			{
				if (!Alive) { break; }
				simulatedBaseUpdate(elapsedTimeMilliseconds);  //to collide with enemies while extra updates are happening
			}
			
			//die if off-screen
			if (this.MaxX < GameState_Playing.Camera.ViewArea.Left - 1024
				|| this.MinX > GameState_Playing.Camera.ViewArea.Right + 1024
				|| this.MaxY < GameState_Playing.Camera.ViewArea.Top - 1024
				|| this.MinY > GameState_Playing.Camera.ViewArea.Bottom + 1024)
			{
				alive = false;
			}
		}
		
		/// <summary>
		/// Moves against tiles with the real hitbox, then tests every active entity against the
		/// simulated box.
		/// </summary>
		private void simulatedBaseUpdate(float elapsedTimeMilliseconds)
		{
			//move, checkCollisions with tiles
			moveAndRespondToTiles(elapsedTimeMilliseconds);
			
			//check against all active and interactable entities
			foreach (Entity entity in MIRIZOEntityEngine.ActiveEntities)
			{
				if (!Alive) { break; }
				// isRelevant also triggers bullet absorption as a side effect, so it must run for
				// every entity, including ones that are not hit.
				if (!isRelevant(entity)) { continue; }
					
				simulatedAdjVector = simulatedCheckForCollisions(entity);
				if (simulatedAdjVector != Vector2.Zero) { onCollision(entity, simulatedAdjVector); }
			}
		}
		
		private Vector2 simulatedCheckForCollisions(Entity other)
		{
			
			//magnitude of vector between centers < (this.L + other.L)
			Vector2 distanceBetweenCenters = this.Center - other.Center;
			// A cheap radius reject before the AABB test.
			if (distanceBetweenCenters.Length() > ENTITY_HITBOX_RADIUS + other.Radius) { return Vector2.Zero; }
			
			if (other is SlopedFloor)
			{
				//if collision occurred
				if (simulatedMinX < other.MaxX && simulatedMaxX > other.MinX &&
					simulatedMinY < other.MaxY && simulatedMaxY > other.MinY)
				{
					//callback
					onSlopeCollision((SlopedFloor)other);
				}
				// Slopes only get the callback; they never produce an adjustment vector or a
				// damage hit.
				return Vector2.Zero;
			}
			
			//if no slopes
			simulatedHelperVector = Vector2.Zero;
			
			//if AABBs collided
			if (simulatedMinX < other.MaxX && simulatedMaxX > other.MinX &&
				simulatedMinY < other.MaxY && simulatedMaxY > other.MinY)
			{
				//now that we know AABBs collided, we find the pairs's intersecting area's width and height
				float overlapValue = 0.0f;
				
				//x-axis distance between
				if (this.Center.X < other.Center.X)  //if entity is left of other
				{ overlapValue = other.MinX - simulatedMaxX; }
				else  //entity is to the right
				{ overlapValue = other.MaxX - simulatedMinX; }
				float xDistBetween = overlapValue;
				
				//assume horizontal collision
				simulatedHelperVector.X = 1.0f;
				simulatedHelperVector.Y = 0.0f;
				
				//y-axis distance between
				if (this.Center.Y < other.Center.Y)  //if entity is above other
				{ overlapValue = other.MinY - simulatedMaxY; }
				else  //entity is to the below
				{ overlapValue = other.MaxY - simulatedMinY; }
				
				//if vertical collision
				if (Math.Abs(overlapValue) < Math.Abs(xDistBetween) + 4)
				{ 
					xDistBetween = overlapValue;
					simulatedHelperVector.X = 0.0f;
					simulatedHelperVector.Y = 1.0f;
				}
				
				// A non-zero result signals a hit; only its being non-zero matters to
				// simulatedBaseUpdate.
				simulatedHelperVector *= xDistBetween;
				return simulatedHelperVector;
			}
			
			//entity is too far/not colliding, jump back to updateCollisions()
			return simulatedHelperVector;  //Vector2.Zero
		}
		
		private void checkCollision_EnemyBulletsOnly(EnemyBullet enemyBullet)
		{
			//absorb check
			if (!enemyBullet.IsReflectable(Owner.AttackType)) { return; }
			
			//check radius of collision
			if ((this.Center - enemyBullet.Center).Length() < (ENERGY_BLAST_ABSORB_RADIUS * blastScale) + enemyBullet.Radius)
			{
				//absorb bullet, gain dmg
				int absorbExplosionDmg = 8;
				// Bullets with a heal amount of 10 or more add 16 instead of 8.
				if (enemyBullet.AbsorbHealAmount >= 10)
				{
					absorbExplosionDmg = 16;
				}
				ExplosionDamage += absorbExplosionDmg;
				
				enemyBullet.WasAbsorbed();
				MIRIZOStyleEngine.Alert_AbsorbedBullet();
			}
		}
		
		//protected
		protected override bool isRelevant(Entity entity)
		{
			// Also excludes the blast itself, since ActiveEntities includes this entity.
			if (!entity.Alive || entity.IgnoreAllCollisions || entity == this) { return false; }
		
			//first see if we want to treat our entity/bullet interaction like an entity interaction
			if (ENERGY_BLAST_ABSORBS_BULLETS && entity is EnemyBullet)
			{
				checkCollision_EnemyBulletsOnly((EnemyBullet)entity);
			}
			
			//base
			if (entity is Enemy || entity is EnemyHitbox || entity is WorldEntity || entity is BlockingVolume)
			{ return true; }
			
			// Enemy bullets give false after absorption, so they are never passed to onCollision.
			return false;
		}
		
		protected override void onCollision(Entity other, Vector2 adjVector)
		{
			//bullets should be destroyed by BlockingVolumes
			if (other is BlockingVolume && ((BlockingVolume)other).BlocksBullets && this.Alive)
			{ die(false); return; }
			
			//damage
			if (other is Enemy)
			{
				//only hit once
				if (alreadyHitList.Contains(other)) { return; }
				
				if (((Enemy)other).BlocksBigShots)
				{  //destroy bullet
					die( ((Enemy)other).Invincible );
					return;
				}
				else
				{
					alreadyHitList.Add((Enemy)other);	
					((Enemy)other).TakeDamage(Damage, weaponCode, this.velocity, Owner);
				}
			}
			
			if (other is EnemyHitbox)
			{
				//only hit once
				if (((EnemyHitbox)other).Owner == null) { return; }
				// Hitboxes are tracked by their owning enemy, so several hitboxes of one enemy
				// deal damage only once per shot.
				if (alreadyHitList.Contains(((EnemyHitbox)other).Owner)) { return; }
				
				if (((EnemyHitbox)other).Owner.BlocksBigShots)
				{
					die( ((EnemyHitbox)other).Owner.Invincible );
					return;
				}
				else
				{
					alreadyHitList.Add(((EnemyHitbox)other).Owner);	
					((EnemyHitbox)other).TakeDamage(Damage, weaponCode, this.velocity, Owner);
				}
			}
			
			if (other is WorldEntity)
			{
				//only hit once
				if (alreadyHitList.Contains(other)) { return; }
				
				if (((WorldEntity)other).BlocksBigShots)
				{
					die(true);
					return;
				}
				else
				{
					alreadyHitList.Add(other);
					((WorldEntity)other).WasHit(Damage, weaponCode, this.velocity);
				}
			}
		}
		
		protected override void die(bool hitInvincibleEnemy)
		{
			//big explosion
			Boss.MakeParticle_FinalExplosion(this.Center, false, TILE_HITBOX_DIMENSIONS, true, 0.0f, true, false);
			
			var bomb = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Explosion>(
				this.Center,
				Vector2.Zero
			);
			// Inner 320x320 explosion at full damage; its radius plus 64 also triggers the boss
			// special interactions.
			bomb.SetParameters(320, 320, ExplosionDamage, WeaponCode);
			bomb.SetOwner(Owner);
			bomb.CheckForSpecialInteractions(64.0f, true);  //mine breaker boss kill, valentine powerframe
			
			//very wide explosion that just damages for 50%
			bomb = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Explosion>(
				this.Center,
				Vector2.Zero
			);
			// Outer 768x768 ring at half damage, for example 70 out of 140.
			bomb.SetParameters(768, 768, ExplosionDamage / 2, WeaponCode);
			bomb.SetOwner(Owner);
			
			MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center,
				Vector2.Zero, 0.0f,
				new Rectangle(104, 52, 52, 52),  //x, y, w, h
				null,
				new Color(248, 248, 96),
				TILE_HITBOX_DIMENSIONS,  //alpha
				20.0f, 0.0f,
				0.0f, 12f, 1.025f, 22,
				2, true,
				0, -1, true, true
			);
			
			// Must run last so the spawned explosions read ExplosionDamage and Center before alive
			// turns false.
			base.die(hitInvincibleEnemy);
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			//simulated hitbox
			if (MIRIZOCheatEngine.DrawHitboxes)
			{
				spriteBatch.Draw(Game1.Empty, this.Center, null, new Color(0,0,TILE_HITBOX_DIMENSIONS,TILE_HITBOX_DIMENSIONS), 0.0f, Vector2.One,
					new Vector2(ENTITY_HITBOX_DIMENSIONS / 2, ENTITY_HITBOX_DIMENSIONS / 2),
					SpriteEffects.None, 0.0f);
			}
			
			//draw self centered
			spriteBatch.Draw(OwnerSpriteSheet, this.Center, new Rectangle(animFrameX * 52, 492, 52, 52), Color.White,
				MIRIZOUtility.Vector2ToRadians(this.Velocity),
				new Vector2(26, 26),
				4.0f * blastScale,
				SpriteEffects.None, 0.0f);
			
			//hitbox
			base.Draw(spriteBatch);
		}
	}
}
