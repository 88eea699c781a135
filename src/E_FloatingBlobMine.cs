/*
 * A floating mine enemy that draws a ring of bullets circling its body and fires them outward when
 * it dies. The ring turns and its radius bobs a little on each Update. The bullet count is read
 * from the difficulty engine every time it is used, so drawing and firing always use the same
 * count and angles. SetColour picks the bullet colour and must be called after Initialize, which
 * resets it to Purple.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II;
public class E_FloatingBlobMine : Enemy {
	protected Texture2D spriteSheet = default;

	private int animFrameX;
	private float animTimer;

	private ReflectType bulletColour;
	private int bulletAnimFrameX;
	private float bulletAnimTimer;
	private float bulletRotationDeg;
	private float bulletOffsetAngleDeg;

	public E_FloatingBlobMine() {
		Width = DIMENSIONS;
		Height = DIMENSIONS;
		maxHealth = 8 * 2;
		damage = 10;
		collidesWithEntities = false;
		collidesWithTiles = true;

		pointWorth = Enemy.PointWorth_EnemyMedium;
	}

	public override int GetDrawOrder() {
		return 185;
	}

	private int DIMENSIONS => 154;
	
	protected override void loadContent() {
		spriteSheet = Game1.Instance.Content.Load<Texture2D>( "Sprites/Enemies/enemies" );
		base.loadContent();
	}

	public void SetColour( ReflectType bulletColour ) {
		this.bulletColour = bulletColour;
	}

	/// <summary>
	/// Yellow bullets use source rows 32 pixels lower on the sheet; any other colour uses the base
	/// rows.
	/// </summary>
	private int BulletColourOffset {
		get {
			if ( bulletColour == ReflectType.Yellow ) {
				return 32;
			}
			else {
				return 0;
			}
		}
	}

	/// <summary>
	/// A single correction keeps the angle within 0 to 360, which holds for the small steps added
	/// each Update.
	/// </summary>
	private float BulletRotationDeg {
		get { return bulletRotationDeg; }
		set {
			bulletRotationDeg = value;
			if ( bulletRotationDeg < 0 ) { bulletRotationDeg += 360; }
			if ( bulletRotationDeg > 360 ) { bulletRotationDeg -= 360; }
		}
	}

	public float BulletOffsetAngleDeg {
		get { return bulletOffsetAngleDeg; }
		set {
			bulletOffsetAngleDeg = value;
			if ( bulletOffsetAngleDeg < 0 ) { bulletOffsetAngleDeg += 360; }
			if ( bulletOffsetAngleDeg > 360 ) { bulletOffsetAngleDeg -= 360; }
		}
	}

	private int BULLET_COUNT => MIRIZODifficultyEngine.GetValue( E_5_BlobSpawner._blobBulletCount );
	private int BULLET_SPEED => MIRIZODifficultyEngine.GetValue( E_5_BlobSpawner._blobBulletSpeed );
	/// <summary>
	/// The orbit radius bobs between 48 and 60 as the offset angle cycles.
	/// </summary>
	private float BulletOffset => 54 + (float) Math.Sin( MathHelper.ToRadians( BulletOffsetAngleDeg ) ) * 6;

	/// <summary>
	/// Squashes the bullet ring on body frames 1 and 3, in step with the body animation.
	/// </summary>
	private Vector2 bulletScaleVector {
		get {
			if ( animFrameX == 1 ) {
				return new Vector2( 0.95f, 1.05f );
			}
			if ( animFrameX == 3 ) {
				return new Vector2( 1.05f, 0.95f );
			}

			return Vector2.One;
		}
	}

	private void drawBullet( SpriteBatch spriteBatch, float rotDeg ) {
		// The offset is scaled before it is rotated, so the squash follows each bullet's own
		// angle. The sprite also turns by that angle and is drawn at scale 4 around its center.
		spriteBatch.Draw( spriteSheet, Center + FlinchVector + Vector2.Transform( new Vector2( 0, -BulletOffset ) * bulletScaleVector, Matrix.CreateRotationZ( MathHelper.ToRadians( rotDeg ) ) ),
		  new Rectangle( 246, 956 + BulletColourOffset + bulletAnimFrameX * 16, 16, 16 ), Color.White, MathHelper.ToRadians( rotDeg ), new Vector2( 16 / 2, 16 / 2 ), 4, SpriteEffects.None, 0 );
	}

	private void releaseBullets() {
		if ( BULLET_COUNT <= 0 ) {
			return;
		}

		MIRIZOAudioEngine.PlaySound( "Generic Shoot Round Bullet", Center, volumeModifier: 1.25f );

		var vectorDir = Vector2.Zero;
		for ( int i = 0; i < BULLET_COUNT; i++ ) {
			// These angles match the ones in Draw, so bullets leave from where they were shown.
			// With 4 bullets at rotation 10 they go at 10, 100, 190 and 280 degrees.
			vectorDir = Vector2.Transform( new Vector2( 0, -1 ), Matrix.CreateRotationZ( MathHelper.ToRadians( BulletRotationDeg + 360.0f / BULLET_COUNT * i ) ) );

			// Each shot starts 48 pixels out and aims at a point 512 pixels out along the same
			// line.
			Enemy.FireBullet( Center + vectorDir * ( 24 * 2 ), Center + vectorDir * ( 256 * 2 ),
				false, BULLET_SPEED, BulletStyle.Ball96, bulletColour, 0 );
		}
	}

	public override void Initialize() {
		// Initialize resets the colour to Purple, so SetColour must come after it.
		bulletColour = ReflectType.Purple;
		BulletRotationDeg = Game1.RandomNumber.Next( 0, 360 );
		Width = DIMENSIONS;
		Height = DIMENSIONS;
		base.Initialize();
	}

	public override void Update( float elapsedTimeMilliseconds ) {
		animTimer += elapsedTimeMilliseconds;
		if ( animTimer >= 100 ) {
			animFrameX++;
			if ( animFrameX > 3 ) { animFrameX = 0; }
			animTimer = 0;
		}

		base.Update( elapsedTimeMilliseconds );

		// Rotation and bob advance once per Update, scaled by TimeSpeed rather than by elapsed
		// milliseconds.
		BulletRotationDeg += 0.5f * MIRIZOTimeEngine.TimeSpeed;
		BulletOffsetAngleDeg += 2.25f * MIRIZOTimeEngine.TimeSpeed;

		bulletAnimTimer += elapsedTimeMilliseconds;
		// The bullets switch between two frames every 600 ms.
		if ( bulletAnimTimer >= 75 * 8 ) {
			bulletAnimFrameX++;
			if ( bulletAnimFrameX > 1 ) { bulletAnimFrameX = 0; }
			bulletAnimTimer = 0;
		}

	}

	protected override void die( bool killedByPlayer = true ) {
		MIRIZOAudioEngine.PlaySound( "Big Blob Die", Center );
		// The bullets are fired before base.die runs.
		releaseBullets();
		E_5_BlobLarge.MakeDeathParticles( Center );
		base.die( killedByPlayer );
	}

	public override void Draw( SpriteBatch spriteBatch ) {
		spriteBatch.Draw( spriteSheet, Center + FlinchVector, new Rectangle( animFrameX * 72, 602, 72, 72 ), Color.White, 0, new Vector2( 72 / 2, 72 / 2 ), 4, SpriteEffects.None, 0 );

		if ( BULLET_COUNT > 0 ) {
			for ( int i = 0; i < BULLET_COUNT; i++ ) {
				drawBullet( spriteBatch, BulletRotationDeg + 360.0f / BULLET_COUNT * i );
			}
		}

		base.Draw( spriteBatch );
	}

}
