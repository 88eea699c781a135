/*
 * Builds a second lab hazard chunk. InitializeGrids loads the level, and PopulateCameraZones adds
 * three overlapping zones that all pass 0.475f. PopulateEntities places five BlockingVolumes with
 * BlocksBullets false, two patrolling laser bots whose fourth argument grows with difficulty, and
 * seven air and ground enemies. Volumes use tile coordinates scaled by Game1.TileSize and passed
 * through ProcessPosition; the Spawn helpers take plain tile coordinates.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Lab2 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Lab2() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/lab/hazard_lab_2");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            // The zones overlap in columns 32 to 33, and the third covers 30 to 69. Only this
            // first zone passes 19, 19 in its last two arguments.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(32, 2, 22, 30), ChunkID, null, null, 16, 16, null, null, 0.475f, false, -1, -1, -1, -1, 19, 19));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 2, 34, 30), ChunkID, null, null, 16, 16, null, null, 0.475f, false, -1, -1, -1, -1, -1, -1));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(30, 2, 40, 30), ChunkID, null, null, 19, 19, null, null, 0.475f, false, -1, -1, -1, -1, -1, -1));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            BlockingVolume bV = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(15.5f, 24f) * Game1.TileSize), Vector2.Zero);
            // The first two volumes are 3 tiles wide; the three after them are 10 tiles wide. All
            // are 2 tiles tall, and each size gets 6 extra world units.
            bV.Width = (3 * Game1.TileSize) + 6;
            bV.Height = (2 * Game1.TileSize) + 6;
            bV.BlocksBullets = false;
            bV = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(22.5f, 23f) * Game1.TileSize), Vector2.Zero);
            bV.Width = (3 * Game1.TileSize) + 6;
            bV.Height = (2 * Game1.TileSize) + 6;
            bV.BlocksBullets = false;
            bV = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(33f, 21f) * Game1.TileSize), Vector2.Zero);
            bV.Width = (10 * Game1.TileSize) + 6;
            bV.Height = (2 * Game1.TileSize) + 6;
            bV.BlocksBullets = false;
            bV = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(40f, 9f) * Game1.TileSize), Vector2.Zero);
            bV.Width = (10 * Game1.TileSize) + 6;
            bV.Height = (2 * Game1.TileSize) + 6;
            bV.BlocksBullets = false;
            bV = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(54f, 10f) * Game1.TileSize), Vector2.Zero);
            bV.Width = (10 * Game1.TileSize) + 6;
            bV.Height = (2 * Game1.TileSize) + 6;
            bV.BlocksBullets = false;

            // The argument is 9 + difficulty × 2, with the enum cast to int; for example, a
            // difficulty value of 2 gives 9 + 4 = 13. Both patrols cover 27 tiles in a straight
            // row, from x 12.5 to 39.5 here and from 33.5 to 60.5 below.
            Spawn_LabLaserBotPatrol(new Vector2(12.5f, 27.5f), 0, new Vector2(39.5f, 27.5f), 9 + ((int)MIRIZODifficultyEngine.CurrentDifficulty * 2), false, true);
            // The upper patrol at row 5.5 uses angle 180, against 0 for the lower one at row 27.5.
            Spawn_LabLaserBotPatrol(new Vector2(33.5f, 5.5f), 180, new Vector2(60.5f, 5.5f), 9 + ((int)MIRIZODifficultyEngine.CurrentDifficulty * 2), false, true);

            SpawnGenericEnemy_Air(new Vector2(7f, 16f), false, true, true);
            SpawnGenericEnemy_Air(new Vector2(11f, 15f), false, true, true);
            // This ground enemy passes false as its last flag, and the one at (50, 25) passes true
            // as its second flag; every other enemy here uses the opposite value.
            SpawnGenericEnemy_Ground(new Vector2(25f, 19f), false, null, true, false);
            SpawnGenericEnemy_Air(new Vector2(36f, 14f), false, true, true);
            SpawnGenericEnemy_Ground(new Vector2(50f, 25f), true, null, true, true);
            SpawnGenericEnemy_Air(new Vector2(61f, 18f), false, true, true);
            SpawnGenericEnemy_Air(new Vector2(65f, 19f), false, true, true);
        }
        //-------------------------------------
        #endregion
    }
}
