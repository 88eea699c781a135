/*
 * Defines a small endless-mode hazard chunk that loads its layout, adds three camera zones and
 * spawns a kitty barrel with three air and three ground enemies. It has no UpdateActive override,
 * so no height line or teleport is handled here.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Manor8 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Manor8()
            : base()
        {

        }

        public override void InitializeGrids()
        {
            LoadLevel(@"Endless/Virtual/hazard/manor/hazard_manor_8");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // This zone overlaps both narrower zones added after it, at columns 14 to 19 and 40 to
            // 41.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(14, 0, 28, 30), ChunkID, null, null, 18f, 18f, null, null, -1f, false, -1f, -1f, -1f, -1f, 11f, 11f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 2, 20, 27), ChunkID, null, null, 18f, 18f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(40, 1, 8, 18), ChunkID, null, null, 11f, 11f));
        }

        public override void PopulateEntities()
        {
            Spawn_ManorKittyBarrel(new Vector2(11f, 11f), true, false, true);

            SpawnGenericEnemy_Air(new Vector2(8f, 18f), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(32f, 9f), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(36f, 7f), false, true, false);

            SpawnGenericEnemy_Ground(new Vector2(44f, 17f), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(22f, 20f), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(4f, 25f), false, null, true, false);
        }
    }
}
