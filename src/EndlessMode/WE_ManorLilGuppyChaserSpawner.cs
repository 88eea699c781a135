/*
 * Invisible area that periodically spawns Lil Guppy chasers at random points inside itself,
 * launched in one of four directions. SetParameters sets the direction in quarter turns and
 * enforces a minimum size of four tiles. Update spawns only near the camera and while the live
 * guppy count is under the difficulty limit.
 */
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    public class WE_ManorLilGuppyChaserSpawner : WorldEntity
    {
        #region /***** Variable Declarations *****/
        private int[] _guppiesSpawnEvery = { 900, 800, 800, 650 };
        /// <summary>
        /// With -1, the count check in spawnGuppy always blocks, so those levels spawn none; with
        /// 4, a spawn is allowed at four live guppies, giving at most five.
        /// </summary>
        private int[] _maxLilGuppies = { -1, -1, 4, 5 };

        private float guppySpawnTimer;
        private int rotation;
        private float rotationRad
        {
            get { return MathHelper.ToRadians(90) * rotation; }
        }

        #endregion

        #region /***** Construction *****/
        public WE_ManorLilGuppyChaserSpawner()
            : base()
        {
            base.Width = Game1.TileSize * 2;
            base.Height = Game1.TileSize * 2;

            base.alwaysUpdate = false;
            base.ignoreAllCollisions = true;
        }
        #endregion

        #region /***** Logic *****/
        public override void Initialize()
        {
            base.Width = Game1.TileSize * 2;
            base.Height = Game1.TileSize * 2;

            guppySpawnTimer = 0;
            rotation = 0;
            base.Initialize();
        }
        public void SetParameters(int direction, int widthInTiles, int heightInTiles)
        {
            // Direction is stored in quarter turns: 0 to 3 maps to 0 to 270 degrees.
            this.rotation = (int)MathHelper.Clamp(direction,0,3);
            // Four tiles is the smallest size that leaves room for the 1.25-tile margin on both
            // sides when picking spawn points.
            if (widthInTiles < 4) { widthInTiles = 4; }
            if (heightInTiles < 4) { heightInTiles = 4; }
            base.Width =widthInTiles * Game1.TileSize;
            base.Height = heightInTiles * Game1.TileSize;
        }
        #endregion

        #region /***** Update and Kill*****/
        public void KillMe() { alive = false; }
        public override void Update(float elapsedTimeMilliseconds)
        {
            guppySpawnTimer += elapsedTimeMilliseconds;
            if (guppySpawnTimer >= MIRIZODifficultyEngine.GetValue(_guppiesSpawnEvery))
            {
                if ((Center - Game1.Camera.Center).Length() < Game1.Camera.ViewArea.Width * 2)
                {
                    spawnGuppy();
                }
                // The timer restarts whether or not a guppy spawned, and the negative start delays
                // the next attempt by 0 to 199 ms.
                guppySpawnTimer = -Game1.RandomNumber.Next(0,200); //to get random change to when spawning begins again
            }

            base.Update(elapsedTimeMilliseconds);
        }
        #endregion

        #region /***** Spawning *****/
        private void spawnGuppy()
        {
            if (MIRIZOEntityEngine.FindAllActive<E_ManorLilGuppyChaser>().Count > MIRIZODifficultyEngine.GetValue(_maxLilGuppies)) { return; } //cant spawn Guppy

            if (this.Width < Game1.TileSize * 4) { this.Width = Game1.TileSize * 4; }
            if (this.Height < Game1.TileSize * 4) { this.Height = Game1.TileSize * 4; }

            Vector2 location = Center;
            // Keeps the 1.25-tile inset from every edge so a new guppy starts fully inside the
            // area.
            location.X = Game1.RandomNumber.Next((int)MinX + (int)Game1.TileSize * 5 / 4, (int)MaxX - (int)Game1.TileSize * 5 / 4 );
            location.Y = Game1.RandomNumber.Next((int)MinY + (int)Game1.TileSize * 5 / 4, (int)MaxY - (int)Game1.TileSize * 5 / 4);
  
            // A random launch vector scaled by a quarter tile and rotated by the spawner's
            // direction.
            Vector2 spawnNewGuppyVelocity = Vector2.Transform(MIRIZOUtility.GetRandomVector2(-20, 21) * Game1.TileSize / 4 , Matrix.CreateRotationZ(rotationRad));
            
            ReflectType newGuppyReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
            // By default a guppy matches the player's reflect type; a difficulty-based chance
            // makes it the opposite type instead.
            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
            { newGuppyReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer); }

            E_ManorLilGuppyChaser newLilGuppy = MIRIZOEntityEngine.MakeGenericEntity<E_ManorLilGuppyChaser>(location,spawnNewGuppyVelocity);
            // Colour and player target are applied after creation.
            newLilGuppy.SetParameters(newGuppyReflectType);
        }
        #endregion
    }
}
