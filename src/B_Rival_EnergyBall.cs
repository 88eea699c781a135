/*
 * Runs the large energy ball that Rival and the player knock back and forth. LaunchAtPlayer aims
 * it at the player at a speed that rises with each launch, stores its colour in textureOffset and
 * makes it unreflectable for 40 ms. Update counts that window down, restores the Purple or Yellow
 * reflect type from textureOffset, and tells the parent Rival when the ball closes in on it. A
 * perfect reflect by the player sends the ball back toward Rival when the aim is accurate. The
 * ball is removed once it leaves the room, through die on any tile contact, or through KillMe.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#pragma warning disable 1591

namespace Bleed_II {
    /// <summary>
    /// Big energy ball thrown by Rival.
    /// </summary>
    public class B_Rival_EnergyBall : Boss {

        Microsoft.Xna.Framework.Graphics.Texture2D spriteSheet;

        public B_Rival_EnergyBall() : base() {
            Width = Height = 175;

            maxHealth = 9999;
            damage = 10;
            knockback = 20;

            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        public override int GetDrawOrder() {
            return 150;
        }

        protected override void loadContent() {
            spriteSheet = Game1.Instance.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Bosses/7_rival");

            base.loadContent();
        }

        /// <summary>
        /// The speed limits are read from the difficulty engine on every access, so they follow the
        /// current difficulty setting.
        /// </summary>
        int SPEED_MIN { get { return MIRIZODifficultyEngine.GetValue(B_Rival._energyBallSpeedMin); } }
        int SPEED_MAX { get { return MIRIZODifficultyEngine.GetValue(B_Rival._energyBallSpeedMax); } }
        int SPEED_INCREASE { get { return  MIRIZODifficultyEngine.GetValue(B_Rival._energyBallSpeedIncrease); } }

        /// <summary>
        /// Aims the ball at the player from its current Center. The speed field is kept between
        /// launches and reset only by Initialize, so each launch is faster. For example, with a
        /// minimum of 10, a step of 3 and a maximum of 20, successive launches fly at 10, 13, 16,
        /// 19, and then 20 for every launch after that.
        /// </summary>
        public void LaunchAtPlayer(Player player) {

            //Do nothing if player was somehow null
            if (player == null || !player.Alive) { return; }

            //Increase speed
            if (speed < SPEED_MIN) {
                speed = SPEED_MIN;
            }
            else {
                speed = MathHelper.Clamp(speed + SPEED_INCREASE, SPEED_MIN, SPEED_MAX);
            }

            velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, player.Center) * speed;

            // The player's attack type picks the ball's colour. An unreflectable attack type falls
            // back to the type matching the player, which is replaced half the time by the
            // opposite type.
            this.ReflectType = player.AttackType;
            if (this.ReflectType == Bleed_II.ReflectType.Unreflectable) {
                this.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                if (MIRIZOUtility.GetRandomBool()) {
                    this.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                }
            }

            // The colour is kept in textureOffset because ReflectType is overwritten just below,
            // and Update reads textureOffset to restore it.
            if (this.ReflectType == ReflectType.Purple) {
                textureOffset = 0;
            }
            if (this.ReflectType == ReflectType.Yellow) {
                textureOffset = 1;
            }

            // The ball can't be reflected for the next 40 ms. Update counts cantReflectTimer down
            // and then restores Purple or Yellow.
            this.ReflectType = ReflectType.Unreflectable;
            cantReflectTimer = 40;
        }

        float speed;
        float cantReflectTimer;

        /// <summary>
        /// A perfect reflect always clears the reflect type. The ball turns back toward Rival only
        /// when all of these hold: the parent is alive, the reflect direction passes the accuracy
        /// check against the current heading, and the post-launch window has run out. It keeps its
        /// current speed. When the turn-back happens, the timer is already at or below zero, so
        /// Update won't restore the colour.
        /// </summary>
        public override void WasReflected_Perfect(Microsoft.Xna.Framework.Vector2 reflectDirection, Player player) {
            this.ReflectType = ReflectType.Unreflectable;

            //Rival can reflect back projectiles
            if (parent != null && parent.Alive) {
                if (MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, MIRIZOUtility.SafeNormalize(this.Velocity))) {
                    if (cantReflectTimer <= 0) {
                        velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, parent.Center) * speed;
                        base.WasReflected_Perfect(reflectDirection, player);
                    }
                }
            }
        }

        B_Rival parent;

        public void SetParent(B_Rival parent) {
            this.parent = parent;
        }

        /// <summary>
        /// Initialize clears parent, so SetParent has to be called after it. Resetting speed to 0
        /// makes the next launch start at the minimum speed.
        /// </summary>
        public override void Initialize() {
            parent = null;
            speed = 0;
            cantReflectTimer = 0;
            base.Initialize();
        }


        float animTimer;
        int animFrameX;

        int textureOffset;

        public override void Update(float elapsedTimeMilliseconds) {
            extraUpdates = 2;

            //Alert parent if was reflected
            if (parent != null && parent.Alive) {
                // Alerts the parent when the heading is within about 41 degrees of the direction
                // to Rival (a dot product above 0.75) and the centres are less than 160 pixels
                // apart. The check repeats on every update while those conditions hold.
                if (Microsoft.Xna.Framework.Vector2.Dot(MIRIZOUtility.NormalizedVectorFacingTarget(Center, parent.Center), MIRIZOUtility.SafeNormalize(Velocity)) > 0.75f) {
                    var dist = Center - parent.Center;
                    if (dist.Length() < 80 * 2) {
                        parent.Alert_HitByEnergyBall(this);
                    }
                }
            }

            base.Update(elapsedTimeMilliseconds);

            //Update animation
            animTimer += elapsedTimeMilliseconds;
            // Two frames alternate every 41 ms (4 × 10.25). The range check wraps frame 2 back to
            // 0.
            if (animTimer >= 4 * 10.25f) {
                animFrameX++;
                animTimer = 0;
            }
            if (animFrameX < 0 || animFrameX > 1) { animFrameX = 0; }

            if (this.ReflectType == ReflectType.Purple) {
                textureOffset = 0;
            }
            if (this.ReflectType == ReflectType.Yellow) {
                textureOffset = 1;
            }

            // Culling checks only the side the ball is moving toward, 512 pixels past the room
            // bounds, so a ball heading back inward is kept.
            if (Velocity.X < 0 && Center.X < BossRoom_MinX - 512) { this.alive = false; }
            if (Velocity.X > 0 && Center.X > BossRoom_MaxX + 512) { this.alive = false; }
            if (Velocity.Y < 0 && Center.Y < BossRoom_MinY - 512) { this.alive = false; }
            if (Velocity.Y > 0 && Center.Y > BossRoom_MaxY + 512) { this.alive = false; }

            if (cantReflectTimer > 0) {
                cantReflectTimer -= elapsedTimeMilliseconds;
                if (cantReflectTimer <= 0) {
                    if (textureOffset == 0) {
                        this.ReflectType = ReflectType.Purple;
                    }
                    else if (textureOffset == 1) {
                        this.ReflectType = ReflectType.Yellow;
                    }
                }
            }
            
        }
        

        /// <summary>
        /// Removes the ball without calling die, so no explosion entity is spawned. Instead, one
        /// particle is left 32 pixels ahead along the heading and rotated to match it. Its sprite
        /// row is chosen by reflect type: Yellow 0, Purple 1, Unreflectable 2, and 1 for anything
        /// else.
        /// </summary>
        public void KillMe() {
            alive = false;

            {
                var offsetX = 1;
                if (this.ReflectType == ReflectType.Yellow) { offsetX = 0; }
                if (this.ReflectType == ReflectType.Purple) { offsetX = 1; }
                if (this.ReflectType == ReflectType.Unreflectable) { offsetX = 2; }
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    center: Center + MIRIZOUtility.SafeNormalize(Velocity) * 4 * 8,
                    velocity: MIRIZOUtility.SafeNormalize(Velocity),
                    weight: 0,
                    texCoords: new Microsoft.Xna.Framework.Rectangle(790, 88 + offsetX * 58, 58, 58),
                    origin: new Microsoft.Xna.Framework.Vector2(4, 4) * 7.25f,
                    colour: Microsoft.Xna.Framework.Color.White,
                    alpha: 255,
                    fadeSpeed: 0,
                    rotation: MIRIZOUtility.Vector2ToRadians(Velocity),
                    rotationSpeed_inDeg: 0,
                    scale: 4,
                    scaleFactor: 1,
                    fps: 4 * 6,
                    animMaxFrame: 3,
                    dieOnAnimEnd: false
                );
            }
        }

        protected override void onTileCollision_Ceiling(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber) {
            die(false);
        }
        protected override void onTileCollision_Floor(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber) {
            die(false);
        }
        protected override void onTileCollision_LeftSide(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber) {
            die(false);
        }
        protected override void onTileCollision_RightSide(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber) {
            die(false);
        }
        protected override void die(bool killedByPlayer = true) {
            // Spawns a 320 by 320 explosion entity at the centre, then a particle burst, before
            // the base removal.
            var explo = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(Center, Microsoft.Xna.Framework.Vector2.Zero);
            explo.SetParameters(10 * 32, 10 * 32, 10, true, 1);


            Boss.MakeParticle_FinalExplosion(Center);

            base.die(killedByPlayer);
        }

        public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch) {
            // Source x is 144 + textureOffset × 132 + animFrameX × 66, so a Yellow ball on frame 1
            // reads from x = 342. The (33, 33) origin centres the 66-pixel frame on Center at
            // scale 4.
            spriteBatch.Draw(spriteSheet,
                             Center,
                             new Microsoft.Xna.Framework.Rectangle(
                                 36 * 4 + textureOffset * 33 * 4 + animFrameX * 66,
                                 163 * 4,
                                 66, 66),
                             Microsoft.Xna.Framework.Color.White,
                             0,
                             new Microsoft.Xna.Framework.Vector2(33, 33),
                             4,
                             SpriteEffects.None,
                             0);

            base.Draw(spriteBatch);
        }

    }
}
