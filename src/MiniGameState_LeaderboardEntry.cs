/*
 * Shows the details of one leaderboard entry as a singleton overlay and, when a compatible replay
 * exists, offers a two-item menu to download it and then watch it. GetInstance stores the entry in
 * static state; loadContent builds the menu, and Reset relabels it and clears any earlier
 * download. Update and the moveUp, moveDown, pressedOK and pressedCancel overrides route mouse and
 * menu input, and all of them are blocked while the helper's download state is anything other than
 * Done. Draw stacks plain-colour panels, text and sprite cells from the shared menu texture, using
 * coordinates in a 320x180 layout scaled by four.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class MiniGameState_LeaderboardEntry : MiniGameState
    {
        /// <summary>
        /// Created once on the first GetInstance call and reused afterwards, so menu items and the
        /// selection persist between visits.
        /// </summary>
        private static MiniGameState_LeaderboardEntry instance;
        /// <summary>
        /// Static and overwritten on every GetInstance call, so calling GetInstance with no
        /// argument sets it to null and the overlay then shows the no-data message.
        /// </summary>
        private static MIRIZOSteamHelper.MIRIZOLeaderboardEntry leaderboardEntry;
        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();
        private int itemSelected = 0;

        /// <summary>
        /// Milliseconds gathered toward the next step of the "downloading" dots animation, advanced
        /// in Update.
        /// </summary>
        private int downloadDotsTimer = 0;
        /// <summary>
        /// Current dot count, cycling 1, 2, 3, 0 and read by downloadDotsString.
        /// </summary>
        private int downloadDots = 1;

        /// <summary>
        /// The overlay is laid out in 320x180 units, drawn four times as large on the 1280x720
        /// screen.
        /// </summary>
        private static int ScaleFactor4 { get { return 4; } }

        private MiniGameState_LeaderboardEntry() { }
        
        /// <summary>
        /// The default null argument is not ignored: whatever is passed replaces the stored entry
        /// before the shared instance is returned.
        /// </summary>
        public static MiniGameState_LeaderboardEntry GetInstance(MIRIZOSteamHelper.MIRIZOLeaderboardEntry entryToExamine = null)
        {
            if (instance == null)
                instance = new MiniGameState_LeaderboardEntry();

            leaderboardEntry = entryToExamine;

            return instance;
        }
        
        protected override void loadContent()
        {
            // Clearing first keeps a second load from adding duplicate items. Index 0 is the
            // watch/download item and index 1 is Back, and pressedOK relies on that order.
            menuItemList.Clear();
            
            // (160, 133) in layout units becomes (640, 532) on screen.
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("LBEntry_Watch_Label"), new Vector2(160, 133) * ScaleFactor4, true, null, null, null));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"), new Vector2(160, 147) * ScaleFactor4, true, null, null, null));

            base.loadContent();
        }

        /// <summary>
        /// Indexes menuItemList[0], so loadContent must have run before Reset.
        /// </summary>
        public override void Reset(MIRIZOGameState parent)
        {
            // Starts on Back (index 1), so a stray confirm leaves rather than starting a download.
            ItemSelected = 1;
            // Item 0 always reads as "download" on entry. pressedOK switches it to the watch label
            // once a download has been requested.
            menuItemList[0].ReplaceMenuText(MIRIZOResource.GetString("LBEntry_Download_Label"), null, null, null);

            foreach (MIRIZOMenuItem mnu in menuItemList)
                mnu.Initialize(0);

            // With no replay held, the first press on item 0 always starts a fresh download for
            // this entry.
            MIRIZOSteamHelper.ClearDownloadedReplay();

            base.Reset(parent);
        }

        /// <summary>
        /// Index of the last menu item, or 0 when the list is empty; with the two items built in
        /// loadContent it is 1.
        /// </summary>
        private int MaxMenuItems { get { return menuItemList == null || menuItemList.Count <= 0 ? 0 : menuItemList.Count - 1; } }
        public int ItemSelected
        {
            get { return itemSelected; }            
            // The sound is decided from the raw value before clamping, and the stored value always
            // ends within 0..MaxMenuItems. For example, setting 2 with two items stores 1.
            set
            {
                if (itemSelected != value)
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move"); //Same sound as when the selected menu item changes.

                itemSelected = value;

                if (itemSelected < 0)
                    itemSelected = 0;

                if (itemSelected > MaxMenuItems)
                    itemSelected = MaxMenuItems;
            }
        }

        protected override void Update(GameTime gameTime)
        {
            if (ShowReplayMenuPanel)
            {
                // Menu items neither update nor react to the mouse until the download state
                // returns to Done.
                if (!isDownloading) //Locked while downloading, also in case someone is sending mouse/keyboard control.
                {

                    for (int i = 0; i < menuItemList.Count; i++)
                        menuItemList[i].Update();

                    // This is a quick hit test against the whole menu column: the cursor must lie
                    // between the top of the first item and the bottom of the last one, and within
                    // the first item's left and right edges.
                    if (Game1.CursorPosition_ScreenSpace.Y > menuItemList[0].MenuBounds.Top && Game1.CursorPosition_ScreenSpace.Y < menuItemList[MaxMenuItems].MenuBounds.Bottom)
                    {
                        if (Game1.CursorPosition_ScreenSpace.X > menuItemList[0].MenuBounds.Left && Game1.CursorPosition_ScreenSpace.X < menuItemList[0].MenuBounds.Right)
                        {
                            //We don't check the position for button press now, because it can change too fast between enumerating buttons,
                            //which causes weird visual effects
                            for (int i = 0; i < menuItemList.Count; i++)
                            {
                                if (menuItemList[i].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y))
                                {
                                    ItemSelected = i;
                                }
                            }

                            // The click fires only on the frame the button goes down, because the
                            // previous state must not be Pressed, and it is ignored during state
                            // transitions. pressedOK then acts on whichever item the loop above
                            // selected.
                            if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
                            {
                                pressedOK();
                            }
                        }
                    }

                    if (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
                    {
                        pressedCancel();
                    }

                    // The selected item is set highlighted again every frame after the items' own
                    // Update calls.
                    menuItemList[ItemSelected].IsHighlighted = true;
                }
            }
            else
            {
                //no highlighting in this case
                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
                {
                    pressedOK();
                }

                if (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
                {
                    pressedCancel();
                }
            }

            base.Update(gameTime);

            //Animation time! :D
            downloadDotsTimer += gameTime.ElapsedGameTime.Milliseconds;

            // One step every 400 ms, so the full cycle of 1, 2, 3, then 0 dots takes 1.6 seconds.
            // Resetting to 0 rather than subtracting discards any overshoot; at 16 ms frames the
            // step comes after 25 frames.
            if (downloadDotsTimer >= 400)
            {
                downloadDots++;

                if (downloadDots > 3)
                    downloadDots = 0;

                downloadDotsTimer = 0;
            }
        }

        protected override void moveUp()
        {
            if (isDownloading)
                return; //Prevent control while downloading, too

            // Keyboard or pad navigation only applies when the replay menu is on screen. The
            // ItemSelected setter clamps at the ends.
            if (ShowReplayMenuPanel)
                ItemSelected -= 1;
        }

        protected override void moveDown()
        {
            if (isDownloading)
                return; //Prevent control while downloading, too

            if (ShowReplayMenuPanel)
                ItemSelected += 1;
        }

        /// <summary>
        /// Only the first branch can start a download, and only when no replay is held yet. The
        /// request uses the stored entry's ReplayHandle, and the label flips to "watch" at once,
        /// while the download lock hides the menu. After the state is Done and a replay is held,
        /// the same item hands it to GameState_Arcade.BeginReplay. Every other path plays the back
        /// sound and closes.
        /// </summary>
        protected override void pressedOK()
        {
            if (isDownloading)
                return;

            if (ShowReplayMenuPanel)
            {
                if (ItemSelected == 0)
                {
                    if (MIRIZOSteamHelper.DownloadedReplay == null)
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                        MIRIZOSteamHelper.MIRIZOLeaderboards_DownloadReplay(leaderboardEntry.ReplayHandle);
                        menuItemList[0].ReplaceMenuText(MIRIZOResource.GetString("LBEntry_Watch_Label"), null, null, null);
                    }
                    else if (!isDownloading)
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                        GameState_Arcade.BeginReplay(MIRIZOSteamHelper.DownloadedReplay);
                    }
                }
                else
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                    returnToLeaderboard();
                }
            }
            else
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
                returnToLeaderboard();
            }
        }

        protected override void pressedCancel()
        {
            if (isDownloading)
                return;

            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            returnToLeaderboard();
        }

        /// <summary>
        /// Dropping the held replay before closing means the next entry examined cannot reuse this
        /// entry's download.
        /// </summary>
        private void returnToLeaderboard()
        {
            MIRIZOSteamHelper.ClearDownloadedReplay();
            CloseMe();
        }

        private string downloadDotsString
        {
            get
            {
                // Values 3 and above all give three dots; 0 and below give none.
                if (downloadDots <= 0)
                    return string.Empty;
                else if (downloadDots == 1)
                    return ".";
                else if (downloadDots == 2)
                    return "..";

                return "...";
            }
        }

        /// <summary>
        /// Any helper state other than Done counts as downloading, and this single check gates all
        /// input in this class.
        /// </summary>
        private bool isDownloading { get { return MIRIZOSteamHelper.CurrentDownloadState != MIRIZOSteamHelper.DownloadState.Done; } }
        private string downloadMessage { get { return MIRIZOResource.GetString("LBEntry_Downloading_Label") + downloadDotsString; } }
        /// <summary>
        /// The entry counts as valid only when its extra details exist, because every field drawn
        /// besides the user name comes from them.
        /// </summary>
        private bool IsEntryValid { get { return leaderboardEntry != null && leaderboardEntry.ExtraDetails != null; } }

        private bool ShowReplayMenuPanel
        {
            get
            {
                // The replay menu requires the global replay flag, a valid entry that has a
                // replay, and an exact version match. A mismatched version is flagged in Draw
                // instead.
                if (!Game1.REPLAY_FEATURE_ENABLED || !IsEntryValid || !leaderboardEntry.HasReplay)
                    return false;

                if (leaderboardEntry.ExtraDetails.GameVersionNumber != Game1.VERSION_NUMBER)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Extra layout units added to each side of every panel: 20 on console builds, 4 otherwise.
        /// With 4, the main panel's outer rectangle starts at (50 - 4) * 4 = 184 px and is (220 +
        /// 8) * 4 = 912 px wide.
        /// </summary>
        private int PANEL_EXTRA_WIDTH { get { return Game1.IsConsoleVersion ? 20 : 4; } }

        /// <summary>
        /// Moves the left-aligned text, ranks and portraits left by the same extra width so they
        /// stay aligned with the widened panel edge.
        /// </summary>
        private Vector2 panelExtraOffset { get { return new Vector2(-PANEL_EXTRA_WIDTH, 0); } }

        private int xOffset
        {
            get
            {
                // drawLargeRank draws nothing for a final rank of 0 or below, so this shifts the
                // level, score, portrait and small-rank column 15 layout units (60 px) to the
                // left.
                if (!IsEntryValid || leaderboardEntry.ExtraDetails.FinalRank <= 0)
                    return -15;

                return 0;
            }
        }

        private Vector2 playerNamePosition { get { return new Vector2(160, 51) * ScaleFactor4; } }
        private Vector2 levelInfoPosition { get { return new Vector2(136 + xOffset, 83) * ScaleFactor4; } }
        private Vector2 scorePosition { get { return new Vector2(136 + xOffset, 97) * ScaleFactor4; } }
        private Vector2 portraitPositionP1 { get { return new Vector2(112 + xOffset, 75) * ScaleFactor4; } }
        private Vector2 portraitPositionP2 { get { return new Vector2(112 + xOffset, 101) * ScaleFactor4; } }
        private Vector2 finalRankPosition { get { return new Vector2(84, 95) * ScaleFactor4; } }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // A translucent black layer over the full 1280x720 screen dims whatever state is
            // underneath.
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, 96));

            if (IsEntryValid)
            {
                //Main panel
                spriteBatch.Draw(Game1.Empty, new Rectangle((50 - PANEL_EXTRA_WIDTH) * ScaleFactor4, 42 * ScaleFactor4, (220 + (PANEL_EXTRA_WIDTH * 2)) * ScaleFactor4, 16 * ScaleFactor4), new Color(100, 0, 102));
                // Each panel is a darker outer rectangle with a lighter inner one inset by 2
                // units. Its bottom is left open where the next panel overlaps it.
                spriteBatch.Draw(Game1.Empty, new Rectangle((52 - PANEL_EXTRA_WIDTH) * ScaleFactor4, 44 * ScaleFactor4, (216 + (PANEL_EXTRA_WIDTH * 2)) * ScaleFactor4, 14 * ScaleFactor4), new Color(176, 27, 178));
            }

            if (ShowReplayMenuPanel)
            {
                //Replay panel
                spriteBatch.Draw(Game1.Empty, new Rectangle((50 - PANEL_EXTRA_WIDTH) * ScaleFactor4, 118 * ScaleFactor4, (220 + (PANEL_EXTRA_WIDTH * 2)) * ScaleFactor4, 40 * ScaleFactor4), new Color(100, 0, 102));
                // The inner rectangle starts at the same top as the outer, so only the sides and
                // bottom show a border.
                spriteBatch.Draw(Game1.Empty, new Rectangle((52 - PANEL_EXTRA_WIDTH) * ScaleFactor4, 118 * ScaleFactor4, (216 + (PANEL_EXTRA_WIDTH * 2)) * ScaleFactor4, 38 * ScaleFactor4), new Color(176, 27, 178));

                // While downloading, the animated message replaces the menu items entirely.
                if (isDownloading)
                    MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(104, 130) * ScaleFactor4, downloadMessage, new Color(100, 0, 102), new Color(254, 160, 255));
                else
                    foreach (MIRIZOMenuItem mnu in menuItemList)
                        mnu.Draw(spriteBatch);
            }

            // The main panel is drawn after the header and replay panels, so its rows 56..120
            // cover the header's bottom edge and the replay panel's top edge at 118.
            spriteBatch.Draw(Game1.Empty, new Rectangle((50 - PANEL_EXTRA_WIDTH) * ScaleFactor4, 56 * ScaleFactor4, (220 + (PANEL_EXTRA_WIDTH * 2)) * ScaleFactor4, 64 * ScaleFactor4), new Color(100, 0, 102));
            spriteBatch.Draw(Game1.Empty, new Rectangle((52 - PANEL_EXTRA_WIDTH) * ScaleFactor4, 58 * ScaleFactor4, (216 + (PANEL_EXTRA_WIDTH * 2)) * ScaleFactor4, 60 * ScaleFactor4), new Color(252, 54, 255));

            if (!IsEntryValid)
            {
                MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 89) * ScaleFactor4, MIRIZOResource.GetString("LBEntry_NoData_Label"), new Color(100, 0, 102), new Color(254, 160, 255));
            }
            else
            {
                //Player name
                MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, playerNamePosition, leaderboardEntry.UserName, new Color(100, 0, 102), new Color(254, 160, 255));

                //Level
                if (leaderboardEntry.ExtraDetails.FinalRank > 0)
                {
                    // An entry with a final rank shows its time, converted from milliseconds.
                    // Otherwise EndLocation is turned into a level name.
                    MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, levelInfoPosition + (panelExtraOffset * ScaleFactor4), MIRIZOResource.GetString("General_Time_Label") + ": " + MIRIZOUtility.ConvertMillisecondsToTime(leaderboardEntry.ExtraDetails.Time), new Color(100, 0, 102), new Color(254, 160, 255));
                }
                else
                {
                    MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, levelInfoPosition + (panelExtraOffset * ScaleFactor4), GameState_Leaderboards.GetFriendlyNameFromLevelIdentifier(leaderboardEntry.ExtraDetails.EndLocation), new Color(100, 0, 102), new Color(254, 160, 255));
                }

                //Score
                MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, scorePosition + (panelExtraOffset * ScaleFactor4), MIRIZOResource.GetString("General_Score_Label") + ": " + leaderboardEntry.ExtraDetails.Score.ToString(), new Color(100, 0, 102), new Color(254, 160, 255));

                //Individual ranks
                DrawSmallRank(spriteBatch, new Vector2(141 + panelExtraOffset.X + xOffset, 74) * ScaleFactor4, leaderboardEntry.ExtraDetails.RankL1);
                // panelExtraOffset.X is added before scaling here, while the other calls scale the
                // offset separately; both give the same screen position. For example, rank L2 with
                // width 4 and xOffset 0 lands at (159 - 4) * 4 = 620 px.
                DrawSmallRank(spriteBatch, new Vector2(159 + panelExtraOffset.X + xOffset, 74) * ScaleFactor4, leaderboardEntry.ExtraDetails.RankL2);
                DrawSmallRank(spriteBatch, new Vector2(177 + panelExtraOffset.X + xOffset, 74) * ScaleFactor4, leaderboardEntry.ExtraDetails.RankL3);
                DrawSmallRank(spriteBatch, new Vector2(196 + panelExtraOffset.X + xOffset, 74) * ScaleFactor4, leaderboardEntry.ExtraDetails.RankL4);
                DrawSmallRank(spriteBatch, new Vector2(215 + panelExtraOffset.X + xOffset, 74) * ScaleFactor4, leaderboardEntry.ExtraDetails.RankL5);
                DrawSmallRank(spriteBatch, new Vector2(233 + panelExtraOffset.X + xOffset, 74) * ScaleFactor4, leaderboardEntry.ExtraDetails.RankL6);
                DrawSmallRank(spriteBatch, new Vector2(252 + panelExtraOffset.X + xOffset, 74) * ScaleFactor4, leaderboardEntry.ExtraDetails.RankL7);

                drawLargeRank(spriteBatch, finalRankPosition + (panelExtraOffset * ScaleFactor4), leaderboardEntry.ExtraDetails.FinalRank);

                // Player 2 is drawn first so player 1's portrait lies on top. Their 36-unit cells
                // are centred only 26 units apart, so they overlap vertically.
                drawCharacterPortrait(spriteBatch, portraitPositionP2 + (panelExtraOffset * ScaleFactor4), leaderboardEntry.ExtraDetails.Character2);
                drawCharacterPortrait(spriteBatch, portraitPositionP1 + (panelExtraOffset * ScaleFactor4), leaderboardEntry.ExtraDetails.Character1);

                // The same checks as ShowReplayMenuPanel minus the version test, so this branch is
                // reached only for an entry that has a replay which cannot be offered here.
                if (Game1.REPLAY_FEATURE_ENABLED && IsEntryValid && leaderboardEntry.HasReplay)
                {
                    if (leaderboardEntry.ExtraDetails.GameVersionNumber != Game1.VERSION_NUMBER)
                    {
                        // A half-transparent 16x16 icon centred at (57, 114) units is drawn next
                        // to the replay's version number.
                        spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(57, 114) * ScaleFactor4, new Rectangle(220, 260, 16, 16), new Color(255, 255, 255, 128), 0f, new Vector2(8, 8), ScaleFactor4, SpriteEffects.None, 0f);
                        drawSmallTextWithBorder(spriteBatch, new Vector2(64, 108) * ScaleFactor4, "v" + leaderboardEntry.ExtraDetails.GameVersionNumber.ToString(), new Color(176, 27, 178), new Color(252, 54, 255));
                    }
                }
            }
            
            base.Draw(spriteBatch);
        }
        
        /// <summary>
        /// Public and static, so it draws from the shared menu texture without this overlay's
        /// state. Rank 99 draws nothing, and 0 or any unlisted value uses the 10x10 cell at (320,
        /// 212). Ranks 1 to 5 are 18x14 cells stacked downward at x 326; for example, rank 3 reads
        /// from y (3 - 1) * 14 = 28.
        /// </summary>
        public static void DrawSmallRank(SpriteBatch spriteBatch, Vector2 center, int rank)
        {
            if (rank == 99) return;

            Rectangle srcRect = new Rectangle();

            switch (rank)
            {
                case 0:
                default:
                    srcRect = new Rectangle(320, 212, 10, 10);
                    break;
                case 6:
                    srcRect = new Rectangle(324, 250, 20, 18);
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    srcRect = new Rectangle(326, (rank - 1) * 14, 18, 14);
                    break;
            }

            // Integer division centres the cell; for the 18x14 cells the origin is (9, 7).
            Vector2 origin = new Vector2(srcRect.Width / 2, srcRect.Height / 2);
            // The 20x18 cell for rank 6 is anchored at y 11 rather than its centre of 9, which
            // raises it 2 texture pixels (8 screen pixels).
            if (rank == 6)
                origin.Y = 11;

            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, srcRect, Color.White, 0f, origin, ScaleFactor4, SpriteEffects.None, 0f);
        }

        private void drawLargeRank(SpriteBatch spriteBatch, Vector2 center, int rank)
        {
            // Only ranks 1 to 6 have large cells. These are 48x50 and stacked at x 344; rank 2
            // reads from y 50.
            if (rank <= 0 || rank > 6) return;

            Rectangle srcRect = new Rectangle(344, (rank - 1) * 50, 48, 50);
            // The origin (27, 33) is off-centre in the 48x50 cell, and alpha 160 lets the panel
            // show through.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, srcRect, new Color(255, 255, 255, 160), 0f, new Vector2(27, 33), ScaleFactor4, SpriteEffects.None, 0f);
        }

        private void drawCharacterPortrait(SpriteBatch spriteBatch, Vector2 center, MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character character)
        {
            // None draws nothing. Every other value is mapped to a 36x36 cell.
            if (character == MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.None) return;

            int sourceCharIndex = 0;
            int sourcePlayerIndex = 0;

            // The column comes from the character index. Second-player variants use the row one
            // cell lower, except Plucky_P2, which also moves from column 6 to column 2. Values not
            // listed use column 0.
            switch (character)
            {
                case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky:
                    sourceCharIndex = 6;
                    break;
                case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky_P2:
                    sourceCharIndex = 2;
                    sourcePlayerIndex = 1;
                    break;
                case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine:
                    sourceCharIndex = 5;
                    break;
                case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine_P2:
                    sourceCharIndex = 5;
                    sourcePlayerIndex = 1;
                    break;
                case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White:
                    sourceCharIndex = 4;
                    break;
                case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White_P2:
                    sourceCharIndex = 4;
                    sourcePlayerIndex = 1;
                    break;
                case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl:
                    sourceCharIndex = 3;
                    break;
                case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl_P2:
                    sourceCharIndex = 3;
                    sourcePlayerIndex = 1;
                    break;
                case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Rival:
                    sourceCharIndex = 2;
                    break;
                case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Twyn:
                    sourceCharIndex = 1;
                    break;
                default:
                    sourceCharIndex = 0;
                    break;
            }

            // Rows start at y 372, or 408 for second-player variants; for example, White_P2 reads
            // (144, 408).
            Rectangle srcRect = new Rectangle(sourceCharIndex * 36, 372 + (sourcePlayerIndex * 36), 36, 36);
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, srcRect, Color.White, 0f, new Vector2(srcRect.Width / 2, srcRect.Height / 2), ScaleFactor4, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// An outline is faked by drawing the text four times at diagonal offsets of 3 screen
        /// pixels in the background colour, then once on top in the foreground colour. The offset
        /// is not multiplied by ScaleFactor4.
        /// </summary>
        private static void drawSmallTextWithBorder(SpriteBatch spriteBatch, Vector2 textPosition, string text, Color bgColour, Color fgColour)
        {
            spriteBatch.DrawString(MIRIZOResource.FontMenuDescriptions, text, textPosition + (new Vector2(-1, 1) * 3), bgColour);
            spriteBatch.DrawString(MIRIZOResource.FontMenuDescriptions, text, textPosition + (new Vector2(1, 1) * 3), bgColour);
            spriteBatch.DrawString(MIRIZOResource.FontMenuDescriptions, text, textPosition + (new Vector2(1, -1) * 3), bgColour);
            spriteBatch.DrawString(MIRIZOResource.FontMenuDescriptions, text, textPosition + (new Vector2(-1, -1) * 3), bgColour);
            spriteBatch.DrawString(MIRIZOResource.FontMenuDescriptions, text, textPosition, fgColour);
        }
    }
}
