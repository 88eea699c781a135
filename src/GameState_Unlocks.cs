/*
 * Shows the player what they have just unlocked by comparing a snapshot of earlier save data
 * against the current save data, then saves and returns to the main menu. SetPreviousData stores
 * the snapshot, and Reset turns the difference into one list per category plus a mutators flag.
 * mainUpdate then steps a per-frame state machine: Intro, Characters, Weapons, Abilities,
 * Mutators, Outro, Done, passing over any category with nothing new. pressedOK releases a section
 * that is holding on screen, and mainDraw renders the title and the current section from the same
 * shared state.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
	/// <summary>
	/// Lists, flags and cinematic state are static, while the two slide offsets are instance
	/// fields; both effectively belong to the one instance that GetInstance hands out.
	/// </summary>
	public class GameState_Unlocks : MIRIZOGameState
	{
		#region Variables
		//List of things this player JUST unlocked
		static SaveGameData previousData = MIRIZOSaveGameEngine.GenerateNewSaveData();
		/// <summary>
		/// Filled in enum declaration order by checkForUnlocks, and that order is the left-to-right
		/// order of the icons on screen.
		/// </summary>
		static List<UnlockCharacter> unlockListChar = new List<UnlockCharacter>();
		static List<UnlockWeapon> unlockListWeap = new List<UnlockWeapon>();
		static List<UnlockAbility> unlockListAbility = new List<UnlockAbility>();
		static bool unlockMutators = false;
		
		//Cinema
		static int cinePhase = 0;
		/// <summary>
		/// Has three roles depending on phase: a millisecond accumulator for holds, a
		/// play-sound-once flag (0 means not yet played), and the current slide speed during
		/// slide-outs.
		/// </summary>
		static float cineTimer = 0f;
		/// <summary>
		/// Backing field; writing it directly, as the empty-Intro path does, skips the phase and
		/// timer reset that the CineState setter performs.
		/// </summary>
		static UnlockState cineState = UnlockState.Intro;
		
		/// <summary>
		/// Title centre X in the 1280-wide screen space, starting one full screen width off the
		/// left edge.
		/// </summary>
		float unlockTitleX = -1280f;
		/// <summary>
		/// Added to icon positions but subtracted from text positions, so at -1280 icons sit off
		/// the left edge and text off the right, and both meet at 0.
		/// </summary>
		float unlockIconsOffsetX = -1280f;
		#endregion
		
		#region Enums
		enum UnlockAbility
		{
			Kick,
			Teleport,
			EnergyBlast
		}
		
		enum UnlockCharacter
		{
			Rival,
			ClawedGirl,
			White,
			Valentine,
			Plucky
		}
		
		/// <summary>
		/// Declaration order is the display order, but each transition is written out explicitly in
		/// mainUpdate rather than computed from these values.
		/// </summary>
		enum UnlockState
		{
			Intro,
			Characters,
			Weapons,
			Abilities,
			Mutators,
			Outro,
			Done
		}
		
		enum UnlockWeapon
		{
			RocketLauncher,
			LaserRifle,
			Chainsaw,
			White
		}
		#endregion
		
		#region Singleton Stuff
		private static GameState_Unlocks instance;
		/// <summary>
		/// Private, so GetInstance is the only way to obtain the state.
		/// </summary>
		private GameState_Unlocks()
		{
			musicTrack = null;
		}
		public static GameState_Unlocks GetInstance()
		{
			if (instance == null)
			{
				instance = new GameState_Unlocks();
			}
			return instance;
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// Assigning a different state zeroes phase and timer; assigning the current state again
		/// leaves them unchanged.
		/// </summary>
		static UnlockState CineState
		{
			set
			{
				if (cineState != value)
				{
					//Reset cinematic phase on change of state
					cinePhase = 0;
					cineTimer = 0f;
				}
				cineState = value;
			}
			get
			{
				return cineState;
			}
		}
		#endregion
		
		#region Functions
		/// <summary>
		/// Starts from freshly generated data and merges the given data into it, rather than
		/// keeping the passed object as the snapshot.
		/// </summary>
		public static void SetPreviousData(SaveGameData data)
		{
			previousData = MIRIZOSaveGameEngine.GenerateNewSaveData();
			previousData.MergeWith(data);
		}
		
		/// <summary>
		/// An item counts as new only when its flag is false in the snapshot and true in the
		/// current data; items already owned or still locked are left out. Each list is cleared
		/// first, so calling Reset again never duplicates entries.
		/// </summary>
		private static void checkForUnlocks()
		{
			//Check for Characters
			unlockListChar.Clear();
			
			if (!previousData.UnlockedCharacter_Rival && MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_Rival)
			{
				unlockListChar.Add(UnlockCharacter.Rival);
			}
			
			if (!previousData.UnlockedCharacter_ClawedGirl && MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_ClawedGirl)
			{
				unlockListChar.Add(UnlockCharacter.ClawedGirl);
			}
			
			if (!previousData.UnlockedCharacter_White && MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_White)
			{
				unlockListChar.Add(UnlockCharacter.White);
			}
			
			if (!previousData.UnlockedCharacter_Valentine && MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_Valentine)
			{
				unlockListChar.Add(UnlockCharacter.Valentine);
			}
			
			if (!previousData.UnlockedCharacter_Plucky && MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_Plucky)
			{
				unlockListChar.Add(UnlockCharacter.Plucky);
			}
			
			
			//Check for Weapons
			unlockListWeap.Clear();
			
			if (!previousData.UnlockedWeapon_RocketLauncher && MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_RocketLauncher)
			{
				unlockListWeap.Add(UnlockWeapon.RocketLauncher);
			}
			
			if (!previousData.UnlockedWeapon_LaserRifle && MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_LaserRifle)
			{
				unlockListWeap.Add(UnlockWeapon.LaserRifle);
			}
			
			if (!previousData.UnlockedWeapon_Chainsaw && MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_Chainsaw)
			{
				unlockListWeap.Add(UnlockWeapon.Chainsaw);
			}
			
			if (!previousData.UnlockedWeapon_White && MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_White)
			{
				unlockListWeap.Add(UnlockWeapon.White);
			}
			
			
			//Check for Abilities
			unlockListAbility.Clear();
			
			if (!previousData.UnlockedDash_Kick && MIRIZOSaveGameEngine.CurrentData.UnlockedDash_Kick)
			{
				unlockListAbility.Add(UnlockAbility.Kick);
			}
			
			if (!previousData.UnlockedDash_Teleport && MIRIZOSaveGameEngine.CurrentData.UnlockedDash_Teleport)
			{
				unlockListAbility.Add(UnlockAbility.Teleport);
			}
			
			if (!previousData.UnlockedDash_Blast && MIRIZOSaveGameEngine.CurrentData.UnlockedDash_Blast)
			{
				unlockListAbility.Add(UnlockAbility.EnergyBlast);
			}
			
			
			//Check for "Extras"
			unlockMutators = false;
			
			if (!previousData.UnlockedMutators && MIRIZOSaveGameEngine.CurrentData.UnlockedMutators)
			{
				unlockMutators = true;
			}
		}
		#endregion
		
		#region Overrides
		/// <summary>
		/// If the state is already Intro the setter resets nothing, so phase and timer are zeroed
		/// explicitly on the next lines. Unlocks are recomputed before base.Reset runs.
		/// </summary>
		public override void Reset()
		{
			CineState = UnlockState.Intro;
			cinePhase = 0;
			cineTimer = 0f;
			
			unlockTitleX = -1280f;
			unlockIconsOffsetX = -1280f;
			
			checkForUnlocks();
			
			base.Reset();
		}
		
		/// <summary>
		/// Each frame moves the cinematic forward by at most one step; every transition takes
		/// effect on the following frame.
		/// </summary>
		protected override void mainUpdate(GameTime gameTime)
		{
			switch (CineState)
			{
				#region Intro
				case UnlockState.Intro:
				{
					// With nothing to show, jumps straight to Done; the timer is still 0 from
					// Reset, so Done will save once.
					if (unlockListChar.Count <= 0 &&
						unlockListWeap.Count <= 0 &&
						unlockListAbility.Count <= 0 &&
						!unlockMutators)
					{
						//Nothing to show
						cineState = UnlockState.Done;
						break;
					}
					int maxSpeed = 160;
					int centerX = 1280 / 2;
					
					//Slide the title into view
					unlockTitleX += MathHelper.Clamp(MathHelper.Lerp(unlockTitleX, centerX, 0.25f) - unlockTitleX, -maxSpeed, maxSpeed);
					unlockIconsOffsetX = -1280f;
					
					//Once it's there, move on to the next phase
					if (cinePhase == 0)
					{
						// Phase 0 plays the sound once, phase 1 waits until the title is within 4
						// px of centre (the ease never lands exactly), and phase 2 holds 400 ms.
						MIRIZOAudioEngine.PlaySoundWithoutEffects("Enter Bullet Time");
						cinePhase++;
						cineTimer = 0f;
					}
					else if (cinePhase == 1)
					{
						if (Math.Abs(unlockTitleX - centerX) <= 4f)
						{
							cinePhase++;
							cineTimer = 0f;
						}
					}
					else
					{
						// ElapsedGameTime.Milliseconds is the whole-millisecond component of the
						// frame time, added as an int.
						cineTimer += gameTime.ElapsedGameTime.Milliseconds;
						if (cineTimer >= 0400f)
						{
							// Snaps exactly to centre, so the Outro slide starts from 640.
							unlockTitleX = centerX;
							CineState = UnlockState.Characters;
						}
					}
					
					break;
				}
				#endregion
				#region Outro
				case UnlockState.Outro:
				{
					int maxSpeed = 160;
					int titleOut = 1920;
					
					if (cinePhase == 0)
					{
						MIRIZOAudioEngine.PlaySoundWithoutEffects("Exit Bullet Time");
						cinePhase++;
						cineTimer = 0f;
					}
					else if (cinePhase == 1)
					{
						//Slide the title off-screen
						cineTimer = MathHelper.Clamp(cineTimer + 8f, 0f, maxSpeed);
						unlockTitleX += cineTimer;
						
						//Done?
						if (unlockTitleX >= titleOut)
						{
							cineTimer = 0f;
							cinePhase++;
						}
					}
					else
					{
						cineTimer += gameTime.ElapsedGameTime.Milliseconds;
						if (cineTimer >= 0400f)
						{
							CineState = UnlockState.Done;
						}
					}
					
					break;
				}
				#endregion
				#region Done
				case UnlockState.Done:
				{
					//Redundant save, just in case
					if (cineTimer < 999999f)
					{
						cineTimer = 999999f;
						MIRIZOSaveGameEngine.Save();
					}
					
					MIRIZOGameStateEngine.ChangeGameState(GameState_MainMenu.GetInstance());
					break;
				}
				#endregion
				#region Default
				// Handles the four content sections. Phase 0 slides icons in, phase 1 holds until
				// OK or Cancel, phase 2 slides them out, and phase 3 waits 400 ms before the next
				// section.
				default:
				{
					#region Skip If Empty
					//Skip empty states
					if ((CineState == UnlockState.Characters && unlockListChar.Count <= 0) ||
						(CineState == UnlockState.Weapons && unlockListWeap.Count <= 0) ||
						(CineState == UnlockState.Abilities && unlockListAbility.Count <= 0) ||
						(CineState == UnlockState.Mutators && !unlockMutators))
					{
						//If it's empty, skip it immediately!
						unlockIconsOffsetX = -1280f;
						
						// Mutators, the last content section, falls through to Outro. Each empty
						// section costs one frame because of the break, and the setter resets
						// phase and timer for the next one.
						if (CineState == UnlockState.Characters)
						{
							CineState = UnlockState.Weapons;
						}
						else if (CineState == UnlockState.Weapons)
						{
							CineState = UnlockState.Abilities;
						}
						else if (CineState == UnlockState.Abilities)
						{
							CineState = UnlockState.Mutators;
						}
						else
						{
							CineState = UnlockState.Outro;
						}
						break;
					}
					#endregion
					
					#region Slide Icons In
					int maxSpeedIcon = 224;
					int centerIconX = 0;
					
					//Slide the icons into view
					if (cinePhase == 0)
					{
						// Phase 0 never uses the timer otherwise, so setting it to 1 just marks
						// the sound as played.
						if (cineTimer == 0)
						{
							MIRIZOAudioEngine.PlaySoundWithoutEffects("Level Clear Appear");
							cineTimer = 1;
						}
						// Same easing as the title, at 35% with a cap of 224 px: from -1280 the
						// step of 448 clamps to 224 (-1056).
						unlockIconsOffsetX += MathHelper.Clamp(MathHelper.Lerp(unlockIconsOffsetX, centerIconX, 0.35f) - unlockIconsOffsetX, -maxSpeedIcon, maxSpeedIcon);
						if (Math.Abs(unlockIconsOffsetX - centerIconX) <= 4f)
						{
							// Snaps to exactly 0 so text and icons line up while the section
							// holds.
							unlockIconsOffsetX = centerIconX;
							cinePhase++;
							cineTimer = 0f;
						}
					}
					else if (cinePhase == 1)
						{ }
					#endregion
					
					#region Slide Icons Off
					else if (cinePhase == 2)
					{
						// The timer starts at 1 here, so the first slide step is 9, then 17, 25
						// and so on up to 224.
						if (cineTimer == 0)
						{
							MIRIZOAudioEngine.PlaySoundWithoutEffects("Exit Bullet Time");
							cineTimer = 1;
						}
						
						//Slide the icons off-screen
						cineTimer = MathHelper.Clamp(cineTimer + 8f, 0f, maxSpeedIcon);
						unlockIconsOffsetX += cineTimer;
						
						//Done?
						if (unlockIconsOffsetX >= 1280)
						{
							cineTimer = 0f;
							cinePhase++;
						}
					}
					else
					{
						// Holds an empty section area for 400 ms before moving on.
						cineTimer += gameTime.ElapsedGameTime.Milliseconds;
						if (cineTimer >= 0400f)
						{
							//Move on to the next state
							unlockIconsOffsetX = -1280f;
							
							// Same successor order as the skip chain above; the two chains must
							// stay in step.
							if (CineState == UnlockState.Characters)
							{
								CineState = UnlockState.Weapons;
							}
							else if (CineState == UnlockState.Weapons)
							{
								CineState = UnlockState.Abilities;
							}
							else if (CineState == UnlockState.Abilities)
							{
								CineState = UnlockState.Mutators;
							}
							else
							{
								CineState = UnlockState.Outro;
							}
						}
					}
					#endregion
					
					break;
				}
				#endregion
			}
			
			
			base.mainUpdate(gameTime);
		}
		
		/// <summary>
		/// Cancel behaves exactly like OK, so either button dismisses a section.
		/// </summary>
		protected override void pressedCancel()
		{
			pressedOK();
		}
		
		protected override void pressedOK()
		{
			// Only the holding phase of a content section responds. Presses during sliding, Intro
			// or Outro do nothing here beyond the base handling.
			if (CineState == UnlockState.Characters && cinePhase == 1)
			{
				cinePhase++;
				cineTimer = 0f;
			}
			else if (CineState == UnlockState.Weapons && cinePhase == 1)
			{
				cinePhase++;
				cineTimer = 0f;
			}
			else if (CineState == UnlockState.Abilities && cinePhase == 1)
			{
				cinePhase++;
				cineTimer = 0f;
			}
			else if (CineState == UnlockState.Mutators && cinePhase == 1)
			{
				cinePhase++;
				cineTimer = 0f;
			}

			base.pressedOK();
		}
		
		protected override void mainDraw(SpriteBatch spriteBatch)
		{
			// The resolution helper's matrix lets every coordinate below be written in 1280x720
			// space.
			spriteBatch.Begin(SpriteSortMode.Deferred,
				BlendState.NonPremultiplied,
				SamplerState.PointClamp,
				DepthStencilState.None,
				RasterizerState.CullNone,
				null,
				ResolutionHelper.getTransformationMatrix());
			
			#region Background
			//Draw background
			spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), Color.Black);
			#endregion
			
			//Draw Title
			spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture,
				new Vector2((int)unlockTitleX, 136),
				new Rectangle(254, 382, 204, 28),
				Color.White,
				0f,
				new Vector2(204 / 2, 28 / 2),
				4f,
				SpriteEffects.None,
				0f);
			
			// Intro, Outro and Done draw only the background and the title.
			switch (CineState)
			{
				case UnlockState.Characters:	drawCharacters(spriteBatch); break;
				case UnlockState.Weapons:		drawWeapons(spriteBatch); break;
				case UnlockState.Abilities:		drawAbilities(spriteBatch); break;
				case UnlockState.Mutators:		drawMutators(spriteBatch); break;
			}
			
			spriteBatch.End();
		}
		
		/// <summary>
		/// See unlockIconsOffsetX for why icons add this vector and text subtracts it.
		/// </summary>
		Vector2 iconsOffsetVector { get { return new Vector2(unlockIconsOffsetX, 0f); } }
		
		/// <summary>
		/// Layout uses a 320x180 grid scaled by 4, so (160, y) × 4 is horizontally centred at 640.
		/// </summary>
		void drawCharacters(SpriteBatch spriteBatch)
		{
			if (unlockListChar.Count <= 0)
			{
				return;
			}
			
			// A count of one selects the singular label; an empty list never reaches here.
			string str = MIRIZOResource.GetString("Unlock_CharsPlural_Label");
			if (unlockListChar.Count <= 1)
			{
				//Singular
				str = MIRIZOResource.GetString("Unlock_CharsSingle_Label");
			}
			
			//Label
			MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 76) * 4f - iconsOffsetVector, str, new Color(0100, 0000, 0102), new Color(0254, 0160, 0255));
			
			// Icons sit 34 grid units apart, so the row starts half its span left of 160. With 3
			// icons startX is 126, giving 126, 160 and 194.
			int startX = 160 - ((unlockListChar.Count - 1) * 17);
			for (int i = 0; i < unlockListChar.Count; i++)
			{
				//Icons
				int iconIndex = 2;//Rival
				// The index picks a 36-px cell at x = index × 36 on row 372 of the menu items
				// texture; the origin (18, 18) centres it at the computed point.
				if (unlockListChar[i] == UnlockCharacter.ClawedGirl)
				{
					iconIndex = 3;
				}
				else if (unlockListChar[i] == UnlockCharacter.White)
				{
					iconIndex = 4;
				}
				else if (unlockListChar[i] == UnlockCharacter.Valentine)
				{
					iconIndex = 5;
				}
				else if (unlockListChar[i] == UnlockCharacter.Plucky)
				{
					iconIndex = 6;
				}

				//Icon Background
				spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
					new Vector2(startX + (i * 34), 099) * 4f + iconsOffsetVector,
					new Rectangle(iconIndex * 36, 372, 36, 36),
					Color.White,
					0f,//Rotation
					new Vector2(36 / 2, 36 / 2),
					1f * 4f,
					SpriteEffects.None,
					0f);//Layer Depth
			}

			//Desc 1
			MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, MIRIZOResource.GetString("Unlock_Chars_Desc1"), new Vector2(160, 126) * 4f - iconsOffsetVector, new Color(254, 160, 255, 128));
			
			//Desc 2
			MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, MIRIZOResource.GetString("Unlock_Chars_Desc2"), new Vector2(160, 135) * 4f - iconsOffsetVector, new Color(254, 160, 255, 128));
		}
		
		void drawWeapons(SpriteBatch spriteBatch)
		{
			if (unlockListWeap.Count <= 0)
			{
				return;
			}
			
			string str = MIRIZOResource.GetString("Unlock_WeapsPlural_Label");
			if (unlockListWeap.Count <= 1)
			{
				//Singular
				str = MIRIZOResource.GetString("Unlock_WeapsSingle_Label");
			}
			//Label
			MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 76) * 4f - iconsOffsetVector, str, new Color(0100, 0000, 0102), new Color(0254, 0160, 0255));
			
			// Weapon icons sit 30 units apart. With 2 icons startX is 145, giving 145 and 175,
			// centred on 160.
			int startX = 160 - ((unlockListWeap.Count - 1) * 15);
			for (int i = 0; i < unlockListWeap.Count; i++)
			{
				//Icons
				int iconIndex = 0;//Rocket Launcher
				// The index picks a 28-px cell starting at x = 168 + index × 28 on row 316.
				if (unlockListWeap[i] == UnlockWeapon.LaserRifle)
				{
					iconIndex = 1;
				}
				else if (unlockListWeap[i] == UnlockWeapon.Chainsaw)
				{
					iconIndex = 2;
				}
				else if (unlockListWeap[i] == UnlockWeapon.White)
				{
					iconIndex = 3;
				}
				
				//Icon Background
				spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
					new Vector2(startX + (i * 30), 099) * 4f + iconsOffsetVector,
					new Rectangle(168 + (iconIndex * 28), 316, 28, 28),
					Color.White,
					0f,//Rotation
					new Vector2(28 / 2, 28 / 2),
					1f * 4f,
					SpriteEffects.None,
					0f);//Layer Depth
			}

			//Desc 1
			MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, MIRIZOResource.GetString("Unlock_Weaps_Desc1"), new Vector2(160, 126) * 4f - iconsOffsetVector, new Color(254, 160, 255, 128));
			
			//Desc 2
			MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, MIRIZOResource.GetString("Unlock_Weaps_Desc2"), new Vector2(160, 135) * 4f - iconsOffsetVector, new Color(254, 160, 255, 128));
		}
		
		void drawAbilities(SpriteBatch spriteBatch)
		{
			if (unlockListAbility.Count <= 0)
			{
				return;
			}
			
			string str = MIRIZOResource.GetString("Unlock_AbilityPlural_Label");
			if (unlockListAbility.Count <= 1)
			{
				//Singular
				str = MIRIZOResource.GetString("Unlock_AbilitySingle_Label");
			}
			//Label
			MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 76) * 4f - iconsOffsetVector, str, new Color(0100, 0000, 0102), new Color(0254, 0160, 0255));
			
			// Same 30-unit spacing and centring as weapons.
			int startX = 160 - ((unlockListAbility.Count - 1) * 15);
			for (int i = 0; i < unlockListAbility.Count; i++)
			{
				//Icons
				int iconIndex = 0;//Kick
				// Ability cells are also 28 px on row 316, starting at x = 308 + index × 28.
				if (unlockListAbility[i] == UnlockAbility.Teleport)
				{
					iconIndex = 1;
				}
				else if (unlockListAbility[i] == UnlockAbility.EnergyBlast)
				{
					iconIndex = 2;
				}
				
				//Icon Background
				spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
					new Vector2(startX + (i * 30), 099) * 4f + iconsOffsetVector,
					new Rectangle(308 + (iconIndex * 28), 316, 28, 28),
					Color.White,
					0f,//Rotation
					new Vector2(28 / 2, 28 / 2),
					1f * 4f,
					SpriteEffects.None,
					0f);//Layer Depth
			}

			//Desc 1
			MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, MIRIZOResource.GetString("Unlock_Weaps_Desc1"), new Vector2(160, 126) * 4f - iconsOffsetVector, new Color(254, 160, 255, 128));
			
			//Desc 2
			MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, MIRIZOResource.GetString("Unlock_Weaps_Desc2"), new Vector2(160, 135) * 4f - iconsOffsetVector, new Color(254, 160, 255, 128));
		}
		
		/// <summary>
		/// Draws a single 114x20 source region with its origin at the region's centre (57, 10),
		/// slightly higher than the icon rows (grid y 96).
		/// </summary>
		void drawMutators(SpriteBatch spriteBatch)
		{
			if (!unlockMutators)
			{
				return;
			}
			
			//Label
			MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 76) * 4f - iconsOffsetVector, MIRIZOResource.GetString("Unlock_Extras_Label"), new Color(0100, 0000, 0102), new Color(0254, 0160, 0255));
			
			//Icon
			spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture,
				new Vector2(160, 096) * 4f + iconsOffsetVector,
				new Rectangle(220, 492, (57 * 2), 010 * 2),
				Color.White,
				0f,//Rotation
				new Vector2(57, 10),
				1f * 4f,
				SpriteEffects.None,
				0f);//Layer Depth

			//Desc 1
			MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, MIRIZOResource.GetString("Unlock_Extras_Desc1"), new Vector2(160, 126) * 4f - iconsOffsetVector, new Color(254, 160, 255, 128));
			
			//Desc 2
			MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, MIRIZOResource.GetString("Unlock_Extras_Desc2"), new Vector2(160, 135) * 4f - iconsOffsetVector, new Color(254, 160, 255, 128));
		}
		#endregion
	}
}
