/*
 * Runs the boss's central core. Each frame it spins a cover over a body sprite, eases a glow in or
 * out, and passes any damage it takes on to its parent boss. FireBullets shoots three bullets
 * spaced 120 degrees apart, starting from the cover's current angle. Update clears RotateQuickly
 * and ShowReflectGlow at the end of every frame, so a caller must set them again each frame, or
 * call ForceGlow, before Update runs. SetParent must be called before any damage arrives, because
 * onTakeDamage calls through the parent without a null check.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
	public class B_SegmentSlider_Core : Enemy
	{
		// PRIVATES =======================================================

		private Texture2D spriteSheet;
		private B_SegmentSlider parent;

		private float coverRotationDeg;
		/// <summary>
		/// The starting 4 is replaced in Initialize by RotateSpeedDeg, which is 3 because
		/// RotateQuickly has just been cleared.
		/// </summary>
		private float rotationSpeedDeg = 4;

		public bool RotateQuickly;
		public bool ShowReflectGlow;

		private int coverAnimFrameX;
		private float CoverReflectAlpha;
		private float coverReflectTypeTimer;

		// ==============================================================

		public B_SegmentSlider_Core() : base()
		{
			Width = 200;
			Height = 200;
			maxHealth = 9999;
			damage = 10;
			knockback = 20;
			blocksBigShots = true;
			alwaysUpdate = true;
			collidesWithEntities = false;
			collidesWithTiles = false;
		}
		public Texture2D SpriteSheet
		{
			get { return spriteSheet; }
		}
		
		protected override void loadContent()
		{
			spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_segmentSlider");
			base.loadContent();
		}

		public void SetParent(B_SegmentSlider parent)
		{
			this.parent = parent;
		}

		public float CoverRotationDeg
		{
			get { return coverRotationDeg; }
			// Wraps the angle by a single step of 360, so -5 becomes 355 and 365 becomes 5.
			// Exactly 360 stays 360, and values past ±720 stay out of range.
			set
			{
				coverRotationDeg = value;
				if (coverRotationDeg < 0)
				{
					coverRotationDeg += 360;
				}
				if (coverRotationDeg > 360)
				{
					coverRotationDeg -= 360;
				}
			}
		}
		private float coverRotationRad
		{
			get { return MathHelper.ToRadians(CoverRotationDeg); }
		}

		public void FireBullets()
		{
			ReflectType bulletReflectType = ReflectType.Purple;
			Vector2 normal = new Vector2();
			// Shots go out at the cover angle, then +120 and +240. Each shot starts with the
			// player-matching type and, by the difficulty chance, is switched to the opposite
			// type.
			for (int i = 0; i < 3; i++)
			{
				bulletReflectType = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
				if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
				{
					bulletReflectType = DetermineReflectType(BulletReflectProperties.OppositePlayer);
				}

				// Rotating (0,-1) gives the outward direction. Bullets spawn 28*4 = 112 px from
				// Center (28 sprite pixels at 4x scale) and aim at a point 512 px along the same
				// line.
				normal = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(CoverRotationDeg + (i * 120))));
				Enemy.FireBullet(Center + normal * 28 * 4, Center + normal * 512, true, Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(B_SegmentSlider._coreShotSpeedMin), MIRIZODifficultyEngine.GetValue(B_SegmentSlider._coreShotSpeedMax)), BulletStyle.Blast96, bulletReflectType, 0, "AUTO", true);
			}		
		}

		public float RotateSpeedDeg
		{
			get
			{
				if (RotateQuickly)
				{
					return 15;
				}
				else
				{
					return 3;
				}
			}
		}

		public override void Initialize()
		{
			ReflectType = ReflectType.Unreflectable;
			RotateQuickly = false;
			ShowReflectGlow = false;
			CoverReflectAlpha = 0;
			CoverRotationDeg = 0;
			rotationSpeedDeg = RotateSpeedDeg;
			base.Initialize();
		}

		public override void Update(float elapsedTimeMilliseconds)
		{
			base.Update(elapsedTimeMilliseconds);

			// Advance glowing animation.
			coverReflectTypeTimer += elapsedTimeMilliseconds;
			// Switches the glow frame between 0 and 1 every 125 ms. The timer is reset to 0 rather
			// than reduced, so any leftover time is dropped.
			if (coverReflectTypeTimer >= 125)
			{
				this.coverAnimFrameX++;
				if (this.coverAnimFrameX > 1)
				{
					this.coverAnimFrameX = 0;
				}
				coverReflectTypeTimer = 0;
			}

			// Do core reflection glow thing.
			if (ShowReflectGlow)
			{
				// This eases at a rate scaled by TimeSpeed. From 0 at TimeSpeed 1, one step gives
				// 25.5. The glow fades in at 0.1 and fades out faster at 0.4.
				CoverReflectAlpha = MathHelper.Lerp(CoverReflectAlpha, 255, 0.1f * MIRIZOTimeEngine.TimeSpeed);
			}
			else
			{
				CoverReflectAlpha = MathHelper.Lerp(CoverReflectAlpha, 0, 0.4f * MIRIZOTimeEngine.TimeSpeed);
			}
			ShowReflectGlow = false;

			// Rotate the cover.
			rotationSpeedDeg = MathHelper.Lerp(rotationSpeedDeg, RotateSpeedDeg, 0.1f * MIRIZOTimeEngine.TimeSpeed);
			CoverRotationDeg += rotationSpeedDeg * MIRIZOTimeEngine.TimeSpeed;
			RotateQuickly = false; // Reset this bool...
		}

		/// <summary>
		/// Resetting the timer lets the chosen frame show for a full 125 ms before it toggles.
		/// Yellow picks frame 1; every other type picks frame 0.
		/// </summary>
		public void ForceGlow(ReflectType glowColour)
		{
			ShowReflectGlow = true;
			coverReflectTypeTimer = 0;
			if (glowColour == ReflectType.Yellow)
			{
				coverAnimFrameX = 1;
			}
			else
			{
				coverAnimFrameX = 0;
			}
		}

		/// <summary>
		/// Sends the damage to the parent boss, then restores health to 9999 so the core itself is
		/// never killed by damage.
		/// </summary>
		protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
		{
			parent.TakeDamage(damageAmount, weaponCode, bulletDirection, null);

			// Keep this enemy alive...
			health = 9999;
		}

		public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
		{
			// Segment cannot be reflected.
			ReflectType = ReflectType.Unreflectable;
		}

		private int animFrameX
		{
			get
			{
				// The flinch frame moves the body source rectangle from x 244 to 318.
				if (parent != null && parent.Alive && parent.IsFlinching)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		}

		private Vector2 drawCenter
		{
			get
			{
				return Center + (this.FlinchVector + (this.ShakeVector * 1.4f));
			}
		}

		/// <summary>
		/// Draws four layers in order: body, body glow, rotating cover, cover glow. All are at 4x
		/// scale, with the origin at the centre of each cell (37 = 74/2, 50 = 100/2).
		/// </summary>
		public override void Draw(SpriteBatch spriteBatch)
		{
			spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(244 + (animFrameX * 74), 0, 74, 74), Color.White, 0, new Vector2(37f, 37f), 4, SpriteEffects.None, 0);
			spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(536, coverAnimFrameX * 74, 74, 74), new Color(255, 255, 255, (int)CoverReflectAlpha), 0, new Vector2(37f, 37f), 4, SpriteEffects.None, 0);
			spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(392, 0, 100, 100), Color.White, coverRotationRad, new Vector2(50, 50), 4, SpriteEffects.None, 0);
			spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(400 + (coverAnimFrameX * 100), 368, 100, 100), new Color(255, 255, 255, (int)CoverReflectAlpha), coverRotationRad, new Vector2(50, 50), 4, SpriteEffects.None, 0);
			base.Draw(spriteBatch);
		}

		public void KillMe()
		{
			die(false);
		}
	}
}
