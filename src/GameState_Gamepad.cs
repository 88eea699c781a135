/*
 * Runs the gamepad settings screen as a singleton game state, letting the player toggle three
 * controller options, reset the button layout and remap individual actions, with every choice
 * written straight into MIRIZOSaveGameEngine.CurrentData. ItemSelected is the shared cursor:
 * values 0-3 are button rows, where isLeftSideSelected picks the left column (fire, jump, taunt)
 * or the right column (slow time, next, previous, alt fire), and values 4-8 map to the five
 * entries of menuItemList. Selecting a row through pressedOK sets isChangingControls, and from
 * then on mainUpdate hands each frame to selectKey until a button is taken or the step is
 * cancelled. buttonWasPressed does the assignment, and on console it first asks isButtonInUse for
 * a clashing action, whose code drives the fading yellow flash that mainDraw places over the
 * clashing icon.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using System;
#endregion

namespace Bleed_II
{
    /// <summary>
    /// A single shared instance is reached through GetInstance. Its menu items are built in
    /// loadContent, and the base class drives updating, input callbacks and drawing.
    /// </summary>
    public class GameState_Gamepad : MIRIZOGameState
    {
        #region Variables
        /// <summary>
        /// Created lazily on the first GetInstance call and reused after that, so all cursor and
        /// remap state survives between visits unless Reset runs.
        /// </summary>
        private static GameState_Gamepad instance;

        // Menu items in order, top to bottom: Manual Fire, DPad Quick Swap, Rumble, Button Presets, Back.
        // Selected with ItemSelected 4-8; ItemSelected 0-3 are the button rows.
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();
        /// <summary>
        /// While true, mainUpdate skips mouse handling and calls selectKey every frame. moveUp,
        /// moveDown, moveLeft, moveRight and pressedOK all return at once.
        /// </summary>
        private bool isChangingControls;        // True is user is mapping a new button.
        /// <summary>
        /// Only meaningful for rows 0-3. Row 3 exists only on the right, so mainUpdate forces this
        /// to false whenever ItemSelected is 3 or more.
        /// </summary>
        private bool isLeftSideSelected = true; // Indicates if left (dragging, jump, taunt) or right (brake, next weapon, previous weapon) side.
        /// <summary>
        /// Read and written through ItemSelected, which keeps it within 0-8.
        /// </summary>
        private int itemSelected;               // Current button user is hovering over.
        /// <summary>
        /// Set to 500 on a clashing press and lowered by 10 per mainUpdate. Drawing clamps it to
        /// 255, so the flash stays fully opaque for about 25 frames and then fades over about 25
        /// more (500 to 250 takes 25 steps, 250 to 0 another 25).
        /// </summary>
        private int buttonErrorAlpha;           // Alpha of userfeedback.
        /// <summary>
        /// -1 means no flash. Otherwise it holds an action code from isButtonInUse (0-2 left, 4-7
        /// right), and mainDraw turns that code into the flash position.
        /// </summary>
        private int buttonErrorIndex = -1;      // Which button triggered the user feedback.
        #endregion

        #region Constructors
        /// <summary>
        /// Private, so the only way to get an instance is GetInstance.
        /// </summary>
        private GameState_Gamepad()
        {
        }

        /// <summary> Returns the instance of the GameState_Gamepad Singleton. </summary>
        public static GameState_Gamepad GetInstance()
        {
            // First call creates the instance. Later calls return the same object.
            if (instance == null)
            {
                instance = new GameState_Gamepad();
            }
            return instance;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Plays the move sound when the value changes, then clamps it to 0-8.
        /// </summary>
        public int ItemSelected
        {
            get { return itemSelected; }
            set
            {
                // Compares against the unclamped value. moveUp at 0 passes -1, which differs from
                // 0, so the sound plays before the value clamps back to 0.
                if (itemSelected != value)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                }

                itemSelected = value;
                if (itemSelected < 0) { itemSelected = 0; }
                if (itemSelected > 8) { itemSelected = 8; }
            }
        }
        #endregion

        #region Base Overrides
        /// <summary>
        /// Builds the five right-hand menu items in a fixed order. Their list index plus 4 is their
        /// ItemSelected value, and mainUpdate reads the bounds of items 0 and 4 for hover
        /// detection, so the order must not change.
        /// </summary>
        protected override void loadContent()
        {
            // Positions are in quarter units and are scaled by 4. Off console the first item sits
            // at (160, 82) * 4 = (640, 328), and each later item drops by another
            // SPACE_BETWEEN_ITEMS before scaling.
            int differenceX = 140;
            int differenceY = 82;

            if (!Game1.IsConsoleVersion)
            {
                differenceX = 160;
                differenceY = 82;
            }

            // Clearing first means a repeated load rebuilds the list instead of adding a second
            // set of five items.
            menuItemList.Clear();

            // Manual Fire:
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Gamepad_ManualFire_Label"),
                new Vector2(differenceX, differenceY) * 4f,
                false,
                MIRIZOResource.GetString("Gamepad_ManualFire_Desc1"),
                MIRIZOResource.GetString("Gamepad_ManualFire_Desc2"),
                MIRIZOResource.GetString("Gamepad_ManualFire_Desc3")));

            // DPad Quick Swap:
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Gamepad_QuickSwap_Label"),
                new Vector2(differenceX, differenceY + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS) * 4f,
                false,
                MIRIZOResource.GetString("Gamepad_QuickSwap_Desc1"),
                MIRIZOResource.GetString("Gamepad_QuickSwap_Desc2"),
                MIRIZOResource.GetString("Gamepad_QuickSwap_Desc3")));

            // Rumble:
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Gamepad_Rumble_Label"),
                new Vector2(differenceX, differenceY + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 2)) * 4f));

            // Button Presets:
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("KeyConfig_Defaults_Label"),
                new Vector2(differenceX, differenceY + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 3)) * 4f,
                true));

            // Back:
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"),
                new Vector2(differenceX, differenceY + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 4)) * 4f,
                true));

            base.loadContent();
        }
        /// <summary>
        /// Returns the cursor to the first left row, leaves remap mode and clears the flash. The
        /// ItemSelected setter plays the move sound if the cursor was elsewhere.
        /// </summary>
        public override void Reset()
        {
            ItemSelected = 0;
            isLeftSideSelected = true;
            isChangingControls = false;

            // Each menu item is reinitialized so no highlight or item state carries over from an
            // earlier visit.
            foreach (MIRIZOMenuItem menuItem in menuItemList)
            {
                menuItem.Initialize();
            }

            buttonErrorIndex = -1;
            buttonErrorAlpha = 0;
            base.Reset();
        }
        /// <summary>
        /// Advances the shared animated background, which mainDraw paints first.
        /// </summary>
        protected override void backgroundUpdate(GameTime gameTime)
        {
            GameStateBackground.Update(gameTime);
            base.backgroundUpdate(gameTime);
        }
        /// <summary>
        /// Per-frame order: update items, right-click cancel, remap handling (which ends the frame
        /// early), mouse hover, side and highlight fix-ups, side-change sound, base update, the
        /// manual-fire guard, then the flash fade.
        /// </summary>
        protected override void mainUpdate(GameTime gameTime)
        {
            // Saved so a column change made anywhere in this frame can be heard once, further
            // down.
            bool wasLeftSideSelected = isLeftSideSelected;

            for (int i = 0; i < menuItemList.Count; i++)
            {
                menuItemList[i].Update();
            }

            #region Cancel
            // Edge-detected right click: it must be pressed now and not in the previous frame, and
            // no state transition may be running.
            if (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed && MIRIZOGameStateEngine.InTransition == false)
            {
                cancelBehaviour();
            }
            #endregion

            #region Changing Button Mapping
            // During remapping, the Back button on either pad or a fresh Escape press cancels. The
            // return then skips hover, highlight, base.mainUpdate and the flash fade for this
            // frame.
            if (isChangingControls)
            {
                if ((MIRIZOInputEngine.gpsPlayerOne.Buttons.Back == ButtonState.Pressed && MIRIZOInputEngine.pgpsPlayerOne.Buttons.Back != ButtonState.Pressed)
                || (MIRIZOInputEngine.gpsPlayerTwo.Buttons.Back == ButtonState.Pressed && MIRIZOInputEngine.pgpsPlayerTwo.Buttons.Back != ButtonState.Pressed)
                || (Game1.Kbs.IsKeyDown(Keys.Escape) == true && Game1.Pkbs.IsKeyUp(Keys.Escape) == true))
                {
                    cancelBehaviour();
                }

                // Called every frame while remapping, including the frame a cancel was just
                // handled.
                selectKey();
                return;
            }
            #endregion

            #region Mouse-Over Detection
            Vector2 cursorPos = Game1.CursorPosition_ScreenSpace;
            // Hover over the right-hand menu: the cursor must lie between item 0's left and right
            // edges and between item 0's top and item 4's bottom. If the cursor sits in a gap
            // between two items, no branch matches and the selection stays as it was.
            if ((float)cursorPos.Y > menuItemList[0].MenuBounds.Top && (float)Game1.CursorPosition_ScreenSpace.Y < menuItemList[4].MenuBounds.Bottom && (float)Game1.CursorPosition_ScreenSpace.X > menuItemList[0].MenuBounds.Left && (float)Game1.CursorPosition_ScreenSpace.X < menuItemList[0].MenuBounds.Right)
            {
                if (menuItemList[0].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                {
                    ItemSelected = 4;
                }
                else if (menuItemList[1].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                {
                    ItemSelected = 5;
                }
                else if (menuItemList[2].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                {
                    ItemSelected = 6;
                }
                else if (menuItemList[3].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                {
                    ItemSelected = 7;
                }
                else if (menuItemList[4].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                {
                    ItemSelected = 8;
                }

                // A fresh left click activates whatever is selected, the same as the OK button.
                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && MIRIZOGameStateEngine.InTransition == false)
                {
                    pressedOK();
                }
            }
            else if ((float)Game1.CursorPosition_ScreenSpace.X > (96f) && (float)Game1.CursorPosition_ScreenSpace.X < (624f) && (float)Game1.CursorPosition_ScreenSpace.Y > (48f) && (float)Game1.CursorPosition_ScreenSpace.Y < (228f))
            {
                #region Offensive Action Selected
                // Left column area is x 96-624 and y 48-228, split into 60-pixel bands. For
                // example, y = 150 is not below 108 but is below 168, so it picks row 1 (Jump).
                if (Game1.CursorPosition_ScreenSpace.Y < 108)
                {
                    ItemSelected = 0;
                }
                else if (Game1.CursorPosition_ScreenSpace.Y < 168)
                {
                    ItemSelected = 1;
                }
                else
                {
                    ItemSelected = 2;
                }
                #endregion

                // A hover over the left column also moves the cursor to that column.
                isLeftSideSelected = true;

                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && MIRIZOGameStateEngine.InTransition == false)
                {
                    pressedOK();
                }
            }
            else if ((float)Game1.CursorPosition_ScreenSpace.X > (656f) && (float)Game1.CursorPosition_ScreenSpace.X < (1228f) && (float)Game1.CursorPosition_ScreenSpace.Y > (48f) && (float)Game1.CursorPosition_ScreenSpace.Y < (288f))
            {
                #region Defensive Action Selected
                // Right column area is x 656-1228 and y 48-288, with four 60-pixel bands. For
                // example, y = 250 falls past 228, so it picks row 3 (Alternate Fire).
                if (Game1.CursorPosition_ScreenSpace.Y < 108)
                {
                    ItemSelected = 0;
                }
                else if (Game1.CursorPosition_ScreenSpace.Y < 168)
                {
                    ItemSelected = 1;
                }
                else if (Game1.CursorPosition_ScreenSpace.Y < 228)
                {
                    ItemSelected = 2;
                }
                else
                {
                    ItemSelected = 3;
                }
                #endregion

                isLeftSideSelected = false;

                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && MIRIZOGameStateEngine.InTransition == false)
                {
                    pressedOK();
                }
            }
            #endregion

            // Row 3 and the menu items 4-8 all belong to the right side, so this keeps the column
            // flag consistent, for example when moving down from row 2 on the left.
            if (ItemSelected >= 3)
            { isLeftSideSelected = false; }

            // Highlights the menu item whose list index is ItemSelected minus 4.
            if (ItemSelected > 3)
            {
                if (ItemSelected == 4) { menuItemList[0].IsHighlighted = true; }
                else if (ItemSelected == 5) { menuItemList[1].IsHighlighted = true; }
                else if (ItemSelected == 6) { menuItemList[2].IsHighlighted = true; }
                else if (ItemSelected == 7) { menuItemList[3].IsHighlighted = true; }
                else if (ItemSelected == 8) { menuItemList[4].IsHighlighted = true; }
            }

            // The ItemSelected setter already sounds row changes, so this covers column switches,
            // which leave ItemSelected unchanged.
            if (wasLeftSideSelected != isLeftSideSelected)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
            }

            base.mainUpdate(gameTime);

            // Manual fire needs a shoot button. If it is on with Shoot unbound and no remap is
            // running, such as after cancelling the remap that case 4 started, it is switched back
            // off with the back sound.
            if (MIRIZOSaveGameEngine.CurrentData.ManualFire && !isChangingControls && MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Shoot == MIRIZOInput_Button.None)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                MIRIZOSaveGameEngine.CurrentData.ManualFire = false;
            }

            // Fades the clash flash. Reaching 0 also clears buttonErrorIndex, so mainDraw stops
            // drawing it.
            if (buttonErrorIndex >= 0 && buttonErrorAlpha > 0)
            {
                buttonErrorAlpha -= 10;
                if (buttonErrorAlpha <= 0)
                {
                    buttonErrorAlpha = 0;
                    buttonErrorIndex = -1;
                }
            }
        }

        /// <summary>
        /// Blocked while remapping. Moving up from item 4 lands on row 3, which belongs to the
        /// right column.
        /// </summary>
        protected override void moveUp()
        {
            if (isChangingControls == true)
            { return; }

            --ItemSelected;
            base.moveUp();
        }
        /// <summary>
        /// Blocked while remapping. Values past 8 clamp in the setter, and stepping down from row 3
        /// enters the menu items.
        /// </summary>
        protected override void moveDown()
        {
            if (isChangingControls == true)
            { return; }

            ++ItemSelected;
            base.moveDown();
        }
        /// <summary>
        /// On the three toggles (4-6), left flips the setting through pressedOK. On rows 0-3 it
        /// switches to the left column, though on row 3 the next mainUpdate forces the right side
        /// back. Items 7 and 8 only reach the base handler.
        /// </summary>
        protected override void moveLeft()
        {
            if (isChangingControls == true)
            { return; }

            if (ItemSelected >= 4 && ItemSelected <= 6)
            {
                pressedOK();
                return;
            }

            // The move sound plays here directly because ItemSelected does not change.
            if (ItemSelected <= 3)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                isLeftSideSelected = true;
            }
            base.moveLeft();
        }
        /// <summary>
        /// Mirrors moveLeft: it flips the toggles, or on rows 0-3 switches to the right column.
        /// </summary>
        protected override void moveRight()
        {
            if (isChangingControls == true)
            { return; }

            if (ItemSelected >= 4 && ItemSelected <= 6)
            {
                pressedOK();
                return;
            }

            if (ItemSelected <= 3)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                isLeftSideSelected = false;
            }
            base.moveRight();
        }

        /// <summary>
        /// Shared by right click, the pad's Back button and pressedCancel. In remap mode it only
        /// leaves remapping. Otherwise it returns to the main options screen.
        /// </summary>
        private void cancelBehaviour()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");

            if (isChangingControls)
            {
                isChangingControls = false;
                return;
            }

            MIRIZOGameStateEngine.ChangeGameState(GameState_MainOptions.GetInstance());
        }
        /// <summary>
        /// Skipped while remapping because mainUpdate handles Back and Escape itself in that mode.
        /// </summary>
        protected override void pressedCancel()
        {
            if (isChangingControls == false)
            {
                cancelBehaviour();
            }
            base.pressedCancel();
        }
        /// <summary>
        /// Ignored while remapping. Back (8) gets the back sound and everything else the OK sound,
        /// then the switch acts on the current selection.
        /// </summary>
        protected override void pressedOK()
        {
            if (isChangingControls == true)
            { return; }

            if (ItemSelected == 8)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            }
            else
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
            }

            switch (ItemSelected)
            {
                #region Right Side
                case (4):
                #region Manual Fire ON / OFF
                    // If manual fire has just been turned on with no shoot button, the cursor
                    // jumps to the left Fire row and remapping starts, so the player is asked for
                    // one at once. Cancelling that lets the guard in mainUpdate turn manual fire
                    // off again.
                    MIRIZOSaveGameEngine.CurrentData.ManualFire = !MIRIZOSaveGameEngine.CurrentData.ManualFire;

                    if (MIRIZOSaveGameEngine.CurrentData.ManualFire && MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Shoot == MIRIZOInput_Button.None)
                    {
                        // Goes through the setter, so the move sound also plays when the cursor
                        // actually moves.
                        ItemSelected = 0;
                        isLeftSideSelected = true;
                        isChangingControls = true;
                    }
                    break;
                #endregion
                case (5):
                #region DPad QuickSwap ON / OFF
                    // Plain toggle, drawn by the second on/off switch in mainDraw.
                    MIRIZOSaveGameEngine.CurrentData.DPadQuickSwap = !MIRIZOSaveGameEngine.CurrentData.DPadQuickSwap;
                    break;
                #endregion
                case (6):
                #region Rumble ON / OFF
                    // Plain toggle, drawn by the third on/off switch in mainDraw.
                    MIRIZOSaveGameEngine.CurrentData.ControllerRumble = !MIRIZOSaveGameEngine.CurrentData.ControllerRumble;
                    break;
                #endregion
                case (7):
                #region Reset Button Presets
                    // Reset Gamepad to defaults.
                    MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Taunt = MIRIZOInput_Button.A;
                    // Restores the default layout. Shoot goes back to None, which mainDraw shows
                    // as a thumbstick icon.
                    MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SlowTime = MIRIZOInput_Button.LeftTrigger;
                    MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Jump = MIRIZOInput_Button.RightTrigger;
                    MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchPrevious = MIRIZOInput_Button.LeftShoulder;
                    MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchNext = MIRIZOInput_Button.X;
                    MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Shoot = MIRIZOInput_Button.None;
                    MIRIZOSaveGameEngine.CurrentData.GamePad_Button_AltFire = MIRIZOInput_Button.RightShoulder;

                    // Menu Items, too.
                    MIRIZOSaveGameEngine.CurrentData.ControllerRumble = true;
                    // Manual fire is turned off together with Shoot becoming None, so the
                    // mainUpdate guard has nothing to undo.
                    MIRIZOSaveGameEngine.CurrentData.ManualFire = false;
                    MIRIZOSaveGameEngine.CurrentData.DPadQuickSwap = false;
                    break;
                #endregion
                case (8):
                #region Back Button
                    // Same destination as cancelBehaviour, but this path has already played the
                    // back sound above.
                    MIRIZOGameStateEngine.ChangeGameState(GameState_MainOptions.GetInstance());
                    break;
                #endregion
                #endregion

                #region Left Side
                default:
                #region Start Changing a Button
                    // Any row 0-3 starts remapping the action picked by ItemSelected and
                    // isLeftSideSelected. selectKey then polls for the new button on later frames.
                    isChangingControls = true;
                    break;
                #endregion
                #endregion
            }

            base.pressedOK();
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Draws everything in one sprite batch under the resolution transform: background, action
        /// labels, menu items and switches, then either the remap prompt over a dark overlay or the
        /// bound button icons with any clash flash, and finally the OK and Back hints.
        /// </summary>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // Non-premultiplied blending matches the straight-alpha colours built below, such as
            // the overlay's alpha of 192. Point sampling keeps the 4x-scaled art sharp.
            spriteBatch.Begin(
                SpriteSortMode.Deferred,
                BlendState.NonPremultiplied,
                SamplerState.PointClamp,
                DepthStencilState.None,
                RasterizerState.CullNone,
                null,
                ResolutionHelper.getTransformationMatrix());

            #region Background
            GameStateBackground.Draw(spriteBatch);
            #endregion

            #region Options
            #region Offensive Actions
            // Shoot (aka "Dragging")
            MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(42f, 12) * 4f, MIRIZOResource.GetString("KeyConfig_Fire"), MIRIZOMenuItem.GetColourBG(isLeftSideSelected && ItemSelected == 0), MIRIZOMenuItem.GetColourFG(isLeftSideSelected && ItemSelected == 0));

            // Jump
            MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(42f, 27) * 4f, MIRIZOResource.GetString("KeyConfig_Jump"), MIRIZOMenuItem.GetColourBG(isLeftSideSelected && ItemSelected == 1), MIRIZOMenuItem.GetColourFG(isLeftSideSelected && ItemSelected == 1));

            // Taunt
            MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(42f, 42f) * 4f, MIRIZOResource.GetString("KeyConfig_Taunt"), MIRIZOMenuItem.GetColourBG(isLeftSideSelected && ItemSelected == 2), MIRIZOMenuItem.GetColourFG(isLeftSideSelected && ItemSelected == 2));
            #endregion

            #region Dfensive Actions
            // Braking (Slow Time)
            MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(278f, 30) * 4f, MIRIZOResource.GetString("KeyConfig_Slow"), MIRIZOMenuItem.GetColourBG(!isLeftSideSelected && ItemSelected == 0), MIRIZOMenuItem.GetColourFG(!isLeftSideSelected && ItemSelected == 0));

            // Move Next
            MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(278f, 45) * 4f, MIRIZOResource.GetString("KeyConfig_NextWeapon"), MIRIZOMenuItem.GetColourBG(!isLeftSideSelected && ItemSelected == 1), MIRIZOMenuItem.GetColourFG(!isLeftSideSelected && ItemSelected == 1));

            // Move Previous
            MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(278f, 60) * 4f, MIRIZOResource.GetString("KeyConfig_PrevWeapon"), MIRIZOMenuItem.GetColourBG(!isLeftSideSelected && ItemSelected == 2), MIRIZOMenuItem.GetColourFG(!isLeftSideSelected && ItemSelected == 2));

            // Alternate Fire
            MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(278f, 75) * 4f, MIRIZOResource.GetString("KeyConfig_AltFire_Label"), MIRIZOMenuItem.GetColourBG(!isLeftSideSelected && ItemSelected == 3), MIRIZOMenuItem.GetColourFG(!isLeftSideSelected && ItemSelected == 3));
            #endregion

            // Options
            for (int i = 0; i < menuItemList.Count; i++)
            {
                // On console, with tooltips shown, the last item (Back) is skipped while on items
                // 4 or 5 or while remapping, so it is not drawn under the tooltip.
                if (Game1.IsConsoleVersion && i + 1 >= menuItemList.Count && MIRIZOSaveGameEngine.CurrentData.ShowToolTips == true && (ItemSelected == 4 || ItemSelected == 5 || isChangingControls))
                { continue; } // Don't show 'Back' option below tooltip.

                menuItemList[i].Draw(spriteBatch);
            }

            // On console the switches move 20 units right: (210 + 20) * 4 = 920 instead of 840.
            int centerX = 0;
            if (Game1.IsConsoleVersion)
            {
                centerX = 20;
            }

            // Each switch lines up vertically with its menu item's centre and lights up with that
            // item's highlight.
            MIRIZOMenuItem.DrawOnOffSwitch(spriteBatch, new Vector2((210 + centerX) * 4, menuItemList[0].Center.Y), menuItemList[0].IsHighlighted, MIRIZOSaveGameEngine.CurrentData.ManualFire);
            MIRIZOMenuItem.DrawOnOffSwitch(spriteBatch, new Vector2((210 + centerX) * 4, menuItemList[1].Center.Y), menuItemList[1].IsHighlighted, MIRIZOSaveGameEngine.CurrentData.DPadQuickSwap);
            MIRIZOMenuItem.DrawOnOffSwitch(spriteBatch, new Vector2((210 + centerX) * 4, menuItemList[2].Center.Y), menuItemList[2].IsHighlighted, MIRIZOSaveGameEngine.CurrentData.ControllerRumble);

            if (isChangingControls)
            {
                // Dims the whole 1280x720 screen while remapping. The block below then redraws
                // only the chosen label above the dimming.
                spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, 192));
            }
            #endregion

            #region Buttons
            if (isChangingControls)
            {
                // Takes the chosen action's label, which is reused in the prompt text.
                string text = string.Empty;

                #region Offensive Actions
                if (isLeftSideSelected && ItemSelected == 0)
                {
                    text = MIRIZOResource.GetString("KeyConfig_Fire");
                    MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(42f, 12) * 4f, text, MIRIZOMenuItem.GetColourBG(true), MIRIZOMenuItem.GetColourFG(true));
                }

                if (isLeftSideSelected && ItemSelected == 1)
                {
                    text = MIRIZOResource.GetString("KeyConfig_Jump");
                    MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(42f, 27) * 4f, text, MIRIZOMenuItem.GetColourBG(true), MIRIZOMenuItem.GetColourFG(true));
                }

                if (isLeftSideSelected && ItemSelected == 2)
                {
                    text = MIRIZOResource.GetString("KeyConfig_Taunt");
                    MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(42f, 42f) * 4f, text, MIRIZOMenuItem.GetColourBG(true), MIRIZOMenuItem.GetColourFG(true));
                }
                #endregion

                #region Defensive Actions
                if (!isLeftSideSelected && ItemSelected == 0)
                {
                    text = MIRIZOResource.GetString("KeyConfig_Slow");
                    MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(278f, 30) * 4f, text, MIRIZOMenuItem.GetColourBG(true), MIRIZOMenuItem.GetColourFG(true));
                }

                if (!isLeftSideSelected && ItemSelected == 1)
                {
                    text = MIRIZOResource.GetString("KeyConfig_NextWeapon");
                    MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(278f, 45) * 4f, text, MIRIZOMenuItem.GetColourBG(true), MIRIZOMenuItem.GetColourFG(true));
                }

                if (!isLeftSideSelected && ItemSelected == 2)
                {
                    text = MIRIZOResource.GetString("KeyConfig_PrevWeapon");
                    MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(278f, 60) * 4f, text, MIRIZOMenuItem.GetColourBG(true), MIRIZOMenuItem.GetColourFG(true));
                }

                // No side test is needed because only the right column has a row 3.
                if (ItemSelected == 3)
                {
                    text = MIRIZOResource.GetString("KeyConfig_AltFire_Label");
                    MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(278f, 75) * 4f, text, MIRIZOMenuItem.GetColourBG(true), MIRIZOMenuItem.GetColourFG(true));
                }
                #endregion

                // The prompt asks for a new button and names the action in brackets.
                MIRIZOMenuItem.DrawToolTip(spriteBatch, MIRIZOResource.GetString("KeyConfig_NewButton_Label") + " [" + text + "].", string.Empty);
            }
            else
            {
                #region Button Error Flash
                if (buttonErrorIndex >= 0 && buttonErrorAlpha > 0)
                {
                    // Integer division by 4 picks the column and the remainder picks the row,
                    // matching the icon grid below. For example, code 5 gives x 32 + 256 = 288 and
                    // y 20 + 15 = 35, i.e. (1152, 140), the Next Weapon icon.
                    Vector2 pos = new Vector2(32 + ((256) * (buttonErrorIndex / 4)), (20 + (15 * (buttonErrorIndex % 4)))) * 4f;

                    // Fill
                    spriteBatch.Draw(
                        Game1.Empty,
                        pos,
                        null,
                        new Color(192, 192, 0, (int)ButtonErrorAlpha),
                        0,
                        Vector2.One,
                        32f,
                        SpriteEffects.None,
                        0);

                    // Yellow
                    spriteBatch.Draw(
                        Game1.Empty,
                        pos - (new Vector2(0f, 8f) * 4f),
                        null,
                        new Color(224, 224, 0, (int)ButtonErrorAlpha),
                        0,
                        Vector2.One,
                        new Vector2(34f, 2f),
                        SpriteEffects.None,
                        0);

                    // Yellow
                    spriteBatch.Draw(
                        Game1.Empty,
                        pos + (new Vector2(0f, 8f) * 4f),
                        null,
                        new Color(224, 224, 0, (int)ButtonErrorAlpha),
                        0,
                        Vector2.One,
                        new Vector2(34f, 2f),
                        SpriteEffects.None,
                        0);

                    // Yellow
                    spriteBatch.Draw(
                        Game1.Empty,
                        pos - (new Vector2(8f, 0f) * 4f),
                        null,
                        new Color(224, 224, 0, (int)ButtonErrorAlpha),
                        0,
                        Vector2.One,
                        new Vector2(2f, 34f),
                        SpriteEffects.None,
                        0);

                    // Yellow
                    spriteBatch.Draw(
                        Game1.Empty,
                        pos + (new Vector2(8f, 0f) * 4f),
                        null,
                        new Color(224, 224, 0, (int)ButtonErrorAlpha),
                        0,
                        Vector2.One,
                        new Vector2(2f, 34f),
                        SpriteEffects.None,
                        0);
                }
                #endregion

                #region Draw Buttons
                // An unbound shoot action is shown as a thumbstick icon instead of a button.
                if (MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Shoot != MIRIZOInput_Button.None)
                {
                    MIRIZOInputEngine.DrawSmallButton(spriteBatch, new Vector2(32f, 20f) * 4f, MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Shoot, Color.White);
                }
                else
                {
                    MIRIZOInputEngine.DrawSmallThumbstick(spriteBatch, new Vector2(32f, 20f) * 4f, false, Color.White);
                }
                // Icons run 15 units apart: x 32 for the left column and x 288 for the right,
                // which is the grid the clash flash uses.
                MIRIZOInputEngine.DrawSmallButton(spriteBatch, new Vector2(32f, 35f) * 4f, MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Jump, Color.White);
                MIRIZOInputEngine.DrawSmallButton(spriteBatch, new Vector2(32f, 50f) * 4f, MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Taunt, Color.White);

                MIRIZOInputEngine.DrawSmallButton(spriteBatch, new Vector2(288f, 20f) * 4f, MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SlowTime, Color.White);
                MIRIZOInputEngine.DrawSmallButton(spriteBatch, new Vector2(288f, 35f) * 4f, MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchNext, Color.White);
                MIRIZOInputEngine.DrawSmallButton(spriteBatch, new Vector2(288f, 50f) * 4f, MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchPrevious, Color.White);
                MIRIZOInputEngine.DrawSmallButton(spriteBatch, new Vector2(288f, 65f) * 4f, MIRIZOSaveGameEngine.CurrentData.GamePad_Button_AltFire, Color.White);
                #endregion
            }
            #endregion

            #region Okay / Back
            // Drawn inside the same batch, after the rest of the screen.
            DrawOkayAndBack(spriteBatch, true);
            #endregion

            spriteBatch.End();
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Clamps the counter, which starts at 500, into the 0-255 range a colour's alpha channel
        /// accepts.
        /// </summary>
        private byte ButtonErrorAlpha
        {
            get { return (byte)MathHelper.Clamp(buttonErrorAlpha, 0f, 255f); }
        }
        /// <summary>
        /// Called each frame while remapping. It ends the remap on the first new press of one of
        /// ten listed buttons, whether that press was assigned or rejected as a clash.
        /// </summary>
        private void selectKey()
        {
            #region Instructions
            // Rows above 3 have no binding, so remapping is dropped straight away.
            if (ItemSelected > 3)
            {
                // We shouldn't be here. Cancel changing any keys immediately.
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                isChangingControls = false;
                return;
            }

            // Cleared before scanning, so any flash still fading is removed and only this frame's
            // press can set a new one.
            buttonErrorIndex = -1;
            // The || chain stops at the first button in this order that was newly pressed, so only
            // one button is handled per frame.
            if (buttonWasPressed(MIRIZOInput_Button.A) || buttonWasPressed(MIRIZOInput_Button.B) || buttonWasPressed(MIRIZOInput_Button.X) || buttonWasPressed(MIRIZOInput_Button.Y)
            || buttonWasPressed(MIRIZOInput_Button.LeftShoulder) || buttonWasPressed(MIRIZOInput_Button.LeftTrigger) || buttonWasPressed(MIRIZOInput_Button.LStickButton)
            || buttonWasPressed(MIRIZOInput_Button.RightShoulder) || buttonWasPressed(MIRIZOInput_Button.RightTrigger) || buttonWasPressed(MIRIZOInput_Button.RStickButton))
            { 
                // Still -1 means the press was assigned. A code means buttonWasPressed found a
                // clash and left the bindings unchanged.
                if (buttonErrorIndex < 0)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                }
                else
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                    // Starts the flash above full opacity so it holds for a while before fading.
                    buttonErrorAlpha = 500;
                }

                // Pressed a valid button.
                isChangingControls = false;
                return;
            }
            #endregion
        }
        /// <summary>
        /// Returns true when the button was up in the previous state and down now on either pad. On
        /// a press it either records a clash (console only) or stores the button in the binding
        /// chosen by row and side.
        /// </summary>
        private bool buttonWasPressed(MIRIZOInput_Button button)
        {
            if ((MIRIZOInputEngine.IsButtonDown(button, MIRIZOInputEngine.gpsPlayerOne) && MIRIZOInputEngine.IsButtonUp(button, MIRIZOInputEngine.pgpsPlayerOne)) 
                || (MIRIZOInputEngine.IsButtonDown(button, MIRIZOInputEngine.gpsPlayerTwo) && MIRIZOInputEngine.IsButtonUp(button, MIRIZOInputEngine.pgpsPlayerTwo)))
            {
                // The clash check runs only on console. Elsewhere the same button can end up bound
                // to several actions.
                if (Game1.IsConsoleVersion)
                {
                    // Is button being used for another action? If so, get the duplicate action.
                    buttonErrorIndex = isButtonInUse(button);
                    
                    // -1 = Not Used.
                    // 0 = Dragging
                    // 1 = Jump
                    // 2 = Taunt
                    // 3 = Unused
                    // 4 = Brake
                    // 5 = Next Weapon
                    // 6 = Previous Weapon
                    // 7 = Alternate Fire
                    if (buttonErrorIndex >= 0)
                    {
                        // True ends remapping in selectKey with no assignment, and
                        // buttonErrorIndex drives the flash.
                        return true;
                    }
                }

                // Assign button.
                if (ItemSelected == 0)
                {
                    #region Shoot / Brake
                    if (isLeftSideSelected)
                    { MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Shoot = button; }
                    else
                    { MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SlowTime = button; }
                    #endregion
                }
                else if (ItemSelected == 1)
                {
                    #region Jump / Next Weapon
                    if (isLeftSideSelected)
                    { MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Jump = button; }
                    else
                    { MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchNext = button; }
                    #endregion
                }
                else if (ItemSelected == 2)
                {
                    #region Taunt / Previous Weapon
                    if (isLeftSideSelected)
                    { MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Taunt = button; }
                    else
                    { MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchPrevious = button; }
                    #endregion
                }
                else
                {
                    #region Alternate Fire
                    MIRIZOSaveGameEngine.CurrentData.GamePad_Button_AltFire = button;
                    #endregion
                }

                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the code of an action already bound to the button, or -1. Codes 0-2 are the left
        /// column and 4-7 the right column, laid out to match the flash grid.
        /// </summary>
        private int isButtonInUse(MIRIZOInput_Button button)
        {
            int action = -1;
            
            // Checks run in this order and later matches overwrite earlier ones. If the button is
            // bound to several actions, the last match in this list is the one reported.
            if (MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Shoot == button) { action = 0; }
            if (MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SlowTime == button) { action = 4; }

            if (MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Jump == button) { action = 1; }
            if (MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchNext == button) { action = 5; }

            if (MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Taunt == button) { action = 2; }
            if (MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchPrevious == button) { action = 6; }

            if (MIRIZOSaveGameEngine.CurrentData.GamePad_Button_AltFire == button) { action = 7; }

            // Don't register the invalid error if pressing for the same thing, you're allowed to remap the same input...
            // I.e. if you're changing next weapon to the button it already uses, that button will be flagged as in use by action 5. Undo this flag because the 'action' of remapping SwitchNext is still valid.
            if (ItemSelected == 0)
            {
                if (isLeftSideSelected)
                {
                    if (action == 0) { action = -1; }
                }
                else
                {
                    if (action == 4) { action = -1; }
                }
            }
            else if (ItemSelected == 1)
            {
                if (isLeftSideSelected)
                {
                    if (action == 1) { action = -1; }
                }
                else
                {
                    if (action == 5) { action = -1; }
                }
            }
            else if (ItemSelected == 2)
            {
                if (isLeftSideSelected)
                {
                    if (action == 2) { action = -1; }
                }
                else
                {
                    if (action == 6) { action = -1; }
                }
            }
            else
            {
                if (action == 7) { action = -1; }
            }

            // -1 lets the assignment go ahead. Any other value is shown as the clash flash.
            return action;
        }
        #endregion
    }
}
