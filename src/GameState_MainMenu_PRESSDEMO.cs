/*
 * Runs a press-demo main menu as one shared instance: a column of four items (play, difficulty,
 * options, quit) over the shared animated background. The ItemSelected setter keeps the selected
 * index inside the list, and either up or down moves or hovering the mouse over an item can set
 * it. pressedOK acts on that index; on the difficulty item it cycles the global difficulty
 * forward, while moving left cycles it backward. mainDraw writes the current difficulty name
 * beside that item.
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
    public class GameState_MainMenu_PRESSDEMO : MIRIZOGameState
    {
        //Singleton
        private static GameState_MainMenu_PRESSDEMO instance = null;

        //MIRIZOMenuManager

        private int itemSelected = 0;
        /// <summary>
        /// Filled by loadContent; mainUpdate and mainDraw index it directly, so both need the list
        /// already populated, and mainDraw needs index 1.
        /// </summary>
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();

        private GameState_MainMenu_PRESSDEMO() { }

        public static GameState_MainMenu_PRESSDEMO GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_MainMenu_PRESSDEMO();
            }
            return instance;
        }

        /// <summary>
        /// Returns the highest valid index rather than a count: 3 for the four items here, and 0
        /// for a null or empty list.
        /// </summary>
        private int MaxMenuItems
        {
            get
            {
                if (menuItemList == null || menuItemList.Count <= 0)
                {
                    return 0;
                }
                return menuItemList.Count - 1;
            }
        }

        public int ItemSelected
        {
            get
            {
                return itemSelected;
            }

            // Clamps rather than wraps: 4 becomes 3 and -1 becomes 0, so moving past either end
            // stays on the last or first item.
            set
            {
                itemSelected = value;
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

        protected override void loadContent()
        {
            menuItemList.Clear();
            // Rows sit at x 640, starting at layout y 97 and spaced SPACE_BETWEEN_ITEMS apart, all
            // scaled by 4. Order matters because index 1 is treated as the difficulty item
            // elsewhere in this class.
            menuItemList.Add(new MIRIZOMenuItem("PLAY DEMO", new Vector2(160 * 4, 97 * 4), true));
            menuItemList.Add(new MIRIZOMenuItem("DIFFICULTY: ", new Vector2(160 * 4, (97 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS) * 4), false));
            menuItemList.Add(new MIRIZOMenuItem("OPTIONS", new Vector2(160 * 4, (97 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 2)) * 4), true));
            menuItemList.Add(new MIRIZOMenuItem("QUIT", new Vector2(160 * 4, (97 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 3)) * 4), true));
            base.loadContent();
        }

        public override void Reset()
        {
            foreach (MIRIZOMenuItem item in menuItemList)
            {
                item.Initialize();
            }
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
            {
                menuItemList[i].Update();
            }

            // Coarse test first: the cursor must lie between the first item's top and the last
            // item's bottom, and within the first item's left and right edges.
            if (Game1.CursorPosition_ScreenSpace.Y > menuItemList[0].MenuBounds.Top && Game1.CursorPosition_ScreenSpace.Y < menuItemList[MaxMenuItems].MenuBounds.Bottom
                && Game1.CursorPosition_ScreenSpace.X > menuItemList[0].MenuBounds.Left && Game1.CursorPosition_ScreenSpace.X < menuItemList[0].MenuBounds.Right)
            {
                for (int i = 0; i < menuItemList.Count; i++)
                {
                    // The loop does not stop at the first match, so if bounds overlap, the later
                    // item wins.
                    if (menuItemList[i].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                    {
                        ItemSelected = i;
                    }
                }

                // A fresh left press confirms only while the cursor is over the column and no
                // state transition is running.
                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && MIRIZOGameStateEngine.InTransition == false)
                {
                    pressedOK();
                }
            }

            // The highlight flag is set again on every update for the current index.
            menuItemList[ItemSelected].IsHighlighted = true;

            base.mainUpdate(gameTime);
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

        protected override void moveLeft()
        {
            // Left on difficulty steps backward: Normal goes to Easy and Hard to Normal, Easy
            // wraps to VeryHard, and any other value becomes Hard.
            if (ItemSelected == 1)
            {
                if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Easy)
                {
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.VeryHard;
                }
                else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Normal)
                {
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Easy;
                }
                else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Hard)
                {
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Normal;
                }
                else
                {
                    MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Hard;
                }
            }
            base.moveLeft();
        }

        protected override void moveRight()
        {
            // Right on difficulty reuses pressedOK's forward step, so base.pressedOK also runs
            // before base.moveRight.
            if (ItemSelected == 1)
            {
                pressedOK();
            }
            base.moveRight();
        }

        protected override void pressedOK()
        {
            switch (ItemSelected)
            {
                case 0: // Play
                    GameState_Playing.GetInstance().BeginMission<Level_1_city_1>(null);
                    break;
                case 1: // Difficulty
                    // Forward cycle: Easy to Normal to Hard to VeryHard, with any other value
                    // going back to Easy.
                    if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Easy)
                    {
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Normal;
                    }
                    else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Normal)
                    {
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Hard;
                    }
                    else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Hard)
                    {
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.VeryHard;
                    }
                    else
                    {
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Easy;
                    }
                    break;
                case 2: // Options
                    // Resets the options screen to its first item before switching to it.
                    GameState_MainOptions.GetInstance().ItemSelected = 0;
                    MIRIZOGameStateEngine.ChangeGameState(GameState_MainOptions.GetInstance());
                    break;
                case 3: // Quit
                    Game1.Instance.Exit();
                    break;
            }
            // Runs after every case, including the level start and exit paths.
            base.pressedOK();
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            //Background
            GameStateBackground.Draw(spriteBatch);

            // Logo centred at (640, 168), with a caption sprite below it at (548, 228), both at
            // scale 4.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, new Vector2(160, 42) * 4f,
                                        new Rectangle(0, 0, 172, 46), Color.White, 0f, new Vector2(86, 23),
                                        4f, SpriteEffects.None, 0f);

            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(137, 57) * 4f,
                            new Rectangle(264, 300, 128, 16), Color.White, 0f, new Vector2(64, 8),
                            4f, SpriteEffects.None, 0f);

            foreach (MIRIZOMenuItem menuItem in menuItemList)
            {
                menuItem.Draw(spriteBatch);
            }

            // The difficulty name is drawn at x 700 plus the difficulty item's OffsetX, in that
            // item's colours, so it tracks the item's offset and highlight colouring.
            MIRIZOMenuItem.DrawTextWithBorder(spriteBatch,
                new Vector2(700 + menuItemList[1].OffsetX, 404), MIRIZODifficultyEngine.GetFriendlyName(MIRIZODifficultyEngine.CurrentDifficulty),
                menuItemList[1].MenuText_bgColour, menuItemList[1].MenuText_fgColour);

            spriteBatch.End();
        }
    }
}
