using System;
using System.Linq;
using Bleed_II;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The story chapters: each opens from the level select's call with its level-intro transition,
    /// and each of its stages starts and runs; an invader placed in a stage dies to the player's shots.
    /// </summary>
    [Collection("Game")]
    public class StoryTests
    {
        private readonly GameFixture game;
        public StoryTests(GameFixture game) { this.game = game; }

        public static TheoryData<int, Type[]> Chapters = new TheoryData<int, Type[]>
        {
            { 0, new[] { typeof(Level_1_city_1), typeof(Level_1_city_2), typeof(Level_1_city_3), typeof(Level_1_city_4), typeof(Level_1_city_5), typeof(Level_1_city_6) } },
            { 1, new[] { typeof(Level_2_highway_1), typeof(Level_2_highway_2), typeof(Level_2_highway_3) } },
            { 2, new[] { typeof(Level_3_airship_1), typeof(Level_3_airship_2), typeof(Level_3_airship_3) } },
            { 3, new[] { typeof(Level_4_launch_1), typeof(Level_4_launch_2), typeof(Level_4_launch_3) } },
            { 4, new[] { typeof(Level_5_space_1), typeof(Level_5_space_2), typeof(Level_5_space_3), typeof(Level_5_space_4) } },
            { 5, new[] { typeof(Level_6_arena_1) } },
            { 6, new[] { typeof(Level_7_final_1), typeof(Level_7_final_2), typeof(Level_7_final_3), typeof(Level_7_final_4), typeof(Level_7_final_5) } },
        };

        private static void beginMission(Type level, MIRIZOTransition transition)
        {
            typeof(GameState_Playing).GetMethod("BeginMission").MakeGenericMethod(level).Invoke(GameState_Playing.GetInstance(), new object[] { transition });
        }

        [Theory]
        [MemberData(nameof(Chapters))]
        public void Chapter_OpensWithItsIntro_AndEveryStageStartsAndRuns(int chapter, Type[] stages)
        {
            game.Settle();
            GameState_Playing.GameMode = GameMode.Story;
            MIRIZOCheatEngine.InfiniteHealth = true;
            try
            {
                for (int i = 0; i < stages.Length; i++)
                {
                    beginMission(stages[i], i == 0 ? Transition_LevelIntro.GetInstance(chapter) : null);
                    game.Settle();
                    Assert.IsType(stages[i], GameState_Playing.CurrentLevel);

                    game.Frames(120);
                    Assert.IsType<GameState_Playing>(MIRIZOGameStateEngine.CurrentState);
                    if (i == 0) Assert.NotEqual(LevelIdentifier.Unknown, GameState_Playing.CurrentLevel.LevelInfo);
                }
            }
            finally { MIRIZOCheatEngine.InfiniteHealth = false; }
        }

        /// <summary> The mouse held, the cursor on the first grunt of chapter 1's second stage: it dies, and the score rises. </summary>
        [Fact]
        public void PlacedGrunt_DiesToThePlayersShots_AndTheScoreRises()
        {
            game.Settle();
            GameState_Playing.GameMode = GameMode.Story;
            GameState_Playing.GetInstance().BeginMission<Level_1_city_2>();
            game.Settle();
            E_Invader_Grunt grunt = MIRIZOEntityEngine.FindAllActive<E_Invader_Grunt>().OrderBy(g => g.Center.X).First();
            Game1.Player.Teleport(grunt.Center - new Microsoft.Xna.Framework.Vector2(6 * Game1.TileSize, 0));
            game.Frames(30);
            int points = MIRIZOStatsEngine.PointsEarned_BeforeBonus;

            game.Mouse("mousemove 640 360 mousedown 1");
            try
            {
                Assert.True(game.FramesUntil(() => { game.PointAt(grunt.Center); return !grunt.Alive; }, 300), "the grunt took " + (grunt.MaxHealth - grunt.Health) + " and lives");
            }
            finally
            {
                game.Mouse("mouseup 1");
                // The cursor is left in the corner, where it hovers no menu item of the tests after this one.
                Game1.ResetCursorPosition();
            }
            Assert.True(MIRIZOStatsEngine.PointsEarned_BeforeBonus > points, "the score rose");
        }
    }
}
