/*
 * Sets up a U-turn chunk from the uturn_1 level. It derives from EChunk_UTurn rather than
 * EChunk_Standard. Three camera zones are registered: one top-left, one bottom-left whose offset
 * argument depends on the current environment, and a tall zone over x 14–47 covering all 64 rows.
 * Enemies spawn from a fixed list with no layout branch, from y 10 near the top down to y 58 near
 * the bottom.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Serializable opts the chunk into .NET serialization.
    /// </summary>
    [Serializable]
    public class EC_Virtual_UTurn1 : EChunk_UTurn
    {
        //-----------------------------------------
        // METHODS
        //-----------------------------------------

        //CONSTRUCTOR
        public EC_Virtual_UTurn1() {;}

        //(override) INITIALIZE GRIDS: cameraZoneGrid, environmentGrid, collisionGrid*, & hazardGrid
        public override void InitializeGrids()
        {
            // Zone rectangles and spawn points below are laid out for this level.
            LoadLevel("Endless/Virtual/uturn/uturn_1");

            base.InitializeGrids();
        }

        //(override) POPULATE CAMERA ZONES
        public override void PopulateCameraZones()
        {
            //c.w.t.r.l
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 21, 23), ChunkID, null, null, 10, 13, null, null, -1, false, -1, -1, -1, -1, 21, 21));
            // The environment's CameraOffset.X is divided by the tile size and negated. For
            // example, with an X of 100 and a TileSize of 32, 100 / 32 = 3.125; the int cast
            // truncates toward zero to 3, and -3 is passed. The offset is read each time zones are
            // populated.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 44, 26, 17), ChunkID + 1, null, null, 52, 52, -(int)(MIRIZOEndlessModeEngine.CurrentEnvironment.CameraOffset.X / Game1.TileSize), null, -1, false, -1, -1, -1, -1, -1, -1));
            // This zone spans x 14–47 and y 0–63. It overlaps the top-left zone at x 14–20 and the
            // bottom-left zone (y 44–60) at x 14–25.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(14, 0, 34, 64), ChunkID + 2, 27, 29, 17, 51, 0, 2, -1, true, 29, .7f, -1, -1, -1, -1));
        }

        //(override) POPULATE ENTITIES
        public override void PopulateEntities()
        {
            //INVADER_AirOnly
            SpawnGenericEnemy_Air(new Vector2(8, 10), false, true, true);
            // Paired with the enemy at (8, 10) and given the same flag arguments.
            SpawnGenericEnemy_Air(new Vector2(11, 12), false, true, true);

            //INVADER_MounterOnly
            SpawnGenericEnemy_Turret(new Vector2(41, 17), -110);

            //INVADER_GroundOnly
            SpawnGenericEnemy_Ground(new Vector2(42, 29), false, InvaderWeaponType.Rifle, false, true);

            //INVADER_AirOnly
            SpawnGenericEnemy_Air(new Vector2(20, 30), true, false, true);

            //INVADER_GroundOnly
            SpawnGenericEnemy_Ground(new Vector2(16, 39), true, InvaderWeaponType.Rifle, false, true);

            //INVADER_AirOnly
            SpawnGenericEnemy_Air(new Vector2(38, 42), false, false, true);
            // Paired with (38, 42); the pair sits inside the tall zone's x range.
            SpawnGenericEnemy_Air(new Vector2(41, 44), false, false, true);

            //INVADER_AirOnly
            SpawnGenericEnemy_Air(new Vector2(5, 49), true, true, false);
            // Pairs with (5, 49) above; both lie in the bottom-left zone.
            SpawnGenericEnemy_Air(new Vector2(9, 50), true, true, false);

            //INVADER_GroundOnly
            SpawnGenericEnemy_Ground(new Vector2(6, 58), true, null, true, false);
        }
    }
}
