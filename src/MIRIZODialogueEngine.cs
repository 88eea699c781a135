/*
 * Queues dialogue lines, wraps each into at most three rows and reveals it one character at a time
 * in a speech bubble with a blinking portrait and a voice sound, or shows looping tutorial
 * animations in the same bubble. AddLine wraps text via processDialogue; Update counts
 * dialogueTimer down, moves characters from the head line into currentLine and dequeues it after a
 * hold; Draw renders the result. SelectDeathMessage fills the static dialogueBank from player,
 * mode, level, difficulty and death count, then queues one random entry. ShowTutorial raises
 * tutorialAlpha, which keeps the engine active and diverts Update to the tutorial path until the
 * fade ends.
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

namespace Bleed_II
{
    /// <summary>
    /// One object holds both the dialogue queue and the tutorial animation state. Both modes share
    /// the bubble, the portrait fields currentFaceX/currentFaceY and the IsActive check, so a
    /// tutorial and a dialogue line are never drawn together.
    /// </summary>
    public class MIRIZODialogueEngine
    {
        /// <summary>
        /// Created on the first GetInstance call. The private constructor loads content at that
        /// moment, so the first call must come after Game1.Instance.Content is able to load assets.
        /// </summary>
        private static MIRIZODialogueEngine instance;

        /// <summary>
        /// Used both to measure words during wrapping and to draw the text, so wrapping and display
        /// use the same glyph widths.
        /// </summary>
        private SpriteFont dialogueFont;
        /// <summary>
        /// A single sprite sheet: portraits, bubble, tutorial figure, arms, bullets and katana
        /// swipes are all cut from it with source rectangles.
        /// </summary>
        private Texture2D dialogueTexture;

        public SpriteFont DialogueFont
        {
            get { return dialogueFont; }
        }

        /// <summary>
        /// Index 0 is the line being revealed. Its DialogueString shrinks as characters move into
        /// currentLine, so an empty remainder means the line is fully shown and only waiting out
        /// its hold time.
        /// </summary>
        private List<DialogueLine> lines = new List<DialogueLine>();

        public DialogueLine CurrentLine
        {
            get
            {
                // A placeholder with face -99 is returned instead of null when nothing is showing,
                // so callers can read CurrentLine without checking the queue first.
                if (!this.IsActive || this.lines == null || this.lines.Count <= 0) { return new DialogueLine(string.Empty, -99); }
                return this.lines[0];
            }
        }

        /// <summary>
        /// Text revealed so far for the head line; Draw prints it. The int named currentLine inside
        /// processDialogue is a separate local row index and does not touch this field.
        /// </summary>
        private string currentLine = string.Empty;

        /// <summary>
        /// Milliseconds until the next reveal step or dequeue. It is set to 40 per character, 2000
        /// after a line finishes normally and 4000 after CompleteLine reveals it at once; reaching
        /// zero with tutorialAlpha at zero makes the engine inactive.
        /// </summary>
        private int dialogueTimer;

        /// <summary>
        /// Column and row of the portrait cell. They come from FaceNum as column = FaceNum % 12 and
        /// row = FaceNum / 12; for example FaceNum 15 gives column 3, row 1. A negative column
        /// hides the portrait in Draw.
        /// </summary>
        private int currentFaceX, currentFaceY;

        /// <summary>
        /// Only one character moves per Update call, so this 40 ms step is a minimum; at about 16
        /// ms per frame it takes three frames, and a frame longer than 40 ms still reveals just one
        /// character.
        /// </summary>
        private const int MESSAGE_SCROLL_SPEED = 40;
        private const int MESSAGE_DONE_WAIT_NORMAL = 2000; // Amount of miliseconds to wait after a dialogue message has been finished (Normal Speed).
        private const int MESSAGE_DONE_WAIT_SKIPPED = 4000; // Amount of miliseconds to wait after a dialogue message has been finished (Skipped).

        public bool IsActive
        {
            get
            {
                // Active while a timer is pending or a tutorial is still visible. Because AddLine
                // only starts the timer when inactive, a line added while another is showing waits
                // in the queue instead of restarting the reveal.
                if (this.dialogueTimer <= 0 && this.tutorialAlpha == 0) { return false; }
                return true;
            }
        }

        public bool IsCurrentLineFinished
        {
            get
            {
                // An empty queue returns false, not true, so Update's dequeue branch and
                // CompleteLine's finished branch only run when a head line exists.
                if (this.lines.Count > 0)
                {
                    if (this.lines[0].DialogueString == null || this.lines[0].DialogueString == string.Empty) { return true; }
                }
                return false;
            }
        }

        #region MIRIZODialogueEngine
        /// <summary>
        /// Private so the only way to obtain the engine is GetInstance; loading content here ties
        /// asset loading to first use.
        /// </summary>
        private MIRIZODialogueEngine() { this.customLoadContent(); }

        public static MIRIZODialogueEngine GetInstance()
        {
            // Lazy creation: the first caller triggers content loading, later callers get the same
            // object and its current queue.
            if (instance == null) { instance = new MIRIZODialogueEngine(); }
            return instance;
        }
        #endregion

        private void customLoadContent()
        {
            this.dialogueFont = Game1.Instance.Content.Load<SpriteFont>("Fonts/font_dialogue");
            // 38 px between rows; processDialogue inserts "\n" between up to three rows, so this
            // spacing decides how tall the wrapped text is inside the 180 px tall bubble.
            this.dialogueFont.LineSpacing = 38;

            this.dialogueTexture = Game1.Instance.Content.Load<Texture2D>("dialogue");
        }

        #region Reset Methods
        /// <summary>
        /// Returns the engine to idle: with dialogueTimer and tutorialAlpha both zero, IsActive
        /// becomes false and Update and Draw do nothing until a new line or tutorial arrives.
        /// </summary>
        public void Reset()
        {
            this.lines.Clear();
            this.currentLine = string.Empty;

            this.dialogueTimer = 0;
            this.currentFaceX = this.currentFaceY = 0;

            // 350 is the same idle value Update uses while a line is finished, so the first blink
            // after a reset comes after 350 ms of talking.
            this.animationTimer = 350;
            this.faceYOffset = 0;

            // dialogueBank is static, so this also empties the death-message pool shared with
            // every other use of the class.
            MIRIZODialogueEngine.dialogueBank.Clear();
            this.resetTutorials();
        }
        #endregion

        #region Dialogue Methods
        /// <summary>
        /// The enum value is cast straight to the face number, so its numeric value is both the
        /// portrait cell index and the input to the voice-sound choice in Update.
        /// </summary>
        public void AddLine(string dialogue, DialogueFaceType faceType) { this.addLine(dialogue, (int)faceType); }

        private void addLine(string dialogue, int faceNumber)
        {
            // Text is wrapped before queuing, so the stored DialogueString already contains the
            // row breaks and Update reveals them like any other character. A null dialogue adds
            // nothing but still falls through to the start check below.
            if (dialogue != null) { this.lines.Add(new DialogueLine(this.processDialogue(dialogue), faceNumber)); }

            // Only an idle engine starts the reveal; the face is taken from the queue head, which
            // is the line that will be shown first.
            if (!this.IsActive && this.lines.Count > 0)
            {
                this.dialogueTimer = MESSAGE_SCROLL_SPEED;
                this.currentFaceX = this.lines[0].FaceNum % 12;
                this.currentFaceY = this.lines[0].FaceNum / 12;
            }
        }

        /// <summary>
        /// Greedy word wrap into at most three rows, each measured with its trailing space and kept
        /// at 720 px or less. Words left after the third row are dropped. A word that alone exceeds
        /// 720 px never fits, so each row just gets "\n" and the result is three line breaks with
        /// no words.
        /// </summary>
        private string processDialogue(string dialogue)
        {
            // Three fixed slots; the bubble shows no more than three rows of dialogue.
            string[] msgLines = { string.Empty, string.Empty, string.Empty };

            // Splitting on a single space means two spaces in a row produce an empty word, which
            // adds an extra space to the row.
            List<string> wordBank = new List<string>(dialogue.Split(' '));

            int currentLine = 0;
            while (wordBank.Count > 0 && currentLine <= 2)
            {
                // The trailing space is included in the measurement, so a row is accepted only if
                // it still fits with the space after its last word.
                string testString = msgLines[currentLine] + wordBank[0] + " ";

                Vector2 stringDimensions = this.dialogueFont.MeasureString(testString);

                // Example: if row 0 measures 700 px and the next word with its space adds 40 px,
                // the test gives 740 px, so the word moves to row 1 and row 0 ends with "\n".
                if (stringDimensions.X <= 720)
                {
                    msgLines[currentLine] += wordBank[0] + " ";
                    wordBank.RemoveAt(0);
                }
                else
                {
                    // The break is stored in the text itself so DrawString starts a new row there,
                    // spaced by the 38 px LineSpacing set at load.
                    msgLines[currentLine] += "\n";
                    currentLine++;

                    // After the third row overflows, the remaining words are discarded rather than
                    // queued as a new line.
                    if (currentLine > 2) { break; }
                }
            }

            // The last row has no trailing "\n" unless it overflowed, so a one-row message is just
            // the words and their spaces.
            return (msgLines[0] + msgLines[1] + msgLines[2]);
        }

        /// <summary>
        /// Skip input. If the head line is still revealing, all of it appears at once and a 4000 ms
        /// hold starts. If it is already fully shown and at least 150 ms of its hold remains, the
        /// hold is cut to 40 ms so Update dequeues it almost at once; with less than 150 ms left
        /// the timer is left alone.
        /// </summary>
        public void CompleteLine()
        {
            // Nothing is showing, so there is nothing to complete; also keeps lines[0] below from
            // being read on an empty queue.
            if (!this.IsActive || this.lines.Count <= 0) { return; }

            if (this.IsCurrentLineFinished)
            {
                if (this.dialogueTimer >= 150)
                {
                    if (this.lines.Count() <= 0) { this.dialogueTimer = 0; }
                    else { this.dialogueTimer = MESSAGE_SCROLL_SPEED; }
                }

                return;
            }

            // C# keeps the sign in % and truncates / toward zero, so FaceNum -1 gives column -1
            // and row 0 here; the negative column still hides the portrait in Draw.
            this.currentFaceX = this.lines[0].FaceNum % 12;
            this.currentFaceY = this.lines[0].FaceNum / 12;

            // Characters move one by one, as in Update, but no voice sound is played, so a skipped
            // line is silent.
            while (!this.IsCurrentLineFinished)
            {
                this.currentLine += this.lines[0].DialogueString[0];
                this.lines[0].DialogueString = this.lines[0].DialogueString.Remove(0, 1);

                // The skipped line gets the 4000 ms hold instead of 2000, giving the reader more
                // time since the text appeared all at once.
                if (this.IsCurrentLineFinished) { this.dialogueTimer = MESSAGE_DONE_WAIT_SKIPPED; }
            }
        }
        #endregion

        #region Update & Draw Methods
        /// <summary>
        /// Per frame: the tutorial path takes over when a tutorial is shown, otherwise the portrait
        /// animation is stepped and then the reveal timer advances by one step at most.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (!this.IsActive) { return; }

            // Tutorials take priority; updateTutorial also clears the dialogue queue every frame,
            // so dialogue added while a tutorial is visible is discarded.
            if (this.tutorialType != TutorialType.None)
            {
                this.updateTutorial(gameTime);
                return;
            }

            if (this.IsCurrentLineFinished)
            {
                // While the finished line waits out its hold, the portrait stays on its base row
                // and the flip timer is kept at 350 ms.
                this.faceYOffset = 0;
                this.animationTimer = 350;
            }
            else
            {
                // The timer counts down while text is still revealing; below zero the alternate
                // portrait row is shown.
                this.animationTimer -= gameTime.ElapsedGameTime.Milliseconds;

                // Below -96 the timer restarts at a random 48 to 319 ms (the upper bound of Next
                // is exclusive), so the alternate frame lasts about 96 ms between random pauses.
                if (this.animationTimer < -96) { this.animationTimer = MIRIZOGameStateEngine.MenuRandom.Next(48, 320); }

                this.faceYOffset = 0;
                if (this.animationTimer < 0) { this.faceYOffset = 1; }
            }

            // The whole elapsed time is subtracted but at most one step follows, so long frames
            // slow the reveal rather than revealing several characters.
            this.dialogueTimer -= gameTime.ElapsedGameTime.Milliseconds;
            if (this.dialogueTimer <= 0)
            {
                // Hold finished: the revealed text is cleared and the line removed. With more
                // lines the next starts after 40 ms; with none the timer is zero and the engine
                // goes inactive unless a tutorial is still fading.
                if (this.IsCurrentLineFinished)
                {
                    this.currentLine = string.Empty;

                    this.lines.RemoveAt(0);

                    if (this.lines.Count <= 0) { this.dialogueTimer = 0; }
                    else { this.dialogueTimer = MESSAGE_SCROLL_SPEED; }
                }
                else
                {
                    // Negative face numbers such as -1 and -2 show no portrait, but they still
                    // choose a voice sound below.
                    if (this.lines[0].FaceNum < 0)
                    {
                        this.currentFaceX = -1;
                        this.currentFaceY = -1;
                    }
                    else
                    {
                        this.currentFaceX = this.lines[0].FaceNum % 12;
                        this.currentFaceY = this.lines[0].FaceNum / 12;
                    }

                    string nextChar = string.Empty + this.lines[0].DialogueString[0];
                    // Spaces and the "\n" breaks inserted by wrapping are revealed silently; only
                    // visible characters play a sound.
                    if (!string.IsNullOrWhiteSpace(nextChar))
                    {
                        // Voice by face number: -1 or 0 to 11 plays "Wryn Text", -2 or 12 to 18
                        // plays "Rival Text", and every other value, such as 21, 29 or 35, plays
                        // "Plucky Text". Example: FaceNum 14 plays "Rival Text".
                        if (this.lines[0].FaceNum == -1 || (this.lines[0].FaceNum >= 0 && this.lines[0].FaceNum <= 11)) { MIRIZOAudioEngine.PlaySoundWithoutEffects("Wryn Text"); }
                        else if (this.lines[0].FaceNum == -2 || (this.lines[0].FaceNum >= 12 && this.lines[0].FaceNum <= 18)) { MIRIZOAudioEngine.PlaySoundWithoutEffects("Rival Text"); }
                        else { MIRIZOAudioEngine.PlaySoundWithoutEffects("Plucky Text"); }
                    }

                    // The character moves from the queued remainder to the displayed text; the
                    // remainder getting empty is what IsCurrentLineFinished checks.
                    this.currentLine += this.lines[0].DialogueString[0];
                    this.lines[0].DialogueString = this.lines[0].DialogueString.Remove(0, 1);

                    // The last character starts the 2000 ms hold; otherwise the next character
                    // follows after 40 ms.
                    if (this.lines[0].DialogueString == null || this.lines[0].DialogueString == string.Empty) { this.dialogueTimer = MESSAGE_DONE_WAIT_NORMAL; }
                    else { this.dialogueTimer = MESSAGE_SCROLL_SPEED; }
                }
            }
        }

        /// <summary>
        /// animationTimer drives the portrait flip in Update; faceYOffset is 0 or 1 and selects
        /// between the two rows of each portrait cell in Draw.
        /// </summary>
        private int animationTimer, faceYOffset;

        public void Draw(SpriteBatch spriteBatch)
        {
            if (!this.IsActive) { return; }

            // Only a non-negative column draws a portrait; tutorial cases set the cell directly,
            // so a tutorial can show a face even without dialogue.
            if (this.currentFaceX >= 0)
            {
                // Cells are 40x40 on a 42 px pitch starting at x 1 and y 540, with two sheet rows
                // per face row. Example: column 3, row 1, offset 1 gives source (127, 666, 40,
                // 40), drawn at 4x as 160 px.
                spriteBatch.Draw(this.dialogueTexture, this.facePosition, new Rectangle(1 + this.currentFaceX * (42), 540 + (this.currentFaceY * 2 + this.faceYOffset) * (42), 40, 40), Color.White, 0.0f, Vector2.Zero, 4.00f, SpriteEffects.None, 0f);
            }

            // The 256x45 bubble drawn at 4x covers 1024x180 px, with alpha 192 so the scene shows
            // through slightly.
            spriteBatch.Draw(this.dialogueTexture, this.bubblePosition, new Rectangle(0, 315, 256, 45), new Color(255, 255, 255, 192), 0.0f, Vector2.Zero, 4.00f, SpriteEffects.None, 0f);

            // Tutorials replace only the text; the bubble and portrait above are drawn the same
            // way in both modes.
            if (this.tutorialType != TutorialType.None) { this.drawTutorial(spriteBatch); }
            else
            {
                // A gray copy 4 px left of and 4 px below the black text gives it a drop shadow.
                spriteBatch.DrawString(this.dialogueFont, this.currentLine, new Vector2(366, IJCHUDEngine.HudBounds.Bottom - 126f), Color.Gray);
                spriteBatch.DrawString(this.dialogueFont, this.currentLine, new Vector2(370, IJCHUDEngine.HudBounds.Bottom - 130f), Color.Black);
            }
        }

        /// <summary>
        /// Both positions follow the bottom of IJCHUDEngine.HudBounds, so the bubble moves with the
        /// HUD; the portrait sits 8 px right of and 20 px below the bubble's corner.
        /// </summary>
        private Vector2 facePosition { get { return new Vector2(128 + 8, IJCHUDEngine.HudBounds.Bottom - 156f); } }

        private Vector2 bubblePosition { get { return new Vector2(128, IJCHUDEngine.HudBounds.Bottom - 176f); } }
        #endregion

        /// <summary>
        /// Pool of candidate death lines rebuilt by SelectDeathMessage. Duplicated entries act as
        /// weights for the random pick, and being static the pool is shared by every use of the
        /// class.
        /// </summary>
        private static List<DialogueLine> dialogueBank = new List<DialogueLine>();

        /// <summary>
        /// Picks one bank entry uniformly and queues it through addLine, so its text is wrapped at
        /// that point and its face number kept. A line added four times is four times as likely as
        /// one added once.
        /// </summary>
        private void displayRandomMessage()
        {
            if (MIRIZODialogueEngine.dialogueBank == null || MIRIZODialogueEngine.dialogueBank.Count <= 0) { return; }

            // Next(0, Count) returns 0 to Count - 1, so every index is reachable and none is out
            // of range.
            int randNum = MIRIZOGameStateEngine.MenuRandom.Next(0, dialogueBank.Count());
            this.addLine(MIRIZODialogueEngine.dialogueBank[randNum].DialogueString, MIRIZODialogueEngine.dialogueBank[randNum].FaceNum);
        }

        #region Specific Messages
        /// <summary>
        /// Rebuilds the pool from the current state and queues one line; if dialogue is already
        /// showing, the death line waits behind it.
        /// </summary>
        public void SelectDeathMessage()
        {
            MIRIZODialogueEngine.dialogueBank.Clear();

            addDeathMessage_Generic();

            displayRandomMessage();
        }

        #region Death Messages
        /// <summary>
        /// Adds lines for each matching character. Wryn, Twyn and Rival also match on the second
        /// player in co-op, so a mixed co-op pair pools both sets; White, Valentine and Plucky are
        /// checked on Game1.Player only.
        /// </summary>
        private void addDeathMessage_Generic()
        {
            // Only this group gets the context lines from addDeathMessage_WrynExtra; the other
            // characters draw from their ten general lines alone.
            if (Game1.Player is Player_Wryn || Game1.Player is Player_Twyn || (Game1.IsCoop && (Game1.PlayerTwo is Player_Wryn || Game1.PlayerTwo is Player_Twyn)))
            {
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_General1"), 0));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_General2"), 4));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_General3"), 0));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_General4"), 3));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_General5"), 0));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_General6"), 5));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_General7"), 0));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_General8"), 0));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_General9"), 10));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_General10"), 3));

                // Called after the ten general lines, so in a Wryn game the general lines compete
                // with every matching difficulty, mode, level and death-count line.
                this.addDeathMessage_WrynExtra();
            }

            if (Game1.Player is Player_Rival || (Game1.IsCoop && Game1.PlayerTwo is Player_Rival))
            {
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Rival_General1"), 15));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Rival_General2"), 15));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Rival_General3"), 14));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Rival_General4"), 13));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Rival_General5"), 13));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Rival_General6"), 13));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Rival_General7"), 14));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Rival_General8"), 14));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Rival_General9"), 15));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Rival_General10"), 14));
            }

            if (Game1.Player is Player_White)
            {
                // Face 35 is column 11, row 2 of the portrait grid, the same cell White_AirDash
                // sets directly in updateWryn; it also falls in the "Plucky Text" voice range in
                // Update.
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_White_General1"), 35));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_White_General2"), 35));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_White_General3"), 35));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_White_General4"), 35));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_White_General5"), 35));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_White_General6"), 35));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_White_General7"), 35));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_White_General8"), 35));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_White_General9"), 35));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_White_General10"), 35));
            }

            if (Game1.Player is Player_Valentine)
            {
                // Faces 21 and 22 are columns 9 and 10 of portrait row 1; both fall outside the
                // Wryn and Rival ranges, so these lines play "Plucky Text" too.
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Valentine_General1"), 22));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Valentine_General2"), 22));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Valentine_General3"), 21));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Valentine_General4"), 22));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Valentine_General5"), 22));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Valentine_General6"), 21));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Valentine_General7"), 21));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Valentine_General8"), 21));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Valentine_General9"), 22));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Valentine_General10"), 21));
            }

            if (Game1.Player is Player_Plucky)
            {
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Plucky_General1"), 30));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Plucky_General2"), 28));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Plucky_General3"), 29));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Plucky_General4"), 30));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Plucky_General5"), 28));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Plucky_General6"), 29));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Plucky_General7"), 27));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Plucky_General8"), 28));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Plucky_General9"), 29));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Plucky_General10"), 30));
            }
        }

        /// <summary>
        /// Adds lines for the current difficulty, the one matching game mode, the current level and
        /// the total death count. Without a current level, levelNumber stays 54, which is above
        /// every level range below, so only difficulty, mode-general and death-count lines are
        /// added.
        /// </summary>
        private void addDeathMessage_WrynExtra()
        {
            int levelNumber = 54;
            if (GameState_Playing.CurrentLevel != null) { levelNumber = (int)GameState_Playing.CurrentLevel.LevelInfo; }

            // One or two lines per difficulty; any difficulty value not listed adds nothing.
            switch (MIRIZODifficultyEngine.CurrentDifficulty)
            {
                case DifficultyLevel.VeryHard:
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_VeryHard1"), 6));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_VeryHard2"), 1));
                    break;
                case DifficultyLevel.Hard:
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Hard1"), 4));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Hard2"), 3));
                    break;
                case DifficultyLevel.Normal:
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Normal"), 3));
                    break;
                case DifficultyLevel.Easy:
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Easy1"), 3));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Easy2"), 1));
                    break;
            }

            #region Arcade Mode
            // Arcade, challenge and story are exclusive branches, so at most one mode block runs.
            // Arcade adds three copies of its general line plus four copies of one band line,
            // weighting the band line heavily.
            if (GameState_Playing.IsArcadeMode)
            {
                for (int i = 0; i < 3; i++) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ArcadeGeneral"), 1)); }

                // Bands by level number: below 8, 8 to 14, 15 to 21, 22 to 29, 30 to 36, 37 to 40
                // and 41 to 52; 53 and above add no band line.
                if (levelNumber < 8)
                {
                    for (int i = 0; i < 4; i++) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ArcadeL1"), 4)); }
                }
                else if (levelNumber < 15)
                {
                    for (int i = 0; i < 4; i++) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ArcadeL2"), 5)); }
                }
                else if (levelNumber < 22)
                {
                    for (int i = 0; i < 4; i++) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ArcadeL3"), 1)); }
                }
                else if (levelNumber < 30)
                {
                    for (int i = 0; i < 4; i++) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ArcadeL4"), 5)); }
                }
                else if (levelNumber < 37)
                {
                    for (int i = 0; i < 4; i++) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ArcadeL5"), 2)); }
                }
                else if (levelNumber < 41)
                {
                    for (int i = 0; i < 4; i++) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ArcadeL6"), 5)); }
                }
                else if (levelNumber < 53)
                {
                    // Inside 41 to 52, 47 and above are checked first, then 41 alone; 42 to 46 get
                    // the general line.
                    if (levelNumber >= 47)
                    {
                        for (int i = 0; i < 4; i++) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ArcadeL7End"), 3)); }
                    }
                    else if (levelNumber == 41)
                    {
                        for (int i = 0; i < 4; i++) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ArcadeL7Beginning"), 9)); }
                    }
                    else
                    {
                        for (int i = 0; i < 4; i++) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ArcadeL7General"), 3)); }
                    }
                }
            }
            #endregion

            #region Challenge Mode
            else if (GameState_Playing.IsChallengeMode && GameState_Playing.CurrentLevel != null && GameState_Playing.CurrentLevel is Level_Challenge)
            {
                // Each challenge level holds three boss slots; unused slots read
                // ChallengeBossType.None.
                ChallengeBossType boss1 = ((Level_Challenge)GameState_Playing.CurrentLevel).BossTypeA;
                ChallengeBossType boss2 = ((Level_Challenge)GameState_Playing.CurrentLevel).BossTypeB;
                ChallengeBossType boss3 = ((Level_Challenge)GameState_Playing.CurrentLevel).BossTypeC;

                // All three slots filled adds six lines, independent of the duplicate checks
                // below.
                if (boss1 != ChallengeBossType.None && boss2 != ChallengeBossType.None && boss3 != ChallengeBossType.None)
                {
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ChallengeAllBosses1"), 1));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ChallengeAllBosses2"), 4));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ChallengeAllBosses3"), 2));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ChallengeAllBosses4"), 2));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ChallengeAllBosses5"), 6));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ChallengeAllBosses6"), 3));
                }

                // All three equal, including all three None, adds the duplicates line.
                if (boss1 == boss2 && boss1 == boss3) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ChallengeDuplicatesGeneral"), 6)); }

                // bossType becomes a type that fills at least two slots, preferring slot A.
                // Example: A = Rival, B = Ninja, C = Rival gives Rival via A == C. Without a pair
                // of non-None slots it stays None.
                ChallengeBossType bossType = ChallengeBossType.None;
                if (boss1 != ChallengeBossType.None && (boss1 == boss2 || boss1 == boss3)) { bossType = boss1; }
                else if (boss2 != ChallengeBossType.None && boss2 == boss3) { bossType = boss2; }

                // Several boss types add nothing; the None case covers levels with no repeated
                // boss, and default covers any value not named here.
                switch (bossType)
                {
                    case ChallengeBossType.AntiBattalion:
                        break;
                    case ChallengeBossType.BlastJumper:
                        break;
                    case ChallengeBossType.ChaffSpammer:
                        MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ChallengeDuplicatesChaff"), 4));
                        break;
                    case ChallengeBossType.KittyChopper:
                        MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ChallengeDuplicatesKitty"), 6));
                        break;
                    case ChallengeBossType.MantisCore:
                        MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ChallengeDuplicatesMantis"), 3));
                        break;
                    case ChallengeBossType.Ninja:
                        break;
                    case ChallengeBossType.RedSprite:
                        break;
                    case ChallengeBossType.Rival:
                        MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ChallengeDuplicatesRival"), 3));
                        break;
                    case ChallengeBossType.RoboBunny:
                        break;
                    case ChallengeBossType.RoboGuppy:
                        break;
                    case ChallengeBossType.RoboWhite:
                        break;
                    case ChallengeBossType.RoboWorms:
                        break;
                    case ChallengeBossType.WhaleCore:
                        break;
                    case ChallengeBossType.None:
                        MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ChallengeDuplicatesNone"), 0));
                        break;
                    default: MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ChallengeDuplicatesValentine"), 3)); break;
                }
            }
            #endregion

            #region Story Mode
            else if (GameState_Playing.IsStoryMode)
            {
                // Levels below 37 add two extra lines before the two general story lines that
                // every story death gets.
                if (levelNumber < 37)
                {
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_StoryMain1"), 5));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_StoryMain2"), 4));
                }

                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_StoryGeneral1"), 1));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_StoryGeneral2"), 8));
            }
            #endregion

            #region Mode-Specific
            // Runs after whichever mode block ran, for every mode, using the same bands as the
            // arcade section; levels 53 and above, including the default 54, add nothing here.
            if (levelNumber < 8)
            {
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level1General"), 4));

                // Inside the first band, levels 2, 4, 5, 6 and 7 each add one extra line; other
                // levels add only the general one.
                if (levelNumber == 2) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ShieldInvader"), 0)); }
                else if (levelNumber == 4) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_RollingInvader"), 8)); }
                else if (levelNumber == 5) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_BlastJumper"), 1)); }
                else if (levelNumber == 6) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_TunnelChase"), 4)); }
                else if (levelNumber == 7) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_MirrorCore"), 3)); }
            }
            else if (levelNumber < 15)
            {
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level2General"), 2));

                // Levels 8 to 10 add two lines and level 9 two more; 11, 13 and 14 add one each;
                // 12 adds only the general line.
                if (levelNumber < 11)
                {
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Kitties1"), 6));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Kitties2"), 1));

                    if (levelNumber == 9)
                    {
                        MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_KittyChopper1"), 1));
                        MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_KittyChopper2"), 3));
                    }
                }
                else if (levelNumber == 11) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_SemiCore"), 3)); }
                else if (levelNumber == 13) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ValentinePreRival"), 0)); }
                else if (levelNumber == 14) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_ValentinePostRival"), 1)); }
            }
            else if (levelNumber < 22)
            {
                // Levels 15 to 20 get the two WithoutRival lines and level 21 the two WithRival
                // lines.
                if (levelNumber < 21)
                {
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level3WithoutRival1"), 3));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level3WithoutRival2"), 8));
                }
                else
                {
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level3WithRival1"), 6));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level3WithRival2"), 1));

                    if (levelNumber == 16) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level3RedSprite"), 1)); }
                    else if (levelNumber >= 17 && levelNumber <= 19)
                    {
                        MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level3InClouds"), 3));

                        if (levelNumber >= 18) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level3Ninja"), 4)); }
                    }
                    else if (levelNumber == 20) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level3AboveClouds"), 8)); }
                }
            }
            else if (levelNumber < 30)
            {
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level4General"), 2));

                // Level 25 and up add the debris lines, 26 and up the boss-rush lines, and 27 or
                // 29 one more; 22 to 24 add the pre-debris line instead, plus one more at 24.
                if (levelNumber >= 25)
                {
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level4DebrisField1"), 6));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level4DebrisField2"), 4));

                    if (levelNumber >= 26)
                    {
                        MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level4BossRush1"), 3));
                        MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level4BossRush2"), 8));

                        if (levelNumber == 27) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level4GibbyAndStu"), 1)); }
                        else if (levelNumber == 29) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level4Bunny"), 8)); }
                    }
                }
                else
                {
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level4PreDebrisField"), 8));

                    if (levelNumber == 24) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level4HighSpeedZone"), 2)); }
                }
            }
            else if (levelNumber < 37)
            {
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level5General"), 6));

                // Checked from the top down: 35 and 36 add the escape line (36 one more), 32 to 34
                // the low-gravity line (33 and 34 one more), 31 its own line, and 30 only the
                // general line.
                if (levelNumber >= 35)
                {
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level5Escape"), 4));

                    if (levelNumber == 36) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level5AntiBattalion"), 3)); }
                }
                else if (levelNumber >= 32)
                {
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level5LowGrav"), 1));

                    if (levelNumber >= 33) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level5WarshipCore"), 0)); }
                }
                else if (levelNumber == 31) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level5SegmentSlider"), 0)); }
            }
            else if (levelNumber < 41)
            {
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level6General"), 3));

                // Level 40 gets the friendly pair and 37 to 39 the hostile pair; 39 and 40 also
                // get the second-half line.
                if (levelNumber == 40)
                {
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level6FriendlyCrowd1"), 1));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level6FriendlyCrowd2"), 2));
                }
                else
                {
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level6HostileCrowd1"), 5));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level6HostileCrowd2"), 0));
                }

                if (levelNumber >= 39) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level6SecondHalf"), 0)); }
            }
            else if (levelNumber < 53)
            {
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level7General1"), 6));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_Level7General2"), 3));

                // Each level from 41 to 47 adds its own lines (43 and 44 share one); 48 to 52 get
                // only the two general lines.
                if (levelNumber == 41) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_WrynLevel7Start"), 4)); }
                else if (levelNumber == 42) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_WrynLevel7MantisCore"), 3)); }
                else if (levelNumber <= 44) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_WrynLevel7WhaleCore"), 0)); }
                else if (levelNumber == 45) { MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_WrynLevel7SpiderCore"), 4)); }
                else if (levelNumber == 46)
                {
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_WrynLevel7CrawlingCore1"), 5));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_WrynLevel7CrawlingCore2"), 1));
                }
                else if (levelNumber == 47)
                {
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_WrynLevel7Rival1"), 1));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_WrynLevel7Rival2"), 3));
                    MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_WrynLevel7Rival3"), 3));
                }
            }
            #endregion

            #region Death Count
            // Thresholds add up: a DeathCount of 6 passes the first three checks and adds nine
            // lines, and above 7 all thirteen are added, making these lines much more likely to be
            // picked.
            if (MIRIZOStatsEngine.DeathCount > 1)
            {
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_DeathCountSmall1"), 1));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_DeathCountSmall2"), 2));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_DeathCountSmall3"), 2));
            }

            if (MIRIZOStatsEngine.DeathCount > 3)
            {
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_DeathCountMedium1"), 0));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_DeathCountMedium2"), 0));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_DeathCountMedium3"), 1));
            }

            if (MIRIZOStatsEngine.DeathCount > 5)
            {
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_DeathCountLarge1"), 8));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_DeathCountLarge2"), 6));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_DeathCountLarge3"), 3));
            }

            if (MIRIZOStatsEngine.DeathCount > 7)
            {
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_DeathCountMax1"), 3));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_DeathCountMax2"), 9));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_DeathCountMax3"), 9));
                MIRIZODialogueEngine.dialogueBank.Add(new DialogueLine(MIRIZOResource.GetString("Death_Wryn_DeathCountMax4"), 4));
            }
            #endregion
        }

        #endregion

        #endregion

        #region Tutorial
        /// <summary>
        /// Movement through Taunt are animated demos; Level6_Taunt, White_AirDash and
        /// Valentine_AirDash show text and a face only.
        /// </summary>
        public enum TutorialType { None, Movement, Jumping, Attacking, AirDash, Reflect, SlowTime, Taunt, Level6_Taunt, White_AirDash, Valentine_AirDash }

        /// <summary>
        /// Visibility counter from 0 to 255; any value above zero keeps IsActive true, and
        /// updateTutorial lowers it by 12 per update.
        /// </summary>
        private int tutorialAlpha = 0;

        private int TUTORIAL_FADE_SPEED { get { return 12; } }

        /// <summary>
        /// Each call adds 30 (12 x 2.5) clamped to 255, so calling it every frame gains 18 per
        /// frame net of the fade. Once calls stop, 255 drops to zero in 22 updates and the tutorial
        /// closes. Changing type here does not reset tutorialPhase.
        /// </summary>
        public void ShowTutorial(TutorialType tutorialType)
        {
            this.tutorialType = tutorialType;
            this.tutorialAlpha = (int)MathHelper.Clamp(this.tutorialAlpha + TUTORIAL_FADE_SPEED * 2.5f, 0, 255);
        }

        /// <summary>
        /// Turned back on each updateWryn call and off by the three static tutorial types, so Draw
        /// only animates the figure for demo types.
        /// </summary>
        private bool isAnimatedTutorial = true;

        /// <summary>
        /// Called from Reset. Besides clearing fields it empties both projectile pools, so the
        /// pooled objects are released and new ones are created on demand.
        /// </summary>
        private void resetTutorials()
        {
            this.tutorialAlpha = 0;

            this.isAnimatedTutorial = true;

            this.wrynAnimTimer = 0f;
            this.wrynRotationRad = 0f;
            this.wrynFrameX = 0;
            this.wrynFrameY = 0;

            this.tutorialType = TutorialType.None;
            this.tutorialPhase = 0;
            this.tutorialTimer = 0f;
            this.tutorialTimeSpeed = 1f;

            this.tutorialString = string.Empty;

            this.wrynWeapon = WrynWeapon.None;

            this.wrynAlpha = 255;
            this.wrynOffset = new Vector2(164, 20) * 4f;

            this.bulletOffset = new Vector2(0, 0) * 4f;
            this.bulletRotationRad = 0f;
            this.bulletAnimTimer = 0f;
            this.bulletAnimFrameX = 0;
            this.bulletAlpha = 0;

            this.pistolBulletList.Clear();
            this.katanaSwipeList.Clear();
        }

        /// <summary>
        /// Runs the demo animation, then the fade. When alpha reaches zero the type returns to None
        /// and the next Update goes back to dialogue.
        /// </summary>
        private void updateTutorial(GameTime gameTime)
        {
            this.updateWryn(gameTime);

            tutorialAlpha -= TUTORIAL_FADE_SPEED;
            if (tutorialAlpha <= 0)
            {
                tutorialAlpha = 0;
                tutorialType = TutorialType.None;
            }

            // Cleared every tutorial frame, so dialogue queued during a tutorial is lost and no
            // reveal continues after the fade.
            this.currentLine = string.Empty;
            this.lines.Clear();
            this.dialogueTimer = 0;
        }

        /// <summary>
        /// Drawn in place of currentLine while a tutorial shows; each tutorial type rewrites it
        /// every update.
        /// </summary>
        private string tutorialString = string.Empty;
        /// <summary>
        /// Speed multiplier for pistol bullets and pistol firing; only SlowTime moves it away from
        /// 1.
        /// </summary>
        private float tutorialTimeSpeed = 1f;

        #region Wryn
        /// <summary>
        /// The figure is drawn at 3x while the bubble uses 4x, so sprite-space offsets on the
        /// figure are multiplied by 3.
        /// </summary>
        private float wrynScale { get { return 3f; } }

        /// <summary>
        /// Figure and projectile positions are offsets from the bubble's corner, so they follow the
        /// HUD with it. The default offset (164, 20) x 4 is (656, 80) px.
        /// </summary>
        private Vector2 WrynPosition { get { return this.bubblePosition + this.wrynOffset; } }

        private Vector2 BulletPosition { get { return this.bubblePosition + this.bulletOffset; } }

        /// <summary>
        /// Arm pivots relative to the figure centre, in sprite pixels times 3: the front arm sits
        /// at (-15, 9) px and the back arm at (3, 6) px.
        /// </summary>
        private Vector2 frontArmPosition { get { return this.WrynPosition + new Vector2(-5f, 3f) * this.wrynScale; } }

        private Vector2 backArmPosition { get { return this.WrynPosition + new Vector2(1f, 2f) * this.wrynScale; } }

        /// <summary>
        /// wrynFrameX and wrynFrameY select a 40x60 cell from y 360 of the sheet; wrynAlpha and
        /// wrynRotationRad only apply when no weapon is drawn.
        /// </summary>
        private float wrynAnimTimer = 0f, wrynRotationRad = 0f;
        private int wrynFrameX = 0, wrynFrameY = 0;
        private byte wrynAlpha = 255;
        private Vector2 wrynOffset = new Vector2(164, 20) * 4f;

        private TutorialType tutorialType = TutorialType.None;
        /// <summary>
        /// Step in the current type's looping state machine; tutorialTimer is milliseconds in that
        /// step, except in jump phases where it holds the vertical velocity.
        /// </summary>
        private int tutorialPhase = 0;
        private float tutorialTimer = 0f;

        #region Wryn Functions
        /// <summary>
        /// Layers back to front: pistol bullets, back arm, body, front arm or katana, then katana
        /// swipes. With a weapon the body is a fixed frame and both arms are rotated 90 degrees
        /// about their pivots.
        /// </summary>
        private void drawWryn(SpriteBatch spriteBatch, Color colour, Vector2 offset)
        {
            foreach (pistolBullet pBullet in this.pistolBulletList) { pBullet.Draw(spriteBatch, this.dialogueTexture, this.wrynScale, colour, offset); }

            if (this.wrynWeapon != WrynWeapon.None)
            {
                #region Pistols - Back Arm
                if (this.wrynWeapon == WrynWeapon.Pistols)
                {
                    // The back arm's frame comes from wrynFrameY and the front arm's from
                    // wrynFrameX; the firing toggle sets one to 1 and the other to 0, so the two
                    // arms recoil alternately.
                    spriteBatch.Draw(this.dialogueTexture, this.backArmPosition + offset,
                        new Rectangle(440 + this.wrynFrameY * 20, 424, 20, 44),
                        colour, MathHelper.ToRadians(90f), new Vector2(10, 37), this.wrynScale, SpriteEffects.None, 0f);
                }
                #endregion

                spriteBatch.Draw(this.dialogueTexture, this.WrynPosition + offset,
                    new Rectangle(280, 360, 40, 60),
                    colour, 0f,
                    new Vector2(20, 30), this.wrynScale, SpriteEffects.None, 0f);

                #region Pistols - Front Arm + Katana
                if (this.wrynWeapon == WrynWeapon.Pistols)
                {
                    spriteBatch.Draw(this.dialogueTexture, this.frontArmPosition + offset,
                        new Rectangle(320 + this.wrynFrameX * 20, 424, 20, 44),
                        colour, MathHelper.ToRadians(90f), new Vector2(10, 37), this.wrynScale, SpriteEffects.None, 0f);
                }
                else
                {
                    // Katana frames are 24x64 cells from x 320; frame 5, the last reached by the
                    // swing phases, starts at x 440.
                    spriteBatch.Draw(this.dialogueTexture, this.frontArmPosition + offset,
                        new Rectangle(320 + this.wrynFrameX * 24, 360, 24, 64),
                        colour, MathHelper.ToRadians(90f), new Vector2(12, 34), this.wrynScale, SpriteEffects.None, 0f);
                }
                #endregion
            }
            else
            {
                // Unarmed frames: example wrynFrameX 7, wrynFrameY 1 (the last running frame)
                // reads (280, 420, 40, 60).
                spriteBatch.Draw(this.dialogueTexture, this.WrynPosition + offset,
                    new Rectangle(this.wrynFrameX * 40, 360 + this.wrynFrameY * 60, 40, 60),
                    new Color(colour.R, colour.G, colour.B, this.wrynAlpha), this.wrynRotationRad,
                    new Vector2(20, 30), this.wrynScale, SpriteEffects.None, 0f);
            }

            foreach (katanaSwipe kSwipe in this.katanaSwipeList) { kSwipe.Draw(spriteBatch, this.dialogueTexture, this.wrynScale, colour, offset); }
        }
        #endregion
        #endregion

        #region Bullets
        /// <summary>
        /// State of the single projectile in the Reflect demo, drawn by drawTutorial; the other
        /// demos keep bulletAlpha at zero so it stays invisible.
        /// </summary>
        private Vector2 bulletOffset = new Vector2(0, 0) * 4f;

        private float bulletRotationRad = 0f;
        private float bulletAnimTimer = 0f;
        private int bulletAnimFrameX = 0;
        private byte bulletAlpha = 0;

        #region pistolBullet - nested class
        /// <summary>
        /// Pooled pistol shot. Position is in screen coordinates, and Vector2.Zero marks a free
        /// slot: it is neither updated nor drawn and can be reused by the firing code.
        /// </summary>
        private class pistolBullet
        {
            public Vector2 Position = Vector2.Zero;

            public pistolBullet() { }

            /// <summary>
            /// Check to see if the pistol bullet is ready to fire.
            /// </summary>
            public bool IsReady { get { if (this.Position == Vector2.Zero) { return true; } return false; } }

            /// <summary>
            /// Update the position of the pistol bullet the instance is holding.
            /// </summary>
            public void Update(float timeSpeed)
            {
                if (this.IsReady) { return; }

                // Moves by a fixed 200 px per update scaled by the tutorial time speed, not by
                // elapsed time, so the speed follows the frame rate.
                this.Position.X += 200f * timeSpeed;
                // Past x 1500 the shot returns to Zero, which both hides it and returns it to the
                // pool.
                if (this.Position.X > 1500f) { this.Position = Vector2.Zero; }
            }

            /// <summary>
            /// Draw the pistol bullet.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch, Texture2D spriteSheet, float wrynScale, Color colour, Vector2 offset)
            {
                if (this.IsReady) { return; }

                spriteBatch.Draw(spriteSheet, this.Position + offset,
                    new Rectangle(477, 360, 13, 64),
                    colour, MathHelper.ToRadians(90f), new Vector2(6, 32), wrynScale, SpriteEffects.None, 0f);
            }
        }
        #endregion

        #region katanaSwipe - nested class
        /// <summary>
        /// Pooled katana swipe. As with pistolBullet, Vector2.Zero marks it free; an active swipe
        /// drifts 2 px per update and plays five frames before freeing itself.
        /// </summary>
        private class katanaSwipe
        {
            private int animFrameX = 0;
            private float animTimer = 0f;

            public Vector2 Position = Vector2.Zero;

            public katanaSwipe() { }

            /// <summary>
            /// Check to see if the katana swipe is ready to swing.
            /// </summary>
            public bool IsReady { get { if (this.Position == Vector2.Zero) { return true; } return false; } }

            /// <summary>
            /// Update the position of the katana swipe the instance is holding.
            /// </summary>
            public void Update(GameTime gameTime)
            {
                if (this.IsReady) { return; }

                this.Position.X += 2f;

                this.animTimer += gameTime.ElapsedGameTime.Milliseconds;
                // Resetting to zero drops leftover milliseconds; with 16 ms frames a frame change
                // happens every second update, so a swipe lasts about 10 updates.
                if (this.animTimer >= 17f)
                {
                    this.animFrameX++;
                    this.animTimer = 0;
                }

                // After frame 4 the swipe is done; its counters reset so the next use starts at
                // frame 0.
                if (this.animFrameX > 4)
                {
                    this.Position = Vector2.Zero;
                    this.animFrameX = 0;
                    this.animTimer = 0;
                }
            }

            /// <summary>
            /// Draw the katana swipe.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch, Texture2D spriteSheet, float wrynScale, Color colour, Vector2 offset)
            {
                if (this.IsReady) { return; }

                // 52x32 cells from x 256, drawn at 1.5 times the figure scale (4.5x) so the swipe
                // reads larger than the sword.
                spriteBatch.Draw(spriteSheet, this.Position + offset, 
                    new Rectangle(256 + this.animFrameX * 52, 328, 52, 32), 
                    colour, MathHelper.ToRadians(90f), new Vector2(26, 26), wrynScale * 1.5f, SpriteEffects.None, 0f);
            }
        }
        #endregion

        /// <summary>
        /// Pools only grow: a new object is added when none is free, and they are emptied only by
        /// resetTutorials.
        /// </summary>
        private List<pistolBullet> pistolBulletList = new List<pistolBullet>();
        private List<katanaSwipe> katanaSwipeList = new List<katanaSwipe>();
        #endregion

        /// <summary>
        /// Selects which draw layout drawWryn uses; Pistols and Katana switch to the fixed body
        /// with separate arms.
        /// </summary>
        private enum WrynWeapon { None, Pistols, Katana }

        private WrynWeapon wrynWeapon = WrynWeapon.None;

        /// <summary>
        /// Steps shared animation, updates existing projectiles, then runs the state machine for
        /// the current type. Projectiles spawned in this call start moving on the next call.
        /// </summary>
        private void updateWryn(GameTime gameTime) 
        {
            this.isAnimatedTutorial = true;

            #region Bullet
            this.bulletAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
            // The bullet sprite flips between frames 0 and 1 every 50 ms.
            if (this.bulletAnimTimer >= 50f)
            {
                this.bulletAnimFrameX++;
                this.bulletAnimTimer = 0f;
            }
            if (this.bulletAnimFrameX < 0 || this.bulletAnimFrameX > 1) { this.bulletAnimFrameX = 0; }
            #endregion

            #region Rotations
            // Cleared each frame; the AirDash phases set it back to 90 degrees while dashing.
            this.wrynRotationRad = 0f;
            #endregion

            #region Wryn Bullets/Katanas
            foreach (pistolBullet pBullet in this.pistolBulletList) { pBullet.Update(this.tutorialTimeSpeed); }
            foreach (katanaSwipe kSwipe in this.katanaSwipeList) { kSwipe.Update(gameTime); }
            #endregion

            switch (this.tutorialType)
            {
                #region Movement
                case TutorialType.Movement:
                    // The gamepad text is the default, keyboard text replaces it when no gamepad
                    // is in use, and the console text replaces both. The console text is two parts
                    // joined by "\n"; drawTutorial measures part 1 to place a button icon after
                    // it.
                    this.tutorialString = MIRIZOResource.GetString("Tutorial_Move_GPad");
                    if (!MIRIZOInputEngine.IsUsingGamepad)
                    {
                        this.tutorialString = MIRIZOResource.GetString("Tutorial_Move_Keys");
                    }
                    //Console Messages
                    if (Game1.IsConsoleVersion) { this.tutorialString = MIRIZOResource.GetString("Tutorial_Move_New_Part1") + "\n" + MIRIZOResource.GetString("Tutorial_Move_New_Part2"); }

                    this.wrynWeapon = WrynWeapon.None;

                    this.currentFaceX = 0;
                    this.currentFaceY = 0;

                    // Movement loop: idle for 600 ms at (640, 80), then run right and fade out,
                    // then stay invisible for 500 ms.
                    if (this.tutorialPhase == 0)
                    {
                        this.wrynOffset = new Vector2(160, 20) * 4f;
                        this.wrynAlpha = 255;
                        this.bulletAlpha = 0;

                        this.tutorialTimeSpeed = 1f;

                        this.wrynFrameY = 0;
                        this.wrynWeapon = WrynWeapon.None;
                        this.wrynAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.wrynAnimTimer >= 125f)
                        {
                            this.wrynFrameX++;
                            this.wrynAnimTimer = 0f;
                        }
                        if (this.wrynFrameX < 0 || this.wrynFrameX > 2) { this.wrynFrameX = 0; }

                        this.tutorialTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.tutorialTimer >= 600f)
                        {
                            this.tutorialTimer = 0f;
                            this.tutorialPhase += 1;
                        }
                    }
                    else if (this.tutorialPhase == 1)
                    {
                        // 8 x (3 / 4) = 6 px per update; starting from x 640, the fade begins
                        // after 27 updates at x 800.
                        this.wrynOffset.X += 8f * (this.wrynScale / 4f);

                        this.wrynFrameY = 1;
                        this.wrynWeapon = WrynWeapon.None;
                        this.wrynAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.wrynAnimTimer >= 50f)
                        {
                            this.wrynFrameX++;
                            this.wrynAnimTimer = 0f;
                        }
                        if (this.wrynFrameX < 0 || this.wrynFrameX > 7) { this.wrynFrameX = 0; }

                        // Clamped before the byte cast, so alpha stops at 0 instead of wrapping;
                        // 255 reaches 0 after 22 steps of 12.
                        if (this.wrynOffset.X >= 800) { this.wrynAlpha = (byte)MathHelper.Clamp(this.wrynAlpha - 12, 0, 255); }
                        if (this.wrynAlpha <= 0)
                        {
                            this.tutorialPhase += 1;
                            this.tutorialTimer = 0f;
                        }
                    }
                    else
                    {
                        // The invisible step holds the start position so phase 0 resumes from
                        // there.
                        this.wrynOffset = new Vector2(160, 20) * 4f;

                        this.wrynAlpha = 0;

                        this.wrynFrameY = 0;
                        this.wrynWeapon = WrynWeapon.None;
                        this.wrynAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.wrynAnimTimer >= 125f)
                        {
                            this.wrynFrameX++;
                            this.wrynAnimTimer = 0f;
                        }
                        if (this.wrynFrameX < 0 || this.wrynFrameX > 2) { this.wrynFrameX = 0; }

                        this.tutorialTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.tutorialTimer >= 500f)
                        {
                            this.tutorialTimer = 0f;
                            this.tutorialPhase = 0;
                        }
                    }
                    break;
                #endregion

                #region Jumping
                case TutorialType.Jumping:
                    this.tutorialString = MIRIZOResource.GetString("Tutorial_Jump_GPad");
                    if (!MIRIZOInputEngine.IsUsingGamepad)
                    {
                        this.tutorialString = MIRIZOResource.GetString("Tutorial_Jump_Keys");
                    }
                    //Console Messages
                    if (Game1.IsConsoleVersion) { this.tutorialString = MIRIZOResource.GetString("Tutorial_Jump_New_Part1") + "\n" + MIRIZOResource.GetString("Tutorial_Jump_New_Part2"); }

                    this.wrynFrameY = 0;
                    this.wrynWeapon = WrynWeapon.None;

                    this.currentFaceX = 1;
                    this.currentFaceY = 0;

                    // Jump loop: idle for 600 ms, then a jump driven by tutorialTimer used as
                    // vertical velocity.
                    if (this.tutorialPhase == 0)
                    {
                        this.wrynOffset = new Vector2(160, 20) * 4f;
                        this.wrynAlpha = 255;
                        this.bulletAlpha = 0;

                        this.tutorialTimeSpeed = 1f;

                        this.wrynFrameY = 0;
                        this.wrynWeapon = WrynWeapon.None;
                        this.wrynAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.wrynAnimTimer >= 125f)
                        {
                            this.wrynFrameX++;
                            this.wrynAnimTimer = 0f;
                        }
                        if (this.wrynFrameX < 0 || this.wrynFrameX > 2) { this.wrynFrameX = 0; }

                        this.tutorialTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.tutorialTimer >= 600f)
                        {
                            // -12 is the launch velocity in px per update; negative Y is up on
                            // screen.
                            this.tutorialTimer = -12f;
                            this.tutorialPhase += 1;
                        }
                    }
                    else
                    {
                        // Gravity of just under 0.8 per update. Velocity reaches zero after 15
                        // updates, about 84 px above the start, and at update 30 the figure is at
                        // Y 92, which ends the jump.
                        this.tutorialTimer += 0.79999995f;
                        this.wrynOffset.Y += this.tutorialTimer;

                        // Frame 3 while rising fast, 4 near the apex, 5 while falling fast.
                        if (this.tutorialTimer < -3f) { this.wrynFrameX = 3; }
                        else if (this.tutorialTimer > 3f) { this.wrynFrameX = 5; }
                        else { this.wrynFrameX = 4; }

                        // Landing requires falling and being below the start height of 80, so the
                        // launch itself cannot end the jump.
                        if (this.tutorialTimer > 0 && this.wrynOffset.Y > 80)
                        {
                            this.wrynFrameX = 0;
                            this.wrynFrameY = 0;
                            this.wrynAnimTimer = 0f;

                            this.tutorialPhase = 0;
                            this.tutorialTimer = 0f;
                        }
                    }
                    break;
                #endregion

                #region Attacking
                case TutorialType.Attacking:
                    this.tutorialString = MIRIZOResource.GetString("Tutorial_Fire_GPad");
                    if (!MIRIZOInputEngine.IsUsingGamepad)
                    {
                        this.tutorialString = MIRIZOResource.GetString("Tutorial_Fire_Keys");
                    }
                    //Console Messages
                    if (Game1.IsConsoleVersion) { this.tutorialString = MIRIZOResource.GetString("Tutorial_Fire_New_Part1") + "\n" + MIRIZOResource.GetString("Tutorial_Fire_New_Part2"); }

                    this.currentFaceX = 2;
                    this.currentFaceY = 0;

                    // Attack loop: idle for 500 ms, katana swing, a 64 ms hold, then one second of
                    // alternating pistol fire.
                    if (this.tutorialPhase == 0)
                    {
                        this.wrynOffset = new Vector2(160, 20) * 4f;
                        this.wrynAlpha = 255;
                        this.bulletAlpha = 0;

                        this.tutorialTimeSpeed = 1f;

                        this.wrynFrameY = 0;
                        this.wrynWeapon = WrynWeapon.None;
                        this.wrynAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.wrynAnimTimer >= 125f)
                        {
                            this.wrynFrameX++;
                            this.wrynAnimTimer = 0f;
                        }
                        if (this.wrynFrameX < 0 || this.wrynFrameX > 2) { this.wrynFrameX = 0; }

                        this.tutorialTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.tutorialTimer >= 500f)
                        {
                            this.wrynWeapon = WrynWeapon.Katana;
                            this.wrynAnimTimer = 0f;
                            this.wrynFrameX = 0;
                            this.wrynFrameY = 0;

                            #region Get Avaliable Katana Swipe
                            // Reuses the first free swipe or adds one; a swipe still playing is
                            // not free, so overlapping swings get separate objects.
                            katanaSwipe ksTemp = null;
                            foreach (katanaSwipe katanaSwipeTemp in this.katanaSwipeList)
                            {
                                if (katanaSwipeTemp.IsReady)
                                {
                                    ksTemp = katanaSwipeTemp;
                                    break;
                                }
                            }

                            if (ksTemp == null)
                            {
                                ksTemp = new katanaSwipe();
                                this.katanaSwipeList.Add(ksTemp);
                            }
                            // The swipe starts 72 px right and 6 px below the front arm pivot.
                            ksTemp.Position = this.frontArmPosition + new Vector2(24, 2) * this.wrynScale;
                            #endregion

                            this.tutorialTimer = 0f;
                            this.tutorialPhase += 1;
                        }
                    }
                    else if (this.tutorialPhase == 1)
                    {
                        this.wrynAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
                        // Swing frames advance every 15 ms and stop at frame 5, which starts the
                        // hold.
                        if (this.wrynAnimTimer >= 15f)
                        {
                            this.wrynFrameX++;
                            this.wrynAnimTimer = 0f;
                        }
                        if (this.wrynFrameX >= 5)
                        {
                            this.wrynFrameX = 5;
                            this.wrynAnimTimer = 0f;

                            this.tutorialPhase += 1;
                            this.tutorialTimer = 0f;
                        }
                    }
                    else if (this.tutorialPhase == 2)
                    {
                        this.wrynFrameX = 5;

                        this.tutorialTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.tutorialTimer >= 64f)
                        {
                            this.wrynWeapon = WrynWeapon.Pistols;
                            this.wrynFrameY = 0;
                            this.wrynFrameX = 0;
                            this.wrynAnimTimer = 0f;
                            this.tutorialTimer = 0f;
                            this.tutorialPhase += 1;
                        }
                    }
                    else
                    {
                        this.wrynWeapon = WrynWeapon.Pistols;
                        this.wrynAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
                        // Every 60 ms the arms swap and one shot fires, about 16 shots in the 1000
                        // ms phase.
                        if (this.wrynAnimTimer >= 60f)
                        {
                            if (this.wrynFrameX == 0) 
                            {
                                this.wrynFrameX = 1;
                                this.wrynFrameY = 0;
                            }
                            else 
                            {
                                this.wrynFrameX = 0;
                                this.wrynFrameY = 1;
                            }

                            #region Get Avaliable Pistol Bullet
                            pistolBullet pBtemp = null;
                            foreach (pistolBullet pBulletTemp in pistolBulletList)
                            {
                                if (pBulletTemp.IsReady)
                                {
                                    pBtemp = pBulletTemp;
                                    break;
                                }
                            }

                            if (pBtemp == null)
                            {
                                pBtemp = new pistolBullet();
                                this.pistolBulletList.Add(pBtemp);
                            }
                            // The shot leaves the arm just swapped to frame 1 and spawns 90 px
                            // right of and 12 px above that arm.
                            if (this.wrynFrameX == 1) { pBtemp.Position = this.frontArmPosition; }
                            else { pBtemp.Position = this.backArmPosition; }
                            pBtemp.Position += new Vector2(30, -4) * this.wrynScale;
                            #endregion

                            this.wrynAnimTimer = 0f;
                        }

                        this.tutorialTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.tutorialTimer >= 1000f)
                        {
                            this.tutorialPhase = 0;
                            this.tutorialTimer = 0f;
                        }
                    }
                    break;
                #endregion

                #region Air Dash
                case TutorialType.AirDash:
                    this.tutorialString = MIRIZOResource.GetString("Tutorial_Dash_Both");

                    this.wrynFrameY = 0;
                    this.wrynWeapon = WrynWeapon.None;

                    this.currentFaceX = 1;
                    this.currentFaceY = 0;

                    // Air-dash loop: a jump as above, then a horizontal dash rotated 90 degrees, a
                    // fade, and 500 ms invisible.
                    if (this.tutorialPhase == 0)
                    {
                        this.wrynOffset = new Vector2(160, 20) * 4f;
                        this.wrynAlpha = 255;
                        this.bulletAlpha = 0;

                        this.tutorialTimeSpeed = 1f;

                        this.wrynFrameY = 0;
                        this.wrynWeapon = WrynWeapon.None;
                        this.wrynAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.wrynAnimTimer >= 125f)
                        {
                            this.wrynFrameX++;
                            this.wrynAnimTimer = 0f;
                        }
                        if (this.wrynFrameX < 0 || this.wrynFrameX > 2) { this.wrynFrameX = 0; }

                        this.tutorialTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.tutorialTimer >= 600f)
                        {
                            this.tutorialTimer = -12f;
                            this.tutorialPhase += 1;
                        }
                    }
                    else if (this.tutorialPhase == 1)
                    {
                        this.tutorialTimer += 0.79999995f;
                        this.wrynOffset.Y += this.tutorialTimer;

                        if (this.tutorialTimer < -3f) { this.wrynFrameX = 3; }
                        else if (this.tutorialTimer > 3f) { this.wrynFrameX = 5; }
                        else { this.wrynFrameX = 4; }

                        // The dash starts once velocity exceeds 8, about 26 updates after launch,
                        // when the figure is falling again.
                        if (this.tutorialTimer > 8)
                        {
                            this.wrynRotationRad = MathHelper.ToRadians(90f);
                            this.wrynFrameY = 0;
                            this.wrynFrameX = 6;

                            this.tutorialPhase += 1;
                            this.tutorialTimer = 0f;
                        }
                    }
                    else if (this.tutorialPhase == 2)
                    {
                        this.wrynRotationRad = MathHelper.ToRadians(90f);
                        this.wrynFrameY = 0;
                        this.wrynFrameX = 6;

                        // 30 px per update; from x 800 alpha drops 32 per update and reaches zero
                        // in 8 updates.
                        this.wrynOffset.X += 30;
                        if (this.wrynOffset.X >= 800) { this.wrynAlpha = (byte)MathHelper.Clamp(this.wrynAlpha - 32, 0, 255); }
                        if (this.wrynAlpha <= 0)
                        {
                            this.tutorialPhase += 1;
                            this.tutorialTimer = 0f;
                        }
                    }
                    else
                    {
                        // This start position is overwritten by phase 0 with (640, 80) when the
                        // loop restarts.
                        this.wrynOffset = new Vector2(150, 20) * 4f;

                        this.wrynAlpha = 0;

                        this.wrynFrameY = 0;
                        this.wrynWeapon = WrynWeapon.None;
                        this.wrynAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.wrynAnimTimer >= 125f)
                        {
                            this.wrynFrameX++;
                            this.wrynAnimTimer = 0f;
                        }
                        if (this.wrynFrameX < 0 || this.wrynFrameX > 2) { this.wrynFrameX = 0; }

                        this.tutorialTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.tutorialTimer >= 500f)
                        {
                            this.tutorialTimer = 0f;
                            this.tutorialPhase = 0;
                        }
                    }
                    break;
                #endregion

                #region Reflect
                case TutorialType.Reflect:
                    this.tutorialString = MIRIZOResource.GetString("Tutorial_Reflect_Both");

                    this.currentFaceX = 1;
                    this.currentFaceY = 0;

                    // Reflect loop: idle for 500 ms, a projectile flies in from the right and
                    // fades in, a katana swing sends it back right, and it fades out.
                    if (this.tutorialPhase == 0)
                    {
                        this.wrynOffset = new Vector2(150, 20) * 4f;
                        this.wrynAlpha = 255;
                        this.bulletAlpha = 0;

                        this.tutorialTimeSpeed = 1f;

                        this.wrynFrameY = 0;
                        this.wrynWeapon = WrynWeapon.None;
                        this.wrynAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.wrynAnimTimer >= 125f)
                        {
                            this.wrynFrameX++;
                            this.wrynAnimTimer = 0f;
                        }
                        if (this.wrynFrameX < 0 || this.wrynFrameX > 2) { this.wrynFrameX = 0; }

                        this.tutorialTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.tutorialTimer >= 500f)
                        {
                            // The projectile starts at (1028, 96) px from the bubble corner,
                            // pointing left.
                            this.bulletOffset = new Vector2(257, 24) * 4f;
                            this.bulletRotationRad = MathHelper.ToRadians(-90f);
                            this.tutorialPhase += 1;
                            this.tutorialTimer = 0f;
                        }
                    }
                    else if (this.tutorialPhase == 1)
                    {
                        this.wrynFrameY = 0;
                        this.wrynWeapon = WrynWeapon.None;
                        this.wrynAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.wrynAnimTimer >= 125f)
                        {
                            this.wrynFrameX++;
                            this.wrynAnimTimer = 0f;
                        }
                        if (this.wrynFrameX < 0 || this.wrynFrameX > 2) { this.wrynFrameX = 0; }

                        // 8 px per update with alpha +32 per update: fully visible after 8
                        // updates, and it passes x 768 after 33.
                        this.bulletOffset.X -= 8f;

                        this.bulletAlpha = (byte)MathHelper.Clamp(this.bulletAlpha + 32, 0, 255);
                        if (this.bulletOffset.X < 768)
                        {
                            this.wrynWeapon = WrynWeapon.Katana;
                            this.wrynAnimTimer = 0f;
                            this.wrynFrameX = 0;
                            this.wrynFrameY = 0;
                            // Turning the sprite to 90 degrees points it the opposite way as it is
                            // sent back.
                            this.bulletRotationRad = MathHelper.ToRadians(90f);

                            #region Get Avaliable Katana Swipe
                            katanaSwipe ksTemp = null;
                            foreach (katanaSwipe katanaSwipeTemp in this.katanaSwipeList)
                            {
                                if (katanaSwipeTemp.IsReady)
                                {
                                    ksTemp = katanaSwipeTemp;
                                    break;
                                }
                            }

                            if (ksTemp == null)
                            {
                                ksTemp = new katanaSwipe();
                                this.katanaSwipeList.Add(ksTemp);
                            }
                            ksTemp.Position = this.frontArmPosition + new Vector2(24, 2) * this.wrynScale;
                            #endregion

                            this.tutorialTimer = 0f;
                            this.tutorialPhase += 1;
                        }
                    }
                    else
                    {
                        this.wrynAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.wrynAnimTimer >= 15f)
                        {
                            this.wrynFrameX++;
                            this.wrynAnimTimer = 0f;
                        }
                        if (this.wrynFrameX >= 5) { this.wrynFrameX = 5; }

                        this.tutorialTimer += gameTime.ElapsedGameTime.Milliseconds;

                        // 24 px per update to the right; from x 800 alpha drops 24 per update.
                        this.bulletOffset.X += 24;

                        if (this.bulletOffset.X >= 800) { this.bulletAlpha = (byte)MathHelper.Clamp(this.bulletAlpha - 24, 0, 255); }
                        // Restart needs both the fade to finish and at least 400 ms in the phase,
                        // so the swing is shown in full even if the fade finishes first.
                        if (this.bulletAlpha <= 0 && this.tutorialTimer >= 400f)
                        {
                            this.tutorialPhase = 0;
                            this.tutorialTimer = 0f;
                        }
                    }
                    break;
                #endregion

                #region SlowTime
                case TutorialType.SlowTime:
                    this.tutorialString = MIRIZOResource.GetString("Tutorial_Slow_GPad");
                    if (!MIRIZOInputEngine.IsUsingGamepad)
                    {
                        this.tutorialString = MIRIZOResource.GetString("Tutorial_Slow_Keys");
                    }
                    //Console Messages
                    if (Game1.IsConsoleVersion) { this.tutorialString = MIRIZOResource.GetString("Tutorial_Slow_New_Part1") + "\n" + MIRIZOResource.GetString("Tutorial_Slow_New_Part2"); }

                    this.currentFaceX = 0;
                    this.currentFaceY = 0;

                    // Time-slow loop: 400 ms at full speed, ease down to about 0.125, hold 800 ms,
                    // ease back up. The pistols fire throughout.
                    if (this.tutorialPhase == 0)
                    {
                        this.tutorialTimeSpeed = 1f;

                        this.tutorialTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.tutorialTimer >= 400f)
                        {
                            this.tutorialTimer = 0f;
                            this.tutorialPhase += 1;
                        }
                    }
                    else if (this.tutorialPhase == 1)
                    {
                        // Each update closes 10% of the gap; from 1, about 34 updates bring the
                        // speed to 0.15 or below, which starts the 800 ms hold.
                        this.tutorialTimeSpeed = MathHelper.Lerp(this.tutorialTimeSpeed, 0.125f, 0.1f);
                        if (this.tutorialTimeSpeed <= 0.15f)
                        {
                            this.tutorialTimer += gameTime.ElapsedGameTime.Milliseconds;
                            if (this.tutorialTimer >= 800f)
                            {
                                this.tutorialTimer = 0f;
                                this.tutorialPhase += 1;
                            }
                        }
                    }
                    else
                    {
                        // Easing back also takes about 34 updates to reach 0.975, where the loop
                        // restarts.
                        this.tutorialTimeSpeed = MathHelper.Lerp(this.tutorialTimeSpeed, 1f, 0.1f);
                        if (this.tutorialTimeSpeed >= 0.975f)
                        {
                            this.tutorialTimer = 0f;
                            this.tutorialPhase = 0;
                        }
                    }

                    // Applied after every phase, so this demo never moves or fades the figure;
                    // only the firing rate and bullet speed change.
                    this.wrynOffset = new Vector2(160, 20) * 4f;

                    this.wrynAlpha = 255;
                    this.bulletAlpha = 0;

                    this.wrynWeapon = WrynWeapon.Pistols;
                    // The animation clock is slowed by the speed but never below 0.4x, so shots
                    // come at most every 150 ms (60 / 0.4), while bullets slow down to 25 px per
                    // update.
                    this.wrynAnimTimer += gameTime.ElapsedGameTime.Milliseconds * MathHelper.Clamp(this.tutorialTimeSpeed, 0.4f, 1f);
                    if (this.wrynAnimTimer >= 60f)
                    {
                        if (this.wrynFrameX == 0)
                        {
                            this.wrynFrameX = 1;
                            this.wrynFrameY = 0;
                        }
                        else
                        {
                            this.wrynFrameX = 0;
                            this.wrynFrameY = 1;
                        }

                        #region Get Avaliable Pistol Bullet
                        pistolBullet pBtemp = null;
                        foreach (pistolBullet pBulletTemp in pistolBulletList)
                        {
                            if (pBulletTemp.IsReady)
                            {
                                pBtemp = pBulletTemp;
                                break;
                            }
                        }

                        if (pBtemp == null)
                        {
                            pBtemp = new pistolBullet();
                            this.pistolBulletList.Add(pBtemp);
                        }
                        if (this.wrynFrameX == 1) { pBtemp.Position = this.frontArmPosition; }
                        else { pBtemp.Position = this.backArmPosition; }
                        pBtemp.Position += new Vector2(30, -4) * this.wrynScale;
                        #endregion

                        this.wrynAnimTimer = 0f;
                    }
                    break;
                #endregion

                #region Taunt
                case TutorialType.Taunt:
                    this.tutorialString = MIRIZOResource.GetString("Tutorial_Taunt_GPad");
                    if (!MIRIZOInputEngine.IsUsingGamepad)
                    {
                        this.tutorialString = MIRIZOResource.GetString("Tutorial_Taunt_Keys");
                    }
                    //Console Messages
                    if (Game1.IsConsoleVersion) { this.tutorialString = MIRIZOResource.GetString("Tutorial_Taunt_New_Part1") + "\n" + MIRIZOResource.GetString("Tutorial_Taunt_New_Part2"); }

                    this.wrynWeapon = WrynWeapon.None;
                    this.bulletAlpha = 0;

                    this.currentFaceX = 2;
                    this.currentFaceY = 0;

                    // Taunt loop: idle for 800 ms, taunt frames 0 to 3 on row 2 every 41 ms, hold
                    // frame 3 for 600 ms, show frame 4 for 50 ms.
                    if (this.tutorialPhase == 0)
                    {
                        this.wrynOffset = new Vector2(160, 20) * 4f;
                        this.wrynAlpha = 255;
                        this.bulletAlpha = 0;

                        this.tutorialTimeSpeed = 1f;

                        this.wrynFrameY = 0;
                        this.wrynWeapon = WrynWeapon.None;
                        this.wrynAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.wrynAnimTimer >= 125f)
                        {
                            this.wrynFrameX++;
                            this.wrynAnimTimer = 0f;
                        }
                        if (this.wrynFrameX < 0 || this.wrynFrameX > 2) { this.wrynFrameX = 0; }

                        this.tutorialTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.tutorialTimer >= 800f)
                        {
                            this.wrynFrameX = 0;
                            this.wrynFrameY = 2;
                            this.wrynAnimTimer = 0f;
                            this.tutorialTimer = 0f;
                            this.tutorialPhase += 1;
                        }
                    }
                    else if (this.tutorialPhase == 1)
                    {
                        this.wrynAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.wrynAnimTimer >= 41f)
                        {
                            this.wrynFrameX++;
                            this.wrynAnimTimer = 0f;
                        }
                        if (this.wrynFrameX >= 3)
                        {
                            this.wrynFrameX = 3;
                            this.wrynAnimTimer = 0f;

                            this.tutorialTimer = 0f;
                            this.tutorialPhase += 1;
                        }
                    }
                    else if (this.tutorialPhase == 2)
                    {
                        this.wrynFrameX = 3;
                        this.wrynFrameY = 2;

                        this.tutorialTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.tutorialTimer >= 600f)
                        {
                            this.wrynFrameX = 4;
                            this.wrynFrameY = 2;
                            this.tutorialTimer = 0f;
                            this.tutorialPhase += 1;
                        }
                    }
                    else
                    {
                        this.tutorialTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if (this.tutorialTimer >= 50f)
                        {
                            this.tutorialTimer = 0f;
                            this.tutorialPhase = 0;
                        }
                    }
                    break;
                #endregion

                #region Level6_Taunt
                case TutorialType.Level6_Taunt:
                    // A text-and-face panel with no figure; outside the console version this case
                    // leaves tutorialString as it was.
                    this.isAnimatedTutorial = false;

                    this.currentFaceX = 1;
                    this.currentFaceY = 0;

                    //Console Messages
                    if (Game1.IsConsoleVersion) { this.tutorialString = MIRIZOResource.GetString("Hint_Taunt_Wryn_FirstPart_New") + "\n" + MIRIZOResource.GetString("Hint_Taunt_Wryn_SecondPart_New") + "\n" + MIRIZOResource.GetString("Hint_Taunt_Wryn_LastPart"); }
                    break;
                #endregion

                #region White_AirDash
                case TutorialType.White_AirDash:
                    this.isAnimatedTutorial = false;

                    // Cell (11, 2) matches face number 35, the one used for White's death lines.
                    this.currentFaceX = 11;
                    this.currentFaceY = 2;

                    this.tutorialString = MIRIZOResource.GetString("Tutorial_White_GPad");
                    if (!MIRIZOInputEngine.IsUsingGamepad)
                    {
                        this.tutorialString = MIRIZOResource.GetString("Tutorial_White_Keys");
                    }
                    //Console Messages
                    if (Game1.IsConsoleVersion) { this.tutorialString = MIRIZOResource.GetString("Tutorial_White_New_Part1") + "            " + MIRIZOResource.GetString("Tutorial_White_New_Part1B") + "\n" + MIRIZOResource.GetString("Tutorial_White_New_Part2"); }
                    break;
                #endregion

                #region Valentine_AirDash
                case TutorialType.Valentine_AirDash:
                    this.isAnimatedTutorial = false;

                    // Cell (7, 1) corresponds to face number 19 in the 12-column grid.
                    this.currentFaceX = 7;
                    this.currentFaceY = 1;

                    this.tutorialString = MIRIZOResource.GetString("Tutorial_Valentine_GPad");
                    if (!MIRIZOInputEngine.IsUsingGamepad)
                    {
                        this.tutorialString = MIRIZOResource.GetString("Tutorial_Valentine_Keys");
                    }
                    //Console Messages
                    if (Game1.IsConsoleVersion) { this.tutorialString = MIRIZOResource.GetString("Tutorial_Valentine_New_Part1") + "\n" + MIRIZOResource.GetString("Tutorial_Valentine_New_Part2"); }
                    break;
                #endregion
            }
        }

        /// <summary>
        /// Draws the tutorial text with the same shadow offsets as dialogue, adds a control icon on
        /// console builds, then the animated figure and reflect projectile for demo types.
        /// </summary>
        private void drawTutorial(SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(this.dialogueFont, this.tutorialString, new Vector2(366, IJCHUDEngine.HudBounds.Bottom - 126f), Color.Gray);
            spriteBatch.DrawString(this.dialogueFont, this.tutorialString, new Vector2(370, IJCHUDEngine.HudBounds.Bottom - 130f), Color.Black);

            if (Game1.IsConsoleVersion)
            {
                // Icons are placed at this anchor plus (width of part 1 + 40, 20); for example a
                // 200 px part 1 puts the icon at x 606.
                Vector2 defaultThumbstickPosition = new Vector2(366, IJCHUDEngine.HudBounds.Bottom - 128f);

                switch (this.tutorialType)
                {
                    case TutorialType.Movement:
                        // Only the first console part is measured, since the icon goes right after
                        // it; the button drawn depends on the player's saved gamepad bindings.
                        int lStickOffset = (int)this.dialogueFont.MeasureString(MIRIZOResource.GetString("Tutorial_Move_New_Part1")).X;
                        MIRIZOInputEngine.DrawSmallThumbstick(spriteBatch, defaultThumbstickPosition + new Vector2(lStickOffset + 40, 20), true, Color.White);
                        break;
                    case TutorialType.Jumping:
                        int aButtonOffset = (int)this.dialogueFont.MeasureString(MIRIZOResource.GetString("Tutorial_Jump_New_Part1")).X;
                        MIRIZOInputEngine.DrawSmallButton(spriteBatch, defaultThumbstickPosition + new Vector2(aButtonOffset + 40, 20), MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Jump, Color.White);
                        break;
                    case TutorialType.Attacking:
                        int rStickOffset = (int)this.dialogueFont.MeasureString(MIRIZOResource.GetString("Tutorial_Fire_New_Part1")).X;
                        MIRIZOInputEngine.DrawSmallThumbstick(spriteBatch, defaultThumbstickPosition + new Vector2(rStickOffset + 40, 20), false, Color.White);
                        break;
                    case TutorialType.SlowTime:
                        int rtButtonOffset = (int)this.dialogueFont.MeasureString(MIRIZOResource.GetString("Tutorial_Slow_New_Part1")).X;
                        MIRIZOInputEngine.DrawSmallButton(spriteBatch, defaultThumbstickPosition + new Vector2(rtButtonOffset + 40, 20), MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SlowTime, Color.White);
                        break;
                    case TutorialType.Taunt:
                        int lbButtonOffset2 = (int)this.dialogueFont.MeasureString(MIRIZOResource.GetString("Tutorial_Taunt_New_Part1")).X;
                        MIRIZOInputEngine.DrawSmallButton(spriteBatch, defaultThumbstickPosition + new Vector2(lbButtonOffset2 + 40, 20), MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Taunt, Color.White);
                        break;
                    case TutorialType.Level6_Taunt:
                        int lbButtonOffset = (int)this.dialogueFont.MeasureString(MIRIZOResource.GetString("Hint_Taunt_Wryn_FirstPart_New")).X;
                        MIRIZOInputEngine.DrawSmallButton(spriteBatch, defaultThumbstickPosition + new Vector2(lbButtonOffset + 40, 20), MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Taunt, Color.White);
                        break;
                    case TutorialType.White_AirDash:
                        int xButtonOffset = (int)this.dialogueFont.MeasureString(MIRIZOResource.GetString("Tutorial_White_New_Part1")).X;
                        MIRIZOInputEngine.DrawSmallButton(spriteBatch, defaultThumbstickPosition + new Vector2(xButtonOffset + 40, 20), MIRIZOSaveGameEngine.CurrentData.GamePad_Button_AltFire, Color.White);
                        break;
                    case TutorialType.Valentine_AirDash:
                        int aButtonOffset2 = (int)this.dialogueFont.MeasureString(MIRIZOResource.GetString("Tutorial_Valentine_New_Part1")).X;
                        MIRIZOInputEngine.DrawSmallButton(spriteBatch, defaultThumbstickPosition + new Vector2(aButtonOffset2 + 40, 20), MIRIZOSaveGameEngine.CurrentData.GamePad_Button_Jump, Color.White);
                        break;
                }
            }

            // Static panels skip both the figure and the projectile.
            if (this.isAnimatedTutorial)
            {
                this.drawWryn(spriteBatch, Color.White, Vector2.Zero); 

                // 66x66 frames from x 320, centred and scaled 3x; with bulletAlpha zero in the
                // non-reflect demos it draws fully transparent.
                spriteBatch.Draw(this.dialogueTexture, this.BulletPosition,
                    new Rectangle(320 + this.bulletAnimFrameX * 66, 468, 66, 66),
                    new Color(255, 255, 255, (int)this.bulletAlpha), this.bulletRotationRad, 
                    new Vector2(33, 33), this.wrynScale, SpriteEffects.None, 0f);
            }
        }
        #endregion
    }
}
