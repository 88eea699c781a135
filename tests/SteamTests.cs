using System.IO;
using System.Linq;
using Bleed_II;
using Steamworks;
using Xunit;

namespace Tests
{
    /// <summary> Leaderboards, cloud saves and the netplay lobby through MIRIZOSteamHelper and the Steam stand-in. </summary>
    [Collection("Game")]
    public class SteamTests
    {
        private readonly GameFixture game;
        public SteamTests(GameFixture game) { this.game = game; }

        [Fact]
        public void Leaderboards_AnUploadedScoreIsDownloadedBackRanked_AndOnlyTheBestIsKept()
        {
            game.Settle();
            foreach (int score in new[] { 500, 200 })
            {
                MIRIZOSteamHelper.MIRIZOLeaderboards_UploadEntry("TEST_BOARD_SCORE", score);
                Assert.NotEqual(MIRIZOSteamHelper.UploadState.Done, MIRIZOSteamHelper.CurrentUploadState);
                Assert.True(game.FramesUntil(() => MIRIZOSteamHelper.CurrentUploadState == MIRIZOSteamHelper.UploadState.Done, 300));
                game.Frames(5);
            }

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
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(game.DataFolder, "steam", "remote")));

            // The local file loses the flag; the cloud copy still has it, and the merge keeps it.
            MIRIZOSaveGameEngine.CurrentData.CanSkipCredits = false;
            File.Delete(MIRIZOSaveGameEngine.SAVE_FILE_PATH_AND_NAME);
            MIRIZOSaveGameEngine.Load();
            Assert.True(MIRIZOSaveGameEngine.CurrentData.CanSkipCredits);
            MIRIZOSaveGameEngine.CurrentData.CanSkipCredits = false;
            MIRIZOSaveGameEngine.Save();
        }

        [Fact]
        public void Netplay_ALobbyIsCreatedWithTheLocalUserAloneAsHost_AndLeft()
        {
            MIRIZOSteamHelper.MIRIZONetworking_CreateSteamLobby();
            Assert.True(game.FramesUntil(() => MIRIZOSteamHelper.ActiveSteamLobbyState == MIRIZOSteamHelper.SteamLobbyState.Found, 120));
            Assert.Equal(1, MIRIZOSteamHelper.MIRIZONetworking_GetSteamLobbyMemberCount());
            Assert.True(MIRIZOSteamHelper.MIRIZONetworking_IsHost);

            MIRIZOSteamHelper.MIRIZONetworking_LeaveSteamLobby();
            Assert.Equal(MIRIZOSteamHelper.SteamLobbyState.None, MIRIZOSteamHelper.ActiveSteamLobbyState);
            Assert.Equal(0, MIRIZOSteamHelper.MIRIZONetworking_GetSteamLobbyMemberCount());
        }

        [Fact]
        public void Leaderboards_AnArcadeRunThatEndsUploadsItsScoreToItsBoard()
        {
            FrontEndTests.ToMainMenu(game);
            MIRIZOGameStateEngine.ChangeGameState(GameState_Arcade.GetInstance());
            game.Settle();
            GameState_Arcade.GetInstance().ItemSelected = 2; // Begin
            game.Press(Microsoft.Xna.Framework.Input.Keys.Enter);
            Assert.True(game.FramesUntil(() => MIRIZOGameStateEngine.CurrentState is GameState_Playing && !MIRIZOGameStateEngine.InTransition, 600));
            game.Frames(30);

            Game1.Player.TakeDamage(9999, 0);
            game.Frames(90);
            Game1.Player.TakeDamage(9999, 0);
            Assert.True(game.FramesUntil(() => MIRIZOGameStateEngine.CurrentState is GameState_ArcadeGameOver, 3000));
            Assert.True(game.FramesUntil(() => MIRIZOSteamHelper.CurrentUploadState != MIRIZOSteamHelper.UploadState.Done, 600));
            Assert.True(game.FramesUntil(() => MIRIZOSteamHelper.CurrentUploadState == MIRIZOSteamHelper.UploadState.Done, 600));
            game.Frames(5);

            GameState_Leaderboards.LBGameMode mode = GameState_Playing.GameMode == GameMode.ArcadeNewGame ? GameState_Leaderboards.LBGameMode.NewGame : GameState_Leaderboards.LBGameMode.Freestyle;
            string board = GameState_Leaderboards.GetInstance().GetLeaderboardName(GameState_Leaderboards.LBPlayers.Solo, mode, MIRIZODifficultyEngine.CurrentDifficulty, GameState_Leaderboards.LBCriteria.Score);
            MIRIZOSteamHelper.MIRIZOLeaderboards_DownloadScores(board, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -4, 5);
            Assert.True(game.FramesUntil(() => !MIRIZOSteamHelper.IsDownloadingScores, 300));
            Assert.Contains(MIRIZOSteamHelper.LeaderboardEntryList, entry => entry.IsUsersScore);
        }
    }
}
