/*
 * Draws a boss core made of two layers at one shaken centre: an animated cell chosen by AnimFrameX
 * and AnimFrameY, and a cover that turns by RotationSpeedDeg times the time speed on every Update.
 * The cover is drawn twice at the same angle and origin, plain and then tinted with the reflect
 * colour, so the overlay stays aligned. It collides with nothing, and other code drives it through
 * the frame fields, SetShakeIntensity and KillMe.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_SegmentSlider_CineCore : Boss
    {
        Texture2D spriteSheet;

        public B_SegmentSlider_CineCore()
        {
            Width = 256;
            Height = 256;
            maxHealth = 9999;
            damage = 0;
            knockback = 0;
            alwaysUpdate = true;
            alwaysDraw = true;

            collidesWithEntities = false;
            collidesWithTiles = false; //Since the pieces will be flying while you fight
            ignoreAllCollisions = true;
        }

        public Texture2D SpriteSheet
        {
            get { return spriteSheet; }
        }
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_segmentSlider");
            base.loadContent();
        }

        private float coverRotationDeg;
        public float CoverRotationDeg
        {
            get { return coverRotationDeg; }
            // Wraps with a single add or subtract: -3 becomes 357 and 363 becomes 3, while exactly
            // 360 is kept as is; a change of more than 360 in one set would stay out of range.
            set
            {
                coverRotationDeg = value;

                if (coverRotationDeg < 0)
                    coverRotationDeg += 360;
                if (coverRotationDeg > 360)
                    coverRotationDeg -= 360;
            }
        }
        private float coverRotationRad
        {
            get
            {
                return MathHelper.ToRadians(CoverRotationDeg);
            }
        }
        public int AnimFrameX;
        public int AnimFrameY;
        public float RotationSpeedDeg = 3;

        public override void Initialize()
        {
            AnimFrameX = 0;
            AnimFrameY = 0;
            RotationSpeedDeg = 3;
            ShakeIntensity = 0;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Steps once per update, not per millisecond: at the default 3 and a time speed of 1
            // the cover turns 3 degrees each tick, so a full turn takes 120 ticks.
            CoverRotationDeg += RotationSpeedDeg * MIRIZOTimeEngine.TimeSpeed;

            base.Update(elapsedTimeMilliseconds);
        }
        
        public void SetShakeIntensity(float amount)
        {
            ShakeIntensity = amount;
        }

        Vector2 drawCenter
        {
            get { return Center + ShakeVector; }
        }
        /// <summary>
        /// Core cells are 74 pixels square in one row starting at x 244, so AnimFrameX 1 reads from
        /// x 318; scale 4 with origin 37,37 centres a 296 pixel image on drawCenter.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //The Cinemachine parts.
            spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(244 + (AnimFrameX * 74), AnimFrameY * 74, 74, 74), Color.White,
                0f, new Vector2(37, 37), 4f, SpriteEffects.None, 0f);


            //The dice cover.
            spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(392, 0, 100, 100), Color.White,
                coverRotationRad, new Vector2(50, 50), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(400 + ReflectTextureOffset * 100, 368, 100, 100), ReflectColour,
                coverRotationRad, new Vector2(50, 50), 4f, SpriteEffects.None, 0f);

            base.Draw(spriteBatch);
        }

        public void KillMe()
        {
            die(false);
        }
    }
}
