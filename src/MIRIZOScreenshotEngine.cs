using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Scores how exciting each frame looks and keeps the highest-scoring frame per screenshot
    /// slot. Each level picks one of three slots.
    /// </summary>
    public class MIRIZOScreenshotEngine
    {
        private static MIRIZOScreenshotEngine instance;

        private static Screenshot screenshot1, screenshot2, screenshot3;

        /// <summary>
        /// Scratch lists that are refilled every Update, then cleared on Reset.
        /// </summary>
        private static List<Enemy> enemyList = new List<Enemy>();
        private static List<EnemyBullet> enemyBulletList = new List<EnemyBullet>();
        private static List<Boss> bossList = new List<Boss>();
        private static List<PlayerBullet> playerBulletList = new List<PlayerBullet>();

        private MIRIZOScreenshotEngine()
        {
            // Creating the render targets needs Game1's graphics device, so the instance must not
            // be requested before it exists.
            Initialize();
        }

        public static MIRIZOScreenshotEngine GetInstance()
        {
            if (instance == null)
            {
                instance = new MIRIZOScreenshotEngine();
            }
            return instance;
        }

        /// <summary>
        /// Gets the screenshot stored in the engine for the Screenshot1 enum.
        /// </summary>
        public static Screenshot Screenshot1
        {
            get { return screenshot1; }
        }

        /// <summary>
        /// Gets the screenshot stored in the engine for the Screenshot2 enum.
        /// </summary>
        public static Screenshot Screenshot2
        {
            get { return screenshot2; }
        }

        /// <summary>
        /// Gets the screenshot stored in the engine for the Screenshot3 enum.
        /// </summary>
        public static Screenshot Screenshot3
        {
            get { return screenshot3; }
        }

        /// <summary>
        /// Initializes the engine.
        /// </summary>
        private static void Initialize()
        {
            screenshot1 = new Screenshot();
            screenshot2 = new Screenshot();
            screenshot3 = new Screenshot();
        }

        /// <summary>
        /// Resets the engine's intensity level and looks on all screenshots stored.
        /// </summary>
        public void Reset()
        {
            Screenshot1.Reset();
            Screenshot2.Reset();
            Screenshot3.Reset();
            enemyList.Clear();
            enemyBulletList.Clear();
            bossList.Clear();
            playerBulletList.Clear();
        }

        /// <summary>
        /// Determines where the given entity is being rendered on-screen.
        /// </summary>
        /// <param name="entityPosition">World position of the entity to determine on-screen position.</param>
        /// <returns>Returns the X/Y coordinate for where you would find the given entity on-screen in a 1280x720 panel.</returns>
        public static Vector2 getEntityPositionInScreenSpace(Vector2 entityPosition)
        {
            Vector2 result = Vector2.Zero;

            Vector2 relativePosition = entityPosition - Game1.Camera.Center;

            // Maps a camera-relative position onto a 1280x720 panel. The camera centre lands at
            // (640,360), and half of the padded view width maps to +640 px. For example, with a
            // 1280-wide view, 0 padding and relativePosition.X of 320, the ratio is 0.5 and X
            // becomes 960. Lerp does not clamp, so off-view positions fall outside 0..1280.
            result.X = MathHelper.Lerp(640, 1280, relativePosition.X / ((Game1.Camera.ViewArea.Width - (Game1.Camera.Padding_Horizontal * 2)) / 2f));
            result.Y = MathHelper.Lerp(360, 720, relativePosition.Y / ((Game1.Camera.ViewArea.Height - (Game1.Camera.Padding_Vertical * 2)) / 2f));

            return result;
        }

        /// <summary>
        /// Finds a common average of all entities on-screen.
        /// </summary>
        /// <param name="entityList">List of the entities to find an average of.</param>
        /// <returns>Returns the result of the average.</returns>
        private static Vector2 getAveragePositionOfEntities(List<Entity> entityList)
        {
            Vector2 result = Vector2.Zero;
            foreach (Entity entity in entityList)
            {
                // Vector2.Zero acts as "no value yet", so an entity centred exactly at the origin
                // is treated as unset. Each later entity is averaged with the running result,
                // which weights later entities more than a true mean would.
                if (result == Vector2.Zero)
                {
                    result = entity.Center;
                    continue;
                }
                result = Vector2.Lerp(result, entity.Center, 0.5f);
            }

            return result;
        }

        /// <summary>
        /// Gets the current screenshot as dictated by the current level.
        /// </summary>
        private static Screenshot ActiveScreenshot
        {
            get
            {
                // With no level loaded there is no active slot, so Update and Draw do nothing.
                if (GameState_Playing.CurrentLevel == null)
                    return null;
                switch (GameState_Playing.CurrentLevel.ScreenshotIndex)
                {
                    case ScreenshotIndex.One:
                        return Screenshot1;
                    case ScreenshotIndex.Two:
                        return Screenshot2;
                    case ScreenshotIndex.Three:
                        return Screenshot3;
                }
                return null;
            }
        }

        /// <summary>
        /// Updates the system for the current screenshot environment.
        /// </summary>
        public static void Update()
        {
            // ActiveScreenshot is evaluated again on every access. It cannot change inside one
            // frame because the current level is fixed for the call.
            if (ActiveScreenshot == null)
                return;

            // The base score of 50 means a calm frame still beats an empty slot, whose level is
            // -1.
            Int32 intensity = 50;

            enemyList.Clear();
                foreach (Enemy enemy in MIRIZOEntityEngine.FindAllActive<Enemy>())
                {
                    if (enemy.IgnoreAllCollisions)
                        continue;

                    Vector2 direction = enemy.Center - Game1.Camera.Center;
                    // Only non-ignored enemies within half the view width of the camera centre
                    // count, measured as a radius rather than a box.
                    if (direction.Length() < Game1.Camera.ViewArea.Width / 2)
                        enemyList.Add(enemy);
                }
            // These lists are replaced by new results each frame rather than filled in place.
            enemyBulletList = MIRIZOEntityEngine.FindAllActive<EnemyBullet>();
            bossList = MIRIZOEntityEngine.FindAllActive<Boss>();
            playerBulletList = MIRIZOEntityEngine.FindAllActive<PlayerBullet>();

            #region Entity Intensity Modifier
            //Modifies the intensity level based on how many enemies are alive.
            intensity += enemyList.Count;
            //3rd, modifies the intensity level based on how many enemies are flinching.
            foreach (Enemy enemy in enemyList)
            {
                if (enemy.IsFlinching)
                    intensity += 15;
            }
            //4th, modifies the intensity level based on how many bosses are alive.
            if (bossList.Count > 0)
                intensity += 20;
            //5th, modifies the intensity level based on how many enemy projectiles are alive.
            intensity += enemyBulletList.Count;
            //6th, modifies the intensity level based on how many player projectiles are alive.
            intensity += playerBulletList.Count;
            //7th, modifies the intensity level based on how high the player's style rank is.
            intensity += MIRIZOStyleEngine.StyleRank * 3;
            #endregion
            #region Particular Player State Modifier
            //8th, if the player just completed a dodge, raises the intensity score.
            if (Game1.Player.HitboxEngine.DodgeDetector.IsActive)
                intensity += 10;
            //9th, if the player just fired a weapon, raises the intensity score.
            if (Game1.Player.WeaponEngine.CooldownTimer != 0)
                intensity += 10;
            //10th, if the player is doing anything excitable, raises the intensity score.
            Vector2 playerVelocity = Game1.Player.Velocity;
            // Counts as excitable when horizontal speed is above 4, the player is airborne, or the
            // player is dodging.
            if (Math.Abs(playerVelocity.X) > 4 || (Game1.Player.OnGround == false) || Game1.Player.DodgeEngine.InDodge)
                intensity += 10;
            //11th, if the reflect effect is active, raises the intensity score.
            if (GameState_Playing.GetInstance().IsPlayingReflectEffect)
                intensity += 10;
            //12th, if the player is taunting, raises the intensity score by 20.
            if (Game1.Player.InTaunt)
                intensity += 20;
            #endregion
            //13th, adds a random jitter to the intensity score.
            if (intensity >= ActiveScreenshot.IntensityLevel - 5)
                intensity += MIRIZOGameStateEngine.MenuRandom.Next(-15, 16);

            // A new frame replaces the stored one only when its score is strictly higher. After a
            // Reset, any score of 0 or more replaces the empty slot.
            if (intensity > ActiveScreenshot.IntensityLevel)
            {
                //14th, gets the player position...
                Vector2 center = Game1.Player.Center;
                //15th, if there is at least one boss, focuses a bit on the boss...
                if ((bossList.Count > 0) && (Vector2.Distance(Game1.Camera.Center, bossList[0].Center) < Game1.Camera.ViewArea.Width / 2))
                {
                    // The focus shifts 35% toward the first boss, but only when that boss is
                    // within half the view width of the camera.
                    center = Vector2.Lerp(center, bossList[0].Center, 0.35f);
                }
                //16th, changes the target direction based on player's shot direction...
                else if (Game1.Player.WeaponEngine.ShotDirection != Vector2.Zero)
                    center += MIRIZOUtility.SafeNormalize(Game1.Player.WeaponEngine.ShotDirection) * new Vector2(224f, 128f);
                //17th, if there is no boss and the player IS moving around, focuses a tad outside the player in the direction of movement...
                else if (Game1.Player.Velocity.Length() > 5)
                    center += MIRIZOUtility.SafeNormalize(Game1.Player.Velocity) * new Vector2(192f, 96f);

                ActiveScreenshot.SetScreenshotInfo(intensity, getEntityPositionInScreenSpace(center));
            }
        }

        /// <summary>
        /// Draws off-screen
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch)
        {
            if (ActiveScreenshot == null)
                return;
            ActiveScreenshot.Draw(spriteBatch);
        }

        public class Screenshot
        {
            RenderTarget2D renderTarget_screenshot;
            Int32 intensityLevel = -1;
            Boolean needsToBeRendered = false;
            Vector2? positionOfInterest = null;

            public Screenshot()
            {
                // The full gameplay frame is kept at game resolution, and cropping to the point of
                // interest happens only when the screenshot is drawn.
                renderTarget_screenshot = new RenderTarget2D(Game1.Instance.GraphicsDevice, (Int32)Game1.RESOLUTION.X, (Int32)Game1.RESOLUTION.Y);
                Reset();
            }

            public Int32 IntensityLevel { get { return intensityLevel; } }
            public RenderTarget2D RenderTarget_Screenshot{ get{ return renderTarget_screenshot; } }

            public void Reset()
            {
                intensityLevel = -1;
                needsToBeRendered = false;
                positionOfInterest = null;
            }

            /// <summary>
            /// The crop is 768x432, which is 60% of 1280x720 and keeps the 16:9 ratio.
            /// </summary>
            private Int32 SOURCE_RECTANGLE_WIDTH { get { return 768; } }
            private Int32 SOURCE_RECTANGLE_HEIGHT { get { return 432; } }

            private Rectangle? sourceRectangle
            {
                get
                {
                    return (positionOfInterest == null) ? (Rectangle?)null :
                    new Rectangle(
                        (Int32)(positionOfInterest.Value.X - (SOURCE_RECTANGLE_WIDTH / 2)),
                        (Int32)(positionOfInterest.Value.Y - (SOURCE_RECTANGLE_HEIGHT / 2)),
                        SOURCE_RECTANGLE_WIDTH,
                        SOURCE_RECTANGLE_HEIGHT
                    );
                }
            }

            public void SetScreenshotInfo(Int32 intensityLevel, Vector2 positionOfInterest)
            {
                // Clamps the crop centre to 448..832 on X and 280..440 on Y, so the 768x432 crop
                // plus a 64 px margin stays inside the 1280x720 panel.
                positionOfInterest.X = Microsoft.Xna.Framework.MathHelper.Clamp(positionOfInterest.X, SOURCE_RECTANGLE_WIDTH / 2 + 64, 1280 - (SOURCE_RECTANGLE_WIDTH / 2) - 64);
                positionOfInterest.Y = Microsoft.Xna.Framework.MathHelper.Clamp(positionOfInterest.Y, SOURCE_RECTANGLE_HEIGHT / 2 + 64, 720 - (SOURCE_RECTANGLE_HEIGHT / 2) - 64);

                this.intensityLevel = intensityLevel;
                this.positionOfInterest = positionOfInterest;
                needsToBeRendered = true;
            }

            /// <summary>
            /// Draws off-screen
            /// </summary>
            public void Draw(SpriteBatch spriteBatch)
            {
                if (!needsToBeRendered) return;
                // The flag is cleared before drawing, so each SetScreenshotInfo causes at most one
                // capture.
                needsToBeRendered = false;

                // The gameplay target is copied into this slot's own target. Because the render
                // target is then reset to the back buffer, this must run outside any other active
                // render-target pass.
                Game1.Instance.GraphicsDevice.SetRenderTarget(renderTarget_screenshot);
                Game1.Instance.GraphicsDevice.Clear(Color.Black);
                spriteBatch.Begin();
                // The whole gameplay frame is stretched to game resolution. Cropping is deferred
                // to DrawScreenshot.
                spriteBatch.Draw(GameState_Playing.GetInstance().RenderTarget_Gameplay, new Rectangle(0, 0, (Int32)Game1.RESOLUTION.X, (Int32)Game1.RESOLUTION.Y), Color.White);
                spriteBatch.End();
                Game1.Instance.GraphicsDevice.SetRenderTarget(null);
            }

            /// <summary>
            /// Draws the current screenshot. Will draw empty if intensityLevel is -1.
            /// </summary>
            /// <param name="spriteBatch"></param>
            /// <param name="destinationRectangle"></param>
            /// <param name="colour"></param>
            public void DrawScreenshot(SpriteBatch spriteBatch, Rectangle destinationRectangle, Color colour)
            {
                // A negative level means the slot was never filled since Reset, so the placeholder
                // is drawn instead of stale target contents.
                if (IntensityLevel < 0)
                {
                    spriteBatch.Draw(Game1.Empty, destinationRectangle, Color.White);
                    return;
                }

                spriteBatch.Draw(RenderTarget_Screenshot, destinationRectangle, sourceRectangle, colour);
            }
        }
    }
}
