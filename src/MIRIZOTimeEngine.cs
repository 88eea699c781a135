using System;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    /// <summary>
    /// Global game speed. Everything that moves scales its step by TimeSpeed, 1 being normal
    /// speed. Holding slow time (a player calls SlowTime each update) eases it down toward
    /// MIN_TIME_SPEED and drains energy; letting go eases it back to 1 while energy recovers.
    /// </summary>
    public class MIRIZOTimeEngine
    {
        #region Declarations

        private static MIRIZOTimeEngine instance;

        private static float timeSpeed = 1f;
        private static bool slowTimeThisUpdate = false;

        /// <summary>
        /// The slowest global speed; the player itself never drops below its own 0.475 floor.
        /// </summary>
        private const float MIN_TIME_SPEED = 0.125f;
        /// <summary>
        /// Each update closes 10% of the gap to the target speed, as the slow-time tutorial shows.
        /// </summary>
        private const float TIME_SPEED_EASE = 0.1f;
        /// <summary>
        /// Speeding back up snaps to exactly 1 from here, so checks for normal speed (>= 1) pass.
        /// </summary>
        private const float NORMAL_SPEED_SNAP = 0.975f;

        private MIRIZOTimeEngine()
        {
        }

        public static MIRIZOTimeEngine GetInstance()
        {
            if (instance == null)
            {
                instance = new MIRIZOTimeEngine();
            }

            return instance;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Held between MIN_TIME_SPEED and 1, so callers may add to it freely to ease it back.
        /// </summary>
        public static float TimeSpeed
        {
            get { return timeSpeed; }
            set { timeSpeed = MathHelper.Clamp(value, MIN_TIME_SPEED, 1f); }
        }

        /// <summary>
        /// True from a SlowTime call until the next Update, so the camera can push in on the
        /// same update slow time is asked for.
        /// </summary>
        public static bool IsSlowTimeRequested
        {
            get { return slowTimeThisUpdate; }
        }

        #endregion

        #region Methods

        public static void Reset()
        {
            timeSpeed = 1f;
            slowTimeThisUpdate = false;
        }

        /// <summary>
        /// Asks for slow time for the current update; it lasts only while it is asked for every
        /// update.
        /// </summary>
        public static void SlowTime()
        {
            slowTimeThisUpdate = true;
        }

        /// <summary>
        /// Energy drains by the player's ENERGY_DRAIN_SPEED each update spent in slow time and
        /// recovers by ENERGY_RECOVER_SPEED each update outside it. Running dry locks slow time
        /// (see Player.Energy), which ends it here on the next update.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            if (slowTimeThisUpdate)
            {
                TimeSpeed = MathHelper.Lerp(timeSpeed, MIN_TIME_SPEED, TIME_SPEED_EASE);

                if (!MIRIZOCheatEngine.InfiniteEnergy)
                {
                    Player.Energy -= Game1.Player.ENERGY_DRAIN_SPEED;
                }
            }
            else
            {
                TimeSpeed = MathHelper.Lerp(timeSpeed, 1f, TIME_SPEED_EASE);
                if (timeSpeed >= NORMAL_SPEED_SNAP)
                {
                    timeSpeed = 1f;
                }

                Player.Energy += Game1.Player.ENERGY_RECOVER_SPEED;
            }

            slowTimeThisUpdate = false;
        }

        #endregion
    }
}
