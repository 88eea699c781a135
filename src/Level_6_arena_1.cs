using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// The stadium: one walled arena in front of the crowd, with the jumbotron and its AV rig
    /// above the ring. The four Valentine phases run in a chain of their own (each outro makes the
    /// next intro); the level starts the chain, marks a checkpoint (6-1 to 6-4) each time the next
    /// intro appears, and clears the chapter once the last outro has shown the KO.
    /// </summary>
    public class Level_6_arena_1 : Level
    {
        #region Arena constants

        int GRID_WIDTH { get { return 56; } }
        int GRID_HEIGHT { get { return 32; } }
        /// <summary>
        /// Tile rows and columns of the arena: solid left of WALL_LEFT, from WALL_RIGHT on, above
        /// CEILING and from FLOOR on.
        /// </summary>
        int WALL_LEFT { get { return 10; } }
        int WALL_RIGHT { get { return 46; } }
        int CEILING { get { return 6; } }
        int FLOOR { get { return 26; } }

        /// <summary>
        /// The boss room is the open floor space: 36 tiles wide and 18 tall.
        /// </summary>
        int BOSS_ROOM_MIN_X { get { return WALL_LEFT * Game1.TileSize; } }
        int BOSS_ROOM_MAX_X { get { return WALL_RIGHT * Game1.TileSize; } }
        int BOSS_ROOM_MIN_Y { get { return (FLOOR - 18) * Game1.TileSize; } }
        int BOSS_ROOM_MAX_Y { get { return FLOOR * Game1.TileSize; } }

        /// <summary>
        /// The camera stays on the middle of the room, low enough that the floor sits near the
        /// bottom of the view (at zoom 0.5 the view is 40 by 22.5 tiles).
        /// </summary>
        Vector2 CAMERA_POSITION { get { return new Vector2(28, 17.5f) * Game1.TileSize; } }

        /// <summary>
        /// The intros of phases II to IV rise from where the previous outro got up, so a restart
        /// puts them on the floor at the intro's own target X.
        /// </summary>
        Vector2 BOSS_RESTART_POSITION { get { return new Vector2(MathHelper.Lerp(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, 0.725f), BOSS_ROOM_MAX_Y - 88); } }

        /// <summary>
        /// How long the players have to land before the boss comes in.
        /// </summary>
        int BOSS_ENTRY_DELAY { get { return 1000; } }
        /// <summary>
        /// The jumbotron's KO banner runs 3200 ms; the clear screen comes after it.
        /// </summary>
        int KO_DISPLAY_TIME { get { return 3200; } }

        #endregion

        BackgroundEntity be_stage;
        BE_6_CrowdBG be_crowdBG;
        BE_6_PhotoFlashes be_photoFlashes;
        BE_6_AVSystem be_avSystem;
        BE_6_Jumbotron be_jumbotron;
        BE_6_CrowdFG be_crowdFG_back, be_crowdFG_mid, be_crowdFG_front;

        public Level_6_arena_1()
            : base()
        {
            this.musicTrack = "bgm_level6";
            this.levelZoom = 0.5f;
            this.levelInfo = LevelIdentifier.L61;
            // Player one starts on the left of the floor, facing the boss's side.
            this.startVector = new Vector2(WALL_LEFT + 6, FLOOR - 2) * Game1.TileSize;
            this.soundType = LevelSoundType.Generic;

            #region Collision grid
            this.grid_Collision = new int[GRID_HEIGHT, GRID_WIDTH];
            for (int y = 0; y < GRID_HEIGHT; y++)
            {
                for (int x = 0; x < GRID_WIDTH; x++)
                {
                    if (x < WALL_LEFT || x >= WALL_RIGHT || y < CEILING || y >= FLOOR)
                    {
                        grid_Collision[y, x] = (int)E_TileType.Generic_Standard;
                    }
                }
            }
            #endregion

            #region Background entity setup
            // Back to front: the stands, their camera flashes, the stage, the AV rig and the
            // jumbotron it holds.
            be_crowdBG = new BE_6_CrowdBG();
            this.Backgrounds.Add(be_crowdBG);

            be_photoFlashes = new BE_6_PhotoFlashes();
            this.Backgrounds.Add(be_photoFlashes);

            be_stage = new BackgroundEntity("Sprites/Backgrounds/6_arena/6_arena_bg_stage", CAMERA_POSITION, 0f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(be_stage);

            be_avSystem = new BE_6_AVSystem(new Vector2(28, 12.5f) * Game1.TileSize, 0f);
            this.Backgrounds.Add(be_avSystem);

            be_jumbotron = new BE_6_Jumbotron(new Vector2(28, 10.5f) * Game1.TileSize, 0f, 4f);
            this.Backgrounds.Add(be_jumbotron);

            // The crowd in front of the ring, drawn over everything, its three rows back to front.
            be_crowdFG_back = new BE_6_CrowdFG();
            be_crowdFG_back.SetCrowdPlane(0);
            this.Foregrounds.Add(be_crowdFG_back);
            be_crowdFG_mid = new BE_6_CrowdFG();
            be_crowdFG_mid.SetCrowdPlane(1);
            this.Foregrounds.Add(be_crowdFG_mid);
            be_crowdFG_front = new BE_6_CrowdFG();
            be_crowdFG_front.SetCrowdPlane(2);
            this.Foregrounds.Add(be_crowdFG_front);
            #endregion
        }

        public override void Initialize()
        {
            be_photoFlashes.Reset();
            be_crowdFG_back.Reset();
            be_crowdFG_mid.Reset();
            be_crowdFG_front.Reset();
            be_jumbotron.Reset();
            // The jumbotron shows the last finished gameplay frame: a live feed of the fight.
            be_jumbotron.SetTexture(GameState_Playing.GetInstance().RenderTarget_Gameplay);

            // A restart begins at the phase of the last checkpoint.
            switch (Checkpoint)
            {
                case 0: levelInfo = LevelIdentifier.L61; break;
                case 1: levelInfo = LevelIdentifier.L62; break;
                case 2: levelInfo = LevelIdentifier.L63; break;
                default: levelInfo = LevelIdentifier.L64; break;
            }

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            Game1.Camera.OverridePosition(CAMERA_POSITION, 6001, 1f, 1f);

            if (checkpointPhase == 0)
            {
                #region Players land, then the boss comes in
                checkpointTimer += elapsedTimeMilliseconds;
                if (checkpointTimer >= BOSS_ENTRY_DELAY)
                {
                    makeBossIntro();
                    checkpointPhase++;
                    checkpointTimer = 0;
                }
                #endregion
            }
            else if (Checkpoint == 0)
            {
                // Phase I: the next checkpoint is reached once its outro hands over to phase II.
                if (MIRIZOEntityEngine.FindAllActive<B_Valentine_PII_Intro>().Count > 0)
                {
                    levelInfo = LevelIdentifier.L62;
                    ReachedCheckpoint();
                    checkpointPhase = 1;
                }
            }
            else if (Checkpoint == 1)
            {
                if (MIRIZOEntityEngine.FindAllActive<B_Valentine_PIII_Intro>().Count > 0)
                {
                    levelInfo = LevelIdentifier.L63;
                    ReachedCheckpoint();
                    checkpointPhase = 1;
                }
            }
            else if (Checkpoint == 2)
            {
                if (MIRIZOEntityEngine.FindAllActive<B_Valentine_PIV_Intro>().Count > 0)
                {
                    levelInfo = LevelIdentifier.L64;
                    ReachedCheckpoint();
                    checkpointPhase = 1;
                    // Phase IV is the last: its end plays the boss KO effect.
                    MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                }
            }
            else if (checkpointPhase == 1)
            {
                #region Phase IV, until its outro has shown the KO
                foreach (B_Valentine_PIV_Outro outro in MIRIZOEntityEngine.FindAllActive<B_Valentine_PIV_Outro>())
                {
                    if (outro.IsFinished)
                    {
                        checkpointPhase++;
                        checkpointTimer = 0;
                    }
                }
                #endregion
            }
            else if (checkpointPhase == 2)
            {
                #region Give the KO banner time to show
                checkpointTimer += elapsedTimeMilliseconds;
                if (checkpointTimer >= KO_DISPLAY_TIME)
                {
                    GameState_Playing.GetInstance().SetMiniState(MiniGameState_LevelClear.GetInstance(5, false));
                    checkpointPhase++;
                    checkpointTimer = 0;
                }
                #endregion
            }
            else if (checkpointPhase == 3)
            {
                #region Give victory screen time to go away
                checkpointTimer += elapsedTimeMilliseconds;
                if (checkpointTimer >= 500)
                {
                    checkpointPhase++;
                    checkpointTimer = 0;
                }
                #endregion
            }
            else if (checkpointPhase == 4)
            {
                // In arcade mode the next chapter loads straight away; otherwise the intermission
                // is shown.
                if (GameState_Playing.IsArcadeMode)
                {
                    MIRIZOStatsEngine.Alert_ArcadeMode_BeginLevel();
                    GameState_Playing.GetInstance().EnterLevel<Level_7_final_1>();
                }
                else
                {
                    MIRIZOGameStateEngine.ChangeGameState(GameState_Intermission.GetInstance(5), Transition_Instant.GetInstance());
                }
                checkpointPhase++;
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Starts the chain at the phase of the current checkpoint. Phase I drops in from above the
        /// view on its own; the later intros rise from the floor.
        /// </summary>
        private void makeBossIntro()
        {
            B_ValentineBase intro;
            switch (Checkpoint)
            {
                case 0:
                    intro = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PI_Intro>(new Vector2(BOSS_RESTART_POSITION.X, BOSS_ROOM_MIN_Y), Vector2.Zero);
                    break;
                case 1:
                    intro = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PII_Intro>(BOSS_RESTART_POSITION, Vector2.Zero);
                    break;
                case 2:
                    intro = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PIII_Intro>(BOSS_RESTART_POSITION, Vector2.Zero);
                    break;
                default:
                    intro = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PIV_Intro>(BOSS_RESTART_POSITION, Vector2.Zero);
                    MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                    break;
            }
            intro.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
        }

        #region Crowd

        /// <summary>
        /// The crowd jumps and the cameras flash for excitedTime milliseconds.
        /// </summary>
        private void exciteCrowd(int excitedTime)
        {
            be_crowdFG_back.Trigger(excitedTime);
            be_crowdFG_mid.Trigger(excitedTime);
            be_crowdFG_front.Trigger(excitedTime);
            be_photoFlashes.Trigger(excitedTime);
        }

        /// <summary>
        /// Valentine has taunted the crowd, and it throws garbage: a piece lands on target, or on
        /// every player when target is null.
        /// </summary>
        public void Alert_TauntExecuted(Player target = null)
        {
            exciteCrowd(1500);

            if (target != null)
            {
                throwGarbage(target.Center);
            }
            else
            {
                throwGarbage(Game1.Player.Center);
                if (Game1.IsCoop)
                {
                    throwGarbage(Game1.PlayerTwo.Center);
                }
            }
        }

        private void throwGarbage(Vector2 position)
        {
            B_6_ThrownGarbage garbage = MIRIZOEntityEngine.MakeGenericEntity<B_6_ThrownGarbage>(position, Vector2.Zero);
            garbage.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
        }

        /// <summary>
        /// The crowd cheers the player and throws roses into the ring.
        /// </summary>
        public void Alert_WrynDidSomethingCool()
        {
            exciteCrowd(2000);
            MIRIZOAudioEngine.PlaySound("Crowd Cheer STEREO");

            for (int i = 0; i < 3; i++)
            {
                Vector2 position = new Vector2(
                    Game1.RandomNumber.Next(BOSS_ROOM_MIN_X + 2 * Game1.TileSize, BOSS_ROOM_MAX_X - 2 * Game1.TileSize),
                    Game1.RandomNumber.Next(BOSS_ROOM_MIN_Y, (BOSS_ROOM_MIN_Y + BOSS_ROOM_MAX_Y) / 2));
                WE_6_ThrownRose rose = MIRIZOEntityEngine.MakeGenericEntity<WE_6_ThrownRose>(position, Vector2.Zero);
                rose.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
            }
        }

        /// <summary>
        /// A phase has been knocked out: the crowd goes up and the jumbotron names the round and
        /// its winner.
        /// </summary>
        public void Announcer_Speak()
        {
            exciteCrowd(1500);

            string round = "Location_61";
            switch (Checkpoint)
            {
                case 1: round = "Location_62"; break;
                case 2: round = "Location_63"; break;
                case 3: round = "Location_64"; break;
            }
            be_jumbotron.QueueMessage(MIRIZOResource.GetString(round).ToUpper(), Game1.Player.FriendlyName.ToUpper());
        }

        #endregion

        #region Jumbotron

        public void Jumbotron_BeginCountdown()
        {
            be_jumbotron.BeginCountdown();
        }

        /// <summary>
        /// Valentine got up before the count ran out: the screen clears and the crowd calms down.
        /// </summary>
        public void Jumbotron_ClearDisplay()
        {
            be_jumbotron.ClearDisplay();
            be_photoFlashes.CalmDown();
        }

        public void Jumbotron_ShowKO()
        {
            be_jumbotron.ShowKO();
            exciteCrowd(KO_DISPLAY_TIME);
            MIRIZOAudioEngine.PlaySound("Crowd Cheer STEREO");
        }

        #endregion
    }
}
