/*
 * Sets up one cap chunk. InitializeGrids loads its level, and SpawnHealthPickup places a health
 * pickup at a fixed tile inside the chunk. MakeSpecialCameraZones replaces any existing camera
 * zones with a single one covering the whole chunk.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Cap1 : EChunk_Cap
    {
        public EC_Virtual_Cap1() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/cap/cap_1");
            base.InitializeGrids();
        }
        //-------------------------------------
        protected override void SpawnHealthPickup()
        {
            // The offset is 14 tiles right and 8 down from the chunk's top-left corner, scaled to
            // world units by Game1.TileSize; the pickup starts with zero velocity.
            MIRIZOEntityEngine.MakeGenericEntity<HealthPickup>(ChunkTopLeft_WorldSpace + new Vector2(14, 8) * Game1.TileSize, Vector2.Zero);
        }
        //-------------------------------------
        protected override void MakeSpecialCameraZones()
        {
            // Clearing first drops any zones added earlier, so only the full-chunk zone below
            // remains.
            cameraZoneList.Clear();
            // The rectangle is the chunk's full tile size; this cap passes 13, 13 where Cap2, Cap4
            // and Cap5 pass 12, 12.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, ChunkWidth_TileSpace, ChunkHeight_TileSpace), ChunkID, CameraMinX_TileSpace, CameraMaxX_TileSpace, 13, 13, null, null, -1, false, -1, -1, -1, -1, -1, -1));
        }
        //-------------------------------------
        #endregion
    }
}
