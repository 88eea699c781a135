/*
 * A large spinning wreck piece for a cutscene. Every 62 ms it sprays small explosions within a
 * 320-scaled random offset of its centre. It spins at a fixed rate while the base entity moves it,
 * and it removes itself once it has left the view to the left or below.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class WE_Coop_SemiCoreCineChasis : WorldEntity
    {
        // load textures
        Texture2D spriteSheet;

        //values
        float rotationRad;
        float rotationSpeedRad;
        float fxTimer;

        //constructor
        public WE_Coop_SemiCoreCineChasis():base()
        {
            //properties
            Width = 1500;
            // The box is 1500 square to roughly cover the 1440 × 688 drawn sprite at any rotation.
            Height = 1500;
            weight = 1.25f;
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

        //init
        public override void Initialize()
        {
            rotationRad = 0;
            // The speed is 3 degrees per update, scaled by TimeSpeed. Subtracting it in Update
            // turns the sprite counter-clockwise.
            rotationSpeedRad = MathHelper.ToRadians(3);
            base.Initialize();
        }

        //update
        public override void Update(float elapsedTimeMilliseconds)
        {
            fxTimer += elapsedTimeMilliseconds;
            if (fxTimer >= 62)
            {
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(Center + (MIRIZOUtility.GetRandomVector2() * 320), MIRIZOUtility.GetRandomVector2() * 8, false);
                fxTimer = 0;
            }

            rotationRad -= rotationSpeedRad * MIRIZOTimeEngine.TimeSpeed;
            // base.Update is called twice each frame, so the base entity's per-frame step runs at
            // twice its normal rate.
            base.Update(elapsedTimeMilliseconds);

            //super
            base.Update(elapsedTimeMilliseconds);

            //despawn
            if (MaxX < Game1.Camera.ViewArea.Left || MinY > Game1.Camera.ViewArea.Bottom)
            {
                // Despawn requires the right edge to be past the view's left side, or the top to
                // be past its bottom, so the piece is fully off screen first.
                alive = false;
            }
        }

        //draw
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(spriteSheet,
                Center,
                new Rectangle(0, 174, 360, 172),
                Color.White,
                rotationRad,
                new Vector2(180, 86),
                4,
                SpriteEffects.None,
                0);

            base.Draw(spriteBatch);
        }
    }
}
