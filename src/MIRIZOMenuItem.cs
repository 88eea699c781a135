/*
 * Represents one menu entry and provides the static drawing helpers that menu screens use for it
 * and for related controls. An instance keeps its text, a fixed centre, an optional two-layer
 * background and up to three tooltip lines. Update eases a horizontal offset toward a slid-left
 * position while the item is highlighted and back to zero otherwise. Draw renders the background,
 * outlined text and, when highlighted, a tooltip at FinalPosition. The highlight flag is state
 * shared by the caller, Update and Draw: Update reads it and then clears it, so the caller has to
 * set it again every frame. The static helpers draw disabled items, key-binding boxes, yes/no and
 * on/off switches, sliders, text selectors and button prompts, mostly from the shared menu texture
 * scaled by four.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Screen sizes here are source pixels multiplied by 4, which is why most offsets and the WIDTH
    /// and HEIGHT constants are followed by *4.
    /// </summary>
    public class MIRIZOMenuItem
    {
        /// <summary>
        /// Up to three tooltip lines. Draw shows them only while the item is highlighted and only
        /// if the first or second line is non-null, so a third line on its own is never shown.
        /// </summary>
        private string menuDescription1;
        private string menuDescription2;
        private string menuDescription3;

        /// <summary>
        /// Set by the caller to mark this item as selected. Update consumes it and resets it to
        /// false, so a value set after Update stays for Draw in the same frame and is then read by
        /// the next Update.
        /// </summary>
        public bool IsHighlighted;

        /// <summary>
        /// When false, Draw skips the six background sprites and draws only the text and the
        /// tooltip.
        /// </summary>
        private bool showBackground = true;

        /// <summary>
        /// Every argument is stored as given; the slide offset starts at 0 and the highlight at
        /// false until Initialize or Update change them.
        /// </summary>
        public MIRIZOMenuItem(string menuText, Vector2 center, bool showBackground = true, string menuDescription1 = null, string menuDescription2 = null, string menuDescription3 = null)
        {
            this.menuText = menuText;
            this.center = center;
            this.showBackground = showBackground;
            this.menuDescription1 = menuDescription1;
            this.menuDescription2 = menuDescription2;
            this.menuDescription3 = menuDescription3;
        }

        public static int SPACE_BETWEEN_ITEMS
        {
            get { return 14; }
        }

        private string menuText = String.Empty;
        public string MenuText
        {
            get { return menuText; }
        }

        /// <summary>
        /// Swaps the label in place. Any description not passed becomes null, so calling this with
        /// only new text also removes the tooltip.
        /// </summary>
        public void ReplaceMenuText(string newMenuText, string menuDescription1 = null, string menuDescription2 = null, string menuDescription3 = null)
        {
            this.menuText = newMenuText;
            this.menuDescription1 = menuDescription1;
            this.menuDescription2 = menuDescription2;
            this.menuDescription3 = menuDescription3;
        }



        private Vector2 center = Vector2.Zero;
        public Vector2 Center
        {
            get { return center; }
        }

        /// <summary>
        /// Horizontal slide in screen pixels, added to Center.X. Starting from 0, Update keeps it
        /// between -48 and 0.
        /// </summary>
        private float offsetX;
        public float OffsetX
        {
            get { return offsetX; }
        }

        /// <summary>
        /// Resets the slide to the given start and clears the highlight. A positive start is pulled
        /// left by Update even when the item is not highlighted, because of the offsetX &gt; 0 test
        /// there.
        /// </summary>
        public void Initialize(float offsetX = 0)
        {
            this.offsetX = offsetX;
            this.IsHighlighted = false;
        }

        /// <summary>
        /// Unscaled size of the item; MenuBounds multiplies it by 4, giving a screen rectangle 640
        /// px wide and 48 px high.
        /// </summary>
        public static int WIDTH
        {
            get { return 160; }
        }

        public static int HEIGHT
        {
            get { return 12; }
        }


        /// <summary>
        /// Where the item is actually drawn: Center shifted by the slide offset on X only.
        /// </summary>
        public Vector2 FinalPosition
        {
            get
            {
                return new Vector2(this.center.X + this.offsetX, this.center.Y);
            }
        }

        /// <summary>
        /// Hit rectangle centred on Center rather than on FinalPosition, so it stays in place while
        /// the item slides. With Center at (640, 300) it starts at x 320, y 276 and is 640 px wide
        /// and 48 px high.
        /// </summary>
        public Rectangle MenuBounds
        {
            get
            {
                return new Rectangle((int)center.X - (WIDTH / 2) * 4, (int)center.Y - (HEIGHT / 2) * 4, WIDTH*4, HEIGHT*4);
            }
        }

        #region Input and Update

        /// <summary>
        /// Advances the slide by one step per call. MathHelper.Lerp(a, b, t) returns a + (b - a) *
        /// t, so each call closes a fixed fraction of the remaining gap and the offset approaches
        /// its target without overshooting.
        /// </summary>
        public void Update()
        {
            // A positive offset also takes this branch, so an item started to the right is pulled
            // toward -48 until it crosses zero, whatever the highlight.
            if (this.IsHighlighted || this.offsetX > 0)
            {
                // Fast approach to -48: from 0 the offset goes to -38.4, then -46.08, then -47.62.
                this.offsetX = MathHelper.Lerp(this.offsetX, -48f, 0.8f);
            }
            else
            {
                // Slower return to 0: from -48 the offset goes to -33.6, then -23.52.
                this.offsetX = MathHelper.Lerp(this.offsetX, 0, 0.3f);
            }
            // Clearing the flag here makes a highlight last only one frame unless the caller sets
            // it again.
            this.IsHighlighted = false;
        }

        #endregion

        #region Draw

        /// <summary>
        /// Background tints for the back and front layers. The two properties below pick between
        /// the selected and unselected tint according to IsHighlighted.
        /// </summary>
        private Color menuBackgroundBG_Unselected = new Color(126, 27, 127);
        private Color menuBackgroundBG_Selected = new Color(158, 84, 95);

        private Color menuBackgroundFG_Unselected = new Color(252, 54, 255);
        private Color menuBackgroundFG_Selected = new Color(253, 126, 163);

        private Color menuBackground_bgColour
        {
            get 
            {
                if (this.IsHighlighted == true)
                {
                    return this.menuBackgroundBG_Selected;
                }
                else
                {
                    return this.menuBackgroundBG_Unselected;
                }
            }
        }

        private Color menuBackground_fgColour
        {
            get
            {
                if (this.IsHighlighted == true)
                {
                    return this.menuBackgroundFG_Selected;
                }
                else
                {
                    return this.menuBackgroundFG_Unselected;
                }
            }
        }

        /// <summary>
        /// Top-left of the label, 220 px left of and 40 px above FinalPosition, so the label moves
        /// with the slide.
        /// </summary>
        private Vector2 menuTextPosition
        {
            get
            {
                return this.FinalPosition + new Vector2(-55, -10) * 4;
            }
        }

        /// <summary>
        /// Outline and fill colours for menu text, shared by the instance properties and the static
        /// helpers. Each get builds a new Color value.
        /// </summary>
        public static Color MenuTextBG_Unselected
        {
            get { return new Color(100, 0, 102); }
        }
        public static Color MenuTextFG_Unselected
        {
            get { return new Color(254, 160, 255); }
        }

        public static Color MenuTextBG_Selected
        {
            get { return new Color(131, 51, 82); }
        }
        public static Color MenuTextFG_Selected
        {
            get { return new Color(254, 194, 163); }
        }

        /// <summary>
        /// Instance shorthands that pick a text colour by highlight; GetColourBG and GetColourFG
        /// make the same choice for callers that have no instance.
        /// </summary>
        public Color MenuText_bgColour
        {
            get
            {
                if (this.IsHighlighted == true)
                {
                    return MenuTextBG_Selected;
                }
                else
                {
                    return MenuTextBG_Unselected;
                }
            }
        }

        public Color MenuText_fgColour
        {
            get
            {
                if (this.IsHighlighted == true)
                {
                    return MenuTextFG_Selected;
                }
                else
                {
                    return MenuTextFG_Unselected;
                }
            }
        }

        public static Color GetColourBG(bool isHighlighted)
        {
            if (isHighlighted == true)
            {
                return MenuTextBG_Selected;
            }
            else
            {
                return MenuTextBG_Unselected;
            }
        }

        public static Color GetColourFG(bool isHighlighted)
        {
            if (isHighlighted == true)
            {
                return MenuTextFG_Selected;
            }
            else
            {
                return MenuTextFG_Unselected;
            }
        }

        /// <summary>
        /// Draws a greyed item without using any instance state. The background and text sit at
        /// center with no slide and use the same geometry as Draw.
        /// </summary>
        public static void DrawDisabledMenuItem(SpriteBatch spriteBatch, string text, Vector2 center, bool isHighlighted, bool drawBackground = true)
        {
            // Color is a struct, so the += steps below change only these local copies.
            Color bgColour = new Color(40, 40, 40);
            Color fgColour = new Color(112, 112, 112);

            // A highlight lightens both greys by 60 per channel: the background goes from 40 to
            // 100 and the foreground from 112 to 172.
            if (isHighlighted == true)
            {
                bgColour.R += 60;
                bgColour.G += 60;
                bgColour.B += 60;
                fgColour.R += 60;
                fgColour.G += 60;
                fgColour.B += 60;
            }

            if (drawBackground == true)
            {
                Vector2 measurements = MIRIZOResource.FontMenuItems.MeasureString(text);
                // widthPart is the text width beyond 384 px, held between 8 and 384. It is 8 for
                // text 300 px wide, 116 for 500 px and 384 for 900 px, and it sets where the
                // right-hand piece starts.
                int textWidth = (int)measurements.X;

                //Taper this part (back layer).
                int widthPart = (int)MathHelper.Clamp(textWidth - (96 * 4), 8, 96 * 4);   //384

                //Back layer.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center + new Vector2(-4, 0), new Rectangle(240, 48, 1, 16), bgColour, 0, new Vector2(0, 8), new Vector2(widthPart + 8, 4), SpriteEffects.None, 0);
                // Each layer is made of three sprites. A 1-pixel column is stretched to widthPart
                // + 8 px, starting 4 px left of center. An 80-pixel left cap has origin (80, 8),
                // which puts its right edge on center. An 80-pixel right piece has its left edge
                // at center + widthPart. The stretched column overlaps both pieces by 4 px, so no
                // gap shows between them.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, new Rectangle(160, 48, 80, 16), bgColour, 0, new Vector2(80, 8), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center + new Vector2(widthPart, 0), new Rectangle(240, 48, 80, 16), bgColour, 0, new Vector2(0, 8), 4, SpriteEffects.None, 0);

                //Front layer.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center + new Vector2(-4, 0), new Rectangle(80, 48, 1, 16), fgColour, 0, new Vector2(0, 8), new Vector2(widthPart + 8, 4), SpriteEffects.None, 0);
                // The front layer repeats the back-layer geometry with source rectangles 160 px
                // further left in the texture, and it is drawn after the back layer.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, new Rectangle(0, 48, 80, 16), fgColour, 0, new Vector2(80, 8), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center + new Vector2(widthPart, 0), new Rectangle(80, 48, 80, 16), fgColour, 0, new Vector2(0, 8), 4, SpriteEffects.None, 0);
            }

            // The text fill ends up 60 lighter than the background's front colour: 172 when not
            // highlighted and 232 when highlighted, which stays below the byte limit of 255.
            fgColour.R += 60;
            fgColour.G += 60;
            fgColour.B += 60;

            // Uses the same (-55, -10) * 4 offset as menuTextPosition, so a disabled label lines
            // up with a normal item at the same centre when that item has no slide.
            DrawTextWithBorder(spriteBatch, center + new Vector2(-55, -10) * 4, text, bgColour, fgColour);
        }

        /// <summary>
        /// Draws at FinalPosition, so any slide from Update shows here. The colours follow
        /// IsHighlighted, which must still be set when this runs.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (this.showBackground == true)
            {
                // The background width follows the measured label; see DrawDisabledMenuItem for
                // how widthPart and the three-piece layers fit together.
                Vector2 measurements = MIRIZOResource.FontMenuItems.MeasureString(this.menuText);
                int textWidth = (int)measurements.X;

                //Taper this part (back layer).
                int widthPart = (int)MathHelper.Clamp(textWidth - (96*4), 8, 96*4);   //384

                //Back layer.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, this.FinalPosition + new Vector2(-4, 0), new Rectangle(240, 48 , 1, 16), this.menuBackground_bgColour, 0, new Vector2(0, 8), new Vector2(widthPart + 8, 4), SpriteEffects.None, 0);
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, this.FinalPosition, new Rectangle(160 , 48 , 80, 16), this.menuBackground_bgColour, 0, new Vector2(80,8), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, this.FinalPosition + new Vector2(widthPart, 0), new Rectangle(240, 48 , 80, 16), this.menuBackground_bgColour, 0, new Vector2(0, 8), 4, SpriteEffects.None, 0);

                //Front layer.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, this.FinalPosition + new Vector2(-4, 0), new Rectangle(80 , 48, 1, 16), this.menuBackground_fgColour, 0, new Vector2(0, 8), new Vector2(widthPart + 8, 4), SpriteEffects.None, 0);
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, this.FinalPosition, new Rectangle(0, 48, 80, 16), this.menuBackground_fgColour, 0, new Vector2(80,8), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, this.FinalPosition + new Vector2(widthPart, 0), new Rectangle(80 , 48, 80, 16), this.menuBackground_fgColour, 0, new Vector2(0, 8), 4, SpriteEffects.None, 0);
            }

            // The label is drawn after the background so that it lies on top of it.
            DrawTextWithBorder(spriteBatch, this.menuTextPosition, this.menuText, this.MenuText_bgColour, this.MenuText_fgColour);

            if (this.IsHighlighted == true)
            {
                // A tooltip needs the first or the second line; a third line on its own is
                // ignored.
                if (this.menuDescription1 != null || this.menuDescription2 != null)
                {
                    if (String.IsNullOrWhiteSpace(this.menuDescription3) == true)
                    {
                        DrawToolTip(spriteBatch, this.menuDescription1, this.menuDescription2);
                    }
                    else
                    {
                        DrawToolTip(spriteBatch, this.menuDescription1, this.menuDescription2, this.menuDescription3);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a key-binding row: a fixed 160x16 frame, a right-aligned label and the bound key
        /// name. A highlight picks the second frame, 160 px to the right in the texture, and the
        /// selected text colours.
        /// </summary>
        public static void DrawKeyConfigBox(SpriteBatch spriteBatch, Vector2 center, string labelText, string buttonText, bool isHighlighted)
        {
            int renderID = 0;
            if (isHighlighted == true)
            {
                renderID = 1;
            }

            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, new Rectangle(renderID*160, 64, 160, 16), Color.White, 0, new Vector2(80, 8), 4, SpriteEffects.None, 0);

            Color bgColour = MenuTextBG_Unselected;
            Color fgColour = MenuTextFG_Unselected;

            if (isHighlighted == true)
            {
                bgColour = MenuTextBG_Selected;
                fgColour = MenuTextFG_Selected;
            }

            // The label is right-aligned at a point 24 px left of and 40 px below center.
            DrawTextWithBorderAlignedRight(spriteBatch, center + new Vector2(-6, 10)*4, labelText, bgColour, fgColour);
                     
            // The key name uses the debug font in one fixed colour regardless of highlight,
            // centred 148 px right of and 4 px below center.
            MIRIZOUtility.DrawStringCentered(spriteBatch, Game1.FontDebug, buttonText, center + new Vector2(37, 1) * 4, new Color(108, 11, 100));
        }

        /// <summary>
        /// Outlines text by drawing it four times in bgColour at diagonal offsets of 4 px, then
        /// once in fgColour at the exact position on top. The centred and right-aligned variants
        /// below do the same through the matching MIRIZOUtility helpers.
        /// </summary>
        public static void DrawTextWithBorder(SpriteBatch spriteBatch, Vector2 textPosition, string text, Color bgColour, Color fgColour)
        {
            spriteBatch.DrawString(MIRIZOResource.FontMenuItems, text, textPosition + new Vector2(-1, 1) * 4, bgColour);
            spriteBatch.DrawString(MIRIZOResource.FontMenuItems, text, textPosition + new Vector2(1, 1) * 4, bgColour);
            spriteBatch.DrawString(MIRIZOResource.FontMenuItems, text, textPosition + new Vector2(1, -1) * 4, bgColour);
            spriteBatch.DrawString(MIRIZOResource.FontMenuItems, text, textPosition + new Vector2(-1, -1) * 4, bgColour);

            spriteBatch.DrawString(MIRIZOResource.FontMenuItems, text, textPosition, fgColour);
        }

        public static void DrawTextWithBorderCentered(SpriteBatch spriteBatch, Vector2 textPosition, string text, Color bgColour, Color fgColour)
        {
            MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, text, textPosition + new Vector2(-1, 1) * 4, bgColour);
            MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, text, textPosition + new Vector2(1, 1) * 4, bgColour);
            MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, text, textPosition + new Vector2(1, -1) * 4, bgColour);
            MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, text, textPosition + new Vector2(-1, -1) * 4, bgColour);

            MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuItems, text, textPosition, fgColour);
        }

        public static void DrawTextWithBorderAlignedRight(SpriteBatch spriteBatch, Vector2 textPosition, string text, Color bgColour, Color fgColour)
        {
            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, MIRIZOResource.FontMenuItems, text, textPosition + new Vector2(-1, 1) * 4, bgColour);
            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, MIRIZOResource.FontMenuItems, text, textPosition + new Vector2(1, 1) * 4, bgColour);
            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, MIRIZOResource.FontMenuItems, text, textPosition + new Vector2(1, -1) * 4, bgColour);
            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, MIRIZOResource.FontMenuItems, text, textPosition + new Vector2(-1, -1) * 4, bgColour);

            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, MIRIZOResource.FontMenuItems, text, textPosition, fgColour);
        }

        /// <summary>
        /// Vertical shift, in unscaled pixels, for the tooltip rows and the tooltip band: -1 on the
        /// console build and 5 otherwise.
        /// </summary>
        private static int infoTextOffsetY
        {
            get
            {
                if (Game1.IsConsoleVersion == true)
                {
                    return -1;
                }
                return 5;
            }
        }

        /// <summary>
        /// Top, middle and bottom tooltip rows, 8 unscaled px apart and centred at x 640. Off
        /// console they sit at y 568, 600 and 632.
        /// </summary>
        private static Vector2 infoTextPositionT
        {
            get
            {
                return new Vector2(160, 137+ infoTextOffsetY) * 4;
            }
        }

        private static Vector2 infoTextPositionM
        {
            get
            {
                return new Vector2(160, 145 + infoTextOffsetY) * 4;
            }
        }

        private static Vector2 infoTextPositionB
        {
            get
            {
                return new Vector2(160, 153 + infoTextOffsetY) * 4;
            }
        }

        /// <summary>
        /// Two-line tooltip. Does nothing while tooltips are turned off in the current save data.
        /// </summary>
        public static void DrawToolTip(SpriteBatch spriteBatch, string menuDescription1, string menuDescription2)
        {
            if (MIRIZOSaveGameEngine.CurrentData.ShowToolTips == false)
            {
                return;
            }

            // Draws a half-transparent black band 1280 px wide and 80 px high, starting at y (139
            // + offset) * 4. Off console it runs from 576 to 656 and covers the middle and bottom
            // rows.
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, (139+ infoTextOffsetY) * 4, 1280, 80), new Color(0, 0, 0, 128));

            if (menuDescription1 != null)
            {
                // Null lines are skipped, which leaves that row blank.
                MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuDescriptions, menuDescription1, infoTextPositionM, new Color(255,255,255,192));
            }

            if (menuDescription2 != null)
            {
                MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuDescriptions, menuDescription2, infoTextPositionB, new Color(255, 255, 255, 192));
            }
        }

        /// <summary>
        /// Three-line tooltip, with the same save-data check as the two-line version.
        /// </summary>
        public static void DrawToolTip(SpriteBatch spriteBatch, string menuDescription1, string menuDescription2, string menuDescription3)
        {
            if (MIRIZOSaveGameEngine.CurrentData.ShowToolTips == false)
            {
                return;
            }

            // This band starts 32 px higher than the two-line band and is 32 px taller. Both bands
            // therefore end at the same bottom edge, while this one also covers the top row.
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, (131+infoTextOffsetY) * 4, 1280, 112), new Color(0, 0, 0, 128));

            if (menuDescription1 != null)
            {
                MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuDescriptions, menuDescription1, infoTextPositionT, new Color(255, 255, 255, 192));
            }

            if (menuDescription2 != null)
            {
                MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuDescriptions, menuDescription2, infoTextPositionM, new Color(255, 255, 255, 192));
            }

            if (menuDescription3 != null)
            {
                MIRIZOUtility.DrawStringCentered(spriteBatch, MIRIZOResource.FontMenuDescriptions, menuDescription3, infoTextPositionB, new Color(255, 255, 255, 192));
            }
        }

        /// <summary>
        /// Draws a yes/no toggle; otherID selects the yes frame and selectedID selects the
        /// highlighted frame.
        /// </summary>
        public static void DrawYesNoSwitch(SpriteBatch spriteBatch, Vector2 center, bool isHighlighted, bool drawYes)
        {
            int otherID = 0;
            if(drawYes == true)
            {
                otherID = 1;
            }

            int selectedID = 0;
            if (isHighlighted == true)
            {
                selectedID = 1;
            }

            if (Game1.IsConsoleVersion == true)
            {
                // Console art is one row of four 44-px frames at y 476, at x 202 for no, 246 for
                // yes, 290 for highlighted no and 334 for highlighted yes. No text is drawn over
                // it.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, new Rectangle(202 + otherID*44 + selectedID*88, 476, 44, 16), Color.White, 0, new Vector2(22, 8), 4, SpriteEffects.None, 0);
            }
            else
            {
                // Other builds use a 2x2 grid at (304, 372), with yes in the second column and
                // highlighted in the second row. The grid is drawn 4 px higher, and a localised
                // label is centred on the unshifted center.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center - new Vector2(0,4), new Rectangle(304 + otherID*44, 372 + selectedID*16, 44, 16), Color.White, 0, new Vector2(22, 8), 4, SpriteEffects.None, 0);

                string text = MIRIZOResource.GetString("General_No_Label");
                if (drawYes == true)
                {
                    text = MIRIZOResource.GetString("General_Yes_Label");
                }
                Color bgColour = MenuTextBG_Unselected;
                Color fgColour = MenuTextFG_Unselected;

                if (isHighlighted == true)
                {
                    bgColour = MenuTextBG_Selected;
                    fgColour = MenuTextFG_Selected;
                }
                DrawTextWithBorderCentered(spriteBatch, center, text, bgColour, fgColour);
            }
        }

        /// <summary>
        /// Uses the same sprites and layout as DrawYesNoSwitch; only the label strings differ, and
        /// On uses the same frames as Yes.
        /// </summary>
        public static void DrawOnOffSwitch(SpriteBatch spriteBatch, Vector2 center, bool isHighlighted, bool drawOn)
        {
            int otherID = 0;
            if (drawOn == true)
            {
                otherID = 1;
            }

            int selectedID = 0;
            if (isHighlighted == true)
            {
                selectedID = 1;
            }

            if (Game1.IsConsoleVersion == true)
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, new Rectangle(202 + otherID * 44 + selectedID * 88, 476, 44, 16), Color.White, 0, new Vector2(22, 8), 4, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center - new Vector2(0, 4), new Rectangle(304 + otherID * 44, 372 + selectedID * 16, 44, 16), Color.White, 0, new Vector2(22, 8), 4, SpriteEffects.None, 0);

                string text = MIRIZOResource.GetString("General_Off_Label");
                if (drawOn == true)
                {
                    text = MIRIZOResource.GetString("General_On_Label");
                }
                Color bgColour = MenuTextBG_Unselected;
                Color fgColour = MenuTextFG_Unselected;

                if (isHighlighted == true)
                {
                    bgColour = MenuTextBG_Selected;
                    fgColour = MenuTextFG_Selected;
                }
                DrawTextWithBorderCentered(spriteBatch, center, text, bgColour, fgColour);
            }
        }

        /// <summary>
        /// Draws a slider whose fill and knob show percent of a 280 px track centred on center.X.
        /// </summary>
        public static void DrawSliderBar(SpriteBatch spriteBatch, Vector2 center, bool isHighlighted, float percent)
        {
            // center is a struct copy, so this 8 px lift affects only this call.
            center.Y -= 8;

            // percent is used as given and the width is truncated. A value of 0 gives an empty
            // fill, 0.5 a 140 px fill ending at center.X, and 1 a 280 px fill ending at center.X +
            // 140.
            Rectangle fillRect = new Rectangle((int)center.X - 140, (int)center.Y - 8, (int)(percent * 280), 16);
            int selectedID = 0;
            if (isHighlighted == true)
            {
                selectedID = 1;
            }

            // The 76x16 frame scaled by 4 is 304 px wide, which is 12 px wider than the track on
            // each side.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, new Rectangle(194, selectedID * 16, 76, 16), Color.White, 0, new Vector2(38, 8), 4, SpriteEffects.None, 0);

            spriteBatch.Draw(Game1.Empty, fillRect, new Color(255, 255, 255, 128));

            // The 8x16 knob is centred on the fill's right edge, so it marks the current value.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(fillRect.Right, center.Y), new Rectangle(279, selectedID * 16, 8, 16), Color.White, 0, new Vector2(4, 8), 4, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Draws a text box with optional up and down arrows 40 px above and below it. A highlight
        /// moves every source rectangle 32 px down in the texture.
        /// </summary>
        public static void DrawUpDownTextSelector(SpriteBatch spriteBatch, Vector2 center, bool isHighlighted, string text, bool drawUpDownBG)
        {
            int selectedID = 0;
            if (isHighlighted == true)
            {
                selectedID = 1;
            }

            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, new Rectangle(0, 235 + selectedID * 32, 78, 10), Color.White, 0, new Vector2(39, 5), 4, SpriteEffects.None, 0);
            if (drawUpDownBG == true)
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center - new Vector2(0, 40), new Rectangle(32, 224 + selectedID * 32, 14, 12), Color.White, 0, new Vector2(7, 6), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center + new Vector2(0, 40), new Rectangle(32, 244 + selectedID * 32, 14, 12), Color.White, 0, new Vector2(7, 6), 4, SpriteEffects.None, 0);
            }

            Color bgColour = MenuTextBG_Unselected;
            if (isHighlighted == true)
            {
                bgColour = MenuTextBG_Selected;
            }
            Color fgColour = MenuTextFG_Unselected;
            if (isHighlighted == true)
            {
                fgColour = MenuTextFG_Selected;
            }
            // The text is centred 8 px above the box centre.
            DrawTextWithBorderCentered(spriteBatch, center + new Vector2(0, -2) * 4, text, bgColour, fgColour);
        }

        /// <summary>
        /// Draws the same box and text as DrawUpDownTextSelector, without the arrows.
        /// </summary>
        public static void DrawSmallTextSelector(SpriteBatch spriteBatch, Vector2 center, bool isHighlighted, string text)
        {
            int selectedID = 0;
            if (isHighlighted == true)
            {
                selectedID = 1;
            }

            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, new Rectangle(0, 235 + selectedID * 32, 78, 10), Color.White, 0, new Vector2(39, 5), 4, SpriteEffects.None, 0);         

            Color bgColour = MenuTextBG_Unselected;
            if (isHighlighted == true)
            {
                bgColour = MenuTextBG_Selected;
            }
            Color fgColour = MenuTextFG_Unselected;
            if (isHighlighted == true)
            {
                fgColour = MenuTextFG_Selected;
            }
            DrawTextWithBorderCentered(spriteBatch, center + new Vector2(0, -2) * 4, text, bgColour, fgColour);
        }

        /// <summary>
        /// The small selector in the greyed colours of DrawDisabledMenuItem, for options that can
        /// be seen but not changed.
        /// </summary>
        public static void DrawDisabledSmallTextSelector(SpriteBatch spriteBatch, Vector2 center, bool isHighlighted, string text)
        {
            int selectedID = 0;
            Color bgColour = new Color(40, 40, 40);
            Color fgColour = new Color(112, 112, 112);
            if (isHighlighted == true)
            {
                selectedID = 1;
                bgColour.R += 60;
                bgColour.G += 60;
                bgColour.B += 60;
                fgColour.R += 60;
                fgColour.G += 60;
                fgColour.B += 60;
            }

            // Unlike the enabled selector, the box is tinted with the grey fgColour rather than
            // drawn in white.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, new Rectangle(0, 235 + selectedID * 32, 78, 10), fgColour, 0, new Vector2(39, 5), 4, SpriteEffects.None, 0);

            DrawTextWithBorderCentered(spriteBatch, center + new Vector2(0, -2) * 4, text, bgColour, fgColour);
        }

        /// <summary>
        /// Shows the prompt for the X action. On console or while a gamepad is in use it draws the
        /// X button glyph 40 px right of center; otherwise it draws a 36x16 key sprite centred on
        /// center.
        /// </summary>
        public static void DrawTabOrX(SpriteBatch spriteBatch, Vector2 center, bool isHighlighted)
        {
            Rectangle rect = new Rectangle(78, 224, 36, 16);

            if (Game1.IsConsoleVersion == true || MIRIZOInputEngine.IsUsingGamepad == true)
            {
                MIRIZOInputEngine.DrawSmallButton(spriteBatch, center + new Vector2(40, 0), MIRIZOInput_Button.X, Color.White);
            }
            else
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, rect, Color.White, 0, new Vector2(18, 8), 4, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Makes the same choice for the Y action: the Y button glyph at center, or otherwise a
        /// 16x16 key sprite.
        /// </summary>
        public static void DrawQOrY(SpriteBatch spriteBatch, Vector2 center, bool isHighlighted)
        {
            Rectangle rect = new Rectangle(204, 244, 16, 16);

            if (Game1.IsConsoleVersion == true || MIRIZOInputEngine.IsUsingGamepad == true)
            {
                MIRIZOInputEngine.DrawSmallButton(spriteBatch, center + new Vector2(0, 0), MIRIZOInput_Button.Y, Color.White);
            }
            else
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, rect, Color.White, 0, new Vector2(8, 8), 4, SpriteEffects.None, 0);
            }
        }

        #endregion
    }
}
