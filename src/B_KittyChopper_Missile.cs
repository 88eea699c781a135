/*
 * Runs a small missile that, once SetBossRoomDimensions has been called, eases toward a point 192
 * px along its facing. After Launch it speeds up along its current velocity toward a cap picked at
 * random for each missile. While unreflected it collides with tiles, dies on any tile contact, and
 * keeps one hitbox 72 px behind its centre. A perfect reflect that roughly opposes its facing
 * turns it into a spinning projectile at speed 20 that ignores collisions and hits the first
 * active B_KittyChopper whose collision circle it enters. It is removed once it is more than 512
 * px beyond either side of the camera view.
 */
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class B_KittyChopper_Missile : Boss
    {
        Texture2D spriteSheet;
        
        EnemyHitbox hitbox;
        
        float missileSpeed;
        const float INITIAL_SPEED = 0.75f;
        bool isLaunched;
        /// <summary>
        /// Chosen in Initialize between the difficulty's minimum and maximum idle-missile speeds.
        /// Because it is an int, the float speed is clamped to a whole number.
        /// </summary>
        int MISSILE_MAX_SPEED;

        // ==== Missile Rotation ====

        float rotationRad = MathHelper.ToRadians(90);
        public float RotationRad
        {
            get
            {
                return this.rotationRad;
            }
            set
            {
                this.rotationRad = value;
            }
        }
        Vector2 forwardVector { get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(this.rotationRad)); } }

        /// <summary>
        /// Zero means unset; easing only happens once SetBossRoomDimensions fills this in.
        /// </summary>
        Vector2 targetPosition = Vector2.Zero;

        // ==== Reflection ====

        bool wasReflected = false;

        // ==== Animations ====
        int animFrameX = 0;
        float animTimer = 0;

        // ==== Constructors ====
        public B_KittyChopper_Missile()
            : base()
        {
            this.Width = 48;
            this.Height = 48;
            
            this.weight = 0;
            
            this.maxHealth = 40;
            this.knockback = 10;
            
            this.alwaysUpdate = true;
            this.blocksBigShots = false;
            this.collidesWithEntities = false;
            this.collidesWithTiles = true;
        }

        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_kittyChopper");
            base.loadContent();
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // Position and facing must already be set, because the rest point is taken from them:
            // a missile at (500, 300) facing +X rests at (692, 300).
            this.targetPosition = this.Center + this.forwardVector * 192;
        }

        // ==== Position stuff ====

        private Vector2 hitboxPosition
        {
            get
            {
                // The hitbox sits 72 px (18 × 4) opposite the facing, since forward is (0, -1)
                // rotated.
                return this.Center + Vector2.Transform(new Vector2(0, 18) * 4, Matrix.CreateRotationZ(this.RotationRad));
            }
        }

        /// <summary>
        /// Applies the given reflect type with full ReflectAlpha, unless Unreflectable is passed,
        /// in which case the type set in Initialize stays. The direction still comes from the
        /// current Velocity.
        /// </summary>
        public void Launch(ReflectType missileReflectType)
        {
            this.isLaunched = true;
            if (missileReflectType != ReflectType.Unreflectable)
            {
                this.ReflectType = missileReflectType;
                this.ReflectAlpha = 255;
            }
        }

        public override void Initialize()
        {
            // Health is read from the difficulty on every Initialize, and a new 56 × 56 hitbox is
            // created for the missile.
            this.maxHealth = MIRIZODifficultyEngine.GetValue(B_KittyChopper._idleMissileHealth);

            this.extraUpdates = 0;

            this.isLaunched = false;
            this.missileSpeed = INITIAL_SPEED;

            this.MISSILE_MAX_SPEED = Game1.RandomNumber.Next(
                MIRIZODifficultyEngine.GetValue(B_KittyChopper._idleMissileHalfSpeedMin),
                MIRIZODifficultyEngine.GetValue(B_KittyChopper._idleMissileHalfSpeedMax)
            );

            this.hitbox = MIRIZOEntityEngine.Make_EnemyHitbox(56, 56, this, false);

            this.wasReflected = false;
            this.ignoreAllCollisions = false;

            this.ReflectType = ReflectType.Unreflectable;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // ==== Move straight forwards ====
            this.extraUpdates = 0;
            if (this.wasReflected)
            {
                this.extraUpdates = 1;
                this.ignoreAllCollisions = true;

                // Spin follows horizontal travel at 12° per frame at TimeSpeed 1: the angle
                // decreases while moving left and increases while moving right.
                if (this.Velocity.X < 0)
                {
                    this.rotationRad -= MathHelper.ToRadians(12) * MIRIZOTimeEngine.TimeSpeed;
                }
                else
                {
                    this.rotationRad += MathHelper.ToRadians(12) * MIRIZOTimeEngine.TimeSpeed;
                }

                // Every active helicopter is checked. The first one whose MissileCollisionCenter
                // lies closer than its MissileCollisionRadius gets HitByReflectedMissile, and the
                // break means only one helicopter is hit.
                var helicopters = MIRIZOEntityEngine.FindAllActive<B_KittyChopper>();
                foreach (B_KittyChopper heli in helicopters)
                {
                    Vector2 diff = this.Center - heli.MissileCollisionCenter;
                    if (diff.Length() < heli.MissileCollisionRadius)
                    {
                        heli.HitByReflectedMissile();
                        MIRIZOParticleEngine.GetInstance().Make_Explosion(this.Center, 7, 6);
                        this.alive = false;
                        break;
                    }
                }
            }
            else
            {
                this.extraUpdates = 0;
                this.ignoreAllCollisions = false;

                // Easing runs only before Launch and once a target exists; otherwise the missile
                // accelerates.
                if (!this.isLaunched && this.targetPosition != Vector2.Zero)
                {
                    this.center = Vector2.Lerp(this.center, this.targetPosition, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                }
                else
                {
                    this.extraUpdates = 1;
                    
                    // Speed grows by 10% per frame at TimeSpeed 1 (0.75, 0.825, 0.9075 and so on)
                    // until it reaches MISSILE_MAX_SPEED.
                    this.missileSpeed += (this.missileSpeed * 1.1f - this.missileSpeed) * MIRIZOTimeEngine.TimeSpeed;
                    if (this.missileSpeed > this.MISSILE_MAX_SPEED)
                    {
                        this.missileSpeed = this.MISSILE_MAX_SPEED;
                    }
                    this.velocity = MIRIZOUtility.SafeNormalize(this.Velocity) * this.missileSpeed;
                }
            }
            base.Update(elapsedTimeMilliseconds);

            // ==== Use hitboxes ====
            this.hitbox.Teleport(this.hitboxPosition);
            // The hitbox is moved to its tail point first and then, while reflected, parked at
            // (-8888, -8888), so a reflected missile has no hitbox in the room.
            if (this.wasReflected)
            {
                this.hitbox.Teleport(new Vector2(-8888));
            }

            // ==== Destroy missile if it's off screen ====
            if (Center.X < Game1.Camera.ViewArea.Left - 512 || Center.X > Game1.Camera.ViewArea.Right + 512)
            {
                // Removal is based on the camera view, not the room: more than 512 px past its
                // left or right edge removes the missile with no explosion.
                this.alive = false;
            }

            // ==== Animation ====
            this.animTimer += elapsedTimeMilliseconds;
            // There are three flame frames, one every 41 ms.
            if (this.animTimer >= 41)
            {
                this.animFrameX++;
                if (this.animFrameX > 2)
                {
                    this.animFrameX = 0;
                }
                this.animTimer = 0;
            }
        }

        /// <summary>
        /// Reflectability is cleared before anything else, and a missile that has already been
        /// reflected ignores further reflects.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            this.ReflectType = ReflectType.Unreflectable;

            if (this.wasReflected)
            {
                return;
            }

            Vector2 forward = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(this.RotationRad));
            // The reflect is accepted only when its direction points back against the facing. A
            // unit direction straight back gives a dot product of -1 and launches the missile; a
            // sideways one gives 0, which is above -0.3, so it is ignored. reflectDirection is not
            // normalised here, so its length scales the test.
            if (Vector2.Dot(reflectDirection, MIRIZOUtility.SafeNormalize(forward)) > -0.3f)
            {
                return; // Player missed, so ignore it
            }

            GameState_Playing.GetInstance().AddLagFrames(1);

            // Begin flight!
            this.Velocity = MIRIZOUtility.SafeNormalize(reflectDirection) * 20;
            this.extraUpdates = 1;
            this.wasReflected = true;
            this.health = this.MaxHealth;

            base.WasReflected_Perfect(reflectDirection, player);
        }

        // ================

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Missile
            spriteBatch.Draw(
                this.spriteSheet,
                this.Center + this.FlinchVector,
                new Rectangle(202 + this.animFrameX * 22, 258, 22, 70),
                Color.White,
                this.rotationRad,
                new Vector2(11, 13),
                4,
                SpriteEffects.None,
                0
            );
            // The overlay column follows ReflectTextureOffset and its row follows the flame frame,
            // tinted by ReflectColour. Both layers share the FlinchVector offset, rotation, origin
            // and 4× scale.
            spriteBatch.Draw(
                this.spriteSheet,
                this.Center + this.FlinchVector,
                new Rectangle(740 + this.ReflectTextureOffset * 22, 208 + this.animFrameX * 60, 22, 60),
                this.ReflectColour,
                this.rotationRad,
                new Vector2(11, 13),
                4,
                SpriteEffects.None,
                0
            );
            
            base.Draw(spriteBatch);

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                this.hitbox.Draw(spriteBatch);
            }
        }

        // ==== Die ====
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            // Tile contact on any of the four sides ends the missile through die(false).
            this.die(false);
        }
        
        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            this.die(false);
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            this.die(false);
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            this.die(false);
        }

        /// <summary>
        /// MakeMissileExplosion receives the inverse of killedByPlayer, so tile contacts, which
        /// call die(false), pass true, while KillMe passes false.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            Enemy.MakeMissileExplosion(this.Center, !killedByPlayer);

            this.alive = false;
        }

        public void KillMe()
        {
            Enemy.MakeMissileExplosion(this.Center, false);

            this.alive = false;
        }
    }
}
