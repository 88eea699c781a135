/*
 * Drives one small floating blob enemy: it plays a pipe-emerging animation, drifts and bounces off
 * tiles for a set time, then shrinks away and is removed. SetDirection must be called after
 * Initialize, since Initialize sets the direction back to None and Update removes any blob still
 * at None. Update moves the blob through Emerging, Idle and Disappearing; the tile-collision
 * handlers soften bounces, and Draw reads the same frame and scale fields. Unlike the large blob
 * it carries no bullets and always draws at order 190.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class E_5_WeightlessBlobSmall : Enemy
    {
        #region Sprite

        protected Texture2D spriteSheet;

        #endregion

        #region Enums

        /// <summary>
        /// Stages run only forward, and each stage change resets the shared frame counter.
        /// </summary>
        private enum BlobState
        {
            Emerging,
            Idle,
            Disappearing
        }

        /// <summary>
        /// Up to Right line up with the integers 0 to 3 that SetDirection takes; None marks a blob
        /// that has no direction yet.
        /// </summary>
        private enum BlobDirection
        {
            Up,
            Down,
            Left,
            Right,
            None
        }

        #endregion

        #region Blob logic

        private BlobDirection blobDirection = BlobDirection.None;
        private BlobState blobState;
        private int animFrameX;
        private float animTimer;

        /// <summary>
        /// Side of the square hitbox at full drawScale 4; it shrinks with drawScale while
        /// Disappearing.
        /// </summary>
        private int DIMENSIONS
        {
            get { return 68; }
        }

        #endregion

        private float drawScale = 4;
        
        public E_5_WeightlessBlobSmall()
        {
            Width = DIMENSIONS;
            Height = DIMENSIONS;

            maxHealth = 8;
            damage = 10;

            alwaysUpdate = true;
            
            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        public override int GetDrawOrder()
        {
            return 190;
        }
        
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies");

            base.loadContent();
        }

        #region Rotation

        /// <summary>
        /// Facing angle: Up 0, Down 180, Left -90, Right 90 degrees, applied to the vector (0,-1)
        /// so Up points to negative Y. It sets both the launch direction and the rotation of the
        /// emerging sprite.
        /// </summary>
        private float rotationRad
        {
            get
            {
                float radians = 0;
                switch (blobDirection)
                {
                    case BlobDirection.Down:
                        radians = MathHelper.ToRadians(180);
                        break;

                    case BlobDirection.Left:
                        radians = MathHelper.ToRadians(-90);
                        break;

                    case BlobDirection.Right:
                        radians = MathHelper.ToRadians(90);
                        break;
                }

                if (blobState == BlobState.Disappearing) radians += MathHelper.ToRadians(180);
                return radians;
            }
        }

        #endregion

        #region Timer

        /// <summary>
        /// Milliseconds of Idle drift left; it counts down only in the Idle stage.
        /// </summary>
        private float lifeTimer;

        #endregion

        /// <summary>
        /// Collisions stay off while emerging so the blob can overlap its pipe tiles. Directions
        /// out of range are clamped, for example 5 to Right, so the direction can never stay None.
        /// </summary>
        public void SetDirection(int blobDirection, int lifeSpan)
        {
            ignoreAllCollisions = true;
            collidesWithTiles = false;
            
            blobDirection = (int)MathHelper.Clamp(blobDirection, 0, 3);
            this.blobDirection = (BlobDirection)blobDirection;

            drawScale = 4f;

            animFrameX = 0;
            animTimer = 0f;

            blobState = BlobState.Emerging;

            lifeTimer = lifeSpan;
        }

        #region Emerging

        private int MIN_SPEED
        {
            get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._smallBlobSpeedMin); }
        }
        
        private int MAX_SPEED
        {
            get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._smallBlobSpeedMax); }
        }

        private int ROTATION_VARIANCE_DEG
        {
            get { return 16; }
        }

        private int FINAL_SPEED
        {
            // Midpoint of the two difficulty speeds, cut down to an int; for example 3 and 6 give
            // 4.5, which becomes 4.
            get { return (int)MathHelper.Lerp((float)MIN_SPEED, (float)MAX_SPEED, 0.5f); }
        }

        /// <summary>
        /// Runs once, when the emerging animation ends: it turns collisions back on, launches the
        /// blob and moves it out of the pipe.
        /// </summary>
        private void doneEmerging()
        {
            MIRIZOAudioEngine.PlaySound("Small Blob Out Of Pipe", Center);
            ignoreAllCollisions = false;
            collidesWithTiles = true;

            // Speed is drawn from MIN_SPEED up to but not including MAX_SPEED, and the angle
            // strays from the facing by -16 to +15 degrees.
            Velocity = Vector2.Transform(new Vector2(0, -(Game1.RandomNumber.Next(MIN_SPEED, MAX_SPEED))), Matrix.CreateRotationZ(rotationRad + MathHelper.ToRadians(Game1.RandomNumber.Next(-ROTATION_VARIANCE_DEG, ROTATION_VARIANCE_DEG))));
            // Moves the centre 48 px along the facing so the blob starts outside the pipe opening.
            center += Vector2.Transform(new Vector2(0, -48f), Matrix.CreateRotationZ(rotationRad));
            animFrameX = 0;
            animTimer = 0f;

            blobState = BlobState.Idle;
        }

        #endregion

        private void startDisappearing()
        {
            ignoreAllCollisions = true;
            collidesWithTiles = false;

            blobState = BlobState.Disappearing;
        }
        
        /// <summary>
        /// Resets the blob for reuse to no direction and full hitbox size; SetDirection must follow
        /// before the next update.
        /// </summary>
        public override void Initialize()
        {
            blobDirection = BlobDirection.None;

            Width = DIMENSIONS;
            Height = DIMENSIONS;
            lifeTimer = 0;
            
            base.Initialize();
        }
        
        public override void Update(float elapsedTimeMilliseconds)
        {
            // A blob never given a direction is removed on its first update.
            if (blobDirection == BlobDirection.None)
            {
                this.alive = false;
                return;
            }

            switch(blobState)
            {
                case BlobState.Emerging:

                    animTimer += elapsedTimeMilliseconds;

                    if (animTimer >= 62)
                    {
                        animFrameX += 1;
                        animTimer = 0f;
                    }

                    // After 6 advances of 62 ms each, about 372 ms, the blob hands over to Idle in
                    // the same update, so Draw never asks for emerging frame 6.
                    if (animFrameX > 5) doneEmerging();

                    break;

                case BlobState.Idle:

                    animTimer += elapsedTimeMilliseconds;

                    if (animTimer >= 100)
                    {
                        animFrameX += 1;
                        if (animFrameX > 3) animFrameX = 0;
                        animTimer = 0f;
                    }

                    drawScale = 4f;

                    // Caps speed at FINAL_SPEED but never raises a slower launch.
                    if (Velocity.Length() > FINAL_SPEED)
                    {
                        Velocity = MIRIZOUtility.SafeNormalize(Velocity) * FINAL_SPEED;
                    }

                    lifeTimer -= elapsedTimeMilliseconds;
                    if (lifeTimer <= 0) startDisappearing();
                    
                    break;

                case BlobState.Disappearing:

                    animTimer += elapsedTimeMilliseconds;

                    if (animTimer >= 100)
                    {
                        animFrameX += 1;
                        if (animFrameX > 3) animFrameX = 0;
                        animTimer = 0f;
                    }

                    // Each update keeps 92.5 percent of the velocity at TimeSpeed 1, and drawScale
                    // goes from 4 to 0.5 in 35 updates.
                    Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                    drawScale -= 0.1f * MIRIZOTimeEngine.TimeSpeed;

                    if (drawScale <= 0.5f) KilLMe();

                    // The hitbox shrinks with the sprite; at drawScale 2 the side is 68 * 0.5 =
                    // 34.
                    Width = (int)(DIMENSIONS * (drawScale / 4));
                    Height = Width; 
                    
                    break;
            }
            
            base.Update(elapsedTimeMilliseconds);
        }
        
        /// <summary>
        /// Each side handler reacts only when the blob moves into that surface. The base call makes
        /// the adjustment, then that velocity part bounces back at a quarter strength; for example
        /// moving up at Y -8 into a ceiling leaves Y at 2.
        /// </summary>
        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            if (Velocity.Y <= 0) return;
            base.onTileCollision_Floor(adjVector, tileNumber);
            velocity.Y *= -0.25f;
        }

        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            if (Velocity.Y >= 0) return;
            base.onTileCollision_Ceiling(adjVector, tileNumber);
            velocity.Y *= -0.25f;
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            if (Velocity.X >= 0) return;
            base.onTileCollision_LeftSide(adjVector, tileNumber);
            velocity.X *= -0.25f;
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            if (Velocity.X <= 0) return;
            base.onTileCollision_RightSide(adjVector, tileNumber);
            velocity.X *= -0.25f;
        }
        
        /// <summary>
        /// If the player kills the blob in Level_5_space_2, the level is notified. The sound and
        /// particles play whoever causes the death.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer 
                && GameState_Playing.CurrentLevel != null 
                && GameState_Playing.CurrentLevel is Level_5_space_2) 
                ((Level_5_space_2)GameState_Playing.CurrentLevel).Alert_KilledRespawningEnemy(); 

            MIRIZOAudioEngine.PlaySound("Small Blob Die", Center);
            
            E_5_BlobSmall.MakeDeathParticles(Center);
            base.die(killedByPlayer);
        }

        /// <summary>
        /// Only clears the alive flag; it ends the shrink-out in Update.
        /// </summary>
        public void KilLMe()
        {
            this.alive = false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The emerging sprite is rotated to the facing and drawn at a fixed scale of 4. The
            // body drawn after that is never rotated and uses drawScale, so it shrinks while
            // Disappearing.
            if (blobState == BlobState.Emerging)
                spriteBatch.Draw(spriteSheet, Center, new Rectangle(360 + animFrameX * 32, 642, 32, 26), Color.White, rotationRad, new Vector2(16, 23), 4f, SpriteEffects.None, 0);
            else
                spriteBatch.Draw(spriteSheet, Center + FlinchVector, new Rectangle(400 + animFrameX * 40, 602, 40, 40), Color.White, 0, new Vector2(20, 20), drawScale, SpriteEffects.None, 0);
            
            base.Draw(spriteBatch);
        }
    }
}
