/*
 * Plays the ending scene as a singleton game state: fade in from black, play a queue of dialogue
 * lines through the shared dialogue engine, pause, stop the music, fade back to black, then hand
 * over to the credits state. Reset appends the dialogue queue and zeroes the timers, and
 * mainUpdate then moves cinePhase through 0 (fade in), 1 (dialogue), 2 (pause) and 3 (fade out).
 * The OK and Cancel handlers act only in phase 1. Each update also advances the character's blink,
 * mouth and expression timers. mainDraw layers the body, blink and mouth sprites, the dialogue box
 * and the black fade overlay.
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
    /// <summary>
    /// Plays the cimimatic at the end of storymode
    /// </summary>
    public class GameState_StoryClear : MIRIZOGameState
    {
        // Instance
        private static GameState_StoryClear instance; // Instance of the class

        // variables
        private int cinePhase;
        /// <summary>
        /// Opacity of the black overlay drawn over everything: 255 is fully black and 0 is clear.
        /// It is clamped to 0..255 when drawn.
        /// </summary>
        private float cineFadeAlpha = 255f;
        /// <summary>
        /// Milliseconds counted during the pause and after the fade-out reaches full black. It is
        /// zeroed whenever the phase changes.
        /// </summary>
        private float cineTimer;

        // dialogue
        private class CinematicDialogue
        {
            /// <summary>
            /// Pairs one line of text with the expression the character switches to when that line
            /// starts.
            /// </summary>
            public string DialogueLine = string.Empty;	// line of dialogue
            public WrynState NewWrynState;

            public CinematicDialogue( string dialogueLine, WrynState wrynState )
            {
                DialogueLine = dialogueLine;
                NewWrynState = wrynState;
            }
        }
        /// <summary>
        /// Consumed front-first by playNextDialogueLine, so the order of the Add calls in Reset is
        /// the playback order.
        /// </summary>
        private List<CinematicDialogue> cinematicDialogueList = new List<CinematicDialogue>();



        #region Wryn
        // variables
        private WrynState wrynState = WrynState.Idle;

        /// <summary>
        /// Column of the sprite sheet, 114 px wide per column, shared by the body, blink and mouth
        /// rows so the overlays match the current expression.
        /// </summary>
        private int wrynFrameX = 0;
        /// <summary>
        /// Negative while the eyes are open, counting up each update. The blink overlay shows while
        /// the value is at or above zero.
        /// </summary>
        private float wrynBlinkTimer = 0;
        /// <summary>
        /// Counts down in milliseconds. Reaching zero toggles the mouth overlay.
        /// </summary>
        private float wrynMouthTimer = 0;
        /// <summary>
        /// Expression animation timer. In the Ecstatic expression its sign also records which frame
        /// comes next.
        /// </summary>
        private float wrynAnimTimer = 0;
        private enum WrynState
        {
            Idle,
            Happy,
            Ecstatic,
            Thoughtful,
        }
        private bool isWrynBlinking
        {
            get
            {
                // A blink lasts from 0 until the timer passes 64 ms in mainUpdate, then a new
                // negative delay starts.
                return ((wrynBlinkTimer >= 0f) ? true : false);
            }
        }
        private bool isWrynsMouthOpen = true;
        #endregion



        #region Constructor/Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        private GameState_StoryClear()
            : base()
        {
        }
		
        /// <summary>
        /// Creates the single instance on first call and returns that same object afterwards.
        /// </summary>
        public static GameState_StoryClear GetInstance()
		{
            if (instance == null)
            {
                instance = new GameState_StoryClear();
            }

			return instance;
		}

        #endregion



        #region Events

        /// <summary>
        /// Load the neccessary content for this game state
        /// </summary>
        protected override void loadContent()
        {
            base.loadContent();
        }

        /// <summary>
        /// Reset the state back to it's default values
        /// </summary>
        public override void Reset()
        {
            // The first blink happens 1.2 seconds after the scene starts.
            wrynBlinkTimer = -1.2f * MIRIZOTimer.MillisecondsInSecond;
            wrynFrameX = 0;
            wrynAnimTimer = 0f;
            isWrynsMouthOpen = true;
            wrynMouthTimer = 0.5f * MIRIZOTimer.MillisecondsInSecond;
            cineFadeAlpha = 255f;
            cineTimer = 0f;
            cinePhase = 0;

            // Reset appends to the existing list without clearing it first.
            cinematicDialogueList.Add(new CinematicDialogue(
                MIRIZOResource.GetString("StoryClear_WrynDialog1"), WrynState.Ecstatic));

            cinematicDialogueList.Add(new CinematicDialogue(
                MIRIZOResource.GetString("StoryClear_WrynDialog2"), WrynState.Happy));

            cinematicDialogueList.Add(new CinematicDialogue(
                MIRIZOResource.GetString("StoryClear_WrynDialog3"), WrynState.Idle));

            cinematicDialogueList.Add(new CinematicDialogue(
                MIRIZOResource.GetString("StoryClear_WrynDialog4"), WrynState.Happy));

            cinematicDialogueList.Add(new CinematicDialogue(
                MIRIZOResource.GetString("StoryClear_WrynDialog5"), WrynState.Thoughtful));

            cinematicDialogueList.Add(new CinematicDialogue(
                MIRIZOResource.GetString("StoryClear_WrynDialog6"), WrynState.Idle));

            cinematicDialogueList.Add(new CinematicDialogue(
                MIRIZOResource.GetString("StoryClear_WrynDialog7"), WrynState.Happy));

            cinematicDialogueList.Add(new CinematicDialogue(
                MIRIZOResource.GetString("StoryClear_WrynDialog8"), WrynState.Idle));

            cinematicDialogueList.Add(new CinematicDialogue(
                MIRIZOResource.GetString("StoryClear_WrynDialog9"), WrynState.Happy));

            base.Reset();
        }

        /// <summary>
        /// Called when the player presses the OK key 
        /// </summary>
        protected override void pressedOK()
        {
            // Input is ignored during the fades and the pause, so only the dialogue phase can be
            // sped up.
            if (cinePhase != 1)
            {
                return;
            }
            skipDialogue_Single();
            base.pressedOK();
        }

        /// <summary>
        /// Called when the player presses the Cancel key
        /// </summary>
        protected override void pressedCancel()
        {
            if (cinePhase != 1)
            {
                return;
            }
            // Cancel drops every remaining line, which ends the dialogue phase on a later update.
            skipDialogue_All();
            base.pressedCancel();
        }

        /// <summary>
        /// Allows the game to run logic
        /// </summary>
        protected override void mainUpdate(GameTime gameTime)
        {
            // The dialogue engine is updated first, so the IsActive check in phase 1 sees this
            // frame's state.
            MIRIZODialogueEngine.GetInstance().Update(gameTime);

            if (cinePhase == 0) // fade in
            {
                wrynState = WrynState.Ecstatic;

                // While the state engine is still transitioning in, the overlay is held fully
                // black. The fade starts only once the transition ends.
                if (!MIRIZOGameStateEngine.InTransition)
                {
                    // The fade is per frame, not per millisecond: from 255 it takes 128 updates to
                    // pass zero (255 minus 2 × 128 is −1, then set to 0).
                    cineFadeAlpha -= 2f;
                    if (cineFadeAlpha <= 0f)
                    {
                        cineFadeAlpha = 0f;
                        cineTimer = 0f;
                        ++cinePhase;
                    }
                }
                else
                {
                    cineFadeAlpha = 255f;
                }
            }
            else if (cinePhase == 1) // Play Dialogue
            {
                cineFadeAlpha = 0f;

                // A new line is queued only after the engine finishes the previous one. An empty
                // queue returns true and moves on to the pause.
                if ( !MIRIZODialogueEngine.GetInstance().IsActive )
                {
                    bool playDialogueFinished = playNextDialogueLine();
                    if (playDialogueFinished)
                    {
                        ++cinePhase;
                        cineTimer = 0f;
                    }
                }
            }
            else if (cinePhase == 2) // Pregnant pause
            {
                // Freezes a closed-mouth neutral frame. The 9999 ms timers keep the mouth shut and
                // stop Happy frame flips for longer than the 1250 ms pause. The expression switch
                // below still clamps the frame into the current expression's range, for example
                // Happy turns 0 into 2.
                wrynFrameX = 0;
                wrynAnimTimer = 9999;
                isWrynsMouthOpen = false;
                wrynMouthTimer = 9999;

                cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                // The pause lasts one second plus 250 ms of accumulated game time.
                if (cineTimer >= (1f * MIRIZOTimer.MillisecondsInSecond + 250f))
                {
                    // stop music now
                    MIRIZOAudioEngine.PlayMusic(null);
                    cineTimer = 0f;
                    ++cinePhase;
                }
            }
            else // Fade out
            {
                // Fades out at 2 per frame (128 updates from 0), then holds black for one second
                // plus 250 ms before switching to the credits.
                cineFadeAlpha += 2f;
                if (cineFadeAlpha >= 255f)
                {
                    cineFadeAlpha = 255f;
                    cineTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                    if (cineTimer >= (1f * MIRIZOTimer.MillisecondsInSecond + 250f))
                    {
                        MIRIZOGameStateEngine.ChangeGameState(
                            GameState_Credits.GetInstance(),
                            Transition_Fade.GetInstance(null, 10)
                        );
                    }
                }
            }

            // update blink
            wrynBlinkTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
            // When the blink has shown for 64 ms, the next blink is scheduled 600 to 1749 ms away,
            // since Random.Next excludes its upper bound.
            if (wrynBlinkTimer >= 64f)
            {
                wrynBlinkTimer = -MIRIZOGameStateEngine.MenuRandom.Next(600, 1750);
            }

            // update mouth
            wrynMouthTimer -= gameTime.ElapsedGameTime.Milliseconds;
            if (wrynMouthTimer <= 0f)
            {
                // The mouth animates on every update, whether or not a line is being typed.
                isWrynsMouthOpen = !isWrynsMouthOpen;

                // set next time
                wrynMouthTimer = MIRIZOGameStateEngine.MenuRandom.Next(80, 400);
                // After opening, the mouth stays open for 80 to 399 ms. After closing, it stays
                // shut for only 64 to 124 ms.
                if (!isWrynsMouthOpen)
                {
                    wrynMouthTimer = MIRIZOGameStateEngine.MenuRandom.Next(64, 125);
                }
            }

            // update animation
            switch (wrynState)
            {
                // Happy alternates frames 2 and 3 every 250 to 999 ms. Because
                // playNextDialogueLine zeroes the timer, the first flip happens on the first
                // update.
                case WrynState.Happy:
                    wrynAnimTimer -= (float)gameTime.ElapsedGameTime.Milliseconds;
                    if (wrynAnimTimer <= 0f)
                    {
                        // set next time
                        wrynAnimTimer = MIRIZOGameStateEngine.MenuRandom.Next(250, 1000);

                        if (wrynFrameX == 2)
                        {
                            wrynFrameX = 3;
                        }
                        else
                        {
                            wrynFrameX = 2;
                        }
                    }

                    // Forces a frame left over from another expression into 2..3, for example 0
                    // from Idle becomes 2.
                    wrynFrameX = (int)MathHelper.Clamp((float)wrynFrameX, (float)2, (float)(3));
                    break;

                case WrynState.Thoughtful:
                    wrynFrameX = 7;
                    break;

                // Ecstatic cycles 4→6→4→5→4 with 125 ms per frame. On frame 4, a positive timer
                // (arrived from 5) counts down to 6, and a negative timer (arrived from 6) counts
                // up to 5.
                case WrynState.Ecstatic: // blinks n shit
                    {
                        // Update frame-x
                        float cycle = 125f;
                        if (wrynFrameX == 4) // first cycle
                        {
                            if (wrynAnimTimer > 0f)
                            {
                                wrynAnimTimer -= (float)gameTime.ElapsedGameTime.Milliseconds;
                                if (wrynAnimTimer <= 0f)
                                {
                                    wrynFrameX = 6;
                                    wrynAnimTimer = cycle;
                                }
                            }
                            else
                            {
                                wrynAnimTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
                                if (wrynAnimTimer >= 0f)
                                {
                                    wrynFrameX = 5;
                                    wrynAnimTimer = cycle;
                                }
                            }

                            
                        }
                        else // regular smile
                        {
                            wrynAnimTimer -= (float)gameTime.ElapsedGameTime.Milliseconds;
                            if (wrynAnimTimer <= 0f)
                            {
                                wrynAnimTimer = cycle;

                                // Leaving frame 6 negates the timer to −125, so frame 4 next heads
                                // to 5 instead of back to 6.
                                if (wrynFrameX == 6)
                                {
                                    wrynAnimTimer *= -1;
                                }

                                wrynFrameX = 4;
                            }
                        }

                        // Keeps the frame in 4..6 even while the timer has not expired, for
                        // example frame 0 with a 9999 ms timer becomes 4.
                        wrynFrameX = (int)MathHelper.Clamp((float)wrynFrameX, (float)4, (float)(6));
                    }
                    break;

                // Idle and any other value show column 0.
                default: // idle
                    wrynFrameX = 0;
                    break;
            }

            base.mainUpdate(gameTime);
        }

        /// <summary>
        /// Position offset of wryn
        /// </summary>
        private Vector2 wrynPosition
        {
            get
            {
                // Places the body at (640, 424) in the 1280×720 drawing space, matching the 4×
                // sprite scale used below.
                return new Vector2(160f, 106f) * 4f;
            }
        }

        /// <summary>
        /// Position offset of wryn's blinking
        /// </summary>
        private Vector2 wrynBlinkPosition
        {
            get
            {
                // The blink overlay sits 17 sprite pixels (68 screen pixels) above the body's
                // centre.
                return (wrynPosition + new Vector2(0f, -17f)*4f);
            }
        }

        /// <summary>
        /// Position offset of wryn's mouth
        /// </summary>
        private Vector2 wrynMouthPosition
        {
            get
            {
                // The mouth overlay is centred on the body position itself.
                return (wrynPosition + new Vector2(0f, 0f) * 4f);
            }
        }

        /// <summary>
        /// Draw the game state
        /// </summary>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // Point sampling keeps the 4× enlarged pixel art sharp. Coordinates are in a 1280×720
            // space passed through the resolution matrix.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            // Draw Background
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), Color.Black);

            // Draw Wryn
            spriteBatch.Draw(
                MIRIZOResource.TextureMenuAnimations, 
                wrynPosition,
                new Rectangle(wrynFrameX * 114, 588, 114, 150), 
                Color.White, 0f, 
                new Vector2(57f, 75f), 
                (4f), 
                SpriteEffects.None, 0f
            );

            // Draw Blink
            if (isWrynBlinking)
            {
                // The blink row at y 768 is 22 px tall, centred on its origin like the body, so it
                // lines up when drawn at the same scale.
                spriteBatch.Draw(
                    MIRIZOResource.TextureMenuAnimations,
                    wrynBlinkPosition,
                    new Rectangle(wrynFrameX * 114, 768, 114, 22),
                    Color.White, 0f,
                    new Vector2(57f, 11f),
                    (4f),
                    SpriteEffects.None, 0f
                );
            }

            // Draw Mouth
            if (isWrynsMouthOpen)
            {
                // The mouth row at y 738 is 30 px tall and uses the same column as the body.
                spriteBatch.Draw(
                    MIRIZOResource.TextureMenuAnimations,
                    wrynMouthPosition,
                    new Rectangle(wrynFrameX * 114, 738, 114, 30),
                    Color.White, 0f,
                    new Vector2(57f, 15f),
                    (4f),
                    SpriteEffects.None, 0f
                );
            }

            // The dialogue is drawn before the fade overlay, so fading to black also covers the
            // text box.
            MIRIZODialogueEngine.GetInstance().Draw(spriteBatch);

            // Draw screen fade
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, (int)MathHelper.Clamp(cineFadeAlpha, 0f, 255f)));

            spriteBatch.End();

            base.mainDraw(spriteBatch);
        }

        /// <summary>
        /// When the player "skips it all" with multiple dialogue lines, 
        /// simply skip all cinematic dialogue
        /// </summary>
        private void skipDialogue_All()
        {
            // Returns early only when there is nothing left to skip: empty queue, idle dialogue
            // engine and no fade.
            if ( !((cinematicDialogueList.Count > 0)
            || (MIRIZODialogueEngine.GetInstance().IsActive == true)
            || (cineFadeAlpha > 0f) ) )
            {
                return;
            }

            // Resetting the engine drops the line being shown. With the queue then cleared,
            // playNextDialogueLine queues nothing, and phase 1 advances on the next update.
            MIRIZODialogueEngine.GetInstance().Reset();

            cinematicDialogueList.Clear();
            playNextDialogueLine();

            cineFadeAlpha = 0f;
        }

        /// <summary>
        /// Skip the fade, or complete the current dialogue line
        /// </summary>
        private void skipDialogue_Single()
        {
            // A visible fade is cleared first. Otherwise the current line is finished at once
            // rather than skipped.
            if (cineFadeAlpha > 0f)
            {
                cineFadeAlpha = 0f;
            }
            else
            {
                MIRIZODialogueEngine.GetInstance().CompleteLine();
            }
        }

        /// <summary>
        /// Play the next line of dialogue for the storymode clear
        /// </summary>
        private bool playNextDialogueLine()
        {
            // if there are no more lines, finish this cinematic state
            if (cinematicDialogueList.Count <= 0)
            {
                // True tells phase 1 that the dialogue is over.
                return true;
            }

            // A zero timer makes the new expression's animation change frame on its first update.
            wrynAnimTimer = 0f;
            MIRIZODialogueEngine.GetInstance().AddLine(cinematicDialogueList[0].DialogueLine, DialogueFaceType.NoFaceWryn);
            // The expression changes as the line is queued, not when it finishes printing.
            wrynState = cinematicDialogueList[0].NewWrynState;
            cinematicDialogueList.RemoveAt(0);

            return false;
        }

        #endregion
    }
}
