using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Base of the boss-rush arenas: GameState_Playing.BeginChallengeMode hands it the three bosses
    /// chosen in GameState_Challenge, and the dialogue engine reads them back. The bosses are
    /// fought one after another in a walled arena built in code, each teleported in as endless
    /// mode's boss chunks bring theirs in. Each boss is a checkpoint, so a death retries the boss
    /// being fought. When the last one falls the level-clear screen is shown, and then the
    /// Challenge menu.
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
        protected int ARENA_WIDTH { get { return 44; } }
        protected int ARENA_HEIGHT { get { return 24; } }
        /// <summary> Thickness of the walls, floor and ceiling, in tiles. </summary>
        private int WALL { get { return 2; } }
        private int BOSS_ROOM_MIN_X { get { return WALL * Game1.TileSize; } }
        private int BOSS_ROOM_MAX_X { get { return (ARENA_WIDTH - WALL) * Game1.TileSize; } }
        private int BOSS_ROOM_MIN_Y { get { return WALL * Game1.TileSize; } }
        private int BOSS_ROOM_MAX_Y { get { return (ARENA_HEIGHT - WALL) * Game1.TileSize; } }
        private Vector2 BOSS_SPAWN { get { return new Vector2(ARENA_WIDTH * 0.7f, ARENA_HEIGHT * 0.5f) * Game1.TileSize; } }
        private float BOSS_SPAWN_DELAY { get { return 1500f; } }
        #endregion

        /// <summary> The three slots as fought: Random is replaced by a boss the save has unlocked. </summary>
        private ChallengeBossType[] bossOrder = new ChallengeBossType[3];
        private Boss currentBoss;

        protected Level_Challenge()
            : base()
        {
            this.musicTrack = "bgm_bossRush";
            this.levelZoom = 0.5f;
            this.levelInfo = LevelIdentifier.Unknown;
            this.startVector = new Vector2(ARENA_WIDTH * 0.25f, ARENA_HEIGHT - WALL - 2) * Game1.TileSize;

            this.grid_Collision = new int[ARENA_HEIGHT, ARENA_WIDTH];
            for (int y = 0; y < ARENA_HEIGHT; y++)
                for (int x = 0; x < ARENA_WIDTH; x++)
                    if (x < WALL || x >= ARENA_WIDTH - WALL || y < WALL || y >= ARENA_HEIGHT - WALL)
                        grid_Collision[y, x] = (int)E_TileType.Generic_Standard;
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
                else if (!currentBoss.Alive && MIRIZOEntityEngine.FindAllActive<Boss>().Count <= 0)
                {
                    // The boss and anything it left (an outro, a second phase) are gone.
                    ReachedCheckpoint();
                }
            }
            else if (checkpointPhase == 0)
            {
                MIRIZOAudioEngine.PlayMusic(null);
                MIRIZOSteamHelper.CheckAchievement_ChallengeMode(BossTypeA, BossTypeB, BossTypeC);
                GameState_Playing.GetInstance().SetMiniState(MiniGameState_LevelClear.GetInstance());
                checkpointPhase++;
            }
            else if (checkpointPhase == 1 && GameState_Playing.GetInstance().CurrentMiniState == null)
            {
                MIRIZOGameStateEngine.ChangeGameState(GameState_Challenge.GetInstance());
                checkpointPhase++;
            }

            base.Update(elapsedTimeMilliseconds);
        }

        private Boss spawnBoss(ChallengeBossType bossType)
        {
            Boss b;
            switch (bossType)
            {
                default:
                case ChallengeBossType.BlastJumper: b = MIRIZOEntityEngine.MakeGenericEntity<B_BlastJumper>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.KittyChopper: b = MIRIZOEntityEngine.MakeGenericEntity<B_KittyChopper>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.RedSprite: b = MIRIZOEntityEngine.MakeGenericEntity<B_RedSprite>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.Ninja: b = MIRIZOEntityEngine.MakeGenericEntity<B_Ninja_PI>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.ChaffSpammer: b = MIRIZOEntityEngine.MakeGenericEntity<B_ChaffSpammer>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.RoboGuppy: b = MIRIZOEntityEngine.MakeGenericEntity<B_RoboGuppy>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.RoboWorms: b = MIRIZOEntityEngine.MakeGenericEntity<B_RoboWormController>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.RoboWhite: b = MIRIZOEntityEngine.MakeGenericEntity<B_RoboWhiteCore>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.RoboBunny: b = MIRIZOEntityEngine.MakeGenericEntity<B_RoboBunny>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.AntiBattalion: b = MIRIZOEntityEngine.MakeGenericEntity<B_BattalionII>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.Valentine1: b = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PI>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.Valentine2: b = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PII>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.Valentine3: b = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PIII>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.MantisCore: b = MIRIZOEntityEngine.MakeGenericEntity<B_MantisCoreII>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.WhaleCore: b = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore>(BOSS_SPAWN, Vector2.Zero); break;
                case ChallengeBossType.Rival: b = MIRIZOEntityEngine.MakeGenericEntity<B_Rival>(BOSS_SPAWN, Vector2.Zero); break;
            }

            b.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
            MIRIZOBossEngine.GetInstance().RegisterBoss(b);
            MIRIZOBossEngine.GetInstance().HealthBarLayers = 1;
            MIRIZOBossEngine.GetInstance().Activate();
            MIRIZOBossEngine.GetInstance().ReadyKOEffect();

            MIRIZOParticleEngine.GetInstance().MakeParticle(BOSS_SPAWN, Vector2.Zero, 0, new Rectangle(0, 52, 52, 52), null, new Color(54, 255, 224), 255, 0f, 0, 0, 12f, 1f, 24, 4);
            MIRIZOParticleEngine.GetInstance().MakeParticle(BOSS_SPAWN, Vector2.Zero, 0, new Rectangle(0, 200, 52, 52), null, Color.White, 255, 0f, 0, 0, 12f, 1f, 24, 4);
            return b;
        }
    }
}
