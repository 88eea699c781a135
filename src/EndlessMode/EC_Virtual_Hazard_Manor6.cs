/*
 * Defines a wide endless-mode hazard chunk. It loads its layout, covers the 94 by 37 tile area
 * with one camera zone and spawns enemies; two extra guppy spawners are added together on a chance
 * tied to the environment number. Each active update damages an unhurt player whose center lies
 * below tile row 31 of the chunk and teleports one already hurt, checking player two only in
 * co-op. The teleport target is one of two tiles, chosen by which side of column 46 the player is
 * on and by the chunk's mirror and direction flags.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Manor6 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Manor6()
            : base()
        {

        }

        public override void InitializeGrids()
        {
            LoadLevel(@"Endless/Virtual/hazard/manor/hazard_manor_6");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 94, 37), ChunkID, null, null, 17f, 17f));
        }

        public override void PopulateEntities()
        {
            Spawn_ManorKittyHairball(new Vector2(50f, 12f), true, false, true);

            Spawn_ManorGuppySpawner(new Vector2(34f, 33f), 0, 10, 2);
            Spawn_ManorGuppySpawner(new Vector2(58f, 33f), 0, 10, 2);

            // Both extra spawners come or go together. The int is the environment number times 20
            // clamped to 0..100, so environment 1 gives 20.
            if (MIRIZOEndlessModeEngine.GetRandomBool((int)MathHelper.Clamp(MIRIZOEndlessModeEngine.CurrentEnvironmentNumber * 20, 0f, 100f)))
            {
                Spawn_ManorGuppySpawner(new Vector2(22f, 33f), 0, 10, 2);
                Spawn_ManorGuppySpawner(new Vector2(70f, 33f), 0, 10, 2);
            }

            SpawnGenericEnemy_Air(new Vector2(21f, 14f), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(34f, 12f), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(38f, 14f), false, true, false);

            SpawnGenericEnemy_Air(new Vector2(77f, 11f), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(75f, 14f), false, true, false);

            SpawnGenericEnemy_Ground(new Vector2(5f, 22f), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(67f, 15f), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(88f, 21f), false, null, true, false);
        }

        public override void UpdateActive(float elapsedTimeMilliseconds)
        {
            int hazardHeight = (int)(ChunkOffset_TileSpace.Y + 31f) * Game1.TileSize;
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
            // This is the default spot before the side test, and IsRightToLeft swaps it.
            Vector2 respawnLocation = new Vector2(12f, 20f);
            if (IsRightToLeft)
            {
                respawnLocation = new Vector2(83f, 19f);
            }

            // The test for the far spot flips with the flags: when IsLayoutMirrored equals
            // IsRightToLeft it needs the player right of column 46, otherwise left of it. With
            // both flags false, a player at column 60 gets (83, 19) and one at column 30 keeps
            // (12, 20). With IsRightToLeft true and IsLayoutMirrored false, those columns still
            // give the same spots, because the default and the test both flip.
            if ((IsLayoutMirrored == IsRightToLeft && playerToTeleport.Center.X > (ChunkOffset_TileSpace.X + 46f) * Game1.TileSize) || (IsLayoutMirrored != IsRightToLeft && playerToTeleport.Center.X < (ChunkOffset_TileSpace.X + 46f) * Game1.TileSize))
            {
                respawnLocation = new Vector2(83f, 19f);
                if (IsRightToLeft)
                {
                    respawnLocation = new Vector2(12f, 20f);
                }
            }

            playerToTeleport.Teleport(ProcessPosition(respawnLocation * Game1.TileSize));
            playerToTeleport.Velocity = Vector2.Zero;
            playerToTeleport.MakeParticle_Respawn();
        }
    }
}
