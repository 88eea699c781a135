using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Bleed_II
{
    //this state displays the Game Over Screen, which is an effect emulating a dying TV screen.
    //it plays several sound effects on its own, and moves between different stages with timers
    public class GameState_GameOver : MIRIZOGameState
    {
        //make this class a singleton for global access
        private static GameState_GameOver instance;

        //the static texture for the TV static effect
        private Texture2D staticEffect;
        private Texture2D gameOverTexture;

        //alpha of the static effect
        private byte staticAlpha = 0;
        private byte scanLineAlpha = 0;
        private byte whiteAlpha = 0;
        private byte gameOverAlpha = 0;

        //flash alpha
        private byte flashAlpha = 255;

        //the phase of the death order.
        private int gameOverPhase;

        //the timer for the current phase
        private float gameOverTimer;

        //the scale of the static effect
        private Vector2 staticScale = Vector2.One;

        //the minimum X and Y scale multipliers for the static effect
        private const float STATIC_SCALE_MIN_X = 0.025f;
        private const float STATIC_SCALE_MIN_Y = 0.025f;

        //how fast the static effect lerps its scale
        private const float STATIC_SCALE_LERP_SPEED = 0.4f;

        //the X,Y,W,H of the source rectangle for the static effect, used for randomization
        private Rectangle staticTextureBounds = new Rectangle(0, 0, 320, 180);

        //Scan lines at various positions, scrolling on their own
        private int scanLineA, scanLineB, scanLineC, scanLineD;
        private int ScanLineA
        {
            get { return scanLineA; }
            set
            {
                scanLineA = value;
                // The scan line wraps within -128..848, a span of 976 (720 + 256). For example,
                // 849 becomes -127 and -129 becomes 847, so a line leaves one edge of the 720-high
                // screen fully off-screen and re-enters from the other.
                if (scanLineA < -128)
                    scanLineA += 720 + 256;

                if (scanLineA > 848)
                    scanLineA -= 720 + 256;
            }
        }
        //Scan lines at various positions, scrolling on their own
        private int ScanLineB
        {
            get { return scanLineB; }
            set
            {
                scanLineB = value;
                if (scanLineB < -128)
                    scanLineB += 720 + 256;

                if (scanLineB > 848)
                    scanLineB -= 720 + 256;
            }
        }
        //Scan lines at various positions, scrolling on their own
        private int ScanLineC
        {
            get { return scanLineC; }
            set
            {
                scanLineC = value;
                if (scanLineC < -128)
                    scanLineC += 720 + 256;

                if (scanLineC > 848)
                    scanLineC -= 720 + 256;
            }
        }
        //Scan lines at various positions, scrolling on their own
        private int ScanLineD
        {
            get { return scanLineD; }
            set
            {
                scanLineD = value;
                if (scanLineD < -128)
                    scanLineD += 720 + 256;

                if (scanLineD > 848)
                    scanLineD -= 720 + 256;
            }
        }

        //only set up the music track here
        private GameState_GameOver()
        {
            musicTrack = MIRIZOAudioEngine.NULL_MUSIC_CUE;
        }
        
        //get the static instance of this class, or create it if it doesn't exist yet
        public static GameState_GameOver GetInstance()
        {
            //make this class safely accessible to all other classes
            if (instance == null)
            {
                instance = new GameState_GameOver();
            }
            return instance;
        }

        //load your content from the content pipeline
        protected override void loadContent()
        {
            staticEffect = Game1.Instance.Content.Load<Texture2D>("Sprites/Effects/staticEffect");
            gameOverTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/menu_gameOver");
            base.loadContent();
        }

        //reload everything menu-wise
        public override void ReloadMenus() { }

        //reset this state back to its base status, in case the player restarts from game over
        public override void Reset()
        {
            // Each starting value differs from its field initialiser. Static starts faint at 32,
            // the flash at 192, and the scale at 4, which with the 160x90 origin makes a 320x180
            // source cover 1280x720.
            staticAlpha = 32;
            flashAlpha = 192;
            staticScale = new Vector2(4, 4);
            whiteAlpha = 0;
            gameOverAlpha = 0;
            gameOverPhase = 0;
            gameOverTimer = 0;
            scanLineAlpha = 0;
            // The setters are used instead of the fields so the random starts pass through the
            // same wrap rule as the scrolling.
            ScanLineA = MIRIZOGameStateEngine.MenuRandom.Next(0, 150);
            ScanLineB = MIRIZOGameStateEngine.MenuRandom.Next(400, 600);
            ScanLineC = MIRIZOGameStateEngine.MenuRandom.Next(200, 400);
            ScanLineD = MIRIZOGameStateEngine.MenuRandom.Next(500, 700);

            // The fast cheat skips the flash, chime and static fade, starting directly at the
            // collapse with the white box fully opaque.
            if (MIRIZOCheatEngine.FastGameOver)
            {
                gameOverPhase = 4;
                whiteAlpha = 255;
            }

            MIRIZODialogueEngine.GetInstance().Reset();
            // This clears any mini state left from an earlier game over, since the singleton is
            // reused across deaths.
            SetMiniState(null);
            MIRIZOAudioEngine.PauseMusic();
        }

        //the main update method for this state
        protected override void mainUpdate(GameTime gameTime)
        {
            //randomize the source rectangle of the static texture
            staticTextureBounds.X = MIRIZOGameStateEngine.MenuRandom.Next(0, 320);
            staticTextureBounds.Y = MIRIZOGameStateEngine.MenuRandom.Next(0, 180);

            MIRIZODialogueEngine.GetInstance().Update(gameTime);

            //drift all scan lines up and down
            ScanLineA += 1;
            ScanLineB += 1;
            ScanLineC -= 2;
            ScanLineD -= 2;

            //fade in the scan line alpha
            if (scanLineAlpha < 32)
            {
                scanLineAlpha++;
                if (scanLineAlpha >= 32)
                    scanLineAlpha = 32;
            }

            //the first phase: flash white, play the flash SFX
            if (gameOverPhase == 0)
            {
                //play the sound effects only once
                if (gameOverTimer <= 0)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Game Over TV Static Short");
                    MIRIZOAudioEngine.StopLoopingCues();
                    gameOverTimer = 1;
                }

                //fade out the flash effect
                if (flashAlpha - 24 <= 0)
                {
                    flashAlpha = 0;
                    gameOverPhase++;
                    gameOverTimer = 0;
                }
                else
                    flashAlpha -= 24;
            }
            //second phase: wait for the death chime to finish
            else if (gameOverPhase == 1)
            {
                // Milliseconds is only the millisecond component of the elapsed time, so frames of
                // a second or more add less than their real length.
                gameOverTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (gameOverTimer >= 500)
                {
                    gameOverPhase++;
                    gameOverTimer = 0;
                }
            }
            //third phase - fade in the static effect
            else if (gameOverPhase == 2)
            {
                //fade in static
                if (staticAlpha + 4 >= 255)
                {
                    staticAlpha = 255;
                    gameOverPhase++;
                    gameOverTimer = 0;
                }
                else
                    staticAlpha += 4;
            }
            //4th phase - start waiting for channel switching sound effect
            else if (gameOverPhase == 3)
            {
                //increment the timer
                gameOverTimer += gameTime.ElapsedGameTime.Milliseconds;

                //if enough time passes, move on and play the sound effect
                if (gameOverTimer >= 250)
                {
                    //only show the death message if not watching a recorded player
                    if (!MIRIZOReplayEngine.IsWatchingReplay)
                        MIRIZODialogueEngine.GetInstance().SelectDeathMessage();

                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Game Over TV Switch Off");
                    gameOverPhase++;
                    gameOverTimer = 0;
                }
            }
            //5th phase - start the static effect sinking downwards
            else if (gameOverPhase == 4)
            {
                //fade in white alpha as fast as possible
                if (whiteAlpha + 16 >= 255)
                    whiteAlpha = 255;
                else
                    whiteAlpha += 16;

                //sink the static effect
                staticScale.Y = MathHelper.Lerp(staticScale.Y, STATIC_SCALE_MIN_Y, STATIC_SCALE_LERP_SPEED);

                //move on once its close enough
                if (Math.Abs(staticScale.Y - STATIC_SCALE_MIN_Y) < 0.0025f)
                {
                    gameOverPhase++;
                    gameOverTimer = 0;
                }
            }
            //5th and a half phase - start squeezing the static effect
            else if (gameOverPhase == 5)
            {
                //fade in white alpha as fast as possible
                if (whiteAlpha + 16 >= 255)
                    whiteAlpha = 255;
                else
                    whiteAlpha += 16;

                //sink the static effect
                staticScale.Y = MathHelper.Lerp(staticScale.Y, STATIC_SCALE_MIN_Y, STATIC_SCALE_LERP_SPEED);

                //squeeze the static effect
                staticScale.X = MathHelper.Lerp(staticScale.X, STATIC_SCALE_MIN_X, STATIC_SCALE_LERP_SPEED);

                //move on once its close enough
                if (Math.Abs(staticScale.X - STATIC_SCALE_MIN_X) < 0.025f)
                {
                    // White is forced fully opaque here, so phase 6 always fades out from 255
                    // whatever this phase reached.
                    whiteAlpha = 255;
                    gameOverPhase++;
                    gameOverTimer = 0;
                }
            }
            //6th phase - hide the static and keep the effect squeezed
            else if (gameOverPhase == 6)
            {
                // The static is hidden at once, leaving the collapsing white dot as the last thing
                // visible before it fades.
                staticAlpha = 0;

                //keep squeezing the static effect
                staticScale.Y = MathHelper.Lerp(staticScale.Y, STATIC_SCALE_MIN_Y, STATIC_SCALE_LERP_SPEED);

                //keep squeezing the static effect
                staticScale.X = MathHelper.Lerp(staticScale.X, STATIC_SCALE_MIN_X, STATIC_SCALE_LERP_SPEED);

                //fade out white alpha as fast as possible
                if (whiteAlpha - 24 <= 0)
                {
                    whiteAlpha = 0;
                    gameOverPhase++;
                    gameOverTimer = 0;
                }
                else
                    whiteAlpha -= 24;
            }
            //7th phase: wait for the game over white background to fade in
            else if (gameOverPhase == 7)
            {
                //fade in the game over screen
                if (gameOverAlpha + 5 >= 192)
                    gameOverAlpha = 192;
                else
                    gameOverAlpha += 5;

                //increment the timer
                gameOverTimer += gameTime.ElapsedGameTime.Milliseconds;

                //wait for any dialogue to be finished before leaving this state
                if (gameOverTimer >= 300 && !MIRIZODialogueEngine.GetInstance().IsActive)
                {
                    gameOverPhase++;
                    gameOverTimer = 0;
                }
            }
            //8th and final phase: go back to the level the player died in
            else
            {
                // Arcade and endless modes go to their own results screens. Every other mode
                // restarts the current level straight from here.
                if (GameState_Playing.IsArcadeMode)
                    MIRIZOGameStateEngine.ChangeGameState(GameState_ArcadeGameOver.GetInstance());
                else if (GameState_Playing.IsEndlessMode)
                    MIRIZOGameStateEngine.ChangeGameState(GameState_EndlessGameOver.GetInstance());
                else
                    GameState_Playing.GetInstance().RestartCurrentLevel(null);
                // Tile coordinates come from dividing the player's centre by the tile size and
                // truncating, so a centre at (100, 50) with 16-pixel tiles logs as (6,3). This
                // reads the level and player after the state change or restart has been requested.
                JPCMessageRecorder.Record_Exhibition("Died at (" + (int)(Game1.Player.Center.X / Game1.TileSize) + "," + (int)(Game1.Player.Center.Y / Game1.TileSize) + ") in " + GameState_Playing.CurrentLevel + " (Checkpoint " + GameState_Playing.CurrentLevel.Checkpoint + ")", true);
            }

            //check for mouse input to advance dialogue
            if (Game1.MouseState.LeftButton == ButtonState.Pressed &&
                Game1.PreviousMouseState.LeftButton != ButtonState.Pressed &&
                !MIRIZOGameStateEngine.InTransition)
            {
                skipDialogue();
            }

            base.mainUpdate(gameTime);
        }

        //advance or skip dialogue
        private void skipDialogue()
        {
            // A click or button press with no active dialogue does nothing, so input cannot end
            // the screen early.
            if (MIRIZODialogueEngine.GetInstance().IsActive)
                MIRIZODialogueEngine.GetInstance().CompleteLine();
        }

        //skip dialogue with cancel button too
        protected override void pressedOK() { skipDialogue(); }
        protected override void pressedCancel() { skipDialogue(); }

        //the main drawing method for this state
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            //clear with black
            Game1.Instance.GraphicsDevice.Clear(new Color(0, 0, 0));

            // The frozen gameplay frame and the live entities are drawn only through the flash,
            // chime and static fade-in. After that the static fully covers them.
            if (gameOverPhase <= 2)
            {
                //draw the game world
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied,
                                 SamplerState.PointClamp, DepthStencilState.None,
                                 RasterizerState.CullNone, null,
                                 ResolutionHelper.getTransformationMatrix());

                //draw the RenderTarget of what the game world looked like when the player died
                spriteBatch.Draw(GameState_Playing.GetInstance().RenderTarget_Gameplay,
                                new Rectangle(0, 0, (int)Game1.RESOLUTION.X, (int)Game1.RESOLUTION.Y),
                                Color.White);

                //draw the flash effect
                if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled)
                    spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720),
                                     new Color(192, 192, 192, (int)flashAlpha));

                spriteBatch.End();

                // This second batch uses the camera transform, so entities and players are placed
                // in world space over the saved frame.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied,
                                 SamplerState.PointClamp, DepthStencilState.None,
                                 RasterizerState.CullNone, null,
                                 GameState_Playing.Camera.GetTransformation() *
                                 ResolutionHelper.getTransformationMatrix());

                //draw entities
                MIRIZOEntityEngine.Draw(spriteBatch);

                //draw particles
                MIRIZOParticleEngine.DrawFG(spriteBatch);

                //draw the player
                Game1.Player.Draw(spriteBatch);

                //draw player two
                if (Game1.IsCoop)
                    Game1.PlayerTwo.Draw(spriteBatch);

                spriteBatch.End();
            }

            //draw static effect
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied,
                                 SamplerState.PointClamp, DepthStencilState.None,
                                 RasterizerState.CullNone, null,
                                 ResolutionHelper.getTransformationMatrix());

            // The origin is half of the 320x180 source, so scaling shrinks the static towards the
            // screen centre at (640, 360).
            spriteBatch.Draw(staticEffect,
                             new Vector2(640, 360),
                             staticTextureBounds,
                             new Color(255, 255, 255, (int)staticAlpha),
                             0, new Vector2(160, 90), staticScale, SpriteEffects.None, 0.0f);

            //draw white background
            spriteBatch.Draw(Game1.Empty,
                             new Vector2(640, 360),
                             null,
                             new Color(255, 255, 255, (int)whiteAlpha),
                             0, new Vector2(1, 1), staticScale * new Vector2(160, 90), SpriteEffects.None, 0.0f);

            //draw the game over screen
            spriteBatch.Draw(gameOverTexture, new Rectangle(0, 0, 1280, 720),
                             new Color(255, 255, 255, (int)gameOverAlpha));

            //draw the scan lines
            spriteBatch.Draw(Game1.Empty, new Vector2(640, ScanLineA), null,
                             new Color(0, 0, 0, (int)scanLineAlpha),
                             0, Vector2.One, new Vector2(640, 64), SpriteEffects.None, 0.0f);
            
            //draw the scan lines
            spriteBatch.Draw(Game1.Empty, new Vector2(640, ScanLineB), null,
                             new Color(0, 0, 0, (int)scanLineAlpha),
                             0, Vector2.One, new Vector2(640, 96), SpriteEffects.None, 0.0f);
            
            //draw the scan lines
            spriteBatch.Draw(Game1.Empty, new Vector2(640, ScanLineC), null,
                             new Color(0, 0, 0, (int)scanLineAlpha),
                             0, Vector2.One, new Vector2(640, 32), SpriteEffects.None, 0.0f);
            
            //draw the scan lines
            spriteBatch.Draw(Game1.Empty, new Vector2(640, ScanLineD), null,
                             new Color(0, 0, 0, (int)scanLineAlpha),
                             0, Vector2.One, new Vector2(640, 32), SpriteEffects.None, 0.0f);

            //draw the current dialogue, use this for the death one liners
            MIRIZODialogueEngine.GetInstance().Draw(spriteBatch);

            spriteBatch.End();
        }
    }
}
