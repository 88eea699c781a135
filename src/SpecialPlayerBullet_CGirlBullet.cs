/*
 * A homing player projectile. It starts slowly along a given heading, speeds up every update, and
 * steers toward one enemy with a turn rate that grows with its speed. The heading is kept in
 * Rotation_Deg, and each update rebuilds Velocity from that heading and the current speed before
 * calling the base update. Only FindTarget picks a target. Update drops the target once it is dead
 * or once the bullet has turned 720 degrees in total, and after that the bullet flies straight. A
 * hit on an enemy, an enemy hitbox, a world object or a bullet-blocking volume ends it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class SpecialPlayerBullet_CGirlBullet : PlayerBullet
    {
        private float speed = 0f;
        private Enemy target = null; // Enemy to home in on.
        /// <summary>
        /// Sum of the absolute turning steps larger than 0.05 degrees; once it reaches
        /// MAX_ROTATION_DEG, homing stops for good.
        /// </summary>
        private float totalRotationDeg = 0f;

        private float rotation_deg = 0f;

        /// <summary>
        /// Current column, 0 to 3, of the four-frame loop used by Draw; animTimer accumulates
        /// milliseconds toward the next frame.
        /// </summary>
        private int animFrameX = 0;
        private float animTimer = 0f;

        // =============================================================================================

        /// <summary>
        /// Creates and initializes anew SpecialPlayerBullet_CGirlBullet.
        /// </summary>
        public SpecialPlayerBullet_CGirlBullet()
        {
            weaponCode = 555;

            Width = 64;
            Height = 64;

            damage = 40;

            collidesWithTiles = false;
        }

        private float SPEED_MIN { get { return 8.0f; } }
        private float SPEED_MAX { get { return 30.0f; } }
        /// <summary>
        /// Maps speed onto 0..1 between the two limits: a speed of 8 gives 0, 19 gives 0.5 and 30
        /// gives 1.
        /// </summary>
        private float speedPercent { get { return (speed - SPEED_MIN) / (SPEED_MAX - SPEED_MIN); } }
        /// <summary>
        /// Restarts at minimum speed and converts the direction the same way Update converts the
        /// target direction, so the start heading and the requested headings share one scale.
        /// </summary>
        public void SetInitialRotation(Vector2 direction)
        {
            Rotation_Deg = vector2ToDegrees_Special(direction);
            speed = SPEED_MIN;
            Velocity = MIRIZOUtility.SafeNormalize(Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg)))) * (float)speed;
        }

        public override void Initialize()
        {
            target = null;

            speed = SPEED_MIN;
            Rotation_Deg = 0;
            totalRotationDeg = 0;

            base.Initialize();
        }

        /// <summary>
        /// Picks the last active, collidable enemy in enumeration order whose center is within the
        /// camera view width, not the nearest one. If none qualifies, the previous target is kept.
        /// Initialize clears target, so the bullet only homes if this is called after Initialize.
        /// </summary>
        public void FindTarget()
        {
            float cameraViewDimensions = Game1.Camera.ViewArea.Width; //Maximum target acquisition distance is camera width

            foreach (Enemy nme in MIRIZOEntityEngine.FindAllActive<Enemy>()) //Look for an enemy
            {
                if (nme.IgnoreAllCollisions) continue; //If this enemy isn't targetable, continue

                if ((nme.Center - Center).Length() < cameraViewDimensions)
                {
                    target = nme;
                }
            }
        }

        private float TURN_SPEED_MIN { get { return 0.005f; } }
        private float TURN_SPEED_MAX { get { return 10.0f; } }
        /// <summary>
        /// Degrees turned per update at time speed 1: 0.005 at launch speed, rising linearly to 10
        /// at top speed, so the bullet barely steers until it has sped up.
        /// </summary>
        private float turnSpeed { get { return MathHelper.Lerp(TURN_SPEED_MIN, TURN_SPEED_MAX, speedPercent); } } //How quickly does this bullet turn to face its target?
        private int MAX_ROTATION_DEG { get { return 360 * 2; } } //How many degres can this bullet spin around TOTAL while following its target?
        private float vector2ToDegrees_Special(Vector2 input)
        {
            // Adds 180 to the angle in degrees and takes the absolute value.
            return Math.Abs(MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(input)) + 180);
            
        }
        public float Rotation_Deg //This bullet uses rotation in deg.
        {
            get { return rotation_deg; }
            set
            {
                rotation_deg = value;

                // Only one 360 correction is applied, so a single change larger than a full turn
                // is not fully wrapped.
                if (rotation_deg < 0) rotation_deg += 360;
                if (rotation_deg > 360) rotation_deg -= 360;
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Adds 3.5% of the current speed per update, scaled by time speed: 8 becomes 8.28 at
            // time speed 1, and reaching the 30 cap takes about 39 such updates.
            speed = MathHelper.Clamp(speed + ((float)speed * 1.035f - (float)speed) * (float)MIRIZOTimeEngine.TimeSpeed, SPEED_MIN, SPEED_MAX);

            if (target != null && (target.Alive && totalRotationDeg < MAX_ROTATION_DEG))
            {
                float curRotation = Rotation_Deg;

                float requestedRotation = vector2ToDegrees_Special(Center - target.Center);

                float diff = Math.Abs(curRotation - requestedRotation);
                float deltaRotation = 0;

                deltaRotation = turnSpeed * (float)MIRIZOTimeEngine.TimeSpeed;
                // Turns the shorter way round. With current 10 and requested 350, the difference
                // is 340 and current is below requested, so the step is negative and crosses 0.
                // With current 90 and requested 45, the difference is 45 and current is above
                // requested, so the step is also negative. A difference of exactly 180 turns the
                // positive way.
                if ((diff > 180 && curRotation < requestedRotation) || (diff < 180 && curRotation > requestedRotation)) deltaRotation *= -1;

                Rotation_Deg += deltaRotation;

                // Very small steps do not count toward the 720 degree budget.
                if (Math.Abs(deltaRotation) > 0.05f)
                {
                    totalRotationDeg += Math.Abs(deltaRotation);
                }
            }
            else //Lost the target
            {
                // Once the target is cleared here, Update never reacquires one, so the bullet
                // keeps its last heading.
                target = null;
            }

            // (0, -1) rotated by the heading, so heading 0 moves toward negative Y; normalising
            // and then scaling keeps the length equal to speed.
            Velocity = MIRIZOUtility.SafeNormalize(Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg)))) * speed;

            base.Update(elapsedTimeMilliseconds);

            //Animate
            animTimer += elapsedTimeMilliseconds;
            // Integer division gives 41 ms per frame; resetting the timer to 0 discards any
            // overshoot.
            if (animTimer >= 1000/24)
            {
                animFrameX += 1;

                if (animFrameX > 3)
                {
                    animFrameX = 0;
                }

                animTimer = 0;
            }
        }

        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            // The Alive check keeps an already dead bullet from dying a second time.
            if (other is BlockingVolume && ((BlockingVolume)other).BlocksBullets && Alive)
            {
                die(true); //Die with invincibility anim
                return;
            }

            if (other is Enemy) // Hit an enemy
            {
                ((Enemy)other).TakeDamage(Damage, weaponCode, velocity, null);
                // The target's invincibility flag is passed on to die, as in the blocking-volume
                // case; unlike the dodge and stab attacks, this bullet passes null rather than
                // Owner to TakeDamage.
                if (Alive) die(((Enemy)other).Invincible);
            }
            else if (other is EnemyHitbox)
            {
                ((EnemyHitbox)other).TakeDamage(Damage, weaponCode, velocity, null);
                if (Alive) die(((EnemyHitbox)other).Invincible);
            }
            else if (other is WorldEntity) // Hit other object
            {
                ((WorldEntity)other).WasHit(Damage, weaponCode, velocity);
                if (Alive) die(((WorldEntity)other).IsInvincible);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Rotated to the actual velocity direction. Frames sit 22 pixels apart starting at x
            // 682 and are drawn at 4x scale around (11, 11).
            spriteBatch.Draw(OwnerSpriteSheet, Center, new Rectangle(682 + animFrameX * 22, 198, 22, 66), Color.White, MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(11, 11), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
    }
}
