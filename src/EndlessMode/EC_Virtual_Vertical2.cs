using Microsoft.Xna.Framework;


namespace Bleed_II.EndlessMode;

/// <summary>
/// A class that describes an Endless Mode environment chunk located in Virtual Mode.
/// </summary>
[System.Serializable]
public class EC_Virtual_Vertical2 : EChunk_Vertical
{
    #region Constructors

    /// <summary>
    /// Creates a new instance of an 'EChunk' object.
    /// </summary>
    public EC_Virtual_Vertical2() : base() { }

    #endregion

    #region Base Methods

    /// <summary>
    /// Initializes and assigns default values to all grids for this Environment Chunk.
    /// </summary>
    public override void InitializeGrids()
    {
        // The layout is loaded before the base call so grid setup sees this chunk's tiles.
        LoadLevel("Endless/Virtual/vertical/vertical_2");

        /// Call Base Method.
        base.InitializeGrids();
    }

    /// <summary>
    /// Populates a list of CameraZone objects for this Environment Chunk.
    /// </summary>
    public override void PopulateCameraZones()
    {
        // The first three zones all use ChunkID + 1 and split the upper-left area into separate
        // rectangles with their own camera values.
        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(19, 7, 16, 20),
            this.ChunkID + 1,
            null, null, 19.0f, 19.0f, null, 3, -1.0f, true, -1.0f, -1.0f, -1.0f, -1.0f,
            18.0f, 32.0f));

        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(8, 0, 12, 27),
            this.ChunkID + 1,
            null, null, 19.0f, 19.0f, null, null, -1.0f, false));

        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(0, 0, 9, 23),
            this.ChunkID + 1,
            null, null, 13.0f, 13.0f, null, null, -1.0f, false, -1.0f, -1.0f, -1.0f, -1.0f,
            19.0f, 19.0f));

        // These two zones go back to the base ChunkID for the lower-right area.
        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(22, 44, 30, 12),
            this.ChunkID,
            38.0f, null, 19.0f, 45.0f, null, 3, -1.0f, true,
            -1.0f, -1.0f, -1.0f, -1.0f, 19.0f, 48.0f));

        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(51, 41, 11, 16),
            this.ChunkID,
            38.0f, null, 48.0f, 48.0f, null, null, -1.0f, false));

        base.cameraZoneList.Add(new CameraZone(this,
            new Rectangle(20, 0, 35, 56),
            this.ChunkID + 2,
            null, null, 18.0f, 48.0f, 0, 3, 0.475f, true, 39.0f, 1.0f));

        // Unlike the other chunks, this one also adds the base class zones, after its own.
        base.PopulateCameraZones();
    }

    /// <summary>
    /// Populates and adds all objects for this Ecvironment Chunk.
    /// </summary>
    public override void PopulateEntities()
    {
        SpawnGenericEnemy_Ground(new Vector2(3.0f, 20.0f), false, null, true);
        SpawnGenericEnemy_Air(new Vector2(3.0f, 12.0f), false, false, true);
        SpawnGenericEnemy_Air(new Vector2(6.0f, 13.0f), false, false, true);
        SpawnGenericEnemy_Turret(new Vector2(30.0f, 16.0f), -115.0f, null, false, true);
        SpawnGenericEnemy_Air(new Vector2(48.0f, 26.0f), false, false, true);
        SpawnGenericEnemy_Air(new Vector2(49.0f, 29.0f), false, false, true);
        // The only turret with a fixed weapon; the -20 angle aims it closer to straight than the
        // other turrets.
        SpawnGenericEnemy_Turret(new Vector2(47.0f, 34.0f), -20.0f, InvaderWeaponType.Grenade, false, true);
        SpawnGenericEnemy_Air(new Vector2(25.0f, 39.0f), true, false, true);
        SpawnGenericEnemy_Air(new Vector2(25.0f, 42.0f), true, false, true);
        SpawnGenericEnemy_Ground(new Vector2(40.0f, 52.0f), false, null, true, true);
        SpawnGenericEnemy_Ground(new Vector2(54.0f, 54.0f), false, null, true);
    }

    #endregion
}
