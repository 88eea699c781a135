/*
 * Runs the street stage as a state machine keyed on Checkpoint, with checkpointPhase and
 * checkpointTimer as the step counter and clock inside each checkpoint; every change of phase sets
 * the timer back to 0. The constructor builds the collision grid and the layered sky, warship and
 * skyline. Initialize creates the door, bystander, GO sign, boss-room gate and cinematic player
 * entities, plus the street invaders while the boss is still ahead, and picks the start spot from
 * Checkpoint. Update rumbles the camera, then plays the door cutscene, the street with its
 * tutorials, and the intro, fight and outro of the boss. After that it opens the way to the next
 * stage.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Chapter 1, stage 3: the street. The players burst out of the building's door while a
    /// warship launches its pods over the city, a bystander films them, the dash, reflect and
    /// slow-time tutorials play along the street, and the officer invader is fought in the room
    /// at its end (sealed by bv_bossRoom). The GO sign then points on to Level_1_city_4.
    /// </summary>
    public partial class Level_1_city_3 : Level
    {
        #region Layout constants
        /// <summary>
        /// The floor is row 20, so things stand at Y = 20 * TileSize, and each start spot is two
        /// rows higher, at row 18.
        /// </summary>
        const int FLOOR_Y = 20;
        /// <summary>
        /// Where the building's door stands and the players come out.
        /// </summary>
        const int DOOR_X = 5;
        /// <summary>
        /// The bystander runs in from PHONE_GUY_START_X and stops at PHONE_GUY_TARGET_X once a
        /// player passes PHONE_GUY_TRIGGER_X.
        /// </summary>
        const int PHONE_GUY_TRIGGER_X = 14;
        /// <summary>
        /// The bystander is made at column 34 and, once triggered, moves back left to column 26,
        /// toward a player crossing column 14.
        /// </summary>
        const int PHONE_GUY_START_X = 34;
        const int PHONE_GUY_TARGET_X = 26;

        /// <summary>
        /// Tutorial spots are columns along the street, checked from the last to the first in
        /// Update, so whichever is farthest right and still has time left wins.
        /// </summary>
        const int TUTORIAL_DASH_X = 12;
        const int TUTORIAL_REFLECT_X = 36;
        const int TUTORIAL_SLOW_X = 58;
        /// <summary>
        /// Each tutorial stays up this long once its spot is reached.
        /// </summary>
        const float TUTORIAL_DURATION = 6000f;

        /// <summary>
        /// The boss room spans these columns; entering it (past BOSS_ROOM_MIN_X + 2) starts the
        /// fight.
        /// </summary>
        const int BOSS_ROOM_MIN_X = 84;
        /// <summary>
        /// With a height of 12, the room's floor is row 20 and its top is row 8.
        /// </summary>
        const int BOSS_ROOM_MAX_X = 118;
        const int BOSS_ROOM_HEIGHT = 12;
        const int EXIT_X = 128;
        #endregion

        /// <summary>
        /// Grid and background layers are built once here; everything that must reset on a restart
        /// is done in Initialize instead.
        /// </summary>
        public Level_1_city_3()
            : base()
        {
            this.musicTrack = "bgm_level1";
            this.levelZoom = 0.5f;
            this.startVector = new Vector2(DOOR_X, FLOOR_Y - 2) * Game1.TileSize;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/1_city_ext");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/1_city_entities");
            this.soundType = LevelSoundType.Generic;
            this.levelInfo = LevelIdentifier.L13;

            #region Collision
            // 26 rows by 134 columns: the street, the building wall behind the door on the left,
            // and two parked cars to jump over.
            this.grid_Collision = new int[26, 134];
            // The grid is indexed [row, column], and fillCollision's bounds are inclusive, so 133
            // and 25 are the last column and row; any larger value would throw
            // IndexOutOfRangeException.
            fillCollision(0, FLOOR_Y, 133, 25);
            fillCollision(0, 0, 1, FLOOR_Y - 1);
            // Each car is four columns wide and two rows high: rows 18 and 19, directly on the
            // floor.
            fillCollision(44, FLOOR_Y - 2, 47, FLOOR_Y - 1);
            fillCollision(66, FLOOR_Y - 2, 69, FLOOR_Y - 1);
            #endregion

            #region Background entity setup
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_sunriseBG", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_cloudsBG", new Vector2(0, -4 * Game1.TileSize), 0.9f, 4f, BGTileSettings.Horizontal, new Vector2(-2, 0)));

            // The warship hangs in the sky, almost fixed to the view.
            be_warship = new BE_1_CityWarship_Assault();
            // At column 6 and row -5 the warship sits above the top of the grid, over the door.
            be_warship.CenterActual = new Vector2(6, -5) * Game1.TileSize;
            this.Backgrounds.Add(be_warship);

            // Pods stream away from the warship, the fast layers over the slow ones.
            be_podsSlowBG = new BackgroundEntity("Sprites/Backgrounds/1_city/warship/1_city_warshipPodsBG", new Vector2(0, -2 * Game1.TileSize), 0.85f, 4f, BGTileSettings.Horizontal, new Vector2(-3, 0));
            this.Backgrounds.Add(be_podsSlowBG);
            // The same pod texture is used twice per depth, lower down and moving faster, -7
            // against -3 here and -11 against -5 below.
            be_podsFastBG = new BackgroundEntity("Sprites/Backgrounds/1_city/warship/1_city_warshipPodsBG", new Vector2(0, 1 * Game1.TileSize), 0.85f, 4f, BGTileSettings.Horizontal, new Vector2(-7, 0));
            this.Backgrounds.Add(be_podsFastBG);

            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_buildingsFarBG", new Vector2(0, 2 * Game1.TileSize), 0.8f, 4f, BGTileSettings.Horizontal, Vector2.Zero));

            // The nearer pod layers use a smaller factor (0.7) than the far ones (0.85), and are
            // added after the far buildings so they draw over them.
            be_podsSlowMG = new BackgroundEntity("Sprites/Backgrounds/1_city/warship/1_city_warshipPodsMG", new Vector2(0, 0), 0.7f, 4f, BGTileSettings.Horizontal, new Vector2(-5, 0));
            this.Backgrounds.Add(be_podsSlowMG);
            be_podsFastMG = new BackgroundEntity("Sprites/Backgrounds/1_city/warship/1_city_warshipPodsMG", new Vector2(0, 3 * Game1.TileSize), 0.7f, 4f, BGTileSettings.Horizontal, new Vector2(-11, 0));
            this.Backgrounds.Add(be_podsFastMG);

            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_buildingsMidBG", new Vector2(0, 4 * Game1.TileSize), 0.6f, 4f, BGTileSettings.Horizontal, Vector2.Zero));
            // The last argument picks which of two billboards is shown: 0 at column 30, 1 at
            // column 74.
            this.Backgrounds.Add(new BE_1_Billboard(new Vector2(30, FLOOR_Y - 12) * Game1.TileSize, 0));
            this.Backgrounds.Add(new BE_1_Billboard(new Vector2(74, FLOOR_Y - 12) * Game1.TileSize, 1));
            #endregion
        }

        /// <summary>
        /// Marks the tiles from (minX, minY) to (maxX, maxY), both inclusive, as solid.
        /// </summary>
        void fillCollision(int minX, int minY, int maxX, int maxY)
        {
            // Rows run outer and columns inner, to match the [y, x] order of grid_Collision.
            for (int y = minY; y <= maxY; y++)
                for (int x = minX; x <= maxX; x++)
                    grid_Collision[y, x] = 1;
        }

        /// <summary>
        /// These convert the room's tile bounds to pixels; with the constants above the room spans
        /// columns 84 to 118 and rows 8 to 20.
        /// </summary>
        int BossRoom_MinX { get { return BOSS_ROOM_MIN_X * Game1.TileSize; } }
        int BossRoom_MaxX { get { return BOSS_ROOM_MAX_X * Game1.TileSize; } }
        int BossRoom_MinY { get { return (FLOOR_Y - BOSS_ROOM_HEIGHT) * Game1.TileSize; } }
        int BossRoom_MaxY { get { return FLOOR_Y * Game1.TileSize; } }

        public override void Initialize()
        {
            float floor = FLOOR_Y * Game1.TileSize;

            // The door and bystander are made on every Initialize, so a restart at any checkpoint
            // gets fresh ones, and the bystander can trigger again at Checkpoint 1.
            cine_openingDoor = MIRIZOEntityEngine.MakeGenericEntity<WE_1_OpeningDoor>(new Vector2(DOOR_X * Game1.TileSize, floor - 100), Vector2.Zero);
            cine_phoneGuy = MIRIZOEntityEngine.MakeGenericEntity<WE_1_PhoneGuy>(new Vector2(PHONE_GUY_START_X * Game1.TileSize, floor - 64), Vector2.Zero);

            // The sign stands at column 114, row 13, inside the room's right end, and stays
            // inactive until the default case turns it on each frame.
            goSign = MIRIZOEntityEngine.MakeGenericEntity<WE_GoSign>(new Vector2(BOSS_ROOM_MAX_X - 4, FLOOR_Y - 7) * Game1.TileSize, Vector2.Zero);
            goSign.Active = false;

            // Seals the entrance once the fight starts; parked away until then.
            bv_bossRoom = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(new Vector2(-9999), Vector2.Zero);
            // One tile wide and 24 rows tall, twice the room's height.
            bv_bossRoom.Width = Game1.TileSize;
            bv_bossRoom.Height = 2 * BOSS_ROOM_HEIGHT * Game1.TileSize;

            // The cinematic players start at (-9999, -9999), away from the street, and only the
            // door cutscene brings them in; the second one is always made but gets a player type
            // only in co-op.
            this.cine_playerOne = MIRIZOEntityEngine.MakeGenericEntity<PlayerCinematic>(new Vector2(-9999), Vector2.Zero);
            this.cine_playerTwo = MIRIZOEntityEngine.MakeGenericEntity<PlayerCinematic>(new Vector2(-9999), Vector2.Zero);
            cine_playerOne.SetPlayerType(Game1.Player);
            if (Game1.IsCoop)
            { cine_playerTwo.SetPlayerType(Game1.PlayerTwo); }

            // The street's invaders are made only while the street is still ahead.
            if (Checkpoint <= 1)
            {
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Grunt>(new Vector2(30 * Game1.TileSize, floor - 96), Vector2.Zero).RefreshHealth();
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Grunt>(new Vector2(40 * Game1.TileSize, floor - 96), Vector2.Zero).RefreshHealth();
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Grunt>(new Vector2(54 * Game1.TileSize, floor - 96), Vector2.Zero).RefreshHealth();
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Jetpack>(new Vector2(62 * Game1.TileSize, floor - 6 * Game1.TileSize), Vector2.Zero).RefreshHealth();
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Grunt>(new Vector2(74 * Game1.TileSize, floor - 96), Vector2.Zero).RefreshHealth();
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Jetpack>(new Vector2(78 * Game1.TileSize, floor - 7 * Game1.TileSize), Vector2.Zero).RefreshHealth();
            }

            // Resetting these means a restart replays every tutorial in full and starts the first
            // rumble 750 ms in.
            tutorial2Timer = 0;
            tutorial3Timer = 0;
            tutorial4Timer = 0;
            rumbleTimer = 0;
            be_warship.DrawPods = true;
            // Checkpoints 2 and up report the boss level identifier, matching what case 2 of
            // Update sets each frame.
            levelInfo = Checkpoint >= 2 ? LevelIdentifier.L14 : LevelIdentifier.L13;

            // Each checkpoint starts at its own spot.
            if (Checkpoint == 0)
                this.startVector = new Vector2(DOOR_X, FLOOR_Y - 2) * Game1.TileSize;
            else if (Checkpoint == 1)
                this.startVector = new Vector2(DOOR_X + 3, FLOOR_Y - 2) * Game1.TileSize;
            else
                this.startVector = new Vector2(BOSS_ROOM_MIN_X + 4, FLOOR_Y - 2) * Game1.TileSize;

            // startVector has to be set before base.Initialize, which runs last here.
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            #region Warship rumble
            // The timer counts up by frame time and can start negative, so it sets the delay
            // before the next shake.
            rumbleTimer += elapsedTimeMilliseconds;
            if (rumbleTimer >= 750f)
            {
                // Random.Next's upper bound is exclusive, so the shake strength is 4 to 9; after a
                // reset to -1200, for example, the next shake comes 1950 ms later.
                Game1.Camera.Shake(Game1.RandomNumber.Next(4, 10), 0.99f);
                // A random negative restart spaces the rumbles 0.75 to 2.75 s apart.
                rumbleTimer = Game1.RandomNumber.Next(-2000, 0);
            }
            #endregion

            switch (Checkpoint)
            {
                #region Cutscene: out through the door
                // The door cutscene: the players are held in a cutscene state and copied onto the
                // cinematic entities, which do the walking.
                case 0:
                    {
                        MIRIZOStyleEngine.Persist();
                        streetCamera();

                        Game1.Player.MarkAs_InCutscene(true);
                        if (Game1.IsCoop)
                            Game1.PlayerTwo.MarkAs_InCutscene(true);

                        if (checkpointPhase == 0)
                        {
                            // While waiting, the cinematic players are put back at the door every
                            // frame; the second one stands a tile to the left.
                            cine_playerOne.Teleport(new Vector2(DOOR_X * Game1.TileSize, (FLOOR_Y - 2) * Game1.TileSize));
                            cine_playerOne.Weightless = false;
                            if (Game1.IsCoop)
                            {
                                cine_playerTwo.Teleport(new Vector2((DOOR_X - 1) * Game1.TileSize, (FLOOR_Y - 2) * Game1.TileSize));
                                cine_playerTwo.Weightless = false;
                            }

                            // Waits for the transition to end, or 1600 ms at most.
                            checkpointTimer += elapsedTimeMilliseconds;
                            // Either the transition has ended or 1600 ms have passed, whichever
                            // comes first, before the door opens.
                            if (checkpointTimer > 1600f || !MIRIZOGameStateEngine.InTransition)
                            {
                                cine_openingDoor.Trigger();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            // A short beat after the slam before the players come out.
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 300f)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            // Only X is forced to 12; Y keeps its own value, so gravity, enabled
                            // by Weightless = false, still acts.
                            cine_playerOne.Velocity = new Vector2(12f, cine_playerOne.Velocity.Y);
                            cine_playerOne.GenericAnimate(elapsedTimeMilliseconds);
                            if (Game1.IsCoop)
                            {
                                cine_playerTwo.Velocity = new Vector2(12f, cine_playerTwo.Velocity.Y);
                                cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds);
                            }

                            // Three tiles out of the door the players take over.
                            if (cine_playerOne.Center.X >= (DOOR_X + 3) * Game1.TileSize)
                            {
                                // The real player takes the cinematic entity's exact center,
                                // column 8 or just past it, which is also Checkpoint 1's start
                                // spot in Initialize, so a restart there lines up.
                                Game1.Player.Teleport(cine_playerOne.Center);
                                cine_playerOne.Teleport(new Vector2(-9999));
                                cine_playerOne.Velocity = Vector2.Zero;
                                cine_playerOne.Weightless = true;
                                if (Game1.IsCoop)
                                {
                                    Game1.PlayerTwo.Teleport(cine_playerTwo.Center);
                                    cine_playerTwo.Teleport(new Vector2(-9999));
                                    cine_playerTwo.Velocity = Vector2.Zero;
                                    cine_playerTwo.Weightless = true;
                                }
                                ReachedCheckpoint();
                                // This break leaves the switch, skipping the copy below; without
                                // it the players would be teleported onto the parked cinematic
                                // entities.
                                break;
                            }
                        }

                        // The players stay on their cinematic stand-ins until they take over.
                        Game1.Player.Teleport(cine_playerOne.Center);
                        // Copying the velocity as well as the position keeps the players' run
                        // animation and movement state in step with the cinematic ones.
                        Game1.Player.Velocity = cine_playerOne.Velocity;
                        if (Game1.IsCoop)
                        {
                            Game1.PlayerTwo.Teleport(cine_playerTwo.Center);
                            Game1.PlayerTwo.Velocity = cine_playerTwo.Velocity;
                        }
                        break;
                    }
                #endregion
                #region The street
                case 1:
                    {
                        streetCamera();

                        // Setting the field to null after Trigger makes it fire only once per
                        // Initialize.
                        if (cine_phoneGuy != null && Game1.Player.Center.X >= PHONE_GUY_TRIGGER_X * Game1.TileSize)
                        {
                            cine_phoneGuy.Trigger(PHONE_GUY_TARGET_X * Game1.TileSize);
                            cine_phoneGuy = null;
                        }

                        #region Tutorials
                        // Tutorial timers grow only while their tutorial is the one shown, so an
                        // earlier one can resume: reach column 12, get 2000 ms of dash, reach 36
                        // for 6000 ms of reflect, then the dash tutorial returns for its last 4000
                        // ms while still short of 58.
                        if (MIRIZOSaveGameEngine.CurrentData.ShowTutorials_Level1)
                        {
                            // Each tutorial runs for its duration from the moment its spot is
                            // reached; a later one takes over from an earlier one.
                            if (Game1.Player.Center.X >= TUTORIAL_SLOW_X * Game1.TileSize && tutorial4Timer < TUTORIAL_DURATION)
                            {
                                tutorial4Timer += elapsedTimeMilliseconds;
                                MIRIZODialogueEngine.GetInstance().ShowTutorial(MIRIZODialogueEngine.TutorialType.SlowTime);
                            }
                            else if (Game1.Player.Center.X >= TUTORIAL_REFLECT_X * Game1.TileSize && tutorial3Timer < TUTORIAL_DURATION)
                            {
                                tutorial3Timer += elapsedTimeMilliseconds;
                                MIRIZODialogueEngine.GetInstance().ShowTutorial(MIRIZODialogueEngine.TutorialType.Reflect);
                            }
                            else if (Game1.Player.Center.X >= TUTORIAL_DASH_X * Game1.TileSize && tutorial2Timer < TUTORIAL_DURATION)
                            {
                                tutorial2Timer += elapsedTimeMilliseconds;
                                MIRIZODialogueEngine.GetInstance().ShowTutorial(MIRIZODialogueEngine.TutorialType.AirDash);
                            }
                        }
                        #endregion

                        // The fight starts once every player is inside the boss room.
                        if (Game1.Player.Center.X >= (BOSS_ROOM_MIN_X + 2) * Game1.TileSize && (!Game1.IsCoop || Game1.PlayerTwo.Center.X >= (BOSS_ROOM_MIN_X + 2) * Game1.TileSize))
                            ReachedCheckpoint();
                        // The fight begins at column 86, two tiles into the room; in co-op both
                        // players must be past it.
                        break;
                    }
                #endregion
                #region Boss: officer invader
                case 2:
                    {
                        levelInfo = LevelIdentifier.L14;
                        bossRoomCamera();
                        keepPlayersInBossRoom();

                        // Phase 0 silences the music and moves the gate into place, to the room's
                        // left edge at row 8; after 500 ms it drops the intro entity into the
                        // room.
                        if (checkpointPhase == 0)
                        {
                            MIRIZOAudioEngine.PlayMusic(null);
                            bv_bossRoom.Teleport(new Vector2(BossRoom_MinX - Game1.TileSize / 2, BossRoom_MaxY - BOSS_ROOM_HEIGHT * Game1.TileSize));

                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 500f)
                            {
                                // The intro drops in from above the view onto the room's floor.
                                B_OfficerInvader_Intro bossIntro = MIRIZOEntityEngine.MakeGenericEntity<B_OfficerInvader_Intro>(new Vector2((BossRoom_MinX + BossRoom_MaxX) / 2, BossRoom_MinY - 10 * Game1.TileSize), Vector2.Zero);
                                // The intro gets the room's pixel bounds here, since it is made
                                // outside the constructor's layout code.
                                bossIntro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            MIRIZOStyleEngine.Persist();
                            // The intro hands over to the fighting boss.
                            if (MIRIZOEntityEngine.FindAllActive<B_OfficerInvader_Intro>().Count <= 0)
                            {
                                // The intro is gone, so the fight starts: the KO effect is readied
                                // and the boss music begins.
                                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                                MIRIZOAudioEngine.PlayMusic("bgm_boss");
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            // The fight ends when no B_OfficerInvader is active, whatever removed
                            // it.
                            if (MIRIZOEntityEngine.FindAllActive<B_OfficerInvader>().Count <= 0)
                            {
                                MIRIZOAudioEngine.PlayMusic(null);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            MIRIZOStyleEngine.Persist();
                            if (MIRIZOEntityEngine.FindAllActive<B_OfficerInvader_Outro>().Count <= 0)
                            {
                                // The 1000 ms delay is counted only once the outro entity is gone,
                                // since the timer was set to 0 when this phase began.
                                checkpointTimer += elapsedTimeMilliseconds;
                                if (checkpointTimer >= 1000f)
                                    ReachedCheckpoint();
                            }
                        }
                        break;
                    }
                #endregion
                #region On to the next stage
                default:
                    {
                        // The camera is let go to the right, toward the exit.
                        Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X, (BossRoom_MinX + BossRoom_MaxX) / 2, EXIT_X * Game1.TileSize), (FLOOR_Y - 7) * Game1.TileSize), 1303, 0.1f, 0.05f);
                        // Set every frame, so the sign stays on for as long as this checkpoint
                        // runs.
                        goSign.Active = true;

                        if (checkpointPhase == 0)
                        {
                            // Removing the gate in phase 0 reopens the room's left side before the
                            // stage music returns.
                            bv_bossRoom.KillMe();
                            MIRIZOAudioEngine.PlayMusic(MusicTrack);
                            checkpointPhase++;
                        }
                        else if (checkpointPhase == 1)
                        {
                            // Both players must pass column 128, and checkpointPhase goes to 2 so
                            // EnterLevel is called only once.
                            if (Game1.Player.Center.X >= EXIT_X * Game1.TileSize && (!Game1.IsCoop || Game1.PlayerTwo.Center.X >= EXIT_X * Game1.TileSize))
                            {
                                GameState_Playing.GetInstance().EnterLevel<Level_1_city_4>();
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
        /// Follows the players along the street, held on the street's height and short of the
        /// boss room.
        /// </summary>
        void streetCamera()
        {
            // The camera follows the players' X between columns 20 and 80, four short of the room,
            // at row 13, so the room stays out of view until the fight.
            Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X, 20 * Game1.TileSize, (BOSS_ROOM_MIN_X - 4) * Game1.TileSize), (FLOOR_Y - 7) * Game1.TileSize), 1301, 0.1f, 0.05f);
        }

        /// <summary>
        /// Eases onto the middle of the boss room.
        /// </summary>
        void bossRoomCamera()
        {
            // The camera is fixed on the room's middle column, 101, at row 13, and eases in more
            // slowly (0.05) than the street camera (0.1).
            Game1.Camera.OverridePosition(new Vector2((BossRoom_MinX + BossRoom_MaxX) / 2, (FLOOR_Y - 7) * Game1.TileSize), 1302, 0.05f, 0.05f);
        }

        /// <summary>
        /// The room's right side is open (the way on), so during the fight the players are held
        /// inside it; bv_bossRoom closes the left.
        /// </summary>
        void keepPlayersInBossRoom()
        {
            // A player whose center passes the room's right edge is put back on it and keeps its
            // height; a center at column 119, for example, goes back to 118.
            int maxX = BossRoom_MaxX;
            if (Game1.Player.Center.X > maxX)
                Game1.Player.Teleport(new Vector2(maxX, Game1.Player.Center.Y));
            if (Game1.IsCoop && Game1.PlayerTwo.Center.X > maxX)
                Game1.PlayerTwo.Teleport(new Vector2(maxX, Game1.PlayerTwo.Center.Y));
        }
    }
}
