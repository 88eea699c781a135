/*
 * A rolling barrel enemy for endless mode that spins toward its direction of travel, bounces when
 * it lands hard and breaks against walls. Update records the ground state and runs timers that the
 * tile collision handlers read. noBounceTimer gives a short grace after slopes, during which the
 * barrel neither bounces nor breaks on side tiles. Each break goes through die, which plays the
 * sound, spawns debris and reports only player kills to the environment.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    public class E_ManorBarrel : EndlessEnemy
    {
        float rotationDeg = 0;
        float noBounceTimer = 0;
        float onWallTimer = 0;
        bool previousOnGround = true;

        public E_ManorBarrel()
        {
            Width = 96;
            Height = 120;
            weight = 3;
            maxHealth = MIRIZODifficultyEngine.GetValue(E_ManorBarrelKitty._barrelHealth);
            damage = 10;
            alwaysUpdate = true;
            collidesWithPassThruTiles = true;
            collidesWithTiles = true;
        }

        public override int GetDrawOrder()
        {
            return 600;
        }

        public override void Initialize()
        {
            rotationDeg = 0;
            previousOnGround = true;
            noBounceTimer = 0;
            onWallTimer = 0;
            // Read again here as well as in the constructor, so each Initialize picks up the
            // current difficulty level.
            maxHealth = MIRIZODifficultyEngine.GetValue(E_ManorBarrelKitty._barrelHealth);
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Captured before base.Update, so it holds the ground state from before this frame.
            // The floor handler uses it to play the landing sound only when the barrel was
            // airborne.
            previousOnGround = OnGround;

            base.Update(elapsedTimeMilliseconds);
            // Despawns 640 px past the horizontal view edge it is rolling toward, or 1024 px above
            // or below the view.
            if (Velocity.X > 0 && Center.X > Game1.Camera.ViewArea.Right + 640
                || Velocity.X < 0 && Center.X < Game1.Camera.ViewArea.Left - 640
                || Center.Y < Game1.Camera.ViewArea.Top - 1024
                || Center.Y > Game1.Camera.ViewArea.Bottom + 1024)
            {
                alive = false;
            }

            if (OnSlope)
            {
                // Each frame on a slope restarts a 125 ms grace period, so for a moment after
                // leaving the slope the barrel neither bounces nor breaks.
                noBounceTimer = 125;
            }
            if (noBounceTimer > 0)
            {
                noBounceTimer -= elapsedTimeMilliseconds;
            }

            if (OnWall)
            {
                onWallTimer += elapsedTimeMilliseconds;

                // Breaks after 64 ms of continuous wall contact; leaving the wall resets the
                // count.
                if (onWallTimer >= 64)
                {
                    die(false);
                }
            }
            else { onWallTimer = 0; }


            // Spins 8 degrees per update, scaled by TimeSpeed; zero horizontal velocity spins the
            // same way as leftward.
            if (Velocity.X > 0)
            {
                rotationDeg += 8 * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                rotationDeg -= 8 * MIRIZOTimeEngine.TimeSpeed;
            }
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            // Captured before the base handler runs and truncated, e.g. 10.9 becomes 10.
            int previousSpeedY = (int)Velocity.Y;

            base.onTileCollision_Floor(adjVector, tileNumber);

            // Bounces back at 70% of the landing speed, e.g. 10 gives -7. Speeds of 8 or less,
            // slopes and the grace period each suppress the bounce.
            if (previousSpeedY > 8 && !OnSlope && noBounceTimer <= 0)
            {
                velocity.Y = -(previousSpeedY * .7f);

            }
            if (!previousOnGround)
            {

                float volume = 0.9f;

                // Volume rises with impact speed: 5 gives 0.6, 7 gives 0.7, 10 gives 0.8, and 12
                // or more keeps 0.9. Landings at 4 or less are silent.
                if (previousSpeedY > 4)
                {
                    if (previousSpeedY < 6)
                    {
                        volume = .6f;
                    }
                    else if (previousSpeedY < 8)
                    {
                        volume = .7f;
                    }
                    else if (previousSpeedY < 12)
                    {
                        volume = .8f;
                    }

                    MIRIZOAudioEngine.PlaySound("Barrel hit ground", Center, volume);
                }
            }
        }


        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            // Side contact with tile 1 breaks the barrel unless the slope grace is running; other
            // tiles get the normal side collision.
            if (tileNumber == 1 && noBounceTimer <= 0)
            {
                die(false);
            }
            else
            {
                base.onTileCollision_LeftSide(adjVector, tileNumber);
            }
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 1 && noBounceTimer <= 0)
            {
                die(false);
            }
            else
            {
                base.onTileCollision_RightSide(adjVector, tileNumber);
            }
        }

        protected override void die(bool killedByPlayer = true)
        {
            MIRIZOAudioEngine.PlaySound("Barrel break", Center);
            makeDeathParticles(Center);
            // Only player kills are reported, passing the Barrel type to the environment.
            if (killedByPlayer)
                MIRIZOEndlessModeEngine.CurrentEnvironment.Alert_KilledRespawningEnemy(EndlessEnvironment.EndlessRespawningEnemyType.Barrel);
            base.die(killedByPlayer);
        }


        void makeDeathParticles(Vector2 center)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero,
            -0.5f, new Rectangle(52, 0, 26, 26), null, new Color(83, 108, 132),
            160, 0, Game1.RandomNumber.Next(0, 360), Game1.RandomNumber.Next(-4, 5), 5, 1.01f, 13, 6, true, 0, -1, true, false);


            Vector2 velocity = Vector2.Zero;
            for (int i = 0; i < 4; i++)
            {
                // Each piece gets a random direction with X randomly mirrored. It starts 20 times
                // that vector from the centre, moves at 8 to 17 times it, and uses one of three 20
                // px frames at x 782, 802 or 822.
                velocity = MIRIZOUtility.GetRandomVector2(5, 30);
                if (MIRIZOUtility.GetRandomBool()) velocity.X *= -1;
                MIRIZOParticleEngine.GetInstance().MakeParticle(center + velocity * 20, velocity * (Game1.RandomNumber.Next(8, 18)),
                    2, new Rectangle(782 + ((Game1.RandomNumber.Next(0, 3) * 20)), 523, 20, 20), null, Color.White,
                    255, 0, Game1.RandomNumber.Next(0, 360), Game1.RandomNumber.Next(-12, 13), (Game1.RandomNumber.Next(40, 60) * 0.1f), 1f, 1, 0,
                    false, 0, Game1.RandomNumber.Next(400, 800), true, false);
            }


        }


        public override void Draw(SpriteBatch spriteBatch)
        {
            // The 42 px frame is rotated about its centre (21, 21), scaled 4x and offset by
            // FlinchVector.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                Center + FlinchVector, new Rectangle(718, 938, 42, 42), Color.White, MathHelper.ToRadians(rotationDeg), new Vector2(21, 21), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
    }
}
