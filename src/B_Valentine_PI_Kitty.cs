/*
 * A cat enemy that leaps in from beyond one side of the boss room, lands, waits, then jumps once
 * more and falls out of the room. SetBossRoomDimensions both stores the room and places the kitty:
 * it chooses a side from the kitty's current X against the room centre, so X must already be set
 * when it is called. Update runs airborne entry (phase 0) and then grounded waiting. The colour
 * chosen in Initialize decides the death bullets and an extra overlay sprite in Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;



namespace Bleed_II
{
	public class B_Valentine_PI_Kitty : Boss
	{
		ReflectType kittyColour;

		int attackPhase;
		float attackTimer;

		bool isFacingRight;

		public B_Valentine_PI_Kitty()
			: base()
		{
			Width = 64;
			Height = 80;

			weight = 1.5f;

			alwaysUpdate = true;

			maxHealth = MIRIZODifficultyEngine.GetValue(B_Valentine_PI._kittiesHealth);
			damage = 10;

			blocksBigShots = false;
		}

		public override int GetDrawOrder()
		{
			return 250;
		}


		public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
		{
			base.SetBossRoomDimensions(minX, maxX, minY, maxY);

			collidesWithTiles = false;
			onGround = false;

			// Spawns 4 to 14 tiles above the room bottom.
			center.Y = BossRoom_MaxY - Game1.RandomNumber.Next(4, 15) * Game1.TileSize;
			// Next's upper bound is exclusive, so the speed is 16 to max(18, difficulty) − 1; a
			// difficulty value of 22 gives 16–21.
			float velocity = Game1.RandomNumber.Next(16, (int)MathHelper.Max(18, MIRIZODifficultyEngine.GetValue(B_Valentine_PI._kittiesMaxPounceSpeed)));

			// Uses the X held before this call to pick the side; it is then overwritten.
			if (Center.X > BossRoom_CenterX)
			{
				isFacingRight = false;
				// Placed either 9 tiles past the room's right edge or 1 tile past the view's right
				// edge, whichever is nearer, and launched up and to the left at 35–49 degrees.
				center.X = Math.Min(BossRoom_MaxX + 9 * Game1.TileSize, Game1.Camera.ViewArea.Right + Game1.TileSize);
				this.Velocity = Vector2.Transform(new Vector2(0, -velocity), Matrix.CreateRotationZ(MathHelper.ToRadians(-Game1.RandomNumber.Next(35, 50))));
			}
			else
			{
				isFacingRight = true;
				center.X = Math.Max(BossRoom_MinX - 9 * Game1.TileSize, Game1.Camera.ViewArea.Left - Game1.TileSize);
				this.Velocity = Vector2.Transform(new Vector2(0, -velocity), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(35, 50))));
			}
		}

		/// <summary>
		/// This is the most important method for the Entity class.
		/// Initialize() sets this Entity back to it's original values before it SPAWNED LAST TIME.
		/// This is where you can set some default values for this particular Entity.
		/// </summary>
		public override void Initialize()
		{
			maxHealth = MIRIZODifficultyEngine.GetValue(B_Valentine_PI._kittiesHealth);

			attackPhase = 0;
			attackTimer = 0;

			base.Initialize();

			// Matches the player by default; a difficulty-based chance switches it to the opposite
			// type.
			kittyColour = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);

			if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
				kittyColour = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
		}

		public override void Update(float elapsedTimeMilliseconds)
		{
			if (attackPhase == 0) //Going to position
			{
				// Tile collision stays off until the kitty has almost stopped rising and is
				// already fully inside the wall it is heading away from, so it passes through the
				// room's side walls on entry.
				if (Velocity.Y > -2
					&& ((Velocity.X < 0 && MaxX < BossRoom_MaxX)
					|| (Velocity.X > 0 && MinX > BossRoom_MinX)))
				{
					collidesWithTiles = true;
				}

				else
				{
					collidesWithTiles = false;
				}


				if (OnGround)
				{
					Player.PlayEnvironmentalSound_Land(Center, 0.9f);
					collidesWithTiles = true;
					velocity.Y = 1;
					attackPhase += 1;
					// Waits the pounce cooldown before the jump.
					attackTimer = MIRIZODifficultyEngine.GetValue(B_Valentine_PI._kittiesPounceCooldown);
				}
			}

			else if (OnGround)
			{
				// Ground friction removes 15% of horizontal speed per frame.
				velocity.X = MathHelper.Lerp(velocity.X, 0, 0.15f * MIRIZOTimeEngine.TimeSpeed);

				attackTimer -= elapsedTimeMilliseconds;
				if (attackTimer <= 0)
				{
					velocity.X = MIRIZODifficultyEngine.GetValue(B_Valentine_PI._kittiesMoveSpeed) + Game1.RandomNumber.Next(0, 4);
					velocity.Y = -Game1.RandomNumber.Next(8, 17);

					if (isFacingRight == false)
						velocity.X *= -1;

					// Nothing in this class turns tile collision back on outside phase 0, so after
					// this jump the kitty falls through the floor until the off-screen check
					// removes it.
					collidesWithTiles = false;

					MIRIZOAudioEngine.PlaySound("Kitty Jump", this.Center);
				}
			}





			base.Update(elapsedTimeMilliseconds);

			// Removed once it is 8 tiles below the room bottom.
			if (Center.Y > BossRoom_MaxY + 8 * Game1.TileSize) //off screen
			{
				alive = false;
			}

		}

		protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
		{
			MIRIZOAudioEngine.PlaySound("Kitty Get Hit", this.Center);

			base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
		}


		protected override void die(bool killedByPlayer = true)
		{
			if (killedByPlayer)
				fireDeathBullets(Enemy.DeathBulletStyle.Burst, kittyColour);

			if (killedByPlayer)
			{
				MIRIZOAudioEngine.PlaySound("Kitty Death", this.Center);

				// The outro flies away from the player at 8–12 horizontally and 8–12 upward, and
				// faces back against its flight direction.
				Vector2 velocity = new Vector2((float)Game1.RandomNumber.Next(8, 13), (float)(-Game1.RandomNumber.Next(8, 13)));
				if (PlayerTarget.Center.X > Center.X)
					velocity.X *= -1;

				if (velocity.X > 0f)
					isFacingRight = false;
				else
					isFacingRight = true;

				var deathFrame = MIRIZOEntityEngine.MakeGenericEntity<E_Kitty_Outro>(Center, velocity);
				deathFrame.IsFacingRight = isFacingRight;
			}
			base.die(killedByPlayer);
		}

		/// <summary>
		/// Removes the kitty with only particles, with no death bullets, sound or outro entity.
		/// </summary>
		public void KillMe()
		{
			E_Kitty_Outro.MakeDeathParticles(Center);
			alive = false;
		}





		#region "Draw"
		private Vector2 drawCenter
		{
			get
			{
				return Center + ShakeVector + FlinchVector;
			}
		}
		private SpriteEffects spriteEffects
		{
			get
			{
				if (isFacingRight == true)
					return SpriteEffects.None;

				return SpriteEffects.FlipHorizontally;
			}
		}

		/// <summary>
		/// Uses a standing frame on the ground and an airborne frame rotated to the velocity;
		/// Cousin-coloured kitties get an extra overlay in both states.
		/// </summary>
		public override void Draw(SpriteBatch spriteBatch)
		{
			if (OnGround)
			{
				spriteBatch.Draw(MIRIZOResource.TextureEnemy,
				   drawCenter,
				   new Rectangle(120, 436, 40, 40), Color.White, 0f,
				   new Vector2(20f, 25f), 4f, spriteEffects, 0);

				if (kittyColour == ReflectType.Cousin)
				{
					spriteBatch.Draw(MIRIZOResource.TextureEnemy,
						drawCenter + new Vector2(0, -10) * 4f,
						new Rectangle(488, 740, 40, 16), Color.White, 0f,
						new Vector2(20f, 8f), 4f, spriteEffects, 0);
				}
			}
			else
			{
				spriteBatch.Draw(MIRIZOResource.TextureEnemy,
				  drawCenter,
				  new Rectangle(240, 396, 40, 62), Color.White, MIRIZOUtility.Vector2ToRadians(Velocity),
				  new Vector2(20f, 31f), 4f, spriteEffects, 0);

				if (kittyColour == ReflectType.Cousin)
				{
					spriteBatch.Draw(MIRIZOResource.TextureEnemy,
						drawCenter,
						new Rectangle(660, 498, 40, 28), Color.White, MIRIZOUtility.Vector2ToRadians(Velocity),
						new Vector2(20f, 23f), 4f, spriteEffects, 0);
				}
			}

			base.Draw(spriteBatch);
		}
		#endregion
	}
}
