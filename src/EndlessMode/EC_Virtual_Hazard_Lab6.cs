/*
 * Builds another endless-mode lab hazard chunk. It loads its level layout before running the base
 * grid setup, then registers three camera zones. It also places one tall blocking volume, a
 * laser-bot patrol that scales with difficulty, and a mix of ground and air enemies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using System;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Lab6 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Lab6() : base() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/lab/hazard_lab_6");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 18, 15), ChunkID + 1, null, null, 9, 52, null, 3, -1, true, -1, -1, -1, -1));

            // Only in this chunk do zones pass values where the others pass null: 24 here, and 18
            // and 27 in the ChunkID zone below.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(15, 46, 37, 15), ChunkID + 2, 24, null, null, 52, null, 3, -1, true, -1, -1, -1, -1));

            cameraZoneList.Add(new CameraZone(this, new Rectangle(11, 3, 36, 60), ChunkID, 18, 27, 9, 52, null, 3, 0.475f, true, 30, 0.6f, -1, -1, -1, -1));
        }

        public override void PopulateEntities()
        {
            // The volume is two tiles wide and 26 tiles plus 6 high, set in the same
            // TileSize-scaled units as its position.
            var bv = (BlockingVolume)MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(41f, 30f) * Game1.TileSize), Vector2.Zero);
            bv.Width = 2 * Game1.TileSize;
            bv.Height = 26 * Game1.TileSize + 6;
            bv.BlocksBullets = false;

            // Both patrol points share x 43.5, making a vertical path from y 16.5 to 43.5. The
            // next value is 9 plus twice the integer difficulty, so a difficulty cast to 0 gives 9
            // and one cast to 2 gives 13.
            Spawn_LabLaserBotPatrol(new Vector2(43.5f, 16.5f), -90, new Vector2(43.5f, 43.5f), 9 + ((int)MIRIZODifficultyEngine.CurrentDifficulty * 2), false, true);

            SpawnGenericEnemy_Ground(new Vector2(3, 16), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(14, 27), true, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(12, 41), true, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(18, 50), true, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(47, 59), false, null, true, false);

            SpawnGenericEnemy_Air(new Vector2(35, 23), false, false, true);
            SpawnGenericEnemy_Air(new Vector2(35, 33), false, false, true);
            SpawnGenericEnemy_Air(new Vector2(44, 50), false, true, true);
        }
    }
}
