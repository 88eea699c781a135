/*
 * Base for each weapon: subclasses fill the protected settings in their constructors, and
 * WeaponEngine reads them through the getters, calls Reset and Update, and calls Fire_Primary only
 * when a shot is allowed. The base Fire_Primary just shakes the camera, so the shown overrides
 * call it after their own work.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public abstract class Weapon
    {
        private Player owner;
        protected float shakeDegredation = 0.95f;
        /// <summary>
        /// Milliseconds loaded into WeaponEngine's cooldown timer after a shot; a negative value
        /// switches the engine to a semi-auto wait.
        /// </summary>
        protected int cooldown = 65;
        protected string friendlyName = " ";
        protected Vector2 muzzlePosition = Vector2.Zero;
        protected float shakeIntensity;
        protected float ammo = 5;

        public Player Owner { get { return owner; } }
        
        public void SetOwner(Player owner)
        {
            this.owner = owner;
        }
        
        public int Cooldown { get { return this.cooldown; } }
        
        public string FriendlyName { get { return friendlyName; } }

        public Vector2 MuzzlePosition { get { return muzzlePosition; } }

        public float Ammo { get { return ammo; } }

        public abstract void Reset();
        
        public virtual void Update(float elapsedTimeMilliseconds)
        {
            
        }
        
        public virtual void Fire_Primary(Vector2 shotDirection)
        {
            // shakeIntensity defaults to zero, so a weapon that never sets it never shakes the
            // camera.
            if(shakeIntensity > 0f)
            {
                GameState_Playing.Camera.Shake(shakeIntensity, shakeDegredation);
            }
        }
        
        public virtual void Fire_Alternate()
        {
        
        }
        
        public virtual void DrawFrontArm(SpriteBatch spriteBatch, Vector2 frontShoulderCenter, SpriteEffects spriteEffects)
        {
            
        }
        
        public virtual void DrawBackArm(SpriteBatch spriteBatch, Vector2 backShoulderCenter, SpriteEffects spriteEffects)
        {
        }
    }
}
