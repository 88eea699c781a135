/*
 * Plays the animated intro that runs before the main menu: a timed run of logo, credit and title
 * cards, then the game logo sliding together and a widening square wipe that closes the state.
 * Update moves cinePhase, a step counter, on once cineTimer passes each step's wait in
 * milliseconds. Along the way it sets introState, the black overlay alpha and the sprite offsets,
 * and Draw reads those same fields to choose and place what it shows. Phases below
 * INTRO_OVER_AT_PHASE are the cinematic; phases from it upward are the logo slide and the wipe.
 * Console builds add a save-corruption dialog and two extra logo cards at the front, and input can
 * jump to the logo once the skip phase has passed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    /// <summary>
    /// Single shared state reached through GetInstance; Reset rewinds the phase, the fades and the
    /// logo positions, so a new showing starts from phase 0 only after Reset.
    /// </summary>
    public class MiniGameState_Intro : MiniGameState
    {
        /// <summary>
        /// Created on the first GetInstance call and reused by every later call.
        /// </summary>
        private static MiniGameState_Intro instance;

        /// <summary>
        /// Set 50/50 in Reset; in the two-sprite credit card it swaps which sprite is drawn on the
        /// left and which on the right.
        /// </summary>
        private bool welremexFirst;

        /// <summary>
        /// Loaded in loadContent; Draw cuts 320-wide cards from it at y 0, 180 and 360 and picks
        /// one by introState.
        /// </summary>
        Texture2D consoleLogos;

        /// <summary>
        /// Chooses the card Draw shows while the cinematic runs; None draws no card, leaving only
        /// the ring, bars and black overlay.
        /// </summary>
        private enum IntroState
        {
            None,
            CreditIan,
            CreditOther,
            Wryn,
            Valentine,
            Digerati,
            Nephilim
        }

        /// <summary>
        /// Set by Update at phase changes and read by Draw only while cinePhase is below
        /// INTRO_OVER_AT_PHASE.
        /// </summary>
        private IntroState introState;
        /// <summary>
        /// Step counter: 0-29 is the cinematic, 1000-1002 the logo slide, 1003 and above the wipe;
        /// phases 30-999 only pass through the final else branch of Update.
        /// </summary>
        private int cinePhase;
        /// <summary>
        /// Milliseconds spent in the current phase; most phase changes zero it, and phase 13 sets
        /// it negative so phase 14 waits longer.
        /// </summary>
        private float cineTimer;

        /// <summary>
        /// Private, so GetInstance is the only way to obtain the state.
        /// </summary>
        private MiniGameState_Intro()
        {
        }

        /// <summary>
        /// Creates the instance on first use and returns the same one on every later call.
        /// </summary>
        public static MiniGameState_Intro GetInstance()
        {
            if (instance == null)
                instance = new MiniGameState_Intro();
            return instance;
        }

        /// <summary>
        /// The intro is laid out in 320x180 units, drawn 4 times larger on the 1280x720 screen.
        /// </summary>
        private static int SIZE_MULTIPLIER { get { return 4; } }

        /// <summary>
        /// Reset starts the wipe at this minimum, where the window left between the black bars is
        /// 80 px wide.
        /// </summary>
        private float CIRCLE_SCALE_MIN { get { return 0.5f; } }
        /// <summary>
        /// The wipe adds 0.75 per frame and calls CloseMe once circleScale reaches this value, by
        /// which point the window is 1600 px wide, wider than the 1280 px screen.
        /// </summary>
        private float CIRCLE_SCALE_MAX { get { return 10f; } }

        private float circleScale = 1f;
        private byte circleMiddleAlpha
        {
            get
            {
                // Maps circleScale from 0.5..2 onto 255..0, clamping outside that range; for
                // example a scale of 1.25 gives (0.75 / 1.5) = 0.5, Lerp gives 127.5, and the byte
                // cast makes 127.
                return (byte)MathHelper.Lerp(255f, 0f, (MathHelper.Clamp(circleScale, this.CIRCLE_SCALE_MIN, 2f) - this.CIRCLE_SCALE_MIN) / (2f - this.CIRCLE_SCALE_MIN));
            }
        }

        /// <summary>
        /// First phase where the user can skip to the menu without CUTTING OFF the BLEED2 logo popping up at the end.
        /// </summary>
        private int CAN_SKIP_TO_MENU_AFTER_PHASE
        {
            get
            {
                // pressedOK skips only when cinePhase is above this value, so PC builds can skip
                // from phase 14 on and console builds from phase 15 on, after phase 14 has started
                // the intro music.
                return Game1.IsConsoleVersion ? 14 : 13;
            }
        }

        protected override void loadContent()
        {
            // Only the console logo sheet is loaded here; the other sprites come from shared
            // engine textures.
            this.consoleLogos = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/consoleIntro");
        }

        public override void ReloadMenus()
        {
            //no menu items to reload here!
        }

        public override void Reset(MIRIZOGameState parent)
        {
            // Next(0, 2) returns 0 or 1, so each reset has an even chance of either credit order.
            if (MIRIZOGameStateEngine.MenuRandom.Next(0, 2) == 1)
                welremexFirst = true;
            else
                welremexFirst = false;

            // Starts the wipe at its smallest, so only the central 80 px window is clear of the
            // black bars.
            this.circleScale = CIRCLE_SCALE_MIN;

            // Places the two logo halves 1400 px to either side of their targets (350 * 4), off
            // screen, ready for the slide in phases 1001-1002.
            introBleedPosition = INTRO_BLEED_TARGET_POS + new Vector2(INTRO_OFFSET_INITIAL, 0f);
            intro2Position = INTRO_2_TARGET_POS - new Vector2(INTRO_OFFSET_INITIAL, 0f);

            // None keeps Draw from showing any card until phase 4 picks one.
            this.introState = IntroState.None;

            // Rewinds every field the cards draw with, so nothing from an earlier showing shows
            // through.
            this.ValentineFaceX = -1;
            this.tvGlowTimer = -1f;
            this.valentineOffsetY = 0f;
            this.firstHeadline = true;
            this.headlineOffsetX = 0f;
            this.HeadlineAlpha = 0;
            this.cineBlackAlpha = 0;

            // Phase 0 decides on the next Update whether to show the corruption dialog or go
            // straight to the opening pause.
            this.cinePhase = 0;
            this.cineTimer = 0f;

            base.Reset(parent);
        }

        /// <summary>
        /// Set only through Alert_SaveFileIsCorrupted and cleared when the dialog is confirmed;
        /// phase 0 reads it, so on console it must be set before that first Update to show the
        /// dialog.
        /// </summary>
        private bool corruptSave_isFileCorrupt;
        /// <summary>
        /// The dialog opens with the first of its two options selected.
        /// </summary>
        private bool corruptSave_isRestoreBackupSelected = true;

        /// <summary>
        /// Will show the file corruption dialog.
        /// </summary>
        public void Alert_SaveFileIsCorrupted()
        {
            // Update checks this flag only on console builds, and only at phase 0.
            this.corruptSave_isFileCorrupt = true;
        }

        protected override void moveUp()
        {
            // Moving up and down only changes the selection while the dialog is on screen in phase
            // 2; with two options, up always picks the first.
            if (this.corruptSave_isFileCorrupt && this.cinePhase == 2)
            {
                this.corruptSave_isRestoreBackupSelected = true;
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
            }
        }

        protected override void moveDown()
        {
            // Down always picks the second option, so there is no wrap-around between the two.
            if (this.corruptSave_isFileCorrupt && this.cinePhase == 2)
            {
                this.corruptSave_isRestoreBackupSelected = false;
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
            }
        }

        /// <summary>
        /// Confirms the dialog: clearing the flag hides it, and phase 3 passes straight to the
        /// opening pause in phase 4 on the next Update.
        /// </summary>
        void corruptSave_pressedOK()
        {
            if (this.corruptSave_isRestoreBackupSelected)
            {
            }

            this.corruptSave_isFileCorrupt = false;
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");

            this.cinePhase = 3;
            this.cineTimer = 0;
        }

        /// <summary>
        /// Shifts the whole dialog horizontally in 320x180 layout units; both offsets are added
        /// before the multiply by SIZE_MULTIPLIER.
        /// </summary>
        private int CORRUPT_DATA_MENU_OFFSET_X
        {
            get
            {
                return 0;
            }
        }

        private int CORRUPT_DATA_MENU_OFFSET_Y
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Covers the screen with black, then draws both options with highlight colours chosen by
        /// the current selection, and last the cursor beside the selected one.
        /// </summary>
        private void corruptSave_draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), Color.Black);

            // At zero offsets the labels sit at (86, 80) and (86, 94) layout units, that is (344,
            // 320) and (344, 376) on screen.
            MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(86 + CORRUPT_DATA_MENU_OFFSET_X, 80 + CORRUPT_DATA_MENU_OFFSET_Y) * SIZE_MULTIPLIER, "RESTORE BACKUP", MIRIZOMenuItem.GetColourBG(this.corruptSave_isRestoreBackupSelected), MIRIZOMenuItem.GetColourFG(this.corruptSave_isRestoreBackupSelected));
            MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(86 + CORRUPT_DATA_MENU_OFFSET_X, 94 + CORRUPT_DATA_MENU_OFFSET_Y) * SIZE_MULTIPLIER, "CONTINUE WITH NEW SAVE", MIRIZOMenuItem.GetColourBG(!this.corruptSave_isRestoreBackupSelected), MIRIZOMenuItem.GetColourFG(!this.corruptSave_isRestoreBackupSelected));

            // The cursor line is 8 units below each label's line: 88 for the first option, 102 for
            // the second.
            int yOffset = 88;
            if (!this.corruptSave_isRestoreBackupSelected)
                yOffset = 102;

            // A 9x16 cursor sprite centred on (5, 8) and scaled 4x, placed 8 units left of the
            // labels.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(78 + CORRUPT_DATA_MENU_OFFSET_X, yOffset + CORRUPT_DATA_MENU_OFFSET_Y) * SIZE_MULTIPLIER, new Rectangle(270, 16, 9, 16), Color.White, 0, new Vector2(5, 8), SIZE_MULTIPLIER, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Alpha of the full-screen black overlay that Draw lays over the cinematic cards; fades
        /// move it between 0 and 255.
        /// </summary>
        private int cineBlackAlpha;
        private int CineBlackAlpha
        {
            get
            {
                return this.cineBlackAlpha;
            }
            set
            {
                // Clamped to 0..255 so the Lerp results, and the byte cast in Draw, stay in range.
                this.cineBlackAlpha = (int)MathHelper.Clamp((float)value, 0f, 255f);
            }
        }

        /// <summary>
        /// Counts down in milliseconds during the cinematic; while it is negative the lit look is
        /// used, and while positive the dimmer tint.
        /// </summary>
        private float tvGlowTimer = -1f;

        private Color tvGlowColour
        {
            get
            {
                // A non-negative timer gives a 224 grey tint; a negative one gives plain white and
                // makes Draw paint the TV sprites a second time.
                if (this.tvGlowTimer >= 0f)
                {
                    return new Color(224, 224, 224);
                }

                return Color.White;
            }
        }

        /// <summary>
        /// Which face frame to draw in the monitor card: -1 draws none, 0 to 2 pick one of three 42
        /// px wide frames.
        /// </summary>
        private int valentineFaceX = -1;
        private int ValentineFaceX
        {
            get
            {
                return this.valentineFaceX;
            }
            set
            {
                // Clamped to -1..2, so the source rectangle x stays between 856 and 982.
                this.valentineFaceX = (int)MathHelper.Clamp((float)value, -1f, 2f);
            }
        }

        /// <summary>
        /// Picks between the two headline rows and the clamp range used for the headline's
        /// horizontal slide.
        /// </summary>
        private bool firstHeadline = true;
        private float headlineOffsetX = 0f;
        /// <summary>
        /// Backing field for HeadlineAlpha; always set through the property so the clamp applies.
        /// </summary>
        private int headlineAlpha;

        private int HeadlineTextureOffsetY
        {
            get
            {
                // The first headline row is at y 790 in the texture and the second 24 px below it.
                if (this.firstHeadline)
                {
                    return 0;
                }

                return 24;
            }
        }

        private int HeadlineAlpha
        {
            get
            {
                return this.headlineAlpha;
            }
            set
            {
                // Capped at 192, so the 255 set in phases 16 and 22 draws the headline band and
                // text at 192.
                this.headlineAlpha = (int)MathHelper.Clamp((float)value, 0f, 192f);
            }
        }

        /// <summary>
        /// Raw vertical offset in pixels for the monitor card; Update moves it toward 0 by 1.5 per
        /// frame.
        /// </summary>
        private float valentineOffsetY;

        private float ValentineOffsetY
        {
            get
            {
                // The figure moves at a fifth of the TV's speed: when the raw offset is -200 the
                // figure is 40 px up.
                return this.valentineOffsetY * 0.2f;
            }
        }

        private float ValentineTVOffsetY
        {
            get
            {
                // The TV part uses the raw offset, so it starts 200 px higher than its resting
                // place.
                return this.valentineOffsetY;
            }
        }

        private int INTRO_OVER_AT_PHASE
        { 
            get
            {
                // First phase after the cinematic; Update and Draw switch to the logo slide and
                // wipe from here.
                return 1000;
            }
        }

        /// <summary>
        /// Runs the sequence one step per frame: shared animations first, then the branch for the
        /// current phase, then skip input, then the base update.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Time unit in milliseconds for the phase waits: 4 units is a 132 ms fade, 6 * 10
            // units a 1980 ms hold.
            int multiplier = 33;
            float speedMult = 0.4f;
            // The headline slides left 0.4 px per frame; the clamp stops it at the end of its
            // range.
            this.headlineOffsetX -= speedMult * 1f;

            if (this.firstHeadline)
            {
                // The first headline starts at 128 in phase 16 and takes 240 frames to reach 32.
                this.headlineOffsetX = MathHelper.Clamp(this.headlineOffsetX, 32f, 128f);
            }
            else
            {
                // The second headline starts at -32 in phase 22 and slides to -128 over 240
                // frames.
                this.headlineOffsetX = MathHelper.Clamp(this.headlineOffsetX, -128f, -32f);
            }

            // Rises 1.5 px per frame and stops at 0; from the -200 set in phase 26 that takes 134
            // frames.
            this.valentineOffsetY = MathHelper.Clamp(this.valentineOffsetY + 1.5f, -200f, 0f);

            if (this.cinePhase < INTRO_OVER_AT_PHASE)
            {
                // The two branches lead to different paths: console with a corrupt save goes
                // through the dialog in phases 1-3, and everything else goes straight to the 400
                // ms pause in phase 4.
                if (this.cinePhase == 0) // Cinematic starts
                {
                    //jump to console intro if console version and save corrupt
                    if (Game1.IsConsoleVersion && corruptSave_isFileCorrupt) {
                        this.cinePhase++;
                        this.cineTimer = 0;
                    } else {
                        this.cinePhase = 4;
                        this.cineTimer = 0;
                    }
                }
                else if (this.cinePhase == 1) {
                    // Phase 1 lasts one frame; Draw shows the dialog from phase 1 while the flag
                    // is set.
                    this.cinePhase++;
                    this.cineTimer = 0;
                }
                else if (this.cinePhase == 2)
                {
                    //corrupt save (console intro only)
                    //this is handled by cycling through buttons (move up/down) until ok'd.
                }
                else if (this.cinePhase == 3) {
                    //console stuff
                    this.cinePhase++;
                    // The dialog is gone once confirmed, so phase 3 only hands on to the opening
                    // pause.
                    this.cineTimer = 0;

                }
                else if (this.cinePhase == 4)
                {
					// The screen stays empty while the opening 400 ms pause runs.
					this.introState = IntroState.None;
					
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // ElapsedGameTime.Milliseconds is the milliseconds part of the frame's
                    // TimeSpan, added up each frame until the wait passes.
                    if (this.cineTimer >= 400)
                    {
                        this.cineTimer = 0f;
                        this.cinePhase++;
                        // Starts the next card fully covered so that its phase can fade it in.
                        this.CineBlackAlpha = 255;
						if (Game1.IsConsoleVersion) {
							// Console builds go to the first console logo card in phase 5.
							this.introState = IntroState.Digerati;
						} else {
							// PC builds skip phases 5-13 and go to phase 14 with the credit card
							// already showing and no fade.
							this.introState = IntroState.CreditIan;
							this.cinePhase = 14;
						}
                    }
                }
                else if (this.cinePhase == 5)
                {
                    // First console logo card: fade in over 132 ms, hold 1980 ms (phase 6), fade
                    // out over 132 ms (phase 7).
                    this.introState = IntroState.Digerati;

                    float fadeTime = (float)(4 * multiplier);

                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // Lerps the overlay from 255 down to 0; at 66 ms the fraction is 0.5 and the
                    // alpha is 127.
                    this.CineBlackAlpha = (int)MathHelper.Lerp(255f, 0f, MathHelper.Clamp(this.cineTimer / fadeTime, 0f, 1f));
                    if (this.cineTimer >= fadeTime)
                    {
                        this.CineBlackAlpha = 0;
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 6)
                {
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // Holds the card for 6 * 33 * 10 = 1980 ms.
                    if (this.cineTimer >= (float)(6 * multiplier * 10))
                    {
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 7)
                {
                    float fadeTime = (float)(4 * multiplier);

                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // Fades the overlay back up to black over 132 ms.
                    this.CineBlackAlpha = (int)MathHelper.Lerp(0f, 255f, MathHelper.Clamp(this.cineTimer / fadeTime, 0f, 1f));
                    if (this.cineTimer >= fadeTime)
                    {
                        // At full black the card is removed and the overlay cleared, which shows
                        // the same black screen with nothing drawn.
                        this.introState = IntroState.None;

                        this.CineBlackAlpha = 0;
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 8)
                {
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // A 231 ms black gap before the next card.
                    if (this.cineTimer >= (float)(7 * multiplier))
                    {
                        // Second console logo card, again starting under a full black overlay.
                        this.introState = IntroState.Nephilim;

                        this.CineBlackAlpha = 255;
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 9)
                {
                    this.introState = IntroState.Nephilim;

                    float fadeTime = (float)(4 * multiplier);

                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // Same 132 ms fade-in as phase 5, followed by the 1980 ms hold in phase 10.
                    this.CineBlackAlpha = (int)MathHelper.Lerp(255f, 0f, MathHelper.Clamp(this.cineTimer / fadeTime, 0f, 1f));
                    if (this.cineTimer >= fadeTime)
                    {
                        this.CineBlackAlpha = 0;
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 10)
                {
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    if (this.cineTimer >= (float)(6 * multiplier * 10))
                    {
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 11)
                {
                    float fadeTime = (float)(4 * multiplier);

                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // Fades the second console card out over 132 ms.
                    this.CineBlackAlpha = (int)MathHelper.Lerp(0f, 255f, MathHelper.Clamp(this.cineTimer / fadeTime, 0f, 1f));
                    if (this.cineTimer >= fadeTime)
                    {
                        this.introState = IntroState.None;

                        this.CineBlackAlpha = 0;
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 12)
                {
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // Another 231 ms black gap, then the console credit card.
                    if (this.cineTimer >= (float)(7 * multiplier))
                    {
                        this.introState = IntroState.CreditIan;

                        this.CineBlackAlpha = 255;
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 13)
                {
                    this.introState = IntroState.CreditIan;

                    float fadeTime = (float)(4 * multiplier);

                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // Fades the credit card in over 132 ms.
                    this.CineBlackAlpha = (int)MathHelper.Lerp(255f, 0f, MathHelper.Clamp(this.cineTimer / fadeTime, 0f, 1f));
                    if (this.cineTimer >= fadeTime)
                    {
                        this.CineBlackAlpha = 0;
                        // Starting phase 14 at -495 makes its 165 ms wait last 660 ms on console;
                        // the PC path enters phase 14 at 0 and waits 165 ms.
                        this.cineTimer = -15f * (float)multiplier;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 14)
                {
                    // The credit card stays fully visible while phase 14 waits.
                    this.CineBlackAlpha = 0;
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    if (this.cineTimer >= (float)(5 * multiplier))
                    {
						// Menu intro music starts here, and on console the skip point comes right
						// after this phase.
						MIRIZOAudioEngine.PlayMusic("bgm_menuIntro");
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 15)
                {
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // 120 / 3 is integer division giving 40, so the credit card stays for a
                    // further 40 * 33 = 1320 ms.
                    if (this.cineTimer >= (float)(120 / 3 * multiplier))
                    {
                        this.introState = IntroState.None;

                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 16)
                {
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // 330 ms of empty screen before the first headline card.
                    if (this.cineTimer >= (float)(10 * multiplier))
                    {
                        this.CineBlackAlpha = 255;
                        // Clamped to 192 by the setter.
                        this.HeadlineAlpha = 255;

                        // Picks the first headline row and puts it at the right end of its slide
                        // range.
                        this.firstHeadline = true;
                        this.headlineOffsetX = 128f;

                        this.introState = IntroState.Wryn;

                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 17)
                {
                    // Headline cards fade in and out over 10 units, 330 ms, slower than the
                    // earlier cards.
                    float fadeTime = (float)(10 * multiplier);

                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    this.CineBlackAlpha = (int)MathHelper.Lerp(255f, 0f, MathHelper.Clamp(this.cineTimer / fadeTime, 0f, 1f));
                    if (this.cineTimer >= fadeTime)
                    {
                        this.CineBlackAlpha = 0;
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 18)
                {
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // Holds the first headline card for 2640 ms.
                    if (this.cineTimer >= (float)(8 * multiplier * 10))
                    {
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 19)
                {
                    float fadeTime = (float)(10 * multiplier);

                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    this.CineBlackAlpha = (int)MathHelper.Lerp(0f, 255f, MathHelper.Clamp(this.cineTimer / fadeTime, 0f, 1f));
                    if (this.cineTimer >= fadeTime)
                    {
                        this.introState = IntroState.None;

                        this.CineBlackAlpha = 0;
                        // Hides the headline until phase 22 brings it back.
                        this.HeadlineAlpha = 0;
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 20)
                {
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    if (this.cineTimer >= (float)(10 * multiplier))
                    {
                        // The two-sprite credit card appears with no fade and stays 1980 ms.
                        this.introState = IntroState.CreditOther;

                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 21)
                {
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    if (this.cineTimer >= (float)(6 * multiplier * 10))
                    {
                        this.introState = IntroState.None;

                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 22)
                {
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    if (this.cineTimer >= (float)(10 * multiplier))
                    {
                        // Second headline card, set up like phase 16 but with the second row,
                        // which slides from -32 to -128.
                        this.CineBlackAlpha = 255;
                        this.HeadlineAlpha = 255;

                        this.firstHeadline = false;
                        this.headlineOffsetX = -32f;

                        this.introState = IntroState.Wryn;

                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 23)
                {
                    float fadeTime = (float)(10 * multiplier);

                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    this.CineBlackAlpha = (int)MathHelper.Lerp(255f, 0f, MathHelper.Clamp(this.cineTimer / fadeTime, 0f, 1f));
                    if (this.cineTimer >= fadeTime)
                    {
                        this.CineBlackAlpha = 0;
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 24)
                {
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // Holds the second headline card for 2310 ms.
                    if (this.cineTimer >= (float)(7 * multiplier * 10))
                    {
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 25)
                {
                    float fadeTime = (float)(10 * multiplier);

                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    this.CineBlackAlpha = (int)MathHelper.Lerp(0f, 255f, MathHelper.Clamp(this.cineTimer / fadeTime, 0f, 1f));
                    if (this.cineTimer >= fadeTime)
                    {
                        this.introState = IntroState.None;

                        this.CineBlackAlpha = 0;
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 26)
                {
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // After a 165 ms gap the monitor card starts, hidden under black, with no face
                    // and both parts moved up to their start heights.
                    if (this.cineTimer >= (float)(5 * multiplier))
                    {
                        this.introState = IntroState.Valentine;

                        this.CineBlackAlpha = 255;
                        this.ValentineFaceX = -1;
                        this.valentineOffsetY = -200f;

                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 27)
                {
                    // The 330 ms fade-in runs while the parts rise back into place.
                    float fadeTime = (float)(10 * multiplier);

                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    this.CineBlackAlpha = (int)MathHelper.Lerp(255f, 0f, MathHelper.Clamp(this.cineTimer / fadeTime, 0f, 1f));
                    if (this.cineTimer >= fadeTime)
                    {
                        this.CineBlackAlpha = 0;
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 28)
                {
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // Face frames change by elapsed time: none until 1650 ms, frame 0 from 1650,
                    // frame 1 from 1980, frame 2 from 2310; checked from the largest so only one
                    // applies.
                    if (this.cineTimer >= (float)(7 * multiplier * 10))
                    {
                        this.ValentineFaceX = 2;
                    }
                    else if (this.cineTimer >= (float)(6 * multiplier * 10))
                    {
                        this.ValentineFaceX = 1;
                    }
                    else if (this.cineTimer >= (float)(5 * multiplier * 10))
                    {
                        this.ValentineFaceX = 0;
                    }

                    // The card ends at 2640 ms with no fade; it is simply removed.
                    if (this.cineTimer >= (float)(8 * multiplier * 10))
                    {
                        this.introState = IntroState.None;

                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == 29)
                {
                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // A final 165 ms pause before the logo.
                    if (this.cineTimer >= (float)(5 * multiplier))
                    {
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else
                {
                    // Any phase from 30 to 999 lands here, including the 999 set by a skip; it
                    // jumps to the logo slide and plays its sound once.
                    this.cineTimer = 0f;
                    this.cinePhase = INTRO_OVER_AT_PHASE;

                    MIRIZOAudioEngine.PlaySound("Logo Appear", null, 0.85f);
                }
                // The glow countdown runs only during the cinematic.
                this.tvGlowTimer -= (float)gameTime.ElapsedGameTime.Milliseconds;
                if (this.tvGlowTimer < -600f)
                {
                    // Once below -600 it restarts at 200-599 ms, so the dim tint lasts that long
                    // and is followed by about 600 ms of lit look.
                    this.tvGlowTimer = (float)MIRIZOGameStateEngine.MenuRandom.Next(200, 600);
                }
            }
            else
            {
                // Starts the menu music if nothing is playing, for example after a skip has
                // stopped the music.
                if(!MIRIZOAudioEngine.IsPlayingMusic)
                    MIRIZOAudioEngine.PlayMusic("bgm_menu");

                if (this.cinePhase == this.INTRO_OVER_AT_PHASE)
                {
                    this.cinePhase++;
                    this.cineTimer = 0f;
                }
                else if (this.cinePhase == this.INTRO_OVER_AT_PHASE + 1)
                {
                    // Moves the first logo half 20% of the way toward a point 128 px past its
                    // target, capped at 192 px per frame; on the first frame the gap is -1528 px,
                    // 20% is -305.6, and the cap makes it -192.
                    float f = MathHelper.Clamp(MathHelper.Lerp(introBleedPosition.X, INTRO_BLEED_TARGET_POS.X - INTRO_OFFSET_OVERSHOOT, 0.2f) - introBleedPosition.X, -INTRO_MOVE_SPEED_MAX, INTRO_MOVE_SPEED_MAX);
                    introBleedPosition.X += f;
                    // The second half moves by the same amount in the opposite direction, so the
                    // two stay mirrored.
                    intro2Position.X -= f;

                    // Once a step falls under 1 px the overshoot is reached and the halves settle
                    // back in phase 1002.
                    if (Math.Abs(f) < 1f)
                    {
                        this.cineTimer = 0f;
                        this.cinePhase++;
                    }
                }
                else if (this.cinePhase == this.INTRO_OVER_AT_PHASE + 2)
                {
                    // Eases back to the real target at 40% of the gap per frame, with the same
                    // cap.
                    float f = MathHelper.Clamp(MathHelper.Lerp(introBleedPosition.X, INTRO_BLEED_TARGET_POS.X, 0.4f) - introBleedPosition.X, -INTRO_MOVE_SPEED_MAX, INTRO_MOVE_SPEED_MAX);
                    introBleedPosition.X += f;
                    intro2Position.X -= f;

                    // Under 8 px left, the halves snap exactly onto their targets so that later
                    // frames draw them at fixed positions.
                    if (Math.Abs(f) < 8f)
                    {
                        introBleedPosition = INTRO_BLEED_TARGET_POS;
                        intro2Position = INTRO_2_TARGET_POS;

                        MIRIZOAudioEngine.PlaySound("Logo Lock", null, 0.8f);

                        this.cinePhase++;
                        this.cineTimer = 0f;

                        // The logo pops in at 6x and shrinks to 4x, and the shine starts above 1
                        // so it stays at full alpha until it drops below 1.
                        logoScale = 6f;
                        logoShineAlpha = 1.5f;
                    }
                }
                else
                {
                    // Both approach their goals by 15% of the gap each frame, so they get close
                    // but do not reach them exactly.
                    logoScale = MathHelper.Lerp(logoScale, SIZE_MULTIPLIER, 0.15f);
                    logoShineAlpha = MathHelper.Lerp(logoShineAlpha, 0f, 0.15f);

                    this.cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    // The timer is not reset here, so after 75 ms the wipe grows on every frame:
                    // from 0.5 it takes 13 steps (0.5 + 13 * 0.75 = 10.25) to reach the maximum.
                    if (this.cineTimer >= 75f)
                    {
                        this.circleScale += 0.75f;

                        if (this.circleScale >= this.CIRCLE_SCALE_MAX)
                        {
                            MIRIZOAudioEngine.PlayMusic("bgm_menu");
                            // Closing is the only way out of the intro; it follows a final
                            // PlayMusic call for the menu track.
                            this.CloseMe();
                        }
                    }
                }
            }
                // Checks all four pads; a held button calls pressedOK on every frame it stays
                // down, and the phase checks in pressedOK decide whether anything happens.
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                {
                    if (GamePad.GetState(i).Buttons.Start == ButtonState.Pressed
                        || GamePad.GetState(i).Buttons.A == ButtonState.Pressed
                        || GamePad.GetState(i).Buttons.B == ButtonState.Pressed
                        || GamePad.GetState(i).Buttons.X == ButtonState.Pressed
                        || GamePad.GetState(i).Buttons.Y == ButtonState.Pressed)
                    {
                        this.pressedOK();
                        break;
                    }
                }

            // Click to skip
            if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed)
            {
                // The mouse click is edge-triggered against last frame's state and is ignored
                // during a state transition.
                if (!MIRIZOGameStateEngine.InTransition)
                {
                    this.pressedOK();
                }
            }

            // The base update runs after all phase and input handling for this frame.
            base.Update(gameTime);
        }

        protected override void pressedOK()
        {
            // A skip is allowed only after the skip phase and before phase 999; setting 999 makes
            // the next Update jump to the logo with its sound.
            if (this.cinePhase > CAN_SKIP_TO_MENU_AFTER_PHASE && this.cinePhase < this.INTRO_OVER_AT_PHASE - 1)
            {
                // Passes null to PlayMusic, and Update later starts the menu music once nothing is
                // playing.
                MIRIZOAudioEngine.PlayMusic(null);
                this.cinePhase = this.INTRO_OVER_AT_PHASE - 1;
                this.cineTimer = 0.0f;
            }
            else if (this.corruptSave_isFileCorrupt && this.cinePhase == 2)
            {
                // In phase 2 the confirm input closes the corruption dialog with the current
                // selection.
                corruptSave_pressedOK();
            }

            // The base handler runs after the skip or dialog handling, whichever branch was taken.
            base.pressedOK();
        }

        /// <summary>
        /// (220, 32) layout units, which is (880, 128) on screen.
        /// </summary>
        private static Vector2 LOGO_POSITION { get { return new Vector2(220f, 32f) * SIZE_MULTIPLIER; } }

        /// <summary>
        /// Largest step per frame for the logo slide: 192 px.
        /// </summary>
        private static float INTRO_MOVE_SPEED_MAX { get { return 48f * SIZE_MULTIPLIER; } }

        /// <summary>
        /// Starting distance of each logo half from its target: 1400 px, off screen.
        /// </summary>
        private static float INTRO_OFFSET_INITIAL { get { return 350f * SIZE_MULTIPLIER; } }

        /// <summary>
        /// How far past its target the first half travels before easing back: 128 px.
        /// </summary>
        private static float INTRO_OFFSET_OVERSHOOT { get { return 32f * SIZE_MULTIPLIER; } }

        /// <summary>
        /// Works out to (816, 104) on screen.
        /// </summary>
        private static Vector2 INTRO_BLEED_TARGET_POS { get { return LOGO_POSITION + (new Vector2(-16, -6) * SIZE_MULTIPLIER); } }
        /// <summary>
        /// Works out to (1120, 128) on screen.
        /// </summary>
        private static Vector2 INTRO_2_TARGET_POS { get { return LOGO_POSITION + (new Vector2(60, 0) * SIZE_MULTIPLIER); } }

        /// <summary>
        /// Static, like the positions below, so the values are kept with the class; Reset rewinds
        /// the two positions, and phase 1002 sets the scale and shine.
        /// </summary>
        private static float logoScale = SIZE_MULTIPLIER;
        private static float logoShineAlpha = 0f;
        private static Vector2 logoPosition = Vector2.Zero;

        private static Vector2 introBleedPosition = Vector2.Zero;
        private static Vector2 intro2Position = Vector2.Zero;

        /// <summary>
        /// Draws the wipe first (centre square, black bars, ring), then the dialog, then either the
        /// final logo, the sliding halves or the current card with its black overlay.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Square centred at (640, 360) whose size grows with circleScale and whose blackness
            // fades by circleMiddleAlpha.
            spriteBatch.Draw(Game1.Empty, new Vector2(160, 90) * SIZE_MULTIPLIER, null, new Color(0, 0, 0, (int)this.circleMiddleAlpha), 0f, Vector2.One, (float)(128 * this.circleScale), SpriteEffects.None, 0f);
            // Four bars cover everything except a square window 160 * circleScale px wide centred
            // on the screen; at 0.5 that is 80 px, and at 10 the bars have negative size and cover
            // nothing.
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 360 - (int)(80f * this.circleScale)), Color.Black);
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 360 + (int)(80f * this.circleScale), 1280, 360), Color.Black);
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 640 - (int)(80f * this.circleScale), 720), Color.Black);
            spriteBatch.Draw(Game1.Empty, new Rectangle(640 + (int)(80f * this.circleScale), 0, 640, 720), Color.Black);
            // Four copies of one 94x94 sprite turned 0, 90, 180 and 270 degrees around the centre
            // form the ring, scaled with the wipe.
            for (int i = 0; i < 4; i++)
            {
                spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(160, 90) * SIZE_MULTIPLIER, new Rectangle(912, 588, 94, 94), Color.White, MathHelper.ToRadians((float)(i * 90)), new Vector2(91f, 91f), this.circleScale, SpriteEffects.None, 0f);
            }
            // The dialog covers the screen in phases 1-3 only while the corruption flag is set.
            if (this.corruptSave_isFileCorrupt && this.cinePhase >= 1 && this.cinePhase <= 3) {
                this.corruptSave_draw(spriteBatch);
            }

            // From phase 1003 on, the joined logo is drawn at its pop-in scale.
            if (this.cinePhase >= INTRO_OVER_AT_PHASE + 3)     // Draw MAIN MENU TITLES...
            {
                // Big logo
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, LOGO_POSITION, new Rectangle(0, 0, 172, 46), Color.White, 0, new Vector2(86f, 23f), logoScale, SpriteEffects.None, 0f);
                if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled)
                {
                    // The shine sprite sits 224 px right in the texture; its alpha is 255 *
                    // logoShineAlpha clamped to 0..255.
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, LOGO_POSITION, new Rectangle(172 + 52, 0, 172, 46), new Color(255, 255, 255, (int)((byte)MathHelper.Clamp(255f * logoShineAlpha, 0f, 255f))), 0, new Vector2(86f, 23f), logoScale, SpriteEffects.None, 0f);
                }
            }
            else if (this.cinePhase >= INTRO_OVER_AT_PHASE)
            {
                // During the slide the two halves are drawn at their moving positions at the base
                // 4x scale.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, introBleedPosition, new Rectangle(0, 114, 140, 36), Color.White, 0, new Vector2(70f, 18f), SIZE_MULTIPLIER, SpriteEffects.None, 0f);
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, intro2Position, new Rectangle(172, 0, 52, 46), Color.White, 0, new Vector2(26, 23), SIZE_MULTIPLIER, SpriteEffects.None, 0f);
            }
            else
            {
                switch (this.introState)
                {
                    case IntroState.Digerati:
                        // Console cards are 320x180 source rows drawn at 3.5x (4 * 7 / 8), centred
                        // on the screen.
                        spriteBatch.Draw(this.consoleLogos, new Vector2(160, 90) * SIZE_MULTIPLIER, new Rectangle(0, 0, 320, 180), Color.White, 0, new Vector2(160, 90), SIZE_MULTIPLIER * 7f / 8f, SpriteEffects.None, 0f);
                        break;
                    case IntroState.Nephilim:
                        spriteBatch.Draw(this.consoleLogos, new Vector2(160, 90) * SIZE_MULTIPLIER, new Rectangle(0, 180, 320, 180), Color.White, 0, new Vector2(160, 90), SIZE_MULTIPLIER * 7f / 8f, SpriteEffects.None, 0f);
                        break;
                    case IntroState.CreditIan:
                        if (Game1.IsConsoleVersion) {
                            // On console the credit card adds a grey-tinted 150-high row above the
                            // credit sprite.
                            spriteBatch.Draw(this.consoleLogos, new Vector2(160, 70) * SIZE_MULTIPLIER, new Rectangle(0, 360, 320, 150), new Color(160, 160, 160), 0, new Vector2(160, 75), SIZE_MULTIPLIER * 7f / 8f, SpriteEffects.None, 0f);
                        }
                        // The credit sprite comes from the shared texture and is drawn on every
                        // build.
                        spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(160f, 145f) * SIZE_MULTIPLIER, new Rectangle(0, 972, 106, 46), Color.White, 0, new Vector2(51f, 23f), SIZE_MULTIPLIER, SpriteEffects.None, 0f);
                        break;
                    case IntroState.CreditOther:
                        // With the flag off the left sprite uses x 106 and the right x 212; with
                        // it on they swap to 212 and 106.
                        int xOffset = 0;
                        if (this.welremexFirst)
                            xOffset = 106;

                        spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(85f, 145f) * SIZE_MULTIPLIER, new Rectangle(106 + xOffset, 972, 106, 46), Color.White, 0, new Vector2(53f, 23f), SIZE_MULTIPLIER, SpriteEffects.None, 0f);
                        spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(235f, 145f) * SIZE_MULTIPLIER, new Rectangle(212 - xOffset, 972, 106, 46), Color.White, 0, new Vector2(53f, 23f), SIZE_MULTIPLIER, SpriteEffects.None, 0f);
                        break;
                    case IntroState.Wryn:
                        // Title sprite under the TV, then the TV; while tvGlowTimer is negative
                        // the TV is drawn a second time.
                        spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(160f, 161f) * SIZE_MULTIPLIER, new Rectangle(816, 360, 92, 40), Color.White, 0, new Vector2(46f, 20f), SIZE_MULTIPLIER, SpriteEffects.None, 0f);
                        spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(160f, 80f) * SIZE_MULTIPLIER, new Rectangle(502, 790, 214, 130), this.tvGlowColour, 0, new Vector2(107f, 65f), SIZE_MULTIPLIER, SpriteEffects.None, 0f);
                        if (this.tvGlowTimer < 0f)
                        {
                            spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(160f, 80f) * SIZE_MULTIPLIER, new Rectangle(502, 790, 214, 130), this.tvGlowColour, 0, new Vector2(107f, 65f), SIZE_MULTIPLIER, SpriteEffects.None, 0f);
                        }
                        // A 2x38 strip stretched by (640, 4) into a 1280 px wide band across the
                        // screen behind the headline.
                        spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(160f, 145f) * SIZE_MULTIPLIER, new Rectangle(889, 958, 2, 38), new Color(255, 255, 255, (int)((byte)this.HeadlineAlpha)), 0, new Vector2(1f, 19f), new Vector2(160f, 1f) * SIZE_MULTIPLIER, SpriteEffects.None, 0f);
                        // Headline text shifted by headlineOffsetX, taken from the row picked by
                        // firstHeadline.
                        spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(160f, 145f) * SIZE_MULTIPLIER + new Vector2(this.headlineOffsetX, 0f), new Rectangle(716, 790 + this.HeadlineTextureOffsetY, 308, 24), new Color(255, 255, 255, (int)((byte)this.HeadlineAlpha)), 0, new Vector2(154f, 12f), SIZE_MULTIPLIER, SpriteEffects.None, 0f);
                        break;
                    case IntroState.Valentine:
                        // Figure parts use the reduced offset, so they move 40 px while the TV
                        // below moves 200 px.
                        spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(158f, 140f) * SIZE_MULTIPLIER + new Vector2(0f, this.ValentineOffsetY), new Rectangle(966, 304, 58, 56), this.tvGlowColour, 0, new Vector2(29f, 28f), SIZE_MULTIPLIER, SpriteEffects.None, 0f);
                        spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(147f, 58f) * SIZE_MULTIPLIER + new Vector2(0f, this.ValentineOffsetY), new Rectangle(882, 838, 142, 120), this.tvGlowColour, 0, new Vector2(71f, 60f), SIZE_MULTIPLIER, SpriteEffects.None, 0f);
                        if (this.ValentineFaceX >= 0)
                        {
                            // Face frame x is 898 + 42 * ValentineFaceX; with -1 nothing is drawn.
                            spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(156f, 87f) * SIZE_MULTIPLIER + new Vector2(0f, this.ValentineOffsetY), new Rectangle(898 + this.ValentineFaceX * 42, 958, 42, 38), this.tvGlowColour, 0, new Vector2(21f, 19f), SIZE_MULTIPLIER, SpriteEffects.None, 0f);
                        }
                        // The TV uses the full raw offset and plain white, and is drawn a second
                        // time while the glow timer is negative.
                        spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(160f, 184f) * SIZE_MULTIPLIER + new Vector2(0f, this.ValentineTVOffsetY), new Rectangle(528, 920, 270, 104), Color.White, 0, new Vector2(135f, 57f), SIZE_MULTIPLIER, SpriteEffects.None, 0f);
                        if (this.tvGlowTimer < 0f)
                        {
                            spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(160f, 184f) * SIZE_MULTIPLIER + new Vector2(0f, this.ValentineTVOffsetY), new Rectangle(528, 920, 270, 104), Color.White, 0, new Vector2(135f, 57f), SIZE_MULTIPLIER, SpriteEffects.None, 0f);
                        }
                        break;
                }

                // Black overlay over whichever card is showing; the fades in Update change only
                // this alpha.
                spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, (int)((byte)this.CineBlackAlpha)));
            }
            // The base draw runs after the intro's own drawing.
            base.Draw(spriteBatch);
        }
    }
}
