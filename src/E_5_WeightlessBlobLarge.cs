/*
 * Drives one large floating blob enemy through three stages: it plays an emerging animation,
 * drifts and bounces off tiles for a set time, then shrinks away. SetDirection must be called
 * after Initialize, because Initialize sets the direction back to None and Update removes any blob
 * still at None. During Idle and Disappearing the blob can carry a ring of bullet sprites set up
 * by SetParameters; they orbit it, fade in and out with alpha, and are fired outward only when the
 * player kills it. Update advances the stage machine and the bullet ring, and Draw picks its
 * sprites from the same animation fields.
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
    public class E_5_WeightlessBlobLarge : Enemy
    {
        #region Sprite

        protected Texture2D spriteSheet;

        #endregion

        #region Enums

        /// <summary>
        /// Stages run only forward, Emerging to Idle to Disappearing, and each change happens in
        /// SetDirection, doneEmerging or startDisappearing.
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
        /// <summary>
        /// One frame counter serves all three stages, so each stage change resets it to 0 before
        /// the next animation starts.
        /// </summary>
        private int animFrameX;
        private float animTimer;

        /// <summary>
        /// Side of the square hitbox at full drawScale 4; the Disappearing stage scales it down in
        /// step with drawScale.
        /// </summary>
        private int DIMENSIONS
        {
            get { return 154; }
        }

        #endregion
        
        #region Bullet logic

        /// <summary>
        /// Decides whether the orbiting bullets are drawn and whether they fire on death; it also
        /// raises the draw order.
        /// </summary>
        public bool HasBullets;
        private ReflectType bulletColour;
        private int bulletAnimFrameX;
        private float bulletAnimTimer;
        private float bulletRotationDeg;
        /// <summary>
        /// Phase angle that drives the in-and-out wobble of the bullet ring through BulletOffset.
        /// </summary>
        private float bulletOffsetAngleDeg;
        /// <summary>
        /// Bullet sprite opacity from 0 to 255; it starts at 0 and rises only while Idle, so the
        /// ring fades in after emerging.
        /// </summary>
        private float bulletAlpha;

        #endregion

        private float drawScale = 4;
        
        public E_5_WeightlessBlobLarge()
        {
            Width = DIMENSIONS;
            Height = DIMENSIONS;

            maxHealth = 16;
            damage = 10;

            alwaysUpdate = true;
            
            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        /// <summary>
        /// A blob carrying bullets draws at 185 instead of 180, which puts armed blobs in a
        /// separate draw layer from plain ones.
        /// </summary>
        public override int GetDrawOrder()
        {
            if (HasBullets)
                return 185;
            return 180;
        }
        
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies");

            base.loadContent();
        }

        #region Rotation

        /// <summary>
        /// Facing angle: Up 0, Down 180, Left -90, Right 90 degrees. Rotating the vector (0,-1) by
        /// it points Up to screen up (negative Y) and Right to positive X, and both the launch
        /// velocity and the emerging sprites use it.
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
        /// Starts the emerging stage with every collision off, so the blob can sit inside the pipe
        /// tiles it comes out of.
        /// </summary>
        public void SetDirection(int blobDirection, int lifeSpan)
        {
            ignoreAllCollisions = true;
            collidesWithTiles = false;
            
            // Values out of range are clamped rather than rejected; for example 7 becomes Right
            // and -2 becomes Up, so this call can never leave the direction at None.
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
            // Read from the difficulty engine on each access, so speeds follow the current
            // difficulty setting.
            get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._bigBlobSpeedMin); }
        }
        
        private int MAX_SPEED
        {
            get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._bigBlobSpeedMax); }
        }

        private int ROTATION_VARIANCE_DEG
        {
            get { return 16; }
        }

        private int FINAL_SPEED
        {
            // Midpoint of the two speeds, cut down to an int; for example min 5 and max 8 give
            // 6.5, which becomes 6.
            get { return (int)MathHelper.Lerp((float)MIN_SPEED, (float)MAX_SPEED, 0.5f); }
        }

        /// <summary>
        /// Runs once, when the emerging animation ends. It turns collisions back on, gives a random
        /// launch velocity and moves the blob out of the pipe.
        /// </summary>
        private void doneEmerging()
        {
            MIRIZOAudioEngine.PlaySound("Big Blob Out Of Pipe", Center);

            ignoreAllCollisions = false;
            collidesWithTiles = true;

            // Speed is drawn from MIN_SPEED up to but not including MAX_SPEED, and the angle
            // strays from the facing by -16 to +15 degrees, because Random.Next excludes its upper
            // bound.
            Velocity = Vector2.Transform(new Vector2(0, -(Game1.RandomNumber.Next(MIN_SPEED, MAX_SPEED))), Matrix.CreateRotationZ(rotationRad + MathHelper.ToRadians(Game1.RandomNumber.Next(-ROTATION_VARIANCE_DEG, ROTATION_VARIANCE_DEG))));
            // Pushes the centre 96 px along the facing direction so the blob starts clear of the
            // pipe opening.
            center += Vector2.Transform(new Vector2(0, -96f), Matrix.CreateRotationZ(rotationRad));
            
            animFrameX = 0;
            animTimer = 0f;

            blobState = BlobState.Idle;
        }

        #endregion

        /// <summary>
        /// Collisions turn off again so the shrinking blob passes through tiles and entities.
        /// </summary>
        private void startDisappearing()
        {
            ignoreAllCollisions = true;
            collidesWithTiles = false;

            blobState = BlobState.Disappearing;
        }

        #region Bullets

        /// <summary>
        /// Bullet colour and whether bullets exist; call it after Initialize, which resets both.
        /// </summary>
        public void SetParameters(ReflectType bulletColour, bool hasBullets)
        {
            this.bulletColour = bulletColour;
            HasBullets = hasBullets;
        }

        private int BulletColourOffset
        {
            get
            {
                // Yellow bullets use the sprite row 32 px below the default row; every other
                // colour uses the base row.
                if (bulletColour == ReflectType.Yellow) return 32;
                return 0;
            }
        }

        /// <summary>
        /// Wraps into 0 to 360 with one add or subtract, which is enough for the small steps Update
        /// takes each frame.
        /// </summary>
        private float BulletRotationDeg
        {
            set
            {
                bulletRotationDeg = value;
                if (bulletRotationDeg < 0) bulletRotationDeg += 360;
                if (bulletRotationDeg > 360) bulletRotationDeg -= 360;
            }
            get { return bulletRotationDeg; }
        }

        public float BulletOffsetAngleDeg
        {
            set
            {
                bulletOffsetAngleDeg = value;
                if (bulletOffsetAngleDeg < 0) bulletOffsetAngleDeg += 360;
                if (bulletOffsetAngleDeg > 360) bulletOffsetAngleDeg -= 360;
            }
            get { return bulletOffsetAngleDeg; }
        }

        private int BULLET_COUNT
        {
            get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._blobBulletCount); }
        }

        private int BULLET_SPEED
        {
            get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._blobBulletSpeed); }
        }

        /// <summary>
        /// Ring radius swings between 48 and 60 px as the sine of the offset angle runs from -1 to
        /// 1.
        /// </summary>
        private float BulletOffset
        {
            get {return 54f + (float)Math.Sin(MathHelper.ToRadians(BulletOffsetAngleDeg)) * 6; }
        }

        /// <summary>
        /// Squashes the ring on Idle frames 1 and 3 so it pulses in time with the body animation.
        /// </summary>
        private Vector2 bulletScaleVector
        {
            get
            {
                if (animFrameX == 1) return new Vector2(0.95f, 1.05f);
                if (animFrameX == 3) return new Vector2(1.05f, 0.95f);
                return Vector2.One;
            }
        }

        /// <summary>
        /// Places one bullet at the rotated ring radius. Multiplying by drawScale/4 makes the ring
        /// shrink with the body while Disappearing; the (byte) cast keeps alpha inside 0 to 255.
        /// </summary>
        private void drawBullet(SpriteBatch spriteBatch, float rotDeg)
        {
            spriteBatch.Draw(spriteSheet,
                Center + FlinchVector + Vector2.Transform(new Vector2(0, -BulletOffset) * bulletScaleVector * (drawScale/4), Matrix.CreateRotationZ(MathHelper.ToRadians(rotDeg))),
                new Rectangle(246, 956 + BulletColourOffset + bulletAnimFrameX * 16, 16, 16),
                new Color(255, 255, 255, (int)(byte)bulletAlpha),
                MathHelper.ToRadians(rotDeg), new Vector2(8, 8),
                drawScale, SpriteEffects.None, 0f);
        }

        private void releaseBullets()
        {
            // Fires nothing unless the ring is showing at least half opacity, so a blob killed
            // before the fade-in passes 128 drops no bullets.
            if (BULLET_COUNT <= 0 || !HasBullets || bulletAlpha < 128) return;
            MIRIZOAudioEngine.PlaySound("Generic Shoot Round Bullet", Center, 1.25f);

            Vector2 directionVector = Vector2.Zero;

            for (int x = 0; x < BULLET_COUNT; x++)
            {
                // Bullets are spaced evenly from the current ring rotation; with 6 bullets they
                // sit at BulletRotationDeg plus 0, 60, 120 degrees and so on, the same angles Draw
                // uses.
                directionVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(BulletRotationDeg + (360f / BULLET_COUNT) * x)));
                // Each shot starts 48 px out and aims at a point 512 px out on the same ray.
                Enemy.FireBullet(Center + directionVector * 48f, Center + directionVector * 512f, false, BULLET_SPEED, BulletStyle.Ball96, bulletColour, 0, "AUTO", false);
            }
        }

        #endregion
        
        /// <summary>
        /// Resets the blob for reuse: no direction, no bullets, purple colour, a random starting
        /// ring angle from 0 to 359, and full hitbox size.
        /// </summary>
        public override void Initialize()
        {
            blobDirection = BlobDirection.None;

            HasBullets = false;
            bulletAlpha = 0;

            bulletColour = ReflectType.Purple;
            BulletRotationDeg = Game1.RandomNumber.Next(0, 360);

            Width = DIMENSIONS;
            Height = DIMENSIONS;
            lifeTimer = 0;
            
            base.Initialize();
        }
        
        /// <summary>
        /// The elapsed milliseconds time the animations and lifeTimer, while movement, fading and
        /// shrinking scale with the time engine's TimeSpeed.
        /// </summary>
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

                    // Emerging frames advance every 62 ms, and the leftover time is dropped when
                    // the timer resets.
                    if (animTimer >= 62)
                    {
                        animFrameX += 1;
                        animTimer = 0f;
                    }

                    // After 8 advances, about half a second, frame 8 hands over to Idle in the
                    // same update, so Draw never sees frame 8 while Emerging.
                    if (animFrameX > 7) doneEmerging();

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

                    // Caps speed at FINAL_SPEED but never raises it; a launch of 7 with a final
                    // speed of 6 is cut to 6, while a launch of 5 stays at 5.
                    if (Velocity.Length() > FINAL_SPEED)
                    {
                        Velocity = MIRIZOUtility.SafeNormalize(Velocity) * FINAL_SPEED;
                    }

                    // Once the count reaches zero the blob switches to Disappearing and is never
                    // reset back to Idle.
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

                    // Each update keeps 92.5 percent of the velocity at TimeSpeed 1, so the blob
                    // glides to a stop.
                    Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                    drawScale -= 0.1f * MIRIZOTimeEngine.TimeSpeed;

                    // Shrinking from 4 by 0.1 per update reaches 0.5 after 35 updates at TimeSpeed
                    // 1.
                    if (drawScale <= 0.5f) KilLMe();

                    // The hitbox scales with the sprite; at drawScale 2 the side is 154 * 0.5 =
                    // 77.
                    Width = (int)(DIMENSIONS * (drawScale / 4));
                    Height = Width; 
                    
                    break;
            }
            
            base.Update(elapsedTimeMilliseconds);

            // Covers 10 percent of the remaining gap to 255 per update at TimeSpeed 1: 0, then
            // 25.5, then 48.45, and it passes 128 on the seventh update.
            if (blobState == BlobState.Idle) bulletAlpha = MathHelper.Lerp(bulletAlpha, 255, 0.1f*MIRIZOTimeEngine.TimeSpeed);
            // Falls by 12 per update, so a full 255 fades out in about 22 updates, well before the
            // shrink ends.
            if (blobState == BlobState.Disappearing) bulletAlpha = MathHelper.Clamp(bulletAlpha - (12 * MIRIZOTimeEngine.TimeSpeed), 0, 255);

            // The ring turns half a degree per update, and the wobble phase advances 2.25 degrees,
            // so one full wobble takes 160 updates.
            BulletRotationDeg += 0.5f * MIRIZOTimeEngine.TimeSpeed;
            BulletOffsetAngleDeg += 2.25f * MIRIZOTimeEngine.TimeSpeed;

            bulletAnimTimer += elapsedTimeMilliseconds;
            // The bullet sprite toggles between its two frames every 600 ms, apart from the body
            // animation.
            if (bulletAnimTimer >= 600)
            {
                bulletAnimFrameX += 1;
                if (bulletAnimFrameX > 1) bulletAnimFrameX = 0;
                bulletAnimTimer = 0;
            }
        }
        
        /// <summary>
        /// Each side handler reacts only when the blob moves into that surface. The base call makes
        /// the tile adjustment, then that velocity part is reversed at a quarter strength; for
        /// example falling at Y 8 onto a floor leaves Y at -2.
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
        /// Only clears the alive flag; the shrink-out in Update ends the blob this way.
        /// </summary>
        public void KilLMe()
        {
            this.alive = false;
        }
        
        /// <summary>
        /// If the player kills the blob in Level_5_space_2, the level is notified. Bullets are
        /// released only on a player kill, and they use the alpha and rotation values from that
        /// moment.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer 
                && GameState_Playing.CurrentLevel != null 
                && GameState_Playing.CurrentLevel is Level_5_space_2) 
                ((Level_5_space_2)GameState_Playing.CurrentLevel).Alert_KilledRespawningEnemy(); 

            MIRIZOAudioEngine.PlaySound("Big Blob Die", Center);
            if (killedByPlayer) releaseBullets();

            E_5_BlobLarge.MakeDeathParticles(Center);
            base.die(killedByPlayer);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (blobState == BlobState.Emerging)
            {
                // The first four emerging frames draw two 32x26 pipe pieces, half a tile to each
                // side of the centre across the facing. Frames 4 to 7 draw the 64x48 sprite of the
                // body coming out.
                if (animFrameX <= 3)
                {
                    // Rotating (TileSize/2, 0) by the facing keeps the two pieces side by side
                    // across the pipe mouth whatever the direction.
                    Vector2 vToShift = Vector2.Transform(new Vector2(Game1.TileSize / 2, 0), Matrix.CreateRotationZ(rotationRad));
                    spriteBatch.Draw(spriteSheet, Center + vToShift, new Rectangle(360 + animFrameX * 32, 642, 32, 26), Color.White, rotationRad, new Vector2(16, 23), 4f, SpriteEffects.None, 0);
                    spriteBatch.Draw(spriteSheet, Center - vToShift, new Rectangle(360 + animFrameX * 32, 642, 32, 26), Color.White, rotationRad, new Vector2(16, 23), 4f, SpriteEffects.None, 0);
                }
                else spriteBatch.Draw(spriteSheet, Center, new Rectangle(560 + ((animFrameX - 4) * 64), 602, 64, 48), Color.White, rotationRad, new Vector2(32, 45), 4f, SpriteEffects.None, 0);
            }
            else
            {
                // Outside Emerging the body is never rotated; only drawScale and the flinch offset
                // change how it looks.
                spriteBatch.Draw(spriteSheet, Center + FlinchVector, new Rectangle(animFrameX * 72, 602, 72, 72), Color.White, 0, new Vector2(36, 36), drawScale, SpriteEffects.None, 0);
                if (BULLET_COUNT > 0 && HasBullets)
                {
                    for (int x = 0; x < BULLET_COUNT; x++)
                    {
                        drawBullet(spriteBatch, BulletRotationDeg + (360f / BULLET_COUNT) * x);
                    }
                }
            }

            base.Draw(spriteBatch);
        }
    }
}
