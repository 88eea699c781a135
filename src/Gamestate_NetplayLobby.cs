/*
 * Runs the two-player online lobby screen. The host edits game mode, extra option (arcade variant
 * or endless seed), difficulty, input delay and characters, and each edit is pushed to the peer as
 * an options packet, re-sent every 1.5 seconds. Incoming packets reach the static Alert_ methods,
 * which act on the static lobby fields, so they work without the singleton instance. A heartbeat
 * tracker sends numbered pings every 250 ms and counts frames until each echo returns, giving an
 * average round trip that suggests an input delay; the first echo also marks the other player
 * ready. Until then, and always on the guest, edits are refused and the menu is drawn faded.
 * Starting a game sends one start packet and applies that same packet locally, so both sides build
 * identical players and options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Bleed_II;

namespace Bleed_II
{

    /// <summary>
    /// Most lobby data is static, so the instance itself mainly owns the menu rows and the current
    /// selection.
    /// </summary>
    public class GameState_NetplayLobby : MIRIZOGameState
    {
        /// <summary>
        /// Creates the instance on the first call and returns that same one afterwards; the
        /// constructor is private, so this is the only way to obtain it.
        /// </summary>
        public static GameState_NetplayLobby GetInstance()
        {
            if (instance == null)
                instance = new GameState_NetplayLobby();

            return instance;
        }
        private static GameState_NetplayLobby instance;
        /// <summary>
        /// Number of heartbeat slots. Both ping arrays have this length, and heartbeat IDs wrap
        /// back to 0 when they reach it.
        /// </summary>
        private const int PING_TRACKER_SIZE = 20;

        /// <summary>
        /// Rows built in loadContent. Row n sits at menuItemList[n - 1], because ItemSelected 0 is
        /// reserved for the player-select panel.
        /// </summary>
        List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();
        /// <summary>
        /// 0 means the player-select panel; 1 to 6 are the rows in menuItemList order: mode, extra
        /// option, difficulty, input delay, begin, back.
        /// </summary>
        private int itemSelected = 0;

        /// <summary>
        /// True while the six-portrait character picker overlay is open. Mouse handling, left/right
        /// keys and drawing all branch on it.
        /// </summary>
        private bool isSelectingChar = false;
        /// <summary>
        /// Highlighted portrait in the picker, 0 to 5; SelectCharacter_Finalize shows which player
        /// pair each index builds.
        /// </summary>
        private int itemSelected_Character = 0;

        private GameState_NetplayLobby()
        {
        }


        // Ping helper
        static int[] pingHelper_frameCountArray = new int[PING_TRACKER_SIZE];
        /// <summary>
        /// Last measured round trip per slot in frames, or -1 when none. The frame array just above
        /// holds, per slot, the frames waited so far for an unanswered heartbeat, or -1 when the
        /// slot is free.
        /// </summary>
        static int[] pingHelper_resultArray = new int[PING_TRACKER_SIZE];
        /// <summary>
        /// Milliseconds since the last heartbeat send attempt.
        /// </summary>
        static float pingHelper_heartbeatTimer = 0;
        /// <summary>
        /// Slot the next heartbeat will use. It is also sent as the heartbeat ID, so the echo can
        /// be matched back to this slot.
        /// </summary>
        static byte pingHelper_heartbeatIndex = 0;

        /// <summary>
        /// Heartbeat interval; with 20 slots, the index laps every 5 seconds.
        /// </summary>
        private static int SEND_PING_EVERY_MILSEC
        {
            get
            {
                return 250;
            }
        }

        /// <summary>
        /// Marks every slot free and every result empty, so PingAverage_InFrames reports -1 until
        /// fresh samples arrive. Reset calls it, and so does PingHelper_Update whenever the lobby
        /// has one member or fewer.
        /// </summary>
        public static void InitializePingHelpers()
        {
            for (int i = 0; i < PING_TRACKER_SIZE; i++)
            {
                pingHelper_frameCountArray[i] = -1;
                pingHelper_resultArray[i] = -1;
            }

            pingHelper_heartbeatIndex = 0;
            pingHelper_heartbeatTimer = 0;
        }


        /// <summary>
        /// Mean of the stored round trips in frames, truncated to int. It stays -1 until at least
        /// half the slots (10) hold a result. Example: ten results summing to 37 give 3.7, returned
        /// as 3.
        /// </summary>
        public static int PingAverage_InFrames
        {
            get
            {
                float returnVal = -1;

                float numEntries = 0;
                float totalEntries = 0;

                for (int i = 0; i < pingHelper_resultArray.Length; i++)
                {
                    if (pingHelper_resultArray[i] < 0) continue;

                    totalEntries += pingHelper_resultArray[i];
                    numEntries++;
                }

                // PING_TRACKER_SIZE / 2 is integer division, 10 here; with fewer samples,
                // returnVal stays at -1.
                if (numEntries >= PING_TRACKER_SIZE / 2)
                    returnVal = totalEntries / numEntries;

                return (int)returnVal;
            }
        }


        /// <summary>
        /// Average plus one frame, so the example average of 3 suggests 4. While no average exists
        /// yet this yields 0, which drawPingMessage replaces with placeholder text.
        /// </summary>
        public static int PingRecommended_InFrames
        {
            get
            {
                return PingAverage_InFrames + 1;
            }
        }

        /// <summary>
        /// Runs once per mainUpdate. It sends at most one heartbeat per 250 ms into the current
        /// slot, then ages every outstanding slot by one frame. Frames, not milliseconds, are what
        /// Alert_GotHeartbeat copies into the results.
        /// </summary>
        public void PingHelper_Update(GameTime gameTime)
        {
            if (MIRIZOSteamHelper.MIRIZONetworking_GetSteamLobbyMemberCount() <= 1)
            {
                // We're clearly not connected to anyone.  Reset and quit.
                InitializePingHelpers();
                return;
            }

            // Adds only the Milliseconds component of the elapsed TimeSpan, so a frame longer than
            // a second contributes just its leftover milliseconds.
            pingHelper_heartbeatTimer += gameTime.ElapsedGameTime.Milliseconds;

            if (pingHelper_heartbeatTimer >= SEND_PING_EVERY_MILSEC)
            {
                // A slot still waiting on an earlier heartbeat is skipped rather than overwritten,
                // so a late echo can't be credited to a newer send. The index advances either way.
                if (pingHelper_heartbeatIndex < pingHelper_frameCountArray.Length && 
                    pingHelper_frameCountArray[pingHelper_heartbeatIndex] < 0)
                {
                    // Send it off!
                    MIRIZOSteamHelper.MIRIZONetworking_SendMIRIZOPacket_P2P(
                        new MIRIZOSteamHelper.MIRIZOPacket_Heartbeat(pingHelper_heartbeatIndex, false));

                    // 0 starts this slot's frame count; the loop below already counts this update
                    // as its first frame.
                    pingHelper_frameCountArray[pingHelper_heartbeatIndex] = 0;
                }

                pingHelper_heartbeatIndex++;
                // After slot 19 the index wraps back to 0.
                if (pingHelper_heartbeatIndex >= PING_TRACKER_SIZE) pingHelper_heartbeatIndex = 0;

                // Resetting to 0 rather than subtracting the interval drops any milliseconds past
                // 250.
                pingHelper_heartbeatTimer = 0;
            }

            // Advance the clock for all of the ping helpers
            for (int i = 0; i < pingHelper_frameCountArray.Length; i++)
            {
                if (pingHelper_frameCountArray[i] < 0) 
                    continue;

                pingHelper_frameCountArray[i]++;

                // After 300 frames without an echo the slot is freed. An echo that arrives later
                // then copies -1 into the results, which the average skips.
                if (pingHelper_frameCountArray[i] >= 300)
                    pingHelper_frameCountArray[i] = -1;
            }
        }

        /// <summary>
        /// Handles both directions of a heartbeat. A request from the peer is echoed back with the
        /// same ID, and an echo of our own heartbeat turns that slot's frame count into a
        /// round-trip sample.
        /// </summary>
        public static void Alert_GotHeartbeat(MIRIZOSteamHelper.MIRIZOPacket_Heartbeat hbPacket)
        {
            // Don't crash if we got a crazy packet.
            if (hbPacket.HeartbeatID >= pingHelper_frameCountArray.Length) return;


            if (hbPacket.IsResponse)
            {
                // If the slot had already expired, this stores -1, which PingAverage_InFrames
                // ignores.
                pingHelper_resultArray[hbPacket.HeartbeatID] = pingHelper_frameCountArray[hbPacket.HeartbeatID];
                pingHelper_frameCountArray[hbPacket.HeartbeatID] = -1;
            
                // Special case: both players ready.
                if (!isOtherPlayerReady)
                {
                    // 9999 passes the 1500 ms check in mainUpdate on the next update, so the host
                    // sends its options to the newly ready guest at once instead of waiting for
                    // the timer.
                    gameSyncTimer = 9999;
                    isOtherPlayerReady = true;
                }
            }
            else
            {
                // Quickly send the response.
                MIRIZOSteamHelper.MIRIZONetworking_SendMIRIZOPacket_P2P(
                        new MIRIZOSteamHelper.MIRIZOPacket_Heartbeat(hbPacket.HeartbeatID, true));
            }
        }






        /// <summary>
        /// Set only by the first heartbeat echo and cleared by Reset. Every host-only editing
        /// method checks it, and mainDraw fades the menu while it is false.
        /// </summary>
        private static bool IsOtherPlayerReady
        {
            get
            {
                return isOtherPlayerReady;
            }
        }




        public static void ResetNetplayOptions()
        {
        }

        /// <summary>
        /// Prepares the lobby for a new visit: it clears readiness and ping samples, sets default
        /// sides, primes the sync timer, turns cheats off, then runs the base reset.
        /// </summary>
        public override void Reset()
        {
            isOtherPlayerReady = false;
            InitializePingHelpers();


            // Only the host outside co-op gets Wryn as player one and Rival as player two here;
            // otherwise the current players are left unchanged.
            if (MIRIZOSteamHelper.MIRIZONetworking_IsHost && !Game1.IsCoop)
            {
                // Start the netplay characters on the proper sides
                GameState_Playing.PlayerOne = new Player_Wryn();
                GameState_Playing.PlayerTwo = new Player_Rival();
            }


            // Starting at 1000 makes the first options send and avatar refresh happen after about
            // 500 ms of updates instead of 1500.
            gameSyncTimer = 1000;
            // Clearing gameStarted reopens every guarded editing method.
            gameStarted = false;

            // mainUpdate repeats this every frame as well.
            MIRIZOCheatEngine.DisableCheats();

            base.Reset();
        }

        protected override void loadContent()
        {
            // Cleared first, so reloading content doesn't stack a second set of six rows.
            menuItemList.Clear();

            // Rows are spaced SPACE_BETWEEN_ITEMS apart starting at y 66, with coordinates
            // multiplied by 4 as elsewhere in this file; Begin and Back sit further right at x
            // 160. Row order must match the ItemSelected numbering used by pressedOK, moveLeft and
            // mainDraw.
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Netplay_Lobby_GameType_Label"),
                new Vector2(128, 66) * 4.0f, false));

            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Netplay_Lobby_GameMode_Label"),
                new Vector2(128, 66 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS) * 4.0f, false));

            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Difficulty_Label"),
                new Vector2(128, 66 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 2) * 4.0f, false));

            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Netplay_Lobby_InputDelay_Label"),
                new Vector2(128, 66 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 3) * 4.0f, false));

            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Begin_Label"),
                new Vector2(160, 66 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 4) * 4.0f, true));

            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"),
                new Vector2(160, 66 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 5) * 4.0f, true));

            base.loadContent();
        }

        #region Drawing options etc.

        /// <summary>
        /// X of the value column, 848 after the usual factor of 4, where mainDraw puts each row's
        /// current setting.
        /// </summary>
        private static int OPTIONS_X
        {
            get
            {
                return 212;
            }
        }

        #endregion

 
        /// <summary>
        /// Row count, or 0 for an absent or empty list; it is also the upper clamp for
        /// ItemSelected.
        /// </summary>
        int MaxMenuItems
        {
            get
            {
                if (menuItemList == null || menuItemList.Count <= 0) return 0;

                return menuItemList.Count;
            }
        }

        /// <summary>
        /// The setter plays the move sound only when the value changes, then clamps to
        /// 0..MaxMenuItems (0..6 after loadContent). Because the sound comes before the clamp,
        /// pressing up at 0 sets -1, beeps, and ends back at 0.
        /// </summary>
        public int ItemSelected
        {
            get { return itemSelected; }
            set
            {
                if (itemSelected != value)
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

                itemSelected = value;

                if (itemSelected < 0)
                    itemSelected = 0;

                if (itemSelected > MaxMenuItems)
                    itemSelected = MaxMenuItems;
            }
        }

        /// <summary>
        /// Same pattern as ItemSelected, clamped to the six portraits 0..5; pushing past either end
        /// still plays the move sound.
        /// </summary>
        int ItemSelected_Character
        {
            get { return itemSelected_Character; }
            set
            {
                if (itemSelected_Character != value)
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

                itemSelected_Character = value;

                if (ItemSelected_Character <= 0)
                    itemSelected_Character = 0;

                if (ItemSelected_Character >= 5)
                    itemSelected_Character = 5;
            }
        }

        /// <summary>
        /// Static, so the static packet handlers and SetEndlessSeed can read and change lobby state
        /// without the instance.
        /// </summary>
        static bool isOtherPlayerReady = false;
        /// <summary>
        /// Milliseconds toward the next periodic options resend in mainUpdate.
        /// </summary>
        static float gameSyncTimer = 0;
        /// <summary>
        /// Set by BeginNetworkGame; once it is true, every editing method refuses.
        /// </summary>
        static bool gameStarted = false;

        /// <summary>
        /// Parent mode sent to the peer; Arcade until changed.
        /// </summary>
        static MIRIZOSteamHelper.NetworkParentGameMode options_gameMode = MIRIZOSteamHelper.NetworkParentGameMode.Arcade;
        /// <summary>
        /// Meaning depends on options_gameMode. In Arcade, 0 is a new game and 1 is freestyle. In
        /// Endless, a negative value asks for a random seed, and any other value is the seed
        /// itself.
        /// </summary>
        static int options_extraInfo = 0;

        #region backgroundUpdate, mainUpdate

        /// <summary>
        /// Turns a player object into the character code carried in options and start packets, the
        /// reverse of the switches in Alert_UpdateLobbyOptionsFromPacket. Each character family is
        /// tested by base type first, then the P2 variant inside it. Rival and Wryn fold their
        /// Limited variants into the plain code; null or any other type gives None.
        /// </summary>
        static MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter getCharEnumFromPlayer(Player player)
        {
            if (player == null) return MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.None;

            if (player is Player_Plucky)
            {
                if (player is Player_Plucky_P2) 
                    return MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Plucky_P2;

                return MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Plucky;
            }

            if (player is Player_Valentine)
            {
                if (player is Player_Valentine_P2) 
                    return MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Valentine_P2;

                return MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Valentine;
            }

            if (player is Player_White)
            {
                if (player is Player_White_P2) 
                    return MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.White_P2;

                return MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.White;
            }

            if (player is Player_ClawedGirl)
            {
                if (player is Player_ClawedGirl_P2) 
                    return MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.ClawedGirl_P2;

                return MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.ClawedGirl;
            }

            if (player is Player_Rival || player is Player_RivalLimited) 
                return MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Rival;

            if (player is Player_Twyn) 
                return MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Twyn;

            if (player is Player_Wryn || player is Player_WrynLimited) 
                return MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Wryn;


            return MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.None;
        }

        /// <summary>
        /// Host only. Packs the current input delay, mode, difficulty, extra option and both
        /// characters into one packet for the peer. Every host edit calls it, and mainUpdate
        /// repeats it every 1.5 seconds so a dropped packet is made good.
        /// </summary>
        static void SendUpdatedOptionsToClient()
        {
            if (!MIRIZOSteamHelper.MIRIZONetworking_IsHost) return;
            
            MIRIZOSteamHelper.MIRIZOPacket_OptionChange ocPacket =
                new MIRIZOSteamHelper.MIRIZOPacket_OptionChange(
                        MIRIZONetplayEngine.InputDelay_InFrames,
                        options_gameMode,
                        MIRIZODifficultyEngine.CurrentDifficulty,
                        options_extraInfo,
                        getCharEnumFromPlayer(Game1.Player),
                        getCharEnumFromPlayer(Game1.PlayerTwo));

            MIRIZOSteamHelper.MIRIZONetworking_SendMIRIZOPacket_P2P(ocPacket);
        }

        /// <summary>
        /// Advances the shared animated background before the base class's background work.
        /// </summary>
        protected override void backgroundUpdate(GameTime gameTime)
        {
            MIRIZOGameState.GameStateBackground.Update(gameTime);
            
            base.backgroundUpdate(gameTime);
        }

        #region Handling character swap, game mode changes

        /// <summary>
        /// Swaps which side each character plays through GameState_MainPlay, then pushes the
        /// result. The host, ready and not-started guard here opens most editing methods in this
        /// file; failing it plays the back sound and changes nothing.
        /// </summary>
        private void SwapCharacters()
        {
            if (!MIRIZOSteamHelper.MIRIZONetworking_IsHost || !IsOtherPlayerReady || gameStarted)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                return;
            }

            GameState_MainPlay.GetInstance().SwapCharacters();
            SendUpdatedOptionsToClient();
        }




        #endregion

        #region Select character

        /// <summary>
        /// Opens the picker with the highlight on the host's current player one. The checks run
        /// from the P2-capable families down to Rival; anything else, including Wryn and Twyn,
        /// lands on index 0.
        /// </summary>
        private void SelectCharacter_Start()
        {
            if (!MIRIZOSteamHelper.MIRIZONetworking_IsHost || !IsOtherPlayerReady || gameStarted)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                return;
            }

            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
            isSelectingChar = true;

            if (Game1.Player is Player_Plucky)
                ItemSelected_Character = 5;
            else if (Game1.Player is Player_Valentine)
                ItemSelected_Character = 4;
            else if (Game1.Player is Player_White)
                ItemSelected_Character = 3;
            else if (Game1.Player is Player_ClawedGirl)
                ItemSelected_Character = 2;
            else if (Game1.Player is Player_Rival)
                ItemSelected_Character = 1;
            else 
                ItemSelected_Character = 0;
        }

        /// <summary>
        /// Commits the highlighted portrait as a fixed pair of new players and sends the result.
        /// pressedOK calls this only while the picker is open, and the picker is closed at the end
        /// in every path past the guard.
        /// </summary>
        private void SelectCharacter_Finalize()
        {
            if (!MIRIZOSteamHelper.MIRIZONetworking_IsHost || !IsOtherPlayerReady || gameStarted)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                return;
            }

            if (!isSelectingChar)
            {
                isSelectingChar = true;
            }
            else
            {
                // Index to pair: 0 is Wryn and Twyn, 1 is Rival and Wryn, and 2 to 5 each pair
                // ClawedGirl, White, Valentine or Plucky with its own P2 variant.
                if (ItemSelected_Character == 1)
                {
                    GameState_Playing.PlayerOne = new Player_Rival();
                    GameState_Playing.PlayerTwo = new Player_Wryn();
                }
                else if (ItemSelected_Character == 2)
                {
                    GameState_Playing.PlayerOne = new Player_ClawedGirl();
                    GameState_Playing.PlayerTwo = new Player_ClawedGirl_P2();
                }
                else if (ItemSelected_Character == 3)
                {
                    GameState_Playing.PlayerOne = new Player_White();
                    GameState_Playing.PlayerTwo = new Player_White_P2();
                }
                else if (ItemSelected_Character == 4)
                {
                    GameState_Playing.PlayerOne = new Player_Valentine();
                    GameState_Playing.PlayerTwo = new Player_Valentine_P2();
                }
                else if (ItemSelected_Character == 5)
                {
                    GameState_Playing.PlayerOne = new Player_Plucky();
                    GameState_Playing.PlayerTwo = new Player_Plucky_P2();
                }
                else
                {
                    GameState_Playing.PlayerOne = new Player_Wryn();
                    GameState_Playing.PlayerTwo = new Player_Twyn();
                }

                // Indexes 2 to 5 in Arcade force extra option 1 (freestyle); picking 0 or 1
                // afterwards leaves the value as it was.
                if (ItemSelected_Character > 1 && options_gameMode == MIRIZOSteamHelper.NetworkParentGameMode.Arcade)
                    // Set it to limited mode.
                    options_extraInfo = 1;
            }

            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
            isSelectingChar = false;
            SendUpdatedOptionsToClient();
        }

        #endregion


        /// <summary>
        /// Label for row 1's value: Endless, otherwise Arcade.
        /// </summary>
        private string GetGameMode_FriendlyName()
        {
            if (options_gameMode == MIRIZOSteamHelper.NetworkParentGameMode.Endless)
                return MIRIZOResource.GetString("Play_Endless_Label");

            return MIRIZOResource.GetString("Play_Arcade_Label");
        }

        /// <summary>
        /// Toggles between the two parent modes and resets the extra option to suit the new one.
        /// Entering Endless chooses a random seed (-1). Returning to Arcade chooses a new game (0),
        /// or freestyle (1) when player one belongs to one of the four families that
        /// SelectCharacter_Finalize also forces to 1.
        /// </summary>
        private void ChangeGameMode_Forward()
        {
            if (!MIRIZOSteamHelper.MIRIZONetworking_IsHost || !IsOtherPlayerReady || gameStarted)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                return;
            }


            if (options_gameMode == MIRIZOSteamHelper.NetworkParentGameMode.Arcade)
            {
                options_gameMode = MIRIZOSteamHelper.NetworkParentGameMode.Endless;
                options_extraInfo = -1;
            }
            else
            {
                options_gameMode = MIRIZOSteamHelper.NetworkParentGameMode.Arcade;
                options_extraInfo = 0;

                if (Game1.Player is Player_Plucky ||
                    Game1.Player is Player_Valentine ||
                    Game1.Player is Player_White ||
                    Game1.Player is Player_ClawedGirl)
                    options_extraInfo = 1;  // limited mode
            }

            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
            SendUpdatedOptionsToClient();
        }

        /// <summary>
        /// Uses the same guard but returns silently, then runs the forward toggle, which checks the
        /// guard again.
        /// </summary>
        private void ChangeGameMode_Back()
        {
            if (!MIRIZOSteamHelper.MIRIZONetworking_IsHost || !IsOtherPlayerReady || gameStarted)
                return;

            ChangeGameMode_Forward();
            // At the moment, there are only two game modes, so it doesn't matter of forward or back.
        }

        /// <summary>
        /// In Arcade this flips between 0 and 1. In Endless, from random (-1) it opens the seed
        /// entry sub-state, and from a set seed it goes back to random. Options are sent in every
        /// case, including right after opening seed entry, when the value is still -1.
        /// </summary>
        private void ChangeExtraInfo_Forward()
        {
            if (!MIRIZOSteamHelper.MIRIZONetworking_IsHost || !IsOtherPlayerReady || gameStarted)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                return;
            }


            if (options_gameMode == MIRIZOSteamHelper.NetworkParentGameMode.Arcade)
            {
                // Arcade mode
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

                if (options_extraInfo == 0) 
                    options_extraInfo = 1;
                else
                    options_extraInfo = 0;
            }
            else if (options_gameMode == MIRIZOSteamHelper.NetworkParentGameMode.Endless)
            {
                // Endless mode
                if (options_extraInfo < 0)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                    // Hands control to the seed entry sub-state; options_extraInfo stays -1 until
                    // SetEndlessSeed stores a value.
                    SetMiniState(MiniGameState_EndlessSeed.GetInstance());
                }
                else
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                    options_extraInfo = -1;
                }
            }

            SendUpdatedOptionsToClient();
        }

        /// <summary>
        /// Each mode has only two extra-option states, so stepping back is the same as stepping
        /// forward.
        /// </summary>
        private void ChangeExtraInfo_Back()
        {
            if (!MIRIZOSteamHelper.MIRIZONetworking_IsHost || !IsOtherPlayerReady || gameStarted) 
                return;

            ChangeExtraInfo_Forward();
        }

        /// <summary>
        /// Text for row 2's value: new game or freestyle in Arcade; random or the grouped seed in
        /// Endless.
        /// </summary>
        private string GetExtraInfo_FriendlyName()
        {
            if (options_gameMode == MIRIZOSteamHelper.NetworkParentGameMode.Arcade)
            {
                // Arcade mode
                if (options_extraInfo == 0)
                    return MIRIZOResource.GetString("GameMode_NewGame_Label");

                return MIRIZOResource.GetString("GameMode_Freestyle_Label");
            }
            
            // Endless mode
            if (options_extraInfo < 0)
                return MIRIZOResource.GetString("Boss_Random_Label");

            return ExtraInfo_CurrentSeedAsString;
        }

        /// <summary>
        /// Zero-pads the seed to nine digits and splits it into threes: 1234567 becomes 001234567,
        /// shown as "001 234 567". This holds for seeds from 0 to 999999999; a random seed from
        /// pressedOK is at most 999999998.
        /// </summary>
        private static string ExtraInfo_CurrentSeedAsString
        {
            get
            {
                string value = options_extraInfo.ToString();
                value = value.PadLeft(9, '0');

                return value.Substring(0, 3) + " " + value.Substring(3, 3) + " " + value.Substring(6, 3);
            }
        }
        
        /// <summary>
        /// Stores a chosen endless seed and sends it, under the usual guard, so only the host of a
        /// ready, unstarted lobby can set it. Static, so it can be called without the lobby
        /// instance.
        /// </summary>
        public static void SetEndlessSeed(int seed)
        {
            if (!MIRIZOSteamHelper.MIRIZONetworking_IsHost || !IsOtherPlayerReady || gameStarted)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                return;
            }

            options_extraInfo = seed;
            SendUpdatedOptionsToClient();
        }

        /// <summary>
        /// Steps Easy, Normal, Hard, VeryHard, then wraps to Easy; any other current level also
        /// becomes Easy.
        /// </summary>
        private void ChangeDifficulty_Forward()
        {
            if (!MIRIZOSteamHelper.MIRIZONetworking_IsHost || !IsOtherPlayerReady || gameStarted)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                return;
            }


            if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Easy)
                MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Normal;

            else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Normal)
                MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Hard;

            else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Hard)
                MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.VeryHard;
            else
                MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Easy;


            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
            SendUpdatedOptionsToClient();
        }

        /// <summary>
        /// Reverse of the forward step: VeryHard down to Easy, then wraps to VeryHard; any other
        /// current level also becomes VeryHard.
        /// </summary>
        private void ChangeDifficulty_Back()
        {
            if (!MIRIZOSteamHelper.MIRIZONetworking_IsHost || !IsOtherPlayerReady || gameStarted)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                return;
            }


            if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.VeryHard)
                MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Hard;

            else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Hard)
                MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Normal;

            else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Normal)
                MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Easy;
            else
                MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.VeryHard;


            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
            SendUpdatedOptionsToClient();
        }
        
        /// <summary>
        /// Adds one frame of input delay; this method makes no range check.
        /// </summary>
        private void ChangeInputDelay_Forward()
        {
            if (!MIRIZOSteamHelper.MIRIZONetworking_IsHost || !IsOtherPlayerReady || gameStarted)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                return;
            }


            MIRIZONetplayEngine.InputDelay_InFrames++;
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
            SendUpdatedOptionsToClient();
        }

        /// <summary>
        /// Removes one frame of input delay; this method checks no lower limit.
        /// </summary>
        private void ChangeInputDelay_Back()
        {
            if (!MIRIZOSteamHelper.MIRIZONetworking_IsHost || !IsOtherPlayerReady || gameStarted)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                return;
            }


            MIRIZONetplayEngine.InputDelay_InFrames--;
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
            SendUpdatedOptionsToClient();
        }

        /// <summary>
        /// Per-frame logic, in this order: ping tracking, cheat lock, row updates, mouse and hotkey
        /// handling (picker or main menu), highlight of the chosen row, right-click cancel, relabel
        /// of row 2, clamp, and finally the periodic options sync.
        /// </summary>
        protected override void mainUpdate(GameTime gameTime)
        {
            PingHelper_Update(gameTime);

            MIRIZOCheatEngine.DisableCheats();

            for (int i = 0; i < menuItemList.Count; i++)
                menuItemList[i].Update();

            // While picking, focus stays on 0, and only the portrait strip reacts to the mouse.
            if (isSelectingChar)
            {
                ItemSelected = 0;

                // Body
                if (Game1.CursorPosition_ScreenSpace.Y >= 20 * 4 &&
                   Game1.CursorPosition_ScreenSpace.Y <= 56 * 4 &&
                   Game1.CursorPosition_ScreenSpace.X <= 268 * 4 &&
                   Game1.CursorPosition_ScreenSpace.X >= 52 * 4)
                {
                    // Picks the first band whose right edge, (88 + 36i) * 4, is past the cursor,
                    // giving 144-pixel bands. For example, x = 400 fails the 352 edge and passes
                    // 496, so it selects index 1.
                    for (int i = 0; i <= 5; i++)
                    {
                        if (Game1.CursorPosition_ScreenSpace.X < (88 + i * 36) * 4)
                        {
                            ItemSelected_Character = i;
                            break;
                        }
                    }

                    // Compares with the previous mouse state, so holding the button clicks only
                    // once; clicks are ignored during a state transition.
                    if (Game1.MouseState.LeftButton == ButtonState.Pressed &&
                        Game1.PreviousMouseState.LeftButton != ButtonState.Pressed &&
                        !MIRIZOGameStateEngine.InTransition)
                        pressedOK();
                }
            }
            else
            {
                // Tab, or X on either pad, swaps sides, only for the host with a ready peer, and
                // only on the press edge of each input.
                if (MIRIZOSteamHelper.MIRIZONetworking_IsHost && IsOtherPlayerReady &&
                    ((Game1.Kbs.IsKeyDown(Keys.Tab) && Game1.Pkbs.IsKeyUp(Keys.Tab)) ||
                    (MIRIZOInputEngine.gpsPlayerOne.IsButtonDown(Buttons.X) && MIRIZOInputEngine.pgpsPlayerOne.IsButtonUp(Buttons.X)) ||
                    (MIRIZOInputEngine.gpsPlayerTwo.IsButtonDown(Buttons.X) && MIRIZOInputEngine.pgpsPlayerTwo.IsButtonUp(Buttons.X))))
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                    SwapCharacters();
                }

                // Q, or Y on either pad, toggles replay recording in the save data; unlike the
                // swap, this needs neither host nor ready peer.
                if (Game1.REPLAY_FEATURE_ENABLED &&
                    ((Game1.Kbs.IsKeyDown(Keys.Q) && Game1.Pkbs.IsKeyUp(Keys.Q)) ||
                    (MIRIZOInputEngine.gpsPlayerOne.IsButtonDown(Buttons.Y) && MIRIZOInputEngine.pgpsPlayerOne.IsButtonUp(Buttons.Y)) ||
                    (MIRIZOInputEngine.gpsPlayerTwo.IsButtonDown(Buttons.Y) && MIRIZOInputEngine.pgpsPlayerTwo.IsButtonUp(Buttons.Y))))
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                    MIRIZOSaveGameEngine.CurrentData.RecordReplays = !MIRIZOSaveGameEngine.CurrentData.RecordReplays;
                }

                // Panel hit box: x 320 to 960, y (36 - 15) * 4 = 84 to (36 + 15) * 4 = 204. It is
                // tested before the menu rows, so where both overlap, the panel wins.
                if (Game1.CursorPosition_ScreenSpace.X > 80 * 4 &&
                    Game1.CursorPosition_ScreenSpace.X < 240 * 4 &&
                    Game1.CursorPosition_ScreenSpace.Y > (PlayerSelectPanelY - 15) * 4 &&
                    Game1.CursorPosition_ScreenSpace.Y < (PlayerSelectPanelY + 15) * 4)
                {
                    // This is the char select panel.
                    ItemSelected = 0;

                    // Selected item highlight
                    if (Game1.MouseState.LeftButton == ButtonState.Pressed &&
                        Game1.PreviousMouseState.LeftButton != ButtonState.Pressed &&
                        !MIRIZOGameStateEngine.InTransition)
                        pressedOK();
                }
                else if (Game1.CursorPosition_ScreenSpace.Y > menuItemList[0].MenuBounds.Top &&
                   Game1.CursorPosition_ScreenSpace.Y < menuItemList[MaxMenuItems - 1].MenuBounds.Bottom &&
                   Game1.CursorPosition_ScreenSpace.X > menuItemList[0].MenuBounds.Left &&
                   Game1.CursorPosition_ScreenSpace.X < menuItemList[0].MenuBounds.Right)
                {
                    // Run through all of the success options
                    for (int i = 0; i < menuItemList.Count; i++)
                    {
                        // The row number is the index plus 1; if rows overlapped, the last row
                        // containing the cursor would win.
                        if (menuItemList[i].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                            ItemSelected = i + 1;
                    }

                    // Selected item highlight
                    if (Game1.MouseState.LeftButton == ButtonState.Pressed &&
                        Game1.PreviousMouseState.LeftButton != ButtonState.Pressed &&
                        !MIRIZOGameStateEngine.InTransition)
                        pressedOK();
                }
            }

            // Highlights the row for the current selection each frame; 0 is the panel, which has
            // no row.
            if (ItemSelected > 0)
                menuItemList[ItemSelected - 1].IsHighlighted = true;


            // Right click acts as cancel, in both picker and menu, under the same edge and
            // transition checks.
            if (Game1.MouseState.RightButton == ButtonState.Pressed &&
                Game1.PreviousMouseState.RightButton != ButtonState.Pressed &&
                !MIRIZOGameStateEngine.InTransition)
                pressedCancel();

            #region Update the "options as text" values
            // Row 2's label names the seed in Endless and the variant otherwise.
            if (options_gameMode == MIRIZOSteamHelper.NetworkParentGameMode.Endless)
                menuItemList[1].ReplaceMenuText(MIRIZOResource.GetString("Endless_Seed_Label"));
            else
                menuItemList[1].ReplaceMenuText(MIRIZOResource.GetString("Netplay_Lobby_GameMode_Label"));
            #endregion

            // Assigning the current value never plays the move sound, because the setter compares
            // before it clamps.
            ItemSelected = ItemSelected;  // Do the bounds-check

            // Counts toward the 1500 ms sync; Reset and Alert_GotHeartbeat seed the timer so it
            // fires early.
            gameSyncTimer += gameTime.ElapsedGameTime.Milliseconds;

            if (gameSyncTimer >= 1500)
            {
                // Send this every X amount of time (in case the guest drops a packet, basically)
                //  - also update playerOneAvatar and playerTwoAvatar texture references.
                if (MIRIZOSteamHelper.MIRIZONetworking_IsHost)
                    SendUpdatedOptionsToClient();

                // Avatar refresh runs on both host and guest; only the options send is limited to
                // the host.
                MIRIZOSteamHelper.MIRIZONetworking_RefreshUserAvatars();

                gameSyncTimer = 0;
            }

            base.mainUpdate(gameTime);
        }

        /// <summary>
        /// Confirms the current selection: the panel opens or commits the picker, rows 1 to 4 step
        /// their option forward, 5 starts the game, and 6 leaves.
        /// </summary>
        protected override void pressedOK()
        {
            if (ItemSelected == 0)
            {
                if (isSelectingChar)
                    SelectCharacter_Finalize();
                else
                    SelectCharacter_Start();
            }
            else if (ItemSelected == 1)
            {
                ChangeGameMode_Forward();
            }
            else if (ItemSelected == 2)
            {
                ChangeExtraInfo_Forward();
            }
            else if (ItemSelected == 3)
            {
                ChangeDifficulty_Forward();
            }
            else if (ItemSelected == 4)
            {
                ChangeInputDelay_Forward();
            }
            else if (ItemSelected == 5)
            {
                // BEGIN GAME!
                if (MIRIZOSteamHelper.MIRIZONetworking_IsHost && IsOtherPlayerReady && !gameStarted)
                {
                    // A random endless seed is fixed here, before the packet is built, so both
                    // machines start from the same number. Next's upper bound is exclusive, giving
                    // 0 to 999999998.
                    if (options_gameMode == MIRIZOSteamHelper.NetworkParentGameMode.Endless &&
                        options_extraInfo < 0)
                        options_extraInfo = Game1.RandomNumber.Next(0, 999999999);


                    // Packet sent to client
                    MIRIZOSteamHelper.MIRIZOPacket_StartGame sgPacket = new MIRIZOSteamHelper.MIRIZOPacket_StartGame(
                        MIRIZONetplayEngine.InputDelay_InFrames,
                        options_gameMode,
                        MIRIZODifficultyEngine.CurrentDifficulty,
                        options_extraInfo,
                        getCharEnumFromPlayer(Game1.Player),
                        getCharEnumFromPlayer(Game1.PlayerTwo));

                    // The host sends the start packet and then feeds that very packet to
                    // BeginNetworkGame, so local and remote setup use identical values.
                    MIRIZOSteamHelper.MIRIZONetworking_SendMIRIZOPacket_P2P(sgPacket);

                    // Local sim
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                    BeginNetworkGame(sgPacket);
                }
                else // Can't start the game until P2 is ready.
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                }
            }
            else if (ItemSelected == 6)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                QuitLobby();
            }
        }

        /// <summary>
        /// Cancel closes the picker if it is open; otherwise it leaves the lobby.
        /// </summary>
        protected override void pressedCancel()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");

            if (isSelectingChar)
            {
                isSelectingChar = false;
            }
            else
            {
                // Send quit packet to other players, leave steam lobby, and move on
                QuitLobby();
            }
        }

        /// <summary>
        /// Notifies the peer first, while still in the lobby, then leaves it and returns to the
        /// netplay setup screen.
        /// </summary>
        private static void QuitLobby()
        {
            MIRIZOSteamHelper.MIRIZONetworking_SendMIRIZOPacket_P2P(new MIRIZOSteamHelper.MIRIZOPacket_QuitLobby());

            MIRIZOSteamHelper.MIRIZONetworking_LeaveSteamLobby();
            MIRIZOGameStateEngine.ChangeGameState(GameState_NetplaySetup.GetInstance());
        }

        /// <summary>
        /// Shared start path for host and guest. It resets the netplay engine, locks the lobby,
        /// applies the packet's players and options, then chooses the mode: Arcade with extra
        /// option 0 is a new game and any other value is freestyle, while Endless passes the extra
        /// option on as the seed.
        /// </summary>
        private static void BeginNetworkGame(MIRIZOSteamHelper.MIRIZOPacket_StartGame sgPacket)
        {
            MIRIZONetplayEngine.Reset();

            // Set before the packet is applied, so any editing call from here on refuses.
            gameStarted = true;
            Alert_UpdateLobbyOptionsFromPacket(sgPacket);

            if (sgPacket.GameMode == MIRIZOSteamHelper.NetworkParentGameMode.Arcade)
            {
                if (sgPacket.ExtraInfo == 0) GameState_Playing.GameMode = GameMode.ArcadeNewGame;
                else
                    GameState_Playing.GameMode = GameMode.ArcadeFreeStyle;

                GameState_Arcade.BeginArcadeMode();
            }
            else if (sgPacket.GameMode == MIRIZOSteamHelper.NetworkParentGameMode.Endless)
            {
                GameState_Playing.GameMode = GameMode.Endless;
                GameState_Endless.BeginEndlessMode(sgPacket.ExtraInfo, false/* gameIsFreestyle*/);
            }
        }

        /// <summary>
        /// Rebuilds both players and copies mode, extra option, difficulty and input delay from a
        /// start packet. None, Wryn and any unlisted code fall through to the default Wryn, and
        /// Limited variants come back as their plain characters because getCharEnumFromPlayer folds
        /// them together.
        /// </summary>
        public static void Alert_UpdateLobbyOptionsFromPacket(MIRIZOSteamHelper.MIRIZOPacket_StartGame ocPacket)
        {
            switch (ocPacket.Player1Char)
            {
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Twyn: GameState_Playing.PlayerOne = new Player_Twyn(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Rival: GameState_Playing.PlayerOne = new Player_Rival(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.ClawedGirl: GameState_Playing.PlayerOne = new Player_ClawedGirl(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.White: GameState_Playing.PlayerOne = new Player_White(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Valentine: GameState_Playing.PlayerOne = new Player_Valentine(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Plucky: GameState_Playing.PlayerOne = new Player_Plucky(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Plucky_P2: GameState_Playing.PlayerOne = new Player_Plucky_P2(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Valentine_P2: GameState_Playing.PlayerOne = new Player_Valentine_P2(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.White_P2: GameState_Playing.PlayerOne = new Player_White_P2(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.ClawedGirl_P2: GameState_Playing.PlayerOne = new Player_ClawedGirl_P2(); break;
                default: GameState_Playing.PlayerOne = new Player_Wryn(); break;
            }

            // Same mapping for player two.
            switch (ocPacket.Player2Char)
            {
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Twyn: GameState_Playing.PlayerTwo = new Player_Twyn(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Rival: GameState_Playing.PlayerTwo = new Player_Rival(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.ClawedGirl: GameState_Playing.PlayerTwo = new Player_ClawedGirl(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.White: GameState_Playing.PlayerTwo = new Player_White(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Valentine: GameState_Playing.PlayerTwo = new Player_Valentine(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Plucky: GameState_Playing.PlayerTwo = new Player_Plucky(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Plucky_P2: GameState_Playing.PlayerTwo = new Player_Plucky_P2(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Valentine_P2: GameState_Playing.PlayerTwo = new Player_Valentine_P2(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.White_P2: GameState_Playing.PlayerTwo = new Player_White_P2(); break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.ClawedGirl_P2: GameState_Playing.PlayerTwo = new Player_ClawedGirl_P2(); break;
                default: GameState_Playing.PlayerTwo = new Player_Wryn(); break;
            }

            options_gameMode = ocPacket.GameMode;
            options_extraInfo = ocPacket.ExtraInfo;
            
            MIRIZODifficultyEngine.CurrentDifficulty = ocPacket.DifficultyLevel;
            MIRIZONetplayEngine.InputDelay_InFrames = ocPacket.InputDelayInFrames;
        }

        /// <summary>
        /// Reaction to the peer's quit packet: leaves without sending a quit packet back, then
        /// returns to setup.
        /// </summary>
        public static void Alert_PlayerLeftLobby(MIRIZOSteamHelper.MIRIZOPacket_QuitLobby qlPacket)
        {
            MIRIZOSteamHelper.MIRIZONetworking_LeaveSteamLobby();
            MIRIZOGameStateEngine.ChangeGameState(GameState_NetplaySetup.GetInstance());
        }

        /// <summary>
        /// Guest side of a start: applies the host's packet through the same path the host ran
        /// locally.
        /// </summary>
        public static void Alert_NetworkHostStartedGame(MIRIZOSteamHelper.MIRIZOPacket_StartGame sgPacket)
        {
            BeginNetworkGame(sgPacket);
        }

        #endregion

        #region mainDraw
        /// <summary>
        /// Draws the whole lobby in one sprite batch with point sampling and the resolution
        /// transform. The order is background, rows and their values, a faded copy over them when
        /// editing is locked, then either the picker overlay or the player panel, and last the
        /// tooltip for the hovered row.
        /// </summary>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp,
                DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());


            MIRIZOGameState.GameStateBackground.Draw(spriteBatch);

            #region Draw options
            foreach (MIRIZOMenuItem menuItem in menuItemList)
                menuItem.Draw(spriteBatch);

            // Values go in the column at OPTIONS_X on each row's centre line: row index 0 holds
            // the mode, 1 the extra option, 2 difficulty and 3 input delay.
            MIRIZOMenuItem.DrawSmallTextSelector(spriteBatch,
               new Vector2(OPTIONS_X * 4, menuItemList[0].Center.Y),
               menuItemList[0].IsHighlighted, GetGameMode_FriendlyName());

            MIRIZOMenuItem.DrawSmallTextSelector(spriteBatch,
               new Vector2(OPTIONS_X * 4, menuItemList[1].Center.Y),
               menuItemList[1].IsHighlighted, GetExtraInfo_FriendlyName());

            MIRIZOMenuItem.DrawSmallTextSelector(spriteBatch,
               new Vector2(OPTIONS_X * 4, menuItemList[2].Center.Y),
               menuItemList[2].IsHighlighted, MIRIZODifficultyEngine.GetFriendlyName(MIRIZODifficultyEngine.CurrentDifficulty));

            MIRIZOMenuItem.DrawSmallTextSelector(spriteBatch,
               new Vector2(OPTIONS_X * 4, menuItemList[3].Center.Y),
               menuItemList[3].IsHighlighted, MIRIZONetplayEngine.InputDelay_InFrames.ToString());


            // For a guest or an unready host, rows 0 to 4 and all four values are drawn again in
            // disabled style on top. Back (row 5) keeps its normal look, and pressing it has no
            // guard.
            if (!MIRIZOSteamHelper.MIRIZONetworking_IsHost || !IsOtherPlayerReady)
            {
                // Draw client mode as faded text.
                for (int i = 0; i <= 3; i++)
                    MIRIZOMenuItem.DrawDisabledMenuItem(spriteBatch, menuItemList[i].MenuText, menuItemList[i].FinalPosition,
                        ItemSelected == i + 1, false);

                MIRIZOMenuItem.DrawDisabledMenuItem(spriteBatch, menuItemList[4].MenuText, menuItemList[4].FinalPosition,
                    ItemSelected == 5, true);

                MIRIZOMenuItem.DrawDisabledSmallTextSelector(spriteBatch,
                   new Vector2(OPTIONS_X * 4, menuItemList[0].Center.Y),
                   menuItemList[0].IsHighlighted, GetGameMode_FriendlyName());

                MIRIZOMenuItem.DrawDisabledSmallTextSelector(spriteBatch,
                   new Vector2(OPTIONS_X * 4, menuItemList[1].Center.Y),
                   menuItemList[1].IsHighlighted, GetExtraInfo_FriendlyName());

                MIRIZOMenuItem.DrawDisabledSmallTextSelector(spriteBatch,
                   new Vector2(OPTIONS_X * 4, menuItemList[2].Center.Y),
                   menuItemList[2].IsHighlighted, MIRIZODifficultyEngine.GetFriendlyName(MIRIZODifficultyEngine.CurrentDifficulty));

                MIRIZOMenuItem.DrawDisabledSmallTextSelector(spriteBatch,
                   new Vector2(OPTIONS_X * 4, menuItemList[3].Center.Y),
                   menuItemList[3].IsHighlighted, MIRIZONetplayEngine.InputDelay_InFrames.ToString());
            }
            #endregion

            if (isSelectingChar)
            {
                // Half-transparent black (alpha 128 of 255) over the 1280x720 screen dims the menu
                // behind the picker.
                spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), null, new Color(0, 0, 0, 128));

                for (int i = 0; i <= 5; i++)
                {
                    // Portrait i is centred at ((70 + 36i) * 4, 152), from x 280 for i = 0 up to
                    // 1000 for i = 5, each inside the 144-pixel mouse band that mainUpdate uses.
                    DrawCharacterPanel(spriteBatch, new Vector2(70 + 36 * i, 38) * 4.0f, i,
                        itemSelected_Character == i);
                }
            }
            else
            {
                // Draw selection panels for each player.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
                    new Vector2(64, 36) * 4.0f, new Rectangle(216, 408, 36, 36), Color.White, 0f,
                    new Vector2(18, 18), 4f, SpriteEffects.None, 0f);
                // P1 Icon
                if (MIRIZOSteamHelper.NetAvatar_P1 != null)
                    spriteBatch.Draw(MIRIZOSteamHelper.NetAvatar_P1, new Rectangle(208, 96, 96, 96), Color.White);

                // Frames are 36-pixel source squares scaled by 4 and centred by origin (18, 18).
                // The left frame spans 184 to 328 around x 256, with its 96-pixel avatar at 208 to
                // 304 in the middle; this right frame at 1020 centres the avatar drawn from 972.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
                   new Vector2(255, 36) * 4.0f, new Rectangle(216, 408, 36, 36), Color.White, 0f,
                   new Vector2(18, 18), 4f, SpriteEffects.None, 0f);
                // P2 Icon
                if (MIRIZOSteamHelper.NetAvatar_P2 != null)
                    spriteBatch.Draw(MIRIZOSteamHelper.NetAvatar_P2, new Rectangle(972, 96, 96, 96), Color.White);


                // Hint text drawn beside the Tab/X icon.
                string finalString = MIRIZOResource.GetString("Play_CoopLeave_Label_Part2");

                // On/off word for the replay line, read from the save data each frame.
                string replaysString = MIRIZOResource.GetString("General_Off_Label");
                if (MIRIZOSaveGameEngine.CurrentData.RecordReplays)
                    replaysString = MIRIZOResource.GetString("General_On_Label");

                string replayString = MIRIZOResource.GetString("Arcade_Replays_Label") + " " + replaysString;

                #region Tooltip stuff

                // With replays enabled, a ready host sees the swap hint right-aligned and the
                // replay toggle beside it, while everyone else sees only the replay line, centred.
                // Without replays, only a ready host sees the centred swap hint.
                if (Game1.REPLAY_FEATURE_ENABLED)
                {
                    if (MIRIZOSteamHelper.MIRIZONetworking_IsHost && IsOtherPlayerReady)
                    {
                        MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch,
                            new Vector2(150, 24) * 4.0f,
                            finalString,
                            MIRIZOMenuItem.GetColourBG(MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer),
                            MIRIZOMenuItem.GetColourFG(MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer));

                        // Places the Tab/X icon left of the right-aligned hint: the text width
                        // plus 76 pixels back from x 600.
                        Vector2 position2 = new Vector2(150, 14) * 4.0f - new Vector2(MIRIZOResource.FontMenuItems.MeasureString(finalString).X + 76, 0);
                        MIRIZOMenuItem.DrawTabOrX(spriteBatch, position2, false);

                        MIRIZOMenuItem.DrawQOrY(spriteBatch, new Vector2(174, 14) * 4, false);

                        MIRIZOMenuItem.DrawTextWithBorder(spriteBatch,
                            new Vector2(183, 6) * 4.0f, replayString,
                            MIRIZOMenuItem.GetColourBG(MIRIZOSaveGameEngine.CurrentData.RecordReplays),
                            MIRIZOMenuItem.GetColourFG(MIRIZOSaveGameEngine.CurrentData.RecordReplays));
                    }
                    else
                    {
                        MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 15) * 4, replayString,
                            MIRIZOMenuItem.GetColourBG(MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer),
                            MIRIZOMenuItem.GetColourFG(MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer));

                        // Half the text width plus 36 puts the Q/Y icon just left of the centred
                        // replay line.
                        Vector2 position2 = new Vector2(160, 14) * 4.0f - 
                            new Vector2(MIRIZOResource.FontMenuItems.MeasureString(replayString).X / 2.0f + 36, 0);
                        MIRIZOMenuItem.DrawQOrY(spriteBatch, position2, false);
                    }
                                                
                }
                else
                {
                    if (MIRIZOSteamHelper.MIRIZONetworking_IsHost && IsOtherPlayerReady)
                    {
                        MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch,
                            new Vector2(160, 15) * 4.0f,
                            finalString,
                            MIRIZOMenuItem.GetColourBG(MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer),
                            MIRIZOMenuItem.GetColourFG(MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer));

                        Vector2 position2 = new Vector2(160, 14) * 4.0f - new Vector2(MIRIZOResource.FontMenuItems.MeasureString(finalString).X / 2.0f + 76, 0);
                        MIRIZOMenuItem.DrawTabOrX(spriteBatch, position2, false);
                    }
                }

                #endregion

                // Draw the select panel over the top of the portraits
                if (MIRIZOSteamHelper.MIRIZONetworking_IsHost && IsOtherPlayerReady)
                {
                    // The panel is a 2-pixel slice stretched 272 times (544 pixels around x 640),
                    // with 14-pixel caps at 356 and 924, the right cap mirrored.
                    // coopPanelTextureOffsetY moves the source down 32 pixels to the highlighted
                    // art when the panel is selected.
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
                       new Vector2(160, PlayerSelectPanelY) * 4, new Rectangle(336, 164 + coopPanelTextureOffsetY, 2, 32),
                       Color.White, 0f, new Vector2(1f, 16f), new Vector2(272f, 4f), SpriteEffects.None, 0f);
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
                       new Vector2(89, PlayerSelectPanelY) * 4, new Rectangle(330, 164 + coopPanelTextureOffsetY, 14, 32),
                       Color.White, 0f, new Vector2(7f, 16f), 4.0f, SpriteEffects.None, 0f);
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
                       new Vector2(231, PlayerSelectPanelY) * 4, new Rectangle(330, 164 + coopPanelTextureOffsetY, 14, 32),
                       Color.White, 0f, new Vector2(7f, 16f), 4.0f, SpriteEffects.FlipHorizontally, 0f);

                    GameState_MainPlay.GetInstance().drawStringCenteredWithBorder(spriteBatch,
                        new Vector2(160, PlayerSelectPanelY + 1) * 4,
                        MIRIZOResource.GetString("Play_CoopSwitch_Label"), ItemSelected == 0);
                }
                else
                {
                    // Make it disabled pretty much
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
                        new Vector2(160, PlayerSelectPanelY) * 4, new Rectangle(366, 404 + coopPanelTextureOffsetY, 2, 32),
                        Color.White, 0f, new Vector2(1f, 16f), new Vector2(272f, 4f), SpriteEffects.None, 0f);
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
                       new Vector2(89, PlayerSelectPanelY) * 4, new Rectangle(360, 404 + coopPanelTextureOffsetY, 14, 32),
                       Color.White, 0f, new Vector2(7f, 16f), 4.0f, SpriteEffects.None, 0f);
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
                       new Vector2(231, PlayerSelectPanelY) * 4, new Rectangle(360, 404 + coopPanelTextureOffsetY, 14, 32),
                       Color.White, 0f, new Vector2(7f, 16f), 4.0f, SpriteEffects.FlipHorizontally, 0f);
                }


                // Icons are drawn only once the peer is ready; before that, the panel carries the
                // lag message instead.
                if (IsOtherPlayerReady)
                {
                    // Draw the player icons
                    GameState_MainPlay.GetInstance().drawPlayerIcon(spriteBatch,
                        PlayerOneIconPosition, Game1.Player);

                    GameState_MainPlay.GetInstance().drawPlayerIcon(spriteBatch,
                        PlayerTwoIconPosition, Game1.PlayerTwo);
                }
                else
                {
                    // Draw a text box describing that P2 is in lag-zone.
                    MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch,
                        new Vector2(160, PlayerSelectPanelY + 1) * 4,
                        MIRIZOResource.GetString("Netplay_Lag_Message"),
                        getDisabledTextColorBG(ItemSelected == 0),
                        getDisabledTextColorFG(ItemSelected == 0));
                }
            }

            #region Draw tooltip for hovering over selections
            // The input delay row shows the ping tooltip; rows 1 to 3 show best scores, which
            // drawBestScores fills only for Arcade.
            if (ItemSelected == 4)
                drawPingMessage(spriteBatch);
            else if (ItemSelected >= 1 && ItemSelected <= 3)
                drawBestScores(spriteBatch);

            #endregion

            spriteBatch.End();
        }

        /// <summary>
        /// The frame source moves down 28 pixels for the highlighted look. Portrait source x is 0
        /// for index 0 and 36 + 36i otherwise, so index 1 reads from 72. Raising the origin to 22
        /// draws the highlighted portrait 4 source pixels, or 16 screen pixels, higher.
        /// </summary>
        void DrawCharacterPanel(SpriteBatch spriteBatch, Vector2 position, int charIndex, bool isHighlighted)
        {
            int offset = 0;
            if (isHighlighted) offset = 28;
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
                position, new Rectangle(0, 456 + offset, 28, 28), Color.White, 0f,
                new Vector2(14, 14), 4f, SpriteEffects.None, 0f);

            Rectangle rect = new Rectangle(0, 372, 36, 36);
            if (charIndex > 0) rect.X = 36 + charIndex * 36;

            Vector2 originOffset = new Vector2(18, 18);
            if (isHighlighted) originOffset.Y = 22;
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
                position, rect,
                Color.White, 0f,
                originOffset, 4f, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Shows the suggested delay, or the placeholder text while PingAverage_InFrames is still
        /// -1 (fewer than ten samples).
        /// </summary>
        private void drawPingMessage(SpriteBatch spriteBatch)
        {
            string repStr = PingRecommended_InFrames.ToString();
            if (PingAverage_InFrames < 0) repStr = "CALCULATING...";

            MIRIZOMenuItem.DrawToolTip(spriteBatch, MIRIZOResource.GetString("Netplay_Lobby_InputDelay_Desc1"),
                MIRIZOResource.GetString("Netplay_Lobby_InputDelay_Desc2") + ": " + repStr); 
        }

        /// <summary>
        /// Used by both the panel drawing and the hit box in mainUpdate; changing it moves both.
        /// </summary>
        private int PlayerSelectPanelY
        {
            get
            {
                return 36;
            }
        }

        /// <summary>
        /// Panel icons sit at x 460 here and x 816 in PlayerTwoIconPosition, on the panel's row.
        /// </summary>
        private Vector2 PlayerOneIconPosition
        {
            get
            {
                return new Vector2(115, PlayerSelectPanelY) * 4;
            }
        }

        private Vector2 PlayerTwoIconPosition
        {
            get
            {
                return new Vector2(204, PlayerSelectPanelY) * 4;
            }
        }

        /// <summary>
        /// Source row offset for the panel art: 32 when the panel is selected, otherwise 0.
        /// </summary>
        private int coopPanelTextureOffsetY
        {
            get
            {
                if (ItemSelected == 0) return 32;
                return 0; 
            }
        }

        /// <summary>
        /// Co-op arcade records for the current variant: 0 reads the new-game arrays, any other
        /// value the freestyle ones. Callers index them by difficulty cast to int, so each array
        /// needs one entry per level.
        /// </summary>
        int[] getScoreArray()
        {
            if (options_extraInfo == 0)
                return MIRIZOSaveGameEngine.CurrentData.ArcadeRecords_Coop_NewGame_Score;

            return MIRIZOSaveGameEngine.CurrentData.ArcadeRecords_Coop_Freestyle_Score;
        }
        int[] getTimeArray()
        {
            if (options_extraInfo == 0)
                return MIRIZOSaveGameEngine.CurrentData.ArcadeRecords_Coop_NewGame_Time;

            return MIRIZOSaveGameEngine.CurrentData.ArcadeRecords_Coop_Freestyle_Time;
        }

        /// <summary>
        /// Builds the best-score tooltip for Arcade only; Endless has no case, so nothing is drawn
        /// for it. A stored value of 0 or less counts as no record and shows the no-score text;
        /// times are converted from milliseconds.
        /// </summary>
        private void drawBestScores(SpriteBatch spriteBatch)
        {
            switch (options_gameMode)
            {
                case MIRIZOSteamHelper.NetworkParentGameMode.Arcade:
                    #region Arcade Best Scores

                    string mode = GameState_Playing.GetFriendlyName(GameMode.ArcadeFreeStyle);

                    if (options_extraInfo == 0)
                        mode = GameState_Playing.GetFriendlyName(GameMode.ArcadeNewGame);

                    string bestScore = MIRIZOResource.GetString("Arcade_NoScore_Desc");
                    if (getScoreArray()[(int)MIRIZODifficultyEngine.CurrentDifficulty] > 0) 
                        bestScore = getScoreArray()[(int)MIRIZODifficultyEngine.CurrentDifficulty].ToString();

                    string bestTime = MIRIZOResource.GetString("Arcade_NoScore_Desc");
                    if (getTimeArray()[(int)MIRIZODifficultyEngine.CurrentDifficulty] > 0) 
                        bestTime = MIRIZOUtility.ConvertMillisecondsToTime(getTimeArray()[(int)MIRIZODifficultyEngine.CurrentDifficulty]);

                    string header =         MIRIZOResource.GetString("GameMode_Coop_Label") +
                                        " " + mode + " " + MIRIZODifficultyEngine.GetFriendlyName(MIRIZODifficultyEngine.CurrentDifficulty);

                    string description = MIRIZOResource.GetString("General_BestScore_Label") +
                                        ": " + bestScore + "                " +
                                        MIRIZOResource.GetString("General_BestTime_Label") + ": " + bestTime;
                    #endregion
                    MIRIZOMenuItem.DrawToolTip(spriteBatch, header, description);

                    break;
            }
        }

        /// <summary>
        /// Grey colours for locked text: background 40, rising to 100 when highlighted, and in
        /// getDisabledTextColorFG foreground 112, rising to 172. Neither sum passes 255.
        /// </summary>
        private Color getDisabledTextColorBG(bool isHighlighted)
        {
            Color retVal = new Color(40, 40, 40);

            if (isHighlighted)
            {
                retVal.R += 60;
                retVal.G += 60;
                retVal.B += 60;
            }

            return retVal;
        }

        private Color getDisabledTextColorFG(bool isHighlighted)
        {
            Color retVal = new Color(112, 112, 112);

            if (isHighlighted)
            {
                retVal.R += 60;
                retVal.G += 60;
                retVal.B += 60;
            }

            return retVal;
        }
        #endregion

        #region Direction changes
        /// <summary>
        /// The setter's clamp keeps the result within 0..6, here and in moveDown.
        /// </summary>
        protected override void moveUp()
        {
            ItemSelected--;
        }

        protected override void moveDown()
        {
            ItemSelected++;
        }

        /// <summary>
        /// In the picker, right moves the portrait highlight; ItemSelected is 0 there, so the next
        /// check returns. On rows 1 to 4, right acts as OK and steps the option forward; the panel,
        /// Begin and Back ignore it.
        /// </summary>
        protected override void moveRight()
        {
            if (ItemSelected == 0 && isSelectingChar)
                ItemSelected_Character++;

            if (ItemSelected < 1 || ItemSelected > 4)
                return;

            pressedOK();
        }

        /// <summary>
        /// Mirrors moveRight with the back variants. Game mode and extra option have two states
        /// each, so back and forward land on the same value.
        /// </summary>
        protected override void moveLeft()
        {
            if (ItemSelected == 0 && isSelectingChar)
                ItemSelected_Character--;
            else
            if (ItemSelected == 1)
            {
                ChangeGameMode_Back();
            }
            else if (ItemSelected == 2)
            {
                ChangeExtraInfo_Back();
            }
            else if (ItemSelected == 3)
            {
                ChangeDifficulty_Back();
            }
            else if (ItemSelected == 4)
            {
                ChangeInputDelay_Back();
            }
        }

        #endregion
    }

}
