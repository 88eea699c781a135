/*
 * Holds one fixed weapon in a WeaponEngine whose loadout and switching calls do nothing, so the
 * weapon passed in stays current and no loadout is saved.
 */
namespace Bleed_II
{
    public class SpecialWeaponEngine : WeaponEngine
    {
        public SpecialWeaponEngine(Weapon weapon, Player owner) : base(owner)
        {
            currentWeapon = weapon;
            this.owner = owner;
            // Reset dereferences CurrentWeapon and hands it owner, so both assignments must come
            // first.
            Reset();
        }

        public override void AssignHeldWeapons(System.Collections.Generic.List<PlayerWeaponType> weaponList, int weaponListIndex)
        {
        }

        public override PlayerWeaponType GetCurrentWeaponType()
        {
            return PlayerWeaponType.KatanaPistols;
        }

        public override void SetWeapon(PlayerWeaponType weaponType)
        {
        }

        public override void SwitchWeapon_Next()
        {
        }

        public override void SwitchWeapon_Previous()
        {
        }

        public override void SwitchWeapon_ByIndex(int index)
        {
        }
    }
}
