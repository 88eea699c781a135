/*
 * Fills a rectangle with a grid of WE_OrganicRegenBlock entities and, when given a move direction,
 * keeps that grid scrolling. Each block is created with the field's direction. The field adds a
 * fresh row or column at the entry edge once the outermost one has drifted inward. It kills blocks
 * that have passed the exit edge by more than a tile. SetParameters sizes the field and builds the
 * first grid, while Update does the refill and pruning only while the field is near the camera
 * view, and otherwise switches its blocks' always-update off. KillMe ends the field and every
 * block it still tracks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Bleed_II.EndlessMode
{
    public class WE_OrganicRegenBlockField : WorldEntity
    {
        /// <summary>
        /// Direction passed to every block created here. Zero gives a static grid with no refill or
        /// pruning, and only the sign of each component is read by Update.
        /// </summary>
        Vector2 moveDirection = Vector2.Zero;

        /// <summary>
        /// Blocks this field owns and later kills. Update appends refill rows or columns to it and
        /// then replaces it with a pruned copy.
        /// </summary>
        List<WE_OrganicRegenBlock> blockList = new List<WE_OrganicRegenBlock>();

        public WE_OrganicRegenBlockField()
        {
            this.Width = 64;
            this.Height = 64;

            this.alwaysUpdate = true;

            this.ignoreAllCollisions = true;

            this.collidesWithEntities = false;
            this.collidesWithTiles = false;

            this.blocksBigShots = false;
        }

        public override int GetDrawOrder()
        {
            return -4500;
        }

        public override void Initialize()
        {
            this.Width = 64;
            this.Height = 64;

            // Resets to a static, empty field until SetParameters runs again.
            this.moveDirection = Vector2.Zero;

            this.blockList.Clear();

            base.Initialize();
        }

        /// <summary>
        /// This is an exact column count once SetParameters has rounded Width up to a multiple of
        /// DIMENSIONS.
        /// </summary>
        int BlockCountX
        {
            get
            {
                return this.Width / WE_OrganicRegenBlock.DIMENSIONS;
            }
        }

        int BlockCountY
        {
            get
            {
                return this.Height / WE_OrganicRegenBlock.DIMENSIONS;
            }
        }

        /// <summary>
        /// Each side is converted from tiles to pixels, raised to at least one block, and rounded
        /// up to a whole number of blocks.
        /// </summary>
        public void SetParameters(int widthInTiles, int heightInTiles, Vector2 moveDirection)
        {
            int width = widthInTiles * Game1.TileSize;
            if (width < WE_OrganicRegenBlock.DIMENSIONS)
            {
                width = WE_OrganicRegenBlock.DIMENSIONS;
            }
            if (width % WE_OrganicRegenBlock.DIMENSIONS != 0)
            {
                // Rounds up to the next multiple. For example, if TileSize were 32 and DIMENSIONS
                // 64, three tiles give 96, which leaves a remainder of 32 and becomes (1 + 1) * 64
                // = 128.
                width = ( width/ WE_OrganicRegenBlock.DIMENSIONS + 1) * WE_OrganicRegenBlock.DIMENSIONS;
            }

            int height = heightInTiles * Game1.TileSize;
            if (height < WE_OrganicRegenBlock.DIMENSIONS)
            {
                height = WE_OrganicRegenBlock.DIMENSIONS;
            }
            if (height % WE_OrganicRegenBlock.DIMENSIONS != 0)
            {
                height = (height / WE_OrganicRegenBlock.DIMENSIONS + 1) * WE_OrganicRegenBlock.DIMENSIONS;
            }

            Width = width;
            Height = height;
            this.moveDirection = moveDirection;

            this.blockList.Clear();   
            initializeBlocks();
        }

        /// <summary>
        /// Builds the grid column by column, centring each block on its cell counted from MinX and
        /// MinY. Because of this, the field's position must already be set when SetParameters calls
        /// it.
        /// </summary>
        private void initializeBlocks()
        {
            for (int i = 0; i < BlockCountX; i++)
            {
                for (int j = 0; j < BlockCountY; j++)
                {
                    this.blockList.Add(MIRIZOEntityEngine.MakeGenericEntity<WE_OrganicRegenBlock>(new Vector2(MinX + WE_OrganicRegenBlock.DIMENSIONS / 2 + i * WE_OrganicRegenBlock.DIMENSIONS, MinY + WE_OrganicRegenBlock.DIMENSIONS / 2 + j * WE_OrganicRegenBlock.DIMENSIONS), this.moveDirection)); 
                }
            }
        }

        /// <summary>
        /// Kills every tracked block before marking the field dead, so no block outlives its field
        /// through this path.
        /// </summary>
        public void KillMe()
        {
            foreach (WE_OrganicRegenBlock block in this.blockList)
            {
                block.KillMe();
            }
            this.blockList.Clear();
            this.alive = false;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {

            // cullMe ends up true while the field overlaps the camera view widened by cullRange on
            // every side. Only then are the blocks set to always update and the refill and pruning
            // done.
            int cullRange = 640;

            bool cullMe = true;
            if (MinX > Game1.Camera.ViewArea.Right + cullRange || MaxX < Game1.Camera.ViewArea.Left - cullRange ||
                MinY > Game1.Camera.ViewArea.Bottom + cullRange || MaxY < Game1.Camera.ViewArea.Top - cullRange)
            {
                cullMe = false;
                for (int i = 0; i < this.blockList.Count; i++)
                {
                    this.blockList[i].SetAlwaysUpdate_Off();
                }
            }
            else
            {
                for (int i = 0; i < this.blockList.Count; i++)
                {
                    this.blockList[i].SetAlwaysUpdate_On();
                }
            }

            // The direction checks run in a fixed order, Y before X, so a direction with both
            // components refills only rows.
            if (this.moveDirection != Vector2.Zero)
            {
                if (cullMe)
                {
                    if (moveDirection.Y > 0)
                    {
                        // The limit is 32 pixels above the centre of the field's first row. The
                        // topmost block centre is found by scanning all blocks, starting from
                        // MaxY.
                        float topMinValue = MinY + WE_OrganicRegenBlock.DIMENSIONS / 2 - 32;
                        float minYValue = MaxY;
                        foreach (WE_OrganicRegenBlock regenBlock in this.blockList)
                        {
                            minYValue = Math.Min(regenBlock.Center.Y, minYValue);
                        }
                        // Once the topmost row has moved down past that limit, a new full row is
                        // placed one DIMENSIONS above it, so no gap opens at the top edge.
                        if (minYValue > topMinValue)
                        {
                            for (int i = 0; i < BlockCountX; i++)
                            {
                                this.blockList.Add(MIRIZOEntityEngine.MakeGenericEntity<WE_OrganicRegenBlock>(new Vector2(MinX + WE_OrganicRegenBlock.DIMENSIONS / 2 + i * WE_OrganicRegenBlock.DIMENSIONS, minYValue - WE_OrganicRegenBlock.DIMENSIONS), this.moveDirection));
                            }
                        }
                    }
                    else if (moveDirection.Y < 0)
                    {
                        // Mirror of the downward case. It finds the lowest block centre, sets the
                        // limit 32 pixels below the last row's centre, and adds a new row one
                        // DIMENSIONS below that lowest centre.
                        float botMinValue = MaxY - WE_OrganicRegenBlock.DIMENSIONS / 2 + 32;
                        float maxYValue = MinY;
                        foreach (WE_OrganicRegenBlock regenBlock in this.blockList)
                        {
                            maxYValue = Math.Max(regenBlock.Center.Y, maxYValue);
                        }
                        if (maxYValue < botMinValue)
                        {
                            for (int i = 0; i < BlockCountX; i++)
                            {
                                this.blockList.Add(MIRIZOEntityEngine.MakeGenericEntity<WE_OrganicRegenBlock>(new Vector2(MinX + WE_OrganicRegenBlock.DIMENSIONS / 2 + i * WE_OrganicRegenBlock.DIMENSIONS, maxYValue + WE_OrganicRegenBlock.DIMENSIONS), this.moveDirection));
                            }
                        }
                    }
                    else if (moveDirection.X > 0)
                    {
                        // The same rule along X. It finds the leftmost block centre, compares it
                        // with a limit 32 pixels left of the first column's centre, and places a
                        // new column one DIMENSIONS to the left.
                        float xMinValue = MinX + WE_OrganicRegenBlock.DIMENSIONS / 2 - 32;
                        float xMaxValue = MaxX;
                        foreach (WE_OrganicRegenBlock regenBlock in this.blockList)
                        {
                            xMaxValue = Math.Min(regenBlock.Center.X, xMaxValue);
                        }
                        if (xMaxValue > xMinValue)
                        {
                            for (int i = 0; i < BlockCountY; i++)
                            {
                                this.blockList.Add(MIRIZOEntityEngine.MakeGenericEntity<WE_OrganicRegenBlock>(new Vector2(xMaxValue - WE_OrganicRegenBlock.DIMENSIONS, MinY + WE_OrganicRegenBlock.DIMENSIONS / 2 + i * WE_OrganicRegenBlock.DIMENSIONS), this.moveDirection));
                            }
                        }

                    }
                    else if (moveDirection.X < 0)
                    {
                        // Mirror of the rightward case. It finds the rightmost block centre and
                        // adds a column one DIMENSIONS to its right once that centre is inside the
                        // limit.
                        float xMaxValue = MaxX - WE_OrganicRegenBlock.DIMENSIONS / 2 + 32;
                        float xMinValue = MinX;
                        foreach (WE_OrganicRegenBlock regenBlock in this.blockList)
                        {
                            xMinValue = Math.Max(regenBlock.Center.X, xMinValue);
                        }
                        if (xMinValue < xMaxValue)
                        {
                            for (int i = 0; i < BlockCountY; i++)
                            {
                                this.blockList.Add(MIRIZOEntityEngine.MakeGenericEntity<WE_OrganicRegenBlock>(new Vector2(xMinValue + WE_OrganicRegenBlock.DIMENSIONS, MinY + WE_OrganicRegenBlock.DIMENSIONS / 2 + i * WE_OrganicRegenBlock.DIMENSIONS), this.moveDirection));
                            }
                        }
                    }
                }
            }

            // Pruning runs after base.Update, so it checks the blocks against the field's bounds
            // as they stand after that call.
            base.Update(elapsedTimeMilliseconds);

            if (this.moveDirection != Vector2.Zero)
            {
                if (cullMe)
                {
                    // The survivors are collected into a new list rather than removed in place, so
                    // the index loop never skips an element.
                    List<WE_OrganicRegenBlock> newBlockList = new List<WE_OrganicRegenBlock>();

                    for (int i = 0; i < this.blockList.Count; i++)
                    {
                        // A block dies once it lies more than one tile beyond the exit edge on any
                        // moving axis. For example, when moving right, a block whose MinX exceeds
                        // MaxX + TileSize is killed, while a block straddling that line is kept.
                        if ((this.moveDirection.X > 0 && this.blockList[i].MinX > this.MaxX + Game1.TileSize) || 
                            (this.moveDirection.X < 0 && this.blockList[i].MaxX < this.MinX - Game1.TileSize) || 
                            (this.moveDirection.Y > 0 && this.blockList[i].MinY > this.MaxY + Game1.TileSize) ||
                            (this.moveDirection.Y < 0 && this.blockList[i].MaxY < this.MinY - Game1.TileSize))
                        {
                            this.blockList[i].KillMe();
                        }
                        else
                        {
                            newBlockList.Add(this.blockList[i]);
                        }
                    }

                    this.blockList = newBlockList;

                }
            }

        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
        }
    }
}
