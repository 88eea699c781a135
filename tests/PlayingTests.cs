/*
 * Plays levels in the shared game by holding keys for fixed frame counts, then checks the player's
 * position, the camera, the screen and health. BeginTestMission, which the key-config test also
 * uses, starts the story test room the way the level select does and waits for the player to land,
 * so later height and distance checks start from the ground. The mutator test turns InfiniteHealth
 * back off in finally, so no later test keeps an unkillable player.
 */
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary> Playing a level: moving, jumping, pausing, restarting, dying and retrying, mutators. </summary>
    [Collection("Game")]
    public class PlayingTests
    {
        private readonly GameFixture game;
        public PlayingTests(GameFixture game) { this.game = game; }

        /// <summary> A story mission in the test room, started as the level select starts one. </summary>
        internal static void BeginTestMission(GameFixture game)
        {
            game.Settle();
            // The static mode is set before BeginMission so that the mission starts as a story
            // one.
            GameState_Playing.GameMode = GameMode.Story;
            GameState_Playing.GetInstance().BeginMission<Level_0_test_1>();
            game.Settle();
            Assert.IsType<GameState_Playing>(MIRIZOGameStateEngine.CurrentState);
            Assert.IsType<Level_0_test_1>(GameState_Playing.CurrentLevel);
            // Let the player land.
            game.Frames(60);
        }

        [Fact]
        public void Play_ThePlayerRunsAndJumps_AndTheCameraFollows()
        {
            BeginTestMission(game);
            Vector2 start = Game1.Player.Center;
            Vector2 cameraStart = Game1.Camera.Center;

            game.Hold(Keys.D);
            // Sixty frames of D must carry the player more than 64 units to the right.
            game.Frames(60);
            game.Release(Keys.D);
            Assert.True(Game1.Player.Center.X > start.X + 64, "the player ran right");
            // Thirty more frames let the camera catch up before its position is compared.
            game.Frames(30);
            Assert.True(Game1.Camera.Center.X > cameraStart.X, "the camera followed");

            float groundY = Game1.Player.Center.Y;
            game.Hold(Keys.Space);
            game.Frames(12);
            game.Release(Keys.Space);
            Assert.True(Game1.Player.Center.Y < groundY - 16, "the player jumped");
        }

        [Fact]
        public void Pause_EscapeOpensThePauseMenu_AndResumes()
        {
            BeginTestMission(game);
            game.Press(Keys.Escape);
            Assert.IsType<MiniGameState_Pause>(GameState_Playing.GetInstance().CurrentMiniState);

            game.Press(Keys.Escape);
            // Ten extra frames let the overlay close before it is checked.
            game.Frames(10);
            Assert.Null(GameState_Playing.GetInstance().CurrentMiniState);
        }

        [Fact]
        public void PauseRestart_InAStoryStage_RestartsTheChapterFromItsFirstStage()
        {
            game.Settle();
            GameState_Playing.GameMode = GameMode.Story;
            // The second highway stage is started so that the restart can be seen to return to the
            // first.
            GameState_Playing.GetInstance().BeginMission<Level_2_highway_2>();
            game.Settle();
            game.Frames(30);
            game.Press(Keys.Escape);
            // Down, Down and Enter choose from the pause menu, and Right then Enter make the
            // further choice that the restart needs.
            game.Press(Keys.Down);
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.Press(Keys.Right);
            game.Press(Keys.Enter);
            Assert.True(game.FramesUntil(() => GameState_Playing.CurrentLevel is Level_2_highway_1 && !MIRIZOGameStateEngine.InTransition, 3000));
            // Checkpoint 0 shows that the chapter restarted from the stage's start rather than
            // from a checkpoint.
            Assert.Equal(0, GameState_Playing.CurrentLevel.Checkpoint);
        }

        [Fact]
        public void Death_LeadsToGameOver_ThenTheLevelIsPlayedAgain()
        {
            BeginTestMission(game);
            // Damage is dealt twice, ninety frames apart, and the game-over screen is awaited only
            // after the second hit.
            Game1.Player.TakeDamage(9999, 0);
            game.Frames(90);
            Game1.Player.TakeDamage(9999, 0);
            Assert.True(game.FramesUntil(() => MIRIZOGameStateEngine.CurrentState is GameState_GameOver, 300));

            // With no keys pressed, the game-over screen goes back to playing within 3000 frames.
            Assert.True(game.FramesUntil(() => MIRIZOGameStateEngine.CurrentState is GameState_Playing && !MIRIZOGameStateEngine.InTransition, 3000));
            Assert.IsType<Level_0_test_1>(GameState_Playing.CurrentLevel);
            Assert.True(Player.Health > 0);
        }

        [Fact]
        public void Mutators_InfiniteHealthKeepsThePlayerAlive()
        {
            BeginTestMission(game);
            MIRIZOCheatEngine.InfiniteHealth = true;
            try
            {
                // Player.Health is static and is read before and after the hit.
                int health = Player.Health;
                Game1.Player.TakeDamage(9999, 0);
                game.Frames(5);
                Assert.Equal(health, Player.Health);
            }
            finally { MIRIZOCheatEngine.InfiniteHealth = false; }
        }
    }
}
