using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.Cameras
{
    /// <summary>
    /// The gameplay camera. It follows the target GameState_Playing passes to Update each frame,
    /// unless something asked for another position this frame (OverridePosition). Zoom eases
    /// toward the current level's LevelZoom unless OverrideZoom was called this frame. Shake,
    /// rotation and the bullet-time push are applied on top in GetTransformation.
    /// </summary>
    public class Camera2D
    {
        #region Declarations

        private int viewportWidth;
        private int viewportHeight;

        private Vector2 center = Vector2.Zero;
        private float zoom = 0.5f;
        private float rotation = 0f;
        private float pushPercent = 1f;

        private Vector2 shakeOffset = Vector2.Zero;
        private float shakeMagnitude = 0f;
        private float shakeDecay = DEFAULT_SHAKE_DECAY;
        /// <summary>
        /// Shake has its own generator, so shaking never changes the gameplay random sequence
        /// that replays depend on.
        /// </summary>
        private Random shakeRandom = new Random();

        private bool positionOverridden = false;
        private Vector2 overridePosition;
        private float overrideSpeedMultiplier;
        private float overrideSpeedBonus;
        private int overrideBirthFrameOffset;
        private bool hasOverrideHistory = false;
        private int overrideAge = 0;

        private bool zoomOverridden = false;
        private float overrideZoom;

        /// <summary>
        /// Set by Reset: the first Update afterwards jumps straight to the target and zoom.
        /// </summary>
        private bool snapNextUpdate = true;

        #endregion

        #region Constants

        /// <summary>
        /// Fraction of the distance to the target closed each update while following normally.
        /// </summary>
        private const float FOLLOW_SPEED = 0.1f;
        /// <summary>
        /// Fraction of the distance to the wanted zoom closed each update.
        /// </summary>
        private const float ZOOM_SPEED = 0.05f;
        private const float DEFAULT_SHAKE_DECAY = 0.95f;
        /// <summary>
        /// Shakes below this many pixels stop.
        /// </summary>
        private const float SHAKE_MIN = 0.5f;
        /// <summary>
        /// Full bullet-time push zooms in by 10%; it builds and fades by PUSH_STEP each update.
        /// </summary>
        private const float PUSH_MAX = 1.1f;
        private const float PUSH_STEP = 0.0125f;

        #endregion

        #region Constructor

        public Camera2D(int viewportWidth, int viewportHeight)
        {
            this.viewportWidth = viewportWidth;
            this.viewportHeight = viewportHeight;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The point of the world at the centre of the screen, without shake.
        /// </summary>
        public Vector2 Center
        {
            get { return center; }
        }

        /// <summary>
        /// The zoom the world is drawn with, bullet-time push included.
        /// </summary>
        public float Zoom
        {
            get { return zoom * pushPercent; }
        }

        /// <summary>
        /// Radians; the world turns around the screen centre.
        /// </summary>
        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        /// <summary>
        /// 1 is no push; above 1 the camera is pushed in by bullet time (up to PUSH_MAX).
        /// </summary>
        public float PushPercent
        {
            get { return pushPercent; }
            set { pushPercent = MathHelper.Clamp(value, 1f, PUSH_MAX); }
        }

        /// <summary>
        /// The margin ViewArea adds on each side of the visible area, in world units, so what is
        /// drawn to ViewArea still covers the screen while it shakes or turns.
        /// </summary>
        public int Padding_Horizontal
        {
            get { return 4 * Game1.TileSize; }
        }
        public int Padding_Vertical
        {
            get { return 4 * Game1.TileSize; }
        }

        /// <summary>
        /// The visible area of the world (at the current zoom) plus the padding on every side.
        /// </summary>
        public Rectangle ViewArea
        {
            get
            {
                float width = viewportWidth / Zoom;
                float height = viewportHeight / Zoom;
                return new Rectangle(
                    (int)(center.X - width / 2f) - Padding_Horizontal,
                    (int)(center.Y - height / 2f) - Padding_Vertical,
                    (int)width + Padding_Horizontal * 2,
                    (int)height + Padding_Vertical * 2);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clears shake, rotation, push and overrides; the next Update snaps to its target and to
        /// the level's zoom.
        /// </summary>
        public void Reset()
        {
            rotation = 0f;
            pushPercent = 1f;
            shakeOffset = Vector2.Zero;
            shakeMagnitude = 0f;
            shakeDecay = DEFAULT_SHAKE_DECAY;
            positionOverridden = false;
            hasOverrideHistory = false;
            overrideAge = 0;
            zoomOverridden = false;
            snapNextUpdate = true;
        }

        /// <summary>
        /// Puts the camera on this position at once, with no easing.
        /// </summary>
        public void Snap(Vector2 position)
        {
            center = position;
        }

        /// <summary>
        /// Starts a shake of the given strength in pixels (scaled by the screen shake setting). A
        /// weaker shake than the one running does not cut it short. Each update the strength is
        /// multiplied by mag, so 0.95 fades fast and 0.985 lingers.
        /// </summary>
        public void Shake(float intensity, float mag = DEFAULT_SHAKE_DECAY)
        {
            // The setting runs 0 to 4 with 2 as the default, which gives the shake as asked.
            intensity *= MIRIZOSaveGameEngine.CurrentData.ScreenShakeMultiplier / 2f;

            if (intensity >= shakeMagnitude)
            {
                shakeMagnitude = intensity;
                shakeDecay = mag;
            }
        }

        /// <summary>
        /// Aims the camera at position for this frame instead of the followed target. It must be
        /// called every frame the override should last. birthFrameOffset names the override:
        /// while the same value keeps coming, the camera keeps easing as it was; a new value
        /// starts a new override. An override's speed (the fraction of the distance closed each
        /// update) starts at speedBonus and grows by speedBonus each update since its birth, up
        /// to speedMultiplier. So (pos, id, 1f, 1f) locks at once, and (pos, id, 1f, 0.05f) eases
        /// into a lock over 20 updates.
        /// </summary>
        public void OverridePosition(Vector2 position, int birthFrameOffset, float speedMultiplier, float speedBonus)
        {
            if (!hasOverrideHistory || overrideBirthFrameOffset != birthFrameOffset)
            {
                overrideAge = 0;
            }
            hasOverrideHistory = true;
            overrideBirthFrameOffset = birthFrameOffset;

            positionOverridden = true;
            overridePosition = position;
            overrideSpeedMultiplier = speedMultiplier;
            overrideSpeedBonus = speedBonus;
        }

        /// <summary>
        /// Uses this zoom instead of the level's for this frame; it is eased to like the level's.
        /// </summary>
        public void OverrideZoom(float zoom)
        {
            zoomOverridden = true;
            overrideZoom = zoom;
        }

        /// <summary>
        /// Runs once per gameplay update, after everything that may override the camera this
        /// frame.
        /// </summary>
        public void Update(Vector2 target)
        {
            #region Position
            if (positionOverridden)
            {
                float speed = Math.Min(overrideSpeedBonus * (overrideAge + 1), overrideSpeedMultiplier);
                center = Vector2.Lerp(center, overridePosition, speed);
                overrideAge++;
            }
            else
            {
                // A frame with no override ends the one before; the next override is new.
                hasOverrideHistory = false;
                center = Vector2.Lerp(center, target, FOLLOW_SPEED);
            }

            if (snapNextUpdate)
            {
                center = positionOverridden ? overridePosition : target;
            }
            positionOverridden = false;
            #endregion

            #region Zoom
            float wantedZoom = zoomOverridden ? overrideZoom : GameState_Playing.CurrentLevel.LevelZoom;
            zoomOverridden = false;

            if (snapNextUpdate)
            {
                zoom = wantedZoom;
            }
            else
            {
                zoom = MathHelper.Lerp(zoom, wantedZoom, ZOOM_SPEED);
            }
            #endregion

            #region Bullet-time push
            // The push builds while a player holds slow time, from the update it is asked for,
            // when the player has it switched on.
            if (MIRIZOSaveGameEngine.CurrentData.CameraPushEnabled && MIRIZOTimeEngine.IsSlowTimeRequested)
            {
                PushPercent += PUSH_STEP;
            }
            else
            {
                PushPercent -= PUSH_STEP;
            }
            #endregion

            #region Shake
            if (shakeMagnitude > SHAKE_MIN)
            {
                float angle = (float)(shakeRandom.NextDouble() * MathHelper.TwoPi);
                shakeOffset = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * shakeMagnitude * (float)shakeRandom.NextDouble();
                shakeMagnitude *= shakeDecay;
            }
            else
            {
                shakeMagnitude = 0f;
                shakeOffset = Vector2.Zero;
            }
            #endregion

            snapNextUpdate = false;
        }

        /// <summary>
        /// World to screen: the shaken centre goes to the middle of the viewport, the world turns
        /// by Rotation and is scaled by Zoom. Game1.CursorPosition_WorldSpace is its inverse.
        /// </summary>
        public Matrix GetTransformation()
        {
            Vector2 drawCenter = center + shakeOffset;
            return Matrix.CreateTranslation(new Vector3(-drawCenter.X, -drawCenter.Y, 0f))
                * Matrix.CreateRotationZ(rotation)
                * Matrix.CreateScale(new Vector3(Zoom, Zoom, 1f))
                * Matrix.CreateTranslation(new Vector3(viewportWidth * 0.5f, viewportHeight * 0.5f, 0f));
        }

        #endregion
    }
}
