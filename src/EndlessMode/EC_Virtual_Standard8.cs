/*
 * Defines an endless-mode chunk from the standard_8_turrets level, with three camera zones, one
 * turret, three air enemies and four ground enemies. It adds a Manor or Lava hazard when the
 * engine allows one. Each frame, UpdateActive checks whether a player's center has dropped below
 * tile row 35 of the chunk. An unhurt player takes environmental damage, and a hurt one is
 * teleported to tile (20, 25) by teleportPlayerToSafeLocation. These checks run before the base
 * update.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Standard8 : EChunk_Standard
    {
        public EC_Virtual_Standard8()
        {

        }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/standard/standard_8_turrets");

            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // The main zone, 35 tiles wide from x 23, keeps ChunkID and lerps X over 35 tiles at
            // 0.1. It clamps Y at 21 on its left side and 16 on its right. The two side zones that
            // follow are both tagged ChunkID + 1, and their clamps of 21 and 16 match the side
            // they border.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(23, 0, 35, 40), ChunkID, clampMinY_inTiles: 21, clampMaxY_inTiles: 21, lerpX_inTiles: 35, lerpX_percent: 0.1f, clampMinY_rightSide_inTiles: 16, clampMaxY_rightSide_inTiles: 16));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 24, 40), ChunkID + 1, clampMinY_inTiles: 21, clampMaxY_inTiles: 21));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(57, 0, 11, 23), ChunkID + 1, clampMinY_inTiles: 16, clampMaxY_inTiles: 16));
        }

        public override void PopulateEntities()
        {
            SpawnGenericEnemy_Turret(new Vector2(12, 14), 115);

            SpawnGenericEnemy_Air(new Vector2(5, 22));
            SpawnGenericEnemy_Air(new Vector2(32, 16));
            SpawnGenericEnemy_Air(new Vector2(36, 13));

            SpawnGenericEnemy_Ground(new Vector2(18, 26));
            SpawnGenericEnemy_Ground(new Vector2(38, 23));
            SpawnGenericEnemy_Ground(new Vector2(46, 17));
            SpawnGenericEnemy_Ground(new Vector2(64, 21));

            EndlessEnvironmentType environmentType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();
            switch (environmentType)
            {
                case EndlessEnvironmentType.Manor:
                case EndlessEnvironmentType.Lava:
                    if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard())
                    {
                        switch (environmentType)
                        {
                            case EndlessEnvironmentType.Manor:
                                Spawn_ManorGuppySpawner(new Vector2(26, 4), 2, 8, 2);
                                Spawn_ManorGuppySpawner(new Vector2(46, 4), 2, 8, 2);
                                break;
                            case EndlessEnvironmentType.Lava:
                                Spawn_LavaGeyser(new Vector2(50, 25), direction: 0);
                                break;
                        }
                    }
                    break;
            }
        }

        public override void UpdateActive(float elapsedTimeMilliseconds)
        {
            // With ChunkOffset_TileSpace.Y at 4.6, the sum 39.6 is truncated to row 39, giving a
            // threshold of 39 * TileSize pixels.
            int yDestructionSpace = (int)(ChunkOffset_TileSpace.Y + 35) * Game1.TileSize;

            if (Game1.Player.Center.Y > yDestructionSpace)
            {
                // Only a player who is not hurt takes damage here. While IsHurt is true, the
                // player is teleported instead of being damaged again.
                if (!Game1.Player.IsHurt)
                    Game1.Player.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 20);
                else
                    teleportPlayerToSafeLocation(Game1.Player);
            }

            // PlayerTwo is tested only in co-op, against the same threshold and with the same
            // choice between damage and teleport.
            if (Game1.IsCoop)
            {
                if (Game1.PlayerTwo.Center.Y > yDestructionSpace)
                {
                    if (!Game1.PlayerTwo.IsHurt)
                        Game1.PlayerTwo.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 20);
                    else
                        teleportPlayerToSafeLocation(Game1.PlayerTwo);
                }
            }
            base.UpdateActive(elapsedTimeMilliseconds);
        }

        private void teleportPlayerToSafeLocation(Player playerToTeleport)
        {
            // The safe tile (20, 25) is ten rows above the row-35 threshold in chunk tile
            // coordinates. It is scaled to pixels and passed through ProcessPosition, and velocity
            // is then zeroed so the fall speed does not carry over.
            playerToTeleport.Teleport(ProcessPosition(new Vector2(20, 25) * Game1.TileSize));
            playerToTeleport.Velocity = Vector2.Zero;
            playerToTeleport.MakeParticle_Respawn();
        }
    }
}
