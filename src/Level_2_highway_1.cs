using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    // -- LEVEL 2: HIGHWAY --

    /// <summary>
    /// Chapter 2, stage 1: the run along the city highway, over the roofs of the traffic, with
    /// kitties on the vehicles and the kitty chopper trailing in the background (L21). At the end
    /// of the road the kitty chopper fight (L22), then Level_2_highway_2.
    /// </summary>
    public class Level_2_highway_1 : Level
    {
        // Backgrounds
        BackgroundEntity skyBG, cloudsBG, cityBG, cityMG, highwayBG, stripesMedBG, stripesBigBG;

        // Enemies
        E_KittyChopper_PreBoss preBossChopper;

        // Boss
        B_KittyChopper_Intro bossIntro;

        #region Layout constants
        /// <summary>
        /// The top row of the road; everything stands on Y = ROAD_Y * TileSize.
        /// </summary>
        const int ROAD_Y = 22;
        const int GRID_ROWS = 28;
        /// <summary>
        /// The road runs from column 0 to the arena; the arena spans ARENA_MIN_X to ARENA_MAX_X.
        /// </summary>
        const int ARENA_MIN_X = 150;
        const int ARENA_MAX_X = 190;
        const int GRID_COLUMNS = ARENA_MAX_X + 4;
        /// <summary>
        /// The camera's height for the whole stage: the road sits 2.5 tiles above the bottom of
        /// the view at zoom 0.5.
        /// </summary>
        float CAMERA_Y { get { return ROAD_Y * Game1.TileSize + 2.5f * Game1.TileSize - 720; } }

        int BOSS_ROOM_MIN_X { get { return ARENA_MIN_X * Game1.TileSize; } }
        int BOSS_ROOM_MAX_X { get { return ARENA_MAX_X * Game1.TileSize; } }
        int BOSS_ROOM_MIN_Y { get { return 2 * Game1.TileSize; } }
        int BOSS_ROOM_MAX_Y { get { return ROAD_Y * Game1.TileSize; } }

        /// <summary>
        /// Traffic on the road, left to right: a truck or a car starting at each column.
        /// </summary>
        readonly int[] TRUCK_COLUMNS = new int[] { 12, 52, 92, 128 };
        readonly int[] CAR_COLUMNS = new int[] { 32, 72, 110 };
        #endregion

        public Level_2_highway_1()
            : base()
        {
            this.musicTrack = "bgm_level2";
            this.levelZoom = 0.5f;
            this.startVector = new Vector2(6, ROAD_Y - 2) * Game1.TileSize;
            // The highway has no tileset of its own; its collision is never drawn.
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/1_city_ext");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/2_highway_entities");
            this.soundType = LevelSoundType.Vehicles;
            this.levelInfo = LevelIdentifier.L21;

            #region Collision
            // The road, the walls at both ends, and the roof of every vehicle on it.
            this.grid_Collision = new int[GRID_ROWS, GRID_COLUMNS];
            fillCollision(0, ROAD_Y, GRID_COLUMNS - 1, GRID_ROWS - 1);
            fillCollision(0, 0, 0, ROAD_Y - 1);
            fillCollision(ARENA_MAX_X, 0, GRID_COLUMNS - 1, ROAD_Y - 1);
            foreach (int column in TRUCK_COLUMNS)
                fillCollision(column, ROAD_Y - 4, column + 12, ROAD_Y - 1);
            foreach (int column in CAR_COLUMNS)
                fillCollision(column, ROAD_Y - 2, column + 10, ROAD_Y - 1);
            #endregion

            #region Background entity setup
            // The layers scroll left at rising speeds, so the traffic seems to race right.
            skyBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_sky", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(skyBG);
            cloudsBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_clouds", new Vector2(0, -4 * Game1.TileSize), 0.95f, 4f, BGTileSettings.Horizontal, new Vector2(-2, 0));
            this.Backgrounds.Add(cloudsBG);
            cityBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_cityBG", new Vector2(0, 2 * Game1.TileSize), 0.9f, 4f, BGTileSettings.Horizontal, new Vector2(-6, 0));
            this.Backgrounds.Add(cityBG);
            cityMG = new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_cityMG", new Vector2(0, 4 * Game1.TileSize), 0.8f, 4f, BGTileSettings.Horizontal, new Vector2(-16, 0));
            this.Backgrounds.Add(cityMG);
            highwayBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_highwayBG", new Vector2(0, (ROAD_Y - 4) * Game1.TileSize), 0.5f, 4f, BGTileSettings.Horizontal, new Vector2(-40, 0));
            highwayBG.Depth = new Vector2(0.5f, 0f);
            this.Backgrounds.Add(highwayBG);
            stripesMedBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_stripesMed", new Vector2(0, (ROAD_Y + 1) * Game1.TileSize), 0f, 4f, BGTileSettings.Horizontal, new Vector2(-64, 0));
            this.Backgrounds.Add(stripesMedBG);
            stripesBigBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_stripesBig", new Vector2(0, (ROAD_Y + 3) * Game1.TileSize), 0f, 4f, BGTileSettings.Horizontal, new Vector2(-96, 0));
            this.Foregrounds.Add(stripesBigBG);
            #endregion
        }

        /// <summary>
        /// Sets the tiles from (minX, minY) to (maxX, maxY), both inclusive, to tileNumber.
        /// </summary>
        void fillCollision(int minX, int minY, int maxX, int maxY, int tileNumber = 1)
        {
            for (int y = minY; y <= maxY; y++)
                for (int x = minX; x <= maxX; x++)
                    grid_Collision[y, x] = tileNumber;
        }

        /// <summary>
        /// The arena's entrance wall stands from the boss checkpoint on.
        /// </summary>
        void setArenaEntrance(bool closed)
        {
            fillCollision(ARENA_MIN_X - 1, 0, ARENA_MIN_X - 1, ROAD_Y - 1, closed ? 1 : 0);
        }

        public override void Initialize()
        {
            #region Traffic
            // The vehicles stand where their roofs are in the grid; only the background moves.
            for (int i = 0; i < TRUCK_COLUMNS.Length; i++)
            {
                WE_2_HighwayTruck truck = MIRIZOEntityEngine.MakeGenericEntity<WE_2_HighwayTruck>(new Vector2(TRUCK_COLUMNS[i] + 6.5f, ROAD_Y - 2) * Game1.TileSize, Vector2.Zero);
                truck.SetColour(i % 3);
            }
            for (int i = 0; i < CAR_COLUMNS.Length; i++)
            {
                WE_2_HighwayCar car = MIRIZOEntityEngine.MakeGenericEntity<WE_2_HighwayCar>(new Vector2(CAR_COLUMNS[i] + 5.5f, ROAD_Y - 1) * Game1.TileSize, Vector2.Zero);
                car.SetColour(i + 1);
            }
            #endregion

            if (Checkpoint == 0)
            {
                this.startVector = new Vector2(6, ROAD_Y - 2) * Game1.TileSize;
                setArenaEntrance(false);

                #region Kitties
                // Two kitties sleep on every truck and one on every car, alternating colours.
                int kittyIndex = 0;
                foreach (int column in TRUCK_COLUMNS)
                {
                    makeKitty(new Vector2(column + 4, ROAD_Y - 5) * Game1.TileSize, kittyIndex++);
                    makeKitty(new Vector2(column + 9, ROAD_Y - 5) * Game1.TileSize, kittyIndex++);
                }
                foreach (int column in CAR_COLUMNS)
                {
                    makeKitty(new Vector2(column + 5, ROAD_Y - 3) * Game1.TileSize, kittyIndex++);
                }
                #endregion

                preBossChopper = MIRIZOEntityEngine.MakeGenericEntity<E_KittyChopper_PreBoss>(new Vector2(-10, 6) * Game1.TileSize, Vector2.Zero);
                preBossChopper.Activate();
            }
            else
            {
                // From the boss on, a restart begins inside the closed arena.
                this.startVector = new Vector2(ARENA_MIN_X + 4, ROAD_Y - 2) * Game1.TileSize;
                setArenaEntrance(true);
                preBossChopper = null;
            }

            if (Checkpoint <= 1)
            {
                bossIntro = MIRIZOEntityEngine.MakeGenericEntity<B_KittyChopper_Intro>(Vector2.Zero, Vector2.Zero);
                bossIntro.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
            }

            base.Initialize();
        }

        void makeKitty(Vector2 position, int kittyIndex)
        {
            E_Kitty kitty = MIRIZOEntityEngine.MakeGenericEntity<E_Kitty>(position, Vector2.Zero);
            kitty.KittyColour = (kittyIndex % 2 == 0) ? ReflectType.Purple : ReflectType.Yellow;
            kitty.IsFacingRight = false;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Kitties that fall onto the road are run over by the traffic.
            foreach (E_Kitty kitty in MIRIZOEntityEngine.FindAllActive<E_Kitty>())
            {
                if (kitty.MaxY > (ROAD_Y - 1) * Game1.TileSize)
                    kitty.StruckHighway();
            }

            switch (Checkpoint)
            {
                #region The road
                case 0:
                    {
                        levelInfo = LevelIdentifier.L21;

                        // The camera leads the players along the road at a fixed height.
                        Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X + 6 * Game1.TileSize, 20 * Game1.TileSize, (ARENA_MAX_X - 20) * Game1.TileSize), CAMERA_Y), 2101, 0.1f, 0.05f);

                        if (checkpointPhase == 0)
                        {
                            // The chopper starts to trail the players once the level intro is
                            // over.
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer > 1600f || !MIRIZOGameStateEngine.InTransition)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            // Every player has to be inside the arena before it closes.
                            int arenaEntryX = (ARENA_MIN_X + 2) * Game1.TileSize;
                            if (Game1.Player.MinX >= arenaEntryX && (!Game1.IsCoop || Game1.PlayerTwo.MinX >= arenaEntryX))
                            {
                                if (preBossChopper != null)
                                    preBossChopper.Dismiss();

                                foreach (E_Kitty kitty in MIRIZOEntityEngine.FindAllActive<E_Kitty>())
                                    kitty.StruckHighway();

                                setArenaEntrance(true);
                                MIRIZOAudioEngine.PlayMusic(null);
                                ReachedCheckpoint();
                            }
                        }
                        break;
                    }
                #endregion
                #region Kitty chopper
                case 1:
                    {
                        levelInfo = LevelIdentifier.L22;
                        MIRIZOStyleEngine.Persist();

                        // The dismissed chopper is put away (with its rotor sound) once it has
                        // flown out of the view.
                        if (preBossChopper != null && preBossChopper.Alive && preBossChopper.Center.X < Game1.Camera.ViewArea.Left - 1024)
                            preBossChopper.Deactivate();

                        Game1.Camera.OverridePosition(new Vector2((ARENA_MIN_X + ARENA_MAX_X) / 2 * Game1.TileSize, CAMERA_Y), 2102, 0.1f, 0.05f);

                        if (checkpointPhase == 0)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 750f)
                            {
                                MIRIZOAudioEngine.PlayMusic("bgm_boss");
                                bossIntro.Activate();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            // The intro hands over to B_KittyChopper when it is done.
                            if (MIRIZOEntityEngine.FindAllActive<B_KittyChopper_Intro>().Count <= 0)
                            {
                                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            // The boss makes its outro when it dies.
                            if (MIRIZOEntityEngine.FindAllActive<B_KittyChopper>().Count <= 0)
                            {
                                MIRIZOAudioEngine.PlayMusic(null);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            if (MIRIZOEntityEngine.FindAllActive<B_KittyChopper_Outro>().Count <= 0)
                                ReachedCheckpoint();
                        }
                        break;
                    }
                #endregion
                #region On to the next stage
                default:
                    {
                        MIRIZOStyleEngine.Persist();

                        Game1.Camera.OverridePosition(new Vector2((ARENA_MIN_X + ARENA_MAX_X) / 2 * Game1.TileSize, CAMERA_Y), 2102, 0.1f, 0.05f);

                        checkpointTimer += elapsedTimeMilliseconds;
                        if (checkpointPhase == 0 && checkpointTimer >= 1500f)
                        {
                            GameState_Playing.GetInstance().EnterLevel<Level_2_highway_2>();
                            checkpointPhase++;
                            checkpointTimer = 0;
                        }
                        break;
                    }
                #endregion
            }

            base.Update(elapsedTimeMilliseconds);
        }
    }
}
