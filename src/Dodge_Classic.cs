/*
 * Implements the default air dash. Initiate turns the input direction into a velocity scaled per
 * axis by DODGE_SPEED and rotated against the camera, and it starts a 150 ms timer. Update counts
 * the timer down, decays the vector slightly, lets the left stick steer it and emits trail
 * particles. Up to three dashes are available, refilled whenever the owner is on the ground or in
 * free fall. The last dash plays a different sound and releases a burst of smoke.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    public class Dodge_Classic : Dodge
    {
        private float trailFXTimer = 0;

        public Dodge_Classic()
        {
            DODGE_SPEED = new Vector2(19, 13);
            DODGE_TIME = 150;
            AIR_CONTROL = 0.09f;
            MAX_DODGES = 3;
            CAN_SHOOT_WHILE_DODGING = true;
            EXTRA_UPDATES = 1;
        }

        public override void Initiate(Vector2 dodgeDirection)
        {
            dodgeVector = dodgeDirection;
            if (Owner.OnGround)
            {
                // On the ground, a level or downward input is flattened and only a clear upward
                // push keeps vertical motion. For example, (0.7, 0.3) becomes (0.7, 0), which
                // normalizes to (1, 0) and scales to (19, 0).
                if (dodgeVector.Y > -0.2f)
                {
                    dodgeVector.Y = 0;
                }
            }
            MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 40, 0.5f, new Vector2(0.2f));

            // With no input the dash goes straight up, giving (0, -13) after scaling.
            if (dodgeVector == Vector2.Zero)
            {
                dodgeVector.Y = -1;
            }

            dodgeVector = MIRIZOUtility.SafeNormalize(dodgeVector);
            // Per-component scaling, so a unit (0.6, -0.8) becomes (11.4, -10.4).
            dodgeVector *= DODGE_SPEED;

            dodgeVector = Vector2.Transform(dodgeVector, Matrix.CreateRotationZ(-GameState_Playing.Camera.Rotation));

            dodgeTimer = DODGE_TIME;
            dodgesRemaining--;
            // Starting above 31 makes the first trail particle appear on the first Update.
            trailFXTimer = 500;

            Owner.MakeParticle_DodgeBlast(dodgeVector);

            MIRIZOAudioEngine.PlaySound("Dash", Owner.AudioCenter);

            // After the decrement, zero charges means this was the final dash, which gets the
            // final sound and the smoke below.
            if (dodgesRemaining > 0)
            {
                Owner.PlaySound_AirDash();
            }
            else
            {
                Owner.PlaySound_AirDashFinal();
            }

            if (dodgesRemaining <= 0)
            {
                Vector2 particle;
                float rotation;
                float distanceFromCenter;
                int particleSpeed;
                for (int i = 0; i < 5; i++)
                {
                    particle = MIRIZOUtility.GetRandomVector2();
                    rotation = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
                    distanceFromCenter = Game1.RandomNumber.Next(12, 48);
                    particleSpeed = Game1.RandomNumber.Next(4, 10);
                    Owner.MakeParticle_ColouredSmoke(Owner.Center + particle * distanceFromCenter, particle * particleSpeed, true, 255, 0, 1);
                }
            }
        }

        public override void Reset()
        {
            trailFXTimer = 0;
            base.Reset();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (Owner.OnGround ||
                Owner.PlayerState == PlayerState.FreeFall)
            {
                // Refills every frame while the condition holds, so charges cannot run out while
                // the owner is grounded.
                dodgesRemaining = MAX_DODGES;
            }

            #region Vector Degradation
            // A per-call decay of 0.1% that does not depend on elapsed time.
            dodgeVector *= 0.999f;
            #endregion
            // Figure out how much time to remove from the dodge time.
            // Holding jump makes the dodge last longer.
            float elapsedTimeMillisecondsMinusAnimSpan = elapsedTimeMilliseconds;
            if (Owner.CurrentReplayData.IsJumpButtonDown())
            {
                // Holding jump drains the timer at 32.5% speed, which stretches the 150 ms dash to
                // about 462 ms.
                elapsedTimeMillisecondsMinusAnimSpan *= 0.325f;
            }


            if (dodgeTimer > 0)
            {
                dodgeTimer -= elapsedTimeMillisecondsMinusAnimSpan;

                // Checked after the decrement, so no trail time is added on the frame the timer
                // runs out.
                if (Owner.DodgeEngine.InDodge)
                {
                    trailFXTimer += elapsedTimeMilliseconds;
                }

                if (trailFXTimer >= 31)
                {
                    Owner.MakeParticle_DodgeTrail();
                    trailFXTimer = 0;
                }

                if (dodgeTimer <= 0)
                {
                    dodgeTimer = 0;
                    dodgeVector = Vector2.Zero;
                }
            } // End of dodge timer region.

            #region Handle Air Control
            // Air control runs even when no dash is active. Starting from zero, one frame of full
            // right input lerps by 0.09 toward (19, 0), which gives (1.71, 0).
            Vector2 input = Owner.CurrentReplayData.GetThumbstickVector_Left();
            if (input != Vector2.Zero)
            {
                Vector2 airVector = input;

                if (airVector != Vector2.Zero)
                    airVector.Normalize();
                airVector *= DODGE_SPEED;
                airVector = Vector2.Transform(airVector, Matrix.CreateRotationZ(-GameState_Playing.Camera.Rotation));

                dodgeVector = Vector2.Lerp(dodgeVector, airVector, AIR_CONTROL);
            }
            #endregion Handle Air Control
        }
    }
}
