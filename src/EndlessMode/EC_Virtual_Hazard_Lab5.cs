
/*
 * Builds one endless-mode lab hazard chunk. InitializeGrids loads the chunk's level layout and
 * then runs the base grid setup. PopulateCameraZones registers five camera zones. PopulateEntities
 * places four blocking volumes, three laser-bot traps and a set of air and ground enemies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using System;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Lab5 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Lab5() : base() { }

        public override void InitializeGrids()
        {
            // The layout is loaded before the base InitializeGrids call, so the base setup runs
            // once this chunk's level data is in place.
            LoadLevel("Endless/Virtual/hazard/lab/hazard_lab_5");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // The first two zones pass ChunkID + 1 and ChunkID + 2, and the last three pass
            // ChunkID itself; only this first zone passes two extra trailing values, 11 and 22.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 10, 17), ChunkID + 1, null, null, 11, 11, null, 4, -1, true, -1, -1, -1, -1, 11, 22));

            cameraZoneList.Add(new CameraZone(this, new Rectangle(56, 29, 14, 16), ChunkID + 2, null, null, 36, 36, null, null, -1, false, -1, -1, -1, -1));

            // The three ChunkID zones overlap, covering x 8 to 28, 41 to 59 and 17 to 57. Their
            // settings differ only in the two integers after the chunk ID.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(8, 3, 20, 34), ChunkID, null, null, 13, 28, null, 4, 0.475f, true, 35, 0.3f, -1, -1, -1, -1));

            cameraZoneList.Add(new CameraZone(this, new Rectangle(41, 15, 18, 28), ChunkID, null, null, 24, 35, null, 4, 0.475f, true, 35, 0.3f, -1, -1, -1, -1));

            cameraZoneList.Add(new CameraZone(this, new Rectangle(17, 15, 40, 28), ChunkID, null, null, 24, 28, null, 4, 0.475f, true, 35, 0.3f, -1, -1, -1, -1));
        }

        public override void PopulateEntities()
        {
            // Volume positions are tile coordinates multiplied by Game1.TileSize before
            // ProcessPosition. Width and height are set afterwards in the same scaled units, here
            // two tiles wide and nine tiles plus 6 high.
            var bv = (BlockingVolume)MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(16f, 26.5f) * Game1.TileSize), Vector2.Zero);
            bv.Width = 2 * Game1.TileSize;
            bv.Height = 9 * Game1.TileSize + 6;
            // BlocksBullets is set false on each of the four volumes.
            bv.BlocksBullets = false;

            bv = (BlockingVolume)MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(28f, 25f) * Game1.TileSize), Vector2.Zero);
            bv.Width = 4 * Game1.TileSize;
            bv.Height = 6 * Game1.TileSize + 6;
            bv.BlocksBullets = false;

            bv = (BlockingVolume)MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(41f, 28f) * Game1.TileSize), Vector2.Zero);
            bv.Width = 4 * Game1.TileSize;
            bv.Height = 6 * Game1.TileSize + 6;
            bv.BlocksBullets = false;

            bv = (BlockingVolume)MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(57f, 26.5f) * Game1.TileSize), Vector2.Zero);
            bv.Width = 2 * Game1.TileSize;
            // The last volume is only three tiles plus 6 high, against six or nine for the others.
            bv.Height = 3 * Game1.TileSize + 6;
            bv.BlocksBullets = false;

            // Trap and enemy positions are passed without the TileSize scaling used for the
            // volumes. The two left traps share x 12.5 and angle 90, while the right one at x 60.5
            // uses -90.
            Spawn_LabLaserBotTrap(new Vector2(12.5f, 23.5f), 90, false, true);
            Spawn_LabLaserBotTrap(new Vector2(12.5f, 29.5f), 90, false, true);
            Spawn_LabLaserBotTrap(new Vector2(60.5f, 26.5f), -90, false, true);

            SpawnGenericEnemy_Air(new Vector2(15, 12), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(34, 19), true, false, true);

            SpawnGenericEnemy_Ground(new Vector2(3, 16), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(36, 33), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(46, 33), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(64, 42), false, null, true, false);
        }
    }
}
