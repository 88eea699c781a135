using Microsoft.Xna.Framework;

namespace Bleed_II
{
    /// <summary>
    /// Clawed Girl's dash: steered like the classic dash, but each use strikes everything around
    /// her (SpecialPlayerBullet_CGirlDodge) and, like the kick, she passes through enemy bodies
    /// while it lasts (PlayerHitbox).
    /// </summary>
    public class SpecialDodge_ClawedGirl : Dodge
    {
        private float trailFXTimer = 0;

        public SpecialDodge_ClawedGirl() : base()
        {
            DODGE_SPEED = new Vector2(19, 13);
            DODGE_TIME = 150;
            AIR_CONTROL = 0.09f;
            MAX_DODGES = 3;
            CAN_SHOOT_WHILE_DODGING = true;
            EXTRA_UPDATES = 1;
        }

        /// <summary>
        /// Dodge sprites and trails have a second row for rightward dashes.
        /// </summary>
        private int textureOffset
        {
            get
            {
                if (dodgeVector.X > 0)
                {
                    return 1;
                }
                return 0;
            }
        }

        public override void Initiate(Vector2 dodgeDirection)
        {
            dodgeVector = dodgeDirection;
            // On the ground a direction that is not clearly upward is flattened, so the dash
            // cannot go down into the floor.
            if (Owner.OnGround && dodgeVector.Y > -0.2f)
            {
                dodgeVector.Y = 0;
            }
            MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 50, 0.5f, new Vector2(0.3f));

            if (dodgeVector == Vector2.Zero)
            {
                // With no input the dash goes the way she faces.
                if (Owner.FacingRight)
                {
                    dodgeVector.X = 1;
                }
                else
                {
                    dodgeVector.X = -1;
                }
            }

            dodgeVector = MIRIZOUtility.SafeNormalize(dodgeVector);
            dodgeVector *= DODGE_SPEED;

            dodgeVector = Vector2.Transform(dodgeVector, Matrix.CreateRotationZ(-GameState_Playing.Camera.Rotation));

            dodgeTimer = DODGE_TIME;
            dodgesRemaining--;
            // Set high so the first frame emits a trail particle immediately.
            trailFXTimer = 500;

            // The strike around her; it alerts her of each hit itself.
            SpecialPlayerBullet_CGirlDodge strike = MIRIZOEntityEngine.MakeGenericEntity<SpecialPlayerBullet_CGirlDodge>(Owner.Center, Vector2.Zero);
            strike.SetOwner(Owner);

            Owner.MakeParticle_DodgeBlast(dodgeVector);

            MIRIZOAudioEngine.PlaySound("Dash", Owner.AudioCenter);

            if (dodgesRemaining > 0)
            {
                Owner.PlaySound_AirDash();
            }
            else
            {
                Owner.PlaySound_AirDashFinal();

                // The final use gets a burst of smoke.
                Vector2 particle;
                float distanceFromCenter;
                int particleSpeed;
                for (int i = 0; i < 5; i++)
                {
                    particle = MIRIZOUtility.GetRandomVector2();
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
                dodgesRemaining = MAX_DODGES;
            }

            dodgeVector *= 0.999f;

            // Holding jump lets only 32.5% of time pass, which stretches the dash.
            float elapsedTimeMillisecondsMinusAnimSpan = elapsedTimeMilliseconds;
            if (Owner.CurrentReplayData.IsJumpButtonDown())
            {
                elapsedTimeMillisecondsMinusAnimSpan *= 0.325f;
            }

            if (dodgeTimer > 0)
            {
                dodgeTimer -= elapsedTimeMillisecondsMinusAnimSpan;

                trailFXTimer += elapsedTimeMilliseconds;
                if (trailFXTimer >= 31)
                {
                    if (Owner is Player_ClawedGirl)
                    {
                        ((Player_ClawedGirl)Owner).MakeParticle_DodgeTrail_ClawedGirl(textureOffset, dodgeVector);
                    }
                    trailFXTimer = 0;
                }

                if (dodgeTimer <= 0)
                {
                    dodgeTimer = 0;
                    dodgeVector = Vector2.Zero;
                }
            }

            #region Handle Air Control
            Vector2 input = Owner.CurrentReplayData.GetThumbstickVector_Left();
            if (input != Vector2.Zero)
            {
                Vector2 airVector = input;
                airVector.Normalize();
                airVector *= DODGE_SPEED;
                airVector = Vector2.Transform(airVector, Matrix.CreateRotationZ(-GameState_Playing.Camera.Rotation));

                dodgeVector = Vector2.Lerp(dodgeVector, airVector, AIR_CONTROL);
            }
            #endregion Handle Air Control
        }
    }
}
