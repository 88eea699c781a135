/*
 * Runs the main menu: a five-entry list of menu items drawn over an animated couch scene, with
 * mouse, directional and confirm input that switches to other singleton game states or exits the
 * game. loadContent builds the item list and must run before Reset, which relabels entry 1,
 * re-clamps the selection and rewinds the scene. mainUpdate handles the console start gate, the TV
 * sound loop, hover and click selection and keyboard A and B, while backgroundUpdate advances the
 * couch animations. Each directional, cancel and confirm override also pushes into a ten-step
 * sequence buffer; when cheats are off, completing the sequence edits the save data. When Steam is
 * not initialized, entry 0 is hidden and entry 1 takes over its label and target.
 */
namespace Bleed_II
{
    using System;
    using System.Collections.Generic;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    /// <summary>
    /// Game State for the Game's Main Menu
    /// </summary>
    public class GameState_MainMenu : MIRIZOGameState
    {
        #region Private Types

        /// <summary>
        /// Represents Each of the Inputs to the Konami Code
        /// </summary>
        private enum KonamiCodeInput
        {
            /// <summary>
            /// Only these six inputs are matched by addKonamiCodeInput. Up and Down come from
            /// moveUp and moveDown, and Left and Right from moveLeft and moveRight. B comes from
            /// pressedCancel or the B key, and A from pressedOK or the A key.
            /// </summary>
            Up,
            Down,
            Left,
            Right,
            B,
            A
        }

        /// <summary>
        /// Which Wryn Animation we are currently Running
        /// </summary>
        private enum WrynAnimationState
        {
            /// <summary>
            /// Playing must stay the value 0, because getNewWrynAnimation rolls enum values
            /// starting at 1. Playing is therefore never rolled, and only updateAnimations returns
            /// to it between the other four states.
            /// </summary>
            Playing,
            Waiting,
            Happy,
            Shocked,
            Drink
        }

        #endregion Private Types

        #region Private Post-Constructor Fields

        /// <summary>
        /// Our Singleton Instance for the Main Menu Game State
        /// </summary>
        private static GameState_MainMenu instance = null;

        /// <summary>
        /// The item that is currently in the Menu.
        /// The current Resolution would be selected if we're in the Options Menu
        /// </summary>
        private int itemSelected;

        /// <summary>
        /// We have to hit start before the menus display on Console
        /// </summary>
        private bool hasPressedStart;

        /// <summary>
        /// TV loop sound for the scene. It is created in the constructor and in Reset, recreated by
        /// mainUpdate when it stops playing, positioned each frame at the camera center, and muted
        /// by pressedOK when a menu entry is confirmed.
        /// </summary>
        private MIRIZOAudioEngine.LoopingCue loopingCue_tvSounds;

        /// <summary>
        /// The items shown in this State's menu
        /// </summary>
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();

        #endregion Private Post-Constructor Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the GameState_MainMenu class.
        /// Constructor is private so you can only Get this singleton from the GetInstance function
        /// </summary>
        private GameState_MainMenu()
        {
            // Create our Looping TV Sounds
            this.loopingCue_tvSounds = MIRIZOAudioEngine.CreateLoopingCue("tvSound loop", 0, 0);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets a value indicating whether we can access the Steam Leaderboards
        /// </summary>
        private bool CAN_ACCESS_LEADERBOARDS
        {
            // Steam availability decides the menu's shape. When false, mainDraw hides entry 0,
            // ItemSelected never goes below 1, mouse hover starts at entry 1, and entry 1 is
            // relabeled and routed to the play state.
            get
            {
                return MIRIZOSteamHelper.IsSteamInitialized;
            }
        }

        /// <summary>
        /// Gets a value indicating whether we enable the Character Noises
        /// </summary>
        private bool PLAY_CHARACTER_NOISES
        {
            // This is always true, so the character-noise guards in updateAnimations depend only
            // on the transition flag and CurrentMiniState.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the Maximum Number of Items in our Menu
        /// </summary>
        private int MaxMenuItems
        {
            // Returns the last valid index, not the count. With the five entries from loadContent
            // it is 4. An empty or null list gives 0, so the clamp in ItemSelected still lands on
            // 0.
            get
            {
                if (this.menuItemList == null || this.menuItemList.Count <= 0)
                {
                    return 0;
                }

                return this.menuItemList.Count - 1;
            }
        }

        /// <summary>
        /// Gets or sets the Item Selected from this State's menu
        /// </summary>
        public int ItemSelected
        {
            get
            {
                return this.itemSelected;
            }

            // The move sound compares the raw requested value with the current one before any
            // clamping. Assigning the current value to itself, as loadContent and Reset do,
            // therefore stays silent.
            set
            {
                if (this.itemSelected != value)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                }

                this.itemSelected = value;

                // Keep ItemSelected from going out of the bounds of the menu
                if (this.itemSelected < 0)
                {
                    this.itemSelected = 0;
                }

                // Clamping runs in a fixed order: first to 0, then to 1 when Steam is missing,
                // then to the last index. Without Steam, moveUp from 1 assigns 0, which passes the
                // first check and is raised back to 1. moveDown from 4 assigns 5, which is lowered
                // to 4.
                if (!this.CAN_ACCESS_LEADERBOARDS)
                {
                    if (this.itemSelected < 1)
                    {
                        // Set to the minimum item selected based on the lack of the leaderboards option if we lack steam
                        this.itemSelected = 1;
                    }
                }

                // This bound is applied last, so it wins over the Steam floor. With an empty list
                // and no Steam, the value ends at 0 even though the floor set it to 1.
                if (this.itemSelected > this.MaxMenuItems)
                {
                    this.itemSelected = this.MaxMenuItems;
                }
            }
        }

        #endregion Properties

        /// <summary>
        /// Gets our Singleton Instance for the Main Menu Game State
        /// If the instance is null, it is created.
        /// </summary>
        /// <returns>The Game's Singleton GameState_MainMenu Instance</returns>
        public static GameState_MainMenu GetInstance()
        {
            // Creates the single instance on the first request and returns the same one
            // afterwards. The constructor also creates the TV loop cue, so that cue first exists
            // after this call.
            if (instance == null)
            {
                instance = new GameState_MainMenu();
            }

            return instance;
        }

        /// <summary>
        /// Loads in the Content for this Instance
        /// </summary>
        protected override void loadContent()
        {
            // Clearing first keeps repeated loads from appending a second set. Entry k is placed
            // at x 270 and y 88 plus k times SPACE_BETWEEN_ITEMS, all scaled by 4, so entry 0 sits
            // at (1080, 352). The order (0 play, 1 leaderboards, 2 options, 3 extras, 4 quit) is
            // the one pressedOK switches on.
            this.menuItemList.Clear();
            this.menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Main_Play_Label"), new Vector2(270, 88) * 4f, true));
            this.menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Main_Leaderboards_Label"), new Vector2(270, 88 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS) * 4f, true));
            this.menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Main_Options_Label"), new Vector2(270, 88 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 2) * 4f, true));
            this.menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Main_Extras_Label"), new Vector2(270, 88 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 3) * 4f, true));
            this.menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Main_Quit_Label"), new Vector2(270, 88 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 4) * 4f, true));

            // Entry 1 keeps the leaderboards label with Steam and otherwise takes the play label.
            // Without Steam, entry 0 is not drawn and pressedOK sends entry 1 to the play state.
            if (this.CAN_ACCESS_LEADERBOARDS)
            {
                this.menuItemList[1].ReplaceMenuText(MIRIZOResource.GetString("Main_Leaderboards_Label"), null, null, null);
            }
            else
            {
                this.menuItemList[1].ReplaceMenuText(MIRIZOResource.GetString("Main_Play_Label"), null, null, null);
            }

            // Change the Item Selected in case the Leaderboards option is hidden to nudge it back into place
            this.ItemSelected = this.ItemSelected;

            base.loadContent();
        }

        /// <summary>
        /// Resets this Game State, in case we want to rebuild it
        /// </summary>
        public override void Reset()
        {
            // Indexes menuItemList[1], so loadContent must already have filled the list. The label
            // is chosen again here so that it follows the current Steam state.
            if (this.CAN_ACCESS_LEADERBOARDS)
            {
                this.menuItemList[1].ReplaceMenuText(MIRIZOResource.GetString("Main_Leaderboards_Label"), null, null, null);
            }
            else
            {
                this.menuItemList[1].ReplaceMenuText(MIRIZOResource.GetString("Main_Play_Label"), null, null, null);
            }

            // Change the Item Selected in case the Leaderboards option is hidden to nudge it back into place
            this.ItemSelected = this.ItemSelected;

            // Create our Looping TV Sounds
            this.loopingCue_tvSounds = MIRIZOAudioEngine.CreateLoopingCue("tvSound loop", 0, 0);

            // Each entry is re-initialized with 0f before the couch scene is rewound.
            foreach (MIRIZOMenuItem menuItem in this.menuItemList)
            {
                menuItem.Initialize(0f);
            }

            // Puts the couch back to Playing, with 3000 ms (1000*60/20) before the first rolled
            // state.
            this.resetAnimations();

            // We Don't need to press start on PC.
            if (!Game1.IsConsoleVersion)
            {
                // On PC the start gate opens here. On console, hasPressedStart keeps its previous
                // value, since nothing in this class sets it back to false.
                this.hasPressedStart = true;
            }

            // Drops any partial input sequence, so steps entered before leaving the menu cannot
            // combine with steps entered after returning.
            this.konamiCodeInputList.Clear();

            // The story-clear achievement check runs every time the menu is reset.
            MIRIZOSteamHelper.CheckAchievement_StoryClear();

            base.Reset();
        }

        /// <summary>
        /// Updates this Instance in the background when a Transition is happening
        /// </summary>
        /// <param name="gameTime">Information about the Game's Time</param>
        protected override void backgroundUpdate(GameTime gameTime)
        {
            // The shared background and the couch scene advance here. updateAnimations is called
            // only from this method in this class, so the scene timers move only when
            // backgroundUpdate runs.
            MIRIZOGameState.GameStateBackground.Update(gameTime);

            this.updateAnimations(gameTime);

            base.backgroundUpdate(gameTime);
        }

        /// <summary>
        /// Updates this Instance normally
        /// </summary>
        /// <param name="gameTime">Information about the Game's Time</param>
        protected override void mainUpdate(GameTime gameTime)
        {
            // Create our Looping TV Sounds if they are missing or not playing
            if ((!MIRIZOGameStateEngine.InTransition && this.loopingCue_tvSounds == null) || !this.loopingCue_tvSounds.IsPlaying)
            {
                // A new cue is created when the field is missing outside a transition, or whenever
                // the current cue reports it is no longer playing.
                this.loopingCue_tvSounds = MIRIZOAudioEngine.CreateLoopingCue("tvSound loop", 0f, 0f);
            }

            // The cue is fed the camera center every frame. This runs before the start gate, so
            // the TV also plays behind the press-start prompt.
            this.loopingCue_tvSounds.Update(Game1.Camera.Center, 0, 1f, 15f);

            if (!this.hasPressedStart)
            {
                // On PC the gate opens on the first update and this frame returns early. Menu
                // input and base.mainUpdate therefore begin one frame later.
                if (!Game1.IsConsoleVersion)
                {
                    this.hasPressedStart = true;
                    return;
                }

                // We handle controller input separate from our Inputs because
                // we want it to be able to take ANY controller connected -_-
                for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; pi++)
                {
                    // All four pads are polled in order, and the first one showing Start or A
                    // becomes player one. A lower index wins when several pads press in the same
                    // frame.
                    GamePadState controller = GamePad.GetState(pi);

                    if (controller.Buttons.Start == ButtonState.Pressed || GamePad.GetState(pi).Buttons.A == ButtonState.Pressed)
                    {
                        // Registers that pad, then writes its current state into both gpsPlayerOne
                        // and pgpsPlayerOne, so both hold the same reading from the moment the pad
                        // was accepted.
                        MIRIZOInputEngine.RegisterPlayerOne(pi);
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");

                        MIRIZOInputEngine.gpsPlayerOne = GamePad.GetState(pi);
                        MIRIZOInputEngine.pgpsPlayerOne = GamePad.GetState(pi);

                        // Stopping the scan here keeps later pads from replacing the registration
                        // in the same frame.
                        this.hasPressedStart = true;
                        break;
                    }
                }
            }
            else
            {
                // yAt is the top of the first visible entry: entry 0 with Steam, entry 1 without.
                // The cursor therefore cannot select the hidden entry 0.
                int yAt = this.menuItemList[0].MenuBounds.Top;

                if (!this.CAN_ACCESS_LEADERBOARDS)
                {
                    yAt = this.menuItemList[1].MenuBounds.Top;
                }

                foreach (MIRIZOMenuItem menuItem in this.menuItemList)
                {
                    // Entries update before the highlight assignment below, which comes after the
                    // mouse may have changed ItemSelected.
                    menuItem.Update();
                }

                // Use the new/old mouse states to select items from the menu
                if (Game1.CursorPosition_ScreenSpace.Y > yAt && Game1.CursorPosition_ScreenSpace.Y < this.menuItemList[this.MaxMenuItems].MenuBounds.Bottom)
                {
                    // The horizontal test uses entry 0's left and right edges for every row, and
                    // all entries start at x 270 in loadContent. Inside this band, each entry's
                    // own bounds decide which one is hovered.
                    if (Game1.CursorPosition_ScreenSpace.X > this.menuItemList[0].MenuBounds.Left && Game1.CursorPosition_ScreenSpace.X < this.menuItemList[0].MenuBounds.Right)
                    {
                        for (int itemIndex = 0; itemIndex < this.menuItemList.Count; itemIndex++)
                        {
                            // Hovering assigns through the ItemSelected setter. The move sound
                            // plays only when the hovered index differs, and the Steam floor still
                            // applies.
                            if (this.menuItemList[itemIndex].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                            {
                                this.ItemSelected = itemIndex;
                            }
                        }

                        // A click counts on the frame the left button goes from released to
                        // pressed, and it is ignored during a transition. It confirms the current
                        // ItemSelected, which the loop above has set if the cursor is over an
                        // entry.
                        if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
                        {
                            this.pressedOK();
                        }
                    }
                }

                // Highlight the Menu Item we have selected or hovering
                this.menuItemList[this.ItemSelected].IsHighlighted = true;

                // Keyboard B and A feed the sequence buffer on key-down edges, comparing Kbs with
                // Pkbs. This is separate from the pressedCancel and pressedOK routes.
                if (Game1.Kbs.IsKeyDown(Keys.B) && Game1.Pkbs.IsKeyUp(Keys.B))
                {
                    this.addKonamiCodeInput(KonamiCodeInput.B);
                }

                if (Game1.Kbs.IsKeyDown(Keys.A) && Game1.Pkbs.IsKeyUp(Keys.A))
                {
                    this.addKonamiCodeInput(KonamiCodeInput.A);
                }

                // The base update runs only once the start gate is open, so on console it waits
                // until a pad presses Start or A.
                base.mainUpdate(gameTime);
            }
        }

        /// <summary>
        /// Lists each input button from our expected Konami Code.
        /// </summary>
        private List<KonamiCodeInput> konamiCodeInputList = new List<KonamiCodeInput>();

        /// <summary>
        /// Adds an input to the stack of Inputs we are capturing to run the Konami code.
        /// </summary>
        /// <param name="codeInput">The input we have pressed</param>
        private void addKonamiCodeInput(KonamiCodeInput codeInput)
        {
            // The expected ten-step sequence is rebuilt on every call. The buffer holds the inputs
            // matched so far. The new input is appended, and while the buffer is no longer than
            // the expected list, each position is compared with the same position in the expected
            // list.
            List<KonamiCodeInput> expectedList = new List<KonamiCodeInput>();
            expectedList.Add(KonamiCodeInput.Up);
            expectedList.Add(KonamiCodeInput.Up);
            expectedList.Add(KonamiCodeInput.Down);
            expectedList.Add(KonamiCodeInput.Down);
            expectedList.Add(KonamiCodeInput.Left);
            expectedList.Add(KonamiCodeInput.Right);
            expectedList.Add(KonamiCodeInput.Left);
            expectedList.Add(KonamiCodeInput.Right);
            expectedList.Add(KonamiCodeInput.B);
            expectedList.Add(KonamiCodeInput.A);

            bool fitsPattern = true;

            this.konamiCodeInputList.Add(codeInput);

            if (this.konamiCodeInputList.Count <= expectedList.Count)
            {
                for (int codeIndex = 0; codeIndex < this.konamiCodeInputList.Count; codeIndex++)
                {
                    if (this.konamiCodeInputList[codeIndex] != expectedList[codeIndex])
                    {
                        fitsPattern = false;
                    }
                }
            }

            // Any mismatch, or a buffer longer than ten, restarts the buffer with only the newest
            // input. For example, Up, Up, Left mismatches at index 2, where Down is expected, so
            // the buffer becomes [Left]. That single entry is only checked against the sequence on
            // the next call.
            if (!fitsPattern || this.konamiCodeInputList.Count > expectedList.Count)
            {
                this.konamiCodeInputList.Clear();

                this.konamiCodeInputList.Add(codeInput);
            }

            // fitsPattern is still true only if no restart happened, so reaching exactly ten
            // entries here means all ten matched in order.
            if (fitsPattern && this.konamiCodeInputList.Count == expectedList.Count)
            {
                // With cheats enabled, nothing is granted and the full buffer is left in place.
                // The next input makes it eleven long, which restarts it.
                if (!MIRIZOCheatEngine.CheatsEnabled)
                {
                    MIRIZOSaveGameEngine.CurrentData.CanSkipCredits = true;

                    // Covers levels 0 through 6 on VeryHard. Any stored story time below 1 is
                    // raised to 1, while existing times of 1 or more are kept.
                    for (int level = 0; level < 7; level++)
                    {
                        if (MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Time(DifficultyLevel.VeryHard, level, false) < 1)
                        {
                            MIRIZOSaveGameEngine.CurrentData.SetStoryRecord_Time(1, DifficultyLevel.VeryHard, level, false);
                        }
                    }

                    MIRIZOAudioEngine.PlaySound("Wryn Taunt", null, 0.85f, -99);

                    // Clearing after a success makes the next attempt start from an empty buffer.
                    this.konamiCodeInputList.Clear();
                }
            }
        }

        /// <summary>
        /// When the player presses Cancel
        /// </summary>
        protected override void pressedCancel()
        {
            // Cancel is recorded as B in the sequence before the base cancel handling runs.
            this.addKonamiCodeInput(KonamiCodeInput.B);

            base.pressedCancel();
        }

        /// <summary>
        /// When the player moves left
        /// </summary>
        protected override void moveLeft()
        {
            this.addKonamiCodeInput(KonamiCodeInput.Left);

            base.moveLeft();
        }

        /// <summary>
        /// When the player moves right
        /// </summary>
        protected override void moveRight()
        {
            this.addKonamiCodeInput(KonamiCodeInput.Right);

            base.moveRight();
        }

        /// <summary>
        /// When the player moves up
        /// </summary>
        protected override void moveUp()
        {
            // The decrement goes through the ItemSelected setter, which clamps and plays the move
            // sound. Up is still recorded for the sequence when the selection could not move.
            this.ItemSelected--;

            this.addKonamiCodeInput(KonamiCodeInput.Up);

            base.moveUp();
        }

        /// <summary>
        /// When the player moves down
        /// </summary>
        protected override void moveDown()
        {
            // Mirrors moveUp: the setter stops at the last index, and Down is recorded either way.
            this.ItemSelected++;

            this.addKonamiCodeInput(KonamiCodeInput.Down);

            base.moveDown();
        }

        /// <summary>
        /// When the player presses OK
        /// </summary>
        protected override void pressedOK()
        {
            // The confirm sound is skipped only for index 4, the entry that exits the game.
            if (this.ItemSelected != 4)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
            }

            switch (this.ItemSelected)
            {
                // The target state's ItemSelected is set before ChangeGameState, so the next state
                // opens on a fixed entry. Play opens on its entry 1.
                case 0:
                    GameState_MainPlay.GetInstance().ItemSelected = 1;
                    MIRIZOGameStateEngine.ChangeGameState(GameState_MainPlay.GetInstance());
                    break;

                case 1:
                    // Without Steam, entry 1 is the visible play entry, so it takes the same route
                    // as case 0.
                    if (this.CAN_ACCESS_LEADERBOARDS)
                    {
                        GameState_MainOptions.GetInstance().ItemSelected = 0;
                        MIRIZOGameStateEngine.ChangeGameState(GameState_Leaderboards.GetInstance());
                    }
                    else
                    {
                        GameState_MainPlay.GetInstance().ItemSelected = 1;
                        MIRIZOGameStateEngine.ChangeGameState(GameState_MainPlay.GetInstance());
                    }

                    break;

                case 2:
                    // Options and extras both open on their entry 0.
                    GameState_MainOptions.GetInstance().ItemSelected = 0;
                    MIRIZOGameStateEngine.ChangeGameState(GameState_MainOptions.GetInstance());
                    break;

                case 3:
                    GameState_MainExtras.GetInstance().ItemSelected = 0;
                    MIRIZOGameStateEngine.ChangeGameState(GameState_MainExtras.GetInstance());
                    break;

                case 4:
                    // Exit is requested directly, and the code after the switch still runs in this
                    // call.
                    Game1.Instance.Exit();
                    break;
            }

            // Silence the TV
            this.loopingCue_tvSounds.Volume = 0f;

            // A is recorded after the switch. The confirm press that completes the sequence
            // therefore also carries out the selected menu action.
            this.addKonamiCodeInput(KonamiCodeInput.A);

            base.pressedOK();
        }

        /// <summary>
        /// Draws the Content of this Instance
        /// </summary>
        /// <param name="spriteBatch">The Spritebatch we use to draw THINGS to screen and such</param>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // Deferred sorting draws in call order, so the layers below stack as written.
            // PointClamp keeps the 4x-scaled sprites unsmoothed.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            MIRIZOGameState.GameStateBackground.Draw(spriteBatch);

            // Plucky is drawn before the couch, so the couch is layered over it. The source x is
            // 208 plus the blink offset plus 76 per frame, so frame 1 while blinking reads from
            // 208 + 228 + 76 = 512.
            if (MIRIZOSaveGameEngine.CurrentData.IsPluckyOnCouch)
            {
                spriteBatch.Draw(
                    MIRIZOResource.TextureMenuAnimations,
                    this.pluckyPosition,
                    new Rectangle(208 + this.pluckyBlinkOffsetX + (this.pluckyFrameX * 76), 304, 76, 84),
                    Color.White,
                    0f,
                    new Vector2(38f, 42f),
                    4f,
                    SpriteEffects.None,
                    0f);
            }

            // Couch
            spriteBatch.Draw(
                MIRIZOResource.TextureMenuAnimations,
                this.couchPosition,
                new Rectangle(312, 200, 160, 100),
                Color.White,
                0f,
                new Vector2(80f, 50f),
                4f,
                SpriteEffects.None,
                0f);

            // Rival frames are 98 by 152 source pixels starting at x 416. Waiting's frame (4, 0)
            // reads from (808, 0), and Shocked's frame (5, 1) reads from (906, 152).
            if (MIRIZOSaveGameEngine.CurrentData.IsRivalOnCouch)
            {
                // Play the Rival Animation
                spriteBatch.Draw(
                    MIRIZOResource.TextureMenuAnimations,
                    this.rivalPosition,
                    new Rectangle(416 + (this.rivalFrameX * 98), (this.rivalFrameY * 152), 98, 152),
                    Color.White,
                    0f,
                    new Vector2(49f, 76f),
                    4f,
                    SpriteEffects.None,
                    0f);

                // Rival's Blink while Wryn is Waiting
                if (this.wrynAnimationState == WrynAnimationState.Waiting && this.rivalBlink)
                {
                    // The blink overlays are drawn only in Waiting, the one state where
                    // updateAnimations toggles rivalBlink and wrynBlink.
                    spriteBatch.Draw(
                        MIRIZOResource.TextureMenuAnimations,
                        this.rivalBlinkPosition,
                        new Rectangle(416, 174, 98, 22),
                        Color.White,
                        0f,
                        new Vector2(49f, 11f),
                        4f,
                        SpriteEffects.None,
                        0f);
                }
            }

            // Play the Wryn Animation
            spriteBatch.Draw(
                MIRIZOResource.TextureMenuAnimations,
                this.wrynPosition,
                new Rectangle(this.wrynFrameX * 104, this.wrynFrameY * 100, 104, 100),
                Color.White,
                0f,
                new Vector2(52f, 50f),
                4f,
                SpriteEffects.None,
                0f);

            // Wryn's Blink
            if (this.wrynAnimationState == WrynAnimationState.Waiting && this.wrynBlink)
            {
                // Wryn's body cell above comes from column times 104 and row times 100, so
                // Waiting's (3, 1) reads (312, 100). This eyes-closed strip is a separate 98 by 22
                // region at (416, 152), just above the rival's strip at (416, 174).
                spriteBatch.Draw(
                    MIRIZOResource.TextureMenuAnimations,
                    this.wrynBlinkPosition,
                    new Rectangle(416, 152, 98, 22),
                    Color.White,
                    0f,
                    new Vector2(49f, 11f),
                    4f,
                    SpriteEffects.None,
                    0f);
            }

            // TV on Couch
            spriteBatch.Draw(
                MIRIZOResource.TextureMenuAnimations,
                this.tvPosition,
                new Rectangle(472, 200, 30, 100),
                Color.White,
                0f,
                new Vector2(15f, 50f),
                4f,
                SpriteEffects.None,
                0f);

            // Translation Credit Text
            string translationCredit = MIRIZOResource.GetString("Translation_Credit");
            // An empty or missing translation credit draws nothing.
            if (!string.IsNullOrEmpty(translationCredit))
            {
                MIRIZOMenuItem.DrawTextWithBorder(
                    spriteBatch,
                    new Vector2(4, 164) * 4f,
                    translationCredit,
                    MIRIZOMenuItem.MenuTextBG_Unselected,
                    MIRIZOMenuItem.MenuTextFG_Unselected);
            }

            // The title uses the top-left 172 by 46 region of MenuTitlesTexture, centered at (880,
            // 128) after the 4x scale.
            spriteBatch.Draw(
                MIRIZOGameStateEngine.MenuTitlesTexture,
                new Vector2(220, 32) * 4f,
                new Rectangle(0, 0, 172, 46),
                Color.White,
                0f,
                new Vector2(86f, 23f),
                4f,
                SpriteEffects.None,
                0f);

            // The prompt can only show on console. On PC, Reset and mainUpdate open
            // hasPressedStart, so the menu list is drawn instead.
            if (Game1.IsConsoleVersion && !this.hasPressedStart)
            {
                Vector2 PressStartTextPosition = new Vector2(290, 115) * 4f;
                string pressStartText = MIRIZOResource.GetString("Main_PressAToStart_Part2");
                MIRIZOMenuItem.DrawTextWithBorderAlignedRight(
                    spriteBatch,
                    PressStartTextPosition,
                    pressStartText,
                    MIRIZOMenuItem.MenuTextBG_Unselected,
                    MIRIZOMenuItem.MenuTextFG_Unselected);

                // The prompt is laid out right to left. Part2 is right-aligned at (1160, 460). The
                // A button sits textLength + 32 to the left and 40 up, and Part1 is right-aligned
                // textLength + 64 to the left. Reading left to right, this gives Part1, button,
                // Part2.
                int textLength = (int)MIRIZOResource.FontMenuItems.MeasureString(pressStartText).X;

                MIRIZOInputEngine.DrawSmallButton(
                    spriteBatch,
                    PressStartTextPosition - new Vector2(textLength + 32, 40),
                    MIRIZOInput_Button.A,
                    Color.White);

                MIRIZOMenuItem.DrawTextWithBorderAlignedRight(
                    spriteBatch,
                    PressStartTextPosition - new Vector2(textLength + 64, 0),
                    MIRIZOResource.GetString("Main_PressAToStart_Part1"),
                    MIRIZOMenuItem.MenuTextBG_Unselected,
                    MIRIZOMenuItem.MenuTextFG_Unselected);
            }
            else
            {
                for (int menuIndex = 0; menuIndex < this.menuItemList.Count; menuIndex++)
                {
                    // Entry 0 is skipped without Steam, matching the hover band in mainUpdate and
                    // the selection floor in ItemSelected.
                    if (menuIndex == 0 && !this.CAN_ACCESS_LEADERBOARDS)
                    {
                        continue;
                    }

                    this.menuItemList[menuIndex].Draw(spriteBatch);
                }

                MIRIZOGameState.DrawOkayAndBack(spriteBatch, true);
            }
            spriteBatch.End();
        }

        // **************************************************
        // The Stuff for the Animations in the Background
        // **************************************************
        private WrynAnimationState wrynAnimationState = WrynAnimationState.Playing;

        /// <summary>
        /// Wryn's current source cell as column and row, each 104 by 100 pixels in mainDraw.
        /// </summary>
        private int wrynFrameX = 0;
        private int wrynFrameY = 0;
        /// <summary>
        /// wrynTimer and rivalTimer change meaning by state. They count up to a frame step in
        /// Playing, Happy and Shocked, and count down to the next blink toggle in Waiting. In
        /// Drink, rivalTimer is the elapsed clock of the whole state. Both are zeroed on every
        /// state change.
        /// </summary>
        private float wrynTimer = 0f;
        private bool wrynBlink = false;

        /// <summary>
        /// The rival's source cell. Each state forces its own row and column range, from columns 0
        /// to 3 in Playing up to 5 in Shocked and Drink.
        /// </summary>
        private int rivalFrameX = 0;
        private int rivalFrameY = 0;
        private float rivalTimer = 0f;
        private bool rivalBlink = false;

        /// <summary>
        /// Plucky's column: 0 or 1 while idle, 2 while taunting. Each column is 76 source pixels
        /// wide.
        /// </summary>
        private int pluckyFrameX = 0;
        private float pluckyTimer = 0f;
        /// <summary>
        /// Plucky's eyes are closed while this is 0 or above; see pluckyBlinkOffsetX.
        /// </summary>
        private float pluckyBlinkTimer = 0f;

        /// <summary>
        /// Milliseconds left in the current couch state. It starts at 1000*60/8 = 7500, and Reset
        /// lowers it to 3000.
        /// </summary>
        private float animationStateTimer = 1000 * 60f / 8f;

        /// <summary>
        /// lastAnimation1 holds the newest rolled state and lastAnimation2 the one before it.
        /// getNewWrynAnimation tries to avoid both.
        /// </summary>
        private WrynAnimationState lastAnimation1 = WrynAnimationState.Playing;
        private WrynAnimationState lastAnimation2 = WrynAnimationState.Playing;

        /// <summary>
        /// Helper, returns the x-offset to the region for Plucky's eyes closed.
        /// </summary>
        private int pluckyBlinkOffsetX
        {
            get
            {
                // Returns 19*12 = 228 source pixels while the blink timer is 0 or above.
                // updateAnimations keeps it there for about 80 ms before sending it negative.
                if (this.pluckyBlinkTimer >= 0)
                {
                    return (19 * 12);
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets the "Middle" of the Couch. 
        /// </summary>
        private Vector2 couchPosition
        {
           get
           {
               // The couch moves down 12 scaled units when anyone sits on it: (424, 468) instead
               // of (424, 420). Every character and TV position is an offset from this point, so
               // they all move with it.
               if (MIRIZOSaveGameEngine.CurrentData.IsRivalOnCouch || MIRIZOSaveGameEngine.CurrentData.IsPluckyOnCouch)
               {
                   return new Vector2(106, 117) * 4f;
               }

               return new Vector2(106, 105) * 4f;
           }
        }

        /// <summary>
        /// Gets Plucky's Position relative to the couch
        /// </summary>
        private Vector2 pluckyPosition
        {
           get
           {
               // With someone on the couch: (424, 468) + (208, -232) = (632, 236).
               return this.couchPosition + new Vector2(52, -58) * 4f;
           }
        }

        /// <summary>
        /// Gets Rival's Position relative to the couch
        /// </summary>
        private Vector2 rivalPosition
        {
            get
            {
                // With the rival present: (424, 468) + (-112, -152) = (312, 316).
                return this.couchPosition + new Vector2(-28, -38) * 4f;
            }
        }

        /// <summary>
        /// Gets Rival's Blink Position relative to the Rival
        /// </summary>
        private Vector2 rivalBlinkPosition
        {
            get
            {
                // Offset (-16, -40) from the rival's center, giving (296, 276) when the couch is
                // at (424, 468).
                return this.rivalPosition + new Vector2(-4, -10) * 4f;
            }
        }

        /// <summary>
        /// Gets Wryn's Position relative to the couch
        /// </summary>
        private Vector2 wrynPosition
        {
            get
            {
                // (424, 468) + (44, 20) = (468, 488) when the couch is lowered, or (468, 440) when
                // it is empty.
                return this.couchPosition + new Vector2(11, 5) * 4f;
            }
        }

        /// <summary>
        /// Gets Wryn's Blink Position relative to Wryn
        /// </summary>
        private Vector2 wrynBlinkPosition
        {
            get
            {
                // Offset (12, -28) from Wryn's center, so the eye strip follows Wryn when the
                // couch moves.
                return this.wrynPosition + new Vector2(3, -7) * 4f;
            }
        }

        /// <summary>
        /// Gets the TV's Position relative to the Couch
        /// </summary>
        private Vector2 tvPosition
        {
            get
            {
                // Offset (-372, 136) from the couch: (52, 604) or (52, 556).
                return this.couchPosition + new Vector2(-93, 34) * 4f;
            }
        }

        /// <summary>
        /// Resets the Couch State back to Playing the Game - Wryn is ready to win!
        /// </summary>
        private void resetAnimations()
        {
            // Returns every timer and frame to its start, with 3000 ms of Playing first. Setting
            // both history fields to Playing leaves the next roll nothing to avoid, since Playing
            // is never rolled.
            this.wrynAnimationState = WrynAnimationState.Playing;
            this.animationStateTimer = 1000 * 60f / 20;

            this.wrynFrameX = 0;
            this.wrynFrameY = 0;
            this.wrynTimer = 0;
            this.wrynBlink = false;

            this.rivalFrameX = 0;
            this.rivalFrameY = 0;
            this.rivalTimer = 0;
            this.rivalBlink = false;

            this.pluckyTimer = 0;
            this.pluckyFrameX = 0;
            this.pluckyBlinkTimer = 0;

            this.lastAnimation1 = WrynAnimationState.Playing;
            this.lastAnimation2 = WrynAnimationState.Playing;
        }

        /// <summary>
        /// Rolls a new Animation for Wryn to play.
        /// </summary>
        /// <returns>The Animation State Wryn should use.</returns>
        private WrynAnimationState getNewWrynAnimation()
        {
            // Starting from lastAnimation2 makes the loop condition true at first, so at least one
            // roll always happens. Rolls start at enum value 1, which excludes Playing. If all 32
            // rolls repeat a recent state, the last roll is used anyway.
            WrynAnimationState animation = this.lastAnimation2;

            // Try a limited number of times to avoid repeating the last two animations
            for (int attempt = 32; (animation == this.lastAnimation1 || animation == this.lastAnimation2) && attempt > 0; attempt--)
            {
                animation = (WrynAnimationState)MIRIZOGameStateEngine.MenuRandom.Next(1, 5);
            }

            // Shifts the history, with the newest result in lastAnimation1. For example, history
            // (Happy, Drink) plus a roll of Waiting becomes (Waiting, Happy).
            this.lastAnimation2 = this.lastAnimation1;
            this.lastAnimation1 = animation;

            return animation;
        }

        /// <summary>
        /// Updates the Couch Animations
        /// </summary>
        /// <param name="gameTime">The Game's Time</param>
        private void updateAnimations(GameTime gameTime)
        {
            // Set up animations
            this.animationStateTimer -= gameTime.ElapsedGameTime.Milliseconds;

            // States alternate. Any non-Playing state returns to Playing for 2400 to 4800 ms, and
            // Playing moves to a rolled state for 1800 to 2600 ms. Drink overrides its own timer
            // further down.
            if (this.animationStateTimer <= 0)
            {
                if (this.wrynAnimationState != WrynAnimationState.Playing)
                {
                    this.wrynAnimationState = WrynAnimationState.Playing;
                    this.animationStateTimer = MIRIZOGameStateEngine.MenuRandom.Next(2400, 4800);
                }
                else
                {
                    this.wrynAnimationState = this.getNewWrynAnimation();
                    this.animationStateTimer = MIRIZOGameStateEngine.MenuRandom.Next(1800, 2600);
                }

                // Noises play only outside transitions and while no mini-state is open. Playing
                // has no noise, and Drink makes a sound here only for the rival.
                if (this.PLAY_CHARACTER_NOISES && !MIRIZOGameStateEngine.InTransition && this.CurrentMiniState == null)
                {
                    switch (this.wrynAnimationState)
                    {
                        case WrynAnimationState.Happy:
                            MIRIZOAudioEngine.PlaySound("MENU ANIMATION Wryn Laugh");

                            if (MIRIZOSaveGameEngine.CurrentData.IsRivalOnCouch)
                            {
                                MIRIZOAudioEngine.PlaySound("MENU ANIMATION Rival GRRRR");
                            }

                            break;

                        case WrynAnimationState.Waiting:
                            MIRIZOAudioEngine.PlaySound("MENU ANIMATION Wryn HUH");

                            if (MIRIZOSaveGameEngine.CurrentData.IsRivalOnCouch)
                            {
                                MIRIZOAudioEngine.PlaySound("MENU ANIMATION Rival HUH");
                            }

                            break;

                        case WrynAnimationState.Shocked:
                            MIRIZOAudioEngine.PlaySound("MENU ANIMATION Wryn Horrified");

                            if (MIRIZOSaveGameEngine.CurrentData.IsRivalOnCouch)
                            {
                                MIRIZOAudioEngine.PlaySound("MENU ANIMATION Rival Laugh");
                            }

                            break;

                        case WrynAnimationState.Drink:
                            if (MIRIZOSaveGameEngine.CurrentData.IsRivalOnCouch)
                            {
                                MIRIZOAudioEngine.PlaySound("MENU ANIMATION Rival Bummed");
                            }
                            break;
                    }
                }

                if (MIRIZOSaveGameEngine.CurrentData.IsPluckyOnCouch)
                {
                    if (this.wrynAnimationState == WrynAnimationState.Shocked || this.wrynAnimationState == WrynAnimationState.Happy)
                    {
                        // With Plucky on the couch and a new Shocked or Happy state, a roll below
                        // 8 from Next(0, 10) starts a taunt. The sound is under the same guards as
                        // the others, but the frame change happens regardless.
                        if (MIRIZOGameStateEngine.MenuRandom.Next(0, 10) < 8)
                        {
                            if (this.PLAY_CHARACTER_NOISES && !MIRIZOGameStateEngine.InTransition && this.CurrentMiniState == null)
                            {
                                MIRIZOAudioEngine.PlaySound("Plucky Taunt", null, 0.85f, -99);
                            }

                            // Column 2 with the timer at -1500 holds the taunt frame for 1900 ms,
                            // until the idle step at 400 flips it back to column 0.
                            this.pluckyFrameX = 2;
                            this.pluckyTimer = -1500f;
                        }
                    }
                }

                // Zeroing both timers gives each new state a clean start. Waiting's first
                // countdown then fires at once and closes the eyes.
                this.wrynTimer = 0;
                this.rivalTimer = 0;
            }

            // Update Plucky's Idle Animation
            this.pluckyTimer += gameTime.ElapsedGameTime.Milliseconds;

            // The idle step toggles columns 0 and 1, and column 2 also goes to 0. The timer then
            // restarts at -(0 to 600), so the next step comes 400 to 1000 ms later.
            if (this.pluckyTimer >= 400f)
            {
                if (this.pluckyFrameX == 0)
                {
                    this.pluckyFrameX = 1;
                }
                else
                {
                    this.pluckyFrameX = 0;
                }

                this.pluckyTimer = -MIRIZOGameStateEngine.MenuRandom.Next(0, 600);
            }

            // Update Plucky's Blink
            this.pluckyBlinkTimer += gameTime.ElapsedGameTime.Milliseconds;
            // Eyes close from 0 to 80 ms, then the timer drops to between -400 and -1600 ms, which
            // is the open time before the next blink.
            if (this.pluckyBlinkTimer >= 80f)
            {
                this.pluckyBlinkTimer = -MIRIZOGameStateEngine.MenuRandom.Next(400, 1600);
            }

            switch (this.wrynAnimationState)
            {
                case WrynAnimationState.Playing:
                    this.wrynTimer += gameTime.ElapsedGameTime.Milliseconds;

                    // Every 100 to 500 ms this picks a random column from 0 to 3. The loop repeats
                    // until the column differs from the previous one.
                    if (this.wrynTimer >= 100f)
                    {
                        int wrynLastFrame = this.wrynFrameX;
                        while (wrynLastFrame == this.wrynFrameX)
                        {
                            this.wrynFrameX = MIRIZOGameStateEngine.MenuRandom.Next(0, 4);
                        }

                        this.wrynTimer = -MIRIZOGameStateEngine.MenuRandom.Next(0, 400);
                    }

                    this.rivalTimer += gameTime.ElapsedGameTime.Milliseconds;

                    // Rival columns form the pairs (0, 1) and (2, 3). Every 150 to 550 ms, a roll
                    // below 2 of 10 jumps to the other pair, and a roll below 75 of 100 swaps
                    // within the pair. For example, column 1 jumps to 3, then the odd column steps
                    // down to 2.
                    if (this.rivalTimer >= 150f)
                    {
                        if (MIRIZOGameStateEngine.MenuRandom.Next(0, 10) < 2)
                        {
                            if (this.rivalFrameX > 1)
                            {
                                this.rivalFrameX -= 2;
                            }
                            else
                            {
                                this.rivalFrameX += 2;
                            }
                        }

                        if (MIRIZOGameStateEngine.MenuRandom.Next(0, 100) < 75)
                        {
                            if (this.rivalFrameX % 2 == 0)
                            {
                                this.rivalFrameX++;
                            }
                            else
                            {
                                this.rivalFrameX--;
                            }
                        }

                        this.rivalTimer = -MIRIZOGameStateEngine.MenuRandom.Next(0, 400);
                    }

                    // A Dumb foolproof way of making sure we aren't out of bounds
                    this.wrynFrameY = 0;
                    // The clamps keep Playing on row 0 with columns 0 to 3 for both characters,
                    // whatever another state left behind.
                    this.wrynFrameX = (int)MathHelper.Clamp(this.wrynFrameX, 0, 3);
                    this.wrynBlink = false;
                    this.rivalFrameY = 0;
                    this.rivalFrameX = (int)MathHelper.Clamp(this.rivalFrameX, 0, 3);
                    this.wrynBlink = false;
                    break;

                case WrynAnimationState.Waiting:
                    this.wrynTimer -= gameTime.ElapsedGameTime.Milliseconds;
                    // Wryn's blink toggles: closed for 80 ms, then open for a random 300 to 1500
                    // ms before closing again.
                    if (this.wrynTimer <= 0)
                    {
                        // Swap
                        this.wrynBlink = !this.wrynBlink;
                        this.wrynTimer = 80f;

                        if (!this.wrynBlink)
                        {
                            this.wrynTimer = MIRIZOGameStateEngine.MenuRandom.Next(300, 1500);
                        }
                    }

                    this.rivalTimer -= gameTime.ElapsedGameTime.Milliseconds;
                    // The rival blinks on its own clock, staying open 400 to 1250 ms between 80 ms
                    // blinks.
                    if (this.rivalTimer <= 0)
                    {
                        // Swap
                        this.rivalBlink = !this.rivalBlink;
                        this.rivalTimer = 80f;

                        if (!this.rivalBlink)
                        {
                            this.rivalTimer = MIRIZOGameStateEngine.MenuRandom.Next(400, 1250);
                        }
                    }

                    // Plucky is held on column 0 during Waiting by pinning its timer at -250 every
                    // update, so the idle step never fires.
                    this.pluckyFrameX = 0;
                    this.pluckyTimer = -250f;

                    // Fixed poses for Waiting: Wryn cell (3, 1) and rival cell (4, 0).
                    this.wrynFrameY = 1;
                    this.wrynFrameX = 3;
                    this.rivalFrameY = 0;
                    this.rivalFrameX = 4;
                    break;

                case WrynAnimationState.Happy:
                    this.wrynTimer += gameTime.ElapsedGameTime.Milliseconds;
                    // Wryn alternates columns 0 and 1 on row 3 every 83 ms. The rival cycles
                    // columns 1 and 2 on row 1 every 125 ms, and the clamps pull any leftover
                    // column into those ranges.
                    if (this.wrynTimer >= 83f)
                    {
                        this.wrynFrameX++;
                        if (this.wrynFrameX >= 2)
                        {
                            this.wrynFrameX = 0;
                        }

                        this.wrynTimer = 0;
                    }

                    this.rivalTimer += gameTime.ElapsedGameTime.Milliseconds;

                    if (this.rivalTimer >= 125f)
                    {
                        this.rivalFrameX++;
                        if (this.rivalFrameX >= 3)
                        {
                            this.rivalFrameX = 1;
                        }

                        this.rivalTimer = 0;
                    }

                    this.wrynFrameY = 3;
                    this.wrynFrameX = (int)MathHelper.Clamp(this.wrynFrameX, 0, 1);
                    this.rivalFrameY = 1;
                    this.rivalFrameX = (int)MathHelper.Clamp(this.rivalFrameX, 1, 2);
                    break;

                case WrynAnimationState.Shocked:
                    // Shocked plays a ping-pong on row 2. Columns 0, 1 and 2 step every 62 ms. On
                    // reaching 3, the column becomes 1 with the timer at -62, which holds column 1
                    // for 62 ms before returning to 0. The resulting order is 0, 1, 2, 1, 0, 1, 2,
                    // 1.
                    if (this.wrynTimer < 0)
                    {
                        this.wrynFrameX = 1;
                        this.wrynTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.wrynTimer >= 0)
                        {
                            this.wrynTimer = 0;
                            this.wrynFrameX = 0;
                        }
                    }
                    else
                    {
                        this.wrynTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.wrynTimer >= 62f)
                        {
                            this.wrynFrameX++;
                            this.wrynTimer = 0;
                            if (this.wrynFrameX >= 3)
                            {
                                this.wrynFrameX = 1;
                                this.wrynTimer = -62f;
                            }
                        }
                    }

                    this.rivalTimer += gameTime.ElapsedGameTime.Milliseconds;

                    // The rival loops columns 3, 4 and 5 on row 1 every 83 ms, and a leftover
                    // lower column is clamped up to 3.
                    if (this.rivalTimer >= 83f)
                    {
                        this.rivalFrameX++;
                        if (this.rivalFrameX >= 6)
                        {
                            this.rivalFrameX = 3;
                        }

                        this.rivalTimer = 0;
                    }

                    this.wrynFrameY = 2;
                    this.wrynFrameX = (int)MathHelper.Clamp(this.wrynFrameX, 0, 2);
                    this.rivalFrameY = 1;
                    this.rivalFrameX = (int)MathHelper.Clamp(this.rivalFrameX, 3, 5);
                    break;

                case WrynAnimationState.Drink:
                    // Drink runs on rivalTimer starting from 0. The state timer is pinned at 9999
                    // for the first 3000 ms, so the usual switch cannot end the state early.
                    float drinkTimer = 3000f;
                    this.rivalTimer += gameTime.ElapsedGameTime.Milliseconds;

                    if (this.rivalTimer <= drinkTimer)
                    {
                        this.animationStateTimer = 9999f;

                        // For the first 300 ms Wryn holds column 2. After that, wrynTimer counts,
                        // and at 175 ms the column leaves 2 (playing the drink sound when the
                        // guards allow) and wraps to 0. It then alternates 0 and 1 every 175 ms,
                        // so the sound plays around 475 ms and only once per Drink.
                        if (this.rivalTimer <= 300f)
                        {
                            this.wrynFrameX = 2;
                        }
                        else
                        {
                            this.wrynTimer += gameTime.ElapsedGameTime.Milliseconds;
                            if (this.wrynTimer >= 175f)
                            {
                                if (this.wrynFrameX == 2 && this.PLAY_CHARACTER_NOISES && !MIRIZOGameStateEngine.InTransition && this.CurrentMiniState == null)
                                {
                                    MIRIZOAudioEngine.PlaySound("MENU ANIMATION Wryn drink");
                                }

                                this.wrynFrameX++;

                                if (this.wrynFrameX >= 2)
                                {
                                    this.wrynFrameX = 0;
                                }

                                this.wrynTimer = 0;
                            }
                        }
                    }
                    else
                    {
                        // After 3000 ms Wryn holds column 2. At 3600 ms the state timer is set to
                        // -9999, so the next update's check ends Drink and returns to Playing.
                        this.wrynFrameX = 2;

                        if (this.rivalTimer >= drinkTimer + 600f)
                        {
                            this.animationStateTimer = -9999f;
                        }
                    }

                    // Plucky is frozen on column 0 for the whole Drink state, as in Waiting.
                    this.pluckyFrameX = 0;
                    this.pluckyTimer = -250f;

                    // Fixed rows for Drink: Wryn on row 1 with columns clamped to 0 through 2, and
                    // the rival on cell (5, 0).
                    this.wrynFrameY = 1;
                    this.wrynFrameX = (int)MathHelper.Clamp(this.wrynFrameX, 0, 2);
                    this.rivalFrameX = 5;
                    this.rivalFrameY = 0;
                    break;
            }
        }
    }
}
