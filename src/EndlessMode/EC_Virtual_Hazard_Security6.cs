/*
 * Defines one endless-mode hazard chunk from the security set. It loads a fixed layout, registers
 * three camera zones, and places laser traps, air enemies and ground enemies at fixed coordinates.
 * Each method overrides an EChunk_Hazard member and adds to the chunk only through inherited
 * helpers and the inherited cameraZoneList.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Security6 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Security6() : base() { }

        public override void InitializeGrids()
        {
            // The layout asset is loaded before the base InitializeGrids call, and every chunk
            // here keeps that order.
            LoadLevel("Endless/Virtual/hazard/security/hazard_security_6");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // The two narrow 10-wide edge zones, at x 0 and x 65, pass ChunkID + 1, while the wide
            // interior zone below passes ChunkID itself.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 10, 18), ChunkID + 1, null, null, 10, 10, null, null, -1, false, -1, -1, -1, -1, 17, 17));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(65, 4, 10, 18), ChunkID + 1, null, null, 16, 16, null, null, -1, false, -1, -1, -1, -1, 12, 12));

            // This 60 by 26 rectangle starts at x 7, so it overlaps both edge zones (x 0 to 10 and
            // 65 to 75). It is added last, after them in list order.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(7, 3, 60, 26), ChunkID,null, null, 14, 17, null, null, -1, false, -1, -1, 16, 0.5f, -1, -1));
        }

        public override void PopulateEntities()
        {
            // The lower pair of traps uses opposite values, 90 and -90, at x 14.5 and 59.5. The
            // upper pair shares the range 150 to 210, and only the trap at x 49 passes the extra
            // true argument.
            Spawn_SecurityLaserTrap(new Vector2(14.5f, 25f), 90, 90);
            Spawn_SecurityLaserTrap(new Vector2(59.5f, 25f), -90, -90);

            Spawn_SecurityLaserTrap(new Vector2(25f, 4.5f), 150, 210);
            Spawn_SecurityLaserTrap(new Vector2(49f, 4.5f), 150, 210, true);

            SpawnGenericEnemy_Air(new Vector2(27, 10), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(53, 20), false, true, false);

            SpawnGenericEnemy_Ground(new Vector2(13, 18), false, null, true);
            SpawnGenericEnemy_Ground(new Vector2(37, 17), false, null, true);
            // Only this ground enemy gets a weapon from GetRandomInvaderWeapon; the other three
            // pass null.
            SpawnGenericEnemy_Ground(new Vector2(49, 13), false, GetRandomInvaderWeapon(), true);
            SpawnGenericEnemy_Ground(new Vector2(68, 19), false, null, true);
        }
    }
}
