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
    }
}
