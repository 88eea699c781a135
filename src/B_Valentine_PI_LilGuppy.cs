/*
 * A small winged flyer that drifts through the boss room without touching tiles or other entities.
 * It never sets its own velocity; Update only reads it to decide facing and removal. It is removed
 * 6 tiles below the room, or 8 tiles past the side it is moving toward. Two timers animate a
 * 2-frame body and 4 wing frames. Draw layers wings, body and an eye that leans with velocity.
 * Both die and KillMe play the death sound and particles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;




namespace Bleed_II
{
	public class B_Valentine_PI_LilGuppy : Boss
	{
		#region "Variables"
		protected Texture2D spriteSheet;

		bool isFacingRight;

		float animTimerBody;
		float animTimerWings;
		int bodyFrameX = 0;
		int wingFrameX = 0;
		#endregion

		#region "Constructor"
		public B_Valentine_PI_LilGuppy()
			: base()
		{
			Width = 48;
			Height = 48;

			alwaysUpdate = true;

			collidesWithEntities = false;
			collidesWithTiles = false;

			maxHealth = MIRIZODifficultyEngine.GetValue(B_Valentine_PI._guppiesHealth);
			damage = 10;
			knockback = 10;

			blocksBigShots = false;
		}
		#endregion


		#region "Depth"
		public override int GetDrawOrder()
		{
			// In challenge and endless modes, a guppy below the room bottom draws at 5100 instead
			// of 225.
			if (GameState_Playing.IsChallengeMode || GameState_Playing.IsEndlessMode)
			{
				if (MaxY > BossRoom_MaxY)
					return 5100;
			}

			return 225;
		}
		#endregion

		#region "Load Content"
		protected override void loadContent()
		{
			spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/6_valentine");

			base.loadContent();
		}
		#endregion

		#region "Init"
		public override void Initialize()
		{
			maxHealth = MIRIZODifficultyEngine.GetValue(B_Valentine_PI._guppiesHealth);

			base.Initialize();
		}
		#endregion

		#region "Update"
		public override void Update(float elapsedTimeMilliseconds)
		{
			// Base update runs first, so the removal and facing checks use this frame's position
			// and velocity.
			base.Update(elapsedTimeMilliseconds);

			if (Center.Y > BossRoom_MaxY + 6 * Game1.TileSize //off screen
				|| (Velocity.X > 0 && Center.X > BossRoom_MaxX + 8 * Game1.TileSize)
				|| (Velocity.X < 0 && Center.X < BossRoom_MinX - 8 * Game1.TileSize))
			{
				alive = false;
			}

			// A ±1 dead zone keeps the last facing when horizontal speed is near zero.
			if (Velocity.X > 1)
				isFacingRight = true;
			if (Velocity.X < -1)
				isFacingRight = false;




			//Animation stuff
			animTimerBody += elapsedTimeMilliseconds;
			// The body alternates two frames every 125 ms; resetting to zero drops any overshoot.
			if (animTimerBody > 125)
			{
				bodyFrameX += 1;

				if (bodyFrameX > 1)
					bodyFrameX = 0;

				animTimerBody = 0f;
			}

			animTimerWings += elapsedTimeMilliseconds;
			// Four wing frames at about 31 ms each make roughly one wing cycle per body frame.
			if (animTimerWings > 31)
			{
				wingFrameX += 1;

				if (wingFrameX > 3)
					wingFrameX = 0;

				animTimerWings = 0f;
			}
		}
		#endregion

		#region "Die"
		private void spawnDeathparticles()
		{
			// The body piece is thrown in a random direction, and two wing pieces start at
			// wingCenter with opposite spin.
			MIRIZOParticleEngine.GetInstance().MakeParticle(Center, MIRIZOUtility.GetRandomVector2(-25, 25) * (float)Game1.RandomNumber.Next(12, 16), //velocity
			2.5f, //gravity
			new Rectangle(370, 398, 14, 14),
			null,
			Color.White, (byte)255,
			8f,
			0f,
			(float)Game1.RandomNumber.Next(-10, 11),
			5f,
			1f,
			1,
			0,
			false,
			(int)ParticleIgnoreCollisionStyle.NoIgnore, -1, true, false);

			MIRIZOParticleEngine.GetInstance().MakeParticle(wingCenter, MIRIZOUtility.GetRandomVector2(-45, 45) * (float)Game1.RandomNumber.Next(4, 12),
				0f,
				new Rectangle(370, 412, 14, 20), null,
				Color.White,
				(byte)255, 12f, MathHelper.ToRadians(1f), -2, 4.5f, 1f, 1, 0, false, (int)ParticleIgnoreCollisionStyle.NoIgnore, -1, true, false);

			MIRIZOParticleEngine.GetInstance().MakeParticle(wingCenter, MIRIZOUtility.GetRandomVector2(-45, 45) * (float)Game1.RandomNumber.Next(4, 12),
				0f,
				new Rectangle(370, 412, 14, 20), null,
				Color.White,
				(byte)255, 12f, MathHelper.ToRadians(-4f), 3f, 4.5f, 1f, 1, 0, false, (int)ParticleIgnoreCollisionStyle.NoIgnore, -1, true, false);



			Vector2 tempAngle = Vector2.Zero;
			// Three puffs placed 32 units out along random directions and moving outward along
			// them.
			for (int i = 0; i < 3; i++)
			{
				tempAngle = MIRIZOUtility.GetRandomVector2();
				MIRIZOParticleEngine.GetInstance().MakeParticle(Center + tempAngle * 32, tempAngle * Game1.RandomNumber.Next(6, 14), //velocity
				1f, //gravity
				new Rectangle(0, 560, 14, 14),
				null,
				Color.White, (byte)192,
				8f,
				0f,
				0f,
				(float)Game1.RandomNumber.Next(40, 60) * 0.1f,
				1f,
				Game1.RandomNumber.Next(16, 20),
				4,
				true,
				(int)ParticleIgnoreCollisionStyle.NoIgnore, -1, true, false);
			}
		}
		#region "Take Damage"

		protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
		{
			MIRIZOAudioEngine.PlaySound("Lil Guppy Get Hit", this.Center);

			base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
		}
		#endregion

		protected override void die(bool killedByPlayer = true)
		{
			MIRIZOAudioEngine.PlaySound("Lil Guppy Death", this.Center);

			spawnDeathparticles();

			base.die(killedByPlayer);
		}
		/// <summary>
		/// Unlike the kitty's KillMe, this goes through die(false), so the sound and particles
		/// still happen.
		/// </summary>
		public void KillMe()
		{
			die(false);
		}

		#endregion

		#region "Draw"
		private Vector2 drawCenter
		{
			get { return Center + FlinchVector + ShakeVector; }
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

		private Vector2 wingCenter
		{
			get
			{
				// The wing anchor sits 36 behind and 56 above the body, mirrored with facing.
				if (spriteEffects == SpriteEffects.None)
					return drawCenter + new Vector2(-36, -56);
				else
					return drawCenter + new Vector2(36, -56);
			}
		}

		private Vector2 eyeCenter
		{
			get
			{
				// For example, facing right on frame 0 with velocity (20,0), the eye is clamped to
				// (8,0) and offset (8,−6), giving drawCenter + (16,−6).
				Vector2 offset = new Vector2(8, -6);
				if (bodyFrameX == 1)
					offset.X += 4;
				if (spriteEffects != SpriteEffects.None)
					offset.X *= -1;

				Vector2 velocity = Velocity;
				if (velocity.Length() > 8)
					velocity = MIRIZOUtility.SafeNormalize(Velocity) * 8;

				return drawCenter + offset + velocity;
			}
		}
		private int eyeFrameX
		{
			get
			{
				// Shows the second eye frame while flinching.
				if (FlinchVector == Vector2.Zero)
					return 0;
				else
					return 1;
			}
		}


		/// <summary>
		/// Drawn back to front as wings, body, eye; the eye is never flipped.
		/// </summary>
		public override void Draw(SpriteBatch spriteBatch)
		{
			//Wings behind
			spriteBatch.Draw(spriteSheet,
				wingCenter,
				new Rectangle(wingFrameX * 34, 1246 / 2, 34, 48 / 2), Color.White, 0f,
				new Vector2(17, 12), 4f, //origin, scale
				spriteEffects, 0);

			//Hippie body
			spriteBatch.Draw(spriteSheet,
				drawCenter,
				new Rectangle(204 + bodyFrameX * 30, 1466 / 2, 30, 56 / 2), Color.White, 0f,
				new Vector2(15, 14), 4f, //origin, scale
				spriteEffects, 0);


			//Coloured eye
			spriteBatch.Draw(spriteSheet,
				eyeCenter,
				new Rectangle(767, 1220 / 2 + eyeFrameX * 9, 11, 18 / 2), Color.White, 0f,
				new Vector2(5, 4), 4f, //origin, scale
				SpriteEffects.None, 0);

			

			base.Draw(spriteBatch);
		}

		#endregion
	}
}
