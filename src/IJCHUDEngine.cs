using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// The in-game display, drawn in the 1280x720 screen space: health and energy bars, the
    /// weapon held, the style rank and gauge at the top left; score and the arcade timer at the
    /// top right (player two's weapon below them in co-op). It is laid out inside HudBounds,
    /// which the HUD offset option shrinks, and drawn at the HUD alpha option. Letterboxed
    /// cutscenes bring in black bars and fade the display out.
    /// </summary>
    public class IJCHUDEngine
    {
        #region Declarations

        private static IJCHUDEngine instance;

        /// <summary>
        /// Time left, per player, showing the whole held weapon list after a weapon change.
        /// </summary>
        private static float[] weaponAlertTimer = new float[2];
        private static bool inCutscene = false;
        /// <summary>
        /// 0 to 1: how far the cutscene bars are in; the display fades out by the same amount.
        /// </summary>
        private static float letterboxPercent = 0;

        private const int WEAPON_ALERT_TIME = 1500;
        private const float LETTERBOX_EASE = 0.1f;
        private const int LETTERBOX_HEIGHT = 16 * 4;
        /// <summary>
        /// Each step of the HUD offset option (0 to 4) moves the display 16 px further in from
        /// every screen edge.
        /// </summary>
        private const int HUD_OFFSET_STEP = 16;

        private const int BAR_WIDTH = 48;
        private const int BAR_GAP = 4;
        private const int HEALTH_BAR_HEIGHT = 16;
        private const int ENERGY_BAR_HEIGHT = 8;

        private static Color ColourBorder { get { return new Color(50, 0, 51); } }
        private static Color ColourEmpty { get { return new Color(100, 0, 102); } }
        private static Color ColourHealth { get { return new Color(255, 55, 255); } }
        private static Color ColourEnergy { get { return new Color(54, 255, 224); } }
        private static Color ColourEnergyRestricted { get { return new Color(40, 128, 112); } }
        private static Color ColourTextBG { get { return new Color(100, 0, 102); } }
        private static Color ColourTextFG { get { return new Color(254, 160, 255); } }
        private static Color ColourTextHighlight { get { return new Color(254, 214, 110); } }

        private IJCHUDEngine()
        {
        }

        public static IJCHUDEngine GetInstance()
        {
            if (instance == null)
            {
                instance = new IJCHUDEngine();
            }

            return instance;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The screen area the display keeps inside; dialogue is placed from its bottom edge.
        /// </summary>
        public static Rectangle HudBounds
        {
            get
            {
                int inset = MIRIZOSaveGameEngine.CurrentData.HUDOffset * HUD_OFFSET_STEP;
                return new Rectangle(inset, inset, (int)Game1.RESOLUTION.X - inset * 2, (int)Game1.RESOLUTION.Y - inset * 2);
            }
        }

        /// <summary>
        /// HUD alpha option (0 to 10) as 0 to 1, faded further while cutscene bars are in.
        /// </summary>
        private static float hudAlpha
        {
            get { return (MIRIZOSaveGameEngine.CurrentData.HUDAlpha / 10f) * (1f - letterboxPercent); }
        }

        #endregion

        #region Reset, Update & Alerts

        public static void Reset()
        {
            weaponAlertTimer[0] = 0;
            weaponAlertTimer[1] = 0;
            inCutscene = false;
            letterboxPercent = 0;
        }

        public static void Alert_ChangedWeapon(bool isPlayerTwo)
        {
            weaponAlertTimer[isPlayerTwo ? 1 : 0] = WEAPON_ALERT_TIME;
        }

        /// <summary>
        /// A letterboxed cutscene is running; it must be alerted every update to stay.
        /// </summary>
        public static void Alert_InCutscene()
        {
            inCutscene = true;
        }

        public static void Update(GameTime gameTime)
        {
            float elapsed = gameTime.ElapsedGameTime.Milliseconds;

            letterboxPercent = MathHelper.Lerp(letterboxPercent, inCutscene ? 1f : 0f, LETTERBOX_EASE);
            if (letterboxPercent < 0.01f)
            {
                letterboxPercent = 0;
            }
            inCutscene = false;

            for (int i = 0; i < weaponAlertTimer.Length; i++)
            {
                weaponAlertTimer[i] = Math.Max(weaponAlertTimer[i] - elapsed, 0);
            }

            MIRIZOStyleEngine.Update(elapsed);
            MIRIZOCheatEngine.UpdateCheatMessage();
        }

        #endregion

        #region Draw

        /// <summary>
        /// Expects a sprite batch already begun in screen space.
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch)
        {
            if (letterboxPercent > 0)
            {
                int barHeight = (int)(LETTERBOX_HEIGHT * letterboxPercent);
                spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, (int)Game1.RESOLUTION.X, barHeight), Color.Black);
                spriteBatch.Draw(Game1.Empty, new Rectangle(0, (int)Game1.RESOLUTION.Y - barHeight, (int)Game1.RESOLUTION.X, barHeight), Color.Black);
            }

            if (hudAlpha > 0)
            {
                Rectangle bounds = HudBounds;
                Vector2 topLeft = new Vector2(bounds.Left + 16, bounds.Top + 16);
                Vector2 topRight = new Vector2(bounds.Right - 16, bounds.Top + 12);

                drawBars(spriteBatch, topLeft, Player.Health, Player.MaxHealth, Player.HealthBars, HEALTH_BAR_HEIGHT, ColourHealth);
                drawBars(spriteBatch, topLeft + new Vector2(0, HEALTH_BAR_HEIGHT + BAR_GAP), Player.Energy, Player.MaxEnergy, Player.EnergyBars, ENERGY_BAR_HEIGHT,
                    Player.SlowTimeRestricted ? ColourEnergyRestricted : ColourEnergy);

                drawStyle(spriteBatch, topLeft + new Vector2(Player.HealthBars * (BAR_WIDTH + BAR_GAP) + 16, -8));

                // Points of the levels banked so far plus the level being played.
                string score = (MIRIZOStatsEngine.Arcade_FinalScore + MIRIZOStatsEngine.PointsEarned_BeforeBonus).ToString();
                drawText(spriteBatch, score, topRight, ColourTextFG, true);
                topRight.Y += MIRIZOResource.FontMenuDescriptions.LineSpacing;

                if (MIRIZOSaveGameEngine.CurrentData.ShowArcadeTimer && (GameState_Playing.IsArcadeMode || GameState_Playing.IsEndlessMode))
                {
                    drawText(spriteBatch, MIRIZOUtility.ConvertMillisecondsToTime(MIRIZOStatsEngine.PlayTime_Total), topRight, ColourTextFG, true);
                    topRight.Y += MIRIZOResource.FontMenuDescriptions.LineSpacing;
                }

                // The options screen previews the display before any player exists.
                if (Game1.Player != null)
                {
                    drawWeapons(spriteBatch, Game1.Player, 0, topLeft + new Vector2(0, HEALTH_BAR_HEIGHT + ENERGY_BAR_HEIGHT + BAR_GAP * 3), false);
                    if (Game1.IsCoop)
                    {
                        drawWeapons(spriteBatch, Game1.PlayerTwo, 1, topRight + new Vector2(0, BAR_GAP), true);
                    }
                }

                MIRIZOBossEngine.GetInstance().Draw(spriteBatch);
            }

            MIRIZOCheatEngine.DrawCheatMessage(spriteBatch);
            MIRIZOReplayEngine.Draw(spriteBatch);
        }

        /// <summary>
        /// One framed segment per bar, each filled by its share of value.
        /// </summary>
        private static void drawBars(SpriteBatch spriteBatch, Vector2 position, float value, float maxValue, int barCount, int barHeight, Color fillColour)
        {
            float perBar = maxValue / barCount;
            for (int i = 0; i < barCount; i++)
            {
                Rectangle bar = new Rectangle((int)position.X + i * (BAR_WIDTH + BAR_GAP), (int)position.Y, BAR_WIDTH, barHeight);
                float fill = MathHelper.Clamp((value - i * perBar) / perBar, 0, 1);

                Rectangle border = bar;
                border.Inflate(2, 2);
                spriteBatch.Draw(Game1.Empty, border, withAlpha(ColourBorder));
                spriteBatch.Draw(Game1.Empty, bar, withAlpha(ColourEmpty));
                spriteBatch.Draw(Game1.Empty, new Rectangle(bar.X, bar.Y, (int)(bar.Width * fill), bar.Height), withAlpha(fillColour));
            }
        }

        /// <summary>
        /// The rank letter in the rank's colour, with the gauge's progress through the rank below.
        /// </summary>
        private static void drawStyle(SpriteBatch spriteBatch, Vector2 position)
        {
            int styleRank = MIRIZOStyleEngine.StyleRank;
            Color rankColour = Weapon_White.GetColourFromStyleRank(styleRank);

            drawText(spriteBatch, getRankLetter(styleRank + 1), position, rankColour, false);

            Rectangle gauge = new Rectangle((int)position.X, (int)position.Y + MIRIZOResource.FontMenuDescriptions.LineSpacing, BAR_WIDTH, 6);
            Rectangle border = gauge;
            border.Inflate(2, 2);
            spriteBatch.Draw(Game1.Empty, border, withAlpha(ColourBorder));
            spriteBatch.Draw(Game1.Empty, gauge, withAlpha(ColourEmpty));
            spriteBatch.Draw(Game1.Empty, new Rectangle(gauge.X, gauge.Y, (int)(gauge.Width * MIRIZOStyleEngine.StyleRankPercent), gauge.Height), withAlpha(rankColour));
        }

        /// <summary>
        /// The weapon in hand; for a while after a change, every held weapon, the one in hand
        /// highlighted.
        /// </summary>
        private static void drawWeapons(SpriteBatch spriteBatch, Player player, int playerIndex, Vector2 position, bool alignRight)
        {
            PlayerWeaponType currentWeapon = player.WeaponEngine.GetCurrentWeaponType();
            List<PlayerWeaponType> heldWeapons = player.WeaponEngine.HeldWeaponList;

            if (weaponAlertTimer[playerIndex] <= 0 || heldWeapons.Count <= 1)
            {
                drawText(spriteBatch, getWeaponName(currentWeapon), position, ColourTextFG, alignRight);
                return;
            }

            for (int i = 0; i < heldWeapons.Count; i++)
            {
                Color colour = ColourTextFG;
                if (heldWeapons[i] == currentWeapon)
                {
                    colour = ColourTextHighlight;
                }

                drawText(spriteBatch, getWeaponName(heldWeapons[i]), position, colour, alignRight);
                position.Y += MIRIZOResource.FontMenuDescriptions.LineSpacing;
            }
        }

        private static string getWeaponName(PlayerWeaponType weaponType)
        {
            switch (weaponType)
            {
                case PlayerWeaponType.Katana:
                    return MIRIZOResource.GetString("Weapon_Katana_Name");
                case PlayerWeaponType.Pistols:
                    return MIRIZOResource.GetString("Weapon_Pistols_Name");
                case PlayerWeaponType.RocketLauncher:
                    return MIRIZOResource.GetString("Weapon_Rockets_Name");
                case PlayerWeaponType.LaserRifle:
                    return MIRIZOResource.GetString("Weapon_Laser_Name");
                case PlayerWeaponType.Chainsaw:
                    return MIRIZOResource.GetString("Weapon_Chainsaw_Name");
                case PlayerWeaponType.White:
                    return MIRIZOResource.GetString("Weapon_White_Name");
                default:
                    return MIRIZOResource.GetString("Weapon_Combo_Name");
            }
        }

        /// <summary>
        /// Ranks 1 to 6 read D, C, B, A, S and SSS, as on the level clear screen.
        /// </summary>
        private static string getRankLetter(int rank)
        {
            switch (rank)
            {
                case 1: return "D";
                case 2: return "C";
                case 3: return "B";
                case 4: return "A";
                case 5: return "S";
                default: return "SSS";
            }
        }

        /// <summary>
        /// Outlined text: four copies offset 3 px diagonally in the border colour, then the text.
        /// </summary>
        private static void drawText(SpriteBatch spriteBatch, string text, Vector2 position, Color colour, bool alignRight)
        {
            SpriteFont font = MIRIZOResource.FontMenuDescriptions;
            if (alignRight)
            {
                position.X -= font.MeasureString(text).X;
            }

            spriteBatch.DrawString(font, text, position + new Vector2(-1, 1) * 3, withAlpha(ColourTextBG));
            spriteBatch.DrawString(font, text, position + new Vector2(1, 1) * 3, withAlpha(ColourTextBG));
            spriteBatch.DrawString(font, text, position + new Vector2(1, -1) * 3, withAlpha(ColourTextBG));
            spriteBatch.DrawString(font, text, position + new Vector2(-1, -1) * 3, withAlpha(ColourTextBG));
            spriteBatch.DrawString(font, text, position, withAlpha(colour));
        }

        private static Color withAlpha(Color colour)
        {
            return new Color(colour.R, colour.G, colour.B, (byte)(255 * hudAlpha));
        }

        #endregion
    }
}
