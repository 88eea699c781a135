#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Bleed_II
{
    //Implements the singleton pattern
    //This object is accessible worldwide without the need to pass it to other objects
    public class MIRIZORumbleEngine
    {
        //Implements the singleton pattern
        private static MIRIZORumbleEngine instance;

        //Rumble strength below which a controller is considered to have stopped rumbling
        private const float LOWEST_THRESHOLD_OF_RUMBLE_DETECTION = 0.025f;

        //Store the current information about the controller(s) rumbles
        private static RumbleInfo[] controllerRumble = new RumbleInfo[(int)Microsoft.Xna.Framework.PlayerIndex.Four + 1];

        /// <summary>
        /// Private to enforce the singleton pattern
        /// </summary>
        private MIRIZORumbleEngine()
        {
            customLoadContent();
        }

        /// <summary>
        /// Public method to obtain an instance of this object. If the object doesn't exist, it creates it
        /// and persists it. Important work on instantiation occurs within the constructor.
        /// </summary>
        /// <returns>An instance (reference) of this object.</returns>
        public static MIRIZORumbleEngine GetInstance()
        {
            if (instance == null)
            {
                // The constructor fills the static per-controller array. Update and the
                // RumbleController methods read that array, so GetInstance must have run before
                // they are used.
                instance = new MIRIZORumbleEngine();
            }

            return instance;
        }

        /// <summary>
        /// Initializes and resets the rumble information of every controller
        /// </summary>
        private void customLoadContent()
        {
            // PlayerIndex One to Four map to indexes 0 to 3, and the array is sized Four + 1 to
            // hold them.
            for (int i = (int)Microsoft.Xna.Framework.PlayerIndex.One; i <= (int)Microsoft.Xna.Framework.PlayerIndex.Four; ++i)
            {
                controllerRumble[i] = new RumbleInfo();
                controllerRumble[i].Reset();
            }
        }

        /// <summary>
        /// Handles rumble degradation and sustain time configuration updates
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            //Disable rumble handling
            if (!MIRIZOSaveGameEngine.CurrentData.ControllerRumble)
            {
                // While the option is off, every update zeroes all pads, so any rumble already
                // running stops too.
                StopAllRumbles();
                return;
            }

            //Counter to track how many controllers are rumbling
            int rumblingControllers = 0;

            //Handle rumble sustain time and degradation
            for (int i = (int)Microsoft.Xna.Framework.PlayerIndex.One; i <= (int)Microsoft.Xna.Framework.PlayerIndex.Four; ++i)
            {
                if (controllerRumble[i].IsRumbling)
                {
                    ++rumblingControllers;

                    //Handle Sustain time
                    if (controllerRumble[i].SustainTimer > 0.0f)
                    {
                        // The sustain time counts down in milliseconds of the last frame. The
                        // rumble holds full strength while the timer stays above zero.
                        controllerRumble[i].SustainTimer -= gameTime.ElapsedGameTime.Milliseconds;
                    }
                    else //Handle degradation
                    {
                        // A factor of 0 or less, or 1 or more, would cut the rumble off at once or
                        // never let it fade, so the rumble is stopped instead. Values set through
                        // RumbleController are clamped to 0.01–0.999 and always pass this check.
                        if (controllerRumble[i].DegradeFactor <= 0.0f || controllerRumble[i].DegradeFactor >= 1.0f)
                        {
                            stopRumble((Microsoft.Xna.Framework.PlayerIndex)i);
                            continue;
                        }

                        // Each update after the sustain time scales both motors by the factor. For
                        // example, 0.9 turns (1.0, 0.5) into (0.9, 0.45).
                        controllerRumble[i].RumbleAmount *= controllerRumble[i].DegradeFactor;
                        // The values are clamped again after scaling so each motor stays within 0
                        // to 1.
                        controllerRumble[i].RumbleAmount.X = MathHelper.Clamp(controllerRumble[i].RumbleAmount.X, 0.0f, 1.0f);
                        controllerRumble[i].RumbleAmount.Y = MathHelper.Clamp(controllerRumble[i].RumbleAmount.Y, 0.0f, 1.0f);

                        // Once the faded strength reaches the threshold, the pad is stopped and
                        // reset. For example, (0.02, 0.01) has length about 0.022 and stops here.
                        if (controllerRumble[i].RumbleAmount.Length() <= LOWEST_THRESHOLD_OF_RUMBLE_DETECTION)
                        {
                            stopRumble((Microsoft.Xna.Framework.PlayerIndex)i);
                            continue;
                        }
                    }

                    // Vibration is written again on every update for each rumbling pad, both
                    // during the sustain time and while fading.
                    GamePad.SetVibration((Microsoft.Xna.Framework.PlayerIndex)i, controllerRumble[i].RumbleAmount.X, controllerRumble[i].RumbleAmount.Y);
                }
            }

            // When no pad is rumbling, every pad is set to zero and reset on each update.
            if (rumblingControllers <= 0)
            {
                StopAllRumbles();
            }
        }

        /// <summary>
        /// Stops the rumble of a specific player index
        /// </summary>
        private static void stopRumble(Microsoft.Xna.Framework.PlayerIndex pIndex)
        {
            GamePad.SetVibration(pIndex, 0, 0);
            controllerRumble[(int)pIndex].Reset();
        }

        /// <summary>
        /// Stops all controller rumble
        /// </summary>
        public static void StopAllRumbles()
        {
            for (int i = (int)Microsoft.Xna.Framework.PlayerIndex.One; i <= (int)Microsoft.Xna.Framework.PlayerIndex.Four; ++i)
            {
                stopRumble((Microsoft.Xna.Framework.PlayerIndex)i);
            }
        }

        /// <summary>
        /// Rumble all player controllers
        /// </summary>
        public static void RumbleAllPlayers(float sustainTime, float degradeFactor, Vector2 rumbleAmount)
        {
            if (!MIRIZOSaveGameEngine.CurrentData.ControllerRumble)
            {
                return;
            }

            //Player 1 always gets the rumble
            RumbleController(MIRIZOInputEngine.PlayerIndex_PlayerOne, sustainTime, 0.0f, rumbleAmount);

            //If in co-op, player two also gets the rumble
            if (Game1.IsCoop)
            {
                // The same zero degrade factor applies here, so both pads cut off right after the
                // sustain time.
                RumbleController(MIRIZOInputEngine.PlayerIndex_PlayerTwo, sustainTime, 0.0f, rumbleAmount);
            }
        }

        /// <summary>
        /// Rumble the specified PlayerIndex controller.
        /// </summary>
        public static void RumbleController(PlayerIndex pIndex, float sustainTime, Vector2 rumbleAmount)
        {
            if (!MIRIZOSaveGameEngine.CurrentData.ControllerRumble)
            {
                return;
            }

            // The zero degrade factor is clamped to 0.01, so once the sustain time ends the rumble
            // drops to 1% of its strength on the next update. From 1.0 that gives 0.01, which is
            // under the 0.025 threshold, so it stops almost immediately.
            RumbleController(pIndex, sustainTime, 0.0f, rumbleAmount);
        }

        /// <summary>
        /// Rumble the specified PlayerIndex controller.
        /// </summary>
        /// <param name="pIndex">PlayerIndex of controller to rumble</param>
        /// <param name="sustainTime">The amount of time(ms) to sustain full rumble, in number of milliseconds</param>
        /// <param name="degradeFactor">The degrade factor, clamped to the range 0.01 - 0.999</param>
        /// <param name="rumbleAmount">The Vector2 that represents (X,Y) rumble, where X is percent of low-pitch (LEFT) rumble and Y is percent of high-pitch (RIGHT) rumble</param>
        public static void RumbleController(PlayerIndex pIndex, float sustainTime, float degradeFactor, Vector2 rumbleAmount)
        {
            if (!MIRIZOSaveGameEngine.CurrentData.ControllerRumble)
            {
                return;
            }

            //Sanitize inputs
            sustainTime = MathHelper.Clamp(sustainTime, 0.0f, 1000.0f);
            // This clamp keeps the factor inside the range that Update accepts for fading.
            degradeFactor = MathHelper.Clamp(degradeFactor, 0.01f, 0.999f);
            rumbleAmount.X = MathHelper.Clamp(rumbleAmount.X, 0.0f, 1.0f);
            rumbleAmount.Y = MathHelper.Clamp(rumbleAmount.Y, 0.0f, 1.0f);

            // A new rumble replaces the current one only if its strength, measured as vector
            // length, is at least as large. For example, an active (0.8, 0) has length 0.8, so a
            // request of (0.5, 0.5), length about 0.707, is ignored until the first one fades.
            if (controllerRumble[(int)pIndex].RumbleAmount.Length() <= rumbleAmount.Length())
            {
                controllerRumble[(int)pIndex].SustainTimer = sustainTime;
                controllerRumble[(int)pIndex].DegradeFactor = degradeFactor;
                controllerRumble[(int)pIndex].RumbleAmount = rumbleAmount;

                GamePad.SetVibration(pIndex, rumbleAmount.X, rumbleAmount.Y);
            }
        }
    }
}
