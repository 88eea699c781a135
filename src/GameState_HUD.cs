/*
 * A singleton options screen edits HUD settings kept in the current save data: a HUD offset
 * slider, a HUD alpha slider, an arcade-timer switch and a Back item. loadContent builds the four
 * items in a fixed order, and indices 0 to 3 are hard-coded in the update, input and draw methods.
 * mainUpdate turns the cursor position into a selection, a fresh left click into pressedOK, and a
 * held left click over the slider area into a fraction written straight into the save data.
 * pressedOK records lastItemClicked, so a drag only adjusts the item that was clicked first. On
 * console builds item 0 is hidden and cannot be selected.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bleed_II
{
    public class GameState_HUD : MIRIZOGameState
    {
        #region Declarations & Accessors

        /// <summary>
        /// Created on the first GetInstance call and reused after that, so selection and drag state
        /// carry over between visits until Reset runs.
        /// </summary>
        private static GameState_HUD instance;

        /// <summary>
        /// Always kept inside the valid index range by the ItemSelected setter.
        /// </summary>
        private int itemSelected;
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();
        /// <summary>
        /// Set to -1 when no item was clicked. pressedOK sets it to the selected index, and the
        /// drag branch in mainUpdate only runs while it still matches ItemSelected.
        /// </summary>
        int lastItemClicked = -1;

        private GameState_HUD()
        {
        }

        public static GameState_HUD GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_HUD();
            }

            return instance;
        }

        #endregion

        /// <summary>
        /// This is the last valid index, not the count: four items give 3, and an empty list gives
        /// 0.
        /// </summary>
        private int MaxMenuItems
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
            get
            {
                return itemSelected;
            }
            set
            {
                // The sound follows the requested value, not the clamped one. For example,
                // moveDown at index 3 asks for 4, plays the sound, and is clamped back to 3.
                if (itemSelected != value)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                }

                itemSelected = value;
                if (itemSelected < 0)
                {
                    itemSelected = 0;
                }
                // On console the HUD offset row cannot be selected, so the lowest index there is
                // 1.
                if (Game1.IsConsoleVersion && itemSelected < 1)
                {
                    itemSelected = 1;
                }
                if (itemSelected > MaxMenuItems)
                {
                    itemSelected = MaxMenuItems;
                }
            }
        }

        #region Load & Reset

        protected override void loadContent()
        {
            menuItemList.Clear();

            // Positions are in a 160-wide logical space and scaled by 4, so the first item sits at
            // (640, 272).
            float fHeight = 68f;

            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("HUD_Offset_Label"), new Vector2(160f, fHeight) * 4f, false));
            fHeight += MIRIZOMenuItem.SPACE_BETWEEN_ITEMS;

            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("HUD_Alpha_Label"), new Vector2(160f, fHeight) * 4f, false));
            fHeight += MIRIZOMenuItem.SPACE_BETWEEN_ITEMS;

            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("HUD_Timer_Label"), new Vector2(160f, fHeight) * 4f, false, MIRIZOResource.GetString("HUD_Timer_Desc1")));
            fHeight += MIRIZOMenuItem.SPACE_BETWEEN_ITEMS;

            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"), new Vector2(160f, fHeight) * 4f, true));
                        
            // The base call runs after the list is built, so the item list is already filled when
            // it runs.
            base.loadContent();
        }

        public override void Reset()
        {
            // This goes through the setter, so it becomes 1 on console and plays the move sound if
            // the previous index was not 0.
            ItemSelected = 0;

            foreach (MIRIZOMenuItem item in menuItemList)
            {
                item.Initialize(0);
            }

            lastItemClicked = -1;

            base.Reset();
        }

        #endregion

        #region Update

        protected override void backgroundUpdate(GameTime gameTime)
        {
            MIRIZOGameState.GameStateBackground.Update(gameTime);
            
            base.backgroundUpdate(gameTime);
        }

        protected override void mainUpdate(GameTime gameTime)
        {            
            #region Update Items

            for (int i = 0; i < menuItemList.Count; ++i)
            {
                menuItemList[i].Update();
            }

            #endregion

            #region Mouse

            // The hit area runs from the top of the first item to the bottom of the last, and from
            // the first item's left edge to x 920. It reads items 0 and MaxMenuItems, so
            // loadContent must have filled the list.
            if (Game1.CursorPosition_ScreenSpace.Y > this.menuItemList[0].MenuBounds.Top &&
                Game1.CursorPosition_ScreenSpace.Y < this.menuItemList[MaxMenuItems].MenuBounds.Bottom &&
                Game1.CursorPosition_ScreenSpace.X > this.menuItemList[0].MenuBounds.Left &&
                Game1.CursorPosition_ScreenSpace.X < 920)
            {
                for (int i = 0; i < menuItemList.Count; ++i)
                {
                    // Each row is widened to x 920 so that pointing at its slider or switch on the
                    // right still selects that row.
                    Rectangle itemBound = new Rectangle(menuItemList[i].MenuBounds.X, menuItemList[i].MenuBounds.Y, 920 - menuItemList[i].MenuBounds.X,
                                                        menuItemList[i].MenuBounds.Height);

                    // Rows are tested in order, so if rows overlap the last match wins.
                    if (itemBound.Contains((int) Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                    {
                        ItemSelected = i;
                    }
                }

                //Pressed OK with mouse
                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && MIRIZOGameStateEngine.InTransition == false)
                {
                    // This fires only on the frame the button goes down, not while it is held.
                    pressedOK();
                }
                //Clicked/moved
                else if (Game1.MouseState.LeftButton == ButtonState.Pressed && MIRIZOGameStateEngine.InTransition == false && lastItemClicked == ItemSelected &&
                        Game1.CursorPosition_ScreenSpace.X < 920 && Game1.CursorPosition_ScreenSpace.X > 540 &&
                        Game1.CursorPosition_ScreenSpace.Y > 296 && Game1.CursorPosition_ScreenSpace.Y < 400)
                {                    
                    // A held button adjusts a value only when it stays on the item first clicked
                    // and the cursor is inside the slider box, x 540 to 920 and y 296 to 400.
                    bool changedValue = false;
                    if(ItemSelected == 0)
                    {
                        // The fraction is (X - 620) / 280. X = 620 gives 0, X = 760 gives 0.5 and
                        // X = 900 gives 1. Cursor positions outside 620 to 900 pass values below 0
                        // or above 1 to the setter.
                        changedValue = MIRIZOSaveGameEngine.CurrentData.SetHUDOffset_FromPercent((Game1.CursorPosition_ScreenSpace.X - 620f) / 280f);
                    }
                    else if(ItemSelected == 1)
                    {
                        changedValue = MIRIZOSaveGameEngine.CurrentData.SetHUDAlpha_FromPercent((Game1.CursorPosition_ScreenSpace.X - 620f) / 280f);
                    }

                    // The setter reports whether the save data changed, so dragging within one
                    // step stays silent.
                    if (changedValue)
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                    }
                }
                else
                {
                    // Pointing into the menu without a click or a valid drag forgets the clicked
                    // item, so the next drag needs a fresh click.
                    lastItemClicked = -1;
                }
            }

            #endregion

            // This indexing relies on ItemSelected being clamped to the list range.
            menuItemList[ItemSelected].IsHighlighted = true;                       

            #region Pressed OK or Cancel

            //Pressed cancel with mouse
            if (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed && MIRIZOGameStateEngine.InTransition == false)
            {
                // A right click on its first frame acts like cancel.
                pressedCancel();
            }

            #endregion            

            base.mainUpdate(gameTime);
        }

        #endregion

        #region Input

        protected override void pressedCancel()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            // Both cancel and the Back item lead to the main options screen.
            MIRIZOGameStateEngine.ChangeGameState(GameState_MainOptions.GetInstance());

            base.pressedCancel();
        }

        protected override void moveUp()
        {
            // The decrement goes through the setter, so the selection clamps at the top and never
            // wraps.
            --ItemSelected;
            base.moveUp();
        }

        protected override void moveDown()
        {
            ++ItemSelected;
            base.moveDown();
        }

        protected override void moveLeft()
        {
            // Items 0 to 2 play the move sound even when the value cannot move any further.
            if (ItemSelected <= 2)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
            }

            if (ItemSelected == 0)
            {
                // No bounds check happens here, so range handling is left to the HUDOffset
                // property.
                --MIRIZOSaveGameEngine.CurrentData.HUDOffset;
            }
            else if(ItemSelected == 1)
            {
                --MIRIZOSaveGameEngine.CurrentData.HUDAlpha;
            }
            else if (ItemSelected == 2)
            {
                // Left and right both flip the timer switch, so either direction toggles it.
                MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer = !MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer;
            }

            base.moveLeft();
        }

        protected override void moveRight()
        {
            if (ItemSelected <= 2)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
            }

            if (ItemSelected == 0)
            {
                ++MIRIZOSaveGameEngine.CurrentData.HUDOffset;
            }
            else if (ItemSelected == 1)
            {
                ++MIRIZOSaveGameEngine.CurrentData.HUDAlpha;
            }
            else if (ItemSelected == 2)
            {
                MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer = !MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer;
            }
            base.moveRight();
        }        

        protected override void pressedOK()
        {
            // Only the switch and Back act on OK. OK on a slider row only records lastItemClicked,
            // which lets a mouse drag start.
            switch (ItemSelected)
            {
                case 3:
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                        MIRIZOGameStateEngine.ChangeGameState(GameState_MainOptions.GetInstance());
                        break;
                    }

                case 2:
                    {
                        MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer = !MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer;
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                        break;
                    }
            }

            // This is recorded for every item, including Back, after its action runs.
            lastItemClicked = ItemSelected;
            base.pressedOK();
        }        

        #endregion

        #region Draw

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // The resolution matrix maps the logical coordinates used below onto the real screen.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp,
                               DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            
            MIRIZOGameState.GameStateBackground.Draw(spriteBatch);

            // The title is a 96x32 region of the titles texture, centered on its own midpoint,
            // scaled 4x and placed at (640, 140).
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, new Vector2(160f, 35f) * 4f, new Rectangle(412, 278, 96, 32), Color.White, 0,
                            new Vector2(96, 32) * 0.5f, 4, SpriteEffects.None, 0);
           
            for (int i = 0; i < menuItemList.Count; ++i)
            {
                // The offset row is skipped on console, matching the setter that blocks selecting
                // it.
                if (Game1.IsConsoleVersion && i == 0)
                {
                    continue;
                }

                menuItemList[i].Draw(spriteBatch);
            }
            
            if (!Game1.IsConsoleVersion)
            {
                // The offset is divided by 4 and the alpha by 10 to get the bar fraction. An
                // offset of 2 or an alpha of 5 both draw a half-filled bar.
                MIRIZOMenuItem.DrawSliderBar(spriteBatch, new Vector2(760f, menuItemList[0].Center.Y), menuItemList[0].IsHighlighted, MIRIZOSaveGameEngine.CurrentData.HUDOffset / 4f);
            }
            
            MIRIZOMenuItem.DrawSliderBar(spriteBatch, new Vector2(760f, menuItemList[1].Center.Y), menuItemList[1].IsHighlighted, MIRIZOSaveGameEngine.CurrentData.HUDAlpha / 10f);
            MIRIZOMenuItem.DrawOnOffSwitch(spriteBatch, new Vector2(840f, menuItemList[2].Center.Y), menuItemList[2].IsHighlighted, MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer);            

            // The HUD and, on non-console builds, the boss HUD are drawn in the same batch after
            // the menu controls.
            IJCHUDEngine.Draw(spriteBatch);

            //Boss HUD
            if (!Game1.IsConsoleVersion)
            {
                MIRIZOBossEngine.MenuDraw(spriteBatch);
            }

            MIRIZOGameState.DrawOkayAndBack(spriteBatch, true);

            // This closes the single Begin opened at the top of mainDraw.
            spriteBatch.End();
        }        

        #endregion
    }
}
