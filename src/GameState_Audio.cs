/*
 * Shows the audio options menu, made of five items in fixed order: music volume, SFX volume,
 * ducking toggle, low-pass toggle, and Back. Every input handler switches on an item's list index,
 * so that order is load-bearing. Directional and confirm or cancel input arrive through the base
 * class's move and press overrides. Mouse input is polled in mainUpdate: hovering selects a row, a
 * fresh left click calls pressedOK, and holding the button inside the slider area sets a volume
 * from the cursor X. Settings are written straight into MIRIZOSaveGameEngine.CurrentData, and
 * mainDraw reads them back to draw the sliders and switches. The Back item and the cancel input
 * both return to the main options state.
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
    public class GameState_Audio : MIRIZOGameState
    {
        private static GameState_Audio instance;

        /// <summary>
        /// Filled in loadContent. Index 0 is music, 1 is SFX, 2 is ducking, 3 is low-pass and 4 is
        /// Back.
        /// </summary>
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();
        private int itemSelected = 0;
        /// <summary>
        /// Index of the item pressedOK last ran on, or −1. A mouse drag adjusts a slider only while
        /// this equals itemSelected, so a drag must begin with a click on that same row.
        /// </summary>
        private int lastItemClicked = -1;


        private GameState_Audio() : base()
        {

        }

        public static GameState_Audio GetInstance()
        {
            if (GameState_Audio.instance == null)
            {
                GameState_Audio.instance = new GameState_Audio();
            }

            return GameState_Audio.instance;
        }

        #region Properties

        /// <summary>
        /// Returns the last valid index, not a count. With five items it is 4, and an empty or null
        /// list gives 0.
        /// </summary>
        private int MaxMenuItems
        {
            get
            {
                if (this.menuItemList == null || this.menuItemList.Count <= 0)
                {
                    return 0;
                }

                return this.menuItemList.Count - 1;
            }
        }
        public int ItemSelected
        {
            get { return itemSelected; }
            // The sound test uses the unclamped value. Pressing up at index 0 passes −1, which
            // plays "Menu Move" before the selection is clamped back to 0.
            set
            {
                // Play sound when changin selected menu item
                if (itemSelected != value)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                }

                itemSelected = value;

                if (itemSelected < 0)
                {
                    itemSelected = 0;
                }
                if (itemSelected > this.MaxMenuItems)
                {
                    itemSelected = this.MaxMenuItems;
                }
            }
        }

        #endregion

        #region Loading / Reset

        /// <summary>
        /// Each row's Y is SPACE_BETWEEN_ITEMS×k + 82 for k from −1 to 3, scaled by 4. On console
        /// the four settings rows move to X 128, but Back keeps X 160.
        /// </summary>
        protected override void loadContent()
        {
            int itemX = 160;
            if (Game1.IsConsoleVersion)
            {
                itemX = 128;
            }

            this.menuItemList.Clear();
            // Music
            this.menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Audio_Music_Label"), new Vector2(itemX, (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * -1) + 82) * 4, false));
            // SFX
            this.menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Audio_SFX_Label"), new Vector2(itemX, (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 0) + 82) * 4, false));
            // Ducking
            this.menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Audio_Ducking_Label"), new Vector2(itemX, (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 1) + 82) * 4, false, 
                MIRIZOResource.GetString("Audio_Ducking_Desc1"), MIRIZOResource.GetString("Audio_Ducking_Desc2")));
            // Low Pass
            this.menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Audio_LowPass_Label"), new Vector2(itemX, (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 2) + 82) * 4, false, 
                MIRIZOResource.GetString("Audio_LowPass_Desc1"), MIRIZOResource.GetString("Audio_LowPass_Desc2")));
            // Back
            this.menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"), new Vector2(160, (MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 3) + 82) * 4, true));


            base.loadContent();
        }

        public override void Reset()
        {
            // Going through the property clamps the index and may play the move sound if the
            // previous selection was not 0.
            this.ItemSelected = 0;

            foreach (MIRIZOMenuItem menuItem in this.menuItemList)
            {
                menuItem.Initialize();
            }
            // Prevents a held button from continuing an earlier drag when the menu is reopened.
            this.lastItemClicked = -1;

            base.Reset();
        }

        #endregion

        protected override void backgroundUpdate(GameTime gameTime)
        {
            // Update background for menus
            MIRIZOGameState.GameStateBackground.Update(gameTime);

            base.backgroundUpdate(gameTime);
        }

        protected override void mainUpdate(GameTime gameTime)
        {
            // Update menu items, disable all highlight state
            for (int menuItemCounter = 0; menuItemCounter < this.menuItemList.Count; menuItemCounter++)
            {
                // Highlights are cleared here and set again below, so only the selected row ends
                // up highlighted.
                this.menuItemList[menuItemCounter].Update();
            }

            // Check for mouse movement
            if (Game1.CursorPosition_ScreenSpace.Y > (this.menuItemList[0].MenuBounds.Top)
                && Game1.CursorPosition_ScreenSpace.Y < (this.menuItemList[MaxMenuItems].MenuBounds.Bottom)
                && Game1.CursorPosition_ScreenSpace.X > (this.menuItemList[0].MenuBounds.Left)
                && Game1.CursorPosition_ScreenSpace.X < 920)
            {
                for (int menuItemCounter = 0; menuItemCounter < this.menuItemList.Count; menuItemCounter++)
                {
                    // Each row's hit area runs from its label's left edge to X 920, so hovering
                    // anywhere to the right of a label on that row selects it.
                    Rectangle collisionRectangle = new Rectangle(
                        this.menuItemList[menuItemCounter].MenuBounds.X,
                        this.menuItemList[menuItemCounter].MenuBounds.Y,
                        920 - this.menuItemList[menuItemCounter].MenuBounds.X,
                        this.menuItemList[menuItemCounter].MenuBounds.Height);
                    if (collisionRectangle.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                    {
                        ItemSelected = menuItemCounter;
                    }
                }

                // Check for OK button pressing
                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
                {
                    this.pressedOK();
                }
                // Sliders
                else if (Game1.MouseState.LeftButton == ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition && this.lastItemClicked == this.itemSelected &&
                    Game1.CursorPosition_ScreenSpace.X < 920 &&
                    Game1.CursorPosition_ScreenSpace.X > 540 &&
                    Game1.CursorPosition_ScreenSpace.Y > 236 &&
                    Game1.CursorPosition_ScreenSpace.Y < 340)
                {
                    bool soundToTest = false;

                    // New VolumeControl using mouse movement
                    if (this.itemSelected == 0)
                    {
                        // The fraction is (X − 620) / 280. For example, X 760 gives 0.5 and X 540
                        // gives about −0.29. The setter's bool result decides whether a test sound
                        // plays.
                        soundToTest = MIRIZOSaveGameEngine.CurrentData.SetMusicVolume_FromPercent((Game1.CursorPosition_ScreenSpace.X - 620) / 280);
                    }
                    else if (this.itemSelected == 1)
                    {
                        soundToTest = MIRIZOSaveGameEngine.CurrentData.SetSFXVolume_FromPercent((Game1.CursorPosition_ScreenSpace.X - 620) / 280);
                    }

                    if (soundToTest)
                    {
                        if (this.itemSelected == 1)
                        {
                            MIRIZOAudioEngine.PlaySoundWithoutEffects("Explosion Small");
                        }
                        else
                        {
                            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                        }
                    }
                }
                else
                {
                    // Any frame inside the menu area without a new click or a valid drag ends the
                    // drag.
                    this.lastItemClicked = -1;
                }
            }

            // itemSelected stays within 0..MaxMenuItems because the setter clamps it, so this
            // index is in range.
            this.menuItemList[this.itemSelected].IsHighlighted = true;

            // Check for Back button pressing
            if (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
            {
                this.pressedCancel();
            }

            base.mainUpdate(gameTime);
        }

        #region Buttons

        protected override void pressedCancel()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");

            // Leaves for the main options state, the same target as the Back item.
            MIRIZOGameStateEngine.ChangeGameState(GameState_MainOptions.GetInstance());

            base.pressedCancel();
        }
        protected override void moveUp()
        {
            this.ItemSelected -= 1;

            base.moveUp();
        }
        protected override void moveDown()
        {
            this.ItemSelected += 1;

            base.moveDown();
        }
        /// <summary>
        /// Music and SFX step by 1, which mainDraw shows as a tenth of the slider bar. Only SFX
        /// changes play a sample so the new level can be heard.
        /// </summary>
        protected override void moveLeft()
        {
            // - Music
            if (this.ItemSelected == 0)
            {
                MIRIZOSaveGameEngine.CurrentData.MusicVolume -= 1;
            }
            // - SFX
            else if (this.ItemSelected == 1) 
            {
                MIRIZOSaveGameEngine.CurrentData.SFXVolume -= 1;

                MIRIZOAudioEngine.PlaySoundWithoutEffects("Explosion Small");
            }
            // - Ducking or LowPass
            else if (this.ItemSelected == 2 || this.ItemSelected == 3)
            {
                // Left or right on a toggle flips it through pressedOK, so both directions act the
                // same.
                this.pressedOK();
            }
        }
        protected override void moveRight()
        {
            // - Music
            if (this.ItemSelected == 0)
            {
                MIRIZOSaveGameEngine.CurrentData.MusicVolume += 1;
            }
            // - SFX
            else if (this.ItemSelected == 1)
            {
                MIRIZOSaveGameEngine.CurrentData.SFXVolume += 1;

                MIRIZOAudioEngine.PlaySoundWithoutEffects("Explosion Small");
            }
            // - Ducking or LowPass
            else if (this.ItemSelected == 2 || this.ItemSelected == 3)
            {
                this.pressedOK();
            }
        }
        /// <summary>
        /// Indices 0 and 1 have no case. Clicking a volume row still reaches the line that records
        /// lastItemClicked, and that is what enables dragging its slider.
        /// </summary>
        protected override void pressedOK()
        {
            switch (this.ItemSelected)
            {
                // Ducking
                case 2:
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");

                    MIRIZOSaveGameEngine.CurrentData.IsDuckingEnabled = !MIRIZOSaveGameEngine.CurrentData.IsDuckingEnabled;
                    break;

                // Low Pass
                case 3:
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");

                    MIRIZOSaveGameEngine.CurrentData.IsLowPassEnabled = !MIRIZOSaveGameEngine.CurrentData.IsLowPassEnabled;
                    break;

                // Back
                case 4:
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");

                    MIRIZOGameStateEngine.ChangeGameState(GameState_MainOptions.GetInstance());
                    break;
            }

            this.lastItemClicked = this.itemSelected;

            base.pressedOK();
        }
        #endregion

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            // Draw Background
            MIRIZOGameState.GameStateBackground.Draw(spriteBatch);

            // Menu Title Text
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, new Vector2(160, 35) * 4, new Rectangle(0, 150, 134, 32), Color.White, 0, new Vector2(134 / 2, 32 / 2), 4, SpriteEffects.None, 0);

            // Menu items
            foreach (MIRIZOMenuItem menuItem in this.menuItemList)
            {
                menuItem.Draw(spriteBatch);
            }

            // Draw little bars to indicate volumes
            {
                // Moves the sliders and switches 24 units right on console, in step with the row
                // labels moving left.
                int dxPS3 = 0;
                if (Game1.IsConsoleVersion)
                {
                    dxPS3 = 24;
                }

                // Music
                MIRIZOMenuItem.DrawSliderBar(spriteBatch, new Vector2((190 + dxPS3) * 4, this.menuItemList[0].Center.Y), this.menuItemList[0].IsHighlighted, (float)(MIRIZOSaveGameEngine.CurrentData.MusicVolume / 10F));
                // SFX
                MIRIZOMenuItem.DrawSliderBar(spriteBatch, new Vector2((190 + dxPS3) * 4, this.menuItemList[1].Center.Y), this.menuItemList[1].IsHighlighted, (float)(MIRIZOSaveGameEngine.CurrentData.SFXVolume / 10F));

                // Ducking
                MIRIZOMenuItem.DrawOnOffSwitch(spriteBatch, new Vector2((201 + dxPS3) * 4, this.menuItemList[2].Center.Y), this.menuItemList[2].IsHighlighted, MIRIZOSaveGameEngine.CurrentData.IsDuckingEnabled);
                // LowPass
                MIRIZOMenuItem.DrawOnOffSwitch(spriteBatch, new Vector2((201 + dxPS3) * 4, this.menuItemList[3].Center.Y), this.menuItemList[3].IsHighlighted, MIRIZOSaveGameEngine.CurrentData.IsLowPassEnabled);
            }

            // Legends
            MIRIZOGameState.DrawOkayAndBack(spriteBatch, true);

            spriteBatch.End();
        }
    }
}
