using System;
using System.IO;
using System.Xml.Serialization;
using Steamworks;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    /// <summary>
    /// Singleton holder for save state. All real state is static, so the instance carries no data
    /// of its own.
    /// </summary>
    public class MIRIZOSaveGameEngine
    {
        private static MIRIZOSaveGameEngine instance;

        /// <summary>
        /// Starts as default data with default key bindings so CurrentData is never null before
        /// Load runs.
        /// </summary>
        private static SaveGameData currentData = GenerateNewSaveData();

        private MIRIZOSaveGameEngine()
        {
        }

        public static MIRIZOSaveGameEngine GetInstance()
        {
            if (instance == null)
            {
                instance = new MIRIZOSaveGameEngine();
            }
            return instance;
        }

        /// <summary>
        /// The save game file is stored in the AppData folder. This is to avoid pesky UAC permissions in Windows 7. Otherwise, people can't play on a standard account.
        /// </summary>
        /// <returns>The path to the save folder where savegame.sav should be.</returns>
        public static String GetSavePath()
        {
            // Each platform branch either returns the executable's folder when its environment
            // variable is missing, or builds a base folder that gets GAME_NAME appended.
            String saveFile = String.Empty;
            String platform = SDL2.SDL.SDL_GetPlatform();
            if (platform.Equals("Linux"))
            {
                saveFile = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                // An unset or empty XDG_DATA_HOME falls back to HOME/.local/share, and with no
                // HOME either the executable's folder is used.
                if (String.IsNullOrEmpty(saveFile))
                {
                    saveFile = Environment.GetEnvironmentVariable("HOME");
                    if (String.IsNullOrEmpty(saveFile))
                        return AppDomain.CurrentDomain.BaseDirectory;
                    saveFile = Path.Combine(saveFile, ".local/share");
                }

            }
            else if (platform.Equals("Mac OS X"))
            {
                saveFile = Environment.GetEnvironmentVariable("HOME");
                if (String.IsNullOrEmpty(saveFile))
                    return AppDomain.CurrentDomain.BaseDirectory;

                saveFile = Path.Combine(saveFile, "Library/Application Support");
            }
            else if (platform.Equals("Windows"))
            {
                saveFile = Environment.GetEnvironmentVariable("APPDATA");
                if (String.IsNullOrEmpty(saveFile))
                    return AppDomain.CurrentDomain.BaseDirectory;
            }
            else
                throw new NotSupportedException("Unhandled SDL2 platform!");

            // The game subfolder is created on demand, so every caller of the save path can write
            // into it straight away.
            saveFile = Path.Combine(saveFile, GAME_NAME);
            if (!Directory.Exists(saveFile))
                Directory.CreateDirectory(saveFile);
            return saveFile;
        }

        /// <summary>
        /// Returns true if cheats are enabled or the game is watching a replay. Returns false otherwise.
        /// </summary>
        public static Boolean SavesAndCheevosLocked
        {
            get { return (MIRIZOCheatEngine.CheatsEnabled || MIRIZOReplayEngine.IsWatchingReplay) ? true : false; }
        }

        /// <summary>
        /// Returns the active SaveGameData object for this instance of the game.
        /// </summary>
        public static SaveGameData CurrentData
        {
            get { return currentData; }
        }

        private static String SAVE_FILE_PATH
        {
            get
            {
                return GetSavePath();
            }
        }
        private static String SAVE_FILE_NAME { get { return "savegame.sav"; } }
        public static String SAVE_FILE_PATH_AND_NAME
        {
            // This builds the path again on every read, so each access may call SDL and create the
            // folder.
            get { return SAVE_FILE_PATH + "/" + SAVE_FILE_NAME; }
        }
        private static String GAME_NAME
        {
            get { return "Bleed2"; }
        }

        /// <summary>
        /// Returns defaults when the file is missing, or when it cannot be opened or deserialized,
        /// in which case the unreadable file is first copied aside so it is not lost.
        /// </summary>
        private static SaveGameData loadSaveGame_fromHDD()
        {
            if (!File.Exists(SAVE_FILE_PATH_AND_NAME))
                return GenerateNewSaveData();

            try
            {
                SaveGameData dataOnHDD = GenerateNewSaveData();

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(SaveGameData));
                using (FileStream fileStream = new FileStream(SAVE_FILE_PATH_AND_NAME, FileMode.Open))
                {
                    dataOnHDD = (SaveGameData)xmlSerializer.Deserialize(fileStream);
                }

                return dataOnHDD;
            }
            catch
            {
                // Keep a copy of the unreadable file, since the next Save replaces the original.
                // A file that cannot be read may not copy either; it is then left where it is.
                try { File.Copy(SAVE_FILE_PATH_AND_NAME, SAVE_FILE_PATH_AND_NAME + ".bak", true); }
                catch { }
                return GenerateNewSaveData();
            }
        }

        /// <summary>
        /// Loads the save game. Should be called on the first frame.
        /// </summary>
        public static void Load()
        {
            SaveGameData dataOnHDD = loadSaveGame_fromHDD();

            // With cloud saving on, the cloud copy is the base and the local file is merged into
            // it. With it off, the local file alone becomes current.
            if (!MIRIZOSteamHelper.IsCloudSavingEnabled())
                currentData = dataOnHDD;
            else
            {
                currentData = MIRIZOSteamHelper.MIRIZOLoadGameDataFromCloud();
                currentData.MergeWith(dataOnHDD);
            }
        }

        /// <summary>
        /// Saves the game.
        /// </summary>
        public static void Save()
        {
            // The cloud copy is written first, so a failure writing the local file leaves the
            // cloud already updated.
            MIRIZOSteamHelper.MIRIZOSaveGameDataToCloud(CurrentData);

            // Delete the file if it existed before...
            if (File.Exists(SAVE_FILE_PATH_AND_NAME))
            {
                File.Delete(SAVE_FILE_PATH_AND_NAME);
            }

            // The old file has been deleted before this point, so a failure here leaves no local
            // save on disk.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(SaveGameData));
            using (FileStream fileStream = new FileStream(SAVE_FILE_PATH_AND_NAME, FileMode.Create))
            {
                xmlSerializer.Serialize(fileStream, CurrentData);
            }
        }

        /// <summary>
        /// Resets all saved data to a default state.
        /// </summary>
        public static void ClearData()
        {
            #region Story Mode
            // Story records hold 28 slots, written as 4 rows of 7. The value -1 marks a slot with
            // no record.
            currentData.__storyRecords_Time = new int[]{
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1
				};
            currentData.__storyRecords_Coop_Time = new int[]{
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1
				};
            currentData.__storyRecords_Score = new int[]{
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1
				};
            currentData.__storyRecords_Coop_Score = new int[]{
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1
				};
            currentData.__storyRecords_Rank = new int[]{
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1
				};
            currentData.__storyRecords_Coop_Rank = new int[]{
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1
				};
            #endregion

            // Each arcade mode holds 4 slots, and -1 again means no record.
            currentData.ArcadeRecords_NewGame_Time = new int[]{
				-1,
				-1,
				-1,
				-1,
			};
            currentData.ArcadeRecords_NewGame_Score = new int[]{
				-1,
				-1,
				-1,
				-1,
			};
            currentData.ArcadeRecords_Freestyle_Time = new int[]{
				-1,
				-1,
				-1,
				-1,
			};
            currentData.ArcadeRecords_Freestyle_Score = new int[]{
				-1,
				-1,
				-1,
				-1,
			};
            currentData.ArcadeRecords_Coop_NewGame_Time = new int[]{
				-1,
				-1,
				-1,
				-1,
			};
            currentData.ArcadeRecords_Coop_NewGame_Score = new int[]{
				-1,
				-1,
				-1,
				-1,
			};
            currentData.ArcadeRecords_Coop_Freestyle_Time = new int[]{
				-1,
				-1,
				-1,
				-1,
			};
            currentData.ArcadeRecords_Coop_Freestyle_Score = new int[]{
				-1,
				-1,
				-1,
				-1,
			};

            // Seven flags per character, all false after reset, which means no levels are cleared.
            currentData.RivalLevelsCleared = new Boolean[7];
            currentData.ClawedGirlLevelsCleared = new Boolean[7];
            currentData.WhiteLevelsCleared = new Boolean[7];
            currentData.ValentineLevelsCleared = new Boolean[7];
            currentData.PluckyLevelsCleared = new Boolean[7];

            currentData.PreferredDodgeType = PlayerDodgeType.Classic;
            // A null loadout means no saved preference. ClearData leaves the key bindings as they
            // were.
            currentData.PreferredWeaponLoadout = null;
            currentData.WeaponLoadoutIndex = 0;
        }

        /// <summary>
        /// Resets key bindings
        /// </summary>
        public static void ResetKeyBindings(SaveGameData data)
        {
            // Each binding is mapped through the scancode for its physical position, so the layout
            // stays in place on non-QWERTY keyboards.
            data.Keys_Win_Taunt =		Keyboard.GetKeyFromScancodeEXT(Keys.F);
            data.Keys_Win_Jump =		Keyboard.GetKeyFromScancodeEXT(Keys.Space);
            data.Keys_Win_SlowTime =	Keyboard.GetKeyFromScancodeEXT(Keys.LeftShift);
            data.Keys_Win_SwitchPrevious = Keyboard.GetKeyFromScancodeEXT(Keys.Q);
            data.Keys_Win_SwitchNext =	Keyboard.GetKeyFromScancodeEXT(Keys.E);
            data.Keys_Win_Up =			Keyboard.GetKeyFromScancodeEXT(Keys.W);
            data.Keys_Win_Down =		Keyboard.GetKeyFromScancodeEXT(Keys.S);
            data.Keys_Win_Left =		Keyboard.GetKeyFromScancodeEXT(Keys.A);
            data.Keys_Win_Right =		Keyboard.GetKeyFromScancodeEXT(Keys.D);
            data.Keys_Win_AltFire =		Keyboard.GetKeyFromScancodeEXT(Keys.R);
        }

        /// <summary>
        /// Returns a new, default, save game file.
        /// </summary>
        /// <returns>A default SaveGameData object.</returns>
        public static SaveGameData GenerateNewSaveData()
        {
            // A new object plus default bindings is the single default used for a missing file, a
            // failed load and the initial state.
            SaveGameData generateData = new SaveGameData();
            ResetKeyBindings(generateData);
            return generateData;
        }
    }
}
