/*
 * Moves one horizontally tiled crowd layer up and down under simple gravity, bouncing when excited
 * and hopping now and then when idle. SetCrowdPlane must run first: it places the layer, sets its
 * tint, Depth and weight, and records the resting height maxY that Reset and Update clamp to.
 * Trigger starts an excited period, and Update turns the timers into upward velocity and
 * integrates it each call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class BE_6_CrowdFG : BackgroundEntity
    {
        enum CrowdPlane
        {
            Background,
            Midground,
            Foreground
        }

        CrowdPlane crowdPlane;
        float maxY;
        float excitedTimer;
        float idleTimer;
        float velocityY;
        float weight = 1.0f;

        public BE_6_CrowdFG() : base("Sprites/Backgrounds/6_arena/6_arena_fg_crowd", Vector2.Zero, 0f, 4f, BGTileSettings.Horizontal, Vector2.Zero)
        {
        }

        public void SetCrowdPlane(int crowdPlaneNum)
        {
            // Out-of-range numbers are clamped, so -1 acts as Background and 5 as Foreground.
            crowdPlaneNum = (int)MathHelper.Clamp((float)crowdPlaneNum, 0, 2);
            crowdPlane = (CrowdPlane)crowdPlaneNum;

            int xFinal = 12;
            float yOffsetFinal = 0.75f;

            switch (crowdPlane)
            {
                case CrowdPlane.Background:
                    // With xFinal 12 and yOffsetFinal 0.75, this plane rests at tile (44, 27.75).
                    CenterActual = new Vector2(32 + xFinal, 27 + yOffsetFinal) * Game1.TileSize;
                    Colour = new Color(255, 255, 255);
                    Depth = new Vector2(-0.3f, 0f);
                    // Weight is the per-call gravity step; heavier planes fall back faster.
                    weight = 0.75f;
                    break;
                case CrowdPlane.Midground:
                    CenterActual = new Vector2(20 + xFinal, 26.5f + yOffsetFinal) * Game1.TileSize;
                    Colour = new Color(192, 192, 192);
                    Depth = new Vector2(-0.55f, 0f);
                    weight = 1.0f;
                    break;
                case CrowdPlane.Foreground:
                    CenterActual = new Vector2(32 + xFinal, 26.3f + yOffsetFinal) * Game1.TileSize;
                    Colour = new Color(128, 128, 128);
                    Depth = new Vector2(-0.9f, 0f);
                    weight = 1.25f;
                    break;
            }

            // The starting height is the lowest point the layer can reach.
            maxY = CenterActual.Y;
        }

        int IDLE_RESTLESS_TIME_MIN { get { return 100; } }
        int IDLE_RESTLESS_TIME_MAX { get { return 500; } }

        /// <summary>
        /// Puts the layer back at rest and arms the idle timer at its maximum, so the first idle
        /// hop comes 500 ms later.
        /// </summary>
        public void Reset()
        {
            CenterActual = new Vector2(CenterActual.X, maxY);
            velocityY = 0;
            excitedTimer = 0;
            idleTimer = IDLE_RESTLESS_TIME_MAX;
        }

        public void Trigger( int excitedTime )
        {
            excitedTimer = excitedTime;
        }

        public override void Update( float elapsedTimeMilliseconds )
        {
            if (excitedTimer > 0f)
            {
                excitedTimer -= elapsedTimeMilliseconds;
                // A jump is only given while resting. Its strength scales with the remaining
                // excitement: e.g. 500 ms left gives a factor of 0.5, and below 100 ms the factor
                // stays at 0.1.
                if (CenterActual.Y >= maxY)
                {
                    velocityY = Game1.RandomNumber.Next(-12, -6) * MathHelper.Clamp(excitedTimer / 1000f, 0.1f, 1f);
                }
                // Idle hops are held off while excited and start 500 ms after the excitement runs
                // out.
                idleTimer = IDLE_RESTLESS_TIME_MAX;
            }
            // If idleTimer is still 0, as before any Reset or Trigger, no idle hops happen.
            if (idleTimer > 0)
            {
                idleTimer -= elapsedTimeMilliseconds;
                if (idleTimer <= 0)
                {
                    velocityY = -Game1.RandomNumber.Next(1, 4);
                    idleTimer = Game1.RandomNumber.Next(IDLE_RESTLESS_TIME_MIN, IDLE_RESTLESS_TIME_MAX);
                }
            }
            // Gravity is added before moving, and both steps scale by TimeSpeed.
            velocityY += weight * MIRIZOTimeEngine.TimeSpeed;
            float yFinal = CenterActual.Y + (velocityY * MIRIZOTimeEngine.TimeSpeed);
            // Landing snaps the layer to maxY and stops it, so it never sinks below rest.
            if (yFinal > maxY)
            {
                yFinal = maxY;
                velocityY = 0;
            }
            CenterActual = new Vector2(CenterActual.X, yFinal);

            base.Update( elapsedTimeMilliseconds );
        }
    }
}
