/*
 * Sets up one security hazard chunk for endless mode. Its level layout is loaded before the shared
 * base grid setup runs. Three camera zones are added: two small ones near the right edge, then one
 * spanning the full width. Entity setup places one laser trap with two air and three ground
 * enemies.
 */
#region
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Security3 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Security3()
        {
            //Constructor
        }

        public override void InitializeGrids()
        {
            // Load base level data
            LoadLevel("Endless/Virtual/hazard/security/hazard_security_3");
            
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // Left area - wide
            cameraZoneList.Add(new CameraZone(this, new Rectangle(45, 3, 12, 14), ChunkID, null, null, 14f, 16f, null,
                null, clampMinY_rightSide_inTiles: 9f, clampMaxY_rightSide_inTiles: 9f));

            // Right area - tight
            cameraZoneList.Add(new CameraZone(this, new Rectangle(54, 7, 6, 10), ChunkID, null, null, 9f, 9f, null, null));

            // This zone covers x 0 to 59 and y 5 to 26, so it overlaps both smaller zones added
            // before it.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 5, 60, 22), ChunkID, null, null, 14f, 16f, null,
                null, 0.475f));
        }

        public override void PopulateEntities()
        {
            // Spawn laser trap behind player horizontally
            Spawn_SecurityLaserTrap(
                new Vector2(42.5f, 22),
                270, 305,
                true, false);

            // Spawn some basic enemies
            SpawnGenericEnemy_Air(new Vector2(9, 13));
            // This enemy at (54, 10) falls inside the tight right-area zone, which spans x 54 to
            // 59 and y 7 to 16.
            SpawnGenericEnemy_Air(new Vector2(54, 10));

            SpawnGenericEnemy_Ground(new Vector2(27, 11), false, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(32, 22));
            SpawnGenericEnemy_Ground(new Vector2(43, 14));
        }
    }
}
