/*
 * Wide boss arena chunk. InitializeGrids loads the layout and records the room's bounds and door
 * rows, then PopulateCameraZones builds three zones from those bounds before calling the base. The
 * zones read bossRoom_MinY and bossRoom_MaxY, so InitializeGrids has to run first or the zones are
 * built from stale values.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Boss chunk: a walled arena with a door on each side.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Boss4 : EChunk_Boss
    {
        public EC_Virtual_Boss4() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/boss/boss_4_wide");
            // The bounds are set before base.InitializeGrids, so they already hold this layout's
            // values when the base runs.
            bossRoom_MinX       = 18;
            bossRoom_MaxX       = 68;
            bossRoom_MinY       = 4;
            bossRoom_MaxY       = 26;
            bossRoomDoor_MinY   = 18;
            bossRoomDoor_MaxY   = 25;
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            // Left zone from x 0 to 18, ending at bossRoom_MinX. Both values passed are 26 - 8 =
            // 18, the same row as bossRoomDoor_MinY.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 18, 29), ChunkID, null, null, bossRoom_MaxY - 8, bossRoom_MaxY - 8, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            // Right zone starting at bossRoom_MaxX (68) with the same width, so it spans x 68 to
            // 86.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(68, 0, 18, 29), ChunkID, null, null, bossRoom_MaxY - 8, bossRoom_MaxY - 8, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            // Arena zone from x 17 to 69, one column past each room edge, so it overlaps both side
            // zones. Its two values are 4 + 9 = 13 and 26 - 8 = 18.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(17, 0, 52, 27), ChunkID, null, null, bossRoom_MinY + 9, bossRoom_MaxY - 8, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            base.PopulateCameraZones();
        }
        //-------------------------------------
        #endregion
    }
}
