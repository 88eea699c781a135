/*
 * Animates a defeated officer's body: an invincible, always-updated entity that falls with tile
 * collision, lands with a sound and shake, slides to a stop, and after 750 ms on the ground sets
 * off a large explosion and removes itself. After each base.Update its X is clamped to the
 * boss-room bounds, and it is removed without exploding once its center leaves the camera view
 * vertically. Drawing follows from state alone: properties pick the frame, the rotation (along
 * velocity in the air, zero on the ground) and the head and backpack positions, and Draw layers
 * backpack (airborne only), body, then head at 4x scale.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bleed_II;

namespace Bleed_II
{
    public class B_OfficerInvader_Outro : Enemy
    {
        /// <summary>
        /// X limits, both defaulting to 0, so until SetBossRoomDimensions is called the clamp in
        /// Update pins center.X at 0.
        /// </summary>
        private int bossRoom_MinX;
        private int bossRoom_MaxX;

        protected Texture2D spriteSheet;
        public ReflectType InvaderColour;
        public bool IsFacingRight;
        public InvaderHeadType HeadType;
        public InvaderBackpackType BackpackType;

        /// <summary>
        /// Milliseconds left before the explosion; counts down only while grounded and is refilled
        /// to 750 whenever airborne, so a bounce restarts it.
        /// </summary>
        private float outroTimer;

        protected const int HEAD_FRAMES_END_AT_THIS_Y = 108;

        protected Vector2 offsetVector = Vector2.Zero;
        #region Drawing nerd stuff

        /// <summary>
        /// Grey level for drawColor; each channel takes it cast to byte, so 255 draws untinted.
        /// </summary>
        private float drawBrightness = 255f;


        #endregion


        /// <summary>
        /// Unlike the intro body, tile collision is on, so base.Update performs the landing and
        /// sets onGround.
        /// </summary>
        public B_OfficerInvader_Outro()
        {
            this.Width = 64;
            this.Height = 152;

            this.weight = 3f;

            ignoreAllCollisions = true;
            this.invincible = true;
            this.alwaysUpdate = true;
            this.collidesWithTiles = true;
            this.collidesWithPassThruTiles = true;
        }

        public void SetBossRoomDimensions(int minX, int maxX)
        {
            bossRoom_MinX = minX;
            bossRoom_MaxX = maxX;
        }

        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies");

            base.loadContent();
        }

        public override void Initialize()
        {
            // onGround starts false so the first touchdown counts as a landing in Update.
            outroTimer = 750;
            drawBrightness = 255f;
            onGround = false;

            HeadType = InvaderHeadType.Beret;
            BackpackType = InvaderBackpackType.None;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            // Captured before base.Update so the false-to-true landing edge can be detected after
            // it.
            bool wasOnGround = onGround;
            if (onGround)
            {
                outroTimer -= elapsedTimeMilliseconds;
                if (outroTimer <= 0)
                {
                    Boss.MakeParticle_FinalExplosion(
                        this.Center,
                        false,
                        256,
                        true,
                        0f,
                        true,
                        false
                    );
                    Game1.Camera.Shake(32f, 0.95f);

                    this.alive = false;
                }

                // Ground friction: X velocity moves 15% toward 0 per update, scaled by TimeSpeed,
                // e.g. 10 then 8.5 then 7.225.
                this.velocity.X = MathHelper.Lerp(this.velocity.X, 0f, 0.15f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                outroTimer = 750;
            }

            base.Update(elapsedTimeMilliseconds);

            // Clamped after base.Update so the frame's movement cannot carry the center outside
            // the room horizontally.
            if (this.center.X < bossRoom_MinX)
                this.center.X = bossRoom_MinX;
            if (this.center.X > bossRoom_MaxX)
                this.center.X = bossRoom_MaxX;

            if (!wasOnGround && onGround)
            {
                Player.PlayEnvironmentalSound_Land(this.Center, 1);
                Game1.Camera.Shake(20f, 0.95f);
            }

            // Leaving the view vertically removes the body without the final explosion.
            if (this.center.Y < Game1.Camera.ViewArea.Top ||
                this.center.Y > Game1.Camera.ViewArea.Bottom)
            {
                alive = false;
            }
        }

        /// <summary>
        /// Adjustment to the default spritesheet X position. NEW invissl have their own column to the right.
        /// </summary>
        protected int TEXTURE_X_OFFSET
        {
            get
            {
                if (this.InvaderColour == ReflectType.Yellow)
                    return 400;
                return 0;
            }
        }
        protected Vector2 transformVector
        {
            get
            {
                // Mirrors X offsets when facing left: (-4, -18) becomes (4, -18) before scaling.
                if (this.IsFacingRight) return new Vector2(1, 1);
                return new Vector2(-1, 1);
            }
        }
        protected Vector2 drawOrigin
        {
            get
            {
                return Center;
            }
        }
        protected Vector2 bodyPosition
        {
            get
            {
                return drawOrigin + offsetVector;
            }
        }
        /// <summary>
        /// Calculated using drawOrigin and bodyRotationRad.
        /// </summary>
        private Vector2 headPosition
        {
            get
            {
                // Example: grounded and facing right, (-19, 11) times 4 is (-76, 44), and with
                // rotation 0 the head sits 76 left and 44 below the body position.
                Vector2 v = Vector2.Zero;
                if (OnGround)
                    v = new Vector2(-19f, 11f);
                else v = new Vector2(-4f, -18f);

                return bodyPosition + Vector2.Transform(v * 4f * transformVector, Matrix.CreateRotationZ(bodyRotationRad));
            }
        }
        /// <summary>
        /// Calculated using drawOrigin and bodyRotationRad.
        /// </summary>
        private Vector2 backpackPosition
        {
            get
            {
                if (onGround)
                    return bodyPosition + (new Vector2(-4f, 15f) * 4f * transformVector);
                else
                {
                    // In the air the backpack offset rotates with the body, matching the velocity
                    // direction.
                    return bodyPosition + Vector2.Transform((new Vector2(3f, -3f) * 4f * transformVector), Matrix.CreateRotationZ(bodyRotationRad));
                }
            }
        }
        private float headRotationRad
        {
            get
            {
                if (onGround)
                {
                    // Grounded, the head turns a quarter turn, clockwise or counter-clockwise
                    // depending on facing, so it lies flat beside the body.
                    if (IsFacingRight) return bodyRotationRad - MathHelper.ToRadians(90f);
                    else return bodyRotationRad + MathHelper.ToRadians(90f);
                }
                else return bodyRotationRad;
            }
        }
        private float bodyRotationRad
        {
            get
            {
                if (onGround)
                    return 0f;
                // In the air the body rotation follows the velocity direction.
                return MIRIZOUtility.Vector2ToRadians(Velocity);
            }
        }
        private int animFrameBodyX
        {
            get
            {
                // Column 6 when grounded, 5 in the air; Draw multiplies by 40, so the source X is
                // 240 or 200 plus TEXTURE_X_OFFSET.
                if (onGround)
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
                return (int)HeadType;
            }
        }
        protected SpriteEffects spriteEffectsBody
        {
            get
            {
                if (IsFacingRight) return SpriteEffects.None;
                return SpriteEffects.FlipHorizontally;
            }
        }
        protected Color drawColor
        {
            get
            {
                return new Color((byte)drawBrightness, (byte)drawBrightness, (byte)drawBrightness);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Backpack drawn first so the body covers it, and only while airborne.
            if (!onGround)
                drawBackpack(spriteBatch);

            // A 40x44 source cell at Y 284, rotated about its centre (20, 22) and scaled 4x around
            // bodyPosition.
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(TEXTURE_X_OFFSET + (animFrameBodyX * 10 * 4), 284, 40, 44), drawColor, bodyRotationRad, new Vector2(20f, 22f), 4f, spriteEffectsBody, 0);

            drawHead(spriteBatch);

            base.Draw(spriteBatch);
        }
        protected void drawHead(SpriteBatch spriteBatch)
        {
            int headTextureX = this.TEXTURE_X_OFFSET;

            // holidays
            if (Game1.Instance.CurrentHolidayState != Game1.HolidayState.None)
                headTextureX += 55 * 4;

            int headTextureY = this.animFrameHeadY;
            // Holiday heads replace the row with 0, 1 or 2; otherwise the row is HeadType cast to
            // int, and rows are 36 tall, so row 2 reads from Y 72.
            if (Game1.Instance.CurrentHolidayState == Game1.HolidayState.XMas)
                headTextureY = 0;
            else if (Game1.Instance.CurrentHolidayState == Game1.HolidayState.Halloween)
                headTextureY = 1;
            else if (Game1.Instance.CurrentHolidayState == Game1.HolidayState.Birthday)
                headTextureY = 2;

            // Source X is 2 * 36 = 72 plus the colour and holiday offsets; the 36x36 cell rotates
            // about its centre.
            spriteBatch.Draw(
                spriteSheet,
                headPosition,
                new Rectangle(
                    headTextureX + (animFrameHeadX * 9 * 4),
                    headTextureY * 9 * 4,
                    36,
                    36
                ),
                drawColor,
                headRotationRad,
                new Vector2(18f, 18f),
                4f,
                spriteEffectsBody,
                0
            );
        }
        private void drawBackpack(SpriteBatch spriteBatch)
        {
            // Other BackpackType values draw nothing; the rotation used is headRotationRad, which
            // equals the body rotation while airborne.
            switch (BackpackType)
            {
                case InvaderBackpackType.Shield:
                    spriteBatch.Draw(spriteSheet, backpackPosition,
                        new Rectangle(TEXTURE_X_OFFSET + 212, 328, 11 * 4, 13 * 4), drawColor,
                        headRotationRad, new Vector2(11 * 2, 13 * 2), 4f, spriteEffectsBody, 0);
                    break;
                case InvaderBackpackType.Jetpack:
                    spriteBatch.Draw(spriteSheet, backpackPosition,
                        new Rectangle(TEXTURE_X_OFFSET + 96, 328, 13 * 4, 34), drawColor,
                        headRotationRad, new Vector2((float)13 * 4 / 2, 17f), 4f, spriteEffectsBody, 0);
                    break;
                case InvaderBackpackType.AirTank:
                    spriteBatch.Draw(spriteSheet, backpackPosition,
                        new Rectangle(TEXTURE_X_OFFSET + 148, 328, 8 * 4, 34), drawColor,
                        headRotationRad, new Vector2((float)8 * 2, 17f), 4f, spriteEffectsBody, 0);
                    break;
            }
        }
    }
}
