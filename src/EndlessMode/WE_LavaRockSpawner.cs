/*
 * A world entity that spawns E_LavaRock entities while its rectangle is within one view width and
 * height of the camera's view. A timer counts down only while in that range. When the timer
 * expires, it rolls a rock size, drops a rock at a random x along the top edge and draws a new
 * delay. SetParameters resizes the area around its current centre.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Drops lava rocks (E_LavaRock) at random points along its width while the camera is near.
    /// Nothing is drawn; the rocks fall from its top edge.
    /// </summary>
    public class WE_LavaRockSpawner : WorldEntity
    {
        /// <summary>
        /// The lower bound of the random delay between drops, in ms; the next line is the exclusive
        /// upper bound.
        /// </summary>
        int[] _spawnCooldownMin = new int[] { 900, 800, 700, 600 };
        int[] _spawnCooldownMax = new int[] { 1500, 1300, 1150, 1000 };
        /// <summary>
        /// The large roll comes first. The medium roll is tried only when the large roll fails, and
        /// size 0 is used when both fail.
        /// </summary>
        int[] _chanceOfLarge = new int[] { 10, 15, 20, 25 };
        int[] _chanceOfMedium = new int[] { 25, 30, 35, 35 };

        private float spawnTimer;

        public WE_LavaRockSpawner()
            : base()
        {
            Width = 64;
            Height = 64;

            this.blocksPlayer = false;
            this.alwaysUpdate = true;
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
            this.ignoreAllCollisions = true;
        }

        public override void Initialize()
        {
            // A random first delay of 0 to 599 ms staggers spawners that start at the same moment.
            spawnTimer = Game1.RandomNumber.Next(0, 600);
            base.Initialize();
        }

        /// <summary>
        /// The size of the area in tiles, centred on the spawner.
        /// </summary>
        public void SetParameters(int widthInTiles, int heightInTiles)
        {
            // The centre is saved before resizing and restored by Teleport, so the new area stays
            // centred on the same point.
            Vector2 center = Center;
            Width = widthInTiles * Game1.TileSize;
            Height = heightInTiles * Game1.TileSize;
            Teleport(center);
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Only drops while the area is within a view width of the camera.
            if (MaxX > Game1.Camera.ViewArea.Left - Game1.Camera.ViewArea.Width && MinX < Game1.Camera.ViewArea.Right + Game1.Camera.ViewArea.Width
                && MaxY > Game1.Camera.ViewArea.Top - Game1.Camera.ViewArea.Height && MinY < Game1.Camera.ViewArea.Bottom + Game1.Camera.ViewArea.Height)
            {
                // Out of range the timer pauses rather than resets, so a drop can come soon after
                // the camera returns.
                spawnTimer -= elapsedTimeMilliseconds;
                if (spawnTimer <= 0f)
                {
                    int rockSize = 0;
                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_chanceOfLarge)))
                        rockSize = 2;
                    else if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_chanceOfMedium)))
                        rockSize = 1;

                    // Rocks start 32 pixels inside each side edge, on the top edge, at rest. At
                    // the default 64-pixel width both bounds are the centre, so every rock drops
                    // there.
                    E_LavaRock rock = MIRIZOEntityEngine.MakeGenericEntity<E_LavaRock>(new Vector2(Game1.RandomNumber.Next((int)MinX + 32, (int)MaxX - 32), MinY), Vector2.Zero);
                    rock.SetParameters(rockSize);
                    spawnTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_spawnCooldownMin), MIRIZODifficultyEngine.GetValue(_spawnCooldownMax));
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Sets alive to false so the entity engine can drop it.
        /// </summary>
        public void KillMe()
        {
            this.alive = false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
        }
    }
}
