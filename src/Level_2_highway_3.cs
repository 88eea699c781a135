/*
 * Runs the stage's script as a state machine inside Update. Checkpoint picks the fight and
 * checkpointPhase the step within it; steps move on after a timer in checkpointTimer or once
 * FindAllActive finds no entity of a given boss type left. Every phase change in this file also
 * resets checkpointTimer to 0, so each timer counts from the start of its own step. Initialize
 * clears the stored intro references and picks the start point from the checkpoint before the base
 * class runs. The constructor builds the collision grid and registers the backgrounds and
 * foregrounds once.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    // -- LEVEL 2: HIGHWAY --

    /// <summary>
    /// Chapter 2, stage 3: the country road. The shield invader drops in (L25), then Valentine
    /// rides the traffic (L26) and returns for the fight against the semi core (L27). The
    /// chapter ends here: the level-clear screen, then the intermission in story or
    /// Level_3_airship_1 in arcade.
    /// </summary>
    public class Level_2_highway_3 : Level
    {
        // Backgrounds
        BackgroundEntity skyBG, treesBG, grassAndTreesBG, grassMG, roadBG;
        /// <summary>
        /// Foreground layers, added to Foregrounds rather than Backgrounds.
        /// </summary>
        BackgroundEntity lightRainFG, grassFG;

        // Bosses
        B_Coop_PI_Intro bossIntroPI;
        /// <summary>
        /// Set only in checkpoint 2 when neither that intro nor its boss is active; otherwise it
        /// stays null after Initialize.
        /// </summary>
        B_Coop_PII_Intro bossIntroPII;

        #region Layout constants
        /// <summary>
        /// ROAD_Y is the top row of the road; rows ROAD_Y to GRID_ROWS - 1 (22 to 27) are solid
        /// across the full width.
        /// </summary>
        const int ROAD_Y = 22;
        /// <summary>
        /// The grid is indexed [row, column], so GRID_ROWS is the first dimension and GRID_COLUMNS
        /// the second.
        /// </summary>
        const int GRID_ROWS = 28;
        const int GRID_COLUMNS = 48;
        /// <summary>
        /// The arena spans columns ROOM_MIN_X to ROOM_MAX_X, with a wall on each side.
        /// </summary>
        const int ROOM_MIN_X = 4;
        /// <summary>
        /// ROOM_MAX_X is also the first column of the right wall (44 to 47), so the open floor is
        /// columns 4 to 43.
        /// </summary>
        const int ROOM_MAX_X = 44;
        /// <summary>
        /// The camera's Y is 2.5 tiles below the road's top edge, less 720 units.
        /// </summary>
        float CAMERA_Y { get { return ROAD_Y * Game1.TileSize + 2.5f * Game1.TileSize - 720; } }
        /// <summary>
        /// The division is integer and comes before the multiply: (4 + 44) / 2 = 24 tiles. An odd
        /// sum would drop half a tile.
        /// </summary>
        float CAMERA_X { get { return (ROOM_MIN_X + ROOM_MAX_X) / 2 * Game1.TileSize; } }

        /// <summary>
        /// Valentine's back vehicle, at a quarter of the room, reaches 76 px past the room's left
        /// edge: the room begins three tiles in from the wall, so a player the vehicle pushes out
        /// still stands clear of the wall.
        /// </summary>
        int BOSS_ROOM_MIN_X { get { return (ROOM_MIN_X + 3) * Game1.TileSize; } }
        /// <summary>
        /// Pixel bounds handed to every intro's SetBossRoomDimensions; the right edge is the right
        /// wall's inner face.
        /// </summary>
        int BOSS_ROOM_MAX_X { get { return ROOM_MAX_X * Game1.TileSize; } }
        /// <summary>
        /// The top is two tiles below the grid's top, and the bottom is the road surface.
        /// </summary>
        int BOSS_ROOM_MIN_Y { get { return 2 * Game1.TileSize; } }
        int BOSS_ROOM_MAX_Y { get { return ROAD_Y * Game1.TileSize; } }
        #endregion

        /// <summary>
        /// Runs once per level object. Only startVector is set again by Initialize, so the
        /// collision and the background lists built here carry over to a restart.
        /// </summary>
        public Level_2_highway_3()
            : base()
        {
            this.musicTrack = "bgm_level2";
            this.levelZoom = 0.5f;
            // Column 12 (ROOM_MIN_X + 8), two rows above the road, converted to pixels by the
            // multiply.
            this.startVector = new Vector2(ROOM_MIN_X + 8, ROAD_Y - 2) * Game1.TileSize;
            // The highway has no tileset of its own; its collision is never drawn.
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/1_city_ext");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/2_highway_entities");
            this.soundType = LevelSoundType.Vehicles;
            // Only a starting value; Update sets levelInfo again on every frame for the current
            // checkpoint.
            this.levelInfo = LevelIdentifier.L25;

            #region Collision
            // The road and a wall at each side of the arena. The vehicles bring their own
            // blocking volumes.
            this.grid_Collision = new int[GRID_ROWS, GRID_COLUMNS];
            // Fills the road rows 22 to 27 across columns 0 to 47.
            fillCollision(0, ROAD_Y, GRID_COLUMNS - 1, GRID_ROWS - 1);
            // Left wall: columns 0 to 3, from the top row down to the row above the road.
            fillCollision(0, 0, ROOM_MIN_X - 1, ROAD_Y - 1);
            // Right wall: columns 44 to 47, over the same rows.
            fillCollision(ROOM_MAX_X, 0, GRID_COLUMNS - 1, ROAD_Y - 1);
            #endregion

            #region Background entity setup
            skyBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/country/2_country_skyBG", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(skyBG);
            treesBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/country/2_country_treesBG", new Vector2(0, 2 * Game1.TileSize), 0.9f, 4f, BGTileSettings.Horizontal, new Vector2(-6, 0));
            this.Backgrounds.Add(treesBG);
            grassAndTreesBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/country/2_country_grassAndTreesBG", new Vector2(0, 4 * Game1.TileSize), 0.8f, 4f, BGTileSettings.Horizontal, new Vector2(-16, 0));
            this.Backgrounds.Add(grassAndTreesBG);
            grassMG = new BackgroundEntity("Sprites/Backgrounds/2_highway/country/2_country_grassMG", new Vector2(0, (ROAD_Y - 4) * Game1.TileSize), 0.5f, 4f, BGTileSettings.Horizontal, new Vector2(-40, 0));
            // Only this layer gets a Depth override after construction.
            grassMG.Depth = new Vector2(0.5f, 0f);
            this.Backgrounds.Add(grassMG);
            roadBG = new BackgroundEntity("Sprites/Backgrounds/2_highway/country/2_country_road", new Vector2(0, (ROAD_Y + 1) * Game1.TileSize), 0f, 4f, BGTileSettings.Horizontal, new Vector2(-64, 0));
            this.Backgrounds.Add(roadBG);

            // Unlike every other layer here, the rain uses BGTileSettings.Both and a last vector
            // with a vertical component.
            lightRainFG = new BackgroundEntity("Sprites/Backgrounds/2_highway/country/2_country_lightRain", Vector2.Zero, 1f, 4f, BGTileSettings.Both, new Vector2(-24, 32));
            this.Foregrounds.Add(lightRainFG);
            grassFG = new BackgroundEntity("Sprites/Backgrounds/2_highway/country/2_country_grassFG", new Vector2(0, (ROAD_Y + 4) * Game1.TileSize), 0f, 4f, BGTileSettings.Horizontal, new Vector2(-96, 0));
            this.Foregrounds.Add(grassFG);
            #endregion
        }

        /// <summary>
        /// Sets the tiles from (minX, minY) to (maxX, maxY), both inclusive, as solid.
        /// </summary>
        void fillCollision(int minX, int minY, int maxX, int maxY)
        {
            // Both bounds are inclusive. If min is above max the loop does nothing. Any index
            // outside the grid throws IndexOutOfRangeException.
            for (int y = minY; y <= maxY; y++)
                for (int x = minX; x <= maxX; x++)
                    grid_Collision[y, x] = 1;
        }

        /// <summary>
        /// startVector is chosen before base.Initialize() is called.
        /// </summary>
        public override void Initialize()
        {
            // Each fight's intro is made when its checkpoint begins, so a restart makes it anew.
            bossIntroPI = null;
            // Clearing both references means checkpoint 2 has no bossIntroPII unless it creates
            // one itself.
            bossIntroPII = null;

            // From Valentine's fights on, a restart begins between her two vehicles.
            if (Checkpoint >= 1)
                this.startVector = new Vector2(18.5f, ROAD_Y - 2) * Game1.TileSize;
            else
                this.startVector = new Vector2(ROOM_MIN_X + 8, ROAD_Y - 2) * Game1.TileSize;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // The camera is pinned on every frame to the fixed arena centre, before the script
            // runs.
            Game1.Camera.OverridePosition(new Vector2(CAMERA_X, CAMERA_Y), 2301, 0.1f, 0.05f);

            // Checkpoints 0, 1 and 2 are the three fights; any value of 3 or more runs the
            // chapter-clear branch.
            switch (Checkpoint)
            {
                #region Shield invader
                case 0:
                    {
                        levelInfo = LevelIdentifier.L25;

                        if (checkpointPhase == 0)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            // Whichever comes first: 1600 ms, or the first frame with no
                            // game-state transition running.
                            if (checkpointTimer > 1600f || !MIRIZOGameStateEngine.InTransition)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            // A 500 ms pause after the opening step before the boss appears.
                            if (checkpointTimer >= 500f)
                            {
                                // It drops in from above the view, right of the players (the
                                // co-op fight has its own invader).
                                MIRIZOAudioEngine.PlayMusic("bgm_boss");
                                // X is 70% of the way across the boss room; Y is six tiles above
                                // BOSS_ROOM_MIN_Y, four tiles above the top of the grid.
                                Vector2 introPosition = new Vector2(MathHelper.Lerp(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, 0.7f), BOSS_ROOM_MIN_Y - 6 * Game1.TileSize);
                                // Both variants get the same boss-room bounds; only the type
                                // differs between co-op and single play.
                                if (Game1.IsCoop)
                                    MIRIZOEntityEngine.MakeGenericEntity<B_ShieldInvader_COOP_Intro>(introPosition, Vector2.Zero).SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
                                else
                                    MIRIZOEntityEngine.MakeGenericEntity<B_ShieldInvader_Intro>(introPosition, Vector2.Zero).SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            MIRIZOStyleEngine.Persist();
                            // Both intro types are checked, so the test works for whichever
                            // variant was made. The KO effect is readied on the first frame when
                            // neither is active.
                            if (MIRIZOEntityEngine.FindAllActive<B_ShieldInvader_Intro>().Count <= 0 && MIRIZOEntityEngine.FindAllActive<B_ShieldInvader_COOP_Intro>().Count <= 0)
                            {
                                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 3)
                        {
                            // Also checks both variants; the music stops when the last shield
                            // invader is gone.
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
                            // If no outro is active, ReachedCheckpoint runs on the first frame of
                            // this step.
                            if (MIRIZOEntityEngine.FindAllActive<B_ShieldInvader_Outro>().Count <= 0)
                                ReachedCheckpoint();
                        }
                        break;
                    }
                #endregion
                #region Valentine, on the traffic
                case 1:
                    {
                        levelInfo = LevelIdentifier.L26;
                        // Persist is called on every frame of this checkpoint, in every phase.
                        MIRIZOStyleEngine.Persist();

                        if (checkpointPhase == 0)
                        {
                            // The intro brings its two vehicles with it.
                            bossIntroPI = MIRIZOEntityEngine.MakeGenericEntity<B_Coop_PI_Intro>(Vector2.Zero, Vector2.Zero);
                            bossIntroPI.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
                            checkpointPhase++;
                            checkpointTimer = 0;
                        }
                        else if (checkpointPhase == 1)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            // The intro exists but stays idle for 1000 ms, until Activate is
                            // called.
                            if (checkpointTimer >= 1000f)
                            {
                                MIRIZOAudioEngine.PlayMusic("bgm_boss");
                                bossIntroPI.Activate();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            // The intro hands over to B_Coop_PI when it is done.
                            if (MIRIZOEntityEngine.FindAllActive<B_Coop_PI_Intro>().Count <= 0)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            // The music is not stopped here, so the boss track is still playing
                            // when checkpoint 2 starts it again.
                            if (MIRIZOEntityEngine.FindAllActive<B_Coop_PI>().Count <= 0)
                                ReachedCheckpoint();
                        }
                        break;
                    }
                #endregion
                #region Valentine and the semi core
                case 2:
                    {
                        levelInfo = LevelIdentifier.L27;
                        MIRIZOStyleEngine.Persist();

                        if (checkpointPhase == 0)
                        {
                            // Valentine goes on from where the first fight left her, over the
                            // vehicles still on the road; the intro brings new ones when there
                            // are none.
                            if (MIRIZOEntityEngine.FindAllActive<B_Coop_PII_Intro>().Count <= 0 && MIRIZOEntityEngine.FindAllActive<B_Coop_PII>().Count <= 0)
                            {
                                // The intro appears at 80% across the room and 45% of the way down
                                // it.
                                bossIntroPII = MIRIZOEntityEngine.MakeGenericEntity<B_Coop_PII_Intro>(new Vector2(MathHelper.Lerp(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, 0.8f), MathHelper.Lerp(BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y, 0.45f)), Vector2.Zero);
                                bossIntroPII.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);

                                List<WE_Coop_VehiclePlatform> vehicles = MIRIZOEntityEngine.FindAllActive<WE_Coop_VehiclePlatform>();
                                // Sorted by centre X, largest first, so the rightmost vehicle
                                // becomes the front one. For example, centres 1200, 500 and 900
                                // sort to 1200, 900, 500: the front gets 1200, the back gets 900,
                                // and 500 is not assigned.
                                vehicles.Sort((a, b) => b.Center.X.CompareTo(a.Center.X));
                                // With no vehicles on the road neither side is assigned; with only
                                // one, only the front is.
                                if (vehicles.Count > 0)
                                    bossIntroPII.AssignVehicle_Front(vehicles[0], bossIntroPII.FrontVehicle_TargetX);
                                if (vehicles.Count > 1)
                                    bossIntroPII.AssignVehicle_Back(vehicles[1], bossIntroPII.BackVehicle_TargetX);

                                // Of the intros in this file, only this one is registered with the
                                // boss engine here.
                                MIRIZOBossEngine.GetInstance().RegisterBoss(bossIntroPII);
                            }
                            MIRIZOAudioEngine.PlayMusic("bgm_boss");
                            checkpointPhase++;
                            checkpointTimer = 0;
                        }
                        else if (checkpointPhase == 1)
                        {
                            // The intro hands over to B_Coop_PII when it is done.
                            if (MIRIZOEntityEngine.FindAllActive<B_Coop_PII_Intro>().Count <= 0)
                            {
                                // This runs on the first frame when no intro is left, whether this
                                // checkpoint made it or found it already running.
                                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            // The music stops once the last B_Coop_PII is gone; the outro then
                            // plays without music.
                            if (MIRIZOEntityEngine.FindAllActive<B_Coop_PII>().Count <= 0)
                            {
                                MIRIZOAudioEngine.PlayMusic(null);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            // As in checkpoint 0, this passes at once if no outro is active.
                            if (MIRIZOEntityEngine.FindAllActive<B_Coop_PII_Outro>().Count <= 0)
                                ReachedCheckpoint();
                        }
                        break;
                    }
                #endregion
                #region Chapter clear
                default:
                    {
                        // Persist keeps being called while the clear screen shows and after the
                        // next state is entered.
                        MIRIZOStyleEngine.Persist();

                        if (checkpointPhase == 0)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            // A 2000 ms pause before the level-clear mini state is set.
                            if (checkpointTimer >= 2000f)
                            {
                                GameState_Playing.GetInstance().SetMiniState(MiniGameState_LevelClear.GetInstance(1, false));
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            // Gives the clear screen time to go away.
                            checkpointTimer += elapsedTimeMilliseconds;
                            // Another 500 ms passes before the next chapter is chosen.
                            if (checkpointTimer >= 500f)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            // In arcade mode the next chapter starts straight away; otherwise the
                            // intermission is shown.
                            if (GameState_Playing.IsArcadeMode)
                            {
                                // The stats engine is alerted before the next level is entered.
                                MIRIZOStatsEngine.Alert_ArcadeMode_BeginLevel();
                                GameState_Playing.GetInstance().EnterLevel<Level_3_airship_1>();
                            }
                            else
                            {
                                // In story mode the game state changes to the intermission with an
                                // instant transition.
                                MIRIZOGameStateEngine.ChangeGameState(GameState_Intermission.GetInstance(1), Transition_Instant.GetInstance());
                            }
                            // Moves the phase to 3, for which the branch has no step, so the level
                            // is entered, or the state changed, only once.
                            checkpointPhase++;
                            checkpointTimer = 0;
                        }
                        break;
                    }
                #endregion
            }

            // The base update runs after the script on every frame, whatever the checkpoint.
            base.Update(elapsedTimeMilliseconds);
        }
    }
}
