/*
 * Sets up the spikes_5 chunk with one camera zone, Rectangle(0, 0, 42, 43), covering x 0–41 and y
 * 0–42. It spawns two guppy swarms and three invaders with fixed positions and no mirroring
 * branch. Two of the invaders carry rocket launchers and one a rifle. Each invader repeats its own
 * x in its final two arguments.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Serializable lets .NET serialization process instances of this chunk.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Spikes5 : EChunk_Standard
    {
        //-----------------------------------------
        // METHODS
        //-----------------------------------------

        //CONSTRUCTOR
        public EC_Virtual_Spikes5() {;}

        //(override) INITIALIZE GRIDS: cameraZoneGrid, environmentGrid, collisionGrid*, & hazardGrid
        public override void InitializeGrids()
        {
            // The spawn points listed further down are placed against this level file.
            LoadLevel("Endless/Virtual/temp/spikes_5");

            base.InitializeGrids();
        }

        //(override) POPULATE CAMERA ZONES
        public override void PopulateCameraZones()
        {
            //c.w.t.r.l
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 42, 43), ChunkID, null, null, 12, 34, null, 2, .475f, true, -1, -1, -1, -1, -1, -1));
        }

        //(override) POPULATE ENTITIES
        public override void PopulateEntities()
        {
            //INVADER_MounterOnly
            Spawn_ManorLilGuppySwarm(new Vector2(13, 16), 3);

            //INVADER_MounterOnly
            Spawn_ManorLilGuppySwarm(new Vector2(28, 30), 3);

            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(5, 25), InvaderWeaponType.Rifle, true, false, true, 5, 5);

            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(36, 21), InvaderWeaponType.RocketLauncher, false, false, true, 36, 36);

            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(20, 40), InvaderWeaponType.RocketLauncher, true, false, true, 20, 20);
        }
    }
}
