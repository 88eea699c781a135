/*
 * Models a background skywalk that is drawn as whole tiles until it is triggered, then as eight
 * loose pieces that fall, turn and darken until they rest at a fixed depth. The outer class owns
 * the pieces and forwards Reset, AssumeFinalPosition, Trigger and Update to each of them. All
 * pieces change their triggered state together, so the first piece's flag stands for the whole
 * skywalk. Draw uses that flag to choose between the intact middle span and the fallen pieces with
 * support struts. Trigger adds camera shake, a sound and dust particles, while AssumeFinalPosition
 * jumps straight to the resting state without them.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class BE_1_DestructibleSkywalk : BackgroundEntity
    {
        /// <summary>
        /// Filled once in the constructor with eight pieces, which every other method walks in the
        /// same order.
        /// </summary>
        private List<skywalkComponent> skywalkComponentList = new List<skywalkComponent>();

        public BE_1_DestructibleSkywalk(Vector2 center) :
            base("Sprites/Backgrounds/1_city/blastJumper/1_city_blastJumper_skywalk", center, 0, 4, BGTileSettings.None, Vector2.Zero)
        {
            skywalkComponentList.Clear();

            // Each offset is given in texture pixels and multiplied by 4, the drawing scale, so
            // (-131, -72) becomes (-524, -288) from CenterActual. The angle is where the piece
            // ends its fall, and the rectangle is its region of the background texture.
            skywalkComponentList.Add(new skywalkComponent(CenterActual + new Vector2(-131, -72) * 4, MathHelper.ToRadians(-40), new Rectangle(566, 0, 268, 146)));
            skywalkComponentList.Add(new skywalkComponent(CenterActual + new Vector2(129, -81) * 4, MathHelper.ToRadians(-20), new Rectangle(834, 0, 114, 130)));
            skywalkComponentList.Add(new skywalkComponent(CenterActual + new Vector2(-31, 76) * 4, MathHelper.ToRadians(30), new Rectangle(566, 146, 296, 138)));
            skywalkComponentList.Add(new skywalkComponent(CenterActual + new Vector2(-164, 57) * 4, MathHelper.ToRadians(30), new Rectangle(0, 290, 204, 176)));
            skywalkComponentList.Add(new skywalkComponent(CenterActual + new Vector2(22, -56) * 4, MathHelper.ToRadians(-20), new Rectangle(204, 290, 154, 178)));
            skywalkComponentList.Add(new skywalkComponent(CenterActual + new Vector2(91, 55) * 4, MathHelper.ToRadians(-30), new Rectangle(358, 290, 192, 180)));
            skywalkComponentList.Add(new skywalkComponent(CenterActual + new Vector2(201, -55) * 4, MathHelper.ToRadians(-40), new Rectangle(550, 290, 128, 180)));
            skywalkComponentList.Add(new skywalkComponent(CenterActual + new Vector2(195, 78) * 4, MathHelper.ToRadians(-30), new Rectangle(678, 284, 140, 134)));
        }

        public void Reset()
        {
            foreach (skywalkComponent component in skywalkComponentList)
            {
                component.Reset();
            }
        }
        /// <summary>
        /// Puts every piece straight into its resting state, with no shake, sound or particles.
        /// </summary>
        public void AssumeFinalPosition()
        {
            foreach (skywalkComponent component in skywalkComponentList)
            {
                component.AssumeFinalPosition();
            }
        }

        public void Trigger()
        {
            // Returns early once the first piece is triggered, so the shake, sound and particles
            // happen only once until Reset clears the flags.
            if (skywalkComponentList.Count > 0 && skywalkComponentList[0].Triggered)
            {
                return;
            }

            Game1.Camera.Shake(250, 0.9f);

            MIRIZOAudioEngine.PlaySound("Blast Jumper Crash Through Beginning STEREO");

            foreach (skywalkComponent component in skywalkComponentList)
            {
                component.Trigger();
            }
        }
        public bool IsTriggered
        {
            get
            {
                if (skywalkComponentList.Count > 0 && skywalkComponentList[0].Triggered)
                {
                    return true;
                }

                return false;
            }
        }
        public override void Update(float elapsedTimeMilliseconds)
        {
            foreach (skywalkComponent component in skywalkComponentList)
            {
                component.Update(elapsedTimeMilliseconds);
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// The four edge tiles are drawn in both states. Each 178-pixel source drawn at scale 4 is
        /// 712 wide, while the centres are 176*4 = 704 apart, so neighbouring tiles overlap by 8
        /// and leave no gap.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Left edge
            spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(-704, 0) * 4,
                new Rectangle(178, 0, 178, 290), Color.White, 0, new Vector2(178 / 2, 290 / 2), 4,
                SpriteEffects.None, 0);
            spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(-528, 0) * 4,
                new Rectangle(178, 0, 178, 290), Color.White, 0, new Vector2(178 / 2, 290 / 2), 4,
                SpriteEffects.None, 0);

            //Right edge
            spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(528, 0) * 4,
                new Rectangle(178, 0, 178, 290), Color.White, 0, new Vector2(178 / 2, 290 / 2), 4,
                SpriteEffects.None, 0);
            spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(704, 0) * 4,
                new Rectangle(178, 0, 178, 290), Color.White, 0, new Vector2(178 / 2, 290 / 2), 4,
                SpriteEffects.None, 0);

            // When triggered, the fallen pieces are drawn first and both struts go over them, the
            // right strut being the left one mirrored. Otherwise five middle tiles keep the 704
            // spacing: the outer two (-352, 352) use the edge source at x 178 and the inner three
            // use the source at x 0.
            if (skywalkComponentList.Count > 0 && skywalkComponentList[0].Triggered)
            {
                foreach (skywalkComponent component in skywalkComponentList)
                {
                    component.Draw(spriteBatch, BackgroundTexture);
                }

                //Draw the support struts
                spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(-336, 0) * 4,
                    new Rectangle(356, 0, 210, 290), Color.White, 0, new Vector2(210 / 2, 290 / 2), 4,
                    SpriteEffects.None, 0);
                spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(336, 0) * 4,
                    new Rectangle(356, 0, 210, 290), Color.White, 0, new Vector2(210 / 2, 290 / 2), 4,
                    SpriteEffects.FlipHorizontally, 0);
            }
            else
            {
                //Mid edge
                spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(-352, 0) * 4,
                    new Rectangle(178, 0, 178, 290), Color.White, 0, new Vector2(178 / 2, 290 / 2), 4,
                    SpriteEffects.None, 0);
                spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(-176, 0) * 4,
                    new Rectangle(0, 0, 178, 290), Color.White, 0, new Vector2(178 / 2, 290 / 2), 4,
                    SpriteEffects.None, 0);

                spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(0, 0) * 4,
                    new Rectangle(0, 0, 178, 290), Color.White, 0, new Vector2(178 / 2, 290 / 2), 4,
                    SpriteEffects.None, 0);

                spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(176, 0) * 4,
                    new Rectangle(0, 0, 178, 290), Color.White, 0, new Vector2(178 / 2, 290 / 2), 4,
                    SpriteEffects.None, 0);
                spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(352, 0) * 4,
                    new Rectangle(178, 0, 178, 290), Color.White, 0, new Vector2(178 / 2, 290 / 2), 4,
                    SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// One falling piece keeps its start position and resting angle. Between Trigger and
        /// landing it moves under gravity scaled by WEIGHT, while its angle and brightness ease
        /// toward their resting values.
        /// </summary>
        private class skywalkComponent
        {
            private Vector2 center = Vector2.Zero;
            private float rotationRad;
            private float finalRotationRad;

            private Vector2 initialCenter = Vector2.Zero;
            private Vector2 velocity = Vector2.Zero;

            private Rectangle textureSource = new Rectangle(4, 4, 4, 4);

            /// <summary>
            /// Grey level used for all three colour channels. It stays between 128 and 255, so the
            /// byte cast in drawColour never wraps.
            /// </summary>
            private float brightness = 255;
            private bool triggered;

            public skywalkComponent(Vector2 center, float finalRotationRad, Rectangle textureSource)
            {
                initialCenter = center;
                this.textureSource = textureSource;
                this.finalRotationRad = finalRotationRad;

                // Must run after initialCenter is stored, because Reset copies that value into
                // center.
                Reset();
            }

            private static int MAX_Y_POSITION { get { return 60 * Game1.TileSize; } }

            private float WEIGHT
            {
                get
                {
                    // The math is integer, so area / 40000 truncates before the multiply and the
                    // result is 0 or a multiple of 8, which the clamp turns into only 6 or 8. The
                    // 296x138 piece gives 40848 / 40000 = 1, then 1 * 8 = 8. Every other piece has
                    // an area under 40000, giving 0 and so 6.
                    return MathHelper.Clamp(textureSource.Width * textureSource.Height / 40000 * 8, 6, 8);
                }
            }
            public bool Triggered
            {
                get { return triggered; }
            }

            public void Trigger()
            {
                triggered = true;

                // Next excludes its upper bound, so the kick is -40 to -21 on Y, against the
                // direction of the fall, before gravity takes over.
                velocity = new Vector2(0, Game1.RandomNumber.Next(-40, -20));

                // Two passes spawn four dust particles, half offset by a random vector scaled by
                // 320 and half by one scaled by 160.
                for (int i = 0; i < 2; i++)
                {
                    MIRIZOParticleEngine.GetInstance().MakeParticle(center + MIRIZOUtility.GetRandomVector2() * 320, MIRIZOUtility.GetRandomVector2(-45, 45) * 8,
                        -1, new Rectangle(544, 261, 26, 26), null, Color.White, 255, 0, 0, 0, 4, 1, 16, 5, true, Game1.RandomNumber.Next(0, 250), -1, false, false);
                    MIRIZOParticleEngine.GetInstance().MakeParticle(center + MIRIZOUtility.GetRandomVector2() * 160, MIRIZOUtility.GetRandomVector2(-45, 45) * 8,
                        -1, new Rectangle(544, 261, 26, 26), null, Color.White, 255, 0, 0, 0, 4, 1, 16, 5, true, Game1.RandomNumber.Next(0, 250), -1, false, false);
                }
            }
            public void AssumeFinalPosition()
            {
                // Sets the same end values Update reaches. X and velocity are left unchanged, but
                // because center.Y equals the limit, the next Update takes the resting branch and
                // zeroes velocity.
                triggered = true;

                center.Y = MAX_Y_POSITION;
                rotationRad = finalRotationRad;
                brightness = 128;
            }

            public void Reset()
            {
                center = initialCenter;
                velocity = Vector2.Zero;
                brightness = 255;
                rotationRad = 0;
                triggered = false;
            }

            public void Update(float elapsedTimeMilliseconds)
            {
                //Still the same on the x and y axis
                if (!triggered)
                {
                    return;
                }

                // Falls only while above the limit. Both the velocity gain and the step scale by
                // TimeSpeed, so a slowed time speed slows the fall.
                if ((center.Y < MAX_Y_POSITION))
                {
                    velocity += GameState_Playing.Gravity * WEIGHT * MIRIZOTimeEngine.TimeSpeed;
                    center += velocity * MIRIZOTimeEngine.TimeSpeed;

                    // Fires only on the update where the piece crosses the limit. 10 * WEIGHT
                    // gives a shake of 60 for most pieces and 80 for the heaviest.
                    if (center.Y >= MAX_Y_POSITION)
                    {
                        Game1.Camera.Shake(10 * WEIGHT, 0.975f);
                    }

                    // Each update closes 2.5% of the remaining gap at time speed 1; brightness
                    // goes 255 to 251.825 on the first step. The end values may not be reached
                    // before landing, so the resting branch snaps them.
                    rotationRad = MathHelper.Lerp(rotationRad, finalRotationRad, .025f * MIRIZOTimeEngine.TimeSpeed);
                    brightness = MathHelper.Lerp(brightness, 128, .025f * MIRIZOTimeEngine.TimeSpeed);
                }
                else
                {
                    // Runs on the update after the crossing and pulls a piece that overshot back
                    // to exactly the limit.
                    center.Y = MAX_Y_POSITION;
                    velocity = Vector2.Zero;
                    rotationRad = finalRotationRad;
                    brightness = 128;
                }

                brightness = MathHelper.Clamp(brightness, 128, 255);
            }

            Color drawColour
            {
                get { return new Color((int)((byte)brightness), (int)((byte)brightness), (int)((byte)brightness)); }
            }
            public void Draw(SpriteBatch spriteBatch, Texture2D texture)
            {
                // The origin is the texture centre, so rotation turns the piece in place. center
                // is absolute, built from CenterActual at construction, and does not follow
                // CenterFinal.
                spriteBatch.Draw(texture, center, textureSource, drawColour, rotationRad, new Vector2((float)textureSource.Width / 2, (float)textureSource.Height / 2), 4, SpriteEffects.None, 0);
            }
        }
    }
}
