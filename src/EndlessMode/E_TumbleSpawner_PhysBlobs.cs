/*
 * Runs an endless-mode emitter: a strip of tiles, turned in quarter steps, that drops small and
 * large tumble blobs from random slots along its length on a randomized timer. Initialize zeroes
 * the rotation, direction and timers, so SetParameters has to come after it to set orientation,
 * length and the first delay. Update then counts that delay down and spawns while fewer than
 * MAX_BLOBS blobs are alive. Large blobs share a counter that now and then turns one into a
 * bullet-carrying blob. Draw lays out segments and end caps along the same rotated axis used for
 * spawning.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System; using System.Collections.Generic; using System.Linq; using System.Text;

namespace Bleed_II.EndlessMode
{
    public class E_TumbleSpawner_PhysBlobs : EndlessEnemy
    {
        public static int[] _physSmallBlobSpeedMax = new int[] { 9, 10, 11, 12 };
        public static int[] _physBigBlobSpeedMax = new int[] { 12, 13, 15, 16 };
        public static int[] _blobBulletCount = new int[] { 3, 3, 4, 6 };
        public static int[] _blobBulletSpeed = new int[] { 5, 6, 6, 7 };

        /// <summary>
        /// Four-entry tables; MIRIZODifficultyEngine.GetValue picks one entry from each at the
        /// point of use.
        /// </summary>
        int[] _chanceOfBigBulletBlob = { 0, 40, 45, 50 };
        int[] _noConsecutiveBulletBlobsWithin = { 8, 7, 6, 5 };

        /// <summary>
        /// Spawn delay bounds in milliseconds, since Update subtracts elapsed milliseconds from the
        /// timer.
        /// </summary>
        int[] _blobSpawnTimeMin = { 300, 275, 250, 225 };
        int[] _blobSpawnTimeMax = { 700, 675, 650, 625 };


        /// <summary>
        /// Large blobs spawned since the last bullet blob, compared against
        /// _noConsecutiveBulletBlobsWithin.
        /// </summary>
        int bulletBlobCounter;
        float blobSpawnTimer;
        /// <summary>
        /// Added to every delay after the first; the first delay set in SetParameters leaves it
        /// out.
        /// </summary>
        int extraSpawnTime;
        float rotationRad;
        int blobDirection;

        /// <summary>
        /// One cap shared by small and large blobs combined.
        /// </summary>
        public static int MAX_BLOBS { get { return 70; } }
        int CHANCE_OF_BIG_BLOB { get { return 75; } }

        public E_TumbleSpawner_PhysBlobs()
        {
            // No tile or entity collisions and always updated; SetParameters resets this size and
            // stretches one side.
            Width = 64;
            Height = 64;
            collidesWithTiles = false;
            collidesWithEntities = false;
            ignoreAllCollisions = true;
            alwaysUpdate = true;
            maxHealth = 16;
            damage = 10;
            knockback = 10;
        }

        public override int GetDrawOrder()
        {
            return 5020;
        }

        public override void Initialize()
        {
            rotationRad = 0;
            blobDirection = 0;
            blobSpawnTimer = 0;
            bulletBlobCounter = 0;
            extraSpawnTime = 0;

            base.Initialize();
        }

        public void SetParameters(int rotation, int slotCount, int extraSpawnTime)
        {
            // Rotation is a quarter-turn count: 0 is unrotated and sends blobs North, 1 is 90
            // degrees and sends them West, and so on; other values are clamped into 0..3.
            rotation = (int)MathHelper.Clamp(rotation, 0, 3);
            rotationRad = MathHelper.ToRadians(90) * rotation;
            if (rotation == 0)
                blobDirection = (int)Direction.North;
            else if (rotation == 1)
                blobDirection = (int)Direction.West;
            else if (rotation == 2)
                blobDirection = (int)Direction.South;
            else if (rotation == 3)
                blobDirection = (int)Direction.East;

            Width = 64;
            Height = 64;
            // The slot count is forced to a positive even number so the strip splits evenly around
            // Center: 0 or less becomes 2, and 3 becomes 4. Only the side along the rotated axis
            // stretches.
            if (slotCount <= 0)
                slotCount = 2;
            if (slotCount % 2 != 0)
                slotCount += 1;
            if ((rotation == 0) || (rotation == 2))
                Width = slotCount * Game1.TileSize;
            else
                Height = slotCount * Game1.TileSize;

            blobSpawnTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_blobSpawnTimeMin),
                MIRIZODifficultyEngine.GetValue(_blobSpawnTimeMax));
            this.extraSpawnTime = extraSpawnTime;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // More than two view widths from the camera center the spawner freezes: the timer
            // stops and base.Update is skipped.
            if ((Game1.Camera.Center - Center).Length() > Game1.Camera.ViewArea.Width * 2)
                return;

            blobSpawnTimer -= elapsedTimeMilliseconds;
            if (blobSpawnTimer <= 0)
            {
                // Small blobs come from FindAllActive while large ones are filtered on Alive; both
                // count toward the cap.
                int total = 0;
                total += MIRIZOEntityEngine.FindAllActive<E_TumbleBlobSmall>().Count;
                foreach (E_TumbleBlobLarge blob in MIRIZOEntityEngine.FindAll<E_TumbleBlobLarge>())
                    if (blob.Alive)
                        total++;

                if (total < MAX_BLOBS)
                {
                    if (MIRIZOUtility.GetRandomBool(CHANCE_OF_BIG_BLOB))
                        spawnBigBlob();
                    else spawnSmallBlob();
                }

                // The timer is rearmed even when the cap blocked the spawn, so a full field skips
                // this cycle rather than spawning as soon as room opens.
                blobSpawnTimer = extraSpawnTime + Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_blobSpawnTimeMin),
                    MIRIZODifficultyEngine.GetValue(_blobSpawnTimeMax));
            }

            base.Update(elapsedTimeMilliseconds);
        }

        void spawnSmallBlob()
        {
            // Picks a slot center on one side: with 4 slots, maxBlobOffset is 2, offset comes from
            // Next(0, 2), and x is TileSize/2 plus offset tiles, negated half the time for the
            // other side, then rotated with the strip.
            int offset = 0;
            if (maxBlobOffset > 0)
                offset = Game1.RandomNumber.Next(0, maxBlobOffset);
            Vector2 pos = new Vector2((Game1.TileSize / 2) + (offset * Game1.TileSize), 0);
            if (MIRIZOUtility.GetRandomBool())
                pos *= -1;

            E_TumbleBlobSmall blob = MIRIZOEntityEngine.MakeGenericEntity<E_TumbleBlobSmall>(Center +
                Vector2.Transform(pos, Matrix.CreateRotationZ(rotationRad)), Vector2.Zero);
            blob.SetDirection(blobDirection);
        }

        void spawnBigBlob()
        {
            int offset = 0;
            if (maxBlobOffset > 0)
                offset = Game1.RandomNumber.Next(-(maxBlobOffset - 1), (maxBlobOffset - 1));
            Vector2 pos = new Vector2((Game1.TileSize / 2) + (offset * Game1.TileSize), 0);
            if (MIRIZOUtility.GetRandomBool())
                pos *= -1;

            E_TumbleBlobLarge blob = MIRIZOEntityEngine.MakeGenericEntity<E_TumbleBlobLarge>(Center +
                Vector2.Transform(pos, Matrix.CreateRotationZ(rotationRad)), Vector2.Zero);
            blob.SetDirection(blobDirection);

            // Counts every large blob; once the count reaches the threshold, each further large
            // blob rolls the bullet chance until one succeeds, which resets the count.
            bulletBlobCounter++;
            if (bulletBlobCounter >= MIRIZODifficultyEngine.GetValue(_noConsecutiveBulletBlobsWithin)
                && MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_chanceOfBigBulletBlob)))
            {
                // Bullets default to MatchingPlayer reflection; when GetConditionalBool(2) holds
                // and the unreflectable roll passes, they switch to OppositePlayer.
                ReflectType reflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                if (MIRIZODifficultyEngine.GetConditionalBool(2)
                    && MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                    reflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);

                blob.SetParameters(reflectType, true);

                bulletBlobCounter = 0;
            }
        }


        int longestSide { get { if (Height > Width) return Height; else return Width; } }
        /// <summary>
        /// Half the slot count along the longest side, e.g. 4 slots gives 2; it bounds the random
        /// offset in both spawn methods.
        /// </summary>
        int maxBlobOffset { get { return ((longestSide / Game1.TileSize) / 2); } }

        int SlotCount { get { return longestSide / Game1.TileSize; } }

        /// <summary>
        /// End-cap centers sit 32 pixels in from each end of the strip along the rotated axis.
        /// </summary>
        Vector2 endPointPosL
        {
            get { return Center + Vector2.Transform(new Vector2((-longestSide / 2) + 32, 0), Matrix.CreateRotationZ(rotationRad)); }
        }

        Vector2 endPointPosR
        {
            get { return Center + Vector2.Transform(new Vector2((longestSide / 2) - 32, 0), Matrix.CreateRotationZ(rotationRad)); }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Segments are drawn in mirrored pairs at plus and minus (s*TileSize - 32): 6 slots
            // gives s = 1 and 2, 4 slots only 1, and 2 slots none, leaving just the caps.
            for (int s = 1; s < (SlotCount / 2); s++)
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                    Center + Vector2.Transform(new Vector2(-(s * Game1.TileSize) + 32, 0), Matrix.CreateRotationZ(rotationRad)),
                    new Rectangle(309, 641, 18, 24),
                    Color.White, rotationRad,
                    new Vector2(9, 8), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                    Center + Vector2.Transform(new Vector2((s * Game1.TileSize) - 32, 0), Matrix.CreateRotationZ(rotationRad)),
                    new Rectangle(309, 641, 18, 24),
                    Color.White, rotationRad,
                    new Vector2(9, 8), 4, SpriteEffects.None, 0);
            }

            // Left and right caps use their own source rectangles and origins, drawn at 4x scale
            // with the strip's rotation.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                    endPointPosL,
                    new Rectangle(289, 641, 22, 24),
                    Color.White, rotationRad,
                    new Vector2(13, 8), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                    endPointPosR,
                    new Rectangle(326, 641, 22, 24),
                    Color.White, rotationRad,
                    new Vector2(8, 8), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
    }
}
