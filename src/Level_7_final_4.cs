using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Chapter 7, stage 4 (L76): the players come down in the street beside the wrecked spider
    /// core, take the stairwell into the flooded tunnel under it, and the crawling core comes
    /// after them along the tunnel, one foot on the ceiling and one on the floor. Once it is
    /// beaten the tunnel's far end opens onto Level_7_final_5.
    /// </summary>
    public class Level_7_final_4 : Level
    {
        #region Layout constants

        int GRID_WIDTH { get { return 120; } }
        int GRID_HEIGHT { get { return 44; } }

        int STREET_FLOOR_Y { get { return 14; } }
        /// <summary>
        /// The stairwell down from the street to the tunnel, between these columns.
        /// </summary>
        int STAIRWELL_MIN_X { get { return 40; } }
        int STAIRWELL_MAX_X { get { return 46; } }
        int TUNNEL_CEILING_Y { get { return 22; } }
        int TUNNEL_FLOOR_Y { get { return 40; } }

        /// <summary>
        /// The crawling core's stretch of the tunnel, from ceiling to floor.
        /// </summary>
        int BOSS_ROOM_MIN_X { get { return 60 * Game1.TileSize; } }
        int BOSS_ROOM_MAX_X { get { return 96 * Game1.TileSize; } }
        int BOSS_ROOM_MIN_Y { get { return TUNNEL_CEILING_Y * Game1.TileSize; } }
        int BOSS_ROOM_MAX_Y { get { return TUNNEL_FLOOR_Y * Game1.TileSize; } }

        /// <summary>
        /// The boss comes once every player is this far into its stretch.
        /// </summary>
        int BOSS_TRIGGER_X { get { return (int)MathHelper.Lerp(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, 0.6f); } }
        int BOSS_ENTRY_DELAY { get { return 800; } }
        /// <summary>
        /// The outro's explosions build over 2000 ms; the exit opens a second after that.
        /// </summary>
        int OUTRO_TIME { get { return 3000; } }
        /// <summary>
        /// Once player one is past this column the stage is done.
        /// </summary>
        int EXIT_X { get { return 112; } }

        #endregion

        BE_7_CrashedSpiderCore be_crashedSpiderCore;
        B_CrawlingCore_Intro bossIntro;

        public Level_7_final_4()
            : base()
        {
            this.musicTrack = "bgm_level7";
            this.levelZoom = 0.5f;
            this.levelInfo = LevelIdentifier.L76;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/7_final");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/7_final_entities");
            this.soundType = LevelSoundType.Generic;

            this.grid_Collision = new int[GRID_HEIGHT, GRID_WIDTH];

            #region Background entity setup
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/7_final_nightSkyBG", Vector2.Zero, 1f, 4f, BGTileSettings.Horizontal, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/underground/7_land_streetBG", new Vector2(20, 8) * Game1.TileSize, 0f, 4f, BGTileSettings.None, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/underground/7_land_entrance", new Vector2(STAIRWELL_MIN_X + 3, 20) * Game1.TileSize, 0f, 4f, BGTileSettings.None, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/underground/7_underground_bg", new Vector2(83, 31) * Game1.TileSize, 0f, 4f, BGTileSettings.Horizontal, Vector2.Zero));

            // The spider core lies where it came down, across the street.
            be_crashedSpiderCore = new BE_7_CrashedSpiderCore(new Vector2(22, STREET_FLOOR_Y - 4) * Game1.TileSize);
            this.Backgrounds.Add(be_crashedSpiderCore);

            this.Foregrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/underground/7_land_streetCoverFG", new Vector2(20, 12) * Game1.TileSize, 0f, 4f, BGTileSettings.None, Vector2.Zero));
            this.Foregrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/underground/7_underground_fg", new Vector2(83, 31) * Game1.TileSize, 0f, 4f, BGTileSettings.Horizontal, Vector2.Zero));
            #endregion
        }

        /// <summary>
        /// The street, the stairwell and the tunnel, with the boss's stretch open at both ends.
        /// </summary>
        private void buildCollision()
        {
            Array.Clear(grid_Collision, 0, grid_Collision.Length);

            // Left edge, street and the ground under it
            fillCollision(0, 0, 1, GRID_HEIGHT - 1, 1);
            fillCollision(2, STREET_FLOOR_Y, STAIRWELL_MIN_X - 1, GRID_HEIGHT - 1, 1);
            // The ground over the tunnel, right of the stairwell
            fillCollision(STAIRWELL_MAX_X + 1, STREET_FLOOR_Y, GRID_WIDTH - 1, TUNNEL_CEILING_Y - 1, 1);
            // Tunnel floor, and its far end
            fillCollision(STAIRWELL_MIN_X, TUNNEL_FLOOR_Y, GRID_WIDTH - 1, GRID_HEIGHT - 1, 1);
            fillCollision(GRID_WIDTH - 2, 0, GRID_WIDTH - 1, GRID_HEIGHT - 1, 1);
        }

        /// <summary>
        /// Walls the boss's stretch off at both ends, or opens it again.
        /// </summary>
        private void setBossRoomClosed(bool closed)
        {
            int tile = closed ? 1 : 0;
            fillCollision(BOSS_ROOM_MIN_X / Game1.TileSize - 1, TUNNEL_CEILING_Y, BOSS_ROOM_MIN_X / Game1.TileSize - 1, TUNNEL_FLOOR_Y - 1, tile);
            fillCollision(BOSS_ROOM_MAX_X / Game1.TileSize, TUNNEL_CEILING_Y, BOSS_ROOM_MAX_X / Game1.TileSize, TUNNEL_FLOOR_Y - 1, tile);
        }

        public override void Initialize()
        {
            buildCollision();

            // Drips from the tunnel ceiling
            for (int x = 52; x < GRID_WIDTH - 4; x += 14)
            {
                MIRIZOEntityEngine.MakeGenericEntity<WE_7_WaterDropSpawner>(new Vector2(x * Game1.TileSize, TUNNEL_CEILING_Y * Game1.TileSize + 16), Vector2.Zero);
            }

            bossIntro = MIRIZOEntityEngine.MakeGenericEntity<B_CrawlingCore_Intro>(new Vector2(-9999), Vector2.Zero);
            bossIntro.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
            bossIntro.Deactivate();

            if (Checkpoint == 0)
            {
                this.startVector = new Vector2(6, STREET_FLOOR_Y - 2) * Game1.TileSize;
            }
            else
            {
                // A restart puts the players back in the boss's stretch, shut in.
                this.startVector = new Vector2(MathHelper.Lerp(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, 0.7f), BOSS_ROOM_MAX_Y - 2 * Game1.TileSize);
                setBossRoomClosed(true);
            }

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (Checkpoint == 0 || checkpointPhase == 0 || checkpointPhase >= 4)
            {
                // Following the players, kept inside the grid.
                Game1.Camera.OverridePosition(new Vector2(
                    MathHelper.Clamp(Game1.CameraTarget.X, 20 * Game1.TileSize, (GRID_WIDTH - 20) * Game1.TileSize),
                    MathHelper.Clamp(Game1.CameraTarget.Y, 8 * Game1.TileSize, (GRID_HEIGHT - 11) * Game1.TileSize)),
                    7600, 0.1f, 0.1f);
            }
            else
            {
                // The fight holds the view on the boss's stretch.
                Game1.Camera.OverridePosition(new Vector2(
                    MathHelper.Lerp(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, 0.5f),
                    MathHelper.Lerp(BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y, 0.5f)),
                    7601, 1f, 0.05f);
            }

            if (Checkpoint == 0)
            {
                #region Street and tunnel, up to the boss
                MIRIZOStyleEngine.Persist();
                if (Game1.Player.Center.X > BOSS_TRIGGER_X && Game1.Player.Center.Y > BOSS_ROOM_MIN_Y &&
                    (!Game1.IsCoop || (Game1.PlayerTwo.Center.X > BOSS_TRIGGER_X && Game1.PlayerTwo.Center.Y > BOSS_ROOM_MIN_Y)))
                {
                    setBossRoomClosed(true);
                    ReachedCheckpoint();
                }
                #endregion
            }
            else if (checkpointPhase == 0)
            {
                #region The boss comes in
                MIRIZOStyleEngine.Persist();
                checkpointTimer += elapsedTimeMilliseconds;
                if (checkpointTimer >= BOSS_ENTRY_DELAY)
                {
                    bossIntro.Activate();
                    checkpointPhase++;
                    checkpointTimer = 0;
                }
                #endregion
            }
            else if (checkpointPhase == 1)
            {
                if (MIRIZOEntityEngine.FindAllActive<B_CrawlingCore_Intro>().Count <= 0)
                {
                    checkpointPhase++;
                    checkpointTimer = 0;
                }
            }
            else if (checkpointPhase == 2)
            {
                if (MIRIZOEntityEngine.FindAllActive<B_CrawlingCore>().Count <= 0)
                {
                    checkpointPhase++;
                    checkpointTimer = 0;
                }
            }
            else if (checkpointPhase == 3)
            {
                // The wreck goes on burning where it stopped (its outro never ends by itself);
                // once it has had time to go up, the way on opens.
                MIRIZOStyleEngine.Persist();
                checkpointTimer += elapsedTimeMilliseconds;
                if (checkpointTimer >= OUTRO_TIME)
                {
                    setBossRoomClosed(false);
                    checkpointPhase++;
                    checkpointTimer = 0;
                }
            }
            else if (checkpointPhase == 4)
            {
                MIRIZOStyleEngine.Persist();
                if (Game1.Player.Center.X > EXIT_X * Game1.TileSize &&
                    (!Game1.IsCoop || Game1.PlayerTwo.Center.X > (EXIT_X - 8) * Game1.TileSize))
                {
                    GameState_Playing.GetInstance().EnterLevel<Level_7_final_5>();
                    checkpointPhase++;
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }

        private void fillCollision(int minX, int minY, int maxX, int maxY, int tile)
        {
            for (int y = minY; y <= maxY; y++)
                for (int x = minX; x <= maxX; x++)
                    grid_Collision[y, x] = tile;
        }
    }
}
