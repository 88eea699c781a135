/*
 * Runs the mouse-settings menu as a single shared game state, reading and writing mouse bindings
 * and cursor sensitivity in MIRIZOSaveGameEngine.CurrentData. Rows 0 to 4 are key-config boxes
 * drawn directly in mainDraw, and rows 5 to 7 map to the three MIRIZOMenuItem entries that
 * loadContent builds, so mainUpdate and mainDraw need those three entries to exist. Each frame
 * mainUpdate turns the cursor position into ItemSelected and sends new left clicks to pressedOK
 * and right clicks to pressedCancel. A held left button that started on the slider drags the
 * sensitivity, and moveLeft and moveRight cycle the selected row's binding or step the sensitivity
 * index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class GameState_Mouse : MIRIZOGameState
    {
        /// <summary>
        /// Values are the ItemSelected indices. The first five are the drawn key rows; Slider,
        /// DefaultsButton and Back must stay in the same order as the entries added to
        /// menuItemList, because mainUpdate maps them to indices 0, 1 and 2.
        /// </summary>
        private enum MouseSelection
        {
            Shoot = 0,
            Slowdown = 1,
            Jump = 2,
            Taunt = 3,
            AlternateFire = 4,
            Slider = 5,
            DefaultsButton = 6,
            Back = 7
        }

        /// <summary>
        /// The constructor is private, so GetInstance is the only way to get an instance. It
        /// creates one on the first call and returns that same object afterwards, so fields such as
        /// ItemSelected persist between visits until Reset runs.
        /// </summary>
        private static GameState_Mouse instance;

        private GameState_Mouse()
        {
        }

        public static GameState_Mouse GetInstance()
        {
            if (instance == null)
                instance = new GameState_Mouse();

            return instance;
        }

        private int itemSelected;
        public int ItemSelected
        {
            get { return itemSelected; }
            // Values are clamped to 0 through Back (7) with no wrap-around, so moveUp on the first
            // row leaves it at 0.
            set
            {
                if (itemSelected != value)
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

                itemSelected = value;

                if (itemSelected < 0)
                    itemSelected = 0;
                else if (itemSelected > (int)MouseSelection.Back)
                    itemSelected = (int)MouseSelection.Back;
            }
        }

        /// <summary>
        /// Holds the slider row, the defaults button and the back button, in that order. Positions
        /// are written in 1x units and multiplied by 4, stacked SPACE_BETWEEN_ITEMS apart.
        /// </summary>
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();

        #region Content

        protected override void loadContent()
        {
            // Clearing first keeps a repeated load from adding a second set of three items.
            menuItemList.Clear();
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Reticle_Sensitivity_Label"), new Vector2(160, 123) * 4, false));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("KeyConfig_Defaults_Label"), new Vector2(160, 123 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS) * 4, true));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"), new Vector2(160, 123 + (2 * MIRIZOMenuItem.SPACE_BETWEEN_ITEMS)) * 4, true));

            base.loadContent();
        }

        #endregion

        #region Reset

        public override void Reset()
        {
            ItemSelected = 0;

            foreach (MIRIZOMenuItem item in menuItemList)
                item.Initialize();

            // Setting -1 means no click is recorded, so a button still held when the screen opens
            // cannot drag the slider.
            lastItemClicked = -1;

            base.Reset();
        }

        #endregion

        #region Update
        
        
        /// <summary>
        /// Holds the ItemSelected value at the last pressedOK, or -1. The slider only follows a
        /// held left button while this equals Slider, which arms a drag from a click made on the
        /// slider itself.
        /// </summary>
        private int lastItemClicked = -1;

        protected override void backgroundUpdate(GameTime gameTime)
        {
            MIRIZOGameState.GameStateBackground.Update(gameTime);
            
            base.backgroundUpdate(gameTime);
        }

        protected override void mainUpdate(GameTime gameTime)
        {
            #region Controls

            for (int i = 0; i < menuItemList.Count; i++)
                menuItemList[i].Update();

            // Only a new right press counts (down now, up in the previous frame), and it is
            // ignored while a state transition runs.
            if (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed &&
                !MIRIZOGameStateEngine.InTransition)
            {
                pressedCancel();
            }

            // This box spans from the slider item's top to the back item's bottom, and from the
            // slider's left edge to x 1112. If the cursor sits inside it but in a gap between
            // items, no branch matches and the previous selection is kept.
            if (Game1.CursorPosition_ScreenSpace.Y > menuItemList[0].MenuBounds.Top && Game1.CursorPosition_ScreenSpace.Y < menuItemList[2].MenuBounds.Bottom &&
                Game1.CursorPosition_ScreenSpace.X > menuItemList[0].MenuBounds.Left && Game1.CursorPosition_ScreenSpace.X < 1112)
            {
                if (menuItemList[0].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                    ItemSelected = (int)MouseSelection.Slider;
                else if (menuItemList[1].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                    ItemSelected = (int)MouseSelection.DefaultsButton;
                else if (menuItemList[2].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                    ItemSelected = (int)MouseSelection.Back;

                // A new left press goes to pressedOK, which also records lastItemClicked. On later
                // frames with the button still held, the next branch can then drag the slider.
                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed &&
                     !MIRIZOGameStateEngine.InTransition)
                {
                    pressedOK();
                }
                else if (Game1.MouseState.LeftButton == ButtonState.Pressed &&
                    !MIRIZOGameStateEngine.InTransition && lastItemClicked == ItemSelected && ItemSelected == (int)MouseSelection.Slider)
                {
                    // The cursor x is mapped to a fraction over 280 pixels starting at 800. For
                    // example, x 940 gives (940-800)/280 = 0.5, and x 1080 gives 1.0. The sound
                    // plays only when the call returns true.
                    if (MIRIZOSaveGameEngine.CurrentData.SetMouseSensitivityIndex_FromPercent(((Game1.CursorPosition_ScreenSpace.X - 800) / 280)))
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                }
                else
                    lastItemClicked = -1;
            }
            else if (Game1.CursorPosition_ScreenSpace.X > 320 &&
             Game1.CursorPosition_ScreenSpace.X < 880 &&
             Game1.CursorPosition_ScreenSpace.Y > 204 && Game1.CursorPosition_ScreenSpace.Y < 444)
            {
                //Selections
                if (Game1.CursorPosition_ScreenSpace.Y < 252)
                    ItemSelected = 0;

                else if (Game1.CursorPosition_ScreenSpace.Y < 300)
                    ItemSelected = 1;

                else if (Game1.CursorPosition_ScreenSpace.Y < 348)
                    ItemSelected = 2;

                else if (Game1.CursorPosition_ScreenSpace.Y < 396)
                    ItemSelected = 3;

                else
                    ItemSelected = 4;

                // The branch above splits y 204 to 444 into five 48-pixel bands, one per key row.
                // For example, y 320 falls in 300 to 348, which selects row 2 (Jump). A new click
                // then goes to pressedOK, which steps that row's binding forward. When the cursor
                // is outside both regions, the selection and lastItemClicked are left as they are.
                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed &&
                    !MIRIZOGameStateEngine.InTransition)
                {
                    pressedOK();
                }
            }

            // Only rows 5 to 7 are highlighted through menu items, and only ever set to true here.
            // Rows 0 to 4 get their highlight from the flag passed to DrawKeyConfigBox in
            // mainDraw.
            if(ItemSelected >= (int)MouseSelection.Slider)
            {
                if (ItemSelected == (int)MouseSelection.Slider)
                    menuItemList[0].IsHighlighted = true;
                else if (ItemSelected == (int)MouseSelection.DefaultsButton)
                    menuItemList[1].IsHighlighted = true;
                else if (ItemSelected == (int)MouseSelection.Back)
                    menuItemList[2].IsHighlighted = true;
            }

            #endregion

            base.mainUpdate(gameTime);
        }

        /// <summary>
        /// Back and right click both end here: play the back sound, then switch to the PC options
        /// state.
        /// </summary>
        protected override void pressedCancel()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");

            MIRIZOGameStateEngine.ChangeGameState(GameState_PCOptions.GetInstance());

            base.pressedCancel();
        }

        /// <summary>
        /// Steps one row with no wrap. The setter clamps at 0, and moveDown is clamped the same way
        /// at Back.
        /// </summary>
        protected override void moveUp()
        {
            ItemSelected--;
            base.moveUp();
        }

        protected override void moveDown()
        {
            ItemSelected++;
            base.moveDown();
        }

        /// <summary>
        /// On the slider, this lowers the sensitivity index without a bound check here. On rows 0
        /// to 4 it cycles that binding backwards. Defaults and Back ignore left.
        /// </summary>
        protected override void moveLeft()
        {
            if (ItemSelected == (int)MouseSelection.Slider)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                MIRIZOSaveGameEngine.CurrentData.CursorSensitivityIndex--;
            }
            else if (ItemSelected <= (int)MouseSelection.AlternateFire)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

                if (ItemSelected == (int)MouseSelection.Shoot)
                    MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Shoot = getPreviousMouseButton(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Shoot);
                else if (ItemSelected == (int)MouseSelection.Slowdown)
                    MIRIZOSaveGameEngine.CurrentData.Mouse_Button_SlowTime = getPreviousMouseButton(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_SlowTime);
                else if (ItemSelected == (int)MouseSelection.Jump)
                    MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Jump = getPreviousMouseButton(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Jump);
                else if (ItemSelected == (int)MouseSelection.Taunt)
                    MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Taunt = getPreviousMouseButton(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Taunt);
                else if (ItemSelected == (int)MouseSelection.AlternateFire)
                    MIRIZOSaveGameEngine.CurrentData.Mouse_Button_AltFire = getPreviousMouseButton(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_AltFire);
            }

            base.moveLeft();
        }

        /// <summary>
        /// Mirrors moveLeft: raises the sensitivity index on the slider, or cycles the selected
        /// row's binding forwards.
        /// </summary>
        protected override void moveRight()
        {
            if (ItemSelected == (int)MouseSelection.Slider)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                MIRIZOSaveGameEngine.CurrentData.CursorSensitivityIndex++;
            }
            else if (ItemSelected <= (int)MouseSelection.AlternateFire)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

                if (ItemSelected == (int)MouseSelection.Shoot)
                    MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Shoot = getNextMouseButton(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Shoot);
                else if (ItemSelected == (int)MouseSelection.Slowdown)
                    MIRIZOSaveGameEngine.CurrentData.Mouse_Button_SlowTime = getNextMouseButton(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_SlowTime);
                else if (ItemSelected == (int)MouseSelection.Jump)
                    MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Jump = getNextMouseButton(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Jump);
                else if (ItemSelected == (int)MouseSelection.Taunt)
                    MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Taunt = getNextMouseButton(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Taunt);
                else if (ItemSelected == (int)MouseSelection.AlternateFire)
                    MIRIZOSaveGameEngine.CurrentData.Mouse_Button_AltFire = getNextMouseButton(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_AltFire);
            }
            base.moveRight();
        }

        /// <summary>
        /// Back cancels, Defaults restores the bindings, and rows 0 to 4 step their binding forward
        /// through moveRight. A click on the slider does nothing here except record
        /// lastItemClicked, which arms the drag in mainUpdate.
        /// </summary>
        protected override void pressedOK()
        {
            if (ItemSelected == (int)MouseSelection.Back)
            {
                pressedCancel();
            }
            else if (ItemSelected == (int)MouseSelection.DefaultsButton)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");

                MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Taunt = MIRIZOInput_MouseButton.None;
                MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Jump = MIRIZOInput_MouseButton.None;
                MIRIZOSaveGameEngine.CurrentData.Mouse_Button_SlowTime = MIRIZOInput_MouseButton.RightButton;
                MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Shoot = MIRIZOInput_MouseButton.LeftButton;
                MIRIZOSaveGameEngine.CurrentData.Mouse_Button_AltFire = MIRIZOInput_MouseButton.MiddleButton;
                // mainDraw shows the index as a fraction of 6, so the default of 4 draws the
                // slider about two thirds full (4/6 ≈ 0.67).
                MIRIZOSaveGameEngine.CurrentData.CursorSensitivityIndex = 4;
            }
            else if (ItemSelected <= (int)MouseSelection.AlternateFire)
            {
                moveRight();
            }

            lastItemClicked = ItemSelected;

            base.pressedOK();
        }
        #endregion

        #region Private Methods
        
        /// <summary>
        /// Cycle order is Left, Middle, Right, None, then back to Left. None and any value not
        /// listed also map to Left.
        /// </summary>
        private MIRIZOInput_MouseButton getNextMouseButton(MIRIZOInput_MouseButton currentButton)
        {
            if (currentButton == MIRIZOInput_MouseButton.LeftButton)
                return MIRIZOInput_MouseButton.MiddleButton;
            else if (currentButton == MIRIZOInput_MouseButton.MiddleButton)
                return MIRIZOInput_MouseButton.RightButton;
            else if (currentButton == MIRIZOInput_MouseButton.RightButton)
                return MIRIZOInput_MouseButton.None;
            else
                return MIRIZOInput_MouseButton.LeftButton;
        }

        /// <summary>
        /// Reverse of getNextMouseButton: Left, None, Right, Middle, then Left. Middle and any
        /// unlisted value map to Left, so a step forward and a step back return the starting button
        /// for all four listed values.
        /// </summary>
        private MIRIZOInput_MouseButton getPreviousMouseButton(MIRIZOInput_MouseButton currentButton)
        {
            if (currentButton == MIRIZOInput_MouseButton.LeftButton)
                return MIRIZOInput_MouseButton.None;
            else if (currentButton == MIRIZOInput_MouseButton.None)
                return MIRIZOInput_MouseButton.RightButton;
            else if (currentButton == MIRIZOInput_MouseButton.RightButton)
                return MIRIZOInput_MouseButton.MiddleButton;
            else
                return MIRIZOInput_MouseButton.LeftButton;
        }
        #endregion

        #region Draw

        /// <summary>
        /// Draws with the resolution transform and point sampling. Coordinates are in 1x units
        /// multiplied by 4, and each sprite is drawn at scale 4 with its origin near the middle of
        /// its source rectangle, so positions mark sprite centres.
        /// </summary>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            MIRIZOGameState.GameStateBackground.Draw(spriteBatch);

            //Title
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, new Vector2(158, 30) * 4, new Rectangle(491, 444, 21, 30), Color.White, 0f, new Vector2(10, 15), 4, SpriteEffects.None, 0f);
            // Each title piece uses an origin of half its source size, such as (30, 12) for a 60
            // by 24 rectangle, so it is centred on the given point.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, new Vector2(120, 26) * 4, new Rectangle(412, 310, 60, 24), Color.White, 0f, new Vector2(30, 12), 4, SpriteEffects.None, 0f);
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, new Vector2(120, 40) * 4, new Rectangle(324, 410, 60, 8), Color.White, 0f, new Vector2(30, 4), 4, SpriteEffects.None, 0f);
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, new Vector2(200, 30) * 4, new Rectangle(441, 214, 71, 32), Color.White, 0f, new Vector2(35, 16), 4, SpriteEffects.None, 0f);
            
            //Draw Keys
            MIRIZOMenuItem.DrawKeyConfigBox(spriteBatch, new Vector2(140, 56) * 4, MIRIZOResource.GetString("KeyConfig_Fire"), MIRIZOInputEngine.GetMouseButtonName(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Shoot), ItemSelected == (int)MouseSelection.Shoot);
            // The key boxes start at y 56 (shown above) and step by 12 units. Times 4, that is 48
            // pixels apart (224, 272, 320, 368, 416), matching the five 48-pixel hit bands in
            // mainUpdate. Each box is highlighted when its row equals ItemSelected.
            MIRIZOMenuItem.DrawKeyConfigBox(spriteBatch, new Vector2(140, 68) * 4, MIRIZOResource.GetString("KeyConfig_Slow"), MIRIZOInputEngine.GetMouseButtonName(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_SlowTime), ItemSelected == (int)MouseSelection.Slowdown);
            MIRIZOMenuItem.DrawKeyConfigBox(spriteBatch, new Vector2(140, 80) * 4, MIRIZOResource.GetString("KeyConfig_Jump"), MIRIZOInputEngine.GetMouseButtonName(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Jump), ItemSelected == (int)MouseSelection.Jump);
            MIRIZOMenuItem.DrawKeyConfigBox(spriteBatch, new Vector2(140, 92) * 4, MIRIZOResource.GetString("KeyConfig_Taunt"), MIRIZOInputEngine.GetMouseButtonName(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_Taunt), ItemSelected == (int)MouseSelection.Taunt);
            MIRIZOMenuItem.DrawKeyConfigBox(spriteBatch, new Vector2(140, 104) * 4, MIRIZOResource.GetString("KeyConfig_AltFire_Label"), MIRIZOInputEngine.GetMouseButtonName(MIRIZOSaveGameEngine.CurrentData.Mouse_Button_AltFire), ItemSelected == (int)MouseSelection.AlternateFire);

            foreach (MIRIZOMenuItem item in menuItemList)
                item.Draw(spriteBatch);

            // The bar is drawn at x 944, level with the slider item's centre. The fill is the
            // index divided by 6; for example, index 3 draws half full.
            MIRIZOMenuItem.DrawSliderBar(spriteBatch, new Vector2(944, menuItemList[0].Center.Y), menuItemList[0].IsHighlighted, (float)MIRIZOSaveGameEngine.CurrentData.CursorSensitivityIndex / (float)6);

            spriteBatch.End();
        }
        #endregion
    }
}
