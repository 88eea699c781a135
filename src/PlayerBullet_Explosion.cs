/*
 * A short-lived area-damage hitbox that ignores tiles. After creation, the caller sets its size,
 * damage and weapon code through SetParameters. It gets two entity passes, then dies at the end of
 * its first Update. When the weapon code is above 0, it also alerts invaders whose radius overlaps
 * its own. The caller can add boss reactions with CheckForSpecialInteractions and sound, particles
 * and camera shake with MakeParticles.
 */
using Microsoft.Xna.Framework;

namespace Bleed_II
{
	//you got to specify the mine's width/height and owner for it to work
	public class PlayerBullet_Explosion : PlayerBullet
	{
		//constructor
		public PlayerBullet_Explosion() : base()
		{
			weaponCode = 0;
			
			Width = 40;
			Height = 40;
			
			collidesWithTiles = false;
			// The explosion deals nothing until SetParameters supplies a damage value.
			damage = 0;
			
			extraUpdates = 1;
		}
		
		public void SetParameters(int width, int height, int damage, int weaponCode)
		{
			Width = width;
			Height = height;
			this.damage = damage;
			this.weaponCode = weaponCode;
		}
		
		//override
		public override void Update(float elapsedTimeMilliseconds)
		{
			base.Update(elapsedTimeMilliseconds);
			
			//notify explosive enemies
			if (weaponCode > 0)
			{
				// The default weapon code of 0 skips this, so only explosions given a positive
				// code alert invaders.
				var invaderList = MIRIZOEntityEngine.FindAllActive<E_InvaderBase>();
				foreach (var invader in invaderList)
				{
					// This is a circle-overlap test: the invader is alerted when the distance
					// between centers is less than the sum of the two radii.
					if ((this.Center - invader.Center).Length() < (this.Radius + invader.Radius))
					{
						invader.WasHitByExplosion(this.Center);
					}
				}
			}
			
			die(false);
		}
		
		public void MakeParticles()
		{
			//particles
			MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(this.Center);

			// The particle scale grows linearly with the radius; for example, a radius of 224
			// gives a scale of 6.0 and a radius of 112 gives 3.0.
			MIRIZOParticleEngine.GetInstance().Make_Explosion(this.Center, 5, this.Radius / (224) * 6.0f, false);
			GameState_Playing.Camera.Shake(32, 0.95f);
		}
		
		protected override void onCollision(Entity other, Vector2 adjVector)
		{
			//damage
			if (other is Enemy) {((Enemy)other).TakeDamage(Damage, weaponCode, this.velocity, Owner);}
			if (other is EnemyHitbox) { ((EnemyHitbox)other).TakeDamage(Damage, weaponCode, this.velocity, Owner); }
			if (other is WorldEntity) { ((WorldEntity)other).WasHit(Damage, weaponCode, this.velocity); }
		}
		
		public void CheckForSpecialInteractions(float radiusExtra = 0.0f, bool useFullRadiusForMineBreaker = false)
		{
			float trueRadius = Radius + radiusExtra;
			// The mine-break radius is half the reach unless the flag is set; for example, Radius
			// 100 plus extra 64 gives a reach of 164 and a mine-break radius of 82, or 164 with
			// the flag.
			float mineBreakRadius = trueRadius * 0.5f;
			if (useFullRadiusForMineBreaker) { mineBreakRadius = trueRadius; }
			
			//special interactions with enemies
			foreach (var e in MIRIZOEntityEngine.FindAllActive<Enemy>())
			{
				// Enemies beyond the reach plus their own radius are skipped; each enemy in reach
				// gets at most one reaction, chosen by its type.
				if ((e.Center - this.Center).Length() > (e.Radius + trueRadius)) { continue; }
				if (e is B_Valentine_PIV) { ((B_Valentine_PIV)e).WasHitByShieldBreaker(); }
				else if (e is B_WarshipCore_PII) { ((B_WarshipCore_PII)e).WasHitByMineBreaker(this.Center, mineBreakRadius); }
				else if (e is B_Coop_PI) { ((B_Coop_PI)e).Alert_PlayerBrokeShield(); }
				else if (e is B_Coop_PII) { ((B_Coop_PII)e).Alert_PlayerBrokeShield(); }
			}
		}
	}
}
