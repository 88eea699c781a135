using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Holds the mutators chosen in Extras -> Mutators. CheatsEnabled is the master switch: while
    /// it is on, records, achievements, uploads and replay recording are locked. The mutator
    /// flags are read directly by the code they change, so DisableCheats turns them all off.
    /// </summary>
    public class MIRIZOCheatEngine
    {
        #region Declarations

        private static bool cheatsEnabled = false;

        /// <summary>
        /// The notice shown when a run begins with mutators on. It starts opaque and fades by 2
        /// per update, like the replay fast-forward hint that uses the same spot.
        /// </summary>
        private static float cheatMessageAlpha = 0;

        private MIRIZOCheatEngine()
        {
        }

        #endregion

        #region Mutators

        public static bool InfiniteHealth = false;
        public static bool InfiniteEnergy = false;
        public static bool DrawHitboxes = false;
        public static bool DrawTiles = false;
        public static bool Impatient = false;

        public static bool DeathBullets = false;
        public static bool TinyBullets = false;
        public static bool UnreflectableBullets = false;
        public static bool Weightless = false;
        public static bool TooHard = false;

        /// <summary>
        /// Debug display of enemy health; no menu sets it.
        /// </summary>
        public static bool DrawHP = false;

        /// <summary>
        /// The game over screen skips its flash and static fade for the Impatient mutator, as the
        /// level intro and level clear screens do.
        /// </summary>
        public static bool FastGameOver
        {
            get { return Impatient; }
        }

        #endregion

        #region Master Switch

        public static bool CheatsEnabled
        {
            get { return cheatsEnabled; }
        }

        public static void EnableCheats()
        {
            cheatsEnabled = true;
        }

        public static void DisableCheats()
        {
            cheatsEnabled = false;

            InfiniteHealth = false;
            InfiniteEnergy = false;
            DrawHitboxes = false;
            DrawTiles = false;
            Impatient = false;

            DeathBullets = false;
            TinyBullets = false;
            UnreflectableBullets = false;
            Weightless = false;
            TooHard = false;

            cheatMessageAlpha = 0;
        }

        #endregion

        #region Cheat Message

        /// <summary>
        /// Bottom centre of the HUD area; the replay fast-forward hint is drawn at the same height.
        /// </summary>
        public static int CheatMessagePosY
        {
            get { return IJCHUDEngine.HudBounds.Bottom - 32; }
        }

        /// <summary>
        /// Called as a run begins: shows the mutator notice only while cheats are on.
        /// </summary>
        public static void ShowCheatMessage()
        {
            if (CheatsEnabled)
            {
                cheatMessageAlpha = 255;
            }
            else
            {
                cheatMessageAlpha = 0;
            }
        }

        /// <summary>
        /// Run by the HUD each update. The fade holds during screen transitions so the notice is
        /// still there once the level has faded in.
        /// </summary>
        public static void UpdateCheatMessage()
        {
            if (!MIRIZOGameStateEngine.InTransition)
            {
                cheatMessageAlpha -= 2;
            }

            if (cheatMessageAlpha <= 0)
            {
                cheatMessageAlpha = 0;
            }
        }

        public static void DrawCheatMessage(SpriteBatch spriteBatch)
        {
            if (cheatMessageAlpha <= 0)
            {
                return;
            }

            string text = "MUTATORS ENABLED";

            // Four dark copies offset 4 px each way make the outline; the bright copy goes on top.
            MIRIZOUtility.DrawStringCentered(spriteBatch, Game1.FontDebug, text, new Vector2(636, CheatMessagePosY), new Color(96, 64, 16, (int)cheatMessageAlpha));
            MIRIZOUtility.DrawStringCentered(spriteBatch, Game1.FontDebug, text, new Vector2(644, CheatMessagePosY), new Color(96, 64, 16, (int)cheatMessageAlpha));
            MIRIZOUtility.DrawStringCentered(spriteBatch, Game1.FontDebug, text, new Vector2(640, CheatMessagePosY - 4), new Color(96, 64, 16, (int)cheatMessageAlpha));
            MIRIZOUtility.DrawStringCentered(spriteBatch, Game1.FontDebug, text, new Vector2(640, CheatMessagePosY + 4), new Color(96, 64, 16, (int)cheatMessageAlpha));
            MIRIZOUtility.DrawStringCentered(spriteBatch, Game1.FontDebug, text, new Vector2(640, CheatMessagePosY), new Color(255, 200, 55, (int)cheatMessageAlpha));
        }

        #endregion
    }
}
