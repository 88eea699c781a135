using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Chapter 7, stage 3 (L75): the players fall with what is left of the skywalk into the shaft
    /// between two towers, land on the lower walkway, and the spider core drops in on them, its
    /// legs braced on the towers' walls. Once it is beaten the stage goes on to Level_7_final_4.
    /// </summary>
    public class Level_7_final_3 : Level
    {
        #region Layout constants

        int GRID_WIDTH { get { return 48; } }
        int GRID_HEIGHT { get { return 52; } }

        /// <summary>
        /// The shaft between the towers is the spider core's room: its walls are where the legs
        /// brace, and its floor the walkway the players stand on.
        /// </summary>
        int BOSS_ROOM_MIN_X { get { return 6 * Game1.TileSize; } }
        int BOSS_ROOM_MAX_X { get { return 42 * Game1.TileSize; } }
        int BOSS_ROOM_MIN_Y { get { return 20 * Game1.TileSize; } }
        int BOSS_ROOM_MAX_Y { get { return 44 * Game1.TileSize; } }

        /// <summary>
        /// How long the players have to land before the boss comes in.
        /// </summary>
        int BOSS_ENTRY_DELAY { get { return 1500; } }

        #endregion

        BE_7_DestructibleSkywalk be_skywalk;
        B_SpiderCoreII_Intro bossIntro;

        public Level_7_final_3()
            : base()
        {
            this.musicTrack = "bgm_level7";
            this.levelZoom = 0.5f;
            this.levelInfo = LevelIdentifier.L75;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/7_final");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/7_final_entities");
            // The players come in falling from above the room.
            this.startVector = new Vector2(26 * Game1.TileSize, BOSS_ROOM_MIN_Y - 4 * Game1.TileSize);
            this.soundType = LevelSoundType.Generic;

            #region Collision
            this.grid_Collision = new int[GRID_HEIGHT, GRID_WIDTH];
            for (int y = 0; y < GRID_HEIGHT; y++)
            {
                for (int x = 0; x < GRID_WIDTH; x++)
                {
                    if (x < BOSS_ROOM_MIN_X / Game1.TileSize || x >= BOSS_ROOM_MAX_X / Game1.TileSize || y >= BOSS_ROOM_MAX_Y / Game1.TileSize)
                    {
                        grid_Collision[y, x] = (int)E_TileType.Generic_Standard;
                    }
                }
            }
            #endregion

            #region Background entity setup
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/7_final_nightSkyBG", Vector2.Zero, 1f, 4f, BGTileSettings.Horizontal, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/fall/7_fall_buildingsBG", Vector2.Zero, 0.75f, 4f, BGTileSettings.Vertical, Vector2.Zero));

            // The skywalk the players fell from, above the shaft.
            be_skywalk = new BE_7_DestructibleSkywalk(new Vector2(24, 8) * Game1.TileSize);
            this.Backgrounds.Add(be_skywalk);

            this.Foregrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/fall/7_fall_buildingsFG", Vector2.Zero, -0.25f, 4f, BGTileSettings.Vertical, Vector2.Zero));
            #endregion
        }

        public override void Initialize()
        {
            be_skywalk.Reset();
            if (Checkpoint == 0)
            {
                // It comes down with the players, only its middle in sight.
                be_skywalk.Collapse_SpiderCoreFightOnly();
            }

            bossIntro = MIRIZOEntityEngine.MakeGenericEntity<B_SpiderCoreII_Intro>(new Vector2(-9999), Vector2.Zero);
            bossIntro.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
            bossIntro.Deactivate();

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // The view covers the room, from the lower walkway up.
            Game1.Camera.OverridePosition(new Vector2(
                MathHelper.Lerp(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, 0.5f),
                MathHelper.Clamp(Game1.CameraTarget.Y, BOSS_ROOM_MIN_Y + 4 * Game1.TileSize, BOSS_ROOM_MAX_Y - 8 * Game1.TileSize)),
                7501, 1f, 0.05f);

            // Nobody leaves over the top of the shaft.
            int playerMinY = BOSS_ROOM_MIN_Y - 6 * Game1.TileSize;
            if (Game1.Player.Center.Y < playerMinY)
                Game1.Player.Teleport(new Vector2(Game1.Player.Center.X, playerMinY));
            if (Game1.IsCoop && Game1.PlayerTwo.Center.Y < playerMinY)
                Game1.PlayerTwo.Teleport(new Vector2(Game1.PlayerTwo.Center.X, playerMinY));

            if (checkpointPhase == 0)
            {
                #region Players land, then the boss comes in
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
                // The intro hands over to the fight; a restart from here begins with the intro.
                if (MIRIZOEntityEngine.FindAllActive<B_SpiderCoreII_Intro>().Count <= 0)
                {
                    if (Checkpoint == 0)
                    {
                        ReachedCheckpoint();
                    }
                    checkpointPhase = 2;
                    checkpointTimer = 0;
                }
            }
            else if (checkpointPhase == 2)
            {
                if (MIRIZOEntityEngine.FindAllActive<B_SpiderCoreII>().Count <= 0)
                {
                    checkpointPhase++;
                    checkpointTimer = 0;
                }
            }
            else if (checkpointPhase == 3)
            {
                MIRIZOStyleEngine.Persist();
                if (MIRIZOEntityEngine.FindAllActive<B_SpiderCoreII_Outro>().Count <= 0)
                {
                    checkpointPhase++;
                    checkpointTimer = 0;
                }
            }
            else if (checkpointPhase == 4)
            {
                MIRIZOStyleEngine.Persist();
                checkpointTimer += elapsedTimeMilliseconds;
                if (checkpointTimer >= 1000)
                {
                    GameState_Playing.GetInstance().EnterLevel<Level_7_final_4>();
                    checkpointPhase++;
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }
    }
}
