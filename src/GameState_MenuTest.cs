/*
 * Runs a test main menu as one shared instance: five items with labels from the resource strings,
 * stacked under a title sprite on a flat grey background. Up and down moves change the selection,
 * clamped to the list, and so does hovering over an item. A fresh left click over the column calls
 * the inherited pressedOK. drawInfoPanel renders a translucent strip holding three centred help
 * lines.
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
    public class GameState_MenuTest : MIRIZOGameState
    {
        //Singleton
        private static GameState_MenuTest instance = null;

        //MIRIZOMenuManager

        private int itemSelected = 0;
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();

        private GameState_MenuTest() { }

        public static GameState_MenuTest GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_MenuTest();
            }
            return instance;
        }

        /// <summary>
        /// Highest valid index, 4 for the five items here, or 0 for a null or empty list.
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

            // Clamps to 0..MaxMenuItems, so 5 becomes 4 and -1 becomes 0 instead of wrapping.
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
            // Rows start at layout y 53 and are spaced by SPACE_BETWEEN_ITEMS, scaled by 4; only
            // the first item passes a fourth argument.
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Main_Play_Label"), new Vector2(160 * 4, 53 * 4), true, "LOLOL"));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Main_Options_Label"), new Vector2(160 * 4, (53 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS) * 4), true));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Main_Leaderboards_Label"), new Vector2(160 * 4, (53 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 2)) * 4), true));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Main_Extras_Label"), new Vector2(160 * 4, (53 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 3)) * 4), true));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Main_Quit_Label"), new Vector2(160 * 4, (53 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 4)) * 4), true));
            base.loadContent();
        }

        protected override void mainUpdate(GameTime gameTime)
        {
            for (int i = 0; i < menuItemList.Count; i++)
            {
                menuItemList[i].Update();
            }

            // Coarse test against the column's span: from the first item's top to the last item's
            // bottom, within the first item's left and right edges.
            if (Game1.CursorPosition_ScreenSpace.Y > menuItemList[0].MenuBounds.Top && Game1.CursorPosition_ScreenSpace.Y < menuItemList[MaxMenuItems].MenuBounds.Bottom
                && Game1.CursorPosition_ScreenSpace.X > menuItemList[0].MenuBounds.Left && Game1.CursorPosition_ScreenSpace.X < menuItemList[0].MenuBounds.Right)
            {
                for (int i = 0; i < menuItemList.Count; i++)
                {
                    // Every matching item is checked in turn, so with overlapping bounds the
                    // highest index wins.
                    if (menuItemList[i].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                    {
                        ItemSelected = i;
                    }
                }

                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && MIRIZOGameStateEngine.InTransition == false)
                {
                    pressedOK();
                }
            }

            // Marks the current item highlighted on every update.
            menuItemList[ItemSelected].IsHighlighted = true;
            base.mainUpdate(gameTime);
        }

        /// <summary>
        /// Moves selection without calling the base moveUp or moveDown; the clamping setter stops
        /// it at either end.
        /// </summary>
        protected override void moveUp()
        {
            ItemSelected -= 1;
        }

        protected override void moveDown()
        {
            ItemSelected += 1;
        }

        /// <summary>
        /// Three help lines centred at x 640, at y 568, 600 and 632, which is 32 pixels apart and
        /// inside the strip drawn below.
        /// </summary>
        private Vector2 infoTextPosition1 { get { return new Vector2((160 * 4), 35 * 4) + (new Vector2(0, 107) * 4); } }
        private Vector2 infoTextPosition2 { get { return new Vector2((160 * 4), 43 * 4) + (new Vector2(0, 107) * 4); } }
        private Vector2 infoTextPosition3 { get { return new Vector2((160 * 4), 51 * 4) + (new Vector2(0, 107) * 4); } }

        protected void drawInfoPanel(SpriteBatch spriteBatch)
        {
            // Info panel
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 134 * 4, 1280, 32 * 4), new Color(0, 0, 0, 128));

            MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuDescriptions, "[Slow Time] Button: Change shield polarity.", infoTextPosition1, new Color(255, 255, 255, 192));
            MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuDescriptions, "[Air-Dash] Button: Fire laser.", infoTextPosition2, new Color(255, 255, 255, 192));
            MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuDescriptions, "fired with the [Air-Dash] button.", infoTextPosition3, new Color(255, 255, 255, 192));
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            //Background
            Game1.Instance.GraphicsDevice.Clear(new Color(80, 80, 80));

            // Title sprite centred at (640, 104) at scale 4.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, new Vector2(160, 26) * 4f,
                                        new Rectangle(0, 114, 140, 36), Color.White, 0f, new Vector2(70, 18),
                                        4f, SpriteEffects.None, 0f);

            foreach (MIRIZOMenuItem menuItem in menuItemList)
            {
                menuItem.Draw(spriteBatch);
            }

            spriteBatch.End();
        }
    }
}
