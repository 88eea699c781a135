/*
 * Poses and draws a jointed spider core from one sprite sheet. Each Update advances a phase angle
 * and turns its sine into a blend factor that poses both two-segment legs. It then picks a new
 * random jitter for the whole figure. The position and rotation helpers form a forward-kinematic
 * chain (centre plus shake, then hip, knee and foot), and each link rotates a fixed length by the
 * sum of the angles above it. Draw reads that chain and layers every piece at a fixed 4x scale, so
 * the pose and shake it shows are the ones set by the last Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class BE_7_FallingSpiderCore : BackgroundEntity
    {
        /// <summary>
        /// Phase in degrees for the idle sway; it is written through YOffsetAngleDeg so it stays
        /// wrapped.
        /// </summary>
        private float yOffsetAngleDeg;

        /// <summary>
        /// Current jitter offset added to every part position; it eases toward desiredShakeVector
        /// instead of jumping, which smooths the shake.
        /// </summary>
        private Vector2 shakeVector = Vector2.Zero;
        /// <summary>
        /// Fresh random target, rebuilt on every Update.
        /// </summary>
        private Vector2 desiredShakeVector = Vector2.Zero;

        //Rotations
        private float rootRotationRad = MathHelper.ToRadians(0);
        /// <summary>
        /// Thigh and leg angles are relative: the thigh adds to the root angle plus or minus 90
        /// degrees, and the leg adds to the final thigh angle (see the *_FINAL properties).
        /// </summary>
        private float thighRotationRadL = MathHelper.ToRadians(0);
        private float thighRotationRadR = MathHelper.ToRadians(0);
        private float legRotationRadL = MathHelper.ToRadians(0);
        private float legRotationRadR = MathHelper.ToRadians(0);
        private float bodyRotationRad = MathHelper.ToRadians(0);

        /// <summary>
        /// The 4 passed to the base sits in the slot BE_7_SearchLight fills with its scale, and it
        /// matches the 4f used in every sprite draw below.
        /// </summary>
        public BE_7_FallingSpiderCore(Vector2 center) :
            base("Sprites/Bosses/7_spiderCore", center, 0, 4, BGTileSettings.None, Vector2.Zero) { }
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Root and body angles are zeroed every frame, so the transforms built from them turn
            // by nothing and only the leg angles vary.
            rootRotationRad = 0f;
            bodyRotationRad = 0f;

            // At TimeSpeed 1 this adds 32 degrees per step, so one full sway takes about 11
            // updates (360 / 32 = 11.25).
            YOffsetAngleDeg += 32f * MIRIZOTimeEngine.TimeSpeed;

            #region Idle
            // yOffset is a sine in [-1, 1] used as the Lerp amount; values below 0 extrapolate
            // past the first endpoint, as traced in all_snapPosition_idle.
            all_snapPosition_idle(yOffset);
            #endregion

            // Runs after the pose so the new jitter is ready for this frame's Draw.
            updateShake();
        }
        public float YOffsetAngleDeg
        {
            get { return yOffsetAngleDeg; }
            // Adds or subtracts a single 360, which keeps the angle within [0, 360] as long as
            // each change is less than a full turn; exactly 0 and 360 are left unchanged.
            set
            {
                yOffsetAngleDeg = value;
                if (yOffsetAngleDeg < 0) { yOffsetAngleDeg += 360; }
                if (yOffsetAngleDeg > 360) { yOffsetAngleDeg -= 360; }
            }
        }
        private float yOffset
        {
            get
            {
                // Sine of the phase: 1 at 90 degrees, 0 at 180 and -1 at 270.
                return (float)Math.Sin(MathHelper.ToRadians(this.YOffsetAngleDeg));
            }
        }

        /// <summary>
        /// Lerp does not clamp, so as lerpStanceB runs from -1 to 1 the left thigh swings from 84
        /// to 92 degrees and the left leg from 24 to -8. The right side mirrors this: thigh from
        /// -84 to -92 and leg from -18 to 6.
        /// </summary>
        void all_snapPosition_idle(float lerpStanceB)
        {
            thighRotationRadL = MathHelper.ToRadians(MathHelper.Lerp(88, 92, lerpStanceB));
            legRotationRadL = MathHelper.ToRadians(MathHelper.Lerp(8, -8, lerpStanceB));

            thighRotationRadR = MathHelper.ToRadians(MathHelper.Lerp(-88, -92, lerpStanceB));
            legRotationRadR = MathHelper.ToRadians(MathHelper.Lerp(-6, 6, lerpStanceB));
        }

        #region Miscellaneous
        /// <summary>
        /// Exposed to subclasses; the same offset reaches every part through bodyPosition and the
        /// two hip positions.
        /// </summary>
        protected Vector2 ShakeVector { get { return shakeVector; } }
        private void updateShake()
        {
            // Subtracting 0.5 centres each axis on zero before the scale by 24; for NextFloat in
            // [0, 1) the target lies in [-12, 12) pixels.
            desiredShakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            desiredShakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            desiredShakeVector *= 24;
            // Moves 80 percent of the way toward the target per step at TimeSpeed 1; at a
            // TimeSpeed of 1.25 or more the amount reaches 1 or above and lands on or overshoots
            // the target.
            shakeVector = Vector2.Lerp(shakeVector, desiredShakeVector, 0.8f * MIRIZOTimeEngine.TimeSpeed);
        }
        /// <summary>
        /// Hips sit 75 sprite pixels (300 on screen at scale 4) left and right of the centre and
        /// turn with the root angle.
        /// </summary>
        private Vector2 thighPositionL { get { return this.CenterFinal + this.ShakeVector + Vector2.Transform(new Vector2(-75, 0) * 4, Matrix.CreateRotationZ(rootRotationRad)); } }
        private Vector2 thighPositionR { get { return this.CenterFinal + this.ShakeVector + Vector2.Transform(new Vector2(75, 0) * 4, Matrix.CreateRotationZ(rootRotationRad)); } }
        /// <summary>
        /// Knee = hip plus THIGH_LENGTH along the thigh's final angle; the angle expression repeats
        /// THIGH_L_ROT_RAD_FINAL. At angle 0 the vector (0, -length) points up the screen, which
        /// matches the thigh and leg origins near the bottom of their frames.
        /// </summary>
        private Vector2 legPositionL { get { return thighPositionL + Vector2.Transform(new Vector2(0, -THIGH_LENGTH), Matrix.CreateRotationZ(this.rootRotationRad - MathHelper.ToRadians(90) + this.thighRotationRadL)); } }
        private Vector2 legPositionR { get { return thighPositionR + Vector2.Transform(new Vector2(0, -THIGH_LENGTH), Matrix.CreateRotationZ(this.rootRotationRad + MathHelper.ToRadians(90) + this.thighRotationRadR)); } }
        /// <summary>
        /// Foot tips, public for other code to read; each adds LEG_LENGTH along the leg's final
        /// angle, closing the chain hip, knee, foot.
        /// </summary>
        public Vector2 LegEndPointL { get { return legPositionL + Vector2.Transform(new Vector2(0, -LEG_LENGTH), Matrix.CreateRotationZ(this.LEG_L_ROT_RAD_FINAL)); } }
        public Vector2 LegEndPointR { get { return legPositionR + Vector2.Transform(new Vector2(0, -LEG_LENGTH), Matrix.CreateRotationZ(this.LEG_R_ROT_RAD_FINAL)); } }


        /// <summary>
        /// Segment lengths in sprite pixels times the scale of 4: 536 and 580 screen pixels.
        /// </summary>
        private int THIGH_LENGTH { get { return 134 * 4; } }
        private int LEG_LENGTH{ get { return 145 * 4; } }

        /// <summary>
        /// The left side turns by -90 degrees and the right by +90 before adding the thigh angle.
        /// With the idle thighs near 88 and -88, both final angles stay near upright: -90 + 88 = -2
        /// and 90 - 88 = 2.
        /// </summary>
        private float THIGH_L_ROT_RAD_FINAL { get { return rootRotationRad - MathHelper.ToRadians(90) + thighRotationRadL; } }
        private float THIGH_R_ROT_RAD_FINAL { get { return rootRotationRad + MathHelper.ToRadians(90) + thighRotationRadR; } }
        /// <summary>
        /// Leg angles build on their thigh's final angle, so turning a thigh carries its leg with
        /// it.
        /// </summary>
        private float LEG_L_ROT_RAD_FINAL { get { return THIGH_L_ROT_RAD_FINAL + legRotationRadL; } }
        private float LEG_R_ROT_RAD_FINAL { get { return THIGH_R_ROT_RAD_FINAL + legRotationRadR; } }

        private Vector2 bodyPosition { get { return CenterFinal + ShakeVector; } }
        /// <summary>
        /// The body cover sits 64 screen pixels below the body centre and the nuke piece 168 above;
        /// both turn with the body angle.
        /// </summary>
        private Vector2 bodyCoverPosition { get { return bodyPosition + Vector2.Transform(new Vector2(0, 16) * 4, Matrix.CreateRotationZ(bodyRotationRad)); } }
        private Vector2 nukeCoverPosition { get { return bodyPosition + Vector2.Transform(new Vector2(0, -42) * 4, Matrix.CreateRotationZ(bodyRotationRad)); } }
        #endregion



        /// <summary>
        /// Parts are drawn back to front, all at layer depth 0: legs, thighs, body, nuke piece,
        /// horns, body cover, eye cover. Each later piece covers earlier ones when the batch keeps
        /// submission order.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Legs
            spriteBatch.Draw(
                BackgroundTexture,
                legPositionL,
                new Rectangle(286, 0, 50, 192),
                Color.White,
                LEG_L_ROT_RAD_FINAL,
                new Vector2(25, 166),
                4f,
                SpriteEffects.None, 0f);
            // The right leg reuses the left frame and origin, flipped horizontally and drawn from
            // the right knee; the thighs below pair up the same way.
            spriteBatch.Draw(
                BackgroundTexture,
                legPositionR,
                new Rectangle(286, 0, 50, 192),
                Color.White,
                LEG_R_ROT_RAD_FINAL,
                new Vector2(25, 166),
                4f,
                SpriteEffects.FlipHorizontally, 0f);
            //Thighs
            spriteBatch.Draw(
                BackgroundTexture,
                thighPositionL,
                new Rectangle(216, 0, 70, 192),
                Color.White,
                THIGH_L_ROT_RAD_FINAL,
                new Vector2(36, 163),
                4f,
                SpriteEffects.None, 0f);
            spriteBatch.Draw(
                BackgroundTexture,
                thighPositionR,
                new Rectangle(216, 0, 70, 192),
                Color.White,
                THIGH_R_ROT_RAD_FINAL,
                new Vector2(36, 163),
                4f,
                SpriteEffects.FlipHorizontally, 0f);

            //Body
            spriteBatch.Draw(
                BackgroundTexture,
                bodyPosition,
                new Rectangle(0, 0, 158, 192),
                Color.White,
                bodyRotationRad,
                new Vector2(79, 113),
                4f,
                SpriteEffects.None, 0f);
            //Nuke
            spriteBatch.Draw(
                BackgroundTexture,
                nukeCoverPosition,
                new Rectangle(306, 352, 52, 78),
                Color.White,
                bodyRotationRad - MathHelper.ToRadians(90),
                new Vector2(26, 39),
                4f,
                SpriteEffects.None, 0f);
            //Horns
            //L
            spriteBatch.Draw(
                BackgroundTexture,
                bodyPosition,
                new Rectangle(158, 0, 58, 40),
                Color.White,
                bodyRotationRad + MathHelper.ToRadians(-3),
                new Vector2(75, 45),
                4f,
                SpriteEffects.None, 0f);
            // Each horn is three frames stacked down the 58-wide column at x 158, all pinned to
            // bodyPosition and tilted 3 degrees off the body angle; the origin alone sets where
            // each piece lands.
            spriteBatch.Draw(
                BackgroundTexture,
                bodyPosition,
                new Rectangle(158, 40, 58, 66),
                Color.White,
                bodyRotationRad + MathHelper.ToRadians(-3),
                new Vector2(73, 72),
                4f,
                SpriteEffects.None, 0f);
            spriteBatch.Draw(
                BackgroundTexture,
                bodyPosition,
                new Rectangle(158, 106, 58, 86),
                Color.White,
                bodyRotationRad + MathHelper.ToRadians(-3),
                new Vector2(54, 95),
                4f,
                SpriteEffects.None, 0f);
            //R
            spriteBatch.Draw(
                BackgroundTexture,
                bodyPosition,
                new Rectangle(158, 0, 58, 40),
                Color.White,
                bodyRotationRad - MathHelper.ToRadians(-3),
                new Vector2(-17, 45),
                4f,
                SpriteEffects.FlipHorizontally, 0f);
            // Right horn origins are 58 minus the left ones (58 - 75 = -17, 58 - 73 = -15, 58 - 54
            // = 4) and the tilt is mirrored (+3 degrees instead of -3). A piece spanning 75 to 17
            // sprite pixels left of the body therefore appears 17 to 75 pixels to its right, times
            // 4 on screen.
            spriteBatch.Draw(
                BackgroundTexture,
                bodyPosition,
                new Rectangle(158, 40, 58, 66),
                Color.White,
                bodyRotationRad - MathHelper.ToRadians(-3),
                new Vector2(-15, 72),
                4f,
                SpriteEffects.FlipHorizontally, 0f);
            spriteBatch.Draw(
                BackgroundTexture,
                bodyPosition,
                new Rectangle(158, 106, 58, 86),
                Color.White,
                bodyRotationRad - MathHelper.ToRadians(-3),
                new Vector2(4, 95),
                4f,
                SpriteEffects.FlipHorizontally, 0f);

            //Body Cover
            spriteBatch.Draw(
                BackgroundTexture,
                bodyCoverPosition,
                new Rectangle(336, 0, 110, 108),
                Color.White,
                bodyRotationRad,
                new Vector2(55, 59),
                4f,
                SpriteEffects.None, 0f);

            //Eye Cover
            spriteBatch.Draw(
                BackgroundTexture,
                bodyCoverPosition,
                new Rectangle(402, 222, 40, 40),
                Color.White,
                0f,
                new Vector2(20, 20),
                4f,
                SpriteEffects.None, 0f);
        }
    }
}
