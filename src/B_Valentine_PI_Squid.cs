/*
 * Drives one squid minion of the boss fight. It starts on a wide circle around a point one tile
 * above the room floor, rushes in to a point on a smaller circle, then drifts back out along its
 * own angle and is cleared once past the outer radius. SetParameters sets its colour and angle and
 * places it. Update runs the three movement steps plus a tentacle bob that Draw uses to shift the
 * head and eye. On death it explodes and, depending on difficulty and how it died, fires aimed
 * shots in its colour.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class B_Valentine_PI_Squid : Boss
    {
        #region VARIABLES

        Texture2D spriteSheet;

        /// <summary>
        /// Picks the sprite variant and bullet colour; ReflectType copies it only when
        /// SetParameters is called with isFiring.
        /// </summary>
        ReflectType squidColour;
        /// <summary>
        /// Angle in degrees around targetAreaCenter; 0 puts the squid straight above it, since the
        /// rotated offset starts as (0, -radius).
        /// </summary>
        int targetPosOffsetDeg;

        public bool ShakeCamera;

        /// <summary>
        /// 0 waits out attackTimer, 1 rushes inward, 2 and above drift out.
        /// </summary>
        int attackPhase;
        float attackTimer;

        /// <summary>
        /// Vertical bob added when drawing, kept between -20 and 0.
        /// </summary>
        float yOffset;
        float yOffsetVel;

        float tentacleAnimTimer;
        int tentacleFrameX;

        Vector2 headFacingDirection = Vector2.Zero;

        #endregion

        public B_Valentine_PI_Squid()
            : base()
        {
            Width = 60;
            Height = 110;

            maxHealth = MIRIZODifficultyEngine.GetValue(B_Valentine_PI._squidsHealth);
            damage = 10;
            knockback = 16;

            alwaysUpdate = true;
            collidesWithTiles = false;
            blocksBigShots = false;
        }

        public override int GetDrawOrder()
        {
            // A squid that became unreflectable gets draw order 225 instead of 250.
            if (this.ReflectType == ReflectType.Unreflectable) return 225;
            return 250;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies");

            base.loadContent();
        }

        public void SetParameters(ReflectType squidColour, int targetPosOffsetDeg, bool isFiring = true)
        {
            this.squidColour = squidColour;
            this.targetPosOffsetDeg = targetPosOffsetDeg;

            center = startPosition;
            velocity = Vector2.Zero;

            if (isFiring) this.ReflectType = squidColour;

            GetNewPlayerTarget_MatchingReflectType(squidColour);
        }

        #region TARGET AREA

        float targetAreaRadiusOuter { get { return BossRoom_Width; } }
        float targetAreaRadiusInner { get { return MIRIZODifficultyEngine.GetValue(B_Valentine_PI._squidsInnerRadius); } }

        Vector2 targetAreaCenter { get { return new Vector2(BossRoom_CenterX, BossRoom_MaxY - Game1.TileSize); } }
        Vector2 startPosition { get { return targetAreaCenter + Vector2.Transform(new Vector2(0.0f, -targetAreaRadiusOuter), Matrix.CreateRotationZ(MathHelper.ToRadians(targetPosOffsetDeg))); } }
        /// <summary>
        /// Only the rotated offset is scaled, widening it 10% and shortening it 5% vertically: at
        /// 90° with an inner radius of 200, the offset (200, 0) becomes (220, 0).
        /// </summary>
        Vector2 targetPosition { get { return targetAreaCenter + Vector2.Transform(new Vector2(0.0f, -targetAreaRadiusInner), Matrix.CreateRotationZ(MathHelper.ToRadians(targetPosOffsetDeg))) * new Vector2(1.1f, 0.95f); } }

        #endregion

        public override void Initialize()
        {
            maxHealth = MIRIZODifficultyEngine.GetValue(B_Valentine_PI._squidsHealth);

            attackPhase = 0;
            // A random 0..349 ms delay before moving staggers squids spawned together.
            attackTimer = Game1.RandomNumber.Next(0, 350);

            ShakeCamera = false;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            extraUpdates = 0;
            if (attackPhase == 0)
            {
                attackTimer -= elapsedTimeMilliseconds;
                if (attackTimer <= 0.0f)
                {
                    // sound effect
                    MIRIZOAudioEngine.PlaySound("Robo Squid Move", Game1.Camera.Center + MIRIZOUtility.NormalizedVectorFacingTarget(Game1.Camera.Center, Center) * 512.0f, 1.25f);
                    // start movement
                    velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetAreaCenter) * 30.0f;
                    // reset attack timer
                    attackTimer = Game1.RandomNumber.Next(0, 200);
                    // next phase
                    attackPhase++;
                }
            }
            else if (attackPhase == 1)
            {
                // Steps a tenth of the way to the inner target, capped at the difficulty move
                // speed; 500 px away gives 50, which a cap of 30 cuts to 30.
                var velocityVector = Vector2.Lerp(Center, targetPosition, 0.1f) - Center;
                if (velocityVector.Length() > MIRIZODifficultyEngine.GetValue(B_Valentine_PI._squidsMoveSpeed))
                    velocityVector = MIRIZOUtility.SafeNormalize(velocityVector) * MIRIZODifficultyEngine.GetValue(B_Valentine_PI._squidsMoveSpeed);

                Velocity = velocityVector;

                if (ShakeCamera)
                {
                    // Shake strength goes from 20 at the target to 10 at 60% of the room width or
                    // farther; with width 1000 and 300 px left, factor 0.5 gives 15.
                    float factor = MathHelper.Clamp((Center - targetPosition).Length() / (BossRoom_Width * 0.6f), 0.0f, 1.0f);
                    Game1.Camera.Shake(MathHelper.Lerp(20.0f, 10.0f, factor), 0.95f);
                }

                if (Velocity.Length() < 2.0f)
                    attackPhase++;
            }
            else
            {
                var velocityVector = MIRIZOUtility.NormalizedVectorFacingTarget(targetAreaCenter, startPosition) * 30.0f;
                // Blends 5% per frame toward speed 30, pointing from the floor center out through
                // its start point, so it turns gradually and leaves along its own angle.
                Velocity = Vector2.Lerp(Velocity, velocityVector, 0.05f * MIRIZOTimeEngine.TimeSpeed);

                if ((Center - targetAreaCenter).Length() > targetAreaRadiusOuter) alive = false;
            }

            base.Update(elapsedTimeMilliseconds);

            // The bob velocity eases toward 2, pulling the offset down to its 0 limit, until
            // tentacle frame 3 kicks it up with -6.
            yOffsetVel = MathHelper.Lerp(yOffsetVel, 2.0f, 0.125f * MIRIZOTimeEngine.TimeSpeed);

            yOffset = MathHelper.Clamp(yOffset + yOffsetVel * MIRIZOTimeEngine.TimeSpeed, -20.0f, 0.0f);

            tentacleAnimTimer += elapsedTimeMilliseconds;
            if (tentacleAnimTimer >= 83.0f)
            {
                tentacleFrameX++;
                if (tentacleFrameX == 3) yOffsetVel = -6.0f;
                if (tentacleFrameX > 5) tentacleFrameX = 0;

                tentacleAnimTimer = 0.0f;
            }

            headFacingDirection = Vector2.Lerp(headFacingDirection, MIRIZOUtility.SafeNormalize(Velocity), 0.05f * MIRIZOTimeEngine.TimeSpeed);
        }

        #region BULLET REACTIONS

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // Becoming unreflectable also changes its draw order and skips the head shot in die.
            this.ReflectType = ReflectType.Unreflectable;

            base.WasReflected_Perfect(reflectDirection, player);
        }

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Robo Squid Get Hit", Center);

            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        #endregion

        #region DIE

        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer)
            {
                // Only a player kill bursts bullets and, if the difficulty enables it, fires one
                // aimed shot from the body center.
                fireDeathBullets(DeathBulletStyle.Burst, squidColour);

                if (MIRIZODifficultyEngine.GetValue(B_Valentine_PI._squidsShootOnDeath))
                    Enemy.FireBullet(Center, PlayerTarget.Center, true, MIRIZODifficultyEngine.GetValue(B_Valentine_PI._squidsShotSpeed), BulletStyle.Ball96, squidColour);
            }

            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 2, 5.0f);
            MIRIZOAudioEngine.PlayCommonSound_ExplosionSmall(Center);

            // Whoever the killer is, a squid that is still reflectable fires from the head at
            // shotSpeed to shotSpeed + 2, since Random.Next excludes its upper bound. It is then
            // marked unreflectable.
            if (this.ReflectType != ReflectType.Unreflectable && MIRIZODifficultyEngine.GetValue(B_Valentine_PI._squidsShootOnDeath))
            {
                Enemy.FireBullet(headCenter, PlayerTarget.Center, true, Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(B_Valentine_PI._squidsShotSpeed), MIRIZODifficultyEngine.GetValue(B_Valentine_PI._squidsShotSpeed) + 3), BulletStyle.Ball96, squidColour);

                this.ReflectType = ReflectType.Unreflectable;
            }

            base.die(killedByPlayer);
        }

        public void KillMe()
        {
            // Removes the squid as not killed by the player, so it explodes without the burst or
            // body shot but can still fire the head shot.
            die(false);
        }

        #endregion

        #region VISUALS

        Vector2 drawCenter { get { return Center + new Vector2(0.0f, yOffset) + FlinchVector; } }

        /// <summary>
        /// Shifts the head with the tentacle frame: +8, +4, -4, -4, 0, +4 for frames 0 to 5.
        /// </summary>
        Vector2 headCenter { get { Vector2 result = drawCenter; if (tentacleFrameX == 0) result.Y += 8.0f; else if (tentacleFrameX == 1) result.Y += 4.0f; else if (tentacleFrameX == 2) result.Y += -4.0f; else if (tentacleFrameX == 3) result.Y += -4.0f; else if (tentacleFrameX == 5) result.Y += 4.0f; return result; } }

        /// <summary>
        /// Yellow squids read from the alternate sprite column or row; every other colour uses
        /// offset 0.
        /// </summary>
        int enemyColourOffset { get { if (squidColour == ReflectType.Yellow)return 1; return 0; } }

        /// <summary>
        /// The eye sits 16 pixels from the head center in the facing direction.
        /// </summary>
        Vector2 eyeCenter { get { return headCenter + MIRIZOUtility.SafeNormalize(headFacingDirection) * 16.0f; } }

        /// <summary>
        /// Each part is drawn at 4x scale, with the head and eye each getting a second layer tinted
        /// by ReflectColour.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // body
            spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(360 + tentacleFrameX * 50, 482 + enemyColourOffset * 40, 50, 40), Color.White, 0.0f, new Vector2(25.0f, 6.0f), 4.0f, SpriteEffects.None, 0.0f);
            
            // head
            spriteBatch.Draw(spriteSheet, headCenter, new Rectangle(708 + enemyColourOffset * 34, 442, 34, 42), Color.White, 0.0f, new Vector2(17.0f, 25.0f), 4.0f, SpriteEffects.None, 0.0f);
            spriteBatch.Draw(spriteSheet, headCenter, new Rectangle(708 + ReflectTextureOffset * 34, 484, 34, 42), ReflectColour, 0.0f, new Vector2(17.0f, 25.0f), 4.0f, SpriteEffects.None, 0.0f);

            // eye
            spriteBatch.Draw(spriteSheet, eyeCenter, new Rectangle(374 + enemyColourOffset * 173, 456, 26, 26), Color.White, 0.0f, new Vector2(13.0f, 13.0f), 4.0f, SpriteEffects.None, 0.0f);
            spriteBatch.Draw(spriteSheet, eyeCenter, new Rectangle(1000, 96 + ReflectTextureOffset * 24, 24, 24), ReflectColour, 0.0f, new Vector2(12.0f, 12.0f), 4.0f, SpriteEffects.None, 0.0f);

            base.Draw(spriteBatch);
        }

        #endregion
    }
}
