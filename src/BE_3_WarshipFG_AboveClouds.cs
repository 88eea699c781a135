/*
 * Animates a warship above the clouds, assembled each frame from sprite pieces of one texture
 * placed around a moving centre. Update advances a five-frame thruster cycle, eases two thruster
 * scales toward squash-and-stretch targets, drifts the offset toward random targets and rerolls
 * the shake. The position properties add fixed sprite-pixel offsets, multiplied by WarshipScale,
 * to drawCenter, which combines CenterFinal with drift and shake, so every piece moves together.
 * Draw tints all pieces with one grey derived from WarshipBrightness.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II {
    public class BE_3_WarshipFG_AboveClouds : BackgroundEntity {

        private float thrusterAnimTimer = 0;
        private int thrusterAnimFrameX = 0;

        private Vector2 offsetVector = Vector2.Zero;
        private Vector2 targetOffsetVector = Vector2.Zero;
        private Vector2 shakeVector = Vector2.Zero;

        private Vector2 thrusterScaleT = Vector2.One;
        private Vector2 thrusterScaleB = Vector2.One;

        public BE_3_WarshipFG_AboveClouds() : base("Sprites/Levels/3_airship_entities", new Vector2(-9999), 0.15f, 4, BGTileSettings.None, Vector2.Zero) { }
        public override void Update(float elapsedTimeMilliseconds) {
            base.Update(elapsedTimeMilliseconds);

            // Thruster frame advances every 15 ms and wraps from 4 back to 0.
            thrusterAnimTimer += elapsedTimeMilliseconds;
            if (thrusterAnimTimer >= 15f) {
                thrusterAnimTimer = 0;
                thrusterAnimFrameX++;
                if (thrusterAnimFrameX > 4) {
                    thrusterAnimFrameX = 0;
                }
            }

            // The bottom thruster reads three frames ahead, so the two pulse out of step: at frame
            // 3 the top aims at (1.2,0.8) and the bottom, at frame 6 wrapped to 1, aims at (1,1).
            // Each eases 25 percent of the gap per update, scaled by TimeSpeed.
            thrusterScaleT = Vector2.Lerp(thrusterScaleT, getDesiredThrusterScale(thrusterAnimFrameX), 0.25f * MIRIZOTimeEngine.TimeSpeed);
            thrusterScaleB = Vector2.Lerp(thrusterScaleB, getDesiredThrusterScale(thrusterAnimFrameX + 3), 0.25f * MIRIZOTimeEngine.TimeSpeed);

            // Same drift scheme as the ship below the clouds but larger and slower: targets are 32
            // to 96 times a random vector, negated while above rest, and eased 3 percent per
            // update.
            if ((offsetVector - targetOffsetVector).Length() < 8) {
                targetOffsetVector = MIRIZOUtility.GetRandomVector2() * (float)Game1.RandomNumber.Next(32, 96);
                if (offsetVector.Y < 0) {
                    targetOffsetVector *= -1f;
                }
            }
            offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.03f * MIRIZOTimeEngine.TimeSpeed);
            // Jitter centred on zero and scaled by 8.
            shakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            shakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            shakeVector *= 8f;
        }
        /// <summary>
        /// Maps a frame to a squash-and-stretch target; inputs above 4 are wrapped by subtracting
        /// 5, while negative ones match no case and return (1,1).
        /// </summary>
        private Vector2 getDesiredThrusterScale(int animFrameX) {
            while (animFrameX > 4) { animFrameX -= 5; }
            Vector2 desiredThrusterScale = Vector2.One;

            switch (animFrameX) {
                case 0:
                    desiredThrusterScale.X = 0.9f;
                    desiredThrusterScale.Y = 1.1f;
                    break;
                case 1:
                    desiredThrusterScale.X = 1f;
                    desiredThrusterScale.Y = 1f;
                    break;
                case 2:
                    desiredThrusterScale.X = 1.1f;
                    desiredThrusterScale.Y = 0.9f;
                    break;
                case 3:
                    desiredThrusterScale.X = 1.2f;
                    desiredThrusterScale.Y = 0.8f;
                    break;
                case 4:
                    desiredThrusterScale.X = 1.05f;
                    desiredThrusterScale.Y = 0.95f;
                    break;
            }
            return desiredThrusterScale;
        }

        /// <summary>
        /// Every piece position builds on this, so drift and shake apply to the whole ship at once.
        /// </summary>
        private Vector2 drawCenter { get { return CenterFinal + offsetVector + shakeVector; } }

        public float WarshipScale { get { return 4f; } }
        /// <summary>
        /// Offsets are in sprite pixels and scaled by 4, so (-1280,320) lands (-5120,1280) from
        /// drawCenter.
        /// </summary>
        public Vector2 ThrustersPosition { get { return drawCenter + new Vector2(-1280, 320) * WarshipScale; } }
        private Vector2 thrusterT_Position { get { return drawCenter + new Vector2(-1152, -161) * WarshipScale; } }
        private Vector2 thrusterB_Position { get { return drawCenter + new Vector2(-1152, 111) * WarshipScale; } }
        /// <summary>
        /// The four darkness anchors are 410 sprite pixels apart, 1640 screen units, which equals
        /// the width of each darkness quad drawn below, so they sit edge to edge.
        /// </summary>
        private Vector2 darknessL_Position { get { return drawCenter + new Vector2(-615, -127) * WarshipScale; } }
        private Vector2 darknessLM_Position { get { return drawCenter + new Vector2(-205, -127) * WarshipScale; } }
        private Vector2 darknessRM_Position { get { return drawCenter + new Vector2(205, -127) * WarshipScale; } }
        private Vector2 darknessR_Position { get { return drawCenter + new Vector2(615, -127) * WarshipScale; } }
        private Vector2 undersideL_Position { get { return drawCenter + new Vector2(-290, 0) * WarshipScale; } }
        private Vector2 undersideR_Position { get { return drawCenter + new Vector2(290, 0) * WarshipScale; } }
        private Vector2 rearL_Position { get { return drawCenter + new Vector2(-984, 7) * WarshipScale; } }
        private Vector2 rearR_Position { get { return drawCenter + new Vector2(-696, 112) * WarshipScale; } }
        private Vector2 middlePlateL_Position { get { return drawCenter + new Vector2(-70, -145) * WarshipScale; } }
        private Vector2 middlePlateR_Position { get { return drawCenter + new Vector2(230, -145) * WarshipScale; } }
        private Vector2 blackPodL_Position { get { return drawCenter + new Vector2(-352, 103) * WarshipScale; } }
        private Vector2 blackPodM_Position { get { return drawCenter + new Vector2(0, 103) * WarshipScale; } }
        private Vector2 blackPodR_Position { get { return drawCenter + new Vector2(352, 103) * WarshipScale; } }
        private Vector2 front_Position { get { return drawCenter + new Vector2(741, 95) * WarshipScale; } }

        public float WarshipBrightness { get { return 0.6f; } }
        public float WarshipAlpha { get { return 1f; } }
        /// <summary>
        /// Brightness 0.6 gives a channel value of 153, so pieces draw as (153,153,153,255),
        /// dimming the ship without making it transparent.
        /// </summary>
        private Color drawColour { get { return new Color((byte)(255 * WarshipBrightness), (byte)(255 * WarshipBrightness), (byte)(255 * WarshipBrightness), (byte)(255 * WarshipAlpha)); } }
        /// <summary>
        /// Pieces are issued in order at layer depth 0, thrusters and darkness first and the front
        /// last, so under a deferred batch later pieces cover earlier ones.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch) {
            //Thrusters.
            spriteBatch.Draw(BackgroundTexture, thrusterT_Position, new Rectangle(652, 242, 312,160), drawColour, 0, new Vector2(269, 80), thrusterScaleT * WarshipScale * 2, SpriteEffects.None, 0f);
            // Origin (269,80) sits near the right edge of the 312-pixel region, so most of the
            // flame lies left of the anchor and scale changes stretch it mostly leftward; the
            // extra factor 2 doubles it beyond the hull scale.
            spriteBatch.Draw(BackgroundTexture, thrusterB_Position, new Rectangle(652, 242, 312, 160), drawColour, 0, new Vector2(269, 80), thrusterScaleB * WarshipScale * 2, SpriteEffects.None, 0f);

            // A 2-by-2 texel patch stretched by (820,460) becomes a flat 1640 by 920 block.
            spriteBatch.Draw(BackgroundTexture, darknessL_Position, new Rectangle(993, 270, 2, 2), drawColour, 0, new Vector2(1, 1), new Vector2(205, 115) * WarshipScale, SpriteEffects.None, 0f);
            spriteBatch.Draw(BackgroundTexture, darknessLM_Position, new Rectangle(993, 270, 2, 2), drawColour, 0, new Vector2(1, 1), new Vector2(205, 115) * WarshipScale, SpriteEffects.None, 0f);
            spriteBatch.Draw(BackgroundTexture, darknessRM_Position, new Rectangle(993, 270, 2, 2), drawColour, 0, new Vector2(1, 1), new Vector2(205, 115) * WarshipScale, SpriteEffects.None, 0f);
            spriteBatch.Draw(BackgroundTexture, darknessR_Position, new Rectangle(993, 270, 2, 2), drawColour, 0, new Vector2(1, 1), new Vector2(205, 115) * WarshipScale, SpriteEffects.None, 0f);
            // The 60 by 160 region stretched 48 times wide and 4 times tall gives 2880 by 640, so
            // the two copies, 2320 units apart, overlap.
            spriteBatch.Draw(BackgroundTexture, undersideL_Position, new Rectangle(964, 242, 60, 160), drawColour, 0, new Vector2(30, 80), new Vector2(12, 1) * WarshipScale, SpriteEffects.None, 0f);
            spriteBatch.Draw(BackgroundTexture, undersideR_Position, new Rectangle(964, 242, 60, 160), drawColour, 0, new Vector2(30, 80), new Vector2(12, 1) * WarshipScale, SpriteEffects.None, 0f);
            spriteBatch.Draw(BackgroundTexture, rearL_Position, new Rectangle(0, 208, 342, 498), drawColour, 0, new Vector2(169, 249), WarshipScale, SpriteEffects.None, 0f);
            spriteBatch.Draw(BackgroundTexture, rearR_Position, new Rectangle(342, 402, 245, 288), drawColour, 0, new Vector2(124, 144), WarshipScale, SpriteEffects.None, 0f);
            spriteBatch.Draw(BackgroundTexture, middlePlateL_Position, new Rectangle(342, 208, 310, 194), drawColour, 0, new Vector2(155, 97), WarshipScale, SpriteEffects.None, 0f);
            // The right plate and the middle pod reuse the same source regions mirrored with
            // FlipHorizontally.
            spriteBatch.Draw(BackgroundTexture, middlePlateR_Position, new Rectangle(342, 208, 310, 194), drawColour, 0, new Vector2(155, 97), WarshipScale, SpriteEffects.FlipHorizontally, 0f);
            spriteBatch.Draw(BackgroundTexture, blackPodL_Position, new Rectangle(756, 0, 258, 242), drawColour, 0, new Vector2(129, 121), WarshipScale, SpriteEffects.None, 0f);
            spriteBatch.Draw(BackgroundTexture, blackPodM_Position, new Rectangle(756, 0, 258, 242), drawColour, 0, new Vector2(129, 121), WarshipScale, SpriteEffects.FlipHorizontally, 0f);
            spriteBatch.Draw(BackgroundTexture, blackPodR_Position, new Rectangle(756, 0, 258, 242), drawColour, 0, new Vector2(129, 121), WarshipScale, SpriteEffects.None, 0f);
            // The front sits 741 sprite pixels right of centre, 2964 screen units.
            spriteBatch.Draw(BackgroundTexture, front_Position, new Rectangle(587, 402, 436, 322), drawColour, 0, new Vector2(214, 161), WarshipScale, SpriteEffects.None, 0f);
        }

    }
}
