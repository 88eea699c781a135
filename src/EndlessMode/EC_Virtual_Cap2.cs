/*
 * Sets up one cap chunk. InitializeGrids loads its level, and SpawnHealthPickup places a health
 * pickup at a fixed tile. MakeSpecialCameraZones discards earlier camera zones and adds one
 * covering the whole chunk.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Cap2 : EChunk_Cap
    {
        public EC_Virtual_Cap2() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/cap/cap_2");
            base.InitializeGrids();
        }
        //-------------------------------------
        protected override void SpawnHealthPickup()
        {
            // The pickup goes 15 tiles right and 6 down from the chunk's top-left corner, scaled
            // by Game1.TileSize, with zero velocity.
            MIRIZOEntityEngine.MakeGenericEntity<HealthPickup>(ChunkTopLeft_WorldSpace + new Vector2(15, 6) * Game1.TileSize, Vector2.Zero);
        }
        //-------------------------------------
        protected override void MakeSpecialCameraZones()
        {
            // Clearing first drops any zones added before this call, leaving just the one added
            // below.
            cameraZoneList.Clear();
            // The zone covers the chunk's full tile width and height and uses the camera X limits
            // the chunk exposes.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, ChunkWidth_TileSpace, ChunkHeight_TileSpace), ChunkID, CameraMinX_TileSpace, CameraMaxX_TileSpace, 12, 12, null, null, -1, false, -1, -1, -1, -1, -1, -1));
        }
        //-------------------------------------
        #endregion
    }
}
