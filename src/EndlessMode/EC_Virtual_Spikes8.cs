/*
 * Sets up the spikes_8 chunk with one camera zone covering x 0–31 and y 0–32. It spawns two rifle
 * invaders, a rocket invader at (21, 12) and a guppy swarm at (9, 26), all unconditionally. The
 * rifle invader at (3, 14) passes 0 and 6 as its last two arguments, where the others repeat their
 * x.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Serializable opts the chunk into .NET serialization.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Spikes8 : EChunk_Standard
    {
        //-----------------------------------------
        // METHODS
        //-----------------------------------------

        //CONSTRUCTOR
        public EC_Virtual_Spikes8() {;}

        //(override) INITIALIZE GRIDS: cameraZoneGrid, environmentGrid, collisionGrid*, & hazardGrid
        public override void InitializeGrids()
        {
            // Coordinates in PopulateEntities are tied to this level file.
            LoadLevel("Endless/Virtual/temp/spikes_8");

            base.InitializeGrids();
        }

        //(override) POPULATE CAMERA ZONES
        public override void PopulateCameraZones()
        {
            //c.w.t.r.l
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 32, 33), ChunkID, null, null, 14, 24, null, 6, .45f, true, 15, .2f, 20, .2f, -1, -1));
        }

        //(override) POPULATE ENTITIES
        public override void PopulateEntities()
        {
            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(3, 14), InvaderWeaponType.Rifle, false, true, false, 0, 6);

            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(21, 12), InvaderWeaponType.RocketLauncher, false, false, true, 21, 21);

            //INVADER_MounterOnly
            Spawn_ManorLilGuppySwarm(new Vector2(9, 26), 4);

            //INVADER_GroundOnly
            Spawn_Invader(new Vector2(27, 28), InvaderWeaponType.Rifle, false, true, false, 27, 27);
        }
    }
}
