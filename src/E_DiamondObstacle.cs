/*
 * Spawns and drives a diamond obstacle enemy that deals no contact damage to tiles or entities and
 * shatters into particles when it dies. Its animation frame, animation timer and rotation are
 * static, so every diamond on screen shows the same frame. The static Animate method must be
 * called once per frame from outside for the frames to advance. Calling Initialize on any new
 * diamond resets that shared frame to 3 and the timer to a 600 ms hold, so spawning one diamond
 * resynchronises all of them. SetParameters chooses purple or yellow after Initialize has set
 * purple as the default.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Linq;

namespace Bleed_II
{
    public class E_DiamondObstacle : Enemy
    {
        public E_DiamondObstacle()
            : base()
        {
            Width = 80;
            Height = 96;
            maxHealth = 8;
            collidesWithEntities = false;
            collidesWithTiles = false;

            pointWorth = PointWorth_EnemyMinor;
        }

        /// <summary>
        /// Shared by every instance, so a value written through one diamond applies to all of them.
        /// </summary>
        static float rotationDeg;
        static float RotationDeg
        {
            get
            {
                return rotationDeg;
            }
            set
            {
                rotationDeg = value;
                // The setter wraps only once in each direction, which keeps the value in 0 to 360
                // for any step smaller than a full turn. For example, -30 becomes 330 and 370
                // becomes 10.
                if (rotationDeg < 0)
                {
                    rotationDeg += 360f;
                }
                if (rotationDeg > 360)
                {
                    rotationDeg -= 360;
                }
            }
        }

        static float animTimer = 0;
        static int animFrameX = 0;
        public static void Animate(float elapsedTimeMilliseconds)
        {
            animTimer += elapsedTimeMilliseconds;
            // 1000 / 16 is integer division, so a frame advances after 62 ms or more of
            // accumulated time.
            if (animTimer >= 1000 / 16)
            {
                ++animFrameX;
                if (animFrameX > 3)
                {
                    animFrameX = 0;
                }
                animTimer = 0;
                // Frame 3 is held longer by starting the timer at -600. The timer must then climb
                // 662 ms before the next step wraps the frame back to 0.
                if (animFrameX == 3)
                {
                    animTimer = -300 * 2;
                }
            }
        }

        ReflectType obstacleColour;

        public override void Initialize()
        {
            obstacleColour = ReflectType.Purple;
            // Starting on the held frame makes a freshly spawned diamond pause before it begins
            // cycling through frames 0 to 2.
            animFrameX = 3;
            animTimer = -300 * 2;
            RotationDeg = 0;
            base.Initialize();
        }

        /// <summary>
        /// Must be called after Initialize, because Initialize overwrites the colour with purple.
        /// </summary>
        public void SetParameters(ReflectType obstacleColour)
        {
            this.obstacleColour = obstacleColour;
        }

        int reflectColourOffset
        {
            get
            {
                // Selects the sprite row. Yellow uses row 1 (y = 400) and every other colour uses
                // row 0 (y = 360).
                if (obstacleColour == ReflectType.Yellow)
                {
                    return 1;
                }
                return 0;
            }
        }

        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer)
            {
                // Death bullets take the diamond's own colour and fire only on a player kill. The
                // sound and particles below play for every death.
                fireDeathBullets(DeathBulletStyle.Single, obstacleColour);
            }
            MIRIZOAudioEngine.PlaySound("Diamond Shatter", Center);

            //explosion particle
            int particleRectOffsetY = 1;
            // The explosion sprite row runs opposite to the body row. A yellow diamond uses y =
            // 284 and any other colour uses y = 324.
            if (obstacleColour == ReflectType.Yellow)
            {
                particleRectOffsetY = 0;
            }
            // Next(-12, 12) excludes its upper bound, so the burst is jittered by -12 to 11 pixels
            // on each axis.
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(Game1.RandomNumber.Next(-12, 12), Game1.RandomNumber.Next(-12, 12)), Vector2.Zero, 0, new Rectangle(0, 284 + particleRectOffsetY * 40, 40, 40), null, Color.White, 255, 0, MathHelper.PiOver2, 0, 4 * 1f, 1, 4 * 6, 5, true, 0, -1, true, false);


            //special fling particles
            particleRectOffsetY = 0;
            if (obstacleColour == ReflectType.Yellow)
            {
                particleRectOffsetY = 1;
            }
            Vector2 randomPosOffset = Vector2.Zero;
            // Three shards are thrown in random directions. Each one starts 24 px out along its
            // direction and moves at 2 to 7 times that unit vector.
            for (int a = 0; a < 3; ++a)
            {
                randomPosOffset = MIRIZOUtility.GetRandomVector2();
                // Yellow shards use the sprite column at x = 66, and other colours use x = 0.
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + randomPosOffset * 24, randomPosOffset * Game1.RandomNumber.Next(2, 8), 0f, new Rectangle(particleRectOffsetY * 66, 574, 22, 22), null, Color.White, 255, 0f, 0, 0, Game1.RandomNumber.Next(40, 50) * 0.1f, 1f, Game1.RandomNumber.Next(20, 25), 2, true, 0);
            }

            base.die(killedByPlayer);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The source frame is 40x40, stepping 40 px per animation frame from x = 800. The
            // origin (20, 20) is the frame centre and the scale is 4, so the diamond is drawn 160
            // px wide and rotates about its centre.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center + FlinchVector, new Rectangle(800 + 40 * animFrameX, 360 + reflectColourOffset * 40, 40, 40), Color.White, MathHelper.ToRadians(RotationDeg), new Vector2(20, 20f), 4, SpriteEffects.None, 0f);
            base.Draw(spriteBatch);
        }
    }
}
