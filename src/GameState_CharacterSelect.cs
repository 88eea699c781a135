/*
 * Runs the character select menu: six panels, one per playable character, drawn side by side, with
 * the highlighted one animating a run cycle and the rest an idle loop, while locked characters
 * show a lock icon instead. The highlighted index is the ItemSelected property, moved by
 * moveLeft/moveRight or by mouse hover in mainUpdate; the setter clamps it to 0..5 and plays the
 * move sound. mainUpdate also advances the two frame counters that drawCharacter reads, and
 * mainDraw turns the same index into a CharacterType to choose the tooltip text. On confirm,
 * pressedOK builds the player objects on GameState_Playing, and in coop a second-player partner
 * too, then switches to GameState_MainPlay.
 */
namespace Bleed_II
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    /// <summary>
    /// Only one instance exists, reached through GetInstance, so the selection and animation
    /// counters are kept between visits to this screen unless Reset is called.
    /// </summary>
    public class GameState_CharacterSelect : MIRIZOGameState
    {
        /// <summary>
        /// Idle frame column; mainUpdate keeps it in 6..8 and advances it every 150 ms.
        /// </summary>
        private int animIdleFrameX;
        /// <summary>
        /// Milliseconds gathered since the idle frame last advanced.
        /// </summary>
        private float animIdleTimer;
        /// <summary>
        /// Run frame column; mainUpdate keeps it in 0..7 and advances it every 64 ms.
        /// </summary>
        private int animRunFrameX;
        private float animRunTimer;
        /// <summary>
        /// Sheet laid out in blocks 512 pixels wide and 120 high per character; each block holds an
        /// idle row (y 0) and a run row (y 60) of frames 38 pixels wide and 60 high.
        /// </summary>
        protected Texture2D characterSprites;
        private static GameState_CharacterSelect instance;
        /// <summary>
        /// Backing field; write it through ItemSelected so the clamp and sound apply. Its value
        /// doubles as the CharacterType integer.
        /// </summary>
        private int itemSelected;

        /// <summary>
        /// Private so the only way to get the state is GetInstance.
        /// </summary>
        private GameState_CharacterSelect()
        {
        }

        /// <summary>
        /// Draws a three-slice vertical panel centred on panelPos, then the character inside it.
        /// The highlighted look comes from source rows 10 pixels lower in the same texture.
        /// </summary>
        private void drawBGPanel(SpriteBatch spriteBatch, Vector2 panelPos, CharacterType characterType)
        {
            // Depends on the enum order matching the left-to-right panel order and the selection
            // index.
            bool isHighlighted = ((int) characterType) == this.ItemSelected;
            int offsetY = 0;
            if (isHighlighted)
            {
                offsetY = 10;
            }
            // 25 units at the 4x scale puts each cap 100 screen pixels from the centre. The middle
            // strip, 2 source pixels stretched by 96, is 192 pixels tall and reaches 96 each way,
            // so the 16-pixel caps overlap its ends.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, panelPos - new Vector2(0f, 25f) * 4f, new Rectangle(0x14e, offsetY + 0x1ec, 0x2c, 4), Color.White, 0f, new Vector2(22f, 2f), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, panelPos, new Rectangle(0x14e, offsetY + 0x1f0, 0x2c, 2), Color.White, 0f, new Vector2(22f, 1f), new Vector2(1f, 24f) * 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, panelPos + new Vector2(0f, 25f) * 4f, new Rectangle(0x14e, offsetY + 0x1f2, 0x2c, 4), Color.White, 0f, new Vector2(22f, 2f), 4f, SpriteEffects.None, 0f);
            this.drawCharacter(spriteBatch, panelPos, isHighlighted, characterType);
        }

        /// <summary>
        /// Picks the sprite block (column, row) for the main character and a partner block for coop
        /// player two. The starting values 0,0 and 0,1 are what Wryn and any unmatched type use. A
        /// locked character draws only the lock icon.
        /// </summary>
        private void drawCharacter(SpriteBatch spriteBatch, Vector2 charPos, bool isHighlighted, CharacterType characterType)
        {
            int column = 0;
            int row = 0;
            bool isLocked = false;
            int partnerColumn = 0;
            int partnerRow = 1;
            if (characterType == CharacterType.Plucky)
            {
                column = 1;
                row = 1;
                partnerColumn = 1;
                partnerRow = 5;
                if (!MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_Plucky)
                {
                    isLocked = true;
                }
            }
            else if (characterType == CharacterType.Valentine)
            {
                column = 1;
                row = 0;
                partnerColumn = 1;
                partnerRow = 4;
                if (!MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_Valentine)
                {
                    isLocked = true;
                }
            }
            else if (characterType == CharacterType.White)
            {
                column = 1;
                row = 2;
                partnerColumn = 0;
                partnerRow = 5;
                if (!MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_White)
                {
                    isLocked = true;
                }
            }
            else if (characterType == CharacterType.ClawedGirl)
            {
                column = 0;
                row = 3;
                partnerColumn = 0;
                partnerRow = 4;
                if (!MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_ClawedGirl)
                {
                    isLocked = true;
                }
            }
            else if (characterType == CharacterType.Rival)
            {
                column = 0;
                row = 2;
                partnerColumn = 0;
                partnerRow = 0;
                if (!MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_Rival)
                {
                    isLocked = true;
                }
            }
            if (isLocked)
            {
                int lockOffsetY = 0;
                if (isHighlighted)
                {
                    // Highlighted lock icon sits 28 source pixels below the normal one.
                    lockOffsetY = 0x1c;
                }
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, charPos, new Rectangle(0x20, 320 + lockOffsetY, 20, 20), Color.White, 0f, new Vector2(10f, 10f), 4f, SpriteEffects.None, 0f);
            }
            else
            {
                // Unhighlighted characters use idle frames from the block's first row; the
                // highlighted one uses run frames from the second row.
                int frameX = this.animIdleFrameX;
                int frameY = 0;
                if (isHighlighted)
                {
                    frameX = this.animRunFrameX;
                    frameY = 1;
                }
                // In coop the pair splits around the panel centre, 8 pixels each way, or 32 when
                // highlighted. The partner is also raised 16 pixels.
                int coopOffsetX = 0;
                if (Game1.IsCoop)
                {
                    coopOffsetX = 8;
                    if (isHighlighted)
                    {
                        coopOffsetX = 0x20;
                    }
                    // Partner is drawn first; Deferred sorting draws in call order, so the main
                    // character overlaps it. Example: Valentine highlighted on run frame 3 gives a
                    // partner source of x = 512 + 3*38 = 626, y = 4*120 + 60 = 540.
                    spriteBatch.Draw(this.characterSprites, charPos + new Vector2((float) coopOffsetX, -16f), new Rectangle((partnerColumn * 0x200) + (frameX * 0x26), (partnerRow * 120) + (frameY * 60), 0x26, 60), Color.White, 0f, new Vector2(19f, 36f), 4f, SpriteEffects.None, 0f);
                }
                // Example: the same frame for Valentine's own block (1,0) reads from x 626, y 60.
                // The origin (19,36) centres the frame horizontally and sets the pivot 36 of 60
                // pixels down.
                spriteBatch.Draw(this.characterSprites, charPos - new Vector2((float) coopOffsetX, 0f), new Rectangle((column * 0x200) + (frameX * 0x26), (row * 120) + (frameY * 60), 0x26, 60), Color.White, 0f, new Vector2(19f, 36f), 4f, SpriteEffects.None, 0f);
            }
        }

        /// <summary>
        /// Fills a title and up to two description lines for the tooltip. A locked character gets
        /// the locked label plus an unlock hint: the easy hint for Rival and ClawedGirl, normal for
        /// White, hard for Valentine and very hard for Plucky. The default branch handles Wryn with
        /// a single line.
        /// </summary>
        private void drawDescription(SpriteBatch spriteBatch, CharacterType characterType)
        {
            string text = string.Empty;
            string description = string.Empty;
            string description2 = string.Empty;
            switch (characterType)
            {
                case CharacterType.Rival:
                    if (!MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_Rival)
                    {
                        text = MIRIZOResource.GetString("Unlocks_Locked_Label");
                        description = MIRIZOResource.GetString("Unlocks_UnlockEasy_Desc");
                        // break inside the if leaves the switch, so a locked character never loads
                        // its own strings and description2 stays empty.
                        break;
                    }
                    text = MIRIZOResource.GetString("Characters_Rival_Label");
                    description = MIRIZOResource.GetString("Characters_Rival_Desc1");
                    description2 = MIRIZOResource.GetString("Characters_Rival_Desc2");
                    break;

                case CharacterType.ClawedGirl:
                    if (!MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_ClawedGirl)
                    {
                        text = MIRIZOResource.GetString("Unlocks_Locked_Label");
                        description = MIRIZOResource.GetString("Unlocks_UnlockEasy_Desc");
                        break;
                    }
                    text = MIRIZOResource.GetString("Characters_CGirl_Label");
                    description = MIRIZOResource.GetString("Characters_CGirl_Desc1");
                    description2 = MIRIZOResource.GetString("Characters_CGirl_Desc2");
                    break;

                case CharacterType.White:
                    if (!MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_White)
                    {
                        text = MIRIZOResource.GetString("Unlocks_Locked_Label");
                        description = MIRIZOResource.GetString("Unlocks_UnlockNormal_Desc");
                        break;
                    }
                    text = MIRIZOResource.GetString("Characters_White_Label");
                    description = MIRIZOResource.GetString("Characters_White_Desc1");
                    description2 = MIRIZOResource.GetString("Characters_White_Desc2");
                    break;

                case CharacterType.Valentine:
                    if (!MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_Valentine)
                    {
                        text = MIRIZOResource.GetString("Unlocks_Locked_Label");
                        description = MIRIZOResource.GetString("Unlocks_UnlockHard_Desc");
                        break;
                    }
                    text = MIRIZOResource.GetString("Characters_Valentine_Label");
                    description = MIRIZOResource.GetString("Characters_Valentine_Desc1");
                    description2 = MIRIZOResource.GetString("Characters_Valentine_Desc2");
                    break;

                case CharacterType.Plucky:
                    if (!MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_Plucky)
                    {
                        text = MIRIZOResource.GetString("Unlocks_Locked_Label");
                        description = MIRIZOResource.GetString("Unlocks_UnlockVeryHard_Desc");
                        break;
                    }
                    text = MIRIZOResource.GetString("Characters_Plucky_Label");
                    description = MIRIZOResource.GetString("Characters_Plucky_Desc1");
                    description2 = MIRIZOResource.GetString("Characters_Plucky_Desc2");
                    break;

                default:
                    text = MIRIZOResource.GetString("Characters_Wryn_Label");
                    description = MIRIZOResource.GetString("Characters_Wryn_Desc");
                    break;
            }
            MIRIZOMenuItem.DrawToolTip(spriteBatch, text, description, description2);
        }

        /// <summary>
        /// Created on first call; every later call returns the same object.
        /// </summary>
        public static GameState_CharacterSelect GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_CharacterSelect();
            }
            return instance;
        }

        /// <summary>
        /// Wryn and any value outside the listed cases count as available; the others follow the
        /// save data's unlock flags.
        /// </summary>
        private bool isCharacterAvailable(CharacterType characterType)
        {
            switch (characterType)
            {
                case CharacterType.Wryn:
                    return true;

                case CharacterType.Rival:
                    return MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_Rival;

                case CharacterType.ClawedGirl:
                    return MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_ClawedGirl;

                case CharacterType.White:
                    return MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_White;

                case CharacterType.Valentine:
                    return MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_Valentine;

                case CharacterType.Plucky:
                    return MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_Plucky;
            }
            return true;
        }

        /// <summary>
        /// The draw code reads this sheet, so content must be loaded before the first draw.
        /// </summary>
        protected override void loadContent()
        {
            this.characterSprites = Game1.Instance.Content.Load<Texture2D>("Sprites/Cinematics/playerCinematics");
        }

        /// <summary>
        /// Coordinates are written in quarter units and multiplied by 4, so panel centres fall at x
        /// 200, 376, 552, 728, 904 and 1080, 176 pixels apart, at y 392. mainUpdate's mouse zones
        /// are built on these positions. Background, titles, panels, tooltip and buttons are drawn
        /// in that order, back to front.
        /// </summary>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            MIRIZOGameState.GameStateBackground.Draw(spriteBatch);
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, new Vector2(160f, 27f) * 4f, new Rectangle(0x88, 0x1da, 230, 0x20), Color.White, 0f, new Vector2(115f, 16f), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, new Vector2(160f, 53f) * 4f, new Rectangle(0x16e, 0x1da, 0x92, 0x20), Color.White, 0f, new Vector2(73f, 16f), 4f, SpriteEffects.None, 0f);
            this.drawBGPanel(spriteBatch, new Vector2(50f, 98f) * 4f, CharacterType.Wryn);
            this.drawBGPanel(spriteBatch, new Vector2(94f, 98f) * 4f, CharacterType.Rival);
            this.drawBGPanel(spriteBatch, new Vector2(138f, 98f) * 4f, CharacterType.ClawedGirl);
            this.drawBGPanel(spriteBatch, new Vector2(182f, 98f) * 4f, CharacterType.White);
            this.drawBGPanel(spriteBatch, new Vector2(226f, 98f) * 4f, CharacterType.Valentine);
            this.drawBGPanel(spriteBatch, new Vector2(270f, 98f) * 4f, CharacterType.Plucky);
            // The cast is always a defined CharacterType because the setter clamps to 0..5.
            this.drawDescription(spriteBatch, (CharacterType) this.ItemSelected);
            MIRIZOGameState.DrawOkayAndBack(spriteBatch, true);
            spriteBatch.End();
        }

        protected override void moveLeft()
        {
            // Moving past an end leaves the index where it was, but the move sound still plays,
            // because the setter compares before it clamps.
            this.ItemSelected--;
            base.moveLeft();
        }

        protected override void moveRight()
        {
            this.ItemSelected++;
            base.moveRight();
        }

        /// <summary>
        /// Plays the back sound and switches to GameState_MainPlay without assigning any players.
        /// </summary>
        protected override void pressedCancel()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            MIRIZOGameStateEngine.ChangeGameState(GameState_MainPlay.GetInstance());
            base.pressedCancel();
        }

        /// <summary>
        /// A locked choice only plays the back sound and stays on this screen. An available one
        /// assigns PlayerOne, and in coop PlayerTwo, before the state change.
        /// </summary>
        protected override void pressedOK()
        {
            if (this.isCharacterAvailable((CharacterType) this.ItemSelected))
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                switch (((CharacterType) this.ItemSelected))
                {
                    case CharacterType.Rival:
                        GameState_Playing.PlayerOne = new Player_Rival();
                        if (Game1.IsCoop)
                        {
                            // Rival's coop partner is Player_Wryn, not a dedicated second-player
                            // class.
                            GameState_Playing.PlayerTwo = new Player_Wryn();
                        }
                        break;

                    case CharacterType.ClawedGirl:
                        GameState_Playing.PlayerOne = new Player_ClawedGirl();
                        if (Game1.IsCoop)
                        {
                            GameState_Playing.PlayerTwo = new Player_ClawedGirl_P2();
                        }
                        break;

                    case CharacterType.White:
                        GameState_Playing.PlayerOne = new Player_White();
                        if (Game1.IsCoop)
                        {
                            GameState_Playing.PlayerTwo = new Player_White_P2();
                        }
                        break;

                    case CharacterType.Valentine:
                        GameState_Playing.PlayerOne = new Player_Valentine();
                        if (Game1.IsCoop)
                        {
                            GameState_Playing.PlayerTwo = new Player_Valentine_P2();
                        }
                        break;

                    case CharacterType.Plucky:
                        GameState_Playing.PlayerOne = new Player_Plucky();
                        if (Game1.IsCoop)
                        {
                            GameState_Playing.PlayerTwo = new Player_Plucky_P2();
                        }
                        break;

                    default:
                        GameState_Playing.PlayerOne = new Player_Wryn();
                        if (Game1.IsCoop)
                        {
                            // Wryn's coop partner is Player_Twyn.
                            GameState_Playing.PlayerTwo = new Player_Twyn();
                        }
                        break;
                }
                // Runs after the players are assigned, so the next state finds them already set.
                MIRIZOGameStateEngine.ChangeGameState(GameState_MainPlay.GetInstance());
            }
            else
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            }
            // Base handling runs whether or not the choice was accepted.
            base.pressedOK();
        }

        public override void ReloadMenus()
        {
        }

        public override void Reset()
        {
            // Returns the highlight to Wryn; the setter plays the move sound if another index was
            // selected before.
            this.ItemSelected = 0;
            base.Reset();
        }

        protected override void backgroundUpdate(GameTime gameTime)
        {
            // Keeps the shared menu background animating.
            MIRIZOGameState.GameStateBackground.Update(gameTime);
            base.backgroundUpdate(gameTime);
        }

        /// <summary>
        /// Maps mouse hover to a panel, confirms on a fresh left click, cancels on a fresh right
        /// click, then steps the animation timers.
        /// </summary>
        protected override void mainUpdate(GameTime gameTime)
        {
            // Hover band spans x 112..1168, which is the outer panel centres (200 and 1080) plus
            // 88 pixels each side, and y 280..496 around the panel centre at 392.
            if ((((Game1.CursorPosition_ScreenSpace.X > 112f) && (Game1.CursorPosition_ScreenSpace.X < 1168f)) && (Game1.CursorPosition_ScreenSpace.Y > 280f)) && (Game1.CursorPosition_ScreenSpace.Y < 496f))
            {
                // 0x120 is 288. The thresholds 288, 464, 640, 816 and 992 are the midpoints
                // between neighbouring panel centres; for example, x = 500 lies between 464 and
                // 640 and selects index 2.
                if (Game1.CursorPosition_ScreenSpace.X < 0x120)
                {
                    this.ItemSelected = 0;
                }
                else if (Game1.CursorPosition_ScreenSpace.X < 464f)
                {
                    this.ItemSelected = 1;
                }
                else if (Game1.CursorPosition_ScreenSpace.X < 640f)
                {
                    this.ItemSelected = 2;
                }
                else if (Game1.CursorPosition_ScreenSpace.X < 816f)
                {
                    this.ItemSelected = 3;
                }
                else if (Game1.CursorPosition_ScreenSpace.X < 992f)
                {
                    this.ItemSelected = 4;
                }
                else
                {
                    this.ItemSelected = 5;
                }
                // A click counts only on the frame the button goes down (previous state not
                // pressed) and never during a screen transition. It confirms the panel just chosen
                // by hover above.
                if ((Game1.MouseState.LeftButton == ButtonState.Pressed) && ((Game1.PreviousMouseState.LeftButton != ButtonState.Pressed) && !MIRIZOGameStateEngine.InTransition))
                {
                    this.pressedOK();
                }
            }
            // Right click cancels anywhere on screen, not only inside the hover band.
            if ((Game1.MouseState.RightButton == ButtonState.Pressed) && ((Game1.PreviousMouseState.RightButton != ButtonState.Pressed) && !MIRIZOGameStateEngine.InTransition))
            {
                this.pressedCancel();
            }
            base.mainUpdate(gameTime);
            // Example at 16 ms per frame: 9 frames make 144, which is under 150, so the idle frame
            // steps every 10th frame. The timer resets to 0, so the extra milliseconds are
            // dropped.
            this.animIdleTimer += ((float) gameTime.ElapsedGameTime.Milliseconds);
            if (this.animIdleTimer >= 150f)
            {
                this.animIdleFrameX++;
                this.animIdleTimer = 0f;
            }
            // Wraps 8 to 6. It also lifts the starting value 0 to 6 on the first update, so idle
            // never shows frames 0..5.
            if ((this.animIdleFrameX > 8) || (this.animIdleFrameX < 6))
            {
                this.animIdleFrameX = 6;
            }
            this.animRunTimer += ((float) gameTime.ElapsedGameTime.Milliseconds);
            // At 16 ms per frame this reaches exactly 64 on every 4th frame.
            if (this.animRunTimer >= 64f)
            {
                this.animRunFrameX++;
                this.animRunTimer = 0f;
            }
            // Wraps the run cycle from 7 back to 0.
            if ((this.animRunFrameX < 0) || (this.animRunFrameX > 7))
            {
                this.animRunFrameX = 0;
            }
        }

        /// <summary>
        /// Selection index for the panels, kept in 0..5; every change of selection goes through
        /// this setter.
        /// </summary>
        public int ItemSelected
        {
            get
            {
                return this.itemSelected;
            }
            set
            {
                // The sound choice uses the value before clamping, so a request of 6 while already
                // on 5 still plays the move sound.
                if (this.itemSelected != value)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                }
                this.itemSelected = value;
                if (this.itemSelected < 0)
                {
                    this.itemSelected = 0;
                }
                if (this.itemSelected > 5)
                {
                    this.itemSelected = 5;
                }
            }
        }

        /// <summary>
        /// Declaration order sets the panel order, left to right, and the integer stored in
        /// ItemSelected.
        /// </summary>
        private enum CharacterType
        {
            Wryn,
            Rival,
            ClawedGirl,
            White,
            Valentine,
            Plucky
        }
    }
}
