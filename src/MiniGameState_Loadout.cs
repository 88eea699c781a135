/*
 * A loadout screen shown as a mini-state inside play: it lets the player rebuild their weapon set
 * and choose a dodge, using either the mouse or directional input. A three-way menu state (Main,
 * Weapons, Dodges) controls how Update turns the cursor into a selection, how the move handlers
 * change it, and what pressedOK does. In Main, OK opens a submenu or returns to the pause
 * mini-state. In Weapons, OK appends picks to a pending list until the top-left cell commits that
 * list to the players. In Dodges, a single pick is applied at once. Draw reads the same state,
 * grid indices and pending list every frame to highlight, grey out and describe the icons, so
 * Reset must run on activation to zero them.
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
    /// <summary>
    /// Only one instance exists, so every field here keeps its value between visits to the screen
    /// until Reset clears it.
    /// </summary>
    public class MiniGameState_Loadout : MiniGameState
    {
        // Singleton Stuff
        static MiniGameState_Loadout instance;
        /// <summary>
        /// Backing field for ItemSelected; it indexes menuItemList and its setter keeps it in
        /// 0..MaxMenuItems.
        /// </summary>
        private int itemSelected;
        /// <summary>
        /// Chooses which input mapping, OK action and highlight rules apply; Reset and
        /// pressedCancel set it back to Main.
        /// </summary>
        private LoadoutMenuState menuState;
        /// <summary>
        /// Grid column inside a submenu, kept in 0..3 by both the mouse mapping and
        /// moveLeft/moveRight.
        /// </summary>
        private int itemSelectedX;
        /// <summary>
        /// Grid row inside a submenu, 0 or 1; only Weapons uses the row, and the Dodges mouse
        /// mapping forces it to 0.
        /// </summary>
        private int itemSelectedY;

        // Constructor
        private MiniGameState_Loadout() { }

        // Singleton getter
        public static MiniGameState_Loadout GetInstance()
        {
            // Created on the first request; later calls return the same object.
            if (instance == null)
            {
                instance = new MiniGameState_Loadout();
            }
            return instance;
        }

        // References
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();
        /// <summary>
        /// Weapons picked so far in the Weapons submenu, in the order they were picked;
        /// addWeaponToList keeps each type in it at most once, and the same order is passed to
        /// AssignHeldWeapons and used to lay out the preview.
        /// </summary>
        private List<PlayerWeaponType> newWeaponList = new List<PlayerWeaponType>();

        // Getters
        private int MaxMenuItems
        {
            // Returns the highest valid index, not the count: with the three items from
            // loadContent it is 2.
            get
            {
                // A null or empty list yields 0, so the setter clamps every selection to 0.
                if (menuItemList == null
                    || menuItemList.Count <= 0)
                {
                    return 0;
                }
                return menuItemList.Count - 1;
            }
        }

        // Setters
        public int ItemSelected
        {
            get
            {
                return itemSelected;
            }
            set
            {
                // The move sound is decided before clamping. At index 0, a request for -1 still
                // differs from 0 and plays the sound, then the value is clamped back to 0.
                if (itemSelected != value)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                }
                itemSelected = value;
                // Clamps into 0..MaxMenuItems. For example, 3 becomes 2 and -1 becomes 0 with
                // three items.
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

        // Load Content
        //    Called once, on creation of game state
        protected override void loadContent()
        {
            // Layout is in quarter-scale units and multiplied by 4 below. For example, (96, 34) *
            // 4 puts the weapons label at (384, 136), or at (352, 136) on console.
            int X = 96;
            if (Game1.IsConsoleVersion)
            {
                X = 88;
            }

            // Cleared first so that loading again does not append a second set of items.
            menuItemList.Clear();
            // Index order matters: 0 is the weapons row, 1 the dodges row and 2 the done button,
            // and Update, pressedOK and Draw all use these fixed indices.
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Loadout_Weapons_Label"), new Vector2(X, 34) * 4, false, null, null, null));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Loadout_Dodges_Label"), new Vector2(X, 94) * 4, false, null, null, null));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Done_Label"), new Vector2(160, 150) * 4, true, null, null, null));
            base.loadContent();
        }

        // Utility functions
        private void addWeaponToList(PlayerWeaponType weaponType)
        {
            // A weapon already in the pending list is refused with the back sound and is not added
            // again.
            if (newWeaponList.Contains(weaponType))
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                return;
            }
            // Rocket launcher, laser rifle, chainsaw and the white weapon are refused while their
            // save-data unlock flag is false; katana, pistols and the katana-and-pistols pair have
            // no unlock check.
            if (weaponType == PlayerWeaponType.RocketLauncher
                && !MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_RocketLauncher)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                return;
            }
            else if (weaponType == PlayerWeaponType.LaserRifle
                && !MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_LaserRifle)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                return;
            }
            else if (weaponType == PlayerWeaponType.Chainsaw
                && !MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_Chainsaw)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                return;
            }
            else if (weaponType == PlayerWeaponType.White
                && !MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_White)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                return;
            }

            // Each accepted weapon plays its own selection sound before it is added.
            switch (weaponType)
            {
                case PlayerWeaponType.Chainsaw:
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Select Chainsaw");
                    break;
                case PlayerWeaponType.Katana:
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Select Katana");
                    break;
                case PlayerWeaponType.KatanaPistols:
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Select Sword and Pistol");
                    break;
                case PlayerWeaponType.LaserRifle:
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Select Laser");
                    break;
                case PlayerWeaponType.Pistols:
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Select Dual Pistols");
                    break;
                case PlayerWeaponType.RocketLauncher:
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Select Rocket Launcher");
                    break;
                case PlayerWeaponType.White:
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Select White Blob Gun");
                    break;
            }

            // Appended at the end, so the list order is the order in which the player picked.
            newWeaponList.Add(weaponType);
        }

        // Reset
        //    Called when state becomes active
        public override void Reset(MIRIZOGameState parent)
        {
            // Goes through the setter, so the move sound plays if the previous selection was not
            // 0.
            ItemSelected = 0;
            foreach (MIRIZOMenuItem item in menuItemList)
            {
                item.Initialize(0);
            }
            // Every activation starts in Main with the grid at its top-left cell.
            menuState = LoadoutMenuState.Main;
            itemSelectedX = 0;
            itemSelectedY = 0;
            
            // Reset the desire weapon loadout
            newWeaponList.Clear();

            base.Reset(parent);
        }

        // Update
        //    Called every frame
        protected override void Update(GameTime gameTime)
        {
            // Menu items are updated first; mouse handling then changes the selection, and the
            // highlight is applied after that.
            for (int i = 0; i < menuItemList.Count; i++)
            {
                menuItemList[i].Update();
            }

            switch (menuState)
            {
                case LoadoutMenuState.Main:

                    // Main uses hand-tuned screen-space boxes: x between 80 and 1152, with y
                    // between 88 and 328 selecting weapons and y between 336 and 512 selecting
                    // dodges. All bounds are exclusive, so a cursor in the 328..336 gap keeps the
                    // previous selection.
                    if (Game1.CursorPosition_ScreenSpace.X > 80
                        && Game1.CursorPosition_ScreenSpace.X < 1152
                        && Game1.CursorPosition_ScreenSpace.Y > 88
                        && Game1.CursorPosition_ScreenSpace.Y < 328)
                    {
                        ItemSelected = 0;

                        // Has the player pressed the OK button?
                        if (Game1.MouseState.LeftButton == ButtonState.Pressed
                            && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed
                            && !MIRIZOGameStateEngine.InTransition)
                        {
                            // A click counts only on the frame the left button goes down (pressed
                            // now, not pressed last frame) and not during a state transition, so
                            // holding the button does not repeat OK.
                            pressedOK();
                        }
                    }
                    else if (Game1.CursorPosition_ScreenSpace.X > 80
                        && Game1.CursorPosition_ScreenSpace.X < 1152
                        && Game1.CursorPosition_ScreenSpace.Y > 336
                        && Game1.CursorPosition_ScreenSpace.Y < 512)
                    {
                        ItemSelected = 1;

                        // Has the player pressed the OK button?
                        if (Game1.MouseState.LeftButton == ButtonState.Pressed
                            && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed
                            && !MIRIZOGameStateEngine.InTransition)
                        {
                            pressedOK();
                        }
                    }
                    else if (menuItemList[2].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                    {
                        ItemSelected = 2;

                        // Has the player pressed the OK button?
                        if (Game1.MouseState.LeftButton == ButtonState.Pressed
                            && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed
                            && !MIRIZOGameStateEngine.InTransition)
                        {
                            pressedOK();
                        }
                    }

                    // The grid is zeroed on every Main frame, so entering a submenu always starts
                    // at column 0, row 0.
                    itemSelectedX = 0;
                    itemSelectedY = 0;
                    break;
                case LoadoutMenuState.Weapons:
                    // The weapon grid spans x 656..1136 and y 96..336. Columns split every 120 px
                    // at 776, 896 and 1016, and rows split at 216. For example, a cursor at (900,
                    // 250) gives column 2, row 1, which is the chainsaw cell. Outside the box the
                    // keyboard-set cell stays unchanged.
                    if (
                        Game1.CursorPosition_ScreenSpace.X > 656
                        && Game1.CursorPosition_ScreenSpace.X < 1136
                        && Game1.CursorPosition_ScreenSpace.Y > 96
                        && Game1.CursorPosition_ScreenSpace.Y < 336)
                    {
                        // The previous cell is kept so the hover sound plays only when the cursor
                        // crosses into a different cell, not on every frame.
                        int oldItemSelectedX = itemSelectedX;
                        int oldItemSelectedY = itemSelectedY;

                        if (Game1.CursorPosition_ScreenSpace.X > 1016)
                        {
                            itemSelectedX = 3;
                        }
                        else if (Game1.CursorPosition_ScreenSpace.X > 896)
                        {
                            itemSelectedX = 2;
                        }
                        else if (Game1.CursorPosition_ScreenSpace.X > 776)
                        {
                            itemSelectedX = 1;
                        }
                        else
                        {
                            itemSelectedX = 0;
                        }

                        if (Game1.CursorPosition_ScreenSpace.Y < 216)
                        {
                            itemSelectedY = 0;
                        }
                        else
                        {
                            itemSelectedY = 1;
                        }

                        if (oldItemSelectedX != itemSelectedX
                            || oldItemSelectedY != itemSelectedY)
                        {
                            MIRIZOAudioEngine.PlaySoundWithoutEffects("Weapon and Skill Hover On Top");
                        }

                        // Has the player pressed the OK button?
                        if (Game1.MouseState.LeftButton == ButtonState.Pressed
                            && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed
                            && !MIRIZOGameStateEngine.InTransition)
                        {
                            pressedOK();
                        }
                    }
                    break;
                case LoadoutMenuState.Dodges:
                    // The dodge grid is a single row spanning y 384..504, with the same column
                    // split as the weapon grid.
                    if (
                        Game1.CursorPosition_ScreenSpace.X > 656
                        && Game1.CursorPosition_ScreenSpace.X < 1136
                        && Game1.CursorPosition_ScreenSpace.Y > 384
                        && Game1.CursorPosition_ScreenSpace.Y < 504)
                    {
                        int oldItemSelectedX = itemSelectedX;

                        if (Game1.CursorPosition_ScreenSpace.X > 1016)
                        {
                            itemSelectedX = 3;
                        }
                        else if (Game1.CursorPosition_ScreenSpace.X > 896)
                        {
                            itemSelectedX = 2;
                        }
                        else if (Game1.CursorPosition_ScreenSpace.X > 776)
                        {
                            itemSelectedX = 1;
                        }
                        else
                        {
                            itemSelectedX = 0;
                        }
                        // Forced to 0 because Dodges has only one row.
                        itemSelectedY = 0;

                        if (oldItemSelectedX != itemSelectedX)
                        {
                            MIRIZOAudioEngine.PlaySoundWithoutEffects("Weapon and Skill Hover On Top");
                        }

                        // Has the player pressed the OK button?
                        if (Game1.MouseState.LeftButton == ButtonState.Pressed
                            && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed
                            && !MIRIZOGameStateEngine.InTransition)
                        {
                            pressedOK();
                        }
                    }
                    break;
                default:
                    break;
            }

            // Set after the input handling above, so the highlight follows this frame's selection.
            menuItemList[ItemSelected].IsHighlighted = true;

            // Has the player pressed the escape button?
            if (Game1.MouseState.RightButton == ButtonState.Pressed
                && Game1.PreviousMouseState.RightButton != ButtonState.Pressed
                && !MIRIZOGameStateEngine.InTransition)
            {
                // A right-click edge acts as cancel, with the same held-button and transition
                // guard as left-click OK.
                pressedCancel();
            }

            base.Update(gameTime);
        }

        // Handle Input
        protected override void moveUp()
        {
            // In Main, the property setter clamps and plays the sound. In a submenu, the row is
            // clamped to 0..1 and the hover sound plays even when the row cannot move; Dodges
            // ignores the row.
            if (menuState == LoadoutMenuState.Main)
            {
                ItemSelected--;
            }
            else
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Weapon and Skill Hover On Top");
                itemSelectedY = (int)MathHelper.Clamp(itemSelectedY - 1, 0, 1);
            }

            base.moveUp();
        }

        protected override void moveDown()
        {
            // Same as moveUp in the opposite direction: the Main selection is clamped by the
            // setter, and the submenu row is clamped to 1.
            if (menuState == LoadoutMenuState.Main)
            {
                ItemSelected++;
            }
            else
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Weapon and Skill Hover On Top");
                itemSelectedY = (int)MathHelper.Clamp(itemSelectedY + 1, 0, 1);
            }

            base.moveDown();
        }

        protected override void moveLeft()
        {
            // Left and right only move the submenu column, clamped to 0..3; in Main they do
            // nothing here beyond the base call.
            if (menuState != LoadoutMenuState.Main)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Weapon and Skill Hover On Top");
                itemSelectedX = (int)MathHelper.Clamp(itemSelectedX - 1, 0, 3);
            }

            base.moveLeft();
        }

        protected override void moveRight()
        {
            // The column stops at 3, and the hover sound still plays at the edge.
            if (menuState != LoadoutMenuState.Main)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Weapon and Skill Hover On Top");
                itemSelectedX = (int)MathHelper.Clamp(itemSelectedX + 1, 0, 3);
            }

            base.moveRight();
        }

        protected override void pressedOK()
        {
            // The result depends on both the menu state and the current selection indices.
            switch (menuState)
            {
                case LoadoutMenuState.Main:
                    // Entering Weapons clears the pending list, so a new loadout is always built
                    // from empty.
                    if (ItemSelected == 0)
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                        newWeaponList.Clear();
                        menuState = LoadoutMenuState.Weapons;
                    }
                    else if (ItemSelected == 1)
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                        // Entering Dodges keeps the grid at column 0, which Main zeroed on the
                        // previous frame.
                        menuState = LoadoutMenuState.Dodges;
                    }

                    // The done button leaves the screen: the pause mini-state is installed, its
                    // transition is finished at once and its item 1 is preselected.
                    if (ItemSelected == 2)
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                        GameState_Playing.GetInstance().SetMiniState(MiniGameState_Pause.GetInstance());
                        MiniGameState_Pause.GetInstance().ForceTransitionDone();
                        MiniGameState_Pause.GetInstance().ItemSelected = 1;
                    }
                    break;
                case LoadoutMenuState.Weapons:
                    // Cell (0, 0) is the confirm cell. A non-empty pending list replaces player
                    // one's weapons (and player two's in co-op) with the same list; an empty list
                    // leaves the held weapons as they were. In both cases the list is cleared,
                    // NewGame_RestrictLoadout runs and the menu returns to Main.
                    if (itemSelectedX == 0 && itemSelectedY == 0)
                    {
                        if (newWeaponList != null
                            && newWeaponList.Count > 0)
                        {
                            Game1.Player.WeaponEngine.AssignHeldWeapons(newWeaponList, 0);
                            if (Game1.IsCoop)
                            {
                                Game1.PlayerTwo.WeaponEngine.AssignHeldWeapons(newWeaponList, 0);
                            }
                        }
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Loadout Menu OK");

                        newWeaponList.Clear();
                        GameState_Arcade.NewGame_RestrictLoadout();
                        menuState = LoadoutMenuState.Main;
                    }
                    else
                    {
                        // Row 0 maps column 1 to the katana-and-pistols pair, column 2 to pistols
                        // and column 3 to the katana; column 0 is handled above as confirm.
                        if (itemSelectedY <= 0)
                        {
                            if (itemSelectedX == 1)
                            {
                                addWeaponToList(PlayerWeaponType.KatanaPistols);
                            }
                            else if (itemSelectedX == 2)
                            {
                                addWeaponToList(PlayerWeaponType.Pistols);
                            }
                            else
                            {
                                addWeaponToList(PlayerWeaponType.Katana);
                            }
                        }
                        else
                        {
                            // Row 1 maps columns 0..3 to rocket launcher, laser rifle, chainsaw
                            // and the white weapon; addWeaponToList refuses any that are locked or
                            // already picked.
                            if (itemSelectedX == 0)
                            {
                                addWeaponToList(PlayerWeaponType.RocketLauncher);
                            }
                            else if (itemSelectedX == 1)
                            {
                                addWeaponToList(PlayerWeaponType.LaserRifle);
                            }
                            else if (itemSelectedX == 2)
                            {
                                addWeaponToList(PlayerWeaponType.Chainsaw);
                            }
                            else
                            {
                                addWeaponToList(PlayerWeaponType.White);
                            }
                        }
                    }
                    break;
                case LoadoutMenuState.Dodges:
                    // Columns 1 to 3 need their save-data unlock flag. A locked pick plays the
                    // back sound and stays in Dodges, while column 0 (classic) is always accepted.
                    if ((itemSelectedX == 1 && !MIRIZOSaveGameEngine.CurrentData.UnlockedDash_Kick)
                        || (itemSelectedX == 2 && !MIRIZOSaveGameEngine.CurrentData.UnlockedDash_Teleport)
                        || (itemSelectedX == 3 && !MIRIZOSaveGameEngine.CurrentData.UnlockedDash_Blast))
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                    }
                    else
                    {
                        // Column 0, or any unmatched column, falls back to the classic dodge.
                        PlayerDodgeType newDodgeType = PlayerDodgeType.Classic;
                        if (itemSelectedX == 1)
                        {
                            newDodgeType = PlayerDodgeType.Kick;
                        }
                        else if (itemSelectedX == 2)
                        {
                            newDodgeType = PlayerDodgeType.Teleport;
                        }
                        else if (itemSelectedX == 3)
                        {
                            newDodgeType = PlayerDodgeType.EnergyBlast;
                        }

                        switch (newDodgeType)
                        {
                            case PlayerDodgeType.Classic:
                                MIRIZOAudioEngine.PlaySoundWithoutEffects("Select Dash");
                                break;
                            case PlayerDodgeType.Kick:
                                MIRIZOAudioEngine.PlaySoundWithoutEffects("Select Flying Kick");
                                break;
                            case PlayerDodgeType.Teleport:
                                MIRIZOAudioEngine.PlaySoundWithoutEffects("Select Teleport");
                                break;
                            case PlayerDodgeType.EnergyBlast:
                                MIRIZOAudioEngine.PlaySoundWithoutEffects("Select Energy Skill");
                                break;
                        }

                        // The chosen dodge goes to player one and, in co-op, also to player two.
                        // Then the menu returns to Main with the grid zeroed.
                        Game1.Player.DodgeEngine.SetDodge(newDodgeType);
                        if (Game1.IsCoop)
                        {
                            Game1.PlayerTwo.DodgeEngine.SetDodge(newDodgeType);
                        }
                        GameState_Arcade.NewGame_RestrictLoadout();
                        menuState = LoadoutMenuState.Main;
                        itemSelectedX = 0;
                        itemSelectedY = 0;
                    }
                    break;
                default:
                    break;
            }

            base.pressedOK();
        }

        protected override void pressedCancel()
        {
            // The back sound plays in every case. From Main, the screen returns to the pause
            // mini-state the same way as the done button.
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            if (menuState == LoadoutMenuState.Main)
            {
                GameState_Playing.GetInstance().SetMiniState(MiniGameState_Pause.GetInstance());
                MiniGameState_Pause.GetInstance().ForceTransitionDone();
                MiniGameState_Pause.GetInstance().ItemSelected = 1;
            }
            else
            {
                // Leaving a submenu discards any pending weapon picks without applying them;
                // Dodges has nothing pending, because its choice applies on OK.
                newWeaponList.Clear();
                menuState = LoadoutMenuState.Main;
            }

            base.pressedCancel();
        }

        // Draw
        private void drawItem(SpriteBatch spriteBatch, Vector2 center,
            int itemIndexX, bool isHighlighted, bool isActive)
        {
            // Icons are 28 px cells in MenuItemsTexture: the normal strip starts at y 316 and the
            // highlighted strip one cell lower at y 344. The column is itemIndexX * 28, so index 6
            // reads x 168.
            int itemIndexY = 0;
            if (isHighlighted)
            {
                itemIndexY += 28;
            }

            // Inactive icons are tinted dark grey instead of hidden.
            Color colorMod = Color.White;
            if (!isActive)
            {
                colorMod = new Color(80, 80, 80);
            }

            // The origin (14, 14) is the cell centre, so center is the icon centre; scale 4 draws
            // it 112 px wide.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center,
                new Rectangle(
                    ((itemIndexX) * 28),
                    (316 + itemIndexY),
                    28,
                    28),
                colorMod,
                0.0f,
                new Vector2(14, 14),
                4.0f,
                SpriteEffects.None,
                0.0f);

            // In ArcadeNewGame mode, an extra cell from x 258 (286 when highlighted), y 228 is
            // drawn over icon indices 6 and above except 10. The locked icon (index 1) and the
            // lower unlocked indices never get it.
            if (itemIndexX >= 6
                && itemIndexX != 10
                && GameState_Playing.GameMode == GameMode.ArcadeNewGame)
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center,
                    new Rectangle(
                        258 + itemIndexY,
                        228,
                        28,
                        28),
                    colorMod,
                    0.0f,
                    new Vector2(14, 14),
                    4.0f,
                    SpriteEffects.None,
                    0.0f);
            }
        }

        /// <summary>
        /// Maps a weapon to its icon column in the sprite sheet; any type not listed uses column 0.
        /// </summary>
        private int getWeaponIndexX(PlayerWeaponType weaponType)
        {
            switch (weaponType)
            {
                case PlayerWeaponType.KatanaPistols:
                    return 3;
                case PlayerWeaponType.Pistols:
                    return 4;
                case PlayerWeaponType.Katana:
                    return 5;
                case PlayerWeaponType.RocketLauncher:
                    return 6;
                case PlayerWeaponType.LaserRifle:
                    return 7;
                case PlayerWeaponType.Chainsaw:
                    return 8;
                case PlayerWeaponType.White:
                    return 9;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Draws the weapons side by side starting at center; a null or empty list draws nothing.
        /// </summary>
        private void drawWeaponList(SpriteBatch spriteBatch, Vector2 center,
            List<PlayerWeaponType> weaponList,
            bool isHighlighted, bool isActive)
        {
            if (weaponList == null
                || weaponList.Count <= 0)
            {
                return;
            }

            // The spacing is 320 divided by the count using integer division. For example, 3
            // weapons step 106 px (offsets 0, 106, 212), and a single weapon sits at center.
            int offset = 320;
            for (int i = 0; i < weaponList.Count; i++)
            {
                drawItem(spriteBatch,
                    center + new Vector2(((offset / weaponList.Count) * (i)), 0),
                    getWeaponIndexX(weaponList[i]),
                    isHighlighted,
                    isActive);
            }
        }

        private void drawToolTips(SpriteBatch spriteBatch)
        {
            // The texts stay empty in Main; Draw calls this only outside Main.
            string Title = string.Empty;
            string Text = string.Empty;
            string Text2 = string.Empty;

            if (menuState == LoadoutMenuState.Weapons)
            {
                // Weapon tooltips follow the same row and column mapping as pressedOK, with cell
                // (0, 0) describing the confirm action.
                if (itemSelectedY == 0)
                {
                    if (itemSelectedX == 0)
                    {
                        Title = MIRIZOResource.GetString("General_Done_Label");
                        Text = MIRIZOResource.GetString("Loadout_Finalize_Desc1");
                    }
                    else if (itemSelectedX == 1)
                    {
                        Title = MIRIZOResource.GetString("Weapon_Combo_Name");
                        Text = MIRIZOResource.GetString("Weapon_Combo_Desc");
                        Text2 = MIRIZOResource.GetString("Weapon_Combo_Desc2");
                    }
                    else if (itemSelectedX == 2)
                    {
                        Title = MIRIZOResource.GetString("Weapon_Pistols_Name");
                        Text = MIRIZOResource.GetString("Weapon_Pistols_Desc");
                        Text2 = MIRIZOResource.GetString("Weapon_Pistols_Desc2");
                    }
                    else
                    {
                        Title = MIRIZOResource.GetString("Weapon_Katana_Name");
                        Text = MIRIZOResource.GetString("Weapon_Katana_Desc");
                        Text2 = MIRIZOResource.GetString("Weapon_Katana_Desc2");
                    }
                }
                else
                {
                    if (itemSelectedX == 0)
                    {
                        Title = MIRIZOResource.GetString("Weapon_Rockets_Name");
                        Text = MIRIZOResource.GetString("Weapon_Rockets_Desc");
                        Text2 = MIRIZOResource.GetString("Weapon_Rockets_Desc2");

                        // A locked cell replaces the name and description with the locked label
                        // and an unlock hint, and clears the second line.
                        if (!MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_RocketLauncher)
                        {
                            Title = MIRIZOResource.GetString("Unlocks_Locked_Label");
                            Text = MIRIZOResource.GetString("Unlocks_UnlockEasy_Desc");
                            Text2 = string.Empty;
                        }
                    }
                    else if (itemSelectedX == 1)
                    {
                        Title = MIRIZOResource.GetString("Weapon_Laser_Name");
                        Text = MIRIZOResource.GetString("Weapon_Laser_Desc");
                        Text2 = MIRIZOResource.GetString("Weapon_Laser_Desc2");

                        if (!MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_LaserRifle)
                        {
                            Title = MIRIZOResource.GetString("Unlocks_Locked_Label");
                            Text = MIRIZOResource.GetString("Unlocks_UnlockNormal_Desc");
                            Text2 = string.Empty;
                        }
                    }
                    else if (itemSelectedX == 2)
                    {
                        Title = MIRIZOResource.GetString("Weapon_Chainsaw_Name");
                        Text = MIRIZOResource.GetString("Weapon_Chainsaw_Desc");
                        Text2 = MIRIZOResource.GetString("Weapon_Chainsaw_Desc2");

                        if (!MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_Chainsaw)
                        {
                            Title = MIRIZOResource.GetString("Unlocks_Locked_Label");
                            Text = MIRIZOResource.GetString("Unlocks_UnlockHard_Desc");
                            Text2 = string.Empty;
                        }
                    }
                    else
                    {
                        Title = MIRIZOResource.GetString("Weapon_White_Name");
                        Text = MIRIZOResource.GetString("Weapon_White_Desc");
                        Text2 = MIRIZOResource.GetString("Weapon_White_Desc2");

                        if (!MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_White)
                        {
                            Title = MIRIZOResource.GetString("Unlocks_Locked_Label");
                            Text = MIRIZOResource.GetString("Unlocks_UnlockVeryHard_Desc");
                            Text2 = string.Empty;
                        }
                    }
                }
            }
            else if (menuState == LoadoutMenuState.Dodges)
            {
                // Dodge tooltips use only the column, matching the single-row dodge grid.
                if (itemSelectedX == 0)
                {
                    Title = MIRIZOResource.GetString("AirDash_Classic_Name");
                    Text = MIRIZOResource.GetString("AirDash_Classic_Desc");
                }
                else if (itemSelectedX == 1)
                {
                    Title = MIRIZOResource.GetString("AirDash_Kick_Name");
                    Text = MIRIZOResource.GetString("AirDash_Kick_Desc");
                    Text2 = MIRIZOResource.GetString("AirDash_Kick_Desc2");

                    // A locked dodge shows the locked label and an unlock hint in place of its
                    // description.
                    if (!MIRIZOSaveGameEngine.CurrentData.UnlockedDash_Kick)
                    {
                        Title = MIRIZOResource.GetString("Unlocks_Locked_Label");
                        Text = MIRIZOResource.GetString("Unlocks_UnlockNormal_Desc");
                        Text2 = string.Empty;
                    }
                }
                else if (itemSelectedX == 2)
                {
                    Title = MIRIZOResource.GetString("AirDash_Teleport_Name");
                    Text = MIRIZOResource.GetString("AirDash_Teleport_Desc");
                    Text2 = MIRIZOResource.GetString("AirDash_Teleport_Desc2");

                    if (!MIRIZOSaveGameEngine.CurrentData.UnlockedDash_Teleport)
                    {
                        Title = MIRIZOResource.GetString("Unlocks_Locked_Label");
                        Text = MIRIZOResource.GetString("Unlocks_UnlockHard_Desc");
                        Text2 = string.Empty;
                    }
                }
                else
                {
                    Title = MIRIZOResource.GetString("AirDash_Blast_Name");
                    Text = MIRIZOResource.GetString("AirDash_Blast_Desc");
                    Text2 = MIRIZOResource.GetString("AirDash_Blast_Desc2");

                    if (!MIRIZOSaveGameEngine.CurrentData.UnlockedDash_Blast)
                    {
                        Title = MIRIZOResource.GetString("Unlocks_Locked_Label");
                        Text = MIRIZOResource.GetString("Unlocks_UnlockVeryHard_Desc");
                        Text2 = string.Empty;
                    }
                }
            }

            // The two-line overload is used whenever there is no second description line,
            // including every locked cell.
            if (string.IsNullOrEmpty(Text2))
            {
                MIRIZOMenuItem.DrawToolTip(spriteBatch, Title, Text);
            }
            else
            {
                MIRIZOMenuItem.DrawToolTip(spriteBatch, Title, Text, Text2);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // A half-transparent black layer covers the whole 1280 by 720 screen, with opaque
            // bands over the top 128 px and the bottom from y 592.
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, 128));
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 128), new Color(0, 0, 0, 255));
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 592, 1280, 160), new Color(0, 0, 0, 255));

            // Swap hints appear only in Weapons with tooltips enabled. The console path and the
            // gamepad path without D-pad quick swap draw the same layout: a right-aligned hint at
            // (1136, 108), then the next-button icon, a "+" and the previous-button icon placed
            // leftward by measured widths.
            if (menuState == LoadoutMenuState.Weapons
                && MIRIZOSaveGameEngine.CurrentData.ShowToolTips)
            {
                if (Game1.IsConsoleVersion)
                {
                    Vector2 labelPosition = new Vector2(284, 27) * 4;
                    string text = MIRIZOResource.GetString("Loadout_WeapChange_Hint");
                    MIRIZOUtility.DrawStringAlignedRight(spriteBatch,
                        MIRIZOResource.FontMenuDescriptions, text, labelPosition, new Color(80, 80, 80));
                    Vector2 labelSize = MIRIZOResource.FontMenuDescriptions.MeasureString(text);
                    int labelWidth = (int)labelSize.X;

                    // Placed from the measured hint width. For example, a 200 px hint puts this
                    // button at (1136 - 240, 108 - 40) = (896, 68).
                    MIRIZOInputEngine.DrawSmallButton(spriteBatch,
                        labelPosition - new Vector2(labelWidth + 40, 40),
                        MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchNext, Color.White);

                    string text2 = "+";
                    MIRIZOUtility.DrawStringAlignedRight(spriteBatch,
                        MIRIZOResource.FontMenuDescriptions, text2, labelPosition - new Vector2(labelWidth + 80, 0), new Color(80, 80, 80));
                    Vector2 labelSize2 = MIRIZOResource.FontMenuDescriptions.MeasureString(text2);
                    int labelWidth2 = (int)labelSize2.X;

                    // The offset adds the measured width of the "+" so the previous-button icon
                    // sits left of it.
                    MIRIZOInputEngine.DrawSmallButton(spriteBatch,
                        labelPosition - new Vector2(labelWidth + labelWidth2 + 120, 40),
                        MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchPrevious, Color.White);
                }
                else
                {
                    if (MIRIZOInputEngine.IsUsingGamepad)
                    {
                        string text;
                        if (MIRIZOSaveGameEngine.CurrentData.DPadQuickSwap)
                        {
                            text = MIRIZOResource.GetString("Loadout_QuickSwapDPad_Hint");
                            MIRIZOUtility.DrawStringAlignedRight(spriteBatch,
                                MIRIZOResource.FontMenuDescriptions, text, new Vector2(284, 27) * 4, new Color(80, 80, 80));
                        }
                        else
                        {
                            Vector2 labelPosition = new Vector2(284, 27) * 4;
                            text = MIRIZOResource.GetString("Loadout_WeapChange_Hint");
                            MIRIZOUtility.DrawStringAlignedRight(spriteBatch,
                                MIRIZOResource.FontMenuDescriptions, text, labelPosition, new Color(80, 80, 80));
                            Vector2 labelSize = MIRIZOResource.FontMenuDescriptions.MeasureString(text);
                            int labelWidth = (int)labelSize.X;

                            MIRIZOInputEngine.DrawSmallButton(spriteBatch,
                                labelPosition - new Vector2(labelWidth + 40, 40),
                                MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchNext, Color.White);

                            string text2 = "+";
                            MIRIZOUtility.DrawStringAlignedRight(spriteBatch,
                                MIRIZOResource.FontMenuDescriptions, text2, labelPosition - new Vector2(labelWidth + 80, 0), new Color(80, 80, 80));
                            Vector2 labelSize2 = MIRIZOResource.FontMenuDescriptions.MeasureString(text2);
                            int labelWidth2 = (int)labelSize2.X;

                            MIRIZOInputEngine.DrawSmallButton(spriteBatch,
                                labelPosition - new Vector2(labelWidth + labelWidth2 + 120, 40),
                                MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchPrevious, Color.White);
                        }
                    }
                    else
                    {
                        // Without a gamepad, only the keyboard-and-mouse quick-swap hint is shown.
                        string text = MIRIZOResource.GetString("Loadout_QuickSwap_Hint");
                        MIRIZOUtility.DrawStringAlignedRight(spriteBatch,
                            MIRIZOResource.FontMenuDescriptions, text, new Vector2(284, 27) * 4, new Color(80, 80, 80));
                    }
                }
            }

            // The weapons label is hidden while Dodges is open, and the slot below is drawn
            // inactive.
            if (menuState != LoadoutMenuState.Dodges)
            {
                menuItemList[0].Draw(spriteBatch);
            }
            // The weapons slot is centred at (59, 51) * 4 = (236, 204) and highlighted when Main
            // selection 0 is current.
            drawItem(spriteBatch, new Vector2(14 + 45, 3 + 48) * 4, 0, ItemSelected == 0, menuState != LoadoutMenuState.Dodges);

            // During Weapons the preview shows the pending picks; otherwise it shows player one's
            // held weapons.
            if (menuState == LoadoutMenuState.Weapons)
            {
                drawWeaponList(spriteBatch, new Vector2(14 + 45, 3 + 48) * 4,
                    newWeaponList, ItemSelected == 0, menuState != LoadoutMenuState.Dodges);
            }
            else
            {
                drawWeaponList(spriteBatch, new Vector2(14 + 45, 3 + 48) * 4,
                    Game1.Player.WeaponEngine.HeldWeaponList, ItemSelected == 0, menuState != LoadoutMenuState.Dodges);
            }

            // Menu state Weapons
            drawItem(spriteBatch, new Vector2(149 + 30 * 1, 39) * 4, 2, (menuState == LoadoutMenuState.Weapons && itemSelectedX == 0 && itemSelectedY == 0) || (menuState == LoadoutMenuState.Main && ItemSelected == 0), menuState == LoadoutMenuState.Weapons);
            // Row-0 cells sit at x = (149 + 30k) * 4, that is 716, 836, 956 and 1076, which are
            // the centres of Update's 120 px hit columns, at y 156, the centre of 96..216. A
            // weapon already picked is drawn inactive.
            drawItem(spriteBatch, new Vector2(149 + 30 * 2, 39) * 4, 3, (menuState == LoadoutMenuState.Weapons && itemSelectedX == 1 && itemSelectedY == 0) || (menuState == LoadoutMenuState.Main && ItemSelected == 0), menuState == LoadoutMenuState.Weapons && !newWeaponList.Contains(PlayerWeaponType.KatanaPistols));
            drawItem(spriteBatch, new Vector2(149 + 30 * 3, 39) * 4, 4, (menuState == LoadoutMenuState.Weapons && itemSelectedX == 2 && itemSelectedY == 0) || (menuState == LoadoutMenuState.Main && ItemSelected == 0), menuState == LoadoutMenuState.Weapons && !newWeaponList.Contains(PlayerWeaponType.Pistols));
            drawItem(spriteBatch, new Vector2(149 + 30 * 4, 39) * 4, 5, (menuState == LoadoutMenuState.Weapons && itemSelectedX == 3 && itemSelectedY == 0) || (menuState == LoadoutMenuState.Main && ItemSelected == 0), menuState == LoadoutMenuState.Weapons && !newWeaponList.Contains(PlayerWeaponType.Katana));

            // A locked weapon uses icon column 1 instead of its own, but whether it is drawn
            // active still depends only on the pending list.
            int indexX = 0;
            indexX = 6;
            if (!MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_RocketLauncher)
            {
                indexX = 1;
            }
            // Row 1 sits at y (39 + 30) * 4 = 276, the centre of the 216..336 hit row.
            drawItem(spriteBatch, new Vector2(149 + 30 * 1, 39 + 30 * 1) * 4, indexX, (menuState == LoadoutMenuState.Weapons && itemSelectedX == 0 && itemSelectedY == 1) || (menuState == LoadoutMenuState.Main && ItemSelected == 0), menuState == LoadoutMenuState.Weapons && !newWeaponList.Contains(PlayerWeaponType.RocketLauncher));

            indexX = 7;
            if (!MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_LaserRifle)
            {
                indexX = 1;
            }
            drawItem(spriteBatch, new Vector2(149 + 30 * 2, 39 + 30 * 1) * 4, indexX, (menuState == LoadoutMenuState.Weapons && itemSelectedX == 1 && itemSelectedY == 1) || (menuState == LoadoutMenuState.Main && ItemSelected == 0), menuState == LoadoutMenuState.Weapons && !newWeaponList.Contains(PlayerWeaponType.LaserRifle));

            indexX = 8;
            if (!MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_Chainsaw)
            {
                indexX = 1;
            }
            drawItem(spriteBatch, new Vector2(149 + 30 * 3, 39 + 30 * 1) * 4, indexX, (menuState == LoadoutMenuState.Weapons && itemSelectedX == 2 && itemSelectedY == 1) || (menuState == LoadoutMenuState.Main && ItemSelected == 0), menuState == LoadoutMenuState.Weapons && !newWeaponList.Contains(PlayerWeaponType.Chainsaw));

            indexX = 9;
            if (!MIRIZOSaveGameEngine.CurrentData.UnlockedWeapon_White)
            {
                indexX = 1;
            }
            drawItem(spriteBatch, new Vector2(149 + 30 * 4, 39 + 30 * 1) * 4, indexX, (menuState == LoadoutMenuState.Weapons && itemSelectedX == 3 && itemSelectedY == 1) || (menuState == LoadoutMenuState.Main && ItemSelected == 0), menuState == LoadoutMenuState.Weapons && !newWeaponList.Contains(PlayerWeaponType.White));




            // The dodges label is hidden while Weapons is open.
            if (menuState != LoadoutMenuState.Weapons)
            {
                menuItemList[1].Draw(spriteBatch);
            }
            drawItem(spriteBatch, new Vector2(14 + 45, 111) * 4, 0, ItemSelected == 1, menuState != LoadoutMenuState.Weapons);

            // Outside Dodges, player one's current dodge icon (columns 10 to 13 by type) is drawn
            // over the dodges slot.
            if (menuState != LoadoutMenuState.Dodges)
            {
                indexX = 10;
                if (Game1.Player.DodgeEngine.GetCurrentDodgeType() == PlayerDodgeType.Kick)
                {
                    indexX = 11;
                }
                else if (Game1.Player.DodgeEngine.GetCurrentDodgeType() == PlayerDodgeType.Teleport)
                {
                    indexX = 12;
                }
                else if (Game1.Player.DodgeEngine.GetCurrentDodgeType() == PlayerDodgeType.EnergyBlast)
                {
                    indexX = 13;
                }

                drawItem(spriteBatch, new Vector2(14 + 45, 111) * 4, indexX, ItemSelected == 1, menuState != LoadoutMenuState.Weapons);
            }

            // Dodge cells share the weapon columns and sit at y 111 * 4 = 444, the centre of the
            // 384..504 hit row; classic (index 10) is never replaced by the locked icon.
            drawItem(spriteBatch, new Vector2(149 + 30 * 1, 111) * 4, 10,
                (menuState == LoadoutMenuState.Dodges && itemSelectedX == 0)
                || (menuState == LoadoutMenuState.Main && ItemSelected == 1),
                menuState == LoadoutMenuState.Dodges);

            indexX = 11;
            // A locked dodge uses icon column 1, like locked weapons.
            if (!MIRIZOSaveGameEngine.CurrentData.UnlockedDash_Kick)
            {
                indexX = 1;
            }
            drawItem(spriteBatch, new Vector2(149 + 30 * 2, 111) * 4, indexX,
                (menuState == LoadoutMenuState.Dodges && itemSelectedX == 1)
                || (menuState == LoadoutMenuState.Main && ItemSelected == 1),
                menuState == LoadoutMenuState.Dodges);

            indexX = 12;
            if (!MIRIZOSaveGameEngine.CurrentData.UnlockedDash_Teleport)
            {
                indexX = 1;
            }
            drawItem(spriteBatch, new Vector2(149 + 30 * 3, 111) * 4, indexX,
                (menuState == LoadoutMenuState.Dodges && itemSelectedX == 2)
                || (menuState == LoadoutMenuState.Main && ItemSelected == 1),
                menuState == LoadoutMenuState.Dodges);

            indexX = 13;
            if (!MIRIZOSaveGameEngine.CurrentData.UnlockedDash_Blast)
            {
                indexX = 1;
            }
            drawItem(spriteBatch, new Vector2(149 + 30 * 4, 111) * 4, indexX,
                (menuState == LoadoutMenuState.Dodges && itemSelectedX == 3)
                || (menuState == LoadoutMenuState.Main && ItemSelected == 1),
                menuState == LoadoutMenuState.Dodges);

            // The done button appears only in Main; the submenus show the tooltip for the current
            // cell in its place.
            if (menuState == LoadoutMenuState.Main)
            {
                menuItemList[2].Draw(spriteBatch);
            }
            else
            {
                drawToolTips(spriteBatch);
            }

            // The OK and back prompts are drawn last so they appear over the rest of the screen.
            MIRIZOGameState.DrawOkayAndBack(spriteBatch, true);
            base.Draw(spriteBatch);
        }

        /// <summary>
        /// The three menu modes that Update, the input handlers, pressedOK and Draw switch on.
        /// </summary>
        private enum LoadoutMenuState { Main, Weapons, Dodges };
    }
}
