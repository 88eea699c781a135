/*
 * Configures the spikes_7 chunk with one camera zone, Rectangle(0, 3, 40, 18), covering x 0–39 and
 * y 3–20. It spawns a guppy swarm, two invaders and a rifle turret with no layout-mirroring
 * branch. The rocket invader at (29, 12) and the turret at (29, 5) share column 29, one above the
 * other.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Serializable marks the chunk for .NET serialization.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Spikes7 : EChunk_Standard
    {
        //-----------------------------------------
        // METHODS
        //-----------------------------------------

        //CONSTRUCTOR
        public EC_Virtual_Spikes7() {;}

        //(override) INITIALIZE GRIDS: cameraZoneGrid, environmentGrid, collisionGrid*, & hazardGrid
        public override void InitializeGrids()
        {
            // The spawn positions below are placed against this level file.
            LoadLevel("Endless/Virtual/temp/spikes_7");

            base.InitializeGrids();
        }

        //(override) POPULATE CAMERA ZONES
        public override void PopulateCameraZones()
        {
            //c.w.t.r.l
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 40, 18), ChunkID, null, null, 11, 11, null, null, -1, false, -1, -1, -1, -1, -1, -1));
        }

        //(override) POPULATE ENTITIES
        public override void PopulateEntities()
        {
            //INVADER_MounterOnly
            Spawn_ManorLilGuppySwarm(new Vector2(13, 7), 4);

            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(11, 14), InvaderWeaponType.Rifle, false, true, false, 10, 19);

            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(29, 12), InvaderWeaponType.RocketLauncher, false, true, false, 29, 29);

            //INVADER_GroundOnly
            Spawn_InvaderTurret(new Vector2(29, 5), InvaderWeaponType.Rifle, 125);
        }
    }
}
