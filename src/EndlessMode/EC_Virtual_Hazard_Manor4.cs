/*
 * Defines one endless-mode hazard chunk. It loads its tile layout, registers two camera zones and
 * spawns hairball, guppy-spawner, air and ground enemies; the guppy spawners depend on a chance
 * that rises with the environment number. On each active update, every player whose center is past
 * a fixed row near the bottom of the chunk is handled: one who is not hurt takes environmental
 * damage, and one already hurt is moved back to a fixed tile with velocity cleared. Player two is
 * checked only in co-op, and the base update runs after both checks.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Manor4 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Manor4()
            : base()
        {

        }

        public override void InitializeGrids()
        {
            LoadLevel(@"Endless/Virtual/hazard/manor/hazard_manor_4");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // This zone's rectangle lies wholly inside the second, full-width one. It alone refers
            // to the next chunk's ID and carries the extra trailing settings.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(14, 0, 46, 36), ChunkID + 1, null, null, 17f, 17f, null, null, -1f, false, 37f, 0.15f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 80, 36), ChunkID, null, null, 17f, 17f));
        }

        public override void PopulateEntities()
        {
            Spawn_ManorKittyHairball(new Vector2(32f, 11f), false, false, true);
            Spawn_ManorKittyHairball(new Vector2(42f, 11f), true, false, true);

            // The int passed is the environment number times 20, clamped to 0..100: environment 2
            // gives 40, and 5 or above all give 100. The two draws in this method are independent,
            // and each then picks one of two spots.
            if (MIRIZOEndlessModeEngine.GetRandomBool((int)MathHelper.Clamp(MIRIZOEndlessModeEngine.CurrentEnvironmentNumber * 20, 0f, 100f)))
            {
                if (MIRIZOEndlessModeEngine.GetRandomBool())
                {
                    Spawn_ManorGuppySpawner(new Vector2(24f - 0.5f, 32f), 0, 13, 2);
                }
                else
                {
                    Spawn_ManorGuppySpawner(new Vector2(16f + 0.5f, 0f + 1f), 2, 13, 2);
                }
            }
            if (MIRIZOEndlessModeEngine.GetRandomBool((int)MathHelper.Clamp(MIRIZOEndlessModeEngine.CurrentEnvironmentNumber * 20, 0f, 100f)))
            {
                if (MIRIZOEndlessModeEngine.GetRandomBool())
                {
                    Spawn_ManorGuppySpawner(new Vector2(50f + 0.5f, 32f), 0, 13, 2);
                }
                else
                {
                    Spawn_ManorGuppySpawner(new Vector2(58F - 0.5f, 0f + 1f), 2, 13, 2);
                }
            }

            SpawnGenericEnemy_Air(new Vector2(13f, 15f), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(18f, 16f), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(57f, 12f), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(56f, 16f), false, true, false);

            SpawnGenericEnemy_Ground(new Vector2(5f, 22f), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(67f, 22f), false, null, true, false);
        }

        public override void UpdateActive(float elapsedTimeMilliseconds)
        {
            // The cast truncates the tile row before scaling, so an offset Y of 10.6 gives row 40,
            // which is then multiplied by TileSize.
            int hazardHeight = (int)(ChunkOffset_TileSpace.Y + 30f) * Game1.TileSize;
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
            playerToTeleport.Teleport(ProcessPosition(new Vector2(37f, 21f) * Game1.TileSize));
            // Velocity is cleared so the fall speed from the hazard does not carry over to the new
            // spot.
            playerToTeleport.Velocity = Vector2.Zero;
            playerToTeleport.MakeParticle_Respawn();
        }
    }
}
