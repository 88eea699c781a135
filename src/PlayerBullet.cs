/*
 * Abstract base for player projectiles: each Update runs the entity update once plus
 * `extraUpdates` more passes, stopping early if the bullet has died. After those passes it kills
 * any bullet lying wholly more than 640 units outside the camera view. Collisions count only
 * against enemies, enemy hitboxes, world entities and blocking volumes. A hit deals `Damage` with
 * `weaponCode`, then calls `die`, passing whether the target was invincible so overrides can
 * react. Initialize makes `Game1.Player` the owner, so `SetOwner` must come after Initialize to
 * stick.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
	public abstract class PlayerBullet : Entity
	{
		//values
		protected int damage = 5;
		protected int extraUpdates;
		protected int weaponCode;  //weaponCode from GameConstants
		/// <summary>
		/// Stays null until Initialize or `SetOwner` runs; `OwnerSpriteSheet` covers the null case
		/// by falling back to `Game1.Player`.
		/// </summary>
		private Player owner;
		
		//constructor
		public PlayerBullet()
		{
			weaponCode = 0;
			alwaysUpdate = true;
			collidesWithEntities = true;
			collidesWithTiles = true;
		}
		
		//read only
		public override int GetDrawOrder() { return 400; }
		
		public int Damage { get { return damage; } }
		public int ExtraUpdates { get { return extraUpdates; } }
		public int WeaponCode { get { return weaponCode; } }
		public Player Owner { get { return owner; } }
		
		public void SetOwner(Player owner) { this.owner = owner; }
		protected Texture2D OwnerSpriteSheet
		{
			get
			{
				if (owner != null) { return owner.SpriteSheet; }
				return Game1.Player.SpriteSheet;
			}
		}
		
		//initialize, setters
		public override void Initialize()
		{
			SetOwner(Game1.Player);
			base.Initialize();
		}
		
		//functions
		protected override bool isRelevant(Entity entity)
		{
			// Both the type filter and the base relevance test must pass, so a bullet never reacts
			// to other bullets or to the player.
			return (entity is Enemy || entity is EnemyHitbox || entity is WorldEntity || entity is BlockingVolume)
				&& base.isRelevant(entity);
		}
		
		protected override void onCollision(Entity other, Vector2 adjVector)
		{
			//bullets should be destroyed by BlockingVolumes
			if (other is BlockingVolume && ((BlockingVolume)other).BlocksBullets && this.Alive)
			{ die(true); return; }
			
			// Blocking volumes are handled before damage, so a blocking volume with BlocksBullets
			// set destroys the bullet without reaching any damage branch.
			if (other is Enemy)
			{
				((Enemy)other).TakeDamage(Damage, weaponCode, velocity, Owner);
				// The Alive check stops `die` from running a second time on a bullet that is
				// already dead, which matters for overrides that spawn effects in `die`.
				if (this.Alive) { die(((Enemy)other).Invincible); }
			}
			else if (other is EnemyHitbox)
			{
				((EnemyHitbox)other).TakeDamage(Damage, weaponCode, velocity, Owner);
				if (this.Alive) { die(((EnemyHitbox)other).Invincible); }
			}
			else if (other is WorldEntity)
			{
				((WorldEntity)other).WasHit(Damage, weaponCode, velocity);
				if (this.Alive) { die(((WorldEntity)other).IsInvincible); }
			}
		}
		
		//onTileCollision defaults to die(true)
		//you may override onTileCollision_Floor(), etc.
		protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
		{
			// Tiles numbered 6 are passed through on every side; any other tile kills the bullet
			// with the invincible flag set.
			if (tileNumber == 6) { return; }
			die(true);
		}
		protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
		{
			if (tileNumber == 6) { return; }
			die(true);
		}
		protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
		{
			if (tileNumber == 6) { return; }
			die(true);
		}
		protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
		{
			if (tileNumber == 6) { return; }
			die(true);
		}
		
		/// <summary>
		/// The base ignores the flag and only clears alive; subclasses use it.
		/// </summary>
		protected virtual void die(bool hitInvincibleEnemy)
		{
			alive = false;
		}
		
		//update
		public override void Update(float elapsedTimeMilliseconds)
		{
			base.Update(elapsedTimeMilliseconds);  //once before
			
			// This gives extraUpdates + 1 passes per frame; for example, extraUpdates = 1 means
			// two full entity updates.
			for (int x = 0; x < extraUpdates; x++)
			{
				// Stops once a pass has killed the bullet, so a destroyed bullet gets no further
				// collisions.
				if (!this.Alive) { break; }
				base.Update(elapsedTimeMilliseconds);
			}
			
			//die if off-screen
			if (this.MaxX < GameState_Playing.Camera.ViewArea.Left - 640
				|| this.MinX > GameState_Playing.Camera.ViewArea.Right + 640
				|| this.MaxY < GameState_Playing.Camera.ViewArea.Top - 640
				|| this.MinY > GameState_Playing.Camera.ViewArea.Bottom + 640)
			{
				// Reached when some side clears the view by more than 640; for example, with the
				// view's Left at 0, a MaxX of -641 qualifies.
				alive = false;
			}
		}
		
		//draw
		public override void Draw(SpriteBatch spriteBatch)
		{
			// Only the debug hitbox overlay is drawn here; subclasses draw their sprite and then
			// call this.
			if (!MIRIZOCheatEngine.DrawHitboxes) { return; }
			spriteBatch.Draw(Game1.Empty, this.Center, null, new Color(0,0,128,128), 0.0f, Vector2.One,
				new Vector2(Width / 2, Height / 2),
				SpriteEffects.None, 0.0f);
		}
	}
}
