using System.IO;
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary> Replays: an arcade run is recorded, saved as lastReplay.brp and played back. </summary>
    [Collection("Game")]
    public class ReplayTests
    {
        private readonly GameFixture game;
        public ReplayTests(GameFixture game) { this.game = game; }

        /// <summary> An arcade run begun from its menu with replays on: it is being recorded. </summary>
        internal static void BeginRecordedArcadeRun(GameFixture game)
        {
            FrontEndTests.ToMainMenu(game);
            MIRIZOSaveGameEngine.CurrentData.RecordReplays = true;
            MIRIZOGameStateEngine.ChangeGameState(GameState_Arcade.GetInstance());
            game.Settle();
            GameState_Arcade.GetInstance().ItemSelected = 2; // Begin
            game.Press(Keys.Enter);
            Assert.True(MIRIZOReplayEngine.IsRecordingReplay);
            Assert.True(game.FramesUntil(() => MIRIZOGameStateEngine.CurrentState is GameState_Playing && !MIRIZOGameStateEngine.InTransition, 600));
        }

        [Fact]
        public void Replay_ARecordedArcadeRunIsSaved_AndPlaysBackToTheSamePlace()
        {
            try
            {
                BeginRecordedArcadeRun(game);
                game.Frames(30);
                Vector2 start = Game1.Player.Center;

                // Run right, jump, then stand still so the last recorded frames are idle.
                game.Hold(Keys.D);
                game.Frames(40);
                game.Hold(Keys.Space);
                game.Frames(10);
                game.Release(Keys.Space);
                game.Release(Keys.D);
                game.Frames(90);
                Vector2 end = Game1.Player.Center;
                Assert.True(end.X > start.X + 64, "the player ran right");

                MIRIZOReplayEngine.FinishRecording(true);
                byte[] file = File.ReadAllBytes(Path.Combine(MIRIZOSaveGameEngine.GetSavePath(), "lastReplay.brp"));
                Assert.True(file.Length > 12 + 7 * 60 && (file.Length - 12) % 7 == 0, "a 12-byte header and 7 bytes a frame");

                // Watched as `viewreplay` starts it; live keys are not played.
                MIRIZOReplayEngine.PlayLastReplay();
                Assert.True(MIRIZOReplayEngine.IsWatchingReplay);
                game.Hold(Keys.A);
                Assert.True(game.FramesUntil(() => MIRIZOReplayEngine.SavedReplay == null, 3000), "every frame was played");
                game.Release(Keys.A);
                Assert.IsType<GameState_Playing>(MIRIZOGameStateEngine.CurrentState);
                Assert.Equal(end, Game1.Player.Center);
            }
            finally
            {
                game.Release(Keys.A);
                game.Release(Keys.D);
                game.Release(Keys.Space);
                MIRIZOReplayEngine.Reset(false, false);
            }
        }
    }
}
