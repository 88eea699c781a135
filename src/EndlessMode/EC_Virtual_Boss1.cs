/*
 * Boss arena chunk. InitializeGrids loads the layout and records the room's bounds and door rows,
 * then PopulateCameraZones builds three zones from those bounds before calling the base. The zones
 * read bossRoom_MinY and bossRoom_MaxY, so InitializeGrids has to run first or the zones are built
 * from whatever those fields held before.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Boss chunk: a walled arena with a door on each side.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Boss1 : EChunk_Boss
    {
        public EC_Virtual_Boss1() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/boss/boss_1_basic");
            // The bounds are set before base.InitializeGrids, so they already hold this layout's
            // values when the base runs.
            bossRoom_MinX       = 13;
            bossRoom_MaxX       = 53;
            bossRoom_MinY       = 3;
            bossRoom_MaxY       = 25;
            bossRoomDoor_MinY   = 17;
            bossRoomDoor_MaxY   = 24;
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            // Left zone from x 0 to 13, ending at bossRoom_MinX. Both values passed are 25 - 8 =
            // 17, the same row as bossRoomDoor_MinY.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 13, 28), ChunkID, null, null, bossRoom_MaxY - 8, bossRoom_MaxY - 8, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            // Right zone starting at bossRoom_MaxX (53) with the same width, so it spans x 53 to
            // 66.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(53, 0, 13, 28), ChunkID, null, null, bossRoom_MaxY - 8, bossRoom_MaxY - 8, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            // Arena zone from x 12 to 54, one column past each room edge, so it overlaps both side
            // zones. Its two values are 3 + 9 = 12 and 25 - 8 = 17.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(12, 0, 42, 26), ChunkID, null, null, bossRoom_MinY + 9, bossRoom_MaxY - 8, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            base.PopulateCameraZones();
        }
        //-------------------------------------
        #endregion
    }
}
