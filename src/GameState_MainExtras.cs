/*
 * A singleton menu state with four entries: Mutators, Data, Credits and Back. loadContent builds
 * the entries. mainUpdate lets the mouse hover and click them, while moveUp and moveDown step the
 * selection through the ItemSelected clamp. pressedOK maps the selected index to a screen change.
 * Back, Cancel and right-click all save and return to the main menu. The menu draws over the
 * shared GameStateBackground.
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
    public class GameState_MainExtras : MIRIZOGameState
    {
        private static GameState_MainExtras instance;

        /// <summary>
        /// Filled by loadContent; mainUpdate and pressedOK index into it, so content must be loaded
        /// before the first update.
        /// </summary>
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();

        private int itemSelected = 0;

        private GameState_MainExtras() { }

        public static GameState_MainExtras GetInstance()
        {
            if (instance == null)
                instance = new GameState_MainExtras();

            return instance;
        }

        int MaxMenuItems
        {
            get
            {
                if (menuItemList == null || menuItemList.Count <= 0)
                    return 0;

                // Returns the last valid index, not the count: four items give 3, and an empty list
                // gives 0, which is still not a safe index.
                return menuItemList.Count - 1;
            }
        }

        public int ItemSelected { get { return itemSelected; } 
            set { 
            
                if (itemSelected != value)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                }

                itemSelected = value;

                // Keeps the selection within 0 to MaxMenuItems. With four entries that is 0 to 3,
                // so moving past either end stays put.
                if (itemSelected < 0) itemSelected = 0;
                if (itemSelected > MaxMenuItems) itemSelected = MaxMenuItems;
            } 
        }

        /// <summary>
        /// Builds the four entries in a fixed order; pressedOK maps each index to a screen, so the
        /// order here and the cases there must change together. Clear first, so reloading content
        /// doesn't append a second set.
        /// </summary>
        protected override void loadContent()
        {
            menuItemList.Clear();

            // (160, 68) * 4 puts the first entry at (640, 272). Each following entry sits
            // SPACE_BETWEEN_ITEMS * 4 pixels lower.
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Extras_Mutators_Label"), new Vector2(160, 68) * 4));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Extras_Data_Label"), new Vector2(160, 68 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS) * 4));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Extras_Credits_Label"), new Vector2(160, 68 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 2) * 4));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"), new Vector2(160, 68 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 3) * 4));

            base.loadContent();
        }

        public override void Reset()
        {
            // Every entry is re-initialised with 0 each time the state is reset.
            foreach (MIRIZOMenuItem menuItem in menuItemList)
                menuItem.Initialize(0);

            base.Reset();
        }

        protected override void backgroundUpdate(GameTime gameTime)
        {
            // The shared background is advanced only while this state's background update runs.
            GameStateBackground.Update(gameTime);

            base.backgroundUpdate(gameTime);
        }

        protected override void mainUpdate(GameTime gameTime)
        {
            for (int i = 0; i < menuItemList.Count; i++)
                menuItemList[i].Update();

            // A quick box test runs from the first entry's top to the last entry's bottom, using
            // the first entry's left and right edges for the whole column.
            if (Game1.CursorPosition_ScreenSpace.Y > menuItemList[0].MenuBounds.Top && Game1.CursorPosition_ScreenSpace.Y < menuItemList[MaxMenuItems].MenuBounds.Bottom &&
            Game1.CursorPosition_ScreenSpace.X > menuItemList[0].MenuBounds.Left && Game1.CursorPosition_ScreenSpace.X < menuItemList[0].MenuBounds.Right)
            {
                for (int i = 0; i < menuItemList.Count; i++)
                {
                    // When the cursor sits in the box but between entries, the selection stays
                    // where it was.
                    if (menuItemList[i].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                        ItemSelected = i;
                }

                // Only a fresh press counts, so holding the button does not repeat. A click during
                // a state transition is ignored.
                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed)
                {
                    if (!MIRIZOGameStateEngine.InTransition)
                        pressedOK();
                }
            }

            // The current selection is marked highlighted on every update.
            menuItemList[ItemSelected].IsHighlighted = true;

            // Escape out of the menus directly if right-click is pressed.
            if (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed)
            {
                if (!MIRIZOGameStateEngine.InTransition)
                    pressedCancel();
            }

            base.mainUpdate(gameTime);
        }

        /// <summary>
        /// Cancel, right-click and the Back entry all return to the main menu, saving on the way.
        /// </summary>
        void returnToMainMenu()
        {
            // Save
            MIRIZOSaveGameEngine.Save();

            // The save runs before the state change, so it covers any change made on the extras
            // screens.
            MIRIZOGameStateEngine.ChangeGameState(GameState_MainMenu.GetInstance());
        }

        protected override void pressedCancel()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");

            returnToMainMenu();

            base.pressedCancel();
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
            // Index 3 is the Back entry, so it plays the back sound instead of the OK sound.
            if (ItemSelected == 3)
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            else
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");

            switch (ItemSelected)
            {
                case 0:
                    MIRIZOGameStateEngine.ChangeGameState(GameState_Mutators.GetInstance());
                    break;

                case 1:
                    MIRIZOGameStateEngine.ChangeGameState(GameState_Data.GetInstance());
                    break;

                case 2:
                    // This opens the base credits state, not GameState_Credits, so
                    // GameState_Credits' skip check and its switch to the unlocks screen are not
                    // used here.
                    MIRIZOGameStateEngine.ChangeGameState(GameState_BoringCredits.GetInstance());
                    break;

                case 3:
                    // Back goes through the same save and return as Cancel, after the back sound
                    // above.
                    returnToMainMenu();
                    break;
            }
            base.pressedOK();
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // Point sampling and the resolution transform scale the menu without smoothing; the
            // batch is closed by the End call below.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            GameStateBackground.Draw(spriteBatch);

            // The title is centred at (160, 35) * 4 = (640, 140), above the first entry.
            MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 35) * 4, MIRIZOResource.GetString("Main_Extras_Label"), MIRIZOMenuItem.GetColourBG(false), MIRIZOMenuItem.GetColourFG(false));

            foreach (MIRIZOMenuItem menuItem in menuItemList)
                menuItem.Draw(spriteBatch);

            DrawOkayAndBack(spriteBatch, true);

            spriteBatch.End();
        }
    }
}
