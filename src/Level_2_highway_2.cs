using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    // -- LEVEL 2: HIGHWAY --

    /// <summary>
    /// Chapter 2, stage 2: riding on a truck and a semi while kitties on rocket bikes attack
    /// (L23), then into the tunnel, where invaders leap from the road and the semi core runs the
    /// traffic down (L24). Then Level_2_highway_3.
    /// </summary>
    public class Level_2_highway_2 : Level
    {
        // Backgrounds
        BackgroundEntity skyBG, cloudsBG, cityBG, cityMG, highwayBG, stripesMedBG;
        BackgroundEntity tunnelHighwayBG, tunnelRoofBG;
        BE_2_TunnelTransitionBG tunnelEntranceBG;
        bool inTunnel;

        // Boss
        /// <summary>
        /// The intro owns the truck and the semi the players ride on, from the start of the stage
        /// until the semi core runs them down.
        /// </summary>
        B_SemiCore_Intro bossIntro;

        // LEVEL PROGRESSION
        /// <summary>
        /// Rocket-bike kitties still to be shot down before the tunnel.
        /// </summary>
        int relevantKillsLeft;
        float jetSpawnTimer;
        int tunnelInvadersLeft;

        #region Layout constants
        const int ROAD_Y = 22;
        const int GRID_ROWS = 28;
        const int GRID_COLUMNS = 48;
        /// <summary>
        /// The arena spans columns ROOM_MIN_X to ROOM_MAX_X, with a wall on each side.
        /// </summary>
        const int ROOM_MIN_X = 4;
        const int ROOM_MAX_X = 44;
        float CAMERA_Y { get { return ROAD_Y * Game1.TileSize + 2.5f * Game1.TileSize - 720; } }
        float CAMERA_X { get { return (ROOM_MIN_X + ROOM_MAX_X) / 2 * Game1.TileSize; } }

        int BOSS_ROOM_MIN_X { get { return ROOM_MIN_X * Game1.TileSize; } }
        int BOSS_ROOM_MAX_X { get { return ROOM_MAX_X * Game1.TileSize; } }
        int BOSS_ROOM_MIN_Y { get { return 2 * Game1.TileSize; } }
        int BOSS_ROOM_MAX_Y { get { return ROAD_Y * Game1.TileSize; } }

        /// <summary>
        /// Where the truck and the semi's cab stand: their wheels rest on the road.
        /// </summary>
        Vector2 TRUCK_POSITION { get { return new Vector2(700, ROAD_Y * Game1.TileSize - 236); } }
        Vector2 SEMI_POSITION { get { return new Vector2(2532, ROAD_Y * Game1.TileSize - 272); } }
        /// <summary>
        /// On the roof of the semi's container.
        /// </summary>
        Vector2 PLAYER_START_POSITION { get { return new Vector2(1500, 700); } }

        const int RELEVANT_KILLS = 10;
        const int MAX_JETS = 3;
        const float JET_SPAWN_COOLDOWN = 1200f;
        /// <summary>
        /// Invaders that run along the road in the tunnel, leap and fire, before the semi core.
        /// </summary>
        const int TUNNEL_INVADERS = 8;
        const float TUNNEL_INVADER_SPAWN_COOLDOWN = 900f;
        #endregion

        public Level_2_highway_2()
            : base()
        {
            this.musicTrack = "bgm_level2";
            this.levelZoom = 0.5f;
            this.startVector = PLAYER_START_POSITION;
            // The highway has no tileset of its own; its collision is never drawn.
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/1_city_ext");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/2_highway_entities");
            this.soundType = LevelSoundType.Vehicles;
            this.levelInfo = LevelIdentifier.L23;

            #region Collision
            // The road and a wall at each side of the arena. The vehicles bring their own
            // blocking volumes.
            this.grid_Collision = new int[GRID_ROWS, GRID_COLUMNS];
            fillCollision(0, ROAD_Y, GRID_COLUMNS - 1, GRID_ROWS - 1);
            fillCollision(0, 0, ROOM_MIN_X - 1, ROAD_Y - 1);
            fillCollision(ROOM_MAX_X, 0, GRID_COLUMNS - 1, ROAD_Y - 1);
            #endregion

            #region Background entity setup
            skyBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_sky", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            cloudsBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_clouds", new Vector2(0, -4 * Game1.TileSize), 0.95f, 4f, BGTileSettings.Horizontal, new Vector2(-2, 0));
            cityBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_cityBG", new Vector2(0, 2 * Game1.TileSize), 0.9f, 4f, BGTileSettings.Horizontal, new Vector2(-6, 0));
            cityMG = new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_cityMG", new Vector2(0, 4 * Game1.TileSize), 0.8f, 4f, BGTileSettings.Horizontal, new Vector2(-16, 0));
            highwayBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_highwayBG", new Vector2(0, (ROAD_Y - 4) * Game1.TileSize), 0.5f, 4f, BGTileSettings.Horizontal, new Vector2(-40, 0));
            highwayBG.Depth = new Vector2(0.5f, 0f);
            stripesMedBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/city/2_city_stripesMed", new Vector2(0, (ROAD_Y + 1) * Game1.TileSize), 0f, 4f, BGTileSettings.Horizontal, new Vector2(-64, 0));

            tunnelHighwayBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/tunnel/2_tunnel_highwayBG", new Vector2(0, (ROAD_Y - 8) * Game1.TileSize), 0f, 4f, BGTileSettings.Horizontal, new Vector2(-64, 0));
            tunnelRoofBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/tunnel/2_tunnel_roof", new Vector2(0, 0), 0f, 4f, BGTileSettings.Horizontal, new Vector2(-64, 0));

            // The tunnel mouth sweeps past in the world once the kitties are beaten.
            tunnelEntranceBG = new BE_2_TunnelTransitionBG(new Vector2(-9999));
            #endregion
        }

        /// <summary>
        /// Sets the tiles from (minX, minY) to (maxX, maxY), both inclusive, as solid.
        /// </summary>
        void fillCollision(int minX, int minY, int maxX, int maxY)
        {
            for (int y = minY; y <= maxY; y++)
                for (int x = minX; x <= maxX; x++)
                    grid_Collision[y, x] = 1;
        }

        /// <summary>
        /// Outside: the city layers. Inside: the tunnel's walls and roof. The stripes on the road
        /// and the tunnel mouth are drawn either way.
        /// </summary>
        void setBackgrounds(bool tunnel)
        {
            inTunnel = tunnel;
            Backgrounds.Clear();
            if (!tunnel)
            {
                Backgrounds.Add(skyBG);
                Backgrounds.Add(cloudsBG);
                Backgrounds.Add(cityBG);
                Backgrounds.Add(cityMG);
                Backgrounds.Add(highwayBG);
            }
            else
            {
                Backgrounds.Add(tunnelHighwayBG);
                Backgrounds.Add(tunnelRoofBG);
            }
            Backgrounds.Add(stripesMedBG);
            Backgrounds.Add(tunnelEntranceBG);
        }

        public override void Initialize()
        {
            // A restart at the semi core begins inside the tunnel.
            setBackgrounds(Checkpoint >= 1);
            tunnelEntranceBG.CenterActual = new Vector2(-9999);

            relevantKillsLeft = RELEVANT_KILLS;
            jetSpawnTimer = 0;
            tunnelInvadersLeft = TUNNEL_INVADERS;

            if (Checkpoint <= 1)
            {
                this.startVector = PLAYER_START_POSITION;

                bossIntro = MIRIZOEntityEngine.MakeGenericEntity<B_SemiCore_Intro>(Vector2.Zero, Vector2.Zero);
                bossIntro.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
                bossIntro.SetPosition_Truck(TRUCK_POSITION);
                bossIntro.SetPosition_Semi(SEMI_POSITION);
            }
            else
            {
                this.startVector = new Vector2(CAMERA_X, (ROAD_Y - 2) * Game1.TileSize);
            }

            base.Initialize();
        }

        /// <summary>
        /// A rocket-bike kitty shot down by a player (E_Kitty_Jet calls this).
        /// </summary>
        public void Alert_KilledRespawningEnemy()
        {
            relevantKillsLeft--;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            Game1.Camera.OverridePosition(new Vector2(CAMERA_X, CAMERA_Y), 2201, 0.1f, 0.05f);

            switch (Checkpoint)
            {
                #region Rocket-bike kitties
                case 0:
                    {
                        levelInfo = LevelIdentifier.L23;

                        if (checkpointPhase == 0)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer > 1600f || !MIRIZOGameStateEngine.InTransition)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            // Up to MAX_JETS kitties fly in from the left, one at a time, until
                            // enough of them are shot down.
                            jetSpawnTimer += elapsedTimeMilliseconds;
                            if (jetSpawnTimer >= JET_SPAWN_COOLDOWN && MIRIZOEntityEngine.FindAllActive<E_Kitty_Jet>().Count < MAX_JETS)
                            {
                                Vector2 position = new Vector2(Game1.Camera.ViewArea.Left, Game1.RandomNumber.Next(4, 11) * Game1.TileSize);
                                E_Kitty_Jet jet = MIRIZOEntityEngine.MakeGenericEntity<E_Kitty_Jet>(position, Vector2.Zero);
                                jet.SetParameters(
                                    MIRIZOUtility.GetRandomBool() ? ReflectType.Purple : ReflectType.Yellow,
                                    (InvaderWeaponType)Game1.RandomNumber.Next(0, 3),
                                    Game1.RandomNumber.Next(2, 8) * Game1.TileSize);
                                jetSpawnTimer = 0;
                            }

                            if (relevantKillsLeft <= 0)
                            {
                                foreach (E_Kitty_Jet jet in MIRIZOEntityEngine.FindAllActive<E_Kitty_Jet>())
                                    jet.KillMe();

                                ReachedCheckpoint();
                            }
                        }
                        break;
                    }
                #endregion
                #region Tunnel and semi core
                case 1:
                    {
                        levelInfo = LevelIdentifier.L24;
                        MIRIZOStyleEngine.Persist();

                        if (checkpointPhase == 0)
                        {
                            // The tunnel mouth comes in from the right; the view is inside the
                            // tunnel once it has passed the middle.
                            if (checkpointTimer <= 0)
                            {
                                checkpointTimer = 1;
                                if (!inTunnel)
                                    tunnelEntranceBG.CenterActual = new Vector2(Game1.Camera.ViewArea.Right + 1024, (ROAD_Y - 3) * Game1.TileSize);
                                MIRIZOAudioEngine.PlayMusic(null);
                            }

                            tunnelEntranceBG.CenterActual -= new Vector2(64, 0) * MIRIZOTimeEngine.TimeSpeed;
                            if (!inTunnel && tunnelEntranceBG.CenterActual.X < CAMERA_X)
                            {
                                setBackgrounds(true);
                            }
                            if (tunnelEntranceBG.CenterActual.X < Game1.Camera.ViewArea.Left - 1024)
                            {
                                tunnelEntranceBG.CenterActual = new Vector2(-9999);
                                setBackgrounds(true);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            // Invaders come running along the road from the left, one after the
                            // other, leap at the players and run off again.
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (tunnelInvadersLeft > 0)
                            {
                                if (checkpointTimer >= TUNNEL_INVADER_SPAWN_COOLDOWN)
                                {
                                    E_TunnelInvader invader = MIRIZOEntityEngine.MakeGenericEntity<E_TunnelInvader>(new Vector2(BOSS_ROOM_MIN_X + Game1.TileSize, (ROAD_Y - 2) * Game1.TileSize), Vector2.Zero);
                                    invader.InvaderColour = (tunnelInvadersLeft % 2 == 0) ? ReflectType.Purple : ReflectType.Yellow;
                                    invader.SetParameters(BOSS_ROOM_MIN_X + 2 * Game1.TileSize,
                                        Game1.RandomNumber.Next((int)MathHelper.Lerp(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, 0.3f), (int)MathHelper.Lerp(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, 0.8f)),
                                        new Vector2(Game1.RandomNumber.Next(6, 14), Game1.RandomNumber.Next(18, 24)));
                                    tunnelInvadersLeft--;
                                    checkpointTimer = 0;
                                }
                            }
                            else if (MIRIZOEntityEngine.FindAllActive<E_TunnelInvader>().Count <= 0)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 500f)
                            {
                                MIRIZOAudioEngine.PlayMusic("bgm_boss");
                                bossIntro.Activate();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 3)
                        {
                            // The intro hands over to B_SemiCore when it is done.
                            if (MIRIZOEntityEngine.FindAllActive<B_SemiCore_Intro>().Count <= 0)
                            {
                                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 4)
                        {
                            if (MIRIZOEntityEngine.FindAllActive<B_SemiCore>().Count <= 0)
                            {
                                MIRIZOAudioEngine.PlayMusic(null);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            if (MIRIZOEntityEngine.FindAllActive<B_SemiCore_Outro>().Count <= 0)
                                ReachedCheckpoint();
                        }
                        break;
                    }
                #endregion
                #region On to the next stage
                default:
                    {
                        MIRIZOStyleEngine.Persist();

                        checkpointTimer += elapsedTimeMilliseconds;
                        if (checkpointPhase == 0 && checkpointTimer >= 1500f)
                        {
                            GameState_Playing.GetInstance().EnterLevel<Level_2_highway_3>();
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
