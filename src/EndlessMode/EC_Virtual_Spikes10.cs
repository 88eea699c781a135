/*
 * Sets up the spikes_10 chunk with one camera zone, Rectangle(0, 3, 62, 40), which spans x 0–61
 * and y 3–42, and eight enemies. No spawn tests layout mirroring, so the same four rifle invaders
 * and four guppy swarms appear in either direction. In each rifle invader call, the last two
 * arguments repeat that invader's own x coordinate.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Serializable lets .NET serialization process instances; any field added to this class would
    /// be included unless it is marked NonSerialized.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Spikes10 : EChunk_Standard
    {
        //-----------------------------------------
        // METHODS
        //-----------------------------------------

        //CONSTRUCTOR
        public EC_Virtual_Spikes10() {;}

        //(override) INITIALIZE GRIDS: cameraZoneGrid, environmentGrid, collisionGrid*, & hazardGrid
        public override void InitializeGrids()
        {
            // The spawn and camera coordinates in this class are laid out for this level file, so
            // they need rechecking if the path changes.
            LoadLevel("Endless/Virtual/temp/spikes_10");

            // Kept after LoadLevel so the inherited grid setup follows the load of this chunk's
            // level.
            base.InitializeGrids();
        }

        //(override) POPULATE CAMERA ZONES
        public override void PopulateCameraZones()
        {
            //c.w.t.r.l
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 62, 40), ChunkID, null, null, 27, 27, null, 0, .44f, false, -1, -1, -1, -1, 17, 17));
        }

        //(override) POPULATE ENTITIES
        public override void PopulateEntities()
        {
            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(1, 29), InvaderWeaponType.Rifle, false, true, false, 1, 1);

            //INVADER_MounterOnly
            Spawn_ManorLilGuppySwarm(new Vector2(14, 17), 2);

            //INVADER_MounterOnly
            Spawn_ManorLilGuppySwarm(new Vector2(25, 14), 2);

            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(24, 25), InvaderWeaponType.Rifle, false, true, false, 24, 24);

            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(40, 22), InvaderWeaponType.Rifle, false, true, false, 40, 40);

            //INVADER_MounterOnly
            Spawn_ManorLilGuppySwarm(new Vector2(40, 30), 2);

            //INVADER_MounterOnly
            Spawn_ManorLilGuppySwarm(new Vector2(48, 28), 2);

            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(61, 20), InvaderWeaponType.Rifle, false, true, false, 61, 61);
        }
    }
}
