/*
 * Tests endless mode through the shared game fixture. A seeded run, and the same seed typed into
 * the menu's seed entry, must give the same list of chunk types. A random run must end in the
 * endless game-over state after the player takes lethal damage twice. Teleporting into a seeded
 * environment's end cap must raise the environment number by one. waitForTheEnvironment is the
 * common wait, and beginSeededRun returns the chunk class names that the seed test compares.
 */
using System.Linq;
using Bleed_II;
using Bleed_II.EndlessMode;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary> Endless mode: generated environments, seeds, and the end of a run. </summary>
    [Collection("Game")]
    public class EndlessTests
    {
        private readonly GameFixture game;
        public EndlessTests(GameFixture game) { this.game = game; }

        /// <summary> The run begins with the generation screen, then the environment is played. </summary>
        private void waitForTheEnvironment()
        {
            // Waits up to 3000 frames for play in an endless environment with no transition; on
            // failure the message shows the state, the level and the transition flag.
            Assert.True(game.FramesUntil(() => MIRIZOGameStateEngine.CurrentState is GameState_Playing && GameState_Playing.CurrentLevel is EndlessEnvironment && !MIRIZOGameStateEngine.InTransition, 3000),
                MIRIZOGameStateEngine.CurrentState + " " + GameState_Playing.CurrentLevel + " " + MIRIZOGameStateEngine.InTransition);
        }

        private string[] beginSeededRun(int seed)
        {
            game.Settle();
            GameState_Endless.BeginEndlessMode(seed);
            waitForTheEnvironment();
            EndlessEnvironment environment = Assert.IsAssignableFrom<EndlessEnvironment>(GameState_Playing.CurrentLevel);
            // The chunk class names, in order, act as the environment's signature when two runs
            // are compared.
            return environment.ChunkList.Select(chunk => chunk.GetType().Name).ToArray();
        }

        [Fact]
        public void Seed_TheSameSeedGivesTheSameEnvironment_TypedInTheSeedEntry()
        {
            string[] first = beginSeededRun(123456);
            Assert.True(first.Length > 2);
            game.Frames(120);

            // The same seed typed into the Endless menu's seed entry (Tab) starts the same run.
            MIRIZOGameStateEngine.ChangeGameState(GameState_Endless.GetInstance());
            game.Settle();
            game.Press(Keys.Tab);
            Assert.IsType<MiniGameState_EndlessSeed>(GameState_Endless.GetInstance().CurrentMiniState);
            // Backspace clears a typed digit and leaves the entry open.
            game.Press(Keys.D7);
            // A 7 is typed and then erased, so after the six digits the entry holds only 123456.
            game.Press(Keys.Back);
            Assert.IsType<MiniGameState_EndlessSeed>(GameState_Endless.GetInstance().CurrentMiniState);
            foreach (Keys digit in new[] { Keys.D1, Keys.D2, Keys.D3, Keys.D4, Keys.D5, Keys.D6 })
                game.Press(digit);
            game.Press(Keys.Enter);
            waitForTheEnvironment();
            // The entry must start a seeded run with exactly the typed value, and its chunk names
            // must match the first run's.
            Assert.Equal(123456, MIRIZOEndlessModeEngine.CurrentSeed);
            EndlessEnvironment environment = Assert.IsAssignableFrom<EndlessEnvironment>(GameState_Playing.CurrentLevel);
            Assert.Equal(first, environment.ChunkList.Select(chunk => chunk.GetType().Name).ToArray());
        }

        [Fact]
        public void Run_ARandomRunIsPlayed_AndDeathEndsItInTheEndlessGameOver()
        {
            game.Settle();
            GameState_Endless.BeginEndlessMode();
            waitForTheEnvironment();
            Assert.IsAssignableFrom<EndlessEnvironment>(GameState_Playing.CurrentLevel);
            game.Frames(240);
            Assert.IsType<GameState_Playing>(MIRIZOGameStateEngine.CurrentState);

            // Two lethal hits 90 frames apart; the game-over state is then awaited for up to 3000
            // frames.
            Game1.Player.TakeDamage(9999, 0);
            game.Frames(90);
            Game1.Player.TakeDamage(9999, 0);
            Assert.True(game.FramesUntil(() => MIRIZOGameStateEngine.CurrentState is GameState_EndlessGameOver, 3000));
        }

        [Fact]
        public void EndCap_ReachingItLeadsToTheNextEnvironment_CountedOnce()
        {
            beginSeededRun(4242);
            int environmentNumber = MIRIZOEndlessModeEngine.CurrentEnvironmentNumber;
            Level firstEnvironment = GameState_Playing.CurrentLevel;
            // The first cap flagged as the environment's end; First throws if the seed produced
            // none.
            EChunk_Cap endCap = ((EndlessEnvironment)firstEnvironment).ChunkList.OfType<EChunk_Cap>().First(cap => cap.IsEnvironmentEnd);

            // Straight into the end cap's hallway, as if the player had run the whole environment.
            float hallwayX = endCap.IsRightToLeft ? endCap.ChunkTopLeft_WorldSpace.X + 2 * Game1.TileSize : endCap.ChunkBottomRight_WorldSpace.X - 2 * Game1.TileSize;
            Game1.Player.Teleport(new Microsoft.Xna.Framework.Vector2(hallwayX, (endCap.ChunkTopLeft_WorldSpace.Y + endCap.ChunkBottomRight_WorldSpace.Y) / 2));
            Assert.True(game.FramesUntil(() => GameState_Playing.CurrentLevel != firstEnvironment, 3000));
            waitForTheEnvironment();
            // The number must rise by exactly one, so reaching the end cap is counted once.
            Assert.Equal(environmentNumber + 1, MIRIZOEndlessModeEngine.CurrentEnvironmentNumber);
        }
    }
}
