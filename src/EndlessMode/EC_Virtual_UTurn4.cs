/*
 * Sets up another Virtual Mode U-turn chunk in the same three steps. It loads the level asset and
 * then runs the base grid setup, adds five camera zones with IDs from ChunkID to ChunkID + 3, and
 * spawns enemies. Four turrets are each placed by their own coin flip, so one chunk can take any
 * of sixteen turret layouts.
 */
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode;

/// <summary>
/// A class that describes an Endless Mode environment chunk located in Virtual Mode.
/// </summary>
[System.Serializable]
public class EC_Virtual_UTurn4 : EChunk_UTurn
{
    #region Constructors

    /// <summary>
    /// Creates a new instance of an 'EChunk' object.
    /// </summary>
    public EC_Virtual_UTurn4() : base() { }

    #endregion

    #region Base Methods

    /// <summary>
    /// Initializes and assigns default values to all grids for this Environment Chunk.
    /// </summary>
    public override void InitializeGrids()
    {
        LoadLevel("Endless/Virtual/uturn/uturn_4");

        /// Call Base Method.
        base.InitializeGrids();
    }

    /// <summary>
    /// Populates a list of CameraZone objects for this Environment Chunk.
    /// </summary>
    public override void PopulateCameraZones()
    {
        // This ChunkID + 3 zone is added before the ChunkID zone below it. Their rectangles
        // overlap over x 12 to 19 and y 3 to 16.
        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(12, 3, 18, 14),
            this.ChunkID + 3,
            null, 34.0f, 12.0f, 24.0f, null, 3, -1.0f, true));

        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(0, 3, 20, 17),
            this.ChunkID,
            null, null, 12.0f, 12.0f, null, null, -1.0f, false));

        // These two ChunkID + 1 zones meet at column 17 (x 0 to 17 and x 17 to 45, from row 50
        // down). The offset term is worked out once here as an int from the current environment,
        // so a later change to CameraOffset does not change the value passed in.
        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(0, 50, 18, 20),
            this.ChunkID + 1,
            null, null, 60.0f, 60.0f,
            -(int)(MIRIZOEndlessModeEngine.CurrentEnvironment.CameraOffset.X / Game1.TileSize),
            null, -1.0f, false,
            -1.0f, -1.0f, -1.0f, -1.0f));

        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(17, 50, 29, 14),
            this.ChunkID + 1,
            null, 34.0f, 60.0f, 60.0f,
            -(int)(MIRIZOEndlessModeEngine.CurrentEnvironment.CameraOffset.X / Game1.TileSize),
            3, -1.0f, true, -1.0f, -1.0f, -1.0f, -1.0f,
            48.0f, 54.0f));

        // The widest zone spans x 14 to 51 and y 3 to 66, and it overlaps every other zone in this
        // chunk.
        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(14, 3, 38, 64),
            this.ChunkID + 2,
            32.0f, 34.0f, 14.0f, 56.0f, 0, 3, -1.0f, true,
            33.0f, 0.25f));
    }

    /// <summary>
    /// Populates and adds all objects for this Environment Chunk.
    /// </summary>
    public override void PopulateEntities()
    {
        SpawnGenericEnemy_Air(new Vector2(13.0f, 10.0f), false, true, true);
        SpawnGenericEnemy_Air(new Vector2(26.0f, 12.0f), false, true, true);

        SpawnGenericEnemy_Ground(new Vector2(6.0f, 18.0f), false, null, true, true);
        SpawnGenericEnemy_Ground(new Vector2(20.0f, 16.0f), false, null, true, true);

        // Each turret makes its own GetRandomBool call. For every turret the two choices sit 27
        // columns apart with opposite angles: here x 19 at 90 or x 46 at -90.
        if (MIRIZOEndlessModeEngine.GetRandomBool() == true)
            SpawnGenericEnemy_Turret(new Vector2(19.0f, 24.0f), 90.0f, null, false, true);
        else
            SpawnGenericEnemy_Turret(new Vector2(46.0f, 24.0f), -90.0f, null, false, true);

        if (MIRIZOEndlessModeEngine.GetRandomBool() == true)
            SpawnGenericEnemy_Turret(new Vector2(16.0f, 32.0f), 90.0f, null, false, true);
        else
            SpawnGenericEnemy_Turret(new Vector2(43.0f, 32.0f), -90.0f, null, false, true);

        if (MIRIZOEndlessModeEngine.GetRandomBool() == true)
            SpawnGenericEnemy_Turret(new Vector2(19.0f, 40.0f), 90.0f, null, false, true);
        else
            SpawnGenericEnemy_Turret(new Vector2(46.0f, 40.0f), -90.0f, null, false, true);

        if (MIRIZOEndlessModeEngine.GetRandomBool() == true)
            SpawnGenericEnemy_Turret(new Vector2(22.0f, 48.0f), 90.0f, null, false, true);
        else
            SpawnGenericEnemy_Turret(new Vector2(49.0f, 48.0f), -90.0f, null, false, true);

        SpawnGenericEnemy_Ground(new Vector2(42.0f, 56.0f), false, null, false, true);

        SpawnGenericEnemy_Ground(new Vector2(18.0f, 62.0f), true, null, true, true);
        SpawnGenericEnemy_Air(new Vector2(6.0f, 59.0f), true, true, true);
        SpawnGenericEnemy_Air(new Vector2(9.0f, 57.0f), true, true, true);
    }

    #endregion
}
