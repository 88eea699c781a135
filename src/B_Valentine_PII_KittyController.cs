/*
 * Runs a ring of kitties that orbits the player and then collapses onto them. SetParameters
 * centers the ring on the player and spawns the kitties. Update then steps attackPhase through
 * three stages: orbiting while the radius eases toward 320, a warning started by Command_Smash in
 * which the ring slows, widens and the kitties grow, and a smash that shrinks the radius at a
 * rising speed. Kitties are teleported to their ring slots every tick, and die turns them into
 * flung E_Kitty_Outro entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_Valentine_PII_KittyController : Boss
    {
        /// <summary>
        /// Kitties owned by this controller; each is repositioned by Teleport every tick, and die
        /// or KillMe kills all of them.
        /// </summary>
        List<B_Valentine_PII_Kitty> kittyList = new List<B_Valentine_PII_Kitty>();

        float circleRotationRad = 0f;

        /// <summary>
        /// Starts huge so the kitties sweep in from far outside and close toward the 320 orbit.
        /// </summary>
        float circleRadius = 9999f;

        /// <summary>
        /// Negative while a smash delay runs, then counts up in milliseconds to SMASH_WARNING.
        /// </summary>
        float attackTimer = 0f;

        /// <summary>
        /// Radians added to the ring angle per tick while orbiting; in the smash phase it holds the
        /// pixels the radius shrinks per tick.
        /// </summary>
        float moveSpeed = 0f;

        int attackPhase = 0;

        public B_Valentine_PII_KittyController() : base() { Width = 128; Height = 128; alwaysUpdate = true; ignoreAllCollisions = true; collidesWithTiles = false; }

        public float CircleRotationRad { get { return circleRotationRad; } set { circleRotationRad = value; } }
        
        public float MoveSpeed { get { return moveSpeed; } set { moveSpeed = value; } }

        public override void Initialize()
        {
            kittyList.Clear();

            circleRotationRad = MathHelper.ToRadians((float)Game1.RandomNumber.Next(0, 360));

            attackPhase = 0;

            attackTimer = 0f;

            circleRadius = 9999f;

            moveSpeed = CIRCLE_ROT_SPEED_RAD;

            if (MIRIZOUtility.GetRandomBool())
                moveSpeed *= -1f;
            
            base.Initialize();
        }
        
        public void SetParameters(Player playerTarget, int kittyCount)
        {
            SetPlayerTarget(playerTarget);

            center = PlayerTarget.Center;

            kittyList.Clear();
            
            for (int i = 0; i < kittyCount; i++)
            {
                // Spawned at (-9999, -9999) and left there until the first Update teleports each
                // kitty onto the ring.
                B_Valentine_PII_Kitty kitty = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PII_Kitty>(new Vector2(-9999), Vector2.Zero);
                kitty.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

                kittyList.Add(kitty);
            }
        }

        int CIRCLE_MINIMUM_RADIUS { get { return 320; } }

        /// <summary>
        /// True while the radius is between 272 and 368; from the starting 9999 with a 0.1 lerp at
        /// TimeSpeed 1, that takes about 51 ticks.
        /// </summary>
        public bool IsReadyToAttack { get { if (Math.Abs(circleRadius - CIRCLE_MINIMUM_RADIUS) <= 48f) { return true; } return false; } }
        
        float CIRCLE_ROT_SPEED_RAD { get { return MathHelper.ToRadians(MIRIZODifficultyEngine.GetValue(B_Valentine_PII._kittiesRotSpeedDeg)); } }

        int CIRCLE_SMASH_SPEED { get { return MIRIZODifficultyEngine.GetValue(B_Valentine_PII._kittiesSmashSpeed); } }

        int SMASH_WARNING { get { return MIRIZODifficultyEngine.GetValue(B_Valentine_PII._kittiesSmashWarning); } }

        public void Command_Smash(int smashDelay = 0)
        {
            if (attackPhase >= 1)
                return;

            attackPhase = 1;
            // Abs makes a negative argument act as a delay too; the timer waits below zero before
            // the warning effects begin.
            attackTimer = -Math.Abs(smashDelay);

            MIRIZOAudioEngine.PlaySound("Valentine Zombie Kitties Prepare to launch", new Vector2?(Center));
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (kittyList.Count <= 0)
            {
                die(false);
                return;
            }

            if (attackPhase == 0)
            {
                center = PlayerTarget.Center;

                circleRotationRad += moveSpeed * MIRIZOTimeEngine.TimeSpeed;

                circleRadius = MathHelper.Lerp(circleRadius, CIRCLE_MINIMUM_RADIUS, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                // 360 / Count is integer division: with 7 kitties the step is 51 degrees, so the
                // last sits at 306 and leaves a 54-degree gap.
                for (int i = 0; i < kittyList.Count; i++)
                    kittyList[i].Teleport(Center + Vector2.Transform(new Vector2(0f, -circleRadius), Matrix.CreateRotationZ(circleRotationRad + MathHelper.ToRadians((float)(360 / kittyList.Count)) * i)));
            }
            else if (attackPhase == 1)
            {
                if (attackTimer < 0f)
                {
                    // Until the delay ends the ring tracks the player; after that Center stops
                    // updating, so the smash lands where the player was.
                    center = PlayerTarget.Center;

                    circleRadius = MathHelper.Lerp(circleRadius, CIRCLE_MINIMUM_RADIUS, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                }
                else
                {
                    // Rotation eases to a stop while the ring widens toward 640 and the kitties
                    // grow.
                    moveSpeed = MathHelper.Lerp(moveSpeed, 0f, 0.25f * MIRIZOTimeEngine.TimeSpeed);

                    circleRadius = MathHelper.Lerp(circleRadius, CIRCLE_MINIMUM_RADIUS * 2f, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                    for (int i = 0; i < kittyList.Count; i++)
                        kittyList[i].DrawScale += 0.1f * MIRIZOTimeEngine.TimeSpeed;
                }

                circleRotationRad += moveSpeed * MIRIZOTimeEngine.TimeSpeed;

                for (int i = 0; i < kittyList.Count; i++)
                    kittyList[i].Teleport(Center + Vector2.Transform(new Vector2(0f, -circleRadius), Matrix.CreateRotationZ(circleRotationRad + MathHelper.ToRadians((float)(360 / kittyList.Count)) * i)));
                
                // Phase 1 lasts the delay plus SMASH_WARNING: a 500 ms delay with a 1000 ms
                // warning gives 1500 ms.
                attackTimer += elapsedTimeMilliseconds;
                if (attackTimer >= SMASH_WARNING)
                {
                    for (int i = 0; i < kittyList.Count; i++)
                        kittyList[i].DrawScale = 4f;
                    
                    // Zero speed makes the smash start from rest and freezes the ring angle, which
                    // phase 2 never advances.
                    moveSpeed = 0f;

                    MIRIZOAudioEngine.PlaySound("Valentine Zombie Kitties Fly Towards Player", new Vector2?(Center), 1f, -99f, true);

                    attackTimer = 0f;

                    attackPhase++;
                }
            }
            else
            {
                moveSpeed = MathHelper.Lerp(moveSpeed, CIRCLE_SMASH_SPEED, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                circleRadius -= moveSpeed * MIRIZOTimeEngine.TimeSpeed;
                
                for (int i = 0; i < kittyList.Count; i++)
                    kittyList[i].Teleport(Center + Vector2.Transform(new Vector2(0f, -circleRadius), Matrix.CreateRotationZ(circleRotationRad + MathHelper.ToRadians((float)(360 / kittyList.Count)) * i)));
                
                if (circleRadius <= 48)
                    die(false);
            }

            base.Update(elapsedTimeMilliseconds);
        }

        protected override void die(bool killedByPlayer = true)
        {
            MIRIZOAudioEngine.PlaySound("Valentine Zombie Kitties whack into each other", new Vector2?(Center), 1f, -99f, true);

            Game1.Camera.Shake(20f, 0.925f);

            for (int i = 0; i < kittyList.Count; i++)
            {
                // Each kitty flies outward from the controller center at speed 16 to 19, since
                // Next excludes 20.
                Vector2 kittyVector = MIRIZOUtility.NormalizedVectorFacingTarget(Center, kittyList[i].Center) * (float)Game1.RandomNumber.Next(16, 20);
                
                // Y is forced to zero or negative so no outro kitty starts with a downward,
                // positive Y, velocity.
                if (kittyVector.Y > 0)
                    kittyVector.Y *= -1;

                E_Kitty_Outro kitty = MIRIZOEntityEngine.MakeGenericEntity<E_Kitty_Outro>(kittyList[i].Center, kittyVector);

                // An outro kitty that spawned below the room floor is moved up to rest on
                // BossRoom_MaxY.
                if (kitty.MaxY > BossRoom_MaxY)
                    kitty.Teleport(new Vector2(kitty.Center.X, BossRoom_MaxY - kitty.Height / 2));

                kittyList[i].KillMe();
            }

            kittyList.Clear();

            base.die(killedByPlayer);
        }

        public void KillMe()
        {
            // Kills the kitties without the outro effects and ends the controller without running
            // die.
            foreach (B_Valentine_PII_Kitty kitty in kittyList)
                kitty.KillMe();
            
            alive = false;
        }
    }
}
