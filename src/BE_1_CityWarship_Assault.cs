/*
 * Draws a large background warship that drifts slowly around its position and keeps launching
 * small pods upward from below its hull. Eight pods are created at construction with staggered
 * heights and no launch puff. Each pod rises, curves left or right once it is high enough, and is
 * relaunched when it is far enough up. A relaunch may play a sound and always gives the hull a
 * short shake. Setting DrawPods to false stops both pod updates and pod drawing. The hull drift,
 * shake and thruster frame counter update every frame regardless.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class BE_1_CityWarship_Assault : BackgroundEntity
    {
        /// <summary>
        /// One pod, stored as an offset from the warship's center; the warship reuses each instance
        /// by calling Initialize again.
        /// </summary>
        class warshipPod
        {
            /// <summary>
            /// Launch x range relative to the warship center; its midpoint, -128, decides which way
            /// a pod veers.
            /// </summary>
            private const int MIN_X_OFFSET = -192, MAX_X_OFFSET = -64;

            public Vector2 Offset = Vector2.Zero, Velocity = Vector2.Zero;
            public float ParticleScale;

            private Vector2 particleOffset = Vector2.Zero;
            /// <summary>
            /// Pods launched left of x = -128 veer up-left and the others up-right. The heading is
            /// normalized, so Update changes only a pod's direction and keeps its speed.
            /// </summary>
            private Vector2 turnedVelocity
            {
                get
                {
                    if (Offset.X < MathHelper.Lerp(MIN_X_OFFSET, MAX_X_OFFSET, 0.5f))
                        return MIRIZOUtility.SafeNormalize(new Vector2(-0.85f, -1));
                    return MIRIZOUtility.SafeNormalize(new Vector2(0.85f, -1));
                }
            }
            public warshipPod()
            {
            }
            public void Initialize()
            {
                // Relaunches below the hull with x from -192 to -65 and y = 32, moving straight up
                // at 6 to 11 units per frame.
                Offset = new Vector2(Game1.RandomNumber.Next(MIN_X_OFFSET, MAX_X_OFFSET), 32);
                Velocity = new Vector2(0, -Game1.RandomNumber.Next(6, 12));

                // The launch puff stays where the pod started, jittered by a random vector times
                // 20, and starts at scale 4.
                particleOffset = Offset + MIRIZOUtility.GetRandomVector2() * 20;
                ParticleScale = 4;
            }
            public void Update()
            {
                Offset += Velocity * MIRIZOTimeEngine.TimeSpeed;


                // Above y = -240 the velocity turns 5% per frame toward the sideways heading at
                // the same speed, which bends the straight climb into a curve.
                if (Offset.Y < -240)
                {
                    Velocity = Vector2.Lerp(Velocity, Velocity.Length() * turnedVelocity, 0.05f * MIRIZOTimeEngine.TimeSpeed);

                }

                // The puff shrinks by 0.25 per frame at normal speed, so it vanishes after about
                // 16 frames; tiny values snap to zero.
                ParticleScale -= 0.25f * MIRIZOTimeEngine.TimeSpeed;
                if (ParticleScale < 0.025f)
                    ParticleScale = 0;
            }
            public void Draw(SpriteBatch spriteBatch, Texture2D texture, Vector2 warshipCenter)
            {
                if (ParticleScale > 0.025f)
                    spriteBatch.Draw(texture, warshipCenter + particleOffset,
                        new Rectangle(244, 94, 18, 18), Color.White,
                        0, new Vector2(9, 9), ParticleScale, SpriteEffects.None, 0);

                // Each pod is rotated to face along its velocity, so it turns as its path curves.
                spriteBatch.Draw(texture, warshipCenter + Offset,
                    new Rectangle(226, 94, 18, 18), Color.White,
                    MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(9, 9), 4, SpriteEffects.None, 0);
            }
        }


        private float shakeIntensity;
        Vector2 offsetVector = Vector2.Zero, targetOffsetVector = Vector2.Zero;
        Vector2 shakeVector = Vector2.Zero;
        private List<warshipPod> podList = new List<warshipPod>();


        private float thrustersAnimTimer;
        private int thrustersAnimFrameX;

        private bool drawPods = true;//used when the warship is being taken down, hides this effect

        public BE_1_CityWarship_Assault()
            : base("Sprites/Levels/1_city_entities", new Vector2(-9999), 0.95f, 4, BGTileSettings.None, Vector2.Zero)
        {
            // Starting heights from -640 to -1 with no puff stagger the pods, so they reach the
            // recycle height at different times rather than all relaunching together.
            for (int x = 0; x < 8; x++)
            {
                warshipPod tempPod = new warshipPod();
                tempPod.Initialize();
                tempPod.Offset.Y = Game1.RandomNumber.Next(-640, 0);
                tempPod.ParticleScale = 0;
                podList.Add(tempPod);
            }
        }


        public override void Update(float elapsedTimeMilliseconds)
        {
            //update the pods around the warship
            if (DrawPods)
            {
                foreach (warshipPod pod in podList)
                {
                    pod.Update();

                    // A pod above y = -640 is recycled; a random coin flip decides whether the
                    // launch sound plays, and the hull shake is set to 4.
                    if (pod.Offset.Y < -640)
                    {
                        pod.Initialize();

                        if (MIRIZOUtility.GetRandomBool())
                            MIRIZOAudioEngine.PlaySound("Warship Launch Pod", CenterFinal, 0.8f);

                        shakeIntensity = 4;
                    }
                }
            }

            #region Update Shake Effect
            shakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            shakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            shakeVector *= shakeIntensity;
            shakeIntensity = MathHelper.Lerp(shakeIntensity, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);
            #endregion

            #region Gently Offset the main body so it doesnt seem too static
            // When the hull is within 1 unit of its drift target, a new random target scaled by 4
            // is chosen; easing 5% per frame toward it keeps the motion smooth.
            if ((offsetVector - targetOffsetVector).Length() < 1.0f)
                targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 4;
            offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.05f * MIRIZOTimeEngine.TimeSpeed);
            #endregion

            #region Animate Thrusters
            thrustersAnimTimer += elapsedTimeMilliseconds;
            // Advances the thruster frame after 41 ms or more, cycling 0, 1, 2.
            if (thrustersAnimTimer >= 41)
            {
                thrustersAnimFrameX++;
                if (thrustersAnimFrameX > 2)
                    thrustersAnimFrameX = 0;

                thrustersAnimTimer = 0;
            }
            #endregion
        }

        public bool DrawPods
        {
            get { return drawPods; }
            set { drawPods = value; }
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The hull is drawn first and includes drift and shake. The pods are placed from the
            // plain center, so they appear on top and do not jitter with it.
            spriteBatch.Draw(BackgroundTexture, CenterFinal + offsetVector + shakeVector,
                new Rectangle(130, 120, 224, 134), Color.White,
                0, new Vector2(112, 67), 4, SpriteEffects.None, 0);



            //start drawing the pods around the warship
            if (DrawPods)
            {
                foreach (warshipPod pod in podList)
                {
                    pod.Draw(spriteBatch, BackgroundTexture, CenterFinal);
                }
            }
        }
    }
}
