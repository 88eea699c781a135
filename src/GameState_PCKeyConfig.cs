/*
 * Runs the keyboard binding screen. loadContent builds one menu row per entry of actionLabels,
 * then Defaults and Back. Each frame mainUpdate handles the mouse, a right-click cancel, and the
 * key-capture mode that isChangingControls turns on. mainUpdate, the move, OK and cancel handlers,
 * and mainDraw all check that flag, so while it is set, only a new key, Escape or a right-click
 * has any effect. Bindings are read and written live on MIRIZOSaveGameEngine.CurrentData through
 * getKey and setKey, and are saved to disk only when the screen is left.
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
    /// Options -> PC Options -> Key Config: one row for each keyboard action of SaveGameData, then
    /// Defaults and Back. Confirming an action row waits for the next key; Escape or a right-click
    /// stops waiting and keeps the old key. As on the gamepad screen on PC, a key may serve two
    /// actions.
    /// </summary>
    public class GameState_PCKeyConfig : MIRIZOGameState
    {
        #region Variables
        /// <summary>
        /// Created once by GetInstance, so its fields keep their values between visits until Reset
        /// puts the selection and the waiting flag back.
        /// </summary>
        private static GameState_PCKeyConfig instance;

        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();
        private bool isChangingControls;        // True while waiting for the key of the selected action.
        /// <summary>
        /// Index into menuItemList: with ten labels, rows 0 to 9 are actions, 10 is Defaults and 11
        /// is Back.
        /// </summary>
        private int itemSelected;

        /// <summary> The label key of each action row, in the order of ActionCount's rows. </summary>
        private static readonly string[] actionLabels = {
            "KeyConfig_Up", "KeyConfig_Down", "KeyConfig_Left", "KeyConfig_Right", "KeyConfig_Jump",
            "KeyConfig_Taunt", "KeyConfig_Slow", "KeyConfig_PrevWeapon", "KeyConfig_NextWeapon", "KeyConfig_AltFire_Label" };

        /// <summary>
        /// Vertical step between action rows in the layout, before positions are multiplied by 4
        /// for the 1280x720 screen.
        /// </summary>
        private const int ROW_SPACING = 12;
        #endregion

        #region Constructors
        private GameState_PCKeyConfig() { }

        public static GameState_PCKeyConfig GetInstance()
        {
            if (instance == null)
                instance = new GameState_PCKeyConfig();

            return instance;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The Defaults and Back indices follow on from this count, so adding a label shifts both;
        /// getKey and setKey need a matching case too.
        /// </summary>
        private static int ActionCount { get { return actionLabels.Length; } }
        private int DefaultsIndex { get { return ActionCount; } }
        private int BackIndex { get { return ActionCount + 1; } }

        public int ItemSelected
        {
            get { return itemSelected; }
            set
            {
                if (itemSelected != value)
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

                // Clamped, not wrapped: moving up from row 0 stays on 0, and moving down from Back
                // stays on Back.
                itemSelected = (int)MathHelper.Clamp(value, 0, BackIndex);
            }
        }
        #endregion

        #region Bindings
        /// <summary> The key bound to action row i. </summary>
        private static Keys getKey(int i)
        {
            SaveGameData data = MIRIZOSaveGameEngine.CurrentData;
            // Cases follow the order of actionLabels; default covers row 9 (alt fire) and any
            // index past it.
            switch (i)
            {
                case 0: return data.Keys_Win_Up;
                case 1: return data.Keys_Win_Down;
                case 2: return data.Keys_Win_Left;
                case 3: return data.Keys_Win_Right;
                case 4: return data.Keys_Win_Jump;
                case 5: return data.Keys_Win_Taunt;
                case 6: return data.Keys_Win_SlowTime;
                case 7: return data.Keys_Win_SwitchPrevious;
                case 8: return data.Keys_Win_SwitchNext;
                default: return data.Keys_Win_AltFire;
            }
        }

        private static void setKey(int i, Keys key)
        {
            SaveGameData data = MIRIZOSaveGameEngine.CurrentData;
            // Writes straight into CurrentData with no duplicate check; nothing reaches disk until
            // returnToPCOptions calls Save.
            switch (i)
            {
                case 0: data.Keys_Win_Up = key; break;
                case 1: data.Keys_Win_Down = key; break;
                case 2: data.Keys_Win_Left = key; break;
                case 3: data.Keys_Win_Right = key; break;
                case 4: data.Keys_Win_Jump = key; break;
                case 5: data.Keys_Win_Taunt = key; break;
                case 6: data.Keys_Win_SlowTime = key; break;
                case 7: data.Keys_Win_SwitchPrevious = key; break;
                case 8: data.Keys_Win_SwitchNext = key; break;
                default: data.Keys_Win_AltFire = key; break;
            }
        }
        #endregion

        #region Base Overrides
        protected override void loadContent()
        {
            menuItemList.Clear();

            for (int i = 0; i < ActionCount; i++)
                menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString(actionLabels[i]), new Vector2(160, 30 + ROW_SPACING * i) * 4, false));

            // Defaults and Back sit 4 units lower to set them apart from the actions: Defaults at
            // (30 + 12*10 + 4) * 4 = 616, Back at (30 + 12*11 + 4) * 4 = 664.
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("KeyConfig_Defaults_Label"), new Vector2(160, 30 + ROW_SPACING * DefaultsIndex + 4) * 4, true));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"), new Vector2(160, 30 + ROW_SPACING * BackIndex + 4) * 4, true));

            base.loadContent();
        }

        public override void Reset()
        {
            // Assigning through the property plays the move sound if the old selection was not 0.
            ItemSelected = 0;
            isChangingControls = false;

            foreach (MIRIZOMenuItem menuItem in menuItemList)
                menuItem.Initialize();

            base.Reset();
        }

        protected override void backgroundUpdate(GameTime gameTime)
        {
            GameStateBackground.Update(gameTime);
            base.backgroundUpdate(gameTime);
        }

        protected override void mainUpdate(GameTime gameTime)
        {
            for (int i = 0; i < menuItemList.Count; i++)
                menuItemList[i].Update();

            // A right-click acts as cancel, as on the other option screens.
            if (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed && MIRIZOGameStateEngine.InTransition == false)
            {
                cancelBehaviour();
                return;
            }

            if (isChangingControls)
            {
                // While waiting, hover and click are skipped, so the row being rebound cannot
                // change under the cursor.
                selectKey();
                return;
            }

            // Hovering selects a row; a fresh left-click on the hovered row confirms it, as OK
            // does.
            for (int i = 0; i < menuItemList.Count; i++)
            {
                if (menuItemList[i].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                {
                    ItemSelected = i;

                    if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && MIRIZOGameStateEngine.InTransition == false)
                        pressedOK();
                }
            }

            // Set after the hover loop, so the highlight follows a row the mouse chose this frame.
            menuItemList[ItemSelected].IsHighlighted = true;

            base.mainUpdate(gameTime);
        }

        /// <summary>
        /// Takes the first key that went down this frame. Escape only stops the waiting, so it can
        /// never be bound.
        /// </summary>
        private void selectKey()
        {
            // Keys that were also down in Game1.Pkbs are skipped, so only a key newly pressed this
            // frame counts. The first qualifying key in GetPressedKeys order wins.
            foreach (Keys key in Game1.Kbs.GetPressedKeys())
            {
                if (Game1.Pkbs.IsKeyDown(key)) continue;

                if (key == Keys.Escape)
                {
                    cancelBehaviour();
                    return;
                }

                // ItemSelected is an action row here, because pressedOK only starts waiting for
                // rows below DefaultsIndex.
                setKey(ItemSelected, key);
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                isChangingControls = false;
                return;
            }
        }

        protected override void moveUp()
        {
            // Ignored while waiting, so the up and down keys can themselves be bound.
            if (isChangingControls) return;
            --ItemSelected;
        }

        protected override void moveDown()
        {
            if (isChangingControls) return;
            ++ItemSelected;
        }

        private void cancelBehaviour()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");

            // While waiting for a key, cancel only stops the waiting and stays on this screen.
            if (isChangingControls)
            {
                isChangingControls = false;
                return;
            }

            returnToPCOptions();
        }

        private void returnToPCOptions()
        {
            // Saved before the state changes; both Back and cancel leave through here, so every
            // exit stores the bindings.
            MIRIZOSaveGameEngine.Save();
            MIRIZOGameStateEngine.ChangeGameState(GameState_PCOptions.GetInstance());
        }

        protected override void pressedCancel()
        {
            // While waiting, Escape is handled by selectKey.
            if (isChangingControls == false)
                cancelBehaviour();
        }

        protected override void pressedOK()
        {
            // Returning here lets the OK key be bound as a new key, instead of restarting the
            // wait.
            if (isChangingControls) return;

            if (ItemSelected == BackIndex)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                returnToPCOptions();
            }
            else if (ItemSelected == DefaultsIndex)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                // The shown key names update on the next draw, because mainDraw reads them live
                // through getKey.
                MIRIZOSaveGameEngine.ResetKeyBindings(MIRIZOSaveGameEngine.CurrentData);
            }
            else
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                isChangingControls = true;
            }
        }
        #endregion

        #region Drawing
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // The resolution matrix scales the 320x180 layout, multiplied by 4, onto the real
            // screen; the title at (160, 12) * 4 = (640, 48) sits at the top centre.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            GameStateBackground.Draw(spriteBatch);

            MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 12) * 4, MIRIZOResource.GetString("PCOptions_KeyConfig_Label"), MIRIZOMenuItem.GetColourBG(false), MIRIZOMenuItem.GetColourFG(false));

            foreach (MIRIZOMenuItem menuItem in menuItemList)
                menuItem.Draw(spriteBatch);

            // Each action's key, right of its row; the row being changed shows "..." instead.
            for (int i = 0; i < ActionCount; i++)
            {
                bool isSelected = ItemSelected == i;
                // Names come from the Keys enum's ToString, e.g. Keys.Space shows "Space".
                string keyName = (isChangingControls && isSelected) ? "..." : getKey(i).ToString();
                // Right-aligned at x = 290 * 4 = 1160, and raised 5 units so the text lines up
                // with its row label.
                MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(290, 30 + ROW_SPACING * i - 5) * 4, keyName, MIRIZOMenuItem.GetColourBG(isSelected), MIRIZOMenuItem.GetColourFG(isSelected));
            }

            if (isChangingControls)
                MIRIZOMenuItem.DrawToolTip(spriteBatch, MIRIZOResource.GetString("KeyConfig_NewButton_Label") + " [" + MIRIZOResource.GetString(actionLabels[ItemSelected]) + "].", string.Empty);

            DrawOkayAndBack(spriteBatch, true);

            spriteBatch.End();
        }
        #endregion
    }
}
