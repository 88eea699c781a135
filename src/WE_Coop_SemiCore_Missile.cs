/*
 * A missile aimed at a B_Coop_PII that loops across the screen. It flies left until 320 past the
 * camera's left edge, stops for a random delay, then reappears at the left edge at the target's
 * height and flies right. If it passes target.MinX - 128 it breaks the target's shield, pushes it
 * right, shakes the camera and explodes. It removes itself when the target is null or dead, or
 * when it leaves the right side of the view.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class WE_Coop_SemiCore_Missile : WorldEntity
    {
        #region Private Fields
            private Texture2D spriteSheet;
            private B_Coop_PII target;
            
            private float animTimer;
            private float delayTimer;

            /// <summary>
            /// Random vertical offset from the target's center, picked when the missile reappears
            /// and reapplied every frame while it flies right.
            /// </summary>
            private float targetYOffset;
            
            private int animFrameX;
            private float rotationRad;
        #endregion

        #region Constructor
        public WE_Coop_SemiCore_Missile()
        {
            Width = 128;
            Height = 48;
            weight = 0;
            blocksPlayer = false;
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }

        #endregion

        #region Overriding Methods

        public override int GetDrawOrder()
        {
            return 200;
        }

        protected override void loadContent()
        {
            #region spriteSheet
            spriteSheet = Game1.Instance.Content.Load<Texture2D>(@"Sprites/Bosses/2_semiCore");
            #endregion

            base.loadContent();
        }
        #endregion

        #region Public Methods

        public void SetTarget(B_Coop_PII target)
        {
            this.target = target;
        }
        public override void Initialize()
        {
            // The target is cleared here, so SetTarget must be called after Initialize or the
            // first Update removes the missile.
            target = null;
            delayTimer = 0.0f;
            rotationRad = MathHelper.ToRadians(-90.0f);
            base.Initialize();
        }


        public override void Update(float elapsedTimeMilliseconds)
        {
            if (target == null || !target.Alive)
            {
                alive = false;
                return;
            }
            // base.Update runs three times per frame, so the missile takes three movement steps
            // each frame.
            for (int i = 0; i < 3; i++)
            {
                base.Update(elapsedTimeMilliseconds);
            }

            animTimer += elapsedTimeMilliseconds;
            // The frame cycles 0, 1, 2 every 50 ms. A fire trail is emitted 128 units behind it
            // only while it moves right.
            if (animTimer >= 50.0f)
            {
                animFrameX++;
                if (animFrameX > 2)
                {
                    animFrameX = 0;
                }

                if (velocity.X > 0)
                {
                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(Center + new Vector2(-128, 0), new Vector2(-16, 0), true, true);
                }
                animTimer = 0.0f;
            }

            if (Velocity.X < 0)
            {
                rotationRad = MathHelper.ToRadians(-90.0f);

                // Zeroing velocity moves it into the delay branch, with a wait of 250 to 399 ms.
                if (Center.X < Game1.Camera.ViewArea.Left - 320)
                {
                    Velocity = Vector2.Zero;
                    delayTimer = Game1.RandomNumber.Next(250, 400);
                }
            }
            else if (delayTimer > 0)
            {
                delayTimer -= elapsedTimeMilliseconds;
                if (delayTimer <= 0)
                {
                    
                    center.X = Game1.RandomNumber.Next(Game1.Camera.ViewArea.Left - 100, Game1.Camera.ViewArea.Left);
                    // Integer division sets the range: a target 300 tall gives offsets from -100
                    // to 99.
                    targetYOffset = Game1.RandomNumber.Next(-(target.Height / 3), target.Height / 3);
                    center.Y = target.Center.Y + targetYOffset;

                    // Rightward speed is a whole number from 22 to 29, and it moves only
                    // horizontally.
                    velocity.X = Game1.RandomNumber.Next(22, 30);
                    velocity.Y = 0;
                }
            }
            else
            {
                rotationRad = MathHelper.ToRadians(90.0f);

                center.Y = target.Center.Y + targetYOffset;

                // Only X is tested; Y already tracks the target.
                if (Center.X > target.MinX - 128)
                {
                    target.Command_BreakShield();
                    target.Velocity = new Vector2(8.0f, 0);
                    Game1.Camera.Shake(64, .925f);
                    die();
                }

                if (Center.X > Game1.Camera.ViewArea.Right + 128)
                {
                    alive = false;
                }
            }
        }

        /// <summary>
        /// Unlike the car and the wreckage, which pass 10 as the third explosion parameter, this
        /// one passes 0.
        /// </summary>
        private void die()
        {
            EnemyBullet_Explosion bullet = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(Center, Vector2.Zero);
            bullet.SetParameters(256, 256, 0, true, 1.0f);

            alive = false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            #region Missile
            // The frames are drawn upright, so the ±90° rotation set in Update turns the missile
            // to face its direction of travel.
            spriteBatch.Draw(
                            spriteSheet,
                            Center,
                            new Rectangle(538 + animFrameX * 32, 322, 32, 64),
                            Color.White,
                            rotationRad,
                            new Vector2(16, 32),
                            4.0f,
                            SpriteEffects.None,
                            0.0f);
            #endregion

            base.Draw(spriteBatch);
        }
        #endregion
    }

}
