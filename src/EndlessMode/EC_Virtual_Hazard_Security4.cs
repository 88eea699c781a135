/*
 * Sets up one security hazard chunk for endless mode. Its level layout is loaded before the shared
 * base grid setup runs. Three camera zones are added: a top-right one, a large middle one and a
 * bottom-left one. Entity setup places four laser traps, four ground enemies and three air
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
    public class EC_Virtual_Hazard_Security4 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Security4()
        {
            //Constructor
        }

        public override void InitializeGrids()
        {
            // Load base level data
            LoadLevel("Endless/Virtual/hazard/security/hazard_security_4");
            
            base.InitializeGrids();
        }

        /// <summary>
        /// The bottom-left zone passes four -1 values and then 14 and 45, the same pair the middle
        /// zone passes as its sixth and seventh arguments.
        /// </summary>
        public override void PopulateCameraZones()
        {
            // Top right - wide zoom, wall follow
            cameraZoneList.Add(new CameraZone(this, new Rectangle(50, 4, 14, 16), ChunkID + 2, null, null,
                14f, 21f, null, -4, -1f, true,
                clampMinY_rightSide_inTiles: 14f, clampMaxY_rightSide_inTiles: 14f));

            // Middle area - wide zoom, middle follow
            cameraZoneList.Add(new CameraZone(this, new Rectangle(11, 3, 42, 51), ChunkID, null, null, 14, 45, null,
                -4, 0.475f, true, 31f, 0.35f));

            // Bottom left - wide zoom, wall follow
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 35, 17, 15), ChunkID + 1, null, null, 14, 40, null,
                -4, -1, true, -1f, -1f, -1f, -1f, 14f, 45f));
        }

        public override void PopulateEntities()
        {
            // Spawn a few laser traps
            Spawn_SecurityLaserTrap(
                new Vector2(18f, 18.5f),
                180, 180,
                true, false);

            // This trap and the next are 1.5 units apart on each axis, at (44, 53.5) and (45.5,
            // 52), near the lower edge of the middle zone, whose rectangle ends at y 54.
            Spawn_SecurityLaserTrap(
                new Vector2(44f, 53.5f),
                0, 0,
                true, false);

            Spawn_SecurityLaserTrap(
                new Vector2(45.5f, 52f),
                -90, -90,
                true, false);

            Spawn_SecurityLaserTrap(
                new Vector2(16.5f, 29),
                72, 120,
                true, false);

            // Spawn some basic enemies
            SpawnGenericEnemy_Ground(new Vector2(6, 48));
            SpawnGenericEnemy_Ground(new Vector2(29, 40));
            SpawnGenericEnemy_Ground(new Vector2(32, 26), true, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(59, 18));

            SpawnGenericEnemy_Air(new Vector2(29, 11), true, false, true);
            SpawnGenericEnemy_Air(new Vector2(39, 31), false, false, true);
            SpawnGenericEnemy_Air(new Vector2(41, 35), false, false, true);
        }
    }
}
