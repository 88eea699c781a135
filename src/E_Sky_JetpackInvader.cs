/*
 * Scripts a jetpack invader that flies toward a given target point while growing from a small, dim
 * background figure to full size. It fires its weapon for a fixed time, pauses, then drifts off
 * one side and shrinks back into the background. attackPhase steps from 0 to 4 in Update:
 * approach, grow, attack, pause and exit. drawScale decides both the draw layer and whether the
 * hitboxes are live. SetParameters has to come after Initialize, since Initialize would overwrite
 * the WeaponType and ReflectType it sets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class E_Sky_JetpackInvader : E_InvaderBase
    {
        /// <summary>
        /// Phase 2 lasts this long, and shotTimer counts down only within it.
        /// </summary>
        private int[] _attackDuration = new int[] { 1000, 1000, 1000, 1000 };

        /// <summary>
        /// Example with the last rifle entries: a warning of 375 and a cooldown of 250 fire at 375,
        /// 625 and 875 ms, three shots in the 1000 ms phase. The first entries give a single shot
        /// at 500.
        /// </summary>
        private int[] _customRifleWarning = new int[] { 500, 500, 400, 375 };
        private int[] _customRifleCooldown = new int[] { 600, 500, 400, 250 };

        private int[] _customRocketWarning = new int[] { 400, 400, 300, 200 };
        /// <summary>
        /// Longer than any attack duration, so a non-rifle weapon fires at most once; with a 400 ms
        /// warning it fires at 400, and the next shot would fall after the phase ends.
        /// </summary>
        private int[] _customRocketCooldown = new int[] { 9999, 9999, 9999, 9999 };

        private Vector2 targetPos = Vector2.Zero;

        private bool exitRight = true;

        /// <summary>
        /// Per-frame cap on each axis of the approach, and the exit speed limit.
        /// </summary>
        private int MOVE_SPEED = 25;

        public E_Sky_JetpackInvader()
            : base()
        {
            alwaysUpdate = true;
        }

        public override int GetDrawOrder()
        {
            // Below scale 3.5 the invader is drawn on the background layer.
            if (drawScale < 3.5f) return 25; // Ambience
            return 200; // Player
        }

        public override void Initialize()
        {
            HeadType = InvaderHeadType.Beret;
            backpackType = InvaderBackpackType.Jetpack;
            WeaponType = InvaderWeaponType.Rifle;

            maxHealth = 16;

            base.Initialize();

            isActive = true;
            weight = 0f;

            armRotationRad = MathHelper.ToRadians(-90f);

			ReflectType = ReflectType.Unreflectable;
            EnemyState = InvaderState.Idle;

            attackPhase = 0;
            attackTimer = 0f;
        }

        private float SCALE_MIN
        {
            get { return 1.0f; }
        }

        private float SCALE_MAX
        {
            get { return 4.0f; }
        }

        private float ScaledAmount
        {
            // Maps drawScale 1–4 onto 0–1; for example, scale 2.5 gives 0.5, which yields
            // brightness 159.5.
            get { return (drawScale - SCALE_MIN) / (SCALE_MAX - SCALE_MIN); }
        }

        private float BRIGHTNESS_MIN
        {
            get { return 64f; }
        }

        private float BRIGHTNESS_MAX
        {
            get { return 255f; }
        }

        public void SetParameters(ReflectType invaderColour, InvaderWeaponType weaponType, Vector2 targetPos, float arenaCenterX, bool isInBackground)
        {
            this.targetPos = targetPos;

            InvaderColour = invaderColour;
            WeaponType = weaponType;

            // Background invaders start small and dim; otherwise drawScale keeps whatever the base
            // set.
            if (isInBackground)
            {
                ignoreAllCollisions = true;
                drawScale = SCALE_MIN;
                drawBrightness = BRIGHTNESS_MIN;
            }

            // Exits toward the side of the arena its target point is on.
            if (targetPos.X < arenaCenterX) exitRight = false;
            else exitRight = true;

            animate_arm_aimAtPlayer();

            ReflectType = InvaderColour;

            // The first shot waits a warning time; later shots use the cooldown tables.
            if (WeaponType == InvaderWeaponType.Rifle) shotTimer = MIRIZODifficultyEngine.GetValue(_customRifleWarning);
            else shotTimer = MIRIZODifficultyEngine.GetValue(_customRocketWarning);

            RefreshHealth();
        }

        private void moveIntoPosition()
        {
            // Closes 3% of the X gap and 10% of the Y gap per frame, each clamped to ±MOVE_SPEED.
            // Example: 1000 px away in X gives 30, capped to 25. This moves center directly, not
            // Velocity.
            center.X += MathHelper.Clamp(MathHelper.Lerp(Center.X, targetPos.X, 0.03f) - Center.X, -MOVE_SPEED, MOVE_SPEED) * MIRIZOTimeEngine.TimeSpeed;
            center.Y += MathHelper.Clamp(MathHelper.Lerp(Center.Y, targetPos.Y, 0.1f) - Center.Y, -MOVE_SPEED, MOVE_SPEED) * MIRIZOTimeEngine.TimeSpeed;
        }

        private void exitPlayArea()
        {
            float moveX = 0.15f;

            if (exitRight == false) moveX *= -1f;

            // Accelerates by 0.15 per frame toward the exit side, capped at MOVE_SPEED.
            velocity.X = MathHelper.Clamp(Velocity.X + (moveX * MIRIZOTimeEngine.TimeSpeed), -MOVE_SPEED, MOVE_SPEED);

            // Removes the invader only once it is 128 pixels beyond the side it is moving toward.
            if (Velocity.X < 0 && Center.X < Game1.Camera.ViewArea.Left - 128 ||
                Velocity.X > 0 && Center.X > Game1.Camera.ViewArea.Right + 128) alive = false;

            // Shrinks toward scale 2.2 (40% between min and max) and dims toward 64 while leaving.
            drawScale = MathHelper.Lerp(drawScale, MathHelper.Lerp(SCALE_MIN, SCALE_MAX, 0.4f), 0.05f * MIRIZOTimeEngine.TimeSpeed);
            drawBrightness = MathHelper.Lerp(drawBrightness, BRIGHTNESS_MIN, 0.05f * MIRIZOTimeEngine.TimeSpeed);
        }

        // Used for the firing large blast enemies background
        public float Depth
        {
            // Ranges from 0.25 at scale 1 to 1 at full scale.
            get { return drawScale / SCALE_MAX; }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            ignoreAllCollisions = false;
            // Collisions stay off until phase 1 snaps the scale to 4, and turn off again once the
            // exit shrinks it below 3.9.
            if (drawScale < 3.9f) ignoreAllCollisions = true;

            genericAnimate(elapsedTimeMilliseconds, 2, 2, 5, 12f);

            animate_arm_aimAtPlayer();
            animate_head_lookAtPlayer();

            drawJetFlame = true;

            // Grenade throwers turn only when the player passes MaxX or MinX, and hold the arm at
            // a fixed ±25 degrees, overriding the aim set just above.
            if (WeaponType == InvaderWeaponType.Grenade)
            {
                if (PlayerTarget.Center.X > MaxX) isFacingRight = true;
                if (PlayerTarget.Center.X < MinX) isFacingRight = false;

                if (IsFacingRight) armRotationRad = MathHelper.ToRadians(25f);
                else armRotationRad = MathHelper.ToRadians(-25f);
            }

            if (attackPhase == 0)
            {
                moveIntoPosition();

                // Arrival counts within 75 pixels (3 × MOVE_SPEED), scaled by TimeSpeed.
                if ((Center - targetPos).Length() <= MOVE_SPEED * 3 * MIRIZOTimeEngine.TimeSpeed)
                {
                    attackPhase++;
                    attackTimer = 0f;
                }

                if (drawScale < 3.9f)
                {
                    // In phase 0 the scale only eases toward 2.2, so the invader stays small while
                    // approaching.
                    drawScale = MathHelper.Lerp(drawScale, MathHelper.Lerp(SCALE_MIN, SCALE_MAX, 0.4f), 0.025f * MIRIZOTimeEngine.TimeSpeed);
                    drawBrightness = MathHelper.Lerp(BRIGHTNESS_MIN, BRIGHTNESS_MAX, ScaledAmount);
                }
            }
            else if (attackPhase == 1)
            {
                moveIntoPosition();

                if (drawScale < SCALE_MAX)
                {
                    // Grows 0.075 per frame; going from 2.2 to 3.75 takes about 21 frames at
                    // TimeSpeed 1.
                    drawScale += 0.075f * MIRIZOTimeEngine.TimeSpeed;
                    drawBrightness = MathHelper.Lerp(BRIGHTNESS_MIN, BRIGHTNESS_MAX, ScaledAmount);
                }

                // Snaps to full scale and brightness, so later phases see exactly SCALE_MAX.
                if (drawScale >= 3.75f)
                {
                    drawScale = SCALE_MAX;
                    drawBrightness = BRIGHTNESS_MAX;
                    attackPhase++;
                    attackTimer = 0f;
                }
            }
            else if (attackPhase == 2)
            {
                moveIntoPosition();

                shotTimer -= elapsedTimeMilliseconds;

                if (shotTimer <= 0)
                {
                    fireWeapon();

                    // Sets the colour again after every shot, undoing the Unreflectable set by
                    // WasReflected_Perfect.
                    ReflectType = InvaderColour;
                    if (WeaponType == InvaderWeaponType.Rifle) shotTimer = MIRIZODifficultyEngine.GetValue(_customRifleCooldown);
                    else shotTimer = MIRIZODifficultyEngine.GetValue(_customRocketCooldown);
                }

                attackTimer += elapsedTimeMilliseconds;
                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_attackDuration))
                {
                    // The invader stops being reflectable once its attack time is over.
                    ReflectType = ReflectType.Unreflectable;
                    attackPhase++;
                    attackTimer = 0f;
                }
            }
            else if (attackPhase == 3)
            {
                attackTimer += elapsedTimeMilliseconds;

                if (attackTimer >= 500)
                {
                    attackPhase++;
                    attackTimer = 0f;
                }
            }
            else
            {
                exitPlayArea();
            }

            base.Update(elapsedTimeMilliseconds);

            // Moves hb_T, hb_M and hb_B to (-99999, -99999) after the base update, so nothing can
            // touch them while collisions are off.
            if (ignoreAllCollisions)
            {
                hb_T.Teleport(new Vector2(-99999f));
                hb_M.Teleport(new Vector2(-99999f));
                hb_B.Teleport(new Vector2(-99999f));
            }
        }

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // Blocks a further perfect reflection until phase 2 sets the colour again after a
            // shot.
            ReflectType = ReflectType.Unreflectable;
            base.WasReflected_Perfect(reflectDirection, player);
        }
    }
}
