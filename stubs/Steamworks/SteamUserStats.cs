// Local stand-in for the Steam client (Steamworks.NET names): achievements and leaderboards, kept as text files in the stand-in folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Steamworks
{
    /// <summary>
    /// Achievements set are written to "achievements.txt" (one name a line) by StoreStats.
    /// Each leaderboard is "leaderboards/&lt;name&gt;.txt", one entry a line: Steam ID, score,
    /// UGC handle, then the details. Boards whose name ends in TIME rank the lowest score first,
    /// all others the highest; equal scores keep the order they were posted in.
    /// </summary>
    public static class SteamUserStats
    {
        #region achievements

        private static readonly HashSet<string> achievements = new HashSet<string>();
        private static string achievementsFolder;

        private static string achievementsPath
        {
            get { return Path.Combine(StandInStore.Folder, "achievements.txt"); }
        }

        /// <summary>Stored achievements are read again whenever the stand-in folder has changed.</summary>
        private static void loadAchievements()
        {
            if (achievementsFolder == StandInStore.Folder)
                return;
            achievementsFolder = StandInStore.Folder;
            achievements.Clear();
            if (File.Exists(achievementsPath))
                foreach (string line in File.ReadAllLines(achievementsPath))
                    if (line.Trim().Length > 0)
                        achievements.Add(line.Trim());
        }

        /// <summary>
        /// Any non-empty name is accepted and true is returned, whereas Steam returns false for an
        /// achievement that is not defined in the app's configuration.
        /// </summary>
        public static bool SetAchievement(string pchName)
        {
            if (string.IsNullOrEmpty(pchName))
                return false;
            loadAchievements();
            achievements.Add(pchName);
            return true;
        }

        /// <summary>
        /// The achievements are written to disk at once and no UserStatsStored_t callback is
        /// posted, while Steam sends the stats to its servers and reports the outcome through that
        /// callback.
        /// </summary>
        public static bool StoreStats()
        {
            loadAchievements();
            Directory.CreateDirectory(StandInStore.Folder);
            File.WriteAllLines(achievementsPath, achievements.OrderBy(a => a, StringComparer.Ordinal));
            return true;
        }

        #endregion

        #region leaderboards

        private class BoardEntry
        {
            public ulong SteamID;
            public int Score;
            public ulong UGC = UGCHandle_t.Invalid.m_UGCHandle;
            public int[] Details = new int[0];
        }

        private class DownloadedEntry
        {
            public LeaderboardEntry_t Entry;
            public int[] Details;
        }

        private static readonly List<string> boardNames = new List<string>();
        private static readonly Dictionary<ulong, List<DownloadedEntry>> downloads = new Dictionary<ulong, List<DownloadedEntry>>();
        private static ulong lastDownload = 0;

        private static string boardPath(string name)
        {
            return Path.Combine(StandInStore.SubFolder("leaderboards"), name + ".txt");
        }

        /// <summary>Board handles are 1 + the board's place in this run's list of names.</summary>
        private static string boardName(SteamLeaderboard_t hSteamLeaderboard)
        {
            ulong index = hSteamLeaderboard.m_SteamLeaderboard - 1;
            if (hSteamLeaderboard.m_SteamLeaderboard == 0 || index >= (ulong)boardNames.Count)
                return null;
            return boardNames[(int)index];
        }

        private static bool ranksLowestFirst(string name)
        {
            return name.EndsWith("TIME", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The board's entries, best first.</summary>
        private static List<BoardEntry> readBoard(string name)
        {
            List<BoardEntry> entries = new List<BoardEntry>();
            if (File.Exists(boardPath(name)))
            {
                foreach (string line in File.ReadAllLines(boardPath(name)))
                {
                    string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 3)
                        continue;
                    BoardEntry entry = new BoardEntry();
                    entry.SteamID = ulong.Parse(parts[0], CultureInfo.InvariantCulture);
                    entry.Score = int.Parse(parts[1], CultureInfo.InvariantCulture);
                    entry.UGC = ulong.Parse(parts[2], CultureInfo.InvariantCulture);
                    entry.Details = parts.Skip(3).Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                    entries.Add(entry);
                }
            }
            // OrderBy is stable, so equal scores stay in the order they were posted.
            if (ranksLowestFirst(name))
                return entries.OrderBy(e => e.Score).ToList();
            return entries.OrderByDescending(e => e.Score).ToList();
        }

        private static void writeBoard(string name, List<BoardEntry> entries)
        {
            File.WriteAllLines(boardPath(name), entries.Select(e =>
                string.Join(" ", new[] { e.SteamID.ToString(CultureInfo.InvariantCulture), e.Score.ToString(CultureInfo.InvariantCulture), e.UGC.ToString(CultureInfo.InvariantCulture) }
                    .Concat(e.Details.Select(d => d.ToString(CultureInfo.InvariantCulture))))));
        }

        /// <summary>Completes with LeaderboardFindResult_t; the board is created (empty) when it does not exist yet.</summary>
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            LeaderboardFindResult_t result = new LeaderboardFindResult_t();
            // Steam's FindLeaderboard reports m_bLeaderboardFound 0 for a board that does not
            // exist and only FindOrCreateLeaderboard creates one, but this stub creates the board
            // file for any usable name.
            if (!string.IsNullOrEmpty(pchLeaderboardName) && pchLeaderboardName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
            {
                if (!File.Exists(boardPath(pchLeaderboardName)))
                    File.WriteAllText(boardPath(pchLeaderboardName), string.Empty);
                if (!boardNames.Contains(pchLeaderboardName))
                    boardNames.Add(pchLeaderboardName);
                result.m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)boardNames.IndexOf(pchLeaderboardName) + 1);
                result.m_bLeaderboardFound = 1;
            }
            return StandInCalls.Finish(result);
        }

        /// <summary>
        /// Completes with LeaderboardScoreUploaded_t. KeepBest keeps the user's entry (score,
        /// details and attached file) unless the new score ranks better; a changed entry loses
        /// its attached file until AttachLeaderboardUGC is called again.
        /// </summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t();
            result.m_hSteamLeaderboard = hSteamLeaderboard;
            result.m_nScore = nScore;

            string name = boardName(hSteamLeaderboard);
            if (name != null)
            {
                List<BoardEntry> entries = readBoard(name);
                BoardEntry mine = entries.FirstOrDefault(e => e.SteamID == StandInStore.LocalUser.m_SteamID);
                result.m_nGlobalRankPrevious = mine == null ? 0 : entries.IndexOf(mine) + 1;

                bool better = mine == null || (ranksLowestFirst(name) ? nScore < mine.Score : nScore > mine.Score);
                if (eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate || better)
                {
                    if (mine != null)
                        entries.Remove(mine);
                    mine = new BoardEntry();
                    mine.SteamID = StandInStore.LocalUser.m_SteamID;
                    mine.Score = nScore;
                    // The details are not capped here, whereas Steam keeps at most 64 details per
                    // entry.
                    if (pScoreDetails != null)
                        mine.Details = pScoreDetails.Take(Math.Max(0, cScoreDetailsCount)).ToArray();
                    entries.Add(mine);
                    writeBoard(name, entries);
                    entries = readBoard(name);
                    result.m_bScoreChanged = 1;
                }
                result.m_nGlobalRankNew = entries.FindIndex(e => e.SteamID == StandInStore.LocalUser.m_SteamID) + 1;
                result.m_bSuccess = 1;
            }
            return StandInCalls.Finish(result);
        }

        /// <summary>Completes with LeaderboardUGCSet_t; fails when the user has no entry on the board.</summary>
        public static SteamAPICall_t AttachLeaderboardUGC(SteamLeaderboard_t hSteamLeaderboard, UGCHandle_t hUGC)
        {
            LeaderboardUGCSet_t result = new LeaderboardUGCSet_t();
            result.m_hSteamLeaderboard = hSteamLeaderboard;
            result.m_eResult = EResult.k_EResultFail;

            string name = boardName(hSteamLeaderboard);
            if (name != null)
            {
                List<BoardEntry> entries = readBoard(name);
                BoardEntry mine = entries.FirstOrDefault(e => e.SteamID == StandInStore.LocalUser.m_SteamID);
                if (mine != null)
                {
                    mine.UGC = hUGC.m_UGCHandle;
                    writeBoard(name, entries);
                    result.m_eResult = EResult.k_EResultOK;
                }
            }
            return StandInCalls.Finish(result);
        }

        /// <summary>
        /// Completes with LeaderboardScoresDownloaded_t. Global: ranks nRangeStart..nRangeEnd
        /// (from 1). Around user: the user's rank plus nRangeStart..nRangeEnd, nothing when the
        /// user has no entry. Friends: the user's own entry (the local user has no friends here).
        /// </summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            List<DownloadedEntry> rows = new List<DownloadedEntry>();
            string name = boardName(hSteamLeaderboard);
            if (name != null)
            {
                List<BoardEntry> entries = readBoard(name);
                int mine = entries.FindIndex(e => e.SteamID == StandInStore.LocalUser.m_SteamID);
                int first = 0;
                int last = -1;
                switch (eLeaderboardDataRequest)
                {
                    case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal:
                        first = Math.Max(nRangeStart, 1) - 1;
                        last = nRangeEnd - 1;
                        break;
                    case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser:
                        if (mine >= 0)
                        {
                            first = Math.Max(mine + nRangeStart, 0);
                            last = mine + nRangeEnd;
                        }
                        break;
                    case ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends:
                        first = last = mine;
                        break;
                }
                for (int i = Math.Max(first, 0); i <= last && i < entries.Count; i++)
                {
                    DownloadedEntry row = new DownloadedEntry();
                    row.Entry.m_steamIDUser = new CSteamID(entries[i].SteamID);
                    row.Entry.m_nGlobalRank = i + 1;
                    row.Entry.m_nScore = entries[i].Score;
                    row.Entry.m_cDetails = entries[i].Details.Length;
                    row.Entry.m_hUGC = new UGCHandle_t(entries[i].UGC);
                    row.Details = entries[i].Details;
                    rows.Add(row);
                }
            }

            lastDownload++;
            downloads[lastDownload] = rows;

            LeaderboardScoresDownloaded_t result = new LeaderboardScoresDownloaded_t();
            result.m_hSteamLeaderboard = hSteamLeaderboard;
            result.m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(lastDownload);
            result.m_cEntryCount = rows.Count;
            return StandInCalls.Finish(result);
        }

        /// <summary>
        /// Row index of a download (from 0); false past its last row. Up to cDetailsMax details
        /// are copied into pDetails.
        /// </summary>
        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            pLeaderboardEntry = new LeaderboardEntry_t();
            List<DownloadedEntry> rows;
            if (!downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out rows) || index < 0 || index >= rows.Count)
                return false;

            pLeaderboardEntry = rows[index].Entry;
            if (pDetails != null)
                Array.Copy(rows[index].Details, pDetails, Math.Min(Math.Min(cDetailsMax, pDetails.Length), rows[index].Details.Length));
            return true;
        }

        #endregion
    }
}
