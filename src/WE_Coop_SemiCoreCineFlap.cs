using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// A spinning cutscene flap that shares the wreck piece's particle, rotation, double base
    /// update and despawn pattern, with a smaller 128-scaled spray. Its flapType selects among two
    /// source frames and a horizontal flip. Because Initialize resets flapType to 0, SetFlapType
    /// must be called after it.
    /// </summary>
    public class WE_Coop_SemiCoreCineFlap : WorldEntity
    {
        // load textures
        Texture2D spriteSheet;

        //values
        float rotationRad;
        float rotationSpeedRad;
        int flapType;
        float fxTimer;

        //constructor
        public WE_Coop_SemiCoreCineFlap() : base()
        {
            //properties
            Width = 512;
            Height = 512;
            weight = 0.75f;
            blocksPlayer = false;
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }

        //load content
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_semiCore");
            base.loadContent();
        }

        //flap types
        public void SetFlapType(int flapType)
        {
            this.flapType = flapType;
        }

        //init
        public override void Initialize()
        {
            rotationRad = 0;
            flapType = 0;
            // Next(4, 10) excludes 10, so each flap spins at a random 4 to 9 degrees per update.
            rotationSpeedRad = MathHelper.ToRadians(Game1.RandomNumber.Next(4, 10));
            base.Initialize();
        }

        //update
        public override void Update(float elapsedTimeMilliseconds)
        {
            fxTimer += elapsedTimeMilliseconds;
            if(fxTimer >= 62)
            {
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(Center + (MIRIZOUtility.GetRandomVector2() * 128), MIRIZOUtility.GetRandomVector2() * 8, false);
                fxTimer = 0;
            }

            rotationRad -= rotationSpeedRad * MIRIZOTimeEngine.TimeSpeed;
            // As in the wreck piece, the base update runs twice per frame.
            base.Update(elapsedTimeMilliseconds);

            //super
            base.Update(elapsedTimeMilliseconds);

            //despawn
            if(MaxX < Game1.Camera.ViewArea.Left || MinY > Game1.Camera.ViewArea.Bottom)
            {
                alive = false;
            }
        }

        //calculated
        Rectangle sourceRectangle
        {
            get
            {
                // Types 2 and up use the 74 × 74 frame, and lower types use the 108 × 62 frame.
                if(flapType >= 2)
                {
                    return new Rectangle(360, 302, 74, 74);
                }
                return new Rectangle(434, 256, 108, 62);
            }
        }
        Vector2 origin
        {
            get
            {
                Rectangle _r = sourceRectangle;
                // The origin is the frame centre, which for the 108 × 62 frame is 54, 31, so the
                // flap spins about its middle.
                return new Vector2(_r.Width/2, sourceRectangle.Height / 2);
            }
        }
        SpriteEffects spriteEffects
        {
            get
            {
                // Odd types are mirrored, giving four looks for types 0 to 3: large, large
                // flipped, small, small flipped.
                if (flapType % 2 == 0) { return SpriteEffects.None; }
                return SpriteEffects.FlipHorizontally;
            }
        }

        //draw
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(spriteSheet,
                Center,
                sourceRectangle,
                Color.White,
                rotationRad,
                origin,
                4,
                spriteEffects,
                0);

            base.Draw(spriteBatch);
        }
    }
}
