/*
 * Moves and draws a small guppy that sits in a background layer, looking smaller and greyer, and
 * can be brought to the front where it collides. Update eases percentInBackground toward 1 or 0
 * according to InBackground, and that one value drives the collision switch, the draw scale and
 * the tint together. SetTargetPosition starts an eased glide that ends by snapping onto the target
 * and clearing it, which IsInPosition reports. After base.Update the guppy is marked dead once it
 * moves outward more than 256 pixels past a room edge, and Draw stacks wing, body and eye sprites
 * shifted by a slowly wandering visualOffset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    //! This guppy works in the background and dies after a while.

    public class B_GuppyCommander_BackgroundLilGuppy : Boss
    {
        private Texture2D spriteSheet;

            /// <summary>
            /// Picks the second sprite row through yOffset; only MarkTough sets it and Initialize
            /// clears it.
            /// </summary>
            bool isTough = false;

            #region Anim vars

                SpriteEffects spriteEffects = SpriteEffects.None;
                float animTimerBody = 0;
                float animTimerWings = 0;
                /// <summary>
                /// Update wraps this back to 0 after 1, so the body alternates between two frames.
                /// </summary>
                int bodyFrameX = 0; //0-2
                int wingFrameX = 0; //0-3

            #endregion

                /// <summary>
                /// Vector2.Zero doubles as "no target", so a glide aimed at the exact origin counts
                /// as already finished.
                /// </summary>
                Vector2 targetPosition = Vector2.Zero;

                public bool InBackground = true;

                /// <summary>
                /// Runs from 0 (fully in front) to 1 (fully in the background); Update moves it
                /// toward the side InBackground asks for.
                /// </summary>
                float percentInBackground = 1;

                /// <summary>
                /// Visual wobble added to sprite positions in Draw only; center is never changed by
                /// it.
                /// </summary>
                Vector2 visualOffset = Vector2.Zero;
                Vector2 targetVisualOffset = Vector2.Zero;

        public B_GuppyCommander_BackgroundLilGuppy()
        {
            Width = Height = 60;

            weight = 0f;

            maxHealth = 8;
            damage = 10;
            invincible = false;
            alwaysUpdate = true;
            ignoreAllCollisions = true;

            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/0_guppyCommander");
            base.loadContent();
		}

        /// <summary>
        /// Tough guppies read their frames from the row 30 pixels lower on the sheet.
        /// </summary>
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

        /// <summary>
        /// Sets health to 50 while maxHealth stays 8; Initialize clears isTough, so call this after
        /// Initialize or the tough row is lost.
        /// </summary>
        public void MarkTough()
        {
            isTough = true;
            health = 50;
        }

		/// <summary>
		/// Returns a reused guppy to the background with no pending target and a random facing
		/// before the base class runs.
		/// </summary>
		public override void Initialize()
		{
            isTough = false;
            maxHealth = 8;
            ignoreAllCollisions = true;
            InBackground = true;
            percentInBackground = 1;
            targetPosition = Vector2.Zero;
            if (MIRIZOUtility.GetRandomBool())
                spriteEffects = SpriteEffects.None;
            else
                spriteEffects = SpriteEffects.FlipHorizontally;
			base.Initialize();
		}

        ///BOSS MOVES HERE

            public void SetTargetPosition(Vector2 targetPosition)
            {
                this.targetPosition = targetPosition;
            }

            public bool IsInPosition
            {
                get
                {
                    if (targetPosition == Vector2.Zero)
                        return true;
                    return false;
                }
            }

            public override void Update(float elapsedTimeMilliseconds)
            {

                if (InBackground)
                {
                    // At TimeSpeed 1 the value moves 0.075 per update, so going from 1 to 0 takes
                    // 14 updates (13 steps reach 0.025, the 14th clamps).
                    percentInBackground = MathHelper.Clamp(percentInBackground + .075f*MIRIZOTimeEngine.TimeSpeed, 0, 1);
                }
                else
                    percentInBackground = MathHelper.Clamp(percentInBackground - .075f * MIRIZOTimeEngine.TimeSpeed, 0, 1);


                if (!IsInPosition)
                {
                    // Base motion is halted while gliding, so the glide alone moves the guppy and
                    // the facing check below keeps the current flip.
                    velocity = Vector2.Zero;
                    // Moves 10% of the remaining distance per update at TimeSpeed 1, capped at 40
                    // pixels: from 100 pixels away it moves 10, from 1000 away the 100 step is cut
                    // to 40.
                    Vector2 moveAmount = Vector2.Lerp(center, targetPosition, .10f * MIRIZOTimeEngine.TimeSpeed) - center;
                    if (moveAmount.Length() > 40)
                        moveAmount = MIRIZOUtility.SafeNormalize(moveAmount) * 40;
                    center += moveAmount;

                    Vector2 distance = center - targetPosition;
                    // Within 8 pixels the glide snaps exactly onto the target and clears it, so
                    // IsInPosition turns true.
                    if (distance.Length() < 8)
                    {
                        center = targetPosition;
                        targetPosition = Vector2.Zero;
                    }
                }


                // Collisions switch on only once the guppy is at least 80% of the way to the
                // front, e.g. 11 updates after leaving the background at TimeSpeed 1.
                if (percentInBackground <= .2f)
                    ignoreAllCollisions = false;
                else
                    ignoreAllCollisions = true;


                base.Update(elapsedTimeMilliseconds);

                //Kill off objects that go off-screen
                if (Velocity.X < 0)
                {
                    // Each edge is checked only while moving toward it, so a guppy past the margin
                    // but heading back into the room is kept.
                    if (Center.X < BossRoom_MinX - 256)
                        alive = false;
                }

                if (Velocity.X > 0)
                {
                    if (Center.X > BossRoom_MaxX + 256)
                        alive = false;
                }

                if (Velocity.Y < 0)
                {
                    if (Center.Y < BossRoom_MinY - 256)
                        alive = false;
                }

                if (Velocity.Y > 0)
                {
                    if (Center.Y > BossRoom_MaxY + 256)
                        alive = false;
                }

                //Wing animation
                animTimerWings += elapsedTimeMilliseconds;
                // Wing frames step 0 to 3 each time more than 31 ms pile up; the timer resets to
                // 0, dropping any leftover time.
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

                // Eases the wobble 10% toward its target per update and picks a fresh random
                // target scaled by 16 once within 8 pixels, giving a constant idle drift.
                visualOffset = Vector2.Lerp(visualOffset, targetVisualOffset, .10f * MIRIZOTimeEngine.TimeSpeed);
                if ((visualOffset - targetVisualOffset).Length() <= 8f)
                {
                    targetVisualOffset = MIRIZOUtility.GetRandomVector2() * 16;
                }
  
          }

            public void KillMe() { alive = false; }

            /// <summary>
            /// Grows from 2.5 when fully in the background to 4 in front; halfway (0.5) gives 3.25.
            /// </summary>
            public float scale
            {
                get
                {
                    return MathHelper.Lerp(4, 2.5f, percentInBackground);
                }
            }

            //Used for collision and anim.
            Vector2 wingCenter
            {
                get {
                        // The 36 by 56 wing offset is given for scale 4 and shrinks with scale,
                        // e.g. to 22.5 by 35 at scale 2.5, mirrored on X when flipped.
                        if (spriteEffects == SpriteEffects.None)
                            return Center + new Vector2(-36, -56) * scale / 4;
                        else
                            return Center + new Vector2(36, -56) * scale/4;
                    }
            }

            //Used for collision and anim.
            Vector2 eyeCenter
            {
                get {
                    Vector2 retVal = new Vector2(6, -6);
                    if (spriteEffects != SpriteEffects.None)
                        retVal.X *= -1;

                    // The eye sits 6 pixels up and toward the facing side of center, and leans 8
                    // pixels along the direction of travel.
                    return Center + retVal + MIRIZOUtility.SafeNormalize(velocity) * 8;
                    }
            }

            int eyeFrameY
            {
                get
                {
                    // Row 1 of the eye frames shows while FlinchVector is non-zero.
                    if (FlinchVector == Vector2.Zero)
                        return 0;
                    else
                        return 1;

                }
            }

		public override void Draw(SpriteBatch spriteBatch)
		{
            // Darkens from white to mid grey as the guppy moves back, in step with the smaller
            // scale.
            Color colorToUse = Color.Lerp(Color.White, new Color(128,128,128), percentInBackground);
            
            // Wing frames are 34 pixels wide from x 240, so frame 3 reads x 342 to 376, drawn
            // around their middle.
            spriteBatch.Draw(spriteSheet, wingCenter + this.FlinchVector + visualOffset,
                new Rectangle(240 + 34 * wingFrameX, yOffset, 34, 30),
                colorToUse, 0, new Vector2(17, 15), scale, spriteEffects, 0
               );

            spriteBatch.Draw(spriteSheet, Center + this.FlinchVector + visualOffset,
                new Rectangle(120 + bodyFrameX * 30, yOffset, 30, 30),
                colorToUse, 0, new Vector2(15, 15), scale, spriteEffects, 0
               );

            // Eye frames are 11 by 9 at x 376, 6 pixels into the row, with the flinch frame 9
            // pixels below.
            spriteBatch.Draw(spriteSheet, eyeCenter + this.FlinchVector + visualOffset,
                new Rectangle(376, yOffset + 6 + eyeFrameY * 9, 11, 9),
                colorToUse, 0, new Vector2(5, 4), scale, spriteEffects, 0
               );

			base.Draw(spriteBatch);
		}
    }
}
