/*
 * Gathers static helpers shared across the game: vector and random-direction maths, a frame timer,
 * text alignment, tile-map drawing, time formatting, tile-map XML load and save, and an inline
 * colour-markup format for text. The tile-map helpers work as a pair. XML_LoadToIntArrays reads
 * BG, Collision and FG layers into row-major int grids, and XML_SaveFromIntArrays writes grids
 * back into the same file in the same order. DrawTiles then renders a grid from a spaced tileset,
 * culled to GameState_Playing.Camera.ViewArea. ColorString produces the markup that
 * DrawColorFormattedText and ColoredStringActualText parse, so the three must agree on its layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public static class MIRIZOUtility
    {
        /// <summary>
        /// A property rather than a constant, so every draw reads the current Game1.TileSize and
        /// tiles scale with it.
        /// </summary>
        private static int TILE_DIMENSIONS_DESTINATION { get { return Game1.TileSize; } }
        private const int TILE_DIMENSIONS_SOURCE = 16; // Tiles are 16x16px in their source image
        /// <summary>
        /// Together with the source size this gives an 18 px stride per tile in the tileset, so a
        /// 180 px wide sheet holds 10 tiles per row.
        /// </summary>
        private const int TILE_SPACING_SOURCE = 2; // Tiles have small borders on the their source image
        /// <summary>
        /// These must equal the name attribute of a layer element exactly, since both loading and
        /// saving compare them with case-sensitive Equals.
        /// </summary>
        private const string LAYER_BG = "BG";
        private const string LAYER_Collision = "Collision";
        private const string LAYER_FG = "FG";

        #region General Utility
        /// <summary>
        /// Atan2(X, -Y) measures the angle clockwise from straight up in y-down screen space:
        /// (0,-1) gives 0 and (1,0) gives π/2.
        /// </summary>
        public static float Vector2ToRadians(this Vector2 input)
        {
            return (float)Math.Atan2((double)input.X, (double)(-input.Y));
        }

        public static float ThisSquared(float number)
        {
            return number * number;
        }

        /// <summary>
        /// A zero vector is returned unchanged, because normalizing it would divide by zero length.
        /// </summary>
        public static Vector2 SafeNormalize(this Vector2 vector2)
        {
            Vector2 safeVector = vector2;
            if (safeVector != Vector2.Zero)
            {
                safeVector.Normalize();
            }
            return safeVector;
        }

        /// <summary>
        /// Adds the elapsed time and reports true once the limit is reached. With reset the
        /// overshoot is dropped and counting restarts; without it the timer is pinned at limit, so
        /// every later call keeps returning true. For example, limit 1000, timer 950 and elapsed
        /// 100 give 1050, which returns true and leaves 0 or 1000.
        /// </summary>
        public static bool IncrementTimer(ref int timer, int limit, int elapsedTimeMilliseconds, bool reset)
        {
            timer += elapsedTimeMilliseconds;

            if (timer >= limit)
            {
                if (reset)
                {
                    timer = 0;
                }
                else
                {
                    timer = limit;
                }
                return true;
            }
            return false;
        }

        public static Vector2 GetRandomVector2() { return GetRandomVector2(0, 360); }
        public static Vector2 GetRandomVector2(int minDegrees, int maxDegrees)
        {
            // An empty or inverted range yields a zero vector instead of letting Random.Next
            // throw.
            if (minDegrees >= maxDegrees) { return Vector2.Zero; }
            Vector2 randomVector2 = Vector2.Zero;

            // Random.Next excludes maxDegrees, so the default call picks 0 to 359. Rotating the up
            // vector (0,-1) by d degrees gives (sin d, -cos d), which uses the same
            // clockwise-from-up convention as Vector2ToRadians.
            randomVector2 = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(minDegrees, maxDegrees))));
            randomVector2.Normalize();

            return randomVector2;
        }

        public static bool GetRandomBool(int percentChanceOfTrue)
        {
            if (percentChanceOfTrue <= 0)
            {
                return false;
            }
            else if (percentChanceOfTrue >= 100)
            {
                return true;
            }
            else
            {
                // The roll takes one of 101 values from 0 to 100, and only rolls below the
                // percentage return true. With 30, rolls 0 to 29 are true.
                int randomInt = Game1.RandomNumber.Next(0, 101);
                if (randomInt >= percentChanceOfTrue) { return false; }
                else { return true; }
            }
        }
        public static bool GetRandomBool() { return GetRandomBool(50); }
        #endregion

        #region Notable Drawing and Alignment
        public static void DrawStringCentered(SpriteBatch spriteBatch, SpriteFont drawFont, string text, Vector2 textPosition, Color color)
        {
            // Half the measured size moves the anchor from the top-left to the centre. The cast to
            // int then snaps the result to whole pixels.
            Vector2 nameOffset = drawFont.MeasureString(text) * 0.5f;

            textPosition.X = (int)(textPosition.X - nameOffset.X);
            textPosition.Y = (int)(textPosition.Y - nameOffset.Y);

            spriteBatch.DrawString(drawFont, text, textPosition, color);
        }

        public static void DrawStringAlignedRight(SpriteBatch spriteBatch, SpriteFont drawFont, string text, Vector2 textPosition, Color color)
        {
            // Subtracting the full measured size makes textPosition the bottom-right corner of the
            // drawn text, not just its right edge.
            Vector2 nameOffset = drawFont.MeasureString(text);

            textPosition.X = (int)(textPosition.X - nameOffset.X);
            textPosition.Y = (int)(textPosition.Y - nameOffset.Y);

            spriteBatch.DrawString(drawFont, text, textPosition, color);
        }

        public static Vector2 NormalizedVectorFacingTarget(this Vector2 currentVector, Vector2 targetVector)
        {
            return SafeNormalize(targetVector - currentVector);
        }

        /// <summary>
        /// When max is below min this falls back to the unvaried direction. When they are equal,
        /// Random.Next returns min, so the rotation is fixed. A target equal to the current
        /// position stays zero through SafeNormalize.
        /// </summary>
        public static Vector2 NormalizedVectorFacingTarget(Vector2 currentVector, Vector2 targetVector, int varDegMin, int varDegMax)
        {
            if (varDegMax < varDegMin)
            {
                return NormalizedVectorFacingTarget(currentVector, targetVector);
            }
            return SafeNormalize(Vector2.Transform(targetVector - currentVector, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(varDegMin, varDegMax)))));
        }
        #endregion

        #region TileMaps
        /// <summary>
        /// Draws only the tiles that overlap the camera view. The grid is indexed [row, column], 0
        /// means empty, and other values are 1-based indices into the tileset read left to right,
        /// top to bottom.
        /// </summary>
        public static void DrawTiles(SpriteBatch spriteBatch, int[,] tileArray, Texture2D tileSet, Color destinationTileColour)
        {
            // Only draw map tile that will appear on-screen, always draw at least 1
            int tileWidth = Math.Max(tileSet.Width / (TILE_DIMENSIONS_SOURCE + TILE_SPACING_SOURCE), 1);
            int mapHeight = tileArray.GetLength(0);
            int mapWidth = tileArray.GetLength(1);
            // Camera Check removed because it will always be on if it's in the game-state
            int left = GameState_Playing.Camera.ViewArea.Left / TILE_DIMENSIONS_DESTINATION;
            // Left and top round down while right and bottom round up, so partly visible edge
            // tiles are included. For example, with a tile size of 32 and a view spanning x 70 to
            // 130, left is 2 and right is (130+31)/32 = 5, so columns 2 to 4 are drawn.
            int right = (GameState_Playing.Camera.ViewArea.Right + TILE_DIMENSIONS_DESTINATION - 1) / TILE_DIMENSIONS_DESTINATION;
            int top = GameState_Playing.Camera.ViewArea.Top / TILE_DIMENSIONS_DESTINATION;
            int bottom = (GameState_Playing.Camera.ViewArea.Bottom + TILE_DIMENSIONS_DESTINATION - 1) / TILE_DIMENSIONS_DESTINATION;

            #region Keep check ranges within map boundaries
            // Don't look for tiles out-of-map
            if (left < 0)
            {
                // Clamping keeps the loops inside the grid when the view extends past the map, so
                // indexing tileArray cannot go out of range.
                left = 0;
            }
            if (right > mapWidth)
            {
                right = mapWidth;
            }
            if (top < 0)
            {
                top = 0;
            }
            if (bottom > mapHeight)
            {
                bottom = mapHeight;
            }
            #endregion

            #region Draw visible Tiles
            // tileArray[row, column]
            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    // Tile 5 on a 180 px sheet (10 per row) is index 4, so it sits in row 0,
                    // column 4. Its source rectangle starts at x = 1 + 4×18 = 73, y = 1. The
                    // destination is grown by 5 px on each side, so neighbouring tiles overlap.
                    if (tileArray[y, x] > 0)
                    {
                        // rows and columns of the source image
                        int sourceTileRow = (tileArray[y, x] - 1) / tileWidth;
                        int sourceTileColumn = (tileArray[y, x] - 1) % tileWidth;

                        // Draw tiles - Note the slight width increase ("+ 10" for both width and height in the Rectangle), this helps with tearing artifacts when the game is rendered at 1080p. Don't believe this causes any visual difference between resolutions.
                        spriteBatch.Draw(tileSet, new Rectangle(((x * TILE_DIMENSIONS_DESTINATION) - 5), ((y * TILE_DIMENSIONS_DESTINATION) - 5), (TILE_DIMENSIONS_DESTINATION + 10), (TILE_DIMENSIONS_DESTINATION + 10)), new Rectangle(((TILE_SPACING_SOURCE / 2) + (sourceTileColumn * (TILE_DIMENSIONS_SOURCE + TILE_SPACING_SOURCE))), ((TILE_SPACING_SOURCE / 2) + (sourceTileRow * (TILE_DIMENSIONS_SOURCE + TILE_SPACING_SOURCE))), (TILE_DIMENSIONS_SOURCE + TILE_SPACING_SOURCE), (TILE_DIMENSIONS_SOURCE + TILE_SPACING_SOURCE)), destinationTileColour);
                    }
                }
            }
            #endregion
        }
        #endregion

        #region Time Formatting
        /// <summary>
        /// Values of 5400000 (90 minutes) or more are capped as "90:00:000+". Values of 1 ms or
        /// less show "--".
        /// </summary>
        public static string ConvertMillisecondsToTime(float milliseconds)
        {
            if (milliseconds >= 5400000)
            {
                return "90:00:000+";
            }
            else if (milliseconds <= 1)
            {
                return "--";
            }
            // For example, 125043.7 gives minutes 2, seconds (int)(125043.7 % 60000) / 1000 = 5
            // and milliseconds 43, which formats as "02:05:043".
            int displayMinutes = (int)(milliseconds / 60000);
            int displaySeconds = (int)(milliseconds % 60000);
            displaySeconds = displaySeconds / 1000;
            int displayMilliseconds = (int)(milliseconds % 1000);
            string minutesString = displayMinutes.ToString();
            if (displayMinutes < 10)
            {
                minutesString = "0" + minutesString;
            }
            string secondsString = displaySeconds.ToString();
            if (displaySeconds < 10)
            {
                secondsString = "0" + secondsString;
            }
            string millisecondsString = displayMilliseconds.ToString();
            // Milliseconds are padded to three digits so the field keeps a fixed width.
            if (displayMilliseconds < 10)
            {
                millisecondsString = "00" + millisecondsString;
            }
            else if (displayMilliseconds < 100)
            {
                millisecondsString = "0" + millisecondsString;
            }
            return string.Empty + minutesString + ":" + secondsString + ":" + millisecondsString;
        }
        #endregion

        #region XML and Int Arrays
        /// <summary>
        /// Each layer's tile ids are gathered in document order. The width and height used for all
        /// three grids are those of the last layer element read, so every layer must have that
        /// size.
        /// </summary>
        public static void XML_LoadToIntArrays(string xmlAssetName, ref int[,] arrayBG, ref int[,] arrayCollision, ref int[,] arrayFG)
        {
            // Load XML data to Lists of strings
            List<string> listBG = new List<string>();
            List<string> listCollision = new List<string>();
            List<string> listFG = new List<string>();
            int width = 0;
            int height = 0;
            loadXML(xmlAssetName, listBG, listCollision, listFG, out width, out height);

            // Map Lists of strings into Int Arrays
            arrayBG = convertListToIntArray(listBG, height, width);
            // A layer with fewer tiles than rows × columns throws ArgumentOutOfRangeException
            // inside convertListToIntArray, and a missing layer yields an empty list, which also
            // throws unless the size is zero.
            arrayCollision = convertListToIntArray(listCollision, height, width);
            arrayFG = convertListToIntArray(listFG, height, width);
        }

        public static void XML_SaveFromIntArrays(string xmlAssetName, int[,] arrayBG, int[,] arrayCollision, int[,] arrayFG)
        {
            // Load ints into lists of strings
            List<string> listBG = new List<string>();
            List<string> listCollision = new List<string>();
            List<string> listFG = new List<string>();
            // Flattening is row-major, the same order convertListToIntArray reads, so saving and
            // reloading keeps every tile in its place.
            listBG = convertIntArrayToList(arrayBG);
            listCollision = convertIntArrayToList(arrayCollision);
            listFG = convertIntArrayToList(arrayFG);

            // Save lists to XML
            saveXML(xmlAssetName, listBG, listCollision, listFG);
        }

        private static List<string> convertIntArrayToList(int[,] intArray)
        {
            int rows = intArray.GetLength(0);
            int columns = intArray.GetLength(1);
            List<string> convertedList = new List<string>();

            for (int rowCount = 0; rowCount < rows; rowCount++)
            {
                for (int columnCount = 0; columnCount < columns; columnCount++)
                {
                    convertedList.Add(intArray[rowCount, columnCount].ToString());
                }
            }

            return convertedList;
        }

        /// <summary>
        /// Reads the flat list row-major: cell [r, c] comes from index r × columns + c.
        /// Convert.ToInt32 throws FormatException on non-numeric text.
        /// </summary>
        private static int[,] convertListToIntArray(List<string> list, int rows, int columns)
        {
            int[,] convertedArray = new int[rows, columns];
            int rowCount = 0;
            int columnCount = 0;

            for (rowCount = 0; rowCount < rows; rowCount++)
            {
                for (columnCount = 0; columnCount < columns; columnCount++)
                {
                    string gidString = list[(rowCount * columns) + columnCount];
                    convertedArray[rowCount, columnCount] = Convert.ToInt32(gidString);
                }
            }

            return convertedArray;
        }

        private static void loadXML(string assetName, List<string> listBG, List<string> listCollision, List<string> listFG, out int width, out int height)
        {
            // The initial name matches none of the three layer constants, so tiles met before any
            // layer element go into no output list.
            string layerName = "Layer Name";

            width = 0;
            height = 0;

            List<string> tileList = new List<string>();

            XmlTextReader xmlReader = new XmlTextReader(assetName);
            // With no resolver, external entities and DTDs referenced by the file are not fetched.
            xmlReader.XmlResolver = null;

            // Only element nodes matter. The current layer name persists until the next layer
            // element, so every tile after it is routed to that layer's list.
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                if (xmlReader.Name.Equals("layer"))
                {
                    tileList.Clear();
                    // width and height are overwritten by each layer, so they end as the last
                    // layer's values.
                    while (xmlReader.MoveToNextAttribute()) // Read the attributes.
                    {
                        if (xmlReader.Name.Equals("name"))
                        {
                            layerName = xmlReader.Value;
                        }
                        if (xmlReader.Name.Equals("width"))
                        {
                            width = Convert.ToInt32(xmlReader.Value);
                        }
                        if (xmlReader.Name.Equals("height"))
                        {
                            height = Convert.ToInt32(xmlReader.Value);
                        }
                    }
                }
                if (xmlReader.Name.Equals("tile"))
                {
                    // The tile's first attribute is taken as its id, whatever its name, so the gid
                    // must come first on each tile element.
                    xmlReader.MoveToNextAttribute();
                    string gidString = xmlReader.Value;
                    tileList.Add(gidString);

                    // Tiles under any other layer name are not stored in the output lists.
                    if (layerName.Equals(LAYER_BG))
                    {
                        listBG.Add(gidString);
                    }
                    else if (layerName.Equals(LAYER_Collision))
                    {
                        listCollision.Add(gidString);
                    }
                    else if (layerName.Equals(LAYER_FG))
                    {
                        listFG.Add(gidString);
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites the gid of existing tile elements in place and overwrites the same file. It
        /// does not create or remove tiles, so each list must hold at least as many entries as its
        /// layer has tiles.
        /// </summary>
        private static void saveXML(string assetName, List<string> listBG, List<string> listCollision, List<string> listFG)
        {
            int listTracker = 0;

            // Temporary container for the current list that will be writing the values
            List<string> tempList = new List<string>();

            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;

            // The document must already exist at assetName with the layer → data → tile structure,
            // because only gid values are replaced.
            document.Load(assetName);

            XmlNode root = document.DocumentElement;
            // Only direct children of the root named layer are visited.
            foreach (XmlNode node in root.ChildNodes)
            {
                if (node.Name != "layer")
                {
                    continue;
                }

                // The index restarts for each layer because each list holds just that layer's
                // tiles.
                listTracker = 0;
                // A layer whose name matches none of the constants keeps whichever list tempList
                // held before.
                XmlElement layerElement = (XmlElement)node;

                // Depending on which layer, make tempList point to the list that we need to write to XML
                if (layerElement.GetAttribute("name").Equals(LAYER_BG))
                {
                    tempList = listBG;
                }
                else if (layerElement.GetAttribute("name").Equals(LAYER_Collision))
                {
                    tempList = listCollision;
                }
                else if (layerElement.GetAttribute("name").Equals(LAYER_FG))
                {
                    tempList = listFG;
                }

                // Two levels down: the data element, then its tile children. Whitespace nodes are
                // skipped by the name check.
                foreach (XmlNode childNode in node.ChildNodes) // <data>
                {
                    foreach (XmlNode innerChildNode in childNode.ChildNodes) // <tile> and whitespace
                    {
                        if (innerChildNode.Name == "tile")
                        {
                            XmlElement element = (XmlElement)innerChildNode;
                            element.SetAttribute("gid", tempList[listTracker]);
                            listTracker++;
                        }
                    }
                }
            }

            // Saving writes back to the path it was loaded from.
            document.Save(assetName);
        }
        #endregion

        /// <summary>
        /// If given String is F# colour formatted, convert to only text
        /// </summary>
        /// <param name="colourFormattedString">F# colour formatted String</param>
        /// <returns>Text of given String</returns>
        public static string ColoredStringActualText(string colourFormattedString)
        {
            // Text with no markup is returned as is, so plain strings cost only the Contains
            // check.
            if (!colourFormattedString.Contains("[color:")) { return colourFormattedString; }

            string actualText = string.Empty;

            // Split each color code
            string[] splitString = colourFormattedString.Split(new string[] { "[color:" }, StringSplitOptions.RemoveEmptyEntries);
            // Each piece after a split on "[color:" begins with "#" plus nine digits. Dropping
            // those ten characters and removing "[/color]" leaves the text. For example,
            // "[color:#255000000Hi[/color] there" becomes "Hi there".
            foreach (string splitS in splitString)
            {
                // Split the color code into it's colored and non-colored parts
                string textPart = splitS.StartsWith("#") ? splitS.Substring(10) : splitS;
                string[] smallerSplit = textPart.Split(new string[] { "[/color]" }, StringSplitOptions.RemoveEmptyEntries);
                // Cycle through smaller splits and fill our actualText
                foreach (string smallS in smallerSplit)
                {
                    actualText += smallS;
                }
            }

            return actualText;
        }

        /// <summary>
        /// F# colour formats given string for given Color values. Use while drawing color code formatted text.
        /// </summary>
        /// <param name="str">String to insert colour formatting into.</param>
        /// <param name="color">The Color to format given string with.</param>
        /// <returns>Returns colour formatted string, or string.empty if given string is nullwhitespace</returns>
        public static string ColorString(string str, Color color)
        {
            // Null or whitespace input yields an empty string rather than an empty coloured span.
            if (string.IsNullOrWhiteSpace(str)) { return string.Empty; }
            // Each channel is zero-padded to three decimal digits so the parsers can slice fixed
            // positions. Color(0,128,255) gives "[color:#000128255" followed by the text and
            // "[/color]".
            return "[color:#" + color.R.ToString().PadLeft(3, '0') + color.G.ToString().PadLeft(3, '0') + color.B.ToString().PadLeft(3, '0') + str + "[/color]";
        }

        /// <summary>
        /// F# colour formatted string. e.g.: "[color:#255124045]Text is blue![/color][color:#255000000] but black again![/color]"
        /// </summary>
        /// <param name="spriteBatch">Your SpriteBatch</param>
        /// <param name="font">SpriteFont to draw with</param>
        /// <param name="position">Position of text</param>
        /// <param name="text">F# colour formatted string to draw. e.g.: "[color:#255124045]Text is blue![/color][color:#255000000] but black again![/color]"</param>
        public static void DrawColorFormattedText(SpriteBatch spriteBatch, SpriteFont font, Vector2 position, string text)
        {
            // Text outside coloured spans is drawn white.
            Color col = Color.White;
            if (text.Contains("[color:"))
            {
                int xOffset = 0;
                // The pieces are drawn left to right. xOffset accumulates each piece's measured
                // width, truncated to int, so the next piece starts where the last ended.
                string[] split = text.Split(new string[] { "[color:" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in split)
                {
                    if (s.StartsWith("#"))
                    {
                        // Characters 1 to 9 after "#" are the three 3-digit channels. Text starts
                        // at index 10.
                        string color = s.Substring(1, 9);
                        // The first part is the coloured text and an optional second part is the
                        // plain text that follows "[/color]". Any further parts are not drawn.
                        string[] splitMini = s.Substring(10).Split(new string[] { "[/color]" }, StringSplitOptions.RemoveEmptyEntries);
                        spriteBatch.DrawString(font, splitMini[0], position + new Vector2(xOffset, 0), convertStringToColour(color));
                        xOffset += (int)font.MeasureString(splitMini[0]).X;
                        if (splitMini.Length == 2)
                        {
                            spriteBatch.DrawString(font, splitMini[1], position + new Vector2(xOffset, 0), col);
                            xOffset += (int)font.MeasureString(splitMini[1]).X;
                        }
                    }
                    else
                    {
                        // A piece without "#" is uncoloured text before the first colour tag.
                        spriteBatch.DrawString(font, s, position + new Vector2(xOffset, 0), col);
                        xOffset += (int)font.MeasureString(s).X;
                    }
                }
            }
            else
            {
                spriteBatch.DrawString(font, text, position, col);
            }
        }

        /// <summary>
        /// Expects exactly nine decimal digits. byte.Parse throws on a field above 255 or on
        /// non-digits. For example, "255124045" gives (255, 124, 45) with full alpha.
        /// </summary>
        private static Color convertStringToColour(string colourString)
        {
            byte r = byte.Parse(colourString.Substring(0, 3));
            byte g = byte.Parse(colourString.Substring(3, 3));
            byte b = byte.Parse(colourString.Substring(6, 3));

            return new Color((int)r, (int)g, (int)b);
        }

        #region DEBUG
        /// <summary>
        /// Same drawing as DrawTiles but with no camera culling, so every non-empty tile in the
        /// grid is submitted each call.
        /// </summary>
        public static void DEBUG_DrawAllTiles(SpriteBatch spriteBatch, int[,] tileArray, Texture2D tileSet, Color destinationTileColour)
        {
            // Draw every map tile, always at least 1 tile per source row
            int tileWidth = Math.Max(tileSet.Width / (TILE_DIMENSIONS_SOURCE + TILE_SPACING_SOURCE), 1);
            int mapHeight = tileArray.GetLength(0);
            int mapWidth = tileArray.GetLength(1);
            int left = 0;
            int right = mapWidth;
            int top = 0;
            int bottom = mapHeight;

            #region Draw visible Tiles
            // tileArray[row, column]
            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    if (tileArray[y, x] > 0)
                    {
                        // rows and columns of the source image
                        int sourceTileRow = (tileArray[y, x] - 1) / tileWidth;
                        int sourceTileColumn = (tileArray[y, x] - 1) % tileWidth;

                        // Draw tiles - Note the slight width increase ("+ 10" for both width and height in the Rectangle), this helps with tearing artifacts when the game is rendered at 1080p. Don't believe this causes any visual difference between resolutions.
                        spriteBatch.Draw(tileSet, new Rectangle(((x * TILE_DIMENSIONS_DESTINATION) - 5), ((y * TILE_DIMENSIONS_DESTINATION) - 5), (TILE_DIMENSIONS_DESTINATION + 10), (TILE_DIMENSIONS_DESTINATION + 10)), new Rectangle(((TILE_SPACING_SOURCE / 2) + (sourceTileColumn * (TILE_DIMENSIONS_SOURCE + TILE_SPACING_SOURCE))), ((TILE_SPACING_SOURCE / 2) + (sourceTileRow * (TILE_DIMENSIONS_SOURCE + TILE_SPACING_SOURCE))), (TILE_DIMENSIONS_SOURCE + TILE_SPACING_SOURCE), (TILE_DIMENSIONS_SOURCE + TILE_SPACING_SOURCE)), destinationTileColour);
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
