/*
 * Runs one stage as a scripted broadcast followed by free play: the constructor fills the
 * collision grid and stacks the background layers, and Initialize sets the fireworks, the two
 * search lights and the television from Checkpoint. Update then branches on Checkpoint. At zero it
 * holds the players in a cutscene and steps checkpointPhase through three timed television states,
 * ending with ReachedCheckpoint. Otherwise, while checkpointPhase is zero, it waits for the
 * players to cross the exit column and then enters Level_7_final_2. The camera clamp and
 * fillCollision both depend on the grid size constants.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Chapter 7, stage 1 (L71): the players watch the rival's broadcast on the apartment's
    /// television, then leave by the window and run the rooftops under the fireworks and search
    /// lights to the tower of Level_7_final_2.
    /// </summary>
    public class Level_7_final_1 : Level
    {
        #region Layout constants

        /// <summary>
        /// grid_Collision is indexed [row, column], so these sizes bound every fillCollision call;
        /// the last usable row is 39 and the last column is 149.
        /// </summary>
        int GRID_WIDTH { get { return 150; } }
        int GRID_HEIGHT { get { return 40; } }

        /// <summary>
        /// The apartment: floor row, ceiling row, and the window column it is left by.
        /// </summary>
        int APARTMENT_FLOOR_Y { get { return 30; } }
        int APARTMENT_CEILING_Y { get { return 21; } }
        /// <summary>
        /// The ceiling fill stops at this column, so rows 0 to 21 are solid from column 2 to 26 and
        /// open to the right of it.
        /// </summary>
        int APARTMENT_WINDOW_X { get { return 26; } }

        /// <summary>
        /// Once player one is past this column the stage is done.
        /// </summary>
        int EXIT_X { get { return 142; } }

        /// <summary>
        /// The broadcast: static, then the rival's message, then the set turns off.
        /// </summary>
        int TV_STATIC_TIME { get { return 1000; } }
        /// <summary>
        /// All three are milliseconds compared against checkpointTimer, so the whole broadcast runs
        /// 1000 + 3500 + 800 = 5300 ms.
        /// </summary>
        int TV_BROADCAST_TIME { get { return 3500; } }
        int TV_TURN_OFF_TIME { get { return 800; } }

        #endregion

        /// <summary>
        /// These are created in the constructor and set up again in Initialize, so a restart reuses
        /// the same objects.
        /// </summary>
        BE_7_TelevisionBG be_television;
        BE_7_FireworksManager fireworksManager;
        BE_7_SearchLight be_searchLightL, be_searchLightR;

        public Level_7_final_1()
            : base()
        {
            this.musicTrack = "bgm_level7";
            this.levelZoom = 0.5f;
            this.levelInfo = LevelIdentifier.L71;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/7_final");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/7_final_entities");
            // Tile (12, 28) sits two rows above the apartment floor at row 30, converted to pixels
            // by TileSize.
            this.startVector = new Vector2(12, APARTMENT_FLOOR_Y - 2) * Game1.TileSize;
            this.soundType = LevelSoundType.Generic;

            #region Collision
            // The apartment on the left, then the rooftops, each a block down to the bottom row.
            this.grid_Collision = new int[GRID_HEIGHT, GRID_WIDTH];
            // Bounds are inclusive, so this fills columns 0 and 1 from row 0 to row 39 as the left
            // wall.
            fillCollision(0, 0, 1, GRID_HEIGHT - 1, 1);
            fillCollision(2, 0, APARTMENT_WINDOW_X, APARTMENT_CEILING_Y, 1);
            // The apartment floor runs on to column 50 and serves as the first rooftop. The
            // rooftops that follow have tops at rows 26, 30, 26 and 28, so the players climb up
            // and drop down as they go.
            fillCollision(2, APARTMENT_FLOOR_Y, 50, GRID_HEIGHT - 1, 1);
            fillCollision(51, 26, 70, GRID_HEIGHT - 1, 1);
            fillCollision(71, 30, 90, GRID_HEIGHT - 1, 1);
            fillCollision(91, 26, 112, GRID_HEIGHT - 1, 1);
            fillCollision(113, 28, GRID_WIDTH - 1, GRID_HEIGHT - 1, 1);
            #endregion

            #region Background entity setup
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/7_final_nightSkyBG", Vector2.Zero, 1f, 4f, BGTileSettings.Horizontal, Vector2.Zero));

            fireworksManager = new BE_7_FireworksManager(new Vector2(75, 10) * Game1.TileSize);
            this.Backgrounds.Add(fireworksManager);

            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/7_final_buildingsFarBG", Vector2.Zero, 0.9f, 4f, BGTileSettings.Horizontal, Vector2.Zero));

            be_searchLightL = new BE_7_SearchLight(new Vector2(60, 34) * Game1.TileSize, 4f);
            this.Backgrounds.Add(be_searchLightL);
            be_searchLightR = new BE_7_SearchLight(new Vector2(120, 34) * Game1.TileSize, 4f);
            this.Backgrounds.Add(be_searchLightR);

            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/7_final_buildingsMidBG", Vector2.Zero, 0.75f, 4f, BGTileSettings.Horizontal, Vector2.Zero));

            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/apartment/7_apartmentBG", new Vector2(14, 25.5f) * Game1.TileSize, 0f, 4f, BGTileSettings.None, Vector2.Zero));
            be_television = new BE_7_TelevisionBG(new Vector2(18, APARTMENT_FLOOR_Y - 4) * Game1.TileSize);
            this.Backgrounds.Add(be_television);

            this.Foregrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/apartment/7_apartmentFG", new Vector2(14, 25.5f) * Game1.TileSize, 0f, 4f, BGTileSettings.None, Vector2.Zero));
            #endregion
        }

        public override void Initialize()
        {
            fireworksManager.Initialize();
            // The right light gets the left light's angles negated, so the two beams mirror each
            // other.
            be_searchLightL.SetRotation(-30, 40);
            be_searchLightR.SetRotation(30, -40);

            // The broadcast plays once; a restart after it finds the set off.
            be_television.SetAnimation(Checkpoint == 0 ? BE_7_TelevisionBG.TVAnimation.Static : BE_7_TelevisionBG.TVAnimation.Off);

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            followCamera();

            if (Checkpoint == 0)
            {
                #region The broadcast
                // This is set again on every frame of the broadcast, so the players stay held
                // until the checkpoint is reached.
                Game1.Player.MarkAs_InCutscene(true);
                if (Game1.IsCoop) { Game1.PlayerTwo.MarkAs_InCutscene(true); }

                // The timer is reset to zero at each phase change, so each threshold measures time
                // spent in the current phase only.
                checkpointTimer += elapsedTimeMilliseconds;
                if (checkpointPhase == 0)
                {
                    be_television.SetAnimation(BE_7_TelevisionBG.TVAnimation.Static);
                    if (checkpointTimer >= TV_STATIC_TIME)
                    {
                        // The laugh plays only when IsRivalInUse is false.
                        if (!Game1.IsRivalInUse)
                        {
                            MIRIZOAudioEngine.PlaySound("Rival Laugh", be_television.CenterFinal, 1f, -99f, false);
                        }
                        checkpointPhase++;
                        checkpointTimer = 0;
                    }
                }
                else if (checkpointPhase == 1)
                {
                    be_television.SetAnimation(BE_7_TelevisionBG.TVAnimation.RivalTalking);
                    if (checkpointTimer >= TV_BROADCAST_TIME)
                    {
                        checkpointPhase++;
                        checkpointTimer = 0;
                    }
                }
                else
                {
                    be_television.SetAnimation(BE_7_TelevisionBG.TVAnimation.TurnOff);
                    // The timer is not reset here. Once TurnOff has lasted 800 ms, the set is
                    // switched to Off and the checkpoint is reached.
                    if (checkpointTimer >= TV_TURN_OFF_TIME)
                    {
                        be_television.SetAnimation(BE_7_TelevisionBG.TVAnimation.Off);
                        ReachedCheckpoint();
                    }
                }
                #endregion
            }
            else if (checkpointPhase == 0)
            {
                #region The rooftops
                MIRIZOStyleEngine.Persist();

                // Player one must pass pixel 142 × TileSize. In co-op, player two only has to be
                // past column 134, eight columns behind.
                if (Game1.Player.Center.X > EXIT_X * Game1.TileSize &&
                    (!Game1.IsCoop || Game1.PlayerTwo.Center.X > (EXIT_X - 8) * Game1.TileSize))
                {
                    GameState_Playing.GetInstance().EnterLevel<Level_7_final_2>();
                    // Raising the phase makes the rooftop branch false afterwards, so EnterLevel
                    // is called only once.
                    checkpointPhase++;
                }
                #endregion
            }

            // The base update runs after the script, on every branch.
            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Follows the players, with the view kept inside the grid.
        /// </summary>
        private void followCamera()
        {
            // The camera centre is clamped to columns 20 to 130 and rows 12 to 28, so the view
            // never shows past the grid's edges.
            Game1.Camera.OverridePosition(new Vector2(
                MathHelper.Clamp(Game1.CameraTarget.X, 20 * Game1.TileSize, (GRID_WIDTH - 20) * Game1.TileSize),
                MathHelper.Clamp(Game1.CameraTarget.Y, 12 * Game1.TileSize, (GRID_HEIGHT - 12) * Game1.TileSize)),
                7100, 0.1f, 0.1f);
        }

        /// <summary>
        /// Both bounds are inclusive and there is no range check, so a coordinate outside the grid
        /// throws IndexOutOfRangeException.
        /// </summary>
        private void fillCollision(int minX, int minY, int maxX, int maxY, int tile)
        {
            for (int y = minY; y <= maxY; y++)
                for (int x = minX; x <= maxX; x++)
                    grid_Collision[y, x] = tile;
        }
    }
}
