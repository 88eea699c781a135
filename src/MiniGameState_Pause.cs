/*
 * Runs the in-game pause menu as one shared instance that sits over play. Reset prepares it each
 * time it opens, Update reads the mouse and advances an intro animation, and Draw renders the
 * overlay from that same state. The four entries are Resume, Loadout, a mode-specific Restart and
 * Quit. Restart and Quit first open a Yes/No confirmation, tracked by isTryingToQuit and
 * isYesSelected, and only a confirmed Yes saves and leaves. The overridden move and press hooks
 * and the mouse handling all end up in chooseItem or pressedCancel. loadContent must fill
 * menuItemList before Reset runs, because Reset indexes menuItemList[2].
 */
namespace Bleed_II
{
    public class MiniGameState_Pause : MiniGameState
    {
        /// <summary>
        /// The single shared instance, created on the first GetInstance call. The private
        /// constructor keeps other code from making a second one.
        /// </summary>
        private static MiniGameState_Pause instance;

        /// <summary>
        /// Entries in display order: 0 Resume, 1 Loadout, 2 Restart, 3 Quit. chooseItem, Reset and
        /// Draw all rely on these index positions.
        /// </summary>
        private System.Collections.Generic.List<MIRIZOMenuItem> menuItemList = new System.Collections.Generic.List<MIRIZOMenuItem>();

        /// <summary>
        /// True while the Yes/No confirmation for Restart or Quit is open. While it is set, up and
        /// down are ignored, left and right pick an answer, and the mouse list hit test is skipped.
        /// </summary>
        private bool isTryingToQuit;
        /// <summary>
        /// Which answer the confirmation currently shows as chosen. It is reset to false (No) each
        /// time the dialog opens, so a careless confirm press backs out.
        /// </summary>
        private bool isYesSelected;

        /// <summary>
        /// Backing value for ItemSelected. Always write through the property so the value stays
        /// clamped to a valid index.
        /// </summary>
        private int itemSelected;

        /// <summary>
        /// Intro animation progress. Reset sets it to 0, and Update eases it toward 1. The title
        /// position, dimming, letterbox size and alpha are all derived from it.
        /// </summary>
        private float transitionPercent;

        private MiniGameState_Pause()
        {
        }

        public static MiniGameState_Pause GetInstance()
        {
            if (instance == null)
            {
                instance = new MiniGameState_Pause();
            }

            return instance;
        }

        protected override void loadContent()
        {
            this.menuItemList.Clear();
            // Positions are in a 320x180 layout scaled by 4, so Resume sits at (640, 296) and each
            // later entry is 56 pixels lower. Restart starts with the general label, and Reset
            // swaps in the mode-specific one.
            this.menuItemList.Add(
                new MIRIZOMenuItem(
                    MIRIZOResource.GetString("Pause_Resume_Label"), new Microsoft.Xna.Framework.Vector2(160f, 74f) * 4f));
            this.menuItemList.Add(
                new MIRIZOMenuItem(
                    MIRIZOResource.GetString("Pause_Loadout_Label"), new Microsoft.Xna.Framework.Vector2(160f, 88f) * 4f));
            this.menuItemList.Add(
                new MIRIZOMenuItem(
                    MIRIZOResource.GetString("Pause_Restart_General_Label"), new Microsoft.Xna.Framework.Vector2(160f, 102f) * 4f));
            this.menuItemList.Add(
                new MIRIZOMenuItem(
                    MIRIZOResource.GetString("Pause_Quit_Label"), new Microsoft.Xna.Framework.Vector2(160f, 116f) * 4f));

            base.loadContent();
        }

        private string restartString
        {
            // Arcade is checked first, then Story, then Endless, and the general label is the
            // fallback when no mode flag is set.
            get
            {
                if (GameState_Playing.IsArcadeMode)
                {
                    return MIRIZOResource.GetString("Pause_Restart_Arcade_Label");
                }
                else if (GameState_Playing.IsStoryMode)
                {
                    return MIRIZOResource.GetString("Pause_Restart_Story_Label");
                }
                else if (GameState_Playing.IsEndlessMode)
                {
                    return MIRIZOResource.GetString("Pause_Restart_Endless_Label");
                }

                return MIRIZOResource.GetString("Pause_Restart_General_Label");
            }
        }

        public override void Reset(MIRIZOGameState parent)
        {
            // Every time the menu is opened it starts on Resume with the confirmation closed.
            this.ItemSelected = 0;

            this.isTryingToQuit = false;
            this.isYesSelected = false;

            foreach (MIRIZOMenuItem menuItem in this.menuItemList)
            {
                menuItem.Initialize(0f);
            }

            // Index 2 is the Restart entry. Its label is refreshed on each open because the game
            // mode can differ between pauses.
            this.menuItemList[2].ReplaceMenuText(this.restartString);

            // Music is halved while paused. Resume and cancel set it back to 1.
            MIRIZOAudioEngine.MusicFadeVolume = 0.5f;
            // Zero makes the next Update play the pause sound and start the slide-in animation.
            this.transitionPercent = 0f;

            base.Reset(parent);
        }

        private int MaxMenuItems
        {
            // Highest valid index, not the count. With four entries it is 3, and an empty or null
            // list gives 0.
            get { return menuItemList != null && menuItemList.Count > 0 ? menuItemList.Count - 1 : 0; }
        }

        public int ItemSelected
        {
            get { return this.itemSelected; }
            set
            {
                // The sound is decided from the requested value before clamping. For example,
                // moving up while on item 0 asks for -1, plays the sound, and then clamps back to
                // 0.
                if (this.itemSelected != value)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                }

                this.itemSelected = value;

                if (this.itemSelected < 0)
                {
                    this.itemSelected = 0;
                }

                if (this.itemSelected > this.MaxMenuItems)
                {
                    this.itemSelected = this.MaxMenuItems;
                }
            }
        }

        protected override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            for (int i = 0; i < this.menuItemList.Count; i++)
            {
                this.menuItemList[i].Update();
            }

            // Coarse test first: the cursor must lie between the top of entry 0 and the bottom of
            // the last entry, and within entry 0's horizontal bounds. Only then is each entry's
            // rectangle checked. Hovering selects an entry, and the last matching rectangle wins.
            if (!this.isTryingToQuit &&
                Game1.CursorPosition_ScreenSpace.Y > this.menuItemList[0].MenuBounds.Top &&
                Game1.CursorPosition_ScreenSpace.Y < this.menuItemList[MaxMenuItems].MenuBounds.Bottom &&
                Game1.CursorPosition_ScreenSpace.X > this.menuItemList[0].MenuBounds.Left &&
                Game1.CursorPosition_ScreenSpace.X < this.menuItemList[0].MenuBounds.Right)
            {
                for (int i = 0; i < this.menuItemList.Count; i++)
                {
                    if (this.menuItemList[i].MenuBounds.Contains(
                        (int)Game1.CursorPosition_ScreenSpace.X,
                        (int)Game1.CursorPosition_ScreenSpace.Y))
                    {
                        this.ItemSelected = i;
                    }
                }

                // Edge-triggered: it fires only on the frame the left button goes from released to
                // pressed, and never during a state transition, so holding the button does not
                // repeat the action.
                if (Game1.MouseState.LeftButton == Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                    Game1.PreviousMouseState.LeftButton != Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                    !MIRIZOGameStateEngine.InTransition)
                {
                    this.pressedOK();
                }
            }

            // Hit area of the Yes/No buttons. From drawYesNo's maths, No is drawn from x 432 to
            // 608 and Yes from 664 to 840, both from y 560 to 624. The excluded band from 616 to
            // 664 is the gap between them, and x 640 splits it into No on the left and Yes on the
            // right.
            if (this.isTryingToQuit &&
                Game1.CursorPosition_ScreenSpace.Y > 556 &&
                Game1.CursorPosition_ScreenSpace.Y < 628 &&
                Game1.CursorPosition_ScreenSpace.X > 432 &&
                Game1.CursorPosition_ScreenSpace.X < 848 &&
                (Game1.CursorPosition_ScreenSpace.X < 616 || Game1.CursorPosition_ScreenSpace.X > 664))
            {
                // The sound only plays when the answer actually changes, so resting the cursor on
                // a button does not repeat it every frame.
                if (Game1.CursorPosition_ScreenSpace.X < 640)
                {
                    if (this.isYesSelected)
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                    }

                    this.isYesSelected = false;
                }
                else
                {
                    if (!this.isYesSelected)
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                    }

                    this.isYesSelected = true;
                }

                if (Game1.MouseState.LeftButton == Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                    Game1.PreviousMouseState.LeftButton != Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                    !MIRIZOGameStateEngine.InTransition)
                {
                    // Clicking either button confirms the answer just set by hovering. chooseItem
                    // then either performs the action or closes the dialog.
                    this.pressedOK();
                }
            }

            // Runs after the mouse may have changed the selection, so the highlight matches this
            // frame's choice.
            this.menuItemList[this.ItemSelected].IsHighlighted = true;

            // Right click acts as back, using the same press-edge and transition checks as the
            // left button.
            if (Game1.MouseState.RightButton == Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                Game1.PreviousMouseState.RightButton != Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                !MIRIZOGameStateEngine.InTransition)
            {
                this.pressedCancel();
            }

            // The sound plays only on the first frame after Reset. Setting a tiny positive value
            // keeps it from playing again while the value grows.
            if (this.transitionPercent <= 0f)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("PAUSE");
                this.transitionPercent = 0.000001f;
            }

            // Eases a fixed 40% of the remaining distance each frame: 0.000001, then about 0.4,
            // 0.64, 0.784 and so on. It approaches 1 without reaching it exactly;
            // ForceTransitionDone sets exactly 1.
            this.transitionPercent = Microsoft.Xna.Framework.MathHelper.Lerp(this.transitionPercent, 1f, 0.4f);

            base.Update(gameTime);
        }

        protected override void moveUp()
        {
            // Up and down only move through the list while no confirmation is open.
            if (!this.isTryingToQuit)
            {
                this.ItemSelected--;
            }
        }

        protected override void moveDown()
        {
            if (!this.isTryingToQuit)
            {
                this.ItemSelected++;
            }
        }

        protected override void moveLeft()
        {
            // Left always means No and right always means Yes. The sound plays even when the
            // answer is already selected.
            if (this.isTryingToQuit)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                this.isYesSelected = false;
            }
        }

        protected override void moveRight()
        {
            if (this.isTryingToQuit)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                this.isYesSelected = true;
            }
        }

        protected override void pressedOK()
        {
            // Confirm has a single meaning here. The same path serves the confirm hook and mouse
            // clicks.
            this.chooseItem();
        }

        private void chooseItem()
        {
            switch (this.ItemSelected)
            {
                // Resume: music goes back to full volume before the menu closes.
                case 0:
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");

                    MIRIZOAudioEngine.MusicFadeVolume = 1f;

                    this.CloseMe();

                    break;
                case 1:
                    // When loadout is not allowed, the entry only gives the back sound, and Draw
                    // greys it out.
                    if (this.IsLoadoutRestricted)
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                    }
                    else
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");

                        // Swaps this pause menu for the loadout mini-state inside the playing
                        // state.
                        GameState_Playing.GetInstance().SetMiniState(MiniGameState_Loadout.GetInstance());
                    }

                    break;
                // Handles both Restart (2) and Quit (3). The first confirm opens the dialog, the
                // second acts on the answer.
                default:
                    if (this.isTryingToQuit)
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");

                        if (this.isYesSelected)
                        {
                            // The same message is recorded whether the confirmed action was
                            // Restart or Quit.
                            GALVEVIAMessageRecorder.Record_Exhibition("Quit the game.", true);

                            // Loops are stopped and progress is saved before either leaving path
                            // runs.
                            MIRIZOAudioEngine.StopLoopingCues();
                            MIRIZOSaveGameEngine.Save();

                            if (this.ItemSelected == 2)
                            {
                                MIRIZOReplayEngine.Reset(false, false);

                                this.restartGame();
                            }
                            else
                            {
                                // quitToMenu reads IsWatchingReplay to pick its destination.
                                // Calling it before MIRIZOReplayEngine.Reset makes that choice
                                // against the replay state as it stood when the menu was used.
                                this.quitToMenu();

                                MIRIZOReplayEngine.Reset(false, false);

                                // Leaving a daily endless run also calls the engine's post-daily
                                // character reset.
                                if (GameState_Playing.IsEndlessMode && 
                                    Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.IsDailyRun)
                                {
                                    Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.ResetCharacters_AfterDaily();
                                }
                            }
                        }
                        else
                        {
                            // Answering No closes the dialog and returns to the list, with the
                            // same entry still selected.
                            this.isTryingToQuit = false;
                            this.isYesSelected = false;
                        }
                    }
                    else if (this.ItemSelected == 2 && this.IsRestartRestricted)
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                    }
                    else
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");

                        // The dialog opens with No chosen.
                        this.isTryingToQuit = true;
                        this.isYesSelected = false;
                    }

                    break;
            }
        }

        protected override void pressedCancel()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");

            // Back first closes an open confirmation. Only when none is open does it resume play,
            // like the Resume entry.
            if (this.isTryingToQuit)
            {
                this.isTryingToQuit = false;
                this.isYesSelected = false;
            }
            else
            {
                MIRIZOAudioEngine.MusicFadeVolume = 1f;

                this.CloseMe();
            }
        }

        private bool IsRestartRestricted
        {
            get
            {
                // Restart is blocked while watching a replay and during an endless daily run.
                if (MIRIZOReplayEngine.IsWatchingReplay)
                {
                    return true;
                }
                else if (GameState_Playing.IsEndlessMode &&
                         Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.IsDailyRun)
                {
                    return true;
                }

                return false;
            }
        }

        private bool IsLoadoutRestricted
        {
            get
            {
                // By operator precedence this reads: watching a replay, or player one is none of
                // Wryn, Twyn or Rival, or co-op is on and player two is none of those three. Any
                // one of these blocks the loadout.
                if (MIRIZOReplayEngine.IsWatchingReplay ||
                    (!(Game1.Player is Player_Wryn) &&
                     !(Game1.Player is Player_Twyn) &&
                     !(Game1.Player is Player_Rival) ||
                     Game1.IsCoop &&
                     !(Game1.PlayerTwo is Player_Wryn) &&
                     !(Game1.PlayerTwo is Player_Twyn) &&
                     !(Game1.PlayerTwo is Player_Rival)))
                {
                    return true;
                }

                return false;
            }
        }

        private void restartGame()
        {
            // Arcade and Endless restart their whole mode, Challenge restarts the current level,
            // and Story restarts its chapter.
            if (GameState_Playing.IsArcadeMode)
            {
                GameState_Arcade.BeginArcadeMode();
            }
            else if (GameState_Playing.IsEndlessMode)
            {
                // An endless restart breaks the streak. A seeded run replays the same seed, and
                // otherwise -1 is passed.
                MIRIZOSaveGameEngine.CurrentData.EndlessRecords_ResetStreak();

                if (Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.IsSeededRun)
                {
                    GameState_Endless.BeginEndlessMode(Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.CurrentSeed, false);
                }
                else
                {
                    GameState_Endless.BeginEndlessMode(-1, false);
                }
            }
            else if (GameState_Playing.IsChallengeMode)
            {
                GameState_Playing.GetInstance().RestartCurrentLevel();
            }
            else if (GameState_Playing.IsStoryMode)
            {
                // Story restarts from the first level of the current chapter, whichever level of
                // it is active. The intro index runs from 0 for the city chapter to 6 for the
                // final chapter.
                if (GameState_Playing.CurrentLevel is Level_1_city_1 ||
                           GameState_Playing.CurrentLevel is Level_1_city_2 ||
                           GameState_Playing.CurrentLevel is Level_1_city_3 ||
                           GameState_Playing.CurrentLevel is Level_1_city_4 ||
                           GameState_Playing.CurrentLevel is Level_1_city_5 ||
                           GameState_Playing.CurrentLevel is Level_1_city_6)
                {
                    GameState_Playing.GetInstance().BeginMission<Level_1_city_1>(Transition_LevelIntro.GetInstance(0));
                }
                else if (GameState_Playing.CurrentLevel is Level_2_highway_1 ||
                         GameState_Playing.CurrentLevel is Level_2_highway_2 ||
                         GameState_Playing.CurrentLevel is Level_2_highway_3)
                {
                    GameState_Playing.GetInstance().BeginMission<Level_2_highway_1>(Transition_LevelIntro.GetInstance(1));
                }
                else if (GameState_Playing.CurrentLevel is Level_3_airship_1 ||
                         GameState_Playing.CurrentLevel is Level_3_airship_2 ||
                         GameState_Playing.CurrentLevel is Level_3_airship_3)
                {
                    GameState_Playing.GetInstance().BeginMission<Level_3_airship_1>(Transition_LevelIntro.GetInstance(2));
                }
                else if (GameState_Playing.CurrentLevel is Level_4_launch_1 ||
                         GameState_Playing.CurrentLevel is Level_4_launch_2 ||
                         GameState_Playing.CurrentLevel is Level_4_launch_3)
                {
                    GameState_Playing.GetInstance().BeginMission<Level_4_launch_1>(Transition_LevelIntro.GetInstance(3));
                }
                else if (GameState_Playing.CurrentLevel is Level_5_space_1 ||
                         GameState_Playing.CurrentLevel is Level_5_space_2 ||
                         GameState_Playing.CurrentLevel is Level_5_space_3 ||
                         GameState_Playing.CurrentLevel is Level_5_space_4)
                {
                    GameState_Playing.GetInstance().BeginMission<Level_5_space_1>(Transition_LevelIntro.GetInstance(4));
                }
                else if (GameState_Playing.CurrentLevel is Level_6_arena_1)
                {
                    GameState_Playing.GetInstance().BeginMission<Level_6_arena_1>(Transition_LevelIntro.GetInstance(5));
                }
                else if (GameState_Playing.CurrentLevel is Level_7_final_1 ||
                         GameState_Playing.CurrentLevel is Level_7_final_2 ||
                         GameState_Playing.CurrentLevel is Level_7_final_3 ||
                         GameState_Playing.CurrentLevel is Level_7_final_4 ||
                         GameState_Playing.CurrentLevel is Level_7_final_5)
                {
                    GameState_Playing.GetInstance().BeginMission<Level_7_final_1>(Transition_LevelIntro.GetInstance(6));
                }
                else
                {
                    // A story level outside these chapters cannot be restarted from here, so the
                    // menu is left instead.
                    this.quitToMenu();
                }
            }
        }

        private void quitToMenu()
        {
            // A replay returns to the leaderboards, and each mode returns to its own menu, with
            // level select as the fallback. Leaving endless also resets the streak, as a restart
            // does.
            if (MIRIZOReplayEngine.IsWatchingReplay)
            {
                MIRIZOGameStateEngine.ChangeGameState(GameState_Leaderboards.GetInstance());
            }
            else if (GameState_Playing.IsArcadeMode)
            {
                MIRIZOGameStateEngine.ChangeGameState(GameState_Arcade.GetInstance());
            }
            else if (GameState_Playing.IsChallengeMode)
            {
                MIRIZOGameStateEngine.ChangeGameState(GameState_Challenge.GetInstance());
            }
            else if (GameState_Playing.IsEndlessMode)
            {
                MIRIZOSaveGameEngine.CurrentData.EndlessRecords_ResetStreak();
     
                MIRIZOGameStateEngine.ChangeGameState(GameState_Endless.GetInstance());
            }
            else
            {
                MIRIZOGameStateEngine.ChangeGameState(GameState_LevelSelect.GetInstance());
            }
        }

        private Microsoft.Xna.Framework.Vector2 titlePosition
        {
            get
            {
                // Slides the title from off-screen at x -1024 to x 264, at a fixed y of 112,
                // following transitionPercent.
                return Microsoft.Xna.Framework.Vector2.Lerp(
                    new Microsoft.Xna.Framework.Vector2(-256f, 28f) * 4f,
                    new Microsoft.Xna.Framework.Vector2(66f, 28f) * 4f,
                    this.transitionPercent);
            }
        }

        private byte darknessAlpha
        {
            // Background dimming fades up to half opacity (128), while the letterbox bars fade up
            // to fully opaque (255).
            get { return (byte)(this.transitionPercent * 128); }
        }

        private byte letterboxAlpha
        {
            get { return (byte)(this.transitionPercent * 255); }
        }

        private Microsoft.Xna.Framework.Rectangle rectLetterboxTop
        {
            get
            {
                // The top bar grows down from the screen top to 128 pixels tall on the 1280x720
                // screen.
                return new Microsoft.Xna.Framework.Rectangle(
                    0,
                    0,
                    1280,
                    (int)(128 * this.transitionPercent));
            }
        }

        private Microsoft.Xna.Framework.Rectangle rectLetterboxBottom
        {
            get
            {
                // The bottom bar's top edge rises from 720 to 592 as the animation runs, while its
                // height stays at 160.
                return new Microsoft.Xna.Framework.Rectangle(
                    0,
                    720 - (int)(128 * this.transitionPercent),
                    1280,
                    (int)(160));
            }
        }

        public void ForceTransitionDone()
        {
            // Skips the slide-in by jumping straight to the end values.
            this.transitionPercent = 1f;
        }

        public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch)
        {
            bool drawYes = true;

            // Draw order matters: dimming, letterbox, seed label, title, entries, disabled
            // overlays, confirmation, then the okay/back hints. Each later layer is drawn over the
            // earlier ones.
            spriteBatch.Draw(
                Game1.Empty,
                new Microsoft.Xna.Framework.Rectangle(0, 0, 1280, 720),
                new Microsoft.Xna.Framework.Color(0, 0, 0, (int)this.darknessAlpha));

            spriteBatch.Draw(Game1.Empty, this.rectLetterboxTop, new Microsoft.Xna.Framework.Color(0, 0, 0, (int)this.letterboxAlpha));
            spriteBatch.Draw(Game1.Empty, this.rectLetterboxBottom, new Microsoft.Xna.Framework.Color(0, 0, 0, (int)this.letterboxAlpha));

            // The label is shown only for endless runs with a non-negative seed and not during a
            // state transition. Daily runs show their label instead of the seed.
            if (GameState_Playing.IsEndlessMode && Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.CurrentSeed >= 0 &&
                !MIRIZOGameStateEngine.InTransition)
            {
                if (Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.IsDailyRun)
                {
                    MIRIZOMenuItem.DrawTextWithBorderCentered(
                        spriteBatch,
                        new Microsoft.Xna.Framework.Vector2(160f, 24f) * 4f,
                        MIRIZOResource.GetString("Endless_DailyRun_Label"),
                        new Microsoft.Xna.Framework.Color(50, 0, 51),
                        new Microsoft.Xna.Framework.Color(127, 80, 127));
                }
                else
                {
                    MIRIZOMenuItem.DrawTextWithBorderCentered(
                        spriteBatch,
                        new Microsoft.Xna.Framework.Vector2(160f, 24f) * 4f,
                        MIRIZOResource.GetString("Endless_Seed_Label") + ": " + Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.CurrentSeedAsString,
                        new Microsoft.Xna.Framework.Color(50, 0, 51),
                        new Microsoft.Xna.Framework.Color(127, 80, 127));
                }
            }

            // Draws a 176x36 region of the titles sheet at four times scale, from the animated
            // top-left position.
            spriteBatch.Draw(
                MIRIZOGameStateEngine.MenuTitlesTexture,
                this.titlePosition,
                new Microsoft.Xna.Framework.Rectangle(140, 114, 176, 36),
                Microsoft.Xna.Framework.Color.White,
                0f,
                Microsoft.Xna.Framework.Vector2.Zero,
                4f,
                Microsoft.Xna.Framework.Graphics.SpriteEffects.None,
                0f);

            foreach (MIRIZOMenuItem menuItem in this.menuItemList)
            {
                menuItem.Draw(spriteBatch);
            }

            // Redrawn with the disabled style on top of the normal entry, at the same position and
            // highlight state, so a blocked entry still moves and highlights.
            if (this.menuItemList != null && this.menuItemList.Count >= 2 && this.IsLoadoutRestricted)
            {
                MIRIZOMenuItem.DrawDisabledMenuItem(
                    spriteBatch,
                    MIRIZOResource.GetString("Pause_Loadout_Label"),
                    this.menuItemList[1].FinalPosition,
                    this.menuItemList[1].IsHighlighted);
            }

            // Uses the entry's current text, which Reset set to the mode-specific restart label.
            if (this.menuItemList != null && this.menuItemList.Count >= 3 && this.IsRestartRestricted)
            {
                MIRIZOMenuItem.DrawDisabledMenuItem(
                    spriteBatch,
                    this.menuItemList[2].MenuText,
                    this.menuItemList[2].FinalPosition,
                    this.menuItemList[2].IsHighlighted);
            }

            if (this.isTryingToQuit)
            {
                // An extra half-dark layer over the whole screen, including the menu, sets the
                // dialog apart.
                spriteBatch.Draw(
                    Game1.Empty,
                    new Microsoft.Xna.Framework.Rectangle(0, 0, 1280, 720),
                    new Microsoft.Xna.Framework.Color(0, 0, 0, 128));

                MIRIZOMenuItem.DrawTextWithBorder(
                    spriteBatch,
                    new Microsoft.Xna.Framework.Vector2(125f, 126f) * 4f,
                    MIRIZOResource.GetString("Pause_Confirm_Label"),
                    MIRIZOMenuItem.MenuTextBG_Unselected,
                    MIRIZOMenuItem.MenuTextFG_Unselected);

                // No is highlighted when Yes is not chosen. Exactly one of the two buttons is
                // highlighted at any time.
                drawYesNo(spriteBatch, new Microsoft.Xna.Framework.Vector2(130f, 149f) * 4f, !this.isYesSelected, false);
                drawYesNo(spriteBatch,
                          new Microsoft.Xna.Framework.Vector2(188f, 149f) * 4f,
                          this.isYesSelected == drawYes,
                          true);
            }

            MIRIZOGameState.DrawOkayAndBack(spriteBatch, true);

            base.Draw(spriteBatch);
        }

        /// <summary>
        /// Draws one confirmation button centred on the given point, with its label drawn on top.
        /// </summary>
        public static void drawYesNo(
            Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch,
            Microsoft.Xna.Framework.Vector2 center,
            bool isHighlighted,
            bool drawYes)
        {
            int yOffset = 0;

            if (isHighlighted)
            {
                // The highlighted button artwork is the 16-pixel row directly below the normal one
                // in the sheet.
                yOffset = 16;
            }

            // The origin (22, 8) is the centre of the 44x16 source region. At scale 4 the button
            // is 176x64, centred 4 pixels above the given point.
            spriteBatch.Draw(
                MIRIZOGameStateEngine.MenuItemsTexture,
                center - new Microsoft.Xna.Framework.Vector2(0f, 4f),
                new Microsoft.Xna.Framework.Rectangle(348, 372 + yOffset, 44, 16),
                Microsoft.Xna.Framework.Color.White,
                0f,
                new Microsoft.Xna.Framework.Vector2(22, 8),
                4f,
                Microsoft.Xna.Framework.Graphics.SpriteEffects.None,
                0f);

            string menuString = MIRIZOResource.GetString("General_No_Label");
            if (drawYes)
            {
                menuString = MIRIZOResource.GetString("General_Yes_Label");
            }

            Microsoft.Xna.Framework.Color bgColor = MIRIZOMenuItem.MenuTextBG_Unselected,
                                          fgColor = MIRIZOMenuItem.MenuTextFG_Unselected;

            // Highlighted buttons use the selected text colours, so the label matches the button
            // art.
            if (isHighlighted)
            {
                bgColor = MIRIZOMenuItem.MenuTextBG_Selected;
                fgColor = MIRIZOMenuItem.MenuTextFG_Selected;
            }

            MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, center, menuString, bgColor, fgColor);
        }
    }
}
