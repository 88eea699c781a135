/*
 * Animates and draws a missile with a flickering exhaust, and can spawn a large explosion. Update
 * steps two independent three-frame cycles: the body every 83 ms and the exhaust every 41 ms. Draw
 * renders the exhaust first and the body over it, both from the shared level texture.
 * MakeBigExplosion shakes the camera and spawns particles through the particle engine singleton.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class BE_4_IntroMissile : BackgroundEntity
    {
        int rocketAnimFrameX, exhaustAnimFrameY;

        float rocketAnimTimer, exhaustAnimTimer;

        public BE_4_IntroMissile() : 
            base("Sprites/Levels/4_launch_entities", new Vector2(-9999), 0, 4, BGTileSettings.None, Vector2.Zero)
        {
           
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);

            rocketAnimTimer += elapsedTimeMilliseconds;
            // Zeroing the timer drops any time past 83 ms, so a long update advances at most one
            // frame.
            if (rocketAnimTimer >= 83)
            {
                rocketAnimFrameX++;
                if (rocketAnimFrameX > 2)
                    rocketAnimFrameX = 0;

                rocketAnimTimer = 0;
            }

            exhaustAnimTimer += elapsedTimeMilliseconds;
            if (exhaustAnimTimer >= 41)
            {
                exhaustAnimFrameY++;
                if (exhaustAnimFrameY > 2)
                    exhaustAnimFrameY = 0;

                exhaustAnimTimer = 0;
            }
        }

        private Vector2 exhaustPosition
        {
            get
            {
                return CenterFinal + new Vector2(-280, 0);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Exhaust frames stack downward in 52-pixel rows starting at y 52. Body frames sit
            // side by side in 148-pixel columns on the top row.
            spriteBatch.Draw(BackgroundTexture, exhaustPosition, new Rectangle(0, 52 + exhaustAnimFrameY * 52, 52, 52), Color.White, 0, new Vector2(26, 26), 2.5f, SpriteEffects.None, 0);
            spriteBatch.Draw(BackgroundTexture, CenterFinal, new Rectangle(rocketAnimFrameX * 148, 0, 148, 52), Color.White, 0, new Vector2(74, 26), 4, SpriteEffects.None, 0);
        }

        public void MakeBigExplosion(Vector2 explosionCenter)
        {
            int maxOffset = 160;

            int maxInnerOffset = 96;

            Vector2 baseDirVector = Vector2.Zero;

            Game1.Camera.Shake(64, 0.95f);

            // The four scattered particles land within -160..159 of the centre on each axis, since
            // Next excludes its upper bound.
            for (int i = 0; i < 4; i++)
            {
                MIRIZOParticleEngine.GetInstance().MakeParticle(explosionCenter +
                    new Vector2(Game1.RandomNumber.Next(-maxOffset, maxOffset), Game1.RandomNumber.Next(-maxOffset, maxOffset)),
                    Vector2.Zero, 0, new Rectangle(0, 104, 52, 52), null, Color.White, 255, 0, 0, 0, 6, 1, 24, 4, true, Game1.RandomNumber.Next(0, 160));
            }

            // A random start angle of 10..79 degrees sets four rays 90 degrees apart. With 10, the
            // vector (0, -1) is rotated by 10, 100, 190 and 280 degrees.
            int angleOffset = Game1.RandomNumber.Next(10, 80);

            for (int j = 0; j < 4; j++)
            {
                baseDirVector = Vector2.Transform(new Vector2(0, -1),
                                Matrix.CreateRotationZ(MathHelper.ToRadians(angleOffset + j * 90)));

                for (int i = 0; i < 5; i++)
                {
                    // Each ray places five particles 96 units apart, starting at the centre. The
                    // argument after the random rotation falls 6, 5.75 … 5, and the last argument
                    // grows by 20 per step.
                    MIRIZOParticleEngine.GetInstance().MakeParticle(explosionCenter + baseDirVector * i * maxInnerOffset,
                    Vector2.Zero, 0, new Rectangle(0, 26, 26, 26), null, Color.White, 255, 0,
                    MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0, 6 - i * 0.25f, 1, 24, 8, true, i * 20);
                }
            }
        }
    }
}
