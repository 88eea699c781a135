/*
 * Runs the save-data menu: a two-item list (erase data, back) plus a yes/no confirmation overlay
 * that replaces it while an erase is pending. The wantsToClearData flag routes every input handler
 * and the draw pass between the list and the overlay. Mouse input is read in mainUpdate, while the
 * move and press overrides change either the list selection or the yes/no choice. Confirming yes
 * clears the saved data and resets the players, and either answer closes the overlay again. When
 * no erase is pending, the screen also shows the total time played.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Bleed_II;

namespace Bleed_II
{
    public class GameState_Data : MIRIZOGameState
    {
        /// <summary>
        /// Created on the first GetInstance call and reused afterwards, so selection and overlay
        /// state carry over between visits until Reset runs.
        /// </summary>
        private static GameState_Data instance;
        private GameState_Data() : base() { }

        /// <summary>
        /// The order matters: pressedOK treats index 0 as erase and index 1 as back.
        /// </summary>
        List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();

        /// <summary>
        /// True while the confirmation overlay is open; it switches input handling and drawing away
        /// from the menu list.
        /// </summary>
        private bool wantsToClearData;
        /// <summary>
        /// Starts false each time the overlay opens, so No is the default answer.
        /// </summary>
        private bool clearData_isYesSelected;

        public static GameState_Data GetInstance()
        {
            if (GameState_Data.instance == null)
                GameState_Data.instance = new GameState_Data();
            return GameState_Data.instance;
        }

        /// <summary>
        /// This is the highest valid index, not the count: two items give 1, and an empty or null
        /// list gives 0.
        /// </summary>
        private int MaxMenuItems
        {
            get
            {
                if (menuItemList == null || menuItemList.Count <= 0) return 0;
                else return menuItemList.Count - 1;
            }
        }

        private int itemSelected = 0;
        public int ItemSelected
        {
            get { return itemSelected; }
            // The sound check runs before clamping, so moving up from item 0 sets -1, plays the
            // move sound, then clamps back to 0.
            set
            {
                if (itemSelected != value)
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                itemSelected = value;
                if (itemSelected < 0) itemSelected = 0;
                if (itemSelected > MaxMenuItems) itemSelected = MaxMenuItems;
            }
        }
        #region Content

        protected override void loadContent()
        {
            // Clearing first keeps a repeated load from adding the items twice.
            menuItemList.Clear();
            // Positions are in a base coordinate space scaled by 4; the back item sits one
            // SPACE_BETWEEN_ITEMS step lower.
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Data_Erase_Label"), new Vector2(160, 81) * 4, false, MIRIZOResource.GetString("Data_Erase_Desc1"), MIRIZOResource.GetString("Data_Erase_Desc2")));

            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"), new Vector2(160, 81 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS) * 4, true));

            base.loadContent();
        }

        public override void Reset()
        {
            ItemSelected = 0;

            foreach(MIRIZOMenuItem item in menuItemList)
            {
                item.Initialize();
            }

            wantsToClearData = false;
            clearData_isYesSelected = false;

            base.Reset();
        }

        #endregion

        #region Update
        protected override void backgroundUpdate(GameTime gameTime)
        {
            GameStateBackground.Update(gameTime);
            base.backgroundUpdate(gameTime);
        }

        protected override void mainUpdate(GameTime gameTime)
        {
            if (wantsToClearData)
            {
                // These are the two on-screen button areas, x 368–528 around Yes (drawn at x 448)
                // and x 732–924 around No (drawn at x 832); outside them the mouse changes
                // nothing.
                if (Game1.CursorPosition_ScreenSpace.Y >= 424 && Game1.CursorPosition_ScreenSpace.Y <= 504 && Game1.CursorPosition_ScreenSpace.X >= 732 && Game1.CursorPosition_ScreenSpace.X <= 924 ||
                    Game1.CursorPosition_ScreenSpace.Y >= 432 && Game1.CursorPosition_ScreenSpace.Y <= 496 && Game1.CursorPosition_ScreenSpace.X >= 368 && Game1.CursorPosition_ScreenSpace.X <= 528)
                {
                    bool hadChange = clearData_isYesSelected;
                    // Inside either area the screen midline at x 640 decides the answer: left
                    // means yes, right means no.
                    if (Game1.CursorPosition_ScreenSpace.X > 640)
                        clearData_isYesSelected = false;
                    else clearData_isYesSelected = true;
                    if (hadChange != clearData_isYesSelected)
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

                    // Acting only when the button is down now but was not down last frame makes
                    // one click fire once; clicks during a state transition are ignored.
                    if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
                        pressedOK();
                }
            }
            else
            {
                for (int i = 0; i < menuItemList.Count; i++)
                    menuItemList[i].Update();

                // change item selected by mouse
                if (Game1.CursorPosition_ScreenSpace.Y > menuItemList[0].MenuBounds.Top && Game1.CursorPosition_ScreenSpace.Y < menuItemList[MaxMenuItems].MenuBounds.Bottom &&
                    Game1.CursorPosition_ScreenSpace.X > menuItemList[0].MenuBounds.Left && Game1.CursorPosition_ScreenSpace.X < menuItemList[0].MenuBounds.Right)
                {
                    for (int i = 0; i < menuItemList.Count; i++)
                    {
                        if(menuItemList[i].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                            ItemSelected = i;
                    }

                    // A click anywhere in that column, including gaps between items, confirms
                    // whatever item is currently selected.
                    if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
                        pressedOK();
                }

                // make sure the selected item is highlighted
                menuItemList[ItemSelected].IsHighlighted = true; 
            }

            // Right-click cancels in both modes; pressedCancel decides whether it closes the
            // overlay or leaves the screen.
            if(Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
                pressedCancel();

            base.mainUpdate(gameTime);
        }

        protected override void moveUp()
        {
            // Up and down only act on the list; while the overlay is open they do nothing.
            if (!wantsToClearData)
                ItemSelected--;
        }
        protected override void moveDown()
        {
            if(!wantsToClearData)
                ItemSelected++;
        }
        protected override void moveLeft()
        {
            // Left always picks yes and plays the sound, even when yes is already chosen.
            if (wantsToClearData)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                clearData_isYesSelected = true;
            }
        }
        protected override void moveRight()
        {
            // Right always picks no, mirroring moveLeft.
            if (wantsToClearData)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                clearData_isYesSelected = false;
            }
        }
        protected override void pressedCancel()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            // The first cancel only closes the overlay; a second cancel returns to the extras
            // menu.
            if (wantsToClearData)
            {
                wantsToClearData = false;
                clearData_isYesSelected = false;
            }
            else
            {
                MIRIZOGameStateEngine.ChangeGameState(GameState_MainExtras.GetInstance());
            }
            base.pressedCancel();
        }
        protected override void pressedOK()
        {
            if (wantsToClearData)
            {
                if (clearData_isYesSelected)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("White5");
                    // After erasing, player one is rebuilt as a fresh Player_Wryn, and the second
                    // player and co-op input registration are dropped.
                    MIRIZOSaveGameEngine.ClearData();
                    GameState_Playing.PlayerOne = new Player_Wryn();
                    GameState_Playing.PlayerTwo = null;
                    MIRIZOInputEngine.UnregisterCoopPlayer();
                }
                else MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");

                // Both answers close the overlay and reset the choice to no.
                wantsToClearData = false;
                clearData_isYesSelected = false;
            }
            else
            {
                switch (ItemSelected)
                {
                    // Opens the confirmation with No preselected, so confirming twice in a row
                    // does not erase anything.
                    case 0: // clear data
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("White2");
                        wantsToClearData = true;
                        clearData_isYesSelected = false;
                        break;
                    case 1: // back
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                        MIRIZOGameStateEngine.ChangeGameState(GameState_MainExtras.GetInstance());
                        break;
                }
            }
        }
        #endregion

        #region Draw
        Vector2 warningAnimationPosition
        {
            get { return new Vector2(160, 96) * 4; }
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // The resolution transform maps the ×4 base coordinates used below onto the actual
            // back buffer.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            GameStateBackground.Draw(spriteBatch);

            // The title is a 116×32 region of the titles sheet, drawn with its centre (58,16) as
            // origin at scale 4.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, new Vector2(160, 35) * 4,
                new Rectangle(396, 14, 116, 32), Color.White, 0, new Vector2(58, 16), 4, SpriteEffects.None, 0);

            foreach (MIRIZOMenuItem item in menuItemList)
            {
                item.Draw(spriteBatch);
            }

            if (wantsToClearData)
            {
                // The darker 256-pixel band sits behind the lighter 240-pixel one, leaving an
                // 8-pixel border above and below.
                spriteBatch.Draw(Game1.Empty, new Rectangle(0, 272, 1280, 256), new Color(86, 17, 87));
                spriteBatch.Draw(Game1.Empty, new Rectangle(0, 280, 1280, 240), new Color(252, 54, 255));
                MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 80) * 4,
                    MIRIZOResource.GetString("Pause_Confirm_Label"), new Color(100, 0, 102), new Color(254,160,255));

                // Each button uses the (348,388) frame when its answer is chosen and the (304,372)
                // frame otherwise; both are 44×16 and centred via origin (22,8).
                if(clearData_isYesSelected)
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(112, 115) * 4,
                        new Rectangle(348, 388, 44, 16), Color.White, 0, new Vector2(22, 8), 4, SpriteEffects.None, 0);
                else spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(112, 115) * 4,
                        new Rectangle(304, 372, 44, 16), Color.White, 0, new Vector2(22, 8), 4, SpriteEffects.None, 0);
                MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(112, 116) * 4, MIRIZOResource.GetString("General_Yes_Label"),
                    MIRIZOMenuItem.GetColourBG(clearData_isYesSelected), MIRIZOMenuItem.GetColourFG(clearData_isYesSelected));

                if(!clearData_isYesSelected)
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(208, 115) * 4,
                        new Rectangle(348, 388, 44, 16), Color.White, 0, new Vector2(22, 8), 4, SpriteEffects.None, 0);
                else spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(208, 115) * 4,
                        new Rectangle(304, 372, 44, 16), Color.White, 0, new Vector2(22, 8), 4, SpriteEffects.None, 0);
                MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(208, 116) * 4, MIRIZOResource.GetString("General_No_Label"),
                    MIRIZOMenuItem.GetColourBG(!clearData_isYesSelected), MIRIZOMenuItem.GetColourFG(!clearData_isYesSelected));
            }
            else
                MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 128) * 4,
                    MIRIZOResource.GetString("Data_TimePlayed_Label") + ": " + convertMinutesToTime(MIRIZOSaveGameEngine.CurrentData.MinutesPlayed), new Color(100, 0, 102), new Color(254, 160, 255));

            DrawOkayAndBack(spriteBatch, true);

            spriteBatch.End();
        }

        /// <summary>
        /// Integer division splits the total: 135 minutes gives 2 hours and 15 minutes; hours have
        /// no upper limit.
        /// </summary>
        private static string convertMinutesToTime(int timeInMinutes)
        {
            int hours = timeInMinutes / 60;
            int minutes = timeInMinutes % 60;
            return hours.ToString() + MIRIZOResource.GetString("Data_Hours_Suffix") + " " + minutes.ToString() + MIRIZOResource.GetString("Data_Minutes_Suffix");
        }
        #endregion
    }
}
