/*
 * One squid missile: it appears outside the camera view, eases into its assigned slot while
 * turning to face the player, and waits out the warm-up given by Command_Launch. It then recoils,
 * swells and shakes through a warning, fires, and homes on the player until it hits a tile or
 * leaves the room. attackPhase carries these steps inside Update. DrawScale, clamped to 3.25..4,
 * sets draw order, brightness, sprite size and whether collisions count, and Draw stacks body,
 * head and eye sprites offset by float, shake and eye wobble.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_Valentine_PII_Squid : Boss
    {
        protected Texture2D spriteSheet;

        /// <summary>
        /// Cleared when the squid fires, so the homing squid is drawn without tentacles.
        /// </summary>
        bool drawTentacles = true;
        
        Vector2 targetPosition = Vector2.Zero;

        /// <summary>
        /// 0 easing to its slot, 1 warm-up countdown, 2 launch warning, 3 homing.
        /// </summary>
        int attackPhase = 0;

        /// <summary>
        /// Counts down from the warm-up in phase 1 and up to _squidsLaunchWarning in phase 2, in
        /// milliseconds.
        /// </summary>
        float attackTimer = 0f;

        float drawScale = 4f;

        /// <summary>
        /// Lerps toward 4 and jumps back to 4.5 once at or below 4.1, giving a repeating pulse.
        /// </summary>
        float posessedEffectScale = 4f;

        float animTimer = 0f;
        
        int animFrameX = 0;

        /// <summary>
        /// Facing angle; the nose is (0, -1) rotated by this, the direction the squid flies once
        /// fired.
        /// </summary>
        float rotationRad = 0;

        ReflectType squidColour;

        Vector2 floatOffset = Vector2.Zero;

        Vector2 targetFloatOffset = Vector2.Zero;

        Vector2 eyeOffset = Vector2.Zero;

        Vector2 targetEyeOffset = Vector2.Zero;

        float rotation_deg = 0f;
        
        public B_Valentine_PII_Squid() : base() { Width = 80; Height = 80; alwaysUpdate = true; invincible = true; damage = 10; }

        public override int GetDrawOrder()
        {
            // Squids below scale 3.9 sort at 25 and grown ones at 250; starting at 3.25 and
            // growing 0.1 per tick in phase 2, a squid crosses 3.9 after 7 ticks.
            if (drawScale < 3.9f)
                return 25;

            return 250;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/6_valentine");

            base.loadContent();
        }
        
        public override void Initialize()
        {
            animFrameX = Game1.RandomNumber.Next(0, 5);
            animTimer = 0f;

            rotationRad = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));

            drawScale = SCALE_MIN;

            drawTentacles = true;

            attackPhase = 0;
            attackTimer = 0f;

            // Tiles are ignored until the homing phase, as the squid enters from outside the room.
            collidesWithTiles = false;

            base.Initialize();
        }

        public bool IsInPosition { get { if ((Center - targetPosition).Length() < 64f) return true; return false; } }
        
        public void SetParameters(Vector2 targetPosition)
        {
            this.targetPosition = targetPosition;
            
            // Spawns 1.25 view widths from the camera center in a random direction, beyond the
            // visible area.
            center = Game1.Camera.Center + Vector2.Transform(new Vector2(0f, Game1.Camera.ViewArea.Width * 1.25f), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360))));

            rotationRad = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center));
        }

        public void Command_Launch(int extraWarmupTime)
        {
            if (attackPhase >= 1)
                return;

            attackPhase = 1;

            // A warm-up of 0 launches on the next Update; the controller passes growing values so
            // squids go one after another.
            attackTimer = extraWarmupTime;
        }

        void turnToPointAtTarget()
        {
            // Moves 20% of the way from the current facing to the player direction each tick and
            // refreshes Rotation_Deg, so homingAttack starts from this heading.
            Vector2 facing = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(rotationRad));

            Vector2 idealVector = MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center);

            facing = Vector2.Lerp(facing, idealVector, 0.2f * MIRIZOTimeEngine.TimeSpeed);

            rotationRad = MIRIZOUtility.Vector2ToRadians(facing);

            Rotation_Deg = MathHelper.ToDegrees(rotationRad);
        }

        private float vector2ToDegrees_Special(Vector2 input)
        {
            // Center minus the player points from player to squid; adding 180 degrees turns it
            // into the bearing from squid to player, measured like Rotation_Deg.
            return Math.Abs(MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(input)) + 180f);
        }

        /// <summary>
        /// Wraps by one turn only: -10 becomes 350 and 370 becomes 10.
        /// </summary>
        public float Rotation_Deg { get { return rotation_deg; } set { rotation_deg = value; if (rotation_deg < 0) { rotation_deg += 360; } if (rotation_deg > 360) { rotation_deg -= 360; } } }

        void homingAttack()
        {
            float heading = Rotation_Deg;

            float bearing = vector2ToDegrees_Special(Center - PlayerTarget.Center);

            float difference = Math.Abs(heading - bearing);

            float turnValue = 0;

            // Turns a fixed step per tick the shorter way: heading 350 and bearing 10 differ by
            // 340 with heading above bearing, so the step stays positive and wraps through 360.
            if (difference > 0)
            {
                turnValue = MIRIZODifficultyEngine.GetValue(B_Valentine_PII._squidsTurnSpeed) * MIRIZOTimeEngine.TimeSpeed;

                if ((difference > 180f && heading < bearing) || (difference < 180f && heading > bearing))
                    turnValue *= -1f;
            }

            Rotation_Deg += turnValue;
            
            rotationRad = MathHelper.ToRadians(Rotation_Deg);
            
            Vector2 idealVelocity = Vector2.Transform(new Vector2(0, -MIRIZODifficultyEngine.GetValue(B_Valentine_PII._squidsMoveHalfSpeed)), Matrix.CreateRotationZ(rotationRad));

            // Velocity eases 15% per tick toward the nose direction at _squidsMoveHalfSpeed, so
            // turns curve rather than snap.
            Velocity = Vector2.Lerp(Velocity, idealVelocity, 0.15f * MIRIZOTimeEngine.TimeSpeed);
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            extraUpdates = 0;

            if (attackPhase == 0)
            {
                turnToPointAtTarget();

                // Position is set directly, easing 10% per tick toward the slot, not through
                // Velocity.
                center = Vector2.Lerp(Center, targetPosition, 0.1f * MIRIZOTimeEngine.TimeSpeed);
            }
            else if (attackPhase == 1)
            {
                attackTimer -= elapsedTimeMilliseconds;

                if (attackTimer <= 0f)
                {
                    // (0, 16) rotated points away from the nose, so firing starts with a backward
                    // kick that phase 2 then damps.
                    Velocity = Vector2.Transform(new Vector2(0, 16f), Matrix.CreateRotationZ(rotationRad));

                    attackPhase++;

                    attackTimer = 0f;
                }
            }
            else if (attackPhase == 2)
            {
                turnToPointAtTarget();
                
                DrawScale += 0.1f * MIRIZOTimeEngine.TimeSpeed;

                Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                
                attackTimer += elapsedTimeMilliseconds;

                // Shake grows linearly over the warning: with 1000 ms, 500 ms in gives 12 and the
                // end gives 24.
                ShakeIntensity = (attackTimer / MIRIZODifficultyEngine.GetValue(B_Valentine_PII._squidsLaunchWarning)) * 24f;

                if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_Valentine_PII._squidsLaunchWarning))
                {
                    Velocity = Vector2.Transform(new Vector2(0, -MIRIZODifficultyEngine.GetValue(B_Valentine_PII._squidsMoveHalfSpeed)), Matrix.CreateRotationZ(rotationRad));

                    DrawScale = 4f;

                    // (0, 1) rotated points to the tail, opposite the new velocity, so one blast
                    // appears 64 pixels behind and two beside it, pushed outward.
                    Vector2 forwardVector_Norm = Vector2.Transform(new Vector2(0, 1), Matrix.CreateRotationZ(rotationRad));
                    Vector2 sideVector_Norm = Vector2.Transform(new Vector2(1, 0), Matrix.CreateRotationZ(rotationRad));

                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(Center + (forwardVector_Norm * 64f), forwardVector_Norm * 8f);
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(Center + (forwardVector_Norm * 48f) + (sideVector_Norm * 20f), sideVector_Norm * 5f);
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(Center + (forwardVector_Norm * 48f) - (sideVector_Norm * 20f), sideVector_Norm * -6f);

                    MIRIZOAudioEngine.PlaySound("Valentine Shoot Zombie Squid", new Vector2?(Center), 1f, -99f, true);

                    drawTentacles = false;

                    attackTimer = 0f;

                    attackPhase++;
                }
            }
            else if (attackPhase == 3)
            {
                extraUpdates = 1;

                collidesWithTiles = true;

                homingAttack();

                // Leaving the room by more than 8 tiles sideways or 4 vertically ends the squid
                // without die's explosion.
                if ((Center.X < BossRoom_MinX - Game1.TileSize * 8 ||
                    Center.X > BossRoom_MaxX + Game1.TileSize * 8 ||
                    Center.Y < BossRoom_MinY - Game1.TileSize * 4 ||
                    Center.Y > BossRoom_MaxY + Game1.TileSize * 4))
                    alive = false;
            }
            
            base.Update(elapsedTimeMilliseconds);

            animTimer += elapsedTimeMilliseconds;

            // Five tentacle frames, 0 to 4, each shown 71 ms; the timer resets to 0 rather than
            // keeping the excess.
            if (animTimer >= 71f)
            {
                animFrameX++;

                if (animFrameX > 4)
                    animFrameX = 0;

                animTimer = 0f;
            }

            // The body drifts toward a random float target and picks a new one within 7 pixels;
            // the eye does the same with its own rate and threshold.
            floatOffset = Vector2.Lerp(floatOffset, targetFloatOffset, 0.035f * MIRIZOTimeEngine.TimeSpeed);

            Vector2 floatDifference = floatOffset - targetFloatOffset;
            
            if (floatDifference.Length() <= 7)
                targetFloatOffset = MIRIZOUtility.GetRandomVector2() * 14f;

            eyeOffset = Vector2.Lerp(eyeOffset, targetEyeOffset, 0.05f * MIRIZOTimeEngine.TimeSpeed);

            if ((eyeOffset - targetEyeOffset).Length() <= 8)
                targetEyeOffset = MIRIZOUtility.GetRandomVector2() * 20f;

            posessedEffectScale = MathHelper.Lerp(posessedEffectScale, 4f, 0.15f * MIRIZOTimeEngine.TimeSpeed);

            if (posessedEffectScale <= 4.1f)
                posessedEffectScale = 4.5f;

            // Squids at or below 3.95 scale, covering the slot, warm-up and early warning stages,
            // are excluded from collisions.
            ignoreAllCollisions = false;

            if (DrawScale <= 3.95f)
                ignoreAllCollisions = true;
        }

        /// <summary>
        /// Any tile contact kills the squid; tiles are only collided with in phase 3.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber) { die(false); }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber) { die(false); }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber) { die(false); }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber) { die(false); }

        protected override void die(bool killedByPlayer = true)
        {
            Game1.Camera.Shake(24f, 0.95f);

            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 7, 6f);

            MIRIZOAudioEngine.PlayCommonSound_ExplosionSmall(Center);

            base.die(killedByPlayer);
        }

        /// <summary>
        /// Removes the squid with an explosion but without die's shake and sound.
        /// </summary>
        public void KillMe()
        {
            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 7, 6f);

            alive = false;
        }

        public float SCALE_MIN { get { return 3.25f; } }

        public float SCALE_MAX { get { return 4f; } }

        float BRIGHTNESS_MIN { get { return 96f; } }

        float BRIGHTNESS_MAX { get { return 255f; } }
        
        public float DrawScale { get { return drawScale; } set { drawScale = MathHelper.Clamp(value, SCALE_MIN, SCALE_MAX); } }
        
        float ScaledAmount { get { return (DrawScale - SCALE_MIN) / (SCALE_MAX - SCALE_MIN); } }

        /// <summary>
        /// Brightness runs 96 to 255 with scale: at 3.625, ScaledAmount 0.5 gives 175.5, cast to
        /// 175 in DrawColor.
        /// </summary>
        float drawBrightness { get { return MathHelper.Lerp(BRIGHTNESS_MIN, BRIGHTNESS_MAX, MathHelper.Clamp(ScaledAmount, 0f, 1f)); } }

        Color DrawColor { get { return new Color((byte)drawBrightness, (byte)drawBrightness, (byte)drawBrightness); } }

        /// <summary>
        /// Follows the body scale: at 3.25 a pulse value of 4.5 becomes 4.5 × 0.8125, about 3.66.
        /// </summary>
        float PosessedEffectScale { get { return posessedEffectScale * (DrawScale / SCALE_MAX); } }

        Vector2 drawCenter { get { return Center + FlinchVector + ShakeVector + floatOffset; } }

        /// <summary>
        /// Bobs the head with the tentacle frame: frames 0 to 3 shift it 8, 4, -4, -4 in local Y
        /// and frame 4 not at all, then halved and scaled.
        /// </summary>
        Vector2 headOffset
        {
            get
            {
                Vector2 offset = Vector2.Zero;

                if (animFrameX == 0)
                    offset.Y += 8;
                else if (animFrameX == 1)
                    offset.Y += 4;
                else if (animFrameX == 2)
                    offset.Y -= 4;
                else if (animFrameX == 3)
                    offset.Y -= 4;

                return (offset / 2) * (DrawScale / SCALE_MAX);
            }
        }

        Vector2 headCenter { get { return drawCenter + Vector2.Transform(headOffset, Matrix.CreateRotationZ(rotationRad)); } }

        /// <summary>
        /// The eye wobble is capped at length 16 before it is scaled and rotated with the head.
        /// </summary>
        Vector2 eyeCenter { get { Vector2 fixedEyeOffset = eyeOffset; if (fixedEyeOffset.Length() > 16) { fixedEyeOffset = MIRIZOUtility.SafeNormalize(fixedEyeOffset) * 16; } return drawCenter + Vector2.Transform((headOffset + fixedEyeOffset) * (DrawScale / SCALE_MAX), Matrix.CreateRotationZ(rotationRad)); } }

        int enemyColourOffset { get { if (squidColour == ReflectType.Yellow) { return 1; } return 0; } }
        
        /// <summary>
        /// Back to front: the two PosessedEffectScale layers, tentacles, the head in the column
        /// picked by enemyColourOffset, the inherited reflection overlay, then eye and eye
        /// reflection.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (drawTentacles)
                spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle?(new Rectangle(350 + (animFrameX * 54), 757, 54, 43)), DrawColor, rotationRad, new Vector2(27, 8), PosessedEffectScale, SpriteEffects.None, 0f);

            spriteBatch.Draw(spriteSheet, headCenter, new Rectangle?(new Rectangle(758, 628, 36, 46)), DrawColor, rotationRad, new Vector2(18, 27), PosessedEffectScale, SpriteEffects.None, 0f);

            if (drawTentacles)
                spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle?(new Rectangle(72 + (animFrameX * 50), 761, 50, 39)), DrawColor, rotationRad, new Vector2(25, 6), DrawScale, SpriteEffects.None, 0f);

            spriteBatch.Draw(spriteSheet, headCenter, new Rectangle?(new Rectangle(188 + (enemyColourOffset * 34), 503, 34, 42)), DrawColor, rotationRad, new Vector2(17, 25), DrawScale, SpriteEffects.None, 0f);

            spriteBatch.Draw(spriteSheet, headCenter, new Rectangle?(new Rectangle(324 + (ReflectTextureOffset * 34), 503, 34, 42)), ReflectColour, rotationRad, new Vector2(17, 25), DrawScale, SpriteEffects.None, 0f);

            spriteBatch.Draw(spriteSheet, eyeCenter, new Rectangle?(new Rectangle(324, 721, 26, 26)), DrawColor, rotationRad, new Vector2(13, 13), DrawScale, SpriteEffects.None, 0f);

            spriteBatch.Draw(spriteSheet, eyeCenter, new Rectangle?(new Rectangle(324, 747 + (ReflectTextureOffset * 26), 26, 26)), ReflectColour, rotationRad, new Vector2(13, 13), DrawScale, SpriteEffects.None, 0f);

            base.Draw(spriteBatch);
        }
    }
}
