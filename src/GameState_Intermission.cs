/*
 * Runs the between-levels news broadcast as a single reused game state. It first shrinks the last
 * gameplay frame into an on-screen TV. It then feeds a per-level queue of scripted lines to the
 * dialogue engine one at a time, while an animated presenter, switching screenshots, a scrolling
 * background strip and a news ticker play. Finally it starts the next mission or the credits.
 * GetInstance stores the cleared level in static state, and Reset reads it through
 * initializeDialogue, so the index must be set before Reset runs. mainUpdate writes the animation
 * fields (pluckyFrameX, the blink and mouth values, displayScreenshot) that mainDraw reads, and
 * both casters share that one set of state.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Singleton state. The private constructor and GetInstance keep one instance across every
    /// intermission, and Reset, not construction, brings its fields back to their starting values
    /// each time.
    /// </summary>
    public class GameState_Intermission : MIRIZOGameState
    {
        #region Statics
        /// <summary>
        /// The one shared instance, created on first use by GetInstance.
        /// </summary>
        private static GameState_Intermission instance;

        /// <summary>
        /// Zero-based index of the level just cleared, or -1 when none is set. It picks the
        /// dialogue set in initializeDialogue and the next mission in mainUpdate, and goes back to
        /// -1 once that mission or the credits start.
        /// </summary>
        private static int LEVEL_JUST_CLEARED = -1;

        /// <summary>
        /// Static so the nested IntermissionDialogue constructor can read it when choosing a face.
        /// Reset sets it true, and initializeDialogue may turn it false before any dialogue object
        /// is built, so that order decides every line's face.
        /// </summary>
        private static bool newsCasterIsPlucky = true;
        #endregion

        // Singleton stuff
        private GameState_Intermission()
        {
            // Set once here because the same instance is reused for every intermission.
            musicTrack = "bgm_intermission";
        }

        /// <summary>
        /// Returns the single instance, creating it on first call. A negative or omitted argument
        /// leaves the stored level alone, so callers that only want the instance don't wipe it;
        /// e.g. GetInstance(2) followed by GetInstance() still has 2 stored.
        /// </summary>
        public static GameState_Intermission GetInstance(int levelJustCleared = -1)
        {
            if (instance == null)
            {
                instance = new GameState_Intermission();
            }

            if (levelJustCleared >= 0)
            {
                LEVEL_JUST_CLEARED = levelJustCleared;
            }

            return instance;
        }

        #region Newsticker
        /// <summary>
        /// Scrolling headline ticker. It holds a pool of items moving left and appends a random
        /// headline whenever the rightmost item's tail plus a gap has come on screen.
        /// </summary>
        private class NewsTicker
        {
            /// <summary>
            /// One headline on the ticker. An item whose measured width is zero counts as free, and
            /// AddNewsItem can reuse it.
            /// </summary>
            private class newsTickerItem
            {
                private string text = string.Empty;
                /// <summary>
                /// Pixel width of the text as measured by the ticker font. Zero marks the item
                /// inactive.
                /// </summary>
                private int textLength = 0;
                /// <summary>
                /// Left edge of the text in screen pixels. It falls by 3 each update while the item
                /// is active.
                /// </summary>
                private float positionX = 0f;

                public newsTickerItem()
                {
                }

                /// <summary>
                /// Right edge of the text. For an inactive item this equals positionX, because its
                /// width is zero.
                /// </summary>
                public int EndPointX => (int)(positionX + textLength);

                /// <summary>
                /// An item is live exactly while it has a measured width, and Update clears the
                /// width to retire it.
                /// </summary>
                public bool IsActive
                {
                    get
                    {
                        if (textLength > 0)
                        {
                            return true;
                        }

                        return false;
                    }
                }

                /// <summary>
                /// Reactivates the item at the given x. The width is measured once here, so Update
                /// and EndPointX need no font.
                /// </summary>
                public void Initialize(SpriteFont newsTickerFont, string text, int positionX)
                {
                    this.positionX = positionX;
                    this.text = text;
                    textLength = (int)newsTickerFont.MeasureString(text).X;
                }

                public void Update()
                {
                    if (!IsActive)
                    {
                        return;
                    }

                    // Moves a fixed 3 pixels per update, so scroll speed follows the update rate
                    // rather than elapsed time.
                    positionX -= 3f;
                    // Retires the item once its right edge is 128 pixels past the left screen
                    // edge. E.g. a 400-pixel item placed at x=100 starts with its right edge at
                    // 500 and needs 500-3n ≤ -128, so it retires after 210 updates.
                    if (EndPointX <= -128)
                    {
                        textLength = 0;
                    }
                }

                public void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont)
                {
                    if (!IsActive)
                    {
                        return;
                    }

                    // Drawn at a fixed y of 600 in a dark tint. Inactive items were already
                    // skipped above.
                    spriteBatch.DrawString(spriteFont, text, new Vector2(positionX, 600f), new Color(32, 32, 4));
                }
            }

            private SpriteFont newsTickerFont;
            /// <summary>
            /// Item pool. It starts with six items and grows only when all of them are active at
            /// once.
            /// </summary>
            private List<newsTickerItem> tickerItemList = new List<newsTickerItem>();
            /// <summary>
            /// Headline indices that getRandomNewsText avoids. LoadContent seeds it with -1
            /// placeholders.
            /// </summary>
            private List<int> newsHistoryList = new List<int>();

            public NewsTicker()
            {
            }

            /// <summary>
            /// The x position for the next headline: the furthest right edge among all items, never
            /// less than 0, plus a 96-pixel gap. Inactive items have right edges at or below 0, so
            /// they can't move it. E.g. with live items ending at 700 and 1100, the next one starts
            /// at 1196. An empty pool returns 0 with no gap.
            /// </summary>
            public int NewItemSpawnX
            {
                get
                {
                    if (tickerItemList == null || tickerItemList.Count <= 0)
                    {
                        return 0;
                    }

                    int furthestPosition = 0;
                    foreach (newsTickerItem item in tickerItemList)
                    {
                        if (item.EndPointX <= furthestPosition)
                        {
                            continue;
                        }

                        furthestPosition = item.EndPointX;
                    }

                    return furthestPosition + 96;
                }
            }

            /// <summary>
            /// Loads the ticker font and refills the pool with six empty items. It must run before
            /// Update or Draw, since AddNewsItem measures text with this font.
            /// </summary>
            public void LoadContent()
            {
                newsTickerFont = Game1.Instance.Content.Load<SpriteFont>("Fonts/font_newsTicker");
                tickerItemList.Clear();
                for (int i = 0; i < 6; i++)
                {
                    tickerItemList.Add(new newsTickerItem());
                }

                // Seeds five -1 entries so getRandomNewsText always has an entry at position 0 to
                // read.
                for (int j = 0; j < 5; j++)
                {
                    newsHistoryList.Add(-1);
                }
            }

            /// <summary>
            /// Picks one of 13 headline strings. The search starts from the first history entry,
            /// which is in the history, so the loop always draws at least once. It keeps drawing
            /// until it gets an index not in the history or uses up its 16 tries.
            /// </summary>
            private string getRandomNewsText()
            {
                int attemptsLeft = 16;
                int newsIndex = newsHistoryList[0];
                while (newsHistoryList.Contains(newsIndex) && attemptsLeft > 0)
                {
                    attemptsLeft--;
                    // The upper bound is exclusive, so draws fall in 0 to 12, matching the 13
                    // cases below.
                    newsIndex = MIRIZOGameStateEngine.MenuRandom.Next(0, 13);
                }

                switch (newsIndex)
                {
                    case 0:
                        return MIRIZOResource.GetString("News_Message00");
                    case 1:
                        return MIRIZOResource.GetString("News_Message01");
                    case 2:
                        return MIRIZOResource.GetString("News_Message02");
                    case 3:
                        return MIRIZOResource.GetString("News_Message03");
                    case 4:
                        return MIRIZOResource.GetString("News_Message04");
                    case 5:
                        return MIRIZOResource.GetString("News_Message05");
                    case 6:
                        return MIRIZOResource.GetString("News_Message06");
                    case 7:
                        return MIRIZOResource.GetString("News_Message07");
                    case 8:
                        return MIRIZOResource.GetString("News_Message08");
                    case 9:
                        return MIRIZOResource.GetString("News_Message09");
                    case 10:
                        return MIRIZOResource.GetString("News_Message10");
                    case 11:
                        return MIRIZOResource.GetString("News_Message11");
                    case 12:
                        return MIRIZOResource.GetString("News_Message12");
                    default:
                        return "IF YOU'RE READING THIS I MADE A MISTAKE";
                }
            }

            /// <summary>
            /// Reuses the first free item, or adds a new one when every item is active. It then
            /// fills that item with a random headline placed just right of the current last item.
            /// </summary>
            public void AddNewsItem()
            {
                newsTickerItem newsTickerItem = null;
                foreach (newsTickerItem item in tickerItemList)
                {
                    if (item.IsActive)
                    {
                        continue;
                    }

                    newsTickerItem = item;
                    break;
                }

                if (newsTickerItem == null)
                {
                    newsTickerItem = new newsTickerItem();
                    tickerItemList.Add(newsTickerItem);
                }

                // NewItemSpawnX is read before Initialize runs. A reused item is still inactive at
                // that moment, so its old position can't pull the spawn point left.
                newsTickerItem.Initialize(newsTickerFont, getRandomNewsText(), NewItemSpawnX);
            }

            /// <summary>
            /// Moves every item, then adds at most one headline per call while the spawn point is
            /// left of the 1280-pixel screen width. At start the spawn point is 96, so the first
            /// headline appears on screen at once, and later calls append more until the queue
            /// reaches past the right edge.
            /// </summary>
            public void Update()
            {
                foreach (newsTickerItem item in tickerItemList)
                {
                    item.Update();
                }

                if (NewItemSpawnX < 1280)
                {
                    AddNewsItem();
                }
            }

            public void Draw(SpriteBatch spriteBatch)
            {
                // Inactive items return early in their own Draw, so the whole pool can be passed
                // through.
                foreach (newsTickerItem item in tickerItemList)
                {
                    item.Draw(spriteBatch, newsTickerFont);
                }
            }
        }

        /// <summary>
        /// Created in loadContent, so Update and Draw depend on content having loaded first.
        /// </summary>
        private NewsTicker newsTicker;
        #endregion

        #region Screenshot & static display
        /// <summary>
        /// Which of the three captured screenshots the TV shows. Each dialogue line sets it, and
        /// the outro sets it to None.
        /// </summary>
        private ScreenshotIndex displayScreenshot = ScreenshotIndex.One;

        /// <summary>
        /// Noise texture laid faintly over the TV footage.
        /// </summary>
        private Texture2D staticTexture;

        /// <summary>
        /// Left edge of a random window into staticTexture, re-rolled on every background update so
        /// the noise jitters. Ranges from 0 to 319.
        /// </summary>
        private int staticX;

        /// <summary>
        /// Top edge of that window, from 0 to 179.
        /// </summary>
        private int staticY;

        /// <summary>
        /// Maps displayScreenshot to one of the screenshot engine's three captures. Any other
        /// value, including None, gives null, and mainDraw shows a fixed fallback image for null.
        /// </summary>
        private MIRIZOScreenshotEngine.Screenshot ActiveScreenshot
        {
            get
            {
                switch (displayScreenshot)
                {
                    case ScreenshotIndex.One:
                        return MIRIZOScreenshotEngine.Screenshot1;
                    case ScreenshotIndex.Two:
                        return MIRIZOScreenshotEngine.Screenshot2;
                    case ScreenshotIndex.Three:
                        return MIRIZOScreenshotEngine.Screenshot3;
                    default:
                        return null;
                }
            }
        }

        #endregion

        #region Dialogue

        /// <summary>
        /// One scripted line: its text, the presenter mood to show while it plays, and the
        /// screenshot the TV switches to.
        /// </summary>
        private class IntermissionDialogue
        {
            public string DialogueLine = string.Empty;

            public DialogueFaceType DialogueFace = DialogueFaceType.NoFace;

            public PluckyState NewPluckyState;

            public ScreenshotIndex NewsScreenshot = ScreenshotIndex.One;

            public IntermissionDialogue(string dialogueLine, PluckyState pluckyState, ScreenshotIndex screenshot)
            {
                DialogueLine = dialogueLine;
                NewPluckyState = pluckyState;
                NewsScreenshot = screenshot;
                // The face is fixed at construction from the mood and from newsCasterIsPlucky as
                // it stands at that moment. Each mood maps to one Plucky face or one Wryn face,
                // and Idle falls to the default case.
                switch (NewPluckyState)
                {
                    case PluckyState.Ecstatic:
                        if (newsCasterIsPlucky)
                        {
                            DialogueFace = DialogueFaceType.PluckyVeryHappy;
                        }
                        else
                        {
                            DialogueFace = DialogueFaceType.WrynOverjoyed;
                        }
                        break;
                    case PluckyState.Happy:
                        if (newsCasterIsPlucky)
                        {
                            DialogueFace = DialogueFaceType.PluckyHappy;
                        }
                        else
                        {
                            DialogueFace = DialogueFaceType.WrynVeryHappy;
                        }
                        break;
                    case PluckyState.Intense:
                        if (newsCasterIsPlucky)
                        {
                            DialogueFace = DialogueFaceType.PluckyIntense;
                        }
                        else
                        {
                            DialogueFace = DialogueFaceType.WrynTimid;
                        }
                        break;
                    default:
                        if (newsCasterIsPlucky)
                        {
                            DialogueFace = DialogueFaceType.PluckyNeutral;
                        }
                        else
                        {
                            DialogueFace = DialogueFaceType.WrynHappy;
                        }
                        break;
                }
            }
        }

        #endregion

        #region Plucky Stories
        /// <summary>
        /// Presenter moods. mainUpdate maps each mood to a range of sprite columns, and the ranges
        /// differ between Plucky and Wryn.
        /// </summary>
        private enum PluckyState
        {
            Idle,
            Happy,
            Intense,
            Ecstatic
        }

        #endregion

        #region Variables
        /// <summary>
        /// A list of all the dialogue the intermission will play
        /// </summary>
        private List<IntermissionDialogue> intermissionDialogueList = new List<IntermissionDialogue>();

        /// <summary>
        /// How long between when dialogue finishes playing and we move onto the next level
        /// </summary>
        private float intermissionOutroTimer;

        /// <summary>
        /// How opened up is our footage?
        /// </summary>
        private float introPercent;

        /// <summary>
        /// A timer that starts the intro when needed
        /// </summary>
        private float introTimer;

        /// <summary>
        /// Which phase of the intro are we in?
        /// </summary>
        private int introPhase;

        /// <summary>
        /// Mood of the line now playing. playNextDialogueLine copies it from the queued entry.
        /// </summary>
        private PluckyState pluckyState;

        /// <summary>
        /// Sprite column for the presenter, shared by both casters. mainDraw multiplies it by 100
        /// for Plucky and by 114 for Wryn.
        /// </summary>
        private int pluckyFrameX;

        /// <summary>
        /// Blink timer for either caster. Negative values count up toward the next blink, and
        /// values from 0 upward mean the eyes are shut.
        /// </summary>
        private float pluckyBlinkTimer;

        /// <summary>
        /// Scroll offset of the background strip, wrapped into 0 to 800, which is the spacing of
        /// the three strip copies.
        /// </summary>
        private float bgNewsOffsetX;

        /// <summary>
        /// Milliseconds until the mouth flag next toggles.
        /// </summary>
        private float pluckyMouthTimer;

        /// <summary>
        /// Whether the mouth overlay is drawn. It also picks Plucky's Intense column.
        /// </summary>
        private bool isPluckysMouthOpen = true;

        /// <summary>
        /// Milliseconds until the next frame change. In Wryn's Ecstatic cycle its sign also records
        /// which column follows column 4.
        /// </summary>
        private float pluckyAnimTimer;
        #endregion

        #region Properties

        /// <summary>
        /// How far the gameplay footage has shrunk into the news screen, from 0 to 1
        /// </summary>
        public float IntroPercent
        {
            get
            {
                return introPercent;
            }

            set
            {
                // Clamped so the Lerp in IntroFootageRectange never overshoots the TV rectangle or
                // the full screen.
                introPercent = MathHelper.Clamp(value, 0f, 1f);
            }
        }

        /// <summary>
        /// Is the intro still playing
        /// </summary>
        public bool IntroPlaying
        {
            get
            {
                // Phases 0 to 2 are the intro. mainUpdate jumps to 99 to end it, so any value
                // above 2 lets dialogue run.
                if (introPhase <= 2)
                {
                    return true;
                }

                return false;
            }
        }
        #endregion

        #region Initilization methods

        /// <summary>
        /// Builds the ticker and loads it and the static texture before the base load runs.
        /// </summary>
        protected override void loadContent()
        {
            newsTicker = new NewsTicker();
            newsTicker.LoadContent();
            staticTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Effects/staticEffect");
            base.loadContent();
        }

        /// <summary>
        /// Do nothing since menus don't exist
        /// </summary>
        public override void ReloadMenus()
        {
        }

        /// <summary>
        /// Reset all internal values and load the dialogue for the level just cleared
        /// </summary>
        public override void Reset()
        {
            IntroPercent = 0f;
            introPhase = 0;
            introTimer = 0f;
            intermissionDialogueList.Clear();
            // Starting outro pause of 500 ms. It applies only when no line is ever queued, because
            // mainUpdate sets 750 after each queued line.
            intermissionOutroTimer = 500;
            // Negative, so the first blink waits 1200 ms.
            pluckyBlinkTimer = -1200f;
            pluckyFrameX = 0;
            pluckyAnimTimer = 800f;
            isPluckysMouthOpen = false;
            pluckyMouthTimer = 500f;
            displayScreenshot = ScreenshotIndex.One;
            // Must be set before initializeDialogue. That method may switch to Wryn, and the
            // dialogue constructors it calls read this value.
            newsCasterIsPlucky = true;

            initializeDialogue();

            base.Reset();
        }

        /// <summary>
        /// Fill the dialogue list with the lines for the level just cleared
        /// </summary>
        private void initializeDialogue()
        {
            // Only indices 0 to 6 have scripts. Any other value leaves the queue empty, so after
            // the intro mainUpdate goes straight to the outro, and its default branch opens the
            // credits.
            if (LEVEL_JUST_CLEARED < 0 || LEVEL_JUST_CLEARED > 6)
            {
                return;
            }

            // if playing as Plucky, Wryn reads the news instead
            if (Game1.Player is Player_Plucky)
            {
                newsCasterIsPlucky = false;
            }

            // Resource keys are numbered one higher than the zero-based index, so index 0 reads
            // Level1 keys. Lines are added in playback order. Most sets have six lines; the
            // Standard sets for indices 5 and 6 have seven and eight.
            switch (LEVEL_JUST_CLEARED)
            {
                case 0:
                    if (newsCasterIsPlucky)
                    {
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level1_Standard1"), PluckyState.Idle, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level1_Standard2"), PluckyState.Idle, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level1_Standard3"), PluckyState.Happy, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level1_Standard4"), PluckyState.Intense, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level1_Standard5"), PluckyState.Idle, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level1_Standard6"), PluckyState.Intense, ScreenshotIndex.Three));

                    }
                    else
                    {

                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level1_Plucky1"), PluckyState.Happy, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level1_Plucky2"), PluckyState.Idle, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level1_Plucky3"), PluckyState.Idle, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level1_Plucky4"), PluckyState.Intense, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level1_Plucky5"), PluckyState.Idle, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level1_Plucky6"), PluckyState.Happy, ScreenshotIndex.Three));
                    }

                    break;
                case 1:
                    if (newsCasterIsPlucky)
                    {
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level2_Standard1"), PluckyState.Idle, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level2_Standard2"), PluckyState.Intense, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level2_Standard3"), PluckyState.Idle, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level2_Standard4"), PluckyState.Intense, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level2_Standard5"), PluckyState.Idle, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level2_Standard6"), PluckyState.Intense, ScreenshotIndex.Three));
                    }
                    else
                    {

                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level2_Plucky1"), PluckyState.Idle, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level2_Plucky2"), PluckyState.Happy, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level2_Plucky3"), PluckyState.Idle, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level2_Plucky4"), PluckyState.Happy, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level2_Plucky5"), PluckyState.Intense, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level2_Plucky6"), PluckyState.Intense, ScreenshotIndex.Three));
                    }

                    break;
                case 2:
                    if (newsCasterIsPlucky)
                    {
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level3_Standard1"), PluckyState.Idle, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level3_Standard2"), PluckyState.Happy, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level3_Standard3"), PluckyState.Idle, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level3_Standard4"), PluckyState.Intense, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level3_Standard5"), PluckyState.Idle, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level3_Standard6"), PluckyState.Intense, ScreenshotIndex.Three));
                    }
                    else
                    {
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level3_Plucky1"), PluckyState.Idle, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level3_Plucky2"), PluckyState.Happy, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level3_Plucky3"), PluckyState.Idle, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level3_Plucky4"), PluckyState.Idle, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level3_Plucky5"), PluckyState.Intense, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level3_Plucky6"), PluckyState.Intense, ScreenshotIndex.Three));
                    }


                    break;
                case 3:
                    if (newsCasterIsPlucky)
                    {
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level4_Standard1"), PluckyState.Idle, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level4_Standard2"), PluckyState.Intense, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level4_Standard3"), PluckyState.Happy, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level4_Standard4"), PluckyState.Happy, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level4_Standard5"), PluckyState.Idle, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level4_Standard6"), PluckyState.Intense, ScreenshotIndex.Three));
                    }
                    else
                    {
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level4_Plucky1"), PluckyState.Happy, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level4_Plucky2"), PluckyState.Idle, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level4_Plucky3"), PluckyState.Idle, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level4_Plucky4"), PluckyState.Happy, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level4_Plucky5"), PluckyState.Idle, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level4_Plucky6"), PluckyState.Happy, ScreenshotIndex.Three));
                    }

                    break;
                case 4:
                    if (newsCasterIsPlucky)
                    {
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level5_Standard1"), PluckyState.Happy, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level5_Standard2"), PluckyState.Intense, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level5_Standard3"), PluckyState.Idle, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level5_Standard4"), PluckyState.Intense, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level5_Standard5"), PluckyState.Idle, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level5_Standard6"), PluckyState.Intense, ScreenshotIndex.Three));
                    }
                    else
                    {
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level5_Plucky1"), PluckyState.Idle, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level5_Plucky2"), PluckyState.Happy, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level5_Plucky3"), PluckyState.Intense, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level5_Plucky4"), PluckyState.Happy, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level5_Plucky5"), PluckyState.Idle, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level5_Plucky6"), PluckyState.Happy, ScreenshotIndex.Three));
                    }

                    break;
                case 5:
                    if (newsCasterIsPlucky)
                    {
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level6_Standard1"), PluckyState.Ecstatic, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level6_Standard2"), PluckyState.Happy, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level6_Standard3"), PluckyState.Ecstatic, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level6_Standard4"), PluckyState.Happy, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level6_Standard5"), PluckyState.Ecstatic, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level6_Standard6"), PluckyState.Idle, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level6_Standard7"), PluckyState.Intense, ScreenshotIndex.Three));
                    }
                    else
                    {
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level6_Plucky1"), PluckyState.Ecstatic, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level6_Plucky2"), PluckyState.Idle, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level6_Plucky3"), PluckyState.Happy, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level6_Plucky4"), PluckyState.Idle, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level6_Plucky5"), PluckyState.Intense, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level6_Plucky6"), PluckyState.Ecstatic, ScreenshotIndex.Three));
                    }


                    break;
                case 6:
                    //UNLOCKABLE
                    if (newsCasterIsPlucky)
                    {
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level7_Unlockable1"), PluckyState.Idle, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level7_Unlockable2"), PluckyState.Idle, ScreenshotIndex.One));
                        // These Standard lines for index 6 splice the player's FriendlyName
                        // between two resource strings.
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level7_Unlockable3_Part1") + Game1.Player.FriendlyName + MIRIZOResource.GetString("Intermission_Level7_Unlockable3_Part2"), PluckyState.Intense, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level7_Unlockable4_Part1") + Game1.Player.FriendlyName + MIRIZOResource.GetString("Intermission_Level7_Unlockable4_Part2"), PluckyState.Happy, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level7_Unlockable5_Part1") + Game1.Player.FriendlyName + MIRIZOResource.GetString("Intermission_Level7_Unlockable5_Part2"), PluckyState.Intense, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level7_Unlockable6"), PluckyState.Intense, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level7_Unlockable7"), PluckyState.Idle, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level7_Unlockable8"), PluckyState.Intense, ScreenshotIndex.Three));
                    }
                    else
                    {

                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level7_Plucky1"), PluckyState.Ecstatic, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level7_Plucky2"), PluckyState.Happy, ScreenshotIndex.One));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level7_Plucky3"), PluckyState.Happy, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level7_Plucky4"), PluckyState.Idle, ScreenshotIndex.Two));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level7_Plucky5"), PluckyState.Intense, ScreenshotIndex.Three));
                        intermissionDialogueList.Add(new IntermissionDialogue(MIRIZOResource.GetString("Intermission_Level7_Plucky6"), PluckyState.Intense, ScreenshotIndex.Three));
                    }


                    break;
            }
        }
        #endregion

        #region Skipping dialogue
        /// <summary>
        /// If the intro's done, skip the current dialogue line
        /// </summary>
        private void skipDialogue_Single()
        {
            // Input is ignored during the intro, so the shrinking footage always plays out.
            if (IntroPlaying)
            {
                return;
            }

            // Finishes the current line in the dialogue engine. mainUpdate queues the next line
            // once the engine reports inactive.
            MIRIZODialogueEngine.GetInstance().CompleteLine();
        }

        /// <summary>
        /// Skip all the dialogue
        /// </summary>
        private void skipDialogue_All()
        {
            if (IntroPlaying)
            {
                return;
            }

            // Nothing left to skip: no queued lines, no line showing, and the outro countdown is
            // already at 50 ms or less.
            if (intermissionDialogueList.Count <= 0 && !MIRIZODialogueEngine.GetInstance().IsActive && !IntroPlaying && intermissionOutroTimer <= 50f)
            {
                return;
            }

            // Empties both the engine and the queue. After this, playNextDialogueLine finds
            // nothing to play, and the 1 ms outro timer runs out on the first update that finds
            // the engine inactive, which starts the next mission almost at once.
            MIRIZODialogueEngine.GetInstance().Reset();
            intermissionDialogueList.Clear();
            playNextDialogueLine();
            intermissionOutroTimer = 1f;
        }

        /// <summary>
        /// Play the next dialogue line
        /// </summary>
        /// <returns>If it returns true, all lines have been cleared out</returns>
        private bool playNextDialogueLine()
        {
            // An empty queue returns true, and mainUpdate treats that as the start of the outro.
            if (intermissionDialogueList.Count <= 0)
            {
                return true;
            }

            // Zero makes the next update pick a frame for the new mood at once instead of waiting
            // out the old mood's timer.
            pluckyAnimTimer = 0f;
            // The line is handed to the engine with the caster's NoFace variant, and mainDraw
            // draws the presenter's face on the TV set.
            DialogueFaceType newTalkingFace = DialogueFaceType.NoFacePlucky;
            if (!newsCasterIsPlucky)
            {
                newTalkingFace = DialogueFaceType.NoFaceWryn;
            }

            MIRIZODialogueEngine.GetInstance().AddLine(intermissionDialogueList[0].DialogueLine, newTalkingFace);

            pluckyState = intermissionDialogueList[0].NewPluckyState;
            // The channel-change sound plays only when the screenshot actually changes. E.g. in
            // the index 0 Standard set it sounds between the second line (One) and the third
            // (Two).
            if (displayScreenshot != intermissionDialogueList[0].NewsScreenshot)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("News report change channel");
            }

            displayScreenshot = intermissionDialogueList[0].NewsScreenshot;
            // Removing the head makes the list a queue. Its count tells mainUpdate and
            // skipDialogue_All whether lines remain.
            intermissionDialogueList.RemoveAt(0);

            return false;
        }
        #endregion

        #region Update methods
        /// <summary>
        /// Pressing OK skips the current dialogue line
        /// </summary>
        protected override void pressedOK()
        {
            // OK skips only the current line; the base handler still runs.
            skipDialogue_Single();
            base.pressedOK();
        }

        /// <summary>
        /// Pressing cancel skips all the dialogue
        /// </summary>
        protected override void pressedCancel()
        {
            // Cancel skips the whole script and jumps to the end of the outro.
            skipDialogue_All();
            base.pressedCancel();
        }

        /// <summary>
        /// As this method is only for the static, update the coordinates of it
        /// </summary>
        /// <param name="gameTime">gametime elapse time</param>
        protected override void backgroundUpdate(GameTime gameTime)
        {
            // Upper bounds are exclusive. The window is 144 by 81, a quarter of the footage
            // rectangle, so its right edge reaches at most 463 and its bottom at most 260 in the
            // texture.
            staticX = MIRIZOGameStateEngine.MenuRandom.Next(0, 320);
            staticY = MIRIZOGameStateEngine.MenuRandom.Next(0, 180);

            base.backgroundUpdate(gameTime);
        }

        /// <summary>
        /// True while the blink timer is at or above zero. mainUpdate turns it negative again after
        /// 80 ms for Plucky or 64 ms for Wryn.
        /// </summary>
        private bool isPluckyBlinking
        {
            get
            {
                if (pluckyBlinkTimer >= 0f)
                {
                    return true;
                }

                return false;

            }
        }

        /// <summary>
        /// Each update scrolls the background and ticker. It then either advances the intro and
        /// returns early, or runs the dialogue queue, the outro countdown and the presenter
        /// animation before the base update.
        /// </summary>
        protected override void mainUpdate(GameTime gameTime)
        {
            // Subtracting 800 moves the strip back by exactly one copy spacing, so the wrap causes
            // no visible jump.
            bgNewsOffsetX += 1.25f;
            if (bgNewsOffsetX > 800f)
            {
                bgNewsOffsetX -= 800f;
            }

            // The ticker runs during the intro too, so it is already filled when the footage has
            // shrunk.
            newsTicker.Update();
            if (IntroPlaying)
            {
                // Phase 0 holds the full-screen gameplay frame for 300 ms.
                if (introPhase == 0)
                {
                    IntroPercent = 0f;
                    introTimer += gameTime.ElapsedGameTime.Milliseconds;
                    if (introTimer >= 300f)
                    {
                        introPhase++;
                        introTimer = 0f;
                    }
                }
                else if (introPhase == 1)
                {
                    // Grows by 0.02 per update, not per millisecond, so the shrink takes about 50
                    // updates. The setter clamps the value at 1.
                    IntroPercent += 0.02f;
                    if (IntroPercent >= 1f)
                    {
                        // At full shrink the report sting plays and looping sound cues stop, then
                        // the timer restarts for phase 2.
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("News report Start");
                        MIRIZOAudioEngine.StopLoopingCues();
                        introPhase++;
                        introTimer = 0f;
                    }
                }
                else
                {
                    // Phase 2 waits 600 ms, then plays the channel sound and jumps to phase 99,
                    // which ends IntroPlaying.
                    introTimer += gameTime.ElapsedGameTime.Milliseconds;
                    if (introTimer >= 600f)
                    {
                        MIRIZOAudioEngine.PlaySoundWithoutEffects("News report change channel");
                        introPhase = 99;
                        introTimer = 0f;
                    }
                }

                // Returning here skips dialogue, presenter animation and base.mainUpdate for the
                // whole intro.
                return;
            }
            else
            {
                // The engine updates first so the IsActive check below sees whether the current
                // line has just finished.
                MIRIZODialogueEngine.GetInstance().Update(gameTime);

                // if dialogue is over
                if (!MIRIZODialogueEngine.GetInstance().IsActive)
                {
                    // try to play the next dialogue line
                    // if it returns true, all dialogue lines are finished
                    bool finishedOutro = playNextDialogueLine();

                    // dialogue lines are finished
                    if (finishedOutro)
                    {
                        // Once no lines remain, the presenter freezes on column 0 with the mouth
                        // shut. The 9999 ms timers are rewritten on every outro update, so they
                        // never run out, and None switches the TV to its fallback image.
                        pluckyFrameX = 0;
                        pluckyAnimTimer = 9999f;
                        isPluckysMouthOpen = false;
                        pluckyMouthTimer = 9999f;
                        displayScreenshot = ScreenshotIndex.None;
                        // Counts down from 750 ms after the last line, from 500 if no line was
                        // ever queued, or from 1 after a skip-all.
                        intermissionOutroTimer -= gameTime.ElapsedGameTime.Milliseconds;
                        if (intermissionOutroTimer <= 0f)
                        {
                            // The level-intro transition gets the next level's index. E.g. after
                            // clearing index 2 it receives 3, and Level_4_launch_1 begins.
                            MIRIZOTransition levelIntroTransition = Transition_LevelIntro.GetInstance(LEVEL_JUST_CLEARED + 1);
                            switch (LEVEL_JUST_CLEARED)
                            {
                                case 0:
                                    GameState_Playing.GetInstance().BeginMission<Level_2_highway_1>(levelIntroTransition);
                                    break;
                                case 1:
                                    GameState_Playing.GetInstance().BeginMission<Level_3_airship_1>(levelIntroTransition);
                                    break;
                                case 2:
                                    GameState_Playing.GetInstance().BeginMission<Level_4_launch_1>(levelIntroTransition);
                                    break;
                                case 3:
                                    GameState_Playing.GetInstance().BeginMission<Level_5_space_1>(levelIntroTransition);
                                    break;
                                case 4:
                                    GameState_Playing.GetInstance().BeginMission<Level_6_arena_1>(levelIntroTransition);
                                    break;
                                case 5:
                                    GameState_Playing.GetInstance().BeginMission<Level_7_final_1>(levelIntroTransition);
                                    break;
                                // Index 6, and any value not listed, goes to the credits through a
                                // fade transition.
                                default:
                                    MIRIZOGameStateEngine.ChangeGameState(GameState_Credits.GetInstance(), Transition_Fade.GetInstance(null, 8));
                                    break;
                            }

                            // Set back to -1, so a later Reset with no new index builds no lines.
                            LEVEL_JUST_CLEARED = -1;
                        }
                    }
                    else
                    {
                        intermissionOutroTimer = 750f;
                    }
                }

                if (newsCasterIsPlucky)
                {
                    pluckyBlinkTimer += gameTime.ElapsedGameTime.Milliseconds;
                    // Eyes stay shut for 80 ms, then the timer drops to between -400 and -1599
                    // until the next blink.
                    if (pluckyBlinkTimer >= 80f)
                    {
                        pluckyBlinkTimer = -MIRIZOGameStateEngine.MenuRandom.Next(400, 1600);
                    }

                    pluckyMouthTimer -= gameTime.ElapsedGameTime.Milliseconds;
                    // The mouth toggles. After opening it stays open 100 to 399 ms; after closing
                    // it stays shut 80 to 149 ms.
                    if (pluckyMouthTimer <= 0f)
                    {
                        isPluckysMouthOpen = !isPluckysMouthOpen;
                        pluckyMouthTimer = MIRIZOGameStateEngine.MenuRandom.Next(100, 400);
                        if (!isPluckysMouthOpen)
                        {
                            pluckyMouthTimer = MIRIZOGameStateEngine.MenuRandom.Next(80, 150);
                        }
                    }

                    // Each mood owns a column range. The clamp at the end of each case snaps a
                    // column left over from another mood into the current range.
                    switch (pluckyState)
                    {
                        case PluckyState.Happy:
                            pluckyAnimTimer -= gameTime.ElapsedGameTime.Milliseconds;
                            if (pluckyAnimTimer <= 0f)
                            {
                                // Happy alternates columns 6 and 7 every 800 to 2399 ms. Time on
                                // column 7 is halved, so a roll of 1200 gives 600 ms.
                                pluckyAnimTimer = MIRIZOGameStateEngine.MenuRandom.Next(800, 2400);
                                if (pluckyFrameX == 6)
                                {
                                    pluckyFrameX = 7;
                                    pluckyAnimTimer /= 2f;
                                }
                                else
                                {
                                    pluckyFrameX = 6;
                                }
                            }

                            pluckyFrameX = (int)MathHelper.Clamp(pluckyFrameX, 6f, 7f);
                            break;
                        case PluckyState.Intense:
                            // Intense follows the mouth flag: column 4 while open, 5 while shut.
                            if (isPluckysMouthOpen)
                            {
                                pluckyFrameX = 4;
                            }
                            else
                            {
                                pluckyFrameX = 5;
                            }

                            pluckyFrameX = (int)MathHelper.Clamp(pluckyFrameX, 4f, 5f);
                            break;
                        case PluckyState.Ecstatic:
                            // Ecstatic flips between columns 8 and 9 every 150 to 499 ms.
                            pluckyAnimTimer -= gameTime.ElapsedGameTime.Milliseconds;
                            if (pluckyAnimTimer <= 0f)
                            {
                                if (pluckyFrameX == 8)
                                {
                                    pluckyFrameX = 9;
                                }
                                else
                                {
                                    pluckyFrameX = 8;
                                }

                                pluckyAnimTimer = MIRIZOGameStateEngine.MenuRandom.Next(150, 500);
                            }

                            pluckyFrameX = (int)MathHelper.Clamp(pluckyFrameX, 8f, 9f);
                            break;
                        default:
                            // Idle alternates columns 1 and 2 every 250 to 599 ms. A 2-in-10 roll
                            // shows column 0 instead; otherwise a 1-in-10 roll shows column 3.
                            // Either one is held 400 ms longer, so column 3 comes up about 8% of
                            // the time.
                            pluckyAnimTimer -= gameTime.ElapsedGameTime.Milliseconds;
                            if (pluckyAnimTimer <= 0f)
                            {
                                if (pluckyFrameX == 1)
                                {
                                    pluckyFrameX = 2;
                                }
                                else
                                {
                                    pluckyFrameX = 1;
                                }

                                pluckyAnimTimer = MIRIZOGameStateEngine.MenuRandom.Next(250, 600);
                                if (MIRIZOGameStateEngine.MenuRandom.Next(0, 10) < 2)
                                {
                                    pluckyFrameX = 0;
                                    pluckyAnimTimer += 400f;
                                }
                                else if (MIRIZOGameStateEngine.MenuRandom.Next(0, 10) < 1)
                                {
                                    pluckyFrameX = 3;
                                    pluckyAnimTimer += 400f;
                                }
                            }

                            pluckyFrameX = (int)MathHelper.Clamp(pluckyFrameX, 0f, 3f);
                            break;
                    }
                }
                else
                {
                    // Wryn's eyes stay shut for 64 ms, with 750 to 1999 ms between blinks.
                    pluckyBlinkTimer += gameTime.ElapsedGameTime.Milliseconds;
                    if (pluckyBlinkTimer >= 64f)
                    {
                        pluckyBlinkTimer = -MIRIZOGameStateEngine.MenuRandom.Next(750, 2000);
                    }

                    // Wryn's mouth stays open 80 to 399 ms and shut 64 to 124 ms.
                    pluckyMouthTimer -= gameTime.ElapsedGameTime.Milliseconds;
                    if (pluckyMouthTimer <= 0f)
                    {
                        isPluckysMouthOpen = !isPluckysMouthOpen;
                        pluckyMouthTimer = MIRIZOGameStateEngine.MenuRandom.Next(80, 400);
                        if (!isPluckysMouthOpen)
                        {
                            pluckyMouthTimer = MIRIZOGameStateEngine.MenuRandom.Next(64, 125);
                        }
                    }
                    switch (pluckyState)
                    {
                        case PluckyState.Happy:
                            // Happy alternates columns 2 and 3 every 250 to 999 ms.
                            pluckyAnimTimer -= gameTime.ElapsedGameTime.Milliseconds;
                            if (pluckyAnimTimer <= 0f)
                            {
                                pluckyAnimTimer = MIRIZOGameStateEngine.MenuRandom.Next(250, 1000);
                                if (pluckyFrameX == 2)
                                {
                                    pluckyFrameX = 3;
                                }
                                else
                                {
                                    pluckyFrameX = 2;
                                }
                            }

                            pluckyFrameX = (int)MathHelper.Clamp(pluckyFrameX, 2f, 3f);
                            break;
                        case PluckyState.Intense:
                            // Intense holds column 7 with no timer, and no clamp is needed.
                            pluckyFrameX = 7;
                            break;
                        case PluckyState.Ecstatic:
                            // Wryn's Ecstatic loop runs 4, 6, 4, 5, 4, 6 and so on, at 100 ms per
                            // frame. Column 4 is the hub: a positive timer counts down and moves
                            // on to 6, and a negative one counts up and moves on to 5. Leaving 6
                            // sets the timer to -100 before returning to 4, while leaving 5 keeps
                            // it at +100, so the two paths alternate. Entering from another mood,
                            // the zeroed timer sends any column other than 4 straight to 4.
                            const float ecstaticFrameTime = 100;
                            if (pluckyFrameX == 4)
                            {
                                if (pluckyAnimTimer > 0f)
                                {
                                    pluckyAnimTimer -= gameTime.ElapsedGameTime.Milliseconds;
                                    if (pluckyAnimTimer <= 0f)
                                    {
                                        pluckyFrameX = 6;
                                        pluckyAnimTimer = ecstaticFrameTime;
                                    }
                                }
                                else
                                {
                                    pluckyAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
                                    if (pluckyAnimTimer >= 0f)
                                    {
                                        pluckyFrameX = 5;
                                        pluckyAnimTimer = ecstaticFrameTime;
                                    }
                                }
                            }
                            else
                            {
                                pluckyAnimTimer -= gameTime.ElapsedGameTime.Milliseconds;
                                if (pluckyAnimTimer <= 0f)
                                {
                                    pluckyAnimTimer = ecstaticFrameTime;
                                    if (pluckyFrameX == 6)
                                    {
                                        pluckyAnimTimer *= -1f;
                                    }

                                    pluckyFrameX = 4;
                                }
                            }

                            // Keeps the column within 4 to 6 when arriving from another mood.
                            pluckyFrameX = (int)MathHelper.Clamp(pluckyFrameX, 4f, 6f);
                            break;
                        default:
                            pluckyAnimTimer -= gameTime.ElapsedGameTime.Milliseconds;
                            if (pluckyAnimTimer <= 0f)
                            {
                                // Idle shows column 0 for 300 to 749 ms, with a 15% chance of
                                // column 1 held 500 ms longer.
                                pluckyAnimTimer = MIRIZOGameStateEngine.MenuRandom.Next(300, 750);
                                pluckyFrameX = 0;
                                if (MIRIZOGameStateEngine.MenuRandom.Next(0, 100) < 15)
                                {
                                    pluckyFrameX = 1;
                                    pluckyAnimTimer += 500f;
                                }
                            }

                            pluckyFrameX = (int)MathHelper.Clamp(pluckyFrameX, 0f, 1f);
                            break;
                    }
                }
            }

            // Reached only after the intro, since the intro branch returns before this.
            base.mainUpdate(gameTime);
        }
        #endregion

        #region Draw Methods
        /// <summary>
        /// Centre of the TV screen. The layout uses a 320 by 180 art grid scaled by 4 to 1280 by
        /// 720, so (216, 59) becomes (864, 236).
        /// </summary>
        private Vector2 footagePosition => new Vector2(216f, 59f) * 4f;

        /// <summary>
        /// TV screen area centred on footagePosition: 576 by 324, which is 144 by 81 art pixels
        /// times 4, spanning x 576 to 1152 and y 72 to 396.
        /// </summary>
        private Rectangle footageRectange
        {
            get
            {
                Vector2 intermissionVideoPosition = footagePosition;
                return new Rectangle((int)(intermissionVideoPosition.X - 288f), (int)(footagePosition.Y - 164f), 576, 324);
            }
        }

        /// <summary>
        /// Interpolates each field from the full 1280 by 720 screen at IntroPercent 0 to the TV
        /// rectangle at 1. At 0.5 it is (288, 36, 928, 522).
        /// </summary>
        private Rectangle IntroFootageRectange => new Rectangle((int)MathHelper.Lerp(0f, footageRectange.X, IntroPercent), (int)MathHelper.Lerp(0f, footageRectange.Y, IntroPercent), (int)MathHelper.Lerp(1280f, footageRectange.Width, IntroPercent), (int)MathHelper.Lerp(720f, footageRectange.Height, IntroPercent));

        /// <summary>
        /// Caster centres and the offsets of their blink and mouth overlays, in art pixels scaled
        /// by 4. Wryn's mouth overlay shares the body centre.
        /// </summary>
        private Vector2 pluckyPosition => new Vector2(91f, 74f) * 4f;

        private Vector2 pluckyBlinkPosition => pluckyPosition + new Vector2(0f, -8f) * 4f;

        private Vector2 pluckyMouthPosition => pluckyPosition + new Vector2(0f, 12f) * 4f;

        private Vector2 wrynPosition => new Vector2(86f, 87f) * 4f;

        private Vector2 wrynBlinkPosition => wrynPosition + new Vector2(0f, -17f) * 4f;

        private Vector2 wrynMouthPosition => wrynPosition + new Vector2(0f, 0f) * 4f;

        /// <summary>
        /// Draw the main content in the gamestate
        /// </summary>
        /// <param name="spriteBatch">Our spritebatch</param>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // Point sampling keeps the scaled pixel art sharp, NonPremultiplied lets each Color's
            // alpha fade the sprite, and Deferred sorting draws in call order, so the order below
            // is the layering.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            // Background panel: a 322 by 182 source stretched over the whole screen.
            spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Rectangle(0, 0, 1280, 720), new Rectangle(0, 790, 322, 182), Color.White);
            // Three faint copies of the strip, 800 pixels apart, offset by bgNewsOffsetX so they
            // scroll right together.
            spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(-800f + bgNewsOffsetX, 256f), new Rectangle(322, 790, 180, 68), new Color(255, 255, 255, 80), 0f, new Vector2(90f, 34f), 4, SpriteEffects.None, 0f);
            spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(bgNewsOffsetX, 256f), new Rectangle(322, 790, 180, 68), new Color(255, 255, 255, 80), 0f, new Vector2(90f, 34f), 4, SpriteEffects.None, 0f);
            spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(800f + bgNewsOffsetX, 256f), new Rectangle(322, 790, 180, 68), new Color(255, 255, 255, 80), 0f, new Vector2(90f, 34f), 4, SpriteEffects.None, 0f);
            // TV frame, centred on the same point as the footage rectangle.
            spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, footagePosition, new Rectangle(664, 304, 152, 90), Color.White, 0f, new Vector2(76f, 45f), 4, SpriteEffects.None, 0f);
            // The screenshot is drawn at 192 alpha. With no screenshot, as in the outro, a fixed
            // image from the sheet fills the frame instead.
            if (ActiveScreenshot != null)
            {
                ActiveScreenshot.DrawScreenshot(spriteBatch, footageRectange, new Color(255, 255, 255, 192));
            }
            else
            {
                spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, footagePosition, new Rectangle(322, 858, 152, 90), Color.White, 0f, new Vector2(76f, 45f), 4, SpriteEffects.None, 0f);
            }
            // The static window is a quarter of the destination size, so each noise texel covers 4
            // by 4 screen pixels, drawn at alpha 32.
            spriteBatch.Draw(staticTexture, footageRectange, new Rectangle(staticX, staticY, footageRectange.Width / 4, footageRectange.Height / 4), new Color(255, 255, 255, 32));
            if (newsCasterIsPlucky)
            {
                // Body first, then the blink and mouth overlays taken from the same column on
                // lower rows of the sheet, so the overlays follow the body frame.
                spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, pluckyPosition, new Rectangle(pluckyFrameX * 100, 400, 100, 112), Color.White, 0f, new Vector2(50f, 56f), 4, SpriteEffects.None, 0f);
                if (isPluckyBlinking)
                {
                    spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, pluckyBlinkPosition, new Rectangle(pluckyFrameX * 100, 512, 100, 40), Color.White, 0f, new Vector2(50f, 20f), 4, SpriteEffects.None, 0f);
                }
                if (isPluckysMouthOpen)
                {
                    spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, pluckyMouthPosition, new Rectangle(pluckyFrameX * 100, 552, 100, 36), Color.White, 0f, new Vector2(50f, 18f), 4, SpriteEffects.None, 0f);
                }
            }
            else
            {
                // Wryn uses 114-pixel columns on his own rows, with the same body, blink and mouth
                // layering.
                spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, wrynPosition, new Rectangle(pluckyFrameX * 114, 588, 114, 150), Color.White, 0f, new Vector2(57f, 75f), 4, SpriteEffects.None, 0f);
                if (isPluckyBlinking)
                {
                    spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, wrynBlinkPosition, new Rectangle(pluckyFrameX * 114, 768, 114, 22), Color.White, 0f, new Vector2(57f, 11f), 4, SpriteEffects.None, 0f);
                }
                if (isPluckysMouthOpen)
                {
                    spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, wrynMouthPosition, new Rectangle(pluckyFrameX * 114, 738, 114, 30), Color.White, 0f, new Vector2(57f, 15f), 4, SpriteEffects.None, 0f);
                }
            }
            // A 4-pixel-wide slice scaled 320 by 4 makes a 1280-wide bar centred on x=640,
            // spanning y 500 to 724 behind the ticker text at 600.
            spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(160f, 153f) * 4f, new Rectangle(960, 304, 4, 56), Color.White, 0f, new Vector2(2f, 28f), new Vector2(320f, 4f), SpriteEffects.None, 0f);
            spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(74f, 153f) * 4f, new Rectangle(816, 304, 150, 56), Color.White, 0f, new Vector2(75f, 28f), 4, SpriteEffects.None, 0f);
            // Ticker and dialogue sit above the bar and the presenter.
            newsTicker.Draw(spriteBatch);
            MIRIZODialogueEngine.GetInstance().Draw(spriteBatch);
            // During the intro the live gameplay frame is drawn last, covering everything, and
            // shrinks into the TV as IntroPercent rises.
            if (IntroPlaying)
            {
                spriteBatch.Draw(GameState_Playing.GetInstance().RenderTarget_Gameplay, IntroFootageRectange, null, Color.White);
            }

            spriteBatch.End();
            base.mainDraw(spriteBatch);
        }
        #endregion
    }
}
