using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Tests
{
    /// <summary>
    /// A game controller plugged in through SDL's virtual joystick driver (SDL 2.0.14 and later), in
    /// the libSDL2 that MonoGame reads its pads from. MonoGame sees it arrive with the next window
    /// events and reads it through GamePad.GetState as it reads a real pad: SDL gives a virtual
    /// game controller the standard mapping, so its buttons are SDL's game-controller buttons.
    /// </summary>
    public sealed class VirtualPad : IDisposable
    {
        public const int A = 0, B = 1, X = 2, Y = 3, DPadRight = 14;

        private const int SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1;
        private readonly IntPtr joystick;
        private readonly int instanceId;

        public VirtualPad()
        {
            int deviceIndex = SDL_JoystickAttachVirtual(SDL_JOYSTICK_TYPE_GAMECONTROLLER, 6, 15, 0);
            if (deviceIndex < 0) throw new InvalidOperationException(Marshal.PtrToStringUTF8(SDL_GetError()));
            joystick = SDL_JoystickOpen(deviceIndex);
            instanceId = SDL_JoystickGetDeviceInstanceID(deviceIndex);
        }

        public void Set(int button, bool down)
        {
            SDL_JoystickSetVirtualButton(joystick, button, (byte)(down ? 1 : 0));
        }

        /// <summary> A button press as a player makes it: down for a few frames, then up. </summary>
        public void Press(GameFixture game, int button)
        {
            Set(button, true);
            game.Frames(3);
            Set(button, false);
            game.Frames(2);
        }

        /// <summary> Unplugs the pad; MonoGame drops it with the next window events. </summary>
        public void Dispose()
        {
            SDL_JoystickClose(joystick);
            for (int i = 0; i < SDL_NumJoysticks(); i++)
                if (SDL_JoystickGetDeviceInstanceID(i) == instanceId) SDL_JoystickDetachVirtual(i);
        }

        #region SDL
        static VirtualPad()
        {
            // As MonoGame opens it: the copy beside the program, else the system's.
            NativeLibrary.SetDllImportResolver(typeof(VirtualPad).Assembly, (name, assembly, path) =>
            {
                if (name != "SDL2") return IntPtr.Zero;
                IntPtr handle;
                if (NativeLibrary.TryLoad(Path.Combine(AppContext.BaseDirectory, "runtimes", "linux-x64", "native", "libSDL2-2.0.so.0"), out handle)) return handle;
                return NativeLibrary.Load("libSDL2-2.0.so.0");
            });
        }

        [DllImport("SDL2")] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport("SDL2")] private static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport("SDL2")] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport("SDL2")] private static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport("SDL2")] private static extern int SDL_JoystickGetDeviceInstanceID(int deviceIndex);
        [DllImport("SDL2")] private static extern int SDL_NumJoysticks();
        [DllImport("SDL2")] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport("SDL2")] private static extern IntPtr SDL_GetError();
        #endregion
    }
}
