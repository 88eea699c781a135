/*
 * Runs the leaderboard screen: the player picks players, game mode and difficulty or daily date in
 * a header row, then pages through entries downloaded from Steam. mainUpdate turns mouse, keyboard
 * and gamepad input into the moveUp/moveDown/moveLeft/moveRight, pressedOK and pressedCancel
 * handlers, which either change the header choices or move a ten-row window over
 * MIRIZOSteamHelper.LeaderboardEntryList. SearchLeaderboards builds a board name from the choices
 * and starts a download, and the isLeaderboardSelected flag switches every handler and the drawing
 * between header mode and list mode. Alert_LeaderboardRefresh lets outside code jump the window to
 * a given entry, and mainDraw renders the header, the search-style and criteria icons and the
 * visible rows with their avatars, ranks, scores and replay markers.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Steamworks;
using Bleed_II.EndlessMode;

namespace Bleed_II
{
    /// <summary>
    /// Screen state reached through GetInstance; its header choices are never cleared by Reset, so
    /// they persist between visits while the selection and scroll position start over.
    /// </summary>
    public class GameState_Leaderboards : MIRIZOGameState
    {
        /// <summary>
        /// Single shared instance, created lazily on the first GetInstance call.
        /// </summary>
        private static GameState_Leaderboards instance;

        #region Members

        // Defaults:
        private DifficultyLevel lbDifficulty = DifficultyLevel.Normal;

        /// <summary>
        /// Which of the last seven daily boards is viewed; its enum ordinal doubles as the number
        /// of days subtracted from today's board number in SearchLeaderboards.
        /// </summary>
        private LBDailyDate lbDailyDate;
        /// <summary>
        /// Score or time ranking; chooses the board name suffix and how each entry's value is
        /// formatted when drawn.
        /// </summary>
        private LBCriteria lbCriteria;
        /// <summary>
        /// Solo or co-op; the first part of both board name formats.
        /// </summary>
        private LBPlayers lbPlayers;
        /// <summary>
        /// New game, freestyle or daily; Daily switches the search to the rolling daily boards and
        /// the third header column to a date picker.
        /// </summary>
        private LBGameMode lbGameMode;
        /// <summary>
        /// Best, Mine or Friends; cycled with X or Tab and mapped to a Steam request type and rank
        /// range by the properties below.
        /// </summary>
        private LBSearchStyle lbSearchStyle;

        /// <summary>
        /// False while the header row has focus; true once a search starts and while its list is
        /// shown, including while scores are still downloading.
        /// </summary>
        private bool isLeaderboardSelected;

        /// <summary>
        /// Backing field for ItemSelectedLR; write it through the property so it stays within 0 to
        /// 2.
        /// </summary>
        private int itemSelectedLR;
        /// <summary>
        /// Backing field for LeaderboardItemSelected, the highlighted row within the visible window
        /// rather than an index into the whole list.
        /// </summary>
        private int leaderboardItemSelected;
        /// <summary>
        /// Backing field for LeaderboardScrollOffset, the list index shown in the top row.
        /// </summary>
        private int leaderboardScrollOffset;

        // Scrolling:
        private float fastScrollTimer_Up = 0;
        /// <summary>
        /// Each held-direction timer counts milliseconds; pressing the opposite direction zeroes
        /// its partner so only one repeat runs per axis.
        /// </summary>
        private float fastScrollTimer_Down = 0;
        private float fastScrollTimer_Left = 0;
        private float fastScrollTimer_Right = 0;

        // Font:
        SpriteFont fontLeaderboard;

        #endregion Members

        #region Singleton

        /// <summary>
        /// Private so instances come only from GetInstance.
        /// </summary>
        private GameState_Leaderboards()
        {
        }

        /// <summary>
        /// Returns the shared screen, creating it on first use; the creation is not guarded against
        /// concurrent callers.
        /// </summary>
        public static GameState_Leaderboards GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_Leaderboards();
            }
            return instance;
        }

        #endregion Singleton

        #region Getters & Setters

        /// <summary>
        /// True only when daily runs are enabled in the endless-mode engine and the daily game mode
        /// is picked; the feature flag wins even if lbGameMode is still Daily.
        /// </summary>
        public bool IsViewingDailyRuns
        {
            get
            {
                if (!MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED)
                {
                    return false;
                }

                if (lbGameMode == LBGameMode.Daily)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Maps the search style to a Steam request: Mine asks for entries around the user, Friends
        /// for the friends list, and Best falls through to the global request.
        /// </summary>
        private ELeaderboardDataRequest LBSearchRequestType
        {
            get
            {
                switch (lbSearchStyle)
                {
                    case LBSearchStyle.Mine:
                        return ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser;

                    case LBSearchStyle.Friends:
                        return ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends;
                }

                return ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal;
            }
        }

        /// <summary>
        /// First rank offset passed with the request: -50 centres a Mine search on the user, while
        /// the other styles start at rank 1.
        /// </summary>
        private int LBSearchRangeStart
        {
            get
            {
                if (lbSearchStyle == LBSearchStyle.Mine)
                {
                    return -50;
                }

                return 1;
            }
        }

        /// <summary>
        /// Last rank offset: 49 with Mine, so -50 to 49 spans 100 entries around the user, and 100
        /// otherwise, so ranks 1 to 100 are fetched.
        /// </summary>
        private int LBSearchRangeEnd
        {
            get
            {
                if (lbSearchStyle == LBSearchStyle.Mine)
                {
                    return 49;
                }

                return 100;
            }
        }

        #endregion Getters & Setters

        #region Helper

        /// <summary>
        /// Start a search using the current leaderboard settings
        /// </summary>
        private void SearchLeaderboards()
        {
            // Refuses to start while a list is already open or a download is running; callers that
            // want a fresh search must clear isLeaderboardSelected first, as the toggles in
            // mainUpdate do.
            if (isLeaderboardSelected || MIRIZOSteamHelper.IsDownloadingScores)
            {
                return;
            }

            // Set before the download starts so the screen enters list mode at once and mainDraw
            // shows the loading text until the download finishes.
            isLeaderboardSelected = true;

            // Daily run leaderboards:
            if (lbGameMode != LBGameMode.Daily)
            {
                // Non-daily boards use the fixed name built from all four choices, for example
                // Solo, NewGame, Hard, Time gives "SOLO_NG_HARD_TIME".
                MIRIZOSteamHelper.MIRIZOLeaderboards_DownloadScores(
                    GetLeaderboardName(lbPlayers, lbGameMode, lbDifficulty, lbCriteria),
                    this.LBSearchRequestType,
                    this.LBSearchRangeStart,
                    this.LBSearchRangeEnd);
            }
            else
            {
                // Daily boards rotate through numbered slots; the chosen day's slot is today's
                // number minus the day offset.
                int leaderboardNumber = MIRIZOEndlessModeEngine.Daily_TodaysLeaderboardNumber;
                leaderboardNumber -= (int)lbDailyDate;

                // Wraps backwards past slot 0: slots run from 0 to
                // Daily_NumberOfRollingLeaderboards, so with a count of 9 and today at slot 2,
                // TodayMinus4 gives -2 and then -2 + 10 = 8.
                if (leaderboardNumber < 0)
                {
                    leaderboardNumber += MIRIZOEndlessModeEngine.Daily_NumberOfRollingLeaderboards + 1;
                }

                // The daily download also receives the date choice and whether the time criterion
                // is active.
                MIRIZOSteamHelper.MIRIZOLeaderboards_DownloadScores_Daily(
                    GetLeaderboardName_Daily(leaderboardNumber, lbPlayers, lbCriteria),
                    this.LBSearchRequestType,
                    this.LBSearchRangeStart,
                    this.LBSearchRangeEnd,
                    lbDailyDate,
                    (lbCriteria == LBCriteria.Time));
            }
        }

        #endregion Helper

        #region Menu Labels

        /// <summary>
        /// Get the user-friendly descriptive string that corresponds to the given difficulty level
        /// </summary>
        /// <param name="info">Specified difficulty level</param>
        /// <returns>Descriptive string corresponding to the given difficulty level</returns>
        private string getMenuLabel(DifficultyLevel info)
        {
            // Any value other than Easy, Normal or Hard falls to the very-hard label.
            if (info == DifficultyLevel.Easy)
                return MIRIZOResource.GetString("Difficulty_Easy_Label");
            else if (info == DifficultyLevel.Normal)
                return MIRIZOResource.GetString("Difficulty_Normal_Label");
            else if (info == DifficultyLevel.Hard)
                return MIRIZOResource.GetString("Difficulty_Hard_Label");
            else
                return MIRIZOResource.GetString("Difficulty_VeryHard_Label");
        }

        /// <summary>
        /// Get the user-friendly descriptive string that corresponds to the given leaderboard game mode
        /// </summary>
        /// <param name="info">Specified level state mode</param>
        /// <returns>Descriptive string corresponding to the given leaderboard game mode</returns>
        private string getMenuLabel(LBGameMode info)
        {
            // NewGame and any unlisted mode take the final branch and show the new-game arcade
            // name.
            if (info == LBGameMode.Freestyle)
                return GameState_Playing.GetFriendlyName(GameMode.ArcadeFreeStyle);
            else if (info == LBGameMode.Daily)
                return MIRIZOResource.GetString("Endless_Daily_Label");
            else
                return GameState_Playing.GetFriendlyName(GameMode.ArcadeNewGame);
        }

        /// <summary>
        /// Get the user-friendly descriptive string that corresponds to the given leaderboard player type
        /// </summary>
        /// <param name="info">Specified leaderboard player type</param>
        /// <returns>Descriptive string corresponding to the given leaderboard player type</returns>
        private string getMenuLabel(LBPlayers info)
        {
            // Everything other than Coop is labelled solo.
            if (info == LBPlayers.Coop)
                return MIRIZOResource.GetString("GameMode_Coop_Label");
            else
                return MIRIZOResource.GetString("GameMode_Solo_Label");
        }

        /// <summary>
        /// Get the date string that corresponds to the given daily leaderboard date
        /// </summary>
        /// <param name="info">Specified daily leaderboard date</param>
        /// <returns>Date string corresponding to the given daily leaderboard date</returns>
        private string getMenuLabel(LBDailyDate info)
        {
            // Seconds to subtract from the server time; each step back is 86,400 seconds, so
            // TodayMinus3 subtracts 259,200.
            int daysInPastSeconds = 0;

            // Today and any unlisted value subtract nothing.
            switch (info)
            {
                case LBDailyDate.TodayMinus1:
                    daysInPastSeconds = 1 * 24 * 60 * 60;
                    break;

                case LBDailyDate.TodayMinus2:
                    daysInPastSeconds = 2 * 24 * 60 * 60;
                    break;

                case LBDailyDate.TodayMinus3:
                    daysInPastSeconds = 3 * 24 * 60 * 60;
                    break;

                case LBDailyDate.TodayMinus4:
                    daysInPastSeconds = 4 * 24 * 60 * 60;
                    break;

                case LBDailyDate.TodayMinus5:
                    daysInPastSeconds = 5 * 24 * 60 * 60;
                    break;

                case LBDailyDate.TodayMinus6:
                    daysInPastSeconds = 6 * 24 * 60 * 60;
                    break;

                case LBDailyDate.Today:
                default:
                    daysInPastSeconds = 0;
                    break;
            }

            // The server time is read as seconds since the Unix epoch in UTC, so the date shown
            // follows UTC rather than the player's local zone.
            DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Cast to long before subtracting so the seconds are added as a whole number of
            // seconds.
            dateTime = dateTime.AddSeconds((long)MIRIZOEndlessModeEngine.ServerTime - daysInPastSeconds);
            // Formats as day/month/year with no zero padding, so single-digit days and months show
            // one digit.
            string toReturn = dateTime.Day.ToString() + "/" +
                              dateTime.Month.ToString() + "/" +
                              dateTime.Year.ToString();

            // The result is the label for the third header column while the daily mode is chosen.
            return toReturn;
        }

        #endregion Menu Labels

        #region Leaderboards helper methods

        /// <summary>
        /// Get the leaderboard name given a set of user options
        /// </summary>
        /// <param name="playersType">The specified number of players</param>
        /// <param name="gameModeType">The specified game mode</param>
        /// <param name="difficultyType">The specified difficulty level</param>
        /// <param name="criteriaType">The specified criteria type</param>
        /// <returns>The name of the associated leaderboard</returns>
        public string GetLeaderboardName(LBPlayers playersType, LBGameMode gameModeType, DifficultyLevel difficultyType, LBCriteria criteriaType)
        {
            // Built from four underscore-separated parts in a fixed order; a board name the server
            // knows must match this exact spelling.
            string toReturn = string.Empty;

            // Extract the player type:
            if (playersType == LBPlayers.Solo)
            {
                // Anything other than Solo is written as COOP.
                toReturn += "SOLO";
            }
            else
            {
                toReturn += "COOP";
            }

            // Extract the game mode:
            toReturn += '_';

            // Only NewGame writes NG; Freestyle, and Daily if it were passed, both write FS.
            if (gameModeType == LBGameMode.NewGame)
            {
                toReturn += "NG";
            }
            else
            {
                toReturn += "FS";
            }

            // Extract the difficulty level:
            toReturn += '_';

            // Difficulty part; any value beyond Hard becomes VERYHARD.
            if (difficultyType == DifficultyLevel.Easy)
            {
                toReturn += "EASY";
            }
            else if (difficultyType == DifficultyLevel.Normal)
            {
                toReturn += "NORMAL";
            }
            else if (difficultyType == DifficultyLevel.Hard)
            {
                toReturn += "HARD";
            }
            else
            {
                toReturn += "VERYHARD";
            }

            // Extract the criteria type:
            toReturn += '_';

            // Criterion part: Score gives SCORE and anything else gives TIME.
            if (criteriaType == LBCriteria.Score)
            {
                toReturn += "SCORE";
            }
            else
            {
                toReturn += "TIME";
            }

            // Example result: Coop, Freestyle, Normal, Score yields "COOP_FS_NORMAL_SCORE".
            return toReturn;
        }

        /// <summary>
        /// Builds a daily board name as slot number, players and criterion, for example slot 3,
        /// Coop, Score gives "3_COOP_SCORE"; there is no game mode or difficulty part.
        /// </summary>
        public string GetLeaderboardName_Daily(int leaderboardNumber, LBPlayers playersType, LBCriteria criteriaType)
        {
            // Starts empty and is appended to part by part in the order the name requires.
            string toReturn = string.Empty;

            // Clamp the leaderboard number (so it won't crash!):
            leaderboardNumber = (int)MathHelper.Clamp(leaderboardNumber, 0, MIRIZOEndlessModeEngine.Daily_NumberOfRollingLeaderboards);

            // The slot number has already been clamped to 0..Daily_NumberOfRollingLeaderboards, so
            // an out-of-range number becomes the nearest end slot rather than an unknown name.
            toReturn += leaderboardNumber.ToString();
            // Underscore separates the slot number from the player part.
            toReturn += '_';

            // Extract the player type:
            if (playersType == LBPlayers.Solo)
            {
                // Solo writes SOLO; every other player type writes COOP.
                toReturn += "SOLO";
            }
            else
            {
                // Same COOP spelling as in the non-daily name.
                toReturn += "COOP";
            }

            // Extract the criteria type:
            toReturn += '_';

            // Criterion suffix shares its spelling with the non-daily name.
            if (criteriaType == LBCriteria.Score)
            {
                toReturn += "SCORE";
            }
            else
            {
                // Any criterion other than Score is written as TIME.
                toReturn += "TIME";
            }

            // Returned name is passed straight to the daily score download in SearchLeaderboards.
            return toReturn;
        }

        #endregion Leaderboards helper methods

        #region Members

        /// <summary>
        /// The option selected in { Players / Game Mode / Difficulty }
        /// </summary>
        private int ItemSelectedLR
        {
            // Index of the header column: 0 players, 1 game mode, 2 difficulty or date.
            get
            {
                return itemSelectedLR;
            }
            set
            {
                // Clamped rather than wrapped, so moving left from column 0 or right from column 2
                // leaves the selection where it is.
                itemSelectedLR = (int)MathHelper.Clamp(value, 0, 2);
            }
        }

        /// <summary>
        /// The number of leaderboard entries shown on the screen at a single time
        /// </summary>
        private int MAX_SHOWN_ENTRIES
        {
            // Ten rows fit in the 360-pixel panel at 36 pixels each.
            get
            {
                return 10;
            }
        }

        /// <summary>
        /// The current leaderboard entry highlighted while scrolling
        /// </summary>
        private int LeaderboardItemSelected
        {
            // Row within the visible window, 0 to 9.
            get
            {
                return leaderboardItemSelected;
            }
            set
            {
                // Clamped to the window even when fewer entries exist, so the highlight can sit on
                // an empty row; pressedOK then finds no entry.
                leaderboardItemSelected = (int)MathHelper.Clamp(value, 0, MAX_SHOWN_ENTRIES - 1);
            }
        }

        #endregion Members

        #region Scrolling

        /// <summary>
        /// The number of downloaded leaderboard entries
        /// </summary>
        private int ENTRY_COUNT
        {
            // Count of the current download, or 0 when no list exists, so the paging maths never
            // touches a null list.
            get
            {
                if (MIRIZOSteamHelper.LeaderboardEntryList == null)
                {
                    return 0;
                }

                // The list belongs to MIRIZOSteamHelper and is replaced by its downloads, so this
                // count can change between frames.
                return MIRIZOSteamHelper.LeaderboardEntryList.Count;
            }
        }

        /// <summary>
        /// The greatest value for the LeaderboardScrollOffset
        /// </summary>
        private int MAX_SCROLL_OFFSET
        {
            // Offset that puts the last entry in the bottom row, for example 100 entries give 90;
            // with fewer than ten entries this value is negative.
            get
            {
                return ENTRY_COUNT - MAX_SHOWN_ENTRIES;
            }
        }

        /// <summary>
        /// The indent of the first row of entries shown
        /// </summary>
        private int LeaderboardScrollOffset
        {
            // List index shown in the top row of the window.
            get
            {
                return leaderboardScrollOffset;
            }
            set
            {
                // Every write is clamped to 0..MAX_SCROLL_OFFSET, so paging and wheel steps past
                // either end stop at the end.
                leaderboardScrollOffset = (int)MathHelper.Clamp(value, 0, MAX_SCROLL_OFFSET);
            }
        }

        /// <summary>
        /// First list index drawn, equal to the scroll offset.
        /// </summary>
        private int SHOWN_ENTRY_INDEX_MIN
        {
            get
            {
                return LeaderboardScrollOffset;
            }
        }

        /// <summary>
        /// One past the last index drawn; Math.Min stops it at the list size, so with 14 entries
        /// and an offset of 4 the window draws indices 4 to 13.
        /// </summary>
        private int SHOWN_ENTRY_INDEX_MAX
        {
            get
            {
                return Math.Min(LeaderboardScrollOffset + MAX_SHOWN_ENTRIES, ENTRY_COUNT);
            }
        }

        /// <summary>
        /// Milliseconds a direction must be held before the first repeated move fires.
        /// </summary>
        private int FAST_SCOLL_INITIAL_TIME
        {
            get
            {
                return 400;
            }
        }

        /// <summary>
        /// Milliseconds between later repeats while the direction stays held.
        /// </summary>
        private int FAST_SCROLL_SUBSEQUENT_TIME
        {
            get
            {
                return 60;
            }
        }

        #endregion Scrolling

        #region Initialization and Termination

        /// <summary>
        /// Loads the font used for rank, name and score text before the base loading runs.
        /// </summary>
        protected override void loadContent()
        {
            fontLeaderboard = Game1.Instance.Content.Load<SpriteFont>("Fonts/font_leaderboard");

            base.loadContent();
        }

        /// <summary>
        /// Clears input timers, selection and scroll so every visit starts in header mode at column
        /// 0; the header choices and search style are left as they were.
        /// </summary>
        public override void Reset()
        {
            fastScrollTimer_Down = 0;
            fastScrollTimer_Left = 0;
            fastScrollTimer_Right = 0;
            fastScrollTimer_Up = 0;

            // Written through the properties so the values pass the same clamps as at run time.
            ItemSelectedLR = 0;
            isLeaderboardSelected = false;
            LeaderboardScrollOffset = 0;
            LeaderboardItemSelected = 0;

            // Resets the replay engine as well, using the flag combination shown.
            MIRIZOReplayEngine.Reset(false, true);

            // Base reset runs last, after this screen's own fields are cleared.
            base.Reset();
        }

        #endregion Initialization and Termination

        #region Updating

        /// <summary>
        /// Background-safe update method
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void backgroundUpdate(GameTime gameTime)
        {
            // Keeps the shared animated background moving even when this screen is not in the
            // foreground.
            MIRIZOGameState.GameStateBackground.Update(gameTime);

            base.backgroundUpdate(gameTime);
        }

        /// <summary>
        /// Performs foreground and input logic for this game state.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void mainUpdate(GameTime gameTime)
        {
            // TOGGLE BETWEEN { BEST SCORES / MY SCORES / FRIENDS' SCORES }
            if (!MIRIZOSteamHelper.IsDownloadingScores)
            {
                // Edge detection: the action fires only on the frame a button or Tab goes from up
                // to down, so holding it does not cycle every frame; either gamepad can trigger
                // it.
                if ((MIRIZOInputEngine.gpsPlayerOne.Buttons.X == ButtonState.Pressed && MIRIZOInputEngine.pgpsPlayerOne.Buttons.X != ButtonState.Pressed) ||
                    (MIRIZOInputEngine.gpsPlayerTwo.Buttons.X == ButtonState.Pressed && MIRIZOInputEngine.pgpsPlayerTwo.Buttons.X != ButtonState.Pressed) ||
                    (Game1.Kbs.IsKeyDown(Keys.Tab) && Game1.Pkbs.IsKeyUp(Keys.Tab)))
                {
                    // CHANGE THE SEARCH MODE:
                    if (lbSearchStyle == LBSearchStyle.Best)
                    {
                        // Cycle order is Best, Mine, Friends and back to Best.
                        lbSearchStyle = LBSearchStyle.Mine;
                    }
                    else if (lbSearchStyle == LBSearchStyle.Mine)
                    {
                        lbSearchStyle = LBSearchStyle.Friends;
                    }
                    else
                    {
                        lbSearchStyle = LBSearchStyle.Best;
                    }

                    // PLAY THE SOUND:
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

                    // GENERATE THE LEADERBOARDS TO VIEW:
                    if (isLeaderboardSelected)
                    {
                        // Clears the flag first because SearchLeaderboards returns at once while a
                        // list is open; without this the new style would not be fetched.
                        isLeaderboardSelected = false;
                        this.SearchLeaderboards();
                    }
                }
            }

            // TOGGLE CRITERIA TYPE { SCORE / TIME }
            if (!MIRIZOSteamHelper.IsDownloadingScores)
            {
                // Y on either gamepad or Q on the keyboard toggles the criterion, with the same
                // rising-edge check as the style toggle.
                if ((MIRIZOInputEngine.gpsPlayerOne.Buttons.Y == ButtonState.Pressed && MIRIZOInputEngine.pgpsPlayerOne.Buttons.Y != ButtonState.Pressed) ||
                    (MIRIZOInputEngine.gpsPlayerTwo.Buttons.Y == ButtonState.Pressed && MIRIZOInputEngine.pgpsPlayerTwo.Buttons.Y != ButtonState.Pressed) ||
                    (Game1.Kbs.IsKeyDown(Keys.Q) && Game1.Pkbs.IsKeyUp(Keys.Q)))
                {
                    // Score and Time alternate on each press.
                    if (lbCriteria == LBCriteria.Score)
                    {
                        lbCriteria = LBCriteria.Time;
                    }
                    else
                    {
                        lbCriteria = LBCriteria.Score;
                    }
                    // Sound plays whether or not a new search is started.
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

                    // GENERATE THE LEADERBOARDS TO VIEW
                    if (isLeaderboardSelected)
                    {
                        // Re-search only if a list was open; in header mode the new criterion
                        // waits until the player confirms.
                        isLeaderboardSelected = false;
                        this.SearchLeaderboards();
                    }
                }
            }

            // Header mode: the mouse picks and cycles the three columns, and a click lower down
            // starts the search.
            if (!isLeaderboardSelected)
            {
                // Regular item selection logic:
                if (Game1.CursorPosition_ScreenSpace.Y > 80 && Game1.CursorPosition_ScreenSpace.Y < 200 &&
                    Game1.CursorPosition_ScreenSpace.X > 128 && Game1.CursorPosition_ScreenSpace.X < 1152)
                {
                    // Remembered so the move sound plays only when the hovered column actually
                    // changes.
                    int previousItem = ItemSelectedLR;
                    // Columns by cursor X: above 808 is column 2, 464 to 792 exclusive is column
                    // 1, and the rest of the 128 to 1152 band, including 792 to 808, is column 0.
                    if (Game1.CursorPosition_ScreenSpace.X > 808)
                    {
                        ItemSelectedLR = 2;
                    }
                    else if (Game1.CursorPosition_ScreenSpace.X > 464 && Game1.CursorPosition_ScreenSpace.X < 792)
                    {
                        ItemSelectedLR = 1;
                    }
                    else
                    {
                        ItemSelectedLR = 0;
                    }

                    // Compares against the stored column, so hovering within one column stays
                    // silent.
                    if (previousItem != ItemSelectedLR)
                    {
                        // Same sound as keyboard and gamepad column moves.
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                    }

                    // If the user has clicked on the currently selected menu item:
                    if (Game1.MouseState.LeftButton == ButtonState.Pressed &&
                        Game1.PreviousMouseState.LeftButton != ButtonState.Pressed &&
                        !MIRIZOGameStateEngine.InTransition)
                    {
                        // Clicking a header column advances its value the same way the down key
                        // does.
                        this.moveDown();
                    }
                }

                // In case the user clicks anywhere on the screen, conform the selection:
                if (Game1.CursorPosition_ScreenSpace.Y > 240)
                {
                    // Any fresh left click below Y 240 starts a search, unless the screen is
                    // changing state.
                    if (Game1.MouseState.LeftButton == ButtonState.Pressed &&
                        Game1.PreviousMouseState.LeftButton != ButtonState.Pressed &&
                        !MIRIZOGameStateEngine.InTransition)
                    {
                        // Calls the OK handler, which in header mode runs SearchLeaderboards.
                        this.pressedOK();
                    }
                }
            }
            else
            {
                // Leaderboard selection logic:
                if (Game1.CursorPosition_ScreenSpace.Y > 288 && Game1.CursorPosition_ScreenSpace.Y < 288 + MAX_SHOWN_ENTRIES * 36 &&
                    Game1.CursorPosition_ScreenSpace.X > 128 && Game1.CursorPosition_ScreenSpace.X < 1152)
                {
                    // Rows start at Y 288 and are 36 pixels tall, so Y 300 maps to row 0 and Y 359
                    // to row 1.
                    LeaderboardItemSelected = (int)((Game1.CursorPosition_ScreenSpace.Y - 288) / 36);

                    // If the user has clicked on the currently selected menu item:
                    if (Game1.MouseState.LeftButton == ButtonState.Pressed &&
                        Game1.PreviousMouseState.LeftButton != ButtonState.Pressed &&
                        !MIRIZOGameStateEngine.InTransition)
                    {
                        // Clicking a row opens the entry detail state for that row.
                        this.pressedOK();
                    }
                }

                // Wheel up scrolls the list up one row per frame in which the wheel value rises,
                // however far it moved.
                if (Game1.MouseState.ScrollWheelValue > Game1.PreviousMouseState.ScrollWheelValue)
                {
                    // The setter clamps, so scrolling above the first entry does nothing.
                    this.LeaderboardScrollOffset -= 1;
                }

                // Wheel down scrolls one row toward the end.
                if (Game1.MouseState.ScrollWheelValue < Game1.PreviousMouseState.ScrollWheelValue)
                {
                    // Clamped at MAX_SCROLL_OFFSET, so the last page stops at the bottom.
                    this.LeaderboardScrollOffset += 1;
                }
            }

            // Back
            if (Game1.MouseState.RightButton == ButtonState.Pressed &&
                Game1.PreviousMouseState.RightButton != ButtonState.Pressed &&
                !MIRIZOGameStateEngine.InTransition)
            {
                // Right click acts as Back: it leaves the list first, and a second right click
                // leaves the screen.
                this.pressedCancel();
            }

            // The base update runs after this screen's mouse handling and before the
            // held-direction repeat logic below.
            base.mainUpdate(gameTime);

            // Assert that the leaderboard date can only be selected when Daily leaderboards are selected
            if (lbGameMode != LBGameMode.Daily)
            {
                // Any mode other than Daily forces the date back to today, so returning to Daily
                // later starts on today's board.
                lbDailyDate = LBDailyDate.Today;
            }

            // Scrolling:
            if (isLeaderboardSelected)
            {
                // Move Up:
                if ((MIRIZOInputEngine.gpsPlayerOne.DPad.Up == ButtonState.Pressed  ||
                     MIRIZOInputEngine.gpsPlayerTwo.DPad.Up == ButtonState.Pressed  ||
                     MIRIZOInputEngine.gpsPlayerOne.ThumbSticks.Left.Y >= MIRIZOGameStateEngine.MENU_THUMBSTICK_THRESHHOLD  ||
                     MIRIZOInputEngine.gpsPlayerTwo.ThumbSticks.Left.Y >= MIRIZOGameStateEngine.MENU_THUMBSTICK_THRESHHOLD  ||
                     Game1.Kbs.IsKeyDown(Keys.W) || 
                     Game1.Kbs.IsKeyDown(Keys.Up)))
                {
                    // Adds this frame's milliseconds while up is held and zeroes the down timer so
                    // the two directions never race.
                    this.fastScrollTimer_Up += gameTime.ElapsedGameTime.Milliseconds;
                    this.fastScrollTimer_Down = 0;

                    // After 400 ms held a move fires; subtracting 60 leaves the timer 60 ms short
                    // of the threshold, so later moves repeat about every 60 ms.
                    if (this.fastScrollTimer_Up >= FAST_SCOLL_INITIAL_TIME)
                    {
                        // moveUp here only scrolls the list, since this block runs in list mode
                        // alone.
                        this.moveUp();
                        // Subtracting instead of zeroing keeps the leftover milliseconds, so the
                        // repeat rate does not drift with frame length.
                        this.fastScrollTimer_Up -= FAST_SCROLL_SUBSEQUENT_TIME;
                    }
                }
                else
                {
                    // Releasing up restarts the 400 ms wait for the next hold.
                    this.fastScrollTimer_Up = 0;
                }

                // Move Down:
                if ((MIRIZOInputEngine.gpsPlayerOne.DPad.Down == ButtonState.Pressed  ||
                     MIRIZOInputEngine.gpsPlayerTwo.DPad.Down == ButtonState.Pressed  ||
                     MIRIZOInputEngine.gpsPlayerOne.ThumbSticks.Left.Y <= -MIRIZOGameStateEngine.MENU_THUMBSTICK_THRESHHOLD ||
                     MIRIZOInputEngine.gpsPlayerTwo.ThumbSticks.Left.Y <= -MIRIZOGameStateEngine.MENU_THUMBSTICK_THRESHHOLD ||
                     Game1.Kbs.IsKeyDown(Keys.S) || 
                     Game1.Kbs.IsKeyDown(Keys.Down)))
                {
                    // Down mirrors up: accumulate while held and zero the up timer.
                    this.fastScrollTimer_Down += gameTime.ElapsedGameTime.Milliseconds;
                    this.fastScrollTimer_Up = 0;

                    // First repeat after 400 ms, then about every 60 ms.
                    if (this.fastScrollTimer_Down >= FAST_SCOLL_INITIAL_TIME)
                    {
                        // Each repeated move advances the highlight one row and scrolls when it
                        // reaches the bottom.
                        this.moveDown();
                        // Keeps the remainder above the repeat step, as in the up case.
                        this.fastScrollTimer_Down -= FAST_SCROLL_SUBSEQUENT_TIME;
                    }
                }
                else
                {
                    // Cleared whenever down is not held.
                    this.fastScrollTimer_Down = 0;
                }

                // Move Left:
                if ((MIRIZOInputEngine.gpsPlayerOne.DPad.Left == ButtonState.Pressed  ||
                     MIRIZOInputEngine.gpsPlayerTwo.DPad.Left == ButtonState.Pressed  ||
                     MIRIZOInputEngine.gpsPlayerOne.ThumbSticks.Left.X <= -MIRIZOGameStateEngine.MENU_THUMBSTICK_THRESHHOLD  ||
                     MIRIZOInputEngine.gpsPlayerTwo.ThumbSticks.Left.X <= -MIRIZOGameStateEngine.MENU_THUMBSTICK_THRESHHOLD  ||
                     Game1.Kbs.IsKeyDown(Keys.A) || 
                     Game1.Kbs.IsKeyDown(Keys.Left)))
                {
                    // Left held accumulates time and cancels any right hold.
                    this.fastScrollTimer_Left += gameTime.ElapsedGameTime.Milliseconds;
                    this.fastScrollTimer_Right = 0;

                    // Held left pages back by ten entries, first after 400 ms and then about every
                    // 60 ms.
                    if (this.fastScrollTimer_Left >= FAST_SCOLL_INITIAL_TIME)
                    {
                        // In list mode moveLeft pages back by a whole window.
                        this.moveLeft();
                        // Same remainder-keeping step as the vertical timers.
                        this.fastScrollTimer_Left -= FAST_SCROLL_SUBSEQUENT_TIME;
                    }
                }
                else
                {
                    // Reset on release.
                    this.fastScrollTimer_Left = 0;
                }

                // Move Right:
                if ((MIRIZOInputEngine.gpsPlayerOne.DPad.Right == ButtonState.Pressed   ||
                     MIRIZOInputEngine.gpsPlayerTwo.DPad.Right == ButtonState.Pressed   ||
                     MIRIZOInputEngine.gpsPlayerOne.ThumbSticks.Left.X >= MIRIZOGameStateEngine.MENU_THUMBSTICK_THRESHHOLD  ||
                     MIRIZOInputEngine.gpsPlayerTwo.ThumbSticks.Left.X >= MIRIZOGameStateEngine.MENU_THUMBSTICK_THRESHHOLD  ||
                     Game1.Kbs.IsKeyDown(Keys.D) || 
                     Game1.Kbs.IsKeyDown(Keys.Right)))
                {
                    // Right held accumulates time and cancels any left hold.
                    this.fastScrollTimer_Right += gameTime.ElapsedGameTime.Milliseconds;
                    this.fastScrollTimer_Left = 0;

                    // Held right pages forward by ten entries on the same timing.
                    if (this.fastScrollTimer_Right >= FAST_SCOLL_INITIAL_TIME)
                    {
                        // In list mode moveRight pages forward by a whole window.
                        this.moveRight();
                        // Keeps the leftover milliseconds for the next repeat.
                        this.fastScrollTimer_Right -= FAST_SCROLL_SUBSEQUENT_TIME;
                    }
                }
                else
                {
                    // Reset on release.
                    this.fastScrollTimer_Right = 0;
                }
            }
        }

        /// <summary>
        /// Highlight as entry and scroll to it
        /// </summary>
        /// <param name="goToEntry">Scroll to this entry</param>
        public void Alert_LeaderboardRefresh(int goToEntry)
        {
            // Puts the target four rows below the top where possible: entry 20 of 100 gives offset
            // 16; entry 2 clamps to offset 0; entry 28 of 30 clamps to offset 20.
            this.LeaderboardScrollOffset = goToEntry - 4;
            // The highlighted row is the target's distance from the clamped offset, giving rows 4,
            // 2 and 8 in those three cases.
            this.LeaderboardItemSelected = Math.Abs(goToEntry - this.LeaderboardScrollOffset);
        }

        /// <summary>
        /// Executes the action associated with the OK button being pressed.
        /// </summary>
        protected override void pressedOK()
        {
            // Confirm sound plays in both modes.
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");

            // In header mode OK starts a search with the current choices.
            if (!isLeaderboardSelected)
            {
                this.SearchLeaderboards();
            }
            else
            {
                // Converts the highlighted window row to a list index, for example offset 16 and
                // row 3 give entry 19.
                int entryNumber = this.SHOWN_ENTRY_INDEX_MIN + LeaderboardItemSelected;

                // Stays null when no list exists or the highlighted row is past the last entry,
                // for example row 5 of a three-entry list.
                MIRIZOSteamHelper.MIRIZOLeaderboardEntry entryPressed = null;
                if (MIRIZOSteamHelper.LeaderboardEntryList != null &&
                    MIRIZOSteamHelper.LeaderboardEntryList.Count > 0 &&
                    entryNumber < MIRIZOSteamHelper.LeaderboardEntryList.Count)
                {
                    // The entry is read from the helper's list as it stands at the moment of the
                    // press.
                    entryPressed = MIRIZOSteamHelper.LeaderboardEntryList[entryNumber];
                }

                // Opens the entry detail state with the chosen entry, which can be null.
                this.SetMiniState(MiniGameState_LeaderboardEntry.GetInstance(entryPressed));
            }

            // Base handling runs after this screen's own action.
            base.pressedOK();
        }

        /// <summary>
        /// Executes the action associated with the Cancel button being pressed.
        /// </summary>
        protected override void pressedCancel()
        {
            // Back sound plays in both modes.
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");

            // From the list, Back returns to the header and rewinds the window to the top so the
            // next list opens at the first row.
            if (isLeaderboardSelected)
            {
                isLeaderboardSelected = false;
                this.LeaderboardScrollOffset = 0;
                this.LeaderboardItemSelected = 0;
            }
            else
            {
                // From the header, Back leaves for the main menu.
                MIRIZOGameStateEngine.ChangeGameState(GameState_MainMenu.GetInstance());
            }

            // Base cancel handling runs after the mode change.
            base.pressedCancel();
        }

        /// <summary>
        /// Up in list mode moves the highlight; in header mode it steps the focused column's value
        /// backwards.
        /// </summary>
        protected override void moveUp()
        {
            // Every call plays the move sound, whichever branch follows.
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

            if (isLeaderboardSelected)
            {
                // At the top row the window scrolls up instead; the decrement below is then
                // clamped and the highlight stays on row 0.
                if (this.LeaderboardItemSelected - 1 < 0)
                {
                    this.LeaderboardScrollOffset -= 1;
                }
                // Clamped at row 0.
                this.LeaderboardItemSelected -= 1;
            }
            else if (this.ItemSelectedLR == 0)
            {
                // Only two player types, so up and down both just swap them.
                if (lbPlayers == LBPlayers.Solo)
                {
                    lbPlayers = LBPlayers.Coop;
                }
                else
                {
                    lbPlayers = LBPlayers.Solo;
                }
            }
            else if (this.ItemSelectedLR == 1)
            {
                // With daily runs enabled the mode cycles through three values, going backwards:
                // Daily, Freestyle, NewGame, Daily.
                if (MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED)
                {
                    if (lbGameMode == LBGameMode.Daily)
                    {
                        lbGameMode = LBGameMode.Freestyle;
                    }
                    else if (lbGameMode == LBGameMode.Freestyle)
                    {
                        lbGameMode = LBGameMode.NewGame;
                    }
                    else
                    {
                        lbGameMode = LBGameMode.Daily;
                    }
                }
                else
                {
                    // Without daily runs only NewGame and Freestyle alternate; a Daily value left
                    // over becomes NewGame.
                    if (lbGameMode == LBGameMode.NewGame)
                    {
                        lbGameMode = LBGameMode.Freestyle;
                    }
                    else
                    {
                        lbGameMode = LBGameMode.NewGame;
                    }
                }
            }
            else if ((MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED) &&
                    (lbGameMode == LBGameMode.Daily))
            {
                // Backwards date cycle: Today wraps to TodayMinus6, then counts towards today one
                // day at a time.
                if (lbDailyDate == LBDailyDate.Today)
                {
                    lbDailyDate = LBDailyDate.TodayMinus6;
                }
                else if (lbDailyDate == LBDailyDate.TodayMinus6)
                {
                    lbDailyDate = LBDailyDate.TodayMinus5;
                }
                else if (lbDailyDate == LBDailyDate.TodayMinus5)
                {
                    lbDailyDate = LBDailyDate.TodayMinus4;
                }
                else if (lbDailyDate == LBDailyDate.TodayMinus4)
                {
                    lbDailyDate = LBDailyDate.TodayMinus3;
                }
                else if (lbDailyDate == LBDailyDate.TodayMinus3)
                {
                    lbDailyDate = LBDailyDate.TodayMinus2;
                }
                else if (lbDailyDate == LBDailyDate.TodayMinus2)
                {
                    lbDailyDate = LBDailyDate.TodayMinus1;
                }
                else
                {
                    lbDailyDate = LBDailyDate.Today;
                }
            }
            else
            {
                // Backwards difficulty cycle: Easy wraps to VeryHard, and any other value steps
                // one level easier.
                if (lbDifficulty == DifficultyLevel.Easy)
                {
                    lbDifficulty = DifficultyLevel.VeryHard;
                }
                else if (lbDifficulty == DifficultyLevel.Normal)
                {
                    lbDifficulty = DifficultyLevel.Easy;
                }
                else if (lbDifficulty == DifficultyLevel.Hard)
                {
                    lbDifficulty = DifficultyLevel.Normal;
                }
                else
                {
                    lbDifficulty = DifficultyLevel.Hard;
                }
            }
        }

        /// <summary>
        /// Down mirrors moveUp, moving the highlight down or stepping the focused header value
        /// forwards.
        /// </summary>
        protected override void moveDown()
        {
            // The move sound plays on every call.
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

            if (isLeaderboardSelected)
            {
                // At the bottom row the window scrolls down instead; the increment is clamped so
                // the highlight stays on row 9.
                if (this.LeaderboardItemSelected + 1 >= MAX_SHOWN_ENTRIES)
                {
                    this.LeaderboardScrollOffset += 1;
                }
                // Clamped at MAX_SHOWN_ENTRIES - 1.
                this.LeaderboardItemSelected += 1;
            }
            else if (this.ItemSelectedLR == 0)
            {
                // Swaps solo and co-op, exactly as moveUp does.
                if (lbPlayers == LBPlayers.Solo)
                {
                    lbPlayers = LBPlayers.Coop;
                }
                else
                {
                    lbPlayers = LBPlayers.Solo;
                }
            }
            else if (this.ItemSelectedLR == 1)
            {
                // Forward cycle with daily runs enabled: NewGame, Freestyle, Daily, then back to
                // NewGame.
                if (MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED)
                {
                    if (lbGameMode == LBGameMode.NewGame)
                    {
                        lbGameMode = LBGameMode.Freestyle;
                    }
                    else if (lbGameMode == LBGameMode.Freestyle)
                    {
                        lbGameMode = LBGameMode.Daily;
                    }
                    else
                    {
                        lbGameMode = LBGameMode.NewGame;
                    }
                }
                else
                {
                    // Two-value cycle when daily runs are disabled.
                    if (lbGameMode == LBGameMode.NewGame)
                    {
                        lbGameMode = LBGameMode.Freestyle;
                    }
                    else
                    {
                        lbGameMode = LBGameMode.NewGame;
                    }
                }
            }
            else if ((MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED) &&
                    (lbGameMode == LBGameMode.Daily))
            {
                // Forward date cycle goes back in time one day per step; TodayMinus6 and any other
                // value return to Today.
                if (lbDailyDate == LBDailyDate.Today)
                {
                    lbDailyDate = LBDailyDate.TodayMinus1;
                }
                else if (lbDailyDate == LBDailyDate.TodayMinus1)
                {
                    lbDailyDate = LBDailyDate.TodayMinus2;
                }
                else if (lbDailyDate == LBDailyDate.TodayMinus2)
                {
                    lbDailyDate = LBDailyDate.TodayMinus3;
                }
                else if (lbDailyDate == LBDailyDate.TodayMinus3)
                {
                    lbDailyDate = LBDailyDate.TodayMinus4;
                }
                else if (lbDailyDate == LBDailyDate.TodayMinus4)
                {
                    lbDailyDate = LBDailyDate.TodayMinus5;
                }
                else if (lbDailyDate == LBDailyDate.TodayMinus5)
                {
                    lbDailyDate = LBDailyDate.TodayMinus6;
                }
                else
                {
                    lbDailyDate = LBDailyDate.Today;
                }
            }
            else
            {
                // Forward difficulty cycle: Easy, Normal, Hard, VeryHard, and any other value
                // wraps to Easy.
                if (lbDifficulty == DifficultyLevel.Easy)
                {
                    lbDifficulty = DifficultyLevel.Normal;
                }
                else if (lbDifficulty == DifficultyLevel.Normal)
                {
                    lbDifficulty = DifficultyLevel.Hard;
                }
                else if (lbDifficulty == DifficultyLevel.Hard)
                {
                    lbDifficulty = DifficultyLevel.VeryHard;
                }
                else
                {
                    lbDifficulty = DifficultyLevel.Easy;
                }
            }
        }

        /// <summary>
        /// Left pages the list back one window, or moves the header focus one column left.
        /// </summary>
        protected override void moveLeft()
        {
            // Sound plays on every call, even when nothing moves.
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

            if (isLeaderboardSelected)
            {
                // Already at the top, so the highlight jumps to row 0 instead of the page
                // changing.
                if (LeaderboardScrollOffset <= 0)
                {
                    LeaderboardItemSelected = 0;
                }

                // The setter clamps, so from offset 4 a page back lands on offset 0.
                LeaderboardScrollOffset -= MAX_SHOWN_ENTRIES;
            }
            else
            {
                // Clamped at column 0 by ItemSelectedLR.
                ItemSelectedLR -= 1;
            }
        }

        /// <summary>
        /// Right pages the list forward one window, or moves the header focus one column right.
        /// </summary>
        protected override void moveRight()
        {
            // The move sound plays on every call.
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");

            if (isLeaderboardSelected)
            {
                // Already on the last page, so the highlight goes to the bottom; 10 is clamped to
                // row 9 by the setter.
                if (LeaderboardScrollOffset >= MAX_SCROLL_OFFSET)
                {
                    LeaderboardItemSelected = MAX_SHOWN_ENTRIES;
                }

                // Clamped at MAX_SCROLL_OFFSET, so from 85 of 90 a page forward lands on 90.
                LeaderboardScrollOffset += MAX_SHOWN_ENTRIES;
            }
            else
            {
                // Clamped at column 2.
                ItemSelectedLR += 1;
            }
        }

        #endregion Updating

        #region Drawing

        /// <summary>
        /// The offset for the texture chunks of the leaderboard
        /// </summary>
        private int leaderboardStripeOffsetY
        {
            // Vertical shift into a second band of the menu texture, used by the arrows and
            // dividers in list mode.
            get
            {
                if (isLeaderboardSelected)
                {
                    return 32;
                }

                return 0;
            }
        }

        /// <summary>
        /// Draws content specific to the main level state.
        /// </summary>
        /// <param name="spriteBatch">SpriteBatch object used for drawing.</param>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // The transformation matrix maps these virtual coordinates to the real resolution, and
            // point sampling keeps the 4x scaled sprites sharp-edged.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            // Draw the background:
            MIRIZOGameState.GameStateBackground.Draw(spriteBatch);

            // Draw the Mode type:
            MIRIZOMenuItem.DrawUpDownTextSelector(spriteBatch, new Vector2(74f, 35f) * 4f, (!isLeaderboardSelected && ItemSelectedLR == 0), getMenuLabel(lbPlayers), !isLeaderboardSelected);

            // Layout values are written in quarter-scale units and multiplied by 4; the three
            // header selectors sit at X 74, 160 and 246 quarter-units.
            MIRIZOMenuItem.DrawUpDownTextSelector(spriteBatch, new Vector2(160f, 35f) * 4f, (!isLeaderboardSelected && ItemSelectedLR == 1), getMenuLabel(lbGameMode), !isLeaderboardSelected);

            // In daily mode the third column shows the chosen date; otherwise it shows the
            // difficulty.
            if (MIRIZOEndlessModeEngine.DAILY_RUNS_ENABLED &&
                (lbGameMode == LBGameMode.Daily))
            {
                // Shared by the date selector and the caption below it so both use the same
                // highlight colours.
                bool isSelected = ((!isLeaderboardSelected && ItemSelectedLR == 2));
                MIRIZOMenuItem.DrawUpDownTextSelector(spriteBatch, new Vector2(246f, 35f) * 4f, isSelected, getMenuLabel(lbDailyDate), !isLeaderboardSelected);

                // Stays empty for TodayMinus2 and older, so only today and yesterday get a caption
                // under the date.
                string leaderboardDate = string.Empty;
                if (lbDailyDate == LBDailyDate.Today)
                {
                    leaderboardDate = MIRIZOResource.GetString("Leaderboards_Today_Label");
                }
                else if (lbDailyDate == LBDailyDate.TodayMinus1)
                {
                    leaderboardDate = MIRIZOResource.GetString("Leaderboards_Yesterday_Label");
                }

                // Caption centred below the date selector.
                MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(246f, 46f) * 4f, leaderboardDate,
                    MIRIZOMenuItem.GetColourBG(isSelected), MIRIZOMenuItem.GetColourFG(isSelected));
            }
            else
            {
                // Difficulty selector for the non-daily modes.
                MIRIZOMenuItem.DrawUpDownTextSelector(spriteBatch, new Vector2(246f, 35f) * 4f, (!isLeaderboardSelected && ItemSelectedLR == 2), getMenuLabel(lbDifficulty), !isLeaderboardSelected);
            }

            // Draw the backing panel
            spriteBatch.Draw(Game1.Empty, new Rectangle(128, 288, 1024, 360), null, new Color(253, 134, 255, 64));

            // Draw the backing boxes for each entry
            for (int i = 0; i < 5; ++i)
            {
                // The full panel spans 288 to 648, and these five 36-pixel strips sit every 72
                // pixels, doubling the tint on alternate rows to stripe the ten rows.
                spriteBatch.Draw(Game1.Empty, new Rectangle(128, 288 + i * 18 * 4, 1024, 36), null, new Color(253, 134, 255, 64));
            }

            // Status order: loading text while downloading, otherwise the list in list mode,
            // otherwise a no-connection message, otherwise a prompt to press OK.
            if (MIRIZOSteamHelper.IsDownloadingScores)
            {
                drawStringCenteredWithBorder(spriteBatch, MIRIZOResource.FontMenuItems, new Vector2(160, 120) * 4f, MIRIZOResource.GetString("Leaderboards_Loading_Label"));
            }
            else if (isLeaderboardSelected)
            {
                // HIGHLIGHT SELECTED OPTION
                spriteBatch.Draw(Game1.Empty, new Rectangle(128, 288 + LeaderboardItemSelected * 9 * 4, 1024, 36), null, new Color(254, 194, 163, 128));

                // The highlight is drawn before the rows so text lands on top; the up arrow shows
                // only when entries lie above the window.
                if (LeaderboardScrollOffset > 0)
                {
                    // Draw the Arrow Up
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(24f, 78f) * 4f, new Rectangle(32, 224 + leaderboardStripeOffsetY, 14, 12), Color.White, 0, new Vector2(7f, 6f), 4.0f, SpriteEffects.None, 0);
                }

                // The down arrow shows only when entries lie below the window; a negative
                // MAX_SCROLL_OFFSET from a short list hides it.
                if (LeaderboardScrollOffset < MAX_SCROLL_OFFSET)
                {
                    // Draw the Arrow Down
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(24f, 156f) * 4f, new Rectangle(32, 244 + leaderboardStripeOffsetY, 14, 12), Color.White, 0f, new Vector2(7f, 6f), 4.0f, SpriteEffects.None, 0);
                }

                // Row position on screen, counted from 0 independently of the list index.
                int itemNumber = 0;
                // Bounded by SHOWN_ENTRY_INDEX_MAX, so the indexing below never passes the list
                // size and a null list draws nothing.
                for (int i = SHOWN_ENTRY_INDEX_MIN; i < SHOWN_ENTRY_INDEX_MAX; ++i)
                {
                    // A row is highlighted when its screen position equals the selected row.
                    drawLeaderboardEntry(spriteBatch, MIRIZOSteamHelper.LeaderboardEntryList[i], itemNumber, (itemNumber == LeaderboardItemSelected));
                    ++itemNumber;
                }
            }
            else if (!MIRIZOSteamHelper.IsSteamInitialized)
            {
                // Shown only when not downloading, not in list mode and Steam is not initialised.
                drawStringCenteredWithBorder(spriteBatch, MIRIZOResource.FontMenuItems, new Vector2(160, 118) * 4f, MIRIZOResource.GetString("Leaderboards_NoConnection_Label"));
            }
            else
            {
                // Header mode with Steam available prompts the player to confirm a search.
                drawStringCenteredWithBorder(spriteBatch, MIRIZOResource.FontMenuItems, new Vector2(160, 118) * 4f, MIRIZOResource.GetString("Leaderboards_PressOkay_Label"));
            }

            // Draw the thin divider segment around the criteria panel:
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(160f, 65f) * 4f, new Rectangle(58, 229 + leaderboardStripeOffsetY, 2, 16), Color.White, 0, new Vector2(1f, 8f), new Vector2(512f, 4f), SpriteEffects.None, 0);
            // The divider is a 2-pixel slice stretched 512 times to 1024 pixels between these left
            // and right end caps; all three pieces switch texture band with the list mode.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(28f, 65f) * 4f, new Rectangle(1, 229 + leaderboardStripeOffsetY, 12, 16), Color.White, 0, new Vector2(6f, 8f), 4.0f, SpriteEffects.None, 0);
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(293f, 65f) * 4f, new Rectangle(65, 229 + leaderboardStripeOffsetY, 12, 16), Color.White, 0, new Vector2(6f, 8f), 4.0f, SpriteEffects.None, 0);

            // Draw "PRESS TAB KEY" / "PRESS X KEY" - before "SEARCH CRITERIA" TEXT
            int iconOffsetY = 0;
            // On console or with a gamepad the button prompt sits one quarter-unit, four pixels,
            // higher.
            if ((Game1.IsConsoleVersion) || (MIRIZOInputEngine.IsUsingGamepad))
            { iconOffsetY = -1; }

            // Button prompt for the search-style toggle.
            MIRIZOMenuItem.DrawTabOrX(spriteBatch, new Vector2(40f, 65 + iconOffsetY) * 4f, false);

            // Draw the icons:
            this.drawIcon(spriteBatch, new Vector2(66f, 62f) * 4f, 0, lbSearchStyle == LBSearchStyle.Best);
            // Icon indices 0 to 2 show the three search styles; the active style uses the selected
            // sprite row.
            this.drawIcon(spriteBatch, new Vector2(84f, 62f) * 4f, 1, lbSearchStyle == LBSearchStyle.Mine);
            this.drawIcon(spriteBatch, new Vector2(102f, 62f) * 4f, 2, lbSearchStyle == LBSearchStyle.Friends);

            // Defaults to the best label; Mine and Friends override it.
            string searchStyleLabel = MIRIZOResource.GetString("Leaderboards_Best_Label");
            if (lbSearchStyle == LBSearchStyle.Mine)
            {
                searchStyleLabel = MIRIZOResource.GetString("Leaderboards_Mine_Label");
            }
            else if (lbSearchStyle == LBSearchStyle.Friends)
            {
                searchStyleLabel = MIRIZOResource.GetString("Leaderboards_Friends_Label");
            }

            // Text colours follow the list mode rather than the header focus.
            MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(115f, 57f) * 4f, searchStyleLabel,
                MIRIZOMenuItem.GetColourBG(isLeaderboardSelected), MIRIZOMenuItem.GetColourFG(isLeaderboardSelected));

            // Draw "PRESS Q KEY" / "PRESS Y KEY" - before "SEARCH CRITERIA" TEXT
            MIRIZOMenuItem.DrawQOrY(spriteBatch, new Vector2(246f, 65 + iconOffsetY) * 4f, false);

            // Draw the icons:
            this.drawIcon(spriteBatch, new Vector2(262f, 62f) * 4f, 3, lbCriteria == LBCriteria.Score);
            // Icon indices 3 and 4 show the score and time criteria.
            this.drawIcon(spriteBatch, new Vector2(280f, 62f) * 4f, 4, lbCriteria == LBCriteria.Time);

            // Defaults to the score label; only Time replaces it.
            string criteriaLabel = MIRIZOResource.GetString("Leaderboards_Score_Label");
            if (lbCriteria == LBCriteria.Time)
            {
                criteriaLabel = MIRIZOResource.GetString("Leaderboards_Time_Label");
            }

            // The criterion label is right-aligned, ending at X 239 quarter-units.
            MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(239f, 75f) * 4f, criteriaLabel,
                MIRIZOMenuItem.GetColourBG(isLeaderboardSelected),
                MIRIZOMenuItem.GetColourFG(isLeaderboardSelected));

            // Draw the thin divider segment around the scroll panel:
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(160f, 163f) * 4f, new Rectangle(58, 229 + leaderboardStripeOffsetY, 2, 16), Color.White, 0, new Vector2(1f,8f), new Vector2(512f, 4f), SpriteEffects.None, 0);
            // The second divider below the list uses the same three sprites as the first.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(28f, 163f) * 4f, new Rectangle(1, 229 + leaderboardStripeOffsetY, 12, 16), Color.White, 0, new Vector2(6f, 8f), 4.0f, SpriteEffects.None, 0);
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(293f, 163f) * 4f, new Rectangle(65, 229 + leaderboardStripeOffsetY, 12, 16), Color.White, 0, new Vector2(6f, 8f), 4.0f, SpriteEffects.None, 0);

            // Draws the shared OK and Back prompts.
            MIRIZOGameState.DrawOkayAndBack(spriteBatch, false);

            // Ends the batch begun at the top of mainDraw; every draw in between shares its
            // transform and states.
            spriteBatch.End();
        }

        /// <summary>
        /// Draws one 18x18 icon scaled by 4 around its centre; icons sit side by side from X 114 in
        /// the texture, and the selected version is the row 18 pixels below.
        /// </summary>
        private void drawIcon(SpriteBatch spriteBatch, Vector2 center, int iconIndex, bool isSelected)
        {
            // Row 0 holds the unselected icon sprite.
            int offsetY = 0;
            if (isSelected)
            {
                offsetY = 1;
            }

            // Source X is 114 + 18 * iconIndex, so index 3 reads from X 168.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, new Rectangle(114 + iconIndex * 18, 240 + offsetY * 18, 18, 18), Color.White, 0, new Vector2(9f, 9f), 4.0f, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Draw the given entry and highlight if needed
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="entry">The leaderboard entry to draw</param>
        /// <param name="index">The row of the leaderboard entry being drawn</param>
        /// <param name="isHighlighted">Whether or not this must be highlighted</param>
        private void drawLeaderboardEntry(SpriteBatch spriteBatch, MIRIZOSteamHelper.MIRIZOLeaderboardEntry entry, int index, bool isHighlighted)
        {
            // The player's own entry gets a marker left of the rank, picked from two sprite rows
            // by the highlight.
            if (entry.IsUsersScore)
            {
                // Highlight the user's score:
                int offsetY = 0;
                if (isHighlighted)
                {
                    offsetY = 1;
                }

                // A 12x9 source scaled to 48x36 fills the row height at Y 288 + 36 * index.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Rectangle(104, 288 + 9 * index * 4, 48, 36), new Rectangle(379, 455 + offsetY * 11, 12, 9), Color.White);
            }
            // Rank is right-aligned with a trailing period, such as "12.".
            drawStringAlignedRightWithBorder(spriteBatch, fontLeaderboard, new Vector2(62, 83 + index * 9) * 4f, entry.GlobalRank.ToString() + '.', isHighlighted);

            // Draw the user's avatar:
            drawAvatarAndBorder(spriteBatch, entry, index);

            // Draw the name of the user:
            drawStringWithBorder(spriteBatch, fontLeaderboard, new Vector2(75, 71 + index * 9) * 4f, entry.UserName, isHighlighted);

            // Draw the score next to the user in the list:
            if (lbGameMode == LBGameMode.Daily)
            {
                // Daily entries pass their stored score through the endless-mode decoders instead
                // of showing it raw.
                if (lbCriteria == LBCriteria.Score)
                {
                    drawStringAlignedRightWithBorder(spriteBatch, fontLeaderboard, new Vector2(272, 83 + index * 9) * 4f, MIRIZOEndlessModeEngine.GetPoints_FromLeaderboardEntry(entry.Score).ToString(), isHighlighted);
                }
                else
                {
                    // Daily time is first decoded from the stored score, then formatted from
                    // milliseconds.
                    drawStringAlignedRightWithBorder(spriteBatch, fontLeaderboard, new Vector2(272, 83 + index * 9) * 4f, MIRIZOUtility.ConvertMillisecondsToTime(MIRIZOEndlessModeEngine.GetTime_FromLeaderboardEntry(entry.Score)), isHighlighted);
                }
            }
            else
            {
                if (lbCriteria == LBCriteria.Score)
                {
                    // Non-daily score entries show the stored value as is.
                    drawStringAlignedRightWithBorder(spriteBatch, fontLeaderboard, new Vector2(272, 83 + index * 9) * 4f, entry.Score.ToString(), isHighlighted);
                }
                else
                {
                    // Non-daily time entries treat the stored value as milliseconds.
                    drawStringAlignedRightWithBorder(spriteBatch, fontLeaderboard, new Vector2(272, 83 + index * 9) * 4f, MIRIZOUtility.ConvertMillisecondsToTime(entry.Score), isHighlighted);
                }
            }

            // Draw replay available marker:
            if ((Game1.REPLAY_FEATURE_ENABLED) &&
                (entry.HasReplay))
            {
                // The replay marker picks a sprite row by whether the entry's recorded game
                // version equals the running version.
                this.drawReplayIndicator(spriteBatch, new Vector2(280, 77 + index * 9) * 4f, isHighlighted,
                    (entry.ExtraDetails.GameVersionNumber == Game1.VERSION_NUMBER));
            }
        }

        private void drawAvatarAndBorder(SpriteBatch spriteBatch, MIRIZOSteamHelper.MIRIZOLeaderboardEntry entry, int index)
        {
            // The coloured backing is drawn only with known character details; otherwise the
            // avatar is drawn alone.
            if ((entry.ExtraDetails != null) &&
                (entry.ExtraDetails.Character1 != MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Unknown))
            {
                // Paired characters share a colour; any character without a case gets a fully
                // transparent grey.
                Color backing = Color.White;
                switch (entry.ExtraDetails.Character1)
                {
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Wryn:
                        backing = new Color(224, 24, 224);
                        break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Twyn:
                        backing = new Color(224, 24, 224);
                        break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Rival:
                        backing = new Color(224, 224, 24);
                        break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl:
                        backing = new Color(8, 8, 8);
                        break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl_P2:
                        backing = new Color(8, 8, 8);
                        break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White:
                        backing = new Color(248, 248, 248);
                        break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White_P2:
                        backing = new Color(248, 248, 248);
                        break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine:
                        backing = new Color(40, 160, 224);
                        break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine_P2:
                        backing = new Color(40, 160, 224);
                        break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky:
                        backing = new Color(80, 192, 40);
                        break;
                    case MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky_P2:
                        backing = new Color(80, 192, 40);
                        break;
                    default:
                        backing = new Color(128, 128, 128, 0);
                        break;
                }
                // The 36-pixel backing sits four pixels outside the 28-pixel avatar on every side,
                // forming a coloured frame.
                spriteBatch.Draw(Game1.Empty, new Rectangle(256, 292 + index * 36 - 4, 36, 36), null, backing);
            }

            // The avatar is drawn whether or not details exist, at the row's Y plus four pixels.
            spriteBatch.Draw(entry.UserAvatar, new Rectangle(260, 292 + index * 36, 28, 28), null, Color.White);
        }

        /// <summary>
        /// Picks one of four 16x16 sprites: highlight moves 16 pixels right, a version mismatch 16
        /// pixels down.
        /// </summary>
        private void drawReplayIndicator(SpriteBatch spriteBatch, Vector2 center, bool isHighlighted, bool isReplayOK)
        {
            // Column 0 holds the unhighlighted marker.
            int offsetX = 0;
            if (isHighlighted)
            {
                offsetX = 16;
            }

            // Row 0 holds the marker for a matching version.
            int offsetY = 0;
            if (!isReplayOK)
            {
                offsetY = 16;
            }

            // Drawn around its centre and scaled by 4.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, new Rectangle(220 + offsetX, 244 + offsetY, 16, 16), Color.White, 0f, new Vector2(8, 8), 4f, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Outline colour for rows that are not highlighted.
        /// </summary>
        private Color COLOUR_BG_UNSELECTED
        {
            get
            {
                return new Color(100, 0, 102);
            }
        }

        /// <summary>
        /// Text colour for rows that are not highlighted.
        /// </summary>
        private Color COLOUR_FG_UNSELECTED
        {
            get
            {
                return new Color(254, 160, 255);
            }
        }

        /// <summary>
        /// Outline colour for the highlighted row.
        /// </summary>
        private Color COLOUR_BG_SELECTED
        {
            get
            {
                return new Color(131, 51, 82);
            }
        }

        /// <summary>
        /// Text colour for the highlighted row; it matches the row highlight drawn in mainDraw.
        /// </summary>
        private Color COLOUR_FG_SELECTED
        {
            get
            {
                return new Color(254, 194, 163);
            }
        }

        /// <summary>
        /// Draws an outline by drawing the text four times, offset four pixels left, right, up and
        /// down, then the face text on top.
        /// </summary>
        private void drawStringWithBorder(SpriteBatch spriteBatch, SpriteFont font, Vector2 position, string text, bool isHighlighted)
        {
            // Highlight state picks both colours.
            Color bgColor = COLOUR_BG_UNSELECTED;
            if (isHighlighted)
            {
                bgColor = COLOUR_BG_SELECTED;
            }

            Color fgColor = COLOUR_FG_UNSELECTED;
            if (isHighlighted)
            {
                fgColor = COLOUR_FG_SELECTED;
            }

            // Outline copies must be drawn before the face so it covers their centres.
            spriteBatch.DrawString(font, text, position + (new Vector2(1, 0) * 4), bgColor);
            spriteBatch.DrawString(font, text, position - (new Vector2(1, 0) * 4), bgColor);

            spriteBatch.DrawString(font, text, position + (new Vector2(0, 1) * 4), bgColor);
            spriteBatch.DrawString(font, text, position - (new Vector2(0, 1) * 4), bgColor);

            // The face text is drawn with fontLeaderboard.
            spriteBatch.DrawString(fontLeaderboard, text, position, fgColor);
        }

        /// <summary>
        /// Right-aligned version of the same outline technique, used for ranks and scores.
        /// </summary>
        private void drawStringAlignedRightWithBorder(SpriteBatch spriteBatch, SpriteFont font, Vector2 position, string text, bool isHighlighted)
        {
            // Same colour choice as drawStringWithBorder.
            Color bgColor = COLOUR_BG_UNSELECTED;
            if (isHighlighted)
            {
                bgColor = COLOUR_BG_SELECTED;
            }

            Color fgColor = COLOUR_FG_UNSELECTED;
            if (isHighlighted)
            {
                fgColor = COLOUR_FG_SELECTED;
            }

            // The same four offsets as the left-aligned version, each right-aligned at its offset
            // position.
            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, font, text, position + (new Vector2(1f, 0f) * 4f), bgColor);
            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, font, text, position - (new Vector2(1f, 0f) * 4f), bgColor);

            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, font, text, position + (new Vector2(0f, 1f) * 4f), bgColor);
            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, font, text, position - (new Vector2(0f, 1f) * 4f), bgColor);

            // Face text last so it sits over the outline.
            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, font, text, position, fgColor);
        }

        /// <summary>
        /// Centred status text with fixed colours, the same values as the unselected palette, so it
        /// never shows a highlight.
        /// </summary>
        private void drawStringCenteredWithBorder(SpriteBatch spriteBatch, SpriteFont font, Vector2 position, string text)
        {
            // Outline copies first, offset four pixels each way.
            MIRIZOUtility.DrawStringCentered(spriteBatch, font, text, position + (new Vector2(1, 0) * 4), new Color(100, 0, 102));
            MIRIZOUtility.DrawStringCentered(spriteBatch, font, text, position - (new Vector2(1, 0) * 4), new Color(100, 0, 102));

            MIRIZOUtility.DrawStringCentered(spriteBatch, font, text, position + (new Vector2(0, 1) * 4), new Color(100, 0, 102));
            MIRIZOUtility.DrawStringCentered(spriteBatch, font, text, position - (new Vector2(0, 1) * 4), new Color(100, 0, 102));

            // Face text drawn last.
            MIRIZOUtility.DrawStringCentered(spriteBatch, font, text, position, new Color(254, 160, 255));
        }

        /// <summary>
        /// Second palette for user-specific text.
        /// </summary>
        private Color USER_COLOUR_BG_UNSELECTED
        {
            get
            {
                return new Color(160, 0, 163);
            }
        }

        /// <summary>
        /// Unselected text colour of the user palette.
        /// </summary>
        private Color USER_COLOUR_FG_UNSELECTED
        {
            get
            {
                return new Color(250, 054, 252);
            }
        }

        /// <summary>
        /// Highlighted outline colour of the user palette.
        /// </summary>
        private Color USER_COLOUR_BG_SELECTED
        {
            get
            {
                return new Color(200, 151, 000);
            }
        }

        /// <summary>
        /// Highlighted text colour of the user palette.
        /// </summary>
        private Color USER_COLOUR_FG_SELECTED
        {
            get
            {
                return new Color(255, 246, 000);
            }
        }

        /// <summary>
        /// Same four-offset outline as drawStringWithBorder, using the user palette.
        /// </summary>
        private void drawUserStringWithBorder(SpriteBatch spriteBatch, SpriteFont font, Vector2 position, string text, bool isHighlighted)
        {
            // Highlight state picks the user outline colour.
            Color bgColor = USER_COLOUR_BG_UNSELECTED;
            if (isHighlighted)
            {
                bgColor = USER_COLOUR_BG_SELECTED;
            }

            Color fgColor = USER_COLOUR_FG_UNSELECTED;
            if (isHighlighted)
            {
                fgColor = USER_COLOUR_FG_SELECTED;
            }

            // Outline copies drawn before the face.
            spriteBatch.DrawString(font, text, position + (new Vector2(1, 0) * 4), bgColor);
            spriteBatch.DrawString(font, text, position - (new Vector2(1, 0) * 4), bgColor);

            spriteBatch.DrawString(font, text, position + (new Vector2(0, 1) * 4), bgColor);
            spriteBatch.DrawString(font, text, position - (new Vector2(0, 1) * 4), bgColor);

            // Face text drawn last.
            spriteBatch.DrawString(fontLeaderboard, text, position, fgColor);
        }

        /// <summary>
        /// Static lookup from a level identifier to a localised location name; unlisted identifiers
        /// keep the unknown-location string.
        /// </summary>
        static public string GetFriendlyNameFromLevelIdentifier(LevelIdentifier levelInfo)
        {
            // Default returned when no case matches.
            string toReturn = MIRIZOResource.GetString("Location_Unknown");
            switch (levelInfo)
            {
                case LevelIdentifier.GameClear:
                    toReturn = MIRIZOResource.GetString("Location_GameClear");
                    break;

                case LevelIdentifier.L11:
                    toReturn = MIRIZOResource.GetString("Location_11");
                    break;
                case LevelIdentifier.L12:
                    toReturn = MIRIZOResource.GetString("Location_12");
                    break;
                case LevelIdentifier.L13:
                    toReturn = MIRIZOResource.GetString("Location_13");
                    break;
                case LevelIdentifier.L14:
                    toReturn = MIRIZOResource.GetString("Location_14");
                    break;
                case LevelIdentifier.L15:
                    toReturn = MIRIZOResource.GetString("Location_15");
                    break;
                case LevelIdentifier.L16:
                    toReturn = MIRIZOResource.GetString("Location_16");
                    break;
                case LevelIdentifier.L17:
                    toReturn = MIRIZOResource.GetString("Location_17");
                    break;
                case LevelIdentifier.L18:
                    toReturn = MIRIZOResource.GetString("Location_18");
                    break;

                case LevelIdentifier.L21:
                    toReturn = MIRIZOResource.GetString("Location_21");
                    break;
                case LevelIdentifier.L22:
                    toReturn = MIRIZOResource.GetString("Location_22");
                    break;
                case LevelIdentifier.L23:
                    toReturn = MIRIZOResource.GetString("Location_23");
                    break;
                case LevelIdentifier.L24:
                    toReturn = MIRIZOResource.GetString("Location_24");
                    break;
                case LevelIdentifier.L25:
                    toReturn = MIRIZOResource.GetString("Location_25");
                    break;
                case LevelIdentifier.L26:
                    toReturn = MIRIZOResource.GetString("Location_26");
                    break;
                case LevelIdentifier.L27:
                    toReturn = MIRIZOResource.GetString("Location_26");
                    break;

                case LevelIdentifier.L31:
                    toReturn = MIRIZOResource.GetString("Location_31");
                    break;
                case LevelIdentifier.L32:
                    toReturn = MIRIZOResource.GetString("Location_32");
                    break;
                case LevelIdentifier.L33:
                    toReturn = MIRIZOResource.GetString("Location_33");
                    break;
                case LevelIdentifier.L34:
                    toReturn = MIRIZOResource.GetString("Location_34");
                    break;
                case LevelIdentifier.L35:
                    toReturn = MIRIZOResource.GetString("Location_35");
                    break;
                case LevelIdentifier.L36:
                    toReturn = MIRIZOResource.GetString("Location_36");
                    break;
                case LevelIdentifier.L37:
                    toReturn = MIRIZOResource.GetString("Location_37");
                    break;

                case LevelIdentifier.L41:
                    toReturn = MIRIZOResource.GetString("Location_41");
                    break;
                case LevelIdentifier.L42:
                    toReturn = MIRIZOResource.GetString("Location_42");
                    break;
                case LevelIdentifier.L43:
                    toReturn = MIRIZOResource.GetString("Location_43");
                    break;
                case LevelIdentifier.L44:
                    toReturn = MIRIZOResource.GetString("Location_44");
                    break;
                case LevelIdentifier.L45:
                    toReturn = MIRIZOResource.GetString("Location_45");
                    break;
                case LevelIdentifier.L46:
                    toReturn = MIRIZOResource.GetString("Location_46");
                    break;
                case LevelIdentifier.L47:
                    toReturn = MIRIZOResource.GetString("Location_47");
                    break;
                case LevelIdentifier.L48:
                    toReturn = MIRIZOResource.GetString("Location_48");
                    break;

                case LevelIdentifier.L51:
                    toReturn = MIRIZOResource.GetString("Location_51");
                    break;
                case LevelIdentifier.L52:
                    toReturn = MIRIZOResource.GetString("Location_52");
                    break;
                case LevelIdentifier.L53:
                    toReturn = MIRIZOResource.GetString("Location_53");
                    break;
                case LevelIdentifier.L54:
                    toReturn = MIRIZOResource.GetString("Location_54");
                    break;
                case LevelIdentifier.L55:
                    toReturn = MIRIZOResource.GetString("Location_55");
                    break;
                case LevelIdentifier.L56:
                    toReturn = MIRIZOResource.GetString("Location_56");
                    break;
                case LevelIdentifier.L57:
                    toReturn = MIRIZOResource.GetString("Location_57");
                    break;

                case LevelIdentifier.L61:
                    toReturn = MIRIZOResource.GetString("Location_61");
                    break;
                case LevelIdentifier.L62:
                    toReturn = MIRIZOResource.GetString("Location_62");
                    break;
                case LevelIdentifier.L63:
                    toReturn = MIRIZOResource.GetString("Location_63");
                    break;
                case LevelIdentifier.L64:
                    toReturn = MIRIZOResource.GetString("Location_64");
                    break;

                case LevelIdentifier.L71:
                    toReturn = MIRIZOResource.GetString("Location_71");
                    break;
                case LevelIdentifier.L72:
                    toReturn = MIRIZOResource.GetString("Location_72");
                    break;
                case LevelIdentifier.L73:
                    toReturn = MIRIZOResource.GetString("Location_73");
                    break;
                case LevelIdentifier.L74:
                    toReturn = MIRIZOResource.GetString("Location_74");
                    break;
                case LevelIdentifier.L75:
                    toReturn = MIRIZOResource.GetString("Location_75");
                    break;
                case LevelIdentifier.L76:
                    toReturn = MIRIZOResource.GetString("Location_76");
                    break;
                case LevelIdentifier.L77:
                    toReturn = MIRIZOResource.GetString("Location_77");
                    break;

                // Endless-mode worlds reuse one localised label and append the world number, so
                // World3 reads as the label followed by " 3".
                case LevelIdentifier.World1:
                    toReturn = MIRIZOResource.GetString("Endless_World_Label") + " 1";
                    break;

                case LevelIdentifier.World2:
                    toReturn = MIRIZOResource.GetString("Endless_World_Label") + " 2";
                    break;

                case LevelIdentifier.World3:
                    toReturn = MIRIZOResource.GetString("Endless_World_Label") + " 3";
                    break;

                case LevelIdentifier.World4:
                    toReturn = MIRIZOResource.GetString("Endless_World_Label") + " 4";
                    break;

                case LevelIdentifier.World5:
                    toReturn = MIRIZOResource.GetString("Endless_World_Label") + " 5";
                    break;

                default:
                    break;
            }

            // Always returns a string, falling back to the unknown-location text.
            return toReturn;
        }

        #endregion Drawing

        #region Supplementary: Enums

        /// <summary>
        /// Ranking criterion; chooses the board name suffix and the score formatting.
        /// </summary>
        public enum LBCriteria
        {
            Score,
            Time
        }

        /// <summary>
        /// Ordinals 0 to 6 are the day offsets subtracted in SearchLeaderboards, so reordering
        /// these values would fetch the wrong daily board.
        /// </summary>
        public enum LBDailyDate
        {
            Today,
            TodayMinus1,
            TodayMinus2,
            TodayMinus3,
            TodayMinus4,
            TodayMinus5,
            TodayMinus6
        }

        /// <summary>
        /// Daily exists in the cycles only when daily runs are enabled.
        /// </summary>
        public enum LBGameMode
        {
            NewGame,
            Freestyle,
            Daily
        }

        /// <summary>
        /// Player count part of every board name.
        /// </summary>
        public enum LBPlayers
        {
            Solo,
            Coop
        }

        /// <summary>
        /// Cycled Best, Mine, Friends by the X or Tab toggle; each value picks a Steam request type
        /// and range.
        /// </summary>
        enum LBSearchStyle
        {
            Best,
            Mine,
            Friends
        }

        #endregion Supplementary: Enums
    }
}
