/*
 * Defines one endless-mode chunk built from the spikes_1 level. It adds a single camera zone with
 * Rectangle(x, y, width, height) = (0, 3, 32, 24), which spans x 0–31 and y 3–26. Every layout
 * gets the guppy swarm, and the mirroring and direction flags then choose between two invader
 * sets.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Spikes1 : EChunk_Standard
    {
        //-----------------------------------------
        // METHODS
        //-----------------------------------------

        //CONSTRUCTOR
        public EC_Virtual_Spikes1() { ;}

        //(override) INITIALIZE GRIDS: cameraZoneGrid, environmentGrid, collisionGrid*, & hazardGrid
        public override void InitializeGrids()
        {
            // Loaded before the inherited grid setup runs, so that setup works on this chunk's
            // level; the spawn spots below are placed against this file.
            LoadLevel("Endless/Virtual/temp/spikes_1");

            base.InitializeGrids();
        }

        //(override) POPULATE CAMERA ZONES
        public override void PopulateCameraZones()
        {
            //c.w.t.r.l
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 32, 24), ChunkID, null, null, 14, 16, null, null, .45f));
        }

        //(override) POPULATE ENTITIES
        public override void PopulateEntities()
        {
            Spawn_ManorLilGuppySwarm(new Vector2(19, 9), 4);

            // The test is true when the two flags agree, that is both set or both clear. If
            // exactly one flag is set, the rifle invader and the grenade turret trade sides: in
            // this branch they stand at x 2 and 21, in the other at x 20 and 4.
            if (IsLayoutMirrored == IsRightToLeft)
            {
                //INVADER_MounterOnly
                Spawn_Invader(new Vector2(2, 15), InvaderWeaponType.Rifle, false, true, false, 2, 2);

                //INVADER_GroundOnly
                Spawn_InvaderTurret(new Vector2(21, 19), InvaderWeaponType.Grenade, -25, true, false);
            }
            else
            {
                //INVADER_GroundOnly
                Spawn_InvaderTurret(new Vector2(4, 15), InvaderWeaponType.Grenade, 30);

                //INVADER_MounterOnly
                Spawn_Invader(new Vector2(20, 19), InvaderWeaponType.Rifle, false, true, false, 20, 20);
            }
        }
    }
}
