/*
 * Runs an exhibition title screen as one shared instance with two modes. In the intro, two title
 * pieces slide in from opposite sides, overshoot, settle and are replaced by the full logo. In
 * press-start mode, a prompt blinks and a fresh left click starts the first level. Behind both,
 * four screenshots take turns; each fades in, slides 64 pixels right and fades out over one
 * countdown of screenTimer. SetState lays out the mode fields, mainUpdate animates them and
 * mainDraw only reads them; the mode and animation fields are static, while the slideshow fields
 * belong to the instance.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class GameState_EXHIBITION_MainMenu : MIRIZOGameState
    {
        // Singleton
        private static GameState_EXHIBITION_MainMenu instance = null;

        //States
        private enum MenuState
        {
            /// <summary>
            /// Value 0 is the sliding intro and 1 is the blinking prompt; SetState casts a clamped
            /// int straight to this enum, so these numbers matter.
            /// </summary>
            GameStart = 0,
            PressStart = 1,
        }
        private static MenuState menuState = MenuState.GameStart;
        /// <summary>
        /// Milliseconds accumulated in the current intro phase or blink cycle; SetState and each
        /// phase change reset it to 0.
        /// </summary>
        private static float cineTimer = 0;
        /// <summary>
        /// Intro step: 0 waits, 1 slides toward the overshoot point, and any later value eases back
        /// onto the target.
        /// </summary>
        private static int cinePhase = 0;

        /// <summary>
        /// Logo draw scale; 4 is its resting size, and the larger values set at the end of the
        /// intro or on each blink shrink back toward 4 in mainUpdate.
        /// </summary>
        private static float logoScale = 4;
        /// <summary>
        /// mainDraw multiplies this by 255 and clamps the result, so any value above 1 draws the
        /// shine fully opaque until it decays.
        /// </summary>
        private static float logoShineAlpha = 0;

        private static float pressStartAlpha = 0f;

        /// <summary>
        /// Reinitializes every animation field, so a caller wanting a scale pop or shine must set
        /// it after this call. Input outside 0..1 is clamped, so 5 selects PressStart.
        /// </summary>
        public static void SetState(int newMenuState)
        {
            newMenuState = (int)MathHelper.Clamp(newMenuState, 0, 1);
            menuState = (MenuState)newMenuState;
            logoScale = 4;
            logoShineAlpha = 0f;
            cinePhase = 0;
            cineTimer = 0;

            switch (menuState)
            {
                case MenuState.GameStart:
                    logoPosition = new Vector2(-9999, -9999);
                    // The first piece starts 1400 pixels right of its target and the second 1400
                    // left of its own, so they enter from opposite sides.
                    introBleedPosition = INTRO_BLEED_TARGET_POS + new Vector2(INTRO_OFFSET_INITIAL, 0);
                    intro2Position = INTRO_2_TARGET_POS - new Vector2(INTRO_OFFSET_INITIAL, 0);
                    break;
                case MenuState.PressStart:
                    logoPosition = LOGO_POSITION;
                    // -9999 parks a sprite far off-screen, so it is still drawn each frame but
                    // never seen.
                    introBleedPosition = new Vector2(-9999, -9999);
                    intro2Position = new Vector2(-9999, -9999);
                    break;
            }
        }

        // Variables
        private static Vector2 logoPosition = Vector2.Zero;
        private static Vector2 introBleedPosition = Vector2.Zero;
        private static Vector2 intro2Position = Vector2.Zero;

        // Constructors
        private GameState_EXHIBITION_MainMenu() { }

        public static GameState_EXHIBITION_MainMenu GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_EXHIBITION_MainMenu();
            }
            return instance;
        }

        // Properties
        private float SHOW_SCREEN_FOR { get { return 4000f; } } // milliseconds
        /// <summary>
        /// One full slide cycle: 4000 ms shown plus 255 / 0.4 = 637.5 ms of fade, giving 4637.5 ms.
        /// </summary>
        private float SCREEN_TIMER_MAX_VALUE { get { return SHOW_SCREEN_FOR + (255 / SCREEN_FADE_SPEED); } }

        private float SCREEN_FADE_SPEED { get { return 400 / 1000f; } }
        /// <summary>
        /// screenTimer counts down from 4637.5. Above 4000 alpha rises from 0 to 255, and below
        /// 637.5 it falls as timer * 0.4 (300 ms left gives 120). In between it stays 255.
        /// </summary>
        private byte SCREEN_ALPHA
        {
            get
            {
                if (screenTimer < (255 / SCREEN_FADE_SPEED))
                {
                    return (byte)(screenTimer * SCREEN_FADE_SPEED);
                }
                else if (screenTimer > SHOW_SCREEN_FOR)
                {
                    return (byte)(255 - ((screenTimer - SHOW_SCREEN_FOR) * SCREEN_FADE_SPEED));
                }
                else if (screenTimer <= 0)
                {
                    return (byte)(0);
                }
                return (byte)(255);
            }
        }

        private float screenTimer = 0;
        private int screenNumber = 0;
        private Texture2D screen1;
        private Texture2D screen2;
        private Texture2D screen3;
        private Texture2D screen4;

        /// <summary>
        /// screenNumber 0, 1 and 2 pick the first three slots, and any other value returns screen4.
        /// </summary>
        private Texture2D SCREEN_TEXTURE
        {
            get
            {
                if (screenNumber == 0)
                {
                    return screen1;
                }
                else if (screenNumber == 1)
                {
                    return screen2;
                }
                else if (screenNumber == 2)
                {
                    return screen3;
                }
                else
                {
                    return screen4;
                }
            }
        }

        /// <summary>
        /// Runs from -1 at the start of a cycle, through 0 at the midpoint, to 1 at the end;
        /// mainDraw turns these into x = -64, -32 and 0.
        /// </summary>
        private float SCREEN_OFFSET_X_PERCENT { get { return 1f - (screenTimer / (SCREEN_TIMER_MAX_VALUE * 0.5f)); } }
        private byte SCREEN_BRIGHTNESS { get { return (byte)(1f * 192f); } }

        // Methods
        protected override void loadContent()
        {
            // Slots are filled out of file-name order, so cycling 0 to 3 shows demoScreen1, 4, 2,
            // then 3.
            screen1 = Game1.Instance.Content.Load<Texture2D>("Sprites/PublicDemo/demoScreen1");
            screen2 = Game1.Instance.Content.Load<Texture2D>("Sprites/PublicDemo/demoScreen4");
            screen3 = Game1.Instance.Content.Load<Texture2D>("Sprites/PublicDemo/demoScreen2");
            screen4 = Game1.Instance.Content.Load<Texture2D>("Sprites/PublicDemo/demoScreen3");
            base.loadContent();
        }

        public override void Reset()
        {
            // Reset skips the intro and goes straight to press-start mode, then restarts the
            // slideshow at the start of a fade-in on a random screen; Next(0, 4) yields 0 to 3.
            SetState(1);
            screenTimer = SCREEN_TIMER_MAX_VALUE;
            screenNumber = Game1.RandomNumber.Next(0, 4);
            base.Reset();
        }

        /// <summary>
        /// Layout units are multiplied by 4 throughout, so this is (640, 192); the piece targets
        /// work out to (576, 168) and (880, 192).
        /// </summary>
        private static Vector2 LOGO_POSITION { get { return (new Vector2(160f, 48f) * 4f); } }

        private static float INTRO_MOVE_SPEED_MAX { get { return 128f; } }
        private static float INTRO_OFFSET_INITIAL { get { return 1400f; } }
        private static float INTRO_OFFSET_OVERSHOOT { get { return 128f; } }
        private static Vector2 INTRO_BLEED_TARGET_POS { get { return LOGO_POSITION + (new Vector2(-16, -6) * 4); } }
        private static Vector2 INTRO_2_TARGET_POS { get { return LOGO_POSITION + (new Vector2(60, 0) * 4); } }

        protected override void mainUpdate(GameTime gameTime)
        {
            if (menuState == MenuState.GameStart)
            {
                if (cinePhase == 0)
                {
                    cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                    if (cineTimer >= 100)
                    {
                        cineTimer = 0;
                        cinePhase++;
                    }
                }
                else if (cinePhase == 1)
                {
                    // Each step covers 20% of the distance to a point 128 pixels past the target,
                    // clamped to 128. From the start, 1528 pixels away, 20% is 305.6, so the first
                    // steps are capped at 128. Steps are per update, not scaled by elapsed time.
                    float moveSpeed = MathHelper.Clamp(
                        MathHelper.Lerp(introBleedPosition.X,
                        INTRO_BLEED_TARGET_POS.X - INTRO_OFFSET_OVERSHOOT, 0.2f) - introBleedPosition.X,
                        -INTRO_MOVE_SPEED_MAX, INTRO_MOVE_SPEED_MAX);

                    introBleedPosition.X += moveSpeed;
                    // The second piece moves by the same amount in the opposite direction, so the
                    // two mirror each other.
                    intro2Position.X -= moveSpeed;

                    // A step under 4 means the piece is within 20 pixels of the overshoot point.
                    if (Math.Abs(moveSpeed) < 4f)
                    {
                        cineTimer = 0;
                        cinePhase++;
                    }
                }
                else
                {
                    // Eases back 40% of the remaining gap per update and finishes once the step
                    // falls under 6, which is within 15 pixels of the target.
                    float moveSpeed = MathHelper.Clamp(
                        MathHelper.Lerp(introBleedPosition.X, INTRO_BLEED_TARGET_POS.X, 0.4f) - introBleedPosition.X,
                        -INTRO_MOVE_SPEED_MAX, INTRO_MOVE_SPEED_MAX);

                    introBleedPosition.X += moveSpeed;
                    intro2Position.X -= moveSpeed;

                    if (Math.Abs(moveSpeed) < 6f)
                    {
                        introBleedPosition = new Vector2(-9999, -9999);
                        intro2Position = new Vector2(-9999, -9999);
                        logoPosition = LOGO_POSITION;
                        SetState(1);
                        // These are set after SetState, which resets scale and shine, so the logo
                        // appears popped to 6 with the shine at full strength.
                        logoScale = 6f;
                        logoShineAlpha = 1.5f;
                    }
                }
                pressStartAlpha = 0f;
            }
            else if (menuState == MenuState.PressStart)
            {
                cineTimer += gameTime.ElapsedGameTime.Milliseconds;

                // Every 1500 ms the blink cycle restarts, and the logo gets a small 4.1 pulse that
                // eases back to 4.
                if (cineTimer >= 1500)
                {
                    cineTimer = 0;
                    logoScale = 4.1f;
                }

                // The prompt shows for the first 1100 ms of each cycle and hides for the last 400.
                if (cineTimer >= 1100)
                {
                    pressStartAlpha = 0f;
                }
                else
                {
                    pressStartAlpha = 1f;
                }
            }

            // Fires only on the update where the button goes from released to pressed; pressedOK
            // ignores it during the intro.
            if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed)
            {
                pressedOK();
            }

            //Continuely move screens
            screenTimer -= gameTime.ElapsedGameTime.Milliseconds;
            // Wraps screen 3 back to 0 and restarts the countdown at the full cycle length.
            if (screenTimer <= 0)
            {
                screenTimer = SCREEN_TIMER_MAX_VALUE;
                screenNumber += 1;
                if (screenNumber > 3)
                {
                    screenNumber = 0;
                }
            }

            // Each update closes 10% of the gap, so scale 6 becomes 5.8 and then 5.62. Shine 1.5
            // drops below 1, and so starts visibly fading, after four updates.
            logoScale = MathHelper.Lerp(logoScale, 4f, 0.1f);
            logoShineAlpha = MathHelper.Lerp(logoShineAlpha, 0f, 0.1f);

            base.mainUpdate(gameTime);
        }

        protected override void pressedOK()
        {
            if (menuState == MenuState.PressStart)
            {
                GameState_Playing.PlayerTwo = null;
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                GameState_Playing.GetInstance().BeginMission<Level_1_city_1>(null);
                GALVEVIAMessageRecorder.Record_Exhibition("Started a new game!", true);
            }
        }

        private static Vector2 PRESS_START_POS { get { return (new Vector2(160, 150) * 4f); } }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            // With Deferred sorting, sprites are submitted at End, so clearing after Begin still
            // happens before any of them is drawn.
            Game1.Instance.GraphicsDevice.Clear(new Color(0, 0, 0));

            // The screenshot is dimmed to 192 grey, slides from x = -64 to 0 over a cycle and
            // takes its alpha from SCREEN_ALPHA.
            spriteBatch.Draw(SCREEN_TEXTURE, new Rectangle((int)(SCREEN_OFFSET_X_PERCENT * 32) - 32, -32, 1344, 784),
                new Color(SCREEN_BRIGHTNESS, SCREEN_BRIGHTNESS, SCREEN_BRIGHTNESS, SCREEN_ALPHA));

            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, introBleedPosition,
                                        new Rectangle(0, 114, 140, 36), Color.White, 0f, new Vector2(70, 18),
                                        4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, intro2Position,
                                        new Rectangle(172, 0, 52, 46), Color.White, 0f, new Vector2(26, 23),
                                        4f, SpriteEffects.None, 0f);

            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, logoPosition,
                                        new Rectangle(0, 0, 172, 46), Color.White, 0f, new Vector2(86, 23),
                                        logoScale, SpriteEffects.None, 0f);

            // When the saved setting disables flashing, the shine overlay is skipped entirely, but
            // the logo still pops in scale.
            if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled)
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, logoPosition,
                                        new Rectangle(224, 0, 172, 46),
                                        new Color(255, 255, 255, (int)(byte)MathHelper.Clamp(255f * logoShineAlpha, 0f, 255f)),
                                        0f, new Vector2(86, 23), logoScale, SpriteEffects.None, 0f);
            }

            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, PRESS_START_POS,
                                        new Rectangle(320, 320, 160, 16),
                                        new Color(255, 255, 255, (int)(byte)MathHelper.Clamp(255f * pressStartAlpha, 0f, 255f)),
                                        0f, new Vector2(80, 8), 4f, SpriteEffects.None, 0f);

            spriteBatch.End();
        }
    }
}
