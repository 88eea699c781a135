/*
 * Lets the player tune the aiming reticle on one shared screen object. Rows 0 to 3 edit style,
 * rotation speed, colour and scale in MIRIZOSaveGameEngine.CurrentData, and row 4 returns to the
 * PC options screen. The keys step a value through moveLeft and moveRight. The mouse works in two
 * phases: a fresh left click calls pressedOK, which records the row in lastItemClicked, and on
 * later frames holding the button over that same row's slider area sets the value from the
 * cursor's X position. mainDraw shows a sample reticle and a slider bar for each setting.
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
    public class GameState_Reticle : MIRIZOGameState
    {
        private static GameState_Reticle instance;

        /// <summary>
        /// Their order fixes the indices tested in mainUpdate, moveLeft, moveRight, pressedOK and
        /// mainDraw.
        /// </summary>
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();

        private int itemSelected = 0;

        /// <summary>
        /// The row armed for dragging, or -1 when none is armed. pressedOK sets it. Reset clears
        /// it, and so does any frame inside the menu area where the button is neither newly pressed
        /// nor dragging on that row.
        /// </summary>
        private int lastItemClicked = -1;

        private GameState_Reticle()
            : base()
        {
        }

        public static GameState_Reticle GetInstance()
        {
            if (instance == null)
                instance = new GameState_Reticle();

            return instance;
        }

        #region Accessors/Modifiers

        /// <summary>
        /// Returns the highest valid index: five rows give 4, and an empty or null list gives 0.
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
            // Clamps into 0..MaxMenuItems, so the selection never wraps; with five rows, 5 becomes
            // 4 and -1 becomes 0.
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
            // Rows start at base y 81 and step by SPACE_BETWEEN_ITEMS, scaled by 4. The four
            // settings rows pass false, and only Back passes true.
            menuItemList.Add(new MIRIZOMenuItem( /* Style */
                MIRIZOResource.GetString("Reticle_Style_Label"),
                new Vector2(
                    160f, 
                    81f) 
                    * 4f,
                false
                ));
            menuItemList.Add(new MIRIZOMenuItem( /* Rotation Speed */
                MIRIZOResource.GetString("Reticle_Speed_Label"),
                new Vector2(
                    160f,
                    (81 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS))
                    * 4f,
                false
                ));
            menuItemList.Add(new MIRIZOMenuItem( /* Colour*/
                MIRIZOResource.GetString("Reticle_Colour_Label"),
                new Vector2(
                    160f, 
                    (81 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 2))) 
                    * 4f,
                false
                ));
            menuItemList.Add(new MIRIZOMenuItem( /* Scale */
                MIRIZOResource.GetString("Reticle_Scale_Label"),
                new Vector2(
                    160f,
                    (81 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 3)))
                    * 4f,
                false
                ));
            menuItemList.Add(new MIRIZOMenuItem( /* Back */
                MIRIZOResource.GetString("General_Back_Label"),
                new Vector2(
                    160f,
                    (81 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 4)))
                    * 4f,
                true
                ));

            base.loadContent();
        }

        public override void Reset()
        {
            // Goes through the setter, so the move sound plays if the selection was on another
            // row, and the selection returns to the top row.
            ItemSelected = 0;
            /* Update menus */
            foreach (MIRIZOMenuItem menuItem in menuItemList)
                menuItem.Initialize(0f);

            // ItemSelected is never negative, so -1 cannot match it, and no drag can happen until
            // a fresh click arms a row.
            lastItemClicked = -1;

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

            for (i = 0; i < menuItemList.Count; i++)
            {
                menuItemList[i].Update();
            }

            /* Processing: Mouse Input */
            if (Game1.CursorPosition_ScreenSpace.Y > menuItemList[0].MenuBounds.Top
                && Game1.CursorPosition_ScreenSpace.Y < menuItemList[MaxMenuItems].MenuBounds.Bottom
                && Game1.CursorPosition_ScreenSpace.X > menuItemList[0].MenuBounds.Left
                && Game1.CursorPosition_ScreenSpace.X < 1100)
            {
                /* Check if cursor position is hovering over a sprite */
                for (int indexMenu = 0; indexMenu < menuItemList.Count; indexMenu++)
                {
                    // Each row's hit box keeps the label's left edge, top and height but stretches
                    // to x 1100, so the slider to the right counts as part of the row.
                    // Rectangle.Contains excludes the right edge, so a row starting at x 400
                    // covers 400 to 1099.
                    Rectangle menuButtonBounds = new Rectangle(
                        menuItemList[indexMenu].MenuBounds.X,
                        menuItemList[indexMenu].MenuBounds.Y,
                        1100 - menuItemList[indexMenu].MenuBounds.X,
                        menuItemList[indexMenu].MenuBounds.Height
                        );
                    if (menuButtonBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)(Game1.CursorPosition_ScreenSpace.Y)))
                    {
                        ItemSelected = indexMenu;
                    }
                }
                /* Check for Left Mouse Click */
                if (Game1.MouseState.LeftButton == ButtonState.Pressed
                    && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed
                    && !MIRIZOGameStateEngine.InTransition)
                {
                    // On the press frame only pressedOK runs, which arms the row; no value is
                    // taken from the slider until a later frame with the button still held.
                    pressedOK();
                }
                else if (Game1.MouseState.LeftButton == ButtonState.Pressed
                    && !MIRIZOGameStateEngine.InTransition
                    && lastItemClicked == ItemSelected
                    && Game1.CursorPosition_ScreenSpace.X < 1100
                    && Game1.CursorPosition_ScreenSpace.X > 724
                    && Game1.CursorPosition_ScreenSpace.Y > 240
                    && Game1.CursorPosition_ScreenSpace.Y < 516
                    )
                {
                    // The drag branch needs the button held, the same row that was clicked, and
                    // the cursor within x 724..1100 and y 240..516. X maps linearly onto a
                    // fraction with 800 as 0 and 1080 as 1, so X 940 gives (940 - 800) / 280 =
                    // 0.5. Row 4 has no branch here, so dragging on Back changes nothing.
                    bool didChange = false;
                    /* Style */
                    if (ItemSelected == 0)
                        didChange = MIRIZOSaveGameEngine.CurrentData.SetCursorType_FromPercent((Game1.CursorPosition_ScreenSpace.X - 800) / 280);
                    /* Rotation */
                    else if (ItemSelected == 1)
                        didChange = MIRIZOSaveGameEngine.CurrentData.SetCursorRotSpeed_FromPercent((Game1.CursorPosition_ScreenSpace.X - 800) / 280);
                    /* Color */
                    else if (ItemSelected == 2)
                        didChange = MIRIZOSaveGameEngine.CurrentData.SetCursorColour_FromPercent((Game1.CursorPosition_ScreenSpace.X - 800) / 280);
                    /* Scale */
                    else if (ItemSelected == 3)
                        didChange = MIRIZOSaveGameEngine.CurrentData.SetCursorScale_FromPercent((Game1.CursorPosition_ScreenSpace.X - 800) / 280);

                    // The setters report whether the stored value changed, so the sound plays only
                    // when the drag reaches a new value, not on every frame the button is held.
                    if (didChange)
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                }
                else
                    lastItemClicked = -1;
            }

            // Applied after mouse handling, so the highlight follows the final selection for this
            // frame.
            menuItemList[ItemSelected].IsHighlighted = true;

            /* Check for Right Mouse Click */
            if (Game1.MouseState.RightButton == ButtonState.Pressed
                    && Game1.PreviousMouseState.RightButton != ButtonState.Pressed
                    && !MIRIZOGameStateEngine.InTransition)
            {
                // A new right click anywhere leaves the screen, whatever the cursor position.
                pressedCancel();
            }

            base.mainUpdate(gameTime);
        }

        protected override void pressedCancel()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            MIRIZOGameStateEngine.ChangeGameState(GameState_PCOptions.GetInstance());

            base.pressedCancel();
        }

        protected override void moveUp()
        {
            // No bounds check is needed here because the setter clamps the value.
            ItemSelected--;
            base.moveUp();
        }

        protected override void moveDown()
        {
            ItemSelected++;
            base.moveDown();
        }

        /// <summary>
        /// Rows 0 to 3 play the move sound and then decrement the matching save-data property; row
        /// 4 only reaches the base call.
        /// </summary>
        protected override void moveLeft()
        {
            /* Play sound for status changed */
            if (ItemSelected <= 3)
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

            /* Style */
            if (ItemSelected == 0)
                MIRIZOSaveGameEngine.CurrentData.CursorType--;
            /* Rotation */
            else if (ItemSelected == 1)
                MIRIZOSaveGameEngine.CurrentData.CursorRotationSpeed--;
            /* Color */
            else if (ItemSelected == 2)
                MIRIZOSaveGameEngine.CurrentData.CursorColour--;
            /* Scale */
            else if (ItemSelected == 3)
                MIRIZOSaveGameEngine.CurrentData.CursorScale--;

            base.moveLeft();
        }

        /// <summary>
        /// Mirrors moveLeft, but increments instead of decrementing.
        /// </summary>
        protected override void moveRight()
        {
            /* Play sound for status changed */
            if (ItemSelected <= 3)
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

            /* Style */
            if (ItemSelected == 0)
                MIRIZOSaveGameEngine.CurrentData.CursorType++;
            /* Rotation */
            else if (ItemSelected == 1)
                MIRIZOSaveGameEngine.CurrentData.CursorRotationSpeed++;
            /* Color */
            else if (ItemSelected == 2)
                MIRIZOSaveGameEngine.CurrentData.CursorColour++;
            /* Scale */
            else if (ItemSelected == 3)
                MIRIZOSaveGameEngine.CurrentData.CursorScale++;

            base.moveRight();
        }

        /// <summary>
        /// Only row 4 changes screen. On every row it records the selection in lastItemClicked,
        /// which on rows 0 to 3 arms the mouse drag handled in mainUpdate.
        /// </summary>
        protected override void pressedOK()
        {
            /* Perform game state transition */
            if (ItemSelected == 4)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                /* Back */
                MIRIZOGameStateEngine.ChangeGameState(GameState_PCOptions.GetInstance());
            }

            // For mouse fun!
            lastItemClicked = ItemSelected;

            base.pressedOK();
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            #region Initialization

            // Deferred sorting draws in call order, so the title, preview, items and then the
            // slider bars appear over the background in that sequence.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            #endregion

            #region Background Performance Optimized

            MIRIZOGameState.GameStateBackground.Draw(spriteBatch);

            #endregion

            #region Main Game State Strings

            /* RETICLE label location */
            spriteBatch.Draw(
                MIRIZOGameStateEngine.MenuTitlesTexture,
                new Vector2(160, 35) * 4f,
                new Rectangle(254, 278, 158, 32),
                Color.White,
                0f,
                new Vector2(79, 16),
                4f,
                SpriteEffects.None,
                0f
                );

            #endregion
            
            #region Sample Reticle
            // The preview's Y is base 80 plus one and a half row spacings, scaled by 4.
            MIRIZOInputEngine.DrawFakeReticle(
                spriteBatch,
                new Vector2(240f, (80f + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 1.5f)) * 4f));
            #endregion

            #region Draw Menu Buttons

            foreach(MIRIZOMenuItem menuItem in menuItemList)
            {
                menuItem.Draw(spriteBatch);
            }

            // Each bar gets its fill from save data: CursorType / 5, (CursorRotationSpeed + 5) /
            // 10, CursorColour / 20 and CursorScale / 4, drawn at x 944 on its row's centre. The
            // +5 offset makes speed 0 draw half-full and speed -5 empty; type 5, colour 20 and
            // scale 4 each give a full bar.
            MIRIZOMenuItem.DrawSliderBar(spriteBatch, new Vector2(944f, menuItemList[0].Center.Y), menuItemList[0].IsHighlighted, (float)MIRIZOSaveGameEngine.CurrentData.CursorType / 5f);
            MIRIZOMenuItem.DrawSliderBar(spriteBatch, new Vector2(944f, menuItemList[1].Center.Y), menuItemList[1].IsHighlighted, (float)(MIRIZOSaveGameEngine.CurrentData.CursorRotationSpeed + 5) / 10f);
            MIRIZOMenuItem.DrawSliderBar(spriteBatch, new Vector2(944f, menuItemList[2].Center.Y), menuItemList[2].IsHighlighted, (float)MIRIZOSaveGameEngine.CurrentData.CursorColour / 20f);
            MIRIZOMenuItem.DrawSliderBar(spriteBatch, new Vector2(944f, menuItemList[3].Center.Y), menuItemList[3].IsHighlighted, (float)MIRIZOSaveGameEngine.CurrentData.CursorScale / 4f);

            #endregion

            // Closes the batch opened at the start of this method.
            spriteBatch.End();
        }

        #endregion
    }
}
