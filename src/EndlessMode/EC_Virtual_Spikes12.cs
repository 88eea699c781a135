/*
 * Builds the spikes_12 chunk and gives it three camera zones, with IDs ChunkID, ChunkID + 1 and
 * ChunkID + 2. The rifle invader at (2, 41) spawns in every layout. The remaining spawns depend on
 * whether the mirroring and right-to-left flags agree. The two sets reuse the spots (7, 20) and
 * (35, 26) with the enemy kinds swapped: one spot gets a rocket turret and the other a rifle
 * invader.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Spikes12 : EChunk_Standard
    {
        //-----------------------------------------
        // METHODS
        //-----------------------------------------

        //CONSTRUCTOR
        public EC_Virtual_Spikes12() {;}

        //(override) INITIALIZE GRIDS: cameraZoneGrid, environmentGrid, collisionGrid*, & hazardGrid
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/temp/spikes_12");

            base.InitializeGrids();
        }

        //(override) POPULATE CAMERA ZONES
        public override void PopulateCameraZones()
        {
            //c.w.t.r.l
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 33, 17, 9), ChunkID, null, null, null, null, null, -2, -1, true, -1, -1, 35, 1, -1, -1));
            // A narrow zone, 6 wide and 16 high, covering x 38–43 and y 0–15.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(38, 0, 6, 16), ChunkID + 1, null, null, 14, 9, null, -2, -1, true, -1, -1, -1, -1, -1, -1));
            // The largest zone covers x 5–36 and y 0–37, so it overlaps the first zone (x 0–16, y
            // 33–41) at x 5–16 and y 33–37.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(5, 0, 32, 38), ChunkID + 2, 20, 22, 14, 31, 4, -4, .48f, true, 21, .75f, -1, -1, -1, -1));
        }

        //(override) POPULATE ENTITIES
        public override void PopulateEntities()
        {
            // Placed before the branch, so it spawns in both orientations. Its second-to-last
            // argument, -2, lies below its spawn x of 2.
            Spawn_Invader(new Vector2(2, 41), InvaderWeaponType.Rifle, false, true, false, -2, 18);

            // This set is chosen when both flags are set or both are clear. A single set flag
            // selects the else set, which moves the upper invader from a turret at (35, 14) to an
            // invader at (36, 14).
            if (IsLayoutMirrored == IsRightToLeft)
            {
                //INVADER_MounterOnly
                Spawn_Invader(new Vector2(35, 26), InvaderWeaponType.Rifle, false, false, true, 34, 34);

                //INVADER_GroundOnly
                Spawn_InvaderTurret(new Vector2(7, 20), InvaderWeaponType.RocketLauncher, 115);

                //INVADER_GroundOnly
                Spawn_InvaderTurret(new Vector2(35, 14), InvaderWeaponType.Rifle, -115);
            }
            else
            {
                //INVADER_MounterOnly
                Spawn_Invader(new Vector2(36, 14), InvaderWeaponType.Rifle, true, false, true, 35, 45);

                //INVADER_GroundOnly
                Spawn_InvaderTurret(new Vector2(35, 26), InvaderWeaponType.RocketLauncher, -60);

                //INVADER_MounterOnly
                Spawn_Invader(new Vector2(7, 20), InvaderWeaponType.Rifle, true, false, true, 7, 7);
            }
        }
    }
}
