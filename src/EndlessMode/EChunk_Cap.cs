using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Generic "cap" chunk with GO signs, pinned camera, health pickup, and persistent style grading.
    /// </summary>
    [Serializable()]
    public abstract class EChunk_Cap : EnvChunk
    {
        bool isEnvironmentEnd = false;
        bool isEnvironmentStart = false;

        /// <summary>
        /// After this chunk is marked as the environment start, keep the camera pinned until this timer runs out
        /// so that the transition into the new environment looks smooth.
        /// </summary>
        float environmentStartTimer = 0;

        /// <summary>
        /// After this chunk is marked as the environment end, persist the player's current style
        /// until this timer reaches the persist time so they cannot immediately lose it by standing still.
        /// </summary>
        float environmentEndStyleTimer = 0;

        /// <summary>
        /// Milliseconds, since the timer counting toward it is advanced by elapsedTimeMilliseconds
        /// each update.
        /// </summary>
        int STYLE_PERSIST_TIME { get { return 5000; } }

        protected EChunk_Cap() : base() { }

        protected override Vector2 ProcessPosition(Vector2 position_chunkSpace)
        {
            // Plain offset with no mirroring, unlike the U-turn chunk, so cap layouts are not
            // flipped by this transform.
            return ChunkTopLeft_WorldSpace + position_chunkSpace;
        }

        /// <summary>
        /// An environment end places a GO sign; an environment start may spawn a health pickup.
        /// </summary>
        public sealed override void PopulateEntities()
        {
            if (IsEnvironmentEnd)
            {
                // Sign sits 7 tiles left of and 1 tile above the chunk end; when right to left, X
                // moves to 8 tiles past the end instead.
                Vector2 signPos = (ChunkOffset_TileSpace + ChunkEnd_TileSpace + new Vector2(-7, -1)) * Game1.TileSize;
                if (IsRightToLeft) signPos.X = (ChunkOffset_TileSpace.X + ChunkEnd_TileSpace.X + 8) * Game1.TileSize;
                WE_GoSign goSign = MIRIZOEntityEngine.MakeGenericEntity<WE_GoSign>(signPos, Vector2.Zero);
                // The sign points in the direction of travel: right unless the level runs right to
                // left.
                goSign.PointingRight = !IsRightToLeft;
                goSign.Active = true;
            }
            // No pickup in the first environment (number 0), at full health, or under the
            // no-health daily mutator.
            if (IsEnvironmentStart && MIRIZOEndlessModeEngine.CurrentEnvironmentNumber > 0 && Player.Health < Player.MaxHealth && !MIRIZOEndlessModeEngine.DailyMutator_NoHealth)
            {
                SpawnHealthPickup();
            }

            base.PopulateEntities();
        }

        /// <summary>
        /// Called at the start of a later environment if the player does not have full health
        /// and health is not disabled by the daily mutator. Default implementation does nothing.
        /// </summary>
        protected virtual void SpawnHealthPickup()
        {
        }

        #region Properties

        /// <summary>
        /// If true, this chunk is the last chunk of its environment.
        /// </summary>
        public bool IsEnvironmentEnd { get { return isEnvironmentEnd; } }

        /// <summary>
        /// If true, this chunk is the first chunk to act on the player in the new environment.
        /// </summary>
        public bool IsEnvironmentStart { get { return isEnvironmentStart; } }

        /// <summary>
        /// Tile-space x where the left edge of the camera clamp lies.
        /// </summary>
        protected int CameraMinX_TileSpace
        {
            get
            {
                // The hallway side gets a clamp 23 tiles in from the left edge; otherwise the
                // camera may run 16 tiles past the chunk on the left.
                if ((IsEnvironmentStart && !IsRightToLeft) || (IsEnvironmentEnd && IsRightToLeft)) return 23;
                return -16;
            }
        }

        /// <summary>
        /// Tile-space x where the right edge of the camera clamp lies.
        /// </summary>
        protected int CameraMaxX_TileSpace
        {
            get
            {
                // Mirror of the min clamp: 23 tiles in from the right edge on the hallway side,
                // else 16 tiles beyond the chunk width.
                if ((IsEnvironmentStart && IsRightToLeft) || (IsEnvironmentEnd && !IsRightToLeft)) return ChunkWidth_TileSpace - 23;
                return ChunkWidth_TileSpace + 16;
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Marks this chunk as the one that ends the current environment.
        /// The player's style persists for a while, and reaching the hallway ends the environment.
        /// </summary>
        public void MarkAs_EnvironmentEnd()
        {
            isEnvironmentEnd = true;
            // Must follow setting the flag, because the camera zone reads the clamp properties,
            // which depend on IsEnvironmentEnd.
            MakeSpecialCameraZones();
            environmentEndStyleTimer = 0;
        }

        /// <summary>
        /// Marks this chunk as the first chunk of the new environment.
        /// We pin the camera for a short time to make the environment transition look smooth and natural.
        /// </summary>
        public void MarkAs_EnvironmentStart()
        {
            isEnvironmentStart = true;
            // Called after the flag is set so the clamp properties already see this chunk as an
            // environment start.
            MakeSpecialCameraZones();
            // Counted down in UpdateActive by elapsed milliseconds, so the camera stays snapped
            // for about 50 ms.
            environmentStartTimer = 50;
        }

        /// <summary>
        /// EnvChunk_Cap always has a single camera zone so it can pin the camera to the level end.
        /// </summary>
        protected virtual void MakeSpecialCameraZones()
        {
            // Clears any existing zones so the chunk keeps exactly one zone, and marking both
            // start and end does not stack zones.
            cameraZoneList.Clear();
            // The camera's vertical clamp runs from tile 2 to 14 tiles above the chunk bottom.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, ChunkWidth_TileSpace, ChunkHeight_TileSpace), 1, CameraMinX_TileSpace, CameraMaxX_TileSpace, 2, ChunkHeight_TileSpace - 14));
        }

        #endregion

        #region Update

        public override void UpdateActive(float elapsedTimeMilliseconds)
        {
            if (environmentStartTimer > 0)
            {
                environmentStartTimer -= elapsedTimeMilliseconds;
                // Guards the index below; the zone list is only filled once the chunk has been
                // marked.
                if (cameraZoneList.Count > 0)
                {
                    int x = cameraZoneList[0].ClampMinX;
                    // Snaps to the clamp edge on the side the player enters from: the min edge
                    // left to right, the max edge right to left.
                    if (IsRightToLeft) x = cameraZoneList[0].ClampMaxX;
                    int y = cameraZoneList[0].ClampMaxY;
                    Game1.Camera.Snap(new Vector2(x, y));
                }
            }
            // Persists style only while the timer is below 5000, so it stops after about five
            // seconds in the chunk.
            if (isEnvironmentEnd && environmentEndStyleTimer < STYLE_PERSIST_TIME)
            {
                MIRIZOStyleEngine.Persist();
                environmentEndStyleTimer += elapsedTimeMilliseconds;
            }
            // Evaluate what to do with the player based on the type of chunk it is.
            if ((isEnvironmentStart && !IsRightToLeft) || (isEnvironmentEnd && IsRightToLeft))
            {
                if (isEnvironmentStart || isEnvironmentEnd)
                {
                    // The hallway edge is 4 tiles in from the chunk's left edge; players left of
                    // it are pushed back onto it.
                    int hallwayX = (int)ChunkTopLeft_WorldSpace.X + (4 * Game1.TileSize);
                    if (Game1.Player.Center.X < hallwayX) Game1.Player.Teleport(new Vector2(hallwayX, Game1.Player.Center.Y));
                    if (Game1.IsCoop) if (Game1.PlayerTwo.Center.X < hallwayX) Game1.PlayerTwo.Teleport(new Vector2(hallwayX, Game1.PlayerTwo.Center.Y));
                    if (IsEnvironmentEnd)
                    {
                        // Reaching within one tile of the hallway edge ends the environment; only
                        // player one triggers this.
                        if (Game1.Player.Center.X < hallwayX + Game1.TileSize) MIRIZOEndlessModeEngine.GoToNextEnvironment();
                    }
                }
            }
            else if ((isEnvironmentStart && IsRightToLeft) || (isEnvironmentEnd && !IsRightToLeft))
            {
                if (isEnvironmentStart || isEnvironmentEnd)
                {
                    // Same rule mirrored: the hallway edge is 4 tiles in from the chunk's right
                    // edge.
                    int hallwayX = (int)ChunkBottomRight_WorldSpace.X - (4 * Game1.TileSize);
                    if (Game1.Player.Center.X > hallwayX) Game1.Player.Teleport(new Vector2(hallwayX, Game1.Player.Center.Y));
                    if (Game1.IsCoop) if (Game1.PlayerTwo.Center.X > hallwayX) Game1.PlayerTwo.Teleport(new Vector2(hallwayX, Game1.PlayerTwo.Center.Y));
                    if (IsEnvironmentEnd)
                    {
                        if (Game1.Player.Center.X > hallwayX - Game1.TileSize) MIRIZOEndlessModeEngine.GoToNextEnvironment();
                    }
                }
            }
            // Base update runs last, after the camera snap, style persist and player clamping.
            base.UpdateActive(elapsedTimeMilliseconds);
        }

        #endregion
    }
}
