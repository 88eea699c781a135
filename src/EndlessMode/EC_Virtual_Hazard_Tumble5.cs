/*
 * Builds a tumble hazard chunk with two edge camera zones, one interior zone, and a blob spawner
 * given 2 and 8. It places fixed blobs and enemies, plus a turret-and-blob pair whose positions
 * swap with the mirroring flags.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Tumble5 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Tumble5() : base() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/tumble/hazard_tumble_5");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // The edge zones use ChunkID + 1 and + 2 and share the -3 and true values with the
            // interior zone.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 16, 10, 15), ChunkID + 1, null, null, 14, 22, null,-3, -1, true, -1, -1, -1, -1, -1, -1));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(32, 4, 14, 16), ChunkID + 2, null, null, 14, 17, null, -3, -1, true, -1, -1, -1, -1, 12, 12));

            cameraZoneList.Add(new CameraZone(this, new Rectangle(6, 4, 30, 28), ChunkID,null, null, 14, 22, null, -3, 0.48f, true, 22, 0.2f, -1, -1, -1, -1));
        }

        public override void PopulateEntities()
        {
            Spawn_TumbleBlobSpawner(new Vector2(28f, 5.5f), 2, 8);

            Spawn_TumbleBlob(new Vector2(12, 28));
            Spawn_TumbleBlob(new Vector2(17, 27));
            Spawn_TumbleBlob(new Vector2(26, 29));
            Spawn_TumbleBlob(new Vector2(30, 28));

            Spawn_TumbleBlob(new Vector2(14, 16));
            Spawn_TumbleBlob(new Vector2(36, 16));

            SpawnGenericEnemy_Air(new Vector2(40, 12), false, true, false);
            // This ground enemy is the only call here with five arguments, passing true first and
            // false third.
            SpawnGenericEnemy_Ground(new Vector2(11, 16), true, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(5, 29), false, null, true);

            // When IsLayoutMirrored equals IsRightToLeft (both true or both false), the turret
            // takes (33, 16) with -125 and a blob takes (30, 22). Otherwise the two swap spots and
            // the turret angle becomes -70. The seventh security chunk tests != instead, so the
            // same flag values pick the opposite branch there.
            if(IsLayoutMirrored == IsRightToLeft)
            {
                SpawnGenericEnemy_Turret(new Vector2(33, 16), -125, null, false, true);
                Spawn_TumbleBlob(new Vector2(30, 22));
            }
            else
            {
                Spawn_TumbleBlob(new Vector2(33, 16));
                SpawnGenericEnemy_Turret(new Vector2(30, 22), -70, null, false, true);
            }
        }
    }
}
