using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// The level GameState_Playing starts with: a plain walled room of the virtual (tutorial)
    /// tileset, built in code. It is made from GameState_Playing's static initializer, before any
    /// content can load, so the tileset is loaded in Initialize.
    /// </summary>
    public class Level_0_test_1 : Level
    {
        #region Room constants
        private int ROOM_WIDTH { get { return 48; } }
        private int ROOM_HEIGHT { get { return 24; } }
        /// <summary>
        /// Thickness of the walls, floor and ceiling, in tiles.
        /// </summary>
        private int WALL { get { return 2; } }
        #endregion

        #region Virtual tileset tiles (as EEnv_Virtual)
        private int TILE_SOLID { get { return 34; } }
        private int TILE_EDGE_L { get { return 33; } }
        private int TILE_EDGE_R { get { return 35; } }
        private int TILE_EDGE_T { get { return 18; } }
        private int TILE_EDGE_B { get { return 50; } }
        private int TILE_INSIDE_CORNER_TL { get { return 37; } }
        private int TILE_INSIDE_CORNER_TR { get { return 36; } }
        private int TILE_INSIDE_CORNER_BL { get { return 21; } }
        private int TILE_INSIDE_CORNER_BR { get { return 20; } }
        #endregion

        public Level_0_test_1()
            : base()
        {
            this.musicTrack = "bgm_level1";
            this.levelZoom = 0.5f;
            this.levelInfo = LevelIdentifier.Unknown;
            this.startVector = new Vector2(8, ROOM_HEIGHT - WALL - 2) * Game1.TileSize;
            this.soundType = LevelSoundType.Generic;

            this.grid_Collision = new int[ROOM_HEIGHT, ROOM_WIDTH];
            this.grid_FG = new int[ROOM_HEIGHT, ROOM_WIDTH];

            for (int y = 0; y < ROOM_HEIGHT; y++)
            {
                for (int x = 0; x < ROOM_WIDTH; x++)
                {
                    if (x < WALL || x >= ROOM_WIDTH - WALL || y < WALL || y >= ROOM_HEIGHT - WALL)
                    {
                        grid_Collision[y, x] = (int)E_TileType.Generic_Standard;
                    }
                }
            }

            for (int y = 0; y < ROOM_HEIGHT; y++)
            {
                for (int x = 0; x < ROOM_WIDTH; x++)
                {
                    if (grid_Collision[y, x] != 0)
                    {
                        grid_FG[y, x] = getWallTile(x, y);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the tile for a wall cell from which side faces the room; outside the grid counts
        /// as wall.
        /// </summary>
        private int getWallTile(int x, int y)
        {
            if (isOpen(x, y - 1)) return TILE_EDGE_T;
            if (isOpen(x, y + 1)) return TILE_EDGE_B;
            if (isOpen(x - 1, y)) return TILE_EDGE_L;
            if (isOpen(x + 1, y)) return TILE_EDGE_R;
            if (isOpen(x - 1, y - 1)) return TILE_INSIDE_CORNER_TL;
            if (isOpen(x + 1, y - 1)) return TILE_INSIDE_CORNER_TR;
            if (isOpen(x - 1, y + 1)) return TILE_INSIDE_CORNER_BL;
            if (isOpen(x + 1, y + 1)) return TILE_INSIDE_CORNER_BR;
            return TILE_SOLID;
        }

        private bool isOpen(int x, int y)
        {
            if (x < 0 || y < 0 || x >= ROOM_WIDTH || y >= ROOM_HEIGHT)
                return false;

            return grid_Collision[y, x] == 0;
        }

        public override void Initialize()
        {
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/0_tutorial");

            base.Initialize();
        }
    }
}
