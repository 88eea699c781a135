/*
 * Builds a security hazard chunk from its layout asset, adds four camera zones, and spawns laser
 * traps, one turret, ground enemies and air enemies. The turret's position and angle depend on the
 * inherited flags IsRightToLeft and IsLayoutMirrored, so the same chunk yields one of two
 * placements.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Security7 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Security7() : base() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/security/hazard_security_7");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // The three edge zones pass ChunkID + 1, + 2 and + 3 in turn, and the interior zone
            // below passes ChunkID.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 15, 12, 15), ChunkID + 1, null, null, 22, 22, null, -2, -1, true, -1, -1, -1, -1, 18, 23));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(76, 6, 4, 17), ChunkID + 2, null, null, 14, 14, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(64, 3, 12, 17), ChunkID + 3, null, null, 18, 22, null, -2, -1, true, -1, -1, -1, -1, 15, 15));


            // The interior zone spans x 12 to 68, meeting the left zone's right edge at 12 and
            // overlapping the zone that runs from x 64 to 76.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(12, 6, 56, 26), ChunkID,null, null, 18, 23, null, -2, -1, true, -1, -1, 22, 0.5f, -1, -1));
        }

        public override void PopulateEntities()
        {
            Spawn_SecurityLaserTrap(new Vector2(26f, 10.5f), 150, 210);
            Spawn_SecurityLaserTrap(new Vector2(43f, 10.5f), 150, 210);

            // The != works as an exclusive or. When exactly one flag is true, the turret goes at x
            // 29 with 125; when both are equal (both true or both false), it goes at x 39 with
            // -125.
            if(IsRightToLeft != IsLayoutMirrored)
                SpawnGenericEnemy_Turret(new Vector2(29, 18), 125, null, false, true);
            else
                SpawnGenericEnemy_Turret(new Vector2(39, 18), -125, null, false, true);

            SpawnGenericEnemy_Ground(new Vector2(59, 19), false, null, true);
            SpawnGenericEnemy_Ground(new Vector2(44, 30), false, null, true);

            // Air enemies come in two pairs: one in the left half at x 5 and 19, and one in the
            // right at x 51 and 75.
            SpawnGenericEnemy_Air(new Vector2(5, 22), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(19, 18), false, true, false);

            SpawnGenericEnemy_Air(new Vector2(51, 22), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(75, 11), false, true, false);

        }
    }
}
