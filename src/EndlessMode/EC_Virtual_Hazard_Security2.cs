#region
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Security2 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Security2()
        {
            //Constructor
        }

        public override void InitializeGrids()
        {
            // Load base level data
            LoadLevel("Endless/Virtual/hazard/security/hazard_security_2");
            
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // Small area next to laser - zoomed in, wall follow
            cameraZoneList.Add(new CameraZone(this, new Rectangle(34, 3, 12, 16), ChunkID + 1, null, null, 12f, 22f, null,
                -3, -1, true, clampMinY_rightSide_inTiles: 12f, clampMaxY_rightSide_inTiles: 12f));

            // Right area - zoomed out, on top of laser
            cameraZoneList.Add(new CameraZone(this, new Rectangle(40, 3, 20, 16), ChunkID + 2, null, null, 12f, 11f,
                null, null));

            // Laser - zoomed in, on top of laser
            cameraZoneList.Add(new CameraZone(this, new Rectangle(27, 23, 5, 8), ChunkID, null, 33f, 12f, 22f, null,
                -3, 0.475f, true));

            // Middle area - zoomed in, boxed, bottom follow
            cameraZoneList.Add(new CameraZone(this, new Rectangle(-1, 3, 39, 28), ChunkID, null, null, 12f, 22f, null,
                -3, 0.475f, true));
        }

        public override void PopulateEntities()
        {
            // Spawn laser tower on the side opposite to spawn
            Spawn_SecurityLaserTrap(
                new Vector2(30, 10.5f),
                220, 180,
                true, false);

            // Spawn some basic enemies
            SpawnGenericEnemy_Air(new Vector2(12, 20));
            SpawnGenericEnemy_Air(new Vector2(39, 9));
            SpawnGenericEnemy_Air(new Vector2(43, 8));

            // The ground enemy is used when exactly one of the mirror and right-to-left flags is
            // set; otherwise a turret aimed at -120 takes the same spot.
            if (IsLayoutMirrored != IsRightToLeft)
            {
                SpawnGenericEnemy_Ground(new Vector2(27, 19));
            }
            else
            {
                SpawnGenericEnemy_Turret(new Vector2(27, 19), -120);
            }

            SpawnGenericEnemy_Ground(new Vector2(27, 29), false, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(55, 17));
        }
    }
}
