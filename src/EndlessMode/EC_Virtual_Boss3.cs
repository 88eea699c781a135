/*
 * Sets up one boss chunk with a room one row taller than Boss2's. InitializeGrids loads the level
 * and sets the room bounds and door rows. PopulateCameraZones then reads those bounds, so the
 * grids must be initialized first.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Boss3 : EChunk_Boss
    {
        public EC_Virtual_Boss3() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/boss/boss_3_spikes");
            bossRoom_MinX       = 18;
            bossRoom_MaxX       = 62;
            bossRoom_MinY       = 4;
            // The room bottom is row 27 here, so every bossRoom_MaxY - 8 below gives 19.
            bossRoom_MaxY       = 27;
            bossRoomDoor_MinY   = 18;
            bossRoomDoor_MaxY   = 25;
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 10, 18, 17), ChunkID, null, null, bossRoom_MaxY - 8, bossRoom_MaxY - 8, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            // Only the right zone passes 16, 16 in its last two arguments; the other zones pass
            // -1.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(62, 11, 18, 16), ChunkID, null, null, bossRoom_MaxY - 8, bossRoom_MaxY - 8, null, null, -1, false, -1, -1, -1, -1, 16, 16));
            // Its values are 4 + 9 = 13 and 27 - 8 = 19. The rectangle starts at column 17, one
            // tile left of bossRoom_MinX.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(17, 3, 46, 26), ChunkID, null, null, bossRoom_MinY + 9, bossRoom_MaxY - 8, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            base.PopulateCameraZones();
        }
        //-------------------------------------
        #endregion
    }
}
