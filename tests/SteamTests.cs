/*
 * Exercises MIRIZOSteamHelper's leaderboards, lobby and cloud saving, along with the daily run and
 * an achievement, against the files kept under the fixture's steam folder. The helper's calls are
 * asynchronous: a test starts one, runs frames until a state such as CurrentUploadState,
 * IsDownloadingScores or ActiveSteamLobbyState changes, and then asserts on the results.
 * Leaderboard tests seed board text files directly under steam/leaderboards and read them back
 * through the Leaderboards screen, which choose, toLeaderboards and pressForRanks drive by key.
 * Changed difficulty, cheat flags, records and STEAM_STANDIN_DIR are put back before the test
 * ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Bleed_II;
using Bleed_II.EndlessMode;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Steamworks;
using Xunit;

namespace Tests
{
    /// <summary> Leaderboards, the daily run, achievements, cloud saves and the netplay lobby through MIRIZOSteamHelper and the Steam stand-in. </summary>
    [Collection("Game")]
    public class SteamTests
    {
        private readonly GameFixture game;
        public SteamTests(GameFixture game) { this.game = game; }

        [Fact]
        public void Leaderboards_AnUploadedScoreIsDownloadedBackRanked_AndOnlyTheBestIsKept()
        {
            game.Settle();
            // The same board receives 500 and then 200; only one row comes back and it holds 500,
            // so the lower second upload did not replace the first.
            foreach (int score in new[] { 500, 200 })
            {
                MIRIZOSteamHelper.MIRIZOLeaderboards_UploadEntry("TEST_BOARD_SCORE", score);
                // Straight after the call the upload is not yet Done, because it finishes on later
                // frames.
                Assert.NotEqual(MIRIZOSteamHelper.UploadState.Done, MIRIZOSteamHelper.CurrentUploadState);
                Assert.True(game.FramesUntil(() => MIRIZOSteamHelper.CurrentUploadState == MIRIZOSteamHelper.UploadState.Done, 300));
                // A few more frames separate one upload from the next.
                game.Frames(5);
            }

            // Global rows ranked 1 to 10 are requested, and the flag stays up until they arrive.
            MIRIZOSteamHelper.MIRIZOLeaderboards_DownloadScores("TEST_BOARD_SCORE", ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 10);
            Assert.True(MIRIZOSteamHelper.IsDownloadingScores);
            Assert.True(game.FramesUntil(() => !MIRIZOSteamHelper.IsDownloadingScores, 300));

            MIRIZOSteamHelper.MIRIZOLeaderboardEntry entry = Assert.Single(MIRIZOSteamHelper.LeaderboardEntryList);
            Assert.Equal(500, entry.Score);
            Assert.Equal(1, entry.GlobalRank);
            Assert.True(entry.IsUsersScore);
        }

        [Fact]
        public void CloudSave_TheSaveIsWrittenToTheCloudFolderAndMergedBackAtLoad()
        {
            game.Settle();
            MIRIZOSaveGameEngine.CurrentData.CanSkipCredits = true;
            MIRIZOSaveGameEngine.Save();
            // Save writes a copy into steam/remote as well as the local file.
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(game.DataFolder, "steam", "remote")));

            // The local file loses the flag; the cloud copy still has it, and the merge keeps it.
            MIRIZOSaveGameEngine.CurrentData.CanSkipCredits = false;
            // With the flag already false in memory, deleting the local file leaves the remote
            // copy as the only possible source of a true after Load.
            File.Delete(MIRIZOSaveGameEngine.SAVE_FILE_PATH_AND_NAME);
            MIRIZOSaveGameEngine.Load();
            Assert.True(MIRIZOSaveGameEngine.CurrentData.CanSkipCredits);
            MIRIZOSaveGameEngine.CurrentData.CanSkipCredits = false;

            // A stage cleared faster in the local file than in the cloud copy keeps the faster time.
            int storedTime = MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Time(DifficultyLevel.Hard, 2, false);
            // 120000 is stored through Save, so the remote copy holds it as well.
            MIRIZOSaveGameEngine.CurrentData.SetStoryRecord_Time(120000, DifficultyLevel.Hard, 2, false);
            MIRIZOSaveGameEngine.Save();
            MIRIZOSaveGameEngine.CurrentData.SetStoryRecord_Time(90000, DifficultyLevel.Hard, 2, false);
            // 90000 goes only into the local file, because serializing by hand skips Save and
            // leaves the remote copy at 120000. Load then sees 90000 locally and 120000 remotely,
            // and keeps the lower number.
            using (FileStream file = File.Create(MIRIZOSaveGameEngine.SAVE_FILE_PATH_AND_NAME))
                new System.Xml.Serialization.XmlSerializer(typeof(SaveGameData)).Serialize(file, MIRIZOSaveGameEngine.CurrentData);
            MIRIZOSaveGameEngine.Load();
            Assert.Equal(90000, MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Time(DifficultyLevel.Hard, 2, false));
            // The original record is put back and saved to both copies.
            MIRIZOSaveGameEngine.CurrentData.SetStoryRecord_Time(storedTime, DifficultyLevel.Hard, 2, false);
            MIRIZOSaveGameEngine.Save();
        }

        [Fact]
        public void Netplay_ALobbyIsCreatedWithTheLocalUserAloneAsHost_AndLeft()
        {
            MIRIZOSteamHelper.MIRIZONetworking_CreateSteamLobby();
            // Lobby creation finishes on a later frame, and up to 120 frames are allowed.
            Assert.True(game.FramesUntil(() => MIRIZOSteamHelper.ActiveSteamLobbyState == MIRIZOSteamHelper.SteamLobbyState.Found, 120));
            Assert.Equal(1, MIRIZOSteamHelper.MIRIZONetworking_GetSteamLobbyMemberCount());
            Assert.True(MIRIZOSteamHelper.MIRIZONetworking_IsHost);

            MIRIZOSteamHelper.MIRIZONetworking_LeaveSteamLobby();
            // Leaving takes effect at once, with no frames run.
            Assert.Equal(MIRIZOSteamHelper.SteamLobbyState.None, MIRIZOSteamHelper.ActiveSteamLobbyState);
            Assert.Equal(0, MIRIZOSteamHelper.MIRIZONetworking_GetSteamLobbyMemberCount());
        }

        /// <summary> Presses the key on the Leaderboards screen until the filter field shows the value. </summary>
        private void choose(string field, object value, Keys key = Keys.Down)
        {
            // The screen's filter fields are private, so they are read by reflection.
            FieldInfo filter = typeof(GameState_Leaderboards).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
            // Values are compared as strings, so both enum values and the plain string Best match.
            // The key is pressed at most eight times, and not at all if the field already shows
            // the value.
            for (int i = 0; i < 8 && filter.GetValue(GameState_Leaderboards.GetInstance()).ToString() != value.ToString(); i++)
                game.Press(key);
            Assert.Equal(value.ToString(), filter.GetValue(GameState_Leaderboards.GetInstance()).ToString());
        }

        /// <summary> Main menu -> Leaderboards with the keys, then Solo, the mode, the difficulty or date, Best and Score chosen. </summary>
        private void toLeaderboards(GameState_Leaderboards.LBGameMode mode, string thirdField, object third)
        {
            FrontEndTests.ToMainMenu(game);
            // Row 0 plus one Down selects the Leaderboards row.
            GameState_MainMenu.GetInstance().ItemSelected = 0;
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.Settle();
            Assert.IsType<GameState_Leaderboards>(MIRIZOGameStateEngine.CurrentState);
            // Two presses of Left, then one Right before each later choice, step through the
            // columns in order: players, mode, then the difficulty or date field.
            game.Press(Keys.Left);
            game.Press(Keys.Left);
            choose("lbPlayers", GameState_Leaderboards.LBPlayers.Solo);
            game.Press(Keys.Right);
            choose("lbGameMode", mode);
            game.Press(Keys.Right);
            choose(thirdField, third);
            // Search style and criteria have keys of their own, Tab and Q.
            choose("lbSearchStyle", "Best", Keys.Tab);
            choose("lbCriteria", GameState_Leaderboards.LBCriteria.Score, Keys.Q);
        }

        /// <summary> A key that starts a download on the Leaderboards screen, then the rows it brought. </summary>
        private int[] pressForRanks(Keys key)
        {
            // If the key started no download, the flag is already down, so the wait returns at
            // once and leaves the previous list.
            game.Press(key);
            Assert.True(game.FramesUntil(() => !MIRIZOSteamHelper.IsDownloadingScores, 300));
            // Global ranks are returned in list order.
            return MIRIZOSteamHelper.LeaderboardEntryList.Select(entry => entry.GlobalRank).ToArray();
        }

        [Fact]
        public void Leaderboards_AnArcadeRunThatEndsIsShownOnItsBoard_InEachView_AndItsReplayIsWatchedFromThere()
        {
            try
            {
                ReplayTests.BeginRecordedArcadeRun(game);

                // Sixty other players above, and three on the time board.
                GameState_Leaderboards.LBGameMode mode = GameState_Playing.GameMode == GameMode.ArcadeNewGame ? GameState_Leaderboards.LBGameMode.NewGame : GameState_Leaderboards.LBGameMode.Freestyle;
                DifficultyLevel difficulty = MIRIZODifficultyEngine.CurrentDifficulty;
                // Both board names come from the screen's own method, so the seeded files are the
                // ones it will later ask for.
                string board = GameState_Leaderboards.GetInstance().GetLeaderboardName(GameState_Leaderboards.LBPlayers.Solo, mode, difficulty, GameState_Leaderboards.LBCriteria.Score);
                string timeBoard = GameState_Leaderboards.GetInstance().GetLeaderboardName(GameState_Leaderboards.LBPlayers.Solo, mode, difficulty, GameState_Leaderboards.LBCriteria.Time);
                string boards = Path.Combine(game.DataFolder, "steam", "leaderboards");
                Directory.CreateDirectory(boards);
                // Each line holds an id counting up from one fixed base, a score of 100 times its
                // index, and ulong.MaxValue as a third field, so the sixty rows carry scores from
                // 100 to 6000.
                File.WriteAllLines(Path.Combine(boards, board + ".txt"), Enumerable.Range(1, 60).Select(i => (76561197960265729UL + (ulong)i) + " " + (100 * i) + " " + ulong.MaxValue));
                // Three rows, with values 60000, 120000 and 180000.
                File.WriteAllLines(Path.Combine(boards, timeBoard + ".txt"), Enumerable.Range(1, 3).Select(i => (76561197960265729UL + (ulong)i) + " " + (60000 * i) + " " + ulong.MaxValue));

                game.Frames(30);
                game.Hold(Keys.D);
                game.Frames(40);
                game.Release(Keys.D);
                game.Frames(90);
                Vector2 end = Game1.Player.Center;
                // Two hits ninety frames apart end the run; the arcade game-over screen then
                // returns to the arcade menu, by which time the run's replay file has been
                // written.
                Game1.Player.TakeDamage(9999, 0);
                game.Frames(90);
                Game1.Player.TakeDamage(9999, 0);
                Assert.True(game.FramesUntil(() => MIRIZOGameStateEngine.CurrentState is GameState_ArcadeGameOver, 3000));
                Assert.True(game.FramesUntil(() => MIRIZOGameStateEngine.CurrentState is GameState_Arcade, 3000));
                byte[] recorded = File.ReadAllBytes(Path.Combine(MIRIZOSaveGameEngine.GetSavePath(), "lastReplay.brp"));

                toLeaderboards(mode, "lbDifficulty", difficulty);
                // The run ranks below all sixty seeded scores, so it is row 61, the last.
                Assert.Equal(Enumerable.Range(1, 61), pressForRanks(Keys.Enter)); // Best: from the top
                Assert.True(MIRIZOSteamHelper.LeaderboardEntryList.Last().IsUsersScore);
                // The time board shows only its three seeded rows.
                Assert.Equal(new[] { 1, 2, 3 }, pressForRanks(Keys.Q));          // Time
                Assert.Equal(61, pressForRanks(Keys.Q).Length);                  // Score again
                // Mine shows the fifty rows above the user plus the user's own row: ranks 11 to
                // 61, 51 rows in all.
                Assert.Equal(Enumerable.Range(11, 51), pressForRanks(Keys.Tab)); // Mine: around the user
                // Friends keeps only the user's row, which is still ranked 61st globally.
                Assert.Equal(new[] { 61 }, pressForRanks(Keys.Tab));             // Friends: the user alone here

                // The entry opens on Back; Up, then OK downloads its replay, and OK again plays it.
                game.Press(Keys.Enter);
                // With only one row listed, Enter opens the user's own entry.
                Assert.IsType<MiniGameState_LeaderboardEntry>(MIRIZOGameStateEngine.CurrentState.CurrentMiniState);
                game.Press(Keys.Up);
                game.Press(Keys.Enter);
                Assert.True(game.FramesUntil(() => MIRIZOSteamHelper.CurrentDownloadState == MIRIZOSteamHelper.DownloadState.Done, 300));
                // The downloaded replay must match, byte for byte, the file that the run wrote.
                Assert.Equal(recorded, MIRIZOSteamHelper.DownloadedReplay);
                game.Press(Keys.Enter);
                Assert.True(MIRIZOReplayEngine.IsWatchingReplay);
                Assert.True(game.FramesUntil(() => MIRIZOReplayEngine.SavedReplay == null, 3000), "every frame was played");
                // Watching ends back on the playing screen once every frame has run.
                Assert.IsType<GameState_Playing>(MIRIZOGameStateEngine.CurrentState);
                // Where the run stood (ReplayTests checks the exact frame-for-frame match).
                Assert.True(Vector2.Distance(end, Game1.Player.Center) < 2, end + " " + Game1.Player.Center);
            }
            finally
            {
                game.Release(Keys.D);
                // Releasing D and calling Reset(false, false) happen even when an assert fails.
                MIRIZOReplayEngine.Reset(false, false);
            }
        }

        [Fact]
        public void DailyRun_OfferedInTheEndlessMenu_PostsToTodaysDailyBoard_AndIsThenNoLongerOffered()
        {
            // Kept so that finally can restore it for the tests that follow.
            DifficultyLevel difficulty = MIRIZODifficultyEngine.CurrentDifficulty;
            try
            {
                FrontEndTests.ToMainMenu(game);
                MIRIZOGameStateEngine.ChangeGameState(GameState_Endless.GetInstance());
                game.Settle();
                Assert.True(MIRIZOEndlessModeEngine.IsDailyAvailable);
                // The cursor must already rest on row 0 when the menu opens.
                Assert.Equal(0, GameState_Endless.GetInstance().ItemSelected); // the Daily Run row
                game.Press(Keys.Enter);
                Assert.True(MIRIZOEndlessModeEngine.IsDailyRun);
                Assert.True(game.FramesUntil(() => MIRIZOGameStateEngine.CurrentState is GameState_Playing && GameState_Playing.CurrentLevel is EndlessEnvironment && !MIRIZOGameStateEngine.InTransition, 3000));
                game.Frames(30);

                // The day picks the character; whoever it is, is hit until the run is over.
                Assert.True(game.FramesUntil(() =>
                {
                    // Every frame spent on the playing screen deals another hit, whichever
                    // character the day picked, until the endless game-over screen appears.
                    if (MIRIZOGameStateEngine.CurrentState is GameState_Playing)
                        Game1.Player.TakeDamage(9999, 0);
                    return MIRIZOGameStateEngine.CurrentState is GameState_EndlessGameOver;
                }, 3000));
                // Waiting for the state to leave Done shows that an upload for the run has begun.
                Assert.True(game.FramesUntil(() => MIRIZOSteamHelper.CurrentUploadState != MIRIZOSteamHelper.UploadState.Done, 600));
                Assert.True(game.FramesUntil(() => MIRIZOGameStateEngine.CurrentState is GameState_Endless, 3000));
                game.Settle();

                // Today's is played: OK on its row starts nothing.
                Assert.False(MIRIZOEndlessModeEngine.IsDailyAvailable);
                // Row 0 is chosen again explicitly; after Enter and thirty frames, the menu is
                // still shown.
                GameState_Endless.GetInstance().ItemSelected = 0;
                game.Press(Keys.Enter);
                game.Frames(30);
                Assert.IsType<GameState_Endless>(MIRIZOGameStateEngine.CurrentState);

                // The Leaderboards screen's Daily board for today shows the run.
                toLeaderboards(GameState_Leaderboards.LBGameMode.Daily, "lbDailyDate", GameState_Leaderboards.LBDailyDate.Today);
                // Only the list that the download leaves behind is checked here, not the returned
                // ranks.
                pressForRanks(Keys.Enter);
                MIRIZOSteamHelper.MIRIZOLeaderboardEntry entry = Assert.Single(MIRIZOSteamHelper.LeaderboardEntryList);
                Assert.True(entry.IsUsersScore);
                // The score encodes a phase, and decoding the user's score must give today's daily
                // phase.
                Assert.Equal(MIRIZOEndlessModeEngine.Daily_TodaysLeaderboardEntryPhase, MIRIZOEndlessModeEngine.GetPhase_FromLeaderboardEntry(entry.Score));
            }
            finally
            {
                MIRIZODifficultyEngine.CurrentDifficulty = difficulty;
            }
        }

        [Fact]
        public void Achievements_BeatingAChallengeBossIsRecordedThroughTheStandIn()
        {
            // A Steam folder of its own, so no earlier unlock counts.
            string folder = Environment.GetEnvironmentVariable("STEAM_STANDIN_DIR");
            // Pointing the variable at a new folder before the fight means the achievements file
            // holds only this run's unlocks; the old value is put back in finally.
            Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", Path.Combine(game.DataFolder, "steam-achievements"));
            // Infinite health keeps the player alive through the boss fight.
            MIRIZOCheatEngine.InfiniteHealth = true;
            try
            {
                game.Settle();
                MIRIZOGameStateEngine.ChangeGameState(GameState_Challenge.GetInstance());
                game.Settle();
                // One boss, BlastJumper, fills the first slot, and the other two slots are empty.
                GameState_Playing.GetInstance().BeginChallengeMode<Level_Challenge_1_city>(ChallengeBossType.BlastJumper, ChallengeBossType.None, ChallengeBossType.None);
                game.Settle();
                Assert.True(game.FramesUntil(() =>
                {
                    // Every active boss takes 20 damage each frame until the level-clear overlay
                    // shows, within 12000 frames.
                    foreach (Boss boss in MIRIZOEntityEngine.FindAllActive<Boss>())
                        boss.TakeDamage(20, 0, Vector2.Zero, Game1.Player);
                    return GameState_Playing.GetInstance().CurrentMiniState is MiniGameState_LevelClear;
                }, 12000));
                // The file must list exactly one achievement, ChallengeOne.
                Assert.Equal(new[] { "ChallengeOne" }, File.ReadAllLines(Path.Combine(game.DataFolder, "steam-achievements", "achievements.txt")));
            }
            finally
            {
                MIRIZOCheatEngine.InfiniteHealth = false;
                Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", folder);
            }
        }
    }
}
