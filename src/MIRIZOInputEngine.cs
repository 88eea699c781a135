using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    /// <summary>
    /// Gamepads and menu actions. Game1.processInput reads the keyboard and mouse each frame;
    /// this engine, updated by MIRIZOGameStateEngine right after, reads the pads of player one and
    /// (in local co-op) player two and turns keyboard and pad presses into the menu actions
    /// OK, Cancel and the four directions. Gameplay bindings live in SaveGameData
    /// (Keys_Win_*, Mouse_Button_*, GamePad_Button_*) and are read through IsButtonDown,
    /// IsButtonUp and IsMouseButtonDown.
    /// </summary>
    public static class MIRIZOInputEngine
    {
        #region Fields
        /// <summary>
        /// Current and previous pad state of each player. Player two's stay released while no
        /// co-op player is registered.
        /// </summary>
        public static GamePadState gpsPlayerOne, pgpsPlayerOne;
        public static GamePadState gpsPlayerTwo, pgpsPlayerTwo;

        private static PlayerIndex playerIndex_PlayerOne = PlayerIndex.One;
        private static PlayerIndex playerIndex_PlayerTwo = PlayerIndex.Two;
        private static bool isCoopPlayerRegistered = false;

        private static bool isUsingGamepad = false;

        private static bool buttonPressed_OK, buttonPressed_Cancel;
        private static bool buttonPressed_Up, buttonPressed_Down, buttonPressed_Left, buttonPressed_Right;

        private static Texture2D buttonsTexture;
        private static float reticleRotation = 0f;

        /// <summary>
        /// Size in pixels of one glyph cell in the buttons texture (row 0: MIRIZOInput_Button in
        /// enum order; row 1: left and right thumbstick).
        /// </summary>
        private const int BUTTON_CELL_SIZE = 16;
        #endregion

        #region Getters
        public static PlayerIndex PlayerIndex_PlayerOne { get { return playerIndex_PlayerOne; } }
        public static PlayerIndex PlayerIndex_PlayerTwo { get { return playerIndex_PlayerTwo; } }

        /// <summary>
        /// True once the last input came from a pad, false once it came from the keyboard or the
        /// mouse. Consoles always use a pad.
        /// </summary>
        public static bool IsUsingGamepad { get { return Game1.IsConsoleVersion || isUsingGamepad; } }

        // Menu actions, each true only on the frame it is pressed.
        public static bool ButtonPressed_OK { get { return buttonPressed_OK; } }
        public static bool ButtonPressed_Cancel { get { return buttonPressed_Cancel; } }
        public static bool ButtonPressed_Up { get { return buttonPressed_Up; } }
        public static bool ButtonPressed_Down { get { return buttonPressed_Down; } }
        public static bool ButtonPressed_Left { get { return buttonPressed_Left; } }
        public static bool ButtonPressed_Right { get { return buttonPressed_Right; } }
        #endregion

        #region Players
        /// <summary>
        /// The pad that pressed Start on the console title screen becomes player one's.
        /// </summary>
        public static void RegisterPlayerOne(PlayerIndex playerIndex)
        {
            playerIndex_PlayerOne = playerIndex;
        }

        /// <summary>
        /// A pad that joined on the Play menu becomes player two's.
        /// </summary>
        public static void RegisterCoopPlayer(PlayerIndex playerIndex)
        {
            playerIndex_PlayerTwo = playerIndex;
            isCoopPlayerRegistered = true;
        }

        /// <summary>
        /// Player two's pad is no longer read. The callers drop GameState_Playing.PlayerTwo
        /// themselves.
        /// </summary>
        public static void UnregisterCoopPlayer()
        {
            isCoopPlayerRegistered = false;
            gpsPlayerTwo = new GamePadState();
            pgpsPlayerTwo = new GamePadState();
        }
        #endregion

        #region Update
        /// <summary>
        /// Reads the pads and works out this frame's menu actions. Runs once a frame after
        /// Game1.processInput has read the keyboard and mouse.
        /// </summary>
        public static void Update()
        {
            pgpsPlayerOne = gpsPlayerOne;
            gpsPlayerOne = GamePad.GetState(playerIndex_PlayerOne);

            if (isCoopPlayerRegistered)
            {
                pgpsPlayerTwo = gpsPlayerTwo;
                gpsPlayerTwo = GamePad.GetState(playerIndex_PlayerTwo);
            }

            // Keyboard: Enter or Space confirms, Escape or Backspace goes back, the arrow keys
            // move. The letter keys stay free for the screens that read them directly (the main
            // menu's B and A, Tab, Q).
            buttonPressed_OK = keyPressed(Keys.Enter) || keyPressed(Keys.Space);
            buttonPressed_Cancel = keyPressed(Keys.Escape) || keyPressed(Keys.Back);
            buttonPressed_Up = keyPressed(Keys.Up);
            buttonPressed_Down = keyPressed(Keys.Down);
            buttonPressed_Left = keyPressed(Keys.Left);
            buttonPressed_Right = keyPressed(Keys.Right);

            bool padUsed = readPadActions(gpsPlayerOne, pgpsPlayerOne);
            if (isCoopPlayerRegistered)
            {
                padUsed |= readPadActions(gpsPlayerTwo, pgpsPlayerTwo);
            }

            // The device used last decides which prompts and cursor are shown.
            if (padUsed)
            {
                isUsingGamepad = true;
            }
            else if (Game1.Instance.IsActive
                && (Game1.Kbs.GetPressedKeyCount() > 0
                || Game1.MouseState.X != 0 || Game1.MouseState.Y != 0
                || Game1.MouseState.LeftButton == ButtonState.Pressed
                || Game1.MouseState.RightButton == ButtonState.Pressed
                || Game1.MouseState.MiddleButton == ButtonState.Pressed))
            {
                isUsingGamepad = false;
            }

            reticleRotation += MathHelper.ToRadians(MIRIZOSaveGameEngine.CurrentData.CursorRotationSpeed);
            reticleRotation = MathHelper.WrapAngle(reticleRotation);
        }

        /// <summary>
        /// A key counts only on the frame it goes down. Game1 stops reading the keyboard while
        /// the window is inactive, so no key counts then.
        /// </summary>
        private static bool keyPressed(Keys key)
        {
            return Game1.Instance.IsActive && Game1.Kbs.IsKeyDown(key) && Game1.Pkbs.IsKeyUp(key);
        }

        /// <summary>
        /// A confirms and B goes back; the D-pad or the left stick past the menu threshold moves.
        /// Returns whether the pad was touched at all this frame.
        /// </summary>
        private static bool readPadActions(GamePadState gps, GamePadState pgps)
        {
            float threshold = MIRIZOGameStateEngine.MENU_THUMBSTICK_THRESHHOLD;

            if (gps.Buttons.A == ButtonState.Pressed && pgps.Buttons.A != ButtonState.Pressed) buttonPressed_OK = true;
            if (gps.Buttons.B == ButtonState.Pressed && pgps.Buttons.B != ButtonState.Pressed) buttonPressed_Cancel = true;

            if ((gps.DPad.Up == ButtonState.Pressed && pgps.DPad.Up != ButtonState.Pressed)
                || (gps.ThumbSticks.Left.Y >= threshold && pgps.ThumbSticks.Left.Y < threshold))
                buttonPressed_Up = true;
            if ((gps.DPad.Down == ButtonState.Pressed && pgps.DPad.Down != ButtonState.Pressed)
                || (gps.ThumbSticks.Left.Y <= -threshold && pgps.ThumbSticks.Left.Y > -threshold))
                buttonPressed_Down = true;
            if ((gps.DPad.Left == ButtonState.Pressed && pgps.DPad.Left != ButtonState.Pressed)
                || (gps.ThumbSticks.Left.X <= -threshold && pgps.ThumbSticks.Left.X > -threshold))
                buttonPressed_Left = true;
            if ((gps.DPad.Right == ButtonState.Pressed && pgps.DPad.Right != ButtonState.Pressed)
                || (gps.ThumbSticks.Left.X >= threshold && pgps.ThumbSticks.Left.X < threshold))
                buttonPressed_Right = true;

            if (!gps.IsConnected) return false;

            foreach (Buttons button in Enum.GetValues<Buttons>())
            {
                if (gps.IsButtonDown(button)) return true;
            }
            return gps.ThumbSticks.Right.Length() >= threshold;
        }
        #endregion

        #region Bindings
        private static Buttons toButtons(MIRIZOInput_Button button)
        {
            switch (button)
            {
                case MIRIZOInput_Button.A: return Buttons.A;
                case MIRIZOInput_Button.B: return Buttons.B;
                case MIRIZOInput_Button.X: return Buttons.X;
                case MIRIZOInput_Button.Y: return Buttons.Y;
                case MIRIZOInput_Button.LeftTrigger: return Buttons.LeftTrigger;
                case MIRIZOInput_Button.LeftShoulder: return Buttons.LeftShoulder;
                case MIRIZOInput_Button.RightTrigger: return Buttons.RightTrigger;
                case MIRIZOInput_Button.RightShoulder: return Buttons.RightShoulder;
                case MIRIZOInput_Button.LStickButton: return Buttons.LeftStick;
                case MIRIZOInput_Button.RStickButton: return Buttons.RightStick;
                case MIRIZOInput_Button.DPadUp: return Buttons.DPadUp;
                case MIRIZOInput_Button.DPadDown: return Buttons.DPadDown;
                case MIRIZOInput_Button.DPadLeft: return Buttons.DPadLeft;
                case MIRIZOInput_Button.DPadRight: return Buttons.DPadRight;
                default: return (Buttons)0;
            }
        }

        /// <summary>
        /// Whether a bound pad button is held. An unbound button (None) is never down.
        /// </summary>
        public static bool IsButtonDown(MIRIZOInput_Button button, GamePadState gamePadState)
        {
            if (button == MIRIZOInput_Button.None) return false;
            return gamePadState.IsButtonDown(toButtons(button));
        }

        public static bool IsButtonUp(MIRIZOInput_Button button, GamePadState gamePadState)
        {
            return !IsButtonDown(button, gamePadState);
        }

        /// <summary>
        /// Whether a bound mouse button is held. An unbound button (None) is never down.
        /// </summary>
        public static bool IsMouseButtonDown(MIRIZOInput_MouseButton button, MouseState mouseState)
        {
            switch (button)
            {
                case MIRIZOInput_MouseButton.LeftButton: return mouseState.LeftButton == ButtonState.Pressed;
                case MIRIZOInput_MouseButton.MiddleButton: return mouseState.MiddleButton == ButtonState.Pressed;
                case MIRIZOInput_MouseButton.RightButton: return mouseState.RightButton == ButtonState.Pressed;
                default: return false;
            }
        }

        /// <summary>
        /// The name shown for a mouse binding in the mouse options.
        /// </summary>
        public static string GetMouseButtonName(MIRIZOInput_MouseButton button)
        {
            switch (button)
            {
                case MIRIZOInput_MouseButton.LeftButton: return "Left Click";
                case MIRIZOInput_MouseButton.MiddleButton: return "Middle Click";
                case MIRIZOInput_MouseButton.RightButton: return "Right Click";
                default: return "None";
            }
        }
        #endregion

        #region Drawing
        private static Texture2D ButtonsTexture
        {
            get
            {
                if (buttonsTexture == null)
                    buttonsTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/buttons");
                return buttonsTexture;
            }
        }

        /// <summary>
        /// Draws the glyph of a pad button centred on position, at 2x (32 pixels on the 1280x720
        /// screen). Nothing is drawn for None.
        /// </summary>
        public static void DrawSmallButton(SpriteBatch spriteBatch, Vector2 position, MIRIZOInput_Button button, Color colour)
        {
            if (button == MIRIZOInput_Button.None) return;

            spriteBatch.Draw(ButtonsTexture, position,
                new Rectangle((int)button * BUTTON_CELL_SIZE, 0, BUTTON_CELL_SIZE, BUTTON_CELL_SIZE),
                colour, 0f, new Vector2(BUTTON_CELL_SIZE / 2), 2f, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Draws the glyph of the left or right thumbstick centred on position, at 2x.
        /// </summary>
        public static void DrawSmallThumbstick(SpriteBatch spriteBatch, Vector2 position, bool isLeftThumbstick, Color colour)
        {
            spriteBatch.Draw(ButtonsTexture, position,
                new Rectangle((isLeftThumbstick ? 0 : 1) * BUTTON_CELL_SIZE, BUTTON_CELL_SIZE, BUTTON_CELL_SIZE, BUTTON_CELL_SIZE),
                colour, 0f, new Vector2(BUTTON_CELL_SIZE / 2), 2f, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Draws the mouse reticle as the options set it (CursorType picks the 32x32 frame of the
        /// crosshairs texture, CursorColour its tint, CursorScale its size, CursorRotationSpeed
        /// its spin), centred on position. The reticle options show it as a preview; the state
        /// engine draws it at the cursor.
        /// </summary>
        public static void DrawFakeReticle(SpriteBatch spriteBatch, Vector2 position)
        {
            SaveGameData data = MIRIZOSaveGameEngine.CurrentData;

            spriteBatch.Draw(MIRIZOResource.TextureCrosshairs, position,
                new Rectangle(data.CursorType * 32, 0, 32, 32),
                getReticleColour(data.CursorColour), reticleRotation, new Vector2(16, 16),
                (float)(data.CursorScale + 2), SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Colour 0 is white; 1 to 20 go once round the colour wheel from red, fully saturated.
        /// </summary>
        private static Color getReticleColour(int cursorColour)
        {
            if (cursorColour <= 0) return Color.White;

            float hue = (cursorColour - 1) / 20f * 6f;
            float x = 1f - Math.Abs(hue % 2f - 1f);
            Vector3 rgb;
            if (hue < 1) rgb = new Vector3(1, x, 0);
            else if (hue < 2) rgb = new Vector3(x, 1, 0);
            else if (hue < 3) rgb = new Vector3(0, 1, x);
            else if (hue < 4) rgb = new Vector3(0, x, 1);
            else if (hue < 5) rgb = new Vector3(x, 0, 1);
            else rgb = new Vector3(1, 0, x);
            return new Color(rgb);
        }
        #endregion
    }
}
