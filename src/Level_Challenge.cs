using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Base of the boss-rush arenas: GameState_Playing.BeginChallengeMode hands it the three bosses
    /// chosen in GameState_Challenge, and the dialogue engine reads them back. The bosses are
    /// fought one after another in a walled arena built in code, each coming in through its story
    /// intro where that intro needs nothing of its stage, else teleported in as endless mode's
    /// boss chunks bring theirs in. Each boss is a checkpoint, so a death retries the boss being
    /// fought. When the last one falls the level-clear screen is shown, and then the Challenge
    /// menu.
    /// </summary>
    public abstract class Level_Challenge : Level
    {
        private ChallengeBossType bossTypeA = ChallengeBossType.None;
        private ChallengeBossType bossTypeB = ChallengeBossType.None;
        private ChallengeBossType bossTypeC = ChallengeBossType.None;

        public ChallengeBossType BossTypeA { get { return bossTypeA; } }
        public ChallengeBossType BossTypeB { get { return bossTypeB; } }
        public ChallengeBossType BossTypeC { get { return bossTypeC; } }

        #region Arena constants
        /// <summary>
        /// The open room is 40 by 22 tiles, the size of endless mode's boss rooms, which every
        /// boss fits.
        /// </summary>
        protected int ARENA_WIDTH { get { return 44; } }
        protected int ARENA_HEIGHT { get { return 26; } }
        /// <summary> Thickness of the walls, floor and ceiling, in tiles. </summary>
        private int WALL { get { return 2; } }
        /// <summary> The plain solid block of the tilesets (Tile_Solid of the endless environments). </summary>
        private int TILE_SOLID { get { return 34; } }
        private int BOSS_ROOM_MIN_X { get { return WALL * Game1.TileSize; } }
        private int BOSS_ROOM_MAX_X { get { return (ARENA_WIDTH - WALL) * Game1.TileSize; } }
        private int BOSS_ROOM_MIN_Y { get { return WALL * Game1.TileSize; } }
        private int BOSS_ROOM_MAX_Y { get { return (ARENA_HEIGHT - WALL) * Game1.TileSize; } }
        private Vector2 BOSS_SPAWN { get { return new Vector2(ARENA_WIDTH * 0.7f, ARENA_HEIGHT * 0.5f) * Game1.TileSize; } }
        /// <summary>
        /// Valentine gets up where the stadium stage restarts her, on the floor at 72.5% of the
        /// room; her first intro drops in from the ceiling above it.
        /// </summary>
        private Vector2 VALENTINE_SPAWN { get { return new Vector2(MathHelper.Lerp(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, 0.725f), BOSS_ROOM_MAX_Y - 88); } }
        private float BOSS_SPAWN_DELAY { get { return 1500f; } }
        #endregion

        /// <summary> The three slots as fought: Random is replaced by a boss the save has unlocked. </summary>
        private ChallengeBossType[] bossOrder = new ChallengeBossType[3];
        private Boss currentBoss;

        protected Level_Challenge()
            : base()
        {
            // The arenas set their chapter's music; the Virtual arena has no chapter and keeps this.
            this.musicTrack = "bgm_bossRush";
            this.levelZoom = 0.5f;
            this.levelInfo = LevelIdentifier.Unknown;
            this.startVector = new Vector2(ARENA_WIDTH * 0.25f, ARENA_HEIGHT - WALL - 2) * Game1.TileSize;

            this.grid_Collision = new int[ARENA_HEIGHT, ARENA_WIDTH];
            this.grid_FG = new int[ARENA_HEIGHT, ARENA_WIDTH];
            for (int y = 0; y < ARENA_HEIGHT; y++)
                for (int x = 0; x < ARENA_WIDTH; x++)
                    if (x < WALL || x >= ARENA_WIDTH - WALL || y < WALL || y >= ARENA_HEIGHT - WALL)
                    {
                        grid_Collision[y, x] = (int)E_TileType.Generic_Standard;
                        grid_FG[y, x] = TILE_SOLID;
                    }
        }

        public void SetBosses(ChallengeBossType bossTypeA, ChallengeBossType bossTypeB, ChallengeBossType bossTypeC)
        {
            this.bossTypeA = bossTypeA;
            this.bossTypeB = bossTypeB;
            this.bossTypeC = bossTypeC;

            bossOrder[0] = pickBoss(bossTypeA);
            bossOrder[1] = pickBoss(bossTypeB);
            bossOrder[2] = pickBoss(bossTypeC);
        }

        /// <summary>
        /// Random becomes one of the bosses the Challenge menu would offer; the pick is made once,
        /// so a retry fights the same boss.
        /// </summary>
        private static ChallengeBossType pickBoss(ChallengeBossType bossType)
        {
            if (bossType != ChallengeBossType.Random) return bossType;

            ChallengeBossType maxBossType = GameState_Challenge.MaxBossType;
            if (maxBossType >= ChallengeBossType.Random) maxBossType = ChallengeBossType.Random - 1;
            return (ChallengeBossType)Game1.RandomNumber.Next((int)ChallengeBossType.BlastJumper, (int)maxBossType + 1);
        }

        private static bool isEmptySlot(ChallengeBossType bossType)
        {
            return bossType == ChallengeBossType.None || bossType == ChallengeBossType.EndOf;
        }

        public override void Initialize()
        {
            currentBoss = null;
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (Checkpoint < bossOrder.Length)
            {
                MIRIZOStyleEngine.Persist();

                // None skips its slot.
                if (isEmptySlot(bossOrder[Checkpoint]))
                {
                    ReachedCheckpoint();
                }
                else if (checkpointPhase == 0)
                {
                    checkpointTimer += elapsedTimeMilliseconds;
                    if (checkpointTimer >= BOSS_SPAWN_DELAY)
                    {
                        currentBoss = spawnBoss(bossOrder[Checkpoint]);
                        checkpointPhase++;
                        checkpointTimer = 0;
                    }
                }
                else if (MIRIZOEntityEngine.FindAllActive<B_Ninja_PII>().Count > 0)
                {
                    MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                }
                else if (!currentBoss.Alive && !MIRIZOBossEngine.GetInstance().IsActive
                    && MIRIZOEntityEngine.FindAllActive<B_Ninja_PII_Intro>().Count <= 0)
                {
                    // As in endless mode's boss rooms: the intro has handed over and no registered
                    // boss is left (the Ninja's second phase comes in through an intro of its own).
                    // An outro may still be playing; the last Valentine's stays down on the floor.
                    ReachedCheckpoint();
                }
            }
            else if (checkpointPhase == 0)
            {
                // As endless mode's boss rooms do, the clear screen waits a moment after the fall.
                MIRIZOStyleEngine.Persist();
                checkpointTimer += elapsedTimeMilliseconds;
                if (checkpointTimer >= BOSS_SPAWN_DELAY)
                {
                    MIRIZOAudioEngine.PlayMusic(null);
                    MIRIZOSteamHelper.CheckAchievement_ChallengeMode(BossTypeA, BossTypeB, BossTypeC);
                    GameState_Playing.GetInstance().SetMiniState(MiniGameState_LevelClear.GetInstance());
                    checkpointPhase++;
                }
            }
            else if (checkpointPhase == 1 && GameState_Playing.GetInstance().CurrentMiniState == null)
            {
                MIRIZOGameStateEngine.ChangeGameState(GameState_Challenge.GetInstance());
                checkpointPhase++;
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Brings in the boss the way its story stage does, through its intro, which hands over to
        /// the boss and registers it. The Kitty Chopper's intro is the shooting-down of the player's
        /// car on the highway, so that boss (and the Rival, who has no intro) comes in directly,
        /// as in endless mode. Returns the intro or boss made.
        /// </summary>
        private Boss spawnBoss(ChallengeBossType bossType)
        {
            Boss b;
            bool isIntro = true;
            switch (bossType)
            {
                default:
                case ChallengeBossType.BlastJumper: b = MIRIZOEntityEngine.MakeGenericEntity<B_BlastJumper_Intro>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.KittyChopper: b = MIRIZOEntityEngine.MakeGenericEntity<B_KittyChopper>(BOSS_SPAWN, Vector2.Zero); isIntro = false; break;
                case ChallengeBossType.RedSprite: b = MIRIZOEntityEngine.MakeGenericEntity<B_RedSprite_Intro>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.Ninja: b = MIRIZOEntityEngine.MakeGenericEntity<B_Ninja_PI_Intro>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.ChaffSpammer: b = MIRIZOEntityEngine.MakeGenericEntity<B_ChaffSpammer_Intro>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.RoboGuppy: b = MIRIZOEntityEngine.MakeGenericEntity<B_RoboGuppy_Intro>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.RoboWorms: b = MIRIZOEntityEngine.MakeGenericEntity<B_RoboWorms_Intro>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.RoboWhite: b = MIRIZOEntityEngine.MakeGenericEntity<B_RoboWhite_Intro>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.RoboBunny: b = MIRIZOEntityEngine.MakeGenericEntity<B_RoboBunny_Intro>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.AntiBattalion: b = MIRIZOEntityEngine.MakeGenericEntity<B_BattalionII_Intro>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.Valentine1: b = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PI_Intro>(new Vector2(VALENTINE_SPAWN.X, BOSS_ROOM_MIN_Y), Vector2.Zero); break;
                case ChallengeBossType.Valentine2: b = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PII_Intro>(VALENTINE_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.Valentine3: b = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PIII_Intro>(VALENTINE_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.MantisCore: b = MIRIZOEntityEngine.MakeGenericEntity<B_MantisCoreII_Intro>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.WhaleCore: b = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore_Intro>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.Rival: b = MIRIZOEntityEngine.MakeGenericEntity<B_Rival>(BOSS_SPAWN, Vector2.Zero); isIntro = false; break;
            }

            b.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
            MIRIZOBossEngine.GetInstance().HealthBarLayers = 1;
            // The Ninja's KO waits for its second phase, as in its stage (see Update).
            if (bossType != ChallengeBossType.Ninja) MIRIZOBossEngine.GetInstance().ReadyKOEffect();
            if (isIntro) return b;

            MIRIZOBossEngine.GetInstance().RegisterBoss(b);
            MIRIZOBossEngine.GetInstance().Activate();

            MIRIZOParticleEngine.GetInstance().MakeParticle(BOSS_SPAWN, Vector2.Zero, 0, new Rectangle(0, 52, 52, 52), null, new Color(54, 255, 224), 255, 0f, 0, 0, 12f, 1f, 24, 4);
            MIRIZOParticleEngine.GetInstance().MakeParticle(BOSS_SPAWN, Vector2.Zero, 0, new Rectangle(0, 200, 52, 52), null, Color.White, 255, 0f, 0, 0, 12f, 1f, 24, 4);
            return b;
        }
    }
}
