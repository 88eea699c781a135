/*
 * Plays out a defeated tunnel invader as scenery: it is invincible, keeps tile collision, falls,
 * bounces once on landing, slides left while fading, and is removed once past the camera's left
 * edge. Update drives the bounce, friction, leftward drift and brightness fade. The drawing
 * properties derive pose, placement and rotation from OnGround, IsFacingRight and Velocity, so the
 * sprite switches between an airborne pose aligned to its motion and a lying pose on the ground.
 * Initialize resets the bounce flag, brightness and ground state so each spawn starts airborne and
 * fully bright.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    /// <summary>
    /// Basically an invader tunnel, but one that can't hurt anyone, or do anything except roll down the hill
    /// </summary>
    public class E_TunnelInvader_Outro : Enemy
    {

        protected Texture2D spriteSheet;

        public ReflectType InvaderColour;
        public bool IsFacingRight;
        public InvaderHeadType HeadType;
        public InvaderBackpackType BackpackType;

        /// <summary>
        /// Guards the single upward kick on first ground contact; cleared again by Initialize.
        /// </summary>
        private bool bouncedOnce = false;

        /// <summary>
        /// Added to Center to place the body, and every head and backpack offset is built from that
        /// point; it stays zero in this class.
        /// </summary>
        protected Vector2 offsetVector = Vector2.Zero;

        public E_TunnelInvader_Outro()
            : base()
        {
            Width = 64;
            Height = 64 * 2 + 24;
            weight = 3;

            ignoreAllCollisions = true;
            invincible = true;
            alwaysUpdate = true;

            collidesWithTiles = true;
            collidesWithPassThruTiles = true;
        }

        public override int GetDrawOrder()
        {
            return 50;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>(@"Sprites/" + "Enemies/" + "enemies");

            base.loadContent();
        }

        public override void Initialize()
        {
            bouncedOnce = false;
            drawBrightness = 255;
            // Clearing this makes the first grounded frame read as a fresh landing, so both the
            // bounce and the camera shake fire.
            onGround = false; //evolve needed...
            base.Initialize();
        }

        /// <summary>
        /// Eases from 255 toward 96 and is truncated to a byte in drawColor, so the grey tint only
        /// darkens over time.
        /// </summary>
        private float drawBrightness = 255;
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Captured before base.Update moves the entity, so the landing check below compares
            // against the previous frame.
            bool _oldOnGround = onGround;

            // At TimeSpeed 1 the first step gives 255 + (96 - 255) * 0.1 = 239.1, then each frame
            // closes a tenth of the remaining gap.
            drawBrightness = MathHelper.Lerp(drawBrightness, 96, 0.1f * MIRIZOTimeEngine.TimeSpeed);

            //First frame on the ground, it bounces!
            if (onGround)
            {
                if (!bouncedOnce)
                {
                    // Random.Next excludes its upper bound, so the kick is 8 to 11 units upward.
                    velocity.Y = -Game1.RandomNumber.Next(8, 12);
                    bouncedOnce = true;
                }

                // Ground friction removes 15% of horizontal speed per frame at TimeSpeed 1, so
                // sliding fades out.
                velocity.X = MathHelper.Lerp(velocity.X, 0, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                //Also moves background less, by design
                center.X -= 32 * MIRIZOTimeEngine.TimeSpeed;
            }

            base.Update(elapsedTimeMilliseconds);

            //Landing shakes the camera
            if (!_oldOnGround && onGround)
            {
                // Fires on every frame where onGround turns from false to true, not just the first
                // landing.
                Game1.Camera.Shake(16, 0.95f);
            }


            // The leftward drift applied while grounded is what eventually carries the center past
            // this edge.
            if (center.X < Game1.Camera.ViewArea.Left)
            {
                alive = false;
            }
        }



        //--- --- --- ---- --- //
        //  DRAWING
        //--- --- --- ---- --- //
        protected int TEXTURE_X_OFFSET
        {
            get
            {
                // Yellow invaders use the sprite columns 400 pixels to the right; every other
                // colour uses offset 0.
                if (this.InvaderColour == ReflectType.Yellow)
                    return 400;
                return 0;
            }
        }

        protected Vector2 transformVector
        {
            get
            {
                // Multiplying a pixel offset by this mirrors its X when facing left, so one set of
                // offsets serves both directions.
                if (this.IsFacingRight)
                    return new Vector2(1, 1);
                else
                    return new Vector2(-1, 1);
            }
        }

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
                Vector2 _unrotatedHeadPos = Vector2.Zero;
                // Grounded, the head sits beside the body in the lying pose; airborne, it sits
                // above and is rotated with the body.
                if (this.OnGround)
                    _unrotatedHeadPos = new Vector2(-19, 11);
                else
                    _unrotatedHeadPos = new Vector2(-4, -18);

                return this.bodyPosition
                    + Vector2.Transform(_unrotatedHeadPos * RENDER_SCALE * this.transformVector,
                    Matrix.CreateRotationZ(this.bodyRotationRad));
            }
        }

        private Vector2 backpackPosition
        {
            get
            {
                if (this.OnGround)
                {
                    return this.bodyPosition
                        + new Vector2(-4, 15) * RENDER_SCALE * this.transformVector;
                }

                return this.bodyPosition
                    + Vector2.Transform(new Vector2(3, -3) * RENDER_SCALE * this.transformVector,
                    Matrix.CreateRotationZ(this.bodyRotationRad));
            }
        }

        private float headRotationRad
        {
            get
            {
                // On the ground the head turns a quarter turn, toward the facing side, to match
                // the lying body.
                if (OnGround)
                {
                    if (this.IsFacingRight)
                        return bodyRotationRad - MathHelper.ToRadians(90);
                    else
                        return bodyRotationRad + MathHelper.ToRadians(90);
                }
                return bodyRotationRad;
            }
        }

        private float bodyRotationRad
        {
            get
            {
                // In the air the body tilts to the direction of motion; on the ground it stays
                // upright at zero.
                if (OnGround)
                    return 0;
                else
                    return MIRIZOUtility.Vector2ToRadians(Velocity);
            }
        }

        private int animFrameBodyX
        {
            get
            {
                if (OnGround)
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
        protected const int HEAD_FRAMES_END_AT_THIS_Y = 108;

        private int animFrameHeadY
        {
            get
            {
                // The head type is used as a sprite row, and Draw multiplies it by 36 pixels to
                // find the row's top.
                return (int)this.HeadType;
            }
        }

        protected SpriteEffects spriteEffectsBody
        {
            get
            {
                if (this.IsFacingRight)
                    return SpriteEffects.None;
                else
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

        /// <summary>
        /// The backpack is drawn first so it sits behind the body, and only while airborne.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Backpack Layer
            if (!OnGround)
                this.drawBackpack(spriteBatch);

            //Body Layer
            spriteBatch.Draw(spriteSheet, this.bodyPosition,
                new Rectangle(TEXTURE_X_OFFSET + 40 * animFrameBodyX, 284, 40, 44), drawColor,
                bodyRotationRad, new Vector2(20, 22), RENDER_SCALE,
                spriteEffectsBody, 0);

            //Head Layer
            spriteBatch.Draw(spriteSheet, this.headPosition,
                new Rectangle(TEXTURE_X_OFFSET + 36 * animFrameHeadX, animFrameHeadY * 9 * 4, 36, 36), drawColor,
                this.headRotationRad, new Vector2(18, 18), RENDER_SCALE,
                this.spriteEffectsBody, 0);

            base.Draw(spriteBatch);
        }

        #region Backpack Drawing Code
        private void drawBackpack(SpriteBatch spriteBatch)
        {
            // Any backpack type without a case here, such as None, draws nothing; the backpack
            // takes the head's rotation.
            switch (BackpackType)
            {
                case InvaderBackpackType.Shield:
                    spriteBatch.Draw(spriteSheet, backpackPosition,
                        new Rectangle(TEXTURE_X_OFFSET + 212, 328, 44, 52), drawColor,
                        this.headRotationRad, new Vector2(22, 26), RENDER_SCALE,
                        this.spriteEffectsBody, 0);
                    break;
                case InvaderBackpackType.Jetpack:
                    spriteBatch.Draw(spriteSheet, backpackPosition,
                        new Rectangle(TEXTURE_X_OFFSET + 96, 328, 52, 34), drawColor,
                        this.headRotationRad, new Vector2(26, 17), RENDER_SCALE,
                        this.spriteEffectsBody, 0);
                    break;
                case InvaderBackpackType.AirTank:
                    spriteBatch.Draw(spriteSheet, backpackPosition,
                        new Rectangle(TEXTURE_X_OFFSET + 148, 328, 32, 34), drawColor,
                        this.headRotationRad, new Vector2(16, 17), RENDER_SCALE,
                        this.spriteEffectsBody, 0);
                    break;
            }
        }
        #endregion
    }
}
