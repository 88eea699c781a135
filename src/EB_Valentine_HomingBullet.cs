/*
 * A homing enemy bullet that turns toward one player, then locks its heading and speeds up in a
 * straight line. SetParameters supplies the target, colour and starting heading, and Update kills
 * the bullet on any update where the target is null. The heading is kept in Rotation_Deg and
 * turned into velocity each update by rotating the up vector (0, -1). Speeds and turn rate come
 * from difficulty values keyed through B_Coop_PII. Lock-on happens when the heading comes within
 * 12 degrees (scaled by time speed) of the target direction, or after 1500 ms of homing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class EB_Valentine_HomingBullet : EnemyBullet
    {
        public EB_Valentine_HomingBullet()
        {
            Width = 60;
            Height = 60;
            damage = 10;

            alwaysUpdate = true;

            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        #region "Init/Update"
        public override void Initialize()
        {
            ReflectType = ReflectType.Purple;

            lockedOn = false;
            lockOnTimer = 0;

            // The target is cleared here, so without a later SetParameters call the next Update
            // finds no target and kills the bullet.
            playerTarget = null;

            blueOverlayAlpha = 450;

            absorbHealAmount = 5;

            base.Initialize();
        }
        #endregion
        #region "Params"
        private Player playerTarget;
        private float moveSpeed;
        private float rotation_deg;
        private bool lockedOn;
        private float lockOnTimer;
        private float animTimer;
        private int animFrameX;
        private int blueOverlayAlpha = 255;
        private int MOVE_SPEED_INITIAL { get { return MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsMoveSpeedInitial); } }
        private int MOVE_SPEED_MAX { get { return MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsMoveSpeedMax); } }
        private float TURN_SPEED { get { return MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsTurnSpeed); } }

        public void SetParameters(Player playerTarget, ReflectType bulletColour, Vector2 initialVelocity)
        {
            this.playerTarget = playerTarget;

            ReflectType = bulletColour;

            moveSpeed = MOVE_SPEED_INITIAL;
            Velocity = MIRIZOUtility.SafeNormalize(initialVelocity) * moveSpeed;
            // Uses the reversed velocity, the same way the homing step passes Center minus the
            // target, so current and desired headings come from one function and can be compared
            // directly.
            Rotation_Deg = vector2ToDegrees_Special(-Velocity);
        }

        private float vector2ToDegrees_Special(Vector2 input)
        {
            return (Math.Abs(MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(input)) + 180));
        }
        public float Rotation_Deg
        {
            get { return rotation_deg; }
            // Wraps only once: -10 becomes 350 and 370 becomes 10, but -400 stays at -40, and
            // exactly 360 is kept.
            set
            {
                rotation_deg = value;
                if (rotation_deg < 0) rotation_deg += 360;
                if (rotation_deg > 360) rotation_deg -= 360;
            }
        }
        #endregion
        #region "Life"
        public override void Update(float elapsedTimeMilliseconds)
        {
            if (playerTarget == null)
            {
                die();
                return;
            }

            if (lockedOn == false)
            {
                float currentDeg = Rotation_Deg;
                float desiredDeg = vector2ToDegrees_Special(Center - playerTarget.Center);

                // This is the raw absolute gap, not the shortest arc: headings of 350 and 10 give
                // 340.
                float diff = Math.Abs(currentDeg - desiredDeg);
                float rotSpeed = 0;
                if (lockedOn == false)
                {
                    rotSpeed = TURN_SPEED * MIRIZOTimeEngine.TimeSpeed;
                }
                else
                {
                    rotSpeed = 0.5f * MIRIZOTimeEngine.TimeSpeed;
                }

                // Once inside the threshold, the bullet locks and snaps to the target heading plus
                // a random offset from -8 to 8, since Next's upper bound of 9 is exclusive.
                if (lockedOn == false && diff < 12 * MIRIZOTimeEngine.TimeSpeed)
                {
                    lockedOn = true;
                    Rotation_Deg = desiredDeg + Game1.RandomNumber.Next(-8, 9);
                }
                else
                {
                    // Picks the turn direction. With current 30 and desired 90, the gap is 60 and
                    // current is smaller, so the heading increases. With current 10 and desired
                    // 300, the gap is 290 and current is smaller, so it decreases and wraps
                    // through 0, taking the 70-degree way round.
                    if (diff > 180 && currentDeg < desiredDeg || diff < 180 && currentDeg > desiredDeg)
                    {
                        rotSpeed *= -1;
                    }
                    Rotation_Deg += rotSpeed;
                }

                // Speed stays at the initial value for as long as the bullet is homing.
                moveSpeed = MOVE_SPEED_INITIAL;
                lockOnTimer += elapsedTimeMilliseconds * 1;
                // After 1500 ms it locks on even if it never aligned, keeping its current heading
                // with no random offset.
                if (lockOnTimer >= 1500)
                {
                    lockedOn = true;
                }
            }
            else
            {
                // Once locked, the heading no longer changes and speed eases toward the maximum by
                // 5% of the remaining gap per update at TimeSpeed 1: going from 4 toward 20, the
                // next speed is 4.8.
                moveSpeed = MathHelper.Lerp(moveSpeed, MOVE_SPEED_MAX, 0.05f * MIRIZOTimeEngine.TimeSpeed);
            }

            // Converts the heading to velocity by rotating (0, -1) by Rotation_Deg about Z and
            // scaling it to moveSpeed.
            Velocity = MIRIZOUtility.SafeNormalize(Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg)))) * moveSpeed;

            base.Update(elapsedTimeMilliseconds);

            blueOverlayAlpha = (int)MathHelper.Clamp(blueOverlayAlpha - 20 * MIRIZOTimeEngine.TimeSpeed, 0, 512);
            
            //Animation
            animTimer += elapsedTimeMilliseconds;
            // Same two-frame toggle as the other bullets: the frame flips once more than 50 ms has
            // accumulated, and leftover time is dropped.
            if (animTimer > 50)
            {
                animTimer = 0;
                animFrameX++;
                if (animFrameX > 1)
                {
                    animFrameX = 0;
                }
            }
        }
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            PlayerBullet_ReflectedBullet reflected = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_ReflectedBullet>(Center, reflectDirection * 15);
            // Reflected as a regular-sized player shot at 15 times reflectDirection, keeping this
            // bullet's reflect type.
            reflected.SetProperties(BulletStyle.Blast96, reflectType);
            reflected.SetOwner(player);

            base.WasReflected_Perfect(reflectDirection, player);
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Source x starts at 90 for most types, 142 for Yellow and 194 for Unreflectable, and
            // each animation frame adds 26.
            int colour = 90;
            if (ReflectType == ReflectType.Yellow) colour = 90 + 52;
            if (ReflectType == ReflectType.Unreflectable) colour = 90 + 52 + 52;

            // The origin (13, 18) sits near the middle of the 26 by 38 cell, which is drawn at 4x
            // and rotated to the velocity angle.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center, new Rectangle(colour + animFrameX * 26, 976, 26, 38), Color.White, MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(13, 18), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }

        protected override void die()
        {
            // The death particle uses rows 40 px tall starting at y 284: row 0 by default, 1 for
            // Yellow and 2 for Unreflectable. Its position is jittered by -12 to 11 px on each
            // axis.
            int colour = 0;
            if (ReflectType == ReflectType.Yellow)
            {
                colour = 1;
            }
            else if (ReflectType == ReflectType.Unreflectable)
            {
                colour = 2;
            }

            MIRIZOParticleEngine.GetInstance().MakeParticle(
                Center + new Vector2(Game1.RandomNumber.Next(-12, 12), Game1.RandomNumber.Next(-12, 12)),
                Vector2.Zero,
                0,
                new Rectangle(0, 284 + colour * 40, 40, 40),
                null,
                Color.White,
                255,
                0,
                MIRIZOUtility.Vector2ToRadians(Velocity),
                0,
                4,
                1,
                24,
                5);

            base.die();
        }
        #endregion
    }
}
