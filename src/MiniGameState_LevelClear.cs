/*
 * Shows the end-of-level results screen as a timed cinematic drawn over a darkened copy of the
 * gameplay image. Update steps cinePhase 0 to 9 on millisecond timers held in cineTimer. It slides
 * two title blocks together, locks a logo in place with two confetti bursts, then raises
 * ShownItems one row at a time, and Draw reads that count to decide which rows appear. pressedOK
 * either jumps the reveal straight to phase 9 or, from phase 10 on, writes records and clear
 * flags, saves, may start the next level, and leaves the screen. The level index and the
 * game-clear flag are static and are set by GetInstance; Reset clears only the animation state, so
 * GetInstance must receive them before the screen runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bleed_II.EndlessMode;

namespace Bleed_II
{
    public class MiniGameState_LevelClear : MiniGameState
    {
        #region Background Element Classes

        /// <summary>
        /// One confetti piece. It first zooms toward a target point, then eases into a slow, mostly
        /// downward drift until it falls below the screen. A target equal to Vector2.Zero means
        /// there is no zoom stage, because Update uses Zero to mark the target as reached.
        /// </summary>
        public class CineConfetti
        {
            private Vector2 center = Vector2.Zero;
            private Vector2 velocity = Vector2.Zero;
            private Vector2 targetPosition = Vector2.Zero;
            private Vector2 targetVelocity = Vector2.Zero;
            private float rotationRad;
            private float rotationSpeed;
            private float scale = 4.0f;
            private Color confettiColour = Color.White;
            /// <summary>
            /// Becomes false once the piece has fallen off the bottom. The owner skips dead pieces
            /// in both Update and Draw instead of removing them from the list.
            /// </summary>
            private bool alive;

            public CineConfetti(Vector2 startPos, Vector2 targetPos) { Launch(startPos, targetPos); }

            public bool Alive { get { return alive; } }
            private static float ZOOM_SPEED { get { return 96; } }

            public void Launch(Vector2 startPos, Vector2 targetPos)
            {
                center = startPos;
                targetPosition = targetPos;
                // Next has an exclusive upper bound, so the spin is 4 to 15 degrees per frame, and
                // the next line flips its sign half of the time.
                rotationSpeed = MathHelper.ToRadians(MIRIZOGameStateEngine.MenuRandom.Next(4, 16));
                if (MIRIZOGameStateEngine.MenuRandom.Next(0, 2) == 0) { rotationSpeed *= -1; }
                float rng = MIRIZOGameStateEngine.MenuRandom.NextFloat();
                // The same random value sets both the size (4 to 12) and the drift speed below (6
                // to 12), so larger pieces drift faster.
                scale = MathHelper.Lerp(4.0f, 12.0f, rng);
                // Rotating the up vector (0,-1) by 160 to 199 degrees gives a direction that
                // points mostly down the screen with a small sideways lean either way.
                targetVelocity = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(MIRIZOGameStateEngine.MenuRandom.Next(160, 200)))) * MathHelper.Lerp(6, 12, rng);
                confettiColour = Color.White;
                // Next(0,4) yields 0 to 3. Values 0, 1 and 2 pick the three tints, and 3 leaves
                // the piece white.
                switch (MIRIZOGameStateEngine.MenuRandom.Next(0, 4)) {
                    case 0: confettiColour = new Microsoft.Xna.Framework.Color(252, 54, 255); break;
                    case 1: confettiColour = new Microsoft.Xna.Framework.Color(255, 201, 54); break;
                    case 2: confettiColour = new Microsoft.Xna.Framework.Color(54, 255, 224); break;
                    default: break;
                }
                alive = true;
            }

            public void Update()
            {
                if (targetPosition != Vector2.Zero)
                {
                    // Within 120 pixels (96 * 1.25) of the target, the target is cleared and the
                    // drift stage starts on the next frame. Otherwise the piece moves straight at
                    // the target at 96 pixels per frame. The 120 threshold is larger than one
                    // step, so a piece cannot jump past its target back and forth.
                    if ((center - targetPosition).Length() < (ZOOM_SPEED*1.25f)) { targetPosition = Vector2.Zero;}
                    else { velocity = MIRIZOUtility.NormalizedVectorFacingTarget(center, targetPosition) * ZOOM_SPEED; }
                    // During the zoom the spin runs at a tenth of its speed, and it returns to
                    // full speed once the piece is drifting.
                    rotationRad += rotationSpeed * 0.1f;
                }
                else 
                { 
                    // Launch always sets a direction with a length of at least 6. This branch only
                    // picks a fresh fall direction, at speed 4 to 9, when that direction has been
                    // set to zero.
                    if (targetVelocity == Vector2.Zero) { 
                       targetVelocity = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(MIRIZOGameStateEngine.MenuRandom.Next(160, 200)))) * MIRIZOGameStateEngine.MenuRandom.Next(4, 10);
                    }
                    // Blending 20% per frame turns the 96-pixel-per-frame zoom into the drift over
                    // a few frames instead of changing it at once.
                    velocity = Vector2.Lerp(velocity, targetVelocity, 0.2f); 
                    rotationRad += rotationSpeed;
                }
                center += velocity;
                // A piece dies only while it is moving down and is more than 80 pixels below the
                // 720-pixel-high area that Draw fills. Pieces still rising or zooming past that
                // line stay alive.
                if ((velocity.Y > 0.0f) && (center.Y > (720 + 80))) { alive = false; }
            }

            public void Draw(SpriteBatch spriteBatch) 
            {
                // A copy at half brightness and 5 larger scale is drawn first, so it shows as a
                // dark rim behind the tinted piece drawn next.
                spriteBatch.Draw(Game1.Empty, center, null, new Color(confettiColour.R/2, confettiColour.G/2, confettiColour.B/2), rotationRad, Vector2.One, scale + 5.0f, SpriteEffects.None, 0f);
                spriteBatch.Draw(Game1.Empty, center, null, confettiColour, rotationRad, Vector2.One, scale, SpriteEffects.None, 0f);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Single shared instance, created on first use by GetInstance.
        /// </summary>
        private static MiniGameState_LevelClear instance;
        private MiniGameState_LevelClear() { }

        /// <summary>
        /// Creates the instance if needed. A negative levelJustCleared keeps the stored level, but
        /// gameClear is overwritten on every call and falls back to false. A caller that passes
        /// only a level therefore turns the game-clear art off.
        /// </summary>
        public static MiniGameState_LevelClear GetInstance(int levelJustCleared = -1, bool gameClear = false)
        {
            if (instance == null) { instance = new MiniGameState_LevelClear(); }
            if (levelJustCleared >= 0) { LEVEL_JUST_CLEARED = levelJustCleared; }
            GAME_CLEAR = gameClear;
            return instance;
        }

        #endregion

        #region Properties

        private int CONFETTI_START_RADIUS { get { return 128; } }
        private int CONFETTI_END_RADIUS { get { return 400; } }

        #endregion

        #region Methods

        /// <summary>
        /// Adds 24 pieces. Each one starts at a random angle, 12 to 127 pixels from startPos, and
        /// aims at a random angle, 40 to 399 pixels from endPos. The radius ranges come from
        /// truncating 10% of each radius: (int)12.8 = 12 and 40. Next excludes its upper bound,
        /// which is why the ranges end at 127 and 399.
        /// </summary>
        private void launchConfetti(Vector2 startPos, Vector2 endPos)
        {
            for (int i = 0; i < 24; i++) { confettiList.Add(new CineConfetti(
                startPos + Vector2.Transform(new Vector2(0,-1), Matrix.CreateRotationZ(MathHelper.ToRadians(MIRIZOGameStateEngine.MenuRandom.Next(0, 360)))) *
                    MIRIZOGameStateEngine.MenuRandom.Next((int)(CONFETTI_START_RADIUS * 0.1f), CONFETTI_START_RADIUS),
                endPos + Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(MIRIZOGameStateEngine.MenuRandom.Next(0, 360)))) *
                    MIRIZOGameStateEngine.MenuRandom.Next((int)(CONFETTI_END_RADIUS * 0.1f), CONFETTI_END_RADIUS))); }
        }

        #endregion

        #region Variables

        private static bool newRecord_Time = false;
        private static bool newRecord_Score = false;
        private static int LEVEL_JUST_CLEARED = -1;
        private static bool GAME_CLEAR = false;

        /// <summary>
        /// The logo and rank scales rest at 4, the scale every sprite on this screen uses. Update
        /// eases them back to 4 after each pop.
        /// </summary>
        private static float levelClearScale = 4.0f;
        private static float levelClearShineAlpha = 0.0f;
        private static float overallRankScale = 4.0f;
        private static float overallRankAlpha = 0.0f;

        /// <summary>
        /// Holds -9999 from Reset until phase 3 places the logo, which keeps the logo off screen
        /// during the intro.
        /// </summary>
        private static Vector2 levelClearPosition = Vector2.Zero;
        private static Vector2 introLevelPosition = Vector2.Zero;
        private static Vector2 introClearPosition = Vector2.Zero;

        private List<CineConfetti> confettiList = new List<CineConfetti>();
        
        /// <summary>
        /// Counts time in phase 10 or later while a replay is being watched. After 5000 ms Update
        /// calls pressedOK on its own.
        /// </summary>
        private float arcadeSkipTimer;
        private float cineTimer;
        private int cinePhase;

        #endregion

        #region State Machine Methods

        /// <summary>
        /// Returns all animation values to their start. The title blocks begin 1400 pixels beside
        /// their targets: the LEVEL block to the right and the CLEAR block to the left. Confetti
        /// and record flags are cleared as well. LEVEL_JUST_CLEARED and GAME_CLEAR are left
        /// untouched.
        /// </summary>
        public override void Reset(MIRIZOGameState parent)
        {
            cineTimer = 0.0f;
            cinePhase = 0;
            levelClearScale = 4.0f;
            levelClearShineAlpha = 0f;
            overallRankScale = 4.0f;
            overallRankAlpha = 0.0f;
            levelClearPosition = new Vector2(-9999);

            introLevelPosition = INTRO_LEVEL_TARGET_POS + new Vector2(INTRO_OFFSET_INITIAL, 0);
            introClearPosition = INTRO_CLEAR_TARGET_POS - new Vector2(INTRO_OFFSET_INITIAL, 0);

            confettiList.Clear();

            ShownItems = 0;
            arcadeSkipTimer = 0.0f;
            
            newRecord_Score = false;
            newRecord_Time = false;
            base.Reset(parent);
        }

        private int shownItems;
        /// <summary>
        /// The value is clamped to 0..5, the number of result rows Draw knows. pressedOK's
        /// ShownItems = 99 therefore stores 5 and reveals every row at once.
        /// </summary>
        private int ShownItems { get { return shownItems; } set { shownItems = (int)MathHelper.Clamp(value, 0, 5); } }

        protected override void Update(GameTime gameTime)
        {
            // Reacts only to the frame on which the left button goes down, not while it is held,
            // and ignores clicks during a screen transition. The click is handled before this
            // frame's phase logic runs.
            if (Game1.MouseState.LeftButton == Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                Game1.PreviousMouseState.LeftButton != Microsoft.Xna.Framework.Input.ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
            {
                pressedOK();
            }

            // Level Clear Movie Hardcoded animation
            if (cinePhase == 0) // Fade to black
            {
                // On entry the timer is 0 or less, so the music stops once. Setting the timer to 1
                // stops this from repeating on later frames of the phase.
                if (cineTimer <= 0.0f) { MIRIZOAudioEngine.PlayMusic(null); cineTimer = 1; }
                // ElapsedGameTime.Milliseconds is only the millisecond part of the frame time, so
                // each frame adds a whole number from 0 to 999.
                cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (cineTimer >= 125.0f)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Level Clear Appear");
                    cineTimer = 0.0f;
                    cinePhase++;
                }
            }
            else if (cinePhase == 1) // Slide in LEVEL CLEAR text blocks
            {
                // Each frame moves 12.5% of the remaining distance, capped at 160 pixels (640 *
                // 0.25). From the 1400-pixel start, 0.125 * 1400 = 175 is capped to 160, so the
                // block begins at full speed and slows as it nears the target. The CLEAR block
                // moves by the same amount in the opposite direction, so the two meet at the same
                // time.
                float distToTarget = MathHelper.Clamp(MathHelper.Lerp(introLevelPosition.X, INTRO_LEVEL_TARGET_POS.X, 0.125f) - introLevelPosition.X, -INTRO_MOVE_SPEED_MAX, INTRO_MOVE_SPEED_MAX);
                introLevelPosition.X += distToTarget;
                introClearPosition.X -= distToTarget;
                cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (cineTimer >= 100.0f)
                {
                    // The timer becomes the countdown for phase 2. The game-clear sting gives it
                    // 1350 ms, and other levels get 1000 ms.
                    if (GAME_CLEAR) { MIRIZOAudioEngine.PlayMusic("sting_gameClear"); cineTimer = 1000 + 350; }
                    else { MIRIZOAudioEngine.PlayMusic("sting_levelClear"); cineTimer = 1000; }
                    // Only story levels 0 to 6 played without cheats can show record colours. The
                    // record check here only sets flags for Draw, and the save data is written
                    // later in pressedOK.
                    if (GameState_Playing.IsStoryMode && !MIRIZOCheatEngine.CheatsEnabled && LEVEL_JUST_CLEARED >= 0 && LEVEL_JUST_CLEARED <= 6)
                    {
                        if (MIRIZOStatsEngine.PointsEarned_AfterBonus > MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Score(MIRIZODifficultyEngine.CurrentDifficulty, LEVEL_JUST_CLEARED, Game1.IsCoop))
                        { newRecord_Score = true; }
                        // A stored time of 50 or less counts as having no record, so any finish
                        // time is then treated as a new record.
                        if (MIRIZOStatsEngine.PlayTime_ThisLevel < MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Time(MIRIZODifficultyEngine.CurrentDifficulty, LEVEL_JUST_CLEARED, Game1.IsCoop) ||
                            MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Time(MIRIZODifficultyEngine.CurrentDifficulty, LEVEL_JUST_CLEARED, Game1.IsCoop) <= 50)
                        { newRecord_Time = true; }
                    }

                    cinePhase++;
                }
            }
            else if (cinePhase == 2) // Let LEVEL CLEAR text blocks settle while the sting plays
            {
                float distToTarget = MathHelper.Clamp(MathHelper.Lerp(introLevelPosition.X, INTRO_LEVEL_TARGET_POS.X, 0.125f) - introLevelPosition.X, -INTRO_MOVE_SPEED_MAX, INTRO_MOVE_SPEED_MAX);
                introLevelPosition.X += distToTarget;
                introClearPosition.X -= distToTarget;
                cineTimer -= gameTime.ElapsedGameTime.Milliseconds;
                // The phase ends only when both the sting countdown has run out and the blocks are
                // moving less than 4 pixels per frame. A long slide can therefore extend this
                // phase.
                if (cineTimer <= 0.0f && Math.Abs(distToTarget) < 4) { cinePhase = 3; cineTimer = 0; }
            }
            else if (cinePhase == 3) // Slide both blocks off screen
            {
                // This eases toward the same target at 40% per frame. The step shrinks quickly,
                // and below 6 pixels the two blocks are swapped for the single logo.
                float distToTarget = MathHelper.Clamp(MathHelper.Lerp(introLevelPosition.X, INTRO_LEVEL_TARGET_POS.X, 0.4f) - introLevelPosition.X, -INTRO_MOVE_SPEED_MAX, INTRO_MOVE_SPEED_MAX);
                introLevelPosition.X += distToTarget;
                introClearPosition.X -= distToTarget;
                if (Math.Abs(distToTarget) < 6)
                {
                    // Moving both blocks to -9999 hides them without a separate visibility flag,
                    // in the same way Reset hides the logo.
                    introLevelPosition = new Vector2(-9999);
                    introClearPosition = new Vector2(-9999);
                    levelClearPosition = LEVELCLEAR_POSITION;
                    confettiList.Clear();
                    // The left burst starts at (0, 848), below the bottom-left corner, and heads
                    // for (720, 160). The right burst starts at (1280, 848) and heads for (560,
                    // 160), so the two streams cross over the logo.
                    launchConfetti(new Vector2(128, 720) + new Vector2(-CONFETTI_START_RADIUS, CONFETTI_START_RADIUS), new Vector2(720, 160));
                    launchConfetti(new Vector2(1152, 720) + new Vector2(CONFETTI_START_RADIUS, CONFETTI_START_RADIUS), new Vector2(560, 160));
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Confetti explosion");
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Level Clear lock into place");
                    // The logo pops to scale 6 and shine 1.5. The easing at the end of Update then
                    // pulls both back toward 4 and 0 at 10% per frame.
                    levelClearScale = 6.0f;
                    levelClearShineAlpha = 1.5f;
                    cinePhase++;
                    cineTimer = 0.0f;
                    // A negative start adds 200 ms to the game-clear wait in phase 4. Phases 4 to
                    // 6 do the same with 50 ms.
                    if (GAME_CLEAR) { cineTimer = -200; }
                }
            }
            else if (cinePhase == 4) // LevelClear logo pops up and confetti goes wild
            {
                cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (cineTimer >= 1200.0f)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Text Appear score time damage style etc");
                    // Phases 4 to 8 each add one row, giving ShownItems 1 to 5 after waits of
                    // 1200, 750, 350, 350 and 750 ms.
                    ShownItems += 1;
                    cineTimer = 0;
                    cinePhase++;
                    if (GAME_CLEAR) { cineTimer = -50; }
                }
            }
            else if (cinePhase == 5) // Stage Score
            {
                cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (cineTimer >= 750.0f)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Text Appear score time damage style etc");
                    ShownItems += 1;
                    cineTimer = 0;
                    cinePhase++;
                    if (GAME_CLEAR) { cineTimer = -50; }
                }
            }
            else if (cinePhase == 6) // Stage time
            {
                cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (cineTimer >= 70.0f * 5)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Text Appear score time damage style etc");
                    ShownItems += 1;
                    cineTimer = 0;
                    cinePhase++;
                    if (GAME_CLEAR) { cineTimer = -50; }
                }
            }
            else if (cinePhase == 7) // Damage
            {
                cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (cineTimer >= 70.0f * 5)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Text Appear score time damage style etc");
                    ShownItems += 1;
                    cineTimer = 0;
                    cinePhase++;
                }
            }
            else if (cinePhase == 8) // Style
            {
                cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (cineTimer >= 750.0f)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Grade Appear");
                    // Row 5 is the overall rank. Starting it fully transparent at scale 16 lets
                    // the easing below fade it in and shrink it onto its place.
                    overallRankAlpha = 0.0f;
                    overallRankScale = 16.0f;
                    ShownItems += 1;
                    cineTimer = 0;
                    cinePhase++;
                }
            }
            else if (cinePhase == 9) // Overall
            {
                cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                // A short pause in phase 9. pressedOK ignores clicks here, so the click that
                // skipped the reveal cannot also close the screen.
                if (cineTimer >= 200)
                {
                    cineTimer = 0;
                    cinePhase++;
                }
            }
            else if (MIRIZOReplayEngine.IsWatchingReplay)
            {
                arcadeSkipTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (arcadeSkipTimer >= 5000.0f) { pressedOK(); }
            }

            levelClearScale = MathHelper.Lerp(levelClearScale, 4.0f, 0.1f);
            levelClearShineAlpha = MathHelper.Lerp(levelClearShineAlpha, 0.0f, 0.1f);
            if (overallRankScale > 4.0f)
            {
                // The clamp lowers the starting 16 to 12 on the first frame. After that the scale
                // drops 0.5 per frame until it reaches 4.0, about 17 frames in, where the lock
                // sound plays once. pressedOK sets 4.1 so that the next frame clamps it to 4 and
                // plays the sound immediately.
                overallRankScale = MathHelper.Clamp(overallRankScale - 1 * 0.5f, 4.0f, 12.0f);
                if (overallRankScale <= 4.1f)
                {
                    overallRankScale = 4.0f;
                    // The lock sound is chosen by overall rank: 1–2 bad, 3–4 OK, 5 or higher good.
                    if (MIRIZOStatsEngine.LevelEndRank_Overall <= 2) { MIRIZOAudioEngine.PlaySoundWithoutEffects("Grade Lock into place Bad score"); }
                    else if (MIRIZOStatsEngine.LevelEndRank_Overall <= 4) { MIRIZOAudioEngine.PlaySoundWithoutEffects("Grade Lock into place OK score"); }
                    else { MIRIZOAudioEngine.PlaySoundWithoutEffects("Grade Lock into place GOOD SCORE"); }
                }
            }
            // The alpha rises 24 per frame, so from 0 it reaches 255 in 11 frames (24 * 11 = 264,
            // clamped). It runs every frame, so it only fades after phase 8 sets it to 0.
            overallRankAlpha = MathHelper.Clamp(overallRankAlpha + 24, 0, 255);
            foreach (CineConfetti confetti in confettiList) { if (confetti.Alive) { confetti.Update(); } }

            base.Update(gameTime);
        }

        protected override void pressedOK()
        {
            // Clicks are ignored until the logo has locked in (phase 4). During phases 4 to 8 a
            // click shows all rows and jumps to phase 9. Phase 9 ignores clicks, and any later
            // phase finishes the screen.
            if (cinePhase <= 3 ) { return; }
            else if (cinePhase <= 8) { ShownItems = 99; cinePhase = 9; cineTimer = 0; overallRankScale = 4.1f; }
            else if (cinePhase <= 9) { return; }
            else
            {
                GALVEVIAMessageRecorder.Record_Exhibition("Beat the demo!", true);
                if (GameState_Playing.IsArcadeMode) { MIRIZOStatsEngine.Alert_ArcadeMode_LevelClear(LEVEL_JUST_CLEARED); }
                else if (GameState_Playing.IsEndlessMode) { MIRIZOStatsEngine.Alert_ArcadeMode_LevelClear(MIRIZOEndlessModeEngine.CurrentEnvironmentNumber); MIRIZOEndlessModeEngine.Alert_LevelClear(); }
                else if (GameState_Playing.IsStoryMode)
                {
                    // Receives the save data before any record in this method is written.
                    GameState_Unlocks.SetPreviousData(MIRIZOSaveGameEngine.CurrentData);
                    if (!MIRIZOCheatEngine.CheatsEnabled && LEVEL_JUST_CLEARED >= 0 && LEVEL_JUST_CLEARED <= 6)
                    {
                        // The rank is stored one lower than LevelEndRank_Overall (rank 5 is stored
                        // as 4). It is written only when it beats the stored value. Score and time
                        // use the same tests as the flags set in phase 1, with a stored time of 50
                        // or less counting as empty.
                        if ((MIRIZOStatsEngine.LevelEndRank_Overall - 1) > MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Rank(MIRIZODifficultyEngine.CurrentDifficulty, LEVEL_JUST_CLEARED, Game1.IsCoop))
                        { MIRIZOSaveGameEngine.CurrentData.SetStoryRecord_Rank(MIRIZOStatsEngine.LevelEndRank_Overall - 1, MIRIZODifficultyEngine.CurrentDifficulty, LEVEL_JUST_CLEARED, Game1.IsCoop); }
                        if (MIRIZOStatsEngine.PointsEarned_AfterBonus > MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Score(MIRIZODifficultyEngine.CurrentDifficulty, LEVEL_JUST_CLEARED,Game1.IsCoop))
                        { MIRIZOSaveGameEngine.CurrentData.SetStoryRecord_Score(MIRIZOStatsEngine.PointsEarned_AfterBonus, MIRIZODifficultyEngine.CurrentDifficulty, LEVEL_JUST_CLEARED, Game1.IsCoop); }
                        if (MIRIZOStatsEngine.PlayTime_ThisLevel < MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Time(MIRIZODifficultyEngine.CurrentDifficulty, LEVEL_JUST_CLEARED, Game1.IsCoop) ||
                            MIRIZOSaveGameEngine.CurrentData.GetStoryRecord_Time(MIRIZODifficultyEngine.CurrentDifficulty, LEVEL_JUST_CLEARED, Game1.IsCoop) <= 50)
                        { MIRIZOSaveGameEngine.CurrentData.SetStoryRecord_Time(MIRIZOStatsEngine.PlayTime_ThisLevel, MIRIZODifficultyEngine.CurrentDifficulty, LEVEL_JUST_CLEARED, Game1.IsCoop); }
                    }
                }

                if (GameState_Playing.IsStoryMode || GameState_Playing.IsArcadeMode)
                {
                    if (LEVEL_JUST_CLEARED >= 0 && LEVEL_JUST_CLEARED <= 6)
                    {
                        // Sets the clear flag for the type of the first player only. A player type
                        // that is not listed sets no flag.
                        if (Game1.Player is Player_Rival) { MIRIZOSaveGameEngine.CurrentData.SetRivalLevelClear(LEVEL_JUST_CLEARED); }
                        else if (Game1.Player is Player_ClawedGirl) { MIRIZOSaveGameEngine.CurrentData.SetClawedGirlLevelClear(LEVEL_JUST_CLEARED); }
                        else if (Game1.Player is Player_White) { MIRIZOSaveGameEngine.CurrentData.SetWhiteLevelClear(LEVEL_JUST_CLEARED); }
                        else if (Game1.Player is Player_Valentine) { MIRIZOSaveGameEngine.CurrentData.SetValentineLevelClear(LEVEL_JUST_CLEARED); }
                        else if (Game1.Player is Player_Plucky) { MIRIZOSaveGameEngine.CurrentData.SetPluckyLevelClear(LEVEL_JUST_CLEARED); }
                    }
                }
                MIRIZOSteamHelper.CheckAchievement_LevelClearS(LEVEL_JUST_CLEARED, MIRIZOStatsEngine.LevelEndRank_Overall);
                MIRIZOSteamHelper.CheckAchievement_LevelClearSSS(LEVEL_JUST_CLEARED, MIRIZOStatsEngine.LevelEndRank_Overall);
                MIRIZOSteamHelper.CheckAchievement_StoryClear();

                // Saving happens after every record and clear-flag write above, so all of them are
                // included.
                MIRIZOSaveGameEngine.Save();

                // With the Impatient cheat on, levels 0 to 5 go straight to the next level. Arcade
                // mode enters it directly, and other modes begin it as a mission. Level 6 has no
                // next level, so nothing starts.
                if (MIRIZOCheatEngine.Impatient && LEVEL_JUST_CLEARED >= 0 && LEVEL_JUST_CLEARED <= 6)
                {
                    if (GameState_Playing.IsArcadeMode)
                    {
                        MIRIZOStatsEngine.Alert_ArcadeMode_BeginLevel();
                        switch (LEVEL_JUST_CLEARED)
                        {
                            case 0: GameState_Playing.GetInstance().EnterLevel<Level_2_highway_1>(); break;
                            case 1: GameState_Playing.GetInstance().EnterLevel<Level_3_airship_1>(); break;
                            case 2: GameState_Playing.GetInstance().EnterLevel<Level_4_launch_1>(); break;
                            case 3: GameState_Playing.GetInstance().EnterLevel<Level_5_space_1>(); break;
                            case 4: GameState_Playing.GetInstance().EnterLevel<Level_6_arena_1>(); break;
                            case 5: GameState_Playing.GetInstance().EnterLevel<Level_7_final_1>(); break;
                            default: break;
                        }
                    }
                    else
                    {
                        switch (LEVEL_JUST_CLEARED)
                        {
                            case 0: GameState_Playing.GetInstance().BeginMission<Level_2_highway_1>(); break;
                            case 1: GameState_Playing.GetInstance().BeginMission<Level_3_airship_1>(); break;
                            case 2: GameState_Playing.GetInstance().BeginMission<Level_4_launch_1>(); break;
                            case 3: GameState_Playing.GetInstance().BeginMission<Level_5_space_1>(); break;
                            case 4: GameState_Playing.GetInstance().BeginMission<Level_6_arena_1>(); break;
                            case 5: GameState_Playing.GetInstance().BeginMission<Level_7_final_1>(); break;
                            default: break;
                        }
                    }
                }

                // The index is reset only after the achievement checks and level changes have used
                // it. A later GetInstance call without a level then sees -1, which blocks record
                // writes.
                LEVEL_JUST_CLEARED = -1;
                MIRIZOAudioEngine.PlayMusic(null);
   
                // In endless mode, reaching MaxLevel moves to the endless clear screen with a
                // fade. Every other case just closes this screen.
                if (GameState_Playing.IsEndlessMode) { if (MIRIZOEndlessModeEngine.CurrentEnvironmentNumber >= MIRIZOEndlessModeEngine.MaxLevel) { MIRIZOGameStateEngine.ChangeGameState(GameState_EndlessClear.GetInstance(),  Transition_Fade.GetInstance(null)); } else { CloseMe(); }} else { CloseMe(); }
            }
        }
        /// <summary>
        /// Screen positions of the portrait centres. In co-op, P1 moves left and up to (192, 328)
        /// so P2 at (392, 392) can sit beside it.
        /// </summary>
        private Vector2 CharacterPortraitPos_P1 { get { if (Game1.IsCoop) { return new Vector2(48, 82) * 4; } else { return new Vector2(80, 90) * 4; } } }
        private Vector2 CharacterPortraitPos_P2 { get { return new Vector2(98, 98) * 4; } }

        /// <summary>
        /// Selects the 112x180 cell for a player on TextureLevelClearImages: the column is 112 * n
        /// and the row is 0, 180 or 360. The first matching test wins, and each _P2 test is placed
        /// before its plain counterpart. Any player not listed gets the cell at (0, 0).
        /// </summary>
        private static Rectangle GetSourceRectangleFromPlayer(Player player)
        {
            Rectangle source = new Rectangle(0, 0, 112, 180);

            if (player is Player_Twyn) { source.X = (112 * 1); }
            else if ((player is Player_Rival) || (player is Player_RivalLimited)) { source.X = (112 * 2); }
            else if (player is Player_ClawedGirl_P2) { source.X = (112 * 3); source.Y = 180; }
            else if (player is Player_ClawedGirl) { source.X = (112 * 3); }
            else if (player is Player_White_P2) { source.X = 0; source.Y = 360; }
            else if (player is Player_White) { source.Y = (180 * 1); }
            else if (player is Player_Valentine_P2) { source.X = (112 * 1); source.Y = 360; }
            else if (player is Player_Valentine) { source.X = (112 * 1); source.Y = 180; }
            else if (player is Player_Plucky_P2) { source.X = (112 * 2); source.Y = 360; }
            else if (player is Player_Plucky) { source.X = (112 * 2); source.Y = 180; }
            return source; 
        } // source on TextureLevelClearImages
        /// <summary>
        /// Draws the portrait centred on position at 4x scale, so the 112x180 cell covers 448x720
        /// pixels. The three _P2 variants also get a 112x36 strip 288 pixels (72 * 4) below the
        /// centre. The strip is taken from x 336, with its row 38 pixels lower per variant: 0, 38,
        /// 76.
        /// </summary>
        public static void DrawCharacter(SpriteBatch spriteBatch, Vector2 position, Player player, Color colour)
        {
            spriteBatch.Draw(MIRIZOResource.TextureLevelClearImages, position, GetSourceRectangleFromPlayer(player), colour, 0f, new Vector2(112 / 2, 180 / 2), 4, SpriteEffects.None, 0);
            if (player is Player_White_P2 || player is Player_Valentine_P2 || player is Player_Plucky_P2)
            {
                int yOffset = 0;
                if (player is Player_Valentine_P2) { yOffset = 38; }
                else if (player is Player_Plucky_P2) { yOffset = 76; }
                spriteBatch.Draw(MIRIZOResource.TextureLevelClearImages, position + new Vector2(0, 72) * 4, new Rectangle(336, 360 + yOffset, 112, 36), colour, 0f, new Vector2(112 / 2, 36 / 2), 4, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// The logo sits at (776, 160). The two intro blocks stop at (664, 100) and (820, 216),
        /// offset from it so that they overlap where the logo appears.
        /// </summary>
        private static Vector2 LEVELCLEAR_POSITION { get { return new Vector2(194, 40) * 4; } }
        /// <summary>
        /// Largest slide step per frame, 160 pixels.
        /// </summary>
        private static float INTRO_MOVE_SPEED_MAX = 640f * 0.25f;
        private static float INTRO_OFFSET_INITIAL = 1400f;
        private static float INTRO_OFFSET_OVERSHOOT = 48f * (3f + 1f);
        private static Vector2 INTRO_LEVEL_TARGET_POS { get { return LEVELCLEAR_POSITION + new Vector2(-28, -15) * 4; } }
        private static Vector2 INTRO_CLEAR_TARGET_POS { get { return LEVELCLEAR_POSITION + new Vector2(11, 14) * 4; } }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Background
            spriteBatch.Draw(GameState_Playing.GetInstance().RenderTarget_Gameplay, new Rectangle(0, 0, 1280, 720), Color.White);
            // A black fill at alpha 128 over the gameplay image darkens it behind the results.
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, 128));

            // Main Screen
            foreach (CineConfetti confetti in confettiList) { if (confetti.Alive) { confetti.Draw(spriteBatch); } }

            // The two title blocks are always drawn. Outside phases 1 to 3 they are either beside
            // their targets or parked at -9999.
            if (GAME_CLEAR)
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, introLevelPosition, new Rectangle(0, 474, 136, 32), Color.White,
                    0f, new Vector2(136/2, 32/2), 4f, SpriteEffects.None, 0);
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, introClearPosition, new Rectangle(356, 80, 150, 34), Color.White,
                    0f, new Vector2(150/2, 34/2), 4f, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, introLevelPosition, new Rectangle(356, 46, 150,34), Color.White,
                    0f, new Vector2(150/2, 34/2), 4f, SpriteEffects.None, 0);
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, introClearPosition, new Rectangle(356, 80, 150,34), Color.White,
                    0f, new Vector2(150 / 2, 34 / 2), 4f, SpriteEffects.None, 0);
            }
            // P2's portrait is drawn first, so P1's portrait, drawn after the logo, overlaps it.
            // The grey tint keeps P2 dimmer.
            if (Game1.IsCoop && cinePhase >= 4) { DrawCharacter(spriteBatch, CharacterPortraitPos_P2, Game1.PlayerTwo, new Color(192, 192, 192)); }
            if (GAME_CLEAR)
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, levelClearPosition, new Rectangle(0, 410, 162, 64), Color.White,
                    0.0f, new Vector2(162 / 2, 64 / 2), levelClearScale, SpriteEffects.None, 0);
                if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled)
                {
                    // Drawn only when screen flashing is enabled. The shine of 1.5 gives 382,
                    // which is clamped to 255, so the overlay stays fully opaque until the eased
                    // shine drops below 1, about four frames after the lock.
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, levelClearPosition, new Rectangle(162, 410, 162, 64), new Color(255, 255, 255, (int)(byte)(MathHelper.Clamp(255 * levelClearShineAlpha, 0, 255))),
                     0.0f, new Vector2(162 / 2, 64 / 2), levelClearScale, SpriteEffects.None, 0);
                }
            }
            else
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, levelClearPosition, new Rectangle(0,46,178,68), Color.White,
                    0.0f, new Vector2(178/2, 68/2), levelClearScale, SpriteEffects.None, 0);
                if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled)
                {
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, levelClearPosition, new Rectangle(178, 46, 178, 68), new Color(255, 255, 255, (int)(byte)(MathHelper.Clamp(255*levelClearShineAlpha, 0, 255))),
                     0.0f, new Vector2(178 / 2, 68 / 2), levelClearScale, SpriteEffects.None, 0);
                }
            }
            if (cinePhase >= 4) { DrawCharacter(spriteBatch, CharacterPortraitPos_P1, Game1.Player, Color.White); }
                
            // RIGHT ALIGNED TEXT MODE Y = 432
            {
                #region Draw LevelClear
                // x is the right edge for the labels and y is the centre line of the rows. The
                // labels sit 48 pixels apart at y-56, y-8, y+40 and y+88.
                int x = 864, y = 432;

                // Measure Strings
                string scoreString = MIRIZOResource.GetString("LevelClear_Score_Label");
                string timeString = MIRIZOResource.GetString("LevelClear_Time_Label");
                float timeStringSize = MIRIZOResource.FontMenuItems.MeasureString(timeString).X;
                string damageString = MIRIZOResource.GetString("LevelClear_Damage_Label");
                float damageStringSize = MIRIZOResource.FontMenuItems.MeasureString(damageString).X;
                damageStringSize = Math.Max(timeStringSize, damageStringSize);
                string styleString = MIRIZOResource.GetString("LevelClear_Style_Label");
                float styleStringSize = MIRIZOResource.FontMenuItems.MeasureString(styleString).X;
                // Rank icons are placed left of the widest of the time, damage and style labels.
                // The score label is not measured because its row has no rank icon.
                float overallRankPos = Math.Max(damageStringSize, styleStringSize);

                // The column sits 48 pixels left of the widest label, within 400..656. For
                // example, a 200-pixel label gives 864 - 200 - 48 = 616.
                int overallRankPos2 = (int)MathHelper.Clamp(x - overallRankPos - 48, 400, 656);

                // Draw Items One At A Time
                if (ShownItems >= 1)
                {
                    MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(x, y - 56), scoreString, TextColourBG, TextColourFG);
                    drawStringWithBorder(spriteBatch, MIRIZOResource.FontLevelClearSmall, MIRIZOStatsEngine.PointsEarned_BeforeBonus.ToString(),  new Vector2(228, 76) * 4, TextColourBG, TextColourFG);
                }
                if (ShownItems >= 2)
                {
                    MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(x, y - 8), timeString, TextColourBG, TextColourFG);

                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(221, 97) * 4, new Rectangle(290, 290, 10, 10), Color.White, 
                        0.0f, new Vector2(5, 5), 4, SpriteEffects.None, 0);

                    drawStringWithBorder(spriteBatch, MIRIZOResource.FontLevelClearSmall, MIRIZOStatsEngine.LevelEndMultiplier_Time_AsString, new Vector2(228, 88) * 4, TextColourBG, TextColourFG);

                    // Rank icons are 18x14 cells in column 326, one row per rank, chosen by (rank
                    // - 1) * 14. Rank 1 uses the top row.
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(overallRankPos2, y - 48), new Rectangle(326, (MIRIZOStatsEngine.LevelEndRank_Time-1) * 14, 18, 14), Color.White,
                    0.0f, new Vector2(9, 7), 4, SpriteEffects.None, 0);
                }
                if (ShownItems >= 3)
                {
                    MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(x, y + 40), damageString, TextColourBG, TextColourFG);

                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(221, 109) * 4, new Rectangle(290, 290, 10, 10), Color.White,
                        0.0f, new Vector2(5, 5), 4, SpriteEffects.None, 0);

                    drawStringWithBorder(spriteBatch, MIRIZOResource.FontLevelClearSmall, MIRIZOStatsEngine.LevelEndMultiplier_Damage_AsString, new Vector2(228, 100) * 4, TextColourBG, TextColourFG);

                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(overallRankPos2, y), new Rectangle(326, (MIRIZOStatsEngine.LevelEndRank_Damage-1) * 14, 18, 14), Color.White,
                        0.0f, new Vector2(9, 7), 4, SpriteEffects.None, 0);
                }
                if (ShownItems >= 4)
                {
                    MIRIZOMenuItem.DrawTextWithBorderAlignedRight(spriteBatch, new Vector2(x, y + 88), styleString, TextColourBG, TextColourFG);

                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(221, 121)*4, new Rectangle(290, 290, 10, 10), Color.White,
                        0.0f, new Vector2(5, 5), 4, SpriteEffects.None, 0);

                    drawStringWithBorder(spriteBatch, MIRIZOResource.FontLevelClearSmall, MIRIZOStatsEngine.LevelEndMultiplier_Style_AsString, new Vector2(228, 112) * 4, TextColourBG, TextColourFG);

                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(overallRankPos2, y + 48), new Rectangle(326, (MIRIZOStatsEngine.LevelEndRank_Style - 1) * 14, 18, 14), Color.White,
                        0.0f, new Vector2(9, 7), 4, SpriteEffects.None, 0);
                }
                if (ShownItems >= 5)
                {
                    // The overall rank sprite sits 80 pixels left of the icon column, the Total
                    // label 8 pixels right of it, and the score after the label width plus 24.
                    int overallHUDPos = overallRankPos2 - 80;

                    int overallHUDPos2 = overallHUDPos + 88;
                    string overallString = MIRIZOResource.GetString("LevelClear_Total_Label");
                    int overallTotalStringPos = overallHUDPos2 + (int)MIRIZOResource.FontMenuItems.MeasureString(overallString).X + 24;

                    int posMax = 840;
                    // If the total would start past 840, all three parts shift left by the excess.
                    // The shift is capped at the distance from the rank sprite to x 240. For
                    // example, rank column 616 and a 250-pixel label give 536 + 88 + 250 + 24 =
                    // 898, so everything shifts 58 pixels left.
                    if (overallTotalStringPos > posMax)
                    {
                        int diff = (overallTotalStringPos - posMax);
                        int floor = 240;
                        diff = (int)MathHelper.Clamp(diff, 0, Math.Abs(overallHUDPos - floor));
                        overallHUDPos -= diff;
                        overallHUDPos2 -= diff;
                        overallTotalStringPos -= diff;
                    }

                    Color scoreColour1 = TextColourBG;
                    Color scoreColour2 = TextColourFG;
                    // A new best score, flagged in phase 1, turns the Total label and score to the
                    // record colours.
                    if (newRecord_Score) { scoreColour1 = TextColourBG_NewRecord; scoreColour2 = TextColourFG_NewRecord; }

                    MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(overallHUDPos2, 568), overallString, scoreColour1, scoreColour2);
                    drawStringWithBorder(spriteBatch, MIRIZOResource.FontLevelClearLarge, MIRIZOStatsEngine.PointsEarned_AfterBonus.ToString(), new Vector2(overallTotalStringPos, 536), scoreColour1, scoreColour2);

                    // Overall rank cells are 48x50 in column 344, chosen by (rank - 1) * 50. The
                    // fade alpha and the dropping scale set in Update apply here.
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(overallHUDPos, 584), new Rectangle(344, (MIRIZOStatsEngine.LevelEndRank_Overall-1) * 50, 48, 50), new Color(255,255,255, (int)(byte)overallRankAlpha),
                        0.0f, new Vector2(24 + 3, 16 + 17), overallRankScale, SpriteEffects.None, 0);

                    Color timeColour1 = TextColourBG;
                    Color timeColour2 = TextColourFG;
                    if (newRecord_Time) { timeColour1 = TextColourBG_NewRecord; timeColour2 = TextColourFG_NewRecord; }

                    // The play time line uses the record colours when phase 1 flagged a new best
                    // time.
                    drawSmallerTextWithBorder(spriteBatch, new Vector2(overallHUDPos2, 616), MIRIZOResource.GetString("General_Time_Label") + ": " +
                        MIRIZOUtility.ConvertMillisecondsToTime(MIRIZOStatsEngine.PlayTime_ThisLevel), timeColour1, timeColour2);
                }
                #endregion
            }

            base.Draw(spriteBatch);
        }

        public static Color TextColourBG { get { return new Microsoft.Xna.Framework.Color(100, 0, 102); } }
        public static Color TextColourFG { get { return new Microsoft.Xna.Framework.Color(254, 160, 255); } }
        public static Color TextColourBG_NewRecord { get { return new Microsoft.Xna.Framework.Color(144, 72, 74); } }
        public static Color TextColourFG_NewRecord { get { return new Microsoft.Xna.Framework.Color(254, 214, 110); } }

        /// <summary>
        /// Draws four background copies offset 4 pixels diagonally, then the text itself on top,
        /// giving a solid border. drawCenter goes to DrawString without an origin, so it is the
        /// text's top-left corner.
        /// </summary>
        private static void drawStringWithBorder(SpriteBatch spriteBatch, SpriteFont drawFont, string drawString, Vector2 drawCenter, Color bgColour, Color fgColour)
        {
            spriteBatch.DrawString(drawFont, drawString, drawCenter + new Vector2(-4, -4), bgColour);
            spriteBatch.DrawString(drawFont, drawString, drawCenter + new Vector2(4, -4), bgColour);
            spriteBatch.DrawString(drawFont, drawString, drawCenter + new Vector2(-4, 4), bgColour);
            spriteBatch.DrawString(drawFont, drawString, drawCenter + new Vector2(4, 4), bgColour);
            spriteBatch.DrawString(drawFont, drawString, drawCenter, fgColour);
        }
        /// <summary>
        /// Uses the same border method with 3-pixel offsets and a fixed font, for the small time
        /// line.
        /// </summary>
        private static void drawSmallerTextWithBorder(SpriteBatch spriteBatch, Vector2 textPosition, string text, Color bgColour, Color fgColour)
        {
            spriteBatch.DrawString(MIRIZOResource.FontMenuDescriptions, text, textPosition + new Vector2(-1, 1) * 3, bgColour);
            spriteBatch.DrawString(MIRIZOResource.FontMenuDescriptions, text, textPosition + new Vector2(1, 1) * 3, bgColour);
            spriteBatch.DrawString(MIRIZOResource.FontMenuDescriptions, text, textPosition + new Vector2(1, -1) * 3, bgColour);
            spriteBatch.DrawString(MIRIZOResource.FontMenuDescriptions, text, textPosition + new Vector2(-1, -1) * 3, bgColour);
            spriteBatch.DrawString(MIRIZOResource.FontMenuDescriptions, text, textPosition, fgColour);
        }

        #endregion
    }
}
