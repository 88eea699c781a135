/*
 * Sets up a taller security hazard chunk. It loads its layout, registers two edge camera zones and
 * one 72 by 48 interior zone, then places eight laser traps, five air enemies and four ground
 * enemies. Every trap here passes true as its last argument.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Security8 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Security8() : base() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/security/hazard_security_8");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // Edge zones use ChunkID + 1 and ChunkID + 2. The zone at x 78 sits low, from y 25,
            // and extends past the interior zone's right edge at x 83 out to x 96.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 16, 16), ChunkID + 1, null, null, 11, 11, null, null, -1, false, -1, -1, -1, -1, 15, 17));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(78, 25, 18, 17), ChunkID + 2, null, null, 15, 40, null, 2, -1, true, -1, -1, -1, -1, 34, 34));

            // Unlike the other zones, this one fills most of the trailing values (3, 0.475f, true,
            // 45, 0.25f, 34, 0.1f) and leaves only the last two at -1.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(11, 6, 72, 48), ChunkID, null, null, 15, 44,null,3, 0.475f, true,45, 0.25f, 34, 0.1f, -1,-1));
        }

        public override void PopulateEntities()
        {
            // Each trap passes the same value for both angle arguments, so none gets a spread of
            // values like the 150 to 210 traps in the other security chunks.
            Spawn_SecurityLaserTrap(new Vector2(24f, 52.5f), 0, 0, true);
            Spawn_SecurityLaserTrap(new Vector2(22.5f, 51f), 90, 90, true);
     
            Spawn_SecurityLaserTrap(new Vector2(45f, 9.5f), 135, 135, true);
            Spawn_SecurityLaserTrap(new Vector2(59f, 13.5f), 225, 225, true);

            Spawn_SecurityLaserTrap(new Vector2(22.5f, 33f), 45, 45, true);
            Spawn_SecurityLaserTrap(new Vector2(22.5f, 41f), 135, 135, true);

            Spawn_SecurityLaserTrap(new Vector2(40f, 52.5f), 45, 45, true);
            Spawn_SecurityLaserTrap(new Vector2(66.5f, 51f), -45, -45, true);

            SpawnGenericEnemy_Air(new Vector2(22, 10), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(44, 18), false, true, false);
            // This air enemy alone passes true, false, true for its three flags, the reverse of
            // the other four.
            SpawnGenericEnemy_Air(new Vector2(30, 39), true, false, true);
            SpawnGenericEnemy_Air(new Vector2(58, 32), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(54, 47), false, true, false);


            // First area 

            SpawnGenericEnemy_Ground(new Vector2(07, 17), false, null, true);

            // Second area
            SpawnGenericEnemy_Ground(new Vector2(54, 37), false, GetRandomInvaderWeapon(), true);
            // Together with the enemy above, the second area's ground enemies run from x 54 to 89.
            // Only that first one gets a random invader weapon.
            SpawnGenericEnemy_Ground(new Vector2(70, 39), false, null, true);
            SpawnGenericEnemy_Ground(new Vector2(89, 40), false, null, true);
        }
    }
}
