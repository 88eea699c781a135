/*
 * Builds the spikes_6 chunk with one camera zone over x 0–45, y 3–27. A guppy swarm and a rifle
 * invader at (44, 26) always spawn. The rest depends on whether the mirroring and right-to-left
 * flags agree, so that part of the enemy mix changes with orientation.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Serializable opts the chunk into .NET serialization.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Spikes6 : EChunk_Standard
    {
        //-----------------------------------------
        // METHODS
        //-----------------------------------------

        //CONSTRUCTOR
        public EC_Virtual_Spikes6() {;}

        //(override) INITIALIZE GRIDS: cameraZoneGrid, environmentGrid, collisionGrid*, & hazardGrid
        public override void InitializeGrids()
        {
            // Coordinates in PopulateEntities are laid out for this level.
            LoadLevel("Endless/Virtual/temp/spikes_6");

            base.InitializeGrids();
        }

        //(override) POPULATE CAMERA ZONES
        public override void PopulateCameraZones()
        {
            //c.w.t.r.l
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 46, 25), ChunkID, null, null, 14, 15, 9, 2, -1, true, -1, -1, -1, -1, 18, 19));
        }

        //(override) POPULATE ENTITIES
        public override void PopulateEntities()
        {
            //INVADER_MounterOnly
            Spawn_ManorLilGuppySwarm(new Vector2(26, 11), 5);

            //INVADER_GroundOnly
            Spawn_Invader(new Vector2(44, 26), InvaderWeaponType.Rifle, false, true, false, 44, 44);

            // When both flags are set or both are clear, a rifle turret at (16, 20) and a rifle
            // invader at (33, 26) spawn. If only one flag is set, two grenade turrets at (7, 15)
            // and (24, 21) replace them.
            if (IsLayoutMirrored == IsRightToLeft)
            {
                //INVADER_MounterOnly
                Spawn_InvaderTurret(new Vector2(16, 20), InvaderWeaponType.Rifle, 70);

                //INVADER_MounterOnly
                Spawn_Invader(new Vector2(33, 26), InvaderWeaponType.Rifle, false, true, true, 31, 39);
            }
            else
            {
                //INVADER_GroundOnly
                Spawn_InvaderTurret(new Vector2(7, 15), InvaderWeaponType.Grenade, 25);

                //INVADER_GroundOnly
                Spawn_InvaderTurret(new Vector2(24, 21), InvaderWeaponType.Grenade, 25);
            }
        }
    }
}
