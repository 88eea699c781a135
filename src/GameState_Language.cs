/*
 * A singleton screen that lists five language labels as menu items over the shared animated
 * background. Each frame mainUpdate updates the items, lets the mouse pick an item by hovering
 * inside fixed screen bands, and treats a left click as OK and a right click as Cancel. Keyboard
 * moves go through ItemSelected, which clamps the index and plays a move sound, so mouse and keys
 * share one selection. loadContent must fill the list before Reset or mainUpdate index into it.
 * Both OK and Cancel switch back to the main options state; OK also hides the menus.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace Bleed_II
{
    public class GameState_Language : MIRIZOGameState
    {
        /// <summary>
        /// Created on the first GetInstance call and reused after that, so the selection and flags
        /// persist between visits.
        /// </summary>
        private static GameState_Language instance;

        private int itemSelected = 0;
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();

        private bool showMenus = true;

        #region GameState_Standard Implementation
        private GameState_Language() { }

        public static GameState_Language GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_Language();
            }

            return instance;
        }

        /// <summary>
        /// Highest valid index: 4 with the five items loaded, and 0 for an empty list, the same as
        /// for one item.
        /// </summary>
        private int MaxMenuItems { get { return (menuItemList == null || menuItemList.Count <= 0) ? 0 : menuItemList.Count - 1; } }

        public int ItemSelected
        {
            get { return itemSelected; }
            // The sound is checked before clamping, so moving up from item 0 passes -1, plays
            // "Menu Move" and then clamps back to 0.
            set
            {
                if (itemSelected != value)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                }

                itemSelected = value;

                if (itemSelected < 0)
                    itemSelected = 0;

                if (itemSelected > MaxMenuItems)
                    itemSelected = MaxMenuItems;
            }
        }

        protected override void loadContent()
        {
            menuItemList.Clear();
            // The whole vector is scaled by 4, so x is 640 and the first item's y is 61 * 4 = 244,
            // each later item lower by 4 * SPACE_BETWEEN_ITEMS.
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Language_English_Label"), new Vector2(160f, (61f + (float)MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 0)) * 4.0f, true));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Language_French_Label"), new Vector2(160f, (61f + (float)MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 1)) * 4.0f, true));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Language_Italian_Label"), new Vector2(160f, (61f + (float)MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 2)) * 4.0f, true));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Language_German_Label"), new Vector2(160f, (61f + (float)MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 3)) * 4.0f, true));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Language_Spanish_Label"), new Vector2(160f, (61f + (float)MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 4)) * 4.0f, true));

            base.loadContent();
        }

        public override void Reset()
        {
            // Going through the property means returning to a screen left on a nonzero item plays
            // the move sound.
            ItemSelected = 0;

            foreach (MIRIZOMenuItem menuItem in menuItemList)
            {
                menuItem.Initialize(0);
            }

            showMenus = true;

            base.Reset();
        }

        protected override void backgroundUpdate(GameTime gameTime)
        {
            GameStateBackground.Update(gameTime);

            base.backgroundUpdate(gameTime);
        }
        protected override void mainUpdate(GameTime gameTime)
        {
            // Runs every frame, setting the playing mode to Challenge whenever this screen is
            // active.
            GameState_Playing.GameMode = GameMode.Challenge;
            for (int i = 0; i < menuItemList.Count; i++)
            {
                menuItemList[i].Update();
            }

            // Check for Highlight via Mouse Movement
            if (Game1.CursorPosition_ScreenSpace.X > 320 && Game1.CursorPosition_ScreenSpace.X < 960 &&
                (Game1.CursorPosition_ScreenSpace.Y > 200 && Game1.CursorPosition_ScreenSpace.Y < 472 ||
                Game1.CursorPosition_ScreenSpace.Y > 536 && Game1.CursorPosition_ScreenSpace.Y < 664))
            {
                // Only inside x 320..960 and the y bands 200..472 or 536..664 can hover select or
                // a left click confirm; if several bounds hold the cursor, the last one wins.
                for (int i = 0; i < menuItemList.Count; i++)
                {
                    Rectangle menuBounds = menuItemList[i].MenuBounds;
                    if (menuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                    {
                        ItemSelected = i;
                    }
                }

                // Comparing with the previous mouse state makes a held button fire once, and
                // clicks are ignored while a state transition runs.
                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
                {
                    pressedOK();
                }
            }

            // Marks whichever item is selected after both keyboard and mouse input have been
            // applied this frame.
            menuItemList[ItemSelected].IsHighlighted = true;

            // Unlike the left click, a right click cancels from anywhere on screen.
            if (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
            {
                pressedCancel();
            }

            base.mainUpdate(gameTime);
        }
        protected override void pressedCancel()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            MIRIZOGameStateEngine.ChangeGameState(GameState_MainOptions.GetInstance());
        }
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
        protected override void pressedOK()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
            MIRIZOGameStateEngine.ChangeGameState(GameState_MainOptions.GetInstance());
            // Stops the header and items from being drawn after confirming; Reset turns them back
            // on.
            showMenus = false;
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // The resolution matrix maps the 4x-scaled layout coordinates to the real screen, and
            // point sampling keeps pixel art sharp.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            {
                GameStateBackground.Draw(spriteBatch);

                if (showMenus)
                {
                    // "Language" Label
                    {
                        MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160f, 38f) * 4.0f, MIRIZOResource.GetString("Language_Header_Label"), MIRIZOMenuItem.MenuTextBG_Unselected, MIRIZOMenuItem.MenuTextFG_Unselected);
                    }

                    foreach (MIRIZOMenuItem menuItem in menuItemList)
                    {
                        menuItem.Draw(spriteBatch);
                    }
                }

                // The OK and Back prompts are drawn even when showMenus is false.
                MIRIZOGameState.DrawOkayAndBack(spriteBatch, true);
            }
            spriteBatch.End();
        }
        #endregion
    }
}
