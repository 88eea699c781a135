/*
 * Plays challenge mode through the shared game fixture. The challenge menu state is entered, and a
 * challenge is begun on the city challenge level with a first boss, an empty second slot and a
 * random third. Every active boss is then hit each frame, with infinite health on, until the
 * level-clear mini state appears, and the level's checkpoint must then be 3. Enter is pressed each
 * frame until the challenge menu state returns.
 */
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary> Challenge mode: the chosen bosses fought one after another to the clear screen. </summary>
    [Collection("Game")]
    public class ChallengeTests
    {
        private readonly GameFixture game;
        public ChallengeTests(GameFixture game) { this.game = game; }

        [Fact]
        public void Challenge_TwoBossesAndARandomOneAreBeaten_ThenTheClearScreenLeadsBackToTheMenu()
        {
            game.Settle();
            MIRIZOGameStateEngine.ChangeGameState(GameState_Challenge.GetInstance());
            game.Settle();
            // The game mode is read only after two more frames have run under the challenge state.
            game.Frames(2);
            Assert.Equal(GameMode.Challenge, GameState_Playing.GameMode);
            GameState_Playing.GetInstance().BeginChallengeMode<Level_Challenge_1_city>(ChallengeBossType.BlastJumper, ChallengeBossType.None, ChallengeBossType.Random);
            game.Settle();
            Assert.IsType<Level_Challenge_1_city>(GameState_Playing.CurrentLevel);

            // The cheat is switched off in finally, so a failed assertion does not leave infinite
            // health on for later tests in the shared Game collection.
            MIRIZOCheatEngine.InfiniteHealth = true;
            try
            {
                // The player's shots stand in for a fight: every boss on the field takes damage.
                Assert.True(game.FramesUntil(() =>
                {
                    foreach (Boss boss in MIRIZOEntityEngine.FindAllActive<Boss>())
                        boss.TakeDamage(20, 0, Vector2.Zero, Game1.Player);
                    return GameState_Playing.GetInstance().CurrentMiniState is MiniGameState_LevelClear;
                }, 12000));
                Assert.Equal(3, GameState_Playing.CurrentLevel.Checkpoint);
            }
            finally { MIRIZOCheatEngine.InfiniteHealth = false; }

            Assert.True(game.FramesUntil(() =>
            {
                // The state is checked before Enter is pressed, so no further Enter reaches the
                // challenge menu once it is back.
                if (MIRIZOGameStateEngine.CurrentState is GameState_Challenge) return true;
                game.Press(Keys.Enter);
                return false;
            }, 600));
        }
    }
}
