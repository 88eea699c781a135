/*
 * Cap chunk. It loads its layout, places a health pickup at a fixed tile, and replaces any camera
 * zones already in the list with one zone covering the full chunk.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Cap3 : EChunk_Cap
    {
        public EC_Virtual_Cap3() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/cap/cap_3");
            base.InitializeGrids();
        }
        //-------------------------------------
        protected override void SpawnHealthPickup()
        {
            // Tile (16, 8) is scaled by Game1.TileSize and offset from the chunk's world-space
            // top-left, so the pickup moves with the chunk wherever the chunk is placed.
            MIRIZOEntityEngine.MakeGenericEntity<HealthPickup>(ChunkTopLeft_WorldSpace + new Vector2(16, 8) * Game1.TileSize, Vector2.Zero);
        }
        //-------------------------------------
        protected override void MakeSpecialCameraZones()
        {
            // Cleared first, so the zone added next is the only one left in the list.
            cameraZoneList.Clear();
            // Unlike the other chunks here, the horizontal limits are CameraMinX_TileSpace and
            // CameraMaxX_TileSpace instead of null.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, ChunkWidth_TileSpace, ChunkHeight_TileSpace), ChunkID, CameraMinX_TileSpace, CameraMaxX_TileSpace, 12, 12, null, null, -1, false, -1, -1, -1, -1, -1, -1));
        }
        //-------------------------------------
        #endregion
    }
}
