/*
 * Runs a menu screen with a master cheat switch that, once unlocked in the save data and turned
 * on, exposes ten cheat flags on MIRIZOCheatEngine in two columns of five rows. The selection is a
 * row index (0 is Done, 1 is the master switch, 2 to 6 are the flag rows) plus a left/right column
 * flag. Keyboard moves and mouse hover in mainUpdate both write the row through the ItemSelectedY
 * setter, which clamps it and plays the move sound. pressedOK acts on the current row and column,
 * and mainDraw reads the same pair to highlight switches and choose tooltip text.
 */
using System.Collections.Generic;
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class GameState_Mutators : MIRIZOGameState
    {
        /// <summary>
        /// Private so the screen is only obtained through GetInstance.
        /// </summary>
        private GameState_Mutators() { }

        /// <summary>
        /// Creates the shared instance on the first call and returns that same object on every
        /// later call.
        /// </summary>
        public static GameState_Mutators GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_Mutators();
            }

            return instance;
        }

        /// <summary>
        /// The setter clamps the row to 0..6 when cheats are enabled and to 0..1 otherwise, so
        /// callers may step past either end; for example, moveDown on row 6 passes 7, which is
        /// stored as 6.
        /// </summary>
        public int ItemSelectedY
        {
            get
            {
                return itemSelectedY;
            }

            set
            {
                // Compares against the raw incoming value before clamping, so a step past either
                // end still plays the move sound even though the row ends up unchanged.
                if (itemSelectedY != value)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                }

				itemSelectedY = value;

				if (itemSelectedY < 0)
				{
					itemSelectedY = 0;
				}

                // Rows 2 to 6 are the flag rows, which are only drawn and reachable while cheats
                // are enabled.
                int maxMenuItem = 6;
                if (!MIRIZOCheatEngine.CheatsEnabled)
                {
                    maxMenuItem = 1;
                }

				if (itemSelectedY > maxMenuItem)
				{
                    itemSelectedY = maxMenuItem;
				}
            }
        }

        protected override void loadContent()
        {
            // Clearing first keeps repeated loads from adding duplicates; mainUpdate and pressedOK
            // assume index 0 is Done and index 1 is the enable switch.
            menuItemList.Clear();

            // Positions are written on a grid four times smaller than screen space and multiplied
            // by 4, as elsewhere on this screen.
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Done_Label"), new Vector2(160, 47) * 4f, true, null, null, null));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Mutators_Enable_Label"), new Vector2(128, 47 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS) * 4f, false, null, null, null));

            base.loadContent();
        }

		public override void Reset()
		{
            // Goes through the setter, so the move sound plays if the previous row was not 0.
            ItemSelectedY = 0;
			isLeftSideSelected = true;
            foreach (MIRIZOMenuItem menuItem in menuItemList)
			{
				menuItem.Initialize(0);
            }

			base.Reset();
        }

        protected override void backgroundUpdate(GameTime gameTime)
        {
            // The background is a static shared on MIRIZOGameState and is advanced here each
            // frame.
            MIRIZOGameState.GameStateBackground.Update(gameTime);
            base.backgroundUpdate(gameTime);
        }

        protected override void mainUpdate(GameTime gameTime)
        {
			for (int menuItemIndex = 0; menuItemIndex < menuItemList.Count; menuItemIndex++)
			{
				menuItemList[menuItemIndex].Update();
			}

			// Edge test: the right button must be down now but not in the previous frame, so one
			// click cancels once; input is ignored during a screen transition.
			if (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
			{
				pressedCancel();
			}

			// The box runs from the top of item 0 to the bottom of item 1 but uses only item 0's
			// left and right edges; a cursor in the gap between the two items changes no row, yet
			// a click there still runs pressedOK on the current row.
			if (Game1.CursorPosition_ScreenSpace.Y > menuItemList[0].MenuBounds.Top && Game1.CursorPosition_ScreenSpace.Y < menuItemList[1].MenuBounds.Bottom
                && Game1.CursorPosition_ScreenSpace.X > menuItemList[0].MenuBounds.Left && Game1.CursorPosition_ScreenSpace.X < menuItemList[0].MenuBounds.Right)
            {
                if (menuItemList[0].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                {
					ItemSelectedY = 0;
				}
				else if (menuItemList[1].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                {
					ItemSelectedY = 1;
                }

                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
                {
                    pressedOK();
                }
            }
            else if (MIRIZOCheatEngine.CheatsEnabled && Game1.CursorPosition_ScreenSpace.Y > 272 && Game1.CursorPosition_ScreenSpace.Y < 552 && Game1.CursorPosition_ScreenSpace.X > 96 && Game1.CursorPosition_ScreenSpace.X < 1184)
            {
                if (Game1.CursorPosition_ScreenSpace.X > 640)
                {
                    isLeftSideSelected = false;
                }
                else
                {
                    isLeftSideSelected = true;
                }

                // Each row band is 56 pixels tall starting at 272; for example, Y = 400 fails the
                // first two tests and passes Y < 440, selecting row 4.
                if (Game1.CursorPosition_ScreenSpace.Y < 328)
                {
                    ItemSelectedY = 2;
                }
                else if (Game1.CursorPosition_ScreenSpace.Y < 384)
                {
                    ItemSelectedY = 3;
                }
                else if (Game1.CursorPosition_ScreenSpace.Y < 440)
                {
                    ItemSelectedY = 4;
                }
                else if (Game1.CursorPosition_ScreenSpace.Y < 496)
                {
                    ItemSelectedY = 5;
                }
                else
                {
                    ItemSelectedY = 6;
                }

                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
                {
                    pressedOK();
                }
            }

			// Only rows 0 and 1 are MIRIZOMenuItem objects. Rows 2 and up get their highlight
			// from the flag that mainDraw passes to drawMutator.
			if (ItemSelectedY >= 0 && ItemSelectedY <= 1)
			{
				menuItemList[ItemSelectedY].IsHighlighted = true;
			}

			base.mainUpdate(gameTime);
		}

		/// <summary>
		/// Column changes apply only on the flag rows; on rows 0 and 1 the column flag keeps its
		/// value.
		/// </summary>
		protected override void moveLeft()
		{
			if (ItemSelectedY > 1)
			{
				isLeftSideSelected = true;
			}
		}

        protected override void moveRight()
        {
			if (ItemSelectedY > 1)
			{
				isLeftSideSelected = false;
			}
        }

        /// <summary>
        /// No bounds check here because the ItemSelectedY setter clamps the result.
        /// </summary>
        protected override void moveUp()
        {
			ItemSelectedY -= 1;
		}

        protected override void moveDown()
        {
			ItemSelectedY += 1;
		}

        /// <summary>
        /// Used both for right-click and for OK on the Done row, returning to GameState_MainExtras.
        /// </summary>
        protected override void pressedCancel()
        {
			MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            MIRIZOGameStateEngine.ChangeGameState(GameState_MainExtras.GetInstance());
		}

        /// <summary>
        /// Row 0 acts as cancel; row 1 while locked plays only the back sound and changes nothing;
        /// every other case plays the OK sound before toggling.
        /// </summary>
        protected override void pressedOK()
        {
			if (ItemSelectedY == 0)
			{
				pressedCancel();
            }
			else
			{
                if (ItemSelectedY == 1 && !MIRIZOSaveGameEngine.CurrentData.UnlockedMutators)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                }
                else
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                }

                // The master switch flips cheats on or off, which also changes the row limit the
                // setter allows.
                if (ItemSelectedY == 1 && MIRIZOSaveGameEngine.CurrentData.UnlockedMutators)
				{
					if (MIRIZOCheatEngine.CheatsEnabled)
					{
						MIRIZOCheatEngine.DisableCheats();
					}
					else
					{
                        MIRIZOCheatEngine.EnableCheats();
					}
                }
				else if (MIRIZOCheatEngine.CheatsEnabled)
				{
					// The column decides which of the two five-flag sets the row refers to.
					if (isLeftSideSelected)
					{
						if (ItemSelectedY == 2)
						{
							MIRIZOCheatEngine.InfiniteHealth = !MIRIZOCheatEngine.InfiniteHealth;
                        }
                        else if (ItemSelectedY == 3)
						{
							MIRIZOCheatEngine.InfiniteEnergy = !MIRIZOCheatEngine.InfiniteEnergy;
                        }
                        else if (ItemSelectedY == 4)
						{
							MIRIZOCheatEngine.DrawHitboxes = !MIRIZOCheatEngine.DrawHitboxes;
                        }
                        else if (ItemSelectedY == 5)
						{
							MIRIZOCheatEngine.DrawTiles = !MIRIZOCheatEngine.DrawTiles;
                        }
                        else if (ItemSelectedY == 6)
						{
							MIRIZOCheatEngine.Impatient = !MIRIZOCheatEngine.Impatient;
						}
                    }
					else
				    {
						if (ItemSelectedY == 2)
						{
							MIRIZOCheatEngine.DeathBullets = !MIRIZOCheatEngine.DeathBullets;
						}
						else if (ItemSelectedY == 3)
						{
							MIRIZOCheatEngine.TinyBullets = !MIRIZOCheatEngine.TinyBullets;
						}
						else if (ItemSelectedY == 4)
						{
							MIRIZOCheatEngine.UnreflectableBullets = !MIRIZOCheatEngine.UnreflectableBullets;
						}
						else if (ItemSelectedY == 5)
						{
							MIRIZOCheatEngine.Weightless = !MIRIZOCheatEngine.Weightless;
						}
						else if (ItemSelectedY == 6)
						{
							MIRIZOCheatEngine.TooHard = !MIRIZOCheatEngine.TooHard;
						}
					}
                }
			}
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
			// Everything on this screen is drawn inside this one Begin/End pair, using point
			// sampling and the resolution transform.
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

			MIRIZOGameState.GameStateBackground.Draw(spriteBatch);

			// The title is cut from a region of the shared menu titles texture, with its origin
			// near that region's centre, at 4x scale.
			spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, new Vector2(160, 23) * 4f, new Rectangle(212, 214, 229, 32), Color.White, 0, new Vector2(110, 16), 4f, SpriteEffects.None, 0);

            foreach (MIRIZOMenuItem menuItem in menuItemList)
            {
                menuItem.Draw(spriteBatch);

			}

            // The on/off switch for row 1 sits at X 896, level with the item and lifted 4 pixels.
            if (MIRIZOSaveGameEngine.CurrentData.UnlockedMutators)
            {
				MIRIZOMenuItem.DrawOnOffSwitch(spriteBatch, new Vector2(896, menuItemList[1].FinalPosition.Y - 4f), menuItemList[1].IsHighlighted, MIRIZOCheatEngine.CheatsEnabled);
			}

            // While locked, two lines of explanation are shown and the enable label is drawn again
            // in its disabled form at item 1's position.
            if (!MIRIZOSaveGameEngine.CurrentData.UnlockedMutators)
            {
                MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 100) * 4f, MIRIZOResource.GetString("Mutators_Locked_Desc1"), MIRIZOMenuItem.MenuTextBG_Unselected, MIRIZOMenuItem.MenuTextFG_Unselected);
				MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 110) * 4f, MIRIZOResource.GetString("Mutators_Locked_Desc2"), MIRIZOMenuItem.MenuTextBG_Unselected, MIRIZOMenuItem.MenuTextFG_Unselected);

				MIRIZOMenuItem.DrawDisabledMenuItem(spriteBatch, MIRIZOResource.GetString("Mutators_Enable_Label"), menuItemList[1].FinalPosition, menuItemList[1].IsHighlighted, false);

			}
            else if (MIRIZOCheatEngine.CheatsEnabled)
			{
				int offset = 0;
                // On console the whole grid shifts 6 grid units left, which is 24 pixels after the
                // 4x scale.
                if (Game1.IsConsoleVersion)
                {
                    offset = -6;
                }

				// The left column is at X 176 with rows 56 pixels apart from Y 300 to 524, so each
				// row's Y falls inside the matching mouse band in mainUpdate; for example, row 4
				// at Y 412 lies between 384 and 440.
				drawMutator(spriteBatch, new Vector2(44 + offset, 75) * 4f, MIRIZOResource.GetString("Mutators_InfHealth_Label"), MIRIZOCheatEngine.InfiniteHealth, isLeftSideSelected && ItemSelectedY == 2);
				drawMutator(spriteBatch, new Vector2(44 + offset, 89) * 4f, MIRIZOResource.GetString("Mutators_InfEnergy_Label"), MIRIZOCheatEngine.InfiniteEnergy, isLeftSideSelected && ItemSelectedY == 3);
				drawMutator(spriteBatch, new Vector2(44 + offset, 103) * 4f, MIRIZOResource.GetString("Mutators_Hitboxes_Label"), MIRIZOCheatEngine.DrawHitboxes, isLeftSideSelected && ItemSelectedY == 4);
				drawMutator(spriteBatch, new Vector2(44 + offset, 117) * 4f, MIRIZOResource.GetString("Mutators_Tiles_Label"), MIRIZOCheatEngine.DrawTiles, isLeftSideSelected && ItemSelectedY == 5);
				drawMutator(spriteBatch, new Vector2(44 + offset, 131) * 4f, MIRIZOResource.GetString("Mutators_Impatient_Label"), MIRIZOCheatEngine.Impatient, isLeftSideSelected && ItemSelectedY == 6);

                // The right column is at X 732, right of the 640 split used for mouse column
                // selection.
                drawMutator(spriteBatch, new Vector2(183 + offset, 75) * 4f, MIRIZOResource.GetString("Mutators_DBullets_Label"), MIRIZOCheatEngine.DeathBullets, !isLeftSideSelected && ItemSelectedY == 2);
                drawMutator(spriteBatch, new Vector2(183 + offset, 89) * 4f, MIRIZOResource.GetString("Mutators_SmallBullets_Label"), MIRIZOCheatEngine.TinyBullets, !isLeftSideSelected && ItemSelectedY == 3);
                drawMutator(spriteBatch, new Vector2(183 + offset, 103) * 4f, MIRIZOResource.GetString("Mutators_Unreflectable_Label"), MIRIZOCheatEngine.UnreflectableBullets, !isLeftSideSelected && ItemSelectedY == 4);
                drawMutator(spriteBatch, new Vector2(183 + offset, 117) * 4f, MIRIZOResource.GetString("Mutators_Weightless_Label"), MIRIZOCheatEngine.Weightless, !isLeftSideSelected && ItemSelectedY == 5);
                drawMutator(spriteBatch, new Vector2(183 + offset, 131) * 4f, MIRIZOResource.GetString("Mutators_TooHard_Label"), MIRIZOCheatEngine.TooHard, !isLeftSideSelected && ItemSelectedY == 6);
            }

            // No tooltip on the Done row; row 1 has a single line, and rows 2 to 6 pick their text
            // by column and row.
            if (MIRIZOSaveGameEngine.CurrentData.ShowToolTips && ItemSelectedY > 0)
            {
				string desc1 = string.Empty;
                string desc2 = string.Empty;

                if (ItemSelectedY <= 1)
				{
                    desc1 = MIRIZOResource.GetString("Mutators_Unlocked_Desc1");
                }
                else if (isLeftSideSelected)
                {
                    if (ItemSelectedY == 2)
                    {
                        desc1 = MIRIZOResource.GetString("Mutators_InfHealth_Desc1");
                        desc2 = MIRIZOResource.GetString("Mutators_InfHealth_Desc2");
                    }
                    else if (ItemSelectedY == 3)
                    {
                        desc1 = MIRIZOResource.GetString("Mutators_InfEnergy_Desc1");
                        desc2 = MIRIZOResource.GetString("Mutators_InfEnergy_Desc2");
                    }
                    else if (ItemSelectedY == 4)
                    {
                        desc1 = MIRIZOResource.GetString("Mutators_Hitboxes_Desc1");
                        desc2 = MIRIZOResource.GetString("Mutators_Hitboxes_Desc2");
                    }
                    else if (ItemSelectedY == 5)
                    {
                        desc1 = MIRIZOResource.GetString("Mutators_Tiles_Desc1");
                        desc2 = MIRIZOResource.GetString("Mutators_Tiles_Desc2");
                    }
                    else
                    {
                        desc1 = MIRIZOResource.GetString("Mutators_Impatient_Desc1");
                        desc2 = MIRIZOResource.GetString("Mutators_Impatient_Desc2");
                    }
                }
                else
                {
                    if (ItemSelectedY == 2)
                    {
                        desc1 = MIRIZOResource.GetString("Mutators_DBullets_Desc1");
                        desc2 = MIRIZOResource.GetString("Mutators_DBullets_Desc2");
                    }
                    else if (ItemSelectedY == 3)
                    {
                        desc1 = MIRIZOResource.GetString("Mutators_SmallBullets_Desc1");
                        desc2 = MIRIZOResource.GetString("Mutators_SmallBullets_Desc2");
                    }
                    else if (ItemSelectedY == 4)
                    {
                        desc1 = MIRIZOResource.GetString("Mutators_Unreflectable_Desc1");
                        desc2 = MIRIZOResource.GetString("Mutators_Unreflectable_Desc2");
                    }
                    else if (ItemSelectedY == 5)
                    {
                        desc1 = MIRIZOResource.GetString("Mutators_Weightless_Desc1");
                        desc2 = MIRIZOResource.GetString("Mutators_Weightless_Desc2");
                    }
                    else
                    {
                        desc1 = MIRIZOResource.GetString("Mutators_TooHard_Desc1");
                        desc2 = MIRIZOResource.GetString("Mutators_TooHard_Desc2");
                    }
                }

                // desc2 stays empty for row 1, so only one line of text is passed.
                MIRIZOMenuItem.DrawToolTip(spriteBatch, desc1, desc2);
            }

            MIRIZOGameState.DrawOkayAndBack(spriteBatch, true);

			spriteBatch.End();
		}

		/// <summary>
		/// Draws the switch at the given position and its label 80 pixels right and 36 pixels up
		/// from it, with both colours switched to the selected pair when highlighted.
		/// </summary>
		private void drawMutator(SpriteBatch spriteBatch, Vector2 position, string text, bool isEnabled, bool isHighlighted)
		{
			MIRIZOMenuItem.DrawOnOffSwitch(spriteBatch, position, isHighlighted, isEnabled);

			Color menuTextBG = MIRIZOMenuItem.MenuTextBG_Unselected;
			if (isHighlighted)
			{
				menuTextBG = MIRIZOMenuItem.MenuTextBG_Selected;
            }

			Color menuTextFG = MIRIZOMenuItem.MenuTextFG_Unselected;
			if (isHighlighted)
			{
				menuTextFG = MIRIZOMenuItem.MenuTextFG_Selected;
			}

			MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, position + new Vector2(20, -9) * 4f, text, menuTextBG, menuTextFG);
        }

        /// <summary>
        /// Shared instance returned by GetInstance.
        /// </summary>
        private static GameState_Mutators instance;
        /// <summary>
        /// Backing field for ItemSelectedY; written only through that property.
        /// </summary>
        private int itemSelectedY;
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();
		/// <summary>
		/// Column choice for rows 2 to 6; rows 0 and 1 ignore it.
		/// </summary>
		private bool isLeftSideSelected = true;
    }
}
