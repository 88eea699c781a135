/*
 * Draws a dying bird for an outro and flies it off-screen. Each Update eases its velocity toward a
 * fixed down-left drift and dims and shrinks the sprite. It cycles an eight-frame flap and keeps
 * the sprite shaking. Once it is well past the left or bottom of the camera view it clears alive.
 * It cannot collide or be damaged, so leaving the view is the only way it stops.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class E_Bird_Outro : Enemy
    {
        // constructor
        public E_Bird_Outro()
            : base()
        {
            this.Width = 64;
            this.Height = 64;

            // With every collision flag off and invincible set, nothing in the world can stop its
            // flight. alwaysUpdate keeps it moving even when it is outside the active area.
            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;

            invincible = true;
            alwaysUpdate = true;
            
        }


        public float RotationDeg = 0;

        // ---------------------------------
        // DRAW ORDER
        // ---------------------------------
        public override int GetDrawOrder()
        {
            return 30;
        }

        // ---------------------------------
        // UPDATE ENTITY TIME SPEED
        // ---------------------------------
        // dont slow down if the world isnt slowed down a lot
        public override float GetEntityTimeSpeed()
        {
            // The bird slows only under heavy world slow-down. At TimeSpeed 1.0 it returns 1.0,
            // and at 0.9 it returns 0.9 unchanged, but at 0.5 it returns 0.25.
            if (MIRIZOTimeEngine.TimeSpeed >= 0.9f)
                return MIRIZOTimeEngine.TimeSpeed;

            return MIRIZOTimeEngine.TimeSpeed * 0.5f;
        }


        // ---------------
        // ANIM VARIABLES
        // ------------
        int animFrameX = 0;
        float animTimer = 0;

        float drawScale = 4f;
        float drawBrightness = 255;


        public override void Initialize()
        {
            // It starts on frame 1, already dimmed to 180 and just under full scale, so the first
            // Update continues a fade rather than jumping.
            animFrameX = 1;
            animTimer = 0;

            drawBrightness = 180;
            drawScale = 3.95f;
            base.Initialize();
        }

        // -----------------
        // UPDATE HAS ALL THE LOGIC
        // --------------------
        public override void Update(float elapsedTimeMilliseconds)
        {
            Vector2 target = new Vector2(-24, 12);

            // Each update moves a fixed fraction of the remaining gap, not an amount scaled by
            // elapsed time. At TimeSpeed 1 the velocity closes 2.5% of its distance to (-24, 12)
            // per update, and brightness and scale close 7.5% toward 64 and 3.5.
            Velocity = Vector2.Lerp(Velocity, target, 0.025f * MIRIZOTimeEngine.TimeSpeed);
            drawBrightness = MathHelper.Lerp(drawBrightness, 64, 0.075f * MIRIZOTimeEngine.TimeSpeed);
            drawScale = MathHelper.Lerp(drawScale, 3.5f, 0.075f * MIRIZOTimeEngine.TimeSpeed);
            base.Update(elapsedTimeMilliseconds);

            // This is set again on every update after base.Update, so the shake never dies out.
            ShakeIntensity = 10;


            animTimer += elapsedTimeMilliseconds;
            // 1000 / 15 is integer division, giving 66 ms per frame. Frames run 0 to 7 and wrap,
            // and resetting the timer to 0 drops any overshoot.
            if (animTimer >= (1000 / 15))
            {
                animFrameX++;
                if (animFrameX > 7)
                {
                    animFrameX = 0;
                }

                animTimer = 0;
            }

            // fly offscreen
            if (Center.X < Game1.Camera.ViewArea.Left - 128 ||
                Center.Y > Game1.Camera.ViewArea.Bottom + 128)
            {
                // The drift is left and down, so the bird leaves past the left or bottom edge. It
                // is removed once its centre is 128 px beyond either one.
                alive = false;
            }

            
        }

        // -----------------
        // DRAWING AOLL THE SAME
        // -----------------

        // used in draw calls: converts the degrees into something Draw cares about.
        private float rotationRad
        {
            get
            {
                return MathHelper.ToRadians(RotationDeg);
            }
        }

        protected Color drawColor
        {
            get
            {
                // Brightness stays between 64 and 255, so the byte cast never wraps. The result is
                // an equal grey tint that darkens the sprite.
                return new Color((byte)drawBrightness, (byte)drawBrightness, (byte)drawBrightness);
            }
        }

        // ------------------------------
        // DRAW!!!!!
        // --------------------------------
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Frames are 40 px cells laid side by side. The origin (20, 20) is the cell centre, so
            // rotation and scale pivot on Center.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center + ShakeVector, new Rectangle(animFrameX * 40, 0 + 522, 40, 40),
                drawColor, rotationRad, new Vector2(20, 20), drawScale, SpriteEffects.None, 0);
            base.Draw(spriteBatch);
        }

        
    }
}
