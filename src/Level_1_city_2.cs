using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Chapter 1, stage 2: the hallway of Wryn's building. Neighbours stand about, the first
    /// invaders wait along the corridor, and the jumping and attacking tutorials play. The door at
    /// the far right leads out to the street of Level_1_city_3.
    /// </summary>
    public class Level_1_city_2 : Level
    {
        BackgroundEntity sunriseBG, buildingsFarBG;

        WE_1_CivilianBrian civilianBrian;
        WE_1_CivilianMichelle civilianMichelle;
        WE_1_CivilianJames civilianJames;
        WE_1_CivilianMaja civilianMaja;

        #region Layout constants
        const int FLOOR_Y = 18;
        /// <summary>
        /// A wall of boxes three tiles high that has to be jumped over.
        /// </summary>
        const int OBSTACLE_X = 24;
        /// <summary>
        /// Past this column the stage restarts from its second half.
        /// </summary>
        const int CHECKPOINT_X = 58;
        const int EXIT_X = 94;
        #endregion

        public Level_1_city_2()
            : base()
        {
            this.musicTrack = "bgm_level1";
            this.levelZoom = 0.5f;
            this.startVector = new Vector2(4, FLOOR_Y - 2) * Game1.TileSize;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/1_city_int");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/1_city_entities");
            this.soundType = LevelSoundType.Carpet;
            this.levelInfo = LevelIdentifier.L12;

            #region Collision
            // 24 rows by 100 columns: floor, ceiling, the left wall, and the box wall.
            this.grid_Collision = new int[24, 100];
            fillCollision(0, FLOOR_Y, 99, 23);
            fillCollision(0, 0, 99, 6);
            fillCollision(0, 0, 1, FLOOR_Y - 1);
            fillCollision(OBSTACLE_X, FLOOR_Y - 3, OBSTACLE_X + 1, FLOOR_Y - 1);
            #endregion

            #region Background entity setup
            // Seen through the hallway windows.
            sunriseBG = new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_sunriseBG", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(sunriseBG);
            buildingsFarBG = new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_buildingsFarBG", new Vector2(0, 2 * Game1.TileSize), 0.8f, 4f, BGTileSettings.Horizontal, Vector2.Zero);
            this.Backgrounds.Add(buildingsFarBG);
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

        public override void Initialize()
        {
            float floor = FLOOR_Y * Game1.TileSize;

            // The neighbours stand in the first half of the hallway.
            civilianBrian = MIRIZOEntityEngine.MakeGenericEntity<WE_1_CivilianBrian>(new Vector2(12 * Game1.TileSize, floor - 64), Vector2.Zero);
            civilianMichelle = MIRIZOEntityEngine.MakeGenericEntity<WE_1_CivilianMichelle>(new Vector2(31 * Game1.TileSize, floor - 64), Vector2.Zero);
            civilianJames = MIRIZOEntityEngine.MakeGenericEntity<WE_1_CivilianJames>(new Vector2(34 * Game1.TileSize, floor - 64), Vector2.Zero);
            civilianMaja = MIRIZOEntityEngine.MakeGenericEntity<WE_1_CivilianMaja>(new Vector2(46 * Game1.TileSize, floor - 64), Vector2.Zero);
            civilianMaja.SetRunArea();

            // Invaders not yet passed: from the checkpoint on, only those of the second half.
            if (Checkpoint == 0)
            {
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Grunt>(new Vector2(40 * Game1.TileSize, floor - 96), Vector2.Zero).RefreshHealth();
                MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Grunt>(new Vector2(52 * Game1.TileSize, floor - 96), Vector2.Zero).RefreshHealth();
                this.startVector = new Vector2(4, FLOOR_Y - 2) * Game1.TileSize;
            }
            else
            {
                this.startVector = new Vector2(CHECKPOINT_X + 1, FLOOR_Y - 2) * Game1.TileSize;
            }
            MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Grunt>(new Vector2(70 * Game1.TileSize, floor - 96), Vector2.Zero).RefreshHealth();
            MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Grunt>(new Vector2(78 * Game1.TileSize, floor - 96), Vector2.Zero).RefreshHealth();
            MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Grunt>(new Vector2(86 * Game1.TileSize, floor - 96), Vector2.Zero).RefreshHealth();

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X, 20 * Game1.TileSize, 80 * Game1.TileSize), (FLOOR_Y - 6) * Game1.TileSize), 1201, 0.1f, 0.05f);

            bool showTutorials = MIRIZOSaveGameEngine.CurrentData.ShowTutorials_Level1;

            switch (Checkpoint)
            {
                #region First half: the box wall and the first invaders
                case 0:
                    {
                        if (showTutorials)
                        {
                            // Jumping is shown in front of the box wall, attacking on the way to
                            // the first invader.
                            if (Game1.Player.Center.X > 14 * Game1.TileSize && Game1.Player.Center.X < OBSTACLE_X * Game1.TileSize)
                                MIRIZODialogueEngine.GetInstance().ShowTutorial(MIRIZODialogueEngine.TutorialType.Jumping);
                            else if (Game1.Player.Center.X > (OBSTACLE_X + 2) * Game1.TileSize && Game1.Player.Center.X < 38 * Game1.TileSize)
                                MIRIZODialogueEngine.GetInstance().ShowTutorial(MIRIZODialogueEngine.TutorialType.Attacking);
                        }

                        if (Game1.Player.Center.X >= CHECKPOINT_X * Game1.TileSize)
                            ReachedCheckpoint();
                        break;
                    }
                #endregion
                #region Second half: to the front door
                default:
                    {
                        if (checkpointPhase == 0)
                        {
                            if (Game1.Player.Center.X >= EXIT_X * Game1.TileSize && (!Game1.IsCoop || Game1.PlayerTwo.Center.X >= EXIT_X * Game1.TileSize))
                            {
                                GameState_Playing.GetInstance().EnterLevel<Level_1_city_3>();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        break;
                    }
                #endregion
            }

            base.Update(elapsedTimeMilliseconds);
        }
    }
}
