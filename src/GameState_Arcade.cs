/*
 * Runs the arcade setup menu: a single shared instance builds four menu items (game mode,
 * difficulty, begin, back), turns keyboard, gamepad and mouse input into a selected index, and
 * acts on that index to toggle the mode, cycle the difficulty, start a run or leave. Choices are
 * written to static game state and to the save data, which also holds the timer and
 * replay-recording toggles flipped here with edge-detected key presses. The static start methods
 * limit characters and loadout for the new-game mode, optionally start recording, and launch the
 * first mission; BeginReplay rebuilds the players from a replay header and then starts the same
 * arcade path or endless mode. Drawing reads the same save data to show toggle states and the best
 * score and time for the current mode, player count and difficulty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    /// <summary>
    /// Menu state reached through GetInstance; other code uses its static members without an
    /// instance.
    /// </summary>
    public class GameState_Arcade : MIRIZOGameState
    {
        #region fields

        /// <summary>
        /// Shared instance, created on the first GetInstance call and reused after that.
        /// </summary>
        private static GameState_Arcade instance = null;

        /// <summary>
        /// Index into menuItemList. Only the ItemSelected setter changes it, and that setter keeps
        /// it between 0 and MaxMenuItems.
        /// </summary>
        private int itemSelected;
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();

        /// <summary>
        /// Cleared by Reset and by BeginArcadeMode so each run starts with it false; this file
        /// never sets it to true.
        /// </summary>
        public static bool PlayerUsedHeart = false;
        
        #endregion

        #region propeties

        /// <summary>
        /// Private, so GetInstance is the only way to get an instance.
        /// </summary>
        private GameState_Arcade()
            : base()
        {

        }

        public static GameState_Arcade GetInstance()
        {
            if (instance == null)
                instance = new GameState_Arcade();
            return instance;
        }

        /// <summary>
        /// Highest valid index rather than the count: with the four items built in loadContent it
        /// returns 3, and a null or empty list gives 0.
        /// </summary>
        int MaxMenuItems
        {
            get
            {
                if (this.menuItemList == null || this.menuItemList.Count <= 0)
                    return 0;
                return this.menuItemList.Count - 1;
            }
        }

        public int ItemSelected
        {
            get { return itemSelected; }
            // The sound check compares the raw value before clamping. For example, moveUp at index
            // 0 passes -1, which differs from 0, so the move sound plays and the index is then
            // clamped back to 0.
            set
            {
                if (this.itemSelected != value)
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

                this.itemSelected = value;
                
                if (this.itemSelected < 0)
                    this.itemSelected = 0;
                if (this.itemSelected > this.MaxMenuItems)
                    this.itemSelected = this.MaxMenuItems;
            }
        }

        #endregion

        #region methods

        #region update methods

        /// <summary>
        /// Item positions are given in a small coordinate space and multiplied by 4 to reach screen
        /// space. The console build moves the two option items left, from 145 to 130 before
        /// scaling.
        /// </summary>
        protected override void loadContent()
        {
            int x = 145;

            if(Game1.IsConsoleVersion)
                x = 130;

            // Clearing first stops a repeated load from adding a second set of items and shifting
            // the indexes that pressedOK relies on.
            menuItemList.Clear();
            // Item 0 is the mode option. Its two description lines name and describe each arcade
            // mode so both are shown, not only the current one.
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Arcade_GameMode_Label"),
                new Vector2(x, 80) * 4, false,
                GameState_Playing.GetFriendlyName( GameMode.ArcadeNewGame) + ": " + MIRIZOResource.GetString("Arcade_GameMode_Desc1"),
                GameState_Playing.GetFriendlyName(GameMode.ArcadeFreeStyle) + ": " + MIRIZOResource.GetString("Arcade_GameMode_Desc2"),
                null));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Difficulty_Label"),
                new Vector2(x, 80 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS) * 4, false,
                null,
                null,
                null));

            // Items 2 and 3 sit at a fixed x of 160 rather than the console-dependent x used for
            // the option items above.
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Begin_Label"), new Vector2(160, 115) * 4, true));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"), new Vector2(160, 115 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS) * 4, true));

            base.loadContent();
        }

        /// <summary>
        /// Every time the state is entered, this puts the menu back on the first item,
        /// re-initialises each item, resets the replay engine and clears the heart flag.
        /// </summary>
        public override void Reset()
        {
            this.ItemSelected = 0;

            foreach (var item in menuItemList)
            {
                item.Initialize(0);
            }
            MIRIZOReplayEngine.Reset(false, true); 
            PlayerUsedHeart = false;

            // Starts from the mode saved in the save data. The check below then overrides it to
            // freestyle when player one is not Wryn, Twyn or Rival, matching the characters
            // NewGame_RestrictCharacters accepts.
            GameState_Playing.GameMode = MIRIZOSaveGameEngine.CurrentData.PrefferedArcadeMode;
            if (!(Game1.Player is Player_Wryn) && !(Game1.Player is Player_Twyn) && !(Game1.Player is Player_Rival)) 
                GameState_Playing.GameMode = GameMode.ArcadeFreeStyle;

            base.Reset();
        }

        /// <summary>
        /// Keeps the shared menu background moving by updating it before the base update runs.
        /// </summary>
        protected override void backgroundUpdate(GameTime gameTime)
        {
            GameStateBackground.Update(gameTime);
            base.backgroundUpdate(gameTime);
        }

        /// <summary>
        /// A purist new-game mode is never kept on this menu: it is turned into freestyle each
        /// frame and the saved new-game preference is cleared.
        /// </summary>
        protected override void mainUpdate(GameTime gameTime)
        {
            if (GameState_Playing.GameMode == GameMode.ArcadeNewGame_Purist)
            {
                GameState_Playing.GameMode = GameMode.ArcadeFreeStyle;
                MIRIZOSaveGameEngine.CurrentData.PrefersArcadeNewGame = false;
            }

            // Each test needs the key or button down this frame and up in the previous one, so
            // holding Tab or X flips the timer setting only once.
            if( (Game1.Kbs.IsKeyDown(Keys.Tab) && Game1.Pkbs.IsKeyUp(Keys.Tab)) ||
                (MIRIZOInputEngine.gpsPlayerOne.IsButtonDown(Buttons.X) && MIRIZOInputEngine.pgpsPlayerOne.IsButtonUp(Buttons.X)) ||
                (MIRIZOInputEngine.gpsPlayerTwo.IsButtonDown(Buttons.X) && MIRIZOInputEngine.pgpsPlayerTwo.IsButtonUp(Buttons.X))
                )
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK"); 
                MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer = !MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer;
            }

            // The Q / Y replay-recording toggle uses the same edge detection and is only read when
            // the replay feature is enabled.
            if (Game1.REPLAY_FEATURE_ENABLED)
            {
                if ((Game1.Kbs.IsKeyDown(Keys.Q) && Game1.Pkbs.IsKeyUp(Keys.Q)) ||
                    (MIRIZOInputEngine.gpsPlayerOne.IsButtonDown(Buttons.Y) && MIRIZOInputEngine.pgpsPlayerOne.IsButtonUp(Buttons.Y)) ||
                    (MIRIZOInputEngine.gpsPlayerTwo.IsButtonDown(Buttons.Y) && MIRIZOInputEngine.pgpsPlayerTwo.IsButtonUp(Buttons.Y))
                    )
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                    MIRIZOSaveGameEngine.CurrentData.RecordReplays = !MIRIZOSaveGameEngine.CurrentData.RecordReplays;
                }
            }

            for (int i = 0; i < menuItemList.Count; i++)
            {
                menuItemList[i].Update();
            }

            // Mouse hover only counts in two bands of screen space: x from 320 to 960, and y from
            // 296 to 400 (options) or 424 to 536 (begin and back). Between 400 and 424 the
            // selection is left alone.
            if (Game1.CursorPosition_ScreenSpace.X > 320 && Game1.CursorPosition_ScreenSpace.X < 960 &&
                ((Game1.CursorPosition_ScreenSpace.Y > 296 && Game1.CursorPosition_ScreenSpace.Y < 400 ) ||
                (Game1.CursorPosition_ScreenSpace.Y > 424 && Game1.CursorPosition_ScreenSpace.Y < 536)))
            {
                // The y thresholds split the bands by row. For example, y 350 selects item 1, y
                // 450 selects item 2 and y 500 selects item 3; the 416 threshold falls in the gap,
                // so item 2 is only reached from the lower band.
                if (Game1.CursorPosition_ScreenSpace.Y > 488)
                    ItemSelected = 3;
                else if (Game1.CursorPosition_ScreenSpace.Y > 416)
                    ItemSelected = 2;
                else if (Game1.CursorPosition_ScreenSpace.Y > 336)
                    ItemSelected = 1;
                else
                    ItemSelected = 0;

                // Clicks are edge-detected like the keys and ignored during a state transition, so
                // one click cannot trigger pressedOK again while the screen is changing.
                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed
                    && !MIRIZOGameStateEngine.InTransition)
                    this.pressedOK();
            }
            // Set after the items have updated and after any mouse selection, so the highlight
            // follows the selection made this frame.
            menuItemList[this.ItemSelected].IsHighlighted = true;

            // A right-click works anywhere on screen, not only inside the hover bands, and acts as
            // back.
            if (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed
                 && !MIRIZOGameStateEngine.InTransition)
                this.pressedCancel();

            base.mainUpdate(gameTime);
        }

        /// <summary>
        /// Goes back to the main play menu; the same state change is made when Back is confirmed in
        /// pressedOK.
        /// </summary>
        protected override void pressedCancel()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back"); 

            MIRIZOGameStateEngine.ChangeGameState(GameState_MainPlay.GetInstance());
        }

        /// <summary>
        /// Moving past the first item is stopped by the clamp in the ItemSelected setter.
        /// </summary>
        protected override void moveUp()
        {
            ItemSelected--;
            base.moveUp();
        }

        /// <summary>
        /// Moving past the last item is stopped by the clamp in the ItemSelected setter.
        /// </summary>
        protected override void moveDown()
        {
            ItemSelected++;
            base.moveDown();
        }

        /// <summary>
        /// On item 0 there are only two modes, so left toggles them the same way OK does. On item 1
        /// it steps the difficulty down, and on items 2 and 3 it does nothing.
        /// </summary>
        protected override void moveLeft()
        {
            if (ItemSelected == 0)
            {
                pressedOK();
                return;
            }
            if (ItemSelected == 1)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

                // Steps down VeryHard to Hard to Normal to Easy. Easy, or any other value, wraps
                // to VeryHard.
                if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.VeryHard)
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Hard;
                else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Hard)
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Normal;
                else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Normal)
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Easy; 
                else
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.VeryHard;

                return;
            }
         }

        /// <summary>
        /// Right on the mode or difficulty item is the same as OK, which toggles the mode or steps
        /// the difficulty up; on begin and back it does nothing.
        /// </summary>
        protected override void moveRight()
        {
            if (ItemSelected <= 1)
            {
                pressedOK();
                return;
            }
        }

        protected override void pressedOK()
        {
            // The sound depends on the index: the two option items use the move sound, back (index
            // 3) uses the back sound, and begin uses the OK sound.
            if (ItemSelected <= 1)
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
            else if (ItemSelected >= 3)
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            else
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");

            switch (ItemSelected)
            {
                case 0:
                    // Only freestyle switches to new game. Every other mode, new game included,
                    // switches to freestyle, and the saved preference is updated to match.
                    if (GameState_Playing.GameMode == GameMode.ArcadeFreeStyle)
                    {
                        GameState_Playing.GameMode = GameMode.ArcadeNewGame;
                        MIRIZOSaveGameEngine.CurrentData.PrefersArcadeNewGame = true;
                    }
                    else
                    {
                        GameState_Playing.GameMode = GameMode.ArcadeFreeStyle;
                        MIRIZOSaveGameEngine.CurrentData.PrefersArcadeNewGame = false;
                    }
                    break;
                case 1:
                    // Steps up Easy to Normal to Hard to VeryHard. VeryHard, or any other value,
                    // wraps to Easy; this is the reverse of the cycle in moveLeft.
                    if(MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Easy)
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Normal;
                    else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Normal)
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Hard;
                    else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Hard)
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.VeryHard;
                    else
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Easy;

                    break;
                case 2:
                    // Starts the run straight from the static method, using the mode and
                    // difficulty chosen here.
                    BeginArcadeMode();

                    break;
                case 3:
                    MIRIZOGameStateEngine.ChangeGameState(GameState_MainPlay.GetInstance());
                    break;
            }
        }

        #endregion

        #region starting arcade mode and replays
        
        /// <summary>
        /// Static, so BeginReplay can start a run through the same path without a menu instance.
        /// </summary>
        public static void BeginArcadeMode()
        {
            PlayerUsedHeart = false;

            // The restrictions run before recording starts, so the header gets the player one and
            // player two values left after NewGame_RestrictCharacters may have replaced them. Both
            // restrictions return at once unless the mode is ArcadeNewGame.
            NewGame_RestrictCharacters();
            NewGame_RestrictLoadout();

            // Recording is skipped while a replay is being watched, so playing a replay back does
            // not record it again.
            if (Game1.REPLAY_FEATURE_ENABLED && 
                MIRIZOSaveGameEngine.CurrentData.RecordReplays &&
                MIRIZOReplayEngine.IsWatchingReplay == false)
            {
                // Only ArcadeFreeStyle is recorded as Freestyle; any other game mode goes into the
                // header as NewGame.
                MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderGameMode mode = MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderGameMode.NewGame;
                if (GameState_Playing.GameMode == GameMode.ArcadeFreeStyle)
                    mode = MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderGameMode.Freestyle;
                
                MIRIZOReplayEngine.StartRecording(mode, MIRIZODifficultyEngine.CurrentDifficulty, GameState_Playing.PlayerOne, GameState_Playing.PlayerTwo); 
            }
            // Passes null to the music player before the first mission starts.
            MIRIZOAudioEngine.PlayMusic(null);
            // The first mission is the same for both arcade modes and is entered through a fade
            // transition.
            GameState_Playing.GetInstance().BeginMission<Level_1_city_1>(Transition_Fade.GetInstance(null, 8));                       
        }

        /// <summary>
        /// Rebuilds the game setup from a replay byte array. If the header cannot be read, or
        /// player one's character is Unknown, playback is finished and the method returns without
        /// starting anything.
        /// </summary>
        public static void BeginReplay(byte[] replay)
        {
            //RESETTING PLAYERS BEFORE STARTING THE PLAYBACK
            GameState_Playing.PlayerOne = new Player_Wryn();
            GameState_Playing.PlayerTwo = null;
            MIRIZOInputEngine.UnregisterCoopPlayer();
            
            //INITIALISING PLAYBACK
            MIRIZOReplayEngine.ReplayHeaderData header = MIRIZOReplayEngine.StartPlayback(replay);

            if (header == null)
            {
                MIRIZOReplayEngine.FinishPlayback();
                return;
            }

            // Only a Freestyle header gives ArcadeFreeStyle. NewGame, Endless and any other value
            // give ArcadeNewGame.
            if (header.GetGameMode() == MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderGameMode.Freestyle)
                GameState_Playing.GameMode = GameMode.ArcadeFreeStyle;
            else
                GameState_Playing.GameMode = GameMode.ArcadeNewGame;

            MIRIZODifficultyEngine.CurrentDifficulty = header.GetDifficulty();

            GameState_Playing.PlayerOne = new Player_Wryn(); //reseting to default player so values are not null.
            GameState_Playing.PlayerTwo = null;

            //PARSING DATA IN REPLAY FILE
            if (header.GetCharacter_PlayerOne() == MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Unknown)
            {
                MIRIZOReplayEngine.FinishPlayback();
                return;
            }
            // Wryn has no case of its own and is produced by the default branch, as is any
            // character value not listed.
            switch (header.GetCharacter_PlayerOne())
            {
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Twyn:
                    GameState_Playing.PlayerOne = new Player_Twyn();
                    break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Rival:
                    GameState_Playing.PlayerOne = new Player_Rival();
                    break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.ClawedGirl:
                    GameState_Playing.PlayerOne = new Player_ClawedGirl();
                    break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.White:
                    GameState_Playing.PlayerOne = new Player_White();
                    break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Valentine:
                    GameState_Playing.PlayerOne = new Player_Valentine();
                    break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Plucky:
                    GameState_Playing.PlayerOne = new Player_Plucky();
                    break;

                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Plucky_P2:
                    GameState_Playing.PlayerOne = new Player_Plucky_P2();
                    break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Valentine_P2:
                    GameState_Playing.PlayerOne = new Player_Valentine_P2();
                    break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.White_P2:
                    GameState_Playing.PlayerOne = new Player_White_P2();
                    break;
                case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.ClawedGirl_P2:
                    GameState_Playing.PlayerOne = new Player_ClawedGirl_P2();
                    break;

                default:
                    GameState_Playing.PlayerOne = new Player_Wryn();
                    break;
            }

            // When player two is Unknown the replay is single-player, and PlayerTwo stays null
            // from the reset above.
            if (header.GetCharacter_PlayerTwo() != MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Unknown)
                switch (header.GetCharacter_PlayerTwo())
                {
                    case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Twyn:
                        GameState_Playing.PlayerTwo = new Player_Twyn();
                        break;
                    case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Rival:
                        GameState_Playing.PlayerTwo = new Player_Rival();
                        break;
                    case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.ClawedGirl:
                        GameState_Playing.PlayerTwo = new Player_ClawedGirl();
                        break;
                    case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.White:
                        GameState_Playing.PlayerTwo = new Player_White();
                        break;
                    case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Valentine:
                        GameState_Playing.PlayerTwo = new Player_Valentine();
                        break;
                    case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Plucky:
                        GameState_Playing.PlayerTwo = new Player_Plucky();
                        break;
                    case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Plucky_P2:
                        GameState_Playing.PlayerTwo = new Player_Plucky_P2();
                        break;
                    case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.Valentine_P2:
                        GameState_Playing.PlayerTwo = new Player_Valentine_P2();
                        break;
                    case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.White_P2:
                        GameState_Playing.PlayerTwo = new Player_White_P2();
                        break;
                    case MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderCharacter.ClawedGirl_P2:
                        GameState_Playing.PlayerTwo = new Player_ClawedGirl_P2();
                        break;

                    default:
                        GameState_Playing.PlayerTwo = new Player_Wryn();
                        break;
                }

            //STARTING GAME
            if (header.EndlessSeed >= 0 &&
                (header.GetGameMode() == MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderGameMode.Endless ||
                header.GetGameMode() == MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderGameMode.EndlessDaily)
                )
            {
                bool daily = false;
                if (header.GetGameMode() == MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderGameMode.EndlessDaily)
                    daily = true;
                
                GameState_Endless.BeginEndlessMode(header.EndlessSeed, daily);
            }
            else
            {
                // Non-endless replays go through the normal start path, so the new-game character
                // and loadout limits apply to them as well.
                BeginArcadeMode();
            }
        }

        /// <summary>
        /// In new-game mode only Wryn, Twyn and Rival are allowed. It checks Game1.Player and
        /// Game1.PlayerTwo but writes GameState_Playing.PlayerOne and PlayerTwo. For example, in
        /// co-op with Twyn and a ClawedGirl, player one is replaced with Wryn as well, even though
        /// Twyn was allowed.
        /// </summary>
        public static void NewGame_RestrictCharacters()
        {
            if (GameState_Playing.GameMode != GameMode.ArcadeNewGame)
                return;

            if ((!(Game1.Player is Player_Wryn) && !(Game1.Player is Player_Twyn) && !(Game1.Player is Player_Rival)) ||
               (Game1.IsCoop && (!(Game1.PlayerTwo is Player_Wryn) && !(Game1.PlayerTwo is Player_Twyn) && !(Game1.PlayerTwo is Player_Rival))))
            {
                GameState_Playing.PlayerOne = new Player_Wryn();
                if (Game1.IsCoop)
                {                    
                    // In co-op, player two becomes Rival once IsGameCleared(Easy, true) is true,
                    // and Twyn otherwise.
                    if (MIRIZOSaveGameEngine.CurrentData.IsGameCleared(DifficultyLevel.Easy, true))
                        GameState_Playing.PlayerTwo = new Player_Rival();
                    else
                        GameState_Playing.PlayerTwo = new Player_Twyn();
                }
            }
        }

        /// <summary>
        /// For new game only: if any held weapon is not Katana, Pistols or Unknown, the whole
        /// loadout is reassigned with AssignHeldWeapons(null, 0) and the scan stops. The dodge is
        /// also forced to Classic.
        /// </summary>
        public static void NewGame_RestrictLoadout()
        {
            if (GameState_Playing.GameMode != GameMode.ArcadeNewGame)
                return;

            foreach (var item in Game1.Player.WeaponEngine.HeldWeaponList)
            {
                if (item != PlayerWeaponType.Katana &&
                    item != PlayerWeaponType.Pistols &&
                    item != PlayerWeaponType.Unknown)
                {
                    Game1.Player.WeaponEngine.AssignHeldWeapons(null, 0);
                    break;
                }
            }

            // Player two is only checked in co-op, the case in which Game1.PlayerTwo is read here.
            if (Game1.IsCoop)
            {
                foreach (var item in Game1.PlayerTwo.WeaponEngine.HeldWeaponList)
                {
                    if (item != PlayerWeaponType.Katana &&
                        item != PlayerWeaponType.Pistols &&
                        item != PlayerWeaponType.Unknown)
                    {
                        Game1.PlayerTwo.WeaponEngine.AssignHeldWeapons(null, 0);
                        break;
                    }
                }
            }


            // SetDodge is only called when the current dodge is not already Classic.
            if (!(Game1.Player.DodgeEngine.CurrentDodge is Dodge_Classic))
                Game1.Player.DodgeEngine.SetDodge(PlayerDodgeType.Classic);

            if (Game1.IsCoop &&
                !(Game1.PlayerTwo.DodgeEngine.CurrentDodge is Dodge_Classic))
                Game1.PlayerTwo.DodgeEngine.SetDodge(PlayerDodgeType.Classic);
        }

        #endregion

        #region draw methods

        /// <summary>
        /// Everything is drawn in one batch that uses the resolution transform and point sampling,
        /// so the 4x-scaled sprites keep hard pixel edges.
        /// </summary>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

                GameStateBackground.Draw(spriteBatch);

                // Title sprite: a 168 by 32 cell whose origin is its centre (84, 16), drawn at
                // scale 4 around x 640.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture,
                    new Vector2(160, 30) * 4,
                    new Rectangle(0, 278, 168, 32),
                    Color.White, 0,
                    new Vector2(84, 16),
                    4, SpriteEffects.None, 0);


                string onOffText = MIRIZOResource.GetString("General_Off_Label");
                if (MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer)
                    onOffText = MIRIZOResource.GetString("General_On_Label");

                string text = MIRIZOResource.GetString("Arcade_Timer_Label") + " " + onOffText;

                // With replays on, the timer label ends at x 600 and the replay label starts at x
                // 732 after its Q/Y icon. The Tab/X icon is placed the label's width plus 76 to
                // the left of the right edge, so it sits before the text.
                if (Game1.REPLAY_FEATURE_ENABLED)
                {
                    MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch,
                       new Vector2(150, 62) * 4,
                       text,
                       MIRIZOMenuItem.GetColourBG(MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer),
                       MIRIZOMenuItem.GetColourFG(MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer));

                    Vector2 tabPosition = new Vector2(150, 52) * 4;
                    tabPosition -= new Vector2(MIRIZOResource.FontMenuItems.MeasureString(text).X + 76, 0);
                    MIRIZOMenuItem.DrawTabOrX(spriteBatch, tabPosition, false);

                    MIRIZOMenuItem.DrawQOrY(spriteBatch, new Vector2(174, 52) * 4, false);

                    string onOffText2 = MIRIZOResource.GetString("General_Off_Label");
                    if (MIRIZOSaveGameEngine.CurrentData.RecordReplays)
                        onOffText2 = MIRIZOResource.GetString("General_On_Label");

                    MIRIZOMenuItem.DrawTextWithBorder(
                        spriteBatch,
                        new Vector2(183, 44) * 4,
                        MIRIZOResource.GetString("Arcade_Replays_Label") + " " + onOffText2,
                        MIRIZOMenuItem.GetColourBG(MIRIZOSaveGameEngine.CurrentData.RecordReplays),
                        MIRIZOMenuItem.GetColourFG(MIRIZOSaveGameEngine.CurrentData.RecordReplays)
                        );
                }
                else
                {
                    // Without replays, the timer label is centred at x 640, so the icon is moved
                    // half the text width plus 76 to the left of the centre.
                    MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch,
                       new Vector2(160, 53) * 4,
                       text,
                       MIRIZOMenuItem.GetColourBG(MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer),
                       MIRIZOMenuItem.GetColourFG(MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer));  

                    Vector2 tabPosition = new Vector2(160, 52) * 4;
                    tabPosition -= new Vector2(MIRIZOResource.FontMenuItems.MeasureString(text).X/2 + 76, 0);
                    MIRIZOMenuItem.DrawTabOrX(spriteBatch, tabPosition, false);
                }

                foreach (MIRIZOMenuItem item in menuItemList)
                {
                    item.Draw(spriteBatch);
                }

                // These x values sit to the right of the option labels and line up with the label
                // x used in loadContent for each build.
                int x = 201;
                if (Game1.IsConsoleVersion)
                    x = 211;

                // The selectors show the current mode and difficulty names and take their
                // highlight from the matching menu item.
                MIRIZOMenuItem.DrawSmallTextSelector(spriteBatch, new Vector2(x, 79) * 4, menuItemList[0].IsHighlighted, GameState_Playing.GetFriendlyName(GameState_Playing.GameMode));
                MIRIZOMenuItem.DrawSmallTextSelector(spriteBatch, new Vector2(x, 93) * 4, menuItemList[1].IsHighlighted, MIRIZODifficultyEngine.GetFriendlyName(MIRIZODifficultyEngine.CurrentDifficulty));


                // The record tooltip is hidden on the mode item (index 0) and shown for
                // difficulty, begin and back.
                if (ItemSelected > 0 && ItemSelected <= 3)
                {
                    string players = string.Empty;
                    if (Game1.IsCoop)
                        players = MIRIZOResource.GetString("GameMode_Coop_Label");

                    string highScoreText = MIRIZOResource.GetString("Arcade_NoScore_Desc");
                    // The difficulty value, cast to int, indexes the record array. A stored value
                    // of 0 or less is shown as no score, and the same rule applies to the time
                    // below.
                    if (GetScoreArray()[(int)MIRIZODifficultyEngine.CurrentDifficulty] > 0)
                        highScoreText = GetScoreArray()[(int)MIRIZODifficultyEngine.CurrentDifficulty].ToString();

                    string fastestTimeText = MIRIZOResource.GetString("Arcade_NoScore_Desc");
                    if (GetTimeArray()[(int)MIRIZODifficultyEngine.CurrentDifficulty] > 0)
                        fastestTimeText = MIRIZOUtility.ConvertMillisecondsToTime(GetTimeArray()[(int)MIRIZODifficultyEngine.CurrentDifficulty]);

                    // In single-player the players text is empty, so the first tooltip line starts
                    // with a space.
                    MIRIZOMenuItem.DrawToolTip(spriteBatch,
                        players + " " + GameState_Playing.GetFriendlyName(GameState_Playing.GameMode) + " " + MIRIZODifficultyEngine.GetFriendlyName(MIRIZODifficultyEngine.CurrentDifficulty),
                        MIRIZOResource.GetString("General_BestScore_Label") + ": " + highScoreText + "                " + MIRIZOResource.GetString("General_BestTime_Label") + ": " + fastestTimeText);
                }

                DrawOkayAndBack(spriteBatch);
            spriteBatch.End();

        }

        /// <summary>
        /// Picks one of four save-data arrays from the mode and the co-op flag. Any mode other than
        /// ArcadeNewGame uses the freestyle arrays.
        /// </summary>
        public static int[] GetScoreArray()
        {
            if (GameState_Playing.GameMode == GameMode.ArcadeNewGame)
            {
                if (Game1.IsCoop)
                    return MIRIZOSaveGameEngine.CurrentData.ArcadeRecords_Coop_NewGame_Score;
                else
                    return MIRIZOSaveGameEngine.CurrentData.ArcadeRecords_NewGame_Score;
            }
            else
            {
                if (Game1.IsCoop)
                    return MIRIZOSaveGameEngine.CurrentData.ArcadeRecords_Coop_Freestyle_Score;
                else
                    return MIRIZOSaveGameEngine.CurrentData.ArcadeRecords_Freestyle_Score;
            }
        }

        /// <summary>
        /// Uses the same mode and co-op choice as GetScoreArray, but for best times in
        /// milliseconds.
        /// </summary>
        public static int[] GetTimeArray()
        {
            if (GameState_Playing.GameMode == GameMode.ArcadeNewGame)
            {
                if (Game1.IsCoop)
                    return MIRIZOSaveGameEngine.CurrentData.ArcadeRecords_Coop_NewGame_Time;
                else
                    return MIRIZOSaveGameEngine.CurrentData.ArcadeRecords_NewGame_Time;
            }
            else
            {
                if (Game1.IsCoop)
                    return MIRIZOSaveGameEngine.CurrentData.ArcadeRecords_Coop_Freestyle_Time;
                else
                    return MIRIZOSaveGameEngine.CurrentData.ArcadeRecords_Freestyle_Time;
            }
        }
        #endregion

        #region GRAPHICS VERSION
        /// <summary>
        /// The anchor moves further left, from 122 to 78 before scaling, when the replay feature is
        /// enabled, leaving space for the replay sprites.
        /// </summary>
        Vector2 timerTextPosition
        {
            get
            {
                if (Game1.REPLAY_FEATURE_ENABLED)
                    return new Vector2(78, 52) * 4;
                else
                    return new Vector2(122, 52) * 4;
                
                
            }
        }

        /// <summary>
        /// The timer setting chooses the sprite cells: when it is on, offsetX 1 moves the 38-wide
        /// label cell from x 436 to 474 and moves the 22-wide cell down one 12-pixel row, from y
        /// 476 to 488.
        /// </summary>
        private void drawTimerText(SpriteBatch spriteBatch)
        {
            int offsetX = 0;
            if (MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer)
                offsetX = 1;

            // The origin is half the cell size, so the sprite is centred on its position, here 36
            // * 4 to the right of the anchor.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
                this.timerTextPosition + new Vector2(36, 0) * 4,
                new Rectangle(436 + offsetX * 38, 500, 38, 12),
                Color.White, 0, new Vector2(19, 6), 4, SpriteEffects.None, 0);

            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
                this.timerTextPosition + new Vector2(64, 0) * 4,
                new Rectangle(490, 476 + offsetX * 12, 22, 12),
                Color.White, 0, new Vector2(11, 6), 4, SpriteEffects.None, 0);

        }

        /// <summary>
        /// Same switch on the replay setting: offsetX 1 moves both the 46-wide and the 22-wide
        /// cells down one 12-pixel row, and their positions are fixed rather than based on
        /// timerTextPosition.
        /// </summary>
        private void drawReplaysText(SpriteBatch spriteBatch)
        {
            int offsetX = 0;
            if (MIRIZOSaveGameEngine.CurrentData.RecordReplays)
                offsetX = 1;

            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
                new Vector2(205, 52) * 4,
                new Rectangle(444, 476 + offsetX * 12, 46, 12),
                Color.White, 0, new Vector2(23, 6), 4, SpriteEffects.None, 0);

            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
                new Vector2(237, 52) * 4,
                new Rectangle(490, 476 + offsetX * 12, 22, 12),
                Color.White, 0, new Vector2(11, 6), 4, SpriteEffects.None, 0);

        }
        #endregion
        #endregion
    }
}
