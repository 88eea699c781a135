/*
 * Configures the spikes_11 chunk: the level is loaded, then the inherited grids are set up, then
 * one camera zone over x 0–43, y 0–24 is added. Three rifle invaders and one rocket-launcher
 * turret at (41, 7) are spawned with no layout-mirroring branch, so their placement is fixed. The
 * invader at (14, 9) repeats 14 in its final two arguments, while the others pass differing pairs:
 * 20 and 28, then 39 and 45.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Serializable opts the chunk into .NET serialization.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Spikes11 : EChunk_Standard
    {
        //-----------------------------------------
        // METHODS
        //-----------------------------------------

        //CONSTRUCTOR
        public EC_Virtual_Spikes11() {;}

        //(override) INITIALIZE GRIDS: cameraZoneGrid, environmentGrid, collisionGrid*, & hazardGrid
        public override void InitializeGrids()
        {
            // Loaded ahead of the base call; the positions below assume this layout.
            LoadLevel("Endless/Virtual/temp/spikes_11");

            base.InitializeGrids();
        }

        //(override) POPULATE CAMERA ZONES
        public override void PopulateCameraZones()
        {
            //c.w.t.r.l
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 44, 25), ChunkID, null, null, 14, 15, 10, 4, -1, false, -1, -1, -1, -1, -1, -1));
        }

        //(override) POPULATE ENTITIES
        public override void PopulateEntities()
        {
            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(14, 9), InvaderWeaponType.Rifle, false, true, false, 14, 14);

            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(20, 17), InvaderWeaponType.Rifle, false, true, false, 20, 28);

            //INVADER_GroundOnly
            Spawn_InvaderTurret(new Vector2(41, 7), InvaderWeaponType.RocketLauncher, -125);

            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(40, 19), InvaderWeaponType.Rifle, false, true, false, 39, 45);
        }
    }
}
