/*
 * Implements a charged energy blast. Initiate records an aim direction, almost stops horizontal
 * motion and starts an 800 ms charge, during which Update shakes the camera, rumbles the
 * controller and pulls particles inward. Once the timer drops below half, fireBlast releases
 * either a directional PlayerBullet_EnergyBlast or, when no direction was given, an explosion at
 * the owner that also sets their velocity to (0, -30). blastFired keeps the blast to one shot per
 * dodge. The right stick, when held, both aims at the start and steers blastDirection during the
 * charge. The single charge refills only when the owner is grounded or in free fall and no dodge
 * is active.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class Dodge_Blast : Dodge
    {
        #region Character Specific
        /// <summary>
        /// Always true, so a non-zero right stick overrides the left-stick direction both in
        /// Initiate and in air control.
        /// </summary>
        private bool RSTICK_AIMS_BLAST => true;
        #endregion
        /// <summary>
        /// Set when Initiate receives a zero direction with the right stick released; fireBlast
        /// then takes the explosion branch.
        /// </summary>
        private bool isJumpingBlast = false;

        private float blastFXTimer = 0;

        /// <summary>
        /// Starts true so a fresh or reset blast never fires until Initiate clears it.
        /// </summary>
        private bool blastFired = true;

        private Vector2 blastDirection = Vector2.Zero, particleDir = Vector2.Zero;
        public Dodge_Blast()
        {
            // A speed of (1, 1) keeps the steering target at unit length, so air control only
            // turns blastDirection and barely scales it.
            DODGE_SPEED = new Vector2(1, 1);
            DODGE_TIME = 800;
            AIR_CONTROL = 0.1f;
            MAX_DODGES = 1;
            CAN_SHOOT_WHILE_DODGING = false;
            EXTRA_UPDATES = 0;
            initiationCost = 25;
            persistCost = 1.45f;
        }

        public override void MaintainDodge_RoboWrynOnly()
        {
        }

        public override void Initiate(Vector2 dodgeDirection)
        {
            blastFired = false;

            dodgeVector = dodgeDirection;
            // The right stick replaces the passed direction only when it is non-zero.
            if (RSTICK_AIMS_BLAST && Owner.CurrentReplayData.GetThumbstickVector_Right() != Vector2.Zero)
            {
                dodgeVector = Owner.CurrentReplayData.GetThumbstickVector_Right();
            }
            isJumpingBlast = false;
            if (dodgeVector == Vector2.Zero)
            {
                isJumpingBlast = true;
            }

            // Captured from the aim before dodgeVector is squashed below, so the blast keeps the
            // full aim direction.
            blastDirection = MIRIZOUtility.SafeNormalize(dodgeVector); 

            dodgeVector = MIRIZOUtility.SafeNormalize(dodgeVector);
            dodgeVector.X *= 0.05f; // impart a bit of forward momentum but default as almost stopped in air
            // Y is set to 0.5 whatever the aim. An aim of (1, 0) gives a dodgeVector of (0.05,
            // 0.5).
            dodgeVector.Y = 0.5f;

            dodgeTimer = DODGE_TIME;
            dodgesRemaining--;

            Owner.PlaySound_BlastCharge();
            MIRIZOAudioEngine.PlaySound("Energy Charge", Owner.Center);
            // Starting at 500 puts the timer past the 31 ms particle interval, so the first
            // charging Update spawns a particle straight away.
            blastFXTimer = 500;
        }

        public bool IsJumpingBlast
        {
            get { return isJumpingBlast; }
        }

        public override void Reset()
        {
            isJumpingBlast = false;
            blastFired = true;
            blastFXTimer = 0;
            blastDirection = Vector2.Zero;
            particleDir = Vector2.Zero;
            base.Reset();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (Owner.OnGround ||
                Owner.PlayerState == PlayerState.FreeFall)
            {
                // The refill waits until the dodge has ended. Setting blastFired here keeps a
                // stale charge from firing.
                if (!Owner.DodgeEngine.InDodge)
                {
                    blastFired = true;
                    dodgesRemaining = MAX_DODGES;
                }
            }

            // Calculate direction of blast relative to the camera rotation.
            Vector2 direction = blastDirection; // Forward.
            // The aim is rotated by the negative camera rotation so that it stays relative to the
            // screen. It is recomputed every frame, even outside a dodge.
            direction = MIRIZOUtility.SafeNormalize(Vector2.Transform(direction, Matrix.CreateRotationZ(-GameState_Playing.Camera.Rotation)));

            if (dodgeTimer > 0)
            {
                dodgeTimer -= elapsedTimeMilliseconds;

                if (!blastFired)
                {
                    // DODGE_TIME / 2 is 400 in integer maths, so the blast fires on the first
                    // frame after roughly 400 ms of charging. The timer then keeps running to 0,
                    // which keeps the owner in the dodge.
                    if (dodgeTimer < DODGE_TIME / 2)
                    {
                        // Fire blast.
                        MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 100, 0.6f, new Vector2(0.85f));
                        fireBlast(direction);
                    }
                    else
                    {
                        MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 50, 0.5f, new Vector2(0.25f));
                        // Keep up the visuals as needed.
                        GameState_Playing.Camera.Shake(5, 0.9f);
                        blastFXTimer += elapsedTimeMilliseconds;
                        // Spawns one charge particle about every 31 ms.
                        if (blastFXTimer >= 31)
                        {
                            particleDir = MIRIZOUtility.GetRandomVector2();
                            // Placed 96 units out along a random direction with a velocity
                            // pointing back toward the owner, so it converges on the player.
                            MIRIZOParticleEngine.GetInstance().MakeParticle(Owner.Center + particleDir * 96, -particleDir * 4, new Rectangle(162, 156, 18, 18), 32, 6);
                            blastFXTimer = 0;
                        }
                    }
                }

                // Clamps an overshoot to exactly 0 so that InDodge turns false and the residual
                // motion is cleared.
                if (dodgeTimer <= 0)
                {
                    dodgeTimer = 0;
                    dodgeVector = Vector2.Zero;
                }

                #region Handle Air Control
                // Steering works for the whole dodge, even after the blast has fired. With
                // blastDirection (1, 0) and input (0, -1), a lerp of 0.1 gives (0.9, -0.1), which
                // the next frame normalizes.
                Vector2 input = Owner.CurrentReplayData.GetThumbstickVector_Left();
                if (RSTICK_AIMS_BLAST && Owner.CurrentReplayData.GetThumbstickVector_Right() != Vector2.Zero)
                {
                    input = Owner.CurrentReplayData.GetThumbstickVector_Right();
                }
                if (input != Vector2.Zero)
                {
                    Vector2 airVector = input;

                    if (airVector != Vector2.Zero)
                        airVector.Normalize();
                    airVector *= DODGE_SPEED;

                    blastDirection = Vector2.Lerp(blastDirection, airVector, AIR_CONTROL);
                }
                #endregion Handle Air Control
            }
        }

        private void fireBlast(Vector2 direction)
        {
            GameState_Playing.Camera.Shake(50, 0.925f);

            // A jumping blast ends the dodge at once by zeroing the timer. A directional blast
            // leaves the timer running.
            if (isJumpingBlast)
            {
                // kill all dodge momentum and release a bullet large enough to propel the player upwards
                isJumpingBlast = false;
                dodgeTimer = 0;
                dodgeVector = Vector2.Zero;

                PlayerBullet_Explosion bullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Explosion>(Owner.Center, Vector2.Zero);
                bullet.SetParameters(640, 640, 70, 1);
                bullet.SetOwner(Owner);
                MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(Owner.Center);
                Owner.MakeParticle_TeleportBlast(true, 8f);

                Vector2 particle = Vector2.Zero;
                for (int i = 0; i < 8; i++)
                {
                    particle = MIRIZOUtility.GetRandomVector2();
                    Owner.MakeParticle_ColouredSmoke(Owner.Center + particle * Game1.RandomNumber.Next(32, 224), particle * Game1.RandomNumber.Next(2, 8), true, 255, 0, 1);
                }

                MIRIZOParticleEngine.GetInstance().MakeParticle(Owner.Center, Vector2.Zero, 0, new Rectangle(104, 52, 52, 52), null, Owner.ParticleColour, 128, 20, 0, 0, 10, 1.025f, 22, 2, true);
                // Overrides any current velocity with a fixed (0, -30).
                Owner.Velocity = new Vector2(0, -30);
            }
            else
            {
                // The bullet travels along the camera-adjusted aim at 25 units per update.
                PlayerBullet bulletGeneric = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_EnergyBlast>(Owner.Center, direction * 25);
                bulletGeneric.SetOwner(Owner);
                MIRIZOParticleEngine.GetInstance().MakeParticle(Owner.Center, Vector2.Zero, new Rectangle(0, 104, 52, 52), 24, 4);

                for (int i = 0; i < 5; i++)
                {
                    particleDir = MIRIZOUtility.GetRandomVector2();
                    // A coin flip between two particle sprites for each of the five bursts.
                    if (Game1.RandomNumber.Next(0, 2) == 0)
                    {
                        MIRIZOParticleEngine.GetInstance().MakeParticle(Owner.Center + particleDir * Game1.RandomNumber.Next(0, 80), particleDir * 4, new Rectangle(26, 26, 26, 26), 28, 7);
                    }
                    else
                    {
                        MIRIZOParticleEngine.GetInstance().MakeParticle(Owner.Center + particleDir * Game1.RandomNumber.Next(0, 80), particleDir * 4, new Rectangle(162, 156, 18, 18), 24, 6);
                    }
                }
            }

            Owner.PlaySound_BlastRelease();
            MIRIZOAudioEngine.PlaySound("Energy Release", Owner.Center, 1f, -99f, true);
            // Set in both branches so that the Update check does not fire a second blast.
            blastFired = true;
        }
    }
}
