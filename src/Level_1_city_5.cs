/*
 * Builds a stage from a rooftop block and a street 32 tiles lower, then runs it by checkpoint
 * number and by a phase counter inside each checkpoint. The constructor fills the collision grid
 * and the background layers once. Initialize places the van and the wreck, resets the skywalk,
 * spawns the rooftop enemies only on a fresh start, and picks the start position for the current
 * checkpoint. Update locks the camera per checkpoint and steps through the phases in order: the
 * boss intro, the fight, the outro that places the wreck, the wreck's explosion, and the walk into
 * the exit tunnel. From the fight until the wreck has blown, players who are down in the street
 * are held inside the boss room.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Chapter 1, stage 5: from the rooftops down to the street. The blast jumper crashes
    /// through the skywalk into the street below and the fight starts when the players drop down
    /// to it. Its burning wreck blows up behind them, and the tunnel on the right leads into
    /// Level_1_city_6.
    /// </summary>
    public class Level_1_city_5 : Level
    {
        /// <summary>
        /// Shared with the boss intro through AssignSkywalk. Initialize resets it each time, and
        /// from checkpoint 2 on it is set straight to its final position.
        /// </summary>
        BE_1_DestructibleSkywalk be_skywalk;
        /// <summary>
        /// Placed where the outro ends at the close of checkpoint 1, triggered and blown in the
        /// next checkpoint, then initialized again.
        /// </summary>
        BE_1_BlastJumper be_blastJumperWreck;
        BE_1_Van be_van;
        WE_GoSign goSign;

        /// <summary>
        /// The facing of the outro, kept for the wreck that takes its place.
        /// </summary>
        bool outroFacingRight;

        #region Layout constants
        /// <summary>
        /// The roof the stage starts on, and the street below it.
        /// </summary>
        const int ROOF_Y = 30;
        /// <summary>
        /// The building's solid block ends at column 38, past BOSS_TRIGGER_X, so the boss
        /// checkpoint is reached while the players are still on the roof.
        /// </summary>
        const int ROOF_MAX_X = 38;
        const int FLOOR_Y = 62;
        /// <summary>
        /// Reaching the roof's edge brings the boss in.
        /// </summary>
        const int BOSS_TRIGGER_X = 32;
        /// <summary>
        /// The room spans columns 42 to 82. Its centre column, (42 + 82) / 2 = 62, places the
        /// skywalk and also limits the camera.
        /// </summary>
        const int BOSS_ROOM_MIN_X = 42;
        const int BOSS_ROOM_MAX_X = 82;
        /// <summary>
        /// The room's top row is 62 - 16 = 46. keepInBossRoom only holds players whose centre is
        /// below that row.
        /// </summary>
        const int BOSS_ROOM_HEIGHT = 16;
        const int SKYWALK_Y = 48;
        /// <summary>
        /// Both players' centres must pass column 112 to leave. The go sign stands 4 columns before
        /// it and the tunnel art 4 columns after.
        /// </summary>
        const int EXIT_X = 112;
        #endregion

        public Level_1_city_5()
            : base()
        {
            this.musicTrack = "bgm_level1";
            this.levelZoom = 0.5f;
            this.startVector = new Vector2(4, ROOF_Y - 2) * Game1.TileSize;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/1_city_ext");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/1_city_entities");
            this.soundType = LevelSoundType.Generic;
            this.levelInfo = LevelIdentifier.L17;

            #region Collision
            // 66 rows by 120 columns: the building whose roof the players start on, and the
            // street 32 tiles below it.
            this.grid_Collision = new int[66, 120];
            // The street: rows 62 to 65 across all 120 columns.
            fillCollision(0, FLOOR_Y, 119, 65);
            // The building: columns 0 to 38 from the roof row down to the bottom of the grid,
            // overlapping the street rows.
            fillCollision(0, ROOF_Y, ROOF_MAX_X, 65);
            // A two-column wall above the roof, rows 0 to 29, closes off the left edge.
            fillCollision(0, 0, 1, ROOF_Y - 1);
            #endregion

            #region Background entity setup
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_sunriseBG", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_cloudsBG", new Vector2(0, -4 * Game1.TileSize), 0.9f, 4f, BGTileSettings.Horizontal, new Vector2(-2, 0)));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/blastJumper/1_city_blastJumper_buildings", new Vector2(0, 2 * Game1.TileSize), 0.7f, 4f, BGTileSettings.Horizontal, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/blastJumper/1_city_blastJumper_street", new Vector2(0, (FLOOR_Y - 4) * Game1.TileSize), 0f, 4f, BGTileSettings.Horizontal, Vector2.Zero));

            // Centred over the boss room at tile (62, 48) and then scaled to pixels.
            be_skywalk = new BE_1_DestructibleSkywalk(new Vector2((BOSS_ROOM_MIN_X + BOSS_ROOM_MAX_X) / 2, SKYWALK_Y) * Game1.TileSize);
            this.Backgrounds.Add(be_skywalk);

            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/blastJumper/1_city_blastJumper_car", new Vector2(50, FLOOR_Y - 1) * Game1.TileSize, 0f, 4f, BGTileSettings.None, Vector2.Zero));
            be_van = new BE_1_Van();
            this.Backgrounds.Add(be_van);

            be_blastJumperWreck = new BE_1_BlastJumper();
            this.Backgrounds.Add(be_blastJumperWreck);

            // The tunnel mouth at the end of the street, its front drawn over the players.
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/blastJumper/1_city_blastJumper_tunnelBG", new Vector2(EXIT_X + 4, FLOOR_Y - 5) * Game1.TileSize, 0f, 4f, BGTileSettings.None, Vector2.Zero));
            this.Foregrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/blastJumper/1_city_blastJumper_tunnelFG", new Vector2(EXIT_X + 4, FLOOR_Y - 5) * Game1.TileSize, 0f, 4f, BGTileSettings.None, Vector2.Zero));
            #endregion
        }

        /// <summary>
        /// Marks the tiles from (minX, minY) to (maxX, maxY), both inclusive, as solid.
        /// </summary>
        void fillCollision(int minX, int minY, int maxX, int maxY)
        {
            for (int y = minY; y <= maxY; y++)
                for (int x = minX; x <= maxX; x++)
                    grid_Collision[y, x] = 1;
        }

        /// <summary>
        /// Boss room bounds in pixels. For example, MinY is (62 - 16) tiles, so the room reaches 16
        /// rows up from the floor.
        /// </summary>
        int BossRoom_MinX { get { return BOSS_ROOM_MIN_X * Game1.TileSize; } }
        int BossRoom_MaxX { get { return BOSS_ROOM_MAX_X * Game1.TileSize; } }
        int BossRoom_MinY { get { return (FLOOR_Y - BOSS_ROOM_HEIGHT) * Game1.TileSize; } }
        int BossRoom_MaxY { get { return FLOOR_Y * Game1.TileSize; } }

        public override void Initialize()
        {
            be_van.Initialize();
            // Set after Initialize, at column 96, three rows above the floor, between the boss
            // room and the exit.
            be_van.CenterActual = new Vector2(96, FLOOR_Y - 3) * Game1.TileSize;
            be_blastJumperWreck.Initialize();

            // The skywalk stands until the boss comes through it.
            be_skywalk.Reset();
            // From checkpoint 2 the boss has already come through, so the skywalk starts broken.
            if (Checkpoint >= 2)
                be_skywalk.AssumeFinalPosition();

            // Made at column 108, row 55, and kept inactive until the wreck has blown in the last
            // checkpoint.
            goSign = MIRIZOEntityEngine.MakeGenericEntity<WE_GoSign>(new Vector2(EXIT_X - 4, FLOOR_Y - 7) * Game1.TileSize, Vector2.Zero);
            goSign.Active = false;

            // Only a fresh start spawns the three rooftop enemies; restarts at later checkpoints
            // skip them. Each restart also replaces the constructor's start position.
            if (Checkpoint == 0)
            {
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Grunt>(new Vector2(14 * Game1.TileSize, ROOF_Y * Game1.TileSize - 96), Vector2.Zero).RefreshHealth();
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Jetpack>(new Vector2(22 * Game1.TileSize, (ROOF_Y - 6) * Game1.TileSize), Vector2.Zero).RefreshHealth();
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Grunt>(new Vector2(26 * Game1.TileSize, ROOF_Y * Game1.TileSize - 96), Vector2.Zero).RefreshHealth();
                this.startVector = new Vector2(4, ROOF_Y - 2) * Game1.TileSize;
            }
            else if (Checkpoint == 1)
                this.startVector = new Vector2(BOSS_TRIGGER_X - 4, ROOF_Y - 2) * Game1.TileSize;
            else
                this.startVector = new Vector2(BOSS_ROOM_MIN_X + 4, FLOOR_Y - 2) * Game1.TileSize;

            // Called last, after the start position for the checkpoint has been chosen.
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // On the roof the camera stays on the roof's height; below it, on the street's.
            float cameraY = Game1.CameraTarget.Y < (ROOF_Y + 2) * Game1.TileSize ? (ROOF_Y - 7) * Game1.TileSize : (FLOOR_Y - 8) * Game1.TileSize;

            // Checkpoint 0 is the roof, 1 is the boss fight, and any higher value is the
            // aftermath. Each checkpoint steps checkpointPhase forward and clears checkpointTimer
            // as it advances.
            switch (Checkpoint)
            {
                #region The rooftop
                case 0:
                    {
                        // The camera X follows the target but is clamped between column 20 and the
                        // room's centre column 62. A target at column 70 puts the camera at column
                        // 62.
                        Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X, 20 * Game1.TileSize, (BOSS_ROOM_MIN_X + BOSS_ROOM_MAX_X) / 2 * Game1.TileSize), cameraY), 1501, 0.1f, 0.05f);

                        // Only player one's position is checked to end the rooftop.
                        if (Game1.Player.Center.X >= BOSS_TRIGGER_X * Game1.TileSize)
                            ReachedCheckpoint();
                        break;
                    }
                #endregion
                #region Boss: blast jumper
                case 1:
                    {
                        Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X, 20 * Game1.TileSize, (BOSS_ROOM_MIN_X + BOSS_ROOM_MAX_X) / 2 * Game1.TileSize), cameraY), 1502, 0.1f, 0.05f);
                        // Called every frame, but it only moves players below row 46, so anyone
                        // still on the roof stays free.
                        keepPlayersInBossRoom();

                        // Phase 0 runs for a single frame. It stops the music, makes the intro and
                        // advances.
                        if (checkpointPhase == 0)
                        {
                            MIRIZOAudioEngine.PlayMusic(null);

                            // The intro places itself above the view and falls through the
                            // skywalk to the street.
                            B_BlastJumper_Intro bossIntro = MIRIZOEntityEngine.MakeGenericEntity<B_BlastJumper_Intro>(new Vector2((BossRoom_MinX + BossRoom_MaxX) / 2, -9999), Vector2.Zero);
                            // The intro gets the room bounds in pixels and the skywalk it breaks.
                            bossIntro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                            bossIntro.AssignSkywalk(be_skywalk);
                            checkpointPhase++;
                            checkpointTimer = 0;
                        }
                        else if (checkpointPhase == 1)
                        {
                            // The fight begins once player one has dropped into the street.
                            if (MIRIZOEntityEngine.FindAllActive<B_BlastJumper_Intro>().Count <= 0)
                            {
                                // Reached once no B_BlastJumper_Intro is active; the boss music
                                // starts with the fight.
                                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                                MIRIZOAudioEngine.PlayMusic("bgm_boss");
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            // The fight ends when no B_BlastJumper is active.
                            if (MIRIZOEntityEngine.FindAllActive<B_BlastJumper>().Count <= 0)
                            {
                                MIRIZOAudioEngine.PlayMusic(null);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            // Persist is called every frame of this phase and of the first two
                            // phases of the next checkpoint.
                            MIRIZOStyleEngine.Persist();
                            // The facing is recorded on each frame the outro is active, so the
                            // wreck takes the outro's last facing.
                            if (MIRIZOEntityEngine.FindAllActive<B_BlastJumper_Outro>().Count > 0)
                                outroFacingRight = MIRIZOEntityEngine.FindAllActive<B_BlastJumper_Outro>()[0].IsFacingRight;
                            else
                            {
                                // The outro ends in an explosion 160 px over the floor at 80% of
                                // the room; the burning wreck is left there.
                                be_blastJumperWreck.CenterActual = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f), BossRoom_MaxY - 160);
                                // The X is Lerp(42, 82, 0.8) tiles = 74 tiles, and the Y is 160 px
                                // above the floor.
                                be_blastJumperWreck.IsFacingRight = outroFacingRight;
                                ReachedCheckpoint();
                            }
                        }
                        break;
                    }
                #endregion
                #region The wreck blows, on to the tunnel
                default:
                    {
                        // After the fight the camera may travel from the room's centre, column 62,
                        // to the exit, column 112.
                        Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X, (BOSS_ROOM_MIN_X + BOSS_ROOM_MAX_X) / 2 * Game1.TileSize, EXIT_X * Game1.TileSize), cameraY), 1503, 0.1f, 0.05f);

                        if (checkpointPhase == 0)
                        {
                            MIRIZOStyleEngine.Persist();
                            keepPlayersInBossRoom();

                            // A restart after the fight has no wreck left to blow.
                            checkpointTimer += elapsedTimeMilliseconds;
                            // A wreck with negative X is treated as not placed. The phase jumps to
                            // 2, skipping the trigger and the blast. The timer is not cleared, but
                            // phase 2 doesn't read it.
                            if (be_blastJumperWreck.CenterActual.X < 0)
                                checkpointPhase = 2;
                            else if (checkpointTimer >= 1500f)
                            {
                                // Triggered 1500 ms into phase 0.
                                be_blastJumperWreck.Trigger();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            MIRIZOStyleEngine.Persist();
                            keepPlayersInBossRoom();

                            // Polled each frame until the wreck reports it is ready.
                            if (be_blastJumperWreck.ReadyToExplode)
                            {
                                GameState_Playing.GetInstance().FlashScreen();
                                Game1.Camera.Shake(128, 0.95f);
                                Boss.MakeParticle_FinalExplosion(be_blastJumperWreck.CenterActual, false, 256);
                                // The wreck is initialized again once its explosion has been made.
                                be_blastJumperWreck.Initialize();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            // Runs once: the level music comes back and the go sign appears.
                            // Players are no longer held in the room from this phase on.
                            MIRIZOAudioEngine.PlayMusic(MusicTrack);
                            goSign.Active = true;
                            checkpointPhase++;
                        }
                        else if (checkpointPhase == 3)
                        {
                            // In co-op, both players must be past the exit column.
                            if (Game1.Player.Center.X >= EXIT_X * Game1.TileSize && (!Game1.IsCoop || Game1.PlayerTwo.Center.X >= EXIT_X * Game1.TileSize))
                            {
                                GameState_Playing.GetInstance().EnterLevel<Level_1_city_6>();
                                // Advancing the phase keeps EnterLevel from being called again on
                                // later frames.
                                checkpointPhase++;
                            }
                        }
                        break;
                    }
                #endregion
            }

            // Runs every frame after the checkpoint logic, whatever the checkpoint.
            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Once down in the street the players are held inside the boss room.
        /// </summary>
        void keepPlayersInBossRoom()
        {
            // Player one is always held; player two only in co-op.
            keepInBossRoom(Game1.Player);
            if (Game1.IsCoop)
                keepInBossRoom(Game1.PlayerTwo);
        }

        void keepInBossRoom(Player player)
        {
            // Only the X is clamped, at the player's own height. A player at column 90, row 60 is
            // moved to column 82, row 60.
            if (player.Center.Y > BossRoom_MinY)
                player.Teleport(new Vector2(MathHelper.Clamp(player.Center.X, BossRoom_MinX, BossRoom_MaxX), player.Center.Y));
        }
    }
}
