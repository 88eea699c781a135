/*
 * Runs a katana with two attacks chosen by a charge flag. Update sets the charge when the right
 * stick is released, the katana is not current, or alt fire is newly pressed, and it sets Cooldown
 * to match. A charged shot spends the charge on a reflecting swipe; uncharged shots spawn flurry
 * swipes. Both kinds flip the arm 180° on alternate swings.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class Weapon_Katana : Weapon
    {
        private int armFrameX = 0;
        private float armAnimTimer = 0f;
        private float animRotation = 0f;
        /// <summary>
        /// Toggled by every attack; when false the arm is drawn rotated a further 180°, so swings
        /// alternate sides.
        /// </summary>
        private bool flurryForward = true;

        private Vector2 attackPosition = Vector2.Zero;
        private Vector2 attackVelocity = Vector2.Zero;
        
        private int katanaSwipeY = 0;
        private int attackExtraUpdates = 0;
        private float katana_FlurryTimer = 0f;
        private bool isReflectAttackCharged = false;

        public Weapon_Katana() : base()
        {
            this.friendlyName = "Weapons_Katana_FriendlyName";

            this.muzzlePosition = new Vector2(0f, -128f);

            this.cooldown = -60;
        }

        public override void Reset()
        {
            armFrameX = 0;
            armAnimTimer = 0f;
            animRotation = 0f;
            flurryForward = true;

            attackPosition = Vector2.Zero;
            attackVelocity = Vector2.Zero;
            katanaSwipeY = 0;
            attackExtraUpdates = 0;
            katana_FlurryTimer = 0f;
            isReflectAttackCharged = false;
        }

        public override void Fire_Primary(Vector2 shotDirection)
        {
            // Cooldown changes only in Update, so the engine, reading it right after this call,
            // gives a reflect swipe the negative charged wait.
            if (isReflectAttackCharged == true)
            {
                isReflectAttackCharged = false;

                // After a pause with no flurry time left, setting false here makes the toggle
                // below give a forward swing.
                if (katana_FlurryTimer <= 0f)
                {
                    flurryForward = false;
                }
                katana_FlurryTimer = Weapon_KatanaPistols.KATANA_FLURRY_TIME;

                katanaSwipeY++;
                if (katanaSwipeY > 2)
                {
                    katanaSwipeY = 0;
                }
                if (katana_FlurryTimer <= 0f)
                {
                    katanaSwipeY = 0;
                }

                this.armFrameX = 0;
                this.armAnimTimer = 0f;
                // A random tilt of -20° to 20° in 4° steps, as Next's upper bound 6 is excluded.
                this.animRotation = MathHelper.ToRadians(Game1.RandomNumber.Next(-5, 6) * 4);

                this.flurryForward = !this.flurryForward;
                if (this.flurryForward == false)
                {
                    animRotation += MathHelper.ToRadians(180f);
                }

                // The swipe sits 80 px from the neck along the shot; at speed 5 or more it leads
                // by 80 px along the movement, vertically only in the air.
                this.attackPosition = Owner.NeckPos + (shotDirection * 80f);
                if (Owner.Velocity.Length() >= 5f)
                {
                    this.attackPosition.X += MIRIZOUtility.SafeNormalize(this.Owner.Velocity).X * 80f;
                    if (this.Owner.OnGround == false)
                    {
                        this.attackPosition.Y += MIRIZOUtility.SafeNormalize(this.Owner.Velocity).Y * 80f;
                    }
                }

                this.attackExtraUpdates = 0;
                this.attackVelocity = shotDirection * 10f;
                // In a dodge the swipe inherits the dodge's extra updates and 80% speed, so a
                // velocity of 10 along the shot becomes 8.
                if (Owner.DodgeEngine.InDodge == true)
                {
                    this.attackExtraUpdates = Owner.DodgeEngine.ExtraUpdates;
                    this.attackVelocity *= 0.8f;
                }

                PlayerBullet_Katana_ReflectSwipe reflectSwipe = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Katana_ReflectSwipe>(this.attackPosition, this.attackVelocity);
                reflectSwipe.Direction = MIRIZOUtility.SafeNormalize(shotDirection);
                reflectSwipe.SetExtraUpdates(this.attackExtraUpdates);
                reflectSwipe.SetOwner(Owner);
                // Shakes the camera here as well as through base.Fire_Primary, which uses the
                // shake of 5 set while charged.
                Game1.Camera.Shake(20f, 0.75f);
                
                MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 50f, 0.25f, new Vector2(0.4f, 0.4f));
                Owner.PlaySound_SwordSwing();
                MIRIZOAudioEngine.PlaySound("Sword Swing", Owner.AudioCenter);
                reflectSwipe.AnimFrameY = katanaSwipeY;
                reflectSwipe.SetReflectType(Owner.AttackType);
            }
            else
            {
                // Flurry starts the arm at frame 2, partway through the swing.
                this.armFrameX = 2;
                this.armAnimTimer = 0f;
                this.animRotation = MathHelper.ToRadians(Game1.RandomNumber.Next(-5, 6) * 4);

                this.flurryForward = !this.flurryForward;
                if (this.flurryForward == false)
                {
                    animRotation += MathHelper.ToRadians(180f);
                }

                // Reaches further than the reflect swipe: 256 px from the neck, leading 96 px
                // along fast movement.
                this.attackPosition = Owner.NeckPos + (shotDirection * 256f);
                if (Owner.Velocity.Length() >= 5f)
                {
                    this.attackPosition.X += (MIRIZOUtility.SafeNormalize(this.Owner.Velocity) * 96f).X;
                    if (this.Owner.OnGround == false)
                    {
                        this.attackPosition.Y += (MIRIZOUtility.SafeNormalize(this.Owner.Velocity) * 96f).Y;
                    }
                }

                MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 100f, 0.5f, new Vector2(0.1f, 0.1f));

                Vector2 rndVelocity = MIRIZOUtility.GetRandomVector2();
                // The swipe spawns 64 to 127 px from the attack point in a random direction and
                // moves back along the opposite of that direction.
                PlayerBullet_Katana_FlurrySwipe newKatanaFlurrySwipe = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Katana_FlurrySwipe>(this.attackPosition + (rndVelocity * Game1.RandomNumber.Next(64, 128)), rndVelocity * -25f);
                newKatanaFlurrySwipe.SetOwner(Owner);

                MIRIZOAudioEngine.PlaySound("Katana Fast", Owner.Center);
            }

            base.Fire_Primary(shotDirection);
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Any release of the stick below half deflection recharges, so the next shot after a
            // release is a reflect swipe and shots while the stick stays held are flurries.
            if (Owner.CurrentReplayData.GetThumbstickVector_Right().Length() < 0.5f ||
                Owner.WeaponEngine.CurrentWeapon is Weapon_Katana == false ||
                (Owner.CurrentReplayData.IsAltFireButtonDown() == true && Owner.PreviousReplayData.IsAltFireButtonDown() == false))
            {
                isReflectAttackCharged = true;
            }
            
            if (isReflectAttackCharged == true)
            {
                // Charged gives a negative cooldown, so the shot is followed by the engine's
                // semi-auto wait; uncharged uses the pistols' positive cooldown.
                this.cooldown = -Weapon_KatanaPistols.KATANA_COOLDOWN_TIME;
                this.shakeIntensity = 5f;
                this.shakeDegredation = 0.9f;
            }
            else
            {
                this.cooldown = Weapon_KatanaPistols.PISTOLS_COOLDOWN_TIME;
                this.shakeIntensity = 3f;
                this.shakeDegredation = 0.90f;
            }

            this.armAnimTimer += elapsedTimeMilliseconds;
            // Advances a frame once more than 14 ms have built up and stops at frame 5; from 0,
            // five 16 ms updates reach it.
            if (this.armAnimTimer > 14f)
            {
                this.armAnimTimer = 0f;
                this.armFrameX++;
                if (this.armFrameX > 5)
                {
                    this.armFrameX = 5;
                }
            }

            // Counts the flurry window down to 0; while it is above 0, a reflect swipe continues
            // the current swing alternation instead of starting forward.
            if (katana_FlurryTimer > 0f)
            {
                katana_FlurryTimer -= elapsedTimeMilliseconds;
                if (katana_FlurryTimer <= 0f)
                {
                    katana_FlurryTimer = 0f;
                }
            }
            
            base.Update(elapsedTimeMilliseconds);
        }

        public override void DrawFrontArm(SpriteBatch spriteBatch, Vector2 frontShoulderCenter, SpriteEffects spriteEffects)
        {
            // Each 24×64 arm cell sits at x 352 + 24 per frame and is rotated about its centre by
            // the shot angle plus the swing tilt.
            spriteBatch.Draw(Owner.SpriteSheet,
                frontShoulderCenter,
                new Rectangle(352 + (this.armFrameX * 24), 44, 24, 64),
                Color.White,
                MIRIZOUtility.Vector2ToRadians(Owner.WeaponEngine.ShotDirection) + this.animRotation,
                new Vector2(12f, 32f),
                4f,
                spriteEffects,
                0f);
        }
        
        /// <summary>
        /// The back arm is not drawn for this weapon.
        /// </summary>
        public override void DrawBackArm(SpriteBatch spriteBatch, Vector2 backShoulderCenter, SpriteEffects spriteEffects)
        {
        }
    }
}
