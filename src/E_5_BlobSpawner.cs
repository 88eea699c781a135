/*
 * Runs a fixed spawner that ignores all collisions and sends small and large blobs out of one face
 * at random intervals; it also holds difficulty tables, some of which E_5_BlobSmall reads.
 * Initialize resets the direction to None and randomizes the spawn timer and the bullet-blob
 * counter. SetDirection must follow, because Update removes a spawner still at None. Each Update
 * counts blobSpawnTimer down and, when it reaches zero, rolls CHANCE_OF_BIG_BLOB to choose
 * spawnBigBlob or spawnSmallBlob, then draws a new interval. Large blobs can get bullets once
 * bulletBlobCounter reaches its threshold.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace Bleed_II
{
    public class E_5_BlobSpawner : Enemy
    {
        #region Private Enums

        private enum BlobDirection { Up, Down, Left, Right, None };

        #endregion Private Enums

        #region Public Fields

        /// <summary>
        /// Each table has one entry per difficulty level and is read through
        /// MIRIZODifficultyEngine.GetValue. Every table needs an entry for each difficulty.
        /// </summary>
        public static int[] _chanceOfBigBlob = new int[] { 35, 35, 35, 35 };
        /// <summary>
        /// Read through NO_CONSECUTIVE_BULLET_BLOBS_WITHIN as the bulletBlobCounter threshold in
        /// spawnBigBlob.
        /// </summary>
        public static int[] _noConsecutiveBigBlobsWithin = new int[] { 7, 6, 5, 4 };
        /// <summary>
        /// Spawn interval bounds in milliseconds, since the timer is reduced by
        /// elapsedTimeMilliseconds.
        /// </summary>
        private static int[] _blobSpawnTimeMax = new int[] { 425, 400, 350, 275 };
        private static int[] _blobSpawnTimeMin = new int[] { 125, 110, 100, 100 };

        public static int[] _chanceBigBlobHasBullets = new int[] { 0, 40, 45, 50 };
        public static float[] _spawnerTimeModifier = new float[] { 0.70f, 0.75f, 0.85f, 0.95f };

        /// <summary>
        /// Read by E_5_BlobSmall's MIN_SPEED and MAX_SPEED to choose its launch speed.
        /// </summary>
        public static int[] _smallBlobSpeedMin = new int[] { 6, 6, 7, 7 };
        public static int[] _smallBlobSpeedMax = new int[] { 9, 10, 11, 11 };

        public static int[] _bigBlobSpeedMin = new int[] { 5, 5, 5, 5 };
        public static int[] _bigBlobSpeedMax = new int[] { 8, 9, 9, 10 };

        public static int[] _blobBulletCount = new int[] { 3, 3, 4, 6 };
        public static int[] _blobBulletSpeed = new int[] { 5, 6, 6, 7 };

        public static int[] _physSmallBlobSpeedMax = new int[] { 9, 10, 11, 12 };
        public static int[] _physBigBlobSpeedMax = new int[] { 12, 13, 15, 16 };
        #endregion Public Fileds

        #region Private Fields

        private BlobDirection blobDirection = BlobDirection.None;
        /// <summary>
        /// Counts large blobs since the last bullet blob. Initialize seeds it randomly, so the
        /// first bullet blob can come before a full threshold's worth of large blobs.
        /// </summary>
        private int bulletBlobCounter;
        private float blobSpawnTimer;
        /// <summary>
        /// Set by Deactivate and cleared by the next Update, which does nothing else; each call
        /// pauses the spawner for one update.
        /// </summary>
        private bool deactivated;

        #endregion Private Fields

        #region Public Constructors

        public E_5_BlobSpawner()
        {
            // Width and Height limit how far across the face blobs may spawn, through
            // maxBlobOffset.
            Width = 128;
            Height = 128;
            maxHealth = 9999;

            alwaysUpdate = true;
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        #endregion Public Constructors

        #region Private Properties

        /// <summary>
        /// Uses the same angles as the small blob, without the half turn, to rotate the sideways
        /// spawn offset onto the chosen face.
        /// </summary>
        private float rotationRad
        {
            get
            {
                switch (blobDirection)
                {
                    case BlobDirection.Down: return MathHelper.ToRadians(180.0f);
                    case BlobDirection.Left: return MathHelper.ToRadians(-90.0f);
                    case BlobDirection.Right: return MathHelper.ToRadians(90.0f);

                    default: return 0.0f;
                }
            }
        }

        #endregion Private Properties

        #region Public Methods

        /// <summary>
        /// Clamps to Up..Right, so passing None's value 4 gives Right. Without a call, the spawner
        /// stays at None and removes itself.
        /// </summary>
        public void SetDirection(int blobDirection)
        {
            blobDirection = (int)MathHelper.Clamp(blobDirection, (int)BlobDirection.Up, (int)BlobDirection.Right);

            this.blobDirection = (BlobDirection)blobDirection;
        }

        #endregion Public Methods
        #region Public Properties

        public static int CHANCE_OF_BIG_BLOB { get { return MIRIZODifficultyEngine.GetValue(_chanceOfBigBlob); } }
        public static int CHANCE_OF_BIG_BULLET_BLOB { get { return MIRIZODifficultyEngine.GetValue(_chanceBigBlobHasBullets); } }
        public static int NO_CONSECUTIVE_BULLET_BLOBS_WITHIN { get { return MIRIZODifficultyEngine.GetValue(_noConsecutiveBigBlobsWithin); } }

        public static int MAX_SPAWN_TIME { get { return MIRIZODifficultyEngine.GetValue(_blobSpawnTimeMax); } }
        public static int MIN_SPAWN_TIME { get { return MIRIZODifficultyEngine.GetValue(_blobSpawnTimeMin); } }

        #endregion Public Properties
        #region Public Methods

        public void Deactivate() { deactivated = true; }

        /// <summary>
        /// Resets the spawner
        /// </summary>
        public override void Initialize()
        {
            blobDirection = BlobDirection.None;

            deactivated = false;

            bulletBlobCounter = Game1.RandomNumber.Next(0, NO_CONSECUTIVE_BULLET_BLOBS_WITHIN);
            blobSpawnTimer = Game1.RandomNumber.Next(MIN_SPAWN_TIME, MAX_SPAWN_TIME);

            base.Initialize();
        }

        /// <summary>
        /// Updates the spawner
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            if (blobDirection == BlobDirection.None)
            {
                alive = false;
                return;
            }

            if (deactivated)
            {
                deactivated = false;

                return;
            }

            blobSpawnTimer -= elapsedTimeMilliseconds;

            // Only one blob spawns per Update however far the timer went below zero, and the reset
            // discards the remainder.
            if (blobSpawnTimer <= 0.0f)
            {
                if (MIRIZOUtility.GetRandomBool(CHANCE_OF_BIG_BLOB))
                    spawnBigBlob();
                else
                    spawnSmallBlob();

                blobSpawnTimer = Game1.RandomNumber.Next(MIN_SPAWN_TIME, MAX_SPAWN_TIME);
            }

            base.Update(elapsedTimeMilliseconds);
        }

        #endregion Public Methods
        #region Private Methods

        /// <summary>
        /// Half the spawner's size across the face in whole tiles, using integer division. A
        /// spawner 128 wide with 64-unit tiles gives 128/64/2 = 1. Any tile size above 64 gives 0,
        /// which turns off the random offset.
        /// </summary>
        private int maxBlobOffset
        {
            get
            {
                if (blobDirection == BlobDirection.Up || blobDirection == BlobDirection.Down)
                    return Width / Game1.TileSize / 2;
                else
                    return Height / Game1.TileSize / 2;
            }
        }

        private void spawnSmallBlob()
        {
            int randomOffset = 0;
            if (maxBlobOffset > 0)
                randomOffset = Game1.RandomNumber.Next(0, maxBlobOffset);

            // Built along X, then rotated by rotationRad so it runs across the face. For Right
            // with 64-unit tiles, (32, 0) becomes (0, 32).
            Vector2 spawnOffset = new Vector2(Game1.TileSize / 2 + randomOffset * Game1.TileSize, 0);
            if (MIRIZOUtility.GetRandomBool())
                spawnOffset *= -1;

            // The blob appears at the spawner's centre plus that offset and takes the spawner's
            // direction; its own launch later moves it forward.
            E_5_BlobSmall blob = MIRIZOEntityEngine.MakeGenericEntity<E_5_BlobSmall>(Center + Vector2.Transform(spawnOffset, Matrix.CreateRotationZ(rotationRad)), Vector2.Zero);
            blob.SetDirection((int)blobDirection);
        }

        private void spawnBigBlob()
        {
            int randomOffset = 0;
            if (maxBlobOffset > 0)
                randomOffset = Game1.RandomNumber.Next(-(maxBlobOffset - 1), maxBlobOffset - 1);

            Vector2 spawnOffset = new Vector2(Game1.TileSize / 2 + randomOffset * Game1.TileSize, 0);
            if (MIRIZOUtility.GetRandomBool())
                spawnOffset *= -1;

            E_5_BlobLarge blob = MIRIZOEntityEngine.MakeGenericEntity<E_5_BlobLarge>(Center + Vector2.Transform(spawnOffset, Matrix.CreateRotationZ(rotationRad)), Vector2.Zero);
            blob.SetDirection((int)blobDirection);

            bulletBlobCounter++;

            // A bullet blob needs the counter at the threshold and a passed chance roll. On
            // success the counter restarts at 0, so the next bullet blob can come no sooner than
            // the threshold-th large blob after it.
            if (bulletBlobCounter >= NO_CONSECUTIVE_BULLET_BLOBS_WITHIN && MIRIZOUtility.GetRandomBool(CHANCE_OF_BIG_BULLET_BLOB))
            {
                ReflectType reflectType = DetermineReflectType(BulletReflectProperties.MatchingPlayer);

                // Bullets default to MatchingPlayer reflect behaviour. They switch to
                // OppositePlayer when GetConditionalBool(2) and the unreflectable-chance roll both
                // pass.
                if (MIRIZODifficultyEngine.GetConditionalBool(2) && MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                    reflectType = DetermineReflectType(BulletReflectProperties.OppositePlayer);

                blob.SetParameters(reflectType, true);
                bulletBlobCounter = 0;
            }
        }

        #endregion Private Methods
    }
}
