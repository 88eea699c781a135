/*
 * A menu screen that changes difficulty, level and cheats from single key presses and starts the
 * chosen level. mainUpdate reads keys and mouse against their previous-frame state so each press
 * counts once, and mainDraw prints the current settings at positions scaled by 4. Difficulty and
 * cheat settings are written straight into the static difficulty and cheat engines, so they still
 * hold after the mission begins. The level number is kept in the instance and always wrapped into
 * 1 to 7 by the LevelSelected setter.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    /// <summary>
    /// Main menu screen for the game state.
    /// </summary>
    public class GameState_MainMenu_COLLABS : MIRIZOGameState
    {
        #region member variables
        /// <summary>
        /// Created lazily by GetInstance, since the constructor is private.
        /// </summary>
        private static GameState_MainMenu_COLLABS instance;
        /// <summary>
        /// Starts at 1, and the setter keeps it in the range 1 to 7.
        /// </summary>
        private int levelSelected = 1;
        #endregion
        #region constructors
        //Singleton Constructor
        private GameState_MainMenu_COLLABS()
            : base()
        {
            
        }
        public static GameState_MainMenu_COLLABS GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_MainMenu_COLLABS();
            }
            return instance;
        }
        #endregion
        #region gameState functions
        protected override void mainUpdate(GameTime gameTime)
        {
            if (Game1.Kbs.IsKeyDown(Keys.Q) && Game1.Pkbs.IsKeyUp(Keys.Q))
            {
                // Q steps Easy, Normal, Hard, VeryHard. Any other value, VeryHard included, goes
                // back to Easy.
                if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Easy)
                {
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Normal;
                }
                else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Normal)
                {
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Hard;
                }
                else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Hard)
                {
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.VeryHard;
                }
                else
                {
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Easy;
                }
            }
            if (Game1.Kbs.IsKeyDown(Keys.W) && Game1.Pkbs.IsKeyUp(Keys.W) )
            {
                // Goes through the setter so it wraps: from 7, adding 1 gives 8, and taking 7 off
                // gives 1.
                LevelSelected += 1;
            }
            if (Game1.Kbs.IsKeyDown(Keys.E) && Game1.Pkbs.IsKeyUp(Keys.E))
            {
                // E toggles infinite health. The screen labels this flag as cheats enabled.
                MIRIZOCheatEngine.InfiniteHealth = !MIRIZOCheatEngine.InfiniteHealth;
            }
            // Runs every frame, not only on a press, so infinite energy always follows infinite
            // health and any other change to it is overwritten here.
            MIRIZOCheatEngine.InfiniteEnergy = MIRIZOCheatEngine.InfiniteHealth;
            // A fresh left click, Enter or Space all start the mission.
            if ((Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed)
                || (Game1.Kbs.IsKeyDown(Keys.Enter) && Game1.Pkbs.IsKeyUp(Keys.Enter))
                || (Game1.Kbs.IsKeyDown(Keys.Space) && Game1.Pkbs.IsKeyUp(Keys.Space)))
            {
                // Levels 2 to 7 each map to their own first stage. Anything else, level 1
                // included, starts the city level.
                switch(levelSelected)
                {
                    case 2: GameState_Playing.GetInstance().BeginMission<Level_2_highway_1>(null); break;
                    case 3: GameState_Playing.GetInstance().BeginMission<Level_3_airship_1>(null); break;
                    case 4: GameState_Playing.GetInstance().BeginMission<Level_4_launch_1>(null); break;
                    case 5: GameState_Playing.GetInstance().BeginMission<Level_5_space_1>(null); break;
                    case 6: GameState_Playing.GetInstance().BeginMission<Level_6_arena_1>(null); break;
                    case 7: GameState_Playing.GetInstance().BeginMission<Level_7_final_1>(null); break;
                    default: GameState_Playing.GetInstance().BeginMission<Level_1_city_1>(null); break;
                }
            }
            // Escape closes the whole game, not just this menu.
            if (Game1.Kbs.IsKeyDown(Keys.Escape) && Game1.Pkbs.IsKeyUp(Keys.Escape))
            {
                Game1.Instance.Exit();
            }

            base.mainUpdate(gameTime);
        }
        private int LevelSelected
        {
            get
            {
                return levelSelected;
            }
            set
            {
                // Each bound corrects by only one 7, so values from -6 to 14 wrap correctly. For
                // example, 0 becomes 7 and 9 becomes 2.
                levelSelected = value;
                if (levelSelected > 7) { levelSelected -= 7; }
                if (levelSelected < 1) { levelSelected += 7; }
            }
        }
        private static Vector2 LOGO_POSITION
        {
            // Works out to (640, 192), the 160,48 layout point scaled by the same factor of 4 used
            // for the text.
            get { return new Vector2(160, 48) * 4.0f; }
        }
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            Game1.Instance.GraphicsDevice.Clear(new Color(0, 0, 0));
            // The origin is half of the 172 by 46 source area, so the logo is centered on
            // LOGO_POSITION before being scaled up 4 times.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, LOGO_POSITION, 
                new Rectangle(0, 0, 172, 46),
                Color.White,
                0.0f,
                new Vector2(172 / 2, 46 / 2),
                4.0f,
                SpriteEffects.None,
                0.0f);
            MIRIZOUtility.DrawStringCentered(spriteBatch, Game1.FontDebug, "(Q) Difficulty: " + MIRIZODifficultyEngine.CurrentDifficulty.ToString(), new Vector2(160, 80) * 4.0f, new Color(128, 128, 128));
            MIRIZOUtility.DrawStringCentered(spriteBatch, Game1.FontDebug, "(W) Level: " + LevelSelected.ToString(), new Vector2(160, 88) * 4.0f, new Color(128, 128, 128));
            MIRIZOUtility.DrawStringCentered(spriteBatch, Game1.FontDebug, "(E) Cheats Enabled: " + MIRIZOCheatEngine.InfiniteHealth.ToString(), new Vector2(160, 96) * 4.0f, new Color(128, 128, 128));
            MIRIZOUtility.DrawStringCentered(spriteBatch, Game1.FontDebug, "PRESS ENTER TO BEGIN", new Vector2(160, 120) * 4.0f, new Color(128, 128, 128));
            MIRIZOUtility.DrawStringCentered(spriteBatch, Game1.FontDebug, "PRESS ESC TO QUIT", new Vector2(160, 128) * 4.0f, new Color(128, 128, 128));
            spriteBatch.End();
        }
        #endregion
    }
}
