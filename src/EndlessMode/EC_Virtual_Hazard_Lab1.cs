/*
 * Builds one lab hazard chunk. InitializeGrids loads the level, and PopulateCameraZones adds four
 * zones. PopulateEntities places three BlockingVolumes with BlocksBullets false, each in the same
 * column as a laser bot trap, then a turret, two air enemies and one ground enemy. Volume
 * positions are tile coordinates scaled by Game1.TileSize and passed through ProcessPosition,
 * while the Spawn helpers take tile coordinates directly.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Lab1 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Lab1() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/lab/hazard_lab_1");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            // This zone alone passes ChunkID + 1 instead of ChunkID. The last zone, columns 0 to
            // 45 and rows 2 to 29, contains all three zones listed before it.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(20, 23, 19, 7), ChunkID + 1, null, null, 21, 21, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(13, 5, 20, 20), ChunkID, null, null, 17, 17, null, null, -1, false, -1, -1, -1, -1, 15, 15));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 5, 14, 21), ChunkID, null, null, 17, 17, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 2, 46, 28), ChunkID, null, null, 15, 15, null, null, -1, false, -1, -1, -1, -1, -1, -1));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            BlockingVolume bV = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(23.5f, 22f) * Game1.TileSize), Vector2.Zero);
            // Each volume is 3 tiles wide and 2 tall, plus 6 world units each way; BlocksBullets
            // false lets shots pass through.
            bV.Width = (3 * Game1.TileSize) + 6;
            bV.Height = (2 * Game1.TileSize) + 6;
            bV.BlocksBullets = false;
            bV = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(29.5f, 9f) * Game1.TileSize), Vector2.Zero);
            bV.Width = (3 * Game1.TileSize) + 6;
            bV.Height = (2 * Game1.TileSize) + 6;
            bV.BlocksBullets = false;
            bV = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(35.5f, 23f) * Game1.TileSize), Vector2.Zero);
            bV.Width = (3 * Game1.TileSize) + 6;
            bV.Height = (2 * Game1.TileSize) + 6;
            bV.BlocksBullets = false;

            // The traps share x with the volumes above (23.5, 29.5, 35.5). The two at angle 0 sit
            // at larger rows than their volumes, and the one at 180 at a smaller row.
            Spawn_LabLaserBotTrap(new Vector2(23.5f, 25.5f), 0, false, true);
            Spawn_LabLaserBotTrap(new Vector2(29.5f, 5.5f), 180, false, true);
            Spawn_LabLaserBotTrap(new Vector2(35.5f, 26.5f), 0, false, true);

            SpawnGenericEnemy_Turret(new Vector2(8f, 10f), 120f, null, false, true);
            SpawnGenericEnemy_Air(new Vector2(21f, 16f), false, true, true);
            SpawnGenericEnemy_Air(new Vector2(30f, 13f), false, true, true);
            SpawnGenericEnemy_Ground(new Vector2(40f, 21f), false, null, true, true);
        }
        //-------------------------------------
        #endregion
    }
}
