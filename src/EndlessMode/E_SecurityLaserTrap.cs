/*
 * Runs a stationary, invincible laser emitter that sweeps its beam back and forth between two
 * angles, pausing at each end, and raises the virtual level's security alarm when a ray cast along
 * the beam returns a hit. SetParameters fixes the sweep range, starting end and colour. Each
 * Update advances the rotation, animates the beam and casts the ray. Draw reuses that ray's Length
 * to size the beam sprite, so the drawn beam reflects the most recent cast. Rotation 0 points the
 * beam straight up, and positive angles turn it clockwise on screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode {
    public class E_SecurityLaserTrap : EndlessEnemy {
        Texture2D spriteSheet;

        public E_SecurityLaserTrap() : base() {
            Width = 96; Height = 96;
            maxHealth = 9999;
            damage = 10;
            knockback = 16;
            collidesWithTiles = false;
            // Tile collision is off and updating is never culled, so the sweep keeps going off
            // screen; only the ray cast in Update is skipped by distance.
            invincible = true;
            alwaysUpdate = true; alwaysDraw = true;
        }
        protected override void loadContent() {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies");
            base.loadContent();
        }
        private int enemyColourOffset => (enemyColour == ReflectType.Yellow) ? 1 : 0;
        /// <summary>
        /// Per-difficulty tables with four entries each, like the instance tables read through
        /// MIRIZODifficultyEngine.GetValue below.
        /// </summary>
        public static int[] _alarmDuration = { 2500, 3000, 3500, 4000 };
        public static int[] _droneSpawnCooldown = { 350, 300, 250, 200 };
        public static int[] _maxDrones = { 6, 8, 10, 12 };

        #region Movement
        ReflectType enemyColour;
        float[] _rotSpeedDeg = { 1.0f, 1.2f, 1.4f, 1.5f };
        int[] _pauseTime = { 1000, 1000, 900, 800 };

        private float rotationDegrees;
        private float RotationDeg {
            get => rotationDegrees;
            // Only one 360 step is applied per assignment, so the stored angle stays within -720
            // to 720 for any input that starts within ±720.
            set { rotationDegrees = value; if (rotationDegrees < -360) rotationDegrees += 360; if (rotationDegrees > 360) rotationDegrees -= 360; }
        }

        int rotationDegreesMin = 100, rotationDegreesMax = 190;//When we set from level generator we need enough precision to allow for a difference of 1 degree (no big laserbeams). PI / 180 = 0.018 
        private float targetRotationDeg => (isMovingTowardsMax) ? rotationDegreesMax : rotationDegreesMin;
        bool isMovingTowardsMax = true;
        float pauseTimer = 0;
        /// <summary>
        /// Both limits are folded into roughly -360..360 first, so a sweep given as 460..550
        /// becomes 100..190.
        /// </summary>
        public void SetParameters(int rotationDegMin, int rotationDegMax, bool startAtMax, ReflectType laserColour) {
            rotationDegreesMin = rotationDegMin;
            while (rotationDegreesMin < -360) rotationDegreesMin += 360;
            while (rotationDegreesMin > 360) rotationDegreesMin -= 360;
            rotationDegreesMax = rotationDegMax;
            while (rotationDegreesMax < -360) rotationDegreesMax += 360;
            while (rotationDegreesMax > 360) rotationDegreesMax -= 360;
            // An inverted range collapses to a fixed beam at 0 degrees (pointing up), since equal
            // limits make Update hold the angle still.
            if (rotationDegreesMin > rotationDegreesMax) { rotationDegreesMin = 0; rotationDegreesMax = 0; }
            // Starting at one end aims the sweep at the opposite end; pauseTimer is cleared so the
            // first pause starts from zero.
            if (startAtMax) { RotationDeg = rotationDegreesMax; isMovingTowardsMax = false; }
            else { RotationDeg = rotationDegreesMin; isMovingTowardsMax = true; }
            enemyColour = laserColour;
            pauseTimer = 0;
        }
        #endregion
        public override void Initialize() {
            enemyColour = ReflectType.Purple;
            rotationDegreesMin = 0; rotationDegreesMax = 0;
            isMovingTowardsMax = true;
            pauseTimer = 0;
            base.Initialize();
        }
        #region Update
        public override void Update(float elapsedTimeMilliseconds) {
            if (rotationDegreesMin == rotationDegreesMax) RotationDeg = rotationDegreesMin;
            else {
                // The step is 10% of the remaining gap, capped by the difficulty speed: at 100
                // heading to 190, lerp gives 9, clamped to 1.0 at the lowest difficulty, so the
                // beam turns at a steady 1 degree per frame and only slows within the last few
                // degrees.
                float rotSpeed = MathHelper.Clamp(MathHelper.Lerp(RotationDeg, targetRotationDeg, 0.1f) - RotationDeg, -MIRIZODifficultyEngine.GetValue(_rotSpeedDeg), MIRIZODifficultyEngine.GetValue(_rotSpeedDeg));
                RotationDeg += rotSpeed * MIRIZOTimeEngine.TimeSpeed;

                // Once within 2 degrees of the end, the pause accumulates real milliseconds; after
                // the flip the new target is far away, so the else branch resets the timer on the
                // next frame.
                if (Math.Abs(RotationDeg - targetRotationDeg) < 2) {
                    pauseTimer += elapsedTimeMilliseconds;
                    if (pauseTimer >= MIRIZODifficultyEngine.GetValue(_pauseTime)) isMovingTowardsMax = !isMovingTowardsMax;
                }
                else pauseTimer = 0;
            }

            base.Update(elapsedTimeMilliseconds);

            //Animation timers
            laserAnimTimer += elapsedTimeMilliseconds;
            // The beam alternates between two frames, switching about every 41 ms.
            if (laserAnimTimer >= 41) {
                laserFrameX++;
                if (laserFrameX > 1) laserFrameX = 0;
                laserAnimTimer = 0;
            }

            //Offscreen, don't bother checking for laser collision
            if ((Game1.Camera.Center - Center).Length() > Game1.Camera.ViewArea.Width * 2) return;

            // Only runs within two view widths of the camera, so a beam outside that distance
            // keeps the previous ray.Length; any non-null result triggers the alarm, but only when
            // the current level is EEnv_Virtual.
            if (ray.FindCollision(laserEmitterPosition, forwardVector, checkPlayer: true, checkLaserBlockers: true, checkTiles: true, -1, enemyColour) != null) {
                if (GameState_Playing.CurrentLevel is EEnv_Virtual) {
                    (GameState_Playing.CurrentLevel as EEnv_Virtual).Alert_SecurityAlarmTriggered();
                }
            }
        }
        #endregion

        private float rotationRad => MathHelper.ToRadians(RotationDeg);
        private Vector2 forwardVector => Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(rotationRad));
        /// <summary>
        /// The emitter sits 64 pixels from the centre along the beam direction, which is the
        /// 16-pixel sprite offset times the draw scale of 4.
        /// </summary>
        private Vector2 laserEmitterPosition => Center + Vector2.Transform(new Vector2(0, -16) * 4, Matrix.CreateRotationZ(rotationRad));

        #region Draw
        int laserFrameX;
        float laserAnimTimer;
        /// <summary>
        /// The beam source is an 8x2 strip with its origin at the bottom centre, stretched
        /// vertically by ray.Length from the emitter. The Yellow colour shifts both sprites to the
        /// neighbouring sheet region.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch) {
            //Draw laser itself
            spriteBatch.Draw(spriteSheet, laserEmitterPosition,
                new Rectangle(368 + enemyColourOffset * 16 + laserFrameX * 8, 442, 8, 2), new Color(255, 255, 255, 192),
                rotationRad, new Vector2(4, 2), new Vector2(4, ray.Length), SpriteEffects.None, 0.0f);

            //Draw body
            spriteBatch.Draw(spriteSheet, Center,
                new Rectangle(580 + enemyColourOffset * 42, 442, 42, 40), Color.White,
                rotationRad, new Vector2(21, 22), 4, SpriteEffects.None,
                0);
            base.Draw(spriteBatch);
        }
        #endregion

        MIRIZORay ray = new MIRIZORay();
    }
}
