using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// An imposing enemy which stands still and fires entirely based on time, and without recoil.
    /// Targetting does not communicate that the enemy has taken damage, so a more three dimensional
    /// approach is necessary to fight the enemy. Since the enemy can not die, and if you delay
    /// in destroying the enemy you will have no access to enable chain mode, using strategies
    /// to escape the enemy's line of sight are necessary.
    /// 
    /// The gunner can also be repositioned during a "deployed" period
    /// </summary>
    public class E_Invader_Turret : E_InvaderBase
    {
        //Initialization
        private float AIM_ROTATION_RAD = -999f;

        //Update Behaviour
        private int[] _customShotCooldownRifle = new int[] { 1200, 1100, 800, 600 };
        /// <summary>
        /// Each array is indexed by difficulty tier through GetValue, so every array needs one
        /// entry per tier.
        /// </summary>
        private int[] _customShotCooldownRockets = new int[] { 1500, 1400, 1200, 1000 };
        private int[] _customShotCooldownGrenades = new int[] { 2300, 2200, 1750, 1250 };
        private int[] _customShotCooldownVariance = new int[] { 200, 200, 200, 100 };
        private int[] _customWeaponGlowTime = new int[] { 600, 500, 400, 300 };
        /// <summary>
        /// The weapon starts glowing this many ms before the next shot.
        /// </summary>
        private int WEAPON_GLOW_WARNING_TIME
        {
            get { return MIRIZODifficultyEngine.GetValue(_customWeaponGlowTime); }
        }

        private bool weaponStartedGlowing = false;

        /// <summary>
        /// Input is in degrees. The arm snaps to the aim immediately, so a new turret does not
        /// sweep from its default angle.
        /// </summary>
        public void SetAimRotation(float rotationDeg)
        {
            AIM_ROTATION_RAD = MathHelper.ToRadians(rotationDeg);
            this.armRotationRad = AIM_ROTATION_RAD;
        }

        private Vector2 normalizedAimVector
        {
            get
            {
                return Vector2.Transform(new Vector2(0, -1),
                    Matrix.CreateRotationZ(this.armRotationRad));
            }
        }

        public E_Invader_Turret()
            : base()
        {
            // The turret keeps updating off-screen, so its shot timer keeps running.
            alwaysUpdate = true;
        }

        #region Initialize
        public override void Initialize()
        {
            // -999 marks an aim that has not been set. SetAimRotation needs to be called after
            // Initialize.
            AIM_ROTATION_RAD = -999f;

            shotTimer = 0;

            weaponStartedGlowing = false;

            base.Initialize();
        }
        #endregion

        #region Standard Update
        public override void Update(float elapsedTimeMilliseconds)
        {
            //Much easier...
            isActive = true;
            velocity.X = 0;

            #region Weapon Logic
            // Firing happens once shotTimer drops to zero or below, and the leftover time is
            // discarded rather than carried over.
            shotTimer -= elapsedTimeMilliseconds;

            if (shotTimer <= 0)
            {
                //Fire the weapon!
                this.armRotationRad = AIM_ROTATION_RAD;

                fireWeapon();

                if (WeaponType == InvaderWeaponType.RocketLauncher)
                {
                    shotTimer = MIRIZODifficultyEngine.GetValue(_customShotCooldownRockets);
                    // Only rockets enter Taunt after firing. This routes the rocket turret through
                    // standardBehaviour further down.
                    EnemyState = InvaderState.Taunt;
                }
                else if (WeaponType == InvaderWeaponType.Grenade)
                {
                    shotTimer = MIRIZODifficultyEngine.GetValue(_customShotCooldownGrenades);
                }
                else
                {
                    shotTimer = MIRIZODifficultyEngine.GetValue(_customShotCooldownRifle);
                }

                //Allows turret invaders to get much more aggressive as the game progresses
                if (MIRIZODifficultyEngine.GetValue(_customShotCooldownVariance) > 0)
                    shotTimer += Game1.RandomNumber.Next(-MIRIZODifficultyEngine.GetValue(_customShotCooldownVariance),
                        MIRIZODifficultyEngine.GetValue(_customShotCooldownVariance));

                //Added persistent recoil!
                float _recoilAmount = MathHelper.ToRadians(10);
                // Recoil kicks the arm against the facing by 10 degrees. A grenade turret flips
                // the sign and multiplies by 1.5, giving 15 degrees the other way.
                if (IsFacingRight)
                    _recoilAmount = MathHelper.ToRadians(-10);

                //Grenade recoil is more...
                if (WeaponType == InvaderWeaponType.Grenade)
                    _recoilAmount *= -1.5f;

                armRotationRad += _recoilAmount;

                // The turret stays unreflectable from one shot until the glow warning begins.
                ReflectType = Bleed_II.ReflectType.Unreflectable;
                weaponStartedGlowing = false;
            }

            // The glow triggers once per cycle. For example, with a 300 ms warning, the reflect
            // colour switches on when fewer than 300 ms remain before the shot.
            if (shotTimer < WEAPON_GLOW_WARNING_TIME
                && ReflectType == Bleed_II.ReflectType.Unreflectable
                && !weaponStartedGlowing)
            {
                //Charge the weapon, so players knows the rotating robot is about to attack
                weaponStartedGlowing = true;
                ReflectType = this.InvaderColour;
            }
            #endregion

            base.Update(elapsedTimeMilliseconds);

            if (this.EnemyState == InvaderState.Taunt)
            {
                //Force it to aim back!! Ignore taunt!
                this.armRotationRad = AIM_ROTATION_RAD;
                // While taunting, the arm is reset to the aim and the standard AI runs instead of
                // the forced pose.
                this.standardBehaviour(elapsedTimeMilliseconds);
            }
            else
            {
                #region Force Body and Arm Animation Data
                //Force things like the arms to be in their attacking positions always
                animFrameBodyX = 6;
                animFrameBodyY = 0;

                //Always point the arm at the desired rotation
                //lerp it straight to where we want it to land...
                armRotationRad = MathHelper.Lerp(armRotationRad, AIM_ROTATION_RAD, 0.2f * MIRIZOTimeEngine.TimeSpeed);


                //Always flip to face this side of the body
                if (normalizedAimVector.X > 0.1f)
                    this.spriteEffectsArm = SpriteEffects.None;
                // Inside ±0.1 on X the previous flip is kept, which avoids flicker when aiming
                // straight up or down.
                if (normalizedAimVector.X < -0.1f)
                    this.spriteEffectsArm = SpriteEffects.FlipHorizontally;

                if (this.spriteEffectsArm == SpriteEffects.None)
                    this.isFacingRight = true;
                else
                    this.isFacingRight = false;

                //Always face the head vertically correctly
                float _aimDotUp = Vector2.Dot(MIRIZOUtility.SafeNormalize(upVector), normalizedAimVector);
                // Head frames 0 to 4 run from straight up to straight down, bucketed by the dot
                // product with up.
                if (_aimDotUp > (0.95f))
                    animFrameHeadX = 0;
                else if (_aimDotUp > (0.5f))
                    animFrameHeadX = 1;
                else if (_aimDotUp > (-0.5f))
                    animFrameHeadX = 2;
                else if (_aimDotUp > (-0.95f))
                    animFrameHeadX = 3;
                else
                    animFrameHeadX = 4;

                // Grenade turrets always use head frame 1, whatever the aim.
                if (WeaponType == InvaderWeaponType.Grenade)
                    animFrameHeadX = 1;

                //FOR THE LOVE OF GOD SOME LOGIC
                //the format is: reflect => forwards => pin
                //if we are flipped, and facing 'forward', we need to be pinned to behind, TRUE = 1 = Flipped
                //if neither of the two above truths exist, we leave it at 0

                bool _pinHeadFlip = false;

                if (!isFacingRight)
                    _pinHeadFlip = true;

                //If requested reversal - could possibly be flipped twice for whatever reason
                float _aimDotForward = Vector2.Dot(MIRIZOUtility.SafeNormalize(forwardVector), normalizedAimVector);
                // Aiming behind the body's forward vector flips the head once more, so the two
                // flips can cancel out.
                if (_aimDotForward < 0)
                    _pinHeadFlip = !_pinHeadFlip;

                if (_pinHeadFlip)
                    this.spriteEffectsHead = SpriteEffects.FlipHorizontally;
                else
                    this.spriteEffectsHead = SpriteEffects.None;
                #endregion
            } //End Force Behaviour
        } //End Standard Update
        #endregion

        #region Reflection Handling
        /// <summary>
        /// Makes the turret unreflectable before the base handles a perfect reflect, so no further
        /// reflect colour carries over.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            //This entity CAN NEVER BE HURT
            ReflectType = Bleed_II.ReflectType.Unreflectable;
            base.WasReflected_Perfect(reflectDirection, player);
        }
        #endregion
    }
}
