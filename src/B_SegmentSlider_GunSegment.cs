using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
	/// <summary>
	/// Adds a rotatable turret to the base segment. The turret is drawn over whatever the base
	/// segment draws, and it aims from the segment's centre. TurretReflectType doubles as an on/off
	/// switch. While it is Unreflectable, FireTurret returns without firing and the turret glow
	/// fades out. Any other value makes the glow fade in and lets the turret fire bullets of that
	/// type.
	/// </summary>
	public class B_SegmentSlider_GunSegment : B_SegmentSlider_Segment
	{
		// PRIVATE VARS ====================================================
		private float turretReflectAlpha;
		private int turretReflectTextureOffset;

		// PUBLIC VARS =====================================================
		public float TurretRotationRad;
		public ReflectType TurretReflectType = ReflectType.Unreflectable;

		// ==================================================================

		public B_SegmentSlider_GunSegment() : base()
		{
			Width = 64;
			Height = 64;
			maxHealth = 9999;
			damage = 10;
			knockback = 20;
			alwaysUpdate = true;
			alwaysDraw = true;
			invincible = true;
			collidesWithEntities = false;
			collidesWithTiles = false;
		}
		public override int GetDrawOrder()
		{
			return 175;
		}
		public Color TurretReflectColour
		{
			get { return new Color(255, 255, 255, (int)turretReflectAlpha); }
		}
		public Vector2 TurretForwardVector
		{
			// Rotating (0,-1) by the angle gives the aim direction. Under XNA's rotation, the -90
			// degrees set in Initialize points it toward negative X.
			get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(TurretRotationRad)); }
		}
		public Vector2 TurretMuzzlePosition
		{
			// The 112 px offset equals the 28*4 spawn offset in FireTurret, so the muzzle matches
			// where bullets appear.
			get { return Center + Vector2.Transform(new Vector2(0, -112), Matrix.CreateRotationZ(TurretRotationRad)); }
		}

		public void FireTurret(int bulletSpeed, bool variance, int extraUpdates = 0)
		{
			if (TurretReflectType == ReflectType.Unreflectable) { return; }
			// The variance flag and extraUpdates are passed through to FireBullet unchanged.
			Enemy.FireBullet(Center + (TurretForwardVector * 28 * 4), Center + (TurretForwardVector * 512), variance, bulletSpeed, BulletStyle.Ball256, TurretReflectType, extraUpdates, "AUTO", true);						
		}

		public override void Initialize()
		{
			TurretRotationRad = MathHelper.ToRadians(-90);
			TurretReflectType = ReflectType.Unreflectable;
			turretReflectTextureOffset = 0;
			turretReflectAlpha = 0;
			base.Initialize();
		}
		public override void Update(float elapsedTimeMilliseconds)
		{
			if (TurretReflectType == ReflectType.Unreflectable)
			{
				turretReflectAlpha = MathHelper.Lerp(turretReflectAlpha, 0, 0.4f * MIRIZOTimeEngine.TimeSpeed);
			}
			else
			{
				turretReflectAlpha = MathHelper.Lerp(turretReflectAlpha, 255, 0.2f * MIRIZOTimeEngine.TimeSpeed);
				// Purple selects overlay cell 0 and any other reflectable type selects cell 1.
				// While Unreflectable, the last cell is kept so the fading overlay holds its
				// colour.
				if (TurretReflectType == ReflectType.Purple)
				{
					turretReflectTextureOffset = 0;
				}
				else
				{
					turretReflectTextureOffset = 1;
				}
			}
			base.Update(elapsedTimeMilliseconds);
		}
		public override void Draw(SpriteBatch spriteBatch)
		{
			base.Draw(spriteBatch);
			spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(392, 100, 48, 60), Color.White, TurretRotationRad, new Vector2(24, 34), 4, SpriteEffects.None, 0);
			// The overlay cell sits at x 392 + 48*(offset+1), which is 440 or 488. It uses the
			// same 48x60 size and (24,34) pivot as the base turret sprite.
			spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(392 + (48 * (turretReflectTextureOffset + 1)), 100, 48, 60), TurretReflectColour, TurretRotationRad, new Vector2(24, 34), 4, SpriteEffects.None, 0);
		}
	}
}
