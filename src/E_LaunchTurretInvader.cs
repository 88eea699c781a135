/*
 * Runs a stationary rifle invader that fires along a fixed aim angle on a cooldown chosen by the
 * difficulty engine. SetAimRotation sets that angle and must be called after Initialize, which
 * resets it to the -999 placeholder. Each shot kicks the arm 10 degrees off the aim and makes the
 * invader unreflectable. Once the time left before the next shot drops under 600 ms, it switches
 * back to its colour. Between shots the arm eases back to the aim angle, and the arm flip, facing,
 * head frame and head flip are all derived from the current arm direction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class E_LaunchTurretInvader : E_InvaderBase
    {
        public E_LaunchTurretInvader()
            : base()
        {
            alwaysUpdate = true;
        }

        /// <summary>
        /// Cooldowns in milliseconds, 575, 500, 400 and 275, selected through
        /// MIRIZODifficultyEngine.GetValue. Each is below the 600 ms glow threshold, so the glow
        /// check after a shot already passes in the same Update.
        /// </summary>
        int[] _weaponCooldown = new int[] { 500 + 75, 425 + 75, 325 + 75, 175 + 100 };
        int WEAPON_COOLDOWN
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_weaponCooldown);
            }
        }

        int WEAPON_GLOW_WARNING_TIME
        {
            get
            {
                return 600;
            }
        }


        bool weaponStartedGlowing = false;
        float AIM_ROTATION_RAD = -999f;
        /// <summary>
        /// Takes degrees and applies them at once to both the stored aim and the current arm angle.
        /// </summary>
        public void SetAimRotation(float rotationDeg)
        {
            AIM_ROTATION_RAD = MathHelper.ToRadians(rotationDeg);
            armRotationRad = AIM_ROTATION_RAD;
        }

        Vector2 NormalizedAimVector
        {
            get
            {
                // Rotates the straight-up vector (0, -1) by the arm angle. An angle of 0 aims up
                // and 90 degrees gives (1, 0), which aims right on screen.
                return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(armRotationRad));
            }
        }

        public override void Initialize()
        {
            AIM_ROTATION_RAD = -999f;
            // A zero shot timer makes the first Update fire immediately.
            shotTimer = 0;
            HeadType = InvaderHeadType.Default;
            backpackType = InvaderBackpackType.AirTank;
            WeaponType = InvaderWeaponType.Rifle;
            weaponStartedGlowing = false;
            base.Initialize();
            weight = 1.75f;
            EnemyState = InvaderState.Idle;
            attackPhase = 0;
            attackTimer = 0;
        }

        float fireCueVolume = 1f;
        public override void Update(float elapsedTimeMilliseconds)
        {
            isActive = true;
            // Horizontal velocity is cleared every frame, so the invader stays where it was placed
            // and can only move vertically.
            velocity.X = 0;

            shotTimer -= elapsedTimeMilliseconds;
            if (shotTimer <= 0)
            {
                // The arm snaps to the exact aim before firing, so the shot ignores the kick and
                // easing left over from the previous shot.
                armRotationRad = AIM_ROTATION_RAD;
                customFireWeapon();
                shotTimer = WEAPON_COOLDOWN;
                float inaccuracyDeg = 10;
                // The 10-degree kick is negated when facing right, so the arm recoils in the
                // opposite rotational direction for each facing.
                if (IsFacingRight)
                {
                    inaccuracyDeg = -inaccuracyDeg;
                }
                armRotationRad += MathHelper.ToRadians(inaccuracyDeg);
                ReflectType = ReflectType.Unreflectable;
                weaponStartedGlowing = false;
            }

            if (shotTimer < WEAPON_GLOW_WARNING_TIME)
            {
                // Fires at most once per shot cycle. weaponStartedGlowing keeps a later
                // Unreflectable state, such as one set by a perfect reflect, from being replaced
                // before the next shot.
                if (ReflectType == ReflectType.Unreflectable && !weaponStartedGlowing)
                {
                    weaponStartedGlowing = true;
                    ReflectType = InvaderColour;
                }
            }

            base.Update(elapsedTimeMilliseconds);

            if (EnemyState == InvaderState.Taunt)
            {
                armRotationRad = AIM_ROTATION_RAD;
                // While taunting, the arm is pinned to the aim and the shared invader behaviour
                // takes over animation.
                standardBehaviour(elapsedTimeMilliseconds);
            }
            else
            {
                animFrameBodyX = 6;
                animFrameBodyY = 0;
                // Moves 20 percent of the remaining angle per frame, scaled by time speed, so the
                // recoil decays smoothly back to the aim.
                armRotationRad = MathHelper.Lerp(armRotationRad, AIM_ROTATION_RAD, 0.2f * MIRIZOTimeEngine.TimeSpeed);
                // The ±0.1 dead zone leaves the arm flip unchanged when the aim is close to
                // vertical.
                if (NormalizedAimVector.X > 0.1f)
                {
                    spriteEffectsArm = SpriteEffects.None;
                }
                if (NormalizedAimVector.X < -0.1f)
                {
                    spriteEffectsArm = SpriteEffects.FlipHorizontally;
                }

                if (spriteEffectsArm == SpriteEffects.None)
                {
                    isFacingRight = true;
                }
                else
                {
                    isFacingRight = false;
                }

                // The dot product of up and aim picks the head frame. Above 0.95 (near straight
                // up) gives 0, then 1, 2 and 3 by band, and -0.95 or below (near straight down)
                // gives 4.
                float upVectorAngleDifference = Vector2.Dot(MIRIZOUtility.SafeNormalize(upVector), NormalizedAimVector);
                if (upVectorAngleDifference > 0.95f)
                {
                    animFrameHeadX = 0;
                }
                else if (upVectorAngleDifference > 0.5f)
                {
                    animFrameHeadX = 1;
                }
                else if (upVectorAngleDifference > -0.5f)
                {
                    animFrameHeadX = 2;
                }
                else if (upVectorAngleDifference > -0.95f)
                {
                    animFrameHeadX = 3;
                }
                else
                {
                    animFrameHeadX = 4;
                }

                if (WeaponType == InvaderWeaponType.Grenade)
                {
                    animFrameHeadX = 1;
                }

                bool headsHorizontalFacest = false;
                // A left-facing head flips, and aiming behind the forward vector inverts that
                // choice, so the head turns toward the shot.
                if (!isFacingRight)
                {
                    headsHorizontalFacest = true;
                }
                float forwardVectorAngleDifference = Vector2.Dot(MIRIZOUtility.SafeNormalize(forwardVector), NormalizedAimVector);
                if (forwardVectorAngleDifference < 0)
                {
                    headsHorizontalFacest = !headsHorizontalFacest;
                }
                if (headsHorizontalFacest)
                {
                    spriteEffectsHead = SpriteEffects.FlipHorizontally;
                }
                else
                {
                    spriteEffectsHead = SpriteEffects.None;
                }
            }
        }

        private void customFireWeapon()
        {
            // No shot is fired when more than 256 px left of the view or more than 2048 px right
            // of it.
            if (Center.X < Game1.Camera.ViewArea.Left - 32 * 8 || Center.X > Game1.Camera.ViewArea.Right + 32 * 64)
            {
                return;//not on screen, do not fire
            }

            if (Center.X > Game1.Camera.ViewArea.Right + 32 * 32)
            {
                fireCueVolume = 0.95f;
            }

            // The target point lies 512 px along the arm. Speed is a random integer from the
            // difficulty's rifle minimum up to, but excluding, its maximum.
            Enemy.FireBullet(muzzlePosition, muzzlePosition + (armForwardVector * 512),
                false, Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_rifleShotSpeedMin), MIRIZODifficultyEngine.GetValue(_rifleShotSpeedMax)), BulletStyle.Blast96, InvaderColour);

            Enemy.MakeBulletParticle(muzzlePosition, armForwardVector, BulletStyle.Blast96, InvaderColour);

            MIRIZOAudioEngine.PlaySound("Generic Shoot", Center, 0.925f, -99f, false);
            fireCueVolume = MathHelper.Clamp(fireCueVolume - 0.025f, 0.875f, 0.95f);
        }

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // Set before the base handler runs, so a perfectly reflected shot leaves this invader
            // unreflectable until its next shot.
            ReflectType = ReflectType.Unreflectable;
            base.WasReflected_Perfect(reflectDirection, player);
        }
    }
}
