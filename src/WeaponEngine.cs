/*
 * Manages a player's weapon loadout and firing rhythm: it keeps the held weapon types and a
 * current index, builds the matching Weapon when the index changes, and gates each primary shot
 * through one cooldown timer. The timer's sign carries the mode: a positive value counts down a
 * normal cooldown, and a negative value counts up through a semi-auto wait that fires a queued
 * shot once it reaches zero. Loadout and index are written to save data unless a replay is being
 * watched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Bleed_II
{
    public class WeaponEngine
    {
        protected Player owner;
        private List<PlayerWeaponType> heldWeaponList = new List<PlayerWeaponType>();
        private MIRIZOAudioEngine.LoopingCue loopingCue_Chainsaw = null;
        private int heldWeapons_currentIndex = 0;

        protected Weapon currentWeapon = null;

        private const int SEMI_AUTO_COOLDOWN = 115;
        private float cooldownTimer = 0f;
        /// <summary>
        /// While positive the weapon counts as out; when it drains with no cooldown running,
        /// shotDirection is cleared.
        /// </summary>
        private float weaponOutTimer = 0f;

        private Vector2 queuedAttackDirection = Vector2.Zero;
        private Vector2 shotDirection = Vector2.Zero;


        public WeaponEngine(List<PlayerWeaponType> weaponList, int weaponListIndex, Player owner)
        {
            // Runs before owner is set, so the weapon built here gets a null owner until Reset
            // below assigns the real one.
            AssignHeldWeapons(weaponList, weaponListIndex);

            // The getter creates the cue; zero volume keeps it silent until Update raises it.
            LoopingCue_Chainsaw.Volume = 0f;

            this.owner = owner;
            Reset();
        }

        /// <summary>
        /// Sets up nothing; a subclass must assign currentWeapon and owner before calling Reset,
        /// which dereferences CurrentWeapon.
        /// </summary>
        protected WeaponEngine(Player owner)
        {
        }

        public void Reset()
        {
            Interrupt();

            CurrentWeapon.Reset();
            CurrentWeapon.SetOwner(owner);
            cooldownTimer = 0f;
            weaponOutTimer = 0f;

            queuedAttackDirection = Vector2.Zero;
            shotDirection = Vector2.Zero;
        }

        /// <summary>
        /// Cancels any cooldown or semi-auto wait and drops a queued attack; shotDirection is kept,
        /// but with the out timer at zero the next Update clears it.
        /// </summary>
        public void Interrupt()
        {
            cooldownTimer = 0f;
            weaponOutTimer = 0f;
            queuedAttackDirection = Vector2.Zero;
        }

        public MIRIZOAudioEngine.LoopingCue LoopingCue_Chainsaw
        {
            get
            {
                if (loopingCue_Chainsaw == null || loopingCue_Chainsaw.IsPlaying == false)
                {
                    loopingCue_Chainsaw = MIRIZOAudioEngine.CreateLoopingCue("Chainsaw loop", 0f, 0f);
                }

                return loopingCue_Chainsaw;
            }
        }

        public List<PlayerWeaponType> HeldWeaponList { get { return heldWeaponList; } }

        /// <summary>
        /// A null or empty list becomes a single KatanaPistols entry and an out-of-range index
        /// becomes 0, so a three-weapon list with index 5 starts on the first weapon.
        /// </summary>
        public virtual void AssignHeldWeapons(List<PlayerWeaponType> weaponList, int weaponListIndex)
        {
            if (weaponList == null || weaponList.Count <= 0)
            {
                weaponList = new List<PlayerWeaponType>();
                weaponList.Add(PlayerWeaponType.KatanaPistols);
            }
            if (weaponListIndex < 0 || weaponListIndex > (weaponList.Count - 1))
            {
                weaponListIndex = 0;
            }

            heldWeaponList.Clear();
            for (int i = 0; i < weaponList.Count; i++)
            {
                heldWeaponList.Add(weaponList[i]);
            }

            if (MIRIZOReplayEngine.IsWatchingReplay == false)
            {
                MIRIZOSaveGameEngine.CurrentData.PreferredWeaponLoadout = heldWeaponList;
            }

            HeldWeapons_CurrentIndex = weaponListIndex;
        }

        /// <summary>
        /// The setter wraps the index: any negative value goes to the last slot and values past the
        /// end wrap by modulo, so with three weapons -1 gives 2 and 4 gives 1. Outside replays it
        /// saves the index to player two's slot when this engine belongs to player two in co-op.
        /// </summary>
        private int HeldWeapons_CurrentIndex
        {
            get
            {
                return heldWeapons_currentIndex;
            }
            set
            {
                heldWeapons_currentIndex = value;
                if (heldWeaponList.Count <= 0)
                {
                    heldWeapons_currentIndex = 0;
                }
                else
                {
                    if (heldWeapons_currentIndex < 0)
                    {
                        heldWeapons_currentIndex = heldWeaponList.Count - 1;
                    }
                    if (heldWeapons_currentIndex > (heldWeaponList.Count - 1))
                    {
                        heldWeapons_currentIndex = heldWeapons_currentIndex % heldWeaponList.Count;
                    }
                }

                SetWeapon(heldWeaponList[heldWeapons_currentIndex]);

                if (MIRIZOReplayEngine.IsWatchingReplay == false)
                {
                    if (Game1.IsCoop == true && owner == Game1.PlayerTwo)
                    {
                        MIRIZOSaveGameEngine.CurrentData.WeaponLoadoutIndex_PlayerTwo = heldWeapons_currentIndex;
                    }
                    else
                    {
                        MIRIZOSaveGameEngine.CurrentData.WeaponLoadoutIndex = heldWeapons_currentIndex;
                    }
                }
            }
        }

        public Weapon CurrentWeapon { get { return currentWeapon; } }

        /// <summary>
        /// Maps the current Weapon back to its type by runtime checks; no weapon, or one matching
        /// none of them, reports KatanaPistols.
        /// </summary>
        public virtual PlayerWeaponType GetCurrentWeaponType()
        {
            if (CurrentWeapon == null)
            {
                return PlayerWeaponType.KatanaPistols;
            }
            if (CurrentWeapon is Weapon_Katana)
            {
                return PlayerWeaponType.Katana;
            }
            if (CurrentWeapon is Weapon_Pistols)
            {
                return PlayerWeaponType.Pistols;
            }
            if (CurrentWeapon is Weapon_RocketLauncher)
            {
                return PlayerWeaponType.RocketLauncher;
            }
            if (CurrentWeapon is Weapon_LaserRifle)
            {
                return PlayerWeaponType.LaserRifle;
            }
            if (CurrentWeapon is Weapon_Chainsaw)
            {
                return PlayerWeaponType.Chainsaw;
            }
            if (CurrentWeapon is Weapon_White)
            {
                return PlayerWeaponType.White;
            }

            return PlayerWeaponType.KatanaPistols;
        }

        public virtual void SetWeapon(PlayerWeaponType weaponType)
        {
            if (weaponType == PlayerWeaponType.Katana)
            {
                setWeapon<Weapon_Katana>();
            }
            else if (weaponType == PlayerWeaponType.Pistols)
            {
                setWeapon<Weapon_Pistols>();
            }
            else if (weaponType == PlayerWeaponType.RocketLauncher)
            {
                setWeapon<Weapon_RocketLauncher>();
            }
            else if (weaponType == PlayerWeaponType.LaserRifle)
            {
                setWeapon<Weapon_LaserRifle>();
            }
            else if (weaponType == PlayerWeaponType.Chainsaw)
            {
                setWeapon<Weapon_Chainsaw>();
            }
            else if (weaponType == PlayerWeaponType.White)
            {
                setWeapon<Weapon_White>();
            }
            else
            {
                setWeapon<Weapon_KatanaPistols>();
            }
        }

        /// <summary>
        /// Builds a fresh T only when the current weapon is not already one, so reselecting the
        /// same weapon keeps its state.
        /// </summary>
        private void setWeapon<T>() where T : Weapon, new()
        {
            if (CurrentWeapon is T)
            {
                return;
            }

            currentWeapon = new T();

            CurrentWeapon.Reset();
            CurrentWeapon.SetOwner(owner);
            // A new weapon cannot fire sooner than its own cooldown: at timer 0, switching to the
            // chainsaw (36) sets 36, while a timer of -50 stays because 50 is not below 36.
            if (Math.Abs(cooldownTimer) < CurrentWeapon.Cooldown)
            {
                cooldownTimer = CurrentWeapon.Cooldown;
            }
        }

        public virtual void SwitchWeapon_Previous()
        {
            HeldWeapons_CurrentIndex = HeldWeapons_CurrentIndex - 1;
            IJCHUDEngine.Alert_ChangedWeapon(Game1.IsCoop == true && owner == Game1.PlayerTwo);
        }

        public virtual void SwitchWeapon_Next()
        {
            HeldWeapons_CurrentIndex = HeldWeapons_CurrentIndex + 1;
            IJCHUDEngine.Alert_ChangedWeapon(Game1.IsCoop == true && owner == Game1.PlayerTwo);
        }

        public virtual void SwitchWeapon_ByIndex(int index)
        {
            IJCHUDEngine.Alert_ChangedWeapon(Game1.IsCoop == true && owner == Game1.PlayerTwo);
            HeldWeapons_CurrentIndex = index;
        }

        public float CooldownTimer { get { return cooldownTimer; } }

        public float WeaponOutTimer { get { return weaponOutTimer; } }

        public void Update(float elapsedTimeMilliseconds)
        {
            Vector2 rightThumbstickVector = owner.CurrentReplayData.GetThumbstickVector_Right();

            // A zero timer means ready to fire: weaponOutTimer drains and, once empty,
            // shotDirection is cleared; a stale queued attack is dropped.
            if (this.cooldownTimer == 0f)
            {
                this.weaponOutTimer -= elapsedTimeMilliseconds;
                if (this.weaponOutTimer <= 0f)
                {
                    this.weaponOutTimer = 0f;
                    this.shotDirection = Vector2.Zero;
                }

                this.queuedAttackDirection = Vector2.Zero;
            }
            else
            {
                // While a cooldown runs after a shot, the out timer is pinned at 200 ms, so the
                // weapon stays out 200 ms past the cooldown.
                if (this.shotDirection != Vector2.Zero)
                {
                    this.weaponOutTimer = 200f;
                }

                // Firing cooldown
                if (this.cooldownTimer > 0f)
                {
                    this.cooldownTimer -= elapsedTimeMilliseconds;
                    if (this.cooldownTimer <= 0f)
                    {
                        this.cooldownTimer = 0f;
                    }
                }
                // Listen for input on negative cooldown (semi-auto)
                else
                {
                    // A wait longer than SEMI_AUTO_COOLDOWN (115 ms) is cut to 115 once the stick
                    // drops below half deflection; presses in that stretch are not queued.
                    if (this.cooldownTimer < (-SEMI_AUTO_COOLDOWN))
                    {
                        if (rightThumbstickVector.Length() < 0.5f)
                        {
                            this.cooldownTimer = -SEMI_AUTO_COOLDOWN;
                        }
                    }
                    else
                    {
                        // Only a fresh push queues: half deflection or more now and below it in
                        // the previous replay frame, so holding the stick does not refire.
                        if (rightThumbstickVector.Length() >= 0.5f)
                        {
                            if (owner.PreviousReplayData.GetThumbstickVector_Right().Length() < 0.5f)
                            {
                                this.queuedAttackDirection = rightThumbstickVector;
                            }
                        }
                    }

                    // No attack stays queued while the owner is hurt, taunting or in a cutscene,
                    // though the wait still counts on.
                    if (this.owner.IsHurt == true || this.owner.InTaunt == true || this.owner.InCutscene == true)
                    {
                        queuedAttackDirection = Vector2.Zero;
                    }

                    // Worked example: a wait of -60 with 16 ms frames reaches -44, -28, -12 and
                    // then 4, which is clamped to 0 and releases any queued shot on that fourth
                    // update.
                    this.cooldownTimer += elapsedTimeMilliseconds;
                    if (this.cooldownTimer >= 0f)
                    {  // <== firing cooldown JUST ended this exact update

                        this.cooldownTimer = 0f;

                        if (this.queuedAttackDirection != Vector2.Zero)
                        {   // <== we have a queued attack, set it free!
                            Fire_Primary(this.queuedAttackDirection);

                            this.queuedAttackDirection = Vector2.Zero;
                        }
                    }
                }
            }

            // Handle the Chainsaw's noise level being scaled by weapon being OUT
            if (this.LoopingCue_Chainsaw != null)
            {
                // Full volume while the chainsaw is current and out; otherwise the volume moves
                // 10% of the way to zero each update, e.g. 1, 0.9, 0.81.
                if (this.LoopingCue_Chainsaw.IsPlaying == true)
                {
                    if (CurrentWeapon is Weapon_Chainsaw && this.WeaponOutTimer > 0f)
                    {
                        this.LoopingCue_Chainsaw.Volume = 1f;
                    }
                    else
                    {
                        this.LoopingCue_Chainsaw.Volume = MathHelper.Lerp(this.LoopingCue_Chainsaw.Volume, 0f, 0.1f);
                    }
                }
            }

            CurrentWeapon.Update(elapsedTimeMilliseconds);
        }

        public Vector2 ShotDirection { get { return this.shotDirection; } }
        public void SetShotDirection(Vector2 shotDirection)
        {
            this.shotDirection = shotDirection;
        }

        /// <summary>
        /// A zero timer lets the next Fire_Primary through at once, and it also ends a semi-auto
        /// wait without firing its queued attack.
        /// </summary>
        public void ClearCooldownTimer()
        {
            cooldownTimer = 0f;
        }

        public void Fire_Primary(Vector2 shotDirection)
        {
            // Any nonzero timer blocks the shot, including a negative semi-auto wait; blocked
            // shots are not queued here, only Update queues them.
            if (cooldownTimer != 0f)
            {
                return;
            }
            
            if (owner.DodgeEngine.InDodge == true && owner.DodgeEngine.CurrentDodge.CanShootWhileDodging == false)
            {
                return;
            }
            
            this.shotDirection = MIRIZOUtility.SafeNormalize(shotDirection);

            CurrentWeapon.Fire_Primary(this.shotDirection);

            // Read after the weapon fires, so a weapon that changes Cooldown in its Update sets
            // this wait from that last Update; a negative value starts a semi-auto wait.
            cooldownTimer = CurrentWeapon.Cooldown;
        }

        public void Fire_Alternate()
        {
            CurrentWeapon.Fire_Alternate();
        }
    }
}
