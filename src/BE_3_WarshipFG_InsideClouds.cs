/*
 * Draws a large warship in the foreground, built from sub-rectangles of one shared texture. Update
 * runs a five-frame thruster flicker. It also eases a drift offset toward randomly chosen targets
 * and rerolls a small jitter on every call. Draw places every part relative to one anchor, which
 * is the inherited CenterFinal plus the drift and the jitter. Part positions and sizes scale with
 * WarshipScale, and the tint is derived from where that scale sits between its limits of 2 and 3.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Steamworks;

namespace Bleed_II
{
    public class BE_3_WarshipFG_InsideClouds : BackgroundEntity
    {
        /// <summary>
        /// Drift currently applied to the anchor; each update eases it toward targetOffsetVector.
        /// </summary>
        Vector2 offsetVector = Vector2.Zero;
        /// <summary>
        /// Drift goal; a new one is rolled once offsetVector comes within 8 units of it.
        /// </summary>
        Vector2 targetOffsetVector = Vector2.Zero;
        /// <summary>
        /// Random jitter rerolled every update and added on top of the drift.
        /// </summary>
        Vector2 shakeVector = Vector2.Zero;

        /// <summary>
        /// Milliseconds accumulated toward the next thruster frame.
        /// </summary>
        float thrusterAnimTimer;
        /// <summary>
        /// Current thruster frame, cycling 0 through 4.
        /// </summary>
        int thrusterAnimFrameX;

        float warshipBrightness = 1;
        float warshipAlpha = 1;
        float warshipScale = 4;

        /// <summary>
        /// Limits for WarshipScale; scalePercentage maps this range onto 0..1 to pick the tint.
        /// </summary>
        private const float MIN_SCALE = 2;
        private const float MAX_SCALE = 3;

        public BE_3_WarshipFG_InsideClouds() :
            base("Sprites/Levels/3_airship_entities", new Vector2(-9999), 0.3f, 4, BGTileSettings.None, Vector2.Zero)
        {
           
        }

        /// <summary>
        /// Resets the ship to the smallest scale with full brightness and alpha; the values go
        /// through the clamping setters.
        /// </summary>
        public void Initialize()
        {
            WarshipScale = 2;
            WarshipBrightness = 1;
            WarshipAlpha = 1;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);

            //Thruster Animation
            thrusterAnimTimer += elapsedTimeMilliseconds;
            // The flicker steps every 15 ms. The timer is zeroed rather than reduced, so time past
            // 15 ms is dropped and a long update still advances only one frame.
            if (thrusterAnimTimer >= 15)
            {
                thrusterAnimTimer = 0;

                thrusterAnimFrameX++;
                if (thrusterAnimFrameX > 4)
                    thrusterAnimFrameX = 0;
            }

            //Find Target position and update offset
            if ((offsetVector - targetOffsetVector).Length() < 8)
            {
                // Rolls a new goal: the vector from MIRIZOUtility.GetRandomVector2 times a whole
                // number from 32 to 79, since Next excludes its upper bound.
                targetOffsetVector = MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(32, 80);
                // When the current drift has a negative Y, the whole new goal is negated, which
                // flips it on both axes.
                if (offsetVector.Y < 0)
                    targetOffsetVector *= -1;
            }
            // Each update moves 5% of the remaining distance, scaled by the global time speed, so
            // the drift slows as it nears the goal. For example, 40 units away at time speed 1 it
            // moves 2 units.
            offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.05f * MIRIZOTimeEngine.TimeSpeed);

            //Update shake vector
            shakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            shakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;

            // Subtracting 0.5 centres each component on zero before the multiply by 8 sets the
            // jitter size.
            shakeVector *= 8;
        }

        /// <summary>
        /// Maps a flicker frame to a squash-and-stretch scale. Values above 4 wrap by fives, so
        /// callers can pass shifted frames: frame 3 + 3 is 6, which wraps to 1 and gives (1, 1). A
        /// negative input matches no case and returns Vector2.One.
        /// </summary>
        private Vector2 getThrusterScale(int animFrameX)
        {
            while(animFrameX > 4)
                animFrameX -= 5;

            Vector2 desiredScale = Vector2.One;

            switch (animFrameX)
            {
                case 0: desiredScale.X = 0.9f; desiredScale.Y = 1.1f; break;
                case 1: desiredScale.X = 1; desiredScale.Y = 1; break;
                case 2: desiredScale.X = 1.1f; desiredScale.Y = 0.9f; break;
                case 3: desiredScale.X = 1.2f; desiredScale.Y = 0.8f; break;
                case 4: desiredScale.X = 1.05f; desiredScale.Y = 0.95f; break;
            }

            return desiredScale;
        }

        public float WarshipBrightness
        {
            get { return warshipBrightness; }
            set
            {
                warshipBrightness = (int)MathHelper.Clamp(value, 0, 1);
            }
        }

        public float WarshipAlpha
        {
            get { return warshipAlpha; }
            set
            {
                // Kept within 0..1 and turned into the tint's alpha byte in drawColour.
                warshipAlpha = MathHelper.Clamp(value, 0, 1);
            }
        }

        public float WarshipScale
        {
            get { return warshipScale; }
            set
            {
                // Any value is clamped into 2..3, so setting 4 stores 3.
                warshipScale = MathHelper.Clamp(value, MIN_SCALE, MAX_SCALE);
            }
        }

        private float scalePercentage
        {
            get
            {
                // Gives the scale's place within its range: 2 gives 0, 2.5 gives 0.5 and 3 gives
                // 1.
                return (WarshipScale - MIN_SCALE) / (MAX_SCALE - MIN_SCALE);
            }
        }

        /// <summary>
        /// The three channels blend from (32, 40, 64) at the smallest scale to (96, 108, 144) at
        /// the largest. At scale 2.5 the colour is (64, 74, 104).
        /// </summary>
        private byte drawR
        {
            get
            {
                return (byte)MathHelper.Lerp(32, 96, scalePercentage);
            }
        }

        private byte drawG
        {
            get
            {
                return (byte)MathHelper.Lerp(40, 108, scalePercentage);
            }
        }

        private byte drawB
        {
            get
            {
                return (byte)MathHelper.Lerp(64, 144, scalePercentage);
            }
        }

        private Color drawColour
        {
            get
            {
                // The alpha byte is truncated, so alpha 0.5 gives 127.
                return new Color(drawR, drawG, drawB, ((byte)(255f * WarshipAlpha)));
            }
        }

        private Vector2 drawCenter
        {
            get
            {
                // Shared anchor for every part, so the whole ship drifts and shakes as one piece.
                return CenterFinal + offsetVector + shakeVector;
            }
        }

        public Vector2 ThrustersPosition
        {
            get
            {
                // Each position is an unscaled sprite offset multiplied by WarshipScale. At scale
                // 2 this one lies at (-2560, 640) from the anchor.
                return drawCenter + new Vector2(-1280, 320) * WarshipScale;
            }
        }

        private Vector2 thrusterT_Position
        {
            get
            {
                return drawCenter + new Vector2(-1152, -161) * WarshipScale;
            }
        }

        private Vector2 thrusterB_Position
        {
            get
            {
                return drawCenter + new Vector2(-1152, 111) * WarshipScale;
            }
        }

        /// <summary>
        /// The four darkness blocks sit 410 units apart, which matches the 410-unit width each
        /// block is stretched to in Draw, so together they form one unbroken strip.
        /// </summary>
        private Vector2 darknessL_Position
        {
            get
            {
                return drawCenter + new Vector2(-615, -127) * WarshipScale;
            }
        }

        private Vector2 darknessLM_Position
        {
            get
            {
                return drawCenter + new Vector2(-205, -127) * WarshipScale;
            }
        }

        private Vector2 darknessRM_Position
        {
            get
            {
                return drawCenter + new Vector2(205, -127) * WarshipScale;
            }
        }

        private Vector2 darknessR_Position
        {
            get
            {
                return drawCenter + new Vector2(615, -127) * WarshipScale;
            }
        }

        private Vector2 undersideL_Position
        {
            get
            {
                return drawCenter + new Vector2(-290, 0) * WarshipScale;
            }
        }

        private Vector2 undersideR_Position
        {
            get
            {
                return drawCenter + new Vector2(290, 0) * WarshipScale;
            }
        }

        private Vector2 rearL_Position
        {
            get
            {
                return drawCenter + new Vector2(-984, 7) * WarshipScale;
            }
        }

        private Vector2 rearR_Position
        {
            get
            {
                return drawCenter + new Vector2(-696, 112) * WarshipScale;
            }
        }

        private Vector2 middlePlateL_Position
        {
            get
            {
                return drawCenter + new Vector2(-70, -145) * WarshipScale;
            }
        }

        private Vector2 middlePlateR_Position
        {
            get
            {
                return drawCenter + new Vector2(230, -145) * WarshipScale;
            }
        }

        private Vector2 blackPodL_Position
        {
            get
            {
                return drawCenter + new Vector2(-352, 103) * WarshipScale;
            }
        }

        private Vector2 blackPodM_Position
        {
            get
            {
                return drawCenter + new Vector2(0, 103) * WarshipScale;
            }
        }

        private Vector2 blackPodR_Position
        {
            get
            {
                return drawCenter + new Vector2(352, 103) * WarshipScale;
            }
        }

        private Vector2 front_Position
        {
            get
            {
                return drawCenter + new Vector2(741, 95) * WarshipScale;
            }
        }

        /// <summary>
        /// Parts are submitted back to front: thrusters, dark backing, undersides, rear, middle
        /// plates, pods and then the front. Every call uses layer depth 0, so later parts cover
        /// earlier ones when the batch keeps submission order. Every part shares drawColour.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Thrusters
            spriteBatch.Draw(BackgroundTexture, thrusterT_Position, new Rectangle(652, 242, 312, 160), drawColour, 0, new Vector2(269, 80), getThrusterScale(thrusterAnimFrameX) * WarshipScale * 2, SpriteEffects.None, 0);
            // The bottom thruster reads frame + 3 so the two flames pulse out of step. At frame 0
            // the top thruster is 0.9 by 1.1 and the bottom one 1.2 by 0.8. Both thrusters are
            // doubled beyond WarshipScale.
            spriteBatch.Draw(BackgroundTexture, thrusterB_Position, new Rectangle(652, 242, 312, 160), drawColour, 0, new Vector2(269, 80), getThrusterScale(thrusterAnimFrameX + 3) * WarshipScale * 2, SpriteEffects.None, 0);

            //Black stuff behind thrusters
            spriteBatch.Draw(BackgroundTexture, darknessL_Position, new Rectangle(993, 270, 2, 2), drawColour, 0, new Vector2(1), new Vector2(205, 115) * WarshipScale, SpriteEffects.None, 0f);
            // Each block stretches a 2 by 2 texel patch by (205, 115) times the scale, which is
            // 410 by 230 units per unit of scale. The origin of 1 centres the patch on its
            // position.
            spriteBatch.Draw(BackgroundTexture, darknessLM_Position, new Rectangle(993, 270, 2, 2), drawColour, 0, new Vector2(1), new Vector2(205, 115) * WarshipScale, SpriteEffects.None, 0f);
            spriteBatch.Draw(BackgroundTexture, darknessRM_Position, new Rectangle(993, 270, 2, 2), drawColour, 0, new Vector2(1), new Vector2(205, 115) * WarshipScale, SpriteEffects.None, 0f);
            spriteBatch.Draw(BackgroundTexture, darknessR_Position, new Rectangle(993, 270, 2, 2), drawColour, 0, new Vector2(1), new Vector2(205, 115) * WarshipScale, SpriteEffects.None, 0f);

            //Undersides
            spriteBatch.Draw(BackgroundTexture, undersideL_Position, new Rectangle(964, 242, 60, 160), drawColour, 0, new Vector2(30, 80), new Vector2(12, 1) * WarshipScale, SpriteEffects.None, 0f);
            // Each underside stretches a 60-pixel-wide strip twelve times across, giving 720 units
            // per unit of scale, around its centre.
            spriteBatch.Draw(BackgroundTexture, undersideR_Position, new Rectangle(964, 242, 60, 160), drawColour, 0, new Vector2(30, 80), new Vector2(12, 1) * WarshipScale, SpriteEffects.None, 0f);

            //rear
            spriteBatch.Draw(BackgroundTexture, rearL_Position, new Rectangle(0, 208, 342, 498), drawColour, 0, new Vector2(169, 249), WarshipScale, SpriteEffects.None, 0f);
            spriteBatch.Draw(BackgroundTexture, rearR_Position, new Rectangle(342, 402, 245, 288), drawColour, 0, new Vector2(124, 144), WarshipScale, SpriteEffects.None, 0f);

            //Middle Plate
            spriteBatch.Draw(BackgroundTexture, middlePlateL_Position, new Rectangle(342, 208, 310, 194), drawColour, 0, new Vector2(155, 97), WarshipScale, SpriteEffects.None, 0f);
            // The right plate reuses the left plate's rectangle, mirrored horizontally.
            spriteBatch.Draw(BackgroundTexture, middlePlateR_Position, new Rectangle(342, 208, 310, 194), drawColour, 0, new Vector2(155, 97), WarshipScale, SpriteEffects.FlipHorizontally, 0f);

            //BlackPods
            spriteBatch.Draw(BackgroundTexture, blackPodL_Position, new Rectangle(756, 0, 258, 242), drawColour, 0, new Vector2(129, 121), WarshipScale, SpriteEffects.None, 0f);
            // The middle pod uses the same rectangle as the outer two, mirrored.
            spriteBatch.Draw(BackgroundTexture, blackPodM_Position, new Rectangle(756, 0, 258, 242), drawColour, 0, new Vector2(129, 121), WarshipScale, SpriteEffects.FlipHorizontally, 0f);
            spriteBatch.Draw(BackgroundTexture, blackPodR_Position, new Rectangle(756, 0, 258, 242), drawColour, 0, new Vector2(129, 121), WarshipScale, SpriteEffects.None, 0f);

            //front
            spriteBatch.Draw(BackgroundTexture, front_Position, new Rectangle(587, 402, 436, 322), drawColour, 0, new Vector2(214, 161), WarshipScale, SpriteEffects.None, 0f);
        }
    }
}
