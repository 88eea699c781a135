/*
 * Sets up a second vertical endless-mode chunk the same way as EC_Virtual_Vertical3. It loads a
 * fixed level layout, registers seven camera zones linked to ChunkID, ChunkID + 1 or ChunkID + 2,
 * and places eight enemies: three air, three ground and two grenade turrets. Each override only
 * fills base-class data, and no fields are added.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [System.Serializable]
    public class EC_Virtual_Vertical4 : EChunk_Vertical
    {

        /// <summary>
        /// Empty: setup happens in the overrides that follow.
        /// </summary>
        public EC_Virtual_Vertical4()
        {

        }

        public override void InitializeGrids()
        {
            // As in EC_Virtual_Vertical3, the level file is loaded before base.InitializeGrids is
            // called.
            LoadLevel("Endless/Virtual/vertical/vertical_4");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(3, 0, 14, 26), ChunkID + 1, null, null, 14, 14, null, 3, -1, true, -1, -1, -1, -1, 14, 27)); //Start of chunk
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 4, 26), ChunkID + 1, null, null, 14, 14, null, null, -1, false, -1, -1, -1, -1, -1, -1)); //Entry
            cameraZoneList.Add(new CameraZone(this, new Rectangle(10, 0, 33, 25), ChunkID + 1, null, 29, 14, 27, null, 3, -1, true, -1, -1, -1, -1, 27, 27)); //Ground zone -- to not make another camera transition.
            // Spans x 36 to 43 and y 36 to 53, so it overlaps at x 42 to 43 with the zone added
            // two lines below.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(36, 36, 8, 18), ChunkID + 2, null, null, 42, 42, null, null, -1, false, -1, -1, -1, -1, 44, 44));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(12, 41, 24, 10), ChunkID + 2, 25, null, 32, 42, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(42, 36, 12, 18), ChunkID + 2, null, null, 44, 44, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            // The last zone spans x 10 to 43 and y 0 to 55. It encloses the zones starting at (12,
            // 41) and (36, 36) but not the one reaching x 53.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(10, 0, 34, 56), ChunkID, null, null, 14, 41, 0, 3, -1, true, 27, 0.8f, -1, -1, -1, -1));
        }

        public override void PopulateEntities()
        {
            // (2, 14) lies inside the entry zone, which covers x 0 to 3.
            SpawnGenericEnemy_Air(new Vector2(2, 14), false, true, true);
            SpawnGenericEnemy_Ground(new Vector2(13, 23), false, null, true, true);

            SpawnGenericEnemy_Air(new Vector2(38, 25), false, true, true);

            SpawnGenericEnemy_Turret(new Vector2(41, 33), -20, InvaderWeaponType.Grenade, false, true);
            SpawnGenericEnemy_Turret(new Vector2(12, 40), 30, InvaderWeaponType.Grenade, false, true);

            SpawnGenericEnemy_Ground(new Vector2(15, 48), true, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(41, 50), false, null, true, false);

            SpawnGenericEnemy_Air(new Vector2(51, 43), false, true, true);
        }

    }
}
