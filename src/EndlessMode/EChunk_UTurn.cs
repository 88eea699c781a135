/*
 * Reflects this chunk for right-to-left runs: positions are mirrored across the chunk's
 * world-space x range, the background, collision and foreground grids are mirrored and their start
 * and end found again, and the start and end tiles are swapped, with 15 written at the new start
 * and 16 at the new end.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Generic U-turn chunk. Mirrors its grids and swaps its start and end when running right to left.
    /// </summary>
    [Serializable()]
    public abstract class EChunk_UTurn : EnvChunk
    {
        protected EChunk_UTurn() : base() { }

        #region Tile Transformations

        protected override Vector2 ProcessPosition(Vector2 position_chunkSpace)
        {
            Vector2 processed = ChunkTopLeft_WorldSpace + position_chunkSpace;
            // Reflects x within the chunk's bounds. For example, with min 100, max 500 and
            // processed x 150, the result is 500 + (100 - 150) = 450.
            if (IsRightToLeft) return new Vector2(ChunkMaxX_WorldSpace + (ChunkMinX_WorldSpace - processed.X), processed.Y);
            return processed;
        }

        protected override void Chunk_ChangeRightToLeft()
        {
            grid_BG = MirrorGrid(Grid_BG);
            grid_Collision = MirrorGrid(Grid_Collision);
            grid_FG = MirrorGrid(Grid_FG);
            Chunk_FindStartAndEnd();
        }

        protected override void Chunk_MirrorLayout()
        {
            // Keeps the old start before it is overwritten, so the two values can be swapped.
            Vector2 p_collisionStart = ChunkStart_TileSpace;
            chunkStart_tileSpace = chunkEnd_tileSpace;
            chunkEnd_tileSpace = p_collisionStart;
            // Grids are indexed as [y, x]. This must come after the swap so each marker lands on
            // its new tile.
            Grid_Collision[(int)ChunkStart_TileSpace.Y, (int)ChunkStart_TileSpace.X] = 15;
            Grid_Collision[(int)ChunkEnd_TileSpace.Y, (int)ChunkEnd_TileSpace.X] = 16;
        }

        protected override int GetMirroredTile(int tileID)
        {
            // Returns 15 and 16 unchanged so mirroring the grid keeps the start and end marker
            // values.
            if (tileID == 15 || tileID == 16) return tileID;
            return base.GetMirroredTile(tileID);
        }

        #endregion
    }
}
