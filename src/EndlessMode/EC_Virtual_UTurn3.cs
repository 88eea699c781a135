/*
 * Sets up one Virtual Mode U-turn chunk in three steps. InitializeGrids loads the level asset by
 * path and then runs the base grid setup. PopulateCameraZones adds five zones to the inherited
 * cameraZoneList, with IDs from ChunkID to ChunkID + 3. PopulateEntities spawns the enemies, and
 * one pair of air enemies changes position and first flag with the chunk's direction and
 * mirroring.
 */
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode;

/// <summary>
/// A class that describes an Endless Mode environment chunk located in Virtual Mode.
/// </summary>
[System.Serializable]
public class EC_Virtual_UTurn3 : EChunk_UTurn
{
    #region Constructors

    /// <summary>
    /// Creates a new instance of an 'EChunk' object.
    /// </summary>
    public EC_Virtual_UTurn3() : base() { }

    #endregion

    #region Base Methods

    /// <summary>
    /// Initializes and assigns default values to all grids for this Environment Chunk.
    /// </summary>
    public override void InitializeGrids()
    {
        LoadLevel("Endless/Virtual/uturn/uturn_3");

        /// Call Base Method.
        base.InitializeGrids();
    }

    /// <summary>
    /// Populates a list of CameraZone objects for this Environment Chunk.
    /// </summary>
    public override void PopulateCameraZones()
    {
        // Rectangle(-1, 0, 33, 28) starts one column left of zero, so it spans x -1 to 31 and y 0
        // to 27.
        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(-1, 0, 33, 28),
            this.ChunkID,
            null, null, 13.0f, 13.0f, null, null, -1.0f, false,
            -1.0f, -1.0f, -1.0f, -1.0f, 21.0f, 24.0f));

        // This zone and the next share ChunkID + 1 and identical settings. Their rectangles meet
        // at column 9 over rows 55 to 58, which makes one bent region. The offset term divides,
        // truncates and then negates: a CameraOffset.X / TileSize of 2.5 gives -2.
        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(0, 49, 10, 12),
            this.ChunkID + 1,
            null, null, 21.0f, 52.0f,
            -(int)(MIRIZOEndlessModeEngine.CurrentEnvironment.CameraOffset.X / Game1.TileSize), null, -1.0f, false,
            -1.0f, -1.0f, -1.0f, -1.0f));

        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(9, 55, 9, 4),
            this.ChunkID + 1,
            null, null, 21.0f, 52.0f,
            -(int)(MIRIZOEndlessModeEngine.CurrentEnvironment.CameraOffset.X / Game1.TileSize), null, -1.0f, false,
            -1.0f, -1.0f, -1.0f, -1.0f));

        // Zones ChunkID + 2 and ChunkID + 3 cover x 5 to 30 by y 33 to 62 and x 29 to 55 by y 0 to
        // 44. They overlap at columns 29 and 30 for rows 33 to 44.
        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(5, 33, 26, 30),
            this.ChunkID + 2,
            26.0f, 38.0f, 38.0f, 51.0f,
            0, 4, 0.475f, true, 20.0f, 0.1f));

        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(29, 0, 27, 45),
            this.ChunkID + 3,
            26.0f, 38.0f, 21.0f, 41.0f,
            0, 4, 0.475f, true, 45.0f, 0.1f));
    }

    /// <summary>
    /// Populates and adds all objects for this Ecvironment Chunk.
    /// </summary>
    public override void PopulateEntities()
    {
        SpawnGenericEnemy_Ground(new Vector2(5.0f, 19.0f), true, null, true, true);
        SpawnGenericEnemy_Ground(new Vector2(18.0f, 23.0f), true, null, false, true);
        SpawnGenericEnemy_Air(new Vector2(28.0f, 15.0f), false, true, true);
        SpawnGenericEnemy_Air(new Vector2(32.0f, 17.0f), false, true, true);
        SpawnGenericEnemy_Turret(new Vector2(53.0f, 23.0f), -120.0f, null, false, true);
        SpawnGenericEnemy_Ground(new Vector2(53.0f, 38.0f), false, null, false, true);

        SpawnGenericEnemy_Ground(new Vector2(32.0f, 43.0f), true, null, true, true);
        // True when exactly one of IsRightToLeft and IsLayoutMirrored is set. When both match, the
        // pair spawns at x 19 and 23 with the first flag true instead.
        if (this.IsRightToLeft != this.IsLayoutMirrored)
        {
            SpawnGenericEnemy_Air(new Vector2(37.0f, 36.0f), false, true, true);
            SpawnGenericEnemy_Air(new Vector2(41.0f, 37.0f), false, true, true);
        }
        else
        {
            SpawnGenericEnemy_Air(new Vector2(19.0f, 36.0f), true, true, true);
            SpawnGenericEnemy_Air(new Vector2(23.0f, 35.0f), true, true, true);
        }

        SpawnGenericEnemy_Turret(new Vector2(10.0f, 40.0f), 120.0f, null, false, true);

        SpawnGenericEnemy_Air(new Vector2(9.0f, 53.0f), true, true, true);
        SpawnGenericEnemy_Air(new Vector2(13.0f, 51.0f), true, true, true);
    }

    #endregion
}
