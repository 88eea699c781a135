/*
 * Creates a brief, invincible 256x256 hazard that deals 10 damage and 20 knockback on contact. It
 * steps through four frames 15 ms apart and removes itself when the frame index would pass 3,
 * about 60 ms after spawning. Each one gets a random flip and a random stretch, and Draw rotates
 * it to face its velocity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class E_Ninja_BulletBlocker : Enemy
    {
        #region Fields (5) 

        private Texture2D spriteSheet;
        private float animTimer;
        private int animFrameX;
        private SpriteEffects spriteEffects;
        private Vector2 drawScale = new Vector2(4, 4);

        #endregion Fields 

        #region Constructors (1) 

        public E_Ninja_BulletBlocker()
        {
            Width = 256;
            Height = 256;
            weight = 0;
            maxHealth = 9999;
            invincible = true;
            damage = 10;
            knockback = 20;
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        #endregion Constructors 

        #region Methods (4) 

        // Protected Methods (1) 

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/3_ninja");
            base.loadContent();
        }

        // Public Methods (3) 

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The sprite is drawn 128 px behind the centre along the velocity and rotated to the
            // velocity's angle. The origin (64, 59) is in the 128x64 frame.
            spriteBatch.Draw(spriteSheet, Center - (MIRIZOUtility.SafeNormalize(Velocity) * 128), new Rectangle(animFrameX * 128, 324, 128, 64), Color.White, MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(64, 59), drawScale, spriteEffects, 0);
            base.Draw(spriteBatch);
        }

        public override void Initialize()
        {
            Width = 256;
            Height = 256;
            animTimer = 0;
            animFrameX = 0;
            if (MIRIZOUtility.GetRandomBool())
            {
                spriteEffects = SpriteEffects.None;
            }
            else
            {
                spriteEffects = SpriteEffects.FlipHorizontally;
            }
            // Random.Next excludes its upper bound, so X scale is 2.5 to 3.4 and Y scale is 3.5 to
            // 5.4.
            drawScale = new Vector2(Game1.RandomNumber.Next(25, 35) * 0.1f, Game1.RandomNumber.Next(35, 55) * 0.1f);
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);
            animTimer += elapsedTimeMilliseconds;

            // Frames advance every 15 ms, and the entity dies on the tick that would show frame 4.
            if (animTimer >= 15)
            {
                animFrameX++;
                if (animFrameX > 3)
                {
                    die(false);
                }
                animTimer = 0;
            }
        }

        #endregion Methods 
    }
}
