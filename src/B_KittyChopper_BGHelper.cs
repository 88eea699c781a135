/*
 * Runs an invincible, non-colliding helicopter that crosses the boss room from right to left at a
 * fixed height, firing a missile on a difficulty-controlled cooldown. BeginSweep places it just
 * right of the room. Update then moves it left each frame until it is more than 640 px past the
 * left edge, after which Update returns at once and the helicopter stays frozen until the next
 * sweep. fireMissile spawns a B_KittyChopper_BGMissile at the muzzle and starts the muzzle-flash
 * cycle. Update also steps the rotor, cockpit and flash frames and a small random body drift that
 * Draw applies to every layer.
 */
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class B_KittyChopper_BGHelper : Boss
    {
        Texture2D spriteSheet;
        float attackTimer;

        float rotorAnimTimer = 0;
        int rotorAnimFrameX = 0;

        float cockpitAnimTimer = 0;
        int cockpitAnimFrameY = 0;

        float muzzleFlashTimer = 0;
        int muzzleFlashFrameY = 0;

        Vector2 offsetVector = Vector2.Zero;
        Vector2 targetOffsetVector = Vector2.Zero;

        /// <summary>
        /// It cannot be hurt, deals no damage or knockback, and takes part in no entity or tile
        /// collisions; alwaysUpdate is set so its sweep keeps running.
        /// </summary>
        public B_KittyChopper_BGHelper()
            : base()
        {
            this.Width = 64;
            this.Height = 64;

            this.weight = 0;

            this.maxHealth = 9999;
            this.invincible = true;

            this.damage = 0;
            this.knockback = 0;

            this.alwaysUpdate = true;
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
            this.ignoreAllCollisions = true;
        }

        public override int GetDrawOrder()
        {
            return -7500;
        }

        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_kittyChopper");
            base.loadContent();
        }

        public override void Initialize()
        {
            this.attackTimer = 0;
            base.Initialize();
        }

        // ================

        public bool IsInsideBossRoom
        {
            // True while the centre is no more than 640 px beyond either horizontal room edge; for
            // a room spanning X 1000 to 3000 that is X 360 to 3640.
            get
            {
                if (Center.X < this.BossRoom_MinX - 640 || Center.X > this.BossRoom_MaxX + 640)
                {
                    return false;
                }
                return true;
            }
        }

        public void BeginSweep()
        {
            // A pass starts 512 px right of the right edge, which lies inside the 640 px band, so
            // the next Update moves the helicopter instead of freezing it.
            this.center.X = this.BossRoom_MaxX + 512;
        }

        // ================

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (!this.IsInsideBossRoom)
            {
                // With attackTimer parked at 9999, the first Update of a later sweep fires at
                // once, provided the cooldown is at most 9999 ms plus that frame's time.
                this.attackTimer = 9999;
                return;
            }

            // The leftward step is scaled by TimeSpeed, while Y is pinned each frame at 60% of the
            // way from BossRoom_MinY to BossRoom_MaxY; with MinY 0 and MaxY 1000 that is 600.
            this.center.X -= MIRIZODifficultyEngine.GetValue(B_KittyChopper._bgAttackFlyBySpeed) * MIRIZOTimeEngine.TimeSpeed;
            this.center.Y = MathHelper.Lerp((float)this.BossRoom_MinY, (float)this.BossRoom_MaxY, 0.6f);

            // Position is set directly above, so velocity is cleared before base.Update.
            this.Velocity = Vector2.Zero;

            attackTimer += elapsedTimeMilliseconds;
            // attackTimer resets to 0 rather than carrying the excess over, so time past the
            // cooldown in the firing frame is dropped.
            if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_KittyChopper._bgAttackMissileCooldown))
            {
                fireMissile();
                attackTimer = 0;
            }

            base.Update(elapsedTimeMilliseconds);

            // ==== Animations ====
            this.rotorAnimTimer += elapsedTimeMilliseconds;
            // The rotor cycles through frames 0 to 3, one every 15 ms.
            if (this.rotorAnimTimer >= 15)
            {
                this.rotorAnimTimer = 0;
                this.rotorAnimFrameX++;
                if (this.rotorAnimFrameX > 3)
                {
                    this.rotorAnimFrameX = 0;
                }
            }

            this.cockpitAnimTimer += elapsedTimeMilliseconds;
            // Every 200 ms the cockpit picks a random frame from 0, 1 or 2 that differs from the
            // current one; with three choices the loop always ends. Frame 0 means Draw adds no
            // cockpit overlay.
            if (this.cockpitAnimTimer >= 200)
            {
                int prevValue = this.cockpitAnimFrameY;
                while (this.cockpitAnimFrameY == prevValue)
                {
                    this.cockpitAnimFrameY = Game1.RandomNumber.Next(0, 3);
                }
                this.cockpitAnimTimer = 0;
            }

            // fireMissile sets the flash to frame 1. From there it steps every 20 ms through
            // frames 2 and 3 and back to 0, where it rests with its timer held at 0 until the next
            // shot.
            if (this.muzzleFlashFrameY > 0)
            {
                this.muzzleFlashTimer += elapsedTimeMilliseconds;
                if (this.muzzleFlashTimer >= 20)
                {
                    this.muzzleFlashFrameY++;
                    if (this.muzzleFlashFrameY > 3)
                    {
                        this.muzzleFlashFrameY = 0;
                    }
                    this.muzzleFlashTimer = 0;
                }
            }
            else
            {
                this.muzzleFlashTimer = 0;
            }

            // ==== Body drift ====
            if ((this.offsetVector - this.targetOffsetVector).Length() < 1)
            {
                // A new drift target, scaled by 6 horizontally and 18 vertically, is chosen only
                // once the offset is within 1 px of the old target. The offset then closes 10% of
                // the remaining gap per frame at TimeSpeed 1.
                this.targetOffsetVector = MIRIZOUtility.GetRandomVector2() * new Vector2(6, 18);
            }
            this.offsetVector = Vector2.Lerp(this.offsetVector, this.targetOffsetVector, 0.1f * MIRIZOTimeEngine.TimeSpeed);
        }

        /// <summary>
        /// The missile appears 64 px above the muzzle and receives this helper's room bounds.
        /// Setting muzzleFlashFrameY to 1 is what starts the flash sequence in Update.
        /// </summary>
        private void fireMissile()
        {
            MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", this.Center, 0.95f, -99f, false);

            Vector2 muzzlePos = this.muzzlePosition;
            B_KittyChopper_BGMissile missile = MIRIZOEntityEngine.MakeGenericEntity<B_KittyChopper_BGMissile>(muzzlePos + new Vector2(0, -64), Vector2.Zero);
            missile.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);

            Game1.Camera.Shake(16, 0.95f);

            this.muzzleFlashFrameY = 1;
        }

        // ================

        private float scale { get { return 3.25f; } }
        /// <summary>
        /// Every layer is drawn at 3.25× scale and tilted by this -10° angle.
        /// </summary>
        private float rotationRad { get { return MathHelper.ToRadians(-10); } }

        private Vector2 drawCenter
        {
            get
            {
                // The real centre is combined with the random drift and the flinch offset, so
                // every layer moves together.
                return this.Center + this.offsetVector + this.FlinchVector;
            }
        }
        
        private Color drawColour
        {
            get
            {
                return new Color(192, 192, 224);
            }
        }
        
        private Vector2 rotorPosition
        {
            get
            {
                // The rotor sits 64 sprite pixels up the tilted body, which is 208 px from
                // drawCenter after the 3.25 scale.
                return this.drawCenter + Vector2.Transform(new Vector2(0, -64), Matrix.CreateRotationZ(this.rotationRad)) * this.scale;
            }
        }

        private Vector2 muzzlePosition
        {
            get
            {
                // The muzzle sits 45 sprite pixels down the tilted body, which is 146.25 px from
                // drawCenter once scaled; fireMissile spawns missiles relative to it.
                return this.drawCenter + Vector2.Transform(new Vector2(0, 45), Matrix.CreateRotationZ(this.rotationRad)) * this.scale;
            }
        }

        /// <summary>
        /// Layers are drawn in this order: body, cockpit (frames 1 and 2 only), muzzle flash, then
        /// rotor. The flash reads row 192 + 40 × frame, so frame 0 is drawn as well. The rotor
        /// strip is turned a further 90° on top of the body tilt.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Body
            spriteBatch.Draw(
                this.spriteSheet,
                this.drawCenter,
                new Rectangle(562, 192, 140, 122),
                this.drawColour,
                this.rotationRad,
                new Vector2(140, 132) / 2,
                this.scale,
                SpriteEffects.None,
                0
            );

            // Cockpit animation
            if (this.cockpitAnimFrameY > 0)
            {
                // Frame 1 reads the 50 px row at y 314, and frame 2 the row at y 364.
                spriteBatch.Draw(
                    this.spriteSheet,
                    this.drawCenter,
                    new Rectangle(562, 314 + (this.cockpitAnimFrameY  - 1) * 50, 140, 50),
                    this.drawColour,
                    this.rotationRad,
                    new Vector2(140, 54) / 2,
                    this.scale,
                    SpriteEffects.None,
                    0
                );
            }

            // Muzzle flash
            spriteBatch.Draw(
                this.spriteSheet,
                this.muzzlePosition,
                new Rectangle(702, 192 + this.muzzleFlashFrameY * 40, 38, 40),
                this.drawColour,
                this.rotationRad,
                new Vector2(38, 40) / 2,
                this.scale,
                SpriteEffects.None,
                0
            );

            // Rotor
            spriteBatch.Draw(
                this.spriteSheet,
                this.rotorPosition,
                new Rectangle(212 + this.rotorAnimFrameX * 14, 0, 14, 258),
                this.drawColour,
                this.rotationRad + MathHelper.ToRadians(90),
                new Vector2(14, 258) / 2,
                this.scale,
                SpriteEffects.None,
                0
            );

            base.Draw(spriteBatch);
        }

    }
}
