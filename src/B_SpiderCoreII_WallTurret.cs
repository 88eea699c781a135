/*
 * Runs a wall turret spawned by the spider core boss. It first slides sideways to the nearest wall
 * of the boss room and shakes the camera when it hits. It then revs its spin up over a
 * difficulty-scaled time. After that it travels vertically along the wall, firing a horizontal
 * shot toward the room's centre each time it has covered a set distance, and dies once it is 320
 * units past the room's top or bottom. Call SetParameters after Initialize, because Initialize
 * resets colour and offset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class B_SpiderCoreII_WallTurret : Boss
    {
        Texture2D spriteSheet;
        int attackPhase;
        float attackTimer;
        bool isOffset;
        /// <summary>
        /// Picks both the bullet colour and the sprite frame, through TextureOffsetX.
        /// </summary>
        ReflectType turretColour;

        /// <summary>
        /// Sprite angle in degrees, kept in 0 to 360 at the end of Update.
        /// </summary>
        float rotationDeg;
        float rotationSpeedDeg;

        /// <summary>
        /// Spin per time-scaled update step at the start of rev-up; phase 1 lerps it up to
        /// ROT_SPEED_MAX_DEG.
        /// </summary>
        public static float ROT_SPEED_INITIAL_DEG
        {
            get
            {
                return 4;
            }
        }

        public static float ROT_SPEED_MAX_DEG
        {
            get
            {
                return 24;
            }
        }

        public B_SpiderCoreII_WallTurret()
        {
            this.Width = this.Height = 200;
            this.weight = 0;
            // With invincibility and huge health, the turret only leaves play through KillMe or by
            // running off the room's top or bottom.
            maxHealth = 9999;
            invincible = true;
            this.ignoreAllCollisions = false;
            collidesWithEntities = false;
            collidesWithTiles = false;

            
        }

        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_spiderCore");

            base.loadContent();
        }

        bool isMovingUp = true;
        /// <summary>
        /// Travel direction comes from the current position, so the turret must already be placed.
        /// One above centre (smaller Y) moves down and one below moves up, so it always sweeps
        /// through the middle.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            if (this.Center.Y < BossRoom_CenterY)
            {
                isMovingUp = false;
            }
            else
            {
                isMovingUp = true;
            }
        }

        public override void Initialize()
        {
            this.attackPhase = 0;
            this.attackTimer = 0;
            this.rotationSpeedDeg = ROT_SPEED_INITIAL_DEG;

            this.isOffset = false;
            this.turretColour = ReflectType.Purple;

            base.Initialize();
        }

        int TextureOffsetX
        {
            get
            {
                // Yellow uses the frame 54 pixels right of the base frame; every other colour uses
                // the base frame.
                if (this.turretColour == ReflectType.Yellow)
                {
                    return 54;
                }
                else
                {
                    return 0;
                }
            }
        }

        public void SetParameters(ReflectType turretColour, bool isOffset, float rotationDeg)
        {
            this.turretColour = turretColour;
            this.isOffset = isOffset;
            this.rotationDeg = rotationDeg;
        }

        // attackTimer is here used to times how long the attack moves.
        public override void Update(float elapsedTimeMilliseconds)
        {
            // attack phase 0 - move horizontally out to the nearest side wall
            if (this.attackPhase == 0)
            {
                // Units moved per time-scaled step while sliding out to the wall.
                float offset = 35;

                if (this.Center.X > BossRoom_CenterX)
                {
                    this.center.X += offset * MIRIZOTimeEngine.TimeSpeed;
                }
                else
                {
                    this.center.X -= offset * MIRIZOTimeEngine.TimeSpeed;
                }

                if (this.Center.X > BossRoom_MaxX || this.Center.X < BossRoom_MinX)
                {
                    Game1.Camera.Shake(32);
                    // Clamping puts the turret exactly on the wall line before rev-up begins.
                    this.center.X = MathHelper.Clamp(this.Center.X, BossRoom_MinX, BossRoom_MaxX);
                    this.attackPhase++;
                    this.attackTimer = 0;
                }
            }


            // phase 1 - rev up turret.
            else if (this.attackPhase == 1)
            {
                this.attackTimer += elapsedTimeMilliseconds;
                // Shake grows linearly with rev-up progress without a clamp. For example, halfway
                // through gives 0.5 * 16 = 8.
                this.ShakeIntensity = (this.attackTimer / MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._turretRevUpTime)) * 16f;

                // Halfway through rev-up, the lerp gives 4 + 0.5 * (24 - 4) = 14 degrees per step.
                rotationSpeedDeg = MathHelper.Lerp(ROT_SPEED_INITIAL_DEG, ROT_SPEED_MAX_DEG, MathHelper.Clamp(attackTimer / MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._turretRevUpTime), 0, 1f));

                if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._turretRevUpTime))
                {
                    // from here we transition to moving. attackPhase 2 is like a template for how long to wait if we need to rest between bullets.
                    this.rotationSpeedDeg = ROT_SPEED_MAX_DEG;
                    // A large start value makes the first phase-2 step fire at once, as long as
                    // the bullet spacing is below 9999.
                    this.attackTimer = 9999;
                    this.attackPhase++;

                    // offset turrets start halfway between two bullets.
                    if (this.isOffset)
                    {
                        // Half the spacing means an offset turret's first shot comes after half a
                        // spacing of travel, so its shots fall between those of a non-offset
                        // turret.
                        this.attackTimer = MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._turretDistanceBetweenBullets) / 2;
                    }
                }
            }

            // last phase - MOVE the turret, FIRE the turret.
            else
            {
                // move direction (going down or going up)
                float moveDelta = MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._turretMoveSpeedY) * MIRIZOTimeEngine.TimeSpeed;

                // In this phase attackTimer holds distance travelled since the last shot, not
                // time.
                if (isMovingUp)
                    this.center.Y -= moveDelta;
                else
                    this.center.Y += moveDelta;

                // accumulate distance moved
                attackTimer += moveDelta;

                // Fire if we moved far enough
                if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._turretDistanceBetweenBullets))
                {
                    // The shot starts at the edge of the turret's box that faces the room centre:
                    // MinX on the right wall, MaxX on the left. It flies horizontally toward the
                    // centre line.
                    float TargetX = this.MinX;

                    if (this.Center.X < this.BossRoom_CenterX)
                    {
                        TargetX = this.MaxX;
                    }

                    Enemy.FireBullet(
                        // shotOrigin
                        new Vector2(TargetX, this.Center.Y),

                        // shotDestination
                        new Vector2(this.BossRoom_CenterX, this.Center.Y),

                        // shotIsRay
                        false, 

                        // bulletSpeed 
                        MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._turretBulletSpeed),

                        // bulletStyle 
                        BulletStyle.Blast96,

                        // bulletColor 
                        this.turretColour,

                        // delay 
                        0,

                        // snd 
                        "AUTO",

                        // bulletAutodeath 
                        true
                    );

                    // Resetting to zero drops any overshoot, so the real gap between shots can be
                    // slightly more than the set spacing.
                    this.attackTimer = 0;
                }



                // The 320-unit margin lets the turret move fully off screen before it is removed.
                if (this.Center.Y < BossRoom_MinY - 320 || this.Center.Y > BossRoom_MaxY + 320)
                {
                    this.alive = false;
                }
            }


            base.Update(elapsedTimeMilliseconds);

            // The rotational rate should be constant as time passes.
            if (this.Center.X > BossRoom_CenterX)
            {
                // Turrets on the right wall spin one way and those on the left spin the other, so
                // the pair mirrors.
                this.rotationDeg += this.rotationSpeedDeg * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                this.rotationDeg -= this.rotationSpeedDeg * MIRIZOTimeEngine.TimeSpeed;
            }

            // One wrap step is enough, because a step adds at most 24 degrees times the time
            // scale.
            if (this.rotationDeg > 360)
            {
                this.rotationDeg -= 360;
            }
            if (this.rotationDeg < 0)
            {
                this.rotationDeg += 360;
            }
        }

        public void KillMe()
        {
            // Used when the boss removes the turret directly, with an explosion instead of a
            // silent removal.
            MIRIZOParticleEngine.GetInstance().Make_Explosion(this.Center, 7, 6f, false);
            this.alive = false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // source rectangle 54x54
            spriteBatch.Draw(spriteSheet, this.Center + this.ShakeVector, new Rectangle( 198 + TextureOffsetX, 352, 54, 54), Color.White, MathHelper.ToRadians(this.rotationDeg), new Vector2(27, 27), 4f, SpriteEffects.None, 0);
            base.Draw(spriteBatch);
        }
    }
}
