/*
 * Plays a splash sequence as a singleton mini game state: a short black pause, a credits card that
 * fades in, holds and fades out, two title pieces sliding in from opposite sides, then the
 * assembled logo popping in while an iris opens over the screen. Update advances cinePhase, using
 * cineTimer (summed elapsed milliseconds) for timed waits and per-frame steps for fades and
 * slides. Draw reads the same phase to choose what to show. Reset rerolls the credits order and
 * restores positions, alpha, phase and timer so a later showing starts over.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class MiniGameState_Splash : MiniGameState
    {
        /// <summary>
        /// Created on the first GetInstance call and reused afterwards, so its fields carry over
        /// between showings until Reset runs.
        /// </summary>
        private static MiniGameState_Splash instance = null;

        /// <summary>
        /// Rests at 4; set to 6 when the pieces lock together and then eased back toward 4.
        /// </summary>
        static float logoScale = 4.0f;
        static float logoShineAlpha = 0.0f;
        static Vector2 logoPosition = Vector2.Zero;

        public static MiniGameState_Splash GetInstance()
        {
            if (instance == null)
            {
                instance = new MiniGameState_Splash();
            }
            return instance;
        }

        MiniGameState_Splash() : base() { }

        /// <summary>
        /// Positions are authored on a 320x180 grid and multiplied by 4 for a 1280x720 screen, so
        /// (225,35) becomes (900,140).
        /// </summary>
        static Vector2 LOGO_POSITION { get { return new Vector2(225, 35) * 4; } }
        /// <summary>
        /// Per-frame movement cap of 192 pixels for the sliding pieces.
        /// </summary>
        static float INTRO_MOVE_SPEED_MAX { get { return 128.0f * 3 / 2; } }
        static float INTRO_OFFSET_INITIAL { get { return 1400.0f; } }
        static float INTRO_OFFSET_OVERSHOOT { get { return 128.0f; } }
        float CIRCLE_SCALE_MIN { get { return 0.5f; } }
        float CIRCLE_SCALE_MAX { get { return 10.0f; } }
        /// <summary>
        /// Alpha of the central square, 255 at scale 0.5 and falling linearly to 0 at scale 2. For
        /// example, circleScale 1.25 gives (1.25-0.5)/1.5 = 0.5, and Lerp yields 127.5, which
        /// truncates to 127.
        /// </summary>
        byte circleMiddleAlpha { get { return (byte)MathHelper.Lerp(255, 0, (MathHelper.Clamp(circleScale, CIRCLE_SCALE_MIN, 2.0f) - CIRCLE_SCALE_MIN) / (2.0f - CIRCLE_SCALE_MIN)); } }
        /// <summary>
        /// Resolves to (900,140)+(-64,-24) = (836,116).
        /// </summary>
        static Vector2 INTRO_BLEED_TARGET_POS { get { return LOGO_POSITION + new Vector2(-16, -6) * 4; } }
        /// <summary>
        /// Resolves to (900+240,140) = (1140,140).
        /// </summary>
        static Vector2 INTRO_2_TARGET_POS { get { return LOGO_POSITION + new Vector2(60, 0) * 4; } }
        static Vector2 introBleedPosition = Vector2.Zero;
        static Vector2 intro2Position = Vector2.Zero;
        bool joonasFirst;
        int cinePhase = 0;
        float cineTimer = 0;
        int creditsBlackAlpha = 255;

        public override void Reset(MIRIZOGameState parent)
        {
            // Next(0,2) returns 0 or 1, so the credits order is a coin flip.
            if (MIRIZOGameStateEngine.MenuRandom.Next(0, 2) == 1)
            {
                joonasFirst = true;
            }
            else
            {
                joonasFirst = false;
            }
            circleScale = CIRCLE_SCALE_MIN;
            // Both pieces start 1400 pixels from their targets, the first to the right and the
            // second to the left.
            introBleedPosition = INTRO_BLEED_TARGET_POS + new Vector2(INTRO_OFFSET_INITIAL, 0);
            intro2Position = INTRO_2_TARGET_POS - new Vector2(INTRO_OFFSET_INITIAL, 0);
            creditsBlackAlpha = 255;
            cinePhase = 0;
            cineTimer = 0;
            base.Reset(parent);
        }

        float circleScale = 1.0f;

        protected override void Update(GameTime gameTime)
        {
            // Phase 0 holds a plain black screen for 250 ms.
            if (cinePhase == 0)
            {
                cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (cineTimer >= 250.0f)
                {
                    cineTimer = 0;
                    cinePhase++;
                }
            }
            else if (cinePhase == 1)
            {
                // Phase 1 fades the credits in by 16 alpha per frame: 255 reaches 15 after 15
                // frames and clamps to 0 on the 16th. It then holds for 3000 ms.
                if (creditsBlackAlpha > 0)
                {
                    creditsBlackAlpha -= 16;
                    if (creditsBlackAlpha <= 0)
                    {
                        creditsBlackAlpha = 0;
                    }
                }
                else
                {
                    cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                    if (cineTimer >= 3000.0f)
                    {
                        cineTimer = 0;
                        cinePhase++;
                    }
                }
            }
            else if (cinePhase == 2)
            {
                // Phase 2 fades back to black the same way and then waits 400 ms. It starts from
                // whatever alpha a click left.
                if (creditsBlackAlpha < 255)
                {
                    creditsBlackAlpha += 16;
                    if (creditsBlackAlpha >= 255)
                    {
                        creditsBlackAlpha = 255;
                    }
                }
                else
                {
                    cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                    if (cineTimer >= 400)
                    {
                        cineTimer = 0;
                        cinePhase++;
                    }
                }
            }
            else if (cinePhase == 3)
            {
                // Phase 3 moves the first piece 20% of the remaining distance toward a point 128
                // pixels past its target, clamped to ±192. From the start the gap is 1528 and 20%
                // is 305.6, so the step clamps to -192. The second piece moves by the mirrored
                // amount so the two stay symmetric. The phase ends once a step falls under 1
                // pixel.
                float moveAmount1 = 0;
                moveAmount1 = MathHelper.Clamp
                    (
                        MathHelper.Lerp(introBleedPosition.X, INTRO_BLEED_TARGET_POS.X - INTRO_OFFSET_OVERSHOOT, 0.2f) - introBleedPosition.X,
                        -INTRO_MOVE_SPEED_MAX,
                        INTRO_MOVE_SPEED_MAX
                    );

                introBleedPosition.X += moveAmount1;
                intro2Position.X -= moveAmount1;

                if (Math.Abs(moveAmount1) < 1.0f)
                {
                    cineTimer = 0;
                    cinePhase++;
                }
            }
            else if (cinePhase == 4)
            {
                // Phase 4 eases back 40% per frame toward the real target. Once a step drops under
                // 8 pixels, both pieces snap exactly onto their targets and the logo pop begins.
                float moveAmount2 = 0;
                moveAmount2 = MathHelper.Clamp
                    (
                        MathHelper.Lerp(introBleedPosition.X, INTRO_BLEED_TARGET_POS.X, 0.4f) - introBleedPosition.X,
                        -INTRO_MOVE_SPEED_MAX,
                        INTRO_MOVE_SPEED_MAX
                    );

                introBleedPosition.X += moveAmount2;
                intro2Position.X -= moveAmount2;

                if (Math.Abs(moveAmount2) < 8.0f)
                {
                    introBleedPosition = INTRO_BLEED_TARGET_POS;
                    intro2Position = INTRO_2_TARGET_POS;
                    cinePhase++;
                    cineTimer = 0;
                    logoScale = 6.0f;
                    logoShineAlpha = 1.5f;
                }
            }
            else
            {
                // Each frame, scale and shine close 15% of their gap to 4 and 0. Draw clamps shine
                // above 1 to 255, so the overlay stays fully lit for the first frames.
                logoScale = MathHelper.Lerp(logoScale, 4.0f, 0.15f);
                logoShineAlpha = MathHelper.Lerp(logoShineAlpha, 0.0f, 0.15f);
                // cineTimer is not cleared here, so after 75 ms the circle grows 0.75 every frame.
                // From 0.5, the 13th step reaches 10.25 and triggers CloseMe.
                cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (cineTimer >= 75.0f)
                {
                    circleScale += 0.75f;
                    if (circleScale >= CIRCLE_SCALE_MAX)
                    {
                        CloseMe();
                    }
                }
            }

            // Fires only on the frame the left button goes down, and not while the state engine is
            // in a transition.
            if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition)
            {
                pressedOK();
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Only the credits hold phase reacts, jumping straight to the fade-out.
        /// </summary>
        protected override void pressedOK()
        {
            if (cinePhase == 1)
            {
                cinePhase = 2;
                cineTimer = 0;
            }
            base.pressedOK();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // A black square at screen centre (640,360), scaled by 128 times circleScale, whose
            // alpha comes from circleMiddleAlpha.
            spriteBatch.Draw
            (
                Game1.Empty,
                new Vector2(160, 90) * 4,
                null,
                new Color(0, 0, 0, (int)circleMiddleAlpha),
                0,
                Vector2.One,
                128.0f * circleScale,
                SpriteEffects.None,
                0
            );
            // Four black bars leave a hole extending 80*circleScale pixels around the centre. At
            // scale 0.5 the hole is 80x80; at 10 the bars start beyond the screen edges.
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 360 - (int)(80.0f * circleScale)), Color.Black);
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 360 + (int)(80.0f * circleScale), 1280, 360), Color.Black);
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 640 - (int)(80.0f * circleScale), 720), Color.Black);
            spriteBatch.Draw(Game1.Empty, new Rectangle(640 + (int)(80.0f * circleScale), 0, 640, 720), Color.Black);
            // Four copies of one sprite, rotated by 0, 90, 180 and 270 degrees about the same
            // origin, form the ring around the hole.
            for (int i = 0; i < 4; i++)
            {
                spriteBatch.Draw
                (
                    MIRIZOResource.TextureMenuAnimations,
                    new Vector2(160, 90) * 4,
                    new Rectangle(912, 588, 94, 94),
                    Color.White,
                    MathHelper.ToRadians(i * 90),
                    new Vector2(91, 91),
                    circleScale,
                    SpriteEffects.None,
                    0
                );
            }

            // The shine overlay is drawn only when the saved ScreenFlashingEnabled setting is on.
            if (cinePhase >= 5)
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, LOGO_POSITION, new Rectangle(0, 0, 172, 46), Color.White, 0, new Vector2(86, 23), logoScale, SpriteEffects.None, 0);
                if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled)
                {
                    spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, LOGO_POSITION, new Rectangle(224, 0, 172, 46), new Color(255, 255, 255, (int)(byte)MathHelper.Clamp(255 * logoShineAlpha, 0, 255)), 0, new Vector2(86, 23), logoScale, SpriteEffects.None, 0);
                }
            }
            else if (cinePhase >= 3)
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, introBleedPosition, new Rectangle(0, 114, 140, 36), Color.White, 0, new Vector2(70, 18), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, intro2Position, new Rectangle(172, 0, 52, 46), Color.White, 0, new Vector2(26, 23), 4, SpriteEffects.None, 0);
            }
            else if (cinePhase >= 1)
            {
                spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), Color.Black);
                spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(160, 50) * 4, new Rectangle(322, 948, 206, 76), Color.White, 0, new Vector2(103, 38), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(160, 100) * 4, new Rectangle(0, 972, 106, 46), Color.White, 0, new Vector2(51, 23), 4, SpriteEffects.None, 0);
                int joonasCredits = 0;
                // Shifting the source rectangles by 106 swaps the two name sprites: x=424 takes
                // 106 or 212, and x=976 takes the other.
                if (joonasFirst)
                {
                    joonasCredits = 106;
                }
                spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(106, 148) * 4, new Rectangle(106 + joonasCredits, 972, 106, 46), Color.White, 0, new Vector2(53, 23), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(MIRIZOResource.TextureMenuAnimations, new Vector2(244, 148) * 4, new Rectangle(212 - joonasCredits, 972, 106, 46), Color.White, 0, new Vector2(53, 23), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, (int)(byte)creditsBlackAlpha));
            }

            base.Draw(spriteBatch);
        }
    }
}
