/*
 * Plays the invader's body falling after the shield invader boss fight, drawn directly from the
 * enemies sprite sheet as body, head and an optional backpack. Update counts down 750 ms of
 * continuous ground contact, then triggers a final explosion and camera shake and removes the
 * entity. The timer restarts whenever it is airborne. Ground state drives both logic and drawing.
 * It decides the frame, the rotation (velocity direction in the air, upright on the ground), the
 * head offset and whether the backpack is drawn. SetBossRoomDimensions must be called before
 * updates: the X clamp runs every update, and with both bounds at their default of 0 it pins the
 * center to X = 0.
 */
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class B_ShieldInvader_Outro : Enemy
    {
        #region DRAW FIELDS
        private int bossRoom_MinX;
        private int bossRoom_MaxX;
        protected Texture2D spriteSheet;
        public ReflectType InvaderColour;

        public bool IsFacingRight;
        public InvaderHeadType HeadType;
        public InvaderBackpackType BackpackType;
        protected Vector2 offsetVector = Vector2.Zero;

        /// <summary>
        /// Source-rectangle offsets below are sprite-sheet pixels. They are multiplied by 4 because
        /// every part is drawn at scale 4.
        /// </summary>
        protected const int HEAD_FRAMES_END_AT_THIS_Y = 108;
        #endregion

        #region LOGIC FIELDS
        /// <summary>
        /// Used for all three RGB channels of the draw tint. It is 255 in all shown code, which
        /// gives an untinted white.
        /// </summary>
        private float drawBrightness = 255;
        #endregion

        #region LOGIC FIELDS
        /// <summary>
        /// Milliseconds of ground contact left before the explosion.
        /// </summary>
        private float outroTimer;
        #endregion

        public B_ShieldInvader_Outro()
        {
            this.Width = 64;
            this.Height = 152;

            weight = 3f;

            // Collisions with entities are ignored, but tile and pass-through tile collision stay
            // on so the body can land.
            ignoreAllCollisions = true;
            invincible = true;
            alwaysUpdate = true;
            collidesWithTiles = true;
            collidesWithPassThruTiles = true;
        }

        public void SetBossRoomDimensions(int minX, int maxX)
        {
            this.bossRoom_MinX = minX;
            this.bossRoom_MaxX = maxX;
        }

        #region DRAW METHODS
        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies");

            base.loadContent();
        }

        /// <summary>
        /// Yellow invaders use the copy of the sprites 400 pixels to the right on the sheet.
        /// </summary>
        protected int TEXTURE_X_OFFSET { get { if (this.InvaderColour == ReflectType.Yellow) return 400; return 0; } }

        /// <summary>
        /// Mirrors X offsets when facing left, so part offsets stay correct relative to the flipped
        /// body.
        /// </summary>
        protected Vector2 transformVector
        {
            get
            {
                if (this.IsFacingRight)
                    return new Vector2(1f, 1f);
                return new Vector2(-1f, 1f);
            }
        }
        #region Vector Positions
        protected Vector2 drawOrigin
        {
            get
            {
                return this.Center;
            }
        }
        protected Vector2 bodyPosition
        {
            get
            {
                return this.drawOrigin + offsetVector;
            }
        }
        private Vector2 headPosition
        {
            get
            {
                Vector2 headOffsetVector = Vector2.Zero;
                if (this.OnGround)
                    headOffsetVector = new Vector2(-19f, 11f);
                else headOffsetVector = new Vector2(-4f, -18f);

                // Offsets are scaled, mirrored, then rotated with the body. For example, facing
                // left on the ground gives (-19,11)*4*(-1,1) = (76,44), with no rotation because
                // the body rotation is 0 there.
                return this.bodyPosition + Vector2.Transform(headOffsetVector * 4 * this.transformVector, Matrix.CreateRotationZ(this.bodyRotationRad));
            }
        }
        private Vector2 backpackPosition
        {
            get
            {
                if (this.onGround)
                    return this.bodyPosition + new Vector2(-4f, 15f) * 4 * this.transformVector;
                return this.bodyPosition + Vector2.Transform(new Vector2(3, -3) * 4 * this.transformVector, Matrix.CreateRotationZ(this.bodyRotationRad));
            }
        }
        #endregion
        #region Rotations
        private float headRotationRad
        {
            get
            {
                if (this.onGround)
                {
                    // On the ground the head is turned a quarter turn from the body. The direction
                    // of the turn depends on facing.
                    if (this.IsFacingRight) return this.bodyRotationRad - MathHelper.ToRadians(90f);
                    return this.bodyRotationRad + MathHelper.ToRadians(90f);
                }
                return this.bodyRotationRad;
            }
        }
        private float bodyRotationRad
        {
            get
            {
                if (this.onGround)
                    return 0;
                // In the air the body is rotated to follow its direction of travel.
                return MIRIZOUtility.Vector2ToRadians(this.Velocity);
            }
        }
        #endregion
        #region Animation Indices
        /// <summary>
        /// Column in the 40-pixel body row at Y 284. Frame 6 is used on the ground and frame 5 in
        /// the air.
        /// </summary>
        private int animFrameBodyX
        {
            get
            {
                if (this.onGround)
                    return 6;
                return 5;
            }
        }
        private int animFrameHeadX
        {
            get
            {
                return 2;
            }
        }
        private int animFrameHeadY
        {
            get
            {
                return (int)this.HeadType;
            }
        }
        #endregion
        #region Effects
        protected SpriteEffects spriteEffectsBody
        {
            get
            {
                if (this.IsFacingRight)
                    return SpriteEffects.None;
                return SpriteEffects.FlipHorizontally;
            }
        }
        protected Color drawColor
        {
            get
            {
                return new Color((byte)this.drawBrightness, (byte)this.drawBrightness, (byte)this.drawBrightness);
            }
        }
        #endregion

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The backpack is drawn first so it sits behind the body. It is skipped on the ground.
            if (!onGround)
                drawBackpack(spriteBatch);

            spriteBatch.Draw(
                this.spriteSheet,
                this.bodyPosition,
                new Rectangle(this.TEXTURE_X_OFFSET + this.animFrameBodyX * 40, 284, 40, 44),
                this.drawColor,
                this.bodyRotationRad,
                new Vector2(20f, 22f),
                4f,
                this.spriteEffectsBody,
                0.0f
            );

            this.drawHead(spriteBatch);

            base.Draw(spriteBatch);
        }
        protected void drawHead(SpriteBatch spriteBatch)
        {
            int indent = TEXTURE_X_OFFSET;

            // Any holiday state shifts the head lookup 220 pixels right. Only XMas, Halloween and
            // Birthday also replace the row, with 0, 1 and 2 respectively. For example, a Yellow
            // invader at Halloween reads x = 400 + 220 + 2*36 = 692 and y = 36.
            if (Game1.Instance.CurrentHolidayState != Game1.HolidayState.None)
                indent += 220;

            int headYFrame = animFrameHeadY;
            if (Game1.Instance.CurrentHolidayState == Game1.HolidayState.XMas)
                headYFrame = 0;
            else if (Game1.Instance.CurrentHolidayState == Game1.HolidayState.Halloween)
                headYFrame = 1;
            else if (Game1.Instance.CurrentHolidayState == Game1.HolidayState.Birthday)
                headYFrame = 2;

            spriteBatch.Draw(
                this.spriteSheet,
                this.headPosition,
                new Rectangle(indent + this.animFrameHeadX * 36, headYFrame * 36, 36, 36),
                drawColor,
                this.headRotationRad,
                new Vector2(18f, 18f),
                4f,
                this.spriteEffectsBody,
                0.0f
            );
        }
        private void drawBackpack(SpriteBatch spriteBatch)
        {
            // Each origin is half its source size. headRotationRad is used here, and since this
            // runs only in the air it equals the body rotation. Initialize sets the type to None,
            // which matches no case and draws nothing.
            switch (this.BackpackType)
            {
                case InvaderBackpackType.Shield:
                    spriteBatch.Draw(
                        this.spriteSheet,
                        this.backpackPosition,
                        new Rectangle(this.TEXTURE_X_OFFSET + 212, 328, 44, 52),
                        this.drawColor,
                        this.headRotationRad,
                        new Vector2(22f, 26f),
                        4f,
                        this.spriteEffectsBody,
                        0.0f
                    );
                    break;
                case InvaderBackpackType.Jetpack:
                    spriteBatch.Draw(
                        this.spriteSheet,
                        this.backpackPosition,
                        new Rectangle(this.TEXTURE_X_OFFSET + 96, 328, 52, 34),
                        this.drawColor,
                        this.headRotationRad,
                        new Vector2(26f, 17f),
                        4f,
                        this.spriteEffectsBody,
                        0.0f
                    );
                    break;
                case InvaderBackpackType.AirTank:
                    spriteBatch.Draw(
                        this.spriteSheet,
                        this.backpackPosition,
                        new Rectangle(this.TEXTURE_X_OFFSET + 148, 328, 32, 34),
                        this.drawColor,
                        this.headRotationRad,
                        new Vector2(16f, 17f),
                        4f,
                        this.spriteEffectsBody,
                        0.0f
                    );
                    break;
            }
        }
        #endregion

        public override void Initialize()
        {
            this.outroTimer = 750;

            this.drawBrightness = 255f;
            // Starting airborne means landing is detected as a change in ground state on the first
            // contact.
            this.onGround = false;
            this.HeadType = InvaderHeadType.Default;
            this.BackpackType = InvaderBackpackType.None;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();
            
            // Ground state is captured before base.Update so the later check can tell whether this
            // update is the one that landed.
            bool wasOnGround = onGround;
            if (onGround)
            {
                this.outroTimer -= elapsedTimeMilliseconds;
                if (this.outroTimer <= 0)
                {
                    Boss.MakeParticle_FinalExplosion(Center, false);
                    Game1.Camera.Shake(32f, 0.95f);
                    this.alive = false;
                }

                // Horizontal speed decays toward zero on the ground. For example, with TimeSpeed
                // at 1, a speed of 10 becomes 8.5 after one update.
                this.velocity.X = MathHelper.Lerp(this.velocity.X, 0f, 0.15f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
                this.outroTimer = 750;


            base.Update(elapsedTimeMilliseconds);

            #region Boss Room: Clamp X
            // The clamp runs after base.Update so it corrects this update's movement before
            // drawing.
            if (this.center.X < this.bossRoom_MinX)
                this.center.X = this.bossRoom_MinX;
            if (this.center.X > this.bossRoom_MaxX)
                this.center.X = this.bossRoom_MaxX;
            #endregion

            #region Plays Land Sounds, Shakes Camera On Land.
            if (!wasOnGround && onGround)
            {
                Player.PlayEnvironmentalSound_Land(Center);
                Game1.Camera.Shake(20f, 0.95f);
            }
            #endregion

            // The entity is also removed once its center leaves the camera view vertically, for
            // example after falling out of sight.
            if (this.center.Y < Game1.Camera.ViewArea.Top || this.center.Y > Game1.Camera.ViewArea.Bottom)
                alive = false;
        }
    }
}
