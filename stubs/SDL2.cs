// Stand-in for SDL2-CS (the SDL2 binding that ships with FNA): SDL.SDL_GetPlatform, plus the few SDL calls the FNA stand-ins in this project make. Calls go into the libSDL2 that MonoGame loads.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SDL2
{
    public static unsafe class SDL
    {
        /// <summary>
        /// The same library file MonoGame.Framework opens (its runtimes/&lt;rid&gt;/native copy
        /// beside the game, else the system's), so these calls share MonoGame's SDL state.
        /// </summary>
        private static readonly IntPtr library = loadLibrary();

        private static IntPtr loadLibrary()
        {
            string name;
            string rid;
            if (OperatingSystem.IsWindows()) { name = "SDL2.dll"; rid = "win-x64"; }
            else if (OperatingSystem.IsMacOS()) { name = "libSDL2-2.0.0.dylib"; rid = "osx"; }
            else { name = "libSDL2-2.0.so.0"; rid = "linux-x64"; }

            IntPtr handle;
            string besideGame = Path.Combine(AppContext.BaseDirectory, "runtimes", rid, "native", name);
            if (File.Exists(besideGame) && NativeLibrary.TryLoad(besideGame, out handle)) return handle;
            return NativeLibrary.Load(name);
        }

        private static IntPtr export(string function)
        {
            return NativeLibrary.GetExport(library, function);
        }

        private static delegate* unmanaged[Cdecl]<IntPtr> sdl_GetPlatform;
        private static delegate* unmanaged[Cdecl]<int, int> sdl_SetRelativeMouseMode;
        private static delegate* unmanaged[Cdecl]<int> sdl_GetRelativeMouseMode;
        private static delegate* unmanaged[Cdecl]<int*, int*, uint> sdl_GetRelativeMouseState;
        private static delegate* unmanaged[Cdecl]<int, int> sdl_GetKeyFromScancode;

        /// <summary>
        /// The name of the platform: "Windows", "Mac OS X", "Linux", ...
        /// </summary>
        public static string SDL_GetPlatform()
        {
            if (sdl_GetPlatform == null) sdl_GetPlatform = (delegate* unmanaged[Cdecl]<IntPtr>)export("SDL_GetPlatform");
            return Marshal.PtrToStringUTF8(sdl_GetPlatform());
        }

        /// <summary>
        /// Hides the cursor, keeps it in the window and reports motion only. Returns 0 on
        /// success.
        /// </summary>
        internal static int SDL_SetRelativeMouseMode(bool enabled)
        {
            if (sdl_SetRelativeMouseMode == null) sdl_SetRelativeMouseMode = (delegate* unmanaged[Cdecl]<int, int>)export("SDL_SetRelativeMouseMode");
            return sdl_SetRelativeMouseMode(enabled ? 1 : 0);
        }

        internal static bool SDL_GetRelativeMouseMode()
        {
            if (sdl_GetRelativeMouseMode == null) sdl_GetRelativeMouseMode = (delegate* unmanaged[Cdecl]<int>)export("SDL_GetRelativeMouseMode");
            return sdl_GetRelativeMouseMode() != 0;
        }

        /// <summary>
        /// The mouse motion since the last call, and the button mask.
        /// </summary>
        internal static uint SDL_GetRelativeMouseState(out int x, out int y)
        {
            if (sdl_GetRelativeMouseState == null) sdl_GetRelativeMouseState = (delegate* unmanaged[Cdecl]<int*, int*, uint>)export("SDL_GetRelativeMouseState");
            int rx, ry;
            uint buttons = sdl_GetRelativeMouseState(&rx, &ry);
            x = rx;
            y = ry;
            return buttons;
        }

        /// <summary>
        /// The key code that the current keyboard layout puts at a physical key (scancode).
        /// </summary>
        internal static int SDL_GetKeyFromScancode(int scancode)
        {
            if (sdl_GetKeyFromScancode == null) sdl_GetKeyFromScancode = (delegate* unmanaged[Cdecl]<int, int>)export("SDL_GetKeyFromScancode");
            return sdl_GetKeyFromScancode(scancode);
        }
    }
}
