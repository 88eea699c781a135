/*
 * Runs the main gameplay state as a single shared instance. It holds the players, camera, current
 * level and game mode, and swaps levels on reset. Each frame it builds one input record per
 * player, either from live keyboard, mouse and gamepad or from a replay, and records it when a
 * replay is being recorded. It then steps the players, level, camera and engines, and draws the
 * world into an off-screen target. That target is copied into a second target, then drawn scaled
 * to the screen with flash, reflect, HUD and dialogue layers on top. The Begin/Enter/Restart
 * methods queue a level and the reset scope, then ask the state engine to re-enter this same
 * instance through a transition; Reset later takes up the queued level.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Bleed_II.EndlessMode;
using Bleed_II.Cameras;

namespace Bleed_II
{
    public class GameState_Playing : MIRIZOGameState
    {
        #region Singletons
        /// <summary>
        /// Private so that the only instance comes from GetInstance.
        /// </summary>
        private GameState_Playing()
        {

        }
        private static GameState_Playing instance;
        /// <summary>
        /// Shared across the game; loadContent creates PlayerOne as Player_Wryn, and Reset and the
        /// update loop touch PlayerTwo only when Game1.IsCoop is true.
        /// </summary>
        public static Player PlayerOne;
        public static Player PlayerTwo;
        public static Camera2D Camera;
        /// <summary>
        /// Read by the Is...Mode properties; BeginEndlessMode is the only method here that changes
        /// it.
        /// </summary>
        public static GameMode GameMode = GameMode.Story;
        #endregion
        public static bool IsArcadeMode
        {
            get
            {
                // Both arcade variants count as arcade, so callers need not test each one.
                if (GameMode == GameMode.ArcadeNewGame || GameMode == GameMode.ArcadeFreeStyle)
                {
                    return true;
                }
                return false;
            }
        }
        public static bool IsStoryMode
        {
            get
            {
                if (GameMode == GameMode.Story)
                {
                    return true;
                }
                return false;
            }
        }
        public static bool IsChallengeMode
        {
            get
            {
                if (GameMode == GameMode.Challenge)
                {
                    return true;
                }
                return false;
            }
        }
        public static bool IsEndlessMode
        {
            get
            {
                if (GameMode == GameMode.Endless)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Any mode not matched below, Story included, falls through to the story label.
        /// </summary>
        public static string GetFriendlyName(GameMode gameMode)
        {
            if (gameMode == GameMode.ArcadeNewGame)
            {
                return MIRIZOResource.GetString("GameMode_NewGame_Label");
            }
            if (gameMode == GameMode.ArcadeFreeStyle)
            {
                return MIRIZOResource.GetString("GameMode_Freestyle_Label");
            }
            if (gameMode == GameMode.Challenge)
            {
                return MIRIZOResource.GetString("GameMode_Challenge_Label");
            }
            if (gameMode == GameMode.Endless)
            {
                return MIRIZOResource.GetString("GameMode_Endless_Label");
            }
            return MIRIZOResource.GetString("GameMode_Story_Label");
        }
        /// <summary>
        /// Created lazily on the first call; every later call returns the same object, which
        /// resetWithTransition also hands back to the state engine.
        /// </summary>
        public static GameState_Playing GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_Playing();
            }
            return instance;
        }


        #region Tile Management
        /// <summary>
        /// Tile edge length in pixels.
        /// </summary>
        public static int TILE_SIZE = 64;
        Texture2D virtualTileset;
        #endregion
        #region Rendering
        public static Texture2D DEBUG_TILESET;
        private RenderTarget2D renderTarget_gameplay;
        private RenderTarget2D renderTarget_gameplaySafeDuplicate;
        /// <summary>
        /// Exposes the duplicate target rather than the one RenderGameplay draws into; the
        /// duplicate is written only by duplicateGameplay, after the whole world has been rendered
        /// for the frame.
        /// </summary>
        public RenderTarget2D RenderTarget_Gameplay
        {
            get
            {
                return renderTarget_gameplaySafeDuplicate;
            }
        }
        #endregion
        #region Level Management
        public static Vector2 Gravity = new Vector2(0, 0.32f);
        public static Level CurrentLevel = new Level_0_test_1();
        /// <summary>
        /// Level queued by the Begin/Enter methods; Reset moves it into CurrentLevel and clears it,
        /// so a null here means Reset keeps the current level.
        /// </summary>
        private Level newLevel;
        #endregion
        #region Time Management
        private const bool LAG_FRAMES_ENABLED = true;
        /// <summary>
        /// Remaining hit-stop time in milliseconds; while positive, mainUpdate takes a shortened
        /// path.
        /// </summary>
        float lagTimer = 0;
        #endregion
        #region Global Effects
        /// <summary>
        /// Counts down in milliseconds at 2.5 times the frame time; it doubles as the flash alpha
        /// once below 255.
        /// </summary>
        float screenFlashTimer = 0;
        Color screenFlashColour = Color.White;
        byte screenFlashAlpha
        {
            get
            {
                // Clamped so that long flashes stay fully opaque until the timer drops under 255
                // and only then fade.
                return (byte)MathHelper.Clamp(screenFlashTimer, 0, 255);
            }
        }

        Texture2D reflectEffectTexture;
        /// <summary>
        /// Starts at 80 and falls by 7 each played frame, so one effect lasts 12 frames.
        /// </summary>
        int reflectEffectAlpha = 0;
        float reflectEffectScale = 4.0f;

        Texture2D koEffectTexture;
        /// <summary>
        /// Milliseconds left of the boss knockout effect; above 255 it also forces slow motion.
        /// </summary>
        int bossKOTimer = 0;

        #endregion
        #region Gameplay Management

        /// <summary>
        /// Chooses between a full reset (camera, menu random, players fully reset) and a lighter
        /// one used when moving between levels; the Begin, Enter and Restart methods set it before
        /// each reset.
        /// </summary>
        bool resetAll = true;
        #endregion
        #region Prev Frame Management
        /// <summary>
        /// Set while a mini state such as the pause menu is open; it is passed into the next
        /// frame's input record, then cleared.
        /// </summary>
        bool wasJustInMenu = false;
        /// <summary>
        /// Milliseconds of live play not yet counted toward the saved minutes-played total.
        /// </summary>
        float minutesPlayedTimer = 0.0f;
        #endregion

        /// <summary>
        /// Creates player one and the camera at the game resolution, loads the tilesets and effect
        /// textures, and builds both render targets at that same resolution. The GetInstance calls
        /// create each engine singleton up front.
        /// </summary>
        protected override void loadContent()
        {
            PlayerOne = new Player_Wryn();
            Camera = new Camera2D((int)Game1.RESOLUTION.X, (int)Game1.RESOLUTION.Y);
            DEBUG_TILESET = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/0_debug");
            virtualTileset = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/0_tutorial");
            MIRIZOEntityEngine.GetInstance();
            MIRIZOParticleEngine.GetInstance();
            MIRIZOTimeEngine.GetInstance();
            IJCHUDEngine.GetInstance();
            MIRIZODialogueEngine.GetInstance();
            MIRIZODifficultyEngine.GetInstance();
            MIRIZOStatsEngine.GetInstance();
            MIRIZOEndlessModeEngine.GetInstance();
            MIRIZOReplayEngine.GetInstance();
            MIRIZOScreenshotEngine.GetInstance();
            reflectEffectTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Effects/reflectEffect");
            koEffectTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Effects/koEffect");
            renderTarget_gameplay = new RenderTarget2D(Game1.Instance.GraphicsDevice, (int)Game1.RESOLUTION.X, (int)Game1.RESOLUTION.Y);
            renderTarget_gameplaySafeDuplicate = new RenderTarget2D(Game1.Instance.GraphicsDevice, (int)Game1.RESOLUTION.X, (int)Game1.RESOLUTION.Y);
            base.loadContent();
        }
        public override void ReloadMenus()
        {
        }
        /// <summary>
        /// Clears every per-run effect timer and engine, then applies the pending level and the
        /// reset scope chosen by whichever Begin/Enter/Restart method ran last.
        /// </summary>
        public override void Reset()
        {
            lagTimer = 0;
            screenFlashTimer = 0;
            screenFlashColour = Color.White;
            bossKOTimer = 0;
            reflectEffectScale = 4.0f;
            reflectEffectAlpha = 0;
            MIRIZOEntityEngine.ClearEntities();
            MIRIZOParticleEngine.ResetParticles();
            MIRIZOBossEngine.GetInstance().Reset();
            MIRIZODialogueEngine.GetInstance().Reset();
            IJCHUDEngine.Reset();
            MIRIZOAudioEngine.Reset();
            MIRIZOTimeEngine.Reset();
            // Only full resets recentre the camera and reseed the menu random source with seed 0;
            // level-to-level entry keeps both.
            if (resetAll)
            {
                Camera.Reset();
                MIRIZOGameStateEngine.MenuRandom = new GALVEVIARandom(0);
            }
            // Runs on every reset, so a restart is reported as a checkpoint too, after
            // RestartCurrentLevel has already reported the death.
            MIRIZOStatsEngine.Alert_ReachedCheckpoint();
            // The swap comes before Initialize and before MusicTrack is read, so both act on the
            // newly queued level.
            if (newLevel != null)
            {
                CurrentLevel = newLevel;
                newLevel = null;
            }
            PlayerOne.Reset(resetAll);
            if (Game1.IsCoop)
            {
                PlayerTwo.Reset(resetAll);
                // Player two is moved two tiles to the left of its own centre after its reset.
                PlayerTwo.Teleport(PlayerTwo.Center + new Vector2(-Game1.TileSize * 2, 0));
            }
            CurrentLevel.Initialize();
            musicTrack = CurrentLevel.MusicTrack;
            wasJustInMenu = false;
            base.Reset();
        }
        /// <summary>
        /// Queues a new challenge level of type T with its three bosses and does a full reset.
        /// Stats, style and screenshot engines are cleared so the run starts from zero; GameMode is
        /// left as the caller set it.
        /// </summary>
        public void BeginChallengeMode<T>(ChallengeBossType bossA, ChallengeBossType bossB, ChallengeBossType bossC, MIRIZOTransition transition = null) where T : Level_Challenge, new()
        {
            newLevel = new T();
            ((Level_Challenge)newLevel).SetBosses(bossA, bossB, bossC);
            resetAll = true;
            MIRIZOStatsEngine.Reset();
            MIRIZOStyleEngine.Reset();
            MIRIZOScreenshotEngine.GetInstance().Reset();
            resetWithTransition(transition);
        }
        public void BeginEndlessMode(EndlessEnvironment newEnvironment, MIRIZOTransition transition = null)
        {
            // Endless is the only entry point here that sets GameMode itself.
            GameMode = GameMode.Endless;
            // Restarts the shared random source from the same fixed seed on every call;
            // BeginMission does the same, while challenge and level-to-level entry leave it
            // running.
            Game1.RandomNumber = new GALVEVIARandom(18081986);
            newLevel = newEnvironment;
            resetAll = true;
            MIRIZOStatsEngine.Reset();
            MIRIZOStyleEngine.Reset();
            MIRIZOScreenshotEngine.GetInstance().Reset();
            MIRIZOCheatEngine.ShowCheatMessage();
            resetWithTransition(transition);
        }
        /// <summary>
        /// Moves to another endless environment without a full reset, so camera and menu random
        /// keep their state. The beginRightToLeft argument is not read here.
        /// </summary>
        public Level EnterEndlessLevel(EndlessEnvironment newEnvironment, bool beginRightToLeft = false, MIRIZOTransition transition = null)
        {
            newLevel = newEnvironment;
            resetAll = false;
            resetWithTransition(transition);
            return newLevel;
        }
        /// <summary>
        /// Starts a mission with a fresh level of type T and a full reset. Like endless mode, it
        /// reseeds the random source and clears stats, style and screenshots.
        /// </summary>
        public void BeginMission<T>(MIRIZOTransition transition = null) where T : Level, new()
        {
            Game1.RandomNumber = new GALVEVIARandom(18081986);
            newLevel = new T();
            resetAll = true;
            MIRIZOStatsEngine.Reset();
            MIRIZOStyleEngine.Reset();
            MIRIZOScreenshotEngine.GetInstance().Reset();
            MIRIZOCheatEngine.ShowCheatMessage();
            resetWithTransition(transition);
        }
        /// <summary>
        /// Moves to a fresh level of type T with the lighter reset, keeping camera state and run
        /// statistics.
        /// </summary>
        public Level EnterLevel<T>(MIRIZOTransition transition = null) where T : Level, new()
        {
            newLevel = new T();
            resetAll = false;
            resetWithTransition(transition);
            return newLevel;
        }
        /// <summary>
        /// Keeps the current level, since newLevel is not touched, but does a full reset and
        /// reports a player death to the stats engine first.
        /// </summary>
        public void RestartCurrentLevel(MIRIZOTransition transition = null)
        {
            resetAll = true;
            MIRIZOStatsEngine.Alert_PlayerDied();
            resetWithTransition(transition);
        }
        /// <summary>
        /// Re-enters this same state through the state engine; with no transition given, a fade
        /// built by Transition_Fade.GetInstance(null, 24) is used.
        /// </summary>
        private void resetWithTransition(MIRIZOTransition transition = null)
        {
            if (transition == null)
            {
                transition = Transition_Fade.GetInstance(null, 24);
            }
            MIRIZOGameStateEngine.ChangeGameState(GetInstance(), transition);
        }
        public void CompleteMission()
        {
        }

        /// <summary>
        /// Requests that are made during an active hit-stop are ignored rather than stacked.
        /// </summary>
        public void AddLagFrames(int lagFrames)
        {
            if (lagTimer > 0)
            {
                return;
            }
            // Clamped to 1 to 5 frames of about 16.67 ms each: 3 gives 50 ms, 0 becomes 1 frame
            // (16.67 ms), and 10 becomes 5 frames (83.33 ms).
            lagFrames = (int)MathHelper.Clamp(lagFrames, 1, 5);
            lagTimer = lagFrames * 16.66666f;
        }
        public void FlashScreen()
        {
            FlashScreen(Color.White, 350);
        }
        /// <summary>
        /// Does nothing when screen flashing is off in the save data. A 350 ms white flash stays
        /// opaque for about 38 ms at normal time speed, then fades out over about 102 ms more.
        /// </summary>
        public void FlashScreen(Color flashColour, int flashTime)
        {
            if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled == false)
            {
                return;
            }
            screenFlashTimer = flashTime;
            screenFlashColour = flashColour;
        }
        public bool IsPlayingReflectEffect
        {
            get
            {
                if (reflectEffectAlpha > 0)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Restarting resets both alpha and scale, so a new effect replaces a running one instead
        /// of adding to it.
        /// </summary>
        public void PlayReflectEffect()
        {
            reflectEffectAlpha = 80;
            reflectEffectScale = 4.0f;
        }
        byte BossKOAlpha
        {
            get
            {
                return (byte)MathHelper.Clamp(bossKOTimer, 0, 255);
            }
        }
        /// <summary>
        /// Ignored while a knockout is already running, so repeated calls cannot extend it.
        /// </summary>
        public void BossKO()
        {
            if (bossKOTimer > 0)
            {
                return;
            }
            // At 1750 ms, slow motion is forced for roughly the first 1495 ms, and the overlay
            // then fades out over the last 255 ms.
            bossKOTimer = 1750;
        }

        /// <summary>
        /// Turns one player's current controls into a replay frame: movement vector, aim vector,
        /// four button flags, the menu flag, and the current weapon and dodge. When useKeyboard is
        /// true, keyboard and mouse bindings from the save data are merged with the pad; mainUpdate
        /// passes false for player two, so that player reads only the gamepad. The wasJustInMenu
        /// parameter hides the field of the same name.
        /// </summary>
        public MIRIZOReplayEngine.ReplayFrameData CreateFrameData(GamePadState gamePadState, Player player, bool wasJustInMenu, bool useKeyboard = false)
        {
            MIRIZOReplayEngine.ReplayFrameData frameData = new MIRIZOReplayEngine.ReplayFrameData();
            bool isButtonDown = false;
            Vector2 padVector = Vector2.Zero;
            // Move: Left Thumbstick
            padVector = Vector2.Zero;
            // Keyboard movement takes priority whenever any of the four bound direction keys is
            // held. Left wins over right and up wins over down, and Y is negative for up, as in
            // screen space.
            if (useKeyboard == true && (Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_Left) || Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_Right) || Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_Up) || Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_Down)))
            {
                if (Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_Left))
                {
                    padVector.X = -1;
                }
                else if (Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_Right))
                {
                    padVector.X = 1;
                }
                if (Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_Up))
                {
                    padVector.Y = -1;
                }
                else if (Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_Down))
                {
                    padVector.Y = 1;
                }
            }
            else if (MIRIZOSaveGameEngine.CurrentData.DPadQuickSwap == false ||
                    (
                        gamePadState.DPad.Right != ButtonState.Pressed &&
                        gamePadState.DPad.Left != ButtonState.Pressed &&
                        gamePadState.DPad.Up != ButtonState.Pressed &&
                        gamePadState.DPad.Down != ButtonState.Pressed
                    )
                )
            {

                // Allow left stick to modify x position
                if (gamePadState.ThumbSticks.Left.Length() >= 0.5f)
                {
                    // The stick's Y is flipped so that pushing up gives negative Y like the keys.
                    // This branch is only reached when quick swap is off or no D-pad direction is
                    // held; with quick swap on and a D-pad direction held, movement stays zero.
                    padVector = gamePadState.ThumbSticks.Left * new Vector2(1, -1);
                }
                else
                {
                    // The D-pad moves the player only when the stick is under half deflection.
                    if (gamePadState.DPad.Left == ButtonState.Pressed)
                    {
                        padVector.X = -1;
                    }
                    else if (gamePadState.DPad.Right == ButtonState.Pressed)
                    {
                        padVector.X = 1;
                    }
                    if (gamePadState.DPad.Up == ButtonState.Pressed)
                    {
                        padVector.Y = -1;
                    }
                    else if (gamePadState.DPad.Down == ButtonState.Pressed)
                    {
                        padVector.Y = 1;
                    }
                }

            }
            // Stored normalised, so a half-pushed stick and a full push give the same direction in
            // the record.
            frameData.SetThumbstickVector_Left(padVector.SafeNormalize());


            // Aim: Right Thumbstick
            Vector2 moveVector = padVector;
            padVector = Vector2.Zero;

            // While the keyboard/mouse shoot button is held, aim points from the player's neck
            // toward the world-space cursor.
            if (useKeyboard == true && MIRIZOInputEngine.IsMouseButtonDown(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Shoot, Game1.MouseState))
            {
                padVector = Game1.CursorPosition_WorldSpace - player.NeckPos;
            }
            else
            {
                if (gamePadState.ThumbSticks.Right.Length() >= 0.5f)
                {
                    // The right stick aims directly at half deflection or more, with Y flipped
                    // into screen convention.
                    padVector = new Vector2(gamePadState.ThumbSticks.Right.X, -gamePadState.ThumbSticks.Right.Y);
                }
                else if (MIRIZOInputEngine.IsButtonDown(MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Shoot, gamePadState))
                {
                    // Holding shoot without the right stick aims along movement. The vector is put
                    // into stick convention (up positive) here and flipped back at the end of this
                    // block, so a move of (0.6, -0.8) ends as aim (0.6, -0.8).
                    padVector = moveVector * new Vector2(1, -1);

                    // With no movement, the D-pad gives the direction, and up is +1 here because
                    // of the later flip. With the D-pad also released, the shot goes horizontally
                    // toward the way the player faces.
                    if (padVector == Vector2.Zero)
                    {
                        if (gamePadState.DPad.Left == ButtonState.Pressed)
                        {
                            padVector.X = -1;
                        }
                        else if (gamePadState.DPad.Right == ButtonState.Pressed)
                        {
                            padVector.X = 1;
                        }
                        if (gamePadState.DPad.Up == ButtonState.Pressed)
                        {
                            padVector.Y = 1;
                        }
                        else if (gamePadState.DPad.Down == ButtonState.Pressed)
                        {
                            padVector.Y = -1;
                        }

                        if (padVector == Vector2.Zero)
                        {
                            if (player.FacingRight == true)
                            {
                                padVector = new Vector2(1, 0);
                            }
                            else
                            {
                                padVector = new Vector2(-1, 0);
                            }
                        }

                    }

                    // Converts the fallback aim back to screen convention, so up ends as negative
                    // Y.
                    padVector.Y = padVector.Y * -1;
                }
            }
            // In manual-fire mode, aim is cleared while the pad shoot button is up. Player one on
            // keyboard and mouse, with no gamepad in use, is exempt, so mouse aiming still works.
            if (MIRIZOSaveGameEngine.CurrentData.ManualFire == true && MIRIZOInputEngine.IsButtonDown(MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Shoot, gamePadState) == false)
            {
                if (useKeyboard == false || MIRIZOInputEngine.IsUsingGamepad == true)
                {
                    padVector = Vector2.Zero;
                }
            }
            // Non-finite components are replaced by zero before normalising and recording.
            if (float.IsInfinity(padVector.X) || float.IsInfinity(padVector.Y) || float.IsNaN(padVector.X) || float.IsNaN(padVector.Y))
            {
                padVector = Vector2.Zero;
            }
            frameData.SetThumbstickVector_Right(padVector.SafeNormalize());


            // Jump (A)
            isButtonDown = false;
            // Each action flag follows the same pattern: the bound pad button, or, for the
            // keyboard player only, the bound key or mouse button.
            if (MIRIZOInputEngine.IsButtonDown(MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Jump, gamePadState)
                ||
                (useKeyboard == true &&
                    (
                        Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_Jump) ||
                        MIRIZOInputEngine.IsMouseButtonDown(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Jump, Game1.MouseState)
                    )
                )
                )
            {
                isButtonDown = true;
            }
            if (isButtonDown == true)
            {
                frameData.SetFlag_JumpButtonDown();
            }
            // Slow Time (LT)
            isButtonDown = false;
            if (MIRIZOInputEngine.IsButtonDown(MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SlowTime, gamePadState)
                ||
                (useKeyboard == true &&
                    (
                        Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_SlowTime) ||
                        MIRIZOInputEngine.IsMouseButtonDown(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_SlowTime, Game1.MouseState)
                    )
                )
                )
            {
                isButtonDown = true;
            }
            if (isButtonDown == true)
            {
                frameData.SetFlag_SlowTimeButtonDown();
            }
            // TAUNT (X)
            isButtonDown = false;
            if (MIRIZOInputEngine.IsButtonDown(MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Taunt, gamePadState)
                ||
                (useKeyboard == true &&
                    (
                        Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_Taunt) ||
                        MIRIZOInputEngine.IsMouseButtonDown(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Taunt, Game1.MouseState)
                    )
                )
                )
            {
                isButtonDown = true;
            }
            if (isButtonDown == true)
            {
                frameData.SetFlag_TauntButtonDown();
            }
            // ALTFIRE (B)
            isButtonDown = false;
            if (MIRIZOInputEngine.IsButtonDown(MIRIZOSaveGameEngine.CurrentData.GamePad_Button_AltFire, gamePadState)
                ||
                (useKeyboard == true &&
                    (
                        Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_AltFire) ||
                        MIRIZOInputEngine.IsMouseButtonDown(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_AltFire, Game1.MouseState)
                    )
                )
                )
            {
                isButtonDown = true;
            }
            if (isButtonDown == true)
            {
                frameData.SetFlag_AltFireButtonDown();
            }


            // Marks the first played frame after a menu so that the player code can tell this
            // input apart from ordinary play.
            if (wasJustInMenu == true)
            {
                frameData.SetFlag_WasJustInMenu();
            }

            // The loadout is stored in the frame, so a replay carries the weapon and dodge for
            // each frame alongside the input.
            frameData.CurrentWeapon = player.GetCurrentWeapon();
            frameData.CurrentDodge = player.GetCurrentDodge();


            return frameData;
        }
        /// <summary>
        /// Each player advances by the frame's milliseconds scaled by that player's own time speed;
        /// player two is updated only in co-op.
        /// </summary>
        private void updatePlayers(GameTime gameTime, MIRIZOReplayEngine.ReplayFrameData playerOneData, MIRIZOReplayEngine.ReplayFrameData playerTwoData)
        {
            PlayerOne.PlayerUpdate(gameTime.ElapsedGameTime.Milliseconds * PlayerOne.GetEntityTimeSpeed(), playerOneData);
            if (Game1.IsCoop == true)
            {
                PlayerTwo.PlayerUpdate(gameTime.ElapsedGameTime.Milliseconds * PlayerTwo.GetEntityTimeSpeed(), playerTwoData);
            }
        }
        /// <summary>
        /// Runs while a mini state sits over gameplay; the flag it sets survives until the next
        /// full or lag frame clears it.
        /// </summary>
        protected override void backgroundUpdate(GameTime gameTime)
        {
            if (CurrentMiniState != null)
            {
                wasJustInMenu = true;
            }
            base.backgroundUpdate(gameTime);
        }
        /// <summary>
        /// Runs one gameplay frame in a fixed order: pause check, playtime, input capture or replay
        /// read, stats, then either a reduced lag-frame update or the full update.
        /// </summary>
        protected override void mainUpdate(GameTime gameTime)
        {
            // Only a fresh press of Escape or Start on either pad, seen against the previous
            // frame's state, opens pause, and never during a transition. The early return skips
            // this frame's input capture and simulation.
            if (MIRIZOGameStateEngine.InTransition == false &&
                ((Game1.Kbs.IsKeyDown(Keys.Escape) && Game1.Pkbs.IsKeyUp(Keys.Escape))
                ||
                (MIRIZOInputEngine.gpsPlayerOne.Buttons.Start == ButtonState.Pressed && MIRIZOInputEngine.pgpsPlayerOne.Buttons.Start != ButtonState.Pressed)
                ||
                (MIRIZOInputEngine.gpsPlayerTwo.Buttons.Start == ButtonState.Pressed && MIRIZOInputEngine.pgpsPlayerTwo.Buttons.Start != ButtonState.Pressed)
                )
            )
            {
                SetMiniState(MiniGameState_Pause.GetInstance());
                return;
            }


            

            if (MIRIZOReplayEngine.IsWatchingReplay == false)
            {
                // Replay viewing does not add to saved playtime.
                minutesPlayedTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (minutesPlayedTimer > 60000)
                {
                    // Strictly more than a minute must build up; the remainder is kept, so 59,990
                    // ms plus a 17 ms frame adds one minute and leaves 7 ms. The stored total is
                    // capped at 15300.
                    MIRIZOSaveGameEngine.CurrentData.MinutesPlayed = (int)MathHelper.Clamp((float)MIRIZOSaveGameEngine.CurrentData.MinutesPlayed + 1, 0, 15300);
                    minutesPlayedTimer -= 60000;
                }
            }

            // Runs every played frame, before this frame's input is built.
            GameState_Arcade.NewGame_RestrictLoadout();

            MIRIZOReplayEngine.ReplayFrameData playerOneData = new MIRIZOReplayEngine.ReplayFrameData();
            MIRIZOReplayEngine.ReplayFrameData playerTwoData = new MIRIZOReplayEngine.ReplayFrameData();

            if (MIRIZOReplayEngine.IsWatchingReplay == true)
            {
                // Records are read in the same order they are written below, player one then
                // player two. A missing record becomes an empty frame, with no input.
                playerOneData = MIRIZOReplayEngine.ReadData();
                if (playerOneData == null)
                {
                    playerOneData = new MIRIZOReplayEngine.ReplayFrameData();
                }
                if (Game1.IsCoop == true)
                {
                    playerTwoData = MIRIZOReplayEngine.ReadData();
                    if (playerTwoData == null)
                    {
                        playerTwoData = new MIRIZOReplayEngine.ReplayFrameData();
                    }
                }
            }
            else
            {
                // Player one reads keyboard and mouse as well as pad 1; player two reads pad 2
                // only.
                playerOneData = CreateFrameData(MIRIZOInputEngine.gpsPlayerOne, PlayerOne, wasJustInMenu, true);
                if (MIRIZOReplayEngine.IsRecordingReplay == true)
                {
                    MIRIZOReplayEngine.WriteData(playerOneData);
                }
                if (Game1.IsCoop == true)
                {
                    playerTwoData = CreateFrameData(MIRIZOInputEngine.gpsPlayerTwo, PlayerTwo, wasJustInMenu, false);
                    if (MIRIZOReplayEngine.IsRecordingReplay == true)
                    {
                        MIRIZOReplayEngine.WriteData(playerTwoData);
                    }
                }
            }

            // Stats update on every played frame, lag frames included.
            MIRIZOStatsEngine.Update(gameTime);

            // During hit-stop, only players, level, camera and replay advance, and entities,
            // particles, dialogue, HUD, time engine and the flash, KO and reflect timers are
            // frozen. Input was already read or recorded above, so the replay stream still moves
            // one record per frame.
            if (lagTimer > 0)
            {
                lagTimer -= gameTime.ElapsedGameTime.Milliseconds;
                // Do lag frame logic here

                updatePlayers(gameTime, playerOneData, playerTwoData);
                CurrentLevel.Update(gameTime.ElapsedGameTime.Milliseconds * MIRIZOTimeEngine.TimeSpeed);
                Camera.Update(Game1.CameraTarget + CurrentLevel.CameraOffset);
                MIRIZOReplayEngine.Update(gameTime);

                wasJustInMenu = false;

                base.mainUpdate(gameTime);
                return;
            }
            if (screenFlashTimer > 0)
            {
                // The flash fades at 2.5 ms per elapsed millisecond, scaled by the global time
                // speed, and resets to white when done so the next default flash starts clean.
                screenFlashTimer -= gameTime.ElapsedGameTime.Milliseconds * 2.5f * MIRIZOTimeEngine.TimeSpeed;
                if (screenFlashTimer <= 0)
                {
                    screenFlashTimer = 0;
                    screenFlashColour = Color.White;
                }
            }
            if (bossKOTimer > 0)
            {
                bossKOTimer -= gameTime.ElapsedGameTime.Milliseconds;
                // Slow motion is reapplied every frame while more than 255 ms remain, overriding
                // other time-speed changes; below that, the overlay just fades.
                if (bossKOTimer > 255)
                {
                    MIRIZOTimeEngine.TimeSpeed = 0.16000001f;
                }
                if (bossKOTimer <= 0)
                {
                    bossKOTimer = 0;
                }
            }
            if (reflectEffectAlpha > 0)
            {
                // The reflect effect grows by 0.75% and loses 7 alpha each frame, counted in
                // frames rather than milliseconds: 80, 73, ... 3, then 0 on the twelfth frame.
                reflectEffectScale *= 1.0075f;
                reflectEffectAlpha -= 7;
                if (reflectEffectAlpha <= 0)
                {
                    reflectEffectAlpha = 0;
                }
            }
            // Entities get raw milliseconds, while the level and particles get time scaled by the
            // global time speed.
            MIRIZOEntityEngine.Update(gameTime.ElapsedGameTime.Milliseconds);
            updatePlayers(gameTime, playerOneData, playerTwoData);
            CurrentLevel.Update(gameTime.ElapsedGameTime.Milliseconds * MIRIZOTimeEngine.TimeSpeed);
            Camera.Update(Game1.CameraTarget + CurrentLevel.CameraOffset);
            MIRIZODialogueEngine.GetInstance().Update(gameTime);
            MIRIZOParticleEngine.Update(gameTime.ElapsedGameTime.Milliseconds * MIRIZOTimeEngine.TimeSpeed);
            MIRIZOReplayEngine.Update(gameTime);
            MIRIZOScreenshotEngine.Update();
            MIRIZOTimeEngine.Update(gameTime);
            IJCHUDEngine.Update(gameTime);
            wasJustInMenu = false;
            base.mainUpdate(gameTime);
        }

        /// <summary>
        /// Draws in world space over the camera's current view area, so the overlay covers the
        /// screen under the camera transform; the alpha comes from the remaining KO time.
        /// </summary>
        private void drawBossKOEffect(SpriteBatch spriteBatch)
        {
            if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled == false)
            {
                return;
            }
            spriteBatch.Draw(koEffectTexture, Camera.ViewArea, new Color(255, 255, 255, (int)BossKOAlpha));
        }
        protected override void beginDraw(SpriteBatch spriteBatch)
        {
        }
        /// <summary>
        /// The world is drawn off-screen first and copied to the duplicate target. The screenshot
        /// engine draws next, then a screen-space pass scales the world to the window and adds the
        /// overlays.
        /// </summary>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            CurrentLevel.PreDraw(spriteBatch);
            RenderGameplay(spriteBatch);
            duplicateGameplay(spriteBatch);
            MIRIZOScreenshotEngine.Draw(spriteBatch);

            // The resolution matrix scales the fixed-resolution image to the window, so overlay
            // coordinates below are in game-resolution pixels.
            ResolutionHelper.BeginDraw();
            spriteBatch.Begin(
                SpriteSortMode.Deferred,
                BlendState.NonPremultiplied,
                SamplerState.PointClamp,
                DepthStencilState.None,
                RasterizerState.CullNone, null,
                ResolutionHelper.getTransformationMatrix()
                );
            spriteBatch.Draw(renderTarget_gameplay, new Rectangle(0, 0, (int)Game1.RESOLUTION.X, (int)Game1.RESOLUTION.Y), Color.White);

            if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled == true && screenFlashAlpha > 0)
            {
                // The flash is a tinted quad over a 1280 by 720 area, with alpha taken from the
                // flash timer.
                spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), new Color(screenFlashColour.R, screenFlashColour.G, screenFlashColour.B, (int)screenFlashAlpha));
            }
            if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled == true)
            {
                // Centred at (640, 360) with origin (160, 90) and tinted in player one's particle
                // colour; at alpha 0 it draws fully transparent.
                spriteBatch.Draw(reflectEffectTexture, new Vector2(640, 360), null, new Color(PlayerOne.ParticleColour.R, PlayerOne.ParticleColour.G, PlayerOne.ParticleColour.B, (byte)reflectEffectAlpha), 0, new Vector2(160, 90), reflectEffectScale, SpriteEffects.None, 0);   
            }
            IJCHUDEngine.Draw(spriteBatch);
            MIRIZODialogueEngine.GetInstance().Draw(spriteBatch);
            spriteBatch.End();
        }
        /// <summary>
        /// Draws the collision grid and each endless-mode chunk into the gameplay target at a fixed
        /// tiny scale, with chunks tinted by type.
        /// </summary>
        public void RenderEndless_DEBUG(SpriteBatch spriteBatch)
        {
            float scale = 0.025f;
            // The translation is applied before the 0.025 scale, so world (0, 0) lands at (25.6,
            // 128) on the target.
            Matrix standardMatrix = Matrix.CreateTranslation(new Vector3(1024, 5120, 0))
                * Matrix.CreateScale(new Vector3(scale, scale, 0));
            Game1.Instance.GraphicsDevice.SetRenderTarget(renderTarget_gameplay);
            Game1.Instance.GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, standardMatrix);
            MIRIZOUtility.DEBUG_DrawAllTiles(spriteBatch, CurrentLevel.Grid_Collision, DEBUG_TILESET, Color.White);

            foreach (EndlessMode.EnvChunk item in MIRIZOEndlessModeEngine.CurrentEnvironment.ChunkList)
            {
                Color drawColour = Color.White;
                // The first matching type decides the colour; any other chunk type stays white.
                if (item is EChunk_Standard)
                {
                    drawColour = new Color(80, 255, 80);
                }
                else if (item is EChunk_Hazard)
                {
                    drawColour = new Color(255, 255, 80);
                }
                else if (item is EChunk_Boss)
                {
                    drawColour = new Color(255, 80, 80);
                }
                else if (item is EChunk_UTurn || item is EChunk_Vertical)
                {
                    drawColour = new Color(255, 80, 255);
                }
                else if (item is EChunk_Safe || item is EChunk_Cap)
                {
                    drawColour = new Color(80, 80, 255);
                }

                // Each chunk is drawn at alpha 128 over the tiles, so the tile layout shows
                // through.
                spriteBatch.Draw(Game1.Empty, new Rectangle((int)item.ChunkTopLeft_WorldSpace.X, (int)item.ChunkTopLeft_WorldSpace.Y, item.ChunkWidth_WorldSpace, item.ChunkHeight_WorldSpace), new Color(drawColour.R, drawColour.G, drawColour.B, (byte)128));
            }
            spriteBatch.End();
            Game1.Instance.GraphicsDevice.SetRenderTarget(null);
        }
        public void RenderGameplay(SpriteBatch spriteBatch)
        {
            // Draws the world under the camera transform, back to front: background, KO overlay,
            // background particles, entities, players, level, foreground entities and particles,
            // level foreground, then crosshairs on top.
            Game1.Instance.GraphicsDevice.SetRenderTarget(renderTarget_gameplay);
            Game1.Instance.GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(
                SpriteSortMode.Deferred,
                BlendState.NonPremultiplied,
                SamplerState.PointClamp,
                DepthStencilState.None,
                RasterizerState.CullNone, null,
                Camera.GetTransformation()
                );
            CurrentLevel.DrawBG(spriteBatch);


            // The KO overlay sits just above the level background, so particles, entities and
            // players still draw over it.
            if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled == true && bossKOTimer > 0)
            {
                drawBossKOEffect(spriteBatch);
            }


            MIRIZOParticleEngine.DrawBG(spriteBatch);
            MIRIZOEntityEngine.Draw(spriteBatch);
            Game1.Player.Draw(spriteBatch);
            if (Game1.IsCoop == true)
            {
                Game1.PlayerTwo.Draw(spriteBatch);
            }
            CurrentLevel.Draw(spriteBatch);
            MIRIZOEntityEngine.DrawFG(spriteBatch);
            MIRIZOParticleEngine.DrawFG(spriteBatch);
            CurrentLevel.DrawFG(spriteBatch);
            Game1.Player.DrawCrosshair(spriteBatch);
            if (Game1.IsCoop == true)
            {
                Game1.PlayerTwo.DrawCrosshair(spriteBatch);
            }
            
            spriteBatch.End();
            Game1.Instance.GraphicsDevice.SetRenderTarget(null);
        }
        /// <summary>
        /// Copies the finished gameplay frame into the target exposed by RenderTarget_Gameplay,
        /// using a default SpriteBatch pass.
        /// </summary>
        private void duplicateGameplay(SpriteBatch spriteBatch)
        {
            Game1.Instance.GraphicsDevice.SetRenderTarget(renderTarget_gameplaySafeDuplicate);
            Game1.Instance.GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            spriteBatch.Draw(renderTarget_gameplay, new Rectangle(0, 0, (int)Game1.RESOLUTION.X, (int)Game1.RESOLUTION.Y), Color.White);
            spriteBatch.End();
            Game1.Instance.GraphicsDevice.SetRenderTarget(null);
        }

        /// <summary>
        /// True while a mini state (such as pause) has been up since the last played frame; that
        /// frame's input is then flagged as menu input.
        /// </summary>
        public bool WasJustInMenu
        {
            get { return wasJustInMenu; }
        }
    }
}
