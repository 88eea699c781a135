/*
 * Drives a giant missile in the boss fight through three phases. Once SetBossRoomDimensions has
 * been called, it eases toward a point 256 px ahead of its facing. After Launch, or if that point
 * was never set, it speeds up along its current velocity toward a difficulty-set cap, with front
 * and back hitboxes following its nose and tail. A perfect reflect of a launched, moving missile
 * sends it back at speed 24, spinning, and it explodes on reaching a living parent or the room
 * floor. An unreflected missile that passes 512 px beyond the room's right edge dies, which spawns
 * wreckage vehicles and large effects. Initialize clears the parent and creates the hitboxes, so
 * SetParent and SetReflectType must be called after it.
 */
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class B_KittyChopper_GiantMissile : Boss
    {
        Texture2D spriteSheet;

        /// <summary>
        /// Set through SetParent and cleared by Initialize. Reflected missiles aim at the parent
        /// and end on reaching it only while it is non-null and alive.
        /// </summary>
        B_KittyChopper parent;
        
        /// <summary>
        /// Both hitboxes are created in Initialize. Only hb_front can be made reflectable, and its
        /// reflect colour and texture offset also drive the overlay in Draw.
        /// </summary>
        EnemyHitbox hb_front, hb_back;

        float missileSpeed;
        /// <summary>
        /// Initialize restores missileSpeed to this value, and acceleration multiplies up from it.
        /// </summary>
        const float INITIAL_SPEED = 1.5f;
        bool isLaunched;

        // ==== Flame ====
        float exhaustTimer = 0;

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
        /// <summary>
        /// Unit vector for the nose direction: (0, -1) rotated by rotationRad, so the default 90°
        /// points along +X.
        /// </summary>
        Vector2 forwardVector { get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(this.rotationRad)); } }

        /// <summary>
        /// Zero means unset; the easing step in Update only runs once this holds a real point.
        /// </summary>
        Vector2 targetPosition = Vector2.Zero;

        // ==== Reflection ====
        bool wasReflected = false;

        // ==== Animations ====
        float animTimer = 0;
        int animFrameX = 0;

        // ==== Others ====
        public B_KittyChopper_GiantMissile()
            : base()
        {
            this.Width = 64;
            this.Height = 64;
            
            this.weight = 0;
            
            this.maxHealth = 9999;
            this.invincible = true;

            this.damage = 10;
            this.knockback = 24;

            this.alwaysUpdate = true;
            this.alwaysDraw = true;
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
        }

        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_kittyChopper");
            base.loadContent();
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            
            // Center and RotationRad must already be set, because the rest point is fixed 256 px
            // along the current facing; a missile at (1000, 500) facing +X rests at (1256, 500).
            this.targetPosition = this.Center + this.forwardVector * 256;
        }

        public void SetParent(B_KittyChopper parent)
        {
            this.parent = parent;
        }

        // ==== Position stuff ====

        private Vector2 hbFront_Position
        {
            get
            {
                // The front hitbox sits 72 px (18 × 4) ahead of the centre along the facing, and
                // the back hitbox sits 72 px behind it.
                return this.Center + Vector2.Transform(new Vector2(0, -18) * 4, Matrix.CreateRotationZ(this.RotationRad));
            }
        }

        private Vector2 hbBack_Position
        {
            get
            {
                return this.Center + Vector2.Transform(new Vector2(0, 18) * 4, Matrix.CreateRotationZ(this.RotationRad));
            }
        }

        /// <summary>
        /// Launch only sets the flag. The heading still comes from whatever Velocity the missile
        /// already has, which Update rescales each frame.
        /// </summary>
        public void Launch()
        {
            this.isLaunched = true;
        }

        /// <summary>
        /// Only the front hitbox changes; the back hitbox and the missile keep the Unreflectable
        /// type set in Initialize. A reflectable type also sets the front hitbox's ReflectAlpha to
        /// 255. Call this after Initialize, which creates hb_front.
        /// </summary>
        public void SetReflectType(ReflectType reflectType)
        {
            this.hb_front.ReflectType = reflectType;
            if (this.hb_front.ReflectType != ReflectType.Unreflectable)
            {
                this.hb_front.ReflectAlpha = 255;
            }
        }

        public override void Initialize()
        {
            this.wasReflected = false;
            this.parent = null;
            
            this.isLaunched = false;
            this.missileSpeed = INITIAL_SPEED;

            // Every Initialize creates two fresh 64 × 64 hitboxes owned by this missile, and they
            // start Unreflectable like the missile itself.
            this.hb_front = MIRIZOEntityEngine.Make_EnemyHitbox(64, 64, this, false);
            this.hb_back = MIRIZOEntityEngine.Make_EnemyHitbox(64, 64, this, false);

            this.animFrameX = 0;

            this.ReflectType = ReflectType.Unreflectable;
            this.hb_front.ReflectType = ReflectType.Unreflectable;
            this.hb_back.ReflectType = ReflectType.Unreflectable;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // ==== Move straight forwards ====
            this.extraUpdates = 0;
            // Once reflected, the missile spins 8° per frame at TimeSpeed 1 and keeps the velocity
            // WasReflected_Perfect gave it. Coming within 400 px of a living parent alerts the
            // parent, sets off a large explosion and shake, and removes the missile.
            if (this.wasReflected)
            {
                this.extraUpdates = 1;

                this.RotationRad -= MathHelper.ToRadians(8) * MIRIZOTimeEngine.TimeSpeed;

                // Detect end
                if (this.parent != null && this.parent.Alive)
                {
                    Vector2 diff = this.Center - this.parent.Center;
                    if (diff.Length() < 400)
                    {
                        this.parent.Alert_WasHitByGiantMissile();
                        Boss.MakeParticle_FinalExplosion(this.Center, false, 256);
                        Game1.Camera.Shake(140, 0.97f);
                        this.alive = false;
                    }
                }
            }
            else
            {
                // Easing runs only before Launch and only once a target exists. Otherwise,
                // including when the target was never set, the missile takes the launched branch.
                if (!this.isLaunched && this.targetPosition != Vector2.Zero)
                {
                    this.center = Vector2.Lerp(this.center, this.targetPosition, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                }
                else
                {
                    this.extraUpdates = 1;
                    
                    // Speed grows by 10% per frame at TimeSpeed 1 (1.5, 1.65, 1.815 and so on)
                    // until it is clamped at the difficulty cap.
                    this.missileSpeed += (this.missileSpeed * 1.1f - this.missileSpeed) * MIRIZOTimeEngine.TimeSpeed;
                    if (this.missileSpeed > MIRIZODifficultyEngine.GetValue(B_KittyChopper._giantMissileHalfSpeed))
                    {
                        this.missileSpeed = MIRIZODifficultyEngine.GetValue(B_KittyChopper._giantMissileHalfSpeed);
                    }
                    // Only the speed changes here; the direction stays that of the current
                    // Velocity.
                    this.velocity = MIRIZOUtility.SafeNormalize(this.Velocity) * this.missileSpeed;
                }
            }
            base.Update(elapsedTimeMilliseconds);

            // Detect end of missile existence (gone past the building)
            if (Center.X > BossRoom_MaxX + 512)
                die(false);

            // Detect is outside of battlefield
            if (Center.X < BossRoom_MinX - 512 || Center.Y < BossRoom_MinY - 512 || Center.Y > BossRoom_MaxY + 800)
            {
                // Going more than 512 px past the left edge or top, or 800 px below the room,
                // removes the missile without die's wreckage and effects. Passing 512 px beyond
                // the right edge calls die(false) instead.
                alive = false;
            }

            // ==== Missile Hitboxes ====

            // Detect at ground.
            if (this.wasReflected)
            {
                // The floor check and hitbox parking apply only to reflected missiles. Crossing
                // BossRoom_MaxY sets off an explosion and removes the missile, and both hitboxes
                // are moved to (-9999, -9999), far outside the room.
                if (this.Center.Y > this.BossRoom_MaxY)
                {
                    Boss.MakeParticle_FinalExplosion(this.Center, false, 256);
                    Game1.Camera.Shake(64, 0.975f);
                    this.alive = false;
                }

                // And teleport hitboxes offscreen.
                this.hb_front.Teleport(new Vector2(-9999));
                this.hb_back.Teleport(new Vector2(-9999));
            }
            else
            {
                // Unreflected missiles carry both hitboxes to their nose and tail points every
                // frame, after base.Update has moved the centre.
                this.hb_front.Teleport(this.hbFront_Position);
                this.hb_back.Teleport(this.hbBack_Position);
            }

            // ==== Animation ====
            this.animTimer += elapsedTimeMilliseconds;
            // There are three flame frames, one every 25 ms.
            if (this.animTimer >= 25)
            {
                this.animFrameX++;
                if (this.animFrameX > 2)
                {
                    this.animFrameX = 0;
                }

                this.animTimer = 0;
            }

            // ==== Particles ====
            this.exhaustTimer += elapsedTimeMilliseconds;
            // Every 31 ms an exhaust puff appears near a point 192 px behind the centre, offset by
            // a random vector scaled by 32. Its velocity is rotated to the facing and multiplied
            // by a negated factor from Next(4, 16). The puff is coloured smoke in the front
            // hitbox's reflect type when that type is reflectable, and a small explosion
            // otherwise.
            if (this.exhaustTimer >= 31)
            {
                if (this.hb_front.ReflectType != ReflectType.Unreflectable)
                {
                    MIRIZOParticleEngine.GetInstance().Make_ColouredSmoke(this.exhaustPosition + MIRIZOUtility.GetRandomVector2() * 32, Vector2.Transform(MIRIZOUtility.GetRandomVector2(-10, 10), Matrix.CreateRotationZ(this.rotationRad)) * -Game1.RandomNumber.Next(4, 16), this.hb_front.ReflectType, true);
                }
                else
                {
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(this.exhaustPosition + MIRIZOUtility.GetRandomVector2() * 32, Vector2.Transform(MIRIZOUtility.GetRandomVector2(-10, 10), Matrix.CreateRotationZ(this.rotationRad)) * -Game1.RandomNumber.Next(4, 16));
                }
                this.exhaustTimer = 0;
            }
        }

        private Vector2 exhaustPosition
        {
            get
            {
                return this.Center + Vector2.Transform(new Vector2(0, 48) * 4, Matrix.CreateRotationZ(this.RotationRad));
            }
        }

        /// <summary>
        /// Removes the missile with a plain explosion and none of die's sounds, wreckage or screen
        /// effects.
        /// </summary>
        public void KillMe()
        {
            this.alive = false;
            MIRIZOParticleEngine.GetInstance().Make_Explosion(this.Center, 7, 6);
        }

        /// <summary>
        /// All three reflect types are cleared first, so even a reflect that is then ignored leaves
        /// the missile unreflectable. A reflect before Launch or below speed 2 changes nothing
        /// else. An accurate reflect, judged against 1.25 × the current velocity, aims the missile
        /// at the living parent; any other reflect sends it along reflectDirection. Both cases use
        /// speed 24, add 4 lag frames and play a sound.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            this.hb_front.ReflectType = ReflectType.Unreflectable;
            this.hb_back.ReflectType = ReflectType.Unreflectable;
            this.ReflectType = ReflectType.Unreflectable;

            if (!this.isLaunched || this.Velocity.Length() < 2)
            {
                return;
            }

            GameState_Playing.GetInstance().AddLagFrames(4);
            MIRIZOAudioEngine.PlaySound("Kitty Chopper Purple Rocket Deflected", this.Center, 1f, -99f, true);
            
            if (this.parent != null && this.parent.Alive && MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, this.Velocity * 1.25f))
            {
                this.Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.parent.Center) * 24;
            }
            else
            {
                this.Velocity = MIRIZOUtility.SafeNormalize(reflectDirection) * 24;
            }

            this.wasReflected = true;

            base.WasReflected_Perfect(reflectDirection, player);
        }

        /// <summary>
        /// Plays two sounds and streaks four explosion trails in from 64 px right of the camera
        /// view at random heights around its centre. It then flashes and shakes the screen and
        /// spawns a wreckage car 500 px right of the room, between BossRoom_CenterY and
        /// BossRoom_MaxY. The car moves left at the difficulty speed with a Y velocity of -24.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            MIRIZOAudioEngine.PlaySound("Kitty Chopper Car Hit Ground", this.Center, 1f, -99f, true);
            MIRIZOAudioEngine.PlaySound("Explosion Large", null, 0.9f, -99f, true);

            for (int i = 0; i < 4; i++)
            {
                MIRIZOParticleEngine.GetInstance().Make_ExplosionTrail(
                    new Vector2(Game1.Camera.ViewArea.Right + 64, Game1.Camera.ViewArea.Center.Y + Game1.RandomNumber.Next(-400, 400)),
                    MIRIZOUtility.GetRandomVector2(-70, -40) * Game1.RandomNumber.Next(24, 48),
                    false, false
                );
            }

            GameState_Playing.GetInstance().FlashScreen(Color.White, 640);
            Game1.Camera.Shake(80, 0.975f);

            // Launch wreckage cars at the player
            B_KittyChopper_WreckageCar wreckage = MIRIZOEntityEngine.MakeGenericEntity<B_KittyChopper_WreckageCar>(
                new Vector2(this.BossRoom_MaxX + 500, Game1.RandomNumber.Next(this.BossRoom_CenterY, this.BossRoom_MaxY)),
                new Vector2(-MIRIZODifficultyEngine.GetValue(B_KittyChopper._giantMissileCarSpeed), -24)
            );
            wreckage.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);

            // A truck is added only when the difficulty enables it. It spawns 1000 px right of the
            // room, between BossRoom_MinY and BossRoom_CenterY, moving left with a random Y
            // velocity from Next(25, 30).
            if (MIRIZODifficultyEngine.GetValue(B_KittyChopper._giantMissileSpawnTruck))
            {
                // Second Wreckage Car
                B_KittyChopper_WreckageTruck wreckage2 = MIRIZOEntityEngine.MakeGenericEntity<B_KittyChopper_WreckageTruck>(
                    new Vector2(this.BossRoom_MaxX + 1000, Game1.RandomNumber.Next(this.BossRoom_MinY, this.BossRoom_CenterY)),
                    new Vector2(-MIRIZODifficultyEngine.GetValue(B_KittyChopper._giantMissileTruckSpeed), Game1.RandomNumber.Next(25, 30))
                    );
                wreckage2.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);
            }

            Vector2 deathPosition = new Vector2(Game1.Camera.ViewArea.Right, Game1.Camera.ViewArea.Center.Y);
            // The final explosion sits on the right edge of the camera view at its vertical
            // centre, angled at -90°.
            Boss.MakeParticle_FinalExplosion(deathPosition, false, 256, true, MathHelper.ToRadians(-90), false, false);

            base.die(killedByPlayer);
        }

        // ================

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Missile
            spriteBatch.Draw(
                this.spriteSheet,
                this.Center,
                new Rectangle(this.animFrameX * 38, 224, 38, 86),
                Color.White,
                this.RotationRad,
                new Vector2(19, 35),
                4,
                SpriteEffects.None,
                0
            );
            // The reflect overlay is drawn over the body with the same centre, rotation and 4×
            // scale. Its column follows the flame frame, its row follows the front hitbox's
            // ReflectTextureOffset, and it is tinted by that hitbox's ReflectColour.
            spriteBatch.Draw(
                this.spriteSheet,
                this.Center,
                new Rectangle(626 + this.animFrameX * 38, this.hb_front.ReflectTextureOffset * 70, 38, 70),
                this.hb_front.ReflectColour,
                this.RotationRad,
                new Vector2(38, 70) / 2,
                4,
                SpriteEffects.None,
                0
            );

            base.Draw(spriteBatch);

            // Hitboxes are drawn only while the cheat flag for hitbox display is set.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                this.hb_front.Draw(spriteBatch);
                this.hb_back.Draw(spriteBatch);
            }
        }

    }
}
