/*
 * Holds one vertical column of blocks that fills the boss room's height. Setting the room size
 * spawns the blocks once. Each update then drags them to the column's X, and RespawnBlocks resets
 * them in place, optionally marking a random number of them as tough.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Bleed_II {
    public class B_CrawlingCore_BlockColumn : Boss {
        /// <summary>
        /// Blocks in spawn order, bottom to top. The same block objects are re-initialized by
        /// RespawnBlocks rather than replaced.
        /// </summary>
        private List<WE_CrawlingCore_Block> blockList = new List<WE_CrawlingCore_Block>();

        public B_CrawlingCore_BlockColumn() {
            Width = 64;
            Height = 64;
            weight = 0;
            maxHealth = 9999;
            alwaysUpdate = true;
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        public override void Initialize() {
            blockList.Clear();
            base.Initialize();
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY) {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            center.Y = BossRoom_CenterY;
            Height = BossRoom_Height;
            // Integer division drops any partial block: a 768-high room gives 768 / 192 = 4
            // blocks.
            int blockAmount = Height / WE_CrawlingCore_Block.BLOCK_DIMENSIONS_FINAL;
            blockList.Clear();
            // Counting down fills the list bottom first. Block i sits at MinY + 96 + 192 * i, so
            // with 4 blocks the centers are MinY + 672, 480, 288 and 96, and blocks 3 and 1 get
            // the half-pitch shift.
            for (int i = blockAmount - 1; i >= 0; i--) {
                WE_CrawlingCore_Block newBlock = MIRIZOEntityEngine.MakeGenericEntity<WE_CrawlingCore_Block>(new Vector2(Center.X, MinY + WE_CrawlingCore_Block.BLOCK_DIMENSIONS_FINAL / 2 + WE_CrawlingCore_Block.BLOCK_DIMENSIONS_FINAL * i), Vector2.Zero);
                if (i % 2 != 0) {
                    newBlock.IsOffset = true;
                }
                blockList.Add(newBlock);
            }
        }

        public void RespawnBlocks(bool containsToughBlock) {
            bool isOffset = false;
            foreach (WE_CrawlingCore_Block block in blockList) {
                // Initialize clears IsOffset, so the flag is saved first and restored afterwards
                // to keep the staggered layout across respawns.
                isOffset = block.IsOffset;
                block.Initialize();
                block.IsOffset = isOffset;
            }
            if (containsToughBlock && MIRIZODifficultyEngine.GetValue(B_CrawlingCore._maxToughBlocksPerColumn) >= 1) {
                // Next's upper bound is exclusive, so the count ranges from 1 to the difficulty
                // maximum. The loop below redraws an index until it lands on a block that is not
                // yet tough, so that many distinct blocks become tough.
                int toughBlockCounter = Game1.RandomNumber.Next(1, MIRIZODifficultyEngine.GetValue(B_CrawlingCore._maxToughBlocksPerColumn) + 1);
                while (toughBlockCounter > 0) {
                    int fieldIndex = Game1.RandomNumber.Next(0, blockList.Count);
                    if (blockList[fieldIndex].IsTough == false) {
                        blockList[fieldIndex].MarkTough();
                        toughBlockCounter--;
                    }
                }
            }
        }

        public override void Update(float elapsedTimeMilliseconds) {
            base.Update(elapsedTimeMilliseconds);
            foreach (WE_CrawlingCore_Block block in blockList) {
                // Only X follows the column, shifted left by 96 for offset blocks; each block
                // keeps its own Y.
                block.Teleport(new Vector2(Center.X - block.BlockOffsetX, block.Center.Y));
            }
        }
    }
}
