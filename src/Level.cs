using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Base of every stage and of the endless environments. A subclass sets its tiles, music,
    /// zoom, start and backgrounds in its constructor and runs its script in Update. The same
    /// instance is re-initialised when the level restarts, so Checkpoint survives a death while
    /// checkpointPhase and checkpointTimer start over.
    /// </summary>
    public abstract class Level
    {
        #region Variables

        protected string musicTrack = null;
        protected float levelZoom = 0.5f;
        /// <summary>
        /// World position player one starts at (player two starts two tiles left of it).
        /// </summary>
        protected Vector2 startVector = Vector2.Zero;
        protected Vector2 cameraOffset = Vector2.Zero;

        protected Texture2D tileSet;
        protected Texture2D entityTexture;

        /// <summary>
        /// Tile grids, indexed [row, column]. A stage may leave BG and FG unset.
        /// </summary>
        protected int[,] grid_BG;
        protected int[,] grid_Collision;
        protected int[,] grid_FG;

        protected LevelSoundType soundType = LevelSoundType.Generic;
        protected bool isWindyEnvironment = false;
        protected Vector2 overrideGravity = GameState_Playing.Gravity;
        protected ScreenshotIndex screenshotIndex = ScreenshotIndex.None;
        protected LevelIdentifier levelInfo = LevelIdentifier.Unknown;

        private List<BackgroundEntity> backgrounds = new List<BackgroundEntity>();
        private List<BackgroundEntity> foregrounds = new List<BackgroundEntity>();

        private int checkpoint = 0;
        /// <summary>
        /// Step of the script within the current checkpoint; 0 when a checkpoint begins.
        /// </summary>
        protected int checkpointPhase = 0;
        /// <summary>
        /// Milliseconds a script step has waited; 0 when a checkpoint begins.
        /// </summary>
        protected float checkpointTimer = 0;

        #endregion

        #region Getters

        public string MusicTrack { get { return musicTrack; } }
        public float LevelZoom { get { return levelZoom; } }
        /// <summary>
        /// Added to the camera target every frame.
        /// </summary>
        public Vector2 CameraOffset { get { return cameraOffset; } }

        public Texture2D TileSet { get { return tileSet; } }

        public int[,] Grid_BG { get { return grid_BG; } }
        public int[,] Grid_Collision { get { return grid_Collision; } }
        public int[,] Grid_FG { get { return grid_FG; } }

        public LevelSoundType SoundType { get { return soundType; } }
        public bool IsWindyEnvironment { get { return isWindyEnvironment; } }
        /// <summary>
        /// The gravity particles fall with in this level; GameState_Playing.Gravity unless the
        /// level changes it.
        /// </summary>
        public Vector2 OverrideGravity { get { return overrideGravity; } }
        public ScreenshotIndex ScreenshotIndex { get { return screenshotIndex; } }
        public LevelIdentifier LevelInfo { get { return levelInfo; } }

        /// <summary>
        /// Drawn behind the tiles, in list order.
        /// </summary>
        public List<BackgroundEntity> Backgrounds { get { return backgrounds; } }
        /// <summary>
        /// Drawn over everything else of the level, in list order.
        /// </summary>
        public List<BackgroundEntity> Foregrounds { get { return foregrounds; } }

        public int Checkpoint { get { return checkpoint; } }

        #endregion

        #region Methods

        /// <summary>
        /// Moves the script on to the next checkpoint: a restart from here on begins there, and
        /// the points scored so far are kept.
        /// </summary>
        protected void ReachedCheckpoint()
        {
            checkpoint++;
            checkpointPhase = 0;
            checkpointTimer = 0;
            MIRIZOStatsEngine.Alert_ReachedCheckpoint();
        }

        /// <summary>
        /// Runs on every (re)start, after the players are reset. Subclasses make their entities
        /// first, then call this.
        /// </summary>
        public virtual void Initialize()
        {
            checkpointPhase = 0;
            checkpointTimer = 0;

            // The players were reset around the origin (player two two tiles left of player
            // one), so moving both by startVector keeps that spacing.
            Game1.Player.Teleport(Game1.Player.Center + startVector);
            if (Game1.IsCoop)
            {
                Game1.PlayerTwo.Teleport(Game1.PlayerTwo.Center + startVector);
            }

            Game1.Camera.Snap(Game1.CameraTarget + CameraOffset);
        }

        public virtual void Update(float elapsedTimeMilliseconds)
        {
            foreach (BackgroundEntity background in backgrounds)
            {
                background.Update(elapsedTimeMilliseconds);
            }
            foreach (BackgroundEntity foreground in foregrounds)
            {
                foreground.Update(elapsedTimeMilliseconds);
            }
        }

        /// <summary>
        /// Runs before the gameplay render target is set, for levels that render into their own
        /// targets.
        /// </summary>
        public virtual void PreDraw(SpriteBatch spriteBatch)
        {
        }

        /// <summary>
        /// Backgrounds, background entities, BG tiles, then the grey overlay of the accessibility
        /// options.
        /// </summary>
        public virtual void DrawBG(SpriteBatch spriteBatch)
        {
            foreach (BackgroundEntity background in backgrounds)
            {
                background.Draw(spriteBatch);
            }

            MIRIZOEntityEngine.DrawBG(spriteBatch);

            if (grid_BG != null)
            {
                MIRIZOUtility.DrawTiles(spriteBatch, grid_BG, tileSet, Color.White);
            }

            if (MIRIZOSaveGameEngine.CurrentData.GreyOverlayAmount > 0)
            {
                spriteBatch.Draw(Game1.Empty, Game1.Camera.ViewArea, MIRIZOSaveGameEngine.CurrentData.GreyOverlayColour);
            }
        }

        /// <summary>
        /// The FG tiles, over the players and entities; the collision tiles too with the
        /// draw-tiles mutator.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            if (grid_FG != null)
            {
                MIRIZOUtility.DrawTiles(spriteBatch, grid_FG, tileSet, Color.White);
            }

            if (MIRIZOCheatEngine.DrawTiles)
            {
                MIRIZOUtility.DrawTiles(spriteBatch, grid_Collision, GameState_Playing.DEBUG_TILESET, Color.White);
            }
        }

        public virtual void DrawFG(SpriteBatch spriteBatch)
        {
            foreach (BackgroundEntity foreground in foregrounds)
            {
                foreground.Draw(spriteBatch);
            }
        }

        #endregion
    }
}
