/*
 * Sets up one boss chunk. InitializeGrids loads the level and records the boss room's tile bounds
 * and door rows. PopulateCameraZones computes camera values from those bounds, so it depends on
 * InitializeGrids having run first.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Boss2 : EChunk_Boss
    {
        public EC_Virtual_Boss2() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/boss/boss_2_basicOpen");
            // These bounds are set before base.InitializeGrids, so the base already sees this
            // room's values when it runs.
            bossRoom_MinX       = 18;
            bossRoom_MaxX       = 62;
            bossRoom_MinY       = 4;
            bossRoom_MaxY       = 26;
            bossRoomDoor_MinY   = 16;
            bossRoomDoor_MaxY   = 25;
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 18, 30), ChunkID, null, null, 21, 21, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            // bossRoom_MaxY - 8 = 26 - 8 = 18, used for both values, so they follow the room if
            // its bottom row changes.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(62, 14, 10, 13), ChunkID, null, null, bossRoom_MaxY - 8, bossRoom_MaxY - 8, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            // The room zone starts at column 17, one tile left of bossRoom_MinX. Unlike the fixed
            // pairs above, its two values differ: 4 + 9 = 13 and 26 - 8 = 18.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(17, 0, 46, 27), ChunkID, null, null, bossRoom_MinY + 9, bossRoom_MaxY - 8, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            base.PopulateCameraZones();
        }
        //-------------------------------------
        #endregion
    }
}
