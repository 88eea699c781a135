/*
 * Implements a short, fast teleport dodge that has up to three charges. Initiate pays energy,
 * turns the stick direction into a screen-relative velocity and spends one charge. Update decays
 * that velocity, times the dodge out and steers it with the left stick. Charges refill whenever
 * the owner is on the ground or in free fall. Particle bursts mark the start and end of each
 * teleport, with extra smoke when the last charge is spent.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class Dodge_Teleport : Dodge
    {
        public Dodge_Teleport()
        {
            DODGE_SPEED = new Vector2(19f, 15f);
            DODGE_TIME = 40;
            AIR_CONTROL = 0.25f;
            MAX_DODGES = 3;
            CAN_SHOOT_WHILE_DODGING = false;
            EXTRA_UPDATES = 3;

            initiationCost = 30f;
            persistCost = 2f;
        }
        private int INITIATE_COST
        {
            get
            {
                return 25;
            }
        }
        public override void MaintainDodge_RoboWrynOnly()
        {
            // nada
        }
        public override void Initiate(Vector2 dodgeDirection)
        {
            // Returns before any energy is taken, so a refused teleport costs nothing and leaves
            // the dodge state unchanged.
            if (Player.SlowTimeRestricted) { return; }

            if (MIRIZOCheatEngine.InfiniteEnergy == false)
            {
                Player.Energy -= INITIATE_COST;
            }

            MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 25f, 0.4f, new Vector2(0.6f));

            dodgeVector = dodgeDirection;

            // On the ground, any aim with Y at -0.2 or above is flattened to horizontal, so only a
            // clearly upward aim keeps a vertical part.
            if (Owner.OnGround && dodgeVector.Y > -0.2f) { dodgeVector.Y = 0f; }
            // No input defaults to straight up.
            if (dodgeVector == Vector2.Zero) { dodgeVector.Y = -1f; }

            if (dodgeVector != Vector2.Zero)
            {
                dodgeVector.Normalize();
                // Scaling is per axis, so a diagonal aim of (1, 1) normalises to about (0.707,
                // 0.707) and becomes about (13.4, 10.6).
                dodgeVector *= DODGE_SPEED;
                // Rotating by the negative camera rotation keeps the dodge direction matching the
                // screen when the camera is turned.
                dodgeVector = Vector2.Transform(dodgeVector, Matrix.CreateRotationZ(-GameState_Playing.Camera.Rotation));

                dodgeTimer = DODGE_TIME;
                dodgesRemaining -= 1;
            }

            Owner.PlaySound_Teleport();

            MIRIZOAudioEngine.PlaySound("Teleport", Owner.Center, 1f);

            createTeleportParticles();
        }
        public override void Reset()
        {
            particleDir = Vector2.Zero;

            base.Reset();
        }
        private Vector2 particleDir = Vector2.Zero;
        public override void Update(float elapsedTimeMilliseconds)
        {
            if (Owner.OnGround || Owner.PlayerState == PlayerState.FreeFall)
            {
                dodgesRemaining = MAX_DODGES;
            }

            dodgeVector *= 0.999f;

            float adjMilli = elapsedTimeMilliseconds;
            if (Owner.CurrentReplayData.IsJumpButtonDown())
            {
                // Holding jump slows the timer to 27.5% speed, so the 40 ms dodge lasts about 145
                // ms of elapsed time.
                adjMilli *= 0.275f;
            }

            if (dodgeTimer > 0f)
            {
                dodgeTimer -= adjMilli;

                if (dodgeTimer <= 0f)
                {
                    createTeleportParticles();
                    dodgeTimer = 0f;
                    dodgeVector = Vector2.Zero;
                }
            }

            // Thumbstick air control
            Vector2 rsVector = Owner.CurrentReplayData.GetThumbstickVector_Left();
            if (rsVector != Vector2.Zero)
            {
                Vector2 adjVector = rsVector;
                if (adjVector != Vector2.Zero) { adjVector.Normalize(); }
                adjVector *= DODGE_SPEED;
                adjVector = Vector2.Transform(adjVector, Matrix.CreateRotationZ(-GameState_Playing.Camera.Rotation));

                // Each update moves the velocity a quarter of the way toward the full-speed stick
                // direction, whether or not the dodge timer is still running.
                dodgeVector = Vector2.Lerp(dodgeVector, adjVector, AIR_CONTROL);
            }
        }
      
        private void createTeleportParticles()
        {
            Owner.MakeParticle_TeleportBlast(true, 5f);

            for (int i = 0; i < 3; i += 1)
            {
                particleDir = MIRIZOUtility.GetRandomVector2();

                float pDir = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
                float pDist = (float)Game1.RandomNumber.Next(48, 64);

                Owner.MakeParticle_ColouredSmoke(Owner.Center + particleDir * pDist, particleDir * 2f,
                    true, 255, 0f, 1f);
            }

            // Initiate calls this after its decrement, so this closer, faster smoke shows on the
            // teleport that spends the last charge.
            if (dodgesRemaining <= 0)
            {
                for (int i = 0; i < 5; i += 1)
                {
                    Vector2 pDir = MIRIZOUtility.GetRandomVector2();

                    float pSpin = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
                    float pDist = (float)Game1.RandomNumber.Next(12, 48);

                    int pSpeed = (int)Game1.RandomNumber.Next(6, 14);

                    Owner.MakeParticle_ColouredSmoke(Owner.Center + pDir * pDist, pDir * (float)pSpeed,
                        true, 255, 0f, 1f);
                }
            }
        }
    }
}
