/*
 * The plaza stage's script, built and run as one level object. The constructor lays out the
 * collision grid and the parallax layers, and Initialize spawns the entities for the current
 * Checkpoint and sets the two doors. Update then runs a switch on Checkpoint. At 0 the players
 * cross the plaza into the yard. At 1 the doors shut, the intro drops in and the shield invader
 * fight runs through its phases, ending with a pause after the outro. From 2 on the right door
 * slides up and the GO sign leads to the exit. The door offsets, fxTimer, tutorialTimer,
 * rumbleTimer and goSign are shared across all these steps.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Chapter 1, stage 4: the plaza where the warship's pods have landed. Invaders hold the way
    /// to a walled yard whose sliding doors shut behind the players for the shield invader fight.
    /// Once it is won the right door opens, the taunt tutorial plays and the GO sign leads on to
    /// Level_1_city_5.
    /// </summary>
    public partial class Level_1_city_4 : Level
    {
        #region Layout constants
        const int FLOOR_Y = 20;
        /// <summary>
        /// The yard runs between its two doors; the players past ARENA_ENTER_X start the fight.
        /// </summary>
        const int DOOR_L_X = 60;
        const int DOOR_R_X = 94;
        /// <summary>
        /// Both players must pass column 64, three tiles inside the left door, before the fight
        /// begins; a restart at checkpoint 1 or later places them at column 65.
        /// </summary>
        const int ARENA_ENTER_X = 64;
        /// <summary>
        /// Doors are this many tiles high and slide up this far to open.
        /// </summary>
        const int DOOR_HEIGHT = 10;
        /// <summary>
        /// The open position, ten tiles above the shut one. An offset runs from this value (open)
        /// up to 0 (shut), so adding DOOR_SPEED closes a door and subtracting it opens one.
        /// </summary>
        float DOOR_OPEN_OFFSET_Y { get { return -DOOR_HEIGHT * Game1.TileSize; } }
        /// <summary>
        /// Pixels a door slides per update at normal speed.
        /// </summary>
        const float DOOR_SPEED = 24f;
        const int BOSS_ROOM_HEIGHT = 12;
        const int EXIT_X = 106;
        const float TUTORIAL_DURATION = 6000f;
        #endregion

        public Level_1_city_4()
            : base()
        {
            this.musicTrack = "bgm_level1";
            this.levelZoom = 0.5f;
            this.startVector = new Vector2(4, FLOOR_Y - 2) * Game1.TileSize;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/1_city_ext");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/1_city_entities");
            this.soundType = LevelSoundType.Generic;
            this.levelInfo = LevelIdentifier.L15;

            #region Collision
            // 26 rows by 112 columns: the plaza floor, the wall on the left, a pod on its side to
            // climb over, and the yard's door columns (shut only while doors are closed).
            this.grid_Collision = new int[26, 112];
            // The floor fills rows 20 to 25 across all 112 columns. The door columns start as open
            // cells until Initialize runs setDoorCollision.
            fillCollision(0, FLOOR_Y, 111, 25, 1);
            fillCollision(0, 0, 1, FLOOR_Y - 1, 1);
            // The pod is five columns wide (30 to 34) and three rows tall (17 to 19), standing on
            // the floor.
            fillCollision(30, FLOOR_Y - 3, 34, FLOOR_Y - 1, 1);
            #endregion

            #region Background entity setup
            // Layers are added far to near because Backgrounds are drawn in list order.
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_sunriseBG", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_cloudsBG", new Vector2(0, -4 * Game1.TileSize), 0.9f, 4f, BGTileSettings.Horizontal, new Vector2(-2, 0)));

            be_warship = new BE_1_CityWarship_Assault();
            // The warship's position is set directly, four tiles left of and six tiles above the
            // origin.
            be_warship.CenterActual = new Vector2(-4, -6) * Game1.TileSize;
            this.Backgrounds.Add(be_warship);

            // Landed pods, each layer a back row and a front row.
            be_podBGback = new BackgroundEntity("Sprites/Backgrounds/1_city/warship/1_city_warshipPodsBG", new Vector2(0, 0), 0.85f, 4f, BGTileSettings.Horizontal, Vector2.Zero);
            this.Backgrounds.Add(be_podBGback);
            be_podBGfront = new BackgroundEntity("Sprites/Backgrounds/1_city/warship/1_city_warshipPodsBG", new Vector2(0, 2 * Game1.TileSize), 0.8f, 4f, BGTileSettings.Horizontal, Vector2.Zero);
            this.Backgrounds.Add(be_podBGfront);

            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_buildingsMidBG", new Vector2(0, 4 * Game1.TileSize), 0.6f, 4f, BGTileSettings.Horizontal, Vector2.Zero));
            BE_1_Smoke smoke = new BE_1_Smoke();
            smoke.CenterActual = new Vector2(-10, 3) * Game1.TileSize;
            this.Backgrounds.Add(smoke);

            // The two mid-ground pod rows sit lower and nearer than the BG pod rows added before
            // them.
            be_podMGback = new BackgroundEntity("Sprites/Backgrounds/1_city/warship/1_city_warshipPodsMG", new Vector2(0, 3 * Game1.TileSize), 0.5f, 4f, BGTileSettings.Horizontal, Vector2.Zero);
            this.Backgrounds.Add(be_podMGback);
            be_podMGfront = new BackgroundEntity("Sprites/Backgrounds/1_city/warship/1_city_warshipPodsMG", new Vector2(0, 5 * Game1.TileSize), 0.4f, 4f, BGTileSettings.Horizontal, Vector2.Zero);
            this.Backgrounds.Add(be_podMGfront);
            #endregion
        }

        /// <summary>
        /// Sets the tiles from (minX, minY) to (maxX, maxY), both inclusive, to tile.
        /// </summary>
        void fillCollision(int minX, int minY, int maxX, int maxY, int tile)
        {
            // This overwrites cells rather than only adding solids, so passing tile 0 clears a
            // region; setDoorCollision relies on that to open a doorway.
            for (int y = minY; y <= maxY; y++)
                for (int x = minX; x <= maxX; x++)
                    grid_Collision[y, x] = tile;
        }

        /// <summary>
        /// A door blocks its column once it has slid fully shut (offset 0).
        /// </summary>
        void setDoorCollision(int column, float offsetY)
        {
            // Only rows 10 to 19 of the column are set, the door's ten tiles above the floor. Any
            // negative offset, even one step short of shut, leaves the column passable.
            fillCollision(column, FLOOR_Y - DOOR_HEIGHT, column, FLOOR_Y - 1, offsetY >= 0 ? 1 : 0);
        }

        /// <summary>
        /// The yard spans columns 61 to 94 and rows 8 to 20, in pixels. These bounds go to the boss
        /// intro and keepPlayersInYard.
        /// </summary>
        int BossRoom_MinX { get { return (DOOR_L_X + 1) * Game1.TileSize; } }
        int BossRoom_MaxX { get { return DOOR_R_X * Game1.TileSize; } }
        int BossRoom_MinY { get { return (FLOOR_Y - BOSS_ROOM_HEIGHT) * Game1.TileSize; } }
        int BossRoom_MaxY { get { return FLOOR_Y * Game1.TileSize; } }

        public override void Initialize()
        {
            float floor = FLOOR_Y * Game1.TileSize;

            // A new GO sign is made on every (re)start at column 98, row 13, four tiles past the
            // right door, and stays hidden until that door has fully opened.
            goSign = MIRIZOEntityEngine.MakeGenericEntity<WE_GoSign>(new Vector2(DOOR_R_X + 4, FLOOR_Y - 7) * Game1.TileSize, Vector2.Zero);
            goSign.Active = false;

            // At checkpoint 0 the plaza invaders are spawned. Later restarts skip them and start
            // in the yard, with levelInfo set to L16 straight away.
            if (Checkpoint == 0)
            {
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Grunt>(new Vector2(22 * Game1.TileSize, floor - 96), Vector2.Zero).RefreshHealth();
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Shield>(new Vector2(40 * Game1.TileSize, floor - 96), Vector2.Zero).RefreshHealth();
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Jetpack>(new Vector2(46 * Game1.TileSize, floor - 7 * Game1.TileSize), Vector2.Zero).RefreshHealth();
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Grunt>(new Vector2(52 * Game1.TileSize, floor - 96), Vector2.Zero).RefreshHealth();
                this.startVector = new Vector2(4, FLOOR_Y - 2) * Game1.TileSize;
                levelInfo = LevelIdentifier.L15;
            }
            else
            {
                this.startVector = new Vector2(ARENA_ENTER_X + 1, FLOOR_Y - 2) * Game1.TileSize;
                levelInfo = LevelIdentifier.L16;
            }

            // Both doors stand open until the fight; after it the left one stays shut.
            doorL_offsetY = Checkpoint >= 2 ? 0 : DOOR_OPEN_OFFSET_Y;
            doorR_offsetY = DOOR_OPEN_OFFSET_Y;
            // The door collision is applied at once, so a restart at checkpoint 2 or later already
            // has the left column solid.
            setDoorCollision(DOOR_L_X, doorL_offsetY);
            setDoorCollision(DOOR_R_X, doorR_offsetY);

            // All three timers restart with the level, so the taunt tutorial gets its full six
            // seconds again after a restart.
            fxTimer = 0;
            tutorialTimer = 0;
            rumbleTimer = 0;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            #region Warship rumble
            rumbleTimer += elapsedTimeMilliseconds;
            if (rumbleTimer >= 750f)
            {
                Game1.Camera.Shake(Game1.RandomNumber.Next(4, 10), 0.99f);
                // Random.Next excludes its upper bound, so the timer restarts between -2000 and
                // -1. The next shake therefore comes 751 to 2750 ms later.
                rumbleTimer = Game1.RandomNumber.Next(-2000, 0);
            }
            #endregion

            switch (Checkpoint)
            {
                #region The plaza
                case 0:
                    {
                        // Camera X is held between column 20 and the yard's centre at column 77.5,
                        // so the view stops scrolling once the yard is in frame.
                        Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X, 20 * Game1.TileSize, bossRoomCenterX), (FLOOR_Y - 7) * Game1.TileSize), 1401, 0.1f, 0.05f);

                        if (Game1.Player.Center.X >= ARENA_ENTER_X * Game1.TileSize && (!Game1.IsCoop || Game1.PlayerTwo.Center.X >= ARENA_ENTER_X * Game1.TileSize))
                            ReachedCheckpoint();
                        break;
                    }
                #endregion
                #region Boss: shield invader
                case 1:
                    {
                        // Initialize sets L15 when it runs at checkpoint 0, and reaching the
                        // checkpoint does not change it. Setting L16 here on every update covers
                        // that case.
                        levelInfo = LevelIdentifier.L16;
                        // During the fight the camera stays fixed on the yard's centre and no
                        // longer follows the players.
                        Game1.Camera.OverridePosition(new Vector2(bossRoomCenterX, (FLOOR_Y - 7) * Game1.TileSize), 1402, 0.05f, 0.05f);
                        // The doors are lower than the yard's walls, so the players are held
                        // inside it for the whole fight; a player still in a doorway is pushed in.
                        keepPlayersInYard();

                        if (checkpointPhase == 0)
                        {
                            MIRIZOAudioEngine.PlayMusic(null);

                            // Both doors slide shut.
                            doorL_offsetY = MathHelper.Clamp(doorL_offsetY + DOOR_SPEED * MIRIZOTimeEngine.TimeSpeed, DOOR_OPEN_OFFSET_Y, 0);
                            doorR_offsetY = MathHelper.Clamp(doorR_offsetY + DOOR_SPEED * MIRIZOTimeEngine.TimeSpeed, DOOR_OPEN_OFFSET_Y, 0);
                            doorDust(elapsedTimeMilliseconds);

                            // Collision is set only once both doors are fully shut, so while they
                            // slide the doorways stay open and keepPlayersInYard alone holds the
                            // players in.
                            if (doorL_offsetY >= 0 && doorR_offsetY >= 0)
                            {
                                setDoorCollision(DOOR_L_X, doorL_offsetY);
                                setDoorCollision(DOOR_R_X, doorR_offsetY);
                                Game1.Camera.Shake(24f, 0.95f);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            // The intro spawns 400 ms after the doors close.
                            if (checkpointTimer >= 400f)
                            {
                                // The intro drops in from above the view onto the yard's floor
                                // (the co-op fight has its own invader).
                                Vector2 introPosition = new Vector2(bossRoomCenterX + 6 * Game1.TileSize, BossRoom_MinY - 10 * Game1.TileSize);
                                if (Game1.IsCoop)
                                    MIRIZOEntityEngine.MakeGenericEntity<B_ShieldInvader_COOP_Intro>(introPosition, Vector2.Zero).SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                else
                                    MIRIZOEntityEngine.MakeGenericEntity<B_ShieldInvader_Intro>(introPosition, Vector2.Zero).SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            // Persist is called on every update while the intro runs. The phase
                            // moves on only once no intro of either kind is active.
                            MIRIZOStyleEngine.Persist();
                            if (MIRIZOEntityEngine.FindAllActive<B_ShieldInvader_Intro>().Count <= 0 && MIRIZOEntityEngine.FindAllActive<B_ShieldInvader_COOP_Intro>().Count <= 0)
                            {
                                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                                MIRIZOAudioEngine.PlayMusic("bgm_boss");
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 3)
                        {
                            // The phase moves on once no active B_ShieldInvader or
                            // B_ShieldInvader_COOP remains.
                            if (MIRIZOEntityEngine.FindAllActive<B_ShieldInvader>().Count <= 0 && MIRIZOEntityEngine.FindAllActive<B_ShieldInvader_COOP>().Count <= 0)
                            {
                                MIRIZOAudioEngine.PlayMusic(null);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            MIRIZOStyleEngine.Persist();
                            // The 1000 ms wait counts only while no outro is active.
                            // ReachedCheckpoint then moves to checkpoint 2 and resets the phase
                            // and timer.
                            if (MIRIZOEntityEngine.FindAllActive<B_ShieldInvader_Outro>().Count <= 0)
                            {
                                checkpointTimer += elapsedTimeMilliseconds;
                                if (checkpointTimer >= 1000f)
                                    ReachedCheckpoint();
                            }
                        }
                        break;
                    }
                #endregion
                #region The right door opens
                default:
                    {
                        // After the fight the camera X is clamped between the yard's centre and
                        // the exit column, 106.
                        Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X, bossRoomCenterX, EXIT_X * Game1.TileSize), (FLOOR_Y - 7) * Game1.TileSize), 1403, 0.1f, 0.05f);

                        if (checkpointPhase == 0)
                        {
                            // The offset moves toward open. Collision is rewritten on every
                            // update, so the column becomes passable as soon as the door leaves 0.
                            doorR_offsetY = MathHelper.Clamp(doorR_offsetY - DOOR_SPEED * MIRIZOTimeEngine.TimeSpeed, DOOR_OPEN_OFFSET_Y, 0);
                            setDoorCollision(DOOR_R_X, doorR_offsetY);
                            doorDust(elapsedTimeMilliseconds);

                            // When the door is fully open, the level's own track is resumed, since
                            // the fight had cleared the music.
                            if (doorR_offsetY <= DOOR_OPEN_OFFSET_Y)
                            {
                                MIRIZOAudioEngine.PlayMusic(MusicTrack);
                                goSign.Active = true;
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            // The taunt tutorial plays once the fight is won.
                            if (MIRIZOSaveGameEngine.CurrentData.ShowTutorials_Level1 && tutorialTimer < TUTORIAL_DURATION)
                            {
                                // The tutorial is shown on every update until tutorialTimer
                                // reaches 6000 ms. The timer resets only in Initialize.
                                tutorialTimer += elapsedTimeMilliseconds;
                                MIRIZODialogueEngine.GetInstance().ShowTutorial(MIRIZODialogueEngine.TutorialType.Taunt);
                            }

                            if (Game1.Player.Center.X >= EXIT_X * Game1.TileSize && (!Game1.IsCoop || Game1.PlayerTwo.Center.X >= EXIT_X * Game1.TileSize))
                            {
                                GameState_Playing.GetInstance().EnterLevel<Level_1_city_5>();
                                // Moving the phase to 2 means EnterLevel is requested only once,
                                // even though Update keeps running.
                                checkpointPhase++;
                            }
                        }
                        break;
                    }
                #endregion
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// With columns 61 and 94 this gives column 77.5, in pixels.
        /// </summary>
        float bossRoomCenterX { get { return (BossRoom_MinX + BossRoom_MaxX) / 2f; } }

        /// <summary>
        /// During the fight the players are held between the doors.
        /// </summary>
        void keepPlayersInYard()
        {
            // The players are kept one tile inside each bound, from column 62 to column 93. Only X
            // is clamped, so jumping and falling are unaffected.
            float minX = BossRoom_MinX + Game1.TileSize, maxX = BossRoom_MaxX - Game1.TileSize;
            Game1.Player.Teleport(new Vector2(MathHelper.Clamp(Game1.Player.Center.X, minX, maxX), Game1.Player.Center.Y));
            if (Game1.IsCoop)
                Game1.PlayerTwo.Teleport(new Vector2(MathHelper.Clamp(Game1.PlayerTwo.Center.X, minX, maxX), Game1.PlayerTwo.Center.Y));
        }

        /// <summary>
        /// Dust puffs along the bottom of the moving doors, one every 60 ms.
        /// </summary>
        void doorDust(float elapsedTimeMilliseconds)
        {
            // Once fxTimer passes 60 ms it resets to 0 and any overshoot is dropped. The left
            // door's dust is pushed left and the right door's dust right, both at floor level in
            // the middle of the door column.
            fxTimer += elapsedTimeMilliseconds;
            if (fxTimer >= 60f)
            {
                MIRIZOParticleEngine.GetInstance().Make_DustCloud(new Vector2((DOOR_L_X + 0.5f) * Game1.TileSize, FLOOR_Y * Game1.TileSize), new Vector2(-3f, 0f), false);
                MIRIZOParticleEngine.GetInstance().Make_DustCloud(new Vector2((DOOR_R_X + 0.5f) * Game1.TileSize, FLOOR_Y * Game1.TileSize), new Vector2(3f, 0f), false);
                fxTimer = 0;
            }
        }
    }
}
