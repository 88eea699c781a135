/*
 * Configures the spikes_3 chunk with one camera zone over x 0–27, y 3–22. It places a guppy swarm,
 * a rifle invader at (9, 8) and a rifle turret at (15, 8). These two enemies share row 8, six
 * apart. Nothing depends on layout mirroring.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Serializable opts the chunk into .NET serialization.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Spikes3 : EChunk_Standard
    {
        //-----------------------------------------
        // METHODS
        //-----------------------------------------

        //CONSTRUCTOR
        public EC_Virtual_Spikes3() {;}

        //(override) INITIALIZE GRIDS: cameraZoneGrid, environmentGrid, collisionGrid*, & hazardGrid
        public override void InitializeGrids()
        {
            // Loaded before the inherited setup; coordinates elsewhere in the class assume this
            // layout.
            LoadLevel("Endless/Virtual/temp/spikes_3");

            base.InitializeGrids();
        }

        //(override) POPULATE CAMERA ZONES
        public override void PopulateCameraZones()
        {
            //c.w.t.r.l
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 28, 20), ChunkID, null, null, 13, 14, null, null, -1, false, -1, -1, 15, .5f, -1, -1));
        }

        //(override) POPULATE ENTITIES
        public override void PopulateEntities()
        {
            //INVADER_MounterOnly
            Spawn_ManorLilGuppySwarm(new Vector2(18, 17), 4);

            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(9, 8), InvaderWeaponType.Rifle, false, false, true, 9, 9);

            //INVADER_GroundOnly
            Spawn_InvaderTurret(new Vector2(15, 8), InvaderWeaponType.Rifle, 125);
        }
    }
}
