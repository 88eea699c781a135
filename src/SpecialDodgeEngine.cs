/*
 * Holds one fixed dodge for the owner: the constructor resets it and sets its owner, it always
 * reports the Classic type, and SetDodge does nothing.
 */
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    public class SpecialDodgeEngine : DodgeEngine
    {
        public SpecialDodgeEngine(Dodge dodge, Player owner) : base(owner)
        {
            currentDodge = dodge;
            currentDodge.Reset();
            currentDodge.SetOwner(owner);
        }
        public override PlayerDodgeType GetCurrentDodgeType()
        {
            return PlayerDodgeType.Classic;
        }
        public override void SetDodge(PlayerDodgeType dodgeType)
        {
            // NOTHING
        }
    }
}
