/*
 * Spawns physics blobs from a fixed opening that faces one of four directions. Whenever its timer
 * runs out it spawns one blob, as long as the live blob count is under a cap. SetDirection must be
 * called before the first Update, or the spawner removes itself. Big blobs are sometimes given
 * bullets, and bulletBlobCounter enforces a minimum number of plain big blobs between bullet ones.
 * Spawning is skipped on any frame in which the spawner is far from the camera or has been
 * deactivated.
 */
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    public class E_5_PhysBlobSpawner : Enemy
    {
        #region Fields

        /// <summary>
        /// The ordering must match E_5_PhysBlobSmall's enum, because the value is passed to spawned
        /// blobs as an int.
        /// </summary>
        BlobDirection blobDirection = BlobDirection.None;

        /// <summary>
        /// Big blobs spawned since the last bullet blob, started at a random value below
        /// NO_CONSECUTIVE_BULLET_BLOBS_WITHIN.
        /// </summary>
        int bulletBlobCounter;

        /// <summary>
        /// Milliseconds until the next spawn attempt, counted down at a rate scaled by difficulty.
        /// </summary>
        float blobSpawnTimer;

        /// <summary>
        /// Consumed by the next Update, so it suppresses spawning for one frame only; the distance
        /// check sets it again each frame the spawner is far away.
        /// </summary>
        bool deactivated;

        #endregion

        #region Constructor(s) & Load

        public E_5_PhysBlobSpawner()
        {
            this.Width = 128;
            this.Height = 128;

            this.maxHealth = 9999;

            alwaysUpdate = true;

            ignoreAllCollisions = true;

            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        #endregion

        float rotationRad
        {
            get
            {
                switch (blobDirection)
                {
                    case BlobDirection.Down:
                        return MathHelper.ToRadians(180);
                    case BlobDirection.Left:
                        return MathHelper.ToRadians(-90f);
                    case BlobDirection.Right:
                        return MathHelper.ToRadians(90f);
                    default:
                        return 0f;
                }
            }
        }

        public void SetDirection(int blobDirection)
        {
            blobDirection = (int)MathHelper.Clamp(blobDirection, 0, 3);

            this.blobDirection = (BlobDirection)blobDirection;
        }

        int MAX_BLOBS { get { return 70; } }
        int CHANCE_OF_BIG_BLOB { get { return 60; } }
        /// <summary>
        /// Difficulty chance scaled by 0.7 and truncated; for example, 50 becomes 35.
        /// </summary>
        int CHANCE_OF_BIG_BULLET_BLOB
        {
            get
            {
                return (int)(((float)MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._chanceBigBlobHasBullets)) * 
                    0.7f);
            }
        }
        int NO_CONSECUTIVE_BULLET_BLOBS_WITHIN { get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._noConsecutiveBigBlobsWithin); } }

        int MAX_SPAWN_TIME { get { return 640; } }
        int MIN_SPAWN_TIME { get { return 225; } }

        public void Deactivate()
        {
            this.deactivated = true;
        }
        /// <summary>
        /// The bullet counter starts at a random value, so the first bullet blob can come sooner
        /// than the usual gap.
        /// </summary>
        public override void Initialize()
        {
            blobDirection = BlobDirection.None;

            bulletBlobCounter = Game1.RandomNumber.Next(0, NO_CONSECUTIVE_BULLET_BLOBS_WITHIN);

            blobSpawnTimer = (float)Game1.RandomNumber.Next(MIN_SPAWN_TIME, MAX_SPAWN_TIME);

            base.Initialize();
        }
        public override void Update(float elapsedTimeMilliseconds)
        {
            // A spawner whose direction was never set removes itself on its first update.
            if (blobDirection == BlobDirection.None)
            {
                alive = false;
                return;
            }

            // More than two view widths from the view's centre counts as out of range.
            if ((this.Center - new Vector2(Game1.Camera.ViewArea.Center.X, Game1.Camera.ViewArea.Center.Y)).Length() > Game1.Camera.ViewArea.Width * 2)
            {
                deactivated = true;
            }
            if (deactivated)
            {
                deactivated = false;
                return;
            }

            // For example, with a modifier of 2 the countdown runs twice as fast, so 640 ms of
            // delay passes in 320 ms.
            blobSpawnTimer -= (elapsedTimeMilliseconds * MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._spawnerTimeModifier));

            if (blobSpawnTimer <= 0f)
            {
                // Small blobs are counted from the active list, and large blobs by checking Alive
                // on every instance.
                int count = 0;
                count += MIRIZOEntityEngine.FindAllActive<E_5_PhysBlobSmall>().Count;
                foreach (E_5_PhysBlobLarge blob in MIRIZOEntityEngine.FindAll<E_5_PhysBlobLarge>())
                {
                    if (blob.Alive)
                    {
                        count++;
                    }
                }

                // At or above 70 live blobs no blob is spawned, but the timer still resets, so the
                // next attempt waits a full delay.
                if (count < MAX_BLOBS)
                {
                    if (MIRIZOUtility.GetRandomBool(CHANCE_OF_BIG_BLOB))
                    {
                        spawnBigBlob();
                    }
                    else
                    {
                        spawnSmallBlob();
                    }
                }

                // Next.Next excludes its upper bound, so the delay is 225 to 639 ms before the
                // difficulty modifier.
                blobSpawnTimer = (float)Game1.RandomNumber.Next(MIN_SPAWN_TIME, MAX_SPAWN_TIME);
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Half the spawner's span across its opening, in whole tiles; for example, a span of 4
        /// tiles gives 2.
        /// </summary>
        int maxBlobOffset
        {
            get
            {
                if (blobDirection == BlobDirection.Up || blobDirection == BlobDirection.Down)
                {
                    return (this.Width / Game1.TileSize) / 2;
                }
                else
                {
                    return (this.Height / Game1.TileSize) / 2;
                }
            }
        }

        /// <summary>
        /// Places the blob half a tile plus 0 to maxBlobOffset-1 whole tiles from the centre, on a
        /// random side, rotated so the offset runs across the opening; with maxBlobOffset 2 that is
        /// ±0.5 or ±1.5 tiles.
        /// </summary>
        void spawnSmallBlob()
        {
            int blobOffset = 0;

            if (maxBlobOffset > 0)
            {
                blobOffset = Game1.RandomNumber.Next(0, maxBlobOffset);
            }

            Vector2 blobOffsetVec = new Vector2(Game1.TileSize / 2 + (blobOffset * Game1.TileSize), 0f);

            if (MIRIZOUtility.GetRandomBool())
            {
                blobOffsetVec *= -1f;
            }

            E_5_PhysBlobSmall blob = MIRIZOEntityEngine.MakeGenericEntity<E_5_PhysBlobSmall>(this.Center + Vector2.Transform(blobOffsetVec, Matrix.CreateRotationZ(rotationRad)), Vector2.Zero);
            blob.SetDirection((int)blobDirection);
        }
        void spawnBigBlob()
        {
            int blobOffset = 0;

            if (maxBlobOffset > 0)
            {
                // Big blobs stay nearer the centre: with maxBlobOffset 2 the roll gives -1 or 0,
                // so the final offset is ±0.5 tiles.
                blobOffset = Game1.RandomNumber.Next(-(maxBlobOffset - 1), (maxBlobOffset - 1));
            }

            Vector2 blobOffsetVec = new Vector2(Game1.TileSize / 2 + (blobOffset * Game1.TileSize), 0f);

            if (MIRIZOUtility.GetRandomBool())
            {
                blobOffsetVec *= -1f;
            }
            
            E_5_PhysBlobLarge blob = MIRIZOEntityEngine.MakeGenericEntity<E_5_PhysBlobLarge>(this.Center + Vector2.Transform(blobOffsetVec, Matrix.CreateRotationZ(rotationRad)), Vector2.Zero);
            blob.SetDirection((int)blobDirection);

            // Incremented before the check, so with a required gap of 3, two plain big blobs come
            // between bullet blobs at minimum.
            this.bulletBlobCounter++;
            if (bulletBlobCounter >= NO_CONSECUTIVE_BULLET_BLOBS_WITHIN && MIRIZOUtility.GetRandomBool(CHANCE_OF_BIG_BULLET_BLOB))
            {
                // Bullets normally match the player's reflect type; under the red-opposite-blue
                // challenge, an unreflectable roll switches them to the opposite type.
                ReflectType type = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                if (MIRIZODifficultyEngine.GetConditionalBool((int)DidChallenges._RedBulletsOppositeBlue) && MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                {
                    type = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                }
                blob.SetParameters(type, true);

                bulletBlobCounter = 0;
            }
        }

        /// <summary>
        /// Cast to int and handed to spawned blobs, so the order must match the blob's enum.
        /// </summary>
        private enum BlobDirection
        {
            Up,
            Down,
            Left,
            Right,
            None,
        }
    }
}
