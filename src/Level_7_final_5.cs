using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Chapter 7, stage 5 (L77): the street in front of the warship, walled in by the ruins, where
    /// the rival waits. Beating the rival clears the game: the clear screen, then the story's
    /// ending (and on to the credits), or in arcade the run's results.
    /// </summary>
    public class Level_7_final_5 : Level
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
        int CEILING { get { return 4; } }
        int FLOOR { get { return 26; } }

        int BOSS_ROOM_MIN_X { get { return WALL_LEFT * Game1.TileSize; } }
        int BOSS_ROOM_MAX_X { get { return WALL_RIGHT * Game1.TileSize; } }
        int BOSS_ROOM_MIN_Y { get { return (FLOOR - 18) * Game1.TileSize; } }
        int BOSS_ROOM_MAX_Y { get { return FLOOR * Game1.TileSize; } }

        /// <summary>
        /// The camera stays on the middle of the street, the floor near the bottom of the view.
        /// </summary>
        Vector2 CAMERA_POSITION { get { return new Vector2(28, 17.5f) * Game1.TileSize; } }

        /// <summary>
        /// The rival drops in over the right of the street.
        /// </summary>
        Vector2 BOSS_START_POSITION { get { return new Vector2(MathHelper.Lerp(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, 0.75f), BOSS_ROOM_MIN_Y); } }

        /// <summary>
        /// How long the players have to land before the rival comes in.
        /// </summary>
        int BOSS_ENTRY_DELAY { get { return 1000; } }
        /// <summary>
        /// The KO has this long on screen before the clear screen comes.
        /// </summary>
        int KO_DISPLAY_TIME { get { return 2500; } }

        #endregion

        public Level_7_final_5()
            : base()
        {
            this.musicTrack = "bgm_finalBoss";
            this.levelZoom = 0.5f;
            this.levelInfo = LevelIdentifier.L77;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/7_final");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/7_final_entities");
            // Player one starts on the left of the street, facing the rival's side.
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
            // Back to front: the sky, the skyline, the warship over it, the street's buildings.
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/arena/7_arena_bg", CAMERA_POSITION, 0f, 4f, BGTileSettings.None, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/arena/7_arena_buildingsBg", CAMERA_POSITION, 0f, 4f, BGTileSettings.None, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/arena/7_arena_warship", CAMERA_POSITION, 0f, 4f, BGTileSettings.None, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/arena/7_arena_perspBuildings", CAMERA_POSITION, 0f, 4f, BGTileSettings.None, Vector2.Zero));

            this.Foregrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/arena/7_arena_streetFG", CAMERA_POSITION, 0f, 4f, BGTileSettings.None, Vector2.Zero));
            this.Foregrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/arena/7_arena_fg", CAMERA_POSITION, 0f, 4f, BGTileSettings.None, Vector2.Zero));
            #endregion
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            Game1.Camera.OverridePosition(CAMERA_POSITION, 7701, 1f, 1f);

            if (checkpointPhase == 0)
            {
                #region Players land, then the rival comes in
                checkpointTimer += elapsedTimeMilliseconds;
                if (checkpointTimer >= BOSS_ENTRY_DELAY)
                {
                    B_Rival rival = MIRIZOEntityEngine.MakeGenericEntity<B_Rival>(BOSS_START_POSITION, Vector2.Zero);
                    rival.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
                    MIRIZOBossEngine.GetInstance().RegisterBoss(rival);
                    // The last fight of the game ends with the KO effect.
                    MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                    if (!Game1.IsRivalInUse)
                    {
                        MIRIZOAudioEngine.PlaySound("Rival Laugh", BOSS_START_POSITION, 1f, -99f, false);
                    }

                    checkpointPhase++;
                    checkpointTimer = 0;
                }
                #endregion
            }
            else if (checkpointPhase == 1)
            {
                if (MIRIZOEntityEngine.FindAllActive<B_Rival>().Count <= 0)
                {
                    checkpointPhase++;
                    checkpointTimer = 0;
                }
            }
            else if (checkpointPhase == 2)
            {
                #region The rival's outro, until it has collapsed
                MIRIZOStyleEngine.Persist();
                bool isFinished = true;
                foreach (B_Rival_Outro outro in MIRIZOEntityEngine.FindAllActive<B_Rival_Outro>())
                {
                    if (!outro.IsFinished)
                    {
                        isFinished = false;
                    }
                }
                if (isFinished)
                {
                    checkpointPhase++;
                    checkpointTimer = 0;
                }
                #endregion
            }
            else if (checkpointPhase == 3)
            {
                #region Give the KO time to show
                MIRIZOStyleEngine.Persist();
                checkpointTimer += elapsedTimeMilliseconds;
                if (checkpointTimer >= KO_DISPLAY_TIME)
                {
                    // The last chapter: its clear is the game's.
                    GameState_Playing.GetInstance().SetMiniState(MiniGameState_LevelClear.GetInstance(6, true));
                    checkpointPhase++;
                    checkpointTimer = 0;
                }
                #endregion
            }
            else if (checkpointPhase == 4)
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
            else if (checkpointPhase == 5)
            {
                // The story's ending leads on to the credits; an arcade run goes to its results.
                if (GameState_Playing.IsArcadeMode)
                {
                    MIRIZOGameStateEngine.ChangeGameState(GameState_ArcadeClear.GetInstance(), Transition_Fade.GetInstance(null, 8));
                }
                else
                {
                    MIRIZOGameStateEngine.ChangeGameState(GameState_StoryClear.GetInstance(), Transition_Fade.GetInstance(null, 8));
                }
                checkpointPhase++;
            }

            base.Update(elapsedTimeMilliseconds);
        }
    }
}
