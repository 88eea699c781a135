/*
 * A one-frame melee hit that ignores tiles: it runs one base update, damages every enemy, hitbox
 * or world entity it touches without dying on contact, then dies at the end of that Update. The
 * cut sound plays at most once per Initialize.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
	public class PlayerBullet_Chainsaw : PlayerBullet
	{
		//constructor
		public PlayerBullet_Chainsaw() : base()
		{
			damage = 5;
			weaponCode = 10;
			
			collidesWithTiles = false;
		}
		
		/// <summary>
		/// Cleared in Initialize, so each new swing can play the sound once.
		/// </summary>
		private bool playedSFX;
		private void playChainsawHitSound(Vector2 sfxCenter)
		{
			if (playedSFX) { return; }
			playedSFX = true;
			MIRIZOAudioEngine.PlaySound("Chainsaw Cut", sfxCenter);
		}
		
		//initialize, setters
		public override void Initialize()
		{
			playedSFX = false;
			base.Initialize();
		}
		
		public void SetDamage(int damage) { this.damage = damage; }
		
		//override
		public override void Update(float elapsedTimeMilliseconds)
		{
			base.Update(elapsedTimeMilliseconds);
			// Dying unconditionally after the passes limits the hit area to a single frame.
			die(false);
		}
		
		protected override void onCollision(Entity other, Vector2 adjVector)
		{
			//damage
			if (other is Enemy)
			{
				((Enemy)other).TakeDamage(Damage, weaponCode, this.velocity, Owner);
				playChainsawHitSound(other.Center);
			}
			else if (other is EnemyHitbox)
			{
				((EnemyHitbox)other).TakeDamage(Damage, weaponCode, this.velocity, Owner);
				playChainsawHitSound(other.Center);
			}
			else if (other is WorldEntity)
			{
				((WorldEntity)other).WasHit(Damage, weaponCode, this.velocity);
				playChainsawHitSound(other.Center);
			}
		}
	}
}
