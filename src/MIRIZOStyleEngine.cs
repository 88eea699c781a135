using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    /// <summary>
    /// The style gauge. Stylish play (hits with varied attacks, kills, reflects, dodges through
    /// attacks, taunts) fills it, getting hurt knocks it down, and it drains by itself over time.
    /// StyleRank is the gauge in whole steps of RANK_SIZE, from 0 to MAX_RANK. Scripted scenes
    /// call Persist every update to hold the gauge while the player cannot fight.
    /// </summary>
    public class MIRIZOStyleEngine
    {
        #region Declarations

        private static float styleGauge = 0;
        private static bool persist = false;
        /// <summary>
        /// The most recent weapon codes that hit, newest first. A hit with a code not in the list
        /// is worth more, so mixing attacks raises style faster than repeating one.
        /// </summary>
        private static List<int> recentWeaponCodes = new List<int>();

        private const int RANK_SIZE = 100;
        private const int MAX_RANK = 5;
        private const int RECENT_WEAPON_CODES_KEPT = 3;

        /// <summary>
        /// Gauge lost per second: 10 at rank 0, 4 more for each rank above.
        /// </summary>
        private const float DRAIN_PER_SECOND = 10f;
        private const float DRAIN_PER_SECOND_PER_RANK = 4f;

        private const float GAIN_HIT_NEW_WEAPON = 8f;
        private const float GAIN_HIT_SAME_WEAPON = 3f;
        private const float GAIN_HIT_WORLD_ENTITY = 2f;
        private const float GAIN_HIT_INVINCIBLE = 1f;
        private const float GAIN_KILL = 25f;
        private const float GAIN_REFLECT_BULLET = 15f;
        private const float GAIN_REFLECT_ATTACK = 30f;
        private const float GAIN_DODGE = 20f;
        private const float GAIN_ABSORB = 10f;
        private const float GAIN_ABSORB_WHITE = 5f;
        private const float GAIN_TAUNT = 50f;
        private const float GAIN_HEALTH_PICKUP = 10f;
        /// <summary>
        /// Getting hurt costs a full rank's worth of gauge.
        /// </summary>
        private const float LOSS_HURT = RANK_SIZE;

        private MIRIZOStyleEngine()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// 0 to 5.
        /// </summary>
        public static int StyleRank
        {
            get { return (int)MathHelper.Clamp((int)(styleGauge / RANK_SIZE), 0, MAX_RANK); }
        }

        /// <summary>
        /// How far the gauge is through the current rank, 0 to 1 (1 at the top rank when full).
        /// </summary>
        public static float StyleRankPercent
        {
            get { return MathHelper.Clamp((styleGauge - StyleRank * RANK_SIZE) / RANK_SIZE, 0, 1); }
        }

        #endregion

        #region Reset & Update

        public static void Reset()
        {
            styleGauge = 0;
            persist = false;
            recentWeaponCodes.Clear();
        }

        public static void ClearStyleGauge()
        {
            styleGauge = 0;
        }

        /// <summary>
        /// Holds the gauge for this update: it does not drain.
        /// </summary>
        public static void Persist()
        {
            persist = true;
        }

        /// <summary>
        /// Drains the gauge, faster at higher ranks, unless something asked it to persist since
        /// the last update. Run by the HUD, so it holds still during lag frames as the HUD does.
        /// </summary>
        public static void Update(float elapsedTimeMilliseconds)
        {
            if (!persist)
            {
                float drainPerSecond = DRAIN_PER_SECOND + StyleRank * DRAIN_PER_SECOND_PER_RANK;
                styleGauge -= drainPerSecond * elapsedTimeMilliseconds / MIRIZOTimer.MillisecondsInSecond;
                if (styleGauge < 0)
                {
                    styleGauge = 0;
                }
            }

            persist = false;
        }

        /// <summary>
        /// Gains shrink as the rank rises (to 1/2.25 at the top), so high ranks take steady play
        /// to keep against the faster drain.
        /// </summary>
        private static void addStyle(float amount)
        {
            styleGauge += amount / (1f + StyleRank * 0.25f);

            float max = (MAX_RANK + 1) * RANK_SIZE - 1;
            if (styleGauge > max)
            {
                styleGauge = max;
            }
        }

        #endregion

        #region Alerts

        public static void Alert_HitEnemy(int weaponCode)
        {
            if (recentWeaponCodes.Contains(weaponCode))
            {
                addStyle(GAIN_HIT_SAME_WEAPON);
                recentWeaponCodes.Remove(weaponCode);
            }
            else
            {
                addStyle(GAIN_HIT_NEW_WEAPON);
            }

            recentWeaponCodes.Insert(0, weaponCode);
            if (recentWeaponCodes.Count > RECENT_WEAPON_CODES_KEPT)
            {
                recentWeaponCodes.RemoveAt(recentWeaponCodes.Count - 1);
            }
        }

        public static void Alert_HitWorldEntity(int weaponCode)
        {
            addStyle(GAIN_HIT_WORLD_ENTITY);
        }

        public static void Alert_HitInvincibleEnemy()
        {
            addStyle(GAIN_HIT_INVINCIBLE);
        }

        public static void Alert_KilledEnemy()
        {
            addStyle(GAIN_KILL);
        }

        public static void Alert_ReflectedBullet()
        {
            addStyle(GAIN_REFLECT_BULLET);
        }

        public static void Alert_ReflectedAttack()
        {
            addStyle(GAIN_REFLECT_ATTACK);
        }

        public static void Alert_DodgedAttack()
        {
            addStyle(GAIN_DODGE);
        }

        public static void Alert_AbsorbedBullet()
        {
            addStyle(GAIN_ABSORB);
        }

        public static void Alert_AbsorbedBullet_WhiteOnly()
        {
            addStyle(GAIN_ABSORB_WHITE);
        }

        public static void Alert_PlayerTaunted()
        {
            addStyle(GAIN_TAUNT);
        }

        public static void Alert_PlayerPickedUpHealth()
        {
            addStyle(GAIN_HEALTH_PICKUP);
        }

        public static void Alert_PlayerHurt()
        {
            styleGauge -= LOSS_HURT;
            if (styleGauge < 0)
            {
                styleGauge = 0;
            }
        }

        #endregion
    }
}
