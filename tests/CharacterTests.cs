/*
 * Exercises the Play menu's character panel and local co-op with two virtual pads through the
 * shared game fixture. openPlayMenu reaches the Play menu with Story selected, and
 * playFirstChapter goes from there into the first city level; both tests start from openPlayMenu.
 * The panel test saves the story record times and restores them in finally. The co-op test
 * disposes both pads and unregisters player two in finally. Both reset player one to Wryn, so
 * later tests in the collection start from a single Wryn player.
 */
using System;
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary> The Play menu's character panel, and local co-op with a second pad. </summary>
    [Collection("Game")]
    public class CharacterTests
    {
        private readonly GameFixture game;
        public CharacterTests(GameFixture game) { this.game = game; }

        /// <summary> Main menu, then Play, with Story selected. </summary>
        private void openPlayMenu()
        {
            FrontEndTests.ToMainMenu(game);
            GameState_MainMenu.GetInstance().ItemSelected = 0;
            game.Press(Keys.Enter);
            game.Settle();
            Assert.IsType<GameState_MainPlay>(MIRIZOGameStateEngine.CurrentState);
        }

        /// <summary> From Story on the Play menu: the first chapter, then its difficulty. </summary>
        private void playFirstChapter()
        {
            game.Press(Keys.Enter);
            game.Settle();
            game.Press(Keys.Enter);
            game.Press(Keys.Enter);
            // Up to 3000 frames for the level to load and its transition to end, then 60 more
            // frames before a test moves the player.
            Assert.True(game.FramesUntil(() => MIRIZOGameStateEngine.CurrentState is GameState_Playing && !MIRIZOGameStateEngine.InTransition, 3000));
            Assert.IsType<Level_1_city_1>(GameState_Playing.CurrentLevel);
            game.Frames(60);
        }

        private static void clearStory(DifficultyLevel difficulty)
        {
            // Story levels 0 to 6, each given a 600000 record on the given difficulty.
            for (int level = 0; level < 7; level++)
                MIRIZOSaveGameEngine.CurrentData.SetStoryRecord_Time(600000, difficulty, level, false);
        }

        [Fact]
        public void CharacterPanel_EachUnlockedCharacterIsPicked_AndPlaysWithItsOwnWeaponAndDodge()
        {
            // A copy of the record array, put back in finally so the clears written here do not
            // remain in the shared save.
            int[] storyTimes = (int[])MIRIZOSaveGameEngine.CurrentData.__storyRecords_Time.Clone();
            try
            {
                // No clear yet: there is no panel above Story.
                openPlayMenu();
                game.Press(Keys.Up);
                Assert.Equal(1, GameState_MainPlay.GetInstance().ItemSelected);

                // Easy cleared: the panel opens, but Plucky (Very Hard) cannot be picked.
                clearStory(DifficultyLevel.Easy);
                game.Press(Keys.Up);
                game.Press(Keys.Enter);
                game.Settle();
                // Five Rights reach the sixth slot, Plucky; after Enter the character select state
                // must still be open.
                for (int i = 0; i < 5; i++) game.Press(Keys.Right);
                game.Press(Keys.Enter);
                game.Settle();
                Assert.IsType<GameState_CharacterSelect>(MIRIZOGameStateEngine.CurrentState);

                // With Very Hard also cleared, all six panel entries can be picked; panel lists
                // them in slot order, so character Rights from the first slot reach entry
                // character.
                clearStory(DifficultyLevel.VeryHard);
                Type[] panel = { typeof(Player_Wryn), typeof(Player_Rival), typeof(Player_ClawedGirl), typeof(Player_White), typeof(Player_Valentine), typeof(Player_Plucky) };
                for (int character = 0; character < panel.Length; character++)
                {
                    openPlayMenu();
                    game.Press(Keys.Up);
                    game.Press(Keys.Enter);
                    game.Settle();
                    for (int i = 0; i < character; i++) game.Press(Keys.Right);
                    game.Press(Keys.Enter);
                    game.Settle();

                    game.Press(Keys.Down);
                    playFirstChapter();
                    Assert.IsType(panel[character], Game1.Player);
                    Assert.NotNull(Game1.Player.WeaponEngine.CurrentWeapon);
                    Assert.NotNull(Game1.Player.DodgeEngine.CurrentDodge);

                    // Runs, jumps, uses its alt fire.
                    Vector2 start = Game1.Player.Center;
                    game.Hold(Keys.D);
                    game.Frames(40);
                    game.Release(Keys.D);
                    game.Press(Keys.Space, 10);
                    game.Press(Keys.R, 10);
                    game.Frames(30);
                    // Only the run is checked: 40 frames of D must move the center more than 32 to
                    // the right, while the jump and alt fire need only not throw.
                    Assert.True(Game1.Player.Center.X > start.X + 32, panel[character].Name + " ran");
                }
            }
            finally
            {
                // Restores the records and resets player one to Wryn, whichever character the loop
                // ended on.
                MIRIZOSaveGameEngine.CurrentData.__storyRecords_Time = storyTimes;
                GameState_Playing.PlayerOne = new Player_Wryn();
            }
        }

        [Fact]
        public void Coop_ASecondPadJoinsSwapsAndLeaves_AndBothPlayALevel_WithTheCameraLeaningToPlayerTwo()
        {
            openPlayMenu();
            // Player one's pad, then the pad that joins.
            VirtualPad padOne = new VirtualPad(), padTwo = new VirtualPad();
            try
            {
                game.Frames(2);
                padTwo.Press(game, VirtualPad.X);
                Assert.True(Game1.IsCoop);
                Assert.Equal(PlayerIndex.Two, MIRIZOInputEngine.PlayerIndex_PlayerTwo);
                Assert.IsType<Player_Wryn>(Game1.Player);
                Assert.IsType<Player_Twyn>(Game1.PlayerTwo);

                // A second X swaps the characters between player one and player two; Y then leaves
                // co-op, and X joins again before the level.
                padTwo.Press(game, VirtualPad.X);
                Assert.IsType<Player_Twyn>(Game1.Player);
                Assert.IsType<Player_Wryn>(Game1.PlayerTwo);

                padTwo.Press(game, VirtualPad.Y);
                Assert.False(Game1.IsCoop);

                padTwo.Press(game, VirtualPad.X);
                Assert.True(Game1.IsCoop);
                playFirstChapter();
                Assert.IsType<Player_Twyn>(Game1.PlayerTwo);
                // The level's reset keeps her own name (the arena's screen shows it).
                Assert.Equal(MIRIZOResource.GetString("Characters_Twyn_FriendlyName"), Game1.PlayerTwo.FriendlyName);

                // Player two walks right on its pad; player one stays, nudged as player two passes.
                Vector2 playerOneStart = Game1.Player.Center, playerTwoStart = Game1.PlayerTwo.Center;
                padTwo.Set(VirtualPad.DPadRight, true);
                game.Frames(60);
                padTwo.Set(VirtualPad.DPadRight, false);
                game.Frames(30);
                Assert.True(Game1.PlayerTwo.Center.X > playerTwoStart.X + 64);
                // Player one may be pushed up to 32 either way while player two passes.
                Assert.InRange(Game1.Player.Center.X, playerOneStart.X - 32, playerOneStart.X + 32);
                // Both the camera target and the camera center must lie right of player one,
                // toward player two.
                Assert.True(Game1.CameraTarget.X > Game1.Player.Center.X);
                Assert.True(Game1.Camera.Center.X > Game1.Player.Center.X);
            }
            finally
            {
                padOne.Dispose();
                padTwo.Dispose();
                // Two frames run after the pads are disposed and before player two is
                // unregistered; player two is then cleared and player one reset to Wryn for later
                // tests.
                game.Frames(2);
                MIRIZOInputEngine.UnregisterCoopPlayer();
                GameState_Playing.PlayerTwo = null;
                GameState_Playing.PlayerOne = new Player_Wryn();
            }
        }
    }
}
