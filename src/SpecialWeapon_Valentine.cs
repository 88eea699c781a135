/*
 * Valentine's special weapon. Each primary shot creates a charged bullet and a stationary 96-unit
 * melee hitbox behind the muzzle. Consecutive shots switch the bullet's side offset between +1 and
 * -1 steps of 32 units, and Update resets that offset to 0 whenever the right thumbstick is mostly
 * released. The shot direction also picks one of three back-arm frames that DrawBackArm draws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class SpecialWeapon_Valentine : Weapon
    {
        private ReflectType bulletColour;
        private int bulletOffset;

        private PlayerBullet_Melee meleeBullet;

        private int animFrameX;

        public SpecialWeapon_Valentine() : base()
        {
            this.friendlyName = "Characters_Valentine_FriendlyName";

            this.shakeIntensity = 6;
            this.shakeDegredation = 0.9f;
            this.muzzlePosition = new Vector2(0, -64);

            this.cooldown = 80;
        }

        public void SetBulletColour(ReflectType bulletColour)
        {
            this.bulletColour = bulletColour;
        }

        /// <summary>
        /// Restores the purple colour, a centred offset and the neutral arm frame.
        /// </summary>
        public override void Reset()
        {
            this.bulletColour = ReflectType.Purple;
            this.bulletOffset = 0;

            this.animFrameX = 0;
        }

        public override void Fire_Primary(Vector2 shotDirection)
        {
            Player_Valentine ownerValentine = Owner as Player_Valentine;
            // Owners that aren't Player_Valentine skip the readiness check and always fire.
            if(ownerValentine != null && !ownerValentine.IsReadyToFire)
            {
                return;
            }

            MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 125, 0.8f, new Vector2(0.15f, 0.15f));
            MIRIZOAudioEngine.PlaySound("Valentine Player Shoot Bullet", Owner.AudioCenter, 0.8f, -99f, false);

            Vector2 bulletPosition = Owner.MuzzlePosition_BackHand;
            // bulletOffset is -1, 0 or 1, so the bullet starts 0 or 32 units from the muzzle,
            // along the normalized direction transformed by CreateRotationZ(90).
            Vector2 offset = Vector2.Transform(MIRIZOUtility.SafeNormalize(shotDirection), Matrix.CreateRotationZ(90)) * this.bulletOffset * 32;

            // MAIN BULLET
            SpecialPlayerBullet_Valentine ownerBullet = MIRIZOEntityEngine.MakeGenericEntity<SpecialPlayerBullet_Valentine>(bulletPosition + offset, shotDirection * 30);
            // Launch velocity is shotDirection*30, the same 30 the bullet clamps each axis to.
            ownerBullet.SetOwner(Owner);
            ownerBullet.SetBulletColour(bulletColour);

            // MELEE BULLET
            this.meleeBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Melee>(bulletPosition - shotDirection * 64f, Vector2.Zero);
            // The melee hitbox is placed 64 units behind the muzzle with zero velocity and is kept
            // in meleeBullet.
            this.meleeBullet.Width = 96;
            this.meleeBullet.Height = 96;
            this.meleeBullet.SetDamage(12);
            this.meleeBullet.SetOwner(Owner);

            // From a reset the offsets run 0, 1, -1, 1, -1 and so on, since any value other than 1
            // becomes 1.
            if (this.bulletOffset == 1)
            {
                this.bulletOffset = -1;
            }
            else
            {
                this.bulletOffset = 1;
            }

            int textureYOffset = 0;
            // Yellow uses the flash row at y 420 instead of 404.
            if(bulletColour == ReflectType.Yellow)
            {
                textureYOffset = 16;
            }

            MIRIZOParticleEngine.GetInstance().MakeParticle(bulletPosition + shotDirection * 64f, shotDirection * -4f, 0, new Rectangle(0, 404 + textureYOffset, 40, 16), null, Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(shotDirection), 0, 4, 1, 28, 4, true, 0, -1, false, false);

            this.animFrameX = 0;
            // Frame 1 when the normalized Y is below -0.75, frame 2 when it is above 0.75,
            // otherwise frame 0.
            if(MIRIZOUtility.SafeNormalize(shotDirection).Y < -0.75f)
            {
                animFrameX = 1;
            }
            else if (MIRIZOUtility.SafeNormalize(shotDirection).Y > 0.75f)
            {
                animFrameX = 2;
            }

            base.Fire_Primary(shotDirection);
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Below half deflection the pattern resets, so the next shot fires from the centre.
            if (Owner.CurrentReplayData.GetThumbstickVector_Right().Length() < 0.5f)
            {
                this.bulletOffset = 0;
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Source rect x is 672, 688 or 704 for frames 0 to 2. The arm is drawn rotated to the
        /// owner's current shot direction.
        /// </summary>
        public override void DrawBackArm(SpriteBatch spriteBatch, Vector2 backShoulderCenter, SpriteEffects spriteEffects)
        {
            // BACKARM
            spriteBatch.Draw(Owner.SpriteSheet, backShoulderCenter, new Rectangle(672 + this.animFrameX * 16, 14, 16, 30), Color.White, MIRIZOUtility.Vector2ToRadians(Owner.WeaponEngine.ShotDirection), new Vector2(8, 25), 4, spriteEffects, 0);
        }
    }
}
