/*
 * Configures the spikes_9 chunk with one camera zone over x 0–39, y 0–27. It spawns two rifle
 * invaders and two turrets, one with a rocket launcher at (13, 8) and one with a rifle at (25,
 * 23), with no mirroring branch. Each invader repeats its own x, 7 or 35, in its final two
 * arguments.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Serializable lets .NET serialization process instances of this class.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Spikes9 : EChunk_Standard
    {
        //-----------------------------------------
        // METHODS
        //-----------------------------------------

        //CONSTRUCTOR
        public EC_Virtual_Spikes9() { ;}

        //(override) INITIALIZE GRIDS: cameraZoneGrid, environmentGrid, collisionGrid*, & hazardGrid
        public override void InitializeGrids()
        {
            // The positions below are laid out for this level file.
            LoadLevel("Endless/Virtual/temp/spikes_9");

            base.InitializeGrids();
        }

        //(override) POPULATE CAMERA ZONES
        public override void PopulateCameraZones()
        {
            //c.w.t.r.l
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 40, 28), ChunkID, null, null, 14, 18, null, -3, .475f, true, -1, -1, 18, .15f, -1, -1));
        }

        //(override) POPULATE ENTITIES
        public override void PopulateEntities()
        {
            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(7, 20), InvaderWeaponType.Rifle, false, true, false, 7, 7);

            //INVADER_MounterOnly
            Spawn_Invader(new Vector2(35, 15), InvaderWeaponType.Rifle, false, true, false, 35, 35);

            //INVADER_MounterOnly
            Spawn_InvaderTurret(new Vector2(13, 8), InvaderWeaponType.RocketLauncher, 124);

            //INVADER_GroundOnly
            Spawn_InvaderTurret(new Vector2(25, 23), InvaderWeaponType.Rifle, -67);
        }
    }
}
