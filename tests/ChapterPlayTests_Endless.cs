using System;
using System.Collections.Generic;
using System.Reflection;
using Bleed_II;
using Bleed_II.EndlessMode;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary>
    /// An endless run begun from the main menu (Play, Endless, Begin) played through: every environment
    /// is generated and run chunk to chunk, each boss chunk's fight starts and is won (the bosses take
    /// damage in code), each end cap leads to the next environment, and after the last one the endless
    /// clear screen adds the win to the streak kept in the save.
    /// </summary>
    [Collection("Game")]
    public class ChapterPlayTests_Endless
    {
        private readonly GameFixture game;
        public ChapterPlayTests_Endless(GameFixture game) { this.game = game; }

        private static readonly FieldInfo bossPhaseField = typeof(EChunk_Boss).GetField("chunkPhase", BindingFlags.NonPublic | BindingFlags.Instance);

        [Fact]
        public void ChapterEndless_IsPlayedThroughToTheClear()
        {
            FrontEndTests.ToMainMenu(game);
            GameState_MainMenu.GetInstance().ItemSelected = 0;
            game.Press(Keys.Enter);
            game.Settle();
            for (int i = 0; i < 5 && GameState_MainPlay.GetInstance().ItemSelected < 3; i++) game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.Settle();
            Assert.IsType<GameState_Endless>(MIRIZOGameStateEngine.CurrentState);
            for (int i = 0; i < 5 && GameState_Endless.GetInstance().ItemSelected < 2; i++) game.Press(Keys.Down);
            int streak = Math.Max(MIRIZOSaveGameEngine.CurrentData.EndlessRecords_CurrentStreak, 0) + 1;
            game.Press(Keys.Enter);
            Assert.False(MIRIZOEndlessModeEngine.IsSeededRun);

            List<int> environments = new List<int>(), bossFights = new List<int>(), levelClears = new List<int>();
            Level lastLevel = null;
            int frame = 0, chunkIndex = -1, sameChunkFor = 0, carried = 0;
            try
            {
                bool done = game.FramesUntil(() =>
                {
                    frame++;
                    var state = MIRIZOGameStateEngine.CurrentState;
                    if (state is GameState_Endless && environments.Count > 0) return true;
                    if (state is GameState_EndlessClear)
                    {
                        if (frame % 60 == 0) game.Press(Keys.Enter);
                        return false;
                    }
                    Assert.False(state is GameState_EndlessGameOver);
                    if (!(state is GameState_Playing) || MIRIZOGameStateEngine.InTransition) return false;
                    int number = MIRIZOEndlessModeEngine.CurrentEnvironmentNumber;
                    if (state.CurrentMiniState is MiniGameState_LevelClear)
                    {
                        game.Release(Keys.A);
                        game.Release(Keys.D);
                        if (!levelClears.Contains(number)) levelClears.Add(number);
                        if (frame % 60 == 0) game.Press(Keys.Enter);
                        return false;
                    }
                    EndlessEnvironment environment = (EndlessEnvironment)GameState_Playing.CurrentLevel;
                    if (environment != lastLevel)
                    {
                        lastLevel = environment;
                        environments.Add(number);
                        chunkIndex = -1;
                    }
                    if (MIRIZOBossEngine.GetInstance().IsActive && !bossFights.Contains(number)) bossFights.Add(number);

                    // Health is topped up; bosses, regrowing blocks and door buttons are hit as shots would.
                    Player player = Game1.Player;
                    if (Player.Health < Player.MaxHealth / 2) Player.Health = Player.MaxHealth;
                    if (frame % 10 == 0)
                    {
                        foreach (Boss boss in MIRIZOEntityEngine.FindAllActive<Boss>())
                            boss.TakeDamage(150, 0, Vector2.Zero, player);
                        foreach (WorldEntity target in MIRIZOEntityEngine.FindAllActive<WorldEntity>())
                            if ((target is WE_OrganicRegenBlock || target is WE_SecurityButton) && Vector2.Distance(target.Center, player.Center) < 24 * Game1.TileSize)
                                target.WasHit(999, 0, Vector2.UnitX);
                    }

                    // The chunk the player is in, and on to its exit (a U-turn's exit lies below its
                    // entrance: first across, and down).
                    int now = environment.ChunkList.FindIndex(c => player.Center.X >= c.ChunkMinX_WorldSpace && player.Center.X < c.ChunkMaxX_WorldSpace && player.Center.Y >= c.ChunkMinY_WorldSpace && player.Center.Y < c.ChunkMaxY_WorldSpace);
                    sameChunkFor = now > chunkIndex ? 0 : sameChunkFor + 1;
                    chunkIndex = Math.Max(chunkIndex, now);
                    EnvChunk chunk = environment.ChunkList[Math.Max(chunkIndex, 0)];
                    Vector2 exit = (chunk.ChunkOffset_TileSpace + chunk.ChunkEnd_TileSpace + new Vector2(0.5f)) * Game1.TileSize;
                    if (chunk is EChunk_UTurn && player.Center.Y < exit.Y - 8 * Game1.TileSize)
                        exit.X = chunk.ChunkEnd_TileSpace.X == 0 ? chunk.ChunkMaxX_WorldSpace - 200 : chunk.ChunkMinX_WorldSpace + 200;
                    if (chunk is EChunk_Boss || chunk is EChunk_Cap)
                        exit.X = chunk.IsRightToLeft ? chunk.ChunkMinX_WorldSpace - 200 : chunk.ChunkMaxX_WorldSpace + 200;
                    if (exit.X > player.Center.X + 16) { game.Hold(Keys.D); game.Release(Keys.A); }
                    else if (exit.X < player.Center.X - 16) { game.Hold(Keys.A); game.Release(Keys.D); }
                    if (frame % 30 == 0 || frame % 30 == 14) game.Hold(Keys.Space);
                    if (frame % 30 == 10 || frame % 30 == 24) game.Release(Keys.Space);

                    // Where no way on is found for a while, the player is carried to the chunk's exit; in a
                    // boss chunk only once its fight is over and its exit open (phase 7, the go sign shown).
                    if (sameChunkFor > 0 && sameChunkFor % 600 == 0 && (!(chunk is EChunk_Boss) || (int)bossPhaseField.GetValue(chunk) >= 7))
                    {
                        carried++;
                        player.Teleport(exit + new Vector2(chunk.IsRightToLeft ? -Game1.TileSize : Game1.TileSize, -Game1.TileSize));
                    }
                    return false;
                }, 60 * 60 * 30);
                Assert.True(done, "stuck in " + MIRIZOGameStateEngine.CurrentState + " environment " + MIRIZOEndlessModeEngine.CurrentEnvironmentNumber + " chunk " + chunkIndex + " at " + Game1.Player.Center / Game1.TileSize + "; carried " + carried + " times");
            }
            finally
            {
                game.Release(Keys.A);
                game.Release(Keys.D);
                game.Release(Keys.Space);
            }
            int[] all = { 0, 1, 2, 3, MIRIZOEndlessModeEngine.MaxLevel };
            Assert.Equal(all, environments.ToArray());
            Assert.Equal(all, bossFights.ToArray());
            Assert.Equal(all, levelClears.ToArray());
            SaveGameData saved = FrontEndTests.SavedData();
            Assert.Equal(streak, saved.EndlessRecords_CurrentStreak);
            Assert.True(saved.EndlessRecords_BestStreak >= streak);
        }
    }
}
