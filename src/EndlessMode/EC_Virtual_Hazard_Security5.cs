/*
 * Defines a security hazard chunk whose door is tied to two buttons. PopulateEntities spawns the
 * buttons first, gathers them in a list and hands that list to the door, so the buttons must exist
 * before the door is made. It also adds a laser trap, a drone and an air enemy, and registers one
 * camera zone.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Security hazard chunk with a door opened by shooting two buttons.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Security5 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Security5() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/security/hazard_security_5");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 56, 26), ChunkID, null, null, 15f, 15f, null));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // The buttons are on the side of the door that the player comes in from.
            bool entersFromLeft = IsLayoutMirrored == IsRightToLeft;
            List<WE_SecurityButton> buttons = new List<WE_SecurityButton>();
            // The equality is true when both flags match. In that case the buttons go at X 12 and
            // 24, left of the door at 34; otherwise they go at 52 and 44, right of the door.
            buttons.Add(Spawn_SecurityButton(new Vector2(entersFromLeft ? 12 : 52, 1), 2));
            buttons.Add(Spawn_SecurityButton(new Vector2(entersFromLeft ? 24 : 44, 1), 2));
            Spawn_SecurityButtonDoor(new Vector2(34, 12.5f), 24, false, buttons);
            Spawn_SecurityLaserTrap(new Vector2(46, 1), 160, 200, false);
            Spawn_SecurityDrone(new Vector2(18, 14), false);
            SpawnGenericEnemy_Air(new Vector2(42, 14), false, true, false);
        }
        //-------------------------------------
        #endregion
    }
}
