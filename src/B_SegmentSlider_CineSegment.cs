/*
 * Drives one of seven boss body segments during the Segment Slider cinematic, owned by a
 * B_SegmentSlider_Cinematic that supplies its slot index, facing and target offset. The segment
 * moves between three states: Idle holds it still, Explode launches it tumbling with a random
 * velocity and spin, and GetInToPosition slides it horizontally to its slot beside the parent,
 * then snaps back to Idle with a sound and a camera shake. Hitbox size, sprite rectangle, flip and
 * rotation are all derived from the index the parent reports, so SetParent must run before the
 * segment is drawn or moved into place.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Steamworks;

namespace Bleed_II
{
    public class B_SegmentSlider_CineSegment : Boss
    {
        private enum CineSegmentState { Idle, Exploded, GetInToPosition }

        private Texture2D spriteSheet;
        private B_SegmentSlider_Cinematic parent;
        /// <summary>
        /// Cleared at the start of every Update and set again only while sliding into position; the
        /// parent reads it to light the background glow behind this segment's slot.
        /// </summary>
        public bool IsGlowing;

        // Tumble stats:
        private float rotationRad;
        /// <summary>
        /// Degrees added to rotationRad on each Exploded update, scaled by time speed; Explode
        /// replaces it with a signed random value.
        /// </summary>
        private float rotationSpeedDeg = 5;
        /// <summary>
        /// Guards the one-time fly-by sound during GetInToPosition; Initialize re-arms it by
        /// setting it to false for each new run.
        /// </summary>
        private bool playedSFX = true;

        private CineSegmentState state;

        /// <summary>
        /// Starts as a 256 by 256 invincible entity that ignores collisions; MarkAs_Collidable
        /// later gives it its real size for its slot.
        /// </summary>
        public B_SegmentSlider_CineSegment()
            : base()
        {
            Width = 256;
            Height = 256;

            maxHealth = 9999;
            invincible = true;
            alwaysUpdate = true;
            alwaysDraw = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }

        /// <summary>
        /// 150, against the cinematic's 0, places the segments and the background body in separate
        /// draw-order slots.
        /// </summary>
        public override int GetDrawOrder()
        {
            return 150;
        }

        public Texture2D SpriteSheet
        {
            get
            {
                return spriteSheet;
            }
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_segmentSlider");
            base.loadContent();
        }

        protected int segmentIndex
        {// For checking if it can draw, and what default offset to it starts at from the boss cinematic
            get
            {
                if(parent != null
                    && parent.Alive)
                {
                    return parent.FindIndexOfSegment(this);
                }
                return -1;
            }
        }

        public void SetParent(B_SegmentSlider_Cinematic parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Turns collisions on and sets the hitbox by slot: the ends (0 and 6, or -1 with no live
        /// parent) get 640 by 160, the middle slot 3 gets 600 by 128, and slots 1, 2, 4 and 5 get
        /// 544 by 104.
        /// </summary>
        public void MarkAs_Collidable()
        {
            ignoreAllCollisions = false;

            // change visual size and collision:
            if(segmentIndex <= 0
                || segmentIndex >= 6)
            {
                Width = 640;
                Height = 160;
            }
            else
            {
                if(segmentIndex == 3)
                {
                    Width = 600;
                    Height = 128;
                }
                else
                {
                    Width = 544;
                    Height = 104;
                }
            }
        }

        public void SetShakeIntensity(float shakeAmount)
        {
            ShakeIntensity = shakeAmount;
        }

        /// <summary>
        /// Resets per-run state so the segment starts small, non-colliding, idle and weightless,
        /// with the fly-by sound armed again.
        /// </summary>
        public override void Initialize()
        {
            Width = 256;
            Height = 256;
            ignoreAllCollisions = true;
            weight = 0;

            playedSFX = false;
            IsGlowing = false;

            // Tumble stats:
            rotationRad = 0;

            state = CineSegmentState.Idle;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // extraUpdates and IsGlowing are reset every frame so that only the current state's
            // branch can turn them on.
            extraUpdates = 0;
            IsGlowing = false;

            switch(state)
            {
                // Idle pins the segment with no weight, no velocity and no tumble, so it stays
                // wherever it was teleported or snapped.
                case CineSegmentState.Idle:
                    weight = 0;
                    Velocity = Vector2.Zero;
                    rotationRad = 0f;
                    break;
                // Spin builds up by rotationSpeedDeg per update times the time-scale factor; the
                // launch velocity and weight were set once in Explode.
                case CineSegmentState.Exploded:
                    extraUpdates = 1;
                    rotationRad += MathHelper.ToRadians(rotationSpeedDeg) * MIRIZOTimeEngine.TimeSpeed;
                    break;
                case CineSegmentState.GetInToPosition:
                    rotationRad = 0f;
                    IsGlowing = true;

                    // Target X is the parent center plus this slot's offset; for example, with the
                    // parent at 1000 and slot 3 facing right, the target is 1000 + 21*4 = 1084.
                    float collidedCenterEndX = parent.Center.X + parent.GetSegmentDefaultOffsetFromCenter(segmentIndex).X;
                    if(playedSFX == false)
                    {
                        // The fly-by plays at most once per run, on the first update where the
                        // center is past the point 20 percent of the way from the room's min X to
                        // its max X; a segment already beyond that point plays it at once.
                        if(Center.X > MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.20f))
                        {
							MIRIZOAudioEngine.PlaySound("Segment Slider Part Fly by", Center, 1f, -99f, false);
                            playedSFX = true;
                        }
                    }

                    // Direction depends on which side of the parent center the segment is on, not
                    // which side of the target. With a target of 1084, a segment at 200 moves
                    // right until it reaches or passes 1084, while one at 1050 takes the left
                    // branch, is already at or below 1084 and snaps there at once.
                    if(Center.X < parent.Center.X)
                    {
                        center.X += MIRIZODifficultyEngine.GetValue(B_SegmentSlider._introSegmentSpeed) * MIRIZOTimeEngine.TimeSpeed;
                        // Any overshoot is clamped to the exact target, and then the lock sound, a
                        // camera shake and the return to Idle mark the arrival.
                        if(center.X >= collidedCenterEndX)
                        {
                            center.X = collidedCenterEndX;
                            Velocity = Vector2.Zero;
							MIRIZOAudioEngine.PlaySound("Segment Slider Part lock into place", Center, 1f, -99f, true);
                            Game1.Camera.Shake(48f, 0.925f);
                            state = CineSegmentState.Idle;
                        }
                    }
                    else
                    {
                        center.X -= MIRIZODifficultyEngine.GetValue(B_SegmentSlider._introSegmentSpeed) * MIRIZOTimeEngine.TimeSpeed;
                        if (center.X <= collidedCenterEndX)
                        {
                            center.X = collidedCenterEndX;
                            Velocity = Vector2.Zero;
							MIRIZOAudioEngine.PlaySound("Segment Slider Part lock into place", Center, 1f, -99f, true);
                            Game1.Camera.Shake(48f, 0.925f);
                            state = CineSegmentState.Idle;
                        }
                    }

                    break;
                default:
                    break;
            }

            // The base update runs after the state logic, so it sees the velocity, weight and
            // extraUpdates set above for this frame.
            base.Update(elapsedTimeMilliseconds);
        }

        bool isFacingRight
        {
            get
            {
                return (parent != null
                    && parent.Alive
                    && parent.IsFacingRight);
            }
        }

        /// <summary>
        /// Gives the X sign used for mirroring by facing: (1, 1) when facing right and (-1, 1)
        /// otherwise, which includes the case where the parent is missing or dead.
        /// </summary>
        Vector2 transformVector
        {
            get
            {
                if(isFacingRight)
                {
                    return Vector2.One;
                }
                return new Vector2(-1, 1);
            }
        }

        /// <summary>
        /// Slots above 3 use the opposite horizontal flip from the top slots. Together with the
        /// 180-degree defaultRotationRad, this turns the same top-half art into its vertical
        /// mirror, because a half turn plus a horizontal flip equals a vertical flip.
        /// </summary>
        SpriteEffects spriteEffects
        {
            get
            {
                if (segmentIndex > 3)
                {
                    return isFacingRight ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
                }
                else
                {
                    return isFacingRight ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
                }
               
            }
        }

        private int animFrameY
        {
            get
            {
                if(IsGlowing)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Picks the sprite-sheet rectangle by slot, and animFrameY moves it down one frame height
        /// to the glowing row. The ends use 220 by 70 at y 168 (238 when glowing), slots 1 and 5
        /// use 180 by 40 at y 168, slots 2 and 4 use 180 by 40 at y 328, and slot 3 falls through
        /// to 192 by 50 at x 400.
        /// </summary>
        Rectangle drawRectangle
        {
            get
            {
                if (segmentIndex <= 0
                    || segmentIndex >= 6)
                {
                    return new Rectangle(0, 168 + 70 * animFrameY, 220, 70);
                }
                else
                {
                    if (segmentIndex == 1
                    || segmentIndex == 5)
                    {
                        return new Rectangle(220, 168 + 40 * animFrameY, 180, 40);
                    }
                    else
                    {
                        if (segmentIndex == 2
                            || segmentIndex == 4)
                        {
                            return new Rectangle(220, 328 + 40 * animFrameY, 180, 40);
                        }
                    }
                    return new Rectangle(400, 168 + 50 * animFrameY, 192, 50);
                }
            }
        }

        float defaultRotationRad
        {
            get
            {
                if (segmentIndex > 3)
                {// just to murrorver it, i need to rotate it normally
                    return MathHelper.ToRadians(180);
                }
                return 0f;
            }
        }

        /// <summary>
        /// Adds flinch and shake to the logical center for drawing only; the vertical shake is cut
        /// to a quarter, so the piece jitters mostly sideways.
        /// </summary>
        protected Vector2 drawCenter
        {
            get
            {
                return Center + FlinchVector
                    + new Vector2(ShakeVector.X, ShakeVector.Y * 0.25f);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Drawn at 4x scale around the rectangle's center, so a 220 by 70 end piece covers 880
            // by 280 pixels and rotates about its middle.
            spriteBatch.Draw(spriteSheet, drawCenter, 
                drawRectangle, Color.White, defaultRotationRad + rotationRad,
                new Vector2(drawRectangle.Width / 2, drawRectangle.Height / 2), 4, spriteEffects, 0);

            // End slots carry an extra 48 by 60 piece, turned 90 degrees one way when facing right
            // and the other way when facing left, plus the current tumble, so it spins along with
            // the segment.
            if (segmentIndex == 0
                || segmentIndex == 6)
            {
                spriteBatch.Draw(spriteSheet, drawCenter,
                    new Rectangle(392, 100, 48, 60), Color.White, 
                    MathHelper.ToRadians(90 * transformVector.X) + rotationRad,
                    new Vector2(24, 34), 4, SpriteEffects.None, 0);
            }

            base.Draw(spriteBatch);
        }

        /// <summary>
        /// Public route to the protected die with killedByPlayer false, which lets the parent
        /// remove its segments when it dies.
        /// </summary>
        public void KillMe()
        {
            die(false);
        }

        public bool IsIdle
        {
            get
            {
                if(state == CineSegmentState.Idle)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Does nothing when already exploded, so repeated calls don't re-roll the launch. Spin is
        /// 4 to 9 degrees per update, with its sign following facing. Velocity is a random vector
        /// from GetRandomVector2(50, 70), mirrored by facing, scaled by 16 to 31 and stretched 1.25
        /// times in X. Weight is 1.00 to 1.24.
        /// </summary>
        public void Explode()
        {
            if (state == CineSegmentState.Exploded)
            {
                return;
            }
            state = CineSegmentState.Exploded;

            rotationSpeedDeg = Game1.RandomNumber.Next(4, 10) * transformVector.X;
            Velocity = (MIRIZOUtility.GetRandomVector2(50, 70) * transformVector
                * Game1.RandomNumber.Next(16, 32))
                * new Vector2(1.25f, 1);
            weight = Game1.RandomNumber.Next(100, 125) * 0.01f;
        }

        /// <summary>
        /// Only an Idle segment can start sliding, so an exploded or already-moving one is left
        /// alone; the start shake uses 32 where the arrival shake uses 48.
        /// </summary>
        public void GetInToPosition()
        {
            if (state != CineSegmentState.Idle)
            {
                return;
            }
            Game1.Camera.Shake(32f, 0.975f);
            state = CineSegmentState.GetInToPosition;
        }
    }
}
