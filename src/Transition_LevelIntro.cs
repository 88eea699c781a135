/*
 * Runs the level-start intro. It fades to black, then plays a timed sequence: an announcement
 * sound, a purple streak growing across the screen, the level title sliding in from the left, the
 * black fading away, and title and streak leaving to the right. All animation state is static and
 * shared by the one instance, and GetInstance resets it and sets the level number on every call.
 * Inside FadeIn, Update drives the sequence through cinePhase 0 to 3. Draw renders the black
 * overlay, the streak and the title in that order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class Transition_LevelIntro : MIRIZOTransition
    {
        private static Transition_LevelIntro instance;

        /// <summary>
        /// Milliseconds counted within the current phase; reset whenever a phase advances.
        /// </summary>
        private static float cineTimer = 0;
        private static float blackAlpha = 255;
        private static int levelNumber = 0;

        /// <summary>
        /// Step of the FadeIn sequence: 0 holds black, 1 grows the streak and slides the title in,
        /// 2 lets the title linger while black fades, and 3 retracts the streak and moves the title
        /// off screen.
        /// </summary>
        private static int cinePhase = 0;

        private static float levelTitleX = 0;
        private static float levelTitleVelocityX = 0;

        private static Vector2 pinkStreakCenter = Vector2.Zero;
        private static float pinkStreakScale = 0;
        private static float pinkStreakRotationRad;

        /// <summary>
        /// The X that puts the right edge of the 4x-scaled title at 1184. For level 1, a width of
        /// 218 gives 1184 - 872 = 312.
        /// </summary>
        private static int LEVEL_TITLE_START_X
        {
            get
            {
                return 1184 - levelIntroSourceRectangle.Width * 4;
            }
        }
        /// <summary>
        /// Past the 1280-wide screen, so the title is out of view.
        /// </summary>
        private static int LEVEL_TITLE_END_X
        {
            get
            {
                return 1280 + 128;
            }
        }
        private static float LEVEL_TITLE_MIN_VELOCITY_X
        {
            get
            {
                return 0.1f;
            }
        }

        /// <summary>
        /// Region of MenuTitlesTexture holding each level's title graphic. Levels 1 to 6 have their
        /// own region, and any other number, including -1, uses the default one.
        /// </summary>
        private static Rectangle levelIntroSourceRectangle
        {
            get
            {
                switch (levelNumber)
                {
                    case 1:
                        return new Rectangle(254, 334, 218, 24);
                    case 2:
                        return new Rectangle(188, 358, 164, 24);
                    case 3:
                        return new Rectangle(0, 358, 188, 24);
                    case 4:
                        return new Rectangle(202, 310, 210, 24);
                    case 5:
                        return new Rectangle(0, 334, 254, 24);
                    case 6:
                        return new Rectangle(352, 358, 150, 24);
                    default:
                        return new Rectangle(0, 310, 202, 24);
                }
            }
        }

        /// <summary>
        /// The streak's anchor while it grows, above the top-left corner at (0, -80).
        /// </summary>
        private static Vector2 PINK_STREAK_START
        {
            get
            {
                return new Vector2(0, -20) * 4;
            }
        }
        /// <summary>
        /// Far end of the fully grown streak: the start point plus a 1400-long vector rotated 102
        /// degrees, roughly (1369, 211), off the right side.
        /// </summary>
        private static Vector2 PINK_STREAK_END
        {
            get
            {
                return PINK_STREAK_START + Vector2.Transform(new Vector2(0, -PINK_STREAK_TARGET_SCALE), 
                    Matrix.CreateRotationZ(PINK_STREAK_ROTATION_RAD));
            }
        }
        private static float PINK_STREAK_TARGET_SCALE
        {
            get
            {
                return 1400;
            }
        }
        private static float PINK_STREAK_ROTATION_RAD
        {
            get
            {
                return MathHelper.ToRadians(102);
            }
        }

        private Transition_LevelIntro()
        {
            Initialize();
        }

        /// <summary>
        /// Every call resets the timer, phase and level, even a call that only fetches the
        /// instance. A number of 0 or more then selects the title and parks it just off the left
        /// edge. With the default -1, levelNumber stays -1 and levelTitleX keeps its previous
        /// value.
        /// </summary>
        public static Transition_LevelIntro GetInstance(int levelIntroNumber = -1)
        {
            if (instance == null)
            {
                instance = new Transition_LevelIntro();
            }

            reset();

            if (levelIntroNumber >= 0)
            {
                levelNumber = levelIntroNumber;
                levelTitleX = -levelIntroSourceRectangle.Width * 4;
                blackAlpha = 0;
                pinkStreakScale = 0;
            }

            return instance;
        }

        protected override void Initialize()
        {
            reset();
        }

        /// <summary>
        /// Static so GetInstance can call it both before and after the instance exists.
        /// </summary>
        private static void reset()
        {
            cineTimer = 0;

            cinePhase = 0;
            
            levelNumber = -1;
            blackAlpha = 0;
            pinkStreakScale = 0;
        }

        public override void Update(GameTime gameTime)
        {
            switch (this.State)
            {
                case TransitionState.FadeOut:
                    // Adds 8 per update, so from 0 the screen is fully black after 32 updates. It
                    // then holds black for just over 100 ms before moving to Waiting.
                    blackAlpha = MathHelper.Clamp(blackAlpha + 8, 0, 255);

                    if(blackAlpha >= 255)
                    {
                        blackAlpha = 255;
                        cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if(cineTimer > 100)
                        {
                            this.state = TransitionState.Waiting;
                        }
                    }
                    
                    break;
                case TransitionState.Waiting:
                    blackAlpha = 255;

                    // Clearing the timer and phase here makes every FadeIn start at phase 0.
                    cineTimer = 0;
                    cinePhase = 0;
                    break;
                case TransitionState.FadeIn:
                    // This cheat flag skips the whole intro.
                    if (MIRIZOCheatEngine.Impatient)
                    {
                        this.state = TransitionState.Done;
                        return;
                    }

                    // Amount the streak grows or shrinks per update, and also the title's fastest
                    // slide-in step.
                    float streakGrowth = 128;

                    if (cinePhase == 0)
                    {
                        blackAlpha = 255;
                        cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                        // Phase 0 holds full black for 250 ms, then starts the announcement sound
                        // and phase 1.
                        if (cineTimer >= 250)
                        {
                            MIRIZOAudioEngine.PlaySoundWithoutEffects("Level Announce IN");
                            cineTimer = 0;
                            cinePhase++;
                        }
                    }
                    else if (cinePhase == 1)
                    {
                        blackAlpha = 255;

                        pinkStreakCenter = PINK_STREAK_START;
                        pinkStreakRotationRad = PINK_STREAK_ROTATION_RAD;
                        // Starting from 0 and adding 128 per update, the streak reaches the 1400
                        // cap after 11 updates.
                        pinkStreakScale = MathHelper.Clamp(pinkStreakScale + streakGrowth, 0, PINK_STREAK_TARGET_SCALE);

                        // Eases the title toward its start X: the step is 15% of the remaining
                        // distance, capped at 128 and at least 0.1. For level 1 starting from
                        // -872, the distance is 1184, so 177.6 is capped to 128. Near the target
                        // the step shrinks until it bottoms out at 0.1.
                        float step = MathHelper.Clamp(MathHelper.Lerp(levelTitleX, LEVEL_TITLE_START_X, 0.15f) - levelTitleX, LEVEL_TITLE_MIN_VELOCITY_X, streakGrowth);
                        levelTitleX += step;

                        // Moves on when the title arrives or the easing step has bottomed out at
                        // the minimum, which happens within about 0.67 px of the target.
                        if (levelTitleX >= LEVEL_TITLE_START_X || step <= LEVEL_TITLE_MIN_VELOCITY_X)
                        {
                            cineTimer = 0;
                            cinePhase++;
                        }
                    }
                    else if (cinePhase == 2)
                    {
                        // A slow drift keeps the title moving while it lingers.
                        levelTitleX += LEVEL_TITLE_MIN_VELOCITY_X;

                        pinkStreakScale = MathHelper.Clamp(pinkStreakScale + streakGrowth, 0, PINK_STREAK_TARGET_SCALE);
                        cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                        if(cineTimer >= 100)
                        {
                            // After 100 ms the black overlay begins fading by 8 per update, and it
                            // keeps fading in phase 3.
                            blackAlpha = MathHelper.Clamp(blackAlpha - 8, 0, 255);
                        }
                        if (cineTimer >= 700)
                        {
                            // Re-anchors the streak at its far end and points it back, so the
                            // shrinking in phase 3 pulls it toward the right side rather than
                            // toward the top-left.
                            pinkStreakCenter = PINK_STREAK_END;
                            pinkStreakRotationRad = PINK_STREAK_ROTATION_RAD + MathHelper.ToRadians(180);
                            MIRIZOAudioEngine.PlaySoundWithoutEffects("Level Announce OUT");
                            levelTitleVelocityX = LEVEL_TITLE_MIN_VELOCITY_X;
                            cineTimer = 0;
                            cinePhase++;
                        }
                    }
                    else
                    {
                        blackAlpha = MathHelper.Clamp(blackAlpha - 8, 0, 255);
                        // The title speeds up by 3 per update, capped at 160. Its position stays
                        // clamped between its start X and the end X.
                        levelTitleVelocityX = MathHelper.Clamp(levelTitleVelocityX + 3, 0, streakGrowth + 32);
                        levelTitleX = MathHelper.Clamp(levelTitleX + levelTitleVelocityX, LEVEL_TITLE_START_X, LEVEL_TITLE_END_X);
                        // The streak shrinks by 160 per update, but only once the title moves
                        // faster than 16. That first happens on the sixth update of this phase,
                        // when speed is 0.1 + 3*6 = 18.1.
                        if(levelTitleVelocityX > 16)
                        {
                            pinkStreakScale = MathHelper.Clamp(pinkStreakScale - streakGrowth - 32, 0, PINK_STREAK_TARGET_SCALE);
                        }
                        // Finishes only when the streak is gone, the title is off screen and the
                        // black has cleared.
                        if (pinkStreakScale <= 0 && levelTitleX >= LEVEL_TITLE_END_X && blackAlpha <= 0)
                        {
                            this.state = TransitionState.Done;
                        }
                    }
                    break;
                case TransitionState.Done:
                    // Done keeps everything hidden, with the title parked at x 1280, just outside
                    // the screen.
                    blackAlpha = 0f;
                    pinkStreakScale = 0;
                    levelTitleX = 1280;
                    break;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {

            // The black overlay is drawn first so the streak and title appear on top of it.
            spriteBatch.Draw(
                Game1.Empty,
                new Rectangle(0, 0, 1280, 720),
                new Color(0, 0, 0, (int)(byte)blackAlpha));

            // The streak's width is fixed, its length follows pinkStreakScale, and it is rotated
            // around pinkStreakCenter.
            spriteBatch.Draw(
                Game1.Empty,
                pinkStreakCenter,
                new Rectangle(0, 0, 2, 1),
                new Color(127, 26, 129),
                pinkStreakRotationRad,
                new Vector2(1,1),
                new Vector2(48, pinkStreakScale),
                SpriteEffects.None,
                0);

            spriteBatch.Draw(
                MIRIZOGameStateEngine.MenuTitlesTexture,
                new Vector2(levelTitleX, 64),
                levelIntroSourceRectangle,
                Color.White,
                0,
                Vector2.Zero,
                4,
                SpriteEffects.None,
                0);

            base.Draw(spriteBatch);
        }
    }
}
