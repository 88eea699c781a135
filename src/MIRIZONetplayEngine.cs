using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    /// <summary>
    /// Static netplay engine for two-player co-op. Each frame Step 1, Step 2 and Step 3 run in that
    /// order: check the buffer flags and lag banner, pop one frame of input for each player, then
    /// record and send local input. Both players' inputs come out of the buffers a fixed number of
    /// frames after they were recorded.
    /// </summary>
    public class MIRIZONetplayEngine
    {
        #region SINGLETON IMPLEMENTATION

        private static MIRIZONetplayEngine instance;

        /// <summary>
        /// This class is a Singleton. This GetInstance method will either throw a new instance of this engine or return the current one.
        /// Use this method to access any of the non-static methods or properties this class provides.
        /// </summary>
        public static MIRIZONetplayEngine GetInstance()
        {
            if (instance == null) instance = new MIRIZONetplayEngine(); // Assign the "instance" property if necessary.
            return instance;
        }

        /// <summary>
        /// Constructor for this singleton.
        /// </summary>
        private MIRIZONetplayEngine()
        {
            // This set of data doesn't have an external initializer. Since User Settings are generally declared in the constructor,
            // this is the sort of thing that goes here.
        }

        #endregion

        #region GLOBAL NETPLAY STATUS FIELDS
        #endregion
        #region GLOBAL NETPLAY STATUS PROPERTIES AND METHODS

        /// <summary>
        /// This flag returns TRUE if you're in a netplay game, at any state.
        /// </summary>
        public static bool InNetGame
        {
            get
            {
                // Netplay is never active on the console build, and it needs Steam to be
                // initialized with a lobby that has been found.
                if (Game1.IsConsoleVersion) return false;
                if (!MIRIZOSteamHelper.IsSteamInitialized) return false;
                if (MIRIZOSteamHelper.ActiveSteamLobbyState == MIRIZOSteamHelper.SteamLobbyState.Found) return true;
                return false;
            }
        }

        public static bool IsPausedLocally
        {
            get
            {
                if (!InNetGame) return false;
                // Counts as paused only while Playing shows the Pause or Loadout mini state. Step
                // 3 then sends blank input, so the other client doesn't see menu navigation as
                // gameplay input.
                if (MIRIZOGameStateEngine.CurrentState == GameState_Playing.GetInstance() &&
                    (MIRIZOGameStateEngine.CurrentState.CurrentMiniState == MiniGameState_Pause.GetInstance() ||
                    MIRIZOGameStateEngine.CurrentState.CurrentMiniState == MiniGameState_Loadout.GetInstance()))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Sets all declared netplay data back to its default values.
        /// </summary>
        public static void Reset()
        {
            // Clear Primary Input Buffer
            initializeInputBuffers();
            // Desync Detection
            initializeDesyncDetection();
            // Handshake and Requested Sets - Don't set "IsHost" - it's set externally.
            isWaitingForHandshake = false;
            // Debugging Counter
            DEBUG_InTransitionCounter = 0;
            // Local Weapon and Dodge Override
            localWeaponOverride_counter = 0;
            // These defaults match the field initializers, so a reset leaves no pending loadout
            // override.
            localWeaponOverride_weaponType = PlayerWeaponType.KatanaPistols;
            localDodgeOverride_counter = 0;
            localDodgeOverride_dodgeType = PlayerDodgeType.Classic;
            // Reset Warning Message
            lagPanelY = LAG_WARNING_INACTIVE_Y;
        }

        #endregion

        #region REQUESTING PERSISTENT PLAYER DATA

        /// <summary>
        /// When the other player quits, this client also leaves the Steam lobby and falls back to
        /// the setup screen. The packet contents are not read.
        /// </summary>
        public static void Alert_PlayerLeftGame(MIRIZOSteamHelper.MIRIZOPacket_QuitMultiplayer qmPacket)
        {
            MIRIZOSteamHelper.MIRIZONetworking_LeaveSteamLobby();
            MIRIZOGameStateEngine.ChangeGameState(GameState_NetplaySetup.GetInstance());
        }

        // This static flag keeps track of whether or not we've sent a Handshake packet that hasn't been responded to yet.
        private static bool isWaitingForHandshake = false;
        /// <summary>
        /// This flag also keeps the lag banner up until the handshake arrives.
        /// </summary>
        public static bool IsWaitingForHandshake { get { return isWaitingForHandshake; } }

        /// <summary>
        /// Assign the isWaitingForHandshake flag to TRUE. This method is called when the client starts up an active game (Playing state or Netplay Lobby state).
        /// </summary>
        public static void WaitForHandshake()
        {
            isWaitingForHandshake = true;
        }

        /// <summary>
        /// This is the callback method for the MIRIZOPacket_Handshake packet.
        /// </summary>
        /// <param name="hsPacket"></param>
        public static void Alert_GotHandshake(MIRIZOSteamHelper.MIRIZOPacket_Handshake hsPacket)
        {
            // A handshake is only answered when this side is still waiting. Once both sides have
            // cleared the flag, no more replies are sent, so the two clients can't keep echoing
            // handshakes back and forth.
            if (isWaitingForHandshake) MIRIZOSteamHelper.MIRIZONetworking_SendMIRIZOPacket_P2P(new MIRIZOSteamHelper.MIRIZOPacket_Handshake());
            isWaitingForHandshake = false;
        }

        #endregion
        #region DESYNC DETECTION FIELDS
        /// <summary>
        /// Compare state hashes every 120 frames, which is about two seconds at 60 fps.
        /// </summary>
        private static int DesyncDetection_CheckEveryFrames { get { return 120; } }
        private static int desyncDetection_frameCounter = 0;
        private static int desyncDetection_localHash = -1;
        public static bool IsDesyncDetected
        {
            get
            {
                // A value of -1 means "no hash yet", and 1 is treated the same way, so a missing
                // value from either side never reports a desync. The hash function maps both 1 and
                // -1 to 0 so a real hash can never look like "missing".
                if (Math.Abs(desyncDetection_netHash) == 1) return false;
                if (Math.Abs(desyncDetection_localHash) == 1) return false;
                if (desyncDetection_localHash == desyncDetection_netHash) return false;
                return true;
            }
        }
        private static int desyncDetection_netHash = -1;
        #endregion
        #region DESYNC DETECTION METHODS

        private static void initializeDesyncDetection()
        {
            desyncDetection_frameCounter = 0;
            desyncDetection_localHash = -1;
            desyncDetection_netHash = -1;
        }

        /// <summary>
        /// Call once per simulated frame on both clients. The check only works if both clients
        /// reach the send at the same frame count.
        /// </summary>
        public static void DesyncDetection_Update()
        {
            desyncDetection_frameCounter++;
            if (desyncDetection_frameCounter >= DesyncDetection_CheckEveryFrames)
            {
                desyncDetection_localHash = DesyncDetection_GetIntFromGameState();
                MIRIZOSteamHelper.MIRIZONetworking_SendMIRIZOPacket_P2P(new MIRIZOSteamHelper.MIRIZOPacket_DesyncDetection(desyncDetection_localHash));
                // The remote hash is cleared on each send. The banner stays off until the peer's
                // hash for this round comes in, and it is only compared with this client's newest
                // hash.
                desyncDetection_netHash = -1;
                desyncDetection_frameCounter = 0;
            }
        }

        /// <summary>
        /// This is the callback method for the MIRIZOPacket_DesyncDetection packet.
        /// </summary>
        /// <param name="ddPacket"></param>
        public static void Alert_GotDesyncDetectPacket(MIRIZOSteamHelper.MIRIZOPacket_DesyncDetection ddPacket)
        {
            desyncDetection_netHash = ddPacket.HashValue;
        }

        /// <summary>
        /// A cheap checksum built by adding values together. Different states can give the same
        /// sum, so a match doesn't prove the games are in sync. The sum can wrap past int range
        /// silently, because C# defaults to unchecked arithmetic. Positions are truncated to whole
        /// pixels, so sub-pixel drift is not detected.
        /// </summary>
        private static int DesyncDetection_GetIntFromGameState()
        {
            int output = 0;
            // Player Variables
                output += Player.Health; // Refactor: 3/9/2014
                output += (int)Player.Energy; // Refactor: 3/9/2014
                output += (int)Game1.Player.Center.X;
                output += (int)Game1.Player.Center.Y;
                output += (int)Game1.PlayerTwo.Center.X;
                output += (int)Game1.PlayerTwo.Center.Y;
            // Entity Data
                output += MIRIZOEntityEngine.ActiveEntities.Count;
                foreach (Entity e in MIRIZOEntityEngine.ActiveEntities)
                {
                    output += (int)e.Center.X;
                    output += (int)e.Center.Y;
                }
            // Particle Data
                output += MIRIZOParticleEngine.ActiveParticlesBG.Count; // Refactor: 3/10/2014
                output += MIRIZOParticleEngine.ActiveParticlesFG.Count; // Refactor: 3/10/2014
                // Don't add in ambient and time-bound particles - we have to allow for visual differences there.
            if (Math.Abs(output) == 1) output = 0;
            return output;
        }

        #endregion

        #region INPUT BUFFER FIELDS
        public static byte InputDelay_InFrames
        {
            get { return inputDelay_inFrames; }
            set { 
                inputDelay_inFrames = value;
                // Values outside 1..16 wrap by 16 once. For example, 0 becomes 16 and 17 becomes
                // 1. Because the type is byte, negative input has already wrapped at 256, so 255
                // becomes 239 and stays outside the range. The new delay only changes the buffer
                // size at the next initializeInputBuffers.
                if (inputDelay_inFrames < 1) inputDelay_inFrames += 16; // Wrap around so we never have invalid data.
                if (inputDelay_inFrames > 16) inputDelay_inFrames -= 16; // Wrap around so we never have invalid data.
            }
        }
        /// <summary>
        /// The buffers start with one blank frame per frame of delay. That is what makes input
        /// recorded now come out that many frames later.
        /// </summary>
        private static int INPUT_BUFFER_INIT_SIZE { get { return InputDelay_InFrames; } }
        private static byte inputDelay_inFrames = 5;
        
        // These lists batch the Input objects so we can attempt to account for lag and serve the data safely.
        private static List<MIRIZOReplayEngine.ReplayFrameData> inputBuffer_localPlayer = new List<MIRIZOReplayEngine.ReplayFrameData>();
        private static List<MIRIZOReplayEngine.ReplayFrameData> inputBuffer_networkPlayer = new List<MIRIZOReplayEngine.ReplayFrameData>();

        // Network Queue Flags
        private static bool isRefillingNetworkBuffer = true;
        public static bool IsRefillingNetworkBuffer { get { return isRefillingNetworkBuffer; } }
        #endregion
        #region INPUT BUFFER METHODS

        /* These objects serve as FIFO queues, where old data is never discarded.

        Anyway, the point of all this is to "initialize" the two buffer queues, so that everything starts out with empty data.
        Essentially, it guarantees that once the game has started up, no null data will get retrieved from the buffer.
        
        */
        private static void initializeInputBuffers()
        {
            inputBuffer_localPlayer = new List<MIRIZOReplayEngine.ReplayFrameData>();
            inputBuffer_networkPlayer = new List<MIRIZOReplayEngine.ReplayFrameData>();
            for (int i = 0; i < INPUT_BUFFER_INIT_SIZE; i++)
            {
                inputBuffer_localPlayer.Add(new MIRIZOReplayEngine.ReplayFrameData());
                inputBuffer_networkPlayer.Add(new MIRIZOReplayEngine.ReplayFrameData());
            }
            isRefillingNetworkBuffer = true;
        }

        /* These buffer methods remove the oldest data in the queue and append a null value in its place.

        The Add method only inserts new data to those slots, so no real "history" will ever become available.
        
        */

        private static MIRIZOReplayEngine.ReplayFrameData takeFrameDataFromBuffer(List<MIRIZOReplayEngine.ReplayFrameData> inputBuffer)
        {
            if (inputBuffer == null) return null;
            if (inputBuffer.Count <= 0) return null;
            if (inputBuffer[0] == null) return null;
            MIRIZOReplayEngine.ReplayFrameData output = inputBuffer[0];
            inputBuffer.RemoveAt(0); inputBuffer.Add(null);
            return output;
        }

        private static void addFrameDataToBuffer(MIRIZOReplayEngine.ReplayFrameData frameData, List<MIRIZOReplayEngine.ReplayFrameData> inputBuffer)
        {
            // New data goes into the first empty slot, which keeps the frames in order behind the
            // data already queued.
            for (int i = 0; i < inputBuffer.Count; i++)
            {
                if (inputBuffer[i] == null)
                {
                    inputBuffer[i] = frameData; return;
                }
            }
            // If every slot is full, the list grows instead of dropping a frame. Every received
            // frame is used, but the delay gets longer by one frame each time this happens.
            inputBuffer.Add(frameData); // While this will theoretically "overflow" the buffer, in fact it guarantees that no data will be discarded.
        }

        #endregion
        #region LOCAL OVERRIDE FIELDS AND METHODS

        // These flags allow you to override the local recording buffer. Useful for ensuring a player's loadout MENU selections will go through.

        private static int localWeaponOverride_counter = 0;
        private static PlayerWeaponType localWeaponOverride_weaponType = PlayerWeaponType.KatanaPistols;
        private static int localDodgeOverride_counter = 0;
        private static PlayerDodgeType localDodgeOverride_dodgeType = PlayerDodgeType.Classic;

        public static void Alert_WeaponOverride(PlayerWeaponType weaponType)
        {
            localWeaponOverride_weaponType = weaponType;
            // The override lasts for every frame already queued plus four more. For example, with
            // 5 queued frames it lasts 9 frames, so the menu choice survives the delay and reaches
            // the other client.
            localWeaponOverride_counter = inputBuffer_localPlayer.Count + 4;
        }

        public static void Alert_DodgeOverride(PlayerDodgeType dodgeType)
        {
            localDodgeOverride_dodgeType = dodgeType;
            localDodgeOverride_counter = inputBuffer_localPlayer.Count + 4;
        }

        #endregion

        #region DEBUGGING IN-TRANSITION/CLEAR FLAGS
        /// <summary>
        /// The number of frames of blanked input sent after a transition or level clear ends.
        /// </summary>
        private static int DEBUG_IN_TRANSITION_BLOCK_FRAMES { get { return 4; } }
        private static int DEBUG_InTransitionCounter = 0;
        #endregion
        #region ALERTS FOR DATA TRANSMISSION

        /// <summary>
        /// While this is not technically a "handle network data" method, its format is similar to the other HND methods. It receives callbacks
        /// from the MIRIZOPacket_FrameData static callback.
        /// </summary>
        /// <param name="frameData"></param>
        public static void Alert_NewNetworkFrameData(MIRIZOReplayEngine.ReplayFrameData frameData)
        {
            // Network frames are assumed to arrive in order, one per remote frame. Nothing here
            // reorders them or removes duplicates.
            addFrameDataToBuffer(frameData, inputBuffer_networkPlayer);
        }

        #endregion
        #region HELPER METHODS AND PROPERTIES

        /// <summary>
        /// Indicates whether or not the local player is a Host. The Host player plays the game via PlayerOne and Player 1 input.
        /// </summary>
        private static bool IsControllingP1 { get { return MIRIZOSteamHelper.MIRIZONetworking_IsHost; } }

        /// <summary>
        /// BOTH CLIENTS CALL THIS TO GET THE LOCAL PLAYER!
        /// </summary>
        public static Player Player_Local { get { if (IsControllingP1) return Game1.Player; else return Game1.PlayerTwo; } }
        /// <summary>
        /// BOTH CLIENTS CALL THIS TO GET THE NETWORK PLAYER!
        /// </summary>
        public static Player Player_Network { get { if (IsControllingP1) return Game1.PlayerTwo; else return Game1.Player; } }

        #endregion
        #region PRIMARY NETPLAY UPDATE METHODS

        #region STEP 1: UPDATE FLAGS

        public static void Step_1_CheckAndResolveNetworkIssues(GameTime gameTime)
        {
            // FIRST LOGICAL STEP

            // NETWORK ISSUES

            // If the first slot is empty, we've used up all the network data in the buffer.
            if (inputBuffer_networkPlayer[0] == null)
            {
                // An empty head means the peer's input has run out. The game waits until a full
                // delay's worth has arrived instead of starting again on every single frame.
                isRefillingNetworkBuffer = true;
                // We don't reset it here, because it'll get reset in the mini state, after the buffer fills.
            }

            // BUFFER REPLENISHMENT
            if (IsRefillingNetworkBuffer)
            {
                bool fullBuffer = true;
                // Refilling ends only once the first InputDelay_InFrames slots are all filled.
                // This assumes the list is at least that long, which holds while the delay is
                // unchanged since the buffers were initialized.
                for (int i = 0; i < InputDelay_InFrames; i++)
                {
                    if (inputBuffer_networkPlayer[i] == null)
                    {
                        fullBuffer = false;
                        break;
                    }
                }
                if (fullBuffer) isRefillingNetworkBuffer = false;
            }
            // LAG MESSAGE
            lagDotsTimer += gameTime.ElapsedGameTime.Milliseconds;
            // The dots cycle every 400 ms through 1, 2, 3, 0.
            if (lagDotsTimer >= 400)
            {
                lagDots++;
                if (lagDots > 3) lagDots = 0;
                lagDotsTimer = 0;
            }
            // The banner slides 10% of the remaining distance each frame toward its shown or
            // hidden Y. This is tied to frame rate, not elapsed time.
            if (IsLagging) lagPanelY = MathHelper.Lerp(lagPanelY, LAG_WARNING_ACTIVE_Y, 0.1f);
            else lagPanelY = MathHelper.Lerp(lagPanelY, LAG_WARNING_INACTIVE_Y, 0.1f);
        }

        #endregion
        #region STEP 2: BUFFER LOGIC

        /// <summary>
        /// Either output can be null when its buffer head is empty. Callers must handle a missing
        /// frame.
        /// </summary>
        public static void Step_2_PopulatePlayerInputFromBuffers(ref MIRIZOReplayEngine.ReplayFrameData frameData_P1, ref MIRIZOReplayEngine.ReplayFrameData frameData_P2)
        {
            // Populate the buffers appropriately.
            MIRIZOReplayEngine.ReplayFrameData localFrameData = takeFrameDataFromBuffer(inputBuffer_localPlayer);
            MIRIZOReplayEngine.ReplayFrameData networkFrameData = takeFrameDataFromBuffer(inputBuffer_networkPlayer);
            if (IsControllingP1)
            {
                frameData_P1 = localFrameData;
                frameData_P2 = networkFrameData;
            }
            else
            {
                frameData_P1 = networkFrameData;
                frameData_P2 = localFrameData;
            }
        }

        #endregion
        #region STEP 3: BUFFER LOCAL INPUT AND SEND IT VIA NETWORK

        public static void Step_3_BufferAndTransmitLocalInput()
        {
            // Input is always read from the Player One gamepad, whichever player this client
            // controls.
            MIRIZOReplayEngine.ReplayFrameData localFrameData = GameState_Playing.GetInstance().CreateFrameData(MIRIZOInputEngine.gpsPlayerOne, Player_Local, GameState_Playing.GetInstance().WasJustInMenu, true);
            // If game is paused, just send blank input.
            if (IsPausedLocally)
            {
                localFrameData.ReplayFlags_NetplayOnly = MIRIZOReplayEngine.ReplayFlags.None; // Don't even bother sending the most basic of menu commands
                localFrameData.SetFlag_WasJustInMenu();
                localFrameData.SetThumbstickVector_Left(Vector2.Zero);
                localFrameData.SetThumbstickVector_Right(Vector2.Zero);
            }
            // Input sent during a transition or level clear is blanked, so presses made there
            // don't carry into the next scene.
            if (MIRIZOGameStateEngine.InTransition || (MIRIZOGameStateEngine.CurrentState.CurrentMiniState != null && MIRIZOGameStateEngine.CurrentState.CurrentMiniState == MiniGameState_LevelClear.GetInstance(-1, false)))
            {
                DEBUG_InTransitionCounter = DEBUG_IN_TRANSITION_BLOCK_FRAMES;
            }
            // INTERNAL TRANSITION OVERRIDE
            if (DEBUG_InTransitionCounter > 0)
            {
                localFrameData.ReplayFlags_NetplayOnly = MIRIZOReplayEngine.ReplayFlags.None; // Don't even bother sending the most basic of menu commands
                localFrameData.SetFlag_WasJustInMenu();
                localFrameData.SetThumbstickVector_Left(Vector2.Zero);
                localFrameData.SetThumbstickVector_Right(Vector2.Zero);
                DEBUG_InTransitionCounter--;
                // This line only guards against the counter going negative.
                if (DEBUG_InTransitionCounter <= 0) DEBUG_InTransitionCounter = 0;
            }
            if (localWeaponOverride_counter > 0)
            {
                localFrameData.CurrentWeapon = (byte)localWeaponOverride_weaponType;
                localWeaponOverride_counter--;
            }
            if (localDodgeOverride_counter > 0)
            {
                localFrameData.CurrentDodge = (byte)localDodgeOverride_dodgeType;
                localDodgeOverride_counter--;
            }

            // The frame goes into the local buffer before it is sent. Both clients then run it
            // after the same delay.
            addFrameDataToBuffer(localFrameData, inputBuffer_localPlayer);
            MIRIZOSteamHelper.MIRIZOPacket_FrameData tempPacket = new MIRIZOSteamHelper.MIRIZOPacket_FrameData(localFrameData);
            MIRIZOSteamHelper.MIRIZONetworking_SendMIRIZOPacket_P2P(tempPacket);
        }

        #endregion

        #region LAG WARNING FIELDS
        /// <summary>
        /// These coordinates are in 320x200 logical units. Draw multiplies them by 4 for screen
        /// space.
        /// </summary>
        private static float LAG_WARNING_X { get { return 195; } }
        private static float LAG_WARNING_ACTIVE_Y { get { return 182; } }
        /// <summary>
        /// 200 is the bottom edge, which puts the banner below the visible area when hidden.
        /// </summary>
        private static float LAG_WARNING_INACTIVE_Y { get { return 200; } }
        private static int lagDots = 1;
        private static string lagDotsString
        {
            get
            {
                if (lagDots <= 0) return "";
                if (lagDots == 1) return ".";
                if (lagDots == 2) return "..";
                return "...";
            }
        }
        private static int lagDotsTimer = 0;
        private static bool IsLagging
        {
            get
            {
                if (IsRefillingNetworkBuffer || IsWaitingForHandshake) return true;
                return false;
            }
        }
        private static string lagMessage { get { return MIRIZOResource.GetString("Netplay_Lag_Message") + lagDotsString; } }
        private static float lagPanelY = 0;
        #endregion
        #region DESYNC WARNING FIELDS
        private static int DESYNC_WARNING_ANIM_TIME_IN_FRAMES { get { return 20; } }
        private static int desyncWarning_animCounter = 0;
        private static float desyncWarning_animScale
        {
            get
            {
                if (desyncWarning_animCounter > 0) return 4.5f;
                return 4;
            }
        }
        private static int desyncWarning_texOffset
        {
            get
            {
                if (desyncWarning_animCounter > 0) return 0;
                return 24;
            }
        }
        #endregion

        #region CLASS DRAW METHODS

        public static void Draw(SpriteBatch spriteBatch)
        {
            // The bar is a 1-pixel-wide strip stretched to 160 units. Its origin (0,18) centres it
            // vertically on lagPanelY.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(LAG_WARNING_X, lagPanelY) * 4, new Rectangle(432, 476, 1, 36), Color.White, 0, new Vector2(0, 18), new Vector2(160, 1) * 4, SpriteEffects.None, 0);
            // The end-cap sprite sits 20 units to the left of the bar and is centred at its
            // middle.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(LAG_WARNING_X - 20, lagPanelY) * 4, new Rectangle(378, 476, 58, 36), Color.White, 0, new Vector2(29, 18), 4, SpriteEffects.None, 0);
            MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(LAG_WARNING_X + 6, lagPanelY - 17) * 4, lagMessage, new Color(100, 0, 102), new Color(254, 160, 255));
        }

        #endregion

        #endregion
    }
}
