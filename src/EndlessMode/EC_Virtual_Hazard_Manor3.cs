/*
 * Defines a manor hazard chunk that loads hazard_manor_3, registers four camera zones, and fills
 * the room with three barrels plus air and ground enemies. One spawner is added only when a random
 * roll passes. The argument to that roll rises with the current environment number, so the spawn
 * varies from run to run.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Manor3 : EChunk_Hazard
    {        
        public EC_Virtual_Hazard_Manor3()
            : base()
        {
        }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/manor/hazard_manor_3");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 39, 30, 14), ChunkID + 1, null, null, 44f, 44f, null, -2, -1, true, -1, -1, -1, -1, -1f, -1f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(15, 0, 39, 27), ChunkID + 3, 22f, null, 15f, 32f, null, -2, -1, true, -1, -1, -1, -1, 15f, 15f));
            // 64 - 11 is 53, so this zone runs from x 53 to the right edge at 64, which is the
            // width of the full-chunk zone below. The conditional spawner at (58, 2) sits inside
            // it.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(64 - 11, 0, 11, 24), ChunkID + 4, null, null, 15f, 15f, null, null, -1, false, -1, -1, -1, -1, -1f, -1f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 64, 56), ChunkID, 19f, 41f, 15f, 44f, 0, -2, -1, true, 30f, 0.2f, -1f, -1f, -1f, -1f));
        }

        /// <summary>
        /// CurrentEnvironmentNumber * 20 goes through XNA's float MathHelper.Clamp to 0..100 and is
        /// then cast back to int. Environment 2 gives 40, environment 5 or higher gives 100, and a
        /// negative number gives 0.
        /// </summary>
        public override void PopulateEntities()
        {
            //Spawns Ks sometimes...
            if(MIRIZOEndlessModeEngine.GetRandomBool((int)MathHelper.Clamp(MIRIZOEndlessModeEngine.CurrentEnvironmentNumber * 20, 0, 100)))
            {
                Spawn_ManorGuppySpawner(new Vector2(58, 2), 0, 10, 2);
            }
            
            //Manor Barrels
            Spawn_ManorKittyBarrel(new Vector2(46, 21), false, true, false);
            Spawn_ManorKittyBarrel(new Vector2(8, 33), true, false, true);
            Spawn_ManorKittyBarrel(new Vector2(52, 45), false, false, true);

            //Air creatures
            SpawnGenericEnemy_Air(new Vector2(37, 37), false, false, true);
            SpawnGenericEnemy_Air(new Vector2(54, 15), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(58, 13), false, true, false);
            
            //Ground creatures
            SpawnGenericEnemy_Ground(new Vector2(5, 51), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(27, 49), false, null, true, false);
        }
    }
}
