/*
 * Defines an endless-mode chunk built from the standard_3_jumping level, with two camera zones, a
 * shielded Invader, air and ground enemies, and a Manor or Lava hazard when the engine allows one.
 * UpdateActive also adds a pit rule. Each frame, any player whose center is below tile row 38 of
 * the chunk either takes damage or, if already hurt, is sent to a fixed safe tile through
 * teleportPlayerToSafeLocation. These checks run before the base UpdateActive.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Standard3 : EChunk_Standard
    {
        public EC_Virtual_Standard3()
        {

        }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/standard/standard_3_jumping");

            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // This narrower zone, 16 tiles wide from x 38, is tagged with ChunkID + 1 rather than
            // ChunkID and adds a right-side Y clamp of 17.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(38, 0, 16, 24), ChunkID + 1, null, null, 17, 22, null, -2, -1, true, clampMinY_rightSide_inTiles: 17, clampMaxY_rightSide_inTiles: 17));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(00, 00, 54, 42), ChunkID, null, null, 17, 24, null, -2, -1, true));
        }

        public override void PopulateEntities()
        {
            Spawn_Invader(new Vector2(35, 22), invaderBackpack: InvaderBackpackType.Shield);
            SpawnGenericEnemy_Air(new Vector2(18, 18));
            SpawnGenericEnemy_Air(new Vector2(21, 19));

            SpawnGenericEnemy_Ground(new Vector2(6, 30));
            SpawnGenericEnemy_Ground(new Vector2(22, 27));
            SpawnGenericEnemy_Ground(new Vector2(45, 18));

            EndlessEnvironmentType environmentType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();
            switch (environmentType)
            {
                case EndlessEnvironmentType.Manor:
                case EndlessEnvironmentType.Lava:
                    if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard())
                    {
                        switch(environmentType)
                        {
                            case EndlessEnvironmentType.Manor:
                                Spawn_ManorGuppySpawner(new Vector2(28, 38), 0, 8, 2);
                                break;
                            case EndlessEnvironmentType.Lava:
                                Spawn_LavaGeyser(new Vector2(13, 17), direction: 1);
                                Spawn_LavaGeyser(new Vector2(34, 26), direction: 3);
                                break;
                        }
                    }
                    break;
            }
        }

        public override void UpdateActive(float elapsedTimeMilliseconds)
        {
            // The cast truncates the tile row before it is scaled to pixels. With
            // ChunkOffset_TileSpace.Y at 10, the row is 48 and the threshold is 48 * TileSize.
            int yDestructionSpace = (int)(ChunkOffset_TileSpace.Y + 38) * Game1.TileSize;

            if(Game1.Player.Center.Y > yDestructionSpace)
            {
                // A player who is not hurt takes environmental damage scaled by difficulty. A
                // player who is already hurt is moved to safety instead, so this branch never
                // damages a hurt player again.
                if(!Game1.Player.IsHurt)
                    Game1.Player.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 20);
                else
                    teleportPlayerToSafeLocation(Game1.Player);
            }

            // The second player is checked against the same threshold, but only in co-op.
            if(Game1.IsCoop)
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
            // Tile (16, 30) is scaled to pixels and passed through ProcessPosition before the
            // teleport. Velocity is then zeroed so the fall speed does not carry over.
            playerToTeleport.Teleport(ProcessPosition(new Vector2(16, 30) * Game1.TileSize));
            playerToTeleport.Velocity = Vector2.Zero;
            playerToTeleport.MakeParticle_Respawn();
        }
    }
}
