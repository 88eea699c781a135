using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Chapter 1, stage 1: Wryn's apartment. The story's first movement tutorial plays here, and
    /// walking out past the balcony on the right enters Level_1_city_2.
    /// </summary>
    public class Level_1_city_1 : Level
    {
        BackgroundEntity sunriseBG, cloudsBG, buildingsFarBG, buildingsMidBG;
        BackgroundEntity apartmentBG, apartmentFG;
        BE_1_Television be_television;

        #region Layout constants
        /// <summary>
        /// The top row of the floor; everything stands on Y = FLOOR_Y * TileSize.
        /// </summary>
        const int FLOOR_Y = 18;
        /// <summary>
        /// The apartment has a ceiling up to this column; the balcony beyond it is open.
        /// </summary>
        const int APARTMENT_MAX_X = 39;
        /// <summary>
        /// Passing this column on the balcony leaves the stage.
        /// </summary>
        const int EXIT_X = 54;
        #endregion

        public Level_1_city_1()
            : base()
        {
            this.musicTrack = "bgm_level1";
            this.levelZoom = 0.5f;
            this.startVector = new Vector2(6, FLOOR_Y - 2) * Game1.TileSize;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/1_city_int");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/1_city_entities");
            this.soundType = LevelSoundType.Carpet;
            this.levelInfo = LevelIdentifier.L11;

            #region Collision
            // 24 rows by 60 columns: a floor, the apartment's left wall and ceiling, and a low
            // sofa to step over. Past the last column the grid repeats its edge, so the floor
            // runs on under the exit.
            this.grid_Collision = new int[24, 60];
            fillCollision(0, FLOOR_Y, 59, 23);
            fillCollision(0, 0, 1, FLOOR_Y - 1);
            fillCollision(0, 0, APARTMENT_MAX_X, 5);
            fillCollision(20, FLOOR_Y - 1, 22, FLOOR_Y - 1);
            #endregion

            #region Background entity setup
            sunriseBG = new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_sunriseBG", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(sunriseBG);
            cloudsBG = new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_cloudsBG", new Vector2(0, -4 * Game1.TileSize), 0.9f, 4f, BGTileSettings.Horizontal, new Vector2(-2, 0));
            this.Backgrounds.Add(cloudsBG);
            buildingsFarBG = new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_buildingsFarBG", new Vector2(0, 2 * Game1.TileSize), 0.8f, 4f, BGTileSettings.Horizontal, Vector2.Zero);
            this.Backgrounds.Add(buildingsFarBG);
            buildingsMidBG = new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_buildingsMidBG", new Vector2(0, 4 * Game1.TileSize), 0.6f, 4f, BGTileSettings.Horizontal, Vector2.Zero);
            this.Backgrounds.Add(buildingsMidBG);

            // The apartment's walls sit in the world, behind the players.
            apartmentBG = new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_wrynApartmentBG", new Vector2(APARTMENT_MAX_X / 2, FLOOR_Y / 2 + 3) * Game1.TileSize, 0f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(apartmentBG);
            be_television = new BE_1_Television(new Vector2(13, FLOOR_Y - 2) * Game1.TileSize);
            this.Backgrounds.Add(be_television);

            apartmentFG = new BackgroundEntity("Sprites/Backgrounds/1_city/1_city_wrynApartmentFG", new Vector2(APARTMENT_MAX_X / 2, FLOOR_Y / 2 + 3) * Game1.TileSize, 0f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Foregrounds.Add(apartmentFG);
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
            // The stage has no checkpoint after its start, so every (re)start begins by the
            // door of the bedroom.
            this.startVector = new Vector2(6, FLOOR_Y - 2) * Game1.TileSize;
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // The camera follows the players along the room, with its top held at the ceiling.
            Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X, 20 * Game1.TileSize, 40 * Game1.TileSize), (FLOOR_Y - 7) * Game1.TileSize), 1101, 0.1f, 0.05f);

            switch (Checkpoint)
            {
                #region Apartment
                case 0:
                    {
                        if (checkpointPhase == 0)
                        {
                            // The movement tutorial stays up until the player has crossed the
                            // first half of the room, for as long as no story level is cleared.
                            if (MIRIZOSaveGameEngine.CurrentData.ShowTutorials_Level1 && Game1.Player.Center.X < 18 * Game1.TileSize)
                                MIRIZODialogueEngine.GetInstance().ShowTutorial(MIRIZODialogueEngine.TutorialType.Movement);

                            // Every player has to be out on the balcony.
                            if (Game1.Player.Center.X >= EXIT_X * Game1.TileSize && (!Game1.IsCoop || Game1.PlayerTwo.Center.X >= EXIT_X * Game1.TileSize))
                            {
                                GameState_Playing.GetInstance().EnterLevel<Level_1_city_2>();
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
