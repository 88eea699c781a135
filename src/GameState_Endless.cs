/*
 * Runs the endless-mode menu screen, where the player starts a daily run, changes difficulty,
 * begins a normal run or goes back. Reset reads the daily availability and today's daily seed,
 * then builds a row of icons that preview today's modifiers. Each frame, mainUpdate maps keyboard,
 * gamepad and mouse input onto the selected item, and pressedOK acts on it. Both run buttons go
 * through the static BeginEndlessMode, which applies difficulty, characters and mutators, may
 * start replay recording, and then switches to the generation state. mainDraw draws the title,
 * menu items, the daily icons or countdown, and a tooltip for the selected item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Bleed_II.EndlessMode;


namespace Bleed_II
{
    /// <summary>
    /// There is a single shared instance, so menu selection, the countdown timer and the cached
    /// daily modifiers carry over between visits until Reset runs again.
    /// </summary>
    public class GameState_Endless : MIRIZOGameState
    {

#region Instance Singleton
        /// <summary>
        /// Created on the first call to GetInstance; the private constructor stops any other code
        /// from making a second instance.
        /// </summary>
        private static GameState_Endless instance;
        private GameState_Endless() : base() { }
        /// <summary>
        /// Creates the instance lazily on the first call and returns that same object on every
        /// later call.
        /// </summary>
        public static GameState_Endless GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_Endless();
            }
            return instance;
        }
#endregion



    #region Menu Stuff
        /// <summary>
        /// Holds exactly four items once loadContent has run, indexed 0 daily, 1 difficulty, 2
        /// begin, 3 back; the switch statements, cursor bands and clamping below all rely on that
        /// order.
        /// </summary>
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();
        /// <summary>
        /// Icons for today's daily modifiers, rebuilt by rebuildDailyModifierList and drawn left to
        /// right in the order they were added.
        /// </summary>
        private List<DailyModifierVisual> visualModifierList = new List<DailyModifierVisual>();
        /// <summary>
        /// Backing field for ItemSelected; write through the property so the value is clamped and
        /// the move sound plays.
        /// </summary>
        private int itemSelected;
        /// <summary>
        /// Today's daily modifiers, kept so the daily tooltip can describe them; Reset sets it to
        /// null first, and the tooltip is skipped while it is null.
        /// </summary>
        private MIRIZOEndlessModeEngine.DailyModifiers modifiersCopy;
    #endregion



    #region Setup/Core

        /// <summary>
        /// Highest valid index rather than a count: four items give 3, and an empty or null list
        /// gives 0 so clamping never goes negative.
        /// </summary>
        private int MaxMenuItems
        {
            get
            {
                if (menuItemList != null && menuItemList.Count > 0)
                    return menuItemList.Count - 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Every assignment is forced into the range that can be selected, so callers can simply
        /// add or subtract one.
        /// </summary>
        public int ItemSelected
        {
            get { return itemSelected; }
            // Clamps in order: below 0 goes to 0, then to 1 when daily runs are off so the hidden
            // daily item can't be chosen, then above the top goes to MaxMenuItems. Example: with
            // dailies off, setting -1 gives 0 and then 1; setting 5 gives 3.
            set
            {
                // The sound is tested against the raw value before clamping, so pressing up on the
                // top item still plays the move sound even though the index ends up the same.
                if (itemSelected != value)
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

                itemSelected = value;
                if (itemSelected < 0)
                    itemSelected = 0;
                if ((!MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED) && itemSelected < 1)
                    itemSelected = 1;
                if (itemSelected > MaxMenuItems)
                    itemSelected = MaxMenuItems;
            }
        }

        /// <summary>
        /// Builds the four items in the fixed order the rest of the class indexes by; positions are
        /// given on a 320-wide layout and multiplied by 4, so x 160 becomes the 640 centre that the
        /// icon row and countdown also use.
        /// </summary>
        protected override void loadContent()
        {
            // The difficulty label sits further left on console, 135 instead of 145, which is 540
            // instead of 580 pixels after scaling.
            int label_x = 145;
            if (Game1.IsConsoleVersion)
                label_x = 135;

            // Begin and Back start at y 117 on console and 123 on PC; Back is one
            // SPACE_BETWEEN_ITEMS below Begin.
            int start_y = 117;
            if (!Game1.IsConsoleVersion)
                start_y = 123;
            // The difficulty row normally sits one spacing above start_y + 1; with dailies off it
            // is based on 97 instead, so it moves up into the space the hidden daily item would
            // use.
            int first_y = start_y + 1;
            if (!MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED)
                first_y = 97;

            // Cleared first so that loading content again replaces the items instead of adding a
            // second set.
            menuItemList.Clear();
            // The trailing numbers match the indices that ItemSelected, pressedOK and the cursor
            // bands use.
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Endless_DailyRun_Label"), (new Vector2(160, 110 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * -2))) * 4, true, null));   // 0
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Difficulty_Label"), (new Vector2(label_x, first_y + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * -1))) * 4, false, null));       // 1
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Begin_Label"), (new Vector2(160, start_y + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 0))) * 4, true, null));                                     // 2
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"), (new Vector2(160, start_y + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 1))) * 4, true, null));                                      // 3

            base.loadContent();
        }

        /// <summary>
        /// Runs each time the screen is entered: selects the top item, resets the items and
        /// replays, refreshes daily data, and previews today's daily.
        /// </summary>
        public override void Reset()
        {
            // With dailies off, the setter turns this 0 into 1. Because the setter plays a sound
            // whenever the value changes, entering with another item selected plays the move
            // sound.
            this.ItemSelected = 0;

            foreach (MIRIZOMenuItem item in menuItemList)
                item.Initialize();

            // Clears any replay state left from the last run before a new run might start
            // recording.
            MIRIZOReplayEngine.Reset(false);

            this.dailyFakeTimer = 0;
            // The server time is refreshed before the availability check and before today's seed
            // is read below, so both come after the update.
            MIRIZOEndlessModeEngine.UpdateServerTime();
            MIRIZOEndlessModeEngine.CheckDailyAvailability();

            // Cleared before the rebuild so the tooltip can't show modifiers from an earlier day
            // while the new ones are loaded.
            modifiersCopy = null;
            // Prepares the engine with today's seed as a non-daily run, then decodes that seed so
            // the icon row shows what today's daily will use.
            MIRIZOEndlessModeEngine.Reset(MIRIZOEndlessModeEngine.Daily_TodaysSeed, false);
            rebuildDailyModifierList(MIRIZOEndlessModeEngine.GetDailyModifiers_FromSeed(MIRIZOEndlessModeEngine.Daily_TodaysSeed));

            base.Reset();
        }
        /// <summary>
        /// Milliseconds passed since the daily countdown was last synced with the server. It is
        /// subtracted from the server's remaining seconds so the countdown ticks down without
        /// asking the server every frame, and it goes back to 0 whenever the server time is
        /// refreshed.
        /// </summary>
        int dailyFakeTimer = 0;

    #endregion



    #region Update/Input

        /// <summary>
        /// Runs alongside the main update, so the background keeps moving and the countdown keeps
        /// advancing.
        /// </summary>
        protected override void backgroundUpdate(GameTime gameTime)
        {
            GameStateBackground.Update(gameTime);
            // Adds the Milliseconds part of the frame's elapsed time; mainDraw divides the total
            // by 1000 to get whole seconds.
            dailyFakeTimer += gameTime.ElapsedGameTime.Milliseconds;
            base.backgroundUpdate(gameTime);
        }

        /// <summary>
        /// Handles shortcut keys, mouse hover and clicks; keyboard and gamepad moves and confirms
        /// reach moveUp, pressedOK and the rest through the base update.
        /// </summary>
        protected override void mainUpdate(GameTime gameTime)
        {
            // Set every frame so the streak tooltip, which names GameState_Playing.GameMode, shows
            // endless mode while this menu is open.
            GameState_Playing.GameMode = GameMode.Endless;

            // Each test fires only on the frame the key or button goes down (down now, up last
            // frame), so holding Tab or X opens the seed entry once.
            if ((Game1.Kbs.IsKeyDown(Keys.Tab) && Game1.Pkbs.IsKeyUp(Keys.Tab))
                || (MIRIZOInputEngine.gpsPlayerOne.IsButtonDown(Buttons.X) && MIRIZOInputEngine.pgpsPlayerOne.IsButtonUp(Buttons.X))
                || (MIRIZOInputEngine.gpsPlayerTwo.IsButtonDown(Buttons.X) && MIRIZOInputEngine.pgpsPlayerTwo.IsButtonUp(Buttons.X)))
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                // Opens the seed entry mini-state on top of this menu.
                SetMiniState(MiniGameState_EndlessSeed.GetInstance());
            }

            // The replay toggle exists only on PC with daily runs on, which is also the only
            // layout where mainDraw shows the Q or Y hint and the On/Off label.
            if(!Game1.IsConsoleVersion && MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED)
                if ((Game1.Kbs.IsKeyDown(Keys.Q) && Game1.Pkbs.IsKeyUp(Keys.Q))
                    || (MIRIZOInputEngine.gpsPlayerOne.IsButtonDown(Buttons.Y) && MIRIZOInputEngine.pgpsPlayerOne.IsButtonUp(Buttons.Y))
                    || (MIRIZOInputEngine.gpsPlayerTwo.IsButtonDown(Buttons.Y) && MIRIZOInputEngine.pgpsPlayerTwo.IsButtonUp(Buttons.Y)))
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                    // Flips the saved preference; BeginEndlessMode reads it later to decide
                    // whether to record.
                    MIRIZOSaveGameEngine.CurrentData.RecordReplays = !MIRIZOSaveGameEngine.CurrentData.RecordReplays;
                }

            // The two branches differ only in their cursor bands, because turning dailies off
            // hides the daily item and moves the difficulty row up.
            if (MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED)
            {
                for (int i = 0; i < menuItemList.Count; i++)
                {
                    menuItemList[i].Update();
                }
                // Hover works only inside x 320 to 960 and y 208 to 584, both ends excluded. The y
                // bands are tested from the bottom up: above 516 is Back, above 456 Begin, above
                // 360 Difficulty, and the rest is Daily. Example: y 400 selects Difficulty.
                if (Game1.CursorPosition_ScreenSpace.X > 320 && Game1.CursorPosition_ScreenSpace.X < 960)
                {
                    if (Game1.CursorPosition_ScreenSpace.Y > 208 && Game1.CursorPosition_ScreenSpace.Y < 584)
                    {
                        if (Game1.CursorPosition_ScreenSpace.Y > 516)
                            ItemSelected = 3;                                                                                                    // BACK
                        else if (Game1.CursorPosition_ScreenSpace.Y > 456)
                            ItemSelected = 2;                                                                                                    // BEGIN
                        else if (Game1.CursorPosition_ScreenSpace.Y > 360)
                            ItemSelected = 1;                                                                                                    // DIFF
                        else
                            ItemSelected = 0;                                                                                                    // DAILY

                        // A left click, on the frame the button goes down, activates whichever
                        // item the cursor is over through pressedOK, not only Begin, and is
                        // ignored during a state transition.
                        if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed
                            && !MIRIZOGameStateEngine.InTransition)                                                                                // Pressed BEGIN
                            pressedOK();
                    }
                }
            }
            else
            {
                for (int i = 0; i < menuItemList.Count; i++)
                {
                    menuItemList[i].Update();
                }
                if (Game1.CursorPosition_ScreenSpace.X > 320 && Game1.CursorPosition_ScreenSpace.X < 960)
                {
                    // With dailies off, hover works in two bands only, y 296 to 368 and 424 to
                    // 560, which skips the gap left by the moved rows. Above 492 is Back, above
                    // 400 Begin, otherwise Difficulty. Examples: y 300 gives Difficulty, 450
                    // Begin, 500 Back.
                    if ((Game1.CursorPosition_ScreenSpace.Y > 296 && Game1.CursorPosition_ScreenSpace.Y < 368) || (Game1.CursorPosition_ScreenSpace.Y > 424 && Game1.CursorPosition_ScreenSpace.Y < 560))
                    {
                        if (Game1.CursorPosition_ScreenSpace.Y > 492)
                            ItemSelected = 3;                                                                                                    // BACK
                        else if (Game1.CursorPosition_ScreenSpace.Y > 400)
                            ItemSelected = 2;                                                                                                    // BEGIN
                        else
                            ItemSelected = 1;                                                                                                    // DIFF

                        if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed
                            && !MIRIZOGameStateEngine.InTransition)                                                                                // Pressed BEGIN
                            pressedOK();
                    }
                }
            }
            // Set after the update loop, so the selected item is highlighted whatever the item
            // updates did earlier in the frame.
            menuItemList[this.ItemSelected].IsHighlighted = true;

            // A right click backs out to the main play menu from anywhere on the screen, not just
            // over the Back item.
            if (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed
                && !MIRIZOGameStateEngine.InTransition)                                                                                            // Pressed BACK
                pressedCancel();

            base.mainUpdate(gameTime);
        }

        /// <summary>
        /// Starts a run and leaves this menu. With the default seed of -1 and isDaily false it
        /// starts a normal run; with a daily it also applies the daily's difficulty, characters,
        /// loadout and mutator before recording and the state change, so a replay header records
        /// the final setup.
        /// </summary>
        public static void BeginEndlessMode(int endlessSeed = -1, bool isDaily = false)
        {
            // Set here as well as in mainUpdate, because the seed entry mini-state may call this
            // directly.
            GameState_Playing.GameMode = GameMode.Endless;
            // Reset comes first so the mutators activated below are applied to the fresh run.
            MIRIZOEndlessModeEngine.Reset(endlessSeed, isDaily);

            // Non-daily runs keep the difficulty chosen on this menu and the players already set
            // on GameState_Playing.
            if (isDaily)
            {
                MIRIZOEndlessModeEngine.DailyModifiers modifiers = MIRIZOEndlessModeEngine.GetDailyModifiers_FromSeed(endlessSeed);
                // The daily difficulty overrides the menu choice; an unmatched value leaves the
                // current difficulty as it is.
                switch (modifiers.Difficulty)
                {
                    case MIRIZOEndlessModeEngine.DailyDifficulty.Easy: MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Easy; break;
                    case MIRIZOEndlessModeEngine.DailyDifficulty.Normal: MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Normal; break;
                    case MIRIZOEndlessModeEngine.DailyDifficulty.Hard: MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Hard; break;
                    case MIRIZOEndlessModeEngine.DailyDifficulty.VeryHard: MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.VeryHard; break;
                    // TooHard uses VeryHard as its base level and also activates a dedicated
                    // mutator on the engine.
                    case MIRIZOEndlessModeEngine.DailyDifficulty.TooHard:
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.VeryHard;
                        MIRIZOEndlessModeEngine.ActivateMutator_TooHard();
                        break;
                }

                // Creates a new player one of the character the daily names; a value that matches
                // no case, such as None, keeps whatever player one already existed.
                switch (modifiers.PlayerOne)
                {
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Wryn: GameState_Playing.PlayerOne = new Player_Wryn(); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Twyn: GameState_Playing.PlayerOne = new Player_Twyn(); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Rival: GameState_Playing.PlayerOne = new Player_Rival(); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl: GameState_Playing.PlayerOne = new Player_ClawedGirl(); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl_P2: GameState_Playing.PlayerOne = new Player_ClawedGirl_P2(); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White: GameState_Playing.PlayerOne = new Player_White(); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White_P2: GameState_Playing.PlayerOne = new Player_White_P2(); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine: GameState_Playing.PlayerOne = new Player_Valentine(); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine_P2: GameState_Playing.PlayerOne = new Player_Valentine_P2(); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky: GameState_Playing.PlayerOne = new Player_Plucky(); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky_P2: GameState_Playing.PlayerOne = new Player_Plucky_P2(); break;
                }
                // Player two is only replaced in co-op, so a single-player daily never creates a
                // second player.
                if (Game1.IsCoop)
                {
                    switch (modifiers.PlayerTwo)
                    {
                        case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Wryn: GameState_Playing.PlayerTwo = new Player_Wryn(); break;
                        case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Twyn: GameState_Playing.PlayerTwo = new Player_Twyn(); break;
                        case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Rival: GameState_Playing.PlayerTwo = new Player_Rival(); break;
                        case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl: GameState_Playing.PlayerTwo = new Player_ClawedGirl(); break;
                        case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl_P2: GameState_Playing.PlayerTwo = new Player_ClawedGirl_P2(); break;
                        case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White: GameState_Playing.PlayerTwo = new Player_White(); break;
                        case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White_P2: GameState_Playing.PlayerTwo = new Player_White_P2(); break;
                        case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine: GameState_Playing.PlayerTwo = new Player_Valentine(); break;
                        case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine_P2: GameState_Playing.PlayerTwo = new Player_Valentine_P2(); break;
                        case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky: GameState_Playing.PlayerTwo = new Player_Plucky(); break;
                        case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky_P2: GameState_Playing.PlayerTwo = new Player_Plucky_P2(); break;
                    }
                }

                // A weapon or dodge below 0 means the daily does not fix a loadout; only when both
                // are non-negative are the players replaced with limited variants that take the
                // given weapon and dodge. This replaces the character objects created above.
                if ((int)modifiers.WeaponType >= 0 && (int)modifiers.DodgeType >= 0)
                {
                    // NonRandom Mod
                    if (modifiers.PlayerOne == MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Rival)
                    {
                        // The limited variant is Rival only for Rival, and every other player-one
                        // character becomes the Wryn-based limited player. Example: Twyn becomes
                        // Player_WrynLimited.
                        GameState_Playing.PlayerOne = new Player_RivalLimited();
                        ((Player_RivalLimited)GameState_Playing.PlayerOne).SetWeapons((PlayerWeaponType)(int)modifiers.WeaponType);
                        ((Player_RivalLimited)GameState_Playing.PlayerOne).SetDodge((PlayerDodgeType)(int)modifiers.DodgeType);
                    }
                    else
                    {
                        GameState_Playing.PlayerOne = new Player_WrynLimited();
                        ((Player_WrynLimited)GameState_Playing.PlayerOne).SetWeapons((PlayerWeaponType)(int)modifiers.WeaponType);
                        ((Player_WrynLimited)GameState_Playing.PlayerOne).SetDodge((PlayerDodgeType)(int)modifiers.DodgeType);
                    }

                    if (Game1.IsCoop)
                    {
                        // The test is the other way round here: only Wryn gives the Wryn-based
                        // variant, and every other player-two character becomes the Rival-based
                        // limited player.
                        if (modifiers.PlayerTwo == MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Wryn)
                        {
                            GameState_Playing.PlayerTwo = new Player_WrynLimited();
                            ((Player_WrynLimited)GameState_Playing.PlayerTwo).SetWeapons((PlayerWeaponType)(int)modifiers.WeaponType);
                            ((Player_WrynLimited)GameState_Playing.PlayerTwo).SetDodge((PlayerDodgeType)(int)modifiers.DodgeType);
                        }
                        else
                        {
                            GameState_Playing.PlayerTwo = new Player_RivalLimited();
                            ((Player_RivalLimited)GameState_Playing.PlayerTwo).SetWeapons((PlayerWeaponType)(int)modifiers.WeaponType);
                            ((Player_RivalLimited)GameState_Playing.PlayerTwo).SetDodge((PlayerDodgeType)(int)modifiers.DodgeType);
                        }
                    }
                }

                // Activates at most one mutator; any value not listed, including None, adds
                // nothing.
                switch (modifiers.Mutator)
                {
                    case MIRIZOEndlessModeEngine.DailyMutator.Weightless: MIRIZOEndlessModeEngine.ActivateMutator_Weightless(); break;
                    case MIRIZOEndlessModeEngine.DailyMutator.MultiBoss: MIRIZOEndlessModeEngine.ActivateMutator_MultiBoss(); break;
                    case MIRIZOEndlessModeEngine.DailyMutator.NoHearts: MIRIZOEndlessModeEngine.ActivateMutator_NoHealth(); break;
                }
            }

            // Records only when the feature is built in, the player has turned recording on, and
            // the run is not itself a replay being watched.
            if (Game1.REPLAY_FEATURE_ENABLED)
                if (MIRIZOSaveGameEngine.CurrentData.RecordReplays && !MIRIZOReplayEngine.IsWatchingReplay)
                {
                    MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderGameMode gameMode = MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderGameMode.Endless;
                    if (isDaily)
                        gameMode = MIRIZOReplayEngine.ReplayHeaderData.ReplayHeaderGameMode.EndlessDaily;

                    // Difficulty, both players and the engine's current seed are passed at this
                    // point, after the daily overrides, so the recording's header describes the
                    // run that will actually be played.
                    MIRIZOReplayEngine.StartRecording(gameMode, MIRIZODifficultyEngine.CurrentDifficulty, GameState_Playing.PlayerOne, GameState_Playing.PlayerTwo, MIRIZOEndlessModeEngine.CurrentSeed);
                }

            // Stops the menu music before the level generation state takes over.
            MIRIZOAudioEngine.PlayMusic(null);
            MIRIZOGameStateEngine.ChangeGameState(GameState_EndlessGeneration.GetInstance(true));
        }

        /// <summary>
        /// Cancel from any item leaves for the main play menu, the same as choosing Back.
        /// </summary>
        protected override void pressedCancel()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            MIRIZOGameStateEngine.ChangeGameState(GameState_MainPlay.GetInstance());
        }

        /// <summary>
        /// The setter clamps, so moving up on the top item or down on the bottom item keeps the
        /// selection where it is.
        /// </summary>
        protected override void moveUp() { ItemSelected--; base.moveUp(); }
        protected override void moveDown() { ItemSelected++; base.moveDown(); }
        /// <summary>
        /// Left changes difficulty only while item 1 is selected. It steps down, VeryHard to Hard
        /// to Normal to Easy, and from Easy (or any other level) wraps to VeryHard.
        /// </summary>
        protected override void moveLeft()
        {
            if (ItemSelected == 1) // DIFFICULTY
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.VeryHard)
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Hard;
                else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Hard)
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Normal;
                else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Normal)
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Easy;
                else
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.VeryHard;
            }
        }
        /// <summary>
        /// Right on the difficulty item reuses pressedOK, which steps difficulty upward; right does
        /// nothing on the other items.
        /// </summary>
        protected override void moveRight() { if (ItemSelected == 1) { pressedOK(); } }

        /// <summary>
        /// Confirms the selected item; mouse clicks, the base confirm input and moveRight all
        /// arrive here.
        /// </summary>
        protected override void pressedOK()
        {
            switch (this.ItemSelected)
            {
                // With dailies off nothing happens, not even a sound, though the setter already
                // keeps item 0 from being selected then.
                case 0:             // DAILY
                    if (MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED)
                    {
                        // A daily starts only while one is available and cheats are off; otherwise
                        // the back sound plays as a refusal.
                        if (MIRIZOEndlessModeEngine.IsDailyAvailable && !MIRIZOCheatEngine.CheatsEnabled)
                        {
                            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                            // The server time is refreshed and the local countdown reset just
                            // before starting, so the run uses today's seed as of this moment.
                            MIRIZOEndlessModeEngine.UpdateServerTime();
                            this.dailyFakeTimer = 0;
                            MIRIZOEndlessModeEngine.Alert_StartedDaily();
                            BeginEndlessMode(MIRIZOEndlessModeEngine.Daily_TodaysSeed, true);
                        }
                        else
                            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                    }
                    break;

                // Steps upward, Easy to Normal to Hard to VeryHard, and wraps back to Easy; this
                // is the reverse of moveLeft.
                case 1:             // DIFFICULTY
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                    if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Easy)
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Normal;
                    else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Normal)
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Hard;
                    else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Hard)
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.VeryHard;
                    else
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Easy;
                    break;

                // Starts a normal endless run using the default seed and the difficulty chosen on
                // this menu.
                case 2:             // BEGIN
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                    BeginEndlessMode();
                    break;

                case 3:             // BACK
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                    MIRIZOGameStateEngine.ChangeGameState(GameState_MainPlay.GetInstance());
                    break;
            }
        }
    #endregion



    #region Drawing/Render
        /// <summary>
        /// Draws everything inside one sprite batch, using point sampling and the resolution
        /// transform, so every coordinate here is in the scaled 1280-wide space where 640 is the
        /// centre.
        /// </summary>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            //                         ---- From Here ----                           |  sort drawing by    | effects, dont touch |
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
                // The background goes first so the title, menu and tooltips are drawn over it.
                GameStateBackground.Draw(spriteBatch);

                // (Title)          ( Where                      Source Rectangle                                        COLOUR        R    ORIG                     scale)
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, new Vector2(160, 23) * 4, new Rectangle(308, 150, 176, 32), Color.White, 0f, new Vector2(84, 32 / 2), 4f, SpriteEffects.None, 0f);

                // Seeded run label
                string label;
                Vector2 measurement, pos;
                // On console, or with dailies off, only the seeded-run hint is shown, centred,
                // with its Tab or X icon placed 80 pixels left of where the centred text begins.
                if (Game1.IsConsoleVersion || !MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED)
                {
                    label = MIRIZOResource.GetString("Endless_SeededRun_Label");
                    measurement = MIRIZOResource.FontMenuItems.MeasureString(label);
                    // Half the text width plus 80 is subtracted from the centre, so the icon stays
                    // just left of the label however long the translated text is.
                    pos = (new Vector2(160, 42) * 4) - new Vector2(measurement.X / 2 + 80, 0);
                    MIRIZOMenuItem.DrawTabOrX(spriteBatch, pos, false);
                    MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 43) * 4, label, MIRIZOMenuItem.GetColourBG(false), MIRIZOMenuItem.GetColourFG(false));
                }
                else
                {
                    // In the PC layout with dailies on, the seeded-run label is right-aligned to x
                    // 600 and its colours follow the ShowArcadeTimer setting.
                    MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(150, 52) * 4, MIRIZOResource.GetString("Endless_SeededRun_Label"), MIRIZOMenuItem.GetColourBG(MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer), MIRIZOMenuItem.GetColourFG(MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer));
                    label = MIRIZOResource.GetString("Endless_SeededRun_Label");
                    measurement = MIRIZOResource.FontMenuItems.MeasureString(label);
                    // The Tab or X icon is placed the full text width plus 76 pixels left of x
                    // 600, since the label is right-aligned there.
                    pos = (new Vector2(150, 42) * 4) - new Vector2(measurement.X + 76, 0);
                    MIRIZOMenuItem.DrawTabOrX(spriteBatch, pos, false);
                    MIRIZOMenuItem.DrawQOrY(spriteBatch, new Vector2(174, 42) * 4, false);
                    string rec_Status = MIRIZOResource.GetString("General_Off_Label");
                    if (MIRIZOSaveGameEngine.CurrentData.RecordReplays)
                        rec_Status = MIRIZOResource.GetString("General_On_Label");
                    // The replay toggle label reads On or Off from the saved preference and uses
                    // the highlighted colours while recording is on, so its look matches the Q or
                    // Y toggle in mainUpdate.
                    MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(183, 34) * 4, MIRIZOResource.GetString("Arcade_Replays_Label") + " " + rec_Status, MIRIZOMenuItem.GetColourBG(MIRIZOSaveGameEngine.CurrentData.RecordReplays), MIRIZOMenuItem.GetColourFG(MIRIZOSaveGameEngine.CurrentData.RecordReplays));
                }

                // Daily Modifier draws
                if (MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED)
                    if (MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED)
                        if (MIRIZOEndlessModeEngine.IsDailyAvailable)
                            drawModifierList(spriteBatch);

                // Item 0 is left out unless dailies are on and one is available; when it is
                // unavailable, the countdown further down is drawn in its place.
                for (int i = 0; i < menuItemList.Count; i++)
                {
                    if (i == 0 && !(MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED && MIRIZOEndlessModeEngine.IsDailyAvailable))
                        continue;
                    menuItemList[i].Draw(spriteBatch);
                }


                // When no daily is available, a grey countdown to the next daily is drawn on item
                // 0's row.
                if (MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED)
                    if (!MIRIZOEndlessModeEngine.IsDailyAvailable)
                    {
                        Color colourBG = new Color(40, 40, 40);
                        Color colourFG = new Color(112, 112, 112);
                        // Adding 60 lightens the greys to 100 and 172 when item 0 is selected,
                        // which stays well inside a byte.
                        if (ItemSelected == 0)
                        {
                            colourBG.R += 60; colourBG.G += 60; colourBG.B += 60;
                            colourFG.R += 60; colourFG.G += 60; colourFG.B += 60;
                        }
                        string coopText = string.Empty;
                        if (Game1.IsCoop)
                            coopText = " (" + MIRIZOResource.GetString("GameMode_Coop_Label") + ")";

                        // Shows the server's remaining seconds minus the whole seconds counted
                        // locally since the last sync. Example: 3600 remaining with dailyFakeTimer
                        // at 90500 gives 3600 - 90 = 3510, shown as 00:58:30.
                        MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(640, menuItemList[0].FinalPosition.Y), MIRIZOResource.GetString("Endless_Daily_Label") + coopText + ": " + convertSecondsToTime((MIRIZOEndlessModeEngine.Daily_TimeUntilNextDaily_InSeconds) - ((int)this.dailyFakeTimer/1000)), colourBG, colourFG);
                    }

                // The difficulty value is drawn to the right of its label, at x 804 on PC and 840
                // on console, 4 pixels above item 1's row.
                int difficutly_x = 201;
                if (Game1.IsConsoleVersion)
                    difficutly_x = 210;
                // The selector uses item 1's highlight flag, which mainUpdate sets for the
                // selected item.
                MIRIZOMenuItem.DrawSmallTextSelector(spriteBatch, new Vector2(difficutly_x * 4, menuItemList[1].FinalPosition.Y - 4), menuItemList[1].IsHighlighted, MIRIZODifficultyEngine.GetFriendlyName(MIRIZODifficultyEngine.CurrentDifficulty));

                // Draw tooltips
                if (this.ItemSelected == 0)
                {
                    if (MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED)
                        if (MIRIZOEndlessModeEngine.IsDailyAvailable && modifiersCopy != null)
                        {
                            // The daily tooltip's first line is the daily label, with a co-op tag
                            // added in co-op.
                            string str1 = MIRIZOResource.GetString("Endless_DailyRun_Label");
                            if (Game1.IsCoop)
                                str1 += " (" + MIRIZOResource.GetString("GameMode_Coop_Label") + ")";
                            string str2 = string.Empty;

                            string diff = string.Empty;
                            // TooHard has its own name; every other daily difficulty is cast by
                            // number to DifficultyLevel, so the two enums must keep matching
                            // values for the names to line up.
                            switch (this.modifiersCopy.Difficulty)
                            {
                                case MIRIZOEndlessModeEngine.DailyDifficulty.TooHard: diff = MIRIZOResource.GetString("Mutators_TooHard_Label"); break;
                                // Each case assigns a name to diff, and the blank checks below
                                // skip the difficulty when that name comes back empty or
                                // whitespace.
                                default: diff = MIRIZODifficultyEngine.GetFriendlyName((DifficultyLevel)(int)this.modifiersCopy.Difficulty); break;
                            }
                            if (!(string.IsNullOrWhiteSpace(diff)))
                                str2 += diff;

                            string character = string.Empty;
                            // A weapon and dodge of 0 both show the new-game label. Otherwise a
                            // named player one shows that character's name, and with neither the
                            // tooltip shows the freestyle label.
                            if ((int)this.modifiersCopy.WeaponType == 0 && (int)this.modifiersCopy.DodgeType == 0)
                                character = MIRIZOResource.GetString("GameMode_NewGame_Label");
                            else if (this.modifiersCopy.PlayerOne != MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.None)
                            {
                                character = getCharacter_FriendlyName(this.modifiersCopy.PlayerOne);
                                if (Game1.IsCoop)
                                {
                                    string characterTwo = getCharacter_FriendlyName(this.modifiersCopy.PlayerTwo);
                                    // In co-op a second name is added only when it differs, so two
                                    // players with the same character show one name. A _P2 variant
                                    // maps to the same name as its base character, so it counts as
                                    // the same.
                                    if (characterTwo != character)
                                        character = character + " / " + characterTwo;
                                }
                            }
                            else
                                character = MIRIZOResource.GetString("GameMode_Freestyle_Label");

                            // The character is appended only when a difficulty name was written,
                            // so a blank difficulty leaves the second line empty.
                            if (!(string.IsNullOrWhiteSpace(diff)))
                                str2 += " - " + character;

                            MIRIZOMenuItem.DrawToolTip(spriteBatch, str1, str2);
                        }
                }
                else
                {
                    // For every item other than Daily, the tooltip names the game mode and shows
                    // the current and best endless streaks, using the co-op records when in co-op.
                    string coopString = string.Empty;
                    if (Game1.IsCoop)
                        coopString = MIRIZOResource.GetString("GameMode_Coop_Label");
                    // Streaks are read from the save data at draw time, so they always match the
                    // stored records.
                    string str1 = MIRIZOSaveGameEngine.CurrentData.EndlessRecords_CurrentStreak.ToString();
                    if (Game1.IsCoop)
                        str1 = MIRIZOSaveGameEngine.CurrentData.EndlessRecords_Coop_CurrentStreak.ToString();
                    string str2 = MIRIZOSaveGameEngine.CurrentData.EndlessRecords_BestStreak.ToString();
                    if (Game1.IsCoop)
                        str2 = MIRIZOSaveGameEngine.CurrentData.EndlessRecords_Coop_BestStreak.ToString();
                    MIRIZOMenuItem.DrawToolTip(spriteBatch,
                        coopString + " " + GameState_Playing.GetFriendlyName(GameState_Playing.GameMode),
                        MIRIZOResource.GetString("Endless_Streak_Current") + ": " + str1 + "                " + MIRIZOResource.GetString("Endless_Streak_Best") + ": " + str2);
                }

                // The confirm and back prompts are drawn last so they sit above everything else.
                MIRIZOGameState.DrawOkayAndBack(spriteBatch);
            spriteBatch.End();
        }

        /// <summary>
        /// Caches the modifiers for the tooltip and rebuilds the icon row in a fixed order:
        /// difficulty, player one, player two in co-op, weapon, dodge, mutator. Any part with no
        /// matching case adds no icon, so the row can be shorter.
        /// </summary>
        private void rebuildDailyModifierList(MIRIZOEndlessModeEngine.DailyModifiers modifiers)
        {
            // Stored here as well, so the daily tooltip and the icon row always describe the same
            // modifiers.
            this.modifiersCopy = modifiers;
            // Cleared so a rebuild replaces the row instead of adding to it.
            visualModifierList.Clear();

            // Difficulty
            switch (modifiers.Difficulty)
            {
                // Every difficulty uses the same blank badge at (0,456) with a short text overlay;
                // only the text differs.
                case MIRIZOEndlessModeEngine.DailyDifficulty.Easy: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), MIRIZOResource.GetString("Difficulty_Easy_ShortForm"))); break;
                case MIRIZOEndlessModeEngine.DailyDifficulty.Normal: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), MIRIZOResource.GetString("Difficulty_Normal_ShortForm"))); break;
                case MIRIZOEndlessModeEngine.DailyDifficulty.Hard: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), MIRIZOResource.GetString("Difficulty_Hard_ShortForm"))); break;
                case MIRIZOEndlessModeEngine.DailyDifficulty.VeryHard: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), MIRIZOResource.GetString("Difficulty_VeryHard_ShortForm"))); break;
                case MIRIZOEndlessModeEngine.DailyDifficulty.TooHard: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), MIRIZOResource.GetString("Difficulty_TooHard_ShortForm"))); break;
            }

            // Character One
            if (modifiers.PlayerOne != MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.None)
            {
                // A character icon is the blank badge with a 36-pixel portrait drawn over it. Base
                // characters use the portrait row at y 372, and most _P2 variants use the row at y
                // 408.
                switch (modifiers.PlayerOne)
                {
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Wryn: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(0, 372, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Twyn: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(36, 372, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Rival: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(72, 372, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(108, 372, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl_P2: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(108, 408, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(144, 372, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White_P2: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(144, 408, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(180, 372, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine_P2: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(180, 408, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(216, 372, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky_P2: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(72, 408, 36, 36))); break;
                }
            }

            // Character Two
            if (Game1.IsCoop && modifiers.PlayerTwo != MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.None)
            {
                switch (modifiers.PlayerTwo)
                {
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Wryn: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(0, 372, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Twyn: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(36, 372, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Rival: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(72, 372, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(108, 372, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl_P2: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(108, 408, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(144, 372, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White_P2: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(144, 408, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(180, 372, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine_P2: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(180, 408, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(216, 372, 36, 36))); break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky_P2: visualModifierList.Add(new DailyModifierVisual(new Rectangle(0, 456, 28, 28), new Rectangle(72, 408, 36, 36))); break;
                }
            }

            // Weapon
            if ((int)modifiers.WeaponType >= 0)
            {
                // The weapon icons sit side by side on the y 316 row, 28 pixels apart, in columns
                // 3 to 9. Example: Katana is at x 28 * 5 = 140.
                switch ((PlayerWeaponType)(int)modifiers.WeaponType)
                {
                    // Each weapon and dodge icon has no overlay; the icon itself is the picture.
                    case PlayerWeaponType.KatanaPistols: visualModifierList.Add(new DailyModifierVisual(new Rectangle(28 * 3, 316, 28, 28))); break;
                    case PlayerWeaponType.Pistols: visualModifierList.Add(new DailyModifierVisual(new Rectangle(28 * 4, 316, 28, 28))); break;
                    case PlayerWeaponType.Katana: visualModifierList.Add(new DailyModifierVisual(new Rectangle(28 * 5, 316, 28, 28))); break;
                    case PlayerWeaponType.RocketLauncher: visualModifierList.Add(new DailyModifierVisual(new Rectangle(28 * 6, 316, 28, 28))); break;
                    case PlayerWeaponType.LaserRifle: visualModifierList.Add(new DailyModifierVisual(new Rectangle(28 * 7, 316, 28, 28))); break;
                    case PlayerWeaponType.Chainsaw: visualModifierList.Add(new DailyModifierVisual(new Rectangle(28 * 8, 316, 28, 28))); break;
                    case PlayerWeaponType.White: visualModifierList.Add(new DailyModifierVisual(new Rectangle(28 * 9, 316, 28, 28))); break;
                }
            }

            // Dodge Type
            if ((int)modifiers.DodgeType >= 0)
            {
                // The dodge icons continue the same row in columns 10 to 13, right after the
                // weapons.
                switch ((PlayerDodgeType)(int)modifiers.DodgeType)
                {
                    case PlayerDodgeType.Classic: visualModifierList.Add(new DailyModifierVisual(new Rectangle(28 * 10, 316, 28, 28))); break;
                    case PlayerDodgeType.Kick: visualModifierList.Add(new DailyModifierVisual(new Rectangle(28 * 11, 316, 28, 28))); break;
                    case PlayerDodgeType.Teleport: visualModifierList.Add(new DailyModifierVisual(new Rectangle(28 * 12, 316, 28, 28))); break;
                    case PlayerDodgeType.EnergyBlast: visualModifierList.Add(new DailyModifierVisual(new Rectangle(28 * 13, 316, 28, 28))); break;
                }
            }

            // Mutator
            if (modifiers.Mutator != MIRIZOEndlessModeEngine.DailyMutator.None)
            {
                // Mutator icons share the y 456 row with the badge, in columns 1 to 3.
                switch(modifiers.Mutator)
                {
                    case MIRIZOEndlessModeEngine.DailyMutator.Weightless: visualModifierList.Add(new DailyModifierVisual(new Rectangle(28 * 1, 456, 28, 28))); break;
                    case MIRIZOEndlessModeEngine.DailyMutator.MultiBoss: visualModifierList.Add(new DailyModifierVisual(new Rectangle(28 * 2, 456, 28, 28))); break;
                    case MIRIZOEndlessModeEngine.DailyMutator.NoHearts: visualModifierList.Add(new DailyModifierVisual(new Rectangle(28 * 3, 456, 28, 28))); break;
                }
            }
        }
        /// <summary>
        /// Draws the row centred on x 640 at y 268; icons use their highlighted frames while the
        /// daily item is selected.
        /// </summary>
        private void drawModifierList(SpriteBatch spriteBatch)
        {
            // An empty row draws nothing, which also avoids placing icons from a count of zero.
            if (visualModifierList.Count <= 0)
                return;

            // The spacing equals an icon's width at scale 3 (28 * 3), so the icons touch with no
            // gap.
            int spacing = 84; // actual image size (28*3) is 84, so no spacing
            // The first centre is moved left by half the row's width between centres. Example: 5
            // icons give 640 - 4 * 42 = 472, with centres at 472, 556, 640, 724 and 808.
            int start_x = 640 - ((visualModifierList.Count - 1) * (spacing / 2));

            for (int i = 0; i < visualModifierList.Count; i++)
                visualModifierList[i].Draw(spriteBatch, new Vector2(start_x + (i * spacing), 268), ItemSelected == 0);
        }
        /// <summary>
        /// One icon in the row: a base image plus either a text overlay or a second image drawn on
        /// top.
        /// </summary>
        private class DailyModifierVisual
        {
            public Rectangle SourceRectangle = new Rectangle(0, 0, 0, 0);
            public string OverlayText = string.Empty;
            public Rectangle OverlaySourceRectangle = new Rectangle(0, 0, 0, 0);
            /// <summary>
            /// Makes an icon with an optional text overlay; the image overlay stays the empty
            /// rectangle, so none is drawn.
            /// </summary>
            public DailyModifierVisual(Rectangle sourceRectangle, string overlayText = "")
            {
                this.SourceRectangle = sourceRectangle;
                this.OverlayText = overlayText;
            }
            /// <summary>
            /// Makes an icon with an image overlay and no text.
            /// </summary>
            public DailyModifierVisual(Rectangle sourceRectangle, Rectangle overlaySourceRectangle)
            {
                this.SourceRectangle = sourceRectangle;
                this.OverlaySourceRectangle = overlaySourceRectangle;
                this.OverlayText = string.Empty;
            }

            /// <summary>
            /// Draws the base image centred on the given point at scale 3, then any text, then any
            /// overlay image, each centred on that same point.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch, Vector2 center, bool isHighlighted)
            {
                Rectangle srcRect = this.SourceRectangle;
                // The highlighted frame is stored right below the normal one in the texture, one
                // image height down. Example: the badge at (0,456,28,28) switches to (0,484).
                if (isHighlighted)
                    srcRect.Y += this.SourceRectangle.Height;

                // The origin is half of the unshifted source size, so the image is centred on the
                // point; the grey tint dims the icon.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, srcRect, new Color(192, 192, 192), 0f, new Vector2(this.SourceRectangle.Width / 2, this.SourceRectangle.Height / 2), 3f, SpriteEffects.None, 0f);
                if (!string.IsNullOrWhiteSpace(this.OverlayText))
                    MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, center + (new Vector2(0, 1) * 4), this.OverlayText, MIRIZOMenuItem.GetColourBG(isHighlighted), MIRIZOMenuItem.GetColourFG(isHighlighted));
                // The overlay image is drawn only when it is wider and taller than 1 pixel, so the
                // default empty rectangle from the text constructor draws nothing. The overlay is
                // never shifted for highlighting.
                if (this.OverlaySourceRectangle.Width > 1 && this.OverlaySourceRectangle.Height > 1)
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, this.OverlaySourceRectangle, new Color(192, 192, 192), 0f, new Vector2(this.OverlaySourceRectangle.Width / 2, this.OverlaySourceRectangle.Height / 2), 3f, SpriteEffects.None, 0f);
            }
        }

        /// <summary>
        /// Maps a character to its display name in upper case. Each _P2 variant shares its base
        /// character's name, and any value not listed, including None, falls back to the Wryn name.
        /// </summary>
        string getCharacter_FriendlyName(MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character character)
        {
            string characterName = string.Empty;
            if (character == MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl || character == MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl_P2)
                characterName = MIRIZOResource.GetString("Characters_ClawedGirl_FriendlyName");
            else if (character == MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky || character == MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky_P2)
                characterName = MIRIZOResource.GetString("Characters_Plucky_FriendlyName");
            else if (character == MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Rival)
                characterName = MIRIZOResource.GetString("Characters_Rival_Label");
            else if (character == MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine || character == MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine_P2)
                characterName = MIRIZOResource.GetString("Characters_Valentine_FriendlyName");
            else if (character == MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White || character == MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White_P2)
                characterName = MIRIZOResource.GetString("Characters_White_FriendlyName");
            else
                characterName = MIRIZOResource.GetString("Characters_Wryn_FriendlyName");

            // Upper-cased so that names compared in the co-op tooltip and names shown on screen
            // use the same case.
            return characterName.ToUpper();
        }
        #endregion

        /// <summary>
        /// Formats a countdown as HH:MM:SS. From 86400 seconds up it shows "24:00:00+", and zero or
        /// below shows "00:00:00", so a countdown that has passed zero locally never goes negative.
        /// </summary>
        private string convertSecondsToTime(float seconds)
        {
            if (seconds >= (60 * 60 * 24))  // 24 hours
                return "24:00:00+";
            else if (seconds <= 0)
                return "00:00:00";

            // Fractions are dropped when the remainder is taken. Example: 3725.9 gives 1 hour, a
            // remainder of 125, 2 minutes and 5 seconds, shown as "01:02:05".
            int hours = (int)(seconds / 3600.0f);
            int remaining = (int)(seconds % 3600.0f);
            int minutes = (int)((int)remaining / 60);
            seconds = (float)((int)remaining % 60);

            string str_H, str_M, str_S;
            // Each part is padded to two digits by hand; hours below 24 never need more than two.
            if (hours < 10)
                str_H = "0" + hours.ToString(); else str_H = hours.ToString();
            if (minutes < 10)
                str_M = "0" + minutes.ToString(); else str_M = minutes.ToString();
            if (seconds < 10)
                str_S = "0" + seconds.ToString(); else str_S = seconds.ToString();

            // The empty-string prefix makes the whole expression string concatenation.
            return string.Empty + str_H + ":" + str_M + ":" + str_S;
        }
    }
}
