/*
 * Builds a third lab hazard chunk. InitializeGrids loads the level, and PopulateCameraZones adds
 * four zones. PopulateEntities places two narrow, tall BlockingVolumes with BlocksBullets false,
 * three laser bot traps at angles 90 and -90, and seven enemies. One of those enemies is armed by
 * GetRandomInvaderWeapon. Volume positions go through Game1.TileSize and ProcessPosition, while
 * the Spawn helpers take tile coordinates.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Lab3 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Lab3() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/lab/hazard_lab_3");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            // This zone passes a differing pair, 16 and 19, and ends with 11, 11. The third zone
            // ends with 16, 23.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(45, 3, 12, 18), ChunkID, null, null, 16, 19, null, null, -1, false, -1, -1, -1, -1, 11, 11));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(46, 3, 14, 18), ChunkID, null, null, 11, 11, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 9, 10, 16), ChunkID, null, null, 16, 16, null, null, -1, false, -1, -1, -1, -1, 16, 23));
            // The largest zone uses ChunkID + 1 and is the only one passing 36 and 0.25f after the
            // false flag.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(8, 4, 40, 30), ChunkID + 1, null, null, 16, 23, null, null, -1, false, 36, 0.25f, -1, -1, -1, -1));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            BlockingVolume bV = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(30f, 17.5f) * Game1.TileSize), Vector2.Zero);
            // The width is exactly 2 tiles with no extra 6, unlike the heights of 6 and 8 tiles
            // plus 6.
            bV.Width = 2 * Game1.TileSize;
            bV.Height = (6 * Game1.TileSize) + 6;
            bV.BlocksBullets = false;
            bV = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(42f, 27f) * Game1.TileSize), Vector2.Zero);
            bV.Width = 2 * Game1.TileSize;
            bV.Height = (8 * Game1.TileSize) + 6;
            bV.BlocksBullets = false;

            Spawn_LabLaserBotTrap(new Vector2(26.5f, 17.5f), 90, false, true);
            // Both -90 traps sit in column 45.5, five rows apart, while the 90 trap is at column
            // 26.5.
            Spawn_LabLaserBotTrap(new Vector2(45.5f, 24.5f), -90, false, true);
            Spawn_LabLaserBotTrap(new Vector2(45.5f, 29.5f), -90, false, true);

            SpawnGenericEnemy_Ground(new Vector2(5f, 23f), false, null, true, false);
            SpawnGenericEnemy_Air(new Vector2(15f, 16f), false, false, true);
            SpawnGenericEnemy_Air(new Vector2(18f, 18f), false, false, true);
            SpawnGenericEnemy_Ground(new Vector2(28f, 29f), false, null, true, true);
            // Only this enemy gets a weapon from GetRandomInvaderWeapon; the other ground enemies
            // pass null.
            SpawnGenericEnemy_Ground(new Vector2(39f, 25f), false, GetRandomInvaderWeapon(), true, false);
            SpawnGenericEnemy_Air(new Vector2(43f, 15f), false, true, false);
            SpawnGenericEnemy_Ground(new Vector2(54f, 16f), false, null, true, false);
        }
        //-------------------------------------
        #endregion
    }
}
