using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// The game draws on a virtual screen (1280x720) that is scaled, keeping its aspect ratio,
    /// into the middle of the real back buffer; the bars left over are black. Every SpriteBatch
    /// that draws in virtual coordinates begins with getTransformationMatrix.
    /// </summary>
    public static class ResolutionHelper
    {
        private static GraphicsDeviceManager device = null;

        private static int width = 1280;
        private static int height = 720;
        private static int virtualWidth = 1280;
        private static int virtualHeight = 720;
        private static bool fullScreen = false;

        public static void Init(ref GraphicsDeviceManager graphicsDeviceManager)
        {
            device = graphicsDeviceManager;
            width = device.PreferredBackBufferWidth;
            height = device.PreferredBackBufferHeight;
            applyResolutionSettings();
        }

        /// <summary>
        /// Maps virtual coordinates to back buffer pixels inside the viewport BeginDraw sets.
        /// </summary>
        public static Matrix getTransformationMatrix()
        {
            float scale = (float)virtualViewport().Width / virtualWidth;
            return Matrix.CreateScale(scale, scale, 1f);
        }

        /// <summary>
        /// Sets the real (window or full screen) size of the back buffer.
        /// </summary>
        public static void SetResolution(int newWidth, int newHeight, bool newFullScreen)
        {
            width = newWidth;
            height = newHeight;
            fullScreen = newFullScreen;
            applyResolutionSettings();
        }

        public static void SetVirtualResolution(int newVirtualWidth, int newVirtualHeight)
        {
            virtualWidth = newVirtualWidth;
            virtualHeight = newVirtualHeight;
        }

        private static void applyResolutionSettings()
        {
            device.PreferredBackBufferWidth = width;
            device.PreferredBackBufferHeight = height;
            device.IsFullScreen = fullScreen;
            device.ApplyChanges();
        }

        /// <summary>
        /// Clears the whole back buffer to black, then narrows the viewport to the scaled virtual
        /// screen and clears that too. Called at the start of every frame's drawing.
        /// </summary>
        public static void BeginDraw()
        {
            fullViewport();
            device.GraphicsDevice.Clear(Color.Black);
            resetViewport();
            device.GraphicsDevice.Clear(Color.Black);
        }

        private static void fullViewport()
        {
            PresentationParameters pp = device.GraphicsDevice.PresentationParameters;
            device.GraphicsDevice.Viewport = new Viewport(0, 0, pp.BackBufferWidth, pp.BackBufferHeight);
        }

        /// <summary>
        /// The largest rectangle of the virtual aspect ratio that fits the back buffer, centred:
        /// bars top and bottom when the window is taller, left and right when it is wider.
        /// </summary>
        private static Viewport virtualViewport()
        {
            PresentationParameters pp = device.GraphicsDevice.PresentationParameters;
            float targetAspectRatio = (float)virtualWidth / virtualHeight;

            int viewWidth = pp.BackBufferWidth;
            int viewHeight = (int)(viewWidth / targetAspectRatio + 0.5f);

            if (viewHeight > pp.BackBufferHeight)
            {
                viewHeight = pp.BackBufferHeight;
                viewWidth = (int)(viewHeight * targetAspectRatio + 0.5f);
            }

            return new Viewport((pp.BackBufferWidth - viewWidth) / 2, (pp.BackBufferHeight - viewHeight) / 2, viewWidth, viewHeight);
        }

        private static void resetViewport()
        {
            device.GraphicsDevice.Viewport = virtualViewport();
        }
    }
}
