/*
 * Sets up the spikes_2 chunk with one camera zone over x 0–43, y 3–33. It spawns a guppy swarm,
 * two invaders and a rocket-launcher turret at (13, 14), all unconditionally, so the layout never
 * changes with mirroring. The rifle invader at (3, 27) gets final arguments 0 and 6, while the
 * rocket invader at (32, 19) repeats its x, 32, twice.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Serializable marks the chunk for .NET serialization.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Spikes2 : EChunk_Standard
    {
        //-----------------------------------------
        // METHODS
        //-----------------------------------------

        //CONSTRUCTOR
        public EC_Virtual_Spikes2() {;}

        //(override) INITIALIZE GRIDS: cameraZoneGrid, environmentGrid, collisionGrid*, & hazardGrid
        public override void InitializeGrids()
        {
            // The entity positions in PopulateEntities are tied to this level file.
            LoadLevel("Endless/Virtual/temp/spikes_2");

            base.InitializeGrids();
        }

        //(override) POPULATE CAMERA ZONES
        public override void PopulateCameraZones()
        {
            //c.w.t.r.l
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 44, 31), ChunkID, null, null, 14, 25, null, null, -1, false, 21, .25f, 22, .2f, -1, -1));
        }

        //(override) POPULATE ENTITIES
        public override void PopulateEntities()
        {
            //INVADER_MounterOnly
            Spawn_ManorLilGuppySwarm(new Vector2(23, 26), 4);

            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(3, 27), InvaderWeaponType.Rifle, false, true, false, 0, 6);

            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(32, 19), InvaderWeaponType.RocketLauncher, true, false, true, 32, 32);

            //INVADER_GroundOnly
            Spawn_InvaderTurret(new Vector2(13, 14), InvaderWeaponType.RocketLauncher, 90);
        }
    }
}
