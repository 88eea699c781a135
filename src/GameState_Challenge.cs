/*
 * Challenge-mode setup menu: a singleton game state where the player picks a difficulty, up to
 * three bosses and an arena, then launches a challenge level. loadContent builds seven menu items
 * in a fixed order: difficulty, boss A, boss B, boss C, arena, begin, back. moveLeft, pressedOK
 * and mainDraw all switch on those indices, so the order must stay the same in all four places.
 * MaxBossType and MaxArenaType cap the boss and arena choices by the save data's MaxClearedLevel.
 * Mouse input in mainUpdate and the overridden move and press hooks both go through ItemSelected
 * and pressedOK, and beginChallengeMode passes the chosen bosses and an arena-specific level type
 * to GameState_Playing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Bleed_II
{
	public class GameState_Challenge : MIRIZOGameState
	{
		
		#region Singleton
		
		/// <summary>
		/// Created on the first GetInstance call, then reused, so the selections below survive
		/// leaving and re-entering this menu.
		/// </summary>
		private static GameState_Challenge instance;
		
		/// <summary>
		/// Private so that GetInstance is the only way to obtain the state.
		/// </summary>
		private GameState_Challenge()
		{
		}
		
		public static GameState_Challenge GetInstance()
		{
			if (instance == null)
			{
				instance = new GameState_Challenge();
			}
			
			return instance;
		}
		
		#endregion
		
		#region private Fields
		
		/// <summary>
		/// Index into menuItemList. ItemSelected keeps it in 0..MaxMenuItems, which is 0..6 once
		/// loadContent has run.
		/// </summary>
		private int itemSelected = 0;
		private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();
		/// <summary>
		/// The three boss slots start at None. beginChallengeMode refuses to start while all three
		/// are still None or EndOf.
		/// </summary>
		private ChallengeBossType bossTypeA = ChallengeBossType.None;
		private ChallengeBossType bossTypeB = ChallengeBossType.None;
		private ChallengeBossType bossTypeC = ChallengeBossType.None;
		/// <summary>
		/// Not initialised here, so it starts at the enum's default value until the player steps
		/// it.
		/// </summary>
		private ChallengeArenaType arenaType;
		
		#endregion
		
		#region private Properties

		/// <summary>
		/// Highest boss the cycling code will offer, from the cleared-level count in the save. For
		/// example, MaxClearedLevel 3 gives RoboBunny, 0 or below gives BlastJumper, and 6 or more
		/// gives Random.
		/// </summary>
		public static ChallengeBossType MaxBossType
		{
			get
			{
				int maxLevel = MIRIZOSaveGameEngine.CurrentData.MaxClearedLevel;
				
				if (maxLevel <= 0)
				{
					return ChallengeBossType.BlastJumper;
				}
				
				switch (maxLevel)
				{
					case 1: return ChallengeBossType.KittyChopper;
					case 2: return ChallengeBossType.Ninja;
					case 3: return ChallengeBossType.RoboBunny;
					case 4: return ChallengeBossType.AntiBattalion;
					case 5: return ChallengeBossType.Valentine3;
				}

				return ChallengeBossType.Random;
			}
		}
		
		/// <summary>
		/// Arena counterpart of MaxBossType. Cleared level 0 or below gives City, 2 gives Lava, and
		/// 6 or more gives Security.
		/// </summary>
		private ChallengeArenaType MaxArenaType
		{
			get
			{
				int maxLevel = MIRIZOSaveGameEngine.CurrentData.MaxClearedLevel;
				
				if (maxLevel <= 0)
				{
					return ChallengeArenaType.City;
				}
				
				switch (maxLevel)
				{
					case 1: return ChallengeArenaType.Highway;
					case 2: return ChallengeArenaType.Lava;
					case 3: return ChallengeArenaType.Launch;
					case 4: return ChallengeArenaType.Space;
					case 5: return ChallengeArenaType.Stadium;
				}
				
				return ChallengeArenaType.Security;
			}
		}
		
		/// <summary>
		/// Looks up the localized label for a boss. None, EndOf and any value not listed fall
		/// through to the "Boss_None_Label" string.
		/// </summary>
		private string getFriendlyName(ChallengeBossType bossType)
		{
			switch (bossType)
			{
				case ChallengeBossType.BlastJumper: return MIRIZOResource.GetString("Boss_BlastJumper_Label");
				case ChallengeBossType.KittyChopper: return MIRIZOResource.GetString("Boss_KittyChopper_Label");
				case ChallengeBossType.RedSprite: return MIRIZOResource.GetString("Boss_RedSprite_Label");
				case ChallengeBossType.Ninja: return MIRIZOResource.GetString("Boss_Ninja_Label");
				case ChallengeBossType.ChaffSpammer: return MIRIZOResource.GetString("Boss_ChaffSpammer_Label");
				case ChallengeBossType.RoboGuppy: return MIRIZOResource.GetString("Boss_RoboGuppy_Label");
				case ChallengeBossType.RoboWorms: return MIRIZOResource.GetString("Boss_RoboWorms_Label");
				case ChallengeBossType.RoboWhite: return MIRIZOResource.GetString("Boss_RoboWhite_Label");
				case ChallengeBossType.RoboBunny: return MIRIZOResource.GetString("Boss_RoboBunny_Label");
				case ChallengeBossType.AntiBattalion: return MIRIZOResource.GetString("Boss_AntiBattalion_Label");
				case ChallengeBossType.Valentine1: return MIRIZOResource.GetString("Boss_ValentineA_Label");
				case ChallengeBossType.Valentine2: return MIRIZOResource.GetString("Boss_ValentineB_Label");
				case ChallengeBossType.Valentine3: return MIRIZOResource.GetString("Boss_ValentineC_Label");
				case ChallengeBossType.MantisCore: return MIRIZOResource.GetString("Boss_MantisCore_Label");
				case ChallengeBossType.WhaleCore: return MIRIZOResource.GetString("Boss_WhaleCore_Label");
				case ChallengeBossType.Rival: return MIRIZOResource.GetString("Boss_Rival_Label");
				case ChallengeBossType.Random: return MIRIZOResource.GetString("Boss_Random_Label");
				
				default:
					return MIRIZOResource.GetString("Boss_None_Label");
			}
		}
		
		/// <summary>
		/// Virtual has no case of its own and is covered by the default branch along with any other
		/// unlisted value.
		/// </summary>
		private string getFriendlyName(ChallengeArenaType arenaType)
		{
			switch (arenaType)
			{
				case ChallengeArenaType.City: return MIRIZOResource.GetString("Challenge_City_Label");
				case ChallengeArenaType.Security: return MIRIZOResource.GetString("Challenge_Security_Label");
				case ChallengeArenaType.Highway: return MIRIZOResource.GetString("Challenge_Highway_Label");
				case ChallengeArenaType.Launch: return MIRIZOResource.GetString("Challenge_Launch_Label");
				case ChallengeArenaType.Space: return MIRIZOResource.GetString("Challenge_Space_Label");
				case ChallengeArenaType.Stadium: return MIRIZOResource.GetString("Challenge_Stadium_Label");
				case ChallengeArenaType.Lava: return MIRIZOResource.GetString("Challenge_Lava_Label");
				default:
					return MIRIZOResource.GetString("Challenge_Virtual_Label");
			}
		}
		
		private int MaxMenuItems
		{
			// Returns the highest valid index, not the count: seven items give 6, and an empty or
			// null list gives 0.
			get { return (menuItemList == null || menuItemList.Count <= 0 ? 0 : menuItemList.Count - 1); }
		}
		
		// Navigation -----------------------------------------------------------------
		
		public int ItemSelected
		{
			get { return itemSelected; }
			
			// The sound is checked against the value before clamping. So moving up from item 0
			// (value -1) still plays "Menu Move" even though the selection stays at 0.
			set
			{
				if (itemSelected != value)
				{
					MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
				}
				
				itemSelected = value;
				
				// Clamps rather than wraps, so up and down navigation stops at the first and last
				// items.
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
		
		#endregion
		
		#region Load / Initialize
		
		protected override void loadContent()
		{
			// X of the label column in layout units. Every position is multiplied by 4f to reach
			// screen space, and the console build pulls the labels in to 130.
			int descWidth = 145;
			
			if (Game1.IsConsoleVersion)
			{
				descWidth = 130;
			}
			
			// Cleared first so a repeated load does not append a second set of items and shift
			// every index.
			menuItemList.Clear();
			
			// Insertion order sets each item's index (0 difficulty to 6 back), which the switch
			// statements below depend on.
			menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Difficulty_Label"), new Vector2(descWidth, 56) * 4f, false));
			menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Challenge_BossA_Label"), new Vector2(descWidth, 56 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS) * 4f, false));
			menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Challenge_BossB_Label"), new Vector2(descWidth, 56 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 2)) * 4f, false));
			menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Challenge_BossC_Label"), new Vector2(descWidth, 56 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 3)) * 4f, false));
			menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Challenge_Arena_Label"), new Vector2(descWidth, 56 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 4)) * 4f, false));
			// Begin and Back sit at spacing multiples 6 and 7, leaving a one-row gap under the
			// arena row at 4.
			menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Begin_Label"), new Vector2(160, 56 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 6)) * 4f, true));
			menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"), new Vector2(160, 56 + (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 7)) * 4f, true));
			
			base.loadContent();
		}
		
		public override void Reset()
		{
			// Goes through the property so the value is clamped, then re-initialises every item.
			ItemSelected = 0;
			
			foreach (MIRIZOMenuItem menuItem in menuItemList)
			{
				menuItem.Initialize();
			}

			base.Reset();
		}
		
		#endregion
		
		#region Draw / Update
		
		protected override void backgroundUpdate(GameTime gameTime)
		{
			// Advances the shared menu background used by other menu states.
			MIRIZOGameState.GameStateBackground.Update(gameTime);
			
			base.backgroundUpdate(gameTime);
		}
		
		protected override void mainUpdate(GameTime gameTime)
		{
			// Set every frame, so GameState_Playing sees Challenge mode before beginChallengeMode
			// runs.
			GameState_Playing.GameMode = GameMode.Challenge;
			
			for (int i = 0; i < menuItemList.Count; i++)
			{
				menuItemList[i].Update();
			}
			
			// Only reacts to the mouse inside two screen-space bands, both with X in 320–960: Y
			// 200–472 and Y 536–664. Anywhere else, the cursor neither changes the selection nor
			// fires a left click.
			if (Game1.CursorPosition_ScreenSpace.X > 320 && Game1.CursorPosition_ScreenSpace.X < 960 &&
				((Game1.CursorPosition_ScreenSpace.Y > 200 && Game1.CursorPosition_ScreenSpace.Y < 472) ||
				(Game1.CursorPosition_ScreenSpace.Y > 536 && Game1.CursorPosition_ScreenSpace.Y < 664)))
			{
				for (int i = 0; i < menuItemList.Count; i++)
				{
					// If bounds overlap, the later item wins because the loop does not break.
					if (menuItemList[i].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
					{
						ItemSelected = i;
					}
				}
				
				// Acts only on the frame the button goes down and not during a state transition.
				// The click applies to the current selection even if the cursor is in a band but
				// not over an item.
				if (Game1.MouseState.LeftButton == ButtonState.Pressed &&
					Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && 
					!MIRIZOGameStateEngine.InTransition)
				{
					pressedOK();
				}
			}

			// Runs after each item's Update, so the selected row is highlighted again every frame.
			menuItemList[ItemSelected].IsHighlighted = true;

			// Right click cancels from anywhere on screen, unlike left click, which is limited to
			// the bands.
			if (Game1.MouseState.RightButton == ButtonState.Pressed &&
				Game1.PreviousMouseState.RightButton != ButtonState.Pressed &&
				!MIRIZOGameStateEngine.InTransition)
			{
				pressedCancel();
			}
			
			base.mainUpdate(gameTime);
		}
		
		protected override void pressedCancel()
		{
			MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
			// Returns to the main play menu. This duplicates the Back row's handling in pressedOK.
			MIRIZOGameStateEngine.ChangeGameState(GameState_MainPlay.GetInstance());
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
			// Only rows 0–4 have values to step. On Begin or Back, left plays no sound and no case
			// below matches.
			if (ItemSelected <= 4)
			{
				MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
			}
			
			switch (ItemSelected)
			{
                case 0: // Difficulty
                    // Cycles difficulty downward: VeryHard→Hard→Normal→Easy, then back to
                    // VeryHard. Any value not listed takes the last branch.
                    if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.VeryHard)
                    {
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Hard;
                    }
                    else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Hard)
                    {
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Normal;
                    }
                    else if (MIRIZODifficultyEngine.CurrentDifficulty == DifficultyLevel.Normal)
                    {
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Easy;
                    }
                    else // Easy
                    {
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.VeryHard;
                    }
					break;
				case 1:
					// Steps the boss back one enum value. When the result would drop below zero,
					// it wraps to the unlocked cap from MaxBossType instead.
					bossTypeA = (bossTypeA - 1 < 0 ? MaxBossType : bossTypeA - 1);
					break;
				case 2:
					bossTypeB = (bossTypeB - 1 < 0 ? MaxBossType : bossTypeB - 1);
					break;
				case 3:
					bossTypeC = (bossTypeC - 1 < 0 ? MaxBossType : bossTypeC - 1);
					break;
				case 4:
					// Same backward wrap for the arena, capped by MaxArenaType.
					arenaType = (arenaType - 1 < 0 ? MaxArenaType : arenaType - 1);
					break;
			}
			
			base.moveLeft();
		}
		
		protected override void moveRight()
		{
			// Right reuses pressedOK so it steps values forward. It is limited to rows 0–4 so that
			// it can never trigger Begin or Back, and unlike the other moves it does not call the
			// base method.
			if (ItemSelected <= 4)
			{
				pressedOK();
			}
		}
		
		protected override void pressedOK()
		{
			// Sound depends on the row: rows 0–4 play "Menu Move", row 5 plays "Menu OK", and row
			// 6 plays "Menu Back" inside its case.
			if (ItemSelected <= 4)
			{
				MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
			}
			else if (ItemSelected < 6)
			{
				MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
			}
			
			switch (ItemSelected)
			{
                case 0: // Difficulty
                    // Cycles difficulty upward, the reverse of moveLeft:
                    // Easy→Normal→Hard→VeryHard, then back to Easy.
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
                    else // VeryHard
                    {
                        MIRIZODifficultyEngine.CurrentDifficulty = DifficultyLevel.Easy;
                    }

                    break;
				case 1:
					// Steps forward and wraps to None once past the unlocked cap or EndOf. With
					// MaxClearedLevel 1 the cap is KittyChopper, so stepping from KittyChopper
					// gives None. This relies on the enum's declared order.
					bossTypeA = (bossTypeA + 1 >= ChallengeBossType.EndOf || bossTypeA + 1 > MaxBossType ? ChallengeBossType.None : bossTypeA + 1);
					break;
				case 2:
					bossTypeB = (bossTypeB + 1 >= ChallengeBossType.EndOf || bossTypeB + 1 > MaxBossType ? ChallengeBossType.None : bossTypeB + 1);
					break;
				case 3:
					bossTypeC = (bossTypeC + 1 >= ChallengeBossType.EndOf || bossTypeC + 1 > MaxBossType ? ChallengeBossType.None : bossTypeC + 1);
					break;
				case 4:
					// The arena wraps to Virtual rather than to the enum's lowest value when it
					// passes the cap or EndOf.
					arenaType = (arenaType + 1 >= ChallengeArenaType.EndOf || arenaType + 1 > MaxArenaType ? ChallengeArenaType.Virtual : arenaType + 1);
					break;
				case 5: // Begin Challenge Mode
					// The "Menu OK" sound has already played, even if beginChallengeMode then
					// declines to start.
					beginChallengeMode();
					break;
				case 6:
					MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
					MIRIZOGameStateEngine.ChangeGameState(GameState_MainPlay.GetInstance());
					break;
			}
		}
		
		private void beginChallengeMode()
		{
			// A challenge needs at least one boss slot set. If all three are None or EndOf, the
			// method returns without any further feedback.
			if ((bossTypeA == ChallengeBossType.None || bossTypeA == ChallengeBossType.EndOf) &&
				(bossTypeB == ChallengeBossType.None || bossTypeB == ChallengeBossType.EndOf) &&
				(bossTypeC == ChallengeBossType.None || bossTypeC == ChallengeBossType.EndOf))
			{
				return;
			}
			
			MIRIZOAudioEngine.PlayMusic(null);
			
			// Built once and shared by whichever arena branch runs below.
			MIRIZOTransition transition = Transition_Fade.GetInstance(null, 8);
			// Each arena value selects a different level type for the same call. An arena value
			// not listed starts nothing, even though the music has already been cleared.
			switch (arenaType)
			{
				case ChallengeArenaType.Virtual:
					GameState_Playing.GetInstance().BeginChallengeMode<Level_Challenge_0_virtual>(bossTypeA, bossTypeB, bossTypeC, transition);
					break;
				case ChallengeArenaType.City:
					GameState_Playing.GetInstance().BeginChallengeMode<Level_Challenge_1_city>(bossTypeA, bossTypeB, bossTypeC, transition);
					break;
				case ChallengeArenaType.Highway:
					GameState_Playing.GetInstance().BeginChallengeMode<Level_Challenge_2_highway>(bossTypeA, bossTypeB, bossTypeC, transition);
					break;
				case ChallengeArenaType.Lava:
					GameState_Playing.GetInstance().BeginChallengeMode<Level_Challenge_3_lava>(bossTypeA, bossTypeB, bossTypeC, transition);
					break;
				case ChallengeArenaType.Launch:
					GameState_Playing.GetInstance().BeginChallengeMode<Level_Challenge_4_launch>(bossTypeA, bossTypeB, bossTypeC, transition);
					break;
				case ChallengeArenaType.Space:
					GameState_Playing.GetInstance().BeginChallengeMode<Level_Challenge_5_space>(bossTypeA, bossTypeB, bossTypeC, transition);
					break;
				case ChallengeArenaType.Stadium:
					GameState_Playing.GetInstance().BeginChallengeMode<Level_Challenge_6_stadium>(bossTypeA, bossTypeB, bossTypeC, transition);
					break;
				case ChallengeArenaType.Security:
					GameState_Playing.GetInstance().BeginChallengeMode<Level_Challenge_7_security>(bossTypeA, bossTypeB, bossTypeC, transition);
					break;
			}
		}
		
		protected override void mainDraw(SpriteBatch spriteBatch)
		{
			// Point clamp sampling with the resolution helper's matrix, so the 4x-scaled
			// coordinates below are mapped to the actual output size.
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied,
			                  SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone,
			                  null, ResolutionHelper.getTransformationMatrix());
			
			MIRIZOGameState.GameStateBackground.Draw(spriteBatch);
			
			// Draws the page title from the 231×32 region of the shared titles texture. The origin
			// (115,16) is roughly its centre, so the title is centred on X 161 before the 4x
			// scale.
			spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, new Vector2(161, 29) * 4f,
			                 new Rectangle(0, 246, 231, 32),
			                 Color.White, 0f, new Vector2(115, 16), 4f, SpriteEffects.None, 0);
			
			foreach (MIRIZOMenuItem menuItem in menuItemList)
			{
				menuItem.Draw(spriteBatch);
			}
			
			// X of the value column. The console build shifts it right to 210 while moving the
			// labels left.
			int xPos = 201;

			if (Game1.IsConsoleVersion)
			{
				xPos = 210;
			}

			// Rows at Y 56, 70, 84, 98 and 112 line up with items 0–4. Each takes that item's
			// highlight so the active value shows as selected.
			MIRIZOMenuItem.DrawSmallTextSelector(spriteBatch, new Vector2(xPos, 56) * 4f, menuItemList[0].IsHighlighted, MIRIZODifficultyEngine.GetFriendlyName(MIRIZODifficultyEngine.CurrentDifficulty));
			MIRIZOMenuItem.DrawSmallTextSelector(spriteBatch, new Vector2(xPos, 70) * 4f, menuItemList[1].IsHighlighted, getFriendlyName(bossTypeA));
			MIRIZOMenuItem.DrawSmallTextSelector(spriteBatch, new Vector2(xPos, 84) * 4f, menuItemList[2].IsHighlighted, getFriendlyName(bossTypeB));
			MIRIZOMenuItem.DrawSmallTextSelector(spriteBatch, new Vector2(xPos, 98) * 4f, menuItemList[3].IsHighlighted, getFriendlyName(bossTypeC));
			MIRIZOMenuItem.DrawSmallTextSelector(spriteBatch, new Vector2(xPos, 112) * 4f, menuItemList[4].IsHighlighted, getFriendlyName(arenaType));

			// Draws the shared OK/Back prompts.
			MIRIZOGameState.DrawOkayAndBack(spriteBatch, true);
			
			spriteBatch.End();
		}
		
		#endregion

    }
}
