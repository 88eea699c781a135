/*
 * Builds and runs a procedurally generated level from a chain of chunks. GenerateLevel picks a
 * chunk sequence and places each chunk end to end after the one before it. It then repairs
 * overlaps caused by direction-reversing chunks, copies every chunk's tile grids into one
 * level-wide set, re-tiles the seams and sets the player start. The list chunkList and the chunkID
 * counter are shared by all generation steps, and every chunk's position is derived from its
 * predecessor, so any insert, remove or move must be followed by realigning from that index.
 * Derived classes supply the chunk pools, tile IDs, type weights, cooldowns and looping audio, and
 * Initialize must run after GenerateLevel because it reads the first chunk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Abstract level whose layout is generated at run time rather than loaded. A derived class
    /// decides which concrete chunks, tiles and audio an environment uses, while this class owns
    /// the assembly pipeline, the scoring of respawning enemies and the per-frame chunk updates.
    /// </summary>
    public abstract class EndlessEnvironment : Level
    {
        //---------------------------------------------
        // ENUMS ------------------------------------

        public enum EndlessRespawningEnemyType
        {
            Barrel = 0,
            LilGuppy,
            Rock,
            Drone,
            Ghost,
            Spore,
            Blob,

            /// <summary>
            /// Count sentinel, not a real enemy type: it sizes respawningEnemies_relevantKills and
            /// bounds the index check in Alert_KilledRespawningEnemy.
            /// </summary>
            SizeOf,
        }

        /// <summary>
        /// Categories of chunk. The value of Boss also serves as the count of non-boss categories,
        /// so the weight and cooldown arrays have one slot each for Cap through Vertical.
        /// </summary>
        protected enum ChunkType
        {
            Cap = 0,
            Standard,
            Hazard,
            Safe,
            UTurn,
            Vertical,
            Boss,
        }

        //---------------------------------------------
        // VARIABLES --------------------------------

        private bool isBossFightBegun;

        protected bool IsBossFightBegun
        {
            get { return isBossFightBegun; }
        }

        /// <summary>
        /// Sets isBossFightBegun to true.
        /// </summary>
        public void Alert_BossFightBegun()
        {
            isBossFightBegun = true;
        }

        /// <summary>
        /// Running counter behind chunk IDs. insertChunk gives each inserted chunk ten times this
        /// value and then increments it, so IDs come out as 0, 10, 20 and so on.
        /// STEP_1_createChunks resets it, and chunks added during overlap resolution also draw from
        /// it.
        /// </summary>
        protected int chunkID;

        /// <summary>
        /// Maps a tile ID to its mirrored counterpart for mirrored chunk layouts. It starts empty
        /// and is filled only by an initializeMirrorMap override.
        /// </summary>
        protected Dictionary<int, int> tilesetMirrorMap = new Dictionary<int, int>();

        /// <summary>
        /// Remaining point-earning kills per respawning enemy type, indexed by the enum value. It
        /// starts as all zeros, so kills award nothing until Initialize loads the maximums.
        /// </summary>
        private int[] respawningEnemies_relevantKills = new int[(int)EndlessRespawningEnemyType.SizeOf];

        /// <summary>
        /// Returns a fresh array on every read, so assigning it in Initialize gives the level its
        /// own counters that the decrements in Alert_KilledRespawningEnemy cannot carry into the
        /// next read. Entries follow the order of EndlessRespawningEnemyType, seven values for
        /// seven types.
        /// </summary>
        private int[] MAX_RELEVANT_KILLS
        {
            get { return new int[] { 6, 10, 16, 12, 16, 10, 16 }; }
        }

        /// <summary>
        /// Awards points for a kill of a respawning enemy, with the reward shrinking as that type's
        /// budget is used up. Out-of-range types and exhausted budgets give nothing.
        /// </summary>
        public void Alert_KilledRespawningEnemy(EndlessRespawningEnemyType enemyType)
        {
            int index = (int)enemyType;

            if (index < 0 || index >= (int)EndlessRespawningEnemyType.SizeOf)
                return;

            if (respawningEnemies_relevantKills[index] <= 0)
                return;

            // Tiers are thirds of the type's maximum, truncated to int. For Rock (max 16) the
            // thresholds are (int)10.67 = 10 and (int)5.33 = 5, so remaining counts 16 to 10 pay
            // major, 9 to 5 pay medium, and 4 to 1 pay minor. For Barrel (max 6) the thresholds
            // are 4 and 2.
            int givePoints = Enemy.PointWorth_EnemyMinor;
            if (respawningEnemies_relevantKills[index] >= (int)((float)MAX_RELEVANT_KILLS[index] / 3f * 2f))
                givePoints = Enemy.PointWorth_EnemyMajor;
            else if (respawningEnemies_relevantKills[index] >= (int)((float)MAX_RELEVANT_KILLS[index] / 3f))
                givePoints = Enemy.PointWorth_EnemyMedium;

            MIRIZOStatsEngine.AddPoints(givePoints);
            // Decrement after paying so the count checked above is the one before this kill. Once
            // the count reaches zero, the early return stops further payouts for that type.
            respawningEnemies_relevantKills[index]--;
        }

        /// <summary>
        /// Every chunk type chosen by getRandomChunkType, in order. Only that method appends to it
        /// and the shown code never clears it, so the none-before and cooldown rules count all
        /// picks made by this instance.
        /// </summary>
        private List<ChunkType> chunkTypeHistory = new List<ChunkType>();

        /// <summary>
        /// Relative weight of each non-boss type, indexed by ChunkType. Index 0 (Cap) is never read
        /// by getRandomChunkType, and values are clamped to 0..10 there. With these defaults only
        /// Standard has weight, so every random middle chunk is Standard unless a derived class
        /// changes the array.
        /// </summary>
        protected int[] chunk_Weights = new int[] { 0, 10, 0, 0, 0, 0 };

        /// <summary>
        /// Per type, the minimum number of earlier random picks before that type may appear. Zero
        /// means no restriction.
        /// </summary>
        protected int[] chunk_NoneBefore = new int[(int)ChunkType.Boss];

        /// <summary>
        /// Per type, the number of most recent picks (plus one) that must not contain the type for
        /// it to be eligible again. Zero disables the rule.
        /// </summary>
        protected int[] chunk_CooldownMin = new int[(int)ChunkType.Boss];

        /// <summary>
        /// Per type, a window (plus one) of recent picks. If the type is absent from the whole
        /// window, it gets a boosted weight of 15. Zero disables the rule.
        /// </summary>
        protected int[] chunk_CooldownMax = new int[(int)ChunkType.Boss];

        /// <summary>
        /// Ordered chunk chain for the level. Each entry after the first is positioned relative to
        /// the entry before it, and index 0 is the anchor that realigning never moves.
        /// </summary>
        protected List<EnvChunk> chunkList = new List<EnvChunk>();
        public List<EnvChunk> ChunkList
        {
            get { return chunkList; }
        }

        /// <summary>
        /// Reports the travel direction of the last chunk. An empty list counts as left to right.
        /// </summary>
        public bool EnvironmentEndsRightToLeft
        {
            get
            {
                if (chunkList.Count <= 0)
                    return false;

                return chunkList[chunkList.Count-1].IsRightToLeft;
            }
        }

        //-------------------------------------------
        // METHODS ----------------------------------

        public EndlessEnvironment()
        {
            // The camera sits seven tiles to the right of its target, and the level starts at half
            // zoom.
            cameraOffset = new Vector2(7, 0) * Game1.TileSize;

            levelZoom = 0.5f;

            // Runs any derived override before that derived class's own constructor body has
            // executed, so an override can rely only on field initializers.
            initializeMirrorMap();
            
            // Environment number 1 or lower uses screenshot One, 2 and 3 use Two, and 4 or higher
            // uses Three.
            if (MIRIZOEndlessModeEngine.CurrentEnvironmentNumber <= 1)
                screenshotIndex = ScreenshotIndex.One;
            else if (MIRIZOEndlessModeEngine.CurrentEnvironmentNumber <= 3)
                screenshotIndex = ScreenshotIndex.Two;
            else
                screenshotIndex = ScreenshotIndex.Three;

            musicTrack = MIRIZOEndlessModeEngine.GetRandomMusicTrack();
        }

        /// <summary>
        /// Identifies which concrete environment a subclass represents.
        /// </summary>
        public abstract EndlessEnvironmentType GetEnvironmentType();

        #region TILE SETS

        /// <summary>
        /// Tile ID written into every cell of the FG grid before any chunk is copied in. The
        /// default of 1 is meant to be overridden per tileset.
        /// </summary>
        protected virtual int fillTile_FG
        {
            get { return 1; }
        }
        /// <summary>
        /// Collision value written into every cell before chunks are copied in. Cells not covered
        /// by a chunk keep it, so with the default 1 the space around the chunks is solid and
        /// eligible for seam tiling in processTile.
        /// </summary>
        protected virtual int fillTile_Collision
        {
            get { return 1; }
        }

        /// <summary>
        /// Foreground tile IDs placed by processTile when it re-tiles seams between chunks. Each
        /// default returns 1, and derived environments override them with their tileset's solid,
        /// edge and corner pieces.
        /// </summary>
        public virtual int Tile_Solid
        {
            get { return 1; }
        }

        public virtual int Tile_EdgeL
        {
            get { return 1; }
        }
        public virtual int Tile_EdgeR
        {
            get { return 1; }
        }
        public virtual int Tile_EdgeT
        {
            get { return 1; }
        }
        public virtual int Tile_EdgeB
        {
            get { return 1; }
        }

        public virtual int Tile_InsideCornerTL
        {
            get { return 1; }
        }
        public virtual int Tile_InsideCornerTR
        {
            get { return 1; }
        }
        public virtual int Tile_InsideCornerBL
        {
            get { return 1; }
        }
        public virtual int Tile_InsideCornerBR
        {
            get { return 1; }
        }

        public virtual int Tile_OutsideCornerTL
        {
            get { return 1; }
        }
        public virtual int Tile_OutsideCornerTR
        {
            get { return 1; }
        }
        public virtual int Tile_OutsideCornerBL
        {
            get { return 1; }
        }
        public virtual int Tile_OutsideCornerBR
        {
            get { return 1; }
        }

        /// <summary>
        /// Returns the mirrored counterpart of a tile ID, or the ID itself when the map is empty or
        /// has no entry for it. Callers can therefore use it for any tile without checking first.
        /// </summary>
        public int GetMirroredTile(int tileID)
        {
            if (tilesetMirrorMap.Count <= 0)
                return tileID;

            int result;
            if (!tilesetMirrorMap.TryGetValue(tileID, out result))
                return tileID;

            return result;
        }

        /// <summary>
        /// Hook for filling tilesetMirrorMap. It is called from the constructor and does nothing by
        /// default.
        /// </summary>
        protected virtual void initializeMirrorMap()
        {
        }

        #endregion

        #region INITIALIZE

        /// <summary>
        /// Spawns each chunk's entities before base initialization runs. Requires a non-empty
        /// chunkList, because index 0 is read to decide facing.
        /// </summary>
        public override void Initialize()
        {
            foreach (EnvChunk chunk in chunkList)
                chunk.PopulateEntities();

            base.Initialize();

            // A level that starts right to left turns the player, and player two in co-op, to face
            // left.
            if (chunkList[0].IsRightToLeft)
            {
                Game1.Player.SetFacingDirection(false);
                if (Game1.IsCoop)
                    Game1.PlayerTwo.SetFacingDirection(false);
            }

            // Reset here rather than only at construction, so a re-initialized level starts with
            // no boss fight recorded.
            isBossFightBegun = false;

            loopingAudio_Initialize();

            // Loads a fresh copy of the per-type kill budgets, restarting point payouts for
            // respawning enemies.
            respawningEnemies_relevantKills = MAX_RELEVANT_KILLS;
        }

        #endregion

        #region GENERATE LEVEL MAIN METHODS

        /// <summary>
        /// Runs the generation steps in an order they depend on. Chunks must be chosen and chained
        /// before they are shifted into positive space, shifted before the level grids are sized
        /// and filled, and filled before seams are blended and the start point computed. Camera
        /// zones are built only once positions are final.
        /// </summary>
        public void GenerateLevel(int levelLength, bool beginRightToLeft)
        {
            STEP_1_createChunks(levelLength, beginRightToLeft);
            STEP_2_positionChunksInPositiveCoordinateSpace();
            STEP_3_createLevelGrids();
            STEP_4_blendChunks();
            STEP_5_findLevelStart();

            foreach (EnvChunk chunk in chunkList)
                chunk.PopulateCameraZones();

            // After any overlap resolution, the first and last chunks are flagged as the
            // environment's start and end if they are caps.
            if (chunkList[0] is EChunk_Cap)
                ((EChunk_Cap)chunkList[0]).MarkAs_EnvironmentStart();

            if (chunkList[chunkList.Count - 1] is EChunk_Cap)
                ((EChunk_Cap)chunkList[chunkList.Count - 1]).MarkAs_EnvironmentEnd();
        }

        #region 1 CHUNKS
        /// <summary>
        /// Fixed test layout: a cap, a safe chunk marked as the one before the boss, a Boss1 chunk
        /// with one random boss, and a mirrored Cap5.
        /// </summary>
        protected virtual void DEBUG_STEP_1_createDebugChunks(bool beginRightToLeft)
        {
            chunkList.Clear();

            EnvChunk chunk = GetRandomChunk(ChunkType.Cap);

            if (beginRightToLeft)
            {
                chunk.IsRightToLeft = true;
            }

            // Inserting at Count appends, and insertChunk realigns the new chunk against the one
            // before it.
            insertChunk(chunk, chunkList, chunkList.Count);

            EChunk_Safe secondChunk = (EChunk_Safe)GetRandomChunk(ChunkType.Safe);
            secondChunk.MarkAs_ChunkBeforeBoss();

            insertChunk(secondChunk, chunkList, chunkList.Count);
            
            EC_Virtual_Boss1 thirdChunk = (EC_Virtual_Boss1)getSpecificChunk_DEBUG<EC_Virtual_Boss1>();
            thirdChunk.SetBosses(MIRIZOEndlessModeEngine.GetRandomBossType(), EndlessBossType.None, EndlessBossType.None);
            insertChunk(thirdChunk, chunkList, chunkList.Count);
            
            chunk = getSpecificChunk_DEBUG<EC_Virtual_Cap5>();
            chunk.IsLayoutMirrored = true;
            insertChunk(chunk, chunkList, chunkList.Count);

            // A start index of 0 is clamped to 1, so this realigns every chunk after the anchor.
            realignAllChunks(chunkList, startIndex: 0);

            chunkList = testAndResolve(chunkList);
        }
        /// <summary>
        /// Test layout for one chunk type T. It places T plain and mirrored on both sides of a
        /// debug U-turn and vertical chunk, between random caps, so T is exercised in both travel
        /// directions.
        /// </summary>
        protected void DEBUG_STEP_1_testChunk<T>(bool beginRightToLeft) where T : EnvChunk, new()
        {
            chunkList.Clear();

            EnvChunk chunk = getRandomChunk_Cap();

            if (beginRightToLeft)
            {
                chunk.IsRightToLeft = true;
            }

            insertChunk(chunk, chunkList, chunkList.Count);
            
            chunk = getSpecificChunk_DEBUG<T>();
            insertChunk(chunk, chunkList, chunkList.Count);

            chunk = getSpecificChunk_DEBUG<T>();
            chunk.IsLayoutMirrored = true;
            insertChunk(chunk, chunkList, chunkList.Count);
            
            insertChunk(getSpecificChunk_DEBUG<EC_DEBUG_UTurn>(), chunkList, chunkList.Count);

            insertChunk(getSpecificChunk_DEBUG<EC_DEBUG_Vertical>(), chunkList, chunkList.Count);

            chunk = getSpecificChunk_DEBUG<T>();
            insertChunk(chunk, chunkList, chunkList.Count);

            chunk = getSpecificChunk_DEBUG<T>();
            chunk.IsLayoutMirrored = true;
            insertChunk(chunk, chunkList, chunkList.Count);
            
            insertChunk(getRandomChunk_Cap(), chunkList, chunkList.Count);

            chunkList = testAndResolve(chunkList);
        }

        protected int NO_CHUNK_REPEATS_WITHIN
        {
            get { return 8; }
        }
        protected int GIVE_UP_RANDOM_ATTEMPTS_AFTER
        {
            get { return 48; }
        }

        /// <summary>
        /// Default behavior for STEP_1_createChunks. Creates the "first" chunk of the environment (an appropriate EChunk_Cap type), then a "middle" section of chunks all randomly chosen, then a Safe chunk followed by a Boss chunk, then a final Cap chunk.
        /// </summary>
        protected virtual void STEP_1_createChunks(int numberOfChunks, bool beginsRightToLeft)
        {
            chunkList.Clear();
            // Restarting the counter keeps this level's chunk IDs at 0, 10, 20 and so on.
            chunkID = 0;

            EnvChunk chunk = GetRandomChunk(ChunkType.Cap);

            if (beginsRightToLeft)
            {
                chunk.IsRightToLeft = true;
            }

            insertChunk(chunk, chunkList, 0);

            for (int i = 0; i < numberOfChunks; i++)
            {
                chunk = GetRandomChunk(getRandomChunkType());
                // Each middle chunk gets a random layout mirror independent of its travel
                // direction.
                chunk.IsLayoutMirrored = MIRIZOEndlessModeEngine.GetRandomBool();
                insertChunk(chunk, chunkList, chunkList.Count);
            }

            insertChunk(GetRandomChunk(ChunkType.Safe), chunkList, chunkList.Count);
            insertChunk(GetRandomChunk(ChunkType.Boss), chunkList, chunkList.Count);
            insertChunk(GetRandomChunk(ChunkType.Cap), chunkList, chunkList.Count);

            // Only layouts containing a UTurn chunk can be altered here, and the resolved list may
            // differ in length or order from what was built above.
            chunkList = testAndResolve(chunkList);
        }

        /// <summary>
        /// Weighted random choice among Standard, Hazard, Safe, UTurn and Vertical. Each eligible
        /// type is added to a bag as many times as its clamped weight, and one entry is drawn
        /// uniformly. For example, Standard at 10 and Hazard at 5 make a bag of 15, so Hazard has a
        /// 5 in 15 chance. If no type is eligible, Standard is returned, and the result is always
        /// appended to the history.
        /// </summary>
        protected ChunkType getRandomChunkType()
        {
            var eligibleChunks = new List<ChunkType>();

            for (int i = 1; i < (int)ChunkType.Boss; i++)
            {
                if (chunk_Weights[i] <= 0)
                    continue;
                
                // A type is held back until the history already holds at least chunk_NoneBefore
                // picks.
                if (chunk_NoneBefore[i] > 0 && chunkTypeHistory.Count < chunk_NoneBefore[i])
                    continue;

                // The guard requires more history entries than the cooldown value, so the backward
                // scan of cooldown + 1 entries stays in range. For example, with a cooldown of 2
                // and a history of length 5, it checks indices 4, 3 and 2, and any match excludes
                // the type.
                if (chunk_CooldownMin[i] > 0 && chunkTypeHistory.Count - chunk_CooldownMin[i] > 0)
                {
                    bool continueToNext = false;
                    for (int j = 0; j <= chunk_CooldownMin[i]; j++)
                    {
                        if (chunkTypeHistory[chunkTypeHistory.Count - 1 - j] == (ChunkType)i)
                        {
                            continueToNext = true;
                            break;
                        }
                    }

                    if (continueToNext)
                        continue;
                }

                int addMultiplier = (int)MathHelper.Clamp(chunk_Weights[i], 0, 10);

                // A type missing from the last CooldownMax + 1 picks gets 15 entries. That is
                // above the normal cap of 10, so types that have not appeared for a while become
                // more likely.
                if (chunk_CooldownMax[i] > 0 && chunkTypeHistory.Count - chunk_CooldownMax[i] > 0)
                {
                    bool chunkNotFound = true;
                    for (int j = 0; j <= chunk_CooldownMax[i]; j++)
                    {
                        if (chunkTypeHistory[chunkTypeHistory.Count - 1 - j] == (ChunkType)i)
                        {
                            chunkNotFound = false;
                            break;
                        }
                    }

                    if (chunkNotFound)
                        addMultiplier = 15;
                }

                for (int j = 0; j < addMultiplier; j++)
                {
                    eligibleChunks.Add((ChunkType)i);
                }
            }

            ChunkType result = ChunkType.Standard;
            if (eligibleChunks.Count > 0)
                result = eligibleChunks[MIRIZOEndlessModeEngine.EndlessRNG.Next(0, eligibleChunks.Count)];

            chunkTypeHistory.Add(result);
            return result;
        }

        #endregion

        #region CHUNK HANDLING

        /// <summary>
        /// Draws from the pool for the requested category, redrawing up to 32 times while the
        /// engine reports the chunk as already in its history. If every try repeats, the last draw
        /// is kept anyway. The chosen chunk is registered so later calls avoid it.
        /// </summary>
        protected EnvChunk GetRandomChunk(ChunkType chunkType)
        {
            EnvChunk returnChunk;

            int triesLeft = 32;
            do
            {
                triesLeft--;

                switch (chunkType)
                {
                    case ChunkType.Cap:
                        returnChunk = getRandomChunk_Cap();
                        break;
                    case ChunkType.Hazard:
                        returnChunk = getRandomChunk_Hazard();
                        break;
                    case ChunkType.Safe:
                        returnChunk = getRandomChunk_Safe();
                        break;
                    case ChunkType.UTurn:
                        returnChunk = getRandomChunk_UTurn();
                        break;
                    case ChunkType.Vertical:
                        returnChunk = getRandomChunk_Vertical();
                        break;
                    case ChunkType.Boss:
                        returnChunk = getRandomChunk_Boss();
                        break;
                    // Standard and any unlisted category fall back to the standard pool.
                    default:
                        returnChunk = getRandomChunk_Standard();
                        break;
                }
            }
            while (triesLeft > 0 && MIRIZOEndlessModeEngine.IsChunkInHistory(returnChunk));

            MIRIZOEndlessModeEngine.RegisterChunkInHistory(returnChunk);

            return returnChunk;
        }
        /// <summary>
        /// Each derived environment supplies a random chunk of the given category from its own
        /// pool.
        /// </summary>
        protected abstract EChunk_Cap getRandomChunk_Cap();
        protected abstract EChunk_Safe getRandomChunk_Safe();
        protected abstract EChunk_Standard getRandomChunk_Standard();
        protected abstract EChunk_Hazard getRandomChunk_Hazard();
        protected abstract EChunk_UTurn getRandomChunk_UTurn();
        protected abstract EChunk_Vertical getRandomChunk_Vertical();
        protected abstract EChunk_Boss getRandomChunk_Boss();

        /// <summary>
        /// Creates a chunk of an exact type, bypassing the random pools and the chunk history.
        /// </summary>
        protected EnvChunk getSpecificChunk_DEBUG<T>() where T : EnvChunk, new()
        {
            return new T();
        }

        /// <summary>
        /// Inserts a chunk into the list at the given index, assigns it a ChunkID and realigns all following chunks.
        /// </summary>
        protected void insertChunk(EnvChunk newChunk, List<EnvChunk> cList, int atIndex)
        {
            // Clamping lets callers pass any index. Count appends, and out-of-range values go to
            // the nearest end.
            atIndex = (int)MathHelper.Clamp(atIndex, 0, cList.Count);

            newChunk.ChunkID = chunkID * 10;
            chunkID++;

            cList.Insert(atIndex, newChunk);
            // Only chunks from the insertion point onward move, because each position depends only
            // on its predecessor.
            realignAllChunks(cList, startIndex: atIndex);
        }
        protected void removeChunk(List<EnvChunk> cList, int atIndex)
        {
            if (cList.Count <= 0)
                return;

            // Removing shifts the following chunk into atIndex, so realignment restarts there.
            // When the last chunk is removed, the realign loop simply has nothing to do.
            atIndex = (int)MathHelper.Clamp(atIndex, 0, cList.Count - 1);

            cList.RemoveAt(atIndex);

            realignAllChunks(cList, startIndex: atIndex);
        }
        /// <summary>
        /// Moves one chunk up to moveAmount places within the chain. The anchor at index 0 is never
        /// moved and the destination is clamped to 1..Count-1, so nothing can displace the first
        /// chunk. For example, index 2 with amount -3 lands at 1.
        /// </summary>
        private void moveChunk(List<EnvChunk> cList, int chunkIndex, int moveAmount)
        {
            if (chunkIndex <= 0 || chunkIndex >= cList.Count || moveAmount == 0)
                return;

            int moveTo = (int)MathHelper.Clamp(chunkIndex + moveAmount, 1, cList.Count - 1);

            var tempChunk = cList[chunkIndex];
            cList.RemoveAt(chunkIndex);

            cList.Insert(moveTo, tempChunk);

            // The lower of the two indices is the first position whose predecessor changed.
            realignAllChunks(cList, startIndex: Math.Min(chunkIndex, moveTo));
        }

        protected void realignAllChunks(List<EnvChunk> cList, int startIndex)
        {
            // Index 0 has no predecessor and keeps its offset, so realignment starts at 1 at the
            // earliest. The loop must run in order because each chunk is placed against the
            // already-updated one before it.
            startIndex = (int)MathHelper.Clamp(startIndex, 1, cList.Count);

            for (int i = startIndex; i < cList.Count; i++)
            {
                alignChunk(cList[i], cList[i - 1]);
            }
        }

        /// <summary>
        /// Places newChunk directly after alignTo in the direction of travel, turning around if
        /// alignTo is a UTurn chunk. Vertically it lines up the new chunk's start row with the
        /// previous chunk's end row. For example, a previous offset of (10,5), width 20 and end Y
        /// 8, with a new start Y of 3, gives a left-to-right offset of (30,10).
        /// </summary>
        private void alignChunk(EnvChunk newChunk, EnvChunk alignTo)
        {
            bool isRtLPrev = newChunk.IsRightToLeft;
            bool willRTL = alignTo.IsRightToLeft;

            if (alignTo is EChunk_UTurn)
                willRTL = !willRTL;

            newChunk.IsRightToLeft = willRTL;

            // Going right to left, the new chunk's right edge touches the previous chunk's left
            // edge, so its X is the previous X minus its own width.
            if (newChunk.IsRightToLeft)
            {
                newChunk.ChunkOffset_TileSpace = new Vector2(alignTo.ChunkOffset_TileSpace.X - newChunk.ChunkWidth_TileSpace,
                    alignTo.ChunkOffset_TileSpace.Y + alignTo.ChunkEnd_TileSpace.Y - newChunk.ChunkStart_TileSpace.Y);
            }
            else
            {
                newChunk.ChunkOffset_TileSpace = new Vector2(alignTo.ChunkOffset_TileSpace.X + alignTo.ChunkWidth_TileSpace,
                    alignTo.ChunkOffset_TileSpace.Y + alignTo.ChunkEnd_TileSpace.Y - newChunk.ChunkStart_TileSpace.Y);
            }
        }

        /// <summary>
        /// Returns the input unchanged if it has at most one chunk, has no UTurn chunk, or has no
        /// overlapping chunks. Otherwise it tries the repair strategies from least to most
        /// disruptive: mirroring, moving U-turns, mirroring U-turns, and then inserting standard,
        /// vertical or U-turn chunks. Each strategy works on clones, and the first conflict-free
        /// result wins. If all strategies fail, it removes U-turns as a last resort.
        /// </summary>
        protected List<EnvChunk> testAndResolve(List<EnvChunk> list_input)
        {
            if (list_input.Count <= 1)
                return list_input;

            bool hasUTurn = false;
            for (int i = 0; i < list_input.Count; i++)
            {
                if (list_input[i] is EChunk_UTurn)
                {
                    hasUTurn = true;
                    break;
                }
            }

            if (!hasUTurn)
                return list_input;

            int firstConflict = findConflict(list_input);

            if (firstConflict < 0)
                return list_input;

            List<EnvChunk> returnList;

            returnList = RESOLVE_1_mirrorChunks_noUTurns(list_input, firstConflict);
            if (returnList != null)
                return returnList;

            returnList = RESOLVE_2_shiftUTurns(list_input, firstConflict);
            if (returnList != null)
                return returnList;

            returnList = RESOLVE_3_mirrorUTurns(list_input, firstConflict);
            if (returnList != null)
                return returnList;

            returnList = RESOLVE_4_addStandardChunks(list_input, firstConflict);
            if (returnList != null)
                return returnList;

            returnList = RESOLVE_5_addVerticalChunks(list_input, firstConflict);
            if (returnList != null)
                return returnList;

            returnList = RESOLVE_6_addUTurns(list_input, firstConflict);
            if (returnList != null)
                return returnList;

            returnList = RESOLVE_7_removeUTurns(list_input);
            if (returnList != null)
                return returnList;

            // All attempts of resolution exhausted; return list anyways
            return list_input;
        }

        /// <summary>
        /// Tries flipping the layout mirror of one non-UTurn chunk at a time, walking back from the
        /// conflict index toward index 1. Each attempt starts from a fresh clone, so flips never
        /// accumulate, and a flip can change that chunk's end point and shift every later chunk.
        /// </summary>
        private List<EnvChunk> RESOLVE_1_mirrorChunks_noUTurns(List<EnvChunk> list_input, int startIndex)
        {
            startIndex = (int)MathHelper.Clamp(startIndex, 0, list_input.Count - 1);

            var conflictfreeList = new List<EnvChunk>();

            // All chunks that are not UTurn chunks, prioritizing chunks at or near the conflict index.

            for (int j = startIndex; j > 0; j--)
            {
                if (list_input[j] is EChunk_UTurn)
                    continue;

                conflictfreeList.Clear();
                conflictfreeList = cloneList(list_input);

                // First, change each chunk's mirror and hope that it resolves.
                conflictfreeList[j].IsLayoutMirrored = !conflictfreeList[j].IsLayoutMirrored;
                realignAllChunks(conflictfreeList, j);

                if (findConflict(conflictfreeList) < 0)
                    return conflictfreeList;
            }

            return null;
        }
        /// <summary>
        /// For each UTurn chunk at or before the conflict, it tries moving that chunk by -3 to +3
        /// places, skipping 0, each on a fresh clone. Clamping in moveChunk can make different
        /// offsets land on the same index.
        /// </summary>
        private List<EnvChunk> RESOLVE_2_shiftUTurns(List<EnvChunk> list_input, int startIndex)
        {
            startIndex = (int)MathHelper.Clamp(startIndex, 0, list_input.Count - 1);

            var conflictfreeList = new List<EnvChunk>();

            for (int j = startIndex; j > 0; j--)
            {
                if (list_input[j] is EChunk_UTurn)
                {
                    // If a UTurn Chunk conflicted, try sliding all other chunks around it.

                    for (int k = -3; k <= 3; k++)
                    {
                        if (k == 0)
                            continue;

                        conflictfreeList.Clear();
                        conflictfreeList = cloneList(list_input);

                        moveChunk(conflictfreeList, j, k);

                        if (findConflict(conflictfreeList) < 0)
                            return conflictfreeList;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Flips a UTurn chunk's mirror on a clone. If that alone does not clear the conflict, it
        /// runs the single-chunk mirror and shift strategies on the flipped list, starting from
        /// that chunk.
        /// </summary>
        private List<EnvChunk> RESOLVE_3_mirrorUTurns(List<EnvChunk> list_input, int startIndex)
        {
            startIndex = (int)MathHelper.Clamp(startIndex, 0, list_input.Count - 1);

            var conflictfreeList = new List<EnvChunk>();

            for (int j = startIndex; j > 0; j--)
            {
                if (list_input[j] is EChunk_UTurn)
                {
                    conflictfreeList.Clear();
                    conflictfreeList = cloneList(list_input);

                    conflictfreeList[j].IsLayoutMirrored = !conflictfreeList[j].IsLayoutMirrored;
                    realignAllChunks(conflictfreeList, j);

                    if (findConflict(conflictfreeList) < 0)
                        return conflictfreeList;

                    var checkAgain = new List<EnvChunk>();

                    checkAgain = RESOLVE_1_mirrorChunks_noUTurns(conflictfreeList, j);
                    if (checkAgain != null)
                        return checkAgain;

                    checkAgain = RESOLVE_2_shiftUTurns(conflictfreeList, j);
                    if (checkAgain != null)
                        return checkAgain;
                }
            }

            return null;
        }
        /// <summary>
        /// Inserts a new standard chunk at each index from the conflict back to 1, pushing the
        /// existing chunk there one place later. The inserted chunk is tested plain and then
        /// mirrored. It is drawn straight from the pool, so it is not checked against or added to
        /// the engine's chunk history.
        /// </summary>
        private List<EnvChunk> RESOLVE_4_addStandardChunks(List<EnvChunk> list_input, int startIndex)
        {
            startIndex = (int)MathHelper.Clamp(startIndex, 0, list_input.Count - 1);

            var conflictfreeList = new List<EnvChunk>();

            for (int j = startIndex; j > 0; j--)
            {
                conflictfreeList.Clear();
                conflictfreeList = cloneList(list_input);

                // Add a new standard chunk before, check for a solution

                insertChunk(getRandomChunk_Standard(), conflictfreeList, j);
                if (findConflict(conflictfreeList) < 0)
                    return conflictfreeList;

                // Add a new standard chunk before, mirrored, check for a solution

                conflictfreeList[j].IsLayoutMirrored = !conflictfreeList[j].IsLayoutMirrored;

                realignAllChunks(conflictfreeList, j);
                if (findConflict(conflictfreeList) < 0)
                    return conflictfreeList;

            }
            return null;
        }
        /// <summary>
        /// Same insertion scheme as the standard-chunk strategy, but with a vertical chunk, which
        /// may change the height at which later chunks attach.
        /// </summary>
        private List<EnvChunk> RESOLVE_5_addVerticalChunks(List<EnvChunk> list_input, int startIndex)
        {
            startIndex = (int)MathHelper.Clamp(startIndex, 0, list_input.Count - 1);

            var conflictfreeList = new List<EnvChunk>();

            for (int j = startIndex; j > 0; j--)
            {
                conflictfreeList.Clear();
                conflictfreeList = cloneList(list_input);

                // Add a new vertical chunk before, check for a solution

                insertChunk(getRandomChunk_Vertical(), conflictfreeList, j);
                if (findConflict(conflictfreeList) < 0)
                    return conflictfreeList;

                // Add a new vertical chunk before, mirrored, check for a solution

                conflictfreeList[j].IsLayoutMirrored = !conflictfreeList[j].IsLayoutMirrored;

                realignAllChunks(conflictfreeList, j);
                if (findConflict(conflictfreeList) < 0)
                    return conflictfreeList;

            }
            return null;
        }
        /// <summary>
        /// Same insertion scheme with an added UTurn chunk, which reverses the travel direction of
        /// every chunk after it.
        /// </summary>
        private List<EnvChunk> RESOLVE_6_addUTurns(List<EnvChunk> list_input, int startIndex)
        {
            startIndex = (int)MathHelper.Clamp(startIndex, 0, list_input.Count - 1);

            var conflictfreeList = new List<EnvChunk>();

            // All UTurn chunks, prioritizing chunks at or near the conflict index.
            for (int j = startIndex; j > 0; j--)
            {
                conflictfreeList.Clear();
                conflictfreeList = cloneList(list_input);

                // Add a new chunk before, check for a solution

                insertChunk(getRandomChunk_UTurn(), conflictfreeList, j);
                if (findConflict(conflictfreeList) < 0)
                    return conflictfreeList;

                // Add a new chunk before, mirrored, check for a solution

                conflictfreeList[j].IsLayoutMirrored = !conflictfreeList[j].IsLayoutMirrored;

                realignAllChunks(conflictfreeList, j);
                if (findConflict(conflictfreeList) < 0)
                    return conflictfreeList;
            }

            return null;
        }
        /// <summary>
        /// Works on one clone and removes UTurn chunks from the end toward index 1. Removals
        /// accumulate, and the list is returned as soon as it has no overlap. If it still overlaps
        /// after every UTurn after the anchor has been removed, null is returned.
        /// </summary>
        private List<EnvChunk> RESOLVE_7_removeUTurns(List<EnvChunk> list_input)
        {
            var conflictfreeList = new List<EnvChunk>();

            // Remove UTurn chunks, starting from the end of the list

            conflictfreeList = cloneList(list_input);

            for (int j = list_input.Count - 1; j > 0; j--)
            {
                if (conflictfreeList[j] is EChunk_UTurn)
                {
                    removeChunk(conflictfreeList, j);
                    if (findConflict(conflictfreeList) < 0)
                        return conflictfreeList;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the highest index above 0 whose chunk overlaps any other chunk, or -1 if none
        /// do. Scanning from the end reports the latest conflict, and the resolvers walk back from
        /// there. The anchor is reported only through its partners, because i never reaches 0.
        /// </summary>
        private int findConflict(List<EnvChunk> cList)
        {
            for (int i = cList.Count - 1; i > 0; i--)
            {
                for (int k = 0; k < cList.Count; k++)
                {
                    if (i == k)
                        continue;

                    if (cList[i].OverlapsWith(cList[k]))
                        return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Makes a list of fresh chunk instances of the same types. Offsets are not copied:
        /// positions are rebuilt by realigning from the chain, and the first chunk keeps whatever
        /// offset a new instance has. This lets resolvers mutate trial lists without touching the
        /// input.
        /// </summary>
        private List<EnvChunk> cloneList(List<EnvChunk> listToClone)
        {
            var returnList = new List<EnvChunk>();

            for (int i = 0; i < listToClone.Count; i++)
            {
                returnList.Add(cloneChunk(listToClone[i]));
            }

            realignAllChunks(returnList, 0);

            return returnList;
        }
        /// <summary>
        /// Creates a new instance of the same concrete type by testing against each known chunk
        /// class. It falls back to EC_DEBUG_Safe when none match, and copies the flags each
        /// category carries plus mirror, direction and ID. A new chunk type must be added here, or
        /// its clones turn into the fallback.
        /// </summary>
        private EnvChunk cloneChunk(EnvChunk chunkToClone)
        {
            EnvChunk returnChunk = new EC_DEBUG_Safe();

            //Cap
            if (chunkToClone is EChunk_Cap)
            {
                if (chunkToClone is EC_Virtual_Cap1)
                    returnChunk = new EC_Virtual_Cap1();
                else if (chunkToClone is EC_Virtual_Cap2)
                    returnChunk = new EC_Virtual_Cap2();
                else if (chunkToClone is EC_Virtual_Cap3)
                    returnChunk = new EC_Virtual_Cap3();
                else if (chunkToClone is EC_Virtual_Cap4)
                    returnChunk = new EC_Virtual_Cap4();
                else if (chunkToClone is EC_Virtual_Cap5)
                    returnChunk = new EC_Virtual_Cap5();

                // The cast-and-copy runs only when a listed cap type was matched, so the start and
                // end flags carry over to the clone.
                if (returnChunk is EChunk_Cap)
                {
                    if (((EChunk_Cap)chunkToClone).IsEnvironmentStart)
                        ((EChunk_Cap)returnChunk).MarkAs_EnvironmentStart();
                    else if (((EChunk_Cap)chunkToClone).IsEnvironmentEnd)
                        ((EChunk_Cap)returnChunk).MarkAs_EnvironmentEnd();
                }
            }
            //Standard
            else if (chunkToClone is EChunk_Standard)
            {
                if (chunkToClone is EC_Virtual_Standard1)
                    returnChunk = new EC_Virtual_Standard1();
                else if (chunkToClone is EC_Virtual_Standard2)
                    returnChunk = new EC_Virtual_Standard2();
                else if (chunkToClone is EC_Virtual_Standard3)
                    returnChunk = new EC_Virtual_Standard3();
                else if (chunkToClone is EC_Virtual_Standard4)
                    returnChunk = new EC_Virtual_Standard4();
                else if (chunkToClone is EC_Virtual_Standard5)
                    returnChunk = new EC_Virtual_Standard5();
                else if (chunkToClone is EC_Virtual_Standard6)
                    returnChunk = new EC_Virtual_Standard6();
                else if (chunkToClone is EC_Virtual_Standard7)
                    returnChunk = new EC_Virtual_Standard7();
                else if (chunkToClone is EC_Virtual_Standard8)
                    returnChunk = new EC_Virtual_Standard8();
                else if (chunkToClone is EC_Virtual_Standard9)
                    returnChunk = new EC_Virtual_Standard9();
                else if (chunkToClone is EC_Virtual_Standard10)
                    returnChunk = new EC_Virtual_Standard10();
                else if (chunkToClone is EC_Virtual_Standard11)
                    returnChunk = new EC_Virtual_Standard11();
                else if (chunkToClone is EC_Virtual_Standard12)
                    returnChunk = new EC_Virtual_Standard12();
                else if (chunkToClone is EC_Virtual_Standard13)
                    returnChunk = new EC_Virtual_Standard13();
                else if (chunkToClone is EC_Virtual_Standard14)
                    returnChunk = new EC_Virtual_Standard14();
                else if (chunkToClone is EC_Virtual_Standard15)
                    returnChunk = new EC_Virtual_Standard15();
                else if (chunkToClone is EC_Virtual_Standard16)
                    returnChunk = new EC_Virtual_Standard16();
                else if (chunkToClone is EC_Virtual_Standard17)
                    returnChunk = new EC_Virtual_Standard17();
                else if (chunkToClone is EC_Virtual_Standard18)
                    returnChunk = new EC_Virtual_Standard18();
            }
            // Hazard
            else if (chunkToClone is EChunk_Hazard)
            {
                if (chunkToClone is EC_Virtual_Hazard_Lab1)
                    returnChunk = new EC_Virtual_Hazard_Lab1();
                else if (chunkToClone is EC_Virtual_Hazard_Lab2)
                    returnChunk = new EC_Virtual_Hazard_Lab2();
                else if (chunkToClone is EC_Virtual_Hazard_Lab3)
                    returnChunk = new EC_Virtual_Hazard_Lab3();
                else if (chunkToClone is EC_Virtual_Hazard_Lab4)
                    returnChunk = new EC_Virtual_Hazard_Lab4();
                else if (chunkToClone is EC_Virtual_Hazard_Lab5)
                    returnChunk = new EC_Virtual_Hazard_Lab5();
                else if (chunkToClone is EC_Virtual_Hazard_Lab6)
                    returnChunk = new EC_Virtual_Hazard_Lab6();
                else if (chunkToClone is EC_Virtual_Hazard_Lab7)
                    returnChunk = new EC_Virtual_Hazard_Lab7();
                else if (chunkToClone is EC_Virtual_Hazard_Lab8)
                    returnChunk = new EC_Virtual_Hazard_Lab8();
                else if (chunkToClone is EC_Virtual_Hazard_Lava1)
                    returnChunk = new EC_Virtual_Hazard_Lava1();
                else if (chunkToClone is EC_Virtual_Hazard_Lava2)
                    returnChunk = new EC_Virtual_Hazard_Lava2();
                else if (chunkToClone is EC_Virtual_Hazard_Lava3)
                    returnChunk = new EC_Virtual_Hazard_Lava3();
                else if (chunkToClone is EC_Virtual_Hazard_Lava4)
                    returnChunk = new EC_Virtual_Hazard_Lava4();
                else if (chunkToClone is EC_Virtual_Hazard_Lava5)
                    returnChunk = new EC_Virtual_Hazard_Lava5();
                else if (chunkToClone is EC_Virtual_Hazard_Lava6)
                    returnChunk = new EC_Virtual_Hazard_Lava6();
                else if (chunkToClone is EC_Virtual_Hazard_Lava7)
                    returnChunk = new EC_Virtual_Hazard_Lava7();
                else if (chunkToClone is EC_Virtual_Hazard_Lava8)
                    returnChunk = new EC_Virtual_Hazard_Lava8();
                else if (chunkToClone is EC_Virtual_Hazard_Manor1)
                    returnChunk = new EC_Virtual_Hazard_Manor1();
                else if (chunkToClone is EC_Virtual_Hazard_Manor2)
                    returnChunk = new EC_Virtual_Hazard_Manor2();
                else if (chunkToClone is EC_Virtual_Hazard_Manor3)
                    returnChunk = new EC_Virtual_Hazard_Manor3();
                else if (chunkToClone is EC_Virtual_Hazard_Manor4)
                    returnChunk = new EC_Virtual_Hazard_Manor4();
                else if (chunkToClone is EC_Virtual_Hazard_Manor5)
                    returnChunk = new EC_Virtual_Hazard_Manor5();
                else if (chunkToClone is EC_Virtual_Hazard_Manor6)
                    returnChunk = new EC_Virtual_Hazard_Manor6();
                else if (chunkToClone is EC_Virtual_Hazard_Manor7)
                    returnChunk = new EC_Virtual_Hazard_Manor7();
                else if (chunkToClone is EC_Virtual_Hazard_Manor8)
                    returnChunk = new EC_Virtual_Hazard_Manor8();
                else if (chunkToClone is EC_Virtual_Hazard_Organic1)
                    returnChunk = new EC_Virtual_Hazard_Organic1();
                else if (chunkToClone is EC_Virtual_Hazard_Organic2)
                    returnChunk = new EC_Virtual_Hazard_Organic2();
                else if (chunkToClone is EC_Virtual_Hazard_Organic3)
                    returnChunk = new EC_Virtual_Hazard_Organic3();
                else if (chunkToClone is EC_Virtual_Hazard_Organic4)
                    returnChunk = new EC_Virtual_Hazard_Organic4();
                else if (chunkToClone is EC_Virtual_Hazard_Organic5)
                    returnChunk = new EC_Virtual_Hazard_Organic5();
                else if (chunkToClone is EC_Virtual_Hazard_Organic6)
                    returnChunk = new EC_Virtual_Hazard_Organic6();
                else if (chunkToClone is EC_Virtual_Hazard_Organic7)
                    returnChunk = new EC_Virtual_Hazard_Organic7();
                else if (chunkToClone is EC_Virtual_Hazard_Organic8)
                    returnChunk = new EC_Virtual_Hazard_Organic8();
                else if (chunkToClone is EC_Virtual_Hazard_Security1)
                    returnChunk = new EC_Virtual_Hazard_Security1();
                else if (chunkToClone is EC_Virtual_Hazard_Security2)
                    returnChunk = new EC_Virtual_Hazard_Security2();
                else if (chunkToClone is EC_Virtual_Hazard_Security3)
                    returnChunk = new EC_Virtual_Hazard_Security3();
                else if (chunkToClone is EC_Virtual_Hazard_Security4)
                    returnChunk = new EC_Virtual_Hazard_Security4();
                else if (chunkToClone is EC_Virtual_Hazard_Security5)
                    returnChunk = new EC_Virtual_Hazard_Security5();
                else if (chunkToClone is EC_Virtual_Hazard_Security6)
                    returnChunk = new EC_Virtual_Hazard_Security6();
                else if (chunkToClone is EC_Virtual_Hazard_Security7)
                    returnChunk = new EC_Virtual_Hazard_Security7();
                else if (chunkToClone is EC_Virtual_Hazard_Security8)
                    returnChunk = new EC_Virtual_Hazard_Security8();
                else if (chunkToClone is EC_Virtual_Hazard_Tumble1)
                    returnChunk = new EC_Virtual_Hazard_Tumble1();
                else if (chunkToClone is EC_Virtual_Hazard_Tumble2)
                    returnChunk = new EC_Virtual_Hazard_Tumble2();
                else if (chunkToClone is EC_Virtual_Hazard_Tumble3)
                    returnChunk = new EC_Virtual_Hazard_Tumble3();
                else if (chunkToClone is EC_Virtual_Hazard_Tumble4)
                    returnChunk = new EC_Virtual_Hazard_Tumble4();
                else if (chunkToClone is EC_Virtual_Hazard_Tumble5)
                    returnChunk = new EC_Virtual_Hazard_Tumble5();
                else if (chunkToClone is EC_Virtual_Hazard_Tumble6)
                    returnChunk = new EC_Virtual_Hazard_Tumble6();
                else if (chunkToClone is EC_Virtual_Hazard_Tumble7)
                    returnChunk = new EC_Virtual_Hazard_Tumble7();
                else if (chunkToClone is EC_Virtual_Hazard_Tumble8)
                    returnChunk = new EC_Virtual_Hazard_Tumble8();
            }
            //Vertical
            else if (chunkToClone is EChunk_Vertical)
            {
                if (chunkToClone is EC_Virtual_Vertical1)
                    returnChunk = new EC_Virtual_Vertical1();
                else if (chunkToClone is EC_Virtual_Vertical2)
                    returnChunk = new EC_Virtual_Vertical2();
                else if (chunkToClone is EC_Virtual_Vertical3)
                    returnChunk = new EC_Virtual_Vertical3();
                else if (chunkToClone is EC_Virtual_Vertical4)
                    returnChunk = new EC_Virtual_Vertical4();
            }
            //UTurn
            else if (chunkToClone is EChunk_UTurn)
            {
                if (chunkToClone is EC_Virtual_UTurn1)
                    returnChunk = new EC_Virtual_UTurn1();
                else if (chunkToClone is EC_Virtual_UTurn2)
                    returnChunk = new EC_Virtual_UTurn2();
                else if (chunkToClone is EC_Virtual_UTurn3)
                    returnChunk = new EC_Virtual_UTurn3();
                else if (chunkToClone is EC_Virtual_UTurn4)
                    returnChunk = new EC_Virtual_UTurn4();
            }
            //Safe
            else if (chunkToClone is EChunk_Safe)
            {
                if (chunkToClone is EC_Virtual_Safe1)
                    returnChunk = new EC_Virtual_Safe1();
                else if (chunkToClone is EC_Virtual_Safe2)
                    returnChunk = new EC_Virtual_Safe2();
                else if (chunkToClone is EC_Virtual_Safe3)
                    returnChunk = new EC_Virtual_Safe3();
                else if (chunkToClone is EC_Virtual_Safe4)
                    returnChunk = new EC_Virtual_Safe4();
                else if (chunkToClone is EC_Virtual_Safe1Open)
                    returnChunk = new EC_Virtual_Safe1Open();
                else if (chunkToClone is EC_Virtual_Safe2Open)
                    returnChunk = new EC_Virtual_Safe2Open();
                else if (chunkToClone is EC_Virtual_Safe3Open)
                    returnChunk = new EC_Virtual_Safe3Open();
                else if (chunkToClone is EC_Virtual_Safe4Open)
                    returnChunk = new EC_Virtual_Safe4Open();

                // Keeps the before-boss marking on cloned safe chunks.
                if (returnChunk is EChunk_Safe)
                {
                    if (((EChunk_Safe)chunkToClone).IsChunkBeforeBoss)
                        ((EChunk_Safe)returnChunk).MarkAs_ChunkBeforeBoss();
                }
            }
            //Boss
            else if (chunkToClone is EChunk_Boss)
            {
                if (chunkToClone is EC_Virtual_Boss1)
                    returnChunk = new EC_Virtual_Boss1();
                else if (chunkToClone is EC_Virtual_Boss2)
                    returnChunk = new EC_Virtual_Boss2();
                else if (chunkToClone is EC_Virtual_Boss3)
                    returnChunk = new EC_Virtual_Boss3();
                else if (chunkToClone is EC_Virtual_Boss4)
                    returnChunk = new EC_Virtual_Boss4();
                else if (chunkToClone is EC_Virtual_Boss5)
                    returnChunk = new EC_Virtual_Boss5();

                // Copies boss-rush status, music track and all three boss slots, so a cloned boss
                // chunk plays the same fight.
                if (returnChunk is EChunk_Boss)
                {
                    var tempBossChunk = (EChunk_Boss)chunkToClone;

                    if (tempBossChunk.IsBossRushChunk)
                        ((EChunk_Boss)returnChunk).MarkAs_BossRushChunk();

                    ((EChunk_Boss)returnChunk).SetMusicTrack(tempBossChunk.MusicTrackIndex);

                    ((EChunk_Boss)returnChunk).SetBosses(tempBossChunk.BossType1, tempBossChunk.BossType2, tempBossChunk.BossType3);
                }
            }

            // These values affect alignment and ID lookup, so they must match the source for the
            // cloned chain to be placed the same way.
            returnChunk.IsLayoutMirrored = chunkToClone.IsLayoutMirrored;
            returnChunk.IsRightToLeft = chunkToClone.IsRightToLeft;
            returnChunk.ChunkID = chunkToClone.ChunkID;

            return returnChunk;
        }
        #endregion

        #region 2 POSITION IN GRID SPACE

        /// <summary>
        /// Margin in tiles kept around the chunks, applied both when shifting chunks into positive
        /// space and when sizing the grids.
        /// </summary>
        private int TILE_GRID_BUFFER { get { return 4; } }
        /// <summary>
        /// Shifts all chunks so the smallest X and Y offsets become TILE_GRID_BUFFER. The minimum
        /// starts at 0 and can only fall, so it is always below 4 and both shifts always happen.
        /// For example, a minimum X of -30 gives an offset of 34, which moves the leftmost chunk to
        /// X = 4.
        /// </summary>
        private void STEP_2_positionChunksInPositiveCoordinateSpace()
        {
            int maxNegativeX = 0;
            foreach (var chunk in chunkList)
            {
                if (chunk.ChunkOffset_TileSpace.X < maxNegativeX)
                    maxNegativeX = (int)chunk.ChunkOffset_TileSpace.X;
            }

            if (maxNegativeX < TILE_GRID_BUFFER)
            {
                int offsetX = Math.Abs(TILE_GRID_BUFFER - maxNegativeX);
                foreach (var chunk in chunkList)
                {
                    chunk.ChunkOffset_TileSpace = new Vector2(chunk.ChunkOffset_TileSpace.X + offsetX, chunk.ChunkOffset_TileSpace.Y);
                }
            }

            int maxNegativeY = 0;
            foreach (var chunk in chunkList)
            {
                if (chunk.ChunkOffset_TileSpace.Y < maxNegativeY)
                    maxNegativeY = (int)chunk.ChunkOffset_TileSpace.Y;
            }

            if (maxNegativeY < TILE_GRID_BUFFER)
            {
                int offsetY = Math.Abs(TILE_GRID_BUFFER - maxNegativeY);
                foreach (var chunk in chunkList)
                {
                    chunk.ChunkOffset_TileSpace = new Vector2(chunk.ChunkOffset_TileSpace.X, chunk.ChunkOffset_TileSpace.Y + offsetY);
                }
            }
        }
        #endregion

        #region 3 CREATE LEVEL GRIDS
        /// <summary>
        /// Sizes the level grids to the farthest chunk edge plus the buffer, fills them with the
        /// fill tiles, then copies each chunk's grids in at its offset. Arrays are indexed [row,
        /// column], so GetLength(0) is height and GetLength(1) is width. Chunks later in the list
        /// overwrite earlier ones where they overlap.
        /// </summary>
        private void STEP_3_createLevelGrids()
        {
            int widthInTiles = 0;
            int heightInTiles = 0;
            
            // Determine the width and height of the map

            foreach (var chunk in chunkList)
            {
                if (chunk.ChunkOffset_TileSpace.X + chunk.ChunkWidth_TileSpace > widthInTiles)
                    widthInTiles = (int)chunk.ChunkOffset_TileSpace.X + chunk.ChunkWidth_TileSpace;

                if (chunk.ChunkOffset_TileSpace.Y + chunk.ChunkHeight_TileSpace > heightInTiles)
                    heightInTiles = (int)chunk.ChunkOffset_TileSpace.Y + chunk.ChunkHeight_TileSpace;
            }

            // Give the map an additional buffer, then create the grids.

            widthInTiles += TILE_GRID_BUFFER;
            heightInTiles += TILE_GRID_BUFFER;

            grid_BG = new int[heightInTiles, widthInTiles];
            grid_Collision = new int[heightInTiles, widthInTiles];
            grid_FG = new int[heightInTiles, widthInTiles];

            // As a base, fill in the grids with the fillTiles.

            for (int i = 0; i < grid_Collision.GetLength(1); i++)
            {
                for (int j = 0; j < grid_Collision.GetLength(0); j++)
                {
                    // Background starts empty. Collision and foreground start as fill, so space
                    // outside every chunk is solid ground.
                    grid_BG[j, i] = 0;
                    grid_Collision[j, i] = fillTile_Collision;
                    grid_FG[j, i] = fillTile_FG;
                }
            }

            // Second, populate the grids with all the chunks.

            int tempXStart = 0;
            int tempYStart = 0;
            foreach (var chunk in chunkList)
            {
                tempXStart = (int)chunk.ChunkOffset_TileSpace.X;
                tempYStart = (int)chunk.ChunkOffset_TileSpace.Y;

                // Width and height come from the chunk's collision grid, which assumes its BG and
                // FG grids are at least as large.
                for (int x = 0; x < chunk.Grid_Collision.GetLength(1); x++)
                {
                    for (int y = 0; y < chunk.Grid_Collision.GetLength(0); y++)
                    {
                        grid_BG[tempYStart + y, tempXStart + x] = chunk.Grid_BG[y, x];
                        grid_Collision[tempYStart + y, tempXStart + x] = chunk.Grid_Collision[y, x];
                        grid_FG[tempYStart + y, tempXStart + x] = chunk.Grid_FG[y, x];
                    } //for width
                } //for height
            } //for chunks
        }
        #endregion

        #region 4 BASIC TILE BLENDING
        /// <summary>
        /// Re-tiles the seams around each chunk: the first and last row and column of the chunk
        /// plus the ring just outside it, one tile past each corner. Interior tiles keep the art
        /// the chunk provided.
        /// </summary>
        private void STEP_4_blendChunks()
        {
            //--------------------------------------------
            // START AND END BLENDING ON EDGES FIRST
            foreach (var chunk in chunkList)
            {
                for (int x = (int)chunk.ChunkOffset_TileSpace.X - 1; x < (int)chunk.ChunkOffset_TileSpace.X + chunk.ChunkWidth_TileSpace + 1; x++)
                {
                    processTile(x, (int)chunk.ChunkOffset_TileSpace.Y);
                    processTile(x, (int)chunk.ChunkOffset_TileSpace.Y + chunk.ChunkHeight_TileSpace - 1);
                    processTile(x, (int)chunk.ChunkOffset_TileSpace.Y - 1);
                    processTile(x, (int)chunk.ChunkOffset_TileSpace.Y + chunk.ChunkHeight_TileSpace);
                }

                for (int y = (int)chunk.ChunkOffset_TileSpace.Y - 1; y < (int)chunk.ChunkOffset_TileSpace.Y + chunk.ChunkHeight_TileSpace + 1; y++)
                {
                    processTile((int)chunk.ChunkOffset_TileSpace.X, y);
                    processTile((int)chunk.ChunkOffset_TileSpace.X - 1, y);
                    processTile((int)chunk.ChunkOffset_TileSpace.X + chunk.ChunkWidth_TileSpace - 1, y);
                    processTile((int)chunk.ChunkOffset_TileSpace.X + chunk.ChunkWidth_TileSpace, y);
                }
            }
        }

        /// <summary>
        /// Picks an edge, corner or solid foreground tile for a collision-1 cell based on its
        /// neighbours. Neighbours with collision values 1 to 5 count as filled, and 0 or values
        /// above 5 count as open. Cells within two tiles of the left or top border, or past the
        /// second-to-last index on the right or bottom, are skipped, so every neighbour read stays
        /// inside the array.
        /// </summary>
        private void processTile(int tileX, int tileY)
        {
            // Ignore tiles on the edge
            if (tileX < 2 || tileY < 2 ||
                tileX > Grid_Collision.GetLength(1) - 2 || tileY > Grid_Collision.GetLength(0) - 2)
                return;

            //Ignore tiles I don't change
            if (Grid_Collision[tileY, tileX] != 1)
                return;

            // Check which direction the tiles exist in
            int vertCount = 0;
            if (Grid_Collision[tileY - 1, tileX] >= 1 && Grid_Collision[tileY - 1, tileX] <= 5)
                vertCount++;
            if (Grid_Collision[tileY + 1, tileX] >= 1 && Grid_Collision[tileY + 1, tileX] <= 5)
                vertCount++;

            int horizCount = 0;
            if (Grid_Collision[tileY, tileX - 1] >= 1 && Grid_Collision[tileY, tileX - 1] <= 5)
                horizCount++;
            if (Grid_Collision[tileY, tileX + 1] >= 1 && Grid_Collision[tileY, tileX + 1] <= 5)
                horizCount++;

            // A cell with no filled neighbour on one axis keeps its current tile.
            if (vertCount <= 0 || horizCount <= 0)
                return;

            int totalCount = vertCount + horizCount;
            switch (totalCount)
            {
                // One vertical and one horizontal neighbour makes an outside corner. For example,
                // with the left neighbour 0, the top open and the bottom filled, the cell becomes
                // the top-left outside corner. The horizontal check tests only for 0, so a left
                // neighbour above 5 falls through to the right-side test.
                case 2:
                    if (Grid_Collision[tileY, tileX - 1] == 0)
                    {
                        if (Grid_Collision[tileY - 1, tileX] == 0 || Grid_Collision[tileY - 1, tileX] > 5)
                            Grid_FG[tileY, tileX] = Tile_OutsideCornerTL;
                        else if (Grid_Collision[tileY + 1, tileX] == 0 || Grid_Collision[tileY + 1, tileX] > 5)
                            Grid_FG[tileY, tileX] = Tile_OutsideCornerBL;
                    }
                    else if (Grid_Collision[tileY, tileX + 1] == 0)
                    {
                        if (Grid_Collision[tileY - 1, tileX] == 0 || Grid_Collision[tileY - 1, tileX] > 5)
                            Grid_FG[tileY, tileX] = Tile_OutsideCornerTR;
                        else if (Grid_Collision[tileY + 1, tileX] == 0 || Grid_Collision[tileY + 1, tileX] > 5)
                            Grid_FG[tileY, tileX] = Tile_OutsideCornerBR;
                    }
                    break;
                // Three filled neighbours make a flat edge facing the one open side, checked in
                // the order top, bottom, left, right.
                case 3:
                    if (Grid_Collision[tileY - 1, tileX] == 0 || Grid_Collision[tileY - 1, tileX] > 5)
                        Grid_FG[tileY, tileX] = Tile_EdgeT;
                    else if (Grid_Collision[tileY + 1, tileX] == 0 || Grid_Collision[tileY + 1, tileX] > 5)
                        Grid_FG[tileY, tileX] = Tile_EdgeB;
                    else if (Grid_Collision[tileY, tileX - 1] == 0 || Grid_Collision[tileY, tileX - 1] > 5)
                        Grid_FG[tileY, tileX] = Tile_EdgeL;
                    else if (Grid_Collision[tileY, tileX + 1] == 0 || Grid_Collision[tileY, tileX + 1] > 5)
                        Grid_FG[tileY, tileX] = Tile_EdgeR;
                    break;
                // With all four sides filled, the diagonals decide the tile. Three filled
                // diagonals make an inside corner on the open diagonal, four make a plain solid
                // tile, and two or fewer leave the cell unchanged.
                case 4:
                    int insideCornerCount_Top = 0;
                    if (Grid_Collision[tileY - 1, tileX - 1] >= 1 && Grid_Collision[tileY - 1, tileX - 1] <= 5)
                        insideCornerCount_Top++;
                    if (Grid_Collision[tileY - 1, tileX + 1] >= 1 && Grid_Collision[tileY - 1, tileX + 1] <= 5)
                        insideCornerCount_Top++;

                    int insideCornerCount_Bot = 0;
                    if (Grid_Collision[tileY + 1, tileX - 1] >= 1 && Grid_Collision[tileY + 1, tileX - 1] <= 5)
                        insideCornerCount_Bot++;
                    if (Grid_Collision[tileY + 1, tileX + 1] >= 1 && Grid_Collision[tileY + 1, tileX + 1] <= 5)
                        insideCornerCount_Bot++;

                    if (insideCornerCount_Top + insideCornerCount_Bot <= 2)
                        return;

                    switch (insideCornerCount_Top + insideCornerCount_Bot)
                    {
                        case 3:
                            if (Grid_Collision[tileY - 1, tileX - 1] == 0 || Grid_Collision[tileY - 1, tileX - 1] > 5)
                                Grid_FG[tileY, tileX] = Tile_InsideCornerTL;
                            else if (Grid_Collision[tileY - 1, tileX + 1] == 0 || Grid_Collision[tileY - 1, tileX + 1] > 5)
                                Grid_FG[tileY, tileX] = Tile_InsideCornerTR;
                            else if (Grid_Collision[tileY + 1, tileX - 1] == 0 || Grid_Collision[tileY + 1, tileX - 1] > 5)
                                Grid_FG[tileY, tileX] = Tile_InsideCornerBL;
                            else if (Grid_Collision[tileY + 1, tileX + 1] == 0 || Grid_Collision[tileY + 1, tileX + 1] > 5)
                                Grid_FG[tileY, tileX] = Tile_InsideCornerBR;
                            break;
                        case 4:
                            Grid_FG[tileY, tileX] = Tile_Solid;
                            break;
                    }
                    break;
            }
        }
        #endregion

        #region 5 FIND START

        /// <summary>
        /// Places the start six tiles into the first chunk from its start point, in the chunk's
        /// direction of travel, and converts tiles to pixels. For example, offset (4,10) plus start
        /// (0,5) going left to right gives tile (10,15), times TileSize.
        /// </summary>
        private void STEP_5_findLevelStart()
        {
            Vector2 tempVector = new Vector2(6, 0);

            if (chunkList[0].IsRightToLeft)
                tempVector.X = tempVector.X * -1;

            startVector = (chunkList[0].ChunkOffset_TileSpace + chunkList[0].ChunkStart_TileSpace + tempVector) * Game1.TileSize;
        }
        #endregion

        #endregion

        #region UPDATE
        /// <summary>
        /// Keeps each player within two tiles beyond the left and right grid edges, no higher than
        /// one tile from the top, and no lower than two tiles past the bottom. Every chunk is then
        /// updated, and the first chunk in list order whose world bounds overlap player one's
        /// bounds also gets UpdateActive. Looping audio and the base level update follow.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Keep the player in bounds
            if (Game1.Player.Center.X < -2 * Game1.TileSize)
                Game1.Player.Teleport(new Vector2(-2 * Game1.TileSize, Game1.Player.Center.Y));

            if (Game1.Player.Center.X > (Grid_Collision.GetLength(1) + 2) * Game1.TileSize)
                Game1.Player.Teleport(new Vector2((Grid_Collision.GetLength(1) + 2) * Game1.TileSize, Game1.Player.Center.Y));

            if (Game1.Player.Center.Y < Game1.TileSize)
                Game1.Player.Teleport(new Vector2(Game1.Player.Center.X, Game1.TileSize));

            if (Game1.Player.Center.Y > (Grid_Collision.GetLength(0) + 2) * Game1.TileSize)
                Game1.Player.Teleport(new Vector2(Game1.Player.Center.X, (Grid_Collision.GetLength(0) + 2) * Game1.TileSize));

            if (Game1.IsCoop)
            {
                if (Game1.PlayerTwo.Center.X < -2 * Game1.TileSize)
                    Game1.PlayerTwo.Teleport(new Vector2(-2 * Game1.TileSize, Game1.PlayerTwo.Center.Y));

                if (Game1.PlayerTwo.Center.X > (Grid_Collision.GetLength(1) + 2) * Game1.TileSize)
                    Game1.PlayerTwo.Teleport(new Vector2((Grid_Collision.GetLength(1) + 2) * Game1.TileSize, Game1.PlayerTwo.Center.Y));

                if (Game1.PlayerTwo.Center.Y < Game1.TileSize)
                    Game1.PlayerTwo.Teleport(new Vector2(Game1.PlayerTwo.Center.X, Game1.TileSize));

                if (Game1.PlayerTwo.Center.Y > (Grid_Collision.GetLength(0) + 2) * Game1.TileSize)
                    Game1.PlayerTwo.Teleport(new Vector2(Game1.PlayerTwo.Center.X, (Grid_Collision.GetLength(0) + 2) * Game1.TileSize));
            }

            // Update each chunk
            EnvChunk chunkToUpdateActive = null;
            foreach (var chunk in chunkList)
            {
                chunk.Update(elapsedTimeMilliseconds);

                // Only the first overlapping chunk is chosen, so where chunks meet the earlier one
                // in the list takes priority, and only player one's position decides.
                if (chunkToUpdateActive == null)
                {
                    if (Game1.Player.MaxX >= chunk.ChunkTopLeft_WorldSpace.X && Game1.Player.MinX <= chunk.ChunkBottomRight_WorldSpace.X &&
                        Game1.Player.MaxY >= chunk.ChunkTopLeft_WorldSpace.Y && Game1.Player.MinY <= chunk.ChunkBottomRight_WorldSpace.Y)
                    {
                        chunkToUpdateActive = chunk;
                    }
                }
            }

            // Update the Active chunk
            if (chunkToUpdateActive != null)
            {
                chunkToUpdateActive.UpdateActive(elapsedTimeMilliseconds);
            }

            // Update Looping Audio
            loopingAudio_Update(elapsedTimeMilliseconds);

            base.Update(elapsedTimeMilliseconds);
        }
        #endregion

        #region LOOPING AUDIO

        protected virtual void loopingAudio_Initialize()
        {
        }

        protected virtual void loopingAudio_Update(float elapsedTimeMilliseconds)
        {
        }

        #endregion

        #region DRAW
        /// <summary>
        /// Draws the combined foreground grid, then optional debug overlays of camera zones and raw
        /// collision values.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draw the FG graphics.
            MIRIZOUtility.DrawTiles(spriteBatch, Grid_FG, TileSet, Color.White);

            // Draw each chunk's debug zones.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                foreach (var chunk in chunkList)
                    chunk.DrawCameraZones(spriteBatch);
            }

            if (MIRIZOCheatEngine.DrawTiles)
            {
                MIRIZOUtility.DrawTiles(spriteBatch, Grid_Collision, GameState_Playing.DEBUG_TILESET, Color.White);
            }
        }
        #endregion
    }
}
