/*
 * Records a run's player input frame by frame into a little-endian byte stream and plays it back;
 * the file also loads the game's string table, shared textures and fonts, and holds a rumble state
 * value. A recording starts with StartRecording, which writes a 12-byte header: version, mode,
 * difficulty, two character codes and the endless seed. Each WriteData call then appends one
 * 7-byte frame, and FinishRecording copies the stream into SavedReplay and can write it to
 * lastReplay.brp. Playback reverses this: StartPlayback reads the header, and ReadData returns
 * frames until the stream runs out, then switches the engine to Finished. All replay state is
 * static and moves Inactive, Recording, Inactive or Inactive, Playback, Finished; only Reset
 * returns Finished to Inactive, so Reset must run before the next start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Steamworks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;

namespace Bleed_II
{
    /// <summary>
    /// All replay state lives in static fields and is used through static members; the instance
    /// from GetInstance runs only an empty content loader.
    /// </summary>
    public class MIRIZOReplayEngine
    {
        private static MIRIZOReplayEngine instance;

        /// <summary>
        /// Holds the fields of the replay header, keeping characters as bytes that are converted on
        /// get and set. WriteToStream and ReadFromStream must keep the same field order, since the
        /// header carries no field tags.
        /// </summary>
        public class ReplayHeaderData
        {
            public enum ReplayHeaderGameMode
            {
                NewGame,
                Freestyle,
                Endless,
                EndlessDaily
            }

            /// <summary>
            /// Values 1 to 11 equal the bytes that getByteFromPlayer writes, so each header byte
            /// maps to the member at the same position; Unknown and None share the value 0.
            /// </summary>
            public enum ReplayHeaderCharacter
            {
                None,
                Wryn,
                Twyn,
                Rival,
                ClawedGirl,   // P1
                White,
                Valentine,
                Plucky,
                ClawedGirl_P2,// P2
                White_P2,
                Valentine_P2,
                Plucky_P2,
                Unknown = None // no character recorded, or a code getCharacterFromByte does not know
            }

            private byte replayMode;
            private byte replayDifficulty;
            private byte replayCharacter_PlayerOne;
            private byte replayCharacter_PlayerTwo;
            /// <summary>
            /// Written first in the header; ReadFromStream replaces this default with the value
            /// stored in the file.
            /// </summary>
            public int VersionNumber = Game1.VERSION_NUMBER;
            /// <summary>
            /// Stays -1 unless the caller of StartRecording passes a seed.
            /// </summary>
            public int EndlessSeed = -1;

            /// <summary>
            /// Converts a player object to its header code by runtime type. Each of the four P2
            /// checks sits inside the branch of its P1 type, so a P2 code comes back only for an
            /// object that passes both tests; for example, a Player_Plucky_P2 that is also a
            /// Player_Plucky gives 11. The limited Rival and Wryn types share the codes 3 and 1, so
            /// they read back as Rival and Wryn. Null or an unmatched type gives 0.
            /// </summary>
            private byte getByteFromPlayer(Player player)
            {
                if (player == null)
                    return 0;

                if (player is Player_Plucky)
                {
                    if (player is Player_Plucky_P2)
                        return 11;
                    else
                        return 7;
                }
                else if (player is Player_Valentine)
                {
                    if (player is Player_Valentine_P2)
                        return 10;
                    else
                        return 6;
                }
                else if (player is Player_White)
                {
                    if (player is Player_White_P2)
                        return 9;
                    else
                        return 5;
                }
                else if (player is Player_ClawedGirl)
                {
                    if (player is Player_ClawedGirl_P2)
                        return 8;
                    else
                        return 4;
                }
                else if (player is Player_Rival || player is Player_RivalLimited)
                {
                    return 3;
                }
                else if (player is Player_Twyn)
                {
                    return 2;
                }
                else if (player is Player_Wryn || player is Player_WrynLimited)
                {
                    return 1;
                }

                return 0;
            }

            /// <summary>
            /// Inverse of getByteFromPlayer. Codes 1 to 11 give the matching enum member, and every
            /// other byte (0 and 12 to 255) gives None.
            /// </summary>
            private ReplayHeaderCharacter getCharacterFromByte(byte character)
            {
                if (character == 7)
                    return ReplayHeaderCharacter.Plucky;
                else if (character == 6)
                    return ReplayHeaderCharacter.Valentine;
                else if (character == 5)
                    return ReplayHeaderCharacter.White;
                else if (character == 4)
                    return ReplayHeaderCharacter.ClawedGirl;
                else if (character == 3)
                    return ReplayHeaderCharacter.Rival;
                else if (character == 2)
                    return ReplayHeaderCharacter.Twyn;
                else if (character == 1)
                    return ReplayHeaderCharacter.Wryn;
                else if (character == 11)
                    return ReplayHeaderCharacter.Plucky_P2;
                else if (character == 10)
                    return ReplayHeaderCharacter.Valentine_P2;
                else if (character == 9)
                    return ReplayHeaderCharacter.White_P2;
                else if (character == 8)
                    return ReplayHeaderCharacter.ClawedGirl_P2;

                return ReplayHeaderCharacter.None;
            }

            public void SetGameMode(ReplayHeaderData.ReplayHeaderGameMode gameMode)
            {
                // The mode is stored as a single byte, which covers the four modes; GetGameMode
                // casts it back.
                this.replayMode = (byte)gameMode;
            }

            public ReplayHeaderData.ReplayHeaderGameMode GetGameMode()
            {
                return (ReplayHeaderData.ReplayHeaderGameMode)this.replayMode;
            }

            public void SetDifficulty(DifficultyLevel difficulty)
            {
                // DifficultyLevel is narrowed to one byte for storage; GetDifficulty casts it
                // back.
                this.replayDifficulty = (byte)difficulty;
            }

            public DifficultyLevel GetDifficulty()
            {
                return (DifficultyLevel)this.replayDifficulty;
            }

            public void SetCharacter_PlayerOne(Player player)
            {
                this.replayCharacter_PlayerOne = getByteFromPlayer(player);
            }

            public ReplayHeaderData.ReplayHeaderCharacter GetCharacter_PlayerOne()
            {
                return getCharacterFromByte(this.replayCharacter_PlayerOne);
            }

            public void SetCharacter_PlayerTwo(Player player)
            {
                this.replayCharacter_PlayerTwo = getByteFromPlayer(player);
            }

            public ReplayHeaderData.ReplayHeaderCharacter GetCharacter_PlayerTwo()
            {
                return getCharacterFromByte(this.replayCharacter_PlayerTwo);
            }

            /// <summary>
            /// Writes 12 bytes: the version as 4 little-endian bytes, then mode, difficulty, player
            /// one and player two as one byte each, then the endless seed as 4 bytes.
            /// ReadFromStream reads the same sequence, so the two must change together.
            /// </summary>
            public void WriteToStream(Stream stream)
            {
                MIRIZOReplayEngine.writeBytes(BitConverter.GetBytes(this.VersionNumber), stream);
                stream.WriteByte(replayMode);
                stream.WriteByte(replayDifficulty);
                stream.WriteByte(replayCharacter_PlayerOne);
                stream.WriteByte(replayCharacter_PlayerTwo);
                MIRIZOReplayEngine.writeBytes(BitConverter.GetBytes(this.EndlessSeed), stream);
            }

            public void ReadFromStream(Stream stream)
            {
                // Each Int32 is read into a fresh 4-byte buffer, which readBytes fills and
                // corrects for byte order before conversion.
                this.VersionNumber = BitConverter.ToInt32(MIRIZOReplayEngine.readBytes(new byte[sizeof(Int32)], stream), 0);
                this.replayMode = (byte)stream.ReadByte();
                this.replayDifficulty = (byte)stream.ReadByte();
                this.replayCharacter_PlayerOne = (byte)stream.ReadByte();
                this.replayCharacter_PlayerTwo = (byte)stream.ReadByte();
                this.EndlessSeed = BitConverter.ToInt32(MIRIZOReplayEngine.readBytes(new byte[sizeof(Int32)], stream), 0);
            }
        }

        /// <summary>
        /// The bit values 1 to 16 sum to 31, so a whole set fits in the single byte that
        /// ReplayFrameData writes.
        /// </summary>
        [Flags]
        public enum ReplayFlags
        {
            None = 0,
            Button_JumpDown = 1,
            Button_TimeDown = 2,
            Button_TauntDown = 4,
            WasJustInMenu = 8,
            Button_AltFireDown = 16,
        }

        /// <summary>
        /// Playback ends in Finished rather than Inactive, which keeps IsWatchingReplay true after
        /// the last frame until Reset runs.
        /// </summary>
        private enum ReplayEngineState
        {
            Inactive,
            Recording,
            Playback,
            Finished
        }

        /// <summary>
        /// One frame of input as stored in the replay. The SetFlag methods can only add flags, so
        /// clearing needs either ReplayFlags_NetplayOnly or a new instance.
        /// </summary>
        public class ReplayFrameData
        {
            /// <summary>
            /// Stick directions are stored as whole milliradians in a short; 9999 marks a centred
            /// stick.
            /// </summary>
            private short thumbstickL = 9999;
            private short thumbstickR = 9999;
            public byte CurrentWeapon;
            public byte CurrentDodge;
            private ReplayFlags replayFlags = ReplayFlags.None;

            /// <summary>
            /// All the flags at once; netplay clears them to blank a frame's input.
            /// </summary>
            public ReplayFlags ReplayFlags_NetplayOnly { get { return replayFlags; } set { replayFlags = value; } }

            public bool IsJumpButtonDown()
            {
                return (replayFlags & ReplayFlags.Button_JumpDown) == ReplayFlags.Button_JumpDown;
            }

            public void SetFlag_JumpButtonDown()
            {
                replayFlags |= ReplayFlags.Button_JumpDown;
            }

            public bool IsSlowTimeButtonDown()
            {
                return (replayFlags & ReplayFlags.Button_TimeDown) == ReplayFlags.Button_TimeDown;
            }

            public void SetFlag_SlowTimeButtonDown()
            {
                replayFlags |= ReplayFlags.Button_TimeDown;
            }

            public bool IsTauntButtonDown()
            {
                return (replayFlags & ReplayFlags.Button_TauntDown) == ReplayFlags.Button_TauntDown;
            }

            public void SetFlag_TauntButtonDown()
            {
                replayFlags |= ReplayFlags.Button_TauntDown;
            }

            public bool WasJustInMenu()
            {
                return (replayFlags & ReplayFlags.WasJustInMenu) == ReplayFlags.WasJustInMenu;
            }

            public void SetFlag_WasJustInMenu()
            {
                replayFlags |= ReplayFlags.WasJustInMenu;
            }

            public bool IsAltFireButtonDown()
            {
                return (replayFlags & ReplayFlags.Button_AltFireDown) == ReplayFlags.Button_AltFireDown;
            }

            public void SetFlag_AltFireButtonDown()
            {
                replayFlags |= ReplayFlags.Button_AltFireDown;
            }

            /// <summary>
            /// Any stored magnitude of 5000 or more, including the 9999 default, reads as no input.
            /// Otherwise the unit vector (0, -1) is rotated by the value times 0.001 radians, so
            /// the result has length 1 and the original stick magnitude is not kept; a stored 1570
            /// rotates by 1.570 radians.
            /// </summary>
            public Vector2 GetThumbstickVector_Left()
            {
                if (Math.Abs(this.thumbstickL) >= 5000)
                    return Vector2.Zero;

                return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(this.thumbstickL * 0.001f));
            }

            /// <summary>
            /// The vector is normalized first, so only its direction is recorded, and a result of
            /// zero stores the 9999 marker. The angle is multiplied by 1000 and truncated to a
            /// short, so 1.5708 radians becomes 1570 and finer detail is lost.
            /// </summary>
            public void SetThumbstickVector_Left(Vector2 thumbstick)
            {
                thumbstick = MIRIZOUtility.SafeNormalize(thumbstick);

                if (thumbstick == Vector2.Zero)
                {
                    this.thumbstickL = 9999;
                    return;
                }

                this.thumbstickL = (Int16)(MIRIZOUtility.Vector2ToRadians(thumbstick) * 1000);
            }

            public Vector2 GetThumbstickVector_Right()
            {
                if (Math.Abs(this.thumbstickR) >= 5000)
                    return Vector2.Zero;

                return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(this.thumbstickR * 0.001f));
            }

            /// <summary>
            /// Same encoding as SetThumbstickVector_Left, kept in thumbstickR.
            /// </summary>
            public void SetThumbstickVector_Right(Vector2 thumbstick)
            {
                thumbstick = MIRIZOUtility.SafeNormalize(thumbstick);

                if (thumbstick == Vector2.Zero)
                {
                    this.thumbstickR = 9999;
                    return;
                }

                this.thumbstickR = (Int16)(MIRIZOUtility.Vector2ToRadians(thumbstick) * 1000);
            }

            /// <summary>
            /// Writes 7 bytes: two little-endian shorts for the sticks, then weapon, dodge and the
            /// flags byte, in the order ReadFromStream expects.
            /// </summary>
            public void WriteToStream(Stream stream)
            {
                MIRIZOReplayEngine.writeBytes(BitConverter.GetBytes(this.thumbstickL), stream);
                MIRIZOReplayEngine.writeBytes(BitConverter.GetBytes(this.thumbstickR), stream);
                stream.WriteByte(CurrentWeapon);
                stream.WriteByte(CurrentDodge);
                stream.WriteByte((byte)replayFlags);
            }

            public void ReadFromStream(Stream stream)
            {
                this.thumbstickL = BitConverter.ToInt16(MIRIZOReplayEngine.readBytes(new byte[sizeof(Int16)], stream), 0);
                this.thumbstickR = BitConverter.ToInt16(MIRIZOReplayEngine.readBytes(new byte[sizeof(Int16)], stream), 0);
                this.CurrentWeapon = (byte)stream.ReadByte();
                this.CurrentDodge = (byte)stream.ReadByte();
                this.replayFlags = (ReplayFlags)stream.ReadByte();
            }
        }

        /// <summary>
        /// Engine state shared by every static member. The start and finish methods switch it and
        /// replace both frames with new empty ones, so a reference taken from CurrentFrame or
        /// PreviousFrame before that keeps the old object.
        /// </summary>
        private static ReplayEngineState engineState = ReplayEngineState.Inactive;
        private static ReplayFrameData currentFrame = new ReplayFrameData();
        private static ReplayFrameData previousFrame = new ReplayFrameData();
        /// <summary>
        /// Receives header and frames while recording; during playback it wraps savedReplay.
        /// </summary>
        private static MemoryStream replayStream;
        private static byte[] savedReplay = null;
        /// <summary>
        /// Milliseconds of game time recorded so far, checked against MAX_REPLAY_TIME in Update.
        /// </summary>
        private static float replayRecordTimer = 0;
        /// <summary>
        /// Alpha of the fast-forward hint, from 0 to 255; StartPlayback sets 255 and Update lowers
        /// it.
        /// </summary>
        private static int fastForwardMessageAlpha = 0;

        private MIRIZOReplayEngine()
        {
            customLoadContent();
        }

        public static MIRIZOReplayEngine GetInstance()
        {
            if (instance == null)
                instance = new MIRIZOReplayEngine();

            return instance;
        }

        private void customLoadContent()
        {
        }

        /// <summary>
        /// Reverses the array in place on big-endian systems before writing, so stored values are
        /// little-endian. Each call here passes a fresh array from BitConverter.GetBytes, so the
        /// reversal touches nothing else.
        /// </summary>
        private static void writeBytes(byte[] byteArray, Stream stream)
        {
            //Format the bytes to little endian if they're not
            if (!BitConverter.IsLittleEndian) Array.Reverse(byteArray);
            stream.Write(byteArray, 0, byteArray.Length);
        }
        
        /// <summary>
        /// Fills the passed buffer from the stream's current position and returns the same array,
        /// so each call moves the stream past the bytes it read.
        /// </summary>
        private static byte[] readBytes(byte[] byteArray, Stream stream)
        {
            stream.Read(byteArray, 0, byteArray.Length);

            //The stored bytes are little endian, so reverse them on a big endian system.
            if (!BitConverter.IsLittleEndian) Array.Reverse(byteArray);
            return byteArray;
        }

        /// <summary>
        /// True both during playback and after the last frame has been read, until Reset sets the
        /// state back to Inactive.
        /// </summary>
        public static bool IsWatchingReplay
        {
            get {
                return engineState == ReplayEngineState.Playback
                    || engineState == ReplayEngineState.Finished;
            }
        }

        public static bool IsRecordingReplay
        {
            get {
                return engineState == ReplayEngineState.Recording;
            }
        }

        public static ReplayFrameData CurrentFrame
        {
            get { return currentFrame; }
        }

        public static ReplayFrameData PreviousFrame
        {
            get { return previousFrame; }
        }

        /// <summary>
        /// Ends any playback or recording and returns every static field to its start value. After
        /// watching a replay, it swaps player one back to a new Player_Wryn, clears player two and
        /// unregisters the co-op player, replacing whatever players were in use during the replay;
        /// this swap is skipped while the game shuts down. savedReplay is cleared after
        /// FinishRecording, so a recording ended here can reach disk when saveReplay is true but is
        /// not kept in memory.
        /// </summary>
        public static void Reset(bool isGameShuttingDown = false, bool saveReplay = true)
        {
            bool wasWatchingReplay = false;
            if (MIRIZOReplayEngine.IsWatchingReplay)
                wasWatchingReplay = true;

            FinishPlayback();
            FinishRecording(saveReplay);

            if (wasWatchingReplay == true && !isGameShuttingDown)
            {
                GameState_Playing.PlayerOne = new Player_Wryn();
                GameState_Playing.PlayerTwo = null;
                MIRIZOInputEngine.UnregisterCoopPlayer();
            }

            savedReplay = null;
            if (replayStream != null)
            {
                replayStream.Flush();
                replayStream.Close();
                replayStream.Dispose();
            }
            // Setting Inactive here is the only way out of Finished, a state that StartRecording
            // and StartPlayback both refuse.
            engineState = ReplayEngineState.Inactive;
            currentFrame = new ReplayFrameData();
            previousFrame = new ReplayFrameData();
            replayRecordTimer = 0;
            fastForwardMessageAlpha = 0;
        }

        public static byte[] SavedReplay
        {
            get { return savedReplay; }
        }

        /// <summary>
        /// Does nothing unless the game runs on a fixed time step, cheats are off, the save data
        /// has RecordReplays enabled and the engine is Inactive, so a call during an active
        /// recording or playback is ignored. Otherwise it resets timers and frames, opens a new
        /// stream and writes the header, which must come before the first WriteData call.
        /// </summary>
        public static void StartRecording(ReplayHeaderData.ReplayHeaderGameMode gameMode, DifficultyLevel difficulty, Player playerOne, Player playerTwo, int endlessSeed = -1)
        {
            if (Game1.Instance.IsFixedTimeStep == false ||
                MIRIZOCheatEngine.CheatsEnabled == true ||
                MIRIZOSaveGameEngine.CurrentData.RecordReplays == false ||
                engineState != ReplayEngineState.Inactive)
            {
                return;
            }

            replayRecordTimer = 0;
            fastForwardMessageAlpha = 0;

            engineState = ReplayEngineState.Recording;
            currentFrame = new ReplayFrameData();
            previousFrame = new ReplayFrameData();
            replayStream = new MemoryStream();

            ReplayHeaderData headerData = new ReplayHeaderData();
            headerData.SetGameMode(gameMode);
            headerData.SetDifficulty(difficulty);
            headerData.EndlessSeed = endlessSeed;
            headerData.SetCharacter_PlayerOne(playerOne);
            headerData.SetCharacter_PlayerTwo(playerTwo);
            writeHeaderData(headerData);
        }

        /// <summary>
        /// Only has effect while Recording. It copies the whole stream, header and frames, into
        /// savedReplay from position 0, then releases the stream. With saveReplay true, the bytes
        /// are also written to lastReplay.brp, replacing any earlier file.
        /// </summary>
        public static void FinishRecording(bool saveReplay = true)
        {
            if (engineState != ReplayEngineState.Recording)
                return;

            savedReplay = null;
            savedReplay = new byte[replayStream.Length];
            replayStream.Seek(0, SeekOrigin.Begin);
            replayStream.Read(savedReplay, 0, savedReplay.Length);

            if (replayStream != null)
            {
                replayStream.Flush();
                replayStream.Close();
                replayStream.Dispose();
            }

            replayRecordTimer = 0;

            if (saveReplay == true)
                saveLastReplay();

            engineState = ReplayEngineState.Inactive;
            currentFrame = new ReplayFrameData();
            previousFrame = new ReplayFrameData();
        }
        #region Saving & Loading Replays

        private static String LAST_REPLAY_SAVE_FILE_PATH
        {
            get { return MIRIZOSaveGameEngine.GetSavePath(); }
        }

        private static String LAST_REPLAY_SAVE_FILE_NAME
        {
            get { return "lastReplay.brp"; }
        }

        /// <summary>
        /// The save folder and the file name joined with a forward slash.
        /// </summary>
        private static String LAST_REPLAY_SAVE_FILE_PATH_AND_NAME
        {
            get { return LAST_REPLAY_SAVE_FILE_PATH + "/" + LAST_REPLAY_SAVE_FILE_NAME; }
        }

        /// <summary>
        /// Deletes an existing file first and then writes savedReplay in full; within this class it
        /// is called only from FinishRecording, right after savedReplay is filled.
        /// </summary>
        private static void saveLastReplay()
        {
            if (File.Exists(LAST_REPLAY_SAVE_FILE_PATH_AND_NAME))
                File.Delete(LAST_REPLAY_SAVE_FILE_PATH_AND_NAME);

            File.WriteAllBytes(LAST_REPLAY_SAVE_FILE_PATH_AND_NAME, savedReplay);
        }

        /// <summary>
        /// Loads lastReplay.brp into savedReplay and hands the bytes to
        /// GameState_Arcade.BeginReplay; when the file is missing, it clears savedReplay and starts
        /// nothing.
        /// </summary>
        public static void PlayLastReplay()
        {
            if (!File.Exists(LAST_REPLAY_SAVE_FILE_PATH_AND_NAME))
            {
                savedReplay = null;
                return;
            }

            savedReplay = File.ReadAllBytes(LAST_REPLAY_SAVE_FILE_PATH_AND_NAME);
            GameState_Arcade.BeginReplay(savedReplay);
        }
        #endregion
        #region IO

        /// <summary>
        /// Returns null without changing state unless the game runs on a fixed time step, cheats
        /// are off, the engine is Inactive and replay is not null. Otherwise the array becomes
        /// savedReplay, the stream reads it from the start, the hint is shown at full alpha, and
        /// the header is read and returned. An empty array also returns null but leaves the engine
        /// in Finished, because readHeaderData ends playback.
        /// </summary>
        public static ReplayHeaderData StartPlayback(byte[] replay)
        {
            if (Game1.Instance.IsFixedTimeStep == false ||
                MIRIZOCheatEngine.CheatsEnabled == true ||
                engineState != ReplayEngineState.Inactive ||
                replay == null)
            {
                return null;
            }

            savedReplay = replay;
            fastForwardMessageAlpha = 255;

            engineState = ReplayEngineState.Playback;
            currentFrame = new ReplayFrameData();
            previousFrame = new ReplayFrameData();
            replayStream = new MemoryStream(savedReplay);
            replayStream.Seek(0, SeekOrigin.Begin);
            return readHeaderData();
        }

        /// <summary>
        /// Only acts during Playback. It moves to Finished, not Inactive, so IsWatchingReplay stays
        /// true and Reset is still needed; ReadData calls this itself when the stream runs out.
        /// </summary>
        public static void FinishPlayback()
        {
            if (engineState != ReplayEngineState.Playback)
                return;

            if (replayStream != null)
            {
                replayStream.Flush();
                replayStream.Close();
                replayStream.Dispose();
            }

            savedReplay = null;
            engineState = ReplayEngineState.Finished;
            currentFrame = new ReplayFrameData();
            previousFrame = new ReplayFrameData();
        }


        /// <summary>
        /// Reads only in Playback; an empty stream ends playback and gives null instead of a
        /// header.
        /// </summary>
        private static ReplayHeaderData readHeaderData()
        {
            if (engineState != ReplayEngineState.Playback)
                return null;

            if (replayStream.Position >= replayStream.Length)
            {
                FinishPlayback();
                return null;
            }

            ReplayHeaderData headerData = new ReplayHeaderData();
            headerData.ReadFromStream(replayStream);
            return headerData;
        }

        private static void writeHeaderData(ReplayHeaderData headerData)
        {
            if (engineState != ReplayEngineState.Recording)
                return;

            headerData.WriteToStream(replayStream);
        }

        /// <summary>
        /// Returns the next 7-byte frame, or null once the position reaches the end, at which point
        /// playback is finished. No frame count is stored, so the stream length alone marks the
        /// last frame: a replay of 12 header bytes plus 700 frame bytes yields 100 frames and then
        /// null.
        /// </summary>
        public static ReplayFrameData ReadData()
        {
            if (engineState != ReplayEngineState.Playback)
                return null;

            if (replayStream.Position >= replayStream.Length)
            {
                FinishPlayback();
                return null;
            }

            ReplayFrameData frame = new ReplayFrameData();
            frame.ReadFromStream(replayStream);
            return frame;
        }

        /// <summary>
        /// Appends one frame while Recording; a call in any other state writes nothing.
        /// </summary>
        public static void WriteData(ReplayFrameData frameData)
        {
            if (engineState != ReplayEngineState.Recording)
                return;

            frameData.WriteToStream(replayStream);
        }
        #endregion

        /// <summary>
        /// 90 × 60 × 1000 = 5,400,000 milliseconds, ninety minutes of game time.
        /// </summary>
        private static int MAX_REPLAY_TIME { get { return 90 * 60 * 1000; } }

        /// <summary>
        /// Advances the recording clock and fades the fast-forward hint; it reads no input and
        /// writes no frames.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            if (IsRecordingReplay)
            {
                // Only the whole-millisecond component of the elapsed time is added, so a 16.67 ms
                // step adds 16 and the fraction is dropped each update.
                replayRecordTimer += gameTime.ElapsedGameTime.Milliseconds;

                // At the limit the recording is finished and, by default, written to
                // lastReplay.brp, but the in-memory copy is then dropped, so SavedReplay is null
                // afterwards.
                if (replayRecordTimer >= MAX_REPLAY_TIME)
                {
                    FinishRecording();
                    savedReplay = null;
                }
            }

            if (IsWatchingReplay)
            {
                // The hint keeps its alpha during state transitions and otherwise drops by 2 per
                // update, so from 255 it reaches 1 after 127 updates and is clamped to 0 on the
                // next.
                if (!MIRIZOGameStateEngine.InTransition)
                    fastForwardMessageAlpha -= 2;

                if (fastForwardMessageAlpha <= 0)
                    fastForwardMessageAlpha = 0;
            }
            else
            {
                // Outside playback the hint is forced hidden.
                fastForwardMessageAlpha = 0;
            }
        }

        /// <summary>
        /// Nothing is drawn outside playback or when tool tips are off in the save data. Each later
        /// assignment overrides the one before: keyboard text first, then gamepad text, then on
        /// consoles a different string with a colon appended.
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch)
        {
            if (!IsWatchingReplay || MIRIZOSaveGameEngine.CurrentData.ShowToolTips == false)
                return;

            String text = MIRIZOResource.GetString("Replays_FFWD_Keys");
            if (MIRIZOInputEngine.IsUsingGamepad)
                text = MIRIZOResource.GetString("Replays_FFWD_GPad");
            if (Game1.IsConsoleVersion)
                text = MIRIZOResource.GetString("Replays_FFWD_New") + ":";
            // Four dark copies, offset by 4 pixels left, right, up and down around x 640, are
            // drawn first and the light copy last on top, which outlines the text; all five share
            // the fading alpha.
            MIRIZOUtility.DrawStringCentered(
                spriteBatch,
                Game1.FontDebug,
                text,
                new Vector2(636, MIRIZOCheatEngine.CheatMessagePosY),
                new Color(96, 32, 96, (int)fastForwardMessageAlpha));
            MIRIZOUtility.DrawStringCentered(
                spriteBatch,
                Game1.FontDebug,
                text,
                new Vector2(644, MIRIZOCheatEngine.CheatMessagePosY),
                new Color(96, 32, 96, (int)fastForwardMessageAlpha));
            MIRIZOUtility.DrawStringCentered(
                spriteBatch,
                Game1.FontDebug,
                text,
                new Vector2(640, MIRIZOCheatEngine.CheatMessagePosY - 4),
                new Color(96, 32, 96, (int)fastForwardMessageAlpha));
            MIRIZOUtility.DrawStringCentered(
                spriteBatch,
                Game1.FontDebug,
                text,
                new Vector2(640, MIRIZOCheatEngine.CheatMessagePosY + 4),
                new Color(96, 32, 96, (int)fastForwardMessageAlpha));
            MIRIZOUtility.DrawStringCentered(
                spriteBatch,
                Game1.FontDebug,
                text,
                new Vector2(640, MIRIZOCheatEngine.CheatMessagePosY),
                new Color(255, 128, 255, (int)fastForwardMessageAlpha));

            if (Game1.IsConsoleVersion)
            {
                // The button icon sits 32 pixels past the right edge of the centred text; for
                // example, a 200-pixel-wide text puts it at 640 + 100 + 32 = 772.
                int len = (int)Game1.FontDebug.MeasureString(text).X;
                MIRIZOInputEngine.DrawSmallButton(
                    spriteBatch,
                    new Vector2(640 + len / 2 + 32, MIRIZOCheatEngine.CheatMessagePosY - 4),
                    MIRIZOInput_Button.X,
                    new Color(255, 255, 255, (int)fastForwardMessageAlpha));
            }
        }
    }

    /// <summary>
    /// Loads the string table, shared textures and fonts into static fields on the first
    /// GetInstance call. Until then the getters return null and GetString returns its error marker.
    /// </summary>
    public class MIRIZOResource
    {
        private static Dictionary<String, String> gameStrings = new Dictionary<String, String>();

        private static MIRIZOResource instance;

        private static Texture2D textureEnemy;
        private static Texture2D textureHUD;
        private static Texture2D textureDialogue;
        private static Texture2D textureMenuAnimation;
        private static Texture2D textureLevelClearImages;
        private static Texture2D textureCrosshairs;
        private static SpriteFont fontMenuItems;
        private static SpriteFont fontMenuDescriptions;
        private static SpriteFont fontLevelClearSmall;
        private static SpriteFont fontLevelClearLarge;

        private MIRIZOResource()
        {
            customLoadContent();
        }

        public static MIRIZOResource GetInstance()
        {
            if (instance == null)
                instance = new MIRIZOResource();

            return instance;
        }

        /// <summary>
        /// Returns "??ERROR??" for a null or blank key or while no strings are loaded, and "KEY: "
        /// followed by the key when the key is absent, so a missing entry shows on screen instead
        /// of throwing.
        /// </summary>
        public static String GetString(String key)
        {
            if (String.IsNullOrWhiteSpace(key) || gameStrings.Count <= 0)
                return "??ERROR??";

            String s;
            if (!gameStrings.TryGetValue(key, out s))
                return "KEY: " + key;

            return s;
        }

        public static Texture2D TextureEnemy
        {
            get { return textureEnemy; }
        }

        public static Texture2D TextureHUD
        {
            get { return textureHUD; }
        }

        public static Texture2D TextureDialogue
        {
            get { return textureDialogue; }
        }

        public static Texture2D TextureMenuAnimations
        {
            get { return textureMenuAnimation; }
        }

        public static Texture2D TextureLevelClearImages
        {
            get { return textureLevelClearImages; }
        }

        public static Texture2D TextureCrosshairs
        {
            get { return textureCrosshairs; }
        }

        public static SpriteFont FontMenuItems
        {
            get { return fontMenuItems; }
        }

        public static SpriteFont FontMenuDescriptions
        {
            get { return fontMenuDescriptions; }
        }

        public static SpriteFont FontLevelClearSmall
        {
            get { return fontLevelClearSmall; }
        }

        public static SpriteFont FontLevelClearLarge
        {
            get { return fontLevelClearLarge; }
        }

        /// <summary>
        /// Calls ReloadMenus on each listed game state and mini game state singleton; a state not
        /// listed here is not included.
        /// </summary>
        private static void reloadMenus()
        {
            MiniGameState_Intro.GetInstance().ReloadMenus();
            MiniGameState_EndlessSeed.GetInstance().ReloadMenus();
            MiniGameState_LeaderboardEntry.GetInstance(null).ReloadMenus();
            MiniGameState_LevelClear.GetInstance(-1, false).ReloadMenus();
            MiniGameState_Loadout.GetInstance().ReloadMenus();
            MiniGameState_Pause.GetInstance().ReloadMenus();
            MiniGameState_Splash.GetInstance().ReloadMenus();

            GameState_Playing.GetInstance().ReloadMenus();
            GameState_GameOver.GetInstance().ReloadMenus();
            GameState_Accessibility.GetInstance().ReloadMenus();
            GameState_Arcade.GetInstance().ReloadMenus();
            GameState_ArcadeClear.GetInstance().ReloadMenus();
            GameState_ArcadeGameOver.GetInstance().ReloadMenus();
            GameState_Audio.GetInstance().ReloadMenus();
            GameState_BoringCredits.GetInstance().ReloadMenus();
            GameState_Challenge.GetInstance().ReloadMenus();
            GameState_CharacterSelect.GetInstance().ReloadMenus();
            GameState_Credits.GetInstance().ReloadMenus();
            GameState_Data.GetInstance().ReloadMenus();
            GameState_Endless.GetInstance().ReloadMenus();
            EndlessMode.GameState_EndlessClear.GetInstance().ReloadMenus();
            GameState_EndlessGameOver.GetInstance().ReloadMenus();
            GameState_EndlessGeneration.GetInstance(false).ReloadMenus();
            GameState_Gamepad.GetInstance().ReloadMenus();
            GameState_HUD.GetInstance().ReloadMenus();
            GameState_Intermission.GetInstance(-1).ReloadMenus();
            GameState_Language.GetInstance().ReloadMenus();
            GameState_Leaderboards.GetInstance().ReloadMenus();
            GameState_LevelSelect.GetInstance().ReloadMenus();
            GameState_MainExtras.GetInstance().ReloadMenus();
            GameState_MainMenu.GetInstance().ReloadMenus();
            GameState_MainOptions.GetInstance().ReloadMenus();
            GameState_MainPlay.GetInstance().ReloadMenus();
            GameState_Mouse.GetInstance().ReloadMenus();
            GameState_Mutators.GetInstance().ReloadMenus();
            GameState_PCKeyConfig.GetInstance().ReloadMenus();
            GameState_PCOptions.GetInstance().ReloadMenus();
            GameState_ReplayResult.GetInstance().ReloadMenus();
            GameState_Reticle.GetInstance().ReloadMenus();
            GameState_StoryClear.GetInstance().ReloadMenus();
            GameState_Unlocks.GetInstance().ReloadMenus();
        }

        /// <summary>
        /// Reads engStrings.txt line by line and keeps only lines with exactly one '#': the key
        /// before it, the value after. In the value, backslash n becomes a newline and backslash
        /// quote becomes a quote, so the line Title#A\nB stores "A", a newline and "B" under Title.
        /// Dictionary.Add throws on a repeated key. The content loads that follow need
        /// Game1.Instance.Content to be ready.
        /// </summary>
        private static void customLoadContent()
        {
            using (StreamReader reader = new StreamReader(System.AppDomain.CurrentDomain.BaseDirectory + "/Content/Strings/engStrings.txt"))
            {
                String line;
                while ((line = reader.ReadLine()) != null)
                {
                    String[] split = line.Split('#');
                    if (split.Count() == 2)
                    {
                        split[1] = split[1].Replace("\\n", "\n");
                        split[1] = split[1].Replace("\\\"", "\"");
                        gameStrings.Add(split[0], split[1]);
                    }
                }
            }

            textureEnemy = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies");
            textureHUD = Game1.Instance.Content.Load<Texture2D>("hud");
            textureDialogue = Game1.Instance.Content.Load<Texture2D>("dialogue");
            textureMenuAnimation = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/menuAnimations");
            textureLevelClearImages = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/levelClearImages");
            textureCrosshairs = Game1.Instance.Content.Load<Texture2D>("Sprites/Player/crosshairs");
            fontMenuItems = Game1.Instance.Content.Load<SpriteFont>("Fonts/font_menuItems");
            fontMenuDescriptions = Game1.Instance.Content.Load<SpriteFont>("Fonts/font_menuDescriptions");
            // Replaces the loaded font's line spacing with 34.
            fontMenuDescriptions.LineSpacing = 34;
            fontLevelClearSmall = Game1.Instance.Content.Load<SpriteFont>("Fonts/font_levelClearSmall");
            fontLevelClearLarge = Game1.Instance.Content.Load<SpriteFont>("Fonts/font_levelClearLarge");
        }
    }

    /// <summary>
    /// A value type, so Reset or field changes made on a copy leave the original untouched.
    /// </summary>
    public struct RumbleInfo
    {
        public float SustainTimer;
        public float DegradeFactor;
        public Vector2 RumbleAmount;

        /// <summary>
        /// Rumbling means a nonzero amount; SustainTimer and DegradeFactor are not checked here.
        /// </summary>
        public bool IsRumbling
        {
            get
            {
                if (RumbleAmount == Vector2.Zero)
                    return false;

                return true;
            }
        }

        public void Reset()
        {
            this.SustainTimer = 0;
            this.DegradeFactor = 0;
            this.RumbleAmount = Vector2.Zero;
        }
    }
}
