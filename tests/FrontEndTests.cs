/*
 * Tests the start-up and front-end screens by pressing keys on the shared game, and holds two
 * helpers that the other test classes call. ToMainMenu brings the game back to a bare main menu
 * from whatever screen the last test left. SavedData reads the save file back from disk. The
 * save-file tests check what Save and Load leave on disk, as opposed to what CurrentData holds in
 * memory.
 */
using System.IO;
using Bleed_II;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary> Start, the intro, the main menu and the options, as a player drives them. </summary>
    [Collection("Game")]
    public class FrontEndTests
    {
        private readonly GameFixture game;
        public FrontEndTests(GameFixture game) { this.game = game; }

        /// <summary> Back on the main menu with nothing over it, whatever the last test left. </summary>
        internal static void ToMainMenu(GameFixture game)
        {
            // Settling first lets a transition already under way finish before the screen is
            // changed; the screen is compared by reference with what GetInstance returns.
            game.Settle();
            if (MIRIZOGameStateEngine.CurrentState != GameState_MainMenu.GetInstance())
                MIRIZOGameStateEngine.ChangeGameState(GameState_MainMenu.GetInstance());
            game.Settle();
            // Each Enter dismisses or advances the overlay, such as the intro, until none is left
            // over the menu.
            while (MIRIZOGameStateEngine.CurrentState.CurrentMiniState != null)
                game.Press(Keys.Enter);
            game.Settle();
        }

        /// <summary> The save file as it is on disk, as the next start would read it. </summary>
        internal static SaveGameData SavedData()
        {
            // A fresh serializer reads the file independently of CurrentData, and the using block
            // closes the file before the result is returned.
            using (FileStream file = File.OpenRead(MIRIZOSaveGameEngine.SAVE_FILE_PATH_AND_NAME))
                return (SaveGameData)new System.Xml.Serialization.XmlSerializer(typeof(SaveGameData)).Deserialize(file);
        }

        [Fact]
        public void Start_ShowsTheIntroOverTheMainMenu_AndEnterSkipsIt()
        {
            // The fixture captured FirstState and FirstMiniState on its first frame, so this holds
            // whichever test runs first.
            Assert.Equal(typeof(GameState_MainMenu), game.FirstState);
            Assert.Equal(typeof(MiniGameState_Intro), game.FirstMiniState);

            ToMainMenu(game);
            GameState_MainMenu.GetInstance().SetMiniState(MiniGameState_Intro.GetInstance());
            game.Frames(30);

            game.Press(Keys.Enter);
            // The skip is not immediate; up to 600 frames are allowed for the overlay to go.
            Assert.True(game.FramesUntil(() => MIRIZOGameStateEngine.CurrentState.CurrentMiniState == null, 600));
        }

        [Fact]
        public void MainMenu_OptionsAndBack_WithTheKeyboard()
        {
            ToMainMenu(game);
            // From row 0, two presses of Down select row 2, the options.
            GameState_MainMenu.GetInstance().ItemSelected = 0;
            game.Press(Keys.Down);
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.Settle();
            Assert.IsType<GameState_MainOptions>(MIRIZOGameStateEngine.CurrentState);

            game.Press(Keys.Escape);
            game.Settle();
            Assert.IsType<GameState_MainMenu>(MIRIZOGameStateEngine.CurrentState);
        }

        [Fact]
        public void Load_AnUnreadableSaveFileIsKeptAside_BeforeTheNextSaveReplacesIt()
        {
            game.Settle();
            MIRIZOSaveGameEngine.Save();
            string saveFile = MIRIZOSaveGameEngine.SAVE_FILE_PATH_AND_NAME;
            // Truncated XML that Load cannot parse.
            File.WriteAllText(saveFile, "<SaveGameData><MinutesPlayed>12</Minutes");
            MIRIZOSaveGameEngine.Load();
            // This save must move the unreadable text into the .bak file before it writes the new
            // data; the assert checks that the text matches exactly.
            MIRIZOSaveGameEngine.Save();
            Assert.Equal("<SaveGameData><MinutesPlayed>12</Minutes", File.ReadAllText(saveFile + ".bak"));
            File.Delete(saveFile + ".bak");
        }

        [Fact]
        public void Options_AChangeIsWrittenToTheSaveFile()
        {
            ToMainMenu(game);
            bool before = MIRIZOSaveGameEngine.CurrentData.ControllerRumble;
            MIRIZOGameStateEngine.ChangeGameState(GameState_Gamepad.GetInstance());
            game.Settle();
            // Row 6 of the gamepad screen is the rumble toggle; Enter flips it in memory at once,
            // which the next assert checks before anything is saved.
            GameState_Gamepad.GetInstance().ItemSelected = 6;
            game.Press(Keys.Enter);
            Assert.NotEqual(before, MIRIZOSaveGameEngine.CurrentData.ControllerRumble);

            // Back to the options hub, then back to the main menu, which saves.
            game.Press(Keys.Escape);
            game.Settle();
            game.Press(Keys.Escape);
            game.Settle();
            Assert.IsType<GameState_MainMenu>(MIRIZOGameStateEngine.CurrentState);
            // Comparing with !before rather than a fixed value lets the test pass whichever way
            // the setting started.
            Assert.Equal(!before, SavedData().ControllerRumble);
        }
    }
}
