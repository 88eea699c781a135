/*
 * Runs a scrolling credits screen. A single lazily created instance builds, on Reset, a list of
 * text lines, each with a fixed vertical offset. Each update moves one shared scroll offset by 2
 * until it hits a lower bound, and then switches to the extras state. Up or down from either
 * gamepad or the keyboard moves the offset 16 per update and pauses auto-scroll for 5000 ms.
 * Drawing hands the shared offset to every line, which adds its own offset, culls itself and draws
 * outlined centred text. The static font set in loadContent is read by the nested line type, so
 * content must be loaded before the first draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    /// <summary>
    /// Credits screen state: the line list and scroll state live on the one instance handed out by
    /// GetInstance.
    /// </summary>
    public class GameState_BoringCredits : MIRIZOGameState
    {

        /// <summary>
        /// Created on the first GetInstance call; GetInstance does not call Reset, so the line list
        /// stays empty until Reset runs.
        /// </summary>
        static GameState_BoringCredits instance;
        
        /// <summary>
        /// Static so the nested line type's static draw helper can read it; it stays null until
        /// loadContent has run.
        /// </summary>
        static SpriteFont font_credits;
        
        /// <summary>
        /// Protected, so outside code gets the screen only through GetInstance or a subclass; it
        /// sets the inherited musicTrack field to this screen's track key.
        /// </summary>
        protected GameState_BoringCredits()
        {
            musicTrack = "bgm_wryn";
        }

        /// <summary>
        /// Creates the instance on first use and returns that same object on every later call.
        /// </summary>
        public static GameState_BoringCredits GetInstance( )
        {
            if ( instance == null )
            {
                instance = new GameState_BoringCredits();
            }
            return instance;
        }

        /// <summary>
        /// Loads the credits font before handing off to the base loading.
        /// </summary>
        protected override void loadContent()
        {
            font_credits = Game1.Instance.Content.Load<SpriteFont>("Fonts/font_boringCredits");


            //Call base method
            base.loadContent();
        }

        /// <summary>
        /// Left empty; this screen builds no menus to reload.
        /// </summary>
        public override void ReloadMenus()
        {
        }

        /// <summary>
        /// Vertical distance in pixels between rows; every line's offset is a whole multiple of
        /// this.
        /// </summary>
        int SPACE_BETWEEN_LINES { get { return 36; } }

        /// <summary>
        /// Rebuilt by Reset; list order is also draw order.
        /// </summary>
        List<creditsLine> creditsLineList = new List<creditsLine>();

        /// <summary>
        /// Puts scroll at its start value (825) and zeroes the pause timer so auto-scroll begins on
        /// the first update, then rebuilds every line.
        /// </summary>
        public override void Reset()
        {
            ScrollOffsetY = SCROLL_OFFSET_MAX;
            scrollOffsetTimer = 0;

            // Row counter: each Add uses its current value and then post-increments it, and a bare
            // increment leaves a blank row. For example, "Game By" gets row 0 (0 px), the next
            // name row 1 (36 px), the increment at the gap skips row 2, and the next heading lands
            // on row 3 (108 px).
            int newlineInc = 0;

            // Cleared first so that a second Reset does not append a duplicate copy of every line.
            creditsLineList.Clear();
            // The bool picks the palette: true gives the heading colours, false gives the body
            // colours.
            creditsLineList.Add(new creditsLine("Game By", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Owen Hartley", false, SPACE_BETWEEN_LINES * newlineInc++));

            // One blank row between sections.
            newlineInc++;
            creditsLineList.Add(new creditsLine("Original Soundtrack", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Pekka Lindqvist", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            creditsLineList.Add(new creditsLine("Additional Music (The Showdown)", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Taro Yamada", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            creditsLineList.Add(new creditsLine("Sound Design", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Mikko Salonen", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            creditsLineList.Add(new creditsLine("Assisting Sound Designer", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Eero Virtanen", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            creditsLineList.Add(new creditsLine("Mac + Linux Ports", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Sam Porter", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            creditsLineList.Add(new creditsLine("Voice Cast", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Lena Brook (Wryn, Valentine, Red Sprite)", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Mikko Salonen (Rival, Rex Rocket, Stadium Announcer)", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Owen Hartley (Plucky)", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            creditsLineList.Add(new creditsLine("Fonts", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Visitor by Aenigma", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Awesome by Danny Phantom", false, SPACE_BETWEEN_LINES * newlineInc++));

            // License/Credits
            newlineInc += 2;
            // The preceding += 2 leaves two blank rows, a wider gap than the single row between
            // ordinary sections.
            creditsLineList.Add(new creditsLine("The Clawed Girl from They Bleed Pixels", true,
                SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("appears courtesy of Spooky Squid Games Inc.", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Copyright 2010-2017", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            creditsLineList.Add(new creditsLine("Clawed Girl sounds by DARC Productions Inc.", true,
                SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Lead Sound Designer: Dale Fenwick", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Sound Designer: Carl Brandt", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Sound Designer: Neil Ashby", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Sound Designer: Paul Weston", false, SPACE_BETWEEN_LINES * newlineInc++));
            // Added with no blank row before it, so this heading sits directly under the previous
            // name.
            creditsLineList.Add(new creditsLine("Recorded at Blue Sound & Music", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Blue Sound & Music", false, SPACE_BETWEEN_LINES * newlineInc++));

            creditsLineList.Add(new creditsLine("With additional sound effects from", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Felix Novak & Rory Gale", false, SPACE_BETWEEN_LINES * newlineInc++));

            // Two heading-coloured rows in a row form one heading that is split across lines.
            creditsLineList.Add(new creditsLine("The following freesound.org sounds are used under an", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Attribution 3.0 Unported (CC BY 3.0) Creative Commons license:", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("68650 by user soundfan01", false, SPACE_BETWEEN_LINES * newlineInc++));

            creditsLineList.Add(new creditsLine("The following freesound.org sounds are used under a", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Creative Commons Sampling Plus 1.0 Creative Commons license:", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("86019 by user soundfan02", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc += 2;
            creditsLineList.Add(new creditsLine("Sissy", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("appears courtesy of Untold Entertainment Inc.", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc += 2;
            creditsLineList.Add(new creditsLine("Rex Rocket from Rex Rocket", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("appears courtesy of Castle Pixel LLC", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Copyright 2014-2017", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            creditsLineList.Add(new creditsLine("Shutshimi from Shutshimi", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("appears courtesy of Neon Deity Games", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Copyright 2014-2017", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc += 2;
            creditsLineList.Add(new creditsLine("Random Number Generator License", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Copyright (c) 2011 Mutsuo Saito, Makoto Matsumoto, Hiroshima", false, SPACE_BETWEEN_LINES * newlineInc++));

            // This continues the previous line's sentence; long text has to be split by hand,
            // because each entry is drawn as a single unwrapped line.
            creditsLineList.Add(new creditsLine("University and The University of Tokyo. All rights reserved.", false, SPACE_BETWEEN_LINES * newlineInc++));
            newlineInc++;
            // The block below is body-coloured text, with a blank row between paragraphs.
            creditsLineList.Add(new creditsLine("--Redistribution and use in source and binary forms, with or without", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("modification, are permitted provided that the following conditions are met:", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            creditsLineList.Add(new creditsLine("--Redistributions of source code must retain the above copyright", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("notice, this list of conditions and the following disclaimer.", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            creditsLineList.Add(new creditsLine("--Redistributions in binary form must reproduce the above", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("copyright notice, this list of conditions and the following", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("disclaimer in the documentation and/or other materials provided", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("with the distribution.", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            creditsLineList.Add(new creditsLine("Neither the name of the Hiroshima University nor the names of", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("its contributors may be used to endorse or promote products", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("derived from this software without specific prior written permission.", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            // Eleven consecutive rows with no gaps; by the counter they take rows 81 to 91.
            creditsLineList.Add(new creditsLine("THIS SOFTWARE IS PROVIDED BY THE COPYRIGHT HOLDERS AND CONTRIBUTORS", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("'AS IS' AND ANY EXPRESS OR IMPLIED WARRANTIES, INCLUDING, BUT NOT", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("LIMITED TO, THE IMPLIED WARRANTIES OF MERCHANTABILITY AND FITNESS FOR", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("A PARTICULAR PURPOSE ARE DISCLAIMED. IN NO EVENT SHALL THE COPYRIGHT", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("OWNER OR CONTRIBUTORS BE LIABLE FOR ANY DIRECT, INDIRECT, INCIDENTAL,", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("SPECIAL, EXEMPLARY, OR CONSEQUENTIAL DAMAGES (INCLUDING, BUT NOT", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("LIMITED TO, PROCUREMENT OF SUBSTITUTE GOODS OR SERVICES; LOSS OF USE,", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("DATA, OR PROFITS; OR BUSINESS INTERRUPTION) HOWEVER CAUSED AND ON ANY", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("THEORY OF LIABILITY, WHETHER IN CONTRACT, STRICT LIABILITY, OR TORT", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("(INCLUDING NEGLIGENCE OR OTHERWISE) ARISING IN ANY WAY OUT OF THE USE", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("OF THIS SOFTWARE, EVEN IF ADVISED OF THE POSSIBILITY OF SUCH DAMAGE.", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc += 2;
            creditsLineList.Add(new creditsLine("Marketing Assistance", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Maria Lopes", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Julia Berg", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            creditsLineList.Add(new creditsLine("Beta Testing", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Victor Tan", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Nick Hale", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Kim 'Pixel' Ross", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Tom Reed", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Leo Marsh", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Dean Cole", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            creditsLineList.Add(new creditsLine("Thanks", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Maria Lopes", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Ben Carter", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Hugo Mills", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Zoe Hart", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Ray Fisher", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Glen Shaw", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Omar Saleh", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Jack 'Ace' Moore", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Julia Berg", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Ivan Petrov", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Tara Quinn", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Will Brennan", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Mark Ellis", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Tom Reed", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Felix Novak", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Ross Lane", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Leo Marsh", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Mikko Salonen", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            // Passed false, so this lead-in is drawn in body colours, not heading colours.
            creditsLineList.Add(new creditsLine("And Everyone At:", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Bit Bazaar", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Gamma Space", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Indie MEGABOOTH", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("TCAF", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc++;
            creditsLineList.Add(new creditsLine("Special Thanks", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Mom and Dad", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Dee-Dee Doodle", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Kim 'Pixel' Ross", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("My family and friends", false, SPACE_BETWEEN_LINES * newlineInc++));

            newlineInc += 2;
            // Closing block. Counting every increment above, the final line lands on row 144, at
            // offset 5184 px.
            creditsLineList.Add(new creditsLine("...are you still reading?", false, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Congrats! You reached the end!", false, SPACE_BETWEEN_LINES * newlineInc++));
            newlineInc += 2;
            creditsLineList.Add(new creditsLine("Bleed 2", true, SPACE_BETWEEN_LINES * newlineInc++));
            creditsLineList.Add(new creditsLine("Copyright 2017 Owen Hartley", false, SPACE_BETWEEN_LINES * newlineInc++));




            // Base reset runs only after the list is fully built.
            base.Reset();
        }




        /// <summary>
        /// Pixels moved per update; these are not scaled by elapsed time, so scroll speed follows
        /// the update rate.
        /// </summary>
        int SCROLL_SPEED_NORMAL { get { return 2; } }
        int SCROLL_SPEED_FAST { get { return 16; } }

        /// <summary>
        /// Equals -36 * 150 = -5400. The last row (5184 px) reaches y 0 at offset -5184, so the
        /// screen ends 216 px of scrolling after that.
        /// </summary>
        int SCROLL_OFFSET_MIN { get { return (-SPACE_BETWEEN_LINES * 150); } }
        /// <summary>
        /// Start offset: row 0 is first drawn at y 825.
        /// </summary>
        int SCROLL_OFFSET_MAX { get { return 825; } }

        int scrollOffsetY;
        /// <summary>
        /// Every write goes through the setter and is clamped to [-5400, 825]; for example, 820 +
        /// 16 becomes 825. MathHelper.Clamp works on floats, so the result is cast back to int.
        /// </summary>
        int ScrollOffsetY
        {
            get {
                return scrollOffsetY;
            }
            set
            {
                scrollOffsetY = (int)MathHelper.Clamp(value, SCROLL_OFFSET_MIN, SCROLL_OFFSET_MAX);
            }
        }

        /// <summary>
        /// Pause in milliseconds after any manual scroll before auto-scroll resumes.
        /// </summary>
        int SCROLL_DELAY_TIME { get { return 5000; } }
        /// <summary>
        /// Counts down in milliseconds; while it is above zero, auto-scroll is held.
        /// </summary>
        float scrollOffsetTimer;

        /// <summary>
        /// Advances the shared animated background every update, then runs the base background
        /// update.
        /// </summary>
        protected override void backgroundUpdate(GameTime gameTime)
        {
            GameStateBackground.Update(gameTime);
            base.backgroundUpdate(gameTime);
        }

        /// <summary>
        /// Order per update: auto-scroll or timer countdown, then manual input, then the end check,
        /// then the mouse check. Auto-scroll from 825 down to -5400 covers 6225 px at 2 per update,
        /// about 3113 updates.
        /// </summary>
        protected override void mainUpdate(GameTime gameTime)
        {
            // The timer can go below zero; the next update then sees it as not positive and
            // resumes auto-scrolling.
            if (scrollOffsetTimer > 0)
            {
                // Uses only the Milliseconds component of the elapsed TimeSpan, which is whole
                // milliseconds within one second.
                scrollOffsetTimer -= gameTime.ElapsedGameTime.Milliseconds;
            }
            else
            {
                ScrollOffsetY -= SCROLL_SPEED_NORMAL;
            }

            // Any one of these is enough: D-pad up or the left stick past the menu threshold on
            // either gamepad, the Up arrow, or the saved rebindable up key.
            if (MIRIZOInputEngine.gpsPlayerOne.DPad.Up == ButtonState.Pressed ||
                MIRIZOInputEngine.gpsPlayerOne.ThumbSticks.Left.Y >= MIRIZOGameStateEngine.MENU_THUMBSTICK_THRESHHOLD ||

                MIRIZOInputEngine.gpsPlayerTwo.DPad.Up == ButtonState.Pressed ||
                MIRIZOInputEngine.gpsPlayerTwo.ThumbSticks.Left.Y >= MIRIZOGameStateEngine.MENU_THUMBSTICK_THRESHHOLD ||

                Game1.Kbs.IsKeyDown(Keys.Up)  ||
                Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_Up))
            {
                // Raising the offset moves every line down the screen, back toward the start; at
                // 825 the clamp stops it.
                ScrollOffsetY += SCROLL_SPEED_FAST;
                scrollOffsetTimer = SCROLL_DELAY_TIME;
            }
            // The same checks mirrored for down, with the stick compared against the negative
            // threshold.
            if (MIRIZOInputEngine.gpsPlayerOne.DPad.Down == ButtonState.Pressed ||
                MIRIZOInputEngine.gpsPlayerOne.ThumbSticks.Left.Y <= -MIRIZOGameStateEngine.MENU_THUMBSTICK_THRESHHOLD ||

                MIRIZOInputEngine.gpsPlayerTwo.DPad.Down == ButtonState.Pressed ||
                MIRIZOInputEngine.gpsPlayerTwo.ThumbSticks.Left.Y <= -MIRIZOGameStateEngine.MENU_THUMBSTICK_THRESHHOLD ||

                Game1.Kbs.IsKeyDown(Keys.Down) ||
                Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_Down))
            {
                // Lowering the offset moves the lines up, ahead; holding this reaches the end
                // bound 8 times faster than auto-scroll. If up and down are both held, the two
                // steps cancel apart from any clamping in between.
                ScrollOffsetY -= SCROLL_SPEED_FAST;
                scrollOffsetTimer = SCROLL_DELAY_TIME;
            }

            // Because the setter clamps at the minimum, this is true exactly when the offset sits
            // at -5400.
            if (ScrollOffsetY <= SCROLL_OFFSET_MIN)
            {
                creditsOver();
            }

            // Edge-triggered: a button counts only on the update it changes to pressed. A right
            // click also requires that no state transition is in progress, while a left click has
            // no such check.
            if ((Game1.MouseState.LeftButton == ButtonState.Pressed
                && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed)
                || (Game1.MouseState.RightButton == ButtonState.Pressed
                && Game1.PreviousMouseState.RightButton != ButtonState.Pressed
                && !MIRIZOGameStateEngine.InTransition))
            {
                pressedOK();
            }

            // Base update runs last, after this screen's scrolling and exit checks.
            base.mainUpdate(gameTime);
        }

        /// <summary>
        /// Virtual, so a subclass can send the player somewhere else; here it switches to the
        /// extras state's instance.
        /// </summary>
        protected virtual void creditsOver()
        {
            MIRIZOGameStateEngine.ChangeGameState(GameState_MainExtras.GetInstance());
        }
        /// <summary>
        /// OK skips the rest of the credits and leaves the same way the end of the scroll does.
        /// </summary>
        protected override void pressedOK()
        {
            creditsOver();
        }
        /// <summary>
        /// Cancel also leaves through creditsOver, so OK and cancel behave the same here.
        /// </summary>
        protected override void pressedCancel()
        {
            creditsOver();
        }
        /// <summary>
        /// Point sampling keeps the font pixels sharp. The resolution matrix maps the fixed
        /// coordinates the lines use onto the real screen. The background is drawn first so the
        /// text lands on top.
        /// </summary>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            GameStateBackground.Draw(spriteBatch);
            // Every line is visited each frame; lines outside the visible range return early
            // inside Draw.
            foreach (var line in creditsLineList)
            {
                line.Draw(spriteBatch, ScrollOffsetY);
            }
            spriteBatch.End();
        }

        /// <summary>
        /// One row of credits: its text, its palette flag and its offset in pixels from the top of
        /// the list.
        /// </summary>
        class creditsLine
        {
            bool isYellow;
            int yOffset;
            string text = string.Empty;

            public creditsLine(string text, bool isYellow, int yOffset)
            {
                this.text = text;
                this.isYellow = isYellow;
                this.yOffset = yOffset;
            }

            /// <summary>
            /// Outline colour; the flag picks between the two fixed RGB values.
            /// </summary>
            Color bgColour
            {
                get {
                    if (isYellow)
                    {
                        return new Color(99, 64, 55);
                    }
                    else
                    {
                        return new Color(86, 17, 87);
                    }
                }
            }
            /// <summary>
            /// Fill colour, chosen by the same flag as the outline.
            /// </summary>
            Color fgColour
            {
                get {
                    if (isYellow)
                    {
                        return new Color(225, 222, 48);
                    }
                    else
                    {
                        return new Color(252, 54, 255);
                    }
                }
            }

            /// <summary>
            /// Screen y is the shared scroll offset plus this row's offset. For example, at the
            /// start (825), row 60 (2160) sits at 2985 and is drawn, while row 61 (2196) sits at
            /// 3021 and is skipped.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch, int baseY)
            {
                var drawY = baseY + yOffset;
                // Culls rows outside [-128, 3000], which saves nine text draws per hidden row.
                if (drawY > 3000 || drawY < -128) return;

                // Horizontal position is fixed at 640, and the helper centres the text there.
                drawTextWithBorderCentered(spriteBatch, new Vector2(640, drawY), text, bgColour, fgColour);

                
            }


            /// <summary>
            /// Builds the outline by drawing the text eight times in the outline colour, each copy
            /// shifted 4 px in one compass direction, and then draws the fill once at the true
            /// position. With deferred sorting, draws keep their call order, so the fill must come
            /// last to cover the middle.
            /// </summary>
            static void drawTextWithBorderCentered(SpriteBatch spriteBatch, Vector2 textPosition, string text, Color bgColour, Color fgColour)
            {
                MIRIZOUtility.DrawStringCentered(spriteBatch, font_credits, text, textPosition + (new Vector2(-1, -1) * 4), bgColour);
                MIRIZOUtility.DrawStringCentered(spriteBatch, font_credits, text, textPosition + (new Vector2(-1, 1) * 4), bgColour);
                MIRIZOUtility.DrawStringCentered(spriteBatch, font_credits, text, textPosition + (new Vector2(1, 1) * 4), bgColour);
                MIRIZOUtility.DrawStringCentered(spriteBatch, font_credits, text, textPosition + (new Vector2(1, -1) * 4), bgColour);

                // The four straight directions fill the gaps between the four diagonal copies.
                MIRIZOUtility.DrawStringCentered(spriteBatch, font_credits, text, textPosition + (new Vector2(0, -1) * 4), bgColour);
                MIRIZOUtility.DrawStringCentered(spriteBatch, font_credits, text, textPosition + (new Vector2(0, 1) * 4), bgColour);
                MIRIZOUtility.DrawStringCentered(spriteBatch, font_credits, text, textPosition + (new Vector2(1, 0) * 4), bgColour);
                MIRIZOUtility.DrawStringCentered(spriteBatch, font_credits, text, textPosition + (new Vector2(-1, 0) * 4), bgColour);

                // Drawn last so the fill sits over all eight outline copies.
                MIRIZOUtility.DrawStringCentered(spriteBatch, font_credits, text, textPosition, fgColour);
            }
        }











    }

}
