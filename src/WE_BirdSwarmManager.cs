/*
 * Spawns the bird enemies across a room at a rate set by difficulty and by a 0..1 SwarmDensity.
 * The difficulty's swarm style picks one of the first three bird behaviours. In the homing style,
 * single birds appear on an ellipse around the camera view at random intervals. Otherwise, columns
 * of birds enter from left of the room, alternating between two staggered layouts. UpdateSwarm is
 * called from outside and runs at most once between calls to Update, which clears its flag, and
 * spawnBird caps active birds at 50.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class WE_BirdSwarmManager : WorldEntity
    {
        #region Fields

        /// <summary>
        /// Arrays are indexed by difficulty through MIRIZODifficultyEngine.GetValue.
        /// </summary>
        int[] _straight_densityMin = new int[] { 2, 3, 2, 2 };
        int[] _straight_densityMax = new int[] { 3, 4, 4, 4 };

        int[] _straight_spawnCooldownMin = new int[] { 1500, 1250, 1300, 1150 };
        int[] _straight_spawnCooldownMax = new int[] { 2500, 2500, 2450, 2250 };
        
        int[] _homing_spawnCooldownMin = new int[] { 210, 190, 175, 125 };
        int[] _homing_spawnCooldownMax = new int[] { 500, 425, 320, 225 };

        /// <summary>
        /// Range of spawn angles for homing birds in spawnBird, in the birds' degree convention;
        /// Random.Next excludes the upper bound.
        /// </summary>
        int[] _homing_spawnDegreesMin = new int[] { -140, -140, -135, -125 };
        int[] _homing_spawnDegreesMax = new int[] { 70, 70, 72, 78 };

        /// <summary>
        /// The room defaults to 0..9999 until SetBossRoomDimensions is called.
        /// </summary>
        int bossRoom_MaxX = 9999;
        int bossRoom_MaxY = 9999;
        int bossRoom_MinX;
        int bossRoom_MinY;

        /// <summary>
        /// Milliseconds since the last spawn; the homing style resets it to a random negative value
        /// to vary the intervals.
        /// </summary>
        float flockTimer;
        /// <summary>
        /// Alternates between 0 and -1 to stagger successive straight columns.
        /// </summary>
        int flockStraightCounter;

        float swarmDensity = 1f;

        /// <summary>
        /// Set by UpdateSwarm and cleared by Update, so spawning advances once per frame even if
        /// UpdateSwarm is called several times.
        /// </summary>
        bool updatedThisFrame;

        #endregion

        #region Constructors

        public WE_BirdSwarmManager()
        {
            Width = 128;
            Height = 128;

            blocksPlayer = false;
            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;

            alwaysUpdate = true;
        }
        #endregion

        #region Methods
        #region Logic

        public int BossRoom_MinX { get { return bossRoom_MinX; } }
        public int BossRoom_MaxX { get { return bossRoom_MaxX; } }
        public int BossRoom_MinY { get { return bossRoom_MinY; } }
        public int BossRoom_MaxY { get { return bossRoom_MaxY; } }
        public int BossRoom_CenterX { get { return (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f); } }
        public int BossRoom_CenterY { get { return (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f); } }
        public int BossRoom_Width { get { return BossRoom_MaxX - BossRoom_MinX; } }
        public int BossRoom_Height { get { return BossRoom_MaxY - BossRoom_MinY; } }
        public virtual void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            bossRoom_MinX = minX;
            bossRoom_MaxX = maxX;
            bossRoom_MinY = minY;
            bossRoom_MaxY = maxY;

            // Also moves the manager itself to the room's middle.
            center = new Vector2(BossRoom_CenterX, BossRoom_CenterY);
        }

        E_Sky_Bird_Swarm.BirdBehaviour swarmBehaviour
        {
            get
            {
                // Adding 0.5 before the truncating cast rounds the style value, which is then
                // clamped to 0..2, so only Straight, StraightThenHoming or Homing can result. For
                // example, 1.6 gives 2.1, clamped to 2, which is Homing.
                int i = (int)MathHelper.Clamp(MIRIZODifficultyEngine.GetValue(B_RedSprite._swarmStyle) + 0.5f, 0, 2);

                return (E_Sky_Bird_Swarm.BirdBehaviour)i;
            }
        }

        /// <summary>
        /// Straight columns spawn from 600 below the room top to 50 past its bottom.
        /// </summary>
        float FLOCK_BIRD_SPAWN_Y_MIN { get { return BossRoom_MinY + 600; } }
        float FLOCK_BIRD_SPAWN_Y_MAX { get { return BossRoom_MaxY + 50; } }

        int MAX_BIRDS { get { return 50; } }

        /// <summary>
        /// Band height divided by the unrounded column density: a room with MinY 0 and MaxY 1000
        /// gives a 450 pixel band, and a density of 3 spaces birds 150 apart.
        /// </summary>
        int FLOCK_STRAIGHT_SPACE_BETWEEN_BIRDS_Y {
            get {
                return (int)((FLOCK_BIRD_SPAWN_Y_MAX - FLOCK_BIRD_SPAWN_Y_MIN) /
                        MathHelper.Lerp(MIRIZODifficultyEngine.GetValue(_straight_densityMin), MIRIZODifficultyEngine.GetValue(_straight_densityMax), SwarmDensity));
            }
        }
        /// <summary>
        /// Truncated, so min 3 and max 4 at SwarmDensity 0.5 give 3 birds, while the spacing above
        /// still divides by 3.5.
        /// </summary>
        int FLOCK_STRAIGHT_DENSITY
        {
            get
            {
                return (int)(MathHelper.Lerp(MIRIZODifficultyEngine.GetValue(_straight_densityMin), MIRIZODifficultyEngine.GetValue(_straight_densityMax), SwarmDensity));
            }
        }
        /// <summary>
        /// Lerps from max to min, so a higher SwarmDensity shortens the wait between columns.
        /// </summary>
        int FLOCK_STRAIGHT_SPAWN_COOLDOWN
        {
            get
            {
                return (int)(MathHelper.Lerp(MIRIZODifficultyEngine.GetValue(_straight_spawnCooldownMax), MIRIZODifficultyEngine.GetValue(_straight_spawnCooldownMin), SwarmDensity));
            }
        }
        /// <summary>
        /// Works the same way as the straight cooldown: full density uses the shortest homing
        /// interval.
        /// </summary>
        int FLOCK_HOMING_SPAWN_FREQUENCY
        {
            get
            {
                return (int)(MathHelper.Lerp(MIRIZODifficultyEngine.GetValue(_homing_spawnCooldownMax), MIRIZODifficultyEngine.GetValue(_homing_spawnCooldownMin), SwarmDensity));
            }
        }

        public float SwarmDensity
        {
            get { return swarmDensity; }
            set { swarmDensity = MathHelper.Clamp(value, 0f, 1f); }
        }

        public override void Initialize()
        {
            SwarmDensity = 1f;

            flockStraightCounter = 0;
            // Starting above every cooldown in the tables makes the first UpdateSwarm call spawn
            // at once.
            flockTimer = 9999f;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            updatedThisFrame = false;
            base.Update(elapsedTimeMilliseconds);
        }

        public void UpdateSwarm(float elapsedTimeMilliseconds)
        {
            if (updatedThisFrame)
                return;

            #region Homing

            if (swarmBehaviour == E_Sky_Bird_Swarm.BirdBehaviour.Homing)
            {
                flockTimer += elapsedTimeMilliseconds;
                if (flockTimer >= FLOCK_HOMING_SPAWN_FREQUENCY)
                {
                    spawnBird(Vector2.Zero, Vector2.Zero);
                    // Restarts at -freq..-1, so the next bird comes after freq+1 to 2*freq ms;
                    // with a frequency of 500, that is 501 to 1000 ms.
                    flockTimer = Game1.RandomNumber.Next(-FLOCK_HOMING_SPAWN_FREQUENCY, 0);
                }
            }

            #endregion
            #region Non-Homing

            else
            {
                flockTimer += elapsedTimeMilliseconds;

                if (flockTimer > FLOCK_STRAIGHT_SPAWN_COOLDOWN)
                {
                    float offset_Y = 0f;
                    // The -1 pass shifts the column down half a spacing and starts one bird higher
                    // at index -1, so it fills the gaps left by the previous column.
                    if (flockStraightCounter < 0)
                        offset_Y = FLOCK_STRAIGHT_SPACE_BETWEEN_BIRDS_Y / 2;

                    Vector2 v = Vector2.Zero;
                    // Each bird starts 400 pixels left of the room and is jittered by a random
                    // vector times 64.
                    for (int i = flockStraightCounter; i < FLOCK_STRAIGHT_DENSITY; i++)
                    {
                        v.X = BossRoom_MinX - 400;
                        v.Y = FLOCK_BIRD_SPAWN_Y_MIN + (FLOCK_STRAIGHT_SPACE_BETWEEN_BIRDS_Y * i) + offset_Y;

                        spawnBird(v + (MIRIZOUtility.GetRandomVector2() * 64), Vector2.Zero);
                    }

                    // The counter goes 0, then -1, then back to 0, alternating the two layouts.
                    flockStraightCounter--;
                    if (flockStraightCounter < -1) flockStraightCounter = 0;

                    flockTimer = 0;
                }
            }
            #endregion

            updatedThisFrame = true;
        }

        /// <summary>
        /// Creates one bird unless the cap is reached, and gives it the current style.
        /// </summary>
        void spawnBird(Vector2 birdPosition, Vector2 birdVelocity)
        {
            // Counts every active swarm bird, including ones not spawned by this manager.
            if (MIRIZOEntityEngine.FindAllActive<E_Sky_Bird_Swarm>().Count >= MAX_BIRDS)
                return;

            E_Sky_Bird_Swarm e;

            if (swarmBehaviour == E_Sky_Bird_Swarm.BirdBehaviour.Homing)
            {
                int initDeg = Game1.RandomNumber.Next(
                    MIRIZODifficultyEngine.GetValue(_homing_spawnDegreesMin), MIRIZODifficultyEngine.GetValue(_homing_spawnDegreesMax));

                e = MIRIZOEntityEngine.MakeGenericEntity<E_Sky_Bird_Swarm>(Vector2.Zero, Vector2.Zero);
                // Placed on an ellipse around the view center: an up vector half the view width
                // long is rotated by initDeg, with its Y squashed to 75%. For example, initDeg 0
                // puts the bird 0.375 view widths above center.
                e.Teleport(new Vector2(
                    Game1.Camera.ViewArea.Center.X, Game1.Camera.ViewArea.Center.Y) +
                    (Vector2.Transform(
                        new Vector2(0, -Game1.Camera.ViewArea.Width * 0.5f),
                        Matrix.CreateRotationZ(MathHelper.ToRadians(initDeg))) * new Vector2(1, 0.75f)));
                // MaxY is extended by eight tiles so birds can dip below the room before the
                // bird's vertical check removes them.
                e.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY + (8 * Game1.TileSize));

                // The heading starts 90 degrees past the spawn angle, so the bird flies across the
                // view rather than straight out or in.
                e.Rotation_Deg = initDeg + 90;
            }
            else
            {
                e = MIRIZOEntityEngine.MakeGenericEntity<E_Sky_Bird_Swarm>(birdPosition, birdVelocity);
                e.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY + (8 * Game1.TileSize));
            }

            // Applied last, after position and bounds; for StraightThenHoming, this may still
            // downgrade the bird to Straight.
            e.SetBehaviour(swarmBehaviour);
        }

        #endregion
        #endregion
    }
}
