/*
 * Abstract base for screens that update and draw through virtual hooks, plus a shared animated
 * background of diagonal streaks. Construction runs loadContent, and Reset clears any mini-state,
 * starts the state's music track and stops rumble. Each Update always runs backgroundUpdate, then
 * either forwards to the active mini-state or runs mainUpdate, which by default turns button
 * presses into calls to the input hooks. Draw runs beginDraw and mainDraw, then draws any
 * mini-state in its own sprite batch so it lies on top. The nested GameStateBackground keeps a
 * static pool of 24 streaks and reuses one inactive streak each time a random timer expires.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Bleed_II
{
    public abstract class MIRIZOGameState
    {
        /// <summary>
        /// Overrides of loadContent run before the derived constructor body, so they can use
        /// derived field initializers but not values set in that body.
        /// </summary>
        public MIRIZOGameState()
        {
            loadContent();
        }
        
        
        /// <summary>
        /// Derived states may replace this track; Reset passes it to the audio engine.
        /// </summary>
        protected string musicTrack="bgm_menu";

        /// <summary>
        /// Draws nothing unless this is the console version, and lays out in a 320x180 grid scaled
        /// by 4. With drawOnBottom, the A button sits at (88, 656) with OK to its right, and the B
        /// button at (1192, 656) with Back right-aligned at x 1160.
        /// </summary>
        public static void DrawOkayAndBack(SpriteBatch spriteBatch, bool drawOnBottom=true)
        {
            if(Game1.IsConsoleVersion==false) return;
            Int32 posY = 164;
            if (drawOnBottom == false) posY = 16;
            var txtShadowColour = new Color(100, 0, 102);
            var txtColour = new Color(222, 59, 224);
            MIRIZOInputEngine.DrawSmallButton(spriteBatch, new Vector2(22, posY) * 4, MIRIZOInput_Button.A, Color.White);
            MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(31, posY - 8) * 4, MIRIZOResource.GetString("General_OK_Label"), txtShadowColour, txtColour);
            MIRIZOInputEngine.DrawSmallButton(spriteBatch, new Vector2(298, posY) * 4, MIRIZOInput_Button.B, Color.White);
            MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(290, posY + 10) * 4, MIRIZOResource.GetString("General_Back_Label"), txtShadowColour, txtColour);
        }

        /// <summary>
        /// While this is set, Update skips mainUpdate and Draw overlays the mini-state.
        /// </summary>
        private MiniGameState currentMiniState;
        public MiniGameState CurrentMiniState { get { return currentMiniState; } }


        protected MIRIZOTransition DefaultTransition { get { return Transition_Fade.GetInstance(null, 24); } }



        public void SetMiniState(MiniGameState newMiniState)
        {
            // Compares references cast to object so any overloaded equality is bypassed, and
            // setting the current mini-state again does not reset it.
            if ((object)newMiniState == (object)currentMiniState) return;
            // The mini-state is reset with this owner before it becomes current; passing null just
            // clears it.
            if (newMiniState != null) newMiniState.Reset(this);
            currentMiniState = newMiniState;

        }


        protected virtual void loadContent() { }
        /// <summary>
        /// Reruns loadContent on a built state, so loadContent must tolerate running more than
        /// once.
        /// </summary>
        public virtual void ReloadMenus() { loadContent(); }


        public virtual void Reset()
        {
            SetMiniState(null);

            MIRIZOAudioEngine.PlayMusic(musicTrack);
            MIRIZORumbleEngine.StopAllRumbles();
        }
        
        
        /// <summary>
        /// The background keeps animating under a mini-state, but mainUpdate, and with it input
        /// handling, is paused.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            backgroundUpdate(gameTime);
            if (CurrentMiniState != null)
            {
                CurrentMiniState.BeginUpdate(gameTime);
                return;
            }

            mainUpdate(gameTime);
        }

        protected virtual void backgroundUpdate(GameTime gameTime) { }
        /// <summary>
        /// An override that does not call the base skips processInput and so gets no input hooks.
        /// </summary>
        protected virtual void mainUpdate(GameTime gameTime) { processInput(); }


        #region Methods - Input Processing
        /// <summary>
        /// Processes the game's Input
        /// </summary>
        private void processInput()
        {
            // Input is ignored during a state transition. Otherwise every pressed button fires its
            // hook in the same frame, in the order OK, Cancel, Up, Down, Left, Right.
            if (MIRIZOGameStateEngine.InTransition == true) return;
            if (MIRIZOInputEngine.ButtonPressed_OK == true)
            {
                pressedOK();
            }
            if (MIRIZOInputEngine.ButtonPressed_Cancel == true)
            {
                pressedCancel();
            }
            if (MIRIZOInputEngine.ButtonPressed_Up == true)
            {
                moveUp();
            }
            if (MIRIZOInputEngine.ButtonPressed_Down == true)
            {
                moveDown();
            }
            if (MIRIZOInputEngine.ButtonPressed_Left == true)
            {
                moveLeft();
            }
            if (MIRIZOInputEngine.ButtonPressed_Right == true)
            {
                moveRight();
            }
        }

        protected virtual void moveUp() { }
        protected virtual void moveDown() { }
        protected virtual void moveLeft() { }
        protected virtual void moveRight() { }

        protected virtual void pressedOK() { }
        protected virtual void pressedCancel() { }
        #endregion


        public void Draw(SpriteBatch spriteBatch)
        {
            beginDraw(spriteBatch);
            mainDraw(spriteBatch);
            if (CurrentMiniState != null)
            {
                // Opens a separate batch with point sampling and the resolution transform, so the
                // mini-state is drawn after, and over, mainDraw.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
                CurrentMiniState.Draw(spriteBatch);
                spriteBatch.End();
            }
        }
        protected virtual void beginDraw(SpriteBatch spriteBatch) 
        {
            ResolutionHelper.BeginDraw(); 
        }
        protected virtual void mainDraw(SpriteBatch spriteBatch) { }





        public static class GameStateBackground
        {
            /// <summary>
            /// Incremented by every streak Initialize, so later streaks get higher depths and,
            /// after sorting, are drawn on top.
            /// </summary>
            private static Int32 depthCounter = 0;
            private static Color BgColour { get { return new Color(47, 19, 60); } }
            private static Color TrailColourDark { get { return new Color(71, 18, 78); } }
            private static Color TrailColourLight { get { return new Color(103, 23, 108); } }

            private static List<BackgroundStreak> bgStreakList = new List<BackgroundStreak>();

            private static Single StreakRotationRad { get { return MathHelper.ToRadians(58f); } }
            /// <summary>
            /// Rotates (0, -1) by 58 degrees, giving about (0.848, -0.530), so streaks travel up
            /// and to the right. At speed 10 a head moves about (8.5, -5.3) per update.
            /// </summary>
            private static Vector2 StreakDirection { get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(StreakRotationRad)); } }
            

            private class BackgroundStreak : IComparable<BackgroundStreak>
            {
                /// <summary>
                /// 9999 parks an unused streak far off screen.
                /// </summary>
                private Vector2 center = new Vector2(9999);
                private Vector2 startingPosition = new Vector2(9999);
                /// <summary>
                /// Starts at 0, so a new streak is inactive until Initialize sets its opacity.
                /// </summary>
                private Single colourOpacity;
                private Int32 halfThickness = 1*4;
                private Int32 depth;
                private Single moveSpeed = 1;
                private Color drawColour = Color.White;

                public BackgroundStreak() { }

                public Vector2 StartingPosition { get { return startingPosition; } }

                private void getNewStartPosition()
                {
                    // Next(0, 10) < 4 gives a 40% chance. A left-edge start has X -128 and Y from
                    // 80 to 844. A bottom start has Y 848 and X from -128 to 1148.
                    if (MIRIZOGameStateEngine.MenuRandom.Next(0, 10) < 4)
                    {
                        startingPosition.X = -128;
                        startingPosition.Y = 720 + ((MIRIZOGameStateEngine.MenuRandom.Next(-160, 32) * 4));
                    }
                    else
                    {
                        startingPosition.X = ((MIRIZOGameStateEngine.MenuRandom.Next(-32, 288)) * 4);
                        startingPosition.Y = 720 + 128;
                    }
                }


                public Single ColourOpacity { get { return colourOpacity; } set { colourOpacity = MathHelper.Clamp(value, 0, 1); } }
                public Int32 HalfThickness { get { return halfThickness; } set { halfThickness = (Int32)MathHelper.Clamp(value, 2, 14); } }
                public Int32 Depth { get { return depth; } }
                    

                public Int32 CompareTo(BackgroundStreak obj)
                {
                    // Orders by ascending depth, so older streaks sort first and are drawn
                    // underneath.
                    return this.Depth.CompareTo(obj.Depth);
                }


                public void Initialize()
                {
                    depthCounter++;
                    depth = depthCounter;

                    // Gives 4, 8, 12 or 16, and the setter clamps 16 down to 14.
                    HalfThickness = (MIRIZOGameStateEngine.MenuRandom.Next(0, 4)+1) * 4;
                    ColourOpacity = 1;
                    getNewStartPosition();
                    center = startingPosition;
                    // Speed is 2 to 17 pixels per update, since Next excludes its upper bound.
                    moveSpeed = MIRIZOGameStateEngine.MenuRandom.Next(2, 18);
                    

                    // The random amount blends the light and dark trail colours for this streak.
                    var colourBlendAmount = MIRIZOGameStateEngine.MenuRandom.NextFloat();
                    drawColour = new Color(
                        (Byte)MathHelper.Lerp(TrailColourLight.R, TrailColourDark.R, colourBlendAmount),
                        (Byte)MathHelper.Lerp(TrailColourLight.G, TrailColourDark.G, colourBlendAmount),
                        (Byte)MathHelper.Lerp(TrailColourLight.B, TrailColourDark.B, colourBlendAmount)
                        );
                       

                }

                public Boolean IsActive { get { if (ColourOpacity <= 0f) return false; else return true; } }

                public void Update()
                {
                    // While the head is within 128 pixels past the right or top edge it moves at
                    // full opacity. Once outside, it stops and fades by 0.01 per update, about 100
                    // updates, then is parked and counts as inactive.
                    if (center.X < 1280 + 128 && 
                        center.Y > -128)
                    {
                        ColourOpacity = 1;
                        center += (StreakDirection * moveSpeed);
                    }
                    else
                    {
                        ColourOpacity-=0.01f;

                        if (ColourOpacity <= 0f)
                        {
                            startingPosition = new Vector2(9999);
                            center = startingPosition;
                        }
                    }
                }

                /// <summary>
                /// Alpha follows opacity, so 0.5 gives an alpha of 127.
                /// </summary>
                private Color DrawColourFG { get { return new Color(drawColour.R,drawColour.G,drawColour.B,(Byte)MathHelper.Lerp(0, 255, ColourOpacity)); } }

                /// <summary>
                /// The trail runs from the fixed start point with a length taken from the
                /// start-to-head distance. The head is a slice of the menu texture centred on
                /// column 303 and as wide as twice HalfThickness.
                /// </summary>
                public void Draw(SpriteBatch spriteBatch)
                {
                    //FG
                    spriteBatch.Draw(
                        Game1.Empty,
                        startingPosition,
                        null,
                        DrawColourFG,
                        StreakRotationRad,
                        new Vector2(1, 2), new Vector2(HalfThickness * 4, (center - startingPosition).Length()/2),
                        SpriteEffects.None,
                        0
                        );

                    //Line Head
                    spriteBatch.Draw(
                        MIRIZOGameStateEngine.MenuItemsTexture,
                        center,
                        new Rectangle(303 - HalfThickness, 0, HalfThickness*2, 8*4),
                        DrawColourFG, 
                        StreakRotationRad,
                        new Vector2(HalfThickness, 6*4), 
                        4,
                        SpriteEffects.None,
                        0
                        );
                }
            }




            /// <summary>
            /// Milliseconds left until the next spawn attempt.
            /// </summary>
            private static Single streakSpawnTimer = 0;

            /// <summary>
            /// Rebuilds the pool with 24 inactive streaks, which caps how many can be visible at
            /// once.
            /// </summary>
            public static void Initialize()
            {
                bgStreakList.Clear();

                for (Int32 i = 0; i < 24; i++)
                    bgStreakList.Add(new BackgroundStreak());
            }

            public static void Update(GameTime gameTime)
            {
                foreach (var bgStreak in bgStreakList)
                {
                    bgStreak.Update();
                }


                // Subtracts the whole-millisecond component of the elapsed time.
                streakSpawnTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (streakSpawnTimer <= 0)
                {
                    // The next attempt comes 75 to 749 ms later. If all 24 streaks are active,
                    // nothing spawns, but the timer still restarts.
                    streakSpawnTimer = MIRIZOGameStateEngine.MenuRandom.Next(75, 750);

                    for (Int32 i = 0; i < bgStreakList.Count; i++)
                    {
                        if (bgStreakList[i].IsActive) continue;

                        bgStreakList[i].Initialize();
                        break;
                    }

                    // After the wrap, new streaks get small depths and sort behind older ones
                    // until those fade out.
                    if (depthCounter > 100000)
                        depthCounter = 0;
                }

                // Re-sorted every update so Draw's list order follows depth.
                bgStreakList.Sort();
            }

            /// <summary>
            /// Fills the 1280x720 screen with the base colour, draws the streaks over it, then adds
            /// the saved grey overlay when its amount is positive.
            /// </summary>
            public static void Draw(SpriteBatch spriteBatch)
            {
                spriteBatch.Draw(
                    Game1.Empty, 
                    new Rectangle(0, 0, 1280, 720), 
                    BgColour
                    );

                foreach (var bg in bgStreakList)
                {
                    bg.Draw(spriteBatch);
                }

                if (MIRIZOSaveGameEngine.CurrentData.GreyOverlayAmount > 0)
                    spriteBatch.Draw(Game1.Empty,
                        new Rectangle(0, 0, 1280, 720),
                        MIRIZOSaveGameEngine.CurrentData.GreyOverlayColour);
            }
        }



    }
}
