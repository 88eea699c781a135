/*
 * Defines a U-turn chunk split into three camera zones with consecutive IDs starting at ChunkID: a
 * top-left zone, a bottom-left zone, and a tall zone on the right spanning the full height. Seven
 * enemies are placed from top to bottom along the path, with Y rising from 11 to 60.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// U-turn chunk: enters at the top left, drops down the shaft on the right and leaves at the bottom left.
    /// </summary>
    [Serializable]
    public class EC_Virtual_UTurn2 : EChunk_UTurn
    {
        public EC_Virtual_UTurn2() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/uturn/uturn_2");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 20, 22), ChunkID, null, null, 12, 12, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            // The X argument converts the environment's horizontal camera offset into whole tiles
            // and negates it, truncating toward zero. For example, an offset of 160 with a tile
            // size of 32 gives -5.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 44, 24, 18), ChunkID + 1, null, null, 50, 50, -(int)(MIRIZOEndlessModeEngine.CurrentEnvironment.CameraOffset.X / Game1.TileSize), null, -1, false, -1, -1, -1, -1, -1, -1));
            // This zone starts at X 14, so it overlaps both left zones. It is 62 tall, reaching
            // down to Y 62, the same place the bottom zone ends (44 + 18).
            cameraZoneList.Add(new CameraZone(this, new Rectangle(14, 0, 32, 62), ChunkID + 2, 25, 29, 16, 50, 0, 2, -1, true, 28, .7f, -1, -1, -1, -1));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            SpawnGenericEnemy_Air(new Vector2(9, 11), false, true, true);
            SpawnGenericEnemy_Turret(new Vector2(40, 18), -110);
            SpawnGenericEnemy_Air(new Vector2(30, 30), true, false, true);
            SpawnGenericEnemy_Ground(new Vector2(14, 40), true, InvaderWeaponType.Rifle, false, true);
            SpawnGenericEnemy_Air(new Vector2(36, 44), false, false, true);
            SpawnGenericEnemy_Air(new Vector2(7, 52), true, true, false);
            SpawnGenericEnemy_Ground(new Vector2(6, 60), true, null, true, false);
        }
        //-------------------------------------
        #endregion
    }
}
