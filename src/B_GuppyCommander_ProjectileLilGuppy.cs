/*
 * Spins a small guppy body and eye around its center and removes it as soon as it touches any
 * tile. With collidesWithTiles on, each of the four tile-side handlers calls die(false), and
 * Update turns RotationDeg by 16 degrees per update at TimeSpeed 1 before the base update runs.
 * Draw uses that same angle for the body and for the eye offset so the two turn together at a
 * fixed scale of 4.25.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    //! This guppy is much, much weaker than a normal one, and will die anytime
    //! it hits a wall or any other foreign source!  Therefore, it's primarily
    //! used to hit the player during the boss.

    public class B_GuppyCommander_ProjectileLilGuppy : Boss
    {
        private Texture2D spriteSheet;

        bool isTough = false;
        /// <summary>
        /// Kept in degrees; RotationDeg wraps it and Draw converts it to radians.
        /// </summary>
        private float rotationDeg;

            SpriteEffects spriteEffects = SpriteEffects.None;
            float animTimerBody = 0;
            float animTimerWings = 0;
            int bodyFrameX = 0; //0-2
            int wingFrameX = 0; //0-3

        public B_GuppyCommander_ProjectileLilGuppy()
        {
            Width = Height = 64;

            weight = 0f;

            maxHealth = 8;
            damage = 10;
            invincible = false;
            alwaysUpdate = true;
            // Unlike the background guppy it takes collisions from the start and hits tiles, which
            // is what ends it.
            ignoreAllCollisions = false;

            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/0_guppyCommander");
            base.loadContent();
		}

        private int yOffset
        {
            get
            {
                if (isTough)
                    return 30;
                else
                    return 0;
            }
        }

        public void MarkTough()
        {
            isTough = true;
            health = 50;
        }

		/// <summary>
		/// Clears the tough flag on reuse, so MarkTough must follow Initialize to keep the tough
		/// row and 50 health.
		/// </summary>
		public override void Initialize()
		{
            isTough = false;
            maxHealth = 8;
			base.Initialize();
		}

        ///BOSS MOVES HERE

            public void KillMe() { alive = false; }

            protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
            {
                // Touching a ceiling, floor or either wall ends the guppy at once, whatever its
                // health.
                die(false);
            }

            protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
            {
                die(false);
            }

            protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
            {
                die(false);
            }

            protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
            {
                die(false);
            }

            public float RotationDeg
            {
                get
                {
                    return rotationDeg;
                }
                set
                {
                    rotationDeg = value;
                    // Wraps by a single 360 step: -10 becomes 350 and 370 becomes 10, while 360
                    // itself is kept.
                    if (rotationDeg < 0) rotationDeg += 360;
                    if (rotationDeg > 360) rotationDeg -= 360;
                }
            }

            public override void Update(float elapsedTimeMilliseconds)
            {
                // About 22.5 updates make a full turn at TimeSpeed 1.
                RotationDeg += 16 * MIRIZOTimeEngine.TimeSpeed;

                base.Update(elapsedTimeMilliseconds);

                //Wing animation
                animTimerWings += elapsedTimeMilliseconds;
                if (animTimerWings > 31)
                {
                    wingFrameX++;
                    if (wingFrameX > 3)
                        wingFrameX = 0;
                    animTimerWings = 0;
                }

                //Body animation
                animTimerBody += elapsedTimeMilliseconds;
                if (animTimerBody > 125)
                {
                    bodyFrameX++;
                    if (bodyFrameX > 1)
                        bodyFrameX = 0;
                    animTimerBody = 0;
                }

                //Face the way you're going
                if (velocity.X > 0)
                    spriteEffects = SpriteEffects.None;
                else if (velocity.X < 0)
                    spriteEffects = SpriteEffects.FlipHorizontally;
            }

            //Used for collision and anim.
            Vector2 eyeCenter
            {
                get
                {
                    Vector2 retVal = new Vector2(6, -6);
                    if (spriteEffects != SpriteEffects.None)
                        retVal.X *= -1;

                    // The 6, -6 eye offset is turned by the current angle so the eye stays on the
                    // spinning body, e.g. at 90 degrees it becomes 6, 6; the 8-pixel lean along
                    // velocity is not rotated.
                    return Center + Vector2.Transform(retVal, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))) + MIRIZOUtility.SafeNormalize(velocity) * 8;
                }
            }

		public override void Draw(SpriteBatch spriteBatch)
		{

            // The body is drawn rotated around its middle at a fixed 4.25 scale, with no wings.
            spriteBatch.Draw(spriteSheet, Center,
                new Rectangle(120 + bodyFrameX * 30, yOffset, 30, 30),
                Color.White, MathHelper.ToRadians(RotationDeg), new Vector2(15, 15), 4.25f, spriteEffects, 0
               );

            // The eye always uses y offset 15, the row the other guppies show while flinching (6
            // plus one 9-pixel step).
            spriteBatch.Draw(spriteSheet, eyeCenter,
                new Rectangle(376, yOffset+15, 11, 9),
                Color.White, MathHelper.ToRadians(RotationDeg), new Vector2(5, 4), 4.25f, spriteEffects, 0
               );

			base.Draw(spriteBatch);
		}
    }
}
