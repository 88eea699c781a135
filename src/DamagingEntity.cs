/*
 * Abstract reflectable entity base holding a damage amount (default 10) and a knockback value,
 * both exposed read-only.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public abstract class DamagingEntity : ReflectableEntity
    {
        protected int damage = 10;
        protected int knockback;

        protected DamagingEntity() { }

        public int Damage
        {
            get { return damage; }
        }

        public int Knockback
        {
            // Reported within 16..32, so a stored knockback of 10 reads as 16.
            get { return (int)MathHelper.Clamp(knockback, 16, 32); }
        }
    }
}
