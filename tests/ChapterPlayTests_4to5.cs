/*
 * Plays chapters 4 and 5 of story mode through the shared game fixture. begin writes cleared
 * records for the earlier chapters into the save and starts the first stage. drive steps frames:
 * it records each stage type met, damages the named bosses every tenth frame, and runs a per-stage
 * step or holds keys. finish checks the clear screen and the stage order, then presses Enter until
 * the intermission and checks the save's cleared level. begin and drive share the stage list and
 * frame counter across a test's calls, so begin must come first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Chapters 4 and 5 played through in story mode: every stage reached in order, every boss fight
    /// started and won (the bosses take damage in code), the level-clear screen, the save's record of
    /// the chapter, and the intermission after it.
    /// </summary>
    [Collection("Game")]
    public class ChapterPlayTests_4to5
    {
        private readonly GameFixture game;
        public ChapterPlayTests_4to5(GameFixture game) { this.game = game; }

        /// <summary>
        /// Read by reflection because checkpointPhase is a non-public instance field of Level;
        /// phase fails if the field is not found.
        /// </summary>
        private static readonly FieldInfo phaseField = typeof(Level).GetField("checkpointPhase", BindingFlags.NonPublic | BindingFlags.Instance);
        private static Level level => GameState_Playing.CurrentLevel;
        private static int phase => (int)phaseField.GetValue(level);
        /// <summary>
        /// Player position in tiles, used as drive's stop conditions in chapter 5; px &gt; 80 holds
        /// once the center passes 80 tile widths.
        /// </summary>
        private static float px => Game1.Player.Center.X / Game1.TileSize;
        private static float py => Game1.Player.Center.Y / Game1.TileSize;
        private readonly List<Type> stagesSeen = new List<Type>();
        /// <summary>
        /// Counts frames across every drive call of a test, so the tenth-frame boss damage and the
        /// 120-frame talk box cadence keep their rhythm from one drive to the next.
        /// </summary>
        private int frame;

        private static bool cleared => MIRIZOGameStateEngine.CurrentState.CurrentMiniState is MiniGameState_LevelClear;

        /// <summary>
        /// Runs frames until done holds: every frame notes the stage, damages the named bosses and
        /// runs the stage's own step; the keys are held meanwhile.
        /// </summary>
        private bool drive(Func<bool> done, string[] bosses, Action step = null, int max = 6000, params Keys[] keys)
        {
            foreach (Keys k in keys) game.Hold(k);
            try
            {
                return game.FramesUntil(() =>
                {
                    frame++;
                    // Recorded before done is checked, so the stage that satisfies done is still
                    // listed; finish compares this list in order.
                    if (!stagesSeen.Contains(level.GetType())) stagesSeen.Add(level.GetType());
                    if (done()) return true;
                    // During a transition or outside play, nothing is damaged and no step runs,
                    // but the frame still counts toward max.
                    if (MIRIZOGameStateEngine.InTransition || !(MIRIZOGameStateEngine.CurrentState is GameState_Playing)) return false;
                    // Every tenth frame, each active boss whose class name is in bosses takes 150
                    // damage; an empty list spares every boss.
                    if (frame % 10 == 0)
                        foreach (Boss b in MIRIZOEntityEngine.FindAllActive<Boss>())
                            if (Array.IndexOf(bosses, b.GetType().Name) >= 0) b.TakeDamage(150, 0, Vector2.Zero, Game1.Player);
                    step?.Invoke();
                    return false;
                }, max);
            }
            finally { foreach (Keys k in keys) game.Release(k); }
        }

        private void begin<T>(int chapter) where T : Level, new()
        {
            game.Settle();
            // A save in which the chapters before this one are cleared, as their level-clear screens record them.
            for (int lv = 0; lv < chapter; lv++)
                if (MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Time(DifficultyLevel.Medium_1, lv, false) <= 0)
                    MIRIZOSaveGameEngine.CurrentData.SetStoryRecord_Time(600000, DifficultyLevel.Medium_1, lv, false);
            GameState_Playing.GameMode = GameMode.Story;
            GameState_Playing.GetInstance().BeginMission<T>(Transition_LevelIntro.GetInstance(chapter));
            game.Settle();
            Assert.IsType<T>(level);
            // Emptied after the first stage has loaded; drive's first frame adds that stage again,
            // so finish's list starts with it.
            stagesSeen.Clear();
        }

        private void finish(int chapter, params Type[] stages)
        {
            Assert.True(cleared, "no level-clear screen; stages seen: " + string.Join(",", stagesSeen));
            Assert.Equal(stages, stagesSeen.ToArray());
            // Each try presses Enter and also runs 30 frames, so the 60-try limit covers far more
            // than 60 frames of the clear screen.
            Assert.True(game.FramesUntil(() =>
            {
                if (MIRIZOGameStateEngine.CurrentState is GameState_Intermission) return true;
                game.Press(Keys.Enter);
                game.Frames(30);
                return false;
            }, 60));
            // At least, not equal, since the save may already hold a higher cleared level.
            Assert.True(MIRIZOSaveGameEngine.CurrentData.MaxClearedLevel >= chapter);
        }

        [Fact]
        public void Chapter4_IsPlayedThrough_ToTheIntermission()
        {
            // Chapter 4 is index 3: begin marks levels 0 to 2 cleared, and finish expects
            // MaxClearedLevel to be at least 3.
            begin<Level_4_launch_1>(3);
            MIRIZOCheatEngine.InfiniteHealth = true;
            try
            {
                string[] bosses = { "B_ChaffSpammer", "B_RoboGuppy", "B_RoboWorm", "B_RoboWhiteCore", "B_RoboBunny" };
                Assert.True(drive(() => cleared, bosses, () =>
                {
                    // While any mini state is up, the player is not moved. Every 120th frame its
                    // pressedOK is found by reflection and called; if no such method exists, the
                    // null-conditional does nothing.
                    if (MIRIZOGameStateEngine.CurrentState.CurrentMiniState != null)
                    {
                        // A talk box: go on as its OK does.
                        if (frame % 120 == 0) MIRIZOGameStateEngine.CurrentState.CurrentMiniState.GetType().GetMethod("pressedOK", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)?.Invoke(MIRIZOGameStateEngine.CurrentState.CurrentMiniState, null);
                        return;
                    }
                    Vector2 p = Game1.Player.Center;
                    // In the first stage's opening checkpoint, once phase is 2 the player moves 24
                    // right a frame, never past the capped x.
                    if (level is Level_4_launch_1 && level.Checkpoint == 0 && phase == 2)
                        Game1.Player.Teleport(new Vector2(Math.Min(p.X + 24, 62 * 64), p.Y));
                    else if (level is Level_4_launch_2)
                    {
                        // Keep up with the scrolling screen and shoot the gates' weak points.
                        Game1.Player.Teleport(new Vector2(phase >= 2 ? p.X + 16 : Game1.Camera.Center.X - 8 * 64, p.Y));
                        foreach (Entity e in MIRIZOEntityEngine.FindAllActive<Entity>())
                            if (e.GetType().Name == "WE_WeakPoint" && Math.Abs(e.Center.X - Game1.Camera.Center.X) < 1200)
                                e.GetType().GetMethod("KillMe")?.Invoke(e, null);
                    }
                    else if (level is Level_4_launch_3 && level.Checkpoint == 0 && p.X + 20 < 338 * 64)
                    {
                        // Walk the long route a step a frame, along the floor.
                        float x = p.X + 20;
                        int[,] g = level.Grid_Collision;
                        int top = g.GetLength(0);
                        // Scans the columns from 40 left to 40 right of the new x, finding in each
                        // the first non-zero row from the top; the smallest such row is the
                        // highest floor. If the columns' first solid rows are 12 and 10, top is
                        // 10.
                        for (int col = (int)((x - 40) / 64); col <= (int)((x + 40) / 64); col++)
                        {
                            // Columns past the grid's right edge are clamped to the last one. A
                            // column with no solid cell gives the row count, which leaves top
                            // unchanged.
                            int c = Math.Min(col, g.GetLength(1) - 1), row = 0;
                            while (row < g.GetLength(0) && g[row, c] == 0) row++;
                            top = Math.Min(top, row);
                        }
                        // The player is placed 80 above the floor's top edge: top 10 gives y = 10
                        // * 64 - 80 = 560.
                        Game1.Player.Teleport(new Vector2(x, top * 64 - 80));
                    }
                }, 9000));
            }
            finally { MIRIZOCheatEngine.InfiniteHealth = false; }
            finish(3, typeof(Level_4_launch_1), typeof(Level_4_launch_2), typeof(Level_4_launch_3));
        }

        [Fact]
        public void Chapter5_IsPlayedThrough_ToTheIntermission()
        {
            begin<Level_5_space_1>(4);
            MIRIZOCheatEngine.InfiniteHealth = true;
            try
            {
                string[] bosses = { "B_SegmentSlider", "B_WarshipCore_PI", "B_WarshipCore_PII", "B_BattalionII" };
                // With this empty list, drive damages no boss while the player walks.
                string[] none = { };
                // Stage 1: out along the station, back, and onto the tram to the slider fight.
                Assert.True(drive(() => level.Checkpoint == 1, none, max: 1200));
                // These walks are timed, not asserted: with done always false, drive runs to max,
                // here 60 * 20 = 1200 frames holding D, then back with A and out again with D.
                drive(() => false, none, max: 60 * 20, keys: Keys.D);
                drive(() => false, none, max: 60 * 16, keys: Keys.A);
                drive(() => false, none, max: 60 * 8, keys: Keys.D);
                Assert.True(drive(() => level.Checkpoint == 3, none, max: 3000));
                // Boss damage is on for the tram ride and the slider fight; the stage ends once
                // the next stage's level type is loaded.
                Assert.True(drive(() => level is Level_5_space_2, bosses, max: 60 * 70));
                // Stage 2: through the ship in free fall, up the shaft, the core's two phases, and out.
                Assert.True(drive(() => level.Checkpoint == 1, none, max: 1200));
                // Each leg holds one key until a tile coordinate is passed or 900 frames elapse;
                // only the checkpoint at the end of the route is asserted.
                drive(() => px > 80, none, max: 900, keys: Keys.D);
                drive(() => py < 150, none, max: 900, keys: Keys.W);
                drive(() => px > 138, none, max: 900, keys: Keys.D);
                drive(() => py > 182, none, max: 900, keys: Keys.S);
                drive(() => px > 188, none, max: 900, keys: Keys.D);
                drive(() => py < 150, none, max: 900, keys: Keys.W);
                drive(() => px > 242, none, max: 900, keys: Keys.D);
                Assert.True(drive(() => level.Checkpoint == 2, none, max: 2700, keys: Keys.W));
                Assert.True(drive(() => level.Checkpoint == 4, bosses, max: 60 * 90));
                Assert.True(drive(() => phase >= 8, none, max: 1200));
                drive(() => px > 241, none, max: 300, keys: Keys.D);
                drive(() => px < 244, none, max: 300, keys: Keys.A);
                drive(() => py < 22, none, max: 1200, keys: Keys.W);
                Assert.True(drive(() => level is Level_5_space_3, none, max: 1500, keys: Keys.D));
                // Stage 3: along the hall to the battalion; stage 4 is the outro.
                game.Settle();
                drive(() => px > 160, none, max: 3000, keys: Keys.D);
                // The fourth stage gets no drive of its own: this drive records it while waiting
                // for the clear screen, so finish finds it in the list.
                Assert.True(drive(() => cleared, bosses, max: 60 * 70));
            }
            finally { MIRIZOCheatEngine.InfiniteHealth = false; }
            finish(4, typeof(Level_5_space_1), typeof(Level_5_space_2), typeof(Level_5_space_3), typeof(Level_5_space_4));
        }
    }
}
