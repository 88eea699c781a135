/*
 * Runs a small blob enemy through three phases started by SetDirection: it emerges in place with
 * collisions off, flies in a straight line along its direction, then sinks into the first tile
 * face it hits head-on and removes itself. E_5_BlobSpawner creates it with MakeGenericEntity and
 * then calls SetDirection. Initialize resets the direction to None, and Update kills any blob
 * still at None, so SetDirection must come after any Initialize call. blobDirection, blobState,
 * animFrameX and animTimer are shared by Update, the phase-change methods, rotationRad and Draw.
 * Launch speeds come from the spawner's static difficulty tables.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class E_5_BlobSmall : Enemy
    {
        #region Private Enums

        /// <summary>
        /// Up is 0 and Right is 3. SetDirection clamps into that range, so None can only come from
        /// the field initializer or Initialize.
        /// </summary>
        private enum BlobDirection { Up, Down, Left, Right, None };
        private enum BlobState { Emerging, Idle, Disappearing };

        #endregion Private Enums

        #region Protected Fields

        protected Texture2D spriteSheet;

        #endregion Protected Fields

        #region Private Fields

        private BlobDirection blobDirection = BlobDirection.None;
        private BlobState blobState;
        /// <summary>
        /// Column of the current sprite frame. Its range depends on blobState: 0 to 5 while
        /// emerging, 0 to 3 while idle, and 5 down to 0 while disappearing.
        /// </summary>
        private int animFrameX;
        /// <summary>
        /// Milliseconds gathered toward the next frame step. It is reset to zero at every step and
        /// every phase change, so time beyond 62 ms is dropped.
        /// </summary>
        private float animTimer;

        #endregion Private Fields

        #region Public Constructors

        public E_5_BlobSmall()
        {
            Width = 62;
            Height = 62;
            maxHealth = 8;
            damage = 10;

            alwaysUpdate = true;
            collidesWithEntities = false;
            // Tile collisions drive the onTileCollision handlers that end the flight; SetDirection
            // turns them off while the blob emerges.
            collidesWithTiles = true;
        }

        #endregion Public Constructors
        #region Public Methods

        public override int GetDrawOrder() { return 190; }

        #endregion Public Methods
        #region Protected Methods

        protected override void loadContent() { spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies"); base.loadContent(); }

        #endregion Protected Methods
        #region Private Methods

        /// <summary>
        /// Maps the sprite's upward orientation onto blobDirection: Up 0, Down 180, Left -90 and
        /// Right 90 degrees, plus a half turn while the blob is disappearing.
        /// </summary>
        private float rotationRad
        {
            get
            {
                float rot = 0.0f;

                switch (blobDirection)
                {
                    case BlobDirection.Down: rot = MathHelper.ToRadians(180.0f); break;
                    case BlobDirection.Left: rot = MathHelper.ToRadians(-90.0f); break;
                    case BlobDirection.Right: rot = MathHelper.ToRadians(90.0f); break;
                }

                if (blobState == BlobState.Disappearing)
                    rot += MathHelper.ToRadians(180.0f);

                return rot;
            }
        }

        #endregion Private Methods
        #region Public Methods

        /// <summary>
        /// Turns collisions off and starts the Emerging phase at frame 0. The int is clamped to
        /// Up..Right, so 4 (None) or 9 become Right and -1 becomes Up.
        /// </summary>
        public void SetDirection(int blobDirection)
        {
            ignoreAllCollisions = true;
            collidesWithTiles = false;

            // This reassigns the parameter, which shadows the field; the field is set on the next
            // line.
            blobDirection = (int)MathHelper.Clamp(blobDirection, (int)BlobDirection.Up, (int)BlobDirection.Right);

            this.blobDirection = (BlobDirection)blobDirection;
            animFrameX = 0;
            animTimer = 0.0f;
            blobState = BlobState.Emerging;
        }

        #endregion Public Methods
        #region Private Properties

        private int MIN_SPEED { get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._smallBlobSpeedMin); } }
        private int MAX_SPEED { get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._smallBlobSpeedMax); } }

        #endregion Private Properties
        #region Private Methods

        /// <summary>
        /// Update calls this once the emerging animation passes frame 5. It restores collisions,
        /// launches the blob and switches it to the looping idle frames.
        /// </summary>
        private void doneEmerging()
        {
            MIRIZOAudioEngine.PlaySound("Small Blob Out Of Pipe", Center);

            ignoreAllCollisions = false;

            collidesWithTiles = true;

            // Rotates an upward vector, with a random length between MIN_SPEED and MAX_SPEED, into
            // the travel direction. blobState is still Emerging here, so no half turn is added.
            // For Right, (0, -7) becomes (7, 0).
            Velocity = Vector2.Transform(new Vector2(0.0f, -Game1.RandomNumber.Next(MIN_SPEED, MAX_SPEED)), Matrix.CreateRotationZ(rotationRad));

            // Moves the blob 48 units forward along the same direction before it flies; for Down
            // this adds (0, 48).
            center += Vector2.Transform(new Vector2(0.0f, -48.0f), Matrix.CreateRotationZ(rotationRad));

            animFrameX = 0;
            animTimer = 0.0f;
            blobState = BlobState.Idle;
        }

        #endregion Private Methods
        #region Public Methods

        /// <summary>
        /// Resets to None so that a blob which never receives SetDirection is removed on its next
        /// Update.
        /// </summary>
        public override void Initialize() { blobDirection = BlobDirection.None; base.Initialize(); }

        #endregion Public Methods
        #region Private Methods

        /// <summary>
        /// Stops the blob, turns collisions off and snaps it onto the tile edge it hit, then plays
        /// the emerging frames backwards from frame 5.
        /// </summary>
        private void startDisappearing()
        {
            MIRIZOAudioEngine.PlaySound("Small Blob Into Pipe", Center);

            ignoreAllCollisions = true;
            collidesWithTiles = false;

            Velocity = Vector2.Zero;

            // Each case centres the blob on its tile across the travel direction and places it on
            // the grid line ahead. With a tile size of 64 and Center (150, 300) moving Down, X
            // becomes 2*64+32 = 160 and Y becomes (4+1)*64 = 320.
            switch (blobDirection)
            {
                case BlobDirection.Down:
                    center.X = (int)((int)(Center.X / Game1.TileSize) * Game1.TileSize + Game1.TileSize / 2.0f);
                    center.Y = (int)((int)(Center.Y / Game1.TileSize) + 1) * Game1.TileSize;
                    break;

                case BlobDirection.Up:
                    center.X = (int)((int)(Center.X / Game1.TileSize) * Game1.TileSize + Game1.TileSize / 2.0f);
                    center.Y = (int)((int)(Center.Y / Game1.TileSize) * Game1.TileSize);
                    break;

                case BlobDirection.Left:
                    center.X = (int)((int)(Center.X / Game1.TileSize) * Game1.TileSize);
                    center.Y = (int)((int)(Center.Y / Game1.TileSize) * Game1.TileSize + Game1.TileSize / 2.0f);
                    break;

                case BlobDirection.Right:
                    center.X = (int)(((int)(Center.X / Game1.TileSize) + 1) * Game1.TileSize);
                    center.Y = (int)((int)(Center.Y / Game1.TileSize) * Game1.TileSize + Game1.TileSize / 2.0f);
                    break;
            }

            animFrameX = 5;
            animTimer = 0.0f;
            blobState = BlobState.Disappearing;
        }

        /// <summary>
        /// Updates the small blob
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // if we're aren't pointing in a direction then get outta here
            if (blobDirection == BlobDirection.None)
            {
                alive = false;
                return;
            }

            // Blobs farther from the camera centre than 1.5 times the view's diagonal are removed.
            // A 1280 by 720 view gives a limit of about 2203 units.
            Vector2 vToCamera = Center - Game1.Camera.Center;

            float distance = vToCamera.Length();

            Vector2 vMaxSize = new Vector2(Game1.Camera.ViewArea.Width, Game1.Camera.ViewArea.Height);
            if (distance > vMaxSize.Length() * 1.5f)
            {
                alive = false;
                return;
            }

            switch (blobState)
            {
                case BlobState.Emerging:
                    // Frames step every 62 ms. After six steps, at least 372 ms, animFrameX
                    // reaches 6 and the blob launches.
                    animTimer += elapsedTimeMilliseconds;
                    if (animTimer >= 62.0f)
                    {
                        animFrameX++;
                        animTimer = 0.0f;
                    }
                    if (animFrameX > 5)
                    { doneEmerging(); }
                    break;

                case BlobState.Idle:
                    // Frames 0 to 3 loop for as long as the blob flies.
                    animTimer += elapsedTimeMilliseconds;
                    if (animTimer >= 62.0f)
                    {
                        animFrameX++;
                        if (animFrameX > 3)
                        { animFrameX = 0; }
                        animTimer = 0.0f;
                    }
                    break;

                case BlobState.Disappearing:
                    // Counts down from frame 5. Once it passes 0, the blob is removed before
                    // base.Update runs, so it neither moves nor collides in that last update.
                    animTimer += elapsedTimeMilliseconds;
                    if (animTimer >= 62.0f)
                    {
                        animFrameX--;
                        animTimer = 0.0f;
                    }
                    if (animFrameX < 0)
                    {
                        alive = false;
                        return;
                    }
                    break;
            }

            base.Update(elapsedTimeMilliseconds);

            // Removes a blob that is more than 800 units outside the view, but only on a side it
            // is moving away from; a blob heading back toward the view passes this check.
            if ((Velocity.Y < 0.0f && Center.Y < Game1.Camera.ViewArea.Top - 800)
                || (Velocity.Y > 0.0f && Center.Y > Game1.Camera.ViewArea.Bottom + 800)
                || (Velocity.X < 0.0f && Center.X < Game1.Camera.ViewArea.Left - 800)
                || (Velocity.X > 0.0f && Center.X > Game1.Camera.ViewArea.Right + 800))
            {
                alive = false;
                return;
            }
        }

        /// <summary>
        /// Only a floor hit while flying Down ends the flight. Hits in other phases are ignored.
        /// The three handlers below pair the ceiling with Up, the left side with Left and the right
        /// side with Right in the same way.
        /// </summary>
        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            if (blobState != BlobState.Idle || blobDirection != BlobDirection.Down)
                return;

            startDisappearing();
        }

        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            if (blobState != BlobState.Idle || blobDirection != BlobDirection.Up)
                return;

            startDisappearing();
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            if (blobState != BlobState.Idle || blobDirection != BlobDirection.Left)
                return;

            startDisappearing();
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            if (blobState != BlobState.Idle || blobDirection != BlobDirection.Right)
                return;

            startDisappearing();
        }

        #endregion Private Methods
        #region Protected Methods

        /// <summary>
        /// A kill by the player is reported to the level only when that level is a Level_5_space_1.
        /// Any death plays the sound and makes the particles before the base handling.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer && GameState_Playing.CurrentLevel != null && GameState_Playing.CurrentLevel is Level_5_space_1)
                (GameState_Playing.CurrentLevel as Level_5_space_1).Alert_KilledRespawningEnemy();

            MIRIZOAudioEngine.PlaySound("Small Blob Die", Center);

            MakeDeathParticles(Center);

            base.die(killedByPlayer);
        }

        #endregion Protected Methods
        #region Public Methods

        /// <summary>
        /// Emits three particles, each built from a random vector from GetRandomVector2(30, 120)
        /// with X mirrored on a coin flip. The vector is scaled by 24 for the start position and by
        /// a random factor from Next(7, 14) for the velocity.
        /// </summary>
        public static void MakeDeathParticles(Vector2 center)
        {
            Vector2 posOffset = Vector2.Zero;
            for (int i = 0; i < 3; i++)
            {
                posOffset = MIRIZOUtility.GetRandomVector2(30, 120);
                if (MIRIZOUtility.GetRandomBool())
                    posOffset.X *= -1;

                MIRIZOParticleEngine.GetInstance().MakeParticle(center + posOffset * 24.0f, posOffset * Game1.RandomNumber.Next(7, 14), 1.25f, new Rectangle(670, 0, 30, 30), null, Color.White, (byte)255, 0.0f, 0.0f, 0.0f, Game1.RandomNumber.Next(30, 50) * 0.1f, 1, Game1.RandomNumber.Next(22, 27), 3, true, 0);
            }
        }

        /// <summary>
        /// Idle draws an upright 40 by 40 frame from a row starting at x 400, so frame 3 reads x
        /// 520, shifted by FlinchVector. The other phases draw 32 by 26 frames from x 360, rotated
        /// by rotationRad around (16, 23). Both are scaled by 4.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (blobState == BlobState.Idle)
                spriteBatch.Draw(spriteSheet, Center + FlinchVector, new Rectangle(400 + animFrameX * 40, 602, 40, 40), Color.White, 0.0f, new Vector2(20.0f, 20.0f), 4, SpriteEffects.None, 0.0f);
            else
                spriteBatch.Draw(spriteSheet, Center, new Rectangle(360 + animFrameX * 32, 642, 32, 26), Color.White, rotationRad, new Vector2(16.0f, 23.0f), 4, SpriteEffects.None, 0.0f);

            base.Draw(spriteBatch);
        }

        #endregion Public Methods
    }
}
