/*
 * A melee swipe area that ignores tiles and damages each enemy, enemy owner or world entity at
 * most once between Initializes. It animates through frames 1 to 3 and dies once the frame counter
 * passes 3. Each Initialize picks a new random scale. On a hit, knockback points from the owner
 * toward the swipe rather than along its own velocity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
	public class PlayerBullet_Katana_FlurrySwipe : PlayerBullet
	{
		/// <summary>
		/// With integer division, 1000 / 64 gives a frame threshold of 15 ms.
		/// </summary>
		private const int FPS = 64;
		
		//values
		private int animFrameX = 1;  //start at no. 1
		private float animTimer;
		private Vector2 scaleVector = new Vector2(4.0f, 4.0f);
		/// <summary>
		/// Enemy hitboxes are recorded by their owner enemy, so several hitboxes of one enemy still
		/// take a single hit.
		/// </summary>
		private List<Entity> alreadyHitList = new List<Entity>();
	
		//constructor
		public PlayerBullet_Katana_FlurrySwipe() : base()
		{
			weaponCode = 2;
			
			Width = 320;
			Height = 320;
			damage = 9;
			
			collidesWithTiles = false;
		}
		
		//initialize, setters
		public override void Initialize()
		{
			alreadyHitList.Clear();
			animFrameX = 1;
			animTimer = 0.0f;
			// Next's upper bound is exclusive, so each axis scales by 6, 7 or 8.
			scaleVector = new Vector2(Game1.RandomNumber.Next(6,9), Game1.RandomNumber.Next(6,9));
			
			base.Initialize();
		}
		
		protected override void onCollision(Entity other, Vector2 adjVector)
		{
			//slight knockback away from the owner when hitting something
			Vector2 sfVelocity = velocity;  //sf = sentFrom, our FlurrySwipes don't have velocity but EnemyBullets do
			
			// This is a fixed-length push of 4 away from the owner; without an owner, the swipe's
			// own velocity is used.
			if (Owner != null) { sfVelocity = MIRIZOUtility.NormalizedVectorFacingTarget(Owner.Center, this.Center) * 4.0f; }
			
			//damage
			if (other is Enemy)
			{
				//only hit once
				if (alreadyHitList.Contains(other)) { return; }
				
				alreadyHitList.Add((Enemy)other);
				((Enemy)other).TakeDamage(Damage, weaponCode, sfVelocity, Owner);
			}
			
			if (other is EnemyHitbox)
			{
				//only hit once
				if (((EnemyHitbox)other).Owner == null) { return; }
				if (alreadyHitList.Contains(((EnemyHitbox)other).Owner)) { return; }
				
				alreadyHitList.Add(((EnemyHitbox)other).Owner);
				((EnemyHitbox)other).TakeDamage(Damage, weaponCode, sfVelocity, Owner);
			}
			
			if (other is WorldEntity)
			{
				//only hit once
				if (alreadyHitList.Contains(other)) { return; }
				
				alreadyHitList.Add(other);
				((WorldEntity)other).WasHit(Damage, weaponCode, sfVelocity);
			}
		}
		
		//update
		public override void Update(float elapsedTimeMilliseconds)
		{
			//anim, die if end of anim
			animTimer += elapsedTimeMilliseconds;
			// For example, with 16 ms updates, every update exceeds 15 ms and advances a frame, so
			// frames 2 and 3 show and the swipe dies on its third update.
			if (animTimer > 1000 / FPS)
			{
				animTimer = 0.0f;
				animFrameX++;
				// Marking the swipe dead does not skip the base update on this frame, but the
				// extra-update loop checks Alive and runs no extra passes.
				if (animFrameX > 3) { alive = false; }
			}
			
			base.Update(elapsedTimeMilliseconds);
		}
		
		//draw
		public override void Draw(SpriteBatch spriteBatch)
		{
			//draw self centered
			spriteBatch.Draw(OwnerSpriteSheet, this.Center, new Rectangle(535 + (animFrameX * 16), 44, 16, 64), Color.White,
				MIRIZOUtility.Vector2ToRadians(Velocity) + MathHelper.ToRadians(180.0f),
				new Vector2(8, 32),
				scaleVector,
				SpriteEffects.None, 0.0f);
				
			// Adds the debug hitbox overlay on top of the sprite.
			base.Draw(spriteBatch);
		}
	}
}
