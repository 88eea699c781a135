// Stand-in for FNA's Keyboard.GetKeyFromScancodeEXT (not in MonoGame): the key the current keyboard layout puts at the physical position that the given key has on a US layout, looked up through SDL.
using System.Collections.Generic;
using SDL2;

namespace Microsoft.Xna.Framework.Input
{
    public static class KeyboardEXT
    {
        /// <summary>
        /// SDL scancodes (USB HID usage ids) of the keys, by their US-layout position.
        /// </summary>
        private static readonly Dictionary<Keys, int> scancodes = buildScancodes();

        /// <summary>
        /// SDL keycodes of the keys that are not printable characters.
        /// </summary>
        private static readonly Dictionary<int, Keys> specialKeycodes = new Dictionary<int, Keys>
        {
            { 13, Keys.Enter }, { 27, Keys.Escape }, { 8, Keys.Back }, { 9, Keys.Tab }, { 32, Keys.Space },
            { 0x400000E0, Keys.LeftControl }, { 0x400000E1, Keys.LeftShift }, { 0x400000E2, Keys.LeftAlt }, { 0x400000E3, Keys.LeftWindows },
            { 0x400000E4, Keys.RightControl }, { 0x400000E5, Keys.RightShift }, { 0x400000E6, Keys.RightAlt }, { 0x400000E7, Keys.RightWindows },
            { 0x40000039, Keys.CapsLock },
            { 0x4000004F, Keys.Right }, { 0x40000050, Keys.Left }, { 0x40000051, Keys.Down }, { 0x40000052, Keys.Up },
        };

        /// <summary>
        /// The OEM keys, by the character SDL reports for them.
        /// </summary>
        private static readonly Dictionary<int, Keys> characterKeycodes = new Dictionary<int, Keys>
        {
            { '-', Keys.OemMinus }, { '=', Keys.OemPlus }, { '[', Keys.OemOpenBrackets }, { ']', Keys.OemCloseBrackets },
            { '\\', Keys.OemPipe }, { ';', Keys.OemSemicolon }, { '\'', Keys.OemQuotes }, { '`', Keys.OemTilde },
            { ',', Keys.OemComma }, { '.', Keys.OemPeriod }, { '/', Keys.OemQuestion },
        };

        private static Dictionary<Keys, int> buildScancodes()
        {
            Dictionary<Keys, int> map = new Dictionary<Keys, int>();
            for (int i = 0; i < 26; i++) map[Keys.A + i] = 4 + i;
            for (int i = 1; i <= 9; i++) map[Keys.D0 + i] = 29 + i;
            map[Keys.D0] = 39;
            map[Keys.Enter] = 40; map[Keys.Escape] = 41; map[Keys.Back] = 42; map[Keys.Tab] = 43; map[Keys.Space] = 44;
            map[Keys.OemMinus] = 45; map[Keys.OemPlus] = 46; map[Keys.OemOpenBrackets] = 47; map[Keys.OemCloseBrackets] = 48;
            map[Keys.OemPipe] = 49; map[Keys.OemSemicolon] = 51; map[Keys.OemQuotes] = 52; map[Keys.OemTilde] = 53;
            map[Keys.OemComma] = 54; map[Keys.OemPeriod] = 55; map[Keys.OemQuestion] = 56; map[Keys.CapsLock] = 57;
            map[Keys.Right] = 79; map[Keys.Left] = 80; map[Keys.Down] = 81; map[Keys.Up] = 82;
            map[Keys.LeftControl] = 224; map[Keys.LeftShift] = 225; map[Keys.LeftAlt] = 226; map[Keys.LeftWindows] = 227;
            map[Keys.RightControl] = 228; map[Keys.RightShift] = 229; map[Keys.RightAlt] = 230; map[Keys.RightWindows] = 231;
            return map;
        }

        extension(Keyboard)
        {
            /// <summary>
            /// The key found, on the current layout, where scancodeKey sits on a US layout (W
            /// gives Z on AZERTY). A key the layout maps to no XNA key gives Keys.None; a key
            /// with no known position is returned unchanged.
            /// </summary>
            public static Keys GetKeyFromScancodeEXT(Keys scancodeKey)
            {
                if (!scancodes.TryGetValue(scancodeKey, out int scancode)) return scancodeKey;

                int keycode = SDL.SDL_GetKeyFromScancode(scancode);

                if (keycode >= 'a' && keycode <= 'z') return Keys.A + (keycode - 'a');
                if (keycode >= '0' && keycode <= '9') return Keys.D0 + (keycode - '0');
                if (specialKeycodes.TryGetValue(keycode, out Keys special)) return special;
                if (characterKeycodes.TryGetValue(keycode, out Keys character)) return character;
                return Keys.None;
            }
        }
    }
}
