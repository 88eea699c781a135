/*
 * Runs the story-mode level select screen. loadContent builds a fixed list of eight menu entries,
 * Back plus seven levels, and Reset exposes a leading slice of it sized from the save data's
 * MaxClearedLevel, so loadContent must have filled the complete list before Reset runs. In
 * mainUpdate the player picks an entry with the move methods or the mouse, and the first confirm
 * on a level opens a difficulty panel that slides up from below. A second confirm stores the
 * difficulty and starts that level's mission. itemSelected, isSelectingDifficulty,
 * selectedDifficulty and difficultyMenuY are shared by update, input and draw, and mainDraw only
 * reads them to position the panel, preview, records and tooltip.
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
	/// <summary>
	/// One shared screen object. Because it is a singleton, the selected item, the score/time
	/// toggle and the chosen difficulty all carry over between visits.
	/// </summary>
	public class GameState_LevelSelect : MIRIZOGameState
	{
		#region Singleton instance
		/// <summary>
		/// Created lazily by the first GetInstance call. The private constructor means every caller
		/// gets this same object.
		/// </summary>
		private static GameState_LevelSelect instance;
		private GameState_LevelSelect() { }
		public static GameState_LevelSelect GetInstance()
		{
			if (instance == null)
			{
				instance = new GameState_LevelSelect();
			}
			return instance;
		}
		#endregion

		/// <summary>
		/// Holds all eight items in fixed order. Index 0 is Back and index n is story level n, and
		/// the switches in pressedOK and mainDraw rely on that mapping.
		/// </summary>
		private List<MIRIZOMenuItem> menuItemList_Complete = new List<MIRIZOMenuItem>();
		/// <summary>
		/// A prefix of the complete list that holds the same item objects, so Initialize and
		/// IsHighlighted act on the shared items. Reset always leaves at least two entries, which
		/// the [0] and [MaxMenuItems] lookups in mainUpdate depend on.
		/// </summary>
		private List<MIRIZOMenuItem> menuItemList_Current = new List<MIRIZOMenuItem>();
		/// <summary>
		/// Gives the last valid index, not the count. For example, four visible items give 3, and
		/// an empty or null list gives 0.
		/// </summary>
		private int MaxMenuItems
		{
			get
			{
				if (menuItemList_Current == null || menuItemList_Current.Count <= 0)
				{
					return 0;
				}
				return menuItemList_Current.Count - 1;
			}
		}
		private int itemSelected = 0;
		public int ItemSelected
		{
			get { return itemSelected; }
			// The move sound plays whenever the requested value differs, even if clamping then
			// undoes it. Pressing up on Back asks for -1, plays the sound, and is clamped back to
			// 0. Clamping uses the current list, so the selection can never point past the
			// unlocked levels.
			set
			{
				if (itemSelected != value)
				{
					MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
				}
				int oldValue = itemSelected;
				itemSelected = value;
				if (itemSelected < 0)
				{
					itemSelected = 0;
				}
				if (itemSelected > MaxMenuItems)
				{
					itemSelected = MaxMenuItems;
				}
				// The preview overlay is reset only when the selection really changed. mainUpdate
				// clamps 255 down to 128 on the next focused update and then fades it by 1 per
				// update to 32.
				if (itemSelected != oldValue)
				{
					previewBlackAlpha = 255;
				}
			}
		}

		/// <summary>
		/// Picks which record column mainDraw shows: scores when true, best times when false. Tab
		/// or a gamepad Back press flips it.
		/// </summary>
		private bool isViewingScores = true;

		/// <summary>
		/// Sets up anything that will only happen once when the game's started.
		/// </summary>
		protected override void loadContent()
		{
			// Shifts every menu item 12 units left on console builds. Positions are multiplied by
			// 4, so this moves them 48 pixels.
			int XAdjust = 0;
			if (Game1.IsConsoleVersion)
			{
				XAdjust = -12;
			}

			#region Load the complete menu list of items
			// Clearing first keeps a repeated loadContent from adding duplicate entries. Level 1
			// sits at two row spacings below Back, which leaves one empty row between them.
			menuItemList_Complete.Clear();
			// Back
			menuItemList_Complete.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"), new Vector2(102 + XAdjust, 37f) * 4f, false, null, null, null));
			// Level 1
			menuItemList_Complete.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("StoryLevel_1_Label"), new Vector2(102 + XAdjust, 37f + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 2) * 4f, false, null, null, null));
			// Level 2
			menuItemList_Complete.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("StoryLevel_2_Label"), new Vector2(102 + XAdjust, 37f + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 3) * 4f, false, null, null, null));
			// Level 3
			menuItemList_Complete.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("StoryLevel_3_Label"), new Vector2(102 + XAdjust, 37f + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 4) * 4f, false, null, null, null));
			// Level 4
			menuItemList_Complete.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("StoryLevel_4_Label"), new Vector2(102 + XAdjust, 37f + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 5) * 4f, false, null, null, null));
			// Level 5
			menuItemList_Complete.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("StoryLevel_5_Label"), new Vector2(102 + XAdjust, 37f + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 6) * 4f, false, null, null, null));
			// Level 6
			menuItemList_Complete.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("StoryLevel_6_Label"), new Vector2(102 + XAdjust, 37f + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 7) * 4f, false, null, null, null));
			// Level 7
			menuItemList_Complete.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("StoryLevel_7_Label"), new Vector2(102 + XAdjust, 37f + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 8) * 4f, false, null, null, null));
			#endregion

			#region Make a shallow copy of the current level-access menu items list
			// This two-item start only lasts until Reset, which rebuilds the list from save data.
			menuItemList_Current.Clear();
			menuItemList_Current.Add(menuItemList_Complete[0]);
			menuItemList_Current.Add(menuItemList_Complete[1]);
			#endregion

			#region Load in static image

			staticTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Effects/staticEffect");

			#endregion

			//You'll always want to call the engine's LoadContent method at the end of this LoadContent method, because it loads in some standard stuff that you've probably been using in your own game states. Not calling it when you need something from it, might spark confusion and/or headaches and/or bad language.
			base.loadContent();
		}

		/// <summary>
		/// staticX and staticY are the random top-left of the 120x68 patch sampled from
		/// staticTexture each update, which makes the preview static jump around.
		/// </summary>
		int staticX;
		int staticY;
		Texture2D staticTexture;
		/// <summary>
		/// Opacity of the static over the preview. mainUpdate sets 80 on Back and 24 on a level.
		/// </summary>
		float staticAlpha;
		/// <summary>
		/// Opacity of the black layer over the preview, kept between 32 and 128 by mainUpdate (0 on
		/// Back).
		/// </summary>
		float previewBlackAlpha;
		/// <summary>
		/// Resets the game state.
		/// </summary>
		public override void Reset()
		{
			#region Reset current menu items list

			menuItemList_Current.Clear();
			// Shows MaxClearedLevel + 3 entries, clamped to 2 through 8. For example, -1 gives 2
			// (Back and level 1), 0 gives 3, and 5 or more gives all 8.
			int numberOfLevelsToDisplay = (int)MathHelper.Clamp(MIRIZOSaveGameEngine.CurrentData.MaxClearedLevel + 3, 2, menuItemList_Complete.Count);//We add 3 because the first menu item is "Back", and then since we have cleared level one, we show level one AND level two
			for (int i = 0; i < numberOfLevelsToDisplay; i++)
			{
				menuItemList_Current.Add(menuItemList_Complete[i]);
			}
			#endregion

			#region Set itemSelected to the max possible related to our current menu list
			// Entering on Back moves the cursor to level 1. Because these assignments go through
			// the property, they play the move sound and reset the preview fade when the value
			// changes.
			if (ItemSelected == 0)
			{
				ItemSelected = 1;
			}
			if (ItemSelected > menuItemList_Current.Count - 1)
			{
				ItemSelected = menuItemList_Current.Count - 1;
			}
			#endregion

			foreach (MIRIZOMenuItem menuItem in menuItemList_Current)
			{
				menuItem.Initialize(0f);
			}

			// Closes the difficulty panel and snaps it straight to its hidden Y, so it does not
			// slide in from wherever it was left. The panel preselects the engine's current
			// difficulty.
			isSelectingDifficulty = false;
			difficultyMenuY = DifficultyMenuTargetY;
			selectedDifficulty = MIRIZODifficultyEngine.CurrentDifficulty;
			staticAlpha = 0;
			previewBlackAlpha = 0;

			#region Do the base game state reset stuff
			//This function runs some more code for this method. For now all it does is tell the Transition Engine to fade in smoothly.
			base.Reset();
			#endregion
		}

		/// <summary>
		/// Heading text drawn above the record column, matching isViewingScores.
		/// </summary>
		private string scoresTimeString
		{
			get
			{
				if (isViewingScores)
				{
					return MIRIZOResource.GetString("General_BestScore_Label");
				}
				return MIRIZOResource.GetString("General_BestTime_Label");
			}
		}

		#region Difficulty Menu
		/// <summary>
		/// number of pixels DOWN from 0 
		/// </summary>
		private int DIFFICULTY_MENU_Y_MIN
		{
			// Y of the panel when fully open (548 pixels).
			get { return 137 * 4; }
		}
		/// <summary>
		/// number of pixels DOWN from 0 
		/// </summary>
		private int DIFFICULTY_MENU_Y_MAX
		{
			// Y of the panel when hidden (812 pixels), which is also the start value of
			// difficultyMenuY.
			get { return 203 * 4; }
		}
		/// <summary>
		/// mainUpdate eases difficultyMenuY toward this value every focused update.
		/// </summary>
		private int DifficultyMenuTargetY
		{
			get
			{
				if (isSelectingDifficulty)
				{
					return DIFFICULTY_MENU_Y_MIN;
				}
				return DIFFICULTY_MENU_Y_MAX;
			}
		}
		private float DifficultyMenuActivePercent
		{
			// Runs from 1 at the open Y to 0 at the hidden Y. For example, Y = 680 gives (680 -
			// 548) / 264 = 0.5, and Lerp(1, 0, 0.5) = 0.5.
			get { return MathHelper.Lerp(1, 0, (difficultyMenuY - (float)DIFFICULTY_MENU_Y_MIN) / (float)(DIFFICULTY_MENU_Y_MAX - DIFFICULTY_MENU_Y_MIN)); }
		}
		private byte DifficultyMenuBlackAlpha
		{
			// Scales the open fraction to 0–255. For example, 0.5 gives 127.5, which the byte cast
			// cuts to 127.
			get { return (byte)MathHelper.Lerp(0, 255, DifficultyMenuActivePercent); }
		}
		/// <summary>
		/// Returns true if the user should be able to select something on the difficulty menu.
		/// </summary>
		private bool DifficultyMenuShowOptions
		{
			get
			{
				// A fraction of 0.95 matches Y ≤ 548 + 0.05 × 264 = 561.2, so the mouse and
				// left/right input wait until the panel has nearly arrived.
				if (DifficultyMenuActivePercent < 0.95f) { return false; }
				return true;
			}
		}

		/// <summary>
		/// Starts at the hidden Y so the panel is offscreen before the first Reset.
		/// </summary>
		private float difficultyMenuY = 203 * 4;
		private DifficultyLevel selectedDifficulty = DifficultyLevel.Normal;
		private bool isSelectingDifficulty = false;
		#endregion
		/// <summary>
		/// We do whatever updating's necessary here. We don't have any input checks, because we may not be the focus of the input; something like a menu might be over us.
		/// </summary>
		protected override void backgroundUpdate(GameTime gameTime)
		{
			// Runs even without focus, so the background and static keep moving under overlays.
			MIRIZOGameState.GameStateBackground.Update(gameTime);

			// New random source offsets every update. The ranges keep the 120x68 source patch
			// starting within 0–319 by 0–179.
			staticX = MIRIZOGameStateEngine.MenuRandom.Next(0, 320);
			staticY = MIRIZOGameStateEngine.MenuRandom.Next(0, 180);

			base.backgroundUpdate(gameTime);
		}

		/// <summary>
		/// We do our game updating and input checks here. Only is called when the game state has focus.
		/// </summary>
		protected override void mainUpdate(GameTime gameTime)
		{
			// Set on every focused update so any mission begun from this screen runs in story
			// mode.
			GameState_Playing.GameMode = GameMode.Story;

			#region Update each of our menu items
			for (int i = 0; i < menuItemList_Current.Count; i++)
			{
				menuItemList_Current[i].Update();
			}
			#endregion

			#region Only do this input stuff if we can see and use the Difficulty Selection Menu (DSM, not DSMAX, technically)
			if (isSelectingDifficulty)
			{
				#region selecting a difficulty setting
				if (DifficultyMenuShowOptions)
				{
					#region Mouse hover/select
					// The mouse zone for the panel is X 128–1152 and Y 500–564. Thresholds at X
					// 384, 640 and 896 lie midway between the four buttons drawn at 256, 512, 768
					// and 1024. For example, X = 700 picks Hard.
					if (Game1.CursorPosition_ScreenSpace.X > 32f * 4f && Game1.CursorPosition_ScreenSpace.X < 36f * 32f && Game1.CursorPosition_ScreenSpace.Y > 500f && Game1.CursorPosition_ScreenSpace.Y < 500f + 64)
					{
						DifficultyLevel oldDiff = selectedDifficulty;
						if (Game1.CursorPosition_ScreenSpace.X > 224f * 4f)
						{
							selectedDifficulty = DifficultyLevel.VeryHard;
						}
						else if (Game1.CursorPosition_ScreenSpace.X > 160f * 4f)
						{
							selectedDifficulty = DifficultyLevel.Hard;
						}
						else if (Game1.CursorPosition_ScreenSpace.X > 96f * 4f)
						{
							selectedDifficulty = DifficultyLevel.Normal;
						}
						else
						{
							selectedDifficulty = DifficultyLevel.Easy;
						}
						if (oldDiff != selectedDifficulty)
						{
							MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
						}
						// Fires only on the frame the left button goes down and never during a
						// transition. With the panel open and a level selected, pressedOK starts
						// the mission.
						if (
							Game1.MouseState.LeftButton == ButtonState.Pressed
							&& Game1.PreviousMouseState.LeftButton != ButtonState.Pressed
							&& !MIRIZOGameStateEngine.InTransition)
						{
							pressedOK();
						}
					}
					#endregion
				}
				#endregion
			}
			else
			{
				#region not selecting a mode
				#region We check to see if the player's using the mouse
				#region Check to see if the cursor's over us
				// The cursor must be vertically between the top of Back and the bottom of the last
				// unlocked item.
				if (Game1.CursorPosition_ScreenSpace.Y > menuItemList_Current[0].MenuBounds.Top && Game1.CursorPosition_ScreenSpace.Y < menuItemList_Current[MaxMenuItems].MenuBounds.Bottom)
				{
					// Cursor Y values from 156 to 232 are excluded from mouse selection.
					if (Game1.CursorPosition_ScreenSpace.Y < 39f * 4f || Game1.CursorPosition_ScreenSpace.Y > 58f * 4f)
					{
						// X must be between 140 and 500. Within that band, a click confirms
						// whichever item is selected at that moment, even if the cursor lies
						// between items.
						if (Game1.CursorPosition_ScreenSpace.X > 35f * 4f && Game1.CursorPosition_ScreenSpace.X < 125f * 4f)
						{
							// If bounds overlap, the highest matching index wins, because later
							// matches overwrite earlier ones.
							for (int i = 0; i < menuItemList_Current.Count; i++)
							{
								if (menuItemList_Current[i].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
								{
									ItemSelected = i;
								}
							}
							if (
									Game1.MouseState.LeftButton == ButtonState.Pressed
									&& Game1.PreviousMouseState.LeftButton != ButtonState.Pressed
									&& !MIRIZOGameStateEngine.InTransition)
							{
								pressedOK();
							}
						}
					}
				}
				#endregion
				#endregion

				#region Check for player switching between high score and best time
				// Each source triggers only on its press edge. && binds tighter than ||, so the
				// keyboard Tab test groups correctly without extra parentheses.
				if (
					(
					Game1.Kbs.IsKeyDown(Keys.Tab) && Game1.Pkbs.IsKeyUp(Keys.Tab) ||
						(MIRIZOInputEngine.gpsPlayerOne.IsButtonDown(Buttons.Back) && MIRIZOInputEngine.pgpsPlayerOne.IsButtonUp(Buttons.Back)) ||
						(MIRIZOInputEngine.gpsPlayerTwo.IsButtonDown(Buttons.Back) && MIRIZOInputEngine.pgpsPlayerTwo.IsButtonUp(Buttons.Back)))
					)
				{
					MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
					isViewingScores = !isViewingScores;
				}
				#endregion
			}
			#endregion

			#region highlight the selected item
			// Uses the field directly. The setter has already clamped it into the current list's
			// range.
			menuItemList_Current[itemSelected].IsHighlighted = true;
			#endregion

			#region Check for "Cancel" Input from Keyboard or mouse (Esc or right mouse click (if we didn't select anything we back))
			// A right-click press edge cancels in both modes: pressedCancel closes the panel if it
			// is open and otherwise leaves the screen.
			if (
				Game1.MouseState.RightButton == ButtonState.Pressed
				&& Game1.PreviousMouseState.RightButton != ButtonState.Pressed
				&& !MIRIZOGameStateEngine.InTransition)
			{
				pressedCancel();
			}
			#endregion

			#region base.mainUpdate() and base.backgroundUpdate()

			base.mainUpdate(gameTime);

			#endregion

			#endregion

			#region update DSM
			// Moves 27.5% of the remaining distance each focused update. For example, opening from
			// 812 gives 812 - 0.275 × 264 ≈ 739.4, then ≈ 686.8. Within 1 pixel it snaps exactly,
			// so equality tests on the target hold.
			difficultyMenuY = MathHelper.Lerp(difficultyMenuY, DifficultyMenuTargetY, 0.275f);
			if (Math.Abs(difficultyMenuY - DifficultyMenuTargetY) < 1)
			{
				difficultyMenuY = DifficultyMenuTargetY;
			}
			#endregion

			#region other stuff
			// After Reset's 0, the first update clamps -1 up to 32. A fresh selection's 255
			// becomes 128 and then falls 1 per update. Back overrides this with full static and no
			// black layer.
			previewBlackAlpha = MathHelper.Clamp(previewBlackAlpha - 1, 32, 128);
			if (ItemSelected == 0)
			{
				staticAlpha = 80;
				previewBlackAlpha = 0;
			}
			else
			{
				staticAlpha = 24;
			}
			
			#endregion
		}

		#region Overridden input method pressed methods (override them to do anything you need to do when the related action is activated.)

		/// <summary>
		/// Plays the Click sound and resets the game state
		/// </summary>
		protected override void pressedCancel()
		{
			// Plays the back sound in both cases. With the panel open it only closes the panel and
			// stays on this screen.
			MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
			if (isSelectingDifficulty)
			{
				isSelectingDifficulty = false;
			}
			else
			{
				MIRIZOGameStateEngine.ChangeGameState(GameState_MainPlay.GetInstance());
			}
			base.pressedCancel();
		}
		/// <summary>
		/// We play the Enter sound and select whichever menu item was confirmed.
		/// </summary>
		protected override void pressedOK()
		{
			// Back leaves right away and returns before base.pressedOK runs.
			if (ItemSelected == 0)
			{
				#region Back
				MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
				MIRIZOGameStateEngine.ChangeGameState(GameState_MainPlay.GetInstance());
				return;
				#endregion
			}
			else
			{
				// The first confirm on a level only opens the panel. The next confirm starts the
				// mission.
				if (isSelectingDifficulty == false)
				{
					MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
					isSelectingDifficulty = true;
				}
				else
				{
					#region Begin selected level
					MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
					MIRIZOAudioEngine.PlayMusic(null);
					
					// Stored before BeginMission so the mission starts at the chosen difficulty.
					MIRIZODifficultyEngine.CurrentDifficulty = selectedDifficulty;

					// The intro index is always ItemSelected - 1. Level 1 (index 1) has no case of
					// its own and is reached through default, as is any other unlisted value.
					switch (ItemSelected)
					{
						case 2://Hwy
						{
							GameState_Playing.GetInstance().BeginMission<Level_2_highway_1>(Transition_LevelIntro.GetInstance(1));
							break;
						}
						case 3://Airship
						{
							GameState_Playing.GetInstance().BeginMission<Level_3_airship_1>(Transition_LevelIntro.GetInstance(2));
							break;
						}
						case 4://Launch
						{
							GameState_Playing.GetInstance().BeginMission<Level_4_launch_1>(Transition_LevelIntro.GetInstance(3));
							break;
						}
						case 5://Space
						{
							GameState_Playing.GetInstance().BeginMission<Level_5_space_1>(Transition_LevelIntro.GetInstance(4));
							break;
						}
						case 6://Arena
						{
							GameState_Playing.GetInstance().BeginMission<Level_6_arena_1>(Transition_LevelIntro.GetInstance(5));
							break;
						}
						case 7://Final
						{
							GameState_Playing.GetInstance().BeginMission<Level_7_final_1>(Transition_LevelIntro.GetInstance(6));
							break;
						}
						default://City
						{
							GameState_Playing.GetInstance().BeginMission<Level_1_city_1>(Transition_LevelIntro.GetInstance(0));
							break;
						}
					}
					#endregion
				}
			}
			base.pressedOK();
		}
		protected override void moveUp()
		{
			// Up and down are ignored while the panel is open. The ItemSelected setter clamps the
			// result to the visible items.
			if (isSelectingDifficulty == false)
			{
				ItemSelected--;
			}
			base.moveUp();
		}
		protected override void moveDown()
		{
			if (isSelectingDifficulty == false)
			{
				ItemSelected++;
			}
			base.moveDown();
		}
		protected override void moveLeft()
		{
			DifficultyLevel oldDiff = selectedDifficulty;
			// Steps one difficulty lower and stops at Easy. It only works once the panel is at
			// least 95% open.
			if (isSelectingDifficulty && DifficultyMenuShowOptions)
			{
				if (selectedDifficulty == DifficultyLevel.VeryHard)
				{
					selectedDifficulty = DifficultyLevel.Hard;
				}
				else if (selectedDifficulty == DifficultyLevel.Hard)
				{
					selectedDifficulty = DifficultyLevel.Normal;
				}
				else if (selectedDifficulty == DifficultyLevel.Normal)
				{
					selectedDifficulty = DifficultyLevel.Easy;
				}
			}
			// The sound plays only if the difficulty actually changed, so pressing at the Easy end
			// stays silent.
			if (oldDiff != selectedDifficulty)
			{
				MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
			}

			base.moveLeft();
		}
		protected override void moveRight()
		{
			DifficultyLevel oldDiff = selectedDifficulty;
			// Mirrors moveLeft, stepping higher and stopping at VeryHard.
			if (isSelectingDifficulty && DifficultyMenuShowOptions)
			{
				if (selectedDifficulty == DifficultyLevel.Easy)
				{
					selectedDifficulty = DifficultyLevel.Normal;
				}
				else if (selectedDifficulty == DifficultyLevel.Normal)
				{
					selectedDifficulty = DifficultyLevel.Hard;
				}
				else if (selectedDifficulty == DifficultyLevel.Hard)
				{
					selectedDifficulty = DifficultyLevel.VeryHard;
				}
			}
			if (oldDiff != selectedDifficulty)
			{
				MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
			}
			base.moveRight();
		}
		#endregion

		#region Score drawing and time drawing methods

		private void drawRank(SpriteBatch spriteBatch, int rank, Vector2 position)
		{
			// A negative rank means no record, so nothing is drawn.
			if (rank < 0) { return; }
			// Rank icons are 24x12 tiles stacked from y 92. For example, rank 2 reads y 116. The
			// center origin and scale 4 draw a 96x48 icon centered on position.
			spriteBatch.Draw(
				MIRIZOGameStateEngine.MenuItemsTexture,
				position,
				new Rectangle(320, 92 + (rank * 12), 24, 12),
				Color.White,
				0f,
				new Vector2(12, 6),
				4f,
				SpriteEffects.None,
				0);
		}

		private void drawScore(SpriteBatch spriteBatch, int score, Vector2 position)
		{
			string toDraw = score.ToString();
			// A negative score means no record and shows "--".
			if (score < 0)
			{
				toDraw = "--";
			}
			MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, position, toDraw, new Color(100, 0, 100), new Color(254, 160, 255));
		}

		private void drawTime(SpriteBatch spriteBatch, int time, Vector2 position)
		{
			// The time is converted first and replaced with "--" when negative.
			string toDraw = MIRIZOUtility.ConvertMillisecondsToTime(time);
			if (time < 0)
			{
				toDraw = "--";
			}
			MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, position, toDraw, new Color(100, 0, 100), new Color(254, 160, 255));
		}
		#endregion

		/// <summary>
		/// We do our (at-this-point completely relative, because they're all scaled up) drawing here. Things like input checks and physics and such should go in Update().
		/// </summary>
		protected override void mainDraw(SpriteBatch spriteBatch)
		{
			//We need to use this To draw our background and stuff
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
			// Everything here shares one Begin/End pair, so later draws cover earlier ones. Draw
			// order sets the layering.
			MIRIZOGameState.GameStateBackground.Draw(spriteBatch);

			//Dim the background a bit
			spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, 128));

			foreach (MIRIZOMenuItem MIRIZOMenuItem in menuItemList_Current)
			{
				MIRIZOMenuItem.Draw(spriteBatch);
			}
			
			#region Stuff to help the PS3 version not look stupid with crappy sad boxes on the side of the screen
			int NewX = 0;
			// Moves the preview and record block 8 units (32 pixels) right on console builds.
			if (Game1.IsConsoleVersion)
			{
				NewX = 8;
			}
			#endregion

			if (ItemSelected > 0)
			{
				#region story record image
				// Local copy that hides the field. It turns the menu index into a 0–6 level index
				// for the record lookups.
				int itemSelected = (int)MathHelper.Clamp(ItemSelected - 1, 0, 6);

				int TWEAK = 180;
				if (Game1.IsConsoleVersion)
				{
					TWEAK = 160;
				}
				MIRIZOMenuItem.DrawTabOrX(spriteBatch, new Vector2(TWEAK + NewX, 100) * 4, false);
				MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(TWEAK + 20 + NewX, 92) * 4, scoresTimeString, new Color(100, 0, 100), new Color(254, 160, 255));

				MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(191 + NewX, 107) * 4, MIRIZOResource.GetString("Difficulty_Easy_ShortForm"), new Color(100, 0, 100), new Color(254, 160, 255));
				MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(191 + NewX, 119) * 4, MIRIZOResource.GetString("Difficulty_Normal_ShortForm"), new Color(100, 0, 100), new Color(254, 160, 255));
				MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(191 + NewX, 131) * 4, MIRIZOResource.GetString("Difficulty_Hard_ShortForm"), new Color(100, 0, 100), new Color(254, 160, 255));
				MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(191 + NewX, 143) * 4, MIRIZOResource.GetString("Difficulty_VeryHard_ShortForm"), new Color(100, 0, 100), new Color(254, 160, 255));

				drawRank(spriteBatch, MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Rank(DifficultyLevel.Easy, itemSelected, Game1.IsCoop), new Vector2(177 + NewX, 115) * 4);
				drawRank(spriteBatch, MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Rank(DifficultyLevel.Normal, itemSelected, Game1.IsCoop), new Vector2(177 + NewX, 127) * 4);
				drawRank(spriteBatch, MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Rank(DifficultyLevel.Hard, itemSelected, Game1.IsCoop), new Vector2(177 + NewX, 139) * 4);
				drawRank(spriteBatch, MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Rank(DifficultyLevel.VeryHard, itemSelected, Game1.IsCoop), new Vector2(177 + NewX, 151) * 4);

				if (isViewingScores)
				{
					drawScore(spriteBatch, MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Score(DifficultyLevel.Easy, itemSelected, Game1.IsCoop), new Vector2(210 + NewX, 107) * 4);
					drawScore(spriteBatch, MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Score(DifficultyLevel.Normal, itemSelected, Game1.IsCoop), new Vector2(210 + NewX, 119) * 4);
					drawScore(spriteBatch, MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Score(DifficultyLevel.Hard, itemSelected, Game1.IsCoop), new Vector2(210 + NewX, 131) * 4);
					drawScore(spriteBatch, MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Score(DifficultyLevel.VeryHard, itemSelected, Game1.IsCoop), new Vector2(210 + NewX, 143) * 4);
				}
				else
				{
					drawTime(spriteBatch, MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Time(DifficultyLevel.Easy, itemSelected, Game1.IsCoop), new Vector2(210 + NewX, 107) * 4);
					drawTime(spriteBatch, MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Time(DifficultyLevel.Normal, itemSelected, Game1.IsCoop), new Vector2(210 + NewX, 119) * 4);
					drawTime(spriteBatch, MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Time(DifficultyLevel.Hard, itemSelected, Game1.IsCoop), new Vector2(210 + NewX, 131) * 4);
					drawTime(spriteBatch, MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Time(DifficultyLevel.VeryHard, itemSelected, Game1.IsCoop), new Vector2(210 + NewX, 143) * 4);
				}
				#endregion
			}

			#region Draw Difficulty Selection Menu

			#region DSM background
			// Full-screen tint whose alpha follows the panel's open fraction, so it is invisible
			// while the panel is hidden.
			spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), new Color(23, 9, 30, (int)DifficultyMenuBlackAlpha));
			#endregion

			#region DSM title

			// Stretches a 6x22 slice 320 times across and 4 times down, making a bar 1920 pixels
			// wide centered at x 640.
			spriteBatch.Draw(
			MIRIZOGameStateEngine.MenuItemsTexture,
			new Vector2(160, 10) * 4,
			new Rectangle(326, 70, 6, 22),
			Color.White,
			0f,
			new Vector2(3, 11),
			new Vector2(320, 4),
			SpriteEffects.None,
			0);

			#endregion

			#region DSM image

			#region image box
			spriteBatch.Draw(
				Game1.Empty,
				new Rectangle((164 + NewX) * 4, 92, 480, 272),
				new Color(45, 21, 54));
			#endregion

			#region current game current item
			if (ItemSelected > 0)
			{
				// Preview tiles are 120x68 rows in the texture, picked by ItemSelected - 1, and
				// drawn at 4x scale as 480x272.
				spriteBatch.Draw(
				MIRIZOGameStateEngine.MenuItemsTexture,
				new Vector2(224 + NewX, 57) * 4,
				new Rectangle(392, (ItemSelected - 1) * 68, 120, 68),
				Color.White,
				0f,
				new Vector2(60, 34) * 1f,
				4f,
				SpriteEffects.None,
				0);
			}

			#endregion

			#region Static
			// A random 120x68 patch of static is stretched over the preview box. The black layer
			// drawn over it uses previewBlackAlpha, which dims the preview after a selection
			// change and then fades it.
			spriteBatch.Draw(
				staticTexture,
				new Rectangle((165 + NewX) * 4, 96, 472, 264),
				new Rectangle(staticX, staticY, 120, 68),
				new Color(255, 255, 255, (int)staticAlpha));

			spriteBatch.Draw(
				Game1.Empty,
				new Rectangle((165 + NewX) * 4, 96, 472, 264),
				null,
				new Color(0, 0, 0, (int)previewBlackAlpha));
			#endregion

			#region Record stuff
			if (ItemSelected > 0)
			{
				#region rival
				// Each cleared-flag array is indexed by level (0–6). Icons stack down a column at
				// x 286, 14 units apart.
				if (MIRIZOSaveGameEngine.CurrentData.RivalLevelsCleared[ItemSelected - 1] == true)
				{
					spriteBatch.Draw(
						MIRIZOGameStateEngine.MenuItemsTexture,
						new Vector2(286 + NewX, 32) * 4,
						new Rectangle(166, 224, 16, 16),
						Color.White,
						0f,
						new Vector2(8, 8),
						4f,
						SpriteEffects.None,
						0);
				}
				#endregion

				#region claw girl
				if (MIRIZOSaveGameEngine.CurrentData.ClawedGirlLevelsCleared[ItemSelected - 1] == true)
				{
					spriteBatch.Draw(
						MIRIZOGameStateEngine.MenuItemsTexture,
						new Vector2(286 + NewX, 46) * 4,
						new Rectangle(210, 228, 16, 16),
						Color.White,
						0f,
						new Vector2(8, 8),
						4f,
						SpriteEffects.None,
						0);
				}
				#endregion

				#region white girl
				if (MIRIZOSaveGameEngine.CurrentData.WhiteLevelsCleared[ItemSelected - 1] == true)
				{
					spriteBatch.Draw(
						MIRIZOGameStateEngine.MenuItemsTexture,
						new Vector2(286 + NewX, 60) * 4,
						new Rectangle(226, 228, 16, 16),
						Color.White,
						0f,
						new Vector2(8, 8),
						4f,
						SpriteEffects.None,
						0);
				}
				#endregion

				#region valentine
				if (MIRIZOSaveGameEngine.CurrentData.ValentineLevelsCleared[ItemSelected - 1] == true)
				{
					spriteBatch.Draw(
						MIRIZOGameStateEngine.MenuItemsTexture,
						new Vector2(286 + NewX, 74) * 4,
						new Rectangle(242, 228, 16, 16),
						Color.White,
						0f,
						new Vector2(8, 8),
						4f,
						SpriteEffects.None,
						0);
				}
				#endregion

				#region plucky girl
				if (MIRIZOSaveGameEngine.CurrentData.PluckyLevelsCleared[ItemSelected - 1] == true)
				{
					spriteBatch.Draw(
						MIRIZOGameStateEngine.MenuItemsTexture,
						new Vector2(286 + NewX, 88) * 4,
						new Rectangle(248, 300, 16, 16),
						Color.White,
						0f,
						new Vector2(8, 8),
						4f,
						SpriteEffects.None,
						0);
				}
				#endregion
			}
			#endregion

			#endregion

			#region DSM stuff

			#region background

			// The panel's background slice is stretched to 1920x352 pixels and centered on
			// difficultyMenuY, so it slides with the panel.
			spriteBatch.Draw(
				MIRIZOGameStateEngine.MenuItemsTexture,
				new Vector2(640, difficultyMenuY),
				new Rectangle(320, 0, 6, 88),
				Color.White,
				0f,
				new Vector2(3f, 44f),
				new Vector2(320, 4),
				SpriteEffects.None,
				0);
			#endregion

			#region title image
			// Drawn 100 pixels above the panel center. Its alpha follows the open fraction, so the
			// title fades in while the panel rises.
			spriteBatch.Draw(
				MIRIZOGameStateEngine.MenuTitlesTexture,
				new Vector2(640, difficultyMenuY) + new Vector2(0,-25) * 4,
				new Rectangle(0, 382, 254, 22),
				new Color(255, 255, 255, (int)DifficultyMenuBlackAlpha),
				0f,
				new Vector2(127, 11) * 1f,
				4f,
				SpriteEffects.None,
				0);
			#endregion

			#region difficulty levels
			// The four buttons sit 384 and 128 pixels either side of x 640. The mouse thresholds
			// in mainUpdate split the spaces between them.
			drawDifficulty(spriteBatch, new Vector2(640, difficultyMenuY) + new Vector2(-96, -4) * 4, MIRIZODifficultyEngine.GetFriendlyName(DifficultyLevel.Easy), selectedDifficulty == DifficultyLevel.Easy);
			drawDifficulty(spriteBatch, new Vector2(640, difficultyMenuY) + new Vector2(-32, -4) * 4, MIRIZODifficultyEngine.GetFriendlyName(DifficultyLevel.Normal), selectedDifficulty == DifficultyLevel.Normal);
			drawDifficulty(spriteBatch, new Vector2(640, difficultyMenuY) + new Vector2(32, -4) * 4, MIRIZODifficultyEngine.GetFriendlyName(DifficultyLevel.Hard), selectedDifficulty == DifficultyLevel.Hard);
			drawDifficulty(spriteBatch, new Vector2(640, difficultyMenuY) + new Vector2(96, -4) * 4, MIRIZODifficultyEngine.GetFriendlyName(DifficultyLevel.VeryHard), selectedDifficulty == DifficultyLevel.VeryHard);

			#endregion
			#endregion

			#region DSM stuff after the fact (ones that aren't a part of the menu's move thing)

			// Y < 560 is just inside the 561.2 limit used for input, so the label and tooltip
			// appear at about the time the options accept input.
			if (difficultyMenuY < 560 && isSelectingDifficulty)
			{
				string labelText = string.Empty;
				// Index 0 or anything outside 1–7 leaves the label empty.
				switch (ItemSelected)
				{
					case 1://City
					{
						labelText = MIRIZOResource.GetString("StoryLevel_1_Label");
						break;
					}
					case 2://Hwy
					{
						labelText = MIRIZOResource.GetString("StoryLevel_2_Label");
						break;
					}
					case 3://Airship
					{
						labelText = MIRIZOResource.GetString("StoryLevel_3_Label");
						break;
					}
					case 4://Launch
					{
						labelText = MIRIZOResource.GetString("StoryLevel_4_Label");
						break;
					}
					case 5://Space
					{
						labelText = MIRIZOResource.GetString("StoryLevel_5_Label");
						break;
					}
					case 6://Arena
					{
						labelText = MIRIZOResource.GetString("StoryLevel_6_Label");
						break;
					}
					case 7://Final
					{
						labelText = MIRIZOResource.GetString("StoryLevel_7_Label");
						break;
					}
				}
				MIRIZOMenuItem.DrawTextWithBorderCentered(
					spriteBatch,
					new Vector2(82 + NewX, 56) * 4,
					labelText,
					MIRIZOMenuItem.MenuTextBG_Unselected, MIRIZOMenuItem.MenuTextFG_Unselected);

				if (MIRIZOSaveGameEngine.CurrentData.ShowToolTips)
				{
					string shortFriendlyName = MIRIZODifficultyEngine.GetFriendlyName(selectedDifficulty);
					// Only Hard gets an extra resource string added to its name.
					if (selectedDifficulty == DifficultyLevel.Hard)
					{
						shortFriendlyName += MIRIZOResource.GetString("Difficulty_Hard_PreDesc");
					}
					string description = string.Empty;
					switch (selectedDifficulty)
					{
						case DifficultyLevel.Easy:
							{
								description = MIRIZOResource.GetString("Difficulty_Easy_Desc");
								break;
							}
						case DifficultyLevel.Normal:
							{
								description = MIRIZOResource.GetString("Difficulty_Normal_Desc");
								break;
							}
						case DifficultyLevel.Hard:
							{
								description = MIRIZOResource.GetString("Difficulty_Hard_Desc");
								break;
							}
						case DifficultyLevel.VeryHard:
							{
								description = MIRIZOResource.GetString("Difficulty_VeryHard_Desc");
								break;
							}
					}

					MIRIZOMenuItem.DrawToolTip(spriteBatch, shortFriendlyName, description);
				}
			}

			#endregion

			#endregion

			// Drawn last so the OK/Back prompts sit above the panel.
			MIRIZOGameState.DrawOkayAndBack(spriteBatch, true);

			spriteBatch.End();
		}

		/// <summary>
		/// Builds a button from two 30x10 halves around center: origin (30,5) puts the first half's
		/// right edge at center, and origin (2,5) extends the second to the right. Each half is
		/// 120x40 pixels at scale 4. Highlighting reads tiles 32 pixels lower in the texture,
		/// switches to the selected text colors, and the label sits 8 pixels above center.
		/// </summary>
		private void drawDifficulty(SpriteBatch spriteBatch, Vector2 center, string text, bool isHighlighted)
		{
			int yOffset = 0;
			if (isHighlighted)
			{
				yOffset = 32;
			}

			#region rest
			spriteBatch.Draw(
				MIRIZOGameStateEngine.MenuItemsTexture,
				center,
				new Rectangle(1, 235 + yOffset, 30, 10),
				Color.White,
				0f,
				new Vector2(30, 5) * 1f,
				4f,
				SpriteEffects.None,
				0);
			#endregion

			#region left
			spriteBatch.Draw(
				MIRIZOGameStateEngine.MenuItemsTexture,
				center,
				new Rectangle(47, 235 + yOffset, 30, 10),
				Color.White,
				0f,
				new Vector2(2, 5) * 1f,
				4f,
				SpriteEffects.None,
				0);
			#endregion

			Color bg = MIRIZOMenuItem.MenuTextBG_Unselected;
			Color fg = MIRIZOMenuItem.MenuTextFG_Unselected;
			if (isHighlighted)
			{
				bg = MIRIZOMenuItem.MenuTextBG_Selected;
				fg = MIRIZOMenuItem.MenuTextFG_Selected;
			}
			MIRIZOMenuItem.DrawTextWithBorderCentered(
			spriteBatch,
			center - new Vector2(0, 8),
			text,
			bg,
			fg);
		}
	}
}
