// Stand-in for FNA's Mouse.IsRelativeMouseModeEXT (MonoGame has no relative mouse mode): it switches SDL's relative mouse mode, and Mouse.GetStateEXT gives the mouse state as FNA's Mouse.GetState does in that mode, with X and Y the motion since the last call.
using SDL2;

namespace Microsoft.Xna.Framework.Input
{
    public static class MouseEXT
    {
        extension(Mouse)
        {
            /// <summary>
            /// While on, the system cursor is hidden and kept in the window, and the mouse reports
            /// motion instead of a position.
            /// </summary>
            public static bool IsRelativeMouseModeEXT
            {
                get { return SDL.SDL_GetRelativeMouseMode(); }
                set { SDL.SDL_SetRelativeMouseMode(value); }
            }

            /// <summary>
            /// Mouse.GetState, except that in relative mouse mode X and Y hold the motion since
            /// the last call (MonoGame's Mouse.GetState always reports the position).
            /// </summary>
            public static MouseState GetStateEXT()
            {
                MouseState state = Mouse.GetState();
                if (!SDL.SDL_GetRelativeMouseMode()) return state;

                SDL.SDL_GetRelativeMouseState(out int x, out int y);
                return new MouseState(x, y, state.ScrollWheelValue, state.LeftButton, state.MiddleButton, state.RightButton,
                    state.XButton1, state.XButton2, state.HorizontalScrollWheelValue);
            }
        }
    }
}
