/*
 * Runs a horizontally scrolling field of block columns that spans the boss room plus two spare
 * columns on each side. Setting the room size lays out the columns and gives each one fresh
 * blocks. While ScrollSpeed is nonzero, each update moves every column left and wraps any column
 * past the left limit to just behind the rightmost one, with new blocks. Grounded players are
 * carried along by the same distance. respawnBlockColumn spaces out the columns that get tough
 * blocks, using a denser cadence for a short time after MarkDense.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Bleed_II {
    public class B_CrawlingCore_BlockField : Boss {
        private List<B_CrawlingCore_BlockColumn> columnList = new List<B_CrawlingCore_BlockColumn>();
        /// <summary>
        /// Columns respawned since the last tough column, counted across the initial layout and
        /// every wrap-around alike.
        /// </summary>
        private int toughBlockCounter;
        /// <summary>
        /// Milliseconds left in the dense phase. MarkDense sets it to 80 and Update counts it down
        /// by elapsed time.
        /// </summary>
        private float isDenseCounter;
        private float scrollSpeed;

        public B_CrawlingCore_BlockField() {
            Width = 128;
            Height = 128;
            weight = 0;
            maxHealth = 9999;
            alwaysUpdate = true;
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        public void MarkDense() {
            isDenseCounter = 80;
        }

        private int TOUGH_BLOCK_FREQUENCY {
            get {
                if (isDenseCounter <= 0) {
                    return MIRIZODifficultyEngine.GetValue(B_CrawlingCore._toughColumnFreqNormal);
                }
                return MIRIZODifficultyEngine.GetValue(B_CrawlingCore._toughColumnFreqDense);
            }
        }

        public float ScrollSpeed {
            get { return scrollSpeed; }
            set { scrollSpeed = value; }
        }

        public override void Initialize() {
            columnList.Clear();
            scrollSpeed = 0;
            toughBlockCounter = 0;
            isDenseCounter = 0;
            base.Initialize();
        }

        private int EXTRA_COLUMNS {
            get { return 2; }
        }

        private float ColumnMinX {
            // A column wraps only after its center is two full pitches (2 * 192 = 384) left of the
            // room's left edge.
            get { return (BossRoom_MinX - WE_CrawlingCore_Block.BLOCK_DIMENSIONS_FINAL * EXTRA_COLUMNS); }
        }

        private float ColumnMaxX {
            get {
                float maxX = 0;
                foreach (B_CrawlingCore_BlockColumn column in columnList) {
                    if (column.Center.X > maxX) {
                        maxX = column.Center.X;
                    }
                }
                return maxX;
            }
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY) {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            Width = BossRoom_Width;
            Height = BossRoom_Height;
            center = new Vector2(BossRoom_CenterX, BossRoom_CenterY);
            int columnWidth = Width / WE_CrawlingCore_Block.BLOCK_DIMENSIONS_FINAL;
            // Lays out columnWidth + 5 columns, from two pitches left of MinX to two past the last
            // full one. A 1920-wide room gives 10, so i runs from -2 to 12 for 15 columns centered
            // at MinX + 96 + 192 * i.
            for (int i = -EXTRA_COLUMNS; i < columnWidth + EXTRA_COLUMNS + 1; i++) {
                B_CrawlingCore_BlockColumn newColumn = MIRIZOEntityEngine.MakeGenericEntity<B_CrawlingCore_BlockColumn>(new Vector2(MinX + WE_CrawlingCore_Block.BLOCK_DIMENSIONS_FINAL / 2 + WE_CrawlingCore_Block.BLOCK_DIMENSIONS_FINAL * i, Center.Y), Vector2.Zero);
                // The column must receive the room size and build its blocks before
                // respawnBlockColumn can reset and mark them.
                newColumn.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                respawnBlockColumn(newColumn);
                columnList.Add(newColumn);
            }
        }

        public override void Update(float elapsedTimeMilliseconds) {
            if (isDenseCounter > 0) {
                isDenseCounter -= elapsedTimeMilliseconds;
            }
            base.Update(elapsedTimeMilliseconds);
            if (ScrollSpeed != 0) {
                // Math.Abs makes the field scroll left whatever the sign of ScrollSpeed.
                float maxX = ColumnMaxX - Math.Abs(ScrollSpeed);
                foreach (B_CrawlingCore_BlockColumn column in columnList) {
                    column.Move(new Vector2(-Math.Abs(ScrollSpeed), 0));
                    if (column.Center.X < ColumnMinX) {
                        // maxX holds where the rightmost column sits once every column has moved
                        // this frame, so the wrapped column lines up one pitch behind it.
                        maxX += WE_CrawlingCore_Block.BLOCK_DIMENSIONS_FINAL;
                        // Each further wrap in the same frame adds another pitch, so several
                        // wrapped columns line up in order. The column is then refilled, and the
                        // refill counts toward the tough cadence.
                        column.Teleport(new Vector2(maxX, Center.Y));
                        respawnBlockColumn(column);
                    }
                }
                if (Game1.Player.OnGround) {
                    // Grounded players are shifted by the same distance so they keep pace with the
                    // blocks; the second argument passes the current time speed.
                    Game1.Player.Move(new Vector2(-Math.Abs(ScrollSpeed), 0), MIRIZOTimeEngine.TimeSpeed);
                }
                if (Game1.IsCoop && Game1.PlayerTwo.OnGround) {
                    Game1.PlayerTwo.Move(new Vector2(-Math.Abs(ScrollSpeed), 0), MIRIZOTimeEngine.TimeSpeed);
                }
            }
        }

        private void respawnBlockColumn(B_CrawlingCore_BlockColumn blockColumn) {
            toughBlockCounter++;
            bool containsToughBlock = false;
            // A frequency of zero or less disables tough columns. Otherwise a column gets them
            // once the counter exceeds the frequency: with frequency 3 the counter goes 1, 2, 3
            // without, the fourth column gets them, and the count restarts.
            if (TOUGH_BLOCK_FREQUENCY <= 0) {
                toughBlockCounter = 0;
            } else if (toughBlockCounter > TOUGH_BLOCK_FREQUENCY) {
                containsToughBlock = true;
                toughBlockCounter = 0;
            }
            blockColumn.RespawnBlocks(containsToughBlock);
        }
    }
}
