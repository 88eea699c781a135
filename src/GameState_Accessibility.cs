/*
 * Runs a single menu screen with six accessibility options and a Back entry, and edits the current
 * save data as the player uses directional input, confirm, cancel or the mouse. loadContent builds
 * the items in a fixed order: indices 0, 2, 3 and 5 are on/off toggles, 1 and 4 are sliders, and 6
 * is Back. mainUpdate, pressedOK, moveLeft, moveRight and mainDraw all refer to items by those
 * indices. With the mouse, the item under the cursor becomes selected, a fresh left click goes
 * through pressedOK, and holding the button on a slider row drags it while lastItemClicked still
 * matches the selection.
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
    public class GameState_Accessibility : MIRIZOGameState
    {
        #region Static Properties

        /// <summary>
        /// The one shared instance, created on the first GetInstance call; because it outlives each
        /// visit, Reset is what puts selection and drag state back to a starting point.
        /// </summary>
        static GameState_Accessibility instance;

        #endregion

        #region Private Fileds

        /// <summary>
        /// Index into menuItemList; the ItemSelected setter keeps it within 0..MaxMenuItems.
        /// </summary>
        int itemSelected;

        List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();

        /// <summary>
        /// Index of the item that last went through pressedOK, or -1 for none; mainUpdate only lets
        /// a held left button drag a slider while this equals ItemSelected, so a drag must begin
        /// with a click on that same row.
        /// </summary>
        int lastItemClicked = -1;

        #endregion

        #region Constructors

        /// <summary>
        /// Private so that GetInstance is the only way to obtain the screen.
        /// </summary>
        GameState_Accessibility()
            : base()
        {
        }

        public static GameState_Accessibility GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_Accessibility();
            }

            return instance;
        }

        #endregion

        #region Propeties

        /// <summary>
        /// Returns the highest valid index rather than the count: with the seven items from
        /// loadContent it is 6, and an empty or null list gives 0.
        /// </summary>
        int MaxMenuItems
        {
            get
            {
                if (menuItemList == null || menuItemList.Count <= 0)
                {
                    return 0;
                }
                else
                {
                    return menuItemList.Count - 1;
                }
            }
        }

        public int ItemSelected
        {
            get { return itemSelected; }
            // The move sound plays whenever the raw value differs, even if clamping then restores
            // the old index; for example moving up from 0 sets -1, plays the sound, and is clamped
            // back to 0.
            set
            {
                if (itemSelected != value)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                }
                itemSelected = value;

                // The selection clamps at both ends instead of wrapping around.
                if (itemSelected < 0)
                {
                    itemSelected = 0;
                }

                if (itemSelected > MaxMenuItems)
                {
                    itemSelected = MaxMenuItems;
                }
            }
        }

        #endregion

        #region Public Methods

        protected override void loadContent()
        {
            // Label x in unscaled units before the times-4 scale below; 160 becomes 640 pixels,
            // and console builds move the labels left to 90 (360 pixels).
            int x = 160;

            if (Game1.IsConsoleVersion)
            {
                x = 90;
            }

            // Clearing first stops a repeated loadContent from adding a second set of items, which
            // would break the fixed indices.
            menuItemList.Clear();
            // Rows sit at y = 62 plus multiples of SPACE_BETWEEN_ITEMS, with this first row one
            // step above; the whole vector is scaled by 4, so the screen shake row on PC lands at
            // (640, 248).
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Access_CameraPush_Label"), new Vector2(x, 62 - MIRIZOMenuItem.SPACE_BETWEEN_ITEMS) * 4, false, MIRIZOResource.GetString("Access_CameraPush_Desc1"), MIRIZOResource.GetString("Access_CameraPush_Desc2"), null));

            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Access_SShake_Label"), new Vector2(x, 62) * 4, false, MIRIZOResource.GetString("Access_SShake_Desc1"), MIRIZOResource.GetString("Access_SShake_Desc2"), null));

            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Access_SFlash_Label"), new Vector2(x, 62 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS) * 4, false, MIRIZOResource.GetString("Access_SFlash_Desc1"), MIRIZOResource.GetString("Access_SFlash_Desc2"), null));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Access_ReduceMotion_Label"), new Vector2(x, 62 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 2) * 4, false, MIRIZOResource.GetString("Access_ReduceMotion_Desc1"), MIRIZOResource.GetString("Access_ReduceMotion_Desc2"), null));

            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Access_GreyOverlay_Label"), new Vector2(x, 62 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 3) * 4, false, MIRIZOResource.GetString("Access_GreyOverlay_Desc1"), MIRIZOResource.GetString("Access_GreyOverlay_Desc2"), null));
            // Tooltips takes only one description line, passing null for the second.
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Access_ToolTips_Label"), new Vector2(x, 62 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 4) * 4, false, MIRIZOResource.GetString("Access_ToolTips_Desc1"), null, null));

            // Back stays at x = 160 on every platform, unlike the option rows above it.
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"), new Vector2(160, 62 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 5) * 4, true));

            base.loadContent();
        }

        /// <summary>
        /// Returns the selection to the top row, reinitializes every item and cancels any slider
        /// drag in progress.
        /// </summary>
        public override void Reset()
        {
            ItemSelected = 0;

            foreach (MIRIZOMenuItem menuItem in menuItemList)
            {
                menuItem.Initialize();
            }

            this.lastItemClicked = -1;

            base.Reset();
        }
        #endregion

        #region Update and Draw Methods

        protected override void backgroundUpdate(GameTime gameTime)
        {
            MIRIZOGameState.GameStateBackground.Update(gameTime);

            base.backgroundUpdate(gameTime);
        }

        protected override void mainUpdate(GameTime gameTime)
        {
            // Every item is updated before a new selection is made; the highlight for the selected
            // row is set later in this method.
            for (int i = 0; i < menuItemList.Count; i++)
            {
                menuItemList[i].Update();
            }

            // Mouse handling only runs inside a box from the top of the first row to the bottom of
            // the last, and from the first row's left edge to x = 1052; it indexes the list
            // directly, so loadContent must have filled it.
            if (Game1.CursorPosition_ScreenSpace.Y > menuItemList[0].MenuBounds.Top && Game1.CursorPosition_ScreenSpace.Y < menuItemList[MaxMenuItems].MenuBounds.Bottom
                && Game1.CursorPosition_ScreenSpace.X > menuItemList[0].MenuBounds.Left && Game1.CursorPosition_ScreenSpace.X < 1052)
            {
                for (int i = 0; i < menuItemList.Count; i++)
                {
                    // Each row's hit area is stretched right to x = 1052 so that a click on the
                    // switch or slider drawn beside the label still selects that row.
                    Rectangle bounds = new Rectangle(menuItemList[i].MenuBounds.X, menuItemList[i].MenuBounds.Y, 1052 - menuItemList[i].MenuBounds.X, menuItemList[i].MenuBounds.Height);

                    if (bounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                    {
                        ItemSelected = i;
                    }
                }

                // A fresh click means pressed this frame and not the previous one; clicks are
                // ignored during a state transition.
                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && MIRIZOGameStateEngine.InTransition == false)
                {
                    pressedOK();
                }
                else
                {
                    // Holding the button on the row that was just clicked continues as a drag
                    // rather than repeating the click.
                    if (Game1.MouseState.LeftButton == ButtonState.Pressed && MIRIZOGameStateEngine.InTransition == false && lastItemClicked == ItemSelected)
                    {
                        // The drag only applies between x 676 and 1052, and only while the cursor
                        // lies vertically inside the screen shake row or the grey overlay row.
                        if (Game1.CursorPosition_ScreenSpace.X < 1052 && Game1.CursorPosition_ScreenSpace.X > 676
                            && ((Game1.CursorPosition_ScreenSpace.Y > menuItemList[1].MenuBounds.Top && Game1.CursorPosition_ScreenSpace.Y < menuItemList[1].MenuBounds.Bottom) || (Game1.CursorPosition_ScreenSpace.Y > menuItemList[4].MenuBounds.Top && Game1.CursorPosition_ScreenSpace.Y < menuItemList[4].MenuBounds.Bottom)))
                        {
                            bool somethingChanged = false;

                            if (ItemSelected == 1)
                            {
                                // Maps cursor x to a fraction of the slider track: (x - 756) /
                                // 280, so 756 gives 0, 896 gives 0.5 and 1036 gives 1. The setter
                                // reports whether the stored value changed, so the sound only
                                // plays on a real step.
                                somethingChanged = MIRIZOSaveGameEngine.CurrentData.SetScreenShake_FromPercent((Game1.CursorPosition_ScreenSpace.X - 756) / 280);
                            }
                            else if (ItemSelected == 4)
                            {
                                somethingChanged = MIRIZOSaveGameEngine.CurrentData.SetGreyOverlayAmount_FromPercent((Game1.CursorPosition_ScreenSpace.X - 756) / 280);
                            }

                            if (somethingChanged == true)
                            {
                                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                            }
                        }
                        else
                        {
                            // Moving off the slider track ends the drag, and a new click is needed
                            // to resume it.
                            lastItemClicked = -1;
                        }
                    }
                    else
                    {
                        lastItemClicked = -1;
                    }
                }
            }

            // Runs every frame whether or not the mouse is in the menu, so keyboard and pad
            // selection is highlighted too.
            menuItemList[ItemSelected].IsHighlighted = true;

            // A fresh right click acts as cancel, with the same transition guard as the left
            // click.
            if (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed && MIRIZOGameStateEngine.InTransition == false)
            {
                pressedCancel();
            }

            base.mainUpdate(gameTime);
        }

        /// <summary>
        /// Cancel always returns to the main options screen with the back sound.
        /// </summary>
        protected override void pressedCancel()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            MIRIZOGameStateEngine.ChangeGameState(GameState_MainOptions.GetInstance());
            base.pressedCancel();
        }

        protected override void moveUp()
        {
            ItemSelected -= 1;

            base.moveUp();
        }

        protected override void moveDown()
        {
            ItemSelected += 1;

            base.moveDown();
        }

        /// <summary>
        /// On a slider, left lowers the value by one step. On a toggle (0, 2, 3, 5) it flips the
        /// toggle through pressedOK, and on Back it does nothing.
        /// </summary>
        protected override void moveLeft()
        {
            if (ItemSelected == 1)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                MIRIZOSaveGameEngine.CurrentData.ScreenShakeMultiplier -= 1;
            }
            else if (ItemSelected == 4)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                MIRIZOSaveGameEngine.CurrentData.GreyOverlayAmount -= 1;
            }
            else if (ItemSelected <= 5)
            {
                pressedOK();
            }

            base.moveLeft();
        }

        /// <summary>
        /// Mirrors moveLeft: raises a slider by one step or flips a toggle.
        /// </summary>
        protected override void moveRight()
        {
            if (ItemSelected == 1)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                MIRIZOSaveGameEngine.CurrentData.ScreenShakeMultiplier += 1;
            }
            else if (ItemSelected == 4)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                MIRIZOSaveGameEngine.CurrentData.GreyOverlayAmount += 1;
            }
            else if (ItemSelected <= 5)
            {
                pressedOK();
            }
            
            base.moveRight();
        }

        /// <summary>
        /// Back plays the back sound, and toggles play the OK sound; sliders 1 and 4 get no sound
        /// and no change here.
        /// </summary>
        protected override void pressedOK()
        {
            if (ItemSelected == 6)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            }
            else if (ItemSelected >= 0 && ItemSelected != 1 && ItemSelected != 4)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
            }

            switch (ItemSelected)
            {
                case 0:
                    MIRIZOSaveGameEngine.CurrentData.CameraPushEnabled = !MIRIZOSaveGameEngine.CurrentData.CameraPushEnabled;
                    break;
                case 2:
                    MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled = !MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled;
                    break;
                case 3:
                    MIRIZOSaveGameEngine.CurrentData.ReduceMotion = !MIRIZOSaveGameEngine.CurrentData.ReduceMotion;
                    break;
                case 5:
                    MIRIZOSaveGameEngine.CurrentData.ShowToolTips = !MIRIZOSaveGameEngine.CurrentData.ShowToolTips;
                    break;
                case 6:
                    MIRIZOGameStateEngine.ChangeGameState(GameState_MainOptions.GetInstance());
                    break;
            }

            // Stored for every item, including sliders. For a slider this arms the drag: on the
            // next frame the button is still held, the fresh-click test fails, and mainUpdate's
            // held-button branch starts setting the value.
            lastItemClicked = ItemSelected;
            
            base.pressedOK();
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // Draws in the space given by ResolutionHelper's matrix, with point sampling for the
            // scaled-up sprites.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            MIRIZOGameState.GameStateBackground.Draw(spriteBatch);

            // The title is cut from MenuTitlesTexture and drawn at 4x scale, positioned at (640,
            // 100).
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, new Vector2(160, 25) * 4, new Rectangle(231, 246, 264, 32), Color.White, 0, new Vector2(123, 16), 4, SpriteEffects.None, 0);

            foreach (MIRIZOMenuItem menuItem in menuItemList)
            {
                menuItem.Draw(spriteBatch);
            }

            // On console the switches and sliders shift 32 units (128 pixels) right, while
            // loadContent shifts the labels left.
            int xOffset = 0;
            if (Game1.IsConsoleVersion)
            {
                xOffset = 32;
            }

            MIRIZOMenuItem.DrawOnOffSwitch(spriteBatch, new Vector2((215 + xOffset) * 4, menuItemList[0].Center.Y), menuItemList[0].IsHighlighted, MIRIZOSaveGameEngine.CurrentData.CameraPushEnabled);
            // Slider fill is value over its maximum: ScreenShakeMultiplier 2 of 4 shows 0.5, and
            // the grey overlay at 3 of 10 shows 0.3. The float casts keep the division from
            // truncating.
            MIRIZOMenuItem.DrawSliderBar(spriteBatch, new Vector2((224 + xOffset) * 4, menuItemList[1].Center.Y), menuItemList[1].IsHighlighted, (float)MIRIZOSaveGameEngine.CurrentData.ScreenShakeMultiplier / (float)4);
            MIRIZOMenuItem.DrawOnOffSwitch(spriteBatch, new Vector2((215 + xOffset) * 4, menuItemList[2].Center.Y), menuItemList[2].IsHighlighted, MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled);
            MIRIZOMenuItem.DrawOnOffSwitch(spriteBatch, new Vector2((215 + xOffset) * 4, menuItemList[3].Center.Y), menuItemList[3].IsHighlighted, MIRIZOSaveGameEngine.CurrentData.ReduceMotion);
            MIRIZOMenuItem.DrawSliderBar(spriteBatch, new Vector2((224 + xOffset) * 4, menuItemList[4].Center.Y), menuItemList[4].IsHighlighted, (float)MIRIZOSaveGameEngine.CurrentData.GreyOverlayAmount / (float)10);
            MIRIZOMenuItem.DrawOnOffSwitch(spriteBatch, new Vector2((215 + xOffset) * 4, menuItemList[5].Center.Y), menuItemList[5].IsHighlighted, MIRIZOSaveGameEngine.CurrentData.ShowToolTips);

            MIRIZOGameState.DrawOkayAndBack(spriteBatch, true);

            spriteBatch.End();
        }

        #endregion
    }
}
