/*
 * A decorative city entity that stays in place, plays a two-frame idle loop and turns to face the
 * other way at random intervals. It takes no part in collisions. Initialize sets the first turn
 * delay. Update runs two independent timers, one cycling the animation frame and one flipping the
 * facing. Draw turns that frame and facing into a cell on its own sprite sheet.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class WE_1_CivilianBrian : WorldEntity
    {
        private Texture2D spriteSheet;
        private float animTimer = 0;
        private float lookTimer = 0;
        private int animFrameX = 0;
        private bool IsLookingLeft = true;

        public WE_1_CivilianBrian()
        {
            this.Width = 32;
            this.Height = 32;
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
            this.ignoreAllCollisions = true;
        }

        public override int GetDrawOrder()
        {
            return 1;
        }

        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>( "Sprites/Levels/1_city_entities" );
            base.loadContent();
        }

        public override void Initialize()
        {
            // The first turn waits a random 250 to 2000, longer than the 100 to 1200 that Update
            // uses to re-arm the timer after each turn.
            this.lookTimer = Game1.RandomNumber.Next( 25 * 10, 25 * 80 );
            base.Initialize();
        }

        public override void Update( float elapsedTimeMilliseconds )
        {
            this.animTimer += elapsedTimeMilliseconds;
            // Frames alternate 0, 1, 0 each time 62 of elapsed time builds up. Resetting to 0
            // instead of subtracting 62 drops any overshoot, so on uneven frames the period runs
            // slightly longer than 62.
            if( this.animTimer >= 62 )
            {
                this.animFrameX ++;
                if( this.animFrameX > 1 )
                    this.animFrameX = 0;
                this.animTimer = 0;
            }

            this.lookTimer -= elapsedTimeMilliseconds;
            if( this.lookTimer <= 0 )
            {
                this.IsLookingLeft = !this.IsLookingLeft;
                this.lookTimer = Game1.RandomNumber.Next( 100, 1200 );
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Left facing reads cells from x 0 and right facing from x 168. For example, facing right
        /// on frame 1 gives source x 168 + 42 = 210.
        /// </summary>
        private int sourceXStart
        {
            get
            {
                if( this.IsLookingLeft )
                    return 0;
                else
                    return 168;
            }
        }
        
        public override void Draw( SpriteBatch spriteBatch )
        {
            // Draws a 42x50 cell from row y 388, scaled 4x and anchored at (17,49) near the cell's
            // bottom edge, so the figure rises above Center.
            spriteBatch.Draw( this.spriteSheet,
                              this.Center,
                              new Rectangle( this.sourceXStart + ( this.animFrameX * 42 ), 388, 42, 50 ),
                              Color.White,
                              0,
                              new Vector2( 17, 49 ),
                              4,
                              SpriteEffects.None,
                              0 );

            base.Draw( spriteBatch );
        }
    }
}
