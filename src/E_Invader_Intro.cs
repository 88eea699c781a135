/*
 * Plays an entrance for an invader. It waits frozen at the camera's top edge until a trigger tied
 * to player one fires, then descends toward a target height, giving off smoke near the end. It
 * then replaces itself with a regular invader built by Make_Invader from its own colour, head,
 * backpack, weapon, health, pose and sight range. SetParameters must supply a non-negative target
 * height after Initialize; otherwise Initialize's -9999 defaults make Update kill the entity on
 * its first frame.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    public class E_Invader_Intro : E_InvaderBase
    {
        #region Members & self methods

        /// <summary>
        /// A negative value means the trigger is proximity to this invader. Otherwise, the player's
        /// X must come within 128 of this value.
        /// </summary>
        private float introTriggerX = -1;
        /// <summary>
        /// The height to descend to. Any negative value makes Update call die(false).
        /// </summary>
        private float introTargetY = -1;

        private bool introTriggered;
        private bool playedSound;
        private float particleTimer;

        public E_Invader_Intro()
        {
            alwaysUpdate = true;
        }

        /// <summary>
        /// The horizontal trigger distance is 60% of the view width, for example 768 for a
        /// 1280-wide view.
        /// </summary>
        private float INTRO_TRIGGER_DISTANCE { get { return Game1.Camera.ViewArea.Width * 0.6f; } }

        /// <summary>
        /// Set attributes of the intro for customisation! Put this after you make this invader,
        /// but before returning it from the MakeInvader code.
        /// </summary>
        /// <param name="targetY">The Y position that this invader should descend towards.</param>
        /// <param name="triggerX">The X position that the player must pass to trigger this. A negative value triggers when the player comes near this invader.</param>
        public void SetParameters(float targetY, float triggerX)
        {
            // An invader without a backpack is given an AirTank for the descent, and spawnInvader
            // turns an AirTank back into None before copying the type.
            if (backpackType == InvaderBackpackType.None)
                backpackType = InvaderBackpackType.AirTank;
            introTriggered = false;
            introTriggerX = triggerX;
            introTargetY = targetY;
        }

        #endregion
        #region Initialization / reset methods

        public override void Initialize()
        {
            playedSound = false;
            introTriggered = false;
            // These negative defaults stop an unconfigured intro from running, because Update
            // removes it unless SetParameters sets a target afterwards.
            introTriggerX = -9999f;
            introTargetY = -9999f;
            base.Initialize();

            weight = 0;
            particleTimer = 0;

            headType = InvaderHeadType.Default;
            weaponType = InvaderWeaponType.RocketLauncher;
            backpackType = InvaderBackpackType.Jetpack;
        }

        #endregion
        #region Game loop methods

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (introTargetY < 0)
                die(false);

            drawJetFlame = true;

            if (introTriggered == false)
            {
                // Before the trigger, the invader is held at or above the top of the view with
                // zero weight and zero velocity.
                if (center.Y > Game1.Camera.ViewArea.Top)
                    center.Y = Game1.Camera.ViewArea.Top;

                genericAnimate(elapsedTimeMilliseconds, 2, 2, 5, 12);
                weight = 0;
                velocity = Vector2.Zero;

                #region If trigger occurs

                // The trigger is only checked while the invader's X lies inside the view, and only
                // Game1.Player is tested.
                if (Center.X > Game1.Camera.ViewArea.Left
                    && Center.X < Game1.Camera.ViewArea.Right)
                    if (introTriggerX < 0)
                    {
                        if (Math.Abs(Game1.Player.Center.X - Center.X)
                            < INTRO_TRIGGER_DISTANCE)
                            introTriggered = true;
                    }
                    else
                    {
                        if (Math.Abs(Game1.Player.Center.X - introTriggerX)
                            < 128)
                            introTriggered = true;
                    }
                #endregion
            }
            else
            {
                // After the trigger, the descent starts from no higher than the view's top edge.
                if (center.Y < Game1.Camera.ViewArea.Top)
                    center.Y = Game1.Camera.ViewArea.Top;

                int maxSpeed = 28;

                #region Descend & spawn invader if reached

                // Within 320 * TimeSpeed of the target, a smoke puff is emitted every 64 ms.
                // Farther away the timer is held at 0, so the first puff comes as soon as the
                // invader is in range.
                if (Math.Abs(center.Y - introTargetY) < 320 * MIRIZOTimeEngine.TimeSpeed)
                {
                    particleTimer -= elapsedTimeMilliseconds;
                    if (particleTimer <= 0)
                    {
                        Vector2 facing = MIRIZOUtility.GetRandomVector2(160, 200);
                        MakeColouredSmoke(backpackPosition + facing * 80, facing * 20);
                        particleTimer = 64;
                    }
                    if (playedSound == false)
                    {
                        playedSound = true;
                    }
                }
                else
                    particleTimer = 0;

                // Descent speed is 15% of the remaining distance, clamped to 0..28, so the invader
                // never rises. At 400 units above the target this gives 60, capped to 28; at 100
                // units it gives 15.
                velocity.Y = MathHelper.Clamp( // Control max speed
                             MathHelper.Lerp(center.Y, introTargetY, 0.15f) - center.Y,
                             0, maxSpeed);

                #region If close, spawn invader!

                // Spawning happens within 8 * TimeSpeed of the target, once past it, or on
                // touching the ground.
                if (Math.Abs(center.Y - introTargetY) < 8 * MIRIZOTimeEngine.TimeSpeed
                        || center.Y > introTargetY
                        || OnGround)
                    spawnInvader();

                #endregion

                animFrameBodyY = 2;

                if (Math.Abs(Velocity.Y) < 3)
                    animFrameBodyX = 2;
                else if (Velocity.Y < 0)
                    animFrameBodyX = 0;
                else
                    animFrameBodyX = 1;

                #endregion
            }

            drawJetFlame = true;
            animate_arm_defaultRotation();
            animate_head_lookForward();

            // A new random offset scaled by 4 * TimeSpeed is set every frame.
            offsetVector = MIRIZOUtility.GetRandomVector2() * 4 * MIRIZOTimeEngine.TimeSpeed;

            base.Update(elapsedTimeMilliseconds);
        }

        private void spawnInvader()
        {
            // This downward speed of 10 is passed to the new invader through Velocity.
            velocity.Y = 10;

            if (BackpackType == InvaderBackpackType.AirTank)
                backpackType = InvaderBackpackType.None;

            E_InvaderBase invader =
                MIRIZOEntityEngine.Make_Invader(
                    Center, Velocity, InvaderColour, HeadType, BackpackType,
                    WeaponType, (int)IdleBounds_MinX, (int)IdleBounds_MaxX, -999, -999);

            // Health, pose, facing and sight range are copied, so the new invader continues from
            // where the intro left off.
            invader.SetHealth(Health);
            invader.AssumeAnimation(animFrameBodyX, animFrameBodyY, isFacingRight);
            invader.SightRange = SightRange;

            // Clearing alive ends this entity once its replacement exists.
            alive = false;
        }

        #endregion
    }
}
