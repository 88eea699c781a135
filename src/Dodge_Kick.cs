/*
 * Implements a kick dash that moves like the classic dash and keeps a PlayerBullet_Kick entity
 * trailing 96 units behind the owner. Initiate replaces any earlier kick bullet, builds a
 * camera-rotated velocity that defaults to the facing direction, and starts a 140 ms timer. Update
 * drains the timer (more slowly while jump is held), drops stationary smoke and steers with the
 * left stick, with extra tuning for vertical motion. Every frame Update also recreates a missing,
 * dead or foreign-owned bullet. It then either moves the bullet behind the owner during a dodge or
 * parks it at (-999, -999). Reset kills the bullet.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class Dodge_Kick : Dodge
    {
        /// <summary>
        /// The dodge owns this bullet and reuses it across frames. It is killed on a new Initiate
        /// and on Reset.
        /// </summary>
        PlayerBullet_Kick kickBullet;

        private float trailFXTimer = 0;

        private Vector2 particleDir = Vector2.Zero;
        public Dodge_Kick()
        {
            DODGE_SPEED = new Vector2(19, 12);
            DODGE_TIME = 140;
            AIR_CONTROL = 0.05f;
            MAX_DODGES = 3;
            EXTRA_UPDATES = 1;
            initiationCost = 20;
            persistCost = 2.0f;
            CAN_SHOOT_WHILE_DODGING = false;
        }

        public override void Initiate(Vector2 dodgeDirection)
        {
            dodgeVector = dodgeDirection;
            MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 50, 0.3f, new Vector2(0.4f));

            // With no input the kick goes horizontally in the facing direction, giving (±19, 0)
            // after scaling.
            if (dodgeVector == Vector2.Zero)
            {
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
            trailFXTimer = 500;

            Owner.PlaySound_Kick();
            MIRIZOAudioEngine.PlaySound("Flying Kick", Owner.Center);

            // Remove any previous kick bullet.
            if (kickBullet != null)
            {
                kickBullet.KillMe();
                kickBullet = null;
            }

            // Make a new kick bullet behind the player.
            kickBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Kick>(Owner.Center + (Owner.PlayerDirection_Forward * -96), Vector2.Zero);
            kickBullet.SetOwner(Owner);

            // Killer smoke.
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
                    particleSpeed = Game1.RandomNumber.Next(6, 14);
                    Owner.MakeParticle_ColouredSmoke(Owner.Center + particle * distanceFromCenter, particle * particleSpeed, true, 255, 0, 1);
                }
            }
        }

        public override void Reset()
        {
            if (kickBullet != null)
            {
                kickBullet.KillMe();
                kickBullet = null;
            }

            trailFXTimer = 0;
            particleDir = Vector2.Zero;
            base.Reset();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (Owner.OnGround ||
                Owner.PlayerState == PlayerState.FreeFall)
            {
                // Refills every frame while the owner is grounded or in free fall.
                dodgesRemaining = MAX_DODGES;
            }

            #region Vector Degradation
            dodgeVector *= 0.999f;
            #endregion
            float elapsedTimeMillisecondsMinusAnimSpan = elapsedTimeMilliseconds;
            if (Owner.CurrentReplayData.IsJumpButtonDown())
            {
                // The same jump slowdown as the classic dash: holding jump stretches 140 ms to
                // about 431 ms.
                elapsedTimeMillisecondsMinusAnimSpan *= 0.325f;
            }

            if (dodgeTimer > 0)
            {
                dodgeTimer -= elapsedTimeMillisecondsMinusAnimSpan;

                // Unlike the classic dash, this advances whenever the timer is running, without a
                // separate InDodge check.
                trailFXTimer += elapsedTimeMilliseconds;

                if (trailFXTimer >= 31)
                {
                    particleDir = MIRIZOUtility.GetRandomVector2();
                    float rotation = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
                    float distanceFromCenter = Game1.RandomNumber.Next(8, 32);
                    // A zero velocity leaves each smoke puff where it spawns, forming a trail.
                    Owner.MakeParticle_ColouredSmoke(Owner.Center + particleDir * distanceFromCenter, particleDir * 0, true, 255, 0, 1);
                    trailFXTimer = 0;
                }

                if (dodgeTimer <= 0)
                {
                    dodgeTimer = 0;
                    dodgeVector = Vector2.Zero;
                }
            } // End of dodge timer region.

            #region Handle Air Control
            Vector2 input = Owner.CurrentReplayData.GetThumbstickVector_Left();
            if (input != Vector2.Zero)
            {
                Vector2 airVector = input;

                if (airVector != Vector2.Zero)
                    airVector.Normalize();
                // Both components use DODGE_SPEED.X (19), so the Y of 12 plays no part in
                // steering. Outside free fall, upward input scales Y to 11.4 and downward input
                // scales it to 26.6.
                Vector2 dodge = new Vector2(DODGE_SPEED.X, DODGE_SPEED.X);
                if (Owner.PlayerState != PlayerState.FreeFall)
                {
                    if (airVector.Y < -0.15f)
                    {
                        dodge.Y *= 0.6f;
                    }
                    if (airVector.Y > 0.15f)
                    {
                        dodge.Y *= 1.4f;
                    }
                }

                airVector *= dodge;
                airVector = Vector2.Transform(airVector, Matrix.CreateRotationZ(-GameState_Playing.Camera.Rotation));

                // Steers 5% of the way toward the target each frame. Like the classic dash, this
                // also runs when no dodge is active.
                dodgeVector = Vector2.Lerp(dodgeVector, airVector, AIR_CONTROL);
            }
            #endregion Handle Air Control

            // Recreates the bullet off at (-999, -999) if it is missing, dead or bound to another
            // owner, so later code can always dereference kickBullet.
            if (kickBullet == null ||
                !kickBullet.Alive ||
                kickBullet.Owner == null ||
                kickBullet.Owner != Owner)
            {
                kickBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Kick>(new Vector2(-999), Vector2.Zero);
                kickBullet.SetOwner(Owner);
            }
            // During a dodge the bullet follows 96 units behind the owner; otherwise it is parked
            // at the off-position.
            if (Owner.DodgeEngine.InDodge)
            {
                kickBullet.Teleport(Owner.Center + (Owner.PlayerDirection_Forward * -96));
            }
            else
            {
                kickBullet.Teleport(new Vector2(-999));
            }
        }
    }
}
