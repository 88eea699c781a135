/*
 * Runs a small guppy that passes through tiles and entities and is removed once it travels more
 * than 256 pixels beyond the boss room. Update runs the base update first, then the off-screen
 * checks, then the wing and body frame timers and the facing flip. Draw stacks wing, body and eye
 * sprites at a fixed scale of 4, with the eye frame switching while the guppy flinches.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_GuppyCommander_SwarmLilGuppy : Boss
    {
        private Texture2D spriteSheet;

        bool isTough = false;

            SpriteEffects spriteEffects = SpriteEffects.None;
            float animTimerBody = 0;
            float animTimerWings = 0;
            int bodyFrameX = 0; //0-2
            int wingFrameX = 0; //0-3

        public B_GuppyCommander_SwarmLilGuppy()
        {
            Width = Height = 64;

            weight = 0f;

            maxHealth = 8;
            damage = 10;
            alwaysUpdate = true;

            // With both collision flags off it flies through walls, so the off-screen checks below
            // are what removes one that leaves the room.
            collidesWithEntities = false;
            collidesWithTiles = false;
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
		/// Clears isTough, so MarkTough has to be called afterwards for the tough sprite row and 50
		/// health to stay.
		/// </summary>
		public override void Initialize()
		{
            isTough = false;
            maxHealth = 8;
			base.Initialize();
		}

        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);

            //Kill off objects that go off-screen
            if (Velocity.X < 0)
            {
                // Each edge is checked only while moving toward it, e.g. moving left past
                // BossRoom_MinX minus 256.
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
            if (animTimerWings > 31)
            {
                wingFrameX++;
                if (wingFrameX > 3)
                    wingFrameX = 0;
                animTimerWings = 0;
            }

            //Body animation
            animTimerBody += elapsedTimeMilliseconds;
            // Body frames alternate 0 and 1 after each span over 125 ms, while the wings above
            // cycle four frames.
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

            public void KillMe() { alive = false; }

            //Used for collision and anim.
            Vector2 wingCenter
            {
                get {
                        // Full-size wing offset, the same as the background guppy's wingCenter at
                        // its front scale of 4.
                        if (spriteEffects == SpriteEffects.None)
                            return Center + new Vector2(-36, -56);
                        else
                            return Center + new Vector2(36, -56);
                    }
            }

            //Used for collision and anim.
            Vector2 eyeCenter
            {
                get {
                    Vector2 retVal = new Vector2(6, -6);
                    if (spriteEffects != SpriteEffects.None)
                        retVal.X *= -1;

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
            // Wing, then body, then eye at scale 4; positions here carry no flinch or wobble
            // offset, unlike the background guppy.
            spriteBatch.Draw(spriteSheet, wingCenter,
                new Rectangle(240 + 34 * wingFrameX, yOffset, 34, 30),
                Color.White, 0, new Vector2(17, 15), 4, spriteEffects, 0
               );

            spriteBatch.Draw(spriteSheet, Center,
                new Rectangle(120 + bodyFrameX * 30, yOffset, 30, 30),
                Color.White, 0, new Vector2(15, 15), 4, spriteEffects, 0
               );

            // Eye source y is yOffset plus 6, plus 9 more for the flinch frame.
            spriteBatch.Draw(spriteSheet, eyeCenter,
                new Rectangle(376, yOffset+6+eyeFrameY*9, 11, 9),
                Color.White, 0, new Vector2(5, 4), 4, spriteEffects, 0
               );

			base.Draw(spriteBatch);
		}
    }
}
