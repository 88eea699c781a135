/*
 * Spawns small and large weightless blobs from a fixed, non-colliding spawner once a direction has
 * been set. Each time a countdown runs out, it places one blob at a random offset along the
 * spawner's width, rotated to match the direction, unless 80 blobs are already active. Difficulty
 * values control the spawn rate, the large-blob chance and how often large blobs carry bullets.
 * SetDirection has to run after Initialize, because Initialize clears the direction and Update
 * then ends the spawner.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;



namespace Bleed_II;
public class E_5_WeightlessBlobSpawner : Enemy {
	/// <summary>
	/// Counts large blobs since the last one that was given bullets. It starts at a random value
	/// below the threshold, so the first bullet blob can come early.
	/// </summary>
	private int bulletBlobCounter;
	private int blobsLifeSpan;
	/// <summary>
	/// Milliseconds until the next spawn, counted down at a rate scaled by the difficulty modifier.
	/// </summary>
	private float blobSpawnTimer;

	private enum BlobDirection { Up, Down, Left, Right, None }
	private BlobDirection blobDirection = BlobDirection.None;

	private bool deactivated;

	private int spawnTimeMin = 80;
	private int spawnTimeMax = 300;

	public E_5_WeightlessBlobSpawner() {
		Width = 128;
		Height = 128;
		maxHealth = 9999;
		alwaysUpdate = true;
		ignoreAllCollisions = true;
		collidesWithEntities = false;
		collidesWithTiles = false;
	}

	/// <summary>
	/// Angle used to turn the spawn offset. Up and None both give 0.
	/// </summary>
	private float rotationRad => blobDirection switch {
		BlobDirection.Down => MathHelper.ToRadians(180),
		BlobDirection.Left => MathHelper.ToRadians(-90),
		BlobDirection.Right => MathHelper.ToRadians(90),
		_ => 0,
	};

	/// <summary>
	/// The direction is clamped to 0 to 3, so this can never select None. The spawn times are
	/// replaced only when min does not exceed max; otherwise the previous range stays.
	/// </summary>
	public void SetDirection( int blobDirection, int blobsLifeSpan = 3500, int spawnTimeMin = 80, int spawnTimeMax = 300 ) {
		blobDirection = (int) MathHelper.Clamp( blobDirection, 0, 3 );
		this.blobDirection = (BlobDirection) blobDirection;

		this.blobsLifeSpan = blobsLifeSpan;

		if ( spawnTimeMin <= spawnTimeMax ) {
			this.spawnTimeMin = spawnTimeMin;
			this.spawnTimeMax = spawnTimeMax;
		}
	}

	private int MAX_BLOBS => 80;

	private int CHANCE_OF_BIG_BLOB => MIRIZODifficultyEngine.GetValue( E_5_BlobSpawner._chanceOfBigBlob );
	private int CHANCE_OF_BIG_BULLET_BLOB => MIRIZODifficultyEngine.GetValue( E_5_BlobSpawner._chanceBigBlobHasBullets );
	private int NO_CONSECUTIVE_BULLET_BLOBS_WITHIN => MIRIZODifficultyEngine.GetValue( E_5_BlobSpawner._noConsecutiveBigBlobsWithin );

	public void Deactivate() {
		deactivated = true;
	}

	public override void Initialize() {
		blobDirection = BlobDirection.None;
		blobsLifeSpan = 3500;
		spawnTimeMin = 80;
		spawnTimeMax = 300;

		// Initialize puts the direction back to None, so SetDirection must follow it. An Update
		// while the direction is still None marks the spawner dead.
		bulletBlobCounter = Game1.RandomNumber.Next( 0, NO_CONSECUTIVE_BULLET_BLOBS_WITHIN );
		blobSpawnTimer = Game1.RandomNumber.Next( spawnTimeMin, spawnTimeMax );
		base.Initialize();
	}

	public override void Update( float elapsedTimeMilliseconds ) {
		if ( blobDirection == BlobDirection.None) {
			alive = false;
			return; //No direction set
		}

		// A Deactivate call skips exactly one Update, because the flag clears itself here.
		if ( deactivated ) {
			deactivated = false;
			return;
		}

		var activeBlobCount = 0;
		activeBlobCount += MIRIZOEntityEngine.FindAllActive<E_5_WeightlessBlobSmall>().Count;
		activeBlobCount += MIRIZOEntityEngine.FindAllActive<E_5_WeightlessBlobLarge>().Count;

		blobSpawnTimer -= elapsedTimeMilliseconds * MIRIZODifficultyEngine.GetValue( E_5_BlobSpawner._spawnerTimeModifier );
		if ( blobSpawnTimer <= 0 ) {
			if ( activeBlobCount < MAX_BLOBS ) {
				if ( MIRIZOUtility.GetRandomBool( CHANCE_OF_BIG_BLOB ) ) {
					spawnBigBlob();
				}
				else {
					spawnSmallBlob();
				}
			}
			// The timer restarts even when the 80-blob cap blocks a spawn, so a full field just
			// skips that cycle.
			blobSpawnTimer = Game1.RandomNumber.Next( spawnTimeMin, spawnTimeMax );
		}

		base.Update( elapsedTimeMilliseconds );
	}

	/// <summary>
	/// Half of the spawner's size, counted in whole tiles. With a 32-pixel tile this is 128 / 32 /
	/// 2 = 2.
	/// </summary>
	private int maxBlobOffset {
		get {
			if ( blobDirection == BlobDirection.Up || blobDirection == BlobDirection.Down ) {
				return Width / Game1.TileSize / 2;
			}
			else {
				return Height / Game1.TileSize / 2;
			}
		}
	}

	private void spawnSmallBlob() {
		var offset = 0;
		if ( maxBlobOffset > 0 ) {
			// The upper bound of Next is exclusive, so a value of 2 gives 0 or 1. After the
			// half-tile shift and the random sign, the blob sits at ±0.5 or ±1.5 tiles from the
			// center.
			offset = Game1.RandomNumber.Next( 0, maxBlobOffset );
		}
		Vector2 offsetVector = new Vector2( Game1.TileSize / 2 + offset * Game1.TileSize, 0 );
		if ( MIRIZOUtility.GetRandomBool() ) {
			offsetVector *= -1;
		}

		// The offset is built along x and then rotated by rotationRad, so for Left and Right it
		// runs along the y-axis.
		var smallBlob = MIRIZOEntityEngine.MakeGenericEntity<E_5_WeightlessBlobSmall>( Center + Vector2.Transform( offsetVector, Matrix.CreateRotationZ( rotationRad ) ), Vector2.Zero );
		smallBlob.SetDirection( (int) blobDirection, blobsLifeSpan );
	}

	private void spawnBigBlob() {  
		var offset = 0;
		if ( maxBlobOffset > 0 ) {
			// The range is -(m-1) up to m-2. With 2 this gives -1 or 0, which becomes ±0.5 tiles
			// after the shift and sign flip, so large blobs stay nearer the center. With 1 the
			// call is Next(0,0), which returns 0.
			offset = Game1.RandomNumber.Next( -( maxBlobOffset - 1 ), maxBlobOffset - 1 );
		}
		Vector2 offsetVector = new Vector2( Game1.TileSize / 2 + offset * Game1.TileSize, 0 );
		if ( MIRIZOUtility.GetRandomBool() ) {
			offsetVector *= -1;
		}

		var bigBlob = MIRIZOEntityEngine.MakeGenericEntity<E_5_WeightlessBlobLarge>( Center + Vector2.Transform( offsetVector, Matrix.CreateRotationZ( rotationRad ) ), Vector2.Zero );
		bigBlob.SetDirection( (int) blobDirection, blobsLifeSpan );


		//Colouroffset handling
		bulletBlobCounter++;
		// The bullet chance is rolled only after enough large blobs have passed. A success resets
		// the counter.
		if ( bulletBlobCounter >= NO_CONSECUTIVE_BULLET_BLOBS_WITHIN && MIRIZOUtility.GetRandomBool( CHANCE_OF_BIG_BULLET_BLOB ) ) {
			ReflectType colour = Enemy.DetermineReflectType( BulletReflectProperties.MatchingPlayer );
			// The colour normally matches the player's. When difficulty condition 2 holds, a
			// further roll can switch it to the opposite colour.
			if ( MIRIZODifficultyEngine.GetConditionalBool( 2 ) == true
					&& MIRIZOUtility.GetRandomBool( MIRIZODifficultyEngine.GetUnreflectableChance() ) ) {
				colour = Enemy.DetermineReflectType( BulletReflectProperties.OppositePlayer );
			}

			bigBlob.SetParameters( colour, true );

			bulletBlobCounter = 0;
		}
	}
}
