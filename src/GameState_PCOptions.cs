/*
 * Runs the PC options menu as one shared screen object. loadContent builds six menu items in a
 * fixed order, and pressedOK, moveLeft, moveRight and mainDraw rely on that order by index: 3 is
 * fullscreen, 4 is VSync and 5 is Back. Each frame mainUpdate refreshes the items, moves the
 * selection to the item under the cursor, turns a new left click into pressedOK and turns a new
 * right click into pressedCancel. Rows 0 to 2 switch to other configuration screens, rows 3 and 4
 * flip flags on MIRIZOSaveGameEngine.CurrentData, and Back or cancel returns to the main options
 * screen. Every selection change goes through ItemSelected, which clamps the index and plays the
 * move sound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bleed_II
{
    public class GameState_PCOptions : MIRIZOGameState
    {
        /// <summary>
        /// Created on the first GetInstance call and reused afterwards, so fields such as
        /// itemSelected keep their values between visits; Reset below does not touch the selection.
        /// </summary>
        private static GameState_PCOptions instance;

        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();

        private int itemSelected = 0;

        /// <summary>
        /// Private, so the screen is only obtained through GetInstance and every ChangeGameState
        /// call targets the same object.
        /// </summary>
        private GameState_PCOptions()
            : base()
        {
        }

        public static GameState_PCOptions GetInstance()
        {
            if (instance == null)
                instance = new GameState_PCOptions();

            return instance;
        }

        #region Accessors/Modifiers

        /// <summary>
        /// Returns the highest valid index, not a count: six items give 5. An empty or null list
        /// gives 0, so the clamp in ItemSelected then settles on 0.
        /// </summary>
        private int MaxMenuItems
        {
            get
            {
                if (menuItemList == null || menuItemList.Count <= 0)
                    return 0;

                return menuItemList.Count - 1;
            }
        }

        /// <summary>
        /// Tracks the item the cursor is currently hovering over.
        /// </summary>
        public int ItemSelected
        {
            get { return itemSelected; }
            // The value is stored first and then clamped into 0..MaxMenuItems, so the selection
            // never wraps. With six items, 7 becomes 5 and -1 becomes 0.
            set
            {
                if (itemSelected != value)
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

                itemSelected = value;

                if (itemSelected < 0)
                    itemSelected = 0;

                if (itemSelected > MaxMenuItems)
                    itemSelected = MaxMenuItems;
            }
        }

        #endregion
        #region Methods

        protected override void loadContent()
        {
            /* Display items in specific order */
            menuItemList.Clear();
            // Items sit at base x 160 and at base y 68 plus SPACE_BETWEEN_ITEMS per row, all
            // multiplied by 4 like the other screen coordinates. The add order defines the indices
            // used elsewhere, so inserting an item means renumbering pressedOK, moveLeft,
            // moveRight and the switches in mainDraw.
            menuItemList.Add( new MIRIZOMenuItem( /* Key Configuration */
                MIRIZOResource.GetString("PCOptions_KeyConfig_Label"),
                new Vector2(
                    160f, 
                    68f) 
                    * 4f,
                true
                ));
            menuItemList.Add(new MIRIZOMenuItem( /* Mouse Configuration */
                MIRIZOResource.GetString("PCOptions_MouseConfig_Label"),
                new Vector2(
                    160f,
                    68
                    + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS)
                    * 4f,
                true
                ));
            menuItemList.Add(new MIRIZOMenuItem( /* Reticle Options */
                MIRIZOResource.GetString("PCOptions_Reticle_Label"),
                new Vector2(
                    160f, 
                    68 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 2)) 
                    * 4f,
                true
                ));
            // Only the two toggle rows pass false and a pair of description strings; the other
            // four items pass true.
            menuItemList.Add(new MIRIZOMenuItem( /* Is Fullscreen? */
                MIRIZOResource.GetString("PCOptions_Windowed_Label"),
                new Vector2(
                    160f,
                    68 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 3))
                    * 4f,
                false,
                MIRIZOResource.GetString("PCOptions_Windowed_Desc1"),
                MIRIZOResource.GetString("PCOptions_Windowed_Desc2")
                ));
            menuItemList.Add(new MIRIZOMenuItem( /* Does the game lock at 60fps? */
                MIRIZOResource.GetString("PCOptions_VSync_Label"),
                new Vector2(
                    160f,
                    68 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 4))
                    * 4f,
                false,
                MIRIZOResource.GetString("PCOptions_VSync_Desc1"),
                MIRIZOResource.GetString("PCOptions_VSync_Desc2")
                ));
            menuItemList.Add(new MIRIZOMenuItem( /* Back */
                MIRIZOResource.GetString("General_Back_Label"),
                new Vector2(
                    160f,
                    68 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 5))
                    * 4f,
                true
                ));

            // Called after the list is filled, so anything the base does on load already sees all
            // six items.
            base.loadContent();
        }

        /// <summary>
        /// Each item is re-initialised with 0f; itemSelected is left as it was.
        /// </summary>
        public override void Reset()
        {
            /* Update menus */
            foreach (MIRIZOMenuItem menuItem in menuItemList)
                menuItem.Initialize(0f);

            base.Reset();
        }

        protected override void backgroundUpdate(GameTime gameTime)
        {
            MIRIZOGameState.GameStateBackground.Update(gameTime);
            base.backgroundUpdate(gameTime);
        }

        protected override void mainUpdate(GameTime gameTime)
        {
            int i = 0;

            // Items are updated before the hover and highlight handling below sets IsHighlighted
            // for this frame.
            for (i = 0; i < menuItemList.Count; i++)
            {
                menuItemList[i].Update();
            }

            /* Processing: Mouse Input */
            if (Game1.CursorPosition_ScreenSpace.Y > menuItemList[0].MenuBounds.Top
                && Game1.CursorPosition_ScreenSpace.Y < menuItemList[MaxMenuItems].MenuBounds.Bottom
                && Game1.CursorPosition_ScreenSpace.X > menuItemList[0].MenuBounds.Left
                && Game1.CursorPosition_ScreenSpace.X < menuItemList[0].MenuBounds.Right)
            {
                /* Check if cursor position is hovering over a sprite */
                for (int indexMenu = 0; indexMenu < menuItemList.Count; indexMenu++)
                {
                    // Hover is only tested inside a coarse box that runs from the first item's top
                    // to the last item's bottom, between the first item's left and right edges.
                    // Each item containing the cursor is assigned in turn, so the last match wins,
                    // and a point between items leaves the selection unchanged.
                    if (menuItemList[indexMenu].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)(Game1.CursorPosition_ScreenSpace.Y)))
                    {
                        ItemSelected = indexMenu;
                    }
                }

                /* Check for Left Mouse Click */
                if (Game1.MouseState.LeftButton == ButtonState.Pressed
                    && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed
                    && !MIRIZOGameStateEngine.InTransition)
                {
                    // Fires only on the frame the left button goes from released to pressed, with
                    // no transition running and the cursor inside the menu box, so a click
                    // elsewhere does nothing.
                    pressedOK();
                }
            }

            // Applied after mouse handling, so the highlight follows the final selection whether
            // it came from hover or from the keys.
            menuItemList[ItemSelected].IsHighlighted = true;

            /* Check for Right Mouse Click */
            if (Game1.MouseState.RightButton == ButtonState.Pressed
                    && Game1.PreviousMouseState.RightButton != ButtonState.Pressed
                    && !MIRIZOGameStateEngine.InTransition)
            {
                // Unlike the left click, this has no position check: a new right click anywhere
                // leaves the screen.
                pressedCancel();
            }

            base.mainUpdate(gameTime);
        }

        protected override void pressedCancel()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            MIRIZOGameStateEngine.ChangeGameState(GameState_MainOptions.GetInstance());

            base.pressedCancel();
        }

        protected override void moveUp()
        {
            // No bounds check is needed here because the ItemSelected setter pulls the value back
            // into range.
            ItemSelected--;
            base.moveUp();
        }

        protected override void moveDown()
        {
            ItemSelected++;
            base.moveDown();
        }

        /// <summary>
        /// Left and right behave the same way. On the two toggle rows they call pressedOK and so
        /// flip the flag; on other rows nothing happens. Neither calls the base method, unlike
        /// moveUp and moveDown.
        /// </summary>
        protected override void moveLeft()
        {
            /* If Fullscreen or VSync is highlighted, toggle boolean */
            if (ItemSelected == 3 || ItemSelected == 4)
                pressedOK();
        }

        protected override void moveRight()
        {
            /* If Fullscreen or VSync is highlighted, toggle boolean */
            if (ItemSelected == 3 || ItemSelected == 4)
                pressedOK();
        }

        /// <summary>
        /// Index 5 plays the back sound and every other index plays the OK sound before the switch
        /// acts. Indices 0 to 2 and 5 change screens, while 3 and 4 invert a saved flag in place,
        /// so IsVSyncEnabled true becomes false. An index outside 0 to 5 gets only the sound and
        /// the base call.
        /// </summary>
        protected override void pressedOK()
        {
            /* Perform game state transition */
            if (ItemSelected == 5)
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            else
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");

            switch (ItemSelected)
            {
                case 0: /* Key Config */
                    MIRIZOGameStateEngine.ChangeGameState(GameState_PCKeyConfig.GetInstance());
                    break;
                case 1: /* Mouse Config */
                    MIRIZOGameStateEngine.ChangeGameState(GameState_Mouse.GetInstance());
                    break;
                case 2: /* Reticle Config */
                    MIRIZOGameStateEngine.ChangeGameState(GameState_Reticle.GetInstance());
                    break;
                case 3: /* Fullscreen On/Off */
                    MIRIZOSaveGameEngine.CurrentData.IsFullScreen = !MIRIZOSaveGameEngine.CurrentData.IsFullScreen;
                    break;
                case 4: /* VSync On/Off */
                    MIRIZOSaveGameEngine.CurrentData.IsVSyncEnabled = !MIRIZOSaveGameEngine.CurrentData.IsVSyncEnabled;
                    break;
                case 5: /* Back */
                    MIRIZOGameStateEngine.ChangeGameState(GameState_MainOptions.GetInstance());
                    break;
            }

            base.pressedOK();
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            #region Initialization

            // Deferred sorting draws in call order, so the background, titles, switches and items
            // below stack in that order. Positions are base coordinates multiplied by 4 and then
            // passed through ResolutionHelper's matrix.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            #endregion

            #region Background Performance Optimized

            MIRIZOGameState.GameStateBackground.Draw(spriteBatch);

            #endregion

            #region Main Game State Strings

            /* PC OPTIONS Label */
            spriteBatch.Draw(
                MIRIZOGameStateEngine.MenuTitlesTexture,
                new Vector2(73f, 35f) * 4f,
                new Rectangle(444, 182, 59, 32),
                Color.White,
                0f,
                new Vector2(30, 16),
                4f,
                SpriteEffects.None,
                0f
                );

            // As with the label above, the origin is half the source rectangle (87,16 for 174 by
            // 32), so the given position is the sprite's centre, and the scale of 4 matches the
            // coordinate scaling.
            spriteBatch.Draw(
                MIRIZOGameStateEngine.MenuTitlesTexture,
                new Vector2(193f, 35f) * 4f,
                new Rectangle(134, 150, 174, 32),
                Color.White,
                0f,
                new Vector2(87, 16),
                4f,
                SpriteEffects.None,
                0f
                );

            #endregion

            #region Draw Menu Buttons

            /* Fullscreen Switch */
            MIRIZOMenuItem.DrawYesNoSwitch(spriteBatch, new Vector2(804, menuItemList[3].Center.Y), menuItemList[3].IsHighlighted, !MIRIZOSaveGameEngine.CurrentData.IsFullScreen);

            /* Vsync Switch */
            MIRIZOMenuItem.DrawOnOffSwitch(spriteBatch, new Vector2(804, menuItemList[4].Center.Y), menuItemList[4].IsHighlighted, MIRIZOSaveGameEngine.CurrentData.IsVSyncEnabled);

            // Items are drawn after the two switches, which sit at x 804 on their rows' centre Y.
            // The fullscreen switch is fed !IsFullScreen because its row uses the windowed label,
            // while the VSync switch gets IsVSyncEnabled directly.
            foreach (MIRIZOMenuItem menuItem in menuItemList)
            {
                menuItem.Draw(spriteBatch);
            }

            #endregion

            // Closes the batch opened at the start of this method.
            spriteBatch.End();
        }

        #endregion
    }
}
