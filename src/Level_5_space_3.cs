using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    // -- LEVEL 5: SPACE --

    /// <summary>
    /// Chapter 5, stage 3: the escape goes on along a hall where pipes in the ceiling drop blobs
    /// that tumble and bounce under gravity (L56), into a sealed room where the blobs gather into
    /// the Anti-Battalion (L57). Once it is beaten the stage goes on to Level_5_space_4.
    /// </summary>
    public class Level_5_space_3 : Level
    {
        // Backgrounds
        BackgroundEntity bg_normalBG, bg_fireBG;

        // Enemies
        E_5_PhysBlobSpawner blobSpawner1, blobSpawner2, blobSpawner3, blobSpawner4;

        // LEVEL PROGRESSION
        int relevantKillsLeft;

        // TUMBLE
        /// <summary>
        /// The ship lurches from side to side: the view turns toward a target angle, holds it for
        /// a while, then swings the other way. The blobs roll downhill by the view's angle.
        /// </summary>
        float tumble_cameraTargetRotationRad;
        float tumble_cameraRotationTimer;

        #region Layout constants
        const int GRID_WIDTH = 200;
        const int GRID_HEIGHT = 56;
        /// <summary>
        /// The top row of the floor, shared by the hall and the boss room.
        /// </summary>
        const int FLOOR_Y = 40;
        /// <summary>
        /// The hall's first open row; the boss room is taller.
        /// </summary>
        const int HALL_TOP_Y = 24;
        /// <summary>
        /// The door between the hall and the boss room: columns DOOR_MIN_X to DOOR_MAX_X, the
        /// whole height of the hall.
        /// </summary>
        const int DOOR_MIN_X = 146;
        const int DOOR_MAX_X = 149;

        int BOSS_ROOM_MIN_X { get { return (DOOR_MAX_X + 1) * Game1.TileSize; } }
        int BOSS_ROOM_MAX_X { get { return 190 * Game1.TileSize; } }
        int BOSS_ROOM_MIN_Y { get { return 16 * Game1.TileSize; } }
        int BOSS_ROOM_MAX_Y { get { return FLOOR_Y * Game1.TileSize; } }
        Vector2 BOSS_ROOM_CENTER { get { return new Vector2((BOSS_ROOM_MIN_X + BOSS_ROOM_MAX_X) / 2, (BOSS_ROOM_MIN_Y + BOSS_ROOM_MAX_Y) / 2); } }

        /// <summary>
        /// Once every player is this far into the boss room, the door shuts behind them.
        /// </summary>
        int BOSS_ROOM_TRIGGER_X { get { return (DOOR_MAX_X + 4) * Game1.TileSize; } }

        Vector2 START_POSITION { get { return new Vector2(6 * Game1.TileSize, FLOOR_Y * Game1.TileSize - 72); } }

        const int TUMBLE_MIN_ROTATION_DEG = 6;
        const int TUMBLE_MAX_ROTATION_DEG = 11;
        const int TUMBLE_ROTATION_HOLD_TIME_MIN = 1500;
        const int TUMBLE_ROTATION_HOLD_TIME_MAX = 4000;
        /// <summary>
        /// The most the view turns in one update, in degrees.
        /// </summary>
        const float TUMBLE_ROTATION_SPEED_DEG = 0.1f;

        const int RELEVANT_KILLS = 24;
        const int TILE_SOLID = 1;
        #endregion

        public Level_5_space_3()
            : base()
        {
            this.musicTrack = "bgm_escape";
            this.levelZoom = 0.5f;
            this.startVector = START_POSITION;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/5_space");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/5_space_entities");
            this.soundType = LevelSoundType.Vehicles;
            this.levelInfo = LevelIdentifier.L56;

            #region Collision
            // Solid, with the hall and the boss room carved out of it.
            this.grid_Collision = new int[GRID_HEIGHT, GRID_WIDTH];
            fillCollision(0, 0, GRID_WIDTH - 1, GRID_HEIGHT - 1, TILE_SOLID);
            fillCollision(1, HALL_TOP_Y, DOOR_MAX_X, FLOOR_Y - 1, 0);
            fillCollision(DOOR_MAX_X + 1, BOSS_ROOM_MIN_Y / Game1.TileSize, BOSS_ROOM_MAX_X / Game1.TileSize - 1, FLOOR_Y - 1, 0);
            // Ledges along the hall, high enough for the players and the blobs to pass under, to
            // get up out of the way of the rolling blobs
            fillCollision(40, FLOOR_Y - 4, 47, FLOOR_Y - 4, TILE_SOLID);
            fillCollision(72, FLOOR_Y - 5, 79, FLOOR_Y - 5, TILE_SOLID);
            fillCollision(104, FLOOR_Y - 4, 111, FLOOR_Y - 4, TILE_SOLID);

            this.grid_FG = new int[GRID_HEIGHT, GRID_WIDTH];
            for (int y = 0; y < GRID_HEIGHT; y++)
                for (int x = 0; x < GRID_WIDTH; x++)
                    if (grid_Collision[y, x] != 0)
                        grid_FG[y, x] = TILE_SOLID;
            #endregion

            #region Background entity setup
            bg_normalBG = new BackgroundEntity("Sprites/Backgrounds/5_space/5_space_bg", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(bg_normalBG);
            bg_fireBG = new BackgroundEntity("Sprites/Backgrounds/5_space/5_space_bg_fire", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(bg_fireBG);
            #endregion
        }

        /// <summary>
        /// Sets the tiles from (minX, minY) to (maxX, maxY), both inclusive, to tile.
        /// </summary>
        void fillCollision(int minX, int minY, int maxX, int maxY, int tile)
        {
            for (int y = minY; y <= maxY; y++)
                for (int x = minX; x <= maxX; x++)
                    grid_Collision[y, x] = tile;
        }

        E_5_PhysBlobSpawner makeBlobSpawner(int tileX)
        {
            // A pipe in the hall's ceiling, pouring down.
            E_5_PhysBlobSpawner spawner = MIRIZOEntityEngine.MakeGenericEntity<E_5_PhysBlobSpawner>(new Vector2(tileX, HALL_TOP_Y) * Game1.TileSize, Vector2.Zero);
            spawner.SetDirection(1);
            return spawner;
        }

        public override void Initialize()
        {
            relevantKillsLeft = RELEVANT_KILLS;

            // The view starts level.
            Game1.Camera.Rotation = 0f;
            tumble_cameraTargetRotationRad = 0f;
            tumble_cameraRotationTimer = TUMBLE_ROTATION_HOLD_TIME_MIN;
            overrideGravity = GameState_Playing.Gravity;

            // The escape music runs on through the hall; the fight has the boss theme.
            musicTrack = (Checkpoint >= 1) ? "bgm_boss" : "bgm_escape";
            levelInfo = (Checkpoint >= 1) ? LevelIdentifier.L57 : LevelIdentifier.L56;

            // The door is open until the players are in the boss room.
            fillCollision(DOOR_MIN_X, HALL_TOP_Y, DOOR_MAX_X, FLOOR_Y - 1, (Checkpoint >= 1) ? TILE_SOLID : 0);

            blobSpawner1 = makeBlobSpawner(28);
            blobSpawner2 = makeBlobSpawner(60);
            blobSpawner3 = makeBlobSpawner(92);
            blobSpawner4 = makeBlobSpawner(124);

            if (Checkpoint == 1)
            {
                // A retry of the fight skips the intro.
                B_BattalionII boss = MIRIZOEntityEngine.MakeGenericEntity<B_BattalionII>(BOSS_ROOM_CENTER, Vector2.Zero);
                boss.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
                MIRIZOBossEngine.GetInstance().RegisterBoss(boss);
                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
            }

            startVector = (Checkpoint >= 1) ? new Vector2(BOSS_ROOM_MIN_X + 6 * Game1.TileSize, FLOOR_Y * Game1.TileSize - 72) : START_POSITION;

            base.Initialize();
        }

        /// <summary>
        /// A blob killed by a player: the first RELEVANT_KILLS of them score.
        /// </summary>
        public void Alert_KilledRespawningEnemy()
        {
            if (relevantKillsLeft <= 0)
                return;

            MIRIZOStatsEngine.AddPoints(Enemy.PointWorth_EnemyMinor);
            relevantKillsLeft--;
        }

        /// <summary>
        /// The camera holds the whole boss room; its walls and shut door keep the players in.
        /// </summary>
        void cameraBehaviour_BossRoom()
        {
            Game1.Camera.OverrideZoom(0.45f);
            Game1.Camera.OverridePosition(BOSS_ROOM_CENTER, 5601, 0.05f, 0.05f);
        }

        /// <summary>
        /// Turns the view toward the tumble's target angle; in the boss room (level) the target is
        /// always 0.
        /// </summary>
        void updateTumble(float elapsedTimeMilliseconds, bool inBossRoom)
        {
            if (inBossRoom)
                tumble_cameraTargetRotationRad = 0f;

            if (Game1.Camera.Rotation == tumble_cameraTargetRotationRad)
            {
                tumble_cameraRotationTimer -= elapsedTimeMilliseconds;
                if (tumble_cameraRotationTimer <= 0 && !inBossRoom)
                {
                    // The next lurch goes the other way.
                    float angleDeg = Game1.RandomNumber.Next(TUMBLE_MIN_ROTATION_DEG, TUMBLE_MAX_ROTATION_DEG + 1);
                    tumble_cameraTargetRotationRad = MathHelper.ToRadians(Game1.Camera.Rotation > 0 ? -angleDeg : angleDeg);
                }
            }
            else
            {
                float maxStep = MathHelper.ToRadians(TUMBLE_ROTATION_SPEED_DEG) * MIRIZOTimeEngine.TimeSpeed;
                Game1.Camera.Rotation += MathHelper.Clamp(tumble_cameraTargetRotationRad - Game1.Camera.Rotation, -maxStep, maxStep);

                if (System.Math.Abs(Game1.Camera.Rotation - tumble_cameraTargetRotationRad) <= maxStep)
                {
                    Game1.Camera.Rotation = tumble_cameraTargetRotationRad;
                    tumble_cameraRotationTimer = Game1.RandomNumber.Next(TUMBLE_ROTATION_HOLD_TIME_MIN, TUMBLE_ROTATION_HOLD_TIME_MAX);
                }
            }

            // Particles fall the way the ship leans.
            overrideGravity = Vector2.Transform(GameState_Playing.Gravity, Matrix.CreateRotationZ(Game1.Camera.Rotation)) * new Vector2(-1f, 1f);
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            updateTumble(elapsedTimeMilliseconds, Checkpoint >= 1 || checkpointPhase > 0);

            switch (Checkpoint)
            {
                #region Hall of tumbling blobs
                case 0:
                    {
                        if (checkpointPhase == 0)
                        {
                            // The camera runs along the hall ahead of the players.
                            Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X + 6 * Game1.TileSize, 20 * Game1.TileSize, 170 * Game1.TileSize), (FLOOR_Y - 9) * Game1.TileSize), 5600, 0.05f, 0.05f);

                            // Every player has to be in the boss room.
                            if (Game1.Player.Center.X > BOSS_ROOM_TRIGGER_X && (!Game1.IsCoop || Game1.PlayerTwo.Center.X > BOSS_ROOM_TRIGGER_X))
                            {
                                fillCollision(DOOR_MIN_X, HALL_TOP_Y, DOOR_MAX_X, FLOOR_Y - 1, TILE_SOLID);
                                MIRIZOAudioEngine.PlaySound("Warship Core Bottom Floor Move", null, 0.8f);
                                Game1.Camera.Shake(32f, 0.95f);

                                // The blobs left in the hall go; the room's own come next.
                                foreach (E_5_PhysBlobSmall blob in MIRIZOEntityEngine.FindAllActive<E_5_PhysBlobSmall>())
                                    blob.KillMe();
                                foreach (E_5_PhysBlobLarge blob in MIRIZOEntityEngine.FindAllActive<E_5_PhysBlobLarge>())
                                    blob.KillMe();

                                MIRIZOAudioEngine.PlayMusic(null);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            MIRIZOStyleEngine.Persist();
                            levelInfo = LevelIdentifier.L57;
                            cameraBehaviour_BossRoom();

                            if (checkpointPhase == 1)
                            {
                                checkpointTimer += elapsedTimeMilliseconds;
                                if (checkpointTimer >= 600f)
                                {
                                    B_BattalionII_Intro bossIntro = MIRIZOEntityEngine.MakeGenericEntity<B_BattalionII_Intro>(BOSS_ROOM_CENTER, Vector2.Zero);
                                    bossIntro.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);

                                    checkpointPhase++;
                                    checkpointTimer = 0;
                                }
                            }
                            else
                            {
                                // The fight starts once the swarm has formed the boss.
                                if (MIRIZOEntityEngine.FindAllActive<B_BattalionII_Intro>().Count <= 0)
                                {
                                    MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                                    MIRIZOAudioEngine.PlayMusic("bgm_boss");
                                    ReachedCheckpoint();
                                }
                            }
                        }
                        break;
                    }
                #endregion
                #region Anti-Battalion
                case 1:
                    {
                        cameraBehaviour_BossRoom();

                        if (checkpointPhase == 0)
                        {
                            if (MIRIZOEntityEngine.FindAllActive<B_BattalionII>().Count <= 0)
                            {
                                MIRIZOAudioEngine.PlayMusic(null);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            MIRIZOStyleEngine.Persist();

                            if (MIRIZOEntityEngine.FindAllActive<B_BattalionII_Outro>().Count <= 0)
                                ReachedCheckpoint();
                        }
                        break;
                    }
                #endregion
                #region Out
                default:
                    {
                        MIRIZOStyleEngine.Persist();
                        cameraBehaviour_BossRoom();

                        if (checkpointPhase == 0)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 1000f)
                            {
                                // The next stage opens on a white screen, so this fades to white.
                                GameState_Playing.GetInstance().EnterLevel<Level_5_space_4>(Transition_Fade.GetInstance(Color.White));
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        break;
                    }
                #endregion
            }

            // The pipes only pour before the boss room's door shuts (each also stops by itself
            // when far from the view).
            if (Checkpoint >= 1 || checkpointPhase > 0)
            {
                blobSpawner1.Deactivate();
                blobSpawner2.Deactivate();
                blobSpawner3.Deactivate();
                blobSpawner4.Deactivate();
            }

            base.Update(elapsedTimeMilliseconds);
        }
    }
}
