/*
 * Runs the Segment Slider boss's cinematic body: a central core plus seven segment entities that
 * it creates, owns, and forwards activation, deactivation and death to. Each segment's position in
 * segmentList (0 to 6, top to bottom) is its slot, which segments query through FindIndexOfSegment
 * to choose their size, art and target offset from GetSegmentDefaultOffsetFromCenter. The pieces
 * are placed in one of two ways: SetElements copies live positions from the gameplay boss, and
 * AssumeDefaultPositions chooses a facing from the room side. Drawing adds a mirrored two-half
 * background, plus an animated glow behind any segment flagged IsGlowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Steamworks;

namespace Bleed_II
{
    public class B_SegmentSlider_Cinematic : Boss
    {
        protected Texture2D spriteSheet;
        protected B_SegmentSlider_CineCore core;
        /// <summary>
        /// Initialize fills this with exactly seven segments; index order is the slot order used by
        /// offsets, glows and death, and the members that index 0 to 6 directly depend on that
        /// count.
        /// </summary>
        protected List<B_SegmentSlider_CineSegment> segmentList = new List<B_SegmentSlider_CineSegment>();

        /// <summary>
        /// Mirrors every slot offset and the background halves; segments read it through
        /// IsFacingRight.
        /// </summary>
        private bool isFacingRight;

        /// <summary>
        /// The phase counter and timer both reset to zero on each Initialize.
        /// </summary>
        protected int cinePhase;
        protected float cineTimer;

        protected bool drawBackground = true;
        private float bgGlowAnimTimer;
        /// <summary>
        /// The glow animation alternates between sheet columns 1 and 2.
        /// </summary>
        private int bgGlowAnimFrameX = 1;

        public B_SegmentSlider_Cinematic()
            : base()
        {
            Width = 256;
            Height = 256;

            maxHealth = 9999;
            damage = 0;
            knockback = 0;

            // "behavior"
            alwaysUpdate = true;
            alwaysDraw = true;
            collidesWithEntities = false; 
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }

        public override int GetDrawOrder()
        {
            return 0;
        }

        /// <summary>
        /// Forwards to the core and every segment before this entity itself, so Initialize must
        /// already have created them.
        /// </summary>
        public override void Deactivate()
        {
            core.Deactivate();
            foreach (B_SegmentSlider_CineSegment segment in segmentList)
            {
                segment.Deactivate();
            }
            base.Deactivate();
        }

        public override void Activate()
        {
            core.Activate();
            foreach (B_SegmentSlider_CineSegment segment in segmentList)
            {
                segment.Activate();
            }
            base.Activate();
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

        /// <summary>
        /// Returns the segment's slot, 0 to 6, or -1 if the segment isn't in this cinematic's list.
        /// </summary>
        public int FindIndexOfSegment(B_SegmentSlider_CineSegment segment)
        {
            if (!segmentList.Contains(segment))
                return -1;
            return segmentList.IndexOf(segment);
        }

        /// <summary>
        /// Offsets are sprite-sheet pixels scaled by the 4x draw scale and mirrored in X by facing;
        /// for example, slot 2 facing left is (13, -44) * 4 * (-1, 1) = (-52, -176). Any index
        /// outside 0 to 6, including -1, gives zero.
        /// </summary>
        public Vector2 GetSegmentDefaultOffsetFromCenter(int segmentIndex)
        {
            Vector2 segmentPos = Vector2.Zero;
            switch (segmentIndex)
            {
                case 0:
                    segmentPos = new Vector2(5, -132) * 4 * transformVector;
                    break;
                case 1:
                    segmentPos = new Vector2(1, -84) * 4 * transformVector;
                    break;
                case 2:
                    segmentPos = new Vector2(13, -44) * 4 * transformVector;
                    break;
                case 3:
                    segmentPos = new Vector2(21, 0) * 4 * transformVector;
                    break;
                case 4:
                    segmentPos = new Vector2(13, 44) * 4 * transformVector;
                    break;
                case 5:
                    segmentPos = new Vector2(1, 84) * 4 * transformVector;
                    break;
                case 6:
                    segmentPos = new Vector2(5, 132) * 4 * transformVector;
                    break;
                default:
                    break;
            }
            return segmentPos;
        }

        /// <summary>
        /// Copies center and velocity from the gameplay core and segments onto the cinematic
        /// pieces. The core is copied before the count check, so a short list still moves the core
        /// but none of the segments; a dead or null source leaves its counterpart where it was.
        /// _segmentList itself must not be null.
        /// </summary>
        public void SetElements(bool _isFacingRight, B_SegmentSlider_Core _core, List<B_SegmentSlider_Segment> _segmentList)
        {
            isFacingRight = _isFacingRight;

            if (_core != null
                && _core.Alive)
            {
                core.Teleport(_core.Center);
                core.Velocity = _core.Velocity;
                core.CoverRotationDeg = _core.CoverRotationDeg;
            }

            if (_segmentList.Count < 7)
            {// if the segmentList isn't complete, stop it to prevent an error

                return;
            }

            for (int i = 0; i <= 6; i++)
            {
                if (_segmentList[i] != null
                        && _segmentList[i].Alive)
                {
                    segmentList[i].Teleport(_segmentList[i].Center);
                    segmentList[i].Velocity = _segmentList[i].Velocity;
                }
            }
        }

        /// <summary>
        /// Facing is set first because GetSegmentDefaultOffsetFromCenter reads it: a cinematic
        /// right of the room center faces left, and one at or left of it faces right. Then each
        /// segment is teleported to its slot and the core to the center.
        /// </summary>
        public void AssumeDefaultPositions()
        {
            if (Center.X > BossRoom_CenterX)
            {
                isFacingRight = false;
            }
            else
            {
                isFacingRight = true;
            }

            Velocity = Vector2.Zero; // halt all motion

            for (int i = 0; i < segmentList.Count; i++)
            {
                segmentList[i].Teleport(Center + GetSegmentDefaultOffsetFromCenter(i));
            }
            core.Teleport(Center);
            core.Velocity = Vector2.Zero;
        }

        public bool IsFacingRight
        {
            get
            {
                return isFacingRight;
            }
            set { isFacingRight = value; }
        }

        /// <summary>
        /// Uses the same sign rule as the segments' own transformVector, but reads this cinematic's
        /// field directly.
        /// </summary>
        protected Vector2 transformVector
        {
            get
            {
                if (isFacingRight)
                {
                    return Vector2.One;
                }
                return new Vector2(-1, 1);
            }
        }

        public override void Initialize()
        {
            // Each run creates a new core and seven new segments at (-9999, -9999). The order they
            // are added in fixes each segment's slot, and SetParent lets the segments find their
            // index and the target center.
            core = MIRIZOEntityEngine.MakeGenericEntity<B_SegmentSlider_CineCore>(new Vector2(-9999), Vector2.Zero);
            segmentList.Clear();
            for (int i = 0; i <= 6; i++)
            {
                B_SegmentSlider_CineSegment segment = MIRIZOEntityEngine.MakeGenericEntity<B_SegmentSlider_CineSegment>(new Vector2(-9999), Vector2.Zero);
                segment.SetParent(this);
                segmentList.Add(segment);
            }
            drawBackground = true;

            cinePhase = 0;
            cineTimer = 0f;

            base.Initialize();
        }

        /// <summary>
        /// The base update runs first, then the glow timer advances by the frame's elapsed
        /// milliseconds.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
			base.Update(elapsedTimeMilliseconds);
            bgGlows_Animate(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Advances every 125 ms. The timer resets to 0 rather than subtracting 125, so leftover
        /// time is dropped; frames go 1, 2, 1, 2.
        /// </summary>
        private void bgGlows_Animate(float elapsedTimeMilliseconds)
        {
            bgGlowAnimTimer += elapsedTimeMilliseconds;
            if (bgGlowAnimTimer >= 125)
            {
                bgGlowAnimTimer = 0;
                bgGlowAnimFrameX++;
                if (bgGlowAnimFrameX > 2)
                {
                    bgGlowAnimFrameX = 1;
                }
            }
        }

        /// <summary>
        /// Glow spots sit at fixed vertical offsets that are not mirrored by facing, and the ends
        /// use ±122 rather than the segments' ±132. This method indexes 0 to 6 directly, so the
        /// list needs all seven entries.
        /// </summary>
        private void bgGlows_Draw(SpriteBatch spriteBatch)
        {
            if (segmentList[0] != null
                && segmentList[0].IsGlowing)
            {
                drawGlow(spriteBatch, Center + new Vector2(0, -122) * 4);
            }
            if (segmentList[1] != null
                && segmentList[1].IsGlowing)
            {
                drawGlow(spriteBatch, Center + new Vector2(0, -84) * 4);
            }
            if (segmentList[2] != null
                && segmentList[2].IsGlowing)
            {
                drawGlow(spriteBatch, Center + new Vector2(0, -44) * 4);
            }
            if (segmentList[3] != null
                && segmentList[3].IsGlowing)
            {
                drawGlow(spriteBatch, Center);
            }
            if (segmentList[4] != null
                && segmentList[4].IsGlowing)
            {
                drawGlow(spriteBatch, Center + new Vector2(0, 44) * 4);
            }
            if (segmentList[5] != null
                && segmentList[5].IsGlowing)
            {
                drawGlow(spriteBatch, Center + new Vector2(0, 84) * 4);
            }
            if (segmentList[6] != null
                && segmentList[6].IsGlowing)
            {
                drawGlow(spriteBatch, Center + new Vector2(0, 122) * 4);
            }
        }

        /// <summary>
        /// Source x is 72 times the frame, so frame 1 reads x 72 and frame 2 reads x 144 on row
        /// 448, drawn at 4x scale about its center.
        /// </summary>
        private void drawGlow(SpriteBatch spriteBatch, Vector2 glowCenter)
        {
            spriteBatch.Draw(spriteSheet, glowCenter,
                new Rectangle(72 * bgGlowAnimFrameX, 448, 72, 22),
                Color.White, 0, new Vector2(36, 11), 4, SpriteEffects.None, 0);
        }

        SpriteEffects spriteEffects_topHalf
        {
            get
            {
                return isFacingRight ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
            }
        }

        SpriteEffects spriteEffects_bottomHalf
        {
            get
            {
                return isFacingRight ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            }
        }

        /// <summary>
        /// Both halves use the same 244 by 168 art, with its origin at the bottom middle placed on
        /// the center. The first half rises above the center, and the second is turned 180 degrees
        /// about the same point to fill below it. The halves take opposite flips, so the bottom
        /// becomes a vertical mirror of the top.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (drawBackground)
            {
                spriteBatch.Draw(spriteSheet, Center,
                    new Rectangle(0, 0, 244, 168),
                    Color.White, 0, new Vector2(122, 167), 4,
                    spriteEffects_topHalf, 0);
                spriteBatch.Draw(spriteSheet, Center,
                    new Rectangle(0, 0, 244, 168),
                    Color.White, MathHelper.ToRadians(180), new Vector2(122, 167), 4,
                    spriteEffects_bottomHalf, 0);

                bgGlows_Draw(spriteBatch);
            }

            base.Draw(spriteBatch);
        }

        /// <summary>
        /// Kills every live segment and then the core before the cinematic's own death, using their
        /// public KillMe because die is protected.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            for (int i = 0; i <= 6; i++)
            {
                if (segmentList[i] != null
                    && segmentList[i].Alive)
                {
                    segmentList[i].KillMe();
                }
            }

            if (core != null
                && core.Alive)
            {
                core.KillMe();
            }

            base.die(killedByPlayer);
        }
    }
}
