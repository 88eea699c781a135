/*
 * Runs a jetpack invader that sweeps horizontally toward a target X, switches to a slow drift, and
 * keeps moving vertically until it leaves a Y band and is removed. SetParameters supplies the
 * colour, target and band, and must follow Initialize, which zeroes them. It also picks the
 * vertical direction from the invader's current centre, so the position must already be set.
 * Update fires straight up on a difficulty-based cooldown and eases the arm back after each shot.
 * It then moves through the two attack phases and feeds the jetpack loop its speed. die silences
 * that loop.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class E_Sky_SwoopyInvader : E_InvaderBase
    {
        public E_Sky_SwoopyInvader()
            : base()
        {
            alwaysUpdate = true;
        }

        MIRIZOAudioEngine.LoopingCue loopingCue_jetpack;

        public override void Initialize()
        {
            // A looping jetpack sound created at zero volume. Update raises it from the invader's
            // speed, and die drops it back to zero.
            loopingCue_jetpack = MIRIZOAudioEngine.CreateLoopingCue("Invader Jetpack Loop", 0f, 0f);
            HeadType = InvaderHeadType.Beret;
            backpackType = InvaderBackpackType.Jetpack;
            WeaponType = InvaderWeaponType.Rifle;
            maxHealth = 16;
            targetX = 0;
            deathMinY = 0;
            deathMaxY = 0;
            base.Initialize();
            isActive = true;
            weight = 0f;
            armRotationRad = MathHelper.ToRadians(-90f);
            // Unreflectable until the first shot, which switches to the invader's colour.
            ReflectType = ReflectType.Unreflectable;
            EnemyState = InvaderState.Idle;
            attackPhase = 0;
            attackTimer = 0;
        }

        float targetX;
        float deathMinY;
        float deathMaxY;
        bool travelDown;

        public void SetParameters(ReflectType invaderColour, float targetX, float deathMinY, float deathMaxY)
        {
            InvaderColour = invaderColour;
            this.targetX = targetX;
            this.deathMinY = deathMinY;
            this.deathMaxY = deathMaxY;
            // Heads toward the farther side of the band. With a band of 0 to 1000 and a centre at
            // Y = 300, the midpoint is 500, so it travels down.
            if (Center.Y < MathHelper.Lerp(deathMinY, deathMaxY, 0.5f))
            {
                travelDown = true;
            }
            else
            {
                travelDown = false;
            }
        }

        /// <summary>
        /// Shot cooldowns in milliseconds, 400, 350, 275 and 190, selected through
        /// MIRIZODifficultyEngine.GetValue.
        /// </summary>
        int[] _customRifleCooldown = new int[] { 400, 350, 275, 190 };

        void travelVertically()
        {
            int verticalSpeed = 4 * 3;
            if (travelDown)
            {
                // Eases vertical velocity 2 percent per frame toward ±12, so vertical speed builds
                // up gradually.
                velocity.Y = MathHelper.Lerp(Velocity.Y, verticalSpeed, 0.02f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                velocity.Y = MathHelper.Lerp(Velocity.Y, -verticalSpeed, 0.02f * MIRIZOTimeEngine.TimeSpeed);
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            isFacingRight = false;
            drawJetFlame = true;

            genericAnimate(elapsedTimeMilliseconds, 2, 2, 5, 12f);
            animate_head_lookForward();
            armRotationRad = MathHelper.Lerp(armRotationRad, MathHelper.ToRadians(-90f), 0.15f * MIRIZOTimeEngine.TimeSpeed);
            spriteEffectsArm = SpriteEffects.FlipHorizontally;

            shotTimer -= elapsedTimeMilliseconds;
            if (shotTimer <= 0)
            {
                // The shot leaves straight up. The arm then jumps to -70 degrees and the easing
                // above brings it back to -90.
                armRotationRad = MathHelper.ToRadians(-90f);
                fireWeapon();
                armRotationRad = MathHelper.ToRadians(-20f - 50f);
                ReflectType = InvaderColour;
                shotTimer = MIRIZODifficultyEngine.GetValue(_customRifleCooldown);
            }


            int targetXSpeed = 24;
            // Integer arithmetic gives a patrol speed of 5.
            int patrolSpeed = 4 * 5 / 4;
            if (attackPhase == 0)
            {
                // Moves 5 percent of the remaining distance per frame, capped at 24 px. For
                // example, 400 px away gives a 20 px step, which is clamped to no more than 24.
                float attackSpeedX = MathHelper.Clamp(MathHelper.Lerp(Center.X, targetX, 0.05f) - Center.X, -targetXSpeed, targetXSpeed);
                // The position is changed directly rather than through velocity during this phase.
                center.X += attackSpeedX * MIRIZOTimeEngine.TimeSpeed;

                //travelVertically
                if (attackSpeedX < targetXSpeed * 0.8f * MIRIZOTimeEngine.TimeSpeed)
                {
                    travelVertically();
                }

                // Once the step drops below 5 px times time speed, the invader takes over with its
                // own velocity and enters the fly-out phase.
                if (attackSpeedX < patrolSpeed * MIRIZOTimeEngine.TimeSpeed)
                {
                    velocity.X = patrolSpeed;
                    ++attackPhase;
                    attackTimer = 0;
                }
            }
            else
            {
                // Fly-out eases horizontal velocity toward 2.5.
                velocity.X = MathHelper.Lerp(Velocity.X, patrolSpeed * 0.5f, 0.025f * MIRIZOTimeEngine.TimeSpeed);//fly out

                travelVertically();
            }

            base.Update(elapsedTimeMilliseconds);
            loopingCue_jetpack.Update(Center, Velocity.Length(), 1f, 15f);

            // Leaving the band removes the invader without calling die.
            if (Center.Y < deathMinY || Center.Y > deathMaxY)
            {
                alive = false;
            }
        }

        protected override void die(bool killedByPlayer = true)
        {
            loopingCue_jetpack.Volume = 0f;
            base.die(killedByPlayer);
        }
    }
}
