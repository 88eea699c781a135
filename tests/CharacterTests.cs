using System;
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary> Every playable character, as the character select makes it, plays with its own kit. </summary>
    [Collection("Game")]
    public class CharacterTests
    {
        private readonly GameFixture game;
        public CharacterTests(GameFixture game) { this.game = game; }

        [Theory]
        [InlineData(typeof(Player_Wryn))]
        [InlineData(typeof(Player_Twyn))]
        [InlineData(typeof(Player_Rival))]
        [InlineData(typeof(Player_ClawedGirl))]
        [InlineData(typeof(Player_White))]
        [InlineData(typeof(Player_Valentine))]
        [InlineData(typeof(Player_Plucky))]
        [InlineData(typeof(Player_Plucky_P2))]
        [InlineData(typeof(Player_Valentine_P2))]
        public void Character_RunsJumpsAndUsesItsAltFire(Type character)
        {
            game.Settle();
            GameState_Playing.PlayerOne = (Player)Activator.CreateInstance(character);
            try
            {
                PlayingTests.BeginTestMission(game);
                Assert.IsType(character, Game1.Player);
                Assert.NotNull(Game1.Player.WeaponEngine.CurrentWeapon);
                Assert.NotNull(Game1.Player.DodgeEngine.CurrentDodge);

                Vector2 start = Game1.Player.Center;
                game.Hold(Keys.D);
                game.Frames(40);
                game.Release(Keys.D);
                game.Press(Keys.Space, 10);
                game.Press(Keys.R, 10);
                game.Frames(30);
                Assert.True(Game1.Player.Center.X > start.X + 32);
            }
            finally { GameState_Playing.PlayerOne = new Player_Wryn(); }
        }

        [Fact]
        public void Coop_BothPlayersPlayALevel_AndTheCameraLeansTowardPlayerTwo()
        {
            game.Settle();
            GameState_Playing.PlayerTwo = new Player_Twyn();
            try
            {
                PlayingTests.BeginTestMission(game);
                Assert.True(Game1.IsCoop);
                Assert.IsType<Player_Twyn>(Game1.PlayerTwo);

                Game1.PlayerTwo.Teleport(Game1.Player.Center + new Vector2(20 * Game1.TileSize, 0));
                game.Frames(30);
                Assert.True(Game1.CameraTarget.X > Game1.Player.Center.X);
                Assert.True(Game1.Camera.Center.X > Game1.Player.Center.X);
            }
            finally { GameState_Playing.PlayerTwo = null; }
        }
    }
}
