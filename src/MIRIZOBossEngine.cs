using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Keeps the bosses of the current fight for the boss health bar. Registering a boss starts
    /// (or continues) the fight; the fight ends when every registered boss is dead, and if the
    /// level readied the KO effect, GameState_Playing plays it then. Several bosses share one bar
    /// whose length is split into HealthBarLayers stacked layers.
    /// </summary>
    public class MIRIZOBossEngine
    {
        #region -- [ Singleton ] --------------------------------------------------------------------

        private static MIRIZOBossEngine instance;

        private MIRIZOBossEngine()
        {
            Reset();
        }

        public static MIRIZOBossEngine GetInstance()
        {
            if (instance == null)
            {
                instance = new MIRIZOBossEngine();
            }
            return instance;
        }
        #endregion
        #region -- [ Parameters ] -------------------------------------------------------------------

        private List<Enemy> bosses = new List<Enemy>();
        private bool isActive;
        private bool koEffectReady;
        private int healthBarLayers = 1;

        // Health bar layout, in HUD space: centred at the bottom of IJCHUDEngine.HudBounds, so the
        // HUD offset option moves it in with the rest of the display.
        private const int BAR_WIDTH = 768;
        private const int BAR_HEIGHT = 20;
        private const int BAR_BOTTOM_MARGIN = 24;

        // Layer colours, bottom layer first; more layers than colours repeat them.
        private static readonly Color[] LAYER_COLOURS = new Color[]
        {
            new Color(252, 54, 255),
            new Color(255, 201, 54),
            new Color(37, 174, 152)
        };

        #endregion
        #region -- [ Properties ] --------------------------------------------------------------------

        public bool IsActive { get { return isActive; } }

        /// <summary>
        /// The registered bosses' health added together; dead bosses count no current health.
        /// </summary>
        public int MaxHealth
        {
            get
            {
                int total = 0;
                foreach (Enemy b in bosses) { total += b.MaxHealth; }
                return total;
            }
        }

        public int CurrentHealth
        {
            get
            {
                int total = 0;
                foreach (Enemy b in bosses)
                {
                    if (b.Alive) { total += Math.Max(0, b.Health); }
                }
                return total;
            }
        }

        public int HealthBarLayers
        {
            get { return healthBarLayers; }
            set { healthBarLayers = value; }
        }
        #endregion

        #region -- [ Fight ] --------------------------------------------------------------------------

        public void Reset()
        {
            bosses.Clear();
            isActive = false;
            koEffectReady = false;
            healthBarLayers = 1;
        }

        /// <summary>
        /// Bosses already dead are dropped first, so a boss that hands over to its next phase is
        /// replaced on the bar by the one registered after it.
        /// </summary>
        public void RegisterBoss(Enemy boss)
        {
            bosses.RemoveAll(b => !b.Alive);
            if (!bosses.Contains(boss))
            {
                bosses.Add(boss);
            }
            isActive = true;
        }

        public void UnregisterBoss(Enemy boss)
        {
            bosses.Remove(boss);
        }

        public void Activate()
        {
            isActive = true;
        }

        /// <summary>
        /// The next end of a fight plays the boss KO effect (slow motion and the KO flash).
        /// </summary>
        public void ReadyKOEffect()
        {
            koEffectReady = true;
        }

        /// <summary>
        /// Run by MIRIZOEntityEngine.Update after the entities: ends the fight once no registered
        /// boss is alive.
        /// </summary>
        public void Update()
        {
            if (!isActive) { return; }
            foreach (Enemy b in bosses)
            {
                if (b.Alive) { return; }
            }

            isActive = false;
            if (koEffectReady)
            {
                koEffectReady = false;
                GameState_Playing.GetInstance().BossKO();
            }
        }
        #endregion

        #region -- [ Draw ] ---------------------------------------------------------------------------

        /// <summary>
        /// The boss health bar of the fight in progress, in HUD space.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (!isActive || MaxHealth <= 0) { return; }
            drawHealthBar(spriteBatch, (float)CurrentHealth / MaxHealth, healthBarLayers);
        }

        /// <summary>
        /// A full one-layer bar, previewing the HUD offset and opacity on the HUD options screen.
        /// </summary>
        public static void MenuDraw(SpriteBatch spriteBatch)
        {
            drawHealthBar(spriteBatch, 1f, 1);
        }

        /// <summary>
        /// Each layer holds an equal share of the health: the layers below the current one are
        /// drawn full, and the current one as far as its share is left. E.g. 3 layers at 50% show
        /// the first layer full under the second at half length.
        /// </summary>
        private static void drawHealthBar(SpriteBatch spriteBatch, float percent, int layers)
        {
            if (layers < 1) { layers = 1; }
            byte alpha = (byte)(255 * MIRIZOSaveGameEngine.CurrentData.HUDAlpha / 10);
            Rectangle hudBounds = IJCHUDEngine.HudBounds;
            Rectangle bar = new Rectangle(hudBounds.Center.X - BAR_WIDTH / 2, hudBounds.Bottom - BAR_BOTTOM_MARGIN - BAR_HEIGHT, BAR_WIDTH, BAR_HEIGHT);

            Rectangle border = bar;
            border.Inflate(4, 4);
            spriteBatch.Draw(Game1.Empty, border, new Color((byte)50, (byte)0, (byte)51, alpha));
            spriteBatch.Draw(Game1.Empty, bar, new Color((byte)100, (byte)0, (byte)102, alpha));

            float filledLayers = MathHelper.Clamp(percent, 0f, 1f) * layers;
            int fullLayers = (int)filledLayers;
            if (fullLayers > 0)
            {
                Color under = LAYER_COLOURS[(fullLayers - 1) % LAYER_COLOURS.Length];
                spriteBatch.Draw(Game1.Empty, bar, new Color(under.R, under.G, under.B, alpha));
            }
            if (fullLayers < layers)
            {
                Color top = LAYER_COLOURS[fullLayers % LAYER_COLOURS.Length];
                Rectangle fill = bar;
                fill.Width = (int)(bar.Width * (filledLayers - fullLayers));
                spriteBatch.Draw(Game1.Empty, fill, new Color(top.R, top.G, top.B, alpha));
            }
        }
        #endregion
    }
}
