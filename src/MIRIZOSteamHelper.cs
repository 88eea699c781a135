/*
 * Wraps Steamworks.NET for the game. It starts and pumps the Steam API, sets achievements from
 * save and game state, keeps the save file in Steam Cloud as XML, runs leaderboard and replay
 * transfers, and carries netplay through a friends-only lobby and P2P packets. Each asynchronous
 * leaderboard or replay job is a SteamCommand held in the single currentCommand slot: the start
 * methods refuse while that slot is taken, and Update frees it once the command's callbacks mark
 * it finished. Results land in shared static fields that game screens poll (the entry list, upload
 * and download states, the downloaded replay), and score downloads also alert the leaderboard
 * screen directly. GetInstance must run first, because only its constructor calls SteamAPI.Init,
 * and Update must run every frame so Steam callbacks fire and received packets reach their
 * handlers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;


using Steamworks;

namespace Bleed_II
{
    public class MIRIZOSteamHelper
    {
        /// <summary>
        /// Set only by Initialize from the result of SteamAPI.Init. Almost every public member
        /// returns early, or returns false, 0 or fresh data, while it is false, so nothing reaches
        /// Steam before GetInstance has run.
        /// </summary>
        private static bool isSteamInitialized = false;
        /// <summary>
        /// Name of the save in Steam Remote Storage, used alike for writing, the existence check,
        /// the size query and reading. A cloud save stored under an earlier name is no longer found
        /// after a change, and fresh data is loaded instead.
        /// </summary>
        public static string CLOUD_SAVE_GAME_FILE_NAME = "saveGame.sav";

        /// <summary>
        /// The one asynchronous Steam job in flight. The start methods for downloads, uploads,
        /// replays and the daily check all refuse while it is non-null, and Update clears it once
        /// IsFinished is true, so at most one such job runs at a time.
        /// </summary>
        private static SteamCommand currentCommand = null;
        /// <summary>
        /// Handle of the leaderboard most recently found by any command. Uploads and downloads
        /// overwrite it, and replay attachment reads it, so it must still name the right board at
        /// the moment an attach call is made.
        /// </summary>
        private static SteamLeaderboard_t activeLeaderboard;
        /// <summary>
        /// Handle to the last downloaded batch of entries. PopulateLeaderboardEntries reads from
        /// it, so every download callback stores it first and only then calls that method.
        /// </summary>
        private static SteamLeaderboardEntries_t m_SteamLeaderboardEntries;
        private static LeaderboardFindState activeLeaderboardState = LeaderboardFindState.None;
        /// <summary>
        /// The rows shown by the leaderboard screen. Downloads clear and refill it in place; the
        /// daily download instead swaps in a new list object, so a reference taken earlier through
        /// LeaderboardEntryList can be left pointing at an emptied list.
        /// </summary>
        private static List<MIRIZOLeaderboardEntry> leaderboardEntryList = new List<MIRIZOLeaderboardEntry>();
        /// <summary>
        /// True from a download command's Execute until its final callback, or until its board is
        /// not found. Score downloads and the daily check refuse to start while it is set.
        /// </summary>
        private static bool isDownloadingScores = false;
        /// <summary>
        /// Done is the idle value. An upload only starts from Done, and every branch that ends the
        /// upload chain sets it back to Done.
        /// </summary>
        private static UploadState currentUploadState = UploadState.Done;
        private static DownloadState currentDownloadState = DownloadState.Done;

        // To ensure persisitence
        private static MIRIZOSteamHelper instance;

        /// <summary>
        /// Private, so GetInstance is the only way to build it. Initialize runs before the platform
        /// checks, and a failed check only writes to the console and returns: the value
        /// SteamAPI.Init gave isSteamInitialized stays as it was.
        /// </summary>
        private MIRIZOSteamHelper()
        {

            Initialize();

            // Packsize.Test and DllCheck.Test are Steamworks.NET checks that the loaded managed
            // assembly and the native library match the running platform.
            if (!Packsize.Test())
            {
                Console.WriteLine("You're using the wrong Steamworks.NET Assembly for this platform!");
                return;
            }
            if (!DllCheck.Test())
            {
                Console.WriteLine("You're using the wrong dlls for this platform!");
                return;
            }
            // Maybe get rid of this if I don't need to listen to callbacks.
            InitializeCallbacks();
        }

        /// <summary>
        /// Lazily builds the single instance on the first call. That first call is what starts
        /// Steam, so it must come before Update or any other member is expected to do anything.
        /// </summary>
        public static MIRIZOSteamHelper GetInstance()
        {
            if (instance == null)
            {
                instance = new MIRIZOSteamHelper();

            }

            return instance;
        }

        public static bool IsSteamInitialized
        {
            get { return isSteamInitialized; }
        }

        #region generic
        private static void InitializeCallbacks()
        {
        }

        /// <summary>
        /// SteamAPI.Init returns false when Steam cannot be started, for example when the client is
        /// not running. Nothing calls Init again, so every guarded member then stays inert for the
        /// whole session.
        /// </summary>
        private static void Initialize()
        {
            isSteamInitialized = SteamAPI.Init();
        }

        /// <summary>
        /// Call this once per frame. Finished commands are released before RunCallbacks, so a
        /// command that completes during this frame's callbacks keeps the slot until the next
        /// frame. A new command started right after a completion is therefore refused for one
        /// frame. While in a Steam lobby, the netplay packets that have arrived are then read.
        /// </summary>
        public static void Update()
        {
            if (!IsSteamInitialized)
                return;

            if (currentCommand != null)
            {
                if (currentCommand.IsFinished)
                    currentCommand = null;
            }

            SteamAPI.RunCallbacks();

            // Packets are only read once a lobby is Found; while a lobby is still Creating, no P2P
            // packets are read here.
            if (ActiveSteamLobbyState == SteamLobbyState.Found)
                MIRIZONetworking_ReadPackets_P2P();
        }

        /// <summary>
        /// Pairs with the Init done by GetInstance, and is skipped when that Init failed.
        /// </summary>
        public static void Shutdown()
        {
            if (!IsSteamInitialized)
                return;
            SteamAPI.Shutdown();
        }
        #endregion

        #region achievements
        /// <summary>
        /// Awards an achievement by its API name, which is the enum member's name as returned by
        /// ToString, so every Bleed2Achievement member must be spelled exactly as the achievement
        /// is named in Steam. Does nothing when Steam is down or saves and achievements are locked.
        /// StoreStats follows every single set, so a check that awards several achievements sends
        /// several stores.
        /// </summary>
        private static void setAchievement(Bleed2Achievement achievement)
        {
            if (!IsSteamInitialized) { return; }
            if (MIRIZOSaveGameEngine.SavesAndCheevosLocked) { return; }

            //We need to search for the achievement first (so that we can refer to achievements via string, which is easier/better)
            SteamUserStats.SetAchievement(achievement.ToString());
            //And don't forget to update the store!
            SteamUserStats.StoreStats();
        }
        #endregion

        #region check achievements
        /// <summary>
        /// Tests each clear flag in the current save independently, so one call can award several
        /// achievements, and calling it again re-sets ones already held. Console builds ask the
        /// save through a separate method for the four story clears.
        /// </summary>
        public static void CheckAchievement_StoryClear()
        {
            if (Game1.IsConsoleVersion)
            {
                if (MIRIZOSaveGameEngine.CurrentData.IsStoryModeCleared_ShittyConsoleVersion(DifficultyLevel.Easy, false))
                    setAchievement(Bleed2Achievement.StoryClearEasy);
                if (MIRIZOSaveGameEngine.CurrentData.IsStoryModeCleared_ShittyConsoleVersion(DifficultyLevel.Normal, false))
                    setAchievement(Bleed2Achievement.StoryClearNormal);
                if (MIRIZOSaveGameEngine.CurrentData.IsStoryModeCleared_ShittyConsoleVersion(DifficultyLevel.Hard, false))
                    setAchievement(Bleed2Achievement.StoryClearHard);
                if (MIRIZOSaveGameEngine.CurrentData.IsStoryModeCleared_ShittyConsoleVersion(DifficultyLevel.VeryHard, false))
                    setAchievement(Bleed2Achievement.StoryClearVeryHard);
            }
            else
            {
                if (MIRIZOSaveGameEngine.CurrentData.IsStoryModeCleared(DifficultyLevel.Easy, false))
                    setAchievement(Bleed2Achievement.StoryClearEasy);
                if (MIRIZOSaveGameEngine.CurrentData.IsStoryModeCleared(DifficultyLevel.Normal, false))
                    setAchievement(Bleed2Achievement.StoryClearNormal);
                if (MIRIZOSaveGameEngine.CurrentData.IsStoryModeCleared(DifficultyLevel.Hard, false))
                    setAchievement(Bleed2Achievement.StoryClearHard);
                if (MIRIZOSaveGameEngine.CurrentData.IsStoryModeCleared(DifficultyLevel.VeryHard, false))
                    setAchievement(Bleed2Achievement.StoryClearVeryHard);

            }

            // The five character clears come from plain save flags with no difficulty split and
            // are checked the same way on every build.
            if (MIRIZOSaveGameEngine.CurrentData.IsGameCleared_Rival)
                setAchievement(Bleed2Achievement.RivalClear);
            if (MIRIZOSaveGameEngine.CurrentData.IsGameCleared_ClawedGirl)
                setAchievement(Bleed2Achievement.ClawedGirlClear);
            if (MIRIZOSaveGameEngine.CurrentData.IsGameCleared_White)
                setAchievement(Bleed2Achievement.WhiteClear);
            if (MIRIZOSaveGameEngine.CurrentData.IsGameCleared_Valentine)
                setAchievement(Bleed2Achievement.ValentineClear);
            if (MIRIZOSaveGameEngine.CurrentData.IsGameCleared_Plucky)
                setAchievement(Bleed2Achievement.PluckyClear);
        }

        /// <summary>
        /// Awards the no-hearts achievement only in arcade mode, only when no heart was used, and
        /// only when the first player is not a ClawedGirl, White or Valentine object. Every other
        /// character qualifies.
        /// </summary>
        public static void CheckAchievement_ArcadeNoHearts()
        {
            if (!GameState_Playing.IsArcadeMode) { return; }
            if (GameState_Arcade.PlayerUsedHeart) { return; }
            if (Game1.Player is Player_ClawedGirl || Game1.Player is Player_White || Game1.Player is Player_Valentine) { return; }
            
            setAchievement(Bleed2Achievement.ArcadeNoHearts);
        }

        /// <summary>
        /// Turns the integer value of the current difficulty into arcade-clear achievements. On
        /// console only the exact tier is set. Elsewhere the cascading tests award that tier and
        /// every lower one: difficulty 2 sets Hard, Normal and Easy off console but only Hard on
        /// console. A value above 3 awards all four off console and none on console, and a negative
        /// value awards none on either.
        /// </summary>
        public static void SetAchievement_ArcadeClear()
        {
            if (!GameState_Playing.IsArcadeMode) { return; }

            int difficulty = (int)MIRIZODifficultyEngine.CurrentDifficulty;
            if (Game1.IsConsoleVersion)
            {
                if (difficulty == 3)
                    setAchievement(Bleed2Achievement.ArcadeClearVeryHard);
                else if (difficulty == 2)
                    setAchievement(Bleed2Achievement.ArcadeClearHard);
                else if (difficulty == 1)
                    setAchievement(Bleed2Achievement.ArcadeClearNormal);
                else if (difficulty == 0)
                    setAchievement(Bleed2Achievement.ArcadeClearEasy);
            }
            else
            {
                if (difficulty >= 3)
                    setAchievement(Bleed2Achievement.ArcadeClearVeryHard);
                if (difficulty >= 2)
                    setAchievement(Bleed2Achievement.ArcadeClearHard);
                if (difficulty >= 1)
                    setAchievement(Bleed2Achievement.ArcadeClearNormal);
                if (difficulty >= 0)
                    setAchievement(Bleed2Achievement.ArcadeClearEasy);
            }
        }

        /// <summary>
        /// Apart from the guards inside setAchievement, no mode or state check is made here.
        /// </summary>
        public static void SetAchievement_HealthPickup()
        {
            setAchievement(Bleed2Achievement.Health);
        }

        /// <summary>
        /// Any endless clear sets EndlessClear. The hat-trick also needs a best streak of at least
        /// 3 in either the solo or the co-op record, so solo 2 with co-op 3 qualifies.
        /// </summary>
        public static void CheckAchievements_EndlessClears()
        {
            if (!GameState_Playing.IsEndlessMode) { return; }
            setAchievement(Bleed2Achievement.EndlessClear);
            if (MIRIZOSaveGameEngine.CurrentData.EndlessRecords_BestStreak >= 3 || MIRIZOSaveGameEngine.CurrentData.EndlessRecords_Coop_BestStreak >= 3)
                setAchievement(Bleed2Achievement.EndlessHatTrick);
        }

        /// <summary>
        /// Counts the slots that held a real boss: None and EndOf count as empty, and every other
        /// value adds one. For example (boss, None, boss) gives 2, which sets ChallengeOne only,
        /// while three real bosses set both ChallengeOne and ChallengeThree.
        /// </summary>
        public static void CheckAchievement_ChallengeMode(ChallengeBossType bossA, ChallengeBossType bossB, ChallengeBossType bossC)
        {
            if (!GameState_Playing.IsChallengeMode) { return; }

            int bossesBeat = 0;

            switch (bossA)
            {
                case ChallengeBossType.None:
                case ChallengeBossType.EndOf:
                    break;
                default:
                    bossesBeat++;
                    break;
            }

            switch (bossB)
            {
                case ChallengeBossType.None:
                case ChallengeBossType.EndOf:
                    break;
                default:
                    bossesBeat++;
                    break;
            }

            switch (bossC)
            {
                case ChallengeBossType.None:
                case ChallengeBossType.EndOf:
                    break;
                default:
                    bossesBeat++;
                    break;
            }

            if (bossesBeat >= 1)
                setAchievement(Bleed2Achievement.ChallengeOne);

            if (bossesBeat >= 3)
                setAchievement(Bleed2Achievement.ChallengeThree);
        }

        /// <summary>
        /// levelCleared is zero-based: 0 maps to Level1S and 6 to Level7S, and anything outside
        /// 0..6 is ignored. Only story or arcade mode counts, and overallRank must be at least 5,
        /// so (3, 5) sets Level4S while (3, 4) sets nothing.
        /// </summary>
        public static void CheckAchievement_LevelClearS(int levelCleared, int overallRank)
        {
            if (!GameState_Playing.IsStoryMode && !GameState_Playing.IsArcadeMode) { return; }
            if (levelCleared < 0 || levelCleared > 6) { return; }
            if (overallRank < 5) { return; }

            Bleed2Achievement cheevoToSet;
            
            if (levelCleared == 6)
                cheevoToSet = Bleed2Achievement.Level7S;
            else if (levelCleared == 5)
                cheevoToSet = Bleed2Achievement.Level6S;
            else if (levelCleared == 4)
                cheevoToSet = Bleed2Achievement.Level5S;
            else if (levelCleared == 3)
                cheevoToSet = Bleed2Achievement.Level4S;
            else if (levelCleared == 2)
                cheevoToSet = Bleed2Achievement.Level3S;
            else if (levelCleared == 1)
                cheevoToSet = Bleed2Achievement.Level2S;
            else
                cheevoToSet = Bleed2Achievement.Level1S;

            setAchievement(cheevoToSet);
        }

        /// <summary>
        /// Same mapping as CheckAchievement_LevelClearS with a threshold of 6, so (6, 6) sets
        /// Level7SSS. The two methods are independent: a rank of 6 passed to both awards both the S
        /// and the SSS achievement for that level.
        /// </summary>
        public static void CheckAchievement_LevelClearSSS(int levelCleared, int overallRank)
        {
            if (!GameState_Playing.IsStoryMode && !GameState_Playing.IsArcadeMode) { return; }
            if (levelCleared < 0 || levelCleared > 6) { return; }
            if (overallRank < 6) { return; }

            Bleed2Achievement cheevoToSet;

            if (levelCleared == 6)
                cheevoToSet = Bleed2Achievement.Level7SSS;
            else if (levelCleared == 5)
                cheevoToSet = Bleed2Achievement.Level6SSS;
            else if (levelCleared == 4)
                cheevoToSet = Bleed2Achievement.Level5SSS;
            else if (levelCleared == 3)
                cheevoToSet = Bleed2Achievement.Level4SSS;
            else if (levelCleared == 2)
                cheevoToSet = Bleed2Achievement.Level3SSS;
            else if (levelCleared == 1)
                cheevoToSet = Bleed2Achievement.Level2SSS;
            else
                cheevoToSet = Bleed2Achievement.Level1SSS;

            setAchievement(cheevoToSet);
        }
        #endregion

        #region cloud functions
        /// <summary>
        /// Thin wrappers over SteamRemoteStorage. None of them checks IsSteamInitialized, so
        /// callers first test IsCloudSavingEnabled or run inside a command that was started after
        /// the initialization check.
        /// </summary>
        private static bool FileWrite( string fileName, byte[] inData, int sizeInBytes)
        {
            return SteamRemoteStorage.FileWrite(fileName, inData, sizeInBytes);
        }

        private static int FileRead( string fileName, byte[] outData, int sizeInBytes )
        {
            return SteamRemoteStorage.FileRead(fileName, outData, sizeInBytes);
        }

        private static bool FileExists(string fileName)
        {
            return SteamRemoteStorage.FileExists(fileName);
        }

        private static bool DeleteFile(string fileName)
        {
            return SteamRemoteStorage.FileDelete(fileName);
        }

        private static int GetFileSize(string fileName)
        {
            return SteamRemoteStorage.GetFileSize(fileName);
        }

        #region availability checks
        private static bool isCloudEnabledForAccount()
        {
            return SteamRemoteStorage.IsCloudEnabledForAccount();
        }

        private static bool isCloudEnabledForApp()
        {
            return SteamRemoteStorage.IsCloudEnabledForApp();
        }

        /// <summary>
        /// Cloud saving needs Steam running and cloud turned on both for the user's account and for
        /// this app; either switch being off gives false.
        /// </summary>
        public static bool IsCloudSavingEnabled()
        {
            if (!IsSteamInitialized)
                return false;

            if (isCloudEnabledForAccount() == false || isCloudEnabledForApp() == false)
                return false;

            return true;
        }
        #endregion

        #region serialization/deserialization
        /// <summary>
        /// Serializes the save to XML with the same XmlSerializer type the loader uses, turns the
        /// text into ASCII bytes, and writes them to CLOUD_SAVE_GAME_FILE_NAME in one FileWrite.
        /// Returns false when cloud saving is off, and otherwise whatever Steam reports for the
        /// write.
        /// </summary>
        public static bool MIRIZOSaveGameDataToCloud(SaveGameData saveData)
        {
            // If I want the double-click profile to do anything usable, make this a zip archive of the cloud files, or a copy of the local save game file.
            // We're just going to save it as a directly-saved file on the SteamCloud with the same serialization system I use for local saving.

            if (!IsCloudSavingEnabled())
                return false;

            bool success = false;

            XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
            using (MemoryStream stream = new MemoryStream())
            {
                // Serialize leaves the stream positioned at its end, so the seek back to 0 is what
                // lets ReadToEnd see the XML. The StreamReader reads nothing until ReadToEnd, so
                // creating it before the seek changes nothing.
                serializer.Serialize(stream, saveData);
                using (StreamReader sr = new StreamReader(stream))
                {
                    stream.Seek(0, SeekOrigin.Begin);
                    string dataString = sr.ReadToEnd();

                    // ASCIIEncoding writes each character outside the ASCII range as '?', so the
                    // stored bytes hold exactly one byte per character of the XML text.
                    System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
                    Byte[] data = encoding.GetBytes(dataString);
                    success = FileWrite(CLOUD_SAVE_GAME_FILE_NAME, data, data.Length);
                }
            }
            return success;
        }

        /// <summary>
        /// Returns the cloud save, or fresh data from GenerateNewSaveData when cloud saving is off,
        /// when the file does not exist, or when anything in reading or deserializing throws.
        /// Callers cannot tell a missing save from an unreadable one.
        /// </summary>
        public static SaveGameData MIRIZOLoadGameDataFromCloud()
        {
            // Lawl, if it doesn't exist, create a new one, return it, and let the game put it in its place when appropriate.
            if (!IsCloudSavingEnabled())
                return MIRIZOSaveGameEngine.GenerateNewSaveData();
            if (!FileExists(CLOUD_SAVE_GAME_FILE_NAME))
                return MIRIZOSaveGameEngine.GenerateNewSaveData();

            try
            {
                SaveGameData saveData = MIRIZOSaveGameEngine.GenerateNewSaveData();

                string xml_string = string.Empty;
                System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();

                // The buffer is sized from the size Steam reports for the cloud file, and the
                // whole buffer is decoded as ASCII, matching the encoding used when saving.
                int fileSize = GetFileSize(CLOUD_SAVE_GAME_FILE_NAME);
                Byte[] data = new Byte[fileSize];
                FileRead(CLOUD_SAVE_GAME_FILE_NAME, data, fileSize);
                xml_string = encoding.GetString(data, 0, fileSize);

                XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));

                // The text goes back into a stream so XmlReader can parse it. Flush pushes the
                // buffered characters into the MemoryStream, and resetting the position lets the
                // reader start at the first byte; without either step the reader would find
                // nothing to read.
                using (MemoryStream stream = new MemoryStream())
                {
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        sw.Write(xml_string);
                        sw.Flush();
                        stream.Position = 0;

                        XmlReaderSettings readerSettings = new XmlReaderSettings();
                        // With DTD processing prohibited, a file carrying a DTD makes the reader
                        // throw, which the catch turns into fresh save data. With no XmlResolver,
                        // no external resource is opened while parsing.
                        readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                        readerSettings.XmlResolver = null;
                        using (XmlReader reader = XmlReader.Create(stream, readerSettings))
                        {
                            saveData = (SaveGameData)serializer.Deserialize(reader);
                        }
                    }
                }
                return saveData;
            }
            catch (Exception)
            {
                return MIRIZOSaveGameEngine.GenerateNewSaveData();
            }
        }
        #endregion

        #endregion

        #region leaderboard public vars

        public static LeaderboardFindState ActiveLeaderboardState
        { 
            get { return activeLeaderboardState; }
        }

        /// <summary>
        /// Returns the live list itself, not a copy. Downloads clear and refill it in place, except
        /// the daily download, which swaps in a new list.
        /// </summary>
        public static List<MIRIZOLeaderboardEntry> LeaderboardEntryList
        {
            get { return leaderboardEntryList; }
        }

        #endregion

        #region leaderboard helper functions

        /// <summary>
        /// Copies the batch named by m_SteamLeaderboardEntries into leaderboardEntryList, asking
        /// Steam for index 0, 1, 2 and so on until it returns false, so an empty batch leaves the
        /// list empty. Each entry's 14 detail ints arrive in the one reused buffer;
        /// LBExtraDetails(int[]) copies them into its own fields, so later reads leave earlier
        /// entries unchanged. Building each entry also fetches the user's name and avatar and may
        /// create a texture, all within RunCallbacks on the thread that calls Update.
        /// </summary>
        private static void PopulateLeaderboardEntries()
        {
            leaderboardEntryList.Clear();

            LeaderboardEntry_t entry;
            int i = 0;
            int[] extraDetails = new int[LBExtraDetails.GetArraySize()];
            while (SteamUserStats.GetDownloadedLeaderboardEntry(m_SteamLeaderboardEntries, i, out entry, extraDetails, LBExtraDetails.GetArraySize()))
            {
                leaderboardEntryList.Add(new MIRIZOLeaderboardEntry(entry, new LBExtraDetails(extraDetails)));
                i++;
            }
        }

        #region enums

        /// <summary>
        /// Found means activeLeaderboard holds a board handle; None also covers a search that found
        /// no board.
        /// </summary>
        public enum LeaderboardFindState
        {
            None,
            Searching,
            Found
        } 

        #endregion

        #endregion

        #region leaderboards - download
        public static bool IsDownloadingScores
        {
            get { return isDownloadingScores; }
        }

        /// <summary>
        /// Starts a download of rangeStart..rangeEnd from the named board. Steam reads the range
        /// according to requestType: ranks for a global request, offsets around the user for an
        /// around-user request. Silently does nothing while Steam is down, a download runs, or
        /// another command holds currentCommand. Results arrive later through LeaderboardEntryList
        /// and the leaderboard screen's refresh alert.
        /// </summary>
        public static void MIRIZOLeaderboards_DownloadScores(string leaderboardName, ELeaderboardDataRequest requestType, int rangeStart, int rangeEnd)
        {
            if (!IsSteamInitialized)
                return;

            if (IsDownloadingScores)
                return;

            if (currentCommand != null)
                return;

            currentCommand = new SteamCommand_DownloadScores(leaderboardName, requestType, rangeStart, rangeEnd);
            currentCommand.Execute();
        }
        #endregion
        #region leaderboards - upload


        public static UploadState CurrentUploadState
        {
            get { return currentUploadState; }
        }

        /// <summary>
        /// Every replay upload writes this same cloud file and shares it, so each replay write
        /// replaces the one before.
        /// </summary>
        private static string ReplayFileName
        {
            get { return "replay.rpl"; }
        }

        /// <summary>
        /// Starts the upload chain: the score board first, then optionally the replay, then
        /// optionally the time board and its replay. The time step runs only when time is above 0
        /// and leaderboardNameTime is not blank, and a replay is sent only when Steam reports that
        /// the score or the time changed. Refused, with no report to the caller, while Steam is
        /// down, an upload is in progress, cheats are on, or another command holds currentCommand.
        /// </summary>
        public static void MIRIZOLeaderboards_UploadEntry(string leaderboardNameScore, int score, string leaderboardNameTime = "", int time = 0, byte[] replay = null)
        {
            if (!IsSteamInitialized)
                return;

            if (CurrentUploadState != UploadState.Done)
                return;

            if (MIRIZOCheatEngine.CheatsEnabled)
                return;

            if (currentCommand != null)
                return;

            currentCommand = new SteamCommand_UploadEntry(leaderboardNameScore, score, leaderboardNameTime, time, replay);
            currentCommand.Execute();
        }

        #region uploaded entry extra details

        /// <summary>
        /// This is the packet of hopes and dreams you're going to send to Steam as an 'int[]' and receive back from them later for re-interpretation! Oh boy!
        /// </summary>
        public class LBExtraDetails
        {
            /// <summary>
            /// Fields start at -1, the Character fields at None (value 0) and EndLocation at
            /// Unknown. These are the values an entry keeps when its array is missing or short.
            /// </summary>
            public LBDetails_Character Character1;
            public LBDetails_Character Character2;
            public int Score = -1;
            public int Time = -1;
            public LevelIdentifier EndLocation = LevelIdentifier.Unknown;
            public int RankL1 = -1;
            public int RankL2 = -1;
            public int RankL3 = -1;
            public int RankL4 = -1;
            public int RankL5 = -1;
            public int RankL6 = -1;
            public int RankL7 = -1;
            public int FinalRank = -1;
            public int GameVersionNumber = -1;

            #region constructors
            /// <summary>
            /// Decodes the fixed layout written by GetIntArray: indexes 0 and 1 are the characters,
            /// 2 the score, 3 the time, 4 the end location, 5 to 11 the seven level ranks, 12 the
            /// final rank and 13 the game version. An array that is null or shorter than 14 leaves
            /// every field at its default, and elements past 14 are ignored. Enum casts do not
            /// check the value, so an unknown number stays in the enum field as that number.
            /// </summary>
            public LBExtraDetails(int[] array)
            {
                // Failsafe to resist any unexpected and torturous trash-data being passed to this guy!
                if (array == null || array.GetLength(0) < LBExtraDetails.GetArraySize())
                    return;

                Character1 = (LBDetails_Character)array[0];
                Character2 = (LBDetails_Character)array[1];
                Score = array[2];
                Time = array[3];
                EndLocation = (LevelIdentifier)array[4];
                RankL1 = array[5];
                RankL2 = array[6];
                RankL3 = array[7];
                RankL4 = array[8];
                RankL5 = array[9];
                RankL6 = array[10];
                RankL7 = array[11];
                FinalRank = array[12];
                GameVersionNumber = array[13];
            }

            /// <summary>
            /// Builds the details for the current run from live game state, so it must be called
            /// while that state still describes the finished run. Character2 is set only in co-op
            /// and otherwise stays None. Time and FinalRank stay -1 unless every tracked level rank
            /// is above 0; in that case the run counts as a full clear, EndLocation becomes
            /// GameClear and Time the total play time.
            /// </summary>
            public LBExtraDetails()
            {
                // This is the normal constructor.
                // It is the clockmaker who makes you what you need, though can never keep it running by himself!

                Character1 = getCharacter(Game1.Player);
                if (Game1.IsCoop)
                    Character2 = getCharacter(Game1.PlayerTwo);

                Score = MIRIZOStatsEngine.Arcade_FinalScore;
                Time = -1;

                #region set these according to endless mode
                // Daily endless runs track five environments: environment number 0 or less maps to
                // World1, 1 to World2, 2 to World3, 3 to World4, and anything higher to World5.
                // Ranks 6 and 7 are filled with 99, which passes the above-0 test, so only the
                // first five ranks decide the clear. For example, ranks {3, 4, 2, 5, 1} take
                // FinalRank from the endless engine.
                if (GameState_Playing.IsEndlessMode && EndlessMode.MIRIZOEndlessModeEngine.IsDailyRun)
                {
                    if (EndlessMode.MIRIZOEndlessModeEngine.CurrentEnvironmentNumber <= 0)
                        EndLocation = LevelIdentifier.World1;
                    else if (EndlessMode.MIRIZOEndlessModeEngine.CurrentEnvironmentNumber == 1)
                        EndLocation = LevelIdentifier.World2;
                    else if (EndlessMode.MIRIZOEndlessModeEngine.CurrentEnvironmentNumber == 2)
                        EndLocation = LevelIdentifier.World3;
                    else if (EndlessMode.MIRIZOEndlessModeEngine.CurrentEnvironmentNumber == 3)
                        EndLocation = LevelIdentifier.World4;
                    else
                        EndLocation = LevelIdentifier.World5;

                    RankL1 = MIRIZOStatsEngine.ArcadeRanks[0];
                    RankL2 = MIRIZOStatsEngine.ArcadeRanks[1];
                    RankL3 = MIRIZOStatsEngine.ArcadeRanks[2];
                    RankL4 = MIRIZOStatsEngine.ArcadeRanks[3];
                    RankL5 = MIRIZOStatsEngine.ArcadeRanks[4];
                    RankL6 = 99;
                    RankL7 = 99;

                    if (RankL1 > 0 && RankL2 > 0 && RankL3 > 0 && RankL4 > 0 && RankL5 > 0)
                    {
                        FinalRank = EndlessMode.MIRIZOEndlessModeEngine.Endless_FinalRank;
                        EndLocation = LevelIdentifier.GameClear;
                        Time = MIRIZOStatsEngine.PlayTime_Total;
                    }
                }
                else
                {
                    // Outside daily endless, EndLocation is the loaded level's identifier, and it
                    // stays Unknown when CurrentLevel is null.
                    if (GameState_Playing.CurrentLevel != null)
                        EndLocation = GameState_Playing.CurrentLevel.LevelInfo;

                    RankL1 = MIRIZOStatsEngine.ArcadeRanks[0];
                    RankL2 = MIRIZOStatsEngine.ArcadeRanks[1];
                    RankL3 = MIRIZOStatsEngine.ArcadeRanks[2];
                    RankL4 = MIRIZOStatsEngine.ArcadeRanks[3];
                    RankL5 = MIRIZOStatsEngine.ArcadeRanks[4];
                    RankL6 = MIRIZOStatsEngine.ArcadeRanks[5];
                    RankL7 = MIRIZOStatsEngine.ArcadeRanks[6];

                    // All seven ranks must be above 0 for a clear. A single rank of 0 or less, as
                    // in {5, 4, 3, 0, ...}, keeps FinalRank and Time at -1 and leaves EndLocation
                    // at the level set above.
                    if (RankL1 > 0 && RankL2 > 0 && RankL3 > 0 && RankL4 > 0 && RankL5 > 0 && RankL6 > 0 && RankL7 > 0)
                    {
                        FinalRank = MIRIZOStatsEngine.Arcade_FinalRank;
                        EndLocation = LevelIdentifier.GameClear;
                        Time = MIRIZOStatsEngine.PlayTime_Total;
                    }
                }
                #endregion

                GameVersionNumber = Game1.VERSION_NUMBER;
            }
            #endregion

            /// <summary>
            /// Emits the fields in exactly the index order the int[] constructor reads: 14 values,
            /// matching GetArraySize. Changing the order or the count here without changing both of
            /// those would misread entries already stored with Steam.
            /// </summary>
            public int[] GetIntArray()
            {
                return new int[] { (int)Character1, (int)Character2, Score, Time, (int)EndLocation,
                    RankL1, RankL2, RankL3, RankL4, RankL5, RankL6, RankL7,
                    FinalRank, GameVersionNumber};
            }

            /// <summary>
            /// Also passed to Steam as the detail count on upload and download, so it must equal
            /// the length of GetIntArray.
            /// </summary>
            public static int GetArraySize()
            {
                return 14;
            }

            #region private methods
            /// <summary>
            /// Maps a player object to its stored character code. The _P2 checks sit inside the
            /// parent-type checks, so a P2 class is recognised only if it also passes the parent
            /// test. Rival and RivalLimited share one code, and any player matching none of the
            /// tests, null included, is recorded as Wryn.
            /// </summary>
            private LBDetails_Character getCharacter(Player player)
            {
                if (player is Player_Rival || player is Player_RivalLimited)
                    return LBDetails_Character.Rival;
                if (player is Player_ClawedGirl)
                {
                    if (player is Player_ClawedGirl_P2)
                        return LBDetails_Character.ClawedGirl_P2;

                    return LBDetails_Character.ClawedGirl;
                }
                if (player is Player_White)
                {
                    if (player is Player_White_P2)
                        return LBDetails_Character.White_P2;

                    return LBDetails_Character.White;
                }
                if (player is Player_Valentine)
                {
                    if (player is Player_Valentine_P2)
                        return LBDetails_Character.Valentine_P2;

                    return LBDetails_Character.Valentine;
                }
                if (player is Player_Plucky)
                {
                    if (player is Player_Plucky_P2)
                        return LBDetails_Character.Plucky_P2;

                    return LBDetails_Character.Plucky;
                }

                if (player is Player_Twyn)
                    return LBDetails_Character.Twyn;
                else
                    return LBDetails_Character.Wryn;
            }
            #endregion

            /// <summary>
            /// These values are stored as ints in leaderboard details, so each member's position
            /// fixes its number, from None at 0 up to Plucky_P2 at 11. Reordering the members would
            /// change how earlier uploads decode.
            /// </summary>
            public enum LBDetails_Character
            {
                None,
                Wryn,
                Twyn,
                Rival,
                ClawedGirl,
                White,
                Valentine,
                Plucky,
                ClawedGirl_P2,
                White_P2,
                Valentine_P2,
                Plucky_P2,
                // Not a stored value: the name for "no character known", the same as None.
                Unknown = None
            }
        }

        #endregion

        #region leaderboard entry

        /// <summary>
        /// Wraps one downloaded Steam entry with display data: the user's persona name, a small
        /// avatar texture, whether the entry is the local user's, and its decoded extra details.
        /// Score, rank and replay handle are read straight from the stored LeaderboardEntry_t.
        /// </summary>
        public class MIRIZOLeaderboardEntry
        {
            public string UserName = string.Empty;
            public Texture2D UserAvatar = Game1.Empty;
            /// <summary>
            /// This initializer runs the parameterless LBExtraDetails constructor, which reads the
            /// current game state, for every entry; the constructor body replaces it whenever a
            /// non-null details object is passed.
            /// </summary>
            public LBExtraDetails ExtraDetails = new LBExtraDetails();
            private LeaderboardEntry_t leaderboardEntry;
            private bool isUsersScore;

            public MIRIZOLeaderboardEntry(LeaderboardEntry_t entry, LBExtraDetails extraDetails)
            {
                leaderboardEntry = entry;

                // This is just to populate our misc display info. If Steam isn't initialized, we might as well just quit. Not gonna happen really, but hey!
                if (!IsSteamInitialized)
                    return;

                // Grab the user name. :3
                UserName = SteamFriends.GetFriendPersonaName(leaderboardEntry.m_steamIDUser);

                // Check to see if this is the user's score.
                if (leaderboardEntry.m_steamIDUser == SteamUser.GetSteamID())
                    isUsersScore = true;
                else
                    isUsersScore = false;

                // Grab the avatar image and turn it into a texture.
                UserAvatar = Game1.Empty;
                if (IsSteamInitialized)
                {
                    // Same conversion as getSmallAvatarTexture: the image handle gives the size,
                    // then 4 bytes per pixel in RGBA (a 32 by 32 avatar needs 4096 bytes) are
                    // copied into a Color texture. If any step fails, UserAvatar stays Game1.Empty
                    // rather than null.
                    int bannahAvatar = SteamFriends.GetSmallFriendAvatar(leaderboardEntry.m_steamIDUser);
                    uint width;
                    uint height;
                    bool success = SteamUtils.GetImageSize(bannahAvatar, out width, out height);
                    if (success && width > 0u && height > 0u)
                    {
                        byte[] rawData = new byte[width * height * 4];
                        success = SteamUtils.GetImageRGBA(bannahAvatar, rawData, (int)(width * height) * 4);
                        if (success)
                        {
                            UserAvatar = new Texture2D(Game1.Instance.GraphicsDevice, (int)width, (int)height, false, SurfaceFormat.Color);
                            UserAvatar.SetData<byte>(rawData);
                        }
                    }
                }

                // Do this check to see if our entry came along with some extra details that we can further throw into the garbage!
                if (extraDetails != null)
                    ExtraDetails = extraDetails;
            }

            public bool IsUsersScore
            {
                get { return isUsersScore; }
            }

            public int Score
            {
                get { return leaderboardEntry.m_nScore; }
            }

            public int GlobalRank
            {
                get { return leaderboardEntry.m_nGlobalRank; }
            }

            public UGCHandle_t ReplayHandle
            {
                get { return leaderboardEntry.m_hUGC; }
            }

            /// <summary>
            /// An entry with no replay attached carries the invalid UGC handle, and comparing the
            /// raw handle values tells the two cases apart.
            /// </summary>
            public bool HasReplay
            {
                get
                {
                    if (leaderboardEntry.m_hUGC.m_UGCHandle == UGCHandle_t.Invalid.m_UGCHandle)
                        return false;
                    else
                        return true;
                }
            }
        }
        #endregion
        #endregion
        #region download scores command

        /// <summary>
        /// Base of the one-at-a-time Steam jobs. Subclasses issue their first Steam call in Execute
        /// and then call base.Execute to clear isFinished; whichever callback ends their chain sets
        /// isFinished, and the next Update then frees currentCommand.
        /// </summary>
        public class SteamCommand
        {
            protected bool isFinished;

            public SteamCommand() { }

            public bool IsFinished
            {
                get { return isFinished; }
            }

            /// <summary>
            /// Only resets the flag. Overrides call it after issuing their first request, which
            /// works because CallResult handlers run only from SteamAPI.RunCallbacks in Update,
            /// never during Execute.
            /// </summary>
            public virtual void Execute()
            {
                isFinished = false;
            }
        }

        /// <summary>
        /// Two-step download: find the board by name, then download the requested range from it.
        /// The CallResult fields belong to the command, so the handlers stay registered for as long
        /// as currentCommand holds it.
        /// </summary>
        public class SteamCommand_DownloadScores : SteamCommand
        {
            private string leaderboardName = string.Empty;
            private ELeaderboardDataRequest requestType;
            private int rangeStart;
            private int rangeEnd;
            private CallResult<LeaderboardFindResult_t> LOCALFindResult;
            private CallResult<LeaderboardScoresDownloaded_t> LOCALScoresDownloaded;

            public SteamCommand_DownloadScores(string leaderboardName, ELeaderboardDataRequest requestType, int rangeStart, int rangeEnd)
            {
                this.leaderboardName = leaderboardName;
                this.requestType = requestType;
                this.rangeStart = rangeStart;
                this.rangeEnd = rangeEnd;
                
                LOCALFindResult = CallResult<LeaderboardFindResult_t>.Create(LOCALOnLeaderboardFindResult);
                LOCALScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(LOCALOnLeaderboardScoresDownloaded);
            }
            
            /// <summary>
            /// Resets the shared list and flags before asking Steam, so while the request is
            /// pending screens see an empty list in the Searching state.
            /// </summary>
            public override void Execute()
            {
                MIRIZOSteamHelper.leaderboardEntryList.Clear();
                MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.Searching;
                MIRIZOSteamHelper.isDownloadingScores = true;
                
                SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard( leaderboardName );
                LOCALFindResult.Set(hSteamAPICall, null);

                base.Execute();
            }

            private void LOCALOnLeaderboardFindResult( LeaderboardFindResult_t pCallback, bool bIOFailure)
            {
                if (pCallback.m_bLeaderboardFound != 0)
                {
                    // The amount of data we're requesting. Top five? Top hundred?
                    MIRIZOSteamHelper.activeLeaderboard = pCallback.m_hSteamLeaderboard;
                    MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.Found;

                    SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries( MIRIZOSteamHelper.activeLeaderboard, requestType, rangeStart, rangeEnd );
                    LOCALScoresDownloaded.Set(hSteamAPICall, null);
                }
                else
                {
                    MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.None;
                    MIRIZOSteamHelper.isDownloadingScores = false;

                    isFinished = true;
                }
            }

            /// <summary>
            /// Refills the list, then picks the row to highlight. For an around-user request that
            /// is the first entry marked as the local user's; for any other request, or when the
            /// user is absent, it is row 0. The screen is alerted before isDownloadingScores
            /// clears, so the alert handler still sees the download as running.
            /// </summary>
            private void LOCALOnLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
            {
                MIRIZOSteamHelper.m_SteamLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;
                MIRIZOSteamHelper.PopulateLeaderboardEntries();

                int indexOfUserSpot = 0;
                if (requestType == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
                {
                    for (int i = 0; i < MIRIZOSteamHelper.LeaderboardEntryList.Count; i++)
                    {
                        if (MIRIZOSteamHelper.LeaderboardEntryList[i].IsUsersScore)
                        {
                            indexOfUserSpot = i;
                            break;
                        }
                    }
                }

                GameState_Leaderboards.GetInstance().Alert_LeaderboardRefresh(indexOfUserSpot);

                MIRIZOSteamHelper.isDownloadingScores = false;

                isFinished = true;
            }
        }

        #endregion
        #region upload entry command

        /// <summary>
        /// Chains up to eight Steam calls through its CallResult fields, moving currentUploadState
        /// from Score through Replay and Time to Done; every branch that stops the chain sets Done
        /// and isFinished together. Example with a replay and a time: the score improves, so the
        /// replay is shared and attached to the score board; the time board is found and the time
        /// uploaded; if the time also improves, the same replay file is shared again and attached
        /// to the time board.
        /// </summary>
        public class SteamCommand_UploadEntry : SteamCommand
        {
            private int score;
            private int time;
            private byte[] replay;
            private string leaderboardNameScore = string.Empty;
            private string leaderboardNameTime = string.Empty;
            private CallResult<LeaderboardFindResult_t> LOCALFindScoreLBResult;
            private CallResult<LeaderboardFindResult_t> LOCALFindTimeLBResult;
            private CallResult<LeaderboardScoreUploaded_t> LOCALScoreUploadResult;
            private CallResult<LeaderboardScoreUploaded_t> LOCALTimeUploadResult;
            private CallResult<RemoteStorageFileShareResult_t> LOCALReplayUploadResult_Score;
            private CallResult<LeaderboardUGCSet_t> LOCALReplayAttachResult_Score;
            private CallResult<RemoteStorageFileShareResult_t> LOCALReplayUploadResult_Time;
            private CallResult<LeaderboardUGCSet_t> LOCALReplayAttachResult_Time;

            public SteamCommand_UploadEntry(string leaderboardNameScore, int score, string leaderboardNameTime = "", int time = 0, byte[] replay = null)
            {
                this.leaderboardNameScore = leaderboardNameScore;
                this.score = score;
                this.leaderboardNameTime = leaderboardNameTime;
                this.time = time;

                LOCALFindScoreLBResult = CallResult<LeaderboardFindResult_t>.Create( LOCALOnFindScoreLBResult );
                LOCALScoreUploadResult = CallResult<LeaderboardScoreUploaded_t>.Create( LOCALOnScoreUploaded );
                LOCALReplayUploadResult_Score = CallResult<RemoteStorageFileShareResult_t>.Create( LOCALOnReplayUploadResult_Score );
                LOCALReplayAttachResult_Score = CallResult<LeaderboardUGCSet_t>.Create( LOCALOnReplayAttachResult_Score );
                LOCALFindTimeLBResult = CallResult<LeaderboardFindResult_t>.Create( LOCALOnFindTimeLBResult );
                LOCALTimeUploadResult = CallResult<LeaderboardScoreUploaded_t>.Create( LOCALOnTimeUploaded );
                LOCALReplayUploadResult_Time = CallResult<RemoteStorageFileShareResult_t>.Create( LOCALOnReplayUploadResult_Time );
                LOCALReplayAttachResult_Time = CallResult<LeaderboardUGCSet_t>.Create( LOCALOnReplayAttachResult_Time );

                this.replay = replay;
            }

            /// <summary>
            /// The state becomes Score at once, so CurrentUploadState leaves Done as soon as the
            /// chain starts and no second upload can begin.
            /// </summary>
            public override void Execute()
            {
                SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard(leaderboardNameScore);
                LOCALFindScoreLBResult.Set(hSteamAPICall, null);
                MIRIZOSteamHelper.currentUploadState = UploadState.Score;

                base.Execute();
            }

            /// <summary>
            /// The extra details are built here, when the board is found, from the game state at
            /// that moment. KeepBest asks Steam to keep the user's previous entry when it is better
            /// by the board's own sort order.
            /// </summary>
            private void LOCALOnFindScoreLBResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
            {
                if (pCallback.m_bLeaderboardFound != 0)
                {
                    MIRIZOSteamHelper.activeLeaderboard = pCallback.m_hSteamLeaderboard;
                    MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.Found;

                    #region upload leaderboard score auth
                    LBExtraDetails lbData = new LBExtraDetails();
                    int[] extraData = lbData.GetIntArray();
                    int extraDataSize = LBExtraDetails.GetArraySize();

                    SteamAPICall_t hSteamAPICall = SteamUserStats.UploadLeaderboardScore(MIRIZOSteamHelper.activeLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, extraData, extraDataSize);
                    LOCALScoreUploadResult.Set(hSteamAPICall, null);
                    #endregion
                }
                else
                {
                    MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.None;
                    MIRIZOSteamHelper.currentUploadState = UploadState.Done;
                    isFinished = true;
                }
            }

            /// <summary>
            /// m_bScoreChanged is nonzero only when Steam replaced the user's stored entry, so a
            /// replay is shared only for a new best. Otherwise the chain moves on to the time board
            /// if one was given, or ends.
            /// </summary>
            private void LOCALOnScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
            {
                if (replay != null && pCallback.m_bScoreChanged > 0)
                {
                    // Save the replay to a file.
                    MIRIZOSteamHelper.FileWrite(MIRIZOSteamHelper.ReplayFileName, replay, replay.Length);

                    SteamAPICall_t hSteamAPICall = SteamRemoteStorage.FileShare(MIRIZOSteamHelper.ReplayFileName);
                    LOCALReplayUploadResult_Score.Set(hSteamAPICall, null);
                    MIRIZOSteamHelper.currentUploadState = UploadState.Replay;
                }
                else if (time > 0 && !string.IsNullOrWhiteSpace(leaderboardNameTime))
                {
                    #region upload leaderboard time
                    SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard(leaderboardNameTime);
                    LOCALFindTimeLBResult.Set(hSteamAPICall, null);
                    MIRIZOSteamHelper.currentUploadState = UploadState.Time;
                    #endregion
                }
                else
                {
                    MIRIZOSteamHelper.currentUploadState = UploadState.Done;
                    isFinished = true;
                }
            }

            /// <summary>
            /// Attaches the shared file to activeLeaderboard, which still holds the score board
            /// here: currentCommand blocks every other command, so no other find has run since.
            /// </summary>
            private void LOCALOnReplayUploadResult_Score(RemoteStorageFileShareResult_t pCallback, bool bIOFailure)
            {
                SteamAPICall_t hSteamAPICall = SteamUserStats.AttachLeaderboardUGC(MIRIZOSteamHelper.activeLeaderboard, pCallback.m_hFile);
                LOCALReplayAttachResult_Score.Set(hSteamAPICall, null);
            }

            /// <summary>
            /// Once the replay is attached, the chain goes on to the time board under the same
            /// conditions as in LOCALOnScoreUploaded.
            /// </summary>
            private void LOCALOnReplayAttachResult_Score(LeaderboardUGCSet_t pCallback, bool bIOFailure)
            {
                if (time > 0 && !string.IsNullOrWhiteSpace(leaderboardNameTime))
                {
                    #region upload leaderboard time
                    SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard(leaderboardNameTime);
                    LOCALFindTimeLBResult.Set(hSteamAPICall, null);
                    MIRIZOSteamHelper.currentUploadState = UploadState.Time;
                    #endregion
                }
                else
                {
                    MIRIZOSteamHelper.currentUploadState = UploadState.Done;
                    isFinished = true;
                }
            }

            /// <summary>
            /// Mirrors LOCALOnFindScoreLBResult for the time board, uploading time instead of score
            /// with freshly built extra details. activeLeaderboard now holds the time board, which
            /// the replay attach for the time step relies on.
            /// </summary>
            private void LOCALOnFindTimeLBResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
            {
                if (pCallback.m_bLeaderboardFound != 0)
                {
                    // The leaderboard finding was successfull.
                    MIRIZOSteamHelper.activeLeaderboard = pCallback.m_hSteamLeaderboard;
                    MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.Found;
                    
                    #region upload leaderboard time data and replay auth
                    LBExtraDetails lbData = new LBExtraDetails();
                    int[] extraData = lbData.GetIntArray();
                    int extraDataSize = LBExtraDetails.GetArraySize();

                    SteamAPICall_t hSteamAPICall = SteamUserStats.UploadLeaderboardScore(MIRIZOSteamHelper.activeLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, time, extraData, extraDataSize);
                    LOCALTimeUploadResult.Set(hSteamAPICall, null);
                    #endregion
                }
                else
                {
                    MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.None;
                    MIRIZOSteamHelper.currentUploadState = UploadState.Done;
                    isFinished = true;
                }
            }

            /// <summary>
            /// Ends the chain unless a replay was given and the time entry changed; in that case
            /// the replay file is written and shared once more for the time board.
            /// </summary>
            private void LOCALOnTimeUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
            {
                // Pcheckit.
                if (replay != null && pCallback.m_bScoreChanged > 0)
                {
                    // Save the replay to a file.
                    MIRIZOSteamHelper.FileWrite(MIRIZOSteamHelper.ReplayFileName, replay, replay.Length);

                    SteamAPICall_t hSteamAPICall = SteamRemoteStorage.FileShare(MIRIZOSteamHelper.ReplayFileName);
                    LOCALReplayUploadResult_Time.Set(hSteamAPICall, null);
                    MIRIZOSteamHelper.currentUploadState = UploadState.Replay;
                }
                else
                {
                    // Finishcheckit.
                    MIRIZOSteamHelper.currentUploadState = UploadState.Done;
                    isFinished = true;

                }
            }

            private void LOCALOnReplayUploadResult_Time(RemoteStorageFileShareResult_t pCallback, bool bIOFailure)
            {
                SteamAPICall_t hSteamAPICall = SteamUserStats.AttachLeaderboardUGC(MIRIZOSteamHelper.activeLeaderboard, pCallback.m_hFile);
                LOCALReplayAttachResult_Time.Set(hSteamAPICall, null);
            }

            /// <summary>
            /// Last link of the longest chain: whatever Steam reports, the upload is marked Done.
            /// </summary>
            private void LOCALOnReplayAttachResult_Time(LeaderboardUGCSet_t pCallback, bool bIOFailure)
            {
                MIRIZOSteamHelper.currentUploadState = UploadState.Done;
                isFinished = true;
            }
        }

        #region upload state

        /// <summary>
        /// Done is the idle value and the field's starting value; Score, Replay and Time name the
        /// step waiting for a Steam answer.
        /// </summary>
        public enum UploadState
        {
            Replay,
            Score,
            Time,
            Done
        }

        #endregion

        #endregion
        #region download replay command
        public static DownloadState CurrentDownloadState
        {
            get { return currentDownloadState; }
        }

        /// <summary>
        /// Null while no replay has been fetched, after ClearDownloadedReplay, and from the start
        /// of each download until its result arrives.
        /// </summary>
        private static byte[] downloadedReplay = null;
        public static byte[] DownloadedReplay
        {
            get { return downloadedReplay; }
        }

        public static void ClearDownloadedReplay()
        {
            downloadedReplay = null;
        }

        /// <summary>
        /// Fetches the replay behind a leaderboard entry's handle. Callers poll
        /// CurrentDownloadState for Done and then read DownloadedReplay. Refused while Steam is
        /// down, a replay download is running, or any command holds currentCommand.
        /// </summary>
        public static void MIRIZOLeaderboards_DownloadReplay(UGCHandle_t replayHandle)
        {
            if (!IsSteamInitialized)
                return;

            if (CurrentDownloadState != DownloadState.Done)
                return;

            if (currentCommand != null)
                return;

            currentCommand = new SteamCommand_DownloadReplay(replayHandle);
            currentCommand.Execute();
        }

        public class SteamCommand_DownloadReplay : SteamCommand
        {
            private UGCHandle_t replayHandle;
            private CallResult<RemoteStorageDownloadUGCResult_t> LOCALReplayDownloadResult;

            public SteamCommand_DownloadReplay(UGCHandle_t replayHandle)
            {
                this.replayHandle = replayHandle;
                LOCALReplayDownloadResult = CallResult<RemoteStorageDownloadUGCResult_t>.Create(LOCALOnReplayDownloadResult);
            }

            public override void Execute()
            {
                MIRIZOSteamHelper.downloadedReplay = null;

                // Starts the download with priority 0; the result handler reads the file once
                // Steam reports it.
                SteamAPICall_t hSteamAPICall = SteamRemoteStorage.UGCDownload(replayHandle, 0);
                LOCALReplayDownloadResult.Set(hSteamAPICall, null);
                MIRIZOSteamHelper.currentDownloadState = DownloadState.Downloading;

                base.Execute();
            }

            /// <summary>
            /// Sizes the buffer from the reported file size and reads the whole file from offset 0
            /// in one UGCRead. A size of 0 gives an empty array rather than null.
            /// </summary>
            private void LOCALOnReplayDownloadResult(RemoteStorageDownloadUGCResult_t pCallback, bool bIOFailure)
            {
                MIRIZOSteamHelper.downloadedReplay = new byte[pCallback.m_nSizeInBytes];
                SteamRemoteStorage.UGCRead(pCallback.m_hFile, MIRIZOSteamHelper.downloadedReplay, pCallback.m_nSizeInBytes, 0, EUGCReadAction.k_EUGCRead_ContinueReadingUntilFinished);

                MIRIZOSteamHelper.currentDownloadState = DownloadState.Done;
                isFinished = true;
            }
        }

        #region download state

        /// <summary>
        /// Done is both the idle value and the value after a finished download.
        /// </summary>
        public enum DownloadState
        {
            Downloading,
            Done
        }

        #endregion

        #endregion
        #region misc steam leaderboard functions
        /// <summary>
        /// Steam's server clock in Unix seconds. Returns 0 when Steam is not running, so a result
        /// of 0 means no server time was obtained.
        /// </summary>
        public static uint GetServerTime()
        {
            if (!IsSteamInitialized)
                return 0;

            return SteamUtils.GetServerRealTime();
        }
        #endregion
        #region check daily leaderboard availability command

        /// <summary>
        /// Runs the daily availability check in the background. It shares the IsDownloadingScores
        /// and currentCommand guards with score downloads, so it is refused while either is busy.
        /// </summary>
        public static void MIRIZOCheckDailyAvailability()
        {
            if (!IsSteamInitialized)
                return;

            if (IsDownloadingScores)
                return;

            if (currentCommand != null)
                return;

            currentCommand = new SteamCommand_CheckDailyAvailability();
            currentCommand.Execute();
        }

        /// <summary>
        /// Checks today's solo daily score board, then the co-op one, each by downloading the
        /// entries around the local user: offsets -1 to 1, at most three rows. For each board, if
        /// the user has no entry, or the phase derived from their score by
        /// GetPhase_FromLeaderboardEntry is not today's phase, MarkDaily_AsAvailable is called,
        /// with false for solo and true for co-op. If the solo board is not found, the chain ends
        /// before the co-op board is looked up.
        /// </summary>
        public class SteamCommand_CheckDailyAvailability : SteamCommand
        {
            private CallResult<LeaderboardFindResult_t> LOCALFindResult;
            private CallResult<LeaderboardScoresDownloaded_t> LOCALScoresDownloaded;
            private CallResult<LeaderboardFindResult_t> LOCALFindResult_Coop;
            private CallResult<LeaderboardScoresDownloaded_t> LOCALScoresDownloaded_Coop;

            public SteamCommand_CheckDailyAvailability()
            {
                LOCALFindResult = CallResult<LeaderboardFindResult_t>.Create(LOCALOnLeaderboardFindResult);
                LOCALScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(LOCALOnLeaderboardScoresDownloaded);

                LOCALFindResult_Coop = CallResult<LeaderboardFindResult_t>.Create(LOCALOnLeaderboardFindResult_Coop);
                LOCALScoresDownloaded_Coop = CallResult<LeaderboardScoresDownloaded_t>.Create(LOCALOnLeaderboardScoresDownloaded_Coop);
            }

            public override void Execute()
            {
                MIRIZOSteamHelper.leaderboardEntryList.Clear();
                MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.Searching;
                MIRIZOSteamHelper.isDownloadingScores = true;

                SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard(GameState_Leaderboards.GetInstance().GetLeaderboardName_Daily(EndlessMode.MIRIZOEndlessModeEngine.Daily_TodaysLeaderboardNumber, GameState_Leaderboards.LBPlayers.Solo, GameState_Leaderboards.LBCriteria.Score));
                LOCALFindResult.Set(hSteamAPICall, null);

                base.Execute();
            }

            private void LOCALOnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
            {
                if (pCallback.m_bLeaderboardFound != 0)
                {
                    // The inner struggles of what we want to download!
                    MIRIZOSteamHelper.activeLeaderboard = pCallback.m_hSteamLeaderboard;
                    MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.Found;

                    SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(MIRIZOSteamHelper.activeLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -1, 1);
                    LOCALScoresDownloaded.Set(hSteamAPICall, null);
                }
                else
                {
                    MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.None;
                    MIRIZOSteamHelper.isDownloadingScores = false;

                    isFinished = true;
                }
            }

            /// <summary>
            /// This handler starts the co-op lookup itself, so isDownloadingScores stays true
            /// across the switch and other downloads remain blocked for the whole check.
            /// </summary>
            private void LOCALOnLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
            {
                MIRIZOSteamHelper.m_SteamLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;
                MIRIZOSteamHelper.PopulateLeaderboardEntries();

                int indexOfUserSpot = -1;

                for (int i = 0; i < MIRIZOSteamHelper.LeaderboardEntryList.Count; i++)
                {
                    if (MIRIZOSteamHelper.LeaderboardEntryList[i].IsUsersScore)
                    {
                        indexOfUserSpot = i;
                        break;
                    }
                }

                // The user's row is the first one marked IsUsersScore. It stays -1 when absent,
                // and the test stops there before the list is indexed.
                if (indexOfUserSpot < 0 || EndlessMode.MIRIZOEndlessModeEngine.GetPhase_FromLeaderboardEntry(MIRIZOSteamHelper.LeaderboardEntryList[indexOfUserSpot].Score) != EndlessMode.MIRIZOEndlessModeEngine.Daily_TodaysLeaderboardEntryPhase)
                    EndlessMode.MIRIZOEndlessModeEngine.MarkDaily_AsAvailable(false);

                #region co-op section
                MIRIZOSteamHelper.leaderboardEntryList.Clear();
                MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.Searching;
                MIRIZOSteamHelper.isDownloadingScores = true;

                SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard(GameState_Leaderboards.GetInstance().GetLeaderboardName_Daily(EndlessMode.MIRIZOEndlessModeEngine.Daily_TodaysLeaderboardNumber, GameState_Leaderboards.LBPlayers.Coop, GameState_Leaderboards.LBCriteria.Score));
                LOCALFindResult_Coop.Set(hSteamAPICall, null);
                #endregion
            }

            /// <summary>
            /// Same lookup as the solo handler, but its result leads to the co-op download; a
            /// missing co-op board ends the command.
            /// </summary>
            private void LOCALOnLeaderboardFindResult_Coop(LeaderboardFindResult_t pCallback, bool bIOFailure)
            {
                if (pCallback.m_bLeaderboardFound != 0)
                {
                    // The inner struggles of what we want to download!
                    MIRIZOSteamHelper.activeLeaderboard = pCallback.m_hSteamLeaderboard;
                    MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.Found;

                    SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(MIRIZOSteamHelper.activeLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -1, 1);
                    LOCALScoresDownloaded_Coop.Set(hSteamAPICall, null);
                }
                else
                {
                    MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.None;
                    MIRIZOSteamHelper.isDownloadingScores = false;

                    isFinished = true;
                }
            }

            private void LOCALOnLeaderboardScoresDownloaded_Coop(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
            {
                MIRIZOSteamHelper.m_SteamLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;
                MIRIZOSteamHelper.PopulateLeaderboardEntries();

                int indexOfUserSpot = -1;

                for (int i = 0; i < MIRIZOSteamHelper.LeaderboardEntryList.Count; i++)
                {
                    if (MIRIZOSteamHelper.LeaderboardEntryList[i].IsUsersScore)
                    {
                        indexOfUserSpot = i;
                        break;
                    }
                }

                // Unlike the solo handler, this one ends the whole command. No leaderboard screen
                // alert is sent, and the shared entry list is left holding the co-op rows.
                if (indexOfUserSpot < 0 || EndlessMode.MIRIZOEndlessModeEngine.GetPhase_FromLeaderboardEntry(MIRIZOSteamHelper.LeaderboardEntryList[indexOfUserSpot].Score) != EndlessMode.MIRIZOEndlessModeEngine.Daily_TodaysLeaderboardEntryPhase)
                    EndlessMode.MIRIZOEndlessModeEngine.MarkDaily_AsAvailable(true);

                MIRIZOSteamHelper.isDownloadingScores = false;
                isFinished = true;
            }
        }

        #endregion
        #region download daily leaderboards
        /// <summary>
        /// Like MIRIZOLeaderboards_DownloadScores, but after the download it keeps only the entries
        /// whose phase matches the requested day, so the list can hold fewer rows than the range
        /// asked for.
        /// </summary>
        public static void MIRIZOLeaderboards_DownloadScores_Daily(string leaderboardName, ELeaderboardDataRequest requestType, int rangeStart, int rangeEnd, GameState_Leaderboards.LBDailyDate dailyDate, bool isTimeLeaderboard)
        {
            if (!IsSteamInitialized)
                return;

            if (IsDownloadingScores)
                return;

            if (currentCommand != null)
                return;

            currentCommand = new SteamCommand_DownloadScores_Daily(leaderboardName, requestType, rangeStart, rangeEnd, dailyDate, isTimeLeaderboard);
            currentCommand.Execute();
        }

        public class SteamCommand_DownloadScores_Daily : SteamCommand
        {
            private string leaderboardName = string.Empty;
            private ELeaderboardDataRequest requestType;
            private int rangeStart;
            private int rangeEnd;
            private GameState_Leaderboards.LBDailyDate dailyDate;
            private bool isTimeLeaderboard;
            private CallResult<LeaderboardFindResult_t> LOCALFindResult;
            private CallResult<LeaderboardScoresDownloaded_t> LOCALScoresDownloaded;

            public SteamCommand_DownloadScores_Daily(string leaderboardName, ELeaderboardDataRequest requestType, int rangeStart, int rangeEnd, GameState_Leaderboards.LBDailyDate dailyDate, bool isTimeLeaderboard)
            {
                this.leaderboardName = leaderboardName;
                this.requestType = requestType;
                this.rangeStart = rangeStart;
                this.rangeEnd = rangeEnd;
                this.dailyDate = dailyDate;
                this.isTimeLeaderboard = isTimeLeaderboard;

                LOCALFindResult = CallResult<LeaderboardFindResult_t>.Create(LOCALOnLeaderboardFindResult);
                LOCALScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(LOCALOnLeaderboardScoresDownloaded);
            }

            public override void Execute()
            {
                MIRIZOSteamHelper.leaderboardEntryList.Clear();
                MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.Searching;
                MIRIZOSteamHelper.isDownloadingScores = true;

                SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard(leaderboardName);
                LOCALFindResult.Set(hSteamAPICall, null);

                base.Execute();
            }

            private void LOCALOnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
            {
                if (pCallback.m_bLeaderboardFound != 0)
                {
                    // The amount of data we're requesting. Top five? Top hundred?
                    MIRIZOSteamHelper.activeLeaderboard = pCallback.m_hSteamLeaderboard;
                    MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.Found;

                    SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(MIRIZOSteamHelper.activeLeaderboard, requestType, rangeStart, rangeEnd);
                    LOCALScoresDownloaded.Set(hSteamAPICall, null);
                }
                else
                {
                    MIRIZOSteamHelper.activeLeaderboardState = LeaderboardFindState.None;
                    MIRIZOSteamHelper.isDownloadingScores = false;

                    isFinished = true;
                }
            }

            private void LOCALOnLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
            {
                MIRIZOSteamHelper.m_SteamLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;
                MIRIZOSteamHelper.PopulateLeaderboardEntries();

                // The wanted phase is today's phase moved back by the integer value of dailyDate,
                // wrapping at 2047. Score boards subtract: today 5 with dailyDate 7 gives -2, plus
                // 2047, so 2045. Time boards first mirror the phase as 2047 minus today's and then
                // add dailyDate: today 5 with dailyDate 1 gives 2042 plus 1, so 2043; today 0 with
                // dailyDate 3 gives 2050, minus 2047, so 3; today 0 with dailyDate 0 stays 2047.
                int desiredPhase = EndlessMode.MIRIZOEndlessModeEngine.Daily_TodaysLeaderboardEntryPhase;
                if (isTimeLeaderboard)
                {
                    desiredPhase = 2047 - EndlessMode.MIRIZOEndlessModeEngine.Daily_TodaysLeaderboardEntryPhase;
                    desiredPhase += (int)dailyDate;

                    if (desiredPhase > 2047)
                        desiredPhase -= 2047;
                }
                else
                {
                    desiredPhase -= (int)dailyDate;

                    if (desiredPhase < 0)
                        desiredPhase += 2047;
                }
                
                // Filtering builds a new list in download order, so entries keep the ranks Steam
                // sent, with gaps where other days' entries were dropped.
                List<MIRIZOLeaderboardEntry> filteredEntries = new List<MIRIZOLeaderboardEntry>();

                for (int i = 0; i < MIRIZOSteamHelper.LeaderboardEntryList.Count; i++)
                {
                    if (EndlessMode.MIRIZOEndlessModeEngine.GetPhase_FromLeaderboardEntry(MIRIZOSteamHelper.LeaderboardEntryList[i].Score) == desiredPhase)
                        filteredEntries.Add(MIRIZOSteamHelper.LeaderboardEntryList[i]);
                }

                // The old list object is cleared and then replaced, so LeaderboardEntryList
                // returns the filtered list from now on, while a reference kept from before points
                // at the emptied old one.
                MIRIZOSteamHelper.leaderboardEntryList.Clear();
                MIRIZOSteamHelper.leaderboardEntryList = filteredEntries;

                // The highlight index is computed on the filtered list. It is 0 when the request
                // is not around-user or when the user's entry was filtered out.
                int indexOfUserSpot = 0;
                if (requestType == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
                {
                    for (int i = 0; i < MIRIZOSteamHelper.LeaderboardEntryList.Count; i++)
                    {
                        if (MIRIZOSteamHelper.LeaderboardEntryList[i].IsUsersScore)
                        {
                            indexOfUserSpot = i;
                            break;
                        }
                    }
                }

                GameState_Leaderboards.GetInstance().Alert_LeaderboardRefresh(indexOfUserSpot);
                MIRIZOSteamHelper.isDownloadingScores = false;

                isFinished = true;
            }
        }
        #endregion

        #region netplay - steam lobby
        /// <summary>
        /// Nil whenever activeSteamLobbyState is not Found; it is set from the creation callback.
        /// </summary>
        private static CSteamID activeSteamLobby = CSteamID.Nil;
        private static SteamLobbyState activeSteamLobbyState = SteamLobbyState.None;
        /// <summary>
        /// Lives as long as the helper, so the lobby-created callback still fires after the call
        /// that asked for it has returned.
        /// </summary>
        private static CallResult<LobbyCreated_t> LOCALLobbyCreatedResult;

        /// <summary>
        /// Creating lasts from the CreateLobby call until its callback arrives; Found means
        /// activeSteamLobby holds the lobby's ID.
        /// </summary>
        public enum SteamLobbyState
        {
            None,
            Creating,
            Found
        }

        /// <summary>
        /// The parent game modes a netplay session can start. ExtraInfo in the options packets
        /// refines them (New Game or Freestyle for Arcade, the seed for Endless).
        /// </summary>
        public enum NetworkParentGameMode
        {
            Arcade,
            Endless
        }

        public static SteamLobbyState ActiveSteamLobbyState
        {
            get { return activeSteamLobbyState; }
        }

        /// <summary>
        /// The lobby's owner is the host: they play Player One and set the lobby options. Outside
        /// a lobby nobody is host.
        /// </summary>
        public static bool MIRIZONetworking_IsHost
        {
            get
            {
                if (!IsSteamInitialized || activeSteamLobbyState != SteamLobbyState.Found)
                    return false;

                return SteamMatchmaking.GetLobbyOwner(activeSteamLobby) == SteamUser.GetSteamID();
            }
        }

        /// <summary>
        /// Asks Steam for a friends-only lobby for two. The state reads Creating until the
        /// callback reports it Found, or None when Steam could not make one.
        /// </summary>
        public static void MIRIZONetworking_CreateSteamLobby()
        {
            // Leaving first means a previous lobby is left and a pending creation is cancelled
            // before the new request. The CallResult is built once and reused, and Set points it
            // at the new call.
            if (!IsSteamInitialized)
                return;

            MIRIZONetworking_LeaveSteamLobby();

            if (LOCALLobbyCreatedResult == null)
                LOCALLobbyCreatedResult = CallResult<LobbyCreated_t>.Create(LOCALOnLobbyCreated);

            activeSteamLobbyState = SteamLobbyState.Creating;
            SteamAPICall_t hSteamAPICall = SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypeFriendsOnly, 2);
            LOCALLobbyCreatedResult.Set(hSteamAPICall, null);
        }

        /// <summary>
        /// Success needs both an OK result and no I/O failure. Anything else resets the lobby to
        /// Nil and the state to None, which is how code polling ActiveSteamLobbyState learns that
        /// creation failed.
        /// </summary>
        private static void LOCALOnLobbyCreated(LobbyCreated_t pCallback, bool bIOFailure)
        {
            if (pCallback.m_eResult == EResult.k_EResultOK && !bIOFailure)
            {
                activeSteamLobby = new CSteamID(pCallback.m_ulSteamIDLobby);
                activeSteamLobbyState = SteamLobbyState.Found;
            }
            else
            {
                activeSteamLobby = CSteamID.Nil;
                activeSteamLobbyState = SteamLobbyState.None;
            }
        }

        /// <summary>
        /// Safe to call when not in a lobby. A lobby still being created is dropped too, as its
        /// callback is cancelled.
        /// </summary>
        public static void MIRIZONetworking_LeaveSteamLobby()
        {
            if (LOCALLobbyCreatedResult != null)
                LOCALLobbyCreatedResult.Cancel();

            if (IsSteamInitialized && activeSteamLobbyState == SteamLobbyState.Found)
                SteamMatchmaking.LeaveLobby(activeSteamLobby);

            // The avatar textures belong to the lobby session, so the references are cleared
            // together with the lobby.
            activeSteamLobby = CSteamID.Nil;
            activeSteamLobbyState = SteamLobbyState.None;
            netAvatar_P1 = null;
            netAvatar_P2 = null;
        }

        /// <summary>
        /// Counts the local user too, so 1 means nobody has joined yet. 0 outside a lobby.
        /// </summary>
        public static int MIRIZONetworking_GetSteamLobbyMemberCount()
        {
            if (!IsSteamInitialized || activeSteamLobbyState != SteamLobbyState.Found)
                return 0;

            return SteamMatchmaking.GetNumLobbyMembers(activeSteamLobby);
        }

        /// <summary>
        /// Opens Steam's overlay on the invite dialog for the active lobby.
        /// </summary>
        public static void MIRIZONetworking_ActivateOverlay_InviteToActiveSteamLobby()
        {
            if (!IsSteamInitialized || activeSteamLobbyState != SteamLobbyState.Found)
                return;

            SteamFriends.ActivateGameOverlayInviteDialog(activeSteamLobby);
        }
        #endregion

        #region netplay - avatars
        /// <summary>
        /// Replaced by RefreshUserAvatars, which disposes the old textures first, and cleared by
        /// LeaveSteamLobby.
        /// </summary>
        private static Texture2D netAvatar_P1 = null;
        private static Texture2D netAvatar_P2 = null;

        /// <summary>
        /// The host's avatar. Null until MIRIZONetworking_RefreshUserAvatars finds one.
        /// </summary>
        public static Texture2D NetAvatar_P1
        {
            get { return netAvatar_P1; }
        }

        /// <summary>
        /// The other member's avatar. Null until MIRIZONetworking_RefreshUserAvatars finds one.
        /// </summary>
        public static Texture2D NetAvatar_P2
        {
            get { return netAvatar_P2; }
        }

        /// <summary>
        /// Reads both lobby members' small avatars again: the lobby owner's for P1 and the other
        /// member's for P2. A member with no avatar (or no second member) leaves that one null.
        /// Creates textures, so it must run on the graphics thread.
        /// </summary>
        public static void MIRIZONetworking_RefreshUserAvatars()
        {
            if (!IsSteamInitialized || activeSteamLobbyState != SteamLobbyState.Found)
                return;

            // Members are scanned in Steam's index order, and the first one who is not the owner
            // becomes P2; with only the owner present, other stays Nil and P2 becomes null.
            CSteamID owner = SteamMatchmaking.GetLobbyOwner(activeSteamLobby);
            CSteamID other = CSteamID.Nil;
            int memberCount = SteamMatchmaking.GetNumLobbyMembers(activeSteamLobby);
            for (int i = 0; i < memberCount; i++)
            {
                CSteamID member = SteamMatchmaking.GetLobbyMemberByIndex(activeSteamLobby, i);
                if (member != owner)
                {
                    other = member;
                    break;
                }
            }

            // The textures of the previous refresh are no longer drawn once replaced.
            if (netAvatar_P1 != null) netAvatar_P1.Dispose();
            if (netAvatar_P2 != null) netAvatar_P2.Dispose();
            netAvatar_P1 = getSmallAvatarTexture(owner);
            netAvatar_P2 = (other == CSteamID.Nil) ? null : getSmallAvatarTexture(other);
        }

        /// <summary>
        /// Returns null when Steam has no size for the image, when either side is zero, or when the
        /// RGBA copy fails. Steam gives 4 bytes per pixel in R, G, B, A order, the same byte order
        /// SurfaceFormat.Color uses, so the bytes go into the texture unchanged; a 32 by 32 avatar
        /// is 4096 bytes.
        /// </summary>
        private static Texture2D getSmallAvatarTexture(CSteamID user)
        {
            int avatar = SteamFriends.GetSmallFriendAvatar(user);
            uint width;
            uint height;
            if (!SteamUtils.GetImageSize(avatar, out width, out height) || width == 0u || height == 0u)
                return null;

            byte[] rawData = new byte[width * height * 4];
            if (!SteamUtils.GetImageRGBA(avatar, rawData, (int)(width * height) * 4))
                return null;

            Texture2D texture = new Texture2D(Game1.Instance.GraphicsDevice, (int)width, (int)height, false, SurfaceFormat.Color);
            texture.SetData<byte>(rawData);
            return texture;
        }
        #endregion

        #region netplay - P2P packets
        /// <summary>
        /// Sends the packet reliably, in order, to every other member of the active lobby. Does
        /// nothing outside a lobby or while no one else is in it.
        /// </summary>
        public static void MIRIZONetworking_SendMIRIZOPacket_P2P(MIRIZOPacket packet)
        {
            if (!IsSteamInitialized || activeSteamLobbyState != SteamLobbyState.Found)
                return;

            // The packet is serialized once, and the same bytes go to every member except the
            // local user; in a two-member lobby that is a single send.
            byte[] data = packet.GetBytes();
            CSteamID self = SteamUser.GetSteamID();
            int memberCount = SteamMatchmaking.GetNumLobbyMembers(activeSteamLobby);
            for (int i = 0; i < memberCount; i++)
            {
                CSteamID member = SteamMatchmaking.GetLobbyMemberByIndex(activeSteamLobby, i);
                if (member != self)
                    SteamNetworking.SendP2PPacket(member, data, (uint)data.Length, EP2PSend.k_EP2PSendReliable);
            }
        }

        /// <summary>
        /// Called from Update while in a lobby: reads every packet that has arrived and hands each
        /// to its receiver. Packets that cannot be read are dropped.
        /// </summary>
        private static void MIRIZONetworking_ReadPackets_P2P()
        {
            uint packetSize;
            while (SteamNetworking.IsP2PPacketAvailable(out packetSize))
            {
                // The buffer is sized from the size Steam reports for the next packet, and only
                // bytesRead bytes are passed to FromBytes.
                byte[] data = new byte[packetSize];
                uint bytesRead;
                CSteamID sender;
                // If a read fails, the loop stops and no more packets are read this frame.
                if (!SteamNetworking.ReadP2PPacket(data, packetSize, out bytesRead, out sender))
                    break;

                // Handlers run right here, inside Update and in arrival order, so a handler that
                // sends a reply does so within the same frame. The sender's ID is not passed to
                // the packet.
                MIRIZOPacket packet = MIRIZOPacket.FromBytes(data, (int)bytesRead);
                if (packet != null)
                    packet.Alert();
            }
        }

        /// <summary>
        /// The first byte of every packet on the wire. New types go at the end.
        /// </summary>
        public enum MIRIZOPacketType
        {
            /// <summary>
            /// Each value is the type byte on the wire, from Heartbeat at 0 to QuitMultiplayer at
            /// 7; FromBytes rejects any other byte.
            /// </summary>
            Heartbeat,
            OptionChange,
            StartGame,
            QuitLobby,
            Handshake,
            DesyncDetection,
            FrameData,
            QuitMultiplayer
        }

        /// <summary>
        /// Base of every netplay packet: a type byte and then the packet's own fields, written
        /// little endian by BinaryWriter. Alert hands a received packet to the game's handler.
        /// </summary>
        public abstract class MIRIZOPacket
        {
            public abstract MIRIZOPacketType PacketType { get; }

            protected virtual void writeFields(BinaryWriter writer) { }
            protected virtual void readFields(BinaryReader reader) { }
            public abstract void Alert();

            /// <summary>
            /// Writes the type byte and then the subclass's fields. Disposing the writer flushes it
            /// and closes the MemoryStream, and ToArray still returns the contents of a closed
            /// MemoryStream, so the returned bytes are complete.
            /// </summary>
            public byte[] GetBytes()
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    using (BinaryWriter writer = new BinaryWriter(stream))
                    {
                        writer.Write((byte)PacketType);
                        writeFields(writer);
                    }
                    return stream.ToArray();
                }
            }

            /// <summary>
            /// Null for an empty, unknown or short packet.
            /// </summary>
            public static MIRIZOPacket FromBytes(byte[] data, int size)
            {
                // Builds a blank packet of the type named by the first byte, using placeholder
                // constructor arguments that readFields then overwrites, and reads the fields from
                // the remaining size minus 1 bytes. A short body makes the reader throw
                // EndOfStreamException, which becomes null; other exceptions are not caught here.
                // For example, a Heartbeat needs 6 bytes (type, 4-byte ID, 1-byte flag), so a
                // 5-byte one gives null.
                if (data == null || size <= 0)
                    return null;

                MIRIZOPacket packet;
                switch ((MIRIZOPacketType)data[0])
                {
                    case MIRIZOPacketType.Heartbeat: packet = new MIRIZOPacket_Heartbeat(0, false); break;
                    case MIRIZOPacketType.OptionChange: packet = new MIRIZOPacket_OptionChange(); break;
                    case MIRIZOPacketType.StartGame: packet = new MIRIZOPacket_StartGame(); break;
                    case MIRIZOPacketType.QuitLobby: packet = new MIRIZOPacket_QuitLobby(); break;
                    case MIRIZOPacketType.Handshake: packet = new MIRIZOPacket_Handshake(); break;
                    case MIRIZOPacketType.DesyncDetection: packet = new MIRIZOPacket_DesyncDetection(-1); break;
                    case MIRIZOPacketType.FrameData: packet = new MIRIZOPacket_FrameData(new MIRIZOReplayEngine.ReplayFrameData()); break;
                    case MIRIZOPacketType.QuitMultiplayer: packet = new MIRIZOPacket_QuitMultiplayer(); break;
                    default: return null;
                }

                try
                {
                    // Types with no fields read nothing, so the type byte alone is a complete
                    // QuitLobby, Handshake or QuitMultiplayer packet; any bytes after the expected
                    // fields are ignored.
                    using (BinaryReader reader = new BinaryReader(new MemoryStream(data, 1, size - 1)))
                        packet.readFields(reader);
                }
                catch (EndOfStreamException)
                {
                    return null;
                }
                return packet;
            }
        }

        /// <summary>
        /// Ping probe: a request (IsResponse false) is echoed back with the same ID as a response.
        /// </summary>
        public class MIRIZOPacket_Heartbeat : MIRIZOPacket
        {
            public int HeartbeatID;
            public bool IsResponse;

            public MIRIZOPacket_Heartbeat(int heartbeatID, bool isResponse)
            {
                HeartbeatID = heartbeatID;
                IsResponse = isResponse;
            }

            public override MIRIZOPacketType PacketType { get { return MIRIZOPacketType.Heartbeat; } }
            /// <summary>
            /// BinaryWriter writes the int as 4 little-endian bytes and the bool as one byte, so
            /// the body is 5 bytes and the whole packet 6.
            /// </summary>
            protected override void writeFields(BinaryWriter writer) { writer.Write(HeartbeatID); writer.Write(IsResponse); }
            protected override void readFields(BinaryReader reader) { HeartbeatID = reader.ReadInt32(); IsResponse = reader.ReadBoolean(); }
            public override void Alert() { GameState_NetplayLobby.Alert_GotHeartbeat(this); }
        }

        /// <summary>
        /// The host's full lobby options, sent to start the match; MIRIZOPacket_OptionChange
        /// carries the same options while they are being chosen.
        /// </summary>
        public class MIRIZOPacket_StartGame : MIRIZOPacket
        {
            public byte InputDelayInFrames;
            public NetworkParentGameMode GameMode;
            public DifficultyLevel DifficultyLevel;
            public int ExtraInfo;
            public MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter Player1Char;
            public MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter Player2Char;

            /// <summary>
            /// Used by FromBytes, which then fills every field through readFields.
            /// </summary>
            public MIRIZOPacket_StartGame() { }

            public MIRIZOPacket_StartGame(byte inputDelayInFrames, NetworkParentGameMode gameMode, DifficultyLevel difficultyLevel, int extraInfo,
                MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter player1Char, MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter player2Char)
            {
                InputDelayInFrames = inputDelayInFrames;
                GameMode = gameMode;
                DifficultyLevel = difficultyLevel;
                ExtraInfo = extraInfo;
                Player1Char = player1Char;
                Player2Char = player2Char;
            }

            public override MIRIZOPacketType PacketType { get { return MIRIZOPacketType.StartGame; } }

            /// <summary>
            /// Layout after the type byte: delay, game mode, difficulty, ExtraInfo as a 4-byte int,
            /// then both characters. That is 9 bytes, or 10 with the type byte. Each enum is
            /// narrowed to one byte, so only values that fit in a byte come back unchanged.
            /// </summary>
            protected override void writeFields(BinaryWriter writer)
            {
                writer.Write(InputDelayInFrames);
                writer.Write((byte)GameMode);
                writer.Write((byte)DifficultyLevel);
                writer.Write(ExtraInfo);
                writer.Write((byte)Player1Char);
                writer.Write((byte)Player2Char);
            }

            protected override void readFields(BinaryReader reader)
            {
                InputDelayInFrames = reader.ReadByte();
                GameMode = (NetworkParentGameMode)reader.ReadByte();
                DifficultyLevel = (DifficultyLevel)reader.ReadByte();
                ExtraInfo = reader.ReadInt32();
                Player1Char = (MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter)reader.ReadByte();
                Player2Char = (MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter)reader.ReadByte();
            }

            public override void Alert() { GameState_NetplayLobby.Alert_NetworkHostStartedGame(this); }
        }

        /// <summary>
        /// Shares the start packet's fields and byte layout; only the type byte and the handler
        /// differ, so both packets can be built from the same lobby options.
        /// </summary>
        public class MIRIZOPacket_OptionChange : MIRIZOPacket_StartGame
        {
            public MIRIZOPacket_OptionChange() { }

            public MIRIZOPacket_OptionChange(byte inputDelayInFrames, NetworkParentGameMode gameMode, DifficultyLevel difficultyLevel, int extraInfo,
                MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter player1Char, MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter player2Char)
                : base(inputDelayInFrames, gameMode, difficultyLevel, extraInfo, player1Char, player2Char)
            {
            }

            public override MIRIZOPacketType PacketType { get { return MIRIZOPacketType.OptionChange; } }
            public override void Alert() { GameState_NetplayLobby.Alert_UpdateLobbyOptionsFromPacket(this); }
        }

        /// <summary>
        /// The other player left the netplay lobby.
        /// </summary>
        public class MIRIZOPacket_QuitLobby : MIRIZOPacket
        {
            /// <summary>
            /// Has no body: the type byte alone is the whole 1-byte packet.
            /// </summary>
            public override MIRIZOPacketType PacketType { get { return MIRIZOPacketType.QuitLobby; } }
            public override void Alert() { GameState_NetplayLobby.Alert_PlayerLeftLobby(this); }
        }

        /// <summary>
        /// The other player left a running netplay game.
        /// </summary>
        public class MIRIZOPacket_QuitMultiplayer : MIRIZOPacket
        {
            public override MIRIZOPacketType PacketType { get { return MIRIZOPacketType.QuitMultiplayer; } }
            public override void Alert() { MIRIZONetplayEngine.Alert_PlayerLeftGame(this); }
        }

        public class MIRIZOPacket_Handshake : MIRIZOPacket
        {
            /// <summary>
            /// A 1-byte packet with no fields; its arrival is the whole message passed to the
            /// netplay engine.
            /// </summary>
            public override MIRIZOPacketType PacketType { get { return MIRIZOPacketType.Handshake; } }
            public override void Alert() { MIRIZONetplayEngine.Alert_GotHandshake(this); }
        }

        /// <summary>
        /// The sender's game-state hash, compared with the local one to spot a desync.
        /// </summary>
        public class MIRIZOPacket_DesyncDetection : MIRIZOPacket
        {
            public int HashValue;

            public MIRIZOPacket_DesyncDetection(int hashValue)
            {
                HashValue = hashValue;
            }

            public override MIRIZOPacketType PacketType { get { return MIRIZOPacketType.DesyncDetection; } }
            /// <summary>
            /// The body is one little-endian int, so the packet is 5 bytes with the type byte.
            /// </summary>
            protected override void writeFields(BinaryWriter writer) { writer.Write(HashValue); }
            protected override void readFields(BinaryReader reader) { HashValue = reader.ReadInt32(); }
            public override void Alert() { MIRIZONetplayEngine.Alert_GotDesyncDetectPacket(this); }
        }

        /// <summary>
        /// One frame of the sender's input, in the replay engine's 7-byte frame layout.
        /// </summary>
        public class MIRIZOPacket_FrameData : MIRIZOPacket
        {
            public MIRIZOReplayEngine.ReplayFrameData FrameData;

            public MIRIZOPacket_FrameData(MIRIZOReplayEngine.ReplayFrameData frameData)
            {
                FrameData = frameData;
            }

            public override MIRIZOPacketType PacketType { get { return MIRIZOPacketType.FrameData; } }
            /// <summary>
            /// Flush pushes the already written type byte into the stream before ReplayFrameData
            /// writes its bytes straight to the base stream, which keeps the type byte first.
            /// </summary>
            protected override void writeFields(BinaryWriter writer) { writer.Flush(); FrameData.WriteToStream(writer.BaseStream); }

            protected override void readFields(BinaryReader reader)
            {
                // ReplayFrameData reads from the base stream directly rather than through the
                // BinaryReader, so the 7 bytes it needs are checked here first. A short body
                // raises EndOfStreamException, which FromBytes turns into null; a full packet is 8
                // bytes.
                if (reader.BaseStream.Length - reader.BaseStream.Position < 7)
                    throw new EndOfStreamException();
                FrameData.ReadFromStream(reader.BaseStream);
            }

            /// <summary>
            /// The handler receives only the frame data, not the packet object.
            /// </summary>
            public override void Alert() { MIRIZONetplayEngine.Alert_NewNetworkFrameData(FrameData); }
        }
        #endregion
    }
}
