/*
 * Drives the shared game through the Extras menu, the PC key configuration and the story credits
 * with simulated key presses, checking after each step which screen the state engine reports. The
 * tests begin from whatever the previous test left, so they start by settling or by returning to
 * the main menu. The key test restores the default bindings and saves them, and the credits test
 * clears CanSkipCredits again, so later tests find the usual setup.
 */
using Bleed_II;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary> Extras, the key config and the story credits. </summary>
    [Collection("Game")]
    public class ExtrasTests
    {
        private readonly GameFixture game;
        public ExtrasTests(GameFixture game) { this.game = game; }

        [Fact]
        public void Extras_EachItemOpensItsScreen_AndComesBack()
        {
            FrontEndTests.ToMainMenu(game);
            // The Extras row is set directly rather than reached with the arrow keys.
            GameState_MainMenu.GetInstance().ItemSelected = 3;
            game.Press(Keys.Enter);
            game.Settle();
            Assert.IsType<GameState_MainExtras>(MIRIZOGameStateEngine.CurrentState);

            // Rows are expected in this order: each pass opens the current row, backs out with
            // Escape and moves Down, so after three passes the cursor rests on the fourth row,
            // which the Enter below uses to go back.
            foreach (System.Type screen in new[] { typeof(GameState_Mutators), typeof(GameState_Data), typeof(GameState_BoringCredits) })
            {
                game.Press(Keys.Enter);
                game.Settle();
                Assert.IsType(screen, MIRIZOGameStateEngine.CurrentState);
                game.Press(Keys.Escape);
                game.Settle();
                Assert.IsType<GameState_MainExtras>(MIRIZOGameStateEngine.CurrentState);
                game.Press(Keys.Down);
            }

            game.Press(Keys.Enter);
            game.Settle();
            Assert.IsType<GameState_MainMenu>(MIRIZOGameStateEngine.CurrentState);
        }

        [Fact]
        public void KeyConfig_ANewJumpKeyIsSavedAndJumps_AndDefaultsRestoreIt()
        {
            FrontEndTests.ToMainMenu(game);
            MIRIZOGameStateEngine.ChangeGameState(GameState_PCOptions.GetInstance());
            game.Settle();
            GameState_PCOptions.GetInstance().ItemSelected = 0;
            game.Press(Keys.Enter);
            game.Settle();
            Assert.IsType<GameState_PCKeyConfig>(MIRIZOGameStateEngine.CurrentState);

            // Row 4 is Jump: confirm it, then press the new key.
            for (int i = 0; i < 4; i++) game.Press(Keys.Down);
            // Enter arms the Jump row and the very next key becomes the binding, so no Settle
            // comes between them.
            game.Press(Keys.Enter);
            game.Press(Keys.J);
            Assert.Equal(Keys.J, MIRIZOSaveGameEngine.CurrentData.Keys_Win_Jump);
            game.Press(Keys.Escape);
            game.Settle();
            // The value on disk is checked only after Escape has left the screen; before that,
            // only CurrentData is asserted.
            Assert.Equal(Keys.J, FrontEndTests.SavedData().Keys_Win_Jump);

            PlayingTests.BeginTestMission(game);
            float groundY = Game1.Player.Center.Y;
            game.Hold(Keys.J);
            // Twelve frames of J must lift the player more than 16 units above the landed height,
            // and a smaller Y counts as higher.
            game.Frames(12);
            game.Release(Keys.J);
            Assert.True(Game1.Player.Center.Y < groundY - 16, "J jumps");

            MIRIZOSaveGameEngine.ResetKeyBindings(MIRIZOSaveGameEngine.CurrentData);
            Assert.Equal(Keys.Space, MIRIZOSaveGameEngine.CurrentData.Keys_Win_Jump);
            // Saving after the reset keeps the file in step with CurrentData, so later tests and
            // later starts both find Space.
            MIRIZOSaveGameEngine.Save();
        }

        [Fact]
        public void Credits_CannotBeSkippedUntilAllowed_ThenGoToTheUnlocks()
        {
            game.Settle();
            MIRIZOSaveGameEngine.CurrentData.CanSkipCredits = false;
            // The current data is handed over as the earlier snapshot, so the two do not differ
            // and the unlocks screen has nothing to show.
            GameState_Unlocks.SetPreviousData(MIRIZOSaveGameEngine.CurrentData);
            MIRIZOGameStateEngine.ChangeGameState(GameState_Credits.GetInstance());
            game.Settle();
            game.Press(Keys.Enter);
            game.Settle();
            Assert.IsType<GameState_Credits>(MIRIZOGameStateEngine.CurrentState);

            // Once allowed, OK skips to the unlocks screen, which (with nothing new) goes on to the main menu.
            MIRIZOSaveGameEngine.CurrentData.CanSkipCredits = true;
            game.Press(Keys.Enter);
            Assert.True(game.FramesUntil(() => MIRIZOGameStateEngine.CurrentState is GameState_Unlocks, 300));
            Assert.True(game.FramesUntil(() => MIRIZOGameStateEngine.CurrentState is GameState_MainMenu, 1200));
            MIRIZOSaveGameEngine.CurrentData.CanSkipCredits = false;
        }
    }
}
