/*
 * Defines a safe chunk that loads its layout and registers one camera zone. It has no
 * PopulateEntities override, so it places no entities of its own.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Safe1 : EChunk_Safe
    {
        public EC_Virtual_Safe1() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/safe/safe_1");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            // The zone rectangle starts at Y 3 rather than 0 and spans 20 by 20.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 20, 20), ChunkID, null, null, 12, 12, null));
        }
        //-------------------------------------
        #endregion
    }
}
