/*
 * Runs a scripted boss fight inside one endless-mode chunk, as a phase counter advanced from
 * UpdateActive. The player enters, both gates close, music and screen shake build up, and the
 * bosses chosen through SetBosses spawn at fixed points and register with the boss engine. After
 * the engine reports the fight over, the level-clear state is shown (outside boss rush), the exit
 * gate reopens and a go sign appears. While the fight runs, the camera is held to the room and
 * players are kept below the chunk's top row. Room and door bounds are kept in chunk-local tiles
 * and turned into tile-space and world-space coordinates by properties built on the chunk offset.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Abstract base for boss-room chunks; derived chunks supply the layout, and this class drives
    /// the fight through chunkPhase and chunkTimer.
    /// </summary>
    [Serializable()]
    public abstract class EChunk_Boss : EnvChunk
    {
        #region Instance Variables
        /// <summary>
        /// Boss type for the first spawn slot; None and SizeOf both mean the slot is empty and are
        /// skipped everywhere.
        /// </summary>
        private EndlessBossType bossType1;
        private EndlessBossType bossType2;
        private EndlessBossType bossType3;

        /// <summary>
        /// Milliseconds since the last warning-particle burst in phase 2; it is reset after each
        /// burst, which comes about every 80 ms.
        /// </summary>
        private float fxTimer;
        /// <summary>
        /// Smoothed camera target X in world space, eased 5% per frame toward the live target and
        /// snapped to it while chunkPhase is 0.
        /// </summary>
        private float bossCameraTargetX;

        /// <summary>
        /// When set, phase 4 skips the level-clear mini-state and always uses the short 1500 ms
        /// delay.
        /// </summary>
        private bool isBossRushChunk;
        /// <summary>
        /// Selects the boss music in phase 1: 0 boss, 1 boss rush, 2 final boss; SetMusicTrack
        /// keeps it in that range.
        /// </summary>
        private int musicTrackIndex;

        /// <summary>
        /// Script step, counting up from 0 (waiting for entry) to 7 (go sign placed, nothing more
        /// to do); each step resets chunkTimer to 0 as it advances.
        /// </summary>
        private int chunkPhase;
        /// <summary>
        /// Milliseconds spent in the current phase, accumulated from the elapsed time passed to
        /// UpdateActive.
        /// </summary>
        private float chunkTimer;
        #endregion
        #region Instance Variables: Serialized

        /// <summary>
        /// Room bounds in tiles, measured from the chunk's own origin; the tile-space and
        /// world-space properties add the chunk offset to these.
        /// </summary>
        protected int bossRoom_MinX = 13;
        protected int bossRoom_MaxX = 53;
        protected int bossRoom_MinY = 3;
        protected int bossRoom_MaxY = 25;

        /// <summary>
        /// Door rows in chunk-local tiles: with the defaults, each gate is 8 rows tall (17 to 24
        /// inclusive).
        /// </summary>
        protected int bossRoomDoor_MinY = 17;
        protected int bossRoomDoor_MaxY = 24;

        #endregion

        protected EChunk_Boss()
            : base()
        {
        }

        /// <summary>
        /// Left empty, so the boss chunk is never mirrored; the direction of play is handled at run
        /// time through IsRightToLeft instead.
        /// </summary>
        protected override void Chunk_MirrorLayout()
        {
        }

        #region Properties
        /// <summary>
        /// Adds the chunk's tile offset to the local bound; for example, an offset X of 100 makes
        /// the default min X tile 113.
        /// </summary>
        protected int BossRoom_MinX_TileSpace { get { return (int)(ChunkOffset_TileSpace.X + bossRoom_MinX); } }
        protected int BossRoom_MaxX_TileSpace { get { return (int)(ChunkOffset_TileSpace.X + bossRoom_MaxX); } }
        protected int BossRoom_MinY_TileSpace { get { return (int)(ChunkOffset_TileSpace.Y + bossRoom_MinY); } }
        protected int BossRoom_MaxY_TileSpace { get { return (int)(ChunkOffset_TileSpace.Y + bossRoom_MaxY); } }
        /// <summary>
        /// With the defaults the room is 40 tiles wide (53 − 13) and 22 tiles tall (25 − 3),
        /// whatever the chunk offset.
        /// </summary>
        protected int BossRoom_Width_TileSpace { get { return (int)Math.Abs(BossRoom_MaxX_TileSpace - BossRoom_MinX_TileSpace); } }
        protected int BossRoom_Height_TileSpace { get { return (int)Math.Abs(BossRoom_MaxY_TileSpace - BossRoom_MinY_TileSpace); } }
        /// <summary>
        /// World-space bounds are the tile bounds scaled by Game1.TileSize; spawn points, triggers
        /// and the camera all use these.
        /// </summary>
        protected int BossRoom_MinX_WorldSpace { get { return (int)(BossRoom_MinX_TileSpace * Game1.TileSize); } }
        protected int BossRoom_MaxX_WorldSpace { get { return (int)(BossRoom_MaxX_TileSpace * Game1.TileSize); } }
        protected int BossRoom_MinY_WorldSpace { get { return (int)(BossRoom_MinY_TileSpace * Game1.TileSize); } }
        protected int BossRoom_MaxY_WorldSpace { get { return (int)(BossRoom_MaxY_TileSpace * Game1.TileSize); } }
        protected int BossRoom_Width_WorldSpace { get { return (int)Math.Abs(BossRoom_MaxX_WorldSpace - BossRoom_MinX_WorldSpace); } }
        protected int BossRoom_Height_WorldSpace { get { return (int)Math.Abs(BossRoom_MaxY_WorldSpace - BossRoom_MinY_WorldSpace); } }

        /// <summary>
        /// The left gate is the 4 columns just outside the room's min X (min − 4 to min − 1); with
        /// the defaults and zero offset, tiles 9 to 12.
        /// </summary>
        protected int BossRoomDoor_Left_MinX_TileSpace { get { return BossRoom_MinX_TileSpace - 4; } }
        protected int BossRoomDoor_Left_MaxX_TileSpace { get { return BossRoom_MinX_TileSpace - 1; } }
        /// <summary>
        /// The right gate starts on the room's max X column and spans 4 columns (max to max + 3);
        /// with the defaults, tiles 53 to 56.
        /// </summary>
        protected int BossRoomDoor_Right_MinX_TileSpace { get { return BossRoom_MaxX_TileSpace - 0; } }
        protected int BossRoomDoor_Right_MaxX_TileSpace { get { return BossRoom_MaxX_TileSpace + 3; } }
        /// <summary>
        /// Gate rows use the same chunk offset as the room, so both gates share one vertical span.
        /// </summary>
        protected int BossRoomDoor_MinY_TileSpace { get { return (int)(ChunkOffset_TileSpace.Y + bossRoomDoor_MinY); } }
        protected int BossRoomDoor_MaxY_TileSpace { get { return (int)(ChunkOffset_TileSpace.Y + bossRoomDoor_MaxY); } }
        #endregion

        #region Boss Entrance/Exit Gate Control Methods
        /// <summary>
        /// Seals both gates at once, whichever side the player came in from: every gate tile
        /// becomes solid, gets a door foreground tile and may throw an explosion particle.
        /// </summary>
        private void closeBossRoom()
        {
            Game1.Camera.Shake(48f, 0.925f);
            // One spike sound is placed at the inner bottom corner of each gate, so the sound is
            // positioned on both sides of the room.
            MIRIZOAudioEngine.PlaySound(
                "Warship Core Spike Wall Attack",
                new Vector2(BossRoomDoor_Left_MaxX_TileSpace, BossRoomDoor_MaxY_TileSpace) * Game1.TileSize,
                0.85f);
            MIRIZOAudioEngine.PlaySound(
                "Warship Core Spike Wall Attack",
                new Vector2(BossRoomDoor_Right_MinX_TileSpace, BossRoomDoor_MaxY_TileSpace) * Game1.TileSize,
                0.85f);
            MIRIZOAudioEngine.PlaySound("Explosion Medium", Game1.Camera.Center, 0.9f);

            // Close Doors.
            for (int y = BossRoomDoor_MinY_TileSpace; y <= BossRoomDoor_MaxY_TileSpace; y++)
            {
                for (int x = BossRoomDoor_Left_MinX_TileSpace; x <= BossRoomDoor_Left_MaxX_TileSpace; x++)
                {
                    // Grid arrays are indexed [row, column], so y comes first; writing 1 makes the
                    // tile solid.
                    GameState_Playing.CurrentLevel.Grid_Collision[y, x] = 1;
                    this.fillBossDoorTileFG(x, y);
                    this.makeExplosionParticle(x, y);
                }
                for (int x = BossRoomDoor_Right_MinX_TileSpace; x <= BossRoomDoor_Right_MaxX_TileSpace; x++)
                {
                    GameState_Playing.CurrentLevel.Grid_Collision[y, x] = 1;
                    this.fillBossDoorTileFG(x, y);
                    this.makeExplosionParticle(x, y);
                }
            }
        }
        /// <summary>
        /// Picks a corner tile so each gate shows a repeating 2×2 block pattern: even columns
        /// counted from the gate's first column take left-hand corners, odd columns right-hand
        /// corners, and even rows from the top take top corners, odd rows bottom ones.
        /// </summary>
        private void fillBossDoorTileFG(int x, int y)
        {
            // The first clause catches even columns of the left gate and the second even columns
            // of the right gate, since left-gate x is never past Left_MaxX. Example with defaults:
            // x 9 (left gate offset 0), row 17 gives TL and row 18 gives BL; x 10 falls to the
            // else branch and gives TR, then BR.
            if ((x < BossRoomDoor_Right_MinX_TileSpace && (x - BossRoomDoor_Left_MinX_TileSpace) % 2 == 0)
                || (x > BossRoomDoor_Left_MaxX_TileSpace && (x - BossRoomDoor_Right_MinX_TileSpace) % 2 == 0))
            {
                if ((y - BossRoomDoor_MinY_TileSpace) % 2 == 0)
                {
                    GameState_Playing.CurrentLevel.Grid_FG[y, x] = MIRIZOEndlessModeEngine.CurrentEnvironment.Tile_OutsideCornerTL;
                }
                else
                {
                    GameState_Playing.CurrentLevel.Grid_FG[y, x] = MIRIZOEndlessModeEngine.CurrentEnvironment.Tile_OutsideCornerBL;
                }
            }
            else
            {
                if ((y - BossRoomDoor_MinY_TileSpace) % 2 == 0)
                {
                    GameState_Playing.CurrentLevel.Grid_FG[y, x] = MIRIZOEndlessModeEngine.CurrentEnvironment.Tile_OutsideCornerTR;
                }
                else
                {
                    GameState_Playing.CurrentLevel.Grid_FG[y, x] = MIRIZOEndlessModeEngine.CurrentEnvironment.Tile_OutsideCornerBR;
                }
            }
        }
        /// <summary>
        /// Reopens only the exit gate, the side the player leaves toward; the entry gate stays
        /// solid. Right-to-left play clears the left gate, otherwise the right one.
        /// </summary>
        private void openBossRoom()
        {
            Game1.Camera.Shake(48f, 0.95f);
            for (int y = BossRoomDoor_MinY_TileSpace; y <= BossRoomDoor_MaxY_TileSpace; y++)
            {
                if (IsRightToLeft)
                {
                    for (int x = BossRoomDoor_Left_MinX_TileSpace; x <= BossRoomDoor_Left_MaxX_TileSpace; x++)
                    {
                        GameState_Playing.CurrentLevel.Grid_Collision[y, x] = 0;
                        // Clears both collision and foreground so the tile is passable and no door
                        // art is left behind.
                        GameState_Playing.CurrentLevel.Grid_FG[y, x] = 0;
                        this.makeExplosionParticle(x, y);
                    }
                }
                else
                {
                    for (int x = BossRoomDoor_Right_MinX_TileSpace; x <= BossRoomDoor_Right_MaxX_TileSpace; x++)
                    {
                        GameState_Playing.CurrentLevel.Grid_Collision[y, x] = 0;
                        GameState_Playing.CurrentLevel.Grid_FG[y, x] = 0;
                        this.makeExplosionParticle(x, y);
                    }
                }
            }
            // The large blast sits 2 columns into the opened gate, halfway down its rows, and is
            // angled by ±90 degrees depending on the exit side.
            if (IsRightToLeft)
                Boss.MakeParticle_FinalExplosion(new Vector2(BossRoomDoor_Left_MinX_TileSpace + 2, MathHelper.Lerp(BossRoomDoor_MinY_TileSpace, BossRoomDoor_MaxY_TileSpace, 0.5f)) * Game1.TileSize, false, 384, true, MathHelper.ToRadians(90), true);
            else
                Boss.MakeParticle_FinalExplosion(new Vector2(BossRoomDoor_Right_MinX_TileSpace + 2, MathHelper.Lerp(BossRoomDoor_MinY_TileSpace, BossRoomDoor_MaxY_TileSpace, 0.5f)) * Game1.TileSize, false, 384, true, MathHelper.ToRadians(-90), true);
        }
        /// <summary>
        /// Random per-tile effect: when the first random check passes the tile gets nothing;
        /// otherwise a second check picks a small drifting explosion or a full explosion, either
        /// placed up to 160 px from the tile's corner.
        /// </summary>
        private void makeExplosionParticle(int x, int y)
        {
            if(MIRIZOUtility.GetRandomBool()) return;
            if(MIRIZOUtility.GetRandomBool(75))
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(new Vector2(x, y) * Game1.TileSize + MIRIZOUtility.GetRandomVector2() * 160, MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(2, 5), false, Game1.RandomNumber.Next(0, 150));
            else
                MIRIZOParticleEngine.GetInstance().Make_Explosion(new Vector2(x, y) * Game1.TileSize + MIRIZOUtility.GetRandomVector2() * 160, 0, 6f);
        }
        #endregion
        #region Boss Spawn Helpers
        /// <summary>
        /// Spawn points sit at 25%, 50% and 75% of the room width and half its height. With default
        /// bounds and zero offset that is tile X 23, 33 and 43 at tile Y 14, times TileSize.
        /// </summary>
        private Vector2 bossSpawnL
        {
            get
            {
                return new Vector2(
                    MathHelper.Lerp(BossRoom_MinX_WorldSpace, BossRoom_MaxX_WorldSpace, 0.25f),
                    MathHelper.Lerp(BossRoom_MinY_WorldSpace, BossRoom_MaxY_WorldSpace, 0.5f)
                );
            }
        }
        private Vector2 bossSpawnM
        {
            get
            {
                return new Vector2(
                    MathHelper.Lerp(BossRoom_MinX_WorldSpace, BossRoom_MaxX_WorldSpace, 0.5f),
                    MathHelper.Lerp(BossRoom_MinY_WorldSpace, BossRoom_MaxY_WorldSpace, 0.5f)
                );
            }
        }
        private Vector2 bossSpawnR
        {
            get
            {
                return new Vector2(
                    MathHelper.Lerp(BossRoom_MinX_WorldSpace, BossRoom_MaxX_WorldSpace, 0.75f),
                    MathHelper.Lerp(BossRoom_MinY_WorldSpace, BossRoom_MaxY_WorldSpace, 0.5f)
                );
            }
        }
        /// <summary>
        /// The first boss takes the point nearer the side the player entered from is not used; it
        /// is on the left (25%) for right-to-left play and the right (75%) otherwise, and the
        /// second boss takes the other side.
        /// </summary>
        private Vector2 Boss1Spawn
        {
            get
            {
                if(IsRightToLeft)
                    return bossSpawnL;
                else
                    return bossSpawnR;
            }
        }
        private Vector2 Boss2Spawn
        {
            get
            {
                if(IsRightToLeft)
                    return bossSpawnR;
                else
                    return bossSpawnL;
            }
        }
        private Vector2 Boss3Spawn
        {
            get
            {
                return bossSpawnM;
            }
        }
        #endregion

        #region Boss Control Methods
        public EndlessBossType BossType1 { get { return bossType1; } }
        public EndlessBossType BossType2 { get { return bossType2; } }
        public EndlessBossType BossType3 { get { return bossType3; } }

        /// <summary>
        /// Only the first slot is required; the other two default to None. Must be called before
        /// the fight starts, because phase 2 and startBattle read these fields.
        /// </summary>
        public void SetBosses(EndlessBossType bossType1, EndlessBossType bossType2 = EndlessBossType.None, EndlessBossType bossType3 = EndlessBossType.None)
        {
            this.bossType1 = bossType1;
            this.bossType2 = bossType2;
            this.bossType3 = bossType3;
        }

        /// <summary>
        /// Spawns every filled slot and sets the boss-engine health bar to one layer per real boss.
        /// Example: SetBosses(RedSprite, Ninja) spawns two bosses and sets HealthBarLayers to 2.
        /// </summary>
        private void startBattle()
        {
            // If all three slots are None or SizeOf, nothing spawns and the boss engine is not
            // activated.
            if ((bossType1 == EndlessBossType.SizeOf || bossType1 == EndlessBossType.None)
                && (bossType2 == EndlessBossType.SizeOf || bossType2 == EndlessBossType.None)
                && (bossType3 == EndlessBossType.SizeOf || bossType3 == EndlessBossType.None))
            {
                return;
            }

            // Slot order fixes placement: index 0 uses Boss1Spawn, 1 uses Boss2Spawn and 2 uses
            // Boss3Spawn (the centre).
            spawnBoss(bossType1, 0);
            spawnBoss(bossType2, 1);
            spawnBoss(bossType3, 2);

            int bossCount = 0;
            if (bossType1 != EndlessBossType.None && bossType1 != EndlessBossType.SizeOf)
                bossCount++;
            if (bossType2 != EndlessBossType.None && bossType2 != EndlessBossType.SizeOf)
                bossCount++;
            if (bossType3 != EndlessBossType.None && bossType3 != EndlessBossType.SizeOf)
                bossCount++;
            // Activation comes after every boss is registered, so the engine starts with the full
            // set.
            MIRIZOBossEngine.GetInstance().HealthBarLayers = bossCount;
            MIRIZOBossEngine.GetInstance().Activate();
        }
        /// <summary>
        /// Builds one boss entity for the given type at its slot's spawn point, gives it the room
        /// bounds, registers it with the boss engine and plays the arrival burst.
        /// </summary>
        private void spawnBoss(EndlessBossType bossType, int spawnIndex)
        {
            if (bossType == EndlessBossType.None || bossType == EndlessBossType.SizeOf)
                return;

            // Starts from the slot-1 point and overrides it for index 0 or below and index 2 or
            // above, so out-of-range indexes still get a position.
            Vector2 spawnPoint = Boss2Spawn;
            if (spawnIndex <= 0)
                spawnPoint = Boss1Spawn;
            if (spawnIndex >= 2)
                spawnPoint = Boss3Spawn;

            Boss b;
            switch (bossType)
            {
                // The default label shares the BlastJumper case, so any type without its own case
                // spawns a BlastJumper.
                default:
                case EndlessBossType.BlastJumper:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_BlastJumper>(spawnPoint, Vector2.Zero);
                    break;
                case EndlessBossType.KittyChopper:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_KittyChopper>(spawnPoint, Vector2.Zero);
                    break;
                case EndlessBossType.RedSprite:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_RedSprite>(spawnPoint, Vector2.Zero);
                    break;
                case EndlessBossType.Ninja:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_Ninja_PI>(spawnPoint, Vector2.Zero);
                    break;
                case EndlessBossType.ChaffSpammer:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_ChaffSpammer>(spawnPoint, Vector2.Zero);
                    break;
                case EndlessBossType.RoboGuppy:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_RoboGuppy>(spawnPoint, Vector2.Zero);
                    break;
                case EndlessBossType.RoboWorms:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_RoboWormController>(spawnPoint, Vector2.Zero);
                    break;
                case EndlessBossType.RoboWhite:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_RoboWhiteCore>(spawnPoint, Vector2.Zero);
                    break;
                case EndlessBossType.RoboBunny:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_RoboBunny>(spawnPoint, Vector2.Zero);
                    break;
                case EndlessBossType.Battalion:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_BattalionII>(spawnPoint, Vector2.Zero);
                    break;
                case EndlessBossType.ValentineA:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PI>(spawnPoint, Vector2.Zero);
                    break;
                case EndlessBossType.ValentineB:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PII>(spawnPoint, Vector2.Zero);
                    break;
                case EndlessBossType.ValentineC:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PIII>(spawnPoint, Vector2.Zero);
                    break;
                case EndlessBossType.MantisCore:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_MantisCoreII>(spawnPoint, Vector2.Zero);
                    break;
                case EndlessBossType.WhaleCore:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore>(spawnPoint, Vector2.Zero);
                    break;
                case EndlessBossType.Rival:
                    b = MIRIZOEntityEngine.MakeGenericEntity<B_Rival>(spawnPoint, Vector2.Zero);
                    break;
            }

            // Bosses are given the world-space room bounds so their own movement can be limited to
            // the room.
            b.SetBossRoomDimensions(BossRoom_MinX_WorldSpace, BossRoom_MaxX_WorldSpace, BossRoom_MinY_WorldSpace, BossRoom_MaxY_WorldSpace);
            MIRIZOBossEngine.GetInstance().RegisterBoss(b);

            // Two full-size flashes (tinted and white) mark the spawn point, then 12
            // tinted-and-white shard pairs fly outward from it.
            MIRIZOParticleEngine.GetInstance().MakeParticle(spawnPoint, Vector2.Zero, 0, new Rectangle(0, 52, 52, 52), null, new Color(54, 255, 224), 255, 0f, 0, 0, 12f, 1f, 24, 4);
            MIRIZOParticleEngine.GetInstance().MakeParticle(spawnPoint, Vector2.Zero, 0, new Rectangle(0, 200, 52, 52), null, Color.White, 255, 0f, 0, 0, 12f, 1f, 24, 4);
            Vector2 rnd = Vector2.Zero;
            Vector2 rndPos = Vector2.Zero;
            Vector2 rndVel = Vector2.Zero;
            float rndRot = 0f;
            int rndTimer = 0;
            for (int i = 0;i < 12; i++)
            {
                rnd = MIRIZOUtility.GetRandomVector2();
                // Random.Next excludes its upper bound, so shards start 64 to 319 px out, move at
                // 4 to 11 units along the same direction and wait 0 to 199 before launching.
                rndPos = spawnPoint + rnd * Game1.RandomNumber.Next(64, 320);
                rndVel = rnd * Game1.RandomNumber.Next(4, 12);
                rndRot = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
                rndTimer = Game1.RandomNumber.Next(0, 200);
                MIRIZOParticleEngine.GetInstance().MakeParticle(rndPos, rndVel, 0, new Rectangle(0, 0, 26, 26), null, new Color(54, 255, 224), 255, 0f, rndRot, 0, 4f, 1f, 24, 8, true, launchDelay: rndTimer);
                MIRIZOParticleEngine.GetInstance().MakeParticle(rndPos, rndVel, 0, new Rectangle(0, 174, 26, 26), null, Color.White, 255, 0f, rndRot, 0, 4f, 1f, 24, 5, true, launchDelay: rndTimer);
            }
        }
        /// <summary>
        /// Removes living entities whose centre lies outside this chunk's world bounds, so enemies
        /// and hazards from earlier chunks do not intrude on the fight; entities inside the chunk
        /// are left alone.
        /// </summary>
        private void killEnemiesOutsideBossChunk()
        {
            foreach (Entity e in MIRIZOEntityEngine.AllEntities)
            {
                if (!e.Alive) continue;
                if (e.Center.X >= ChunkMinX_WorldSpace && e.Center.X <= ChunkMaxX_WorldSpace && e.Center.Y >= ChunkMinY_WorldSpace && e.Center.Y <= ChunkMaxY_WorldSpace) continue;

                // Each kind has its own removal call: endless enemies and the listed world hazards
                // use KillMe, while kitties and little guppies are removed through StruckHighway;
                // other entity types are left untouched.
                if(e is EndlessEnemy)
                {
                    ((EndlessEnemy)e).KillMe();
                }
                else if (e is WorldEntity)
                {
                    if (e is WE_LavaRockSpawner) { ((WE_LavaRockSpawner)e).KillMe(); }
                    else if (e is WE_LavaGeyser) { ((WE_LavaGeyser)e).KillMe(); }
                    else if (e is WE_ManorLilGuppyChaserSpawner) { ((WE_ManorLilGuppyChaserSpawner)e).KillMe(); }
                    else if (e is WE_OrganicRegenBlock) { ((WE_OrganicRegenBlock)e).KillMe(); }
                    else if (e is WE_OrganicRegenBlockField) { ((WE_OrganicRegenBlockField)e).KillMe(); }
                    else if (e is WE_SecurityButton) { ((WE_SecurityButton)e).KillMe(); }
                    else if (e is WE_SecurityButtonDoor) { ((WE_SecurityButtonDoor)e).KillMe(); }
                }
                else if (e is Enemy)
                {
                    if (e is E_InvaderBase) { ((E_InvaderBase)e).KillMe(); }
                    else if (e is E_Kitty) { ((E_Kitty)e).StruckHighway(); }
                    else if (e is E_LilGuppy) { ((E_LilGuppy)e).StruckHighway(); }
                }
            }
        }
        /// <summary>
        /// One warning particle starts 256 px behind the spawn point along a random direction and
        /// moves toward it at speed 5, and a streak sprite is placed 32 px out along that direction
        /// and rotated to face it.
        /// </summary>
        private void makeWarningFX(Vector2 position)
        {
            Vector2 dir;
            dir = MIRIZOUtility.GetRandomVector2();
            MIRIZOParticleEngine.GetInstance().MakeParticle(position + dir * -256f, dir * 5f, 0, new Rectangle(264, 334, 24, 24), null, Color.White, 255, 0f, 0, 0f, 6f, 0.95f, 1, 0, false, 0, -1, false, false);
            MIRIZOParticleEngine.GetInstance().MakeParticle(position + dir * 32f, dir, 0, new Rectangle(418, 379, 14, 78), new Vector2(7, 76), Color.White, 255, 0f, MIRIZOUtility.Vector2ToRadians(dir), 0, 4f, 1f, 16, 3);
        }
        /// <summary>
        /// A single large particle on the spawn point, shown once when the phase 2 wind-up ends,
        /// just before the bosses appear.
        /// </summary>
        private void makeAboutToSpawnFX(Vector2 position)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(position, Vector2.Zero, 0, new Rectangle(208, 52, 52, 52), null, Color.White, 255, 4f, 0, 0f, 24f, 0.95f, 1, 0, false, 0, -1, true, false);
        }
        #endregion
        #region Boss Rush/Final Boss Control Methods
        public bool IsBossRushChunk { get { return isBossRushChunk; } }
        public void MarkAs_BossRushChunk()
        {
            isBossRushChunk = true;
        }
        public int MusicTrackIndex { get { return musicTrackIndex; } }
        /// <summary>
        /// Clamps the index to 0..2, so 5 becomes 2 and −1 becomes 0.
        /// </summary>
        public void SetMusicTrack(int trackIndex)
        {
            this.musicTrackIndex = (int)MathHelper.Clamp(
                trackIndex,
                0, 2);
        }
        #endregion

        /// <summary>
        /// Advances the battle script one frame, then steers the camera (phases 0 to 5, while the
        /// player is near the room), falls back to the base chunk update when the camera is not
        /// taken over, and finally keeps players below the chunk's top row.
        /// </summary>
        public override void UpdateActive(float elapsedTimeMilliseconds)
        {
            #region Scripted Boss Battle Control
            if (chunkPhase == 0)
            {
                #region Close Gate When Player Enters Boss Room.
                // Right-to-left play means the player enters from the right, so the far wall is on
                // the left and the gate trigger is measured from the min side.
                if (IsRightToLeft)
                {
                    // A player pushed left of the room's min X plus one tile is teleported back to
                    // it, so no one crosses the room before the gate shuts; the trigger closes at
                    // 70% of the width (tile 41 with defaults).
                    int triggerMinX = BossRoom_MinX_WorldSpace + Game1.TileSize;
                    int triggerMaxX = (int)MathHelper.Lerp(BossRoom_MinX_WorldSpace, BossRoom_MaxX_WorldSpace, 0.7f);

                    if (Game1.Player.Center.X < triggerMinX)
                        Game1.Player.Teleport(new Vector2(triggerMinX, Game1.Player.Center.Y));
                    if (Game1.IsCoop && Game1.PlayerTwo.Center.X < triggerMinX)
                        Game1.PlayerTwo.Teleport(new Vector2(triggerMinX, Game1.PlayerTwo.Center.Y));

                    // In co-op both players must be past the trigger, so the gate cannot shut with
                    // one player still outside.
                    if (Game1.Player.Center.X <= triggerMaxX
                        && (!Game1.IsCoop || Game1.PlayerTwo.Center.X <= triggerMaxX))
                    {
                        this.closeBossRoom();
                        // Passing null stops the music for the quiet pause of phase 1.
                        MIRIZOAudioEngine.PlayMusic(null);
                        chunkPhase++;
                        chunkTimer = 0;
                    }
                }
                else
                {
                    // Mirror of the branch above for left-to-right play: players are held one tile
                    // short of the max wall and the gate closes at 30% of the width (tile 25 with
                    // defaults).
                    int triggerMaxX = BossRoom_MaxX_WorldSpace - Game1.TileSize;
                    int triggerMinX = (int)MathHelper.Lerp(BossRoom_MinX_WorldSpace, BossRoom_MaxX_WorldSpace, 0.3f);

                    if (Game1.Player.Center.X > triggerMaxX)
                        Game1.Player.Teleport(new Vector2(triggerMaxX, Game1.Player.Center.Y));
                    if (Game1.IsCoop && Game1.PlayerTwo.Center.X > triggerMaxX)
                        Game1.PlayerTwo.Teleport(new Vector2(triggerMaxX, Game1.PlayerTwo.Center.Y));

                    if (Game1.Player.Center.X >= triggerMinX
                        && (!Game1.IsCoop || Game1.PlayerTwo.Center.X >= triggerMinX))
                    {
                        this.closeBossRoom();
                        MIRIZOAudioEngine.PlayMusic(null);
                        chunkPhase++;
                        chunkTimer = 0;
                    }
                }
                #endregion
            }
            else if (chunkPhase == 1)
            {
                // Keeps the style state from lapsing through the pause and every later phase.
                MIRIZOStyleEngine.Persist();
                chunkTimer += elapsedTimeMilliseconds;
                // After 1500 ms of quiet the environment is told the fight has begun, outside
                // enemies are cleared and the track chosen by musicTrackIndex starts.
                if (chunkTimer >= 1500)
                {
                    MIRIZOEndlessModeEngine.CurrentEnvironment.Alert_BossFightBegun();
                    this.killEnemiesOutsideBossChunk();
                    string trackName = "bgm_boss";
                    if (musicTrackIndex == 1) trackName = "bgm_bossRush";
                    if (musicTrackIndex == 2) trackName = "bgm_finalBoss";
                    MIRIZOAudioEngine.PlayMusic(trackName);
                    chunkPhase++;
                    chunkTimer = 0;
                }
            }

            #region Boss Arrival Sequence Phases

            else if (chunkPhase == 2)
            {
                MIRIZOStyleEngine.Persist();
                
                // Wind-up: for 1250 ms the shake ramps linearly to intensity 20 (for example 10 at
                // 625 ms), then the about-to-spawn effect marks each filled slot.
                float chunkShakeIntensity = 20;
                float chunkTimerWindUpTime = 1250f;
                float chunkTimerAboutTimeToSpawnTime = 500f;
                if (chunkTimer < chunkTimerWindUpTime)
                {
                    chunkTimer += elapsedTimeMilliseconds;
                    Game1.Camera.Shake((float)chunkTimer / chunkTimerWindUpTime * (float)chunkShakeIntensity, 0.95f);
                    if (chunkTimer >= chunkTimerWindUpTime)
                    {
                        if (bossType1 != EndlessBossType.None && bossType1 != EndlessBossType.SizeOf)
                            this.makeAboutToSpawnFX(Boss1Spawn);
                        if (bossType2 != EndlessBossType.None && bossType2 != EndlessBossType.SizeOf)
                            this.makeAboutToSpawnFX(Boss2Spawn);
                        if (bossType3 != EndlessBossType.None && bossType3 != EndlessBossType.SizeOf)
                            this.makeAboutToSpawnFX(Boss3Spawn);
                    }
                }
                else
                {
                    chunkTimer += elapsedTimeMilliseconds;
                    Game1.Camera.Shake((float)chunkShakeIntensity, 0.95f);
                    chunkTimer += elapsedTimeMilliseconds;
                    // Once past the spawn threshold, startBattle spawns the bosses, a strong shake
                    // of 80 marks their arrival and the script moves to phase 3.
                    if (chunkTimer >= chunkTimerAboutTimeToSpawnTime)
                    {
                        this.startBattle();
                        Game1.Camera.Shake(80, 0.9f);
                        chunkPhase++;
                        chunkTimer = 0;
                    }
                }
                // Warning particles fire roughly every 80 ms for the whole of phase 2, both during
                // and after the wind-up.
                fxTimer += elapsedTimeMilliseconds;
                if (fxTimer >= 80)
                {
                    if (bossType1 != EndlessBossType.None && bossType1 != EndlessBossType.SizeOf)
                        this.makeWarningFX(Boss1Spawn);
                    if (bossType2 != EndlessBossType.None && bossType2 != EndlessBossType.SizeOf)
                        this.makeWarningFX(Boss2Spawn);
                    if (bossType3 != EndlessBossType.None && bossType3 != EndlessBossType.SizeOf)
                        this.makeWarningFX(Boss3Spawn);
                        fxTimer = 0;
                }
            }
            else if (chunkPhase == 3)
            {
                // The fight counts as over only when the boss engine is inactive and no
                // B_Ninja_PII_Intro is active, so that intro entity also holds the script in phase
                // 3.
                if (!MIRIZOBossEngine.GetInstance().IsActive
                    && MIRIZOEntityEngine.FindAllActive<B_Ninja_PII_Intro>().Count <= 0)
                {
                    MIRIZOAudioEngine.PlayMusic(null);
                    chunkPhase++;
                    chunkTimer = 0;
                }
            }
            else if (chunkPhase == 4)
            {
                MIRIZOStyleEngine.Persist();
                int chunkDelay = 1500;
                // The final environment (CurrentEnvironmentNumber at or above MaxLevel) waits 6000
                // ms instead of 1500 ms, except in a boss-rush chunk.
                if (!IsBossRushChunk && MIRIZOEndlessModeEngine.CurrentEnvironmentNumber >= MIRIZOEndlessModeEngine.MaxLevel)
                    chunkDelay = 6000;

                chunkTimer += elapsedTimeMilliseconds;
                if (chunkTimer >= chunkDelay)
                {
                    bool isFinalBoss = false;
                    if (MIRIZOEndlessModeEngine.CurrentEnvironmentNumber >= MIRIZOEndlessModeEngine.MaxLevel)
                        isFinalBoss = true;
                    // Boss-rush chunks skip the level-clear screen and go straight to reopening
                    // the gate.
                    if (!IsBossRushChunk)
                        MIRIZOGameStateEngine.CurrentState.SetMiniState(MiniGameState_LevelClear.GetInstance(-1, isFinalBoss));
                    chunkPhase++;
                    chunkTimer = 0;
                }
            }
            else if (chunkPhase == 5)
            {
                MIRIZOStyleEngine.Persist();
                chunkTimer += elapsedTimeMilliseconds;
                // The exit gate opens 1000 ms after the level-clear step.
                if (chunkTimer >= 1000)
                {
                    this.openBossRoom();
                    chunkPhase++;
                    chunkTimer = 0;
                }
            }
            else if (chunkPhase == 6)
            {
                MIRIZOStyleEngine.Persist();
                chunkTimer += elapsedTimeMilliseconds;
                if (chunkTimer >= 5000)
                {
                    // The go sign is placed 4 tiles inside the exit-side wall, one row above the
                    // gate's bottom row, and points toward the exit.
                    Vector2 goSign_pos = new Vector2(BossRoom_MaxX_TileSpace - 4, BossRoomDoor_MaxY_TileSpace - 1) * Game1.TileSize;
                    if (IsRightToLeft)
                    {
                        goSign_pos.X = (BossRoom_MinX_TileSpace + 4) * Game1.TileSize;
                    }
                    WE_GoSign goSign;
                    goSign = MIRIZOEntityEngine.MakeGenericEntity<WE_GoSign>(goSign_pos, Vector2.Zero);
                    goSign.PointingRight = !IsRightToLeft;
                    goSign.Active = true;
                    chunkTimer = 0;
                    chunkPhase++;
                }
            }
            #endregion

            #endregion

            bool cameraOverridden = false;
            // Camera control runs only through phase 5 (until the gate reopens) and only while the
            // player is within 2 tiles of the room's horizontal span.
            if (chunkPhase <= 5)
            {
                #region Control Camera During Battle
                if (Game1.Player.Center.X > BossRoom_MinX_WorldSpace - Game1.TileSize * 2 &&
                    Game1.Player.Center.X < BossRoom_MaxX_WorldSpace + Game1.TileSize * 2)
                {
                    // The default target is the room centre; it is replaced by the average X of
                    // listed boss types within 8 tiles of the room, so offscreen or unlisted
                    // bosses do not pull the camera.
                    float cameraTargetX = (int)MathHelper.Lerp(BossRoom_MinX_WorldSpace, BossRoom_MaxX_WorldSpace, 0.5f);
                    if (MIRIZOEntityEngine.FindAllActive<Boss>().Count > 0)
                    {
                        float cameraTargetXSum = 0;
                        int cameraTargetXCount = 0;
                        foreach (Boss b in MIRIZOEntityEngine.FindAllActive<Boss>())
                        {
                            if (b is B_BlastJumper
                                || b is B_KittyChopper
                                || b is B_RedSprite
                                || b is B_Ninja_PI
                                || b is B_Ninja_PII
                                || b is B_ChaffSpammer
                                || b is B_RoboGuppy
                                || b is B_RoboWorm
                                || b is B_RoboWormController
                                || b is B_RoboWhiteCore
                                || b is B_BattalionII
                                || b is B_Valentine_PI
                                || b is B_Valentine_PII
                                || b is B_Valentine_PIII
                                || b is B_MantisCoreII
                                || b is B_WhaleCore
                                || b is B_Rival
                                )
                            {
                                if (b.Center.X > BossRoom_MinX_WorldSpace - Game1.TileSize * 8 &&
                                    b.Center.X < BossRoom_MaxX_WorldSpace + Game1.TileSize * 8)
                                {
                                    cameraTargetXSum += b.Center.X;
                                    cameraTargetXCount++;
                                }
                            }
                        }
                        if (cameraTargetXCount > 0)
                        {
                            cameraTargetX = cameraTargetXSum / cameraTargetXCount;
                        }
                    }

                    // The camera centre is kept 17 tiles inside each wall; with defaults that is
                    // tiles 30 to 36, giving only 6 tiles of sideways travel during the fight.
                    int camMinX = BossRoom_MinX_WorldSpace + 17 * Game1.TileSize;
                    int camMaxX = BossRoom_MaxX_WorldSpace - 17 * Game1.TileSize;
                    // Before the gate closes the smoothed target snaps straight to the live target
                    // and the clamp is widened by 16 tiles each side (1 tile inside the walls), so
                    // the player can still walk in.
                    if (chunkPhase <= 0)
                    {
                        bossCameraTargetX = cameraTargetX;
                        camMinX -= 16 * Game1.TileSize;
                        camMaxX += 16 * Game1.TileSize;
                    }

                    bossCameraTargetX = MathHelper.Lerp(bossCameraTargetX, cameraTargetX, 0.05f);

                    // Final X blends 30% from the normal camera target toward the boss target,
                    // then clamps; Y sits 5 tiles below the normal target, held between 9 tiles
                    // under the room top and 8 tiles above its bottom.
                    Game1.Camera.OverridePosition(new Vector2(
                            MathHelper.Clamp(
                                MathHelper.Lerp(Game1.CameraTarget.X, bossCameraTargetX, 0.3f),
                                camMinX,
                                camMaxX
                                ),
                            MathHelper.Clamp(Game1.CameraTarget.Y + 5 * Game1.TileSize, BossRoom_MinY_WorldSpace + 9 * Game1.TileSize, BossRoom_MaxY_WorldSpace - Game1.TileSize * 8)),
                        birthFrameOffset: 9999,
                        speedMultiplier: 0.04f,
                        speedBonus: 0.05f
                    );
                    cameraOverridden = true;
                }
                #endregion
            }

            // The base chunk update runs only when the camera was not taken over here.
            if (!cameraOverridden)
                base.UpdateActive(elapsedTimeMilliseconds);

            // The chunk's top tile row plus one, in world space; the players are not allowed above
            // this line while inside the room's width.
            int bossRoomFloorY = (int)(ChunkOffset_TileSpace.Y + 1) * Game1.TileSize;

            #region Prevent the player from Leaving the Boss Chunk
            // A player inside the room's width who is above that line is teleported down to it,
            // keeping them from leaving the chunk over the top; the same check is made for player
            // two in co-op.
            if (Game1.Player.Center.X > BossRoom_MinX_WorldSpace
                    && Game1.Player.Center.X < BossRoom_MaxX_WorldSpace)
            {
                if (Game1.Player.Center.Y < bossRoomFloorY)
                {
                    Game1.Player.Teleport(new Vector2(Game1.Player.Center.X, bossRoomFloorY));
                }
            }
            if (Game1.IsCoop
                    && Game1.PlayerTwo.Center.X > BossRoom_MinX_WorldSpace
                    && Game1.PlayerTwo.Center.X < BossRoom_MaxX_WorldSpace)
            {
                if (Game1.PlayerTwo.Center.Y < bossRoomFloorY)
                {
                    Game1.PlayerTwo.Teleport(new Vector2(Game1.PlayerTwo.Center.X, bossRoomFloorY));
                }
            }
            #endregion
        }
    }
}
