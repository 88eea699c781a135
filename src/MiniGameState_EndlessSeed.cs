using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    /// <summary>
    /// The seed entry over the Endless menu (Tab / pad X) and the netplay lobby. A seed is up to
    /// nine digits, shown in groups of three as MIRIZOEndlessModeEngine.CurrentSeedAsString shows
    /// it. Digit keys type, Backspace or Delete clear, up and down turn the digit under the cursor,
    /// left and right move the cursor. OK with digits starts a run with that seed (in the lobby, it
    /// sets the lobby's seed); OK with no digits means a random run. Cancel closes the entry.
    /// </summary>
    public class MiniGameState_EndlessSeed : MiniGameState
    {
        private static MiniGameState_EndlessSeed instance;

        private const int SEED_DIGITS = 9;

        /// <summary> The digits entered so far, most significant first; empty for a random run. </summary>
        private string digits = string.Empty;
        private int cursor;
        private MIRIZOGameState parentState;

        private MiniGameState_EndlessSeed() { }

        public static MiniGameState_EndlessSeed GetInstance()
        {
            if (instance == null)
                instance = new MiniGameState_EndlessSeed();

            return instance;
        }

        public override void Reset(MIRIZOGameState parent)
        {
            parentState = parent;
            digits = string.Empty;
            cursor = 0;

            base.Reset(parent);
        }

        /// <summary> The seed the digits stand for, or -1 (random) when there are none. </summary>
        private int Seed { get { return digits.Length == 0 ? -1 : int.Parse(digits); } }

        protected override void Update(GameTime gameTime)
        {
            foreach (Keys key in Game1.Kbs.GetPressedKeys())
            {
                if (Game1.Pkbs.IsKeyDown(key)) continue;

                int digit = -1;
                if (key >= Keys.D0 && key <= Keys.D9) digit = key - Keys.D0;
                if (key >= Keys.NumPad0 && key <= Keys.NumPad9) digit = key - Keys.NumPad0;

                if (digit >= 0 && cursor < SEED_DIGITS)
                {
                    setDigit(cursor, digit);
                    cursor = Math.Min(cursor + 1, SEED_DIGITS - 1);
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                }
                else if (key == Keys.Back || key == Keys.Delete)
                {
                    digits = string.Empty;
                    cursor = 0;
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                }
            }

            base.Update(gameTime);
        }

        /// <summary> Writes a digit at a slot; slots past the end are filled with zeros first. </summary>
        private void setDigit(int slot, int digit)
        {
            digits = digits.PadRight(slot + 1, '0');
            digits = digits.Substring(0, slot) + digit.ToString() + digits.Substring(slot + 1);
        }

        private void turnDigit(int amount)
        {
            int current = cursor < digits.Length ? digits[cursor] - '0' : 0;
            setDigit(cursor, (current + amount + 10) % 10);
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
        }

        protected override void moveUp() { turnDigit(1); }
        protected override void moveDown() { turnDigit(-1); }

        protected override void moveLeft()
        {
            if (cursor <= 0) return;
            cursor--;
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
        }

        protected override void moveRight()
        {
            // The cursor can move one slot past the digits typed, to add the next one.
            if (cursor >= SEED_DIGITS - 1 || cursor >= digits.Length) return;
            cursor++;
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
        }

        protected override void pressedOK()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
            int seed = Seed;
            CloseMe();

            if (parentState is GameState_NetplayLobby)
                GameState_NetplayLobby.SetEndlessSeed(seed);
            else
                GameState_Endless.BeginEndlessMode(seed);
        }

        protected override void pressedCancel()
        {
            // The menu input takes Backspace as Cancel too, but here it only clears (in Update).
            if (Game1.Kbs.IsKeyDown(Keys.Back) && !Game1.Pkbs.IsKeyDown(Keys.Back)) return;
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            CloseMe();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, 96));
            spriteBatch.Draw(Game1.Empty, new Rectangle(80 * 4, 60 * 4, 160 * 4, 60 * 4), new Color(100, 0, 102));
            spriteBatch.Draw(Game1.Empty, new Rectangle(82 * 4, 62 * 4, 156 * 4, 56 * 4), new Color(176, 27, 178));

            MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 72) * 4, MIRIZOResource.GetString("Endless_Seed_Label"), new Color(100, 0, 102), new Color(254, 160, 255));

            // Nine slots in groups of three; the slot under the cursor is highlighted, and an
            // empty entry reads as a random run.
            string text = digits.Length == 0 ? MIRIZOResource.GetString("Boss_Random_Label") : string.Empty;
            if (digits.Length > 0)
            {
                string shown = digits.PadRight(SEED_DIGITS, '-');
                for (int i = 0; i < SEED_DIGITS; i += 3)
                    text += (i > 0 ? " " : string.Empty) + shown.Substring(i, 3);
            }
            MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 92) * 4, text, MIRIZOMenuItem.GetColourBG(true), MIRIZOMenuItem.GetColourFG(true));

            int cursorX = 160 - 22 + cursor * 4 + (cursor / 3) * 4;
            spriteBatch.Draw(Game1.Empty, new Rectangle(cursorX * 4, 100 * 4, 3 * 4, 4), new Color(254, 160, 255));

            MIRIZOGameState.DrawOkayAndBack(spriteBatch, true);
        }
    }
}
