using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode;

/// <summary>
/// A class that describes an Endless Mode environment chunk located in Virtual Mode.
/// </summary>
[Serializable]
public class EC_Virtual_Vertical1 : EChunk_Vertical
{
    #region Constructors

    /// <summary>
    /// Creates a new instance of an 'EChunk' object.
    /// </summary>
    public EC_Virtual_Vertical1() : base() { }

    #endregion

    #region Base Methods

    /// <summary>
    /// Initializes and assigns default values to all grids for this Environment Chunk.
    /// </summary>
    public override void InitializeGrids()
    {
        // The layout is loaded before the base call so the base grid setup works on these tiles.
        LoadLevel("Endless/Virtual/vertical/vertical_1");

        /// Call Base Method.
        base.InitializeGrids();
    }

    /// <summary>
    /// Populates a list of CameraZone objects for this Environment Chunk.
    /// </summary>
    public override void PopulateCameraZones()
    {
        // Rectangles are in tile units relative to the chunk, and the zones overlap.
        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(0, 5, 17, 18),
            this.ChunkID,
            null, 21.0f, 14.0f, 14.0f, null, 3, -1.0f, true, -1.0f, -1.0f, -1.0f, -1.0f,
            16.0f, 24.0f));

        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(32, 48, 22, 15),
            this.ChunkID + 1,
            null, null, 54.0f, 54.0f,
            null, null, -1.0f, false));

        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(6, 0, 44, 72),
            this.ChunkID + 2,
            23.0f, 23.0f, 16.0f, 54.0f,
            0, 3, 0.475f, true, 22.0f, 0.7f));
    }

    /// <summary>
    /// Populates and adds all entities for this Environment Chunk.
    /// </summary>
    public override void PopulateEntities()
    {
        SpawnGenericEnemy_Ground(new Vector2(5.0f, 20.0f), false, null, true, true);
        SpawnGenericEnemy_Air(new Vector2(24.0f, 14.0f), false, false, true);
        SpawnGenericEnemy_Turret(new Vector2(31.0f, 17.0f), -110.0f, null, false, true);
        SpawnGenericEnemy_Ground(new Vector2(36.0f, 33.0f), false, null, false, true);
        SpawnGenericEnemy_Air(new Vector2(35.0f, 29.0f), false, false, true);

        // Air enemy placement depends on whether travel direction and mirroring agree.
        if (this.IsRightToLeft == this.IsLayoutMirrored)
            SpawnGenericEnemy_Air(new Vector2(14.0f, 32.0f), true, false, true);
        else
            SpawnGenericEnemy_Air(new Vector2(23.0f, 37.0f), true, false, true);

        // The ground enemy and the turret swap spots. Whichever takes tile (7, 48) gets a random
        // invader weapon, and the turret angle sign flips with its side.
        if (MIRIZOEndlessModeEngine.GetRandomBool() == true)
        {
            SpawnGenericEnemy_Ground(new Vector2(7.0f, 48.0f), true, GetRandomInvaderWeapon(), false, true);
            SpawnGenericEnemy_Turret(new Vector2(33.0f, 46.0f), -120.0f, null, false, true);
        }
        else
        {
            SpawnGenericEnemy_Ground(new Vector2(33.0f, 46.0f), false, null, false, true);
            SpawnGenericEnemy_Turret(new Vector2(7.0f, 48.0f), 120.0f, GetRandomInvaderWeapon(), false, true);
        }

        SpawnGenericEnemy_Ground(new Vector2(38.0f, 59.0f), false, null, true, true);
    }

    /// <summary>
    /// Updates logic for this environment chunk if the player is in it.
    /// </summary>
    /// <param name="elapsedTimeMilliseconds"></param>
    public override void UpdateActive(float elapsedTimeMilliseconds)
    {
        /// Make sure Players are at the correct side in order to prevent 
        /// regressing to a previous Environmment Chunk.
        if (this.IsLayoutMirrored == false)
        {
            // Tile column 43 is mapped through ProcessPosition, so the threshold follows
            // mirroring. Only players above tile row 36 of this chunk are pushed back to it, which
            // keeps them from going back to the previous chunk.
            int xPositionThreshold = (int)ProcessPosition(new Vector2(43.0f, 0.0f) * Game1.TileSize).X;

            if (Game1.Player.Center.Y < (ChunkOffset_TileSpace.Y + 36.0f) * Game1.TileSize)
                if (Game1.Player.Center.X > xPositionThreshold)
                    Game1.Player.Teleport(new Vector2(xPositionThreshold, Game1.Player.Center.Y));

            // PlayerTwo is only checked in co-op.
            if (Game1.IsCoop == true)
                if (Game1.PlayerTwo.Center.Y < (ChunkOffset_TileSpace.Y + 36.0f) * Game1.TileSize)
                    if (Game1.PlayerTwo.Center.X > xPositionThreshold)
                        Game1.PlayerTwo.Teleport(new Vector2(xPositionThreshold, Game1.PlayerTwo.Center.Y));
        }
        else
        {
            // The threshold comes from the same tile column, but on a mirrored layout the blocked
            // side is the lower X values.
            int xPositionThreshold = (int)ProcessPosition(new Vector2(43.0f, 0.0f) * Game1.TileSize).X;

            if (Game1.Player.Center.Y < (ChunkOffset_TileSpace.Y + 36.0f) * Game1.TileSize)
                if (Game1.Player.Center.X < xPositionThreshold)
                    Game1.Player.Teleport(new Vector2(xPositionThreshold, Game1.Player.Center.Y));

            if (Game1.IsCoop == true)
                if (Game1.PlayerTwo.Center.Y < (ChunkOffset_TileSpace.Y + 36.0f) * Game1.TileSize)
                    if (Game1.PlayerTwo.Center.X < xPositionThreshold)
                        Game1.PlayerTwo.Teleport(new Vector2(xPositionThreshold, Game1.PlayerTwo.Center.Y));
        }

        /// Make sure Players don't fall off the map.
        int playerThreshold = (int)(ChunkOffset_TileSpace.Y + 70.0f) * Game1.TileSize;
        // Tile row 70 counts as fallen off. The row offset is cast to int before it is multiplied
        // by TileSize. The first frame below it deals environmental damage; while the player is
        // still hurt, later frames move them to safety, so damage is not applied again every
        // frame.
        if (Game1.Player.Center.Y > playerThreshold)
        {
            if (Game1.Player.IsHurt == false)
                Game1.Player.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 20);
            else
                teleportPlayerToSafeLocation(Game1.Player);
        }

        // PlayerTwo only exists as a check target in co-op, so the fall rule runs for them only
        // then.
        if (Game1.IsCoop == true)
        {
            if (Game1.PlayerTwo.Center.Y > playerThreshold)
            {
                if (Game1.PlayerTwo.IsHurt == false)
                    Game1.PlayerTwo.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 20);
                else
                    teleportPlayerToSafeLocation(Game1.PlayerTwo);
            }
        }

        /// Call Base Method.
        base.UpdateActive(elapsedTimeMilliseconds);
    }

    /// <summary>
    /// Teleports a player to a safe location.
    /// </summary>
    /// <param name="playerToTeleport"></param>
    private void teleportPlayerToSafeLocation(Player playerToTeleport)
    {
        // The safe spot is tile (36, 58) mapped through ProcessPosition so it respects mirroring.
        // Velocity is cleared so fall speed does not carry past the teleport.
        playerToTeleport.Teleport(ProcessPosition(new Vector2(36.0f, 58.0f) * Game1.TileSize));
        playerToTeleport.Velocity = Vector2.Zero;
        playerToTeleport.MakeParticle_Respawn();
    }

    #endregion
}
