/*
 * Describes one vertical endless-mode chunk. It loads a fixed level layout, registers five camera
 * zones tied to ChunkID, ChunkID + 1 or ChunkID + 2, and places eleven enemies (four ground, seven
 * air) at fixed positions. The overrides only fill base-class data, so the chunk keeps no state of
 * its own.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [System.Serializable]
    public class EC_Virtual_Vertical3 : EChunk_Vertical
    {

        /// <summary>
        /// Empty: the layout, zones and enemies all come from the three overrides below.
        /// </summary>
        public EC_Virtual_Vertical3()
        {

        }

        public override void InitializeGrids()
        {
            // The level file is read before the base grid setup runs.
            LoadLevel("Endless/Virtual/vertical/vertical_3");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // Rectangle takes x, y, width and height, so this zone spans columns 0 to 15 and rows
            // 4 to 20. That area holds the ground enemy spawned at (7, 19).
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 4, 16, 17), ChunkID + 1, null, 24, 13, 13, null, 3, -1, true, -1, -1, -1, -1, 11, 22));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(40, 28, 18, 25), ChunkID + 2, null, null, 38, 38, null, null, -1, false, -1, -1, -1, -1, 46, 46));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(54, 33, 16, 22), ChunkID + 2, null, null, 46, 46, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(14, 37, 28, 10), ChunkID + 2, null, null, 38, 38, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            // This zone spans x 10 to 45 and y 4 to 47. It encloses the zone at (14, 37, 28, 10)
            // but not those starting at x 0, 40 or 54, and it alone is tied to ChunkID itself.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(10, 4, 36, 44), ChunkID, null, null, 13, 38, 0, 3, 0.475f, true, 25, 0.6f, -1, -1, -1, -1));
        }

        public override void PopulateEntities()
        {
            SpawnGenericEnemy_Ground(new Vector2(7, 19), false, null, true, true);
            SpawnGenericEnemy_Air(new Vector2(37, 15), false, false, true);
            SpawnGenericEnemy_Air(new Vector2(40, 18), false, false, true);
            SpawnGenericEnemy_Air(new Vector2(39, 21), false, false, true);
            SpawnGenericEnemy_Ground(new Vector2(16, 36), true, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(18, 44), true, null, false, true);
            SpawnGenericEnemy_Air(new Vector2(44, 39), false, false, true);
            SpawnGenericEnemy_Air(new Vector2(47, 38), false, false, true);
            SpawnGenericEnemy_Ground(new Vector2(51, 47), false, null, true, true);
            SpawnGenericEnemy_Air(new Vector2(60, 42), false, false, true);
            SpawnGenericEnemy_Air(new Vector2(63, 43), false, false, true);
        }

    }
}
