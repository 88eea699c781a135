/*
 * Runs a large blob enemy that comes out of a pipe, crosses open space in a straight line, and
 * plays its entrance in reverse when it hits a tile in its direction of travel. Initialize resets
 * all state, so SetParameters and SetDirection have to be called after it. Update then steps
 * blobState from Emerging to Idle to Disappearing: doneEmerging makes the first change, and
 * startDisappearing, called from the tile collision handlers, makes the second. animFrameX and
 * animTimer are shared by all three states and reset at each change; Draw reads them together with
 * rotationRad to choose between pipe ring, explosion and idle sprites. While Idle with HasBullets
 * set, a ring of bullet sprites orbits the blob and is fired outward when die runs.
 */
using System;
//--Graphics
using Microsoft.Xna.Framework.Graphics;
//--Core
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class E_5_BlobLarge : Enemy
    {
     // ---FIELDS---{
        protected Texture2D spriteSheet;
    
        /// <summary>
        /// Current phase; Update switches on it, and the tile handlers react only while it is Idle.
        /// </summary>
        BlobState blobState;
        /// <summary>
        /// Stays None until SetDirection runs; Update removes a blob still at None, so a blob never
        /// given a direction does nothing for its one update.
        /// </summary>
        BlobDirection blobDirection = BlobDirection.None;
   
        /// <summary>
        /// Frame index shared by all states: 0 to 7 while emerging (0 to 3 pipe rings, 4 to 7
        /// explosion), 0 to 3 looping while Idle, and 7 down to 0 while disappearing.
        /// </summary>
        int animFrameX;
        /// <summary>
        /// Milliseconds since the last frame step; a step happens once this reaches 62, and any
        /// excess over 62 is dropped.
        /// </summary>
        float animTimer;
    
            // --Bullets
                public bool HasBullets;
                ReflectType bulletColour;
                /// <summary>
                /// Toggles between 0 and 1 every 600 ms to pick one of two bullet sprite rows.
                /// </summary>
                int bulletAnimFrameX;
                float bulletAnimTimer;
                /// <summary>
                /// Angle of the first orbiting bullet; the others follow at 360/count degree steps,
                /// both when drawn and when fired.
                /// </summary>
                float bulletRotationDeg;
                /// <summary>
                /// Phase of the sine that pulses the orbit radius in BulletOffset.
                /// </summary>
                float bulletOffsetAngleDeg;
                /// <summary>
                /// Rises toward 255 only while Idle; the drawn bullets use it as alpha, and
                /// releaseBullets fires nothing below 128.
                /// </summary>
                float bulletAlpha;
    
            // --Enums
                enum BlobDirection
                {
                    /// <summary>
                    /// SetDirection casts a clamped 0 to 3 integer to this enum, so Up, Down, Left,
                    /// Right must stay the first four members in this order, and None can't be
                    /// reached that way.
                    /// </summary>
                    Up,
                    Down,
                    Left,
                    Right,
                    None,
                }
                enum BlobState
                {
                    Emerging,
                    Idle,
                    Disappearing
                }
        // ---CONSTRUCTORS---
            public E_5_BlobLarge() : base()
            {
                // The 154-pixel square applies once Idle; during emerging and disappearing,
                // collisions are switched off.
                Width = (int)(22 * 7);
                Height = (int)(22 * 7);
                maxHealth = 16;
                damage = 10;
                
                this.alwaysUpdate = true;
                this.collidesWithEntities = false;
                this.collidesWithTiles = true;
            }
        // ---PROPERTIES---{
            // --DrawOrder
            public override int GetDrawOrder()
            {
                if (this.HasBullets)
                    return 185;

                return 180;
            }
            // --Asset Loading
            protected override void loadContent()
            {
                spriteSheet = Game1.Instance.Content.Load<Texture2D>(@"Sprites/Enemies/enemies");

                base.loadContent();
            }
    
            // --Rotation
            private float rotationRad
            {
                get
                {
                    // Up and None both give 0, so the sprites' unrotated form faces up; Down, Left
                    // and Right turn it by 180, −90 and 90 degrees.
                    float returnValue = 0f;
                    switch (this.blobDirection)
                    {

                        case BlobDirection.Down:
                            returnValue = MathHelper.ToRadians(180);
                        break;

                        case BlobDirection.Left:
                            returnValue = MathHelper.ToRadians(-90);
                        break;
        
                        case BlobDirection.Right:
                            returnValue = MathHelper.ToRadians(90);
                        break;

                    }

                    // The extra half turn while Disappearing makes the same ring and explosion
                    // sprites face the wall ahead of the blob rather than the one it left.
                    if (blobState == BlobState.Disappearing)
                        returnValue += MathHelper.ToRadians(180);

                    return returnValue;
                }
            }
    
        // ---MANAGEMENT---{
            public void SetDirection(int blobDirection)
            {
                // Collisions stay off until doneEmerging turns them back on, so the blob can't hit
                // tiles while still at the pipe.
                this.ignoreAllCollisions = true;
                this.collidesWithTiles = false;

                // The parameter shadows the field. Clamping keeps any integer inside Up to Right:
                // −1 becomes Up (0) and 7 becomes Right (3).
                blobDirection = (int)MathHelper.Clamp((float)blobDirection, 0, 3f);
                this.blobDirection = (BlobDirection)blobDirection;

                // Restarting the animation makes a reused blob play all eight emerging frames.
                this.animFrameX = 0;
                this.animTimer = 0f;

                this.blobState = BlobState.Emerging;
            }
            /// <summary>
            /// Both speed bounds are read from the difficulty engine on every access, so each
            /// launch uses the current setting.
            /// </summary>
            private int MIN_SPEED { get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._bigBlobSpeedMin); 
            }}
            private int MAX_SPEED { get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._bigBlobSpeedMax); 
            }}
            private void doneEmerging()
            {
                MIRIZOAudioEngine.PlaySound("Big Blob Out Of Pipe", Center);

                this.ignoreAllCollisions = false;
                this.collidesWithTiles = true;
        
                // Speed is first laid along (0, −speed), straight up on screen; rotating by
                // rotationRad turns it to the travel direction. Down (180°) gives (0, +speed),
                // Right (90°) gives (+speed, 0), Left (−90°) gives (−speed, 0).
                this.Velocity = Vector2.Transform
                ( new Vector2(0f, -Game1.RandomNumber.Next(MIN_SPEED, MAX_SPEED)), Matrix.CreateRotationZ(this.rotationRad));

                // Jumps the blob 96 pixels forward along the same direction before its first Idle
                // update.
                this.center += Vector2.Transform(new Vector2(0, -96), Matrix.CreateRotationZ(this.rotationRad));
    
                this.animFrameX = 0;
                this.animTimer = 0f;
                this.blobState = BlobState.Idle;
            }
            private void startDisappearing()
            {
                MIRIZOAudioEngine.PlaySound("Big Blob Into Pipe", Center);

                this.ignoreAllCollisions = true;
                this.collidesWithTiles = false;

                // Stopping here keeps the blob in place for the whole reversed animation.
                this.Velocity = Vector2.Zero;

                // Snaps the center to the tile grid, with T the tile size. Across the travel axis
                // it is rounded to the nearest grid line: (X + T/2)/T truncated, times T. Along
                // the travel axis it moves to the grid line one whole tile beyond the far edge of
                // its current tile. For a tile size of 48, moving Down at Y 500 gives (10 + 2) ×
                // 48 = 576, and X 130 gives (154/48 → 3) × 48 = 144.
                switch (this.blobDirection)
                {
                    case BlobDirection.Down:
                        this.center.X = (int)((this.Center.X + Game1.TileSize / 2) / Game1.TileSize) * Game1.TileSize;
                        this.center.Y = (((int)(this.Center.Y / Game1.TileSize)) + 2) * Game1.TileSize;
                    break;

                    case BlobDirection.Up:
                        this.center.X = (int)((this.Center.X + Game1.TileSize / 2) / Game1.TileSize) * Game1.TileSize;
                        this.center.Y = (((int)(this.Center.Y / Game1.TileSize)) - 1) * Game1.TileSize;
                    break;

                    case BlobDirection.Left:
                        this.center.X = (((int)(this.Center.X / Game1.TileSize)) - 1) * Game1.TileSize;
                        this.center.Y = (int)((this.Center.Y + Game1.TileSize / 2) / Game1.TileSize) * Game1.TileSize;
                    break;

                    case BlobDirection.Right:
                        this.center.X = (((int)(this.Center.X / Game1.TileSize)) + 2) * Game1.TileSize;
                        this.center.Y = (int)((this.Center.Y + Game1.TileSize / 2) / Game1.TileSize) * Game1.TileSize;
                    break;
                }


                // Starts the reversed animation at the last emerging frame; Update counts down and
                // removes the blob after frame 0.
                this.animFrameX = 7;
                this.animTimer = 0f;
                this.blobState = BlobState.Disappearing;
            }

            /// <summary>
            /// Must follow Initialize, which resets the colour to Purple and HasBullets to false.
            /// </summary>
            public void SetParameters(ReflectType bulletColour, bool hasBullets)
            {
                this.bulletColour = bulletColour;
                this.HasBullets = hasBullets;
            }

            #region Bullets
                /// <summary>
                /// Row offset into the bullet sprites: Yellow uses rows 32 pixels lower, and every
                /// other colour uses the base rows.
                /// </summary>
                private int BulletColourOffset
                {
                    get
                    {
                        switch (bulletColour)
                        {
                            default: return 0;

                            case ReflectType.Yellow:
                                return 128 / 4;

                        }
                    }
                }
                private float BulletRotationDeg
                {
                    get { return bulletRotationDeg; }
                    // A single wrap by 360 keeps the angle within 0 to 360 as long as each change
                    // is under a full turn; exactly 360 is left as is.
                    set
                    {
                        bulletRotationDeg = value;
                        if (bulletRotationDeg < 0) bulletRotationDeg += 360f;
                        if (bulletRotationDeg > 360) bulletRotationDeg -= 360f;
                    }
                }
                public float BulletOffsetAngleDeg
                {
                    get { return bulletOffsetAngleDeg; }
                    set
                    {
                        bulletOffsetAngleDeg = value;
                        if (bulletOffsetAngleDeg < 0) bulletOffsetAngleDeg += 360f;
                        if (bulletOffsetAngleDeg > 360) bulletOffsetAngleDeg -= 360f;
                    }
                }
                
                private int BULLET_COUNT { get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._blobBulletCount); 
                }}
                private int BULLET_SPEED { get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._blobBulletSpeed); 
                }}
                /// <summary>
                /// The orbit radius swings between 48 and 60 pixels, 54 ± 6·sin. At 2.25° per
                /// update, a full pulse takes 160 updates at TimeSpeed 1.
                /// </summary>
                private float BulletOffset
                {
                    get
                    {
                        return 54 + ((float)Math.Sin((double)MathHelper.ToRadians(this.BulletOffsetAngleDeg)) * 6);
                    }
                }
                /// <summary>
                /// Applied to (0, −offset) before rotation, so only the Y factor counts: idle frame
                /// 1 pushes the bullets out by 5% and frame 3 pulls them in by 5%.
                /// </summary>
                private Vector2 bulletScaleVector
                {
                    get
                    {
                        if (this.animFrameX == 1)
                            return new Vector2(.95f, 1.05f);
                        if (this.animFrameX == 3)
                            return new Vector2(1.05f, .95f);

                        return Vector2.One;
                    }
                }
                private void drawBullet(SpriteBatch spriteBatch, float rotDeg)
                {
                    // Position is the rotated radius vector plus the blob's flinch offset; the
                    // sprite turns by the same angle about its 8×8 middle, so it faces outward.
                    spriteBatch.Draw(
                        this.spriteSheet,
                        Center + this.FlinchVector + Vector2.Transform(new Vector2(0, -this.BulletOffset) * this.bulletScaleVector, Matrix.CreateRotationZ(MathHelper.ToRadians(rotDeg))),
                        new Rectangle(246, 956 + this.BulletColourOffset + (this.bulletAnimFrameX * 16), 16, 16),
                        new Color(255, 255, 255, (int)(byte)bulletAlpha),
                        MathHelper.ToRadians(rotDeg),
                        new Vector2(8, 8),
                        4f,
                        SpriteEffects.None,
                        0.0f
                    );

                }
                private void releaseBullets()
                {
                    // Skipped when the difficulty gives no bullets, when this blob carries none,
                    // or when the ring hasn't faded at least halfway in. The last case covers a
                    // blob killed before or soon after reaching Idle.
                    if (this.BULLET_COUNT <= 0 || this.HasBullets == false || this.bulletAlpha < 128)
                        return;

                    MIRIZOAudioEngine.PlaySound("Generic Shoot Round Bullet", Center, 1.25f);

                    Vector2 bulletDir = Vector2.Zero;
                    for (int i = 0; i < this.BULLET_COUNT; i++)
                    {
                        // Spaced like the drawn ring and measured clockwise from straight up: with
                        // 6 bullets and BulletRotationDeg 10, directions are 10°, 70°, 130°, 190°,
                        // 250° and 310°.
                        bulletDir = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(this.BulletRotationDeg + ((360f / this.BULLET_COUNT) * i))));

                        // Each bullet starts 48 pixels out and aims at a point 512 pixels out on
                        // the same line, so it flies straight outward.
                        Enemy.FireBullet(Center + (bulletDir * 48f), Center + (bulletDir * 512f),
                            false, BULLET_SPEED, BulletStyle.Ball96, this.bulletColour);
                    }
                }
            #endregion
    
        // ---INIT---{
            public override void Initialize()
            {
                // With the direction back at None, Update removes the blob unless SetDirection
                // follows. The random start angle varies where the ring's gaps fall.
                this.blobDirection = BlobDirection.None;
                this.HasBullets = false;
                this.bulletAlpha = 0f;
                this.bulletColour = ReflectType.Purple;
                this.BulletRotationDeg = Game1.RandomNumber.Next(0, 360);

                base.Initialize();
            }
    
        // ---UPDATING---{
            public override void Update(float elapsedTimeMilliseconds)
            {
                if (blobDirection == BlobDirection.None)
                {
                    alive = false;
                    return;
                }

                // Removed once farther from the camera center than 1.5 times the view's diagonal;
                // for a 1280×720 view that is about 2203 pixels.
                if ((this.Center - Game1.Camera.Center).Length() > new Vector2(Game1.Camera.ViewArea.Width, Game1.Camera.ViewArea.Height).Length() * 1.5f)
                {
                    this.alive = false;
                    return;
                }


                switch (blobState)
                {
                    // Show the entrance of the blob
                    // Emerging -> Free-roaming state
                    case BlobState.Emerging:
                        this.animTimer += elapsedTimeMilliseconds;
                        // At most one frame step per update, so a long frame delays the animation
                        // rather than skipping frames.
                        if (this.animTimer >= 62) { 
                            this.animFrameX++;
                            this.animTimer = 0f;
                        }

                        // Frame 8 doesn't exist; reaching it hands over to doneEmerging after
                        // eight 62 ms frames, about half a second.
                        if (animFrameX > 7) // Finished animation
                            doneEmerging();
                    break;
                        
                    // Alive, floating around
                    // Idle -> Disappears when hitting something
                    case BlobState.Idle:
                        this.animTimer += elapsedTimeMilliseconds;
                        if (this.animTimer >= 62)
                        { 
                            this.animFrameX++;
                            if (this.animFrameX > 3)
                                this.animFrameX = 0;

                            this.animTimer = 0f;
                        }
                    break;
                        
                    // Disappearing, reversed state
                    // Disappearing - on finish, dead
                    case BlobState.Disappearing:
                        this.animTimer += elapsedTimeMilliseconds;
                        if (this.animTimer >= 62) { 
                            this.animFrameX--;
                            this.animTimer = 0f;
                        }


                        // Returning skips base.Update for a finished blob. Clearing alive here,
                        // rather than calling die, also skips die's sound, bullet release and
                        // particles.
                        if (animFrameX < 0) {// Finished animation
                            this.alive = false;
                            return;
                        }
                    break;
                }
                // Reached only while the blob is still emerging, idle, or partway through
                // disappearing.
                base.Update(elapsedTimeMilliseconds);

                // Closes 10% of the gap per update at TimeSpeed 1: 0, 25.5, 48.5, 69.1 and so on,
                // crossing 128 on the seventh update.
                if (blobState == BlobState.Idle)
                    bulletAlpha = MathHelper.Lerp(bulletAlpha, 255, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                // Both angles advance per call, scaled by TimeSpeed rather than by elapsed
                // milliseconds.
                BulletRotationDeg += 0.5f * MIRIZOTimeEngine.TimeSpeed;
                BulletOffsetAngleDeg += 2.25f * MIRIZOTimeEngine.TimeSpeed;

                bulletAnimTimer += elapsedTimeMilliseconds;
                if (bulletAnimTimer >= 600)
                {
                    bulletAnimFrameX++;
                    if (bulletAnimFrameX > 1)
                        bulletAnimFrameX = 0;

                    bulletAnimTimer = 0f;
                }
            }

        #region I/O

            // Disappear at first tile that it hits
            protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
            {
                // Each handler reacts only while Idle and only to the side facing the travel
                // direction; a floor hit counts only when moving Down. Side contacts leave the
                // blob roaming.
                if (this.blobState != BlobState.Idle || this.blobDirection != BlobDirection.Down) return;
                this.startDisappearing();
            }
            protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
            {
                if (this.blobState != BlobState.Idle || this.blobDirection != BlobDirection.Up) return;
                this.startDisappearing();
            }
            protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
            {
                if (this.blobState != BlobState.Idle || this.blobDirection != BlobDirection.Left) return;
                this.startDisappearing();
            }
            protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
            {
                if (this.blobState != BlobState.Idle || this.blobDirection != BlobDirection.Right) return;
                this.startDisappearing();
            }

            // On death - SFX, particles, call parent die function
            protected override void die(bool killedByPlayer = true)
            {
                // Only Level_5_space_1 is told about the kill, and only when the player caused it.
                if (killedByPlayer && GameState_Playing.CurrentLevel != null && GameState_Playing.CurrentLevel is Level_5_space_1) 
                    (GameState_Playing.CurrentLevel as Level_5_space_1).Alert_KilledRespawningEnemy();

                MIRIZOAudioEngine.PlaySound("Big Blob Die", Center);
                // The ring is fired only from here, so blobs removed by Update without die never
                // release it.
                this.releaseBullets();
                MakeDeathParticles(Center);

                base.die(killedByPlayer);
            }

            /// <summary>
            /// Static, so any caller can use it with a position. Makes four particles, each thrown
            /// along a random direction mirrored horizontally half the time and started 48 times
            /// that direction from the center.
            /// </summary>
            public static void MakeDeathParticles(Vector2 center)
            {
                Vector2 particDir = Vector2.Zero;
                for (int i = 0; i < 4; i++)
                {
                    particDir = MIRIZOUtility.GetRandomVector2(30, 120);

                    if (MIRIZOUtility.GetRandomBool())
                        particDir.X = particDir.X * -1;

                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                        center + (particDir * 48f),
                        particDir * Game1.RandomNumber.Next(7, 14),
                        1.5f,
                        new Rectangle(610, 0, 30, 30),
                        null,
                        Color.White, 255, 0f, 0f, 0f, Game1.RandomNumber.Next(30, 50) * 0.1f, 1f
                        , Game1.RandomNumber.Next(22, 27), 5,
                        true, 0, -1,
                        true, false
                    );
                }
            }
        #endregion

        // ---DRAWING--- {
            public override void Draw(SpriteBatch spriteBatch)
            {
                // Idle frames are 72-pixel cells on row 602, chosen by animFrameX 0 to 3 and
                // centred on the blob.
                if (blobState == BlobState.Idle)
                {        
                    // Idle:
                    spriteBatch.Draw(this.spriteSheet,
                        Center + this.FlinchVector,
                        new Rectangle(animFrameX * 18 * 4,    602, 18 * 4, 18 * 4),
                        Color.White, 0f,
                        new Vector2(9 * 4, 9 * 4), 
                        4f,
                        SpriteEffects.None, 0f
                    );

                    if (BULLET_COUNT > 0 && HasBullets)
                    {
                        // Bullets
                        for (int i = 0; i < BULLET_COUNT; i++)
                            drawBullet(spriteBatch, this.BulletRotationDeg + ((360f / BULLET_COUNT) * i));
                    }
                }
                else
                {
                    // Not Idle:
                    if (animFrameX <= 3)
                    {
                        // Pipe ring explosions
                        Vector2 sidePieceSpacing = Vector2.Transform(
                            new Vector2(Game1.TileSize / 2, 0),
                            Matrix.CreateRotationZ(this.rotationRad));

                        // Frames 0 to 3 draw two ring pieces half a tile either side of the
                        // center, across the travel axis: for Up the (T/2, 0) spacing stays
                        // horizontal. Frames 4 to 7 instead draw explosion cells starting at x
                        // 560, 64 pixels apart.
                        spriteBatch.Draw(this.spriteSheet,
                            Center + sidePieceSpacing,
                            new Rectangle(animFrameX * 8 * 4 + 360,    642, 8 * 4, 26),
                            Color.White, this.rotationRad,
                            new Vector2(4 * 4, 23), 
                            4f,
                            SpriteEffects.None, 0f
                        );

                        // Mirror of the piece above, on the opposite side of the center.
                        spriteBatch.Draw(this.spriteSheet,
                            Center - sidePieceSpacing,
                            new Rectangle(animFrameX * 8 * 4 + 360,    642, 8 * 4, 26),
                            Color.White, this.rotationRad,
                            new Vector2(4 * 4, 23), 
                            4f,
                            SpriteEffects.None, 0f
                        );
                    }
                    else
                    {
                        // Explosion animation
                        spriteBatch.Draw(this.spriteSheet,
                            Center,
                            new Rectangle((140 * 4) + ((animFrameX - 4) * 16 * 4), 602, 16 * 4, 12 * 4),
                            Color.White, this.rotationRad,
                            new Vector2(8 * 4, 45), 
                            4f,
                            SpriteEffects.None, 0f
                        );
                    }
                }
                base.Draw(spriteBatch);
            }
    
    }
    }
