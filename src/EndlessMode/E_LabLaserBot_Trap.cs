/*
 * Drives an invincible laser trap that owns one laser bullet entity. Initialize creates the bullet
 * and resets the angle and colour, and SetParameters then overrides them. Every Update runs the
 * timer that fires the bullet, refreshes the bullet's origin and direction from the current angle,
 * and steps the cover animation while the beam is firing. Burst timing comes from the difficulty
 * tables, and KillMe removes the bullet along with the bot.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Invincible. A fixed laser bot that fires its laser in timed bursts: it waits, warms up,
    /// fires, cools down and waits again. Built like E_LabLaserBot_Patrol, without the patrol.
    /// </summary>
    public class E_LabLaserBot_Trap : EndlessEnemy
    {
        /// <summary>
        /// These difficulty tables are read through MIRIZODifficultyEngine.GetValue. Later entries
        /// wait and warm up for less time and fire for longer.
        /// </summary>
        int[] _waitTime = new int[] { 1600, 1400, 1200, 1000 };
        int[] _warmupTime = new int[] { 900, 800, 700, 600 };
        int[] _fireTime = new int[] { 1400, 1600, 1800, 2000 };

        int animFrameX;
        float animTimer;
        float attackTimer;
        /// <summary>
        /// Angle in degrees, applied to the laser and to both sprites. At 180, the (0, -1) base
        /// direction becomes (0, 1).
        /// </summary>
        float rotationDeg = 180f;

        EnemyBullet_Laser laserBullet;
        ReflectType LaserColour;

        public E_LabLaserBot_Trap()
        {
            Width = 208;
            Height = 208;

            maxHealth = 9999;
            damage = 10;
            knockback = 10;

            invincible = true;
            alwaysUpdate = true;
            collidesWithTiles = false;
        }

        public override void Initialize()
        {
            // Angle and colour are reset here, so SetParameters has to follow Initialize or its
            // values are overwritten.
            rotationDeg = 180f;
            attackTimer = 0f;
            LaserColour = ReflectType.Purple;

            this.ReflectType = ReflectType.Unreflectable;

            // The bullet is created far away at (-9999, -9999). Update sets its LaserOrigin onto
            // the bot every frame.
            laserBullet = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(new Vector2(-9999));
            base.Initialize();
        }

        /// <summary>
        /// MUST BE CALLED IMMEDIATELY AFTER INITIALIZE
        /// </summary>
        public void SetParameters(int rotationDeg, ReflectType laserColour)
        {
            this.rotationDeg = rotationDeg;
            this.LaserColour = laserColour;
        }

        /// <summary>
        /// True while the beam is out and hurting.
        /// </summary>
        public bool IsFiring
        {
            get
            {
                return laserBullet.State == EnemyBullet_Laser.LaserState.Firing;
            }
        }

        int TextureOffsetY
        {
            get
            {
                // Every colour other than Yellow uses the first sprite row.
                if (this.LaserColour == ReflectType.Yellow)
                    return 1;
                return 0;
            }
        }

        Vector2 laserOrigin
        {
            get
            {
                // The (0, -112) offset is 28 sprite pixels at the 4x draw scale, rotated by the
                // angle around Center. At 180 degrees the origin lands 112 below Center; at 90
                // degrees it lands 112 to the right.
                return Center + Vector2.Transform(new Vector2(0f, -28 * 4), Matrix.CreateRotationZ(MathHelper.ToRadians(rotationDeg)));
            }
        }

        Vector2 laserDirection
        {
            get
            {
                return Vector2.Transform(new Vector2(0f, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(rotationDeg)));
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Far from the camera the laser is stopped and the cycle starts over.
            if ((Game1.Camera.Center - Center).Length() > Game1.Camera.ViewArea.Width * 2)
            {
                // Beyond twice the view width from the camera (for example 3840 for a 1920-wide
                // view), the beam is stopped and the timer zeroed, so a bot coming back in range
                // starts its wait from zero.
                laserBullet.ForceStopImmediate();
                attackTimer = 0f;
            }
            else if (this.laserBullet.State == EnemyBullet_Laser.LaserState.Inactive)
            {
                // The timer only runs while the laser is Inactive, so each wait is measured from
                // the end of the previous burst. With the 1600 entry and 16 ms frames, the next
                // burst starts after 100 frames.
                attackTimer += elapsedTimeMilliseconds;
                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_waitTime))
                {
                    // Fire gets the warmup and firing durations from the difficulty tables, and
                    // the timer is zeroed for the next wait.
                    this.laserBullet.Fire(laserOrigin, laserDirection, LaserColour, MIRIZODifficultyEngine.GetValue(_warmupTime), MIRIZODifficultyEngine.GetValue(_fireTime), 250);
                    attackTimer = 0f;
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // The cover only animates while the beam is out.
            if (IsFiring)
            {
                animTimer += elapsedTimeMilliseconds;
                // The cover advances one frame per 41 ms of firing. The timer keeps its leftover
                // value while the beam is idle.
                if (animTimer >= 41f)
                {
                    animFrameX++;
                    animTimer = 0f;
                }
            }
            // Wraps the cover to frames 0 to 2: after frame 2 the increment gives 3, which resets
            // to 0.
            if (animFrameX < 0 || animFrameX > 2)
                animFrameX = 0;

            // Set after base.Update on every frame, so the beam follows the bot's Center and any
            // angle given by SetParameters.
            this.laserBullet.LaserOrigin = laserOrigin;
            this.laserBullet.LaserDirection = laserDirection;
        }

        public override void KillMe()
        {
            // The bullet is a separate entity, so it is killed here before the bot itself.
            this.laserBullet.KillMe();
            base.KillMe();
        }

        Vector2 bodyDrawPos
        {
            get
            {
                // The body sits -52 (13 × 4) along the rotated axis and the cover +60 (15 × 4) on
                // the opposite side, so the two parts stay aligned at any angle.
                return Center + Vector2.Transform(new Vector2(0f, -13 * 4), Matrix.CreateRotationZ(MathHelper.ToRadians(rotationDeg)));
            }
        }

        Vector2 coverDrawPos
        {
            get
            {
                return Center + Vector2.Transform(new Vector2(0f, 15 * 4), Matrix.CreateRotationZ(MathHelper.ToRadians(rotationDeg)));
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The body rect is 66 by 42 and the cover rect is 66 by 38, each drawn about its
            // centre ((33, 21) and (33, 19)) at scale 4. A yellow laser shifts both down by one
            // rect height. The cover frame shifts X by 66, so frame 2 reads from X 958.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, bodyDrawPos, new Rectangle(760, 940 + (TextureOffsetY * 42), 66, 42), Color.White, MathHelper.ToRadians(rotationDeg), new Vector2(33, 21), 4f, SpriteEffects.None, 0f);

            spriteBatch.Draw(MIRIZOResource.TextureEnemy, coverDrawPos, new Rectangle(826 + (animFrameX * 66), 948 + (TextureOffsetY * 38), 66, 38), Color.White, MathHelper.ToRadians(rotationDeg), new Vector2(33, 19), 4f, SpriteEffects.None, 0f);

            base.Draw(spriteBatch);
        }
    }
}
