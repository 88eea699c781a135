/*
 * Runs the play menu, where the player picks Story, Arcade, Endless or Challenge mode or goes
 * back, and where a second gamepad can join or leave co-op. Each frame, mainUpdate turns mouse
 * position and clicks into a value of ItemSelected, and the arrow handlers step that value up or
 * down. pressedOK then maps it to a game-state change. Index 0 is the character panel above the
 * list, and indices 1 to 5 map to menuItemList[index - 1]. The static GameState_Playing.PlayerOne
 * and PlayerTwo fields are rebuilt whenever a pad joins, leaves or swaps, and mainDraw reads
 * Game1.Player and Game1.PlayerTwo to draw the icons.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

namespace Bleed_II
{
    /// <summary>
    /// Lazily created singleton game state. Screen positions are written on a small grid and
    /// multiplied by 4, so (160, 72) becomes pixel (640, 288).
    /// </summary>
    public class GameState_MainPlay : MIRIZOGameState
    {
        /// <summary>
        /// Shared instance returned by GetInstance; the private constructor keeps it the only one.
        /// </summary>
        private static GameState_MainPlay instance;

        /// <summary>
        /// Backing field for ItemSelected: 0 is the character panel, and 1 to 5 are the menu
        /// entries in the order loadContent adds them.
        /// </summary>
        private int itemSelected;

        /// <summary>
        /// Filled by loadContent with five entries; mainUpdate's hit tests index it directly, so
        /// they expect it to be populated.
        /// </summary>
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();

        /// <summary>
        /// Runs from -300 up to 1250 milliseconds. The co-op hint is drawn only while it is
        /// non-negative, giving about 1.25 s visible and 0.3 s hidden.
        /// </summary>
        private float coopInstructionBlinkTimer = 0f;

        public static GameState_MainPlay GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_MainPlay();
            }
            return instance;
        }

        private GameState_MainPlay() { }

        /// <summary>
        /// Number of menu entries, or 0 when the list is null or empty; it is also the highest
        /// index ItemSelected may take.
        /// </summary>
        private int MaxMenuItems
        {
            get
            {
                if (this.menuItemList != null && this.menuItemList.Count > 0)
                {
                    return this.menuItemList.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The setter plays the move sound only when the value really changes, then clamps. A value
        /// below 0 becomes 0, a value of 0 becomes 1 while the panel is hidden, and anything above
        /// MaxMenuItems is capped, so with five items 7 becomes 5.
        /// </summary>
        public int ItemSelected
        {
            get { return this.itemSelected; }
            set
            {
                if (this.itemSelected != value)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move"); 
                }
                this.itemSelected = value;

                if (this.itemSelected < 0)
                {
                    this.itemSelected = 0;
                }
                
                // Without the panel, index 0 has nothing to point at, so selection is pushed to
                // the first list entry.
                if (!this.ShowPlayerPanel && this.itemSelected < 1)
                {
                    this.itemSelected = 1;
                }

                if (this.itemSelected > this.MaxMenuItems)
                {
                    this.itemSelected = this.MaxMenuItems;
                }
            }
        }

        /// <summary>
        /// Builds the five entries in a vertical column: each one sits SPACE_BETWEEN_ITEMS grid
        /// units below the last and is then scaled by 4. The order here fixes the indices that
        /// pressedOK switches on.
        /// </summary>
        protected override void loadContent()
        {
            string cArcade1 = MIRIZOResource.GetString("Play_Arcade_Desc1");
            string cArcade2 = MIRIZOResource.GetString("Play_Arcade_Desc2");

            // Console builds swap in the Arcade description strings whose keys end in
            // NoLeaderboards.
            if (Game1.IsConsoleVersion)
            {
                cArcade1 = MIRIZOResource.GetString("Play_Arcade_Desc1_NoLeaderboards");
                cArcade2 = MIRIZOResource.GetString("Play_Arcade_Desc2_NoLeaderboards");
            }

            // Cleared first so that calling loadContent again rebuilds the list rather than
            // appending another five items.
            this.menuItemList.Clear();

            Vector2 menuCentre = new Vector2(160f, 72f) * 4f;
            this.menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Play_Story_Label"), menuCentre, true, MIRIZOResource.GetString("Play_Story_Desc1"), MIRIZOResource.GetString("Play_Story_Desc2"), null));
            this.menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Play_Arcade_Label"), menuCentre + new Vector2(0f, MIRIZOMenuItem.SPACE_BETWEEN_ITEMS) * 4f, true, cArcade1, cArcade2, null));
            this.menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Play_Endless_Label"), menuCentre + new Vector2(0f, MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 2) * 4f, true, MIRIZOResource.GetString("Play_Endless_Desc1"), MIRIZOResource.GetString("Play_Endless_Desc2"), null));
            this.menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Play_Challenge_Label"), menuCentre + new Vector2(0f, MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 3) * 4f, true, MIRIZOResource.GetString("Play_Challenge_Desc1"), MIRIZOResource.GetString("Play_Challenge_Desc2"), null));
            this.menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"), menuCentre + new Vector2(0f, MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 4) * 4f, true, null, null, null));

            base.loadContent();
        }

        /// <summary>
        /// Re-initialises every menu item with 0 before the base reset runs.
        /// </summary>
        public override void Reset()
        {
            foreach (MIRIZOMenuItem item in this.menuItemList)
            {
                item.Initialize(0f);
            }
            base.Reset();
        }

        protected override void backgroundUpdate(GameTime gameTime)
        {
            GameState_MainPlay.GameStateBackground.Update(gameTime);
            base.backgroundUpdate(gameTime);
        }

        /// <summary>
        /// Per-frame logic. Mouse input is handled first, then the highlight, cancel, blink timer,
        /// a clamp pass and the base update. Co-op join, leave and swap input from gamepads comes
        /// last.
        /// </summary>
        protected override void mainUpdate(GameTime gameTime)
        {
            // Forced back to Story every frame while this menu is active.
            GameState_Playing.GameMode = GameMode.Story;

            for (int i = 0; i < this.menuItemList.Count; i++)
            {
                this.menuItemList[i].Update();
            }

            // Panel hit box spans pixels 324 to 952 across and 100 to 228 down (81..238 by 25..57
            // grid units). It only counts when the panel is shown.
            if (this.ShowPlayerPanel && Game1.CursorPosition_ScreenSpace.X > 81 * 4 && Game1.CursorPosition_ScreenSpace.X < 238 * 4 && Game1.CursorPosition_ScreenSpace.Y > 25 * 4 && Game1.CursorPosition_ScreenSpace.Y < 57 * 4)
            {
                this.ItemSelected = 0;
                // A click counts only on the frame the left button goes down, and not while a
                // state transition is running.
                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
                {
                    this.pressedOK();
                }
            }
            else
            {
                // Quick rejection test: the cursor must lie between the top of the first item and
                // the bottom of the last, and within the first item's horizontal span. Only then
                // are individual items checked.
                if (Game1.CursorPosition_ScreenSpace.Y > this.menuItemList[0].MenuBounds.Top && Game1.CursorPosition_ScreenSpace.Y < this.menuItemList[this.MaxMenuItems - 1].MenuBounds.Bottom && Game1.CursorPosition_ScreenSpace.X > this.menuItemList[0].MenuBounds.Left && Game1.CursorPosition_ScreenSpace.X < this.menuItemList[0].MenuBounds.Right)
                {
                    for (int i = 0; i < this.menuItemList.Count; i++)
                    {
                        if (this.menuItemList[i].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                        {
                            // List index i maps to selection i + 1 because index 0 is the panel.
                            this.ItemSelected = i + 1;
                        }
                    }

                    // A click anywhere inside the column's outer box confirms the current
                    // selection, even if it falls in a gap between item bounds.
                    if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
                    {
                        this.pressedOK();
                    }
                }
            }

            // Only list entries are highlighted here; the panel's highlight is drawn in mainDraw
            // from ItemSelected == 0.
            if (this.ItemSelected > 0)
            {
                this.menuItemList[this.ItemSelected - 1].IsHighlighted = true;
            }

            if (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
            {
                this.pressedCancel();
            }

            // Adds the millisecond component of this frame's elapsed time.
            this.coopInstructionBlinkTimer += (float)gameTime.ElapsedGameTime.Milliseconds;

            // Resetting to -300 rather than 0 gives the hidden phase of the blink.
            if (this.coopInstructionBlinkTimer >= 1250f)
            {
                this.coopInstructionBlinkTimer = -300f;
            }

            // Assigning the value to itself reruns the setter's clamps without the sound. For
            // example, if the panel has just been hidden while 0 was selected, the selection moves
            // to 1.
            this.ItemSelected = this.ItemSelected;

            base.mainUpdate(gameTime);

            #region TwoPlayerOption
            // Without a second player, every pad is polled for X to join. In co-op, the registered
            // second pad's X swaps characters and its Y leaves.
            if (!Game1.IsCoop)
            {
                // Walks pads One to Four and registers the first one found holding X; the break
                // stops further pads from joining in the same frame.
                for (PlayerIndex index = PlayerIndex.One; (int)index <= (int)PlayerIndex.Four; index++)
                {
                    // On console the first player's own pad is skipped, so it cannot also join as
                    // player two.
                    if (Game1.IsConsoleVersion && index == MIRIZOInputEngine.PlayerIndex_PlayerOne)
                    {
                        continue;
                    }

                    GamePadState PgpsTemp = GamePad.GetState(index);
                    // This test checks that X is held, not that it was just pressed.
                    if (PgpsTemp.Buttons.X == ButtonState.Pressed)
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                        MIRIZOInputEngine.RegisterCoopPlayer(index);
                        // Current and previous state are both set to the same reading, so the X
                        // press that joined is seen as already held and does not count as a fresh
                        // press.
                        MIRIZOInputEngine.gpsPlayerTwo = GamePad.GetState(index);
                        MIRIZOInputEngine.pgpsPlayerTwo = GamePad.GetState(index);

                        // Picks a pair from the current character. The four characters with a _P2
                        // type pair the base type with its _P2 type, and Rival pairs with Wryn.
                        if (Game1.Player is Player_Plucky) 
	                    {
		                    GameState_Playing.PlayerOne = new Player_Plucky();
                            GameState_Playing.PlayerTwo = new Player_Plucky_P2();
	                    }
                        else if (Game1.Player is Player_Valentine)
	                    {
		                    GameState_Playing.PlayerOne = new Player_Valentine();
                            GameState_Playing.PlayerTwo = new Player_Valentine_P2();
	                    }
                        else if (Game1.Player is Player_White) 
	                    {
		                    GameState_Playing.PlayerOne = new Player_White();
                            GameState_Playing.PlayerTwo = new Player_White_P2();
	                    }
                        else if (Game1.Player is Player_ClawedGirl) 
	                    {
		                    GameState_Playing.PlayerOne = new Player_ClawedGirl();
                            GameState_Playing.PlayerTwo = new Player_ClawedGirl_P2();
	                    }
                        else if (Game1.Player is Player_Rival) 
                        {
                            GameState_Playing.PlayerOne = new Player_Rival();
                            GameState_Playing.PlayerTwo = new Player_Wryn();
                        }
                        else
                        {
                            // Any other character becomes Wryn. The partner is Rival once Easy is
                            // cleared (with the flag true) and Twyn before that.
                            GameState_Playing.PlayerOne = new Player_Wryn();
                            // Pick Rival or Twyn
                            if (MIRIZOSaveGameEngine.CurrentData.IsGameCleared(DifficultyLevel.Easy, true))
                            {
                                GameState_Playing.PlayerTwo = new Player_Rival();
                            }
                            else
                            {
                                GameState_Playing.PlayerTwo = new Player_Twyn();
                            }
                        }

                        break;
                    }
                }
            }
            else
            {
                // Edge-triggered on the second pad: the button must be down now and up in the
                // previous state.
                if (MIRIZOInputEngine.gpsPlayerTwo.Buttons.X == ButtonState.Pressed && MIRIZOInputEngine.pgpsPlayerTwo.Buttons.X != ButtonState.Pressed)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                    this.SwapCharacters();
                }
                else if (MIRIZOInputEngine.gpsPlayerTwo.Buttons.Y == ButtonState.Pressed && MIRIZOInputEngine.pgpsPlayerTwo.Buttons.Y != ButtonState.Pressed)
                {
                    // Disconnect second player!
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");

                    // After unregistering, PlayerOne is rebuilt as the base type matching
                    // Game1.Player. Setting PlayerTwo to null below leaves a single-player setup.
                    MIRIZOInputEngine.UnregisterCoopPlayer();

                    // The is-test also matches the _P2 types if they are Player_Plucky and so on,
                    // so a player holding a P2 variant is turned back into the base type.
                    if (Game1.Player is Player_Plucky) 
	                {
		                GameState_Playing.PlayerOne = new Player_Plucky();
	                }
                    else if (Game1.Player is Player_Valentine)
	                {
		                GameState_Playing.PlayerOne = new Player_Valentine();
	                }
                    else if (Game1.Player is Player_White) 
	                {
		                GameState_Playing.PlayerOne = new Player_White();
	                }
                    else if (Game1.Player is Player_ClawedGirl) 
	                {
		                GameState_Playing.PlayerOne = new Player_ClawedGirl();
	                }
                    else if (Game1.Player is Player_Rival) 
                    {
		                GameState_Playing.PlayerOne = new Player_Rival();
	                }
                    else
                    {
		                GameState_Playing.PlayerOne = new Player_Wryn();
	                }

                    GameState_Playing.PlayerTwo = null;
                }
            }

            #endregion
        }

        /// <summary>
        /// Saves before switching to the main menu, so both the cancel path and the Back item
        /// persist data.
        /// </summary>
        private void returnToMainMenu()
        {
            MIRIZOSaveGameEngine.Save();

            MIRIZOGameStateEngine.ChangeGameState(GameState_MainMenu.GetInstance());
        }

        /// <summary>
        /// Right click reaches this through mainUpdate; it plays the back sound and then leaves
        /// this menu.
        /// </summary>
        protected override void pressedCancel()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");

            this.returnToMainMenu();

            base.pressedCancel();
        }

        /// <summary>
        /// Goes through the ItemSelected setter, so stepping past either end is clamped: above the
        /// panel stays at 0, or at 1 when the panel is hidden.
        /// </summary>
        protected override void moveUp()
        {
            this.ItemSelected--;
            base.moveUp();
        }

        protected override void moveDown()
        {
            this.ItemSelected++;
            base.moveDown();
        }

        /// <summary>
        /// Index 5 is the Back entry and gets the back sound; every other index, including 0, plays
        /// the OK sound.
        /// </summary>
        protected override void pressedOK()
        {
            if (this.ItemSelected == 5)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            }
            else
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
            }

            switch (ItemSelected)
            {
                // The panel opens character select only when it is visible; otherwise this case
                // does nothing.
                case 0:
                    if (this.ShowPlayerPanel)
                    {
                        MIRIZOGameStateEngine.ChangeGameState(GameState_CharacterSelect.GetInstance());
                    }
                    break;
                case 1:
                    MIRIZOGameStateEngine.ChangeGameState(GameState_LevelSelect.GetInstance());
                    break;
                case 2:
                    MIRIZOGameStateEngine.ChangeGameState(GameState_Arcade.GetInstance());
                    break;
                case 3:
                    MIRIZOGameStateEngine.ChangeGameState(GameState_Endless.GetInstance());
                    break;
                case 4:
                    MIRIZOGameStateEngine.ChangeGameState(GameState_Challenge.GetInstance());
                    break;
                case 5:
                    this.returnToMainMenu();
                    break;
            }

            base.pressedOK();
        }

        /// <summary>
        /// Rebuilds both player slots with their roles exchanged, judged by the type of
        /// Game1.Player. For example, if Game1.Player is a Player_White_P2, PlayerOne becomes
        /// Player_White and PlayerTwo becomes Player_White_P2. A plain Player_White gives the
        /// reverse.
        /// </summary>
        public void SwapCharacters()
        {
            if (Game1.Player is Player_Plucky) 
	        {
		        // This inner test can only pass when the _P2 type is itself a Player_Plucky, since
		        // it sits inside the outer check.
		        if (Game1.Player is Player_Plucky_P2) 
		        {
                    GameState_Playing.PlayerOne = new Player_Plucky();
                    GameState_Playing.PlayerTwo = new Player_Plucky_P2();
		        }
                else 
                {
                    GameState_Playing.PlayerOne = new Player_Plucky_P2();
                    GameState_Playing.PlayerTwo = new Player_Plucky();
		        }
	        }
            else if (Game1.Player is Player_Valentine)
	        {
		        if (Game1.Player is Player_Valentine_P2) 
		        {
                    GameState_Playing.PlayerOne = new Player_Valentine();
                    GameState_Playing.PlayerTwo = new Player_Valentine_P2();
		        }
                else 
                {
                    GameState_Playing.PlayerOne = new Player_Valentine_P2();
                    GameState_Playing.PlayerTwo = new Player_Valentine();
		        }
	        }
            else if (Game1.Player is Player_White) 
	        {
		        if (Game1.Player is Player_White_P2) 
		        {
                    GameState_Playing.PlayerOne = new Player_White();
                    GameState_Playing.PlayerTwo = new Player_White_P2();
		        }
                else 
                {
                    GameState_Playing.PlayerOne = new Player_White_P2();
                    GameState_Playing.PlayerTwo = new Player_White();
		        }
	        }
            else if (Game1.Player is Player_ClawedGirl) 
	        {
		        if (Game1.Player is Player_ClawedGirl_P2) 
		        {
                    GameState_Playing.PlayerOne = new Player_ClawedGirl();
                    GameState_Playing.PlayerTwo = new Player_ClawedGirl_P2();
		        }
                else 
                {
                    GameState_Playing.PlayerOne = new Player_ClawedGirl_P2();
                    GameState_Playing.PlayerTwo = new Player_ClawedGirl();
		        }
	        }
            else
            {
                // Once Easy is cleared, Rival, Twyn and Wryn rotate through four pairings. Rival
                // gives Twyn + Wryn, Twyn gives Wryn + Rival, a Rival partner gives Wryn + Twyn,
                // and anything else gives Rival + Wryn.
                if (MIRIZOSaveGameEngine.CurrentData.IsGameCleared(DifficultyLevel.Easy, true))
                {
                    if (Game1.Player is Player_Rival)
                    {
                        GameState_Playing.PlayerOne = new Player_Twyn();
                        GameState_Playing.PlayerTwo = new Player_Wryn();
                    }
                    else if (Game1.Player is Player_Twyn)
                    {
                        GameState_Playing.PlayerOne = new Player_Wryn();
                        GameState_Playing.PlayerTwo = new Player_Rival();
                    }
                    else if (Game1.PlayerTwo is Player_Rival) 
                    {
                        GameState_Playing.PlayerOne = new Player_Wryn();
                        GameState_Playing.PlayerTwo = new Player_Twyn();
                    }
                    else 
                    {
                        GameState_Playing.PlayerOne = new Player_Rival();
                        GameState_Playing.PlayerTwo = new Player_Wryn();
                    }
                }
                else 
                {
                    // Before Easy is cleared, only Twyn and Wryn are used, and each press flips
                    // which one holds PlayerOne.
                    if (Game1.Player is Player_Twyn) 
                    {
                        GameState_Playing.PlayerOne = new Player_Wryn();
                        GameState_Playing.PlayerTwo = new Player_Twyn();
                    }
                    else
                    {
                        GameState_Playing.PlayerOne = new Player_Twyn();
                        GameState_Playing.PlayerTwo = new Player_Wryn();
                    }
                }
            }
        }

        /// <summary>
        /// The panel shows once Easy is cleared (with the flag true), or at any time during co-op.
        /// </summary>
        private bool ShowPlayerPanel
        {
            get
            {
                if (MIRIZOSaveGameEngine.CurrentData.IsGameCleared(DifficultyLevel.Easy, true) || Game1.IsCoop)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Shifts the panel's source rectangles down 32 texture pixels to the highlighted art while
        /// the panel is selected.
        /// </summary>
        private int coopPanelTextureOffsetY
        {
            get
            {
                if (this.ItemSelected == 0)
                {
                    return 32;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Draws in this order: background, blinking co-op hint, player panel and icons, menu
        /// items, then the OK and Back prompts. Later draws appear on top because the sort mode is
        /// Deferred.
        /// </summary>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // Point sampling keeps the 4x-scaled pixel art sharp, and the resolution matrix maps
            // the fixed layout onto the real screen.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            GameState_MainPlay.GameStateBackground.Draw(spriteBatch);
            #region Second Player Join
            if (this.coopInstructionBlinkTimer >= 0)
            {
                if (Game1.IsCoop) 
	            {
                    // This full string is used only to measure width. The extra 128 makes room for
                    // the two button glyphs, each given a 64-pixel gap.
                    string leaveJoinText = MIRIZOResource.GetString("Play_CoopLeave_Label_Part1") + MIRIZOResource.GetString("Play_CoopLeave_Label_Part2") + ", " + MIRIZOResource.GetString("Play_CoopLeave_Label_Part3");

                    int coopWidth;
                    coopWidth = (int)MIRIZOResource.FontMenuItems.MeasureString(leaveJoinText).X + 128;

                    // The line is centred on x = 640 (grid 160) by moving left by half its
                    // measured width.
                    Vector2 coopChange = new Vector2(160f, 10f) * 4f;
                    coopChange.X -= coopWidth / 2;

                    string str = MIRIZOResource.GetString("Play_CoopLeave_Label_Part1");
                    MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, coopChange, str, MIRIZOMenuItem.MenuTextBG_Unselected, MIRIZOMenuItem.MenuTextFG_Unselected);

                    int offS;
                    offS = (int)MIRIZOResource.FontMenuItems.MeasureString(str).X;

                    // Each button glyph sits 32 pixels into its 64-pixel gap and 32 pixels down.
                    // The following text resumes at the end of the gap.
                    MIRIZOInputEngine.DrawSmallButton(spriteBatch, coopChange + new Vector2(offS + 32, 32), MIRIZOInput_Button.X, Color.White);

                    string firstPart = str;
                    str = MIRIZOResource.GetString("Play_CoopLeave_Label_Part2") + ", ";
                    MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, coopChange + new Vector2(offS + 64, 0), str, MIRIZOMenuItem.MenuTextBG_Unselected, MIRIZOMenuItem.MenuTextFG_Unselected);

                    // Measured from the start of the line, so it covers both text parts; adding 64
                    // accounts for the first button's gap.
                    offS = (int)MIRIZOResource.FontMenuItems.MeasureString(firstPart + str).X + 64;

                    MIRIZOInputEngine.DrawSmallButton(spriteBatch, coopChange + new Vector2(offS + 32, 32), MIRIZOInput_Button.Y, Color.White);

                    MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, coopChange + new Vector2(offS + 64, 0), MIRIZOResource.GetString("Play_CoopLeave_Label_Part3"), MIRIZOMenuItem.MenuTextBG_Unselected, MIRIZOMenuItem.MenuTextFG_Unselected);
	            }
	            else 
	            {
                    // The join hint has one button, so it reserves only one 64-pixel gap.
                    string joinText = MIRIZOResource.GetString("Play_CoopJoin_Label_Part1") + " " + MIRIZOResource.GetString("Play_CoopJoin_Label_Part2");

                    int coopWidth;
                    coopWidth = (int)MIRIZOResource.FontMenuItems.MeasureString(joinText).X + 64;

                    Vector2 coopChange = new Vector2(160f, 10f) * 4f;
                    coopChange.X -= coopWidth / 2;

                    string str = MIRIZOResource.GetString("Play_CoopJoin_Label_Part1");
                    MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, coopChange, str, MIRIZOMenuItem.MenuTextBG_Unselected, MIRIZOMenuItem.MenuTextFG_Unselected);

                    int offS;
                    offS = (int)MIRIZOResource.FontMenuItems.MeasureString(str).X;
                    MIRIZOInputEngine.DrawSmallButton(spriteBatch, coopChange + new Vector2(offS + 32, 32), MIRIZOInput_Button.X, Color.White);

                    MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, coopChange + new Vector2(offS + 64, 0), MIRIZOResource.GetString("Play_CoopJoin_Label_Part2"), MIRIZOMenuItem.MenuTextBG_Unselected, MIRIZOMenuItem.MenuTextFG_Unselected);
	            }
            }
            #endregion
            #region CharacterIcon
            if (this.ShowPlayerPanel)
            {
                // A 2-pixel-wide strip with origin (1, 16), scaled 272 across and 4 down, forms
                // the panel's 544 by 128 pixel middle centred at (640, 164).
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(160f, 41f) * 4f, new Rectangle(336, 164 + this.coopPanelTextureOffsetY, 2, 32), Color.White, 0f, new Vector2(1f, 16f), new Vector2(272f, 4f), SpriteEffects.None, 0f);

                // End caps at grid x 89 and 231; the right one is the same source flipped
                // horizontally.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(89f, 41f) * 4f, new Rectangle(330, 164 + this.coopPanelTextureOffsetY, 14, 32), Color.White, 0f, new Vector2(7f, 16f), 4f, SpriteEffects.None, 0f);
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(231f, 41f) * 4f, new Rectangle(330, 164 + this.coopPanelTextureOffsetY, 14, 32), Color.White, 0f, new Vector2(7f, 16f), 4f, SpriteEffects.FlipHorizontally, 0f);
                // In co-op the first icon moves to grid x 115 (see PlayerOneIconPosition) to make
                // room for the player labels.
                this.drawPlayerIcon(spriteBatch, this.PlayerOneIconPosition, Game1.Player);

                if (Game1.IsCoop)
                {
                    string str1 = MIRIZOResource.GetString("Play_PlayerShortForm");
                    // Player labels are the short form with "1" and "2" appended, and they
                    // highlight along with the panel.
                    drawStringCenteredWithBorder(spriteBatch, new Vector2(92f, 35f) * 4f, str1 + "1", this.ItemSelected == 0);
                    drawStringCenteredWithBorder(spriteBatch, new Vector2(228f, 35f) * 4f, str1 + "2", this.ItemSelected == 0);
                    this.drawPlayerIcon(spriteBatch, new Vector2(204f, 41f) * 4f, Game1.PlayerTwo);
                    drawStringCenteredWithBorder(spriteBatch, new Vector2(160f, 42f) * 4f, MIRIZOResource.GetString("Play_CoopSwitch_Label"), this.ItemSelected == 0);
                }
                else
                {
                    string cCharSelct2 = MIRIZOResource.GetString("Play_CharSelect_Labe2");

                    // When the second line's string is blank, one centred label is drawn;
                    // otherwise two left-aligned lines are stacked at grid y 28 and 38.
                    if (string.IsNullOrWhiteSpace(cCharSelct2))
                    {
                        drawStringCenteredWithBorder(spriteBatch, new Vector2(180f, 42f) * 4f, MIRIZOResource.GetString("Play_CharSelect_Label"), this.ItemSelected == 0);
                    }
                    else
                    {
                        drawStringWithBorder(spriteBatch, MIRIZOResource.FontMenuItems, new Vector2(135f, 28f) * 4f, MIRIZOResource.GetString("Play_CharSelect_Label"), this.ItemSelected == 0);
                        drawStringWithBorder(spriteBatch, MIRIZOResource.FontMenuItems, new Vector2(135f, 38f) * 4f, cCharSelct2, this.ItemSelected == 0);
                    }
                }
            }
            #endregion

            // Items draw after the panel so they sit on top of it.
            foreach (MIRIZOMenuItem item in this.menuItemList)
            {
                item.Draw(spriteBatch);
            }

            MIRIZOGameState.DrawOkayAndBack(spriteBatch, true);

            spriteBatch.End();
        }

        private Vector2 PlayerOneIconPosition
        {
            get
            {
                if (Game1.IsCoop)
                {
                    return new Vector2(115f, 40f) * 4f;
                }
                else
                {
                    return new Vector2(110f, 40f) * 4f;
                }
            }
        }

        /// <summary>
        /// Picks a 36 by 36 cell from the menu texture starting at y = 372. PlayerIndex chooses the
        /// column and expandedIndex the row. For example, Plucky_P2 gives column 2 and row 1, so
        /// the source is (72, 408). Types that match no branch keep column 0 and row 0.
        /// </summary>
        public void drawPlayerIcon(SpriteBatch spriteBatch, Vector2 drawCenter, Player player)
        {
            int PlayerIndex = 0;
            int expandedIndex = 0;
            
            if (player is Player_Plucky) 
            {
	            // _P2 variants are tested inside their base check and move to the second row with
	            // expandedIndex 1.
	            if (player is Player_Plucky_P2)
	            {
		            PlayerIndex = 2;
                    expandedIndex = 1;
	            }
                else
                {
                    PlayerIndex = 6;
	            }
            }
            else if (player is Player_Valentine)
            {
	            if (player is Player_Valentine_P2)
	            {
		            PlayerIndex = 5;
                    expandedIndex = 1;
	            }
                else
                {
                    PlayerIndex = 5;
	            }
            }
            else if (player is Player_White) 
            {
	            if (player is Player_White_P2)
	            {
		            PlayerIndex = 4;
                    expandedIndex = 1;
	            }
                else
                {
                    PlayerIndex = 4;
	            }
            }
            else if (player is Player_ClawedGirl) 
            {
	            if (player is Player_ClawedGirl_P2)
	            {
		            PlayerIndex = 3;
                    expandedIndex = 1;
	            }
                else
                {
                    PlayerIndex = 3;
	            }
            }
            else if (player is Player_Rival ) 
            {
	            PlayerIndex = 2;
	        }
            else if (player is Player_Twyn)
            {
	            PlayerIndex = 1;
            }

            // Origin (18, 18) centres the cell on drawCenter, and scale 4 makes it 144 pixels
            // square.
            spriteBatch.Draw
            (
                MIRIZOGameStateEngine.MenuItemsTexture,
                drawCenter,
                new Rectangle(PlayerIndex * 36, 372 + expandedIndex * 36, 36, 36),
                Color.White,
                0f,
                new Vector2(18f, 18f),
                4f,
                SpriteEffects.None,
                0f
            );
        }

        #region Colours
        /// <summary>
        /// Outline and text colours for labels drawn by this class. A fresh Color is built on each
        /// read.
        /// </summary>
        private Color COLOUR_BG_UNSELECTED
        {
            get { return new Color (100, 0, 102); }
        }
        private Color COLOUR_FG_UNSELECTED
        {
            get { return new Color (254, 160, 255); }
        }
        private Color COLOUR_BG_SELECTED
        {
            get { return new Color (131, 51, 82); }
        }
        private Color COLOUR_FG_SELECTED
        {
            get { return new Color (254, 194, 163); }
        }
        #endregion

        #region Text Drap
        /// <summary>
        /// Builds an outline by drawing the text four times in the background colour, offset 4
        /// pixels left, right, up and down. The foreground copy is drawn last so it sits on top.
        /// </summary>
        private void drawStringWithBorder(SpriteBatch spriteBatch, SpriteFont font, Vector2 position, string text, bool isHighlighted)
        {
            Color colourBG = this.COLOUR_BG_UNSELECTED;

            if (isHighlighted)
            {
                colourBG = this.COLOUR_BG_SELECTED;
            }
            Color colourFG = this.COLOUR_FG_UNSELECTED;

            if (isHighlighted)
            {
                colourFG = this.COLOUR_FG_SELECTED;
            }

            spriteBatch.DrawString(font, text, position + new Vector2(1f, 0f) * 4f, colourBG);
            spriteBatch.DrawString(font, text, position + new Vector2(-1f, 0f) * 4f, colourBG);
            spriteBatch.DrawString(font, text, position + new Vector2(0f, 1f) * 4f, colourBG);
            spriteBatch.DrawString(font, text, position + new Vector2(0f, -1f) * 4f, colourBG);
            spriteBatch.DrawString(MIRIZOResource.FontMenuItems, text, position, colourFG);
        }

        /// <summary>
        /// Same four-offset outline as drawStringWithBorder, but each pass is right-aligned to
        /// position through MIRIZOUtility.
        /// </summary>
        private void drawStringAlignedRightWithBorder(SpriteBatch spriteBatch, Vector2 position, string text, bool isHighlighted)
        {
            Color colourBG = this.COLOUR_BG_UNSELECTED;

            if (isHighlighted)
            {
                colourBG = this.COLOUR_BG_SELECTED;
            }
            Color colourFG = this.COLOUR_FG_UNSELECTED;

            if (isHighlighted)
            {
                colourFG = this.COLOUR_FG_SELECTED;
            }

            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, MIRIZOResource.FontMenuItems, text, position + new Vector2(1f, 0f) * 4f, colourBG);
            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, MIRIZOResource.FontMenuItems, text, position + new Vector2(-1f, 0f) * 4f, colourBG);
            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, MIRIZOResource.FontMenuItems, text, position + new Vector2(0f, 1f) * 4f, colourBG);
            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, MIRIZOResource.FontMenuItems, text, position + new Vector2(0f, -1f) * 4f, colourBG);
            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, MIRIZOResource.FontMenuItems, text, position, colourFG);
        }

        /// <summary>
        /// Same outline technique, centred on position; mainDraw uses it for the panel's labels.
        /// </summary>
        public void drawStringCenteredWithBorder(SpriteBatch spriteBatch, Vector2 position, string text, bool isHighlighted)
        {
            Color colourBG = this.COLOUR_BG_UNSELECTED;

            if (isHighlighted)
            {
                colourBG = this.COLOUR_BG_SELECTED;
            }
            Color colourFG = this.COLOUR_FG_UNSELECTED;

            if (isHighlighted)
            {
                colourFG = this.COLOUR_FG_SELECTED;
            }

            MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, text, position + new Vector2(1f, 0f) * 4f, colourBG);
            MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, text, position + new Vector2(-1f, 0f) * 4f, colourBG);
            MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, text, position + new Vector2(0f, 1f) * 4f, colourBG);
            MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, text, position + new Vector2(0f, -1f) * 4f, colourBG);
            MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, text, position, colourFG);
        }
        #endregion
    }
}
