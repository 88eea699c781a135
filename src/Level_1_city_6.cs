/*
 * Runs the road-tunnel stage as a per-frame script keyed on Checkpoint, with checkpointPhase and
 * checkpointTimer tracking steps inside each checkpoint. The constructor builds the collision grid
 * and the parallax layers, including the background core that Update later flies in. Initialize
 * places that core, the opening invaders and the start position for the current checkpoint. Update
 * first follows the players up the tunnel, then locks the camera on the boss room, brings the core
 * in and spawns B_MirrorCoreII. After the boss and its outro are gone, it shows the clear screen
 * and leaves the level.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Chapter 1, stage 6: the road tunnel. The mirror core flies up the tunnel behind the
    /// traffic, comes out of the background and is fought between the tunnel's floor and ceiling.
    /// Its fall ends the chapter: the level-clear screen, then the intermission in story mode or
    /// the next chapter's first stage in arcade mode.
    /// </summary>
    public class Level_1_city_6 : Level
    {
        /// <summary>
        /// The same object sits in Backgrounds and is moved directly by Update; it is reset on
        /// every Initialize and again at the moment the real boss spawns.
        /// </summary>
        BE_1_MirrorCore be_mirrorCore;

        #region Layout constants
        /// <summary>
        /// Tile rows: row 20 downward is road and rows 0 to 7 are ceiling, which leaves rows 8 to
        /// 19 open.
        /// </summary>
        const int FLOOR_Y = 20;
        const int CEILING_Y = 7;
        /// <summary>
        /// The players past BOSS_TRIGGER_X start the fight in the room between these columns.
        /// </summary>
        const int BOSS_TRIGGER_X = 44;
        const int BOSS_ROOM_MIN_X = 40;
        /// <summary>
        /// Column 80 is also where the solid right wall begins, so the room's right edge is a real
        /// wall.
        /// </summary>
        const int BOSS_ROOM_MAX_X = 80;
        #endregion

        public Level_1_city_6()
            : base()
        {
            this.musicTrack = "bgm_level1";
            this.levelZoom = 0.5f;
            // Column 4, two rows above the road, which is row 18.
            this.startVector = new Vector2(4, FLOOR_Y - 2) * Game1.TileSize;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/1_city_ext");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/1_city_entities");
            this.soundType = LevelSoundType.Vehicles;
            this.levelInfo = LevelIdentifier.L18;

            #region Collision
            // 26 rows by 88 columns: the tunnel's road and ceiling, closed at both ends.
            this.grid_Collision = new int[26, 88];
            // Road: rows 20 to 25 across every column.
            fillCollision(0, FLOOR_Y, 87, 25);
            fillCollision(0, 0, 87, CEILING_Y);
            // Left end wall, columns 0 and 1.
            fillCollision(0, 0, 1, 25);
            // Right end wall from the boss room's edge: columns 80 to 87.
            fillCollision(BOSS_ROOM_MAX_X, 0, 87, 25);
            #endregion

            #region Background entity setup
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/mirrorCore/1_city_mirrorCore_background", Vector2.Zero, 1f, 4f, BGTileSettings.Horizontal, Vector2.Zero));
            // Traffic streams past on the far side of the divider.
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/mirrorCore/1_city_mirrorCore_vehiclesTEMP", new Vector2(0, 2 * Game1.TileSize), 0.6f, 4f, BGTileSettings.Horizontal, new Vector2(-24, 0)));

            // Placed relative to the view, like the far layers.
            be_mirrorCore = new BE_1_MirrorCore();
            be_mirrorCore.Depth = new Vector2(1f);
            this.Backgrounds.Add(be_mirrorCore);

            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/mirrorCore/1_city_mirrorCore_dividerMG", new Vector2(0, 4 * Game1.TileSize), 0.3f, 4f, BGTileSettings.Horizontal, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/mirrorCore/1_city_mirrorCore_ceiling", new Vector2(0, CEILING_Y * Game1.TileSize), 0f, 4f, BGTileSettings.Horizontal, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/1_city/mirrorCore/1_city_mirrorCore_street", new Vector2(0, FLOOR_Y * Game1.TileSize), 0f, 4f, BGTileSettings.Horizontal, Vector2.Zero));
            #endregion
        }

        /// <summary>
        /// Marks the tiles from (minX, minY) to (maxX, maxY), both inclusive, as solid.
        /// </summary>
        void fillCollision(int minX, int minY, int maxX, int maxY)
        {
            // There is no bounds check, so any coordinate outside the 26-by-88 grid throws
            // IndexOutOfRangeException; the grid is indexed [row, column].
            for (int y = minY; y <= maxY; y++)
                for (int x = minX; x <= maxX; x++)
                    grid_Collision[y, x] = 1;
        }

        /// <summary>
        /// Pixel bounds of the fight. In tiles, x runs from 40 to 80 and y from 8, the first open
        /// row under the ceiling, to 20, the top of the road.
        /// </summary>
        int BossRoom_MinX { get { return BOSS_ROOM_MIN_X * Game1.TileSize; } }
        int BossRoom_MaxX { get { return BOSS_ROOM_MAX_X * Game1.TileSize; } }
        int BossRoom_MinY { get { return (CEILING_Y + 1) * Game1.TileSize; } }
        int BossRoom_MaxY { get { return FLOOR_Y * Game1.TileSize; } }
        /// <summary>
        /// Where the core idles in the fight (see B_MirrorCoreII's idle position).
        /// </summary>
        Vector2 bossIdlePosition { get { return new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.9f), (BossRoom_MinY + BossRoom_MaxY) / 2); } }

        public override void Initialize()
        {
            be_mirrorCore.Initialize();

            // A fresh start places three invaders 96 px above the road at columns 18, 28 and 34. A
            // restart from the boss checkpoint begins at the trigger column instead.
            if (Checkpoint == 0)
            {
                float floor = FLOOR_Y * Game1.TileSize;
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Grunt>(new Vector2(18 * Game1.TileSize, floor - 96), Vector2.Zero).RefreshHealth();
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Shield>(new Vector2(28 * Game1.TileSize, floor - 96), Vector2.Zero).RefreshHealth();
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Grunt>(new Vector2(34 * Game1.TileSize, floor - 96), Vector2.Zero).RefreshHealth();
                // This is set again because the else branch below may have moved startVector on an
                // earlier Initialize.
                this.startVector = new Vector2(4, FLOOR_Y - 2) * Game1.TileSize;
            }
            else
                this.startVector = new Vector2(BOSS_TRIGGER_X, FLOOR_Y - 2) * Game1.TileSize;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // The camera stays halfway between the ceiling row and the road row: (20 + 7) / 2 =
            // 13.5 tiles.
            float cameraY = (FLOOR_Y + CEILING_Y) / 2f * Game1.TileSize;
            // In tiles: (40 + 80) / 2 = 60.
            float bossRoomCenterX = (BossRoom_MinX + BossRoom_MaxX) / 2f;

            switch (Checkpoint)
            {
                #region The tunnel
                case 0:
                    {
                        // The camera follows the target horizontally but is held between column 20
                        // and the room centre, column 60, so it is already parked on the arena
                        // when the fight begins.
                        Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X, 20 * Game1.TileSize, bossRoomCenterX), cameraY), 1601, 0.1f, 0.05f);

                        // In co-op, both players' centres must pass column 44; with one player,
                        // only Player is checked.
                        if (Game1.Player.Center.X >= BOSS_TRIGGER_X * Game1.TileSize && (!Game1.IsCoop || Game1.PlayerTwo.Center.X >= BOSS_TRIGGER_X * Game1.TileSize))
                            ReachedCheckpoint();
                        break;
                    }
                #endregion
                #region Boss: mirror core
                case 1:
                    {
                        // From here on the camera is fixed on the room centre.
                        Game1.Camera.OverridePosition(new Vector2(bossRoomCenterX, cameraY), 1602, 0.05f, 0.05f);
                        keepPlayersInBossRoom();

                        if (checkpointPhase == 0)
                        {
                            // The music is silenced for the entrance; the boss track starts when
                            // the fight does.
                            MIRIZOAudioEngine.PlayMusic(null);
                            // The core starts off the view's top right, behind the traffic.
                            be_mirrorCore.CenterActual = new Vector2(26, -10) * Game1.TileSize;
                            checkpointPhase++;
                            checkpointTimer = 0;
                        }
                        else if (checkpointPhase == 1)
                        {
                            MIRIZOStyleEngine.Persist();

                            // It comes toward the spot in view where the fight's core will idle,
                            // the rumble growing as it nears.
                            be_mirrorCore.CenterActual = Vector2.Lerp(be_mirrorCore.CenterActual, bossIdlePosition - new Vector2(bossRoomCenterX, cameraY), 0.03f * MIRIZOTimeEngine.TimeSpeed);
                            checkpointTimer += elapsedTimeMilliseconds;
                            // The shake grows linearly over the 2 s; for example, at 1000 ms its
                            // strength is 1000 / 2000 × 16 = 8.
                            Game1.Camera.Shake(checkpointTimer / 2000f * 16f, 0.95f);

                            if (checkpointTimer >= 2000f)
                            {
                                // Out of the background and into the fight.
                                be_mirrorCore.Initialize();
                                B_MirrorCoreII boss = MIRIZOEntityEngine.MakeGenericEntity<B_MirrorCoreII>(bossIdlePosition, Vector2.Zero);
                                // The boss needs the room's pixel bounds, the same values
                                // keepPlayersInBossRoom and the camera use.
                                boss.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                MIRIZOBossEngine.GetInstance().RegisterBoss(boss);
                                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                                Game1.Camera.Shake(48f, 0.95f);
                                MIRIZOAudioEngine.PlayMusic("bgm_boss");
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            // The fight ends once no active B_MirrorCoreII is left.
                            if (MIRIZOEntityEngine.FindAllActive<B_MirrorCoreII>().Count <= 0)
                            {
                                MIRIZOAudioEngine.PlayMusic(null);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            MIRIZOStyleEngine.Persist();
                            // If no B_MirrorCoreII_Outro is active, this check passes on the first
                            // frame.
                            if (MIRIZOEntityEngine.FindAllActive<B_MirrorCoreII_Outro>().Count <= 0)
                                ReachedCheckpoint();
                        }
                        break;
                    }
                #endregion
                #region Chapter clear
                // Every checkpoint from 2 on lands here; the camera and the room limits hold as in
                // the fight.
                default:
                    {
                        MIRIZOStyleEngine.Persist();
                        Game1.Camera.OverridePosition(new Vector2(bossRoomCenterX, cameraY), 1602, 0.05f, 0.05f);
                        keepPlayersInBossRoom();

                        if (checkpointPhase == 0)
                        {
                            // The clear screen comes 2.5 s after the core's explosion.
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 2500f)
                            {
                                GameState_Playing.GetInstance().SetMiniState(MiniGameState_LevelClear.GetInstance(0, false));
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            // Time for the clear screen to go away.
                            checkpointTimer += elapsedTimeMilliseconds;
                            // Half a second after the clear screen was set.
                            if (checkpointTimer >= 500f)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            // In arcade mode the next chapter loads straight away. Otherwise the
                            // intermission is shown.
                            if (GameState_Playing.IsArcadeMode)
                            {
                                // The stats alert is sent before the next chapter's first stage is
                                // entered.
                                MIRIZOStatsEngine.Alert_ArcadeMode_BeginLevel();
                                GameState_Playing.GetInstance().EnterLevel<Level_2_highway_1>();
                            }
                            else
                            {
                                MIRIZOGameStateEngine.ChangeGameState(GameState_Intermission.GetInstance(0), Transition_Instant.GetInstance());
                            }
                            // This moves past every branch, so the level change or state change is
                            // requested only once.
                            checkpointPhase++;
                        }
                        break;
                    }
                #endregion
            }

            // The base update runs after the stage script on every frame, whatever the checkpoint.
            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// The tunnel behind the players stays open, so they are held inside the boss room.
        /// </summary>
        void keepPlayersInBossRoom()
        {
            // Only the left edge is enforced in code, because the right edge is the solid wall
            // from column 80. Each player keeps their current height.
            if (Game1.Player.Center.X < BossRoom_MinX)
                Game1.Player.Teleport(new Vector2(BossRoom_MinX, Game1.Player.Center.Y));
            if (Game1.IsCoop && Game1.PlayerTwo.Center.X < BossRoom_MinX)
                Game1.PlayerTwo.Teleport(new Vector2(BossRoom_MinX, Game1.PlayerTwo.Center.Y));
        }
    }
}
