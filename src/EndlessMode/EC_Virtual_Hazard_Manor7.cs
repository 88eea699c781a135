/*
 * Defines a tall endless-mode hazard chunk. It loads its layout, stacks five camera zones, places
 * two sized blocking volumes and spawns guppy spawners, hairballs, air and ground enemies and an
 * invader. Each active update damages any unhurt player whose center is below tile row 67 and
 * teleports one already hurt to a single fixed tile low in the chunk. Player two is checked only
 * in co-op, and the base update runs last.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Manor7 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Manor7()
            : base()
        {

        }

        public override void InitializeGrids()
        {
            LoadLevel(@"Endless/Virtual/hazard/manor/hazard_manor_7");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 47, 15, 15), ChunkID, null, null, 53f, 53f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(48, 0, 16, 24), ChunkID + 3, 35f, null, 15f, 26f, null, -2, -1f, true, -1f, -1f, -1f, -1f, 15f, 18f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 64, 28), ChunkID + 3, 35f, null, 15f, 53f, null, -2, 0.48f, true, 38f, 0.1f, -1f, -1f, 15f, 18f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 40, 64, 32), ChunkID + 1, null, 36f, 15f, 53f, null, -2, 0.48f, true, 38f, 0.2f));
            // The last zone spans 128 by 128 tiles, far beyond the others, and shares the ChunkID
            // + 1 reference with the zone added just before it.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 128, 128), ChunkID + 1, 36f, 36f, 15f, 53f, null, -2, 0.48f, true, 38f, 0.8f));
        }

        public override void PopulateEntities()
        {
            // The position goes through ProcessPosition in world units, while width and height are
            // set afterwards as tile counts times TileSize: 6 by 44 tiles here.
            BlockingVolume blockingLeft = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(11f, 22f) * Game1.TileSize), Vector2.Zero);
            blockingLeft.Width = 6 * Game1.TileSize;
            blockingLeft.Height = 44 * Game1.TileSize;

            // The local is reused, and this second volume is 6 by 42 tiles at tile (60, 50).
            blockingLeft = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(ProcessPosition(new Vector2(60f, 50f) * Game1.TileSize), Vector2.Zero);
            blockingLeft.Width = 6 * Game1.TileSize;
            blockingLeft.Height = 42 * Game1.TileSize;

            Spawn_ManorGuppySpawner(new Vector2(14f, 27f), 1, 2, 8);
            Spawn_ManorGuppySpawner(new Vector2(57f, 43f), 3, 2, 8);

            // Adds one more spawner beside each of the first two, using the same second to fourth
            // arguments.
            if (MIRIZOEndlessModeEngine.GetRandomBool((int)MathHelper.Clamp(MIRIZOEndlessModeEngine.CurrentEnvironmentNumber * 20, 0f, 100f)))
            {
                Spawn_ManorGuppySpawner(new Vector2(14f, 17f), 1, 2, 8);
                Spawn_ManorGuppySpawner(new Vector2(57f, 55f), 3, 2, 8);
            }

            Spawn_ManorKittyHairball(new Vector2(38f, 49f), false, false, true);
            Spawn_ManorKittyHairball(new Vector2(27f, 33f), true, false, true);

            SpawnGenericEnemy_Air(new Vector2(16f, 52f), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(25f, 50f), false, true, false);

            // A ground enemy given a random invader weapon and an invader are spawned on the same
            // tile, (47, 26).
            SpawnGenericEnemy_Ground(new Vector2(47f, 26f), false, GetRandomInvaderWeapon(), true, false);
            Spawn_Invader(new Vector2(47f, 26f), null, false, true, false);

            SpawnGenericEnemy_Ground(new Vector2(6f, 60f), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(61f, 24f), false, null, true, false);
        }

        public override void UpdateActive(float elapsedTimeMilliseconds)
        {
            int hazardHeight = (int)(ChunkOffset_TileSpace.Y + 67f) * Game1.TileSize;
            if (Game1.Player.Center.Y > hazardHeight)
            {
                if (!Game1.Player.IsHurt)
                {
                    Game1.Player.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 20, null);
                }
                else
                {
                    teleportPlayerToSafeLocation(Game1.Player);
                }
            }

            if (Game1.IsCoop)
            {
                if (Game1.PlayerTwo.Center.Y > hazardHeight)
                {
                    if (!Game1.PlayerTwo.IsHurt)
                    {
                        Game1.PlayerTwo.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 20, null);
                    }
                    else
                    {
                        teleportPlayerToSafeLocation(Game1.PlayerTwo);
                    }
                }
            }

            base.UpdateActive(elapsedTimeMilliseconds);
        }

        private void teleportPlayerToSafeLocation(Player playerToTeleport)
        {
            // The target tile (19, 58) sits nine rows above the row-67 damage line.
            playerToTeleport.Teleport(ProcessPosition(new Vector2(19f, 58f) * Game1.TileSize));
            playerToTeleport.Velocity = Vector2.Zero;
            playerToTeleport.MakeParticle_Respawn();
        }
    }
}
