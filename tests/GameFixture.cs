using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One running game for every test, started as Program starts it (new Game1(args)) and
    /// stepped a frame at a time. Save data and the Steam stand-in's folder go to a fresh temporary
    /// folder. Keys are "held" by putting them into the keyboard list that MonoGame's SDL platform
    /// keeps, so the game reads them through Keyboard.GetState as it reads a real keyboard.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public readonly Game1 Game;
        public readonly string DataFolder;
        /// <summary> What the first frame showed: the screen, and the overlay over it. </summary>
        public readonly System.Type FirstState, FirstMiniState;

        private readonly List<Keys> heldKeys;
        private readonly object platform;
        private readonly MethodInfo pumpEvents;
        private readonly MethodInfo runQueuedWork;
        private int frameCount;
        private static readonly FieldInfo accumulatedTime = typeof(Microsoft.Xna.Framework.Game).GetField("_accumulatedElapsedTime", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly FieldInfo previousTicks = typeof(Microsoft.Xna.Framework.Game).GetField("_previousTicks", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly FieldInfo cursorPosition = typeof(Game1).GetField("cursorPosition", BindingFlags.NonPublic | BindingFlags.Static);
        /// <summary> The game's clock, which its first frame starts. </summary>
        private readonly Stopwatch gameTimer;

        public GameFixture()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", Path.Combine(DataFolder, "steam"));

            Game = new Game1(new[] { "window" });
            platform = typeof(Microsoft.Xna.Framework.Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            pumpEvents = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
            runQueuedWork = typeof(Microsoft.Xna.Framework.Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
            Game.RunOneFrame();
            gameTimer = (Stopwatch)typeof(Microsoft.Xna.Framework.Game).GetField("_gameTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            FirstState = MIRIZOGameStateEngine.CurrentState.GetType();
            FirstMiniState = MIRIZOGameStateEngine.CurrentState.CurrentMiniState?.GetType();
            heldKeys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        /// <summary>
        /// Runs n frames, as Game.Run's loop would: window events, a tick, then the graphics work
        /// that other threads (endless generation) queued for this one. Each tick is one fixed step
        /// of the game's time whatever real time it takes: its clock is set one step on, so it
        /// neither waits for the step to pass nor runs extra steps to catch up on a busy machine.
        /// Every fourth frame is drawn: drawing, in software, costs the most, and the game itself
        /// draws less often than it updates when it falls behind.
        /// </summary>
        public void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                pumpEvents.Invoke(platform, null);
                accumulatedTime.SetValue(Game, Game.TargetElapsedTime);
                previousTicks.SetValue(Game, gameTimer.Elapsed.Ticks);
                if (++frameCount % 4 != 0) Game.SuppressDraw();
                Game.RunOneFrame();
                runQueuedWork.Invoke(null, null);
            }
        }

        /// <summary> Runs frames until the condition holds; false if it never did within max frames. </summary>
        public bool FramesUntil(Func<bool> condition, int max = 3000)
        {
            for (int i = 0; i < max; i++)
            {
                if (condition()) return true;
                Frames(1);
            }
            return condition();
        }

        public void Hold(Keys key) { if (!heldKeys.Contains(key)) heldKeys.Add(key); }
        public void Release(Keys key) { heldKeys.Remove(key); }

        /// <summary> A key press as a player makes it: down for a few frames, then up. </summary>
        public void Press(Keys key, int holdFrames = 3)
        {
            Hold(key);
            Frames(holdFrames);
            Release(key);
            Frames(2);
        }

        /// <summary> The mouse as a player uses it, through the virtual display's pointer (xdotool). </summary>
        public void Mouse(string command) => Process.Start("xdotool", command).WaitForExit();

        /// <summary> Puts the game's cursor (which follows the mouse's motion) on a point of the level. </summary>
        public void PointAt(Vector2 world) =>
            cursorPosition.SetValue(null, new Vector2(640, 360) + (world - Game1.Camera.Center) * Game1.Camera.Zoom);

        /// <summary> Waits out any screen transition, so the next press is not ignored. </summary>
        public void Settle()
        {
            FramesUntil(() => !MIRIZOGameStateEngine.InTransition, 600);
            Frames(2);
        }

        public void Dispose()
        {
            heldKeys.Clear();
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
