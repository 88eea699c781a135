/*
 * A boss base class that loads one sprite sheet, keeps two body hitboxes lined up with the body's
 * rotation, and holds the head, arm, scarf, hand-glow and reflect-overlay animation state that
 * subclasses drive and draw. Initialize creates the hitboxes, so it must run before Activate,
 * Deactivate, Update or Draw touch them. Each Update first caps how many outro kitties, invaders
 * and invader weapons are alive, then runs the base update, then advances scarf, hand glow and arm
 * overlay, and moves the hitboxes last. Subclasses call the animate_ helpers to pick frames and
 * rotations, and Draw adds hitbox outlines when the cheat flag is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Bleed_II
{
    public class B_ValentineBase : Boss
    {
        protected Texture2D spriteSheet;

        public B_ValentineBase()
        {
            // The 48 by 48 size is in world pixels. Zero weight and both collision flags off leave
            // the base class no entity or tile contacts to resolve for this body.
            Width = 48;
            Height = 48;

            weight = 0f;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        protected override void loadContent()
        {
            // The sheet is loaded before base.loadContent runs, so spriteSheet is already set
            // during any base-class loading that follows.
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/6_valentine");
            base.loadContent();
        }

        /// <summary>
        /// Static tuning values shared by every instance and read by subclasses.
        /// </summary>
        public static int TAUNT_CHANCE { get { return 22; } }
        public static int TAUNT_LAUGH_TIME { get { return 500; } }

        protected static int INTRO_RISE_SPEED { get { return 32; } }
        protected static int INTRO_PAUSE_BEFORE_TAUNT { get { return 1000; } }
        protected static int INTRO_PAUSE_AFTER_TAUNT { get { return 250; } }

        protected static int OUTRO_PAUSE_BEFORE_FALL { get { return 400; } }
        protected static int OUTRO_FALL_SPEED { get { return 8; } }
        protected static int OUTRO_PAUSE_BEFORE_RISING { get { return 600; } }
        /// <summary>
        /// Unlike the static constants around it, this is an instance field, so each boss can
        /// change its own pant time.
        /// </summary>
        protected int OUTRO_PANT_TIME = 1250;

        /// <summary>
        /// Each array has four entries, so only indexes 0 to 3 are valid. The garbage-throw warning
        /// drops from 1200 to 700 and the cooldown from 900 to 600 as the index rises. The arrays
        /// are public, static and writable, so a change made through one instance affects all of
        /// them.
        /// </summary>
        public static int[] _tauntWarningTime = { 400, 400, 400, 400 };
        public static int[] _tauntGarbageThrowWarning = { 1200, 1000, 800, 700 };
        public static int[] _tauntCooldownTime = { 900, 800, 700, 600 };

        /// <summary>
        /// Top and bottom body hitboxes. Both stay null until Initialize creates them.
        /// </summary>
        protected EnemyHitbox hb_bodyT;
        protected EnemyHitbox hb_bodyB;

        protected float bodyRotationRad = 0f;

        protected float animTimer;
        protected int animFrameX;
        protected int animFrameY;
        protected int animFrameHeadX;
        protected int animFrameArmX;
        protected float armRotationRad;

        public override void Activate()
        {
            // The hitboxes are switched on and off together with the boss, so they never stay live
            // on their own.
            hb_bodyT.Activate();
            hb_bodyB.Activate();

            base.Activate();
        }

        public override void Deactivate()
        {
            hb_bodyT.Deactivate();
            hb_bodyB.Deactivate();
            base.Deactivate();
        }

        protected Vector2 hitboxPosition_T
        {
            get
            {
                // The offset is 12 sprite pixels times the draw scale of 4, which is (0, 48),
                // rotated by the body angle. At rotation 0 this puts the top hitbox 48 pixels
                // above Center. At 90 degrees the same offset is turned sideways.
                return Center - Vector2.Transform(new Vector2(0, 12) * 4f, Matrix.CreateRotationZ(bodyRotationRad));
            }
        }

        protected Vector2 hitboxPosition_B
        {
            get
            {
                // Mirror of hitboxPosition_T: the same rotated 48-pixel offset, added to Center
                // instead of subtracted, so the two boxes always sit on opposite sides of Center.
                return Center + Vector2.Transform(new Vector2(0, 12) * 4f, Matrix.CreateRotationZ(bodyRotationRad));
            }
        }

        public override void Initialize()
        {
            bodyRotationRad = 0f;

            // At 180 degrees the scarf's forward vector (0, -1) becomes (0, 1), pointing straight
            // down. That matches the resting target in animate_animateScarf, so the scarf starts
            // at rest instead of swinging into place.
            scarfRotationRad = MathHelper.ToRadians(180f);

            // Both boxes are 48 by 48 and owned by this boss. They are recreated on every
            // Initialize call.
            hb_bodyT = MIRIZOEntityEngine.Make_EnemyHitbox(48, 48, this, false);
            hb_bodyB = MIRIZOEntityEngine.Make_EnemyHitbox(48, 48, this, false);

            // The boss starts unreflectable, with the arm overlay fully transparent, no hand glow
            // and the arm hidden until a subclass changes armDrawType.
            ReflectType = ReflectType.Unreflectable;
            armReflectType = ReflectType.Unreflectable;
            armReflectAlpha = 0f;
            hand_showGlow = false;
            hand_glowScale = 0f;

            armDrawType = ArmDrawType.NoDraw;

            // This goes through the clamping setter, so the value is kept within 3.5 to 4.
            DrawScale = 4f;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Each outro type is capped at 12 living entities. numberKilled first counts the
            // living ones, then holds the excess. Only entities on the ground are killed, in list
            // order, until the excess is used up. For example, 15 alive kitties give an excess of
            // 3, and the first three grounded ones die. If only two are grounded, 13 survive this
            // frame and the check runs again on the next Update.
            int numberToLeaveAlive = 12;
            int numberKilled = 0;
            List<E_Kitty_Outro> allKitties = MIRIZOEntityEngine.FindAll<E_Kitty_Outro>();
            for (int i = 0; i < allKitties.Count; i++)
            {
                if (allKitties[i].Alive)
                {
                    numberKilled++;
                }
            }
            numberKilled -= numberToLeaveAlive;
            if (numberKilled > 0)
            {
                for (int i = 0; i < allKitties.Count; i++)
                {
                    if (allKitties[i].Alive && allKitties[i].OnGround)
                    {
                        allKitties[i].KillMe();
                        numberKilled--;
                        if (numberKilled <= 0) { break; }
                    }
                }
            }

            // The counter must be reset here, because the kitty pass can leave it negative, or
            // positive when too few kitties were grounded.
            numberKilled = 0;
            List<E_Invader_Outro> allInvaders = MIRIZOEntityEngine.FindAll<E_Invader_Outro>();
            for (int i = 0; i < allInvaders.Count; i++)
            {
                if (allInvaders[i].Alive)
                {
                    numberKilled++;
                }
            }
            numberKilled -= numberToLeaveAlive;
            if (numberKilled > 0)
            {
                for (int i = 0; i < allInvaders.Count; i++)
                {
                    if (allInvaders[i].Alive && allInvaders[i].OnGround)
                    {
                        allInvaders[i].KillMe();
                        numberKilled--;
                        if (numberKilled <= 0) { break; }
                    }
                }
            }

            // Same cap of 12 for invader weapons, counted independently of kitties and invaders.
            numberKilled = 0;
            List<E_Invader_OutroWeapon> allInvaderWeapons = MIRIZOEntityEngine.FindAll<E_Invader_OutroWeapon>();
            for (int i = 0; i < allInvaderWeapons.Count; i++)
            {
                if (allInvaderWeapons[i].Alive)
                {
                    numberKilled++;
                }
            }
            numberKilled -= numberToLeaveAlive;
            if (numberKilled > 0)
            {
                for (int i = 0; i < allInvaderWeapons.Count; i++)
                {
                    if (allInvaderWeapons[i].Alive && allInvaderWeapons[i].OnGround)
                    {
                        allInvaderWeapons[i].KillMe();
                        numberKilled--;
                        if (numberKilled <= 0) { break; }
                    }
                }
            }

            // Animation runs after the base update so it sees this frame's Velocity. The hitboxes
            // are moved last so they follow the Center and bodyRotationRad produced by this
            // frame's logic.
            base.Update(elapsedTimeMilliseconds);

            animate_animateScarf(elapsedTimeMilliseconds);
            animate_updateHandGlow(elapsedTimeMilliseconds);
            animate_updateArmReflectOverlay();
            hb_bodyT.Teleport(hitboxPosition_T);
            hb_bodyB.Teleport(hitboxPosition_B);
        }

        /// <summary>
        /// DrawScale is clamped to this range, and the range also maps scale to brightness in
        /// ScaledAmount.
        /// </summary>
        protected float SCALE_MIN { get { return 3.5f; } }
        protected float SCALE_MAX { get { return 4f; } }

        private float drawScale = 4f;
        protected float DrawScale
        {
            get
            {
                return drawScale;
            }
            set
            {
                drawScale = MathHelper.Clamp(value, SCALE_MIN, SCALE_MAX);
            }
        }

        private float BRIGHTNESS_MIN { get { return 96f; } }
        private float BRIGHTNESS_MAX { get { return 255f; } }

        /// <summary>
        /// Maps DrawScale from 3.5 to 4 onto 0 to 1. For example, 3.75 gives 0.5.
        /// </summary>
        private float ScaledAmount
        {
            get
            {
                return (DrawScale - SCALE_MIN) / (SCALE_MAX - SCALE_MIN);
            }
        }

        private float drawBrightness
        {
            get
            {
                // Brightness goes linearly from 96 at the smallest scale to 255 at full scale. A
                // scale of 3.75 gives 175.5.
                return MathHelper.Lerp(BRIGHTNESS_MIN, BRIGHTNESS_MAX, MathHelper.Clamp(ScaledAmount, 0f, 1f));
            }
        }

        // getter for the drawing colour
        protected Color DrawColor
        {
            get
            {
                // Casting to byte truncates, so 175.5 becomes a grey of 175. The three-value Color
                // constructor leaves alpha at 255.
                return new Color(
                    (int)((byte)drawBrightness),
                    (int)((byte)drawBrightness),
                    (int)((byte)drawBrightness));
            }
        }

        // the reason for this method is because animations are made for the bottom half (animFrameY <= 3)
        // so, if we have to rotate the sprite (which always happens, because the sprites are all facing right)
        // that means the animations all look wrongthe wrong way, so we just add 7 to the frame (which shifts it
        // along the spritesheet to the correct rotation, because at animFrameY <= 3 it's 7 frames in total
        protected int AnimFrameX
        {
            get
            {
                // The shift applies only to rows 0 to 3 while facing left. For example, row 2,
                // frame 1 facing left reads frame 8. Rows above 3 keep their index and are
                // mirrored by spriteEffects instead.
                if (animFrameY <= 3 && !isFacingRight)
                {
                    return animFrameX + 7;
                }
                else
                {
                    return animFrameX;
                }
            }
        }

        protected SpriteEffects spriteEffects
        {
            get
            {
                // This pairs with AnimFrameX. Rows 0 to 3 are never flipped because their
                // left-facing frames are separate art. Higher rows are flipped when facing left.
                if (animFrameY <= 3 || isFacingRight)
                {
                    return SpriteEffects.None;
                }
                else
                {
                    return SpriteEffects.FlipHorizontally;
                }
            }
        }

        // ---------- ANIMATION CODE ----------
        // generic animation
        protected void animate_genericAnimate(float elapsedTimeMilliseconds, int minFrameX, int maxFrameX, int frameY, int FPS)
        {
            // frameY is applied at once, but animTimer carries over from whatever animation ran
            // before.
            animFrameY = frameY;

            animTimer += elapsedTimeMilliseconds;
            // The interval uses integer division, so FPS 12 gives 83 ms. FPS must be positive,
            // because 0 throws a divide-by-zero exception. The timer resets to 0, so any time
            // beyond the interval is not carried into the next frame.
            if (animTimer >= 1000 / FPS)
            {
                animFrameX++;
                animTimer = 0f;
            }
            // A frame outside the requested range, whether after maxFrameX or left over from
            // another animation, restarts at minFrameX. The cycle therefore wraps.
            if (animFrameX < minFrameX || animFrameX > maxFrameX)
            {
                animFrameX = minFrameX;
            }
        }

        /// <summary>
        /// Facing changes only when the player's center X is left of MinX or right of MaxX. In
        /// between, the previous facing is kept.
        /// </summary>
        protected void animate_turnToFacePlayer()
        {
            Vector2 targetPosition = PlayerTarget.Center;
            if (targetPosition.X < MinX)
            {
                isFacingRight = false;
            }
            if (PlayerTarget.Center.X > MaxX)
            {
                isFacingRight = true;
            }
        }

        // make the head look forward
        protected void animate_lookForward()
        {
            if (isFacingRight)
            {
                // Frames 4 and 3 are the same side-facing head frames that animate_lookAtPlayer
                // uses for a level target.
                animFrameHeadX = 4;
            }
            else
            {
                animFrameHeadX = 3;
            }
        }

        // animate the head to look at the player
        protected void animate_lookAtPlayer()
        {
            // The dot product with world up, not body up, so bodyRotationRad is ignored. It equals
            // minus the Y of the unit vector to the player: 1 when the player is straight above,
            // -1 straight below.
            float dotFrontTowardsTarget = Vector2.Dot(new Vector2(0, -1), MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center));
            
            // 0.925 is about 22 degrees either side of vertical.
            if (dotFrontTowardsTarget > 0.925f) // player is in front
            {
                animFrameHeadX = 1;
            }
            else 
            {
                if (dotFrontTowardsTarget < -0.925f) // player is behind
                {
                    animFrameHeadX = 6;
                }
                else // neither
                {
                    Vector2 targetPosition = PlayerTarget.Center;
                    // For targets between the vertical cones, 0.3 (about 72.5 degrees from up)
                    // splits upper, level and lower bands. Left side uses head frames 0, 3 and 5,
                    // right side uses 2, 4 and 7.
                    if (targetPosition.X < Center.X)
                    {
                        if (dotFrontTowardsTarget > 0.3f)
                        {
                            animFrameHeadX = 0;
                        }
                        else if (dotFrontTowardsTarget < -0.3f)
                        {
                            animFrameHeadX = 5;
                        }
                        else
                        {
                            animFrameHeadX = 3;
                        }

                    }
                    else
                    {
                        if (dotFrontTowardsTarget > 0.3f)
                        {
                            animFrameHeadX = 2;
                        }
                        else if (dotFrontTowardsTarget < -0.3f)
                        {
                            animFrameHeadX = 7;
                        }
                        else
                        {
                            animFrameHeadX = 4;
                        }
                    }
                }
            }

            // Facing is updated after the head frame is chosen, using the MinX and MaxX rule, so
            // the head can look across before the body turns.
            animate_turnToFacePlayer();
        }

        // the reason this needs to be here and not just a straight Center is because the Center
        // call in the AbstractGameObject should return the center of the hitbox at all times.
        // the centre of the hitbox is the centre of the spinal column (it's a giant block from a level file)
        // but the sprite isn't drawn from the centre of the spinal column, so this is necessary to
        // actually draw the centre of the sprite
        protected Vector2 DrawCenter
        {
            get
            {
                // FlinchVector and ShakeVector come from the base class and displace only the
                // drawn sprite, not the hitboxes.
                return Center + FlinchVector + ShakeVector;
            }
        }

        // ---------- ARM ANIMATION ----------
        protected void animate_pointArmAtPlayer(float lerpSpeed = 0.25f)
        {
            // The arm's current forward vector is its angle applied to (0, -1), so an angle of 0
            // points up.
            Vector2 forwardVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(armRotationRad));
            Vector2 desiredForwardVector = MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center);
            // Blending the two vectors closes lerpSpeed times TimeSpeed of the gap per call: a
            // quarter at the defaults. Only the angle of the result is kept, so the shortened
            // length does not matter.
            forwardVector = Vector2.Lerp(forwardVector, desiredForwardVector, lerpSpeed * MIRIZOTimeEngine.TimeSpeed);
            armRotationRad = MIRIZOUtility.Vector2ToRadians(forwardVector);

            animate_pickCorrectArmFrame();
        }

        protected void animate_pickCorrectArmFrame()
        {
            // choose the correct arm animation based on the arm's forward vector
            Vector2 forwardVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(armRotationRad));
            // Frame 3 is the sideways pose. Frame 4 is used when the arm points mostly up (Y below
            // -0.75) and frame 5 mostly down. The sprite flips when pointing right. With X exactly
            // 0 the previous flip is kept.
            animFrameArmX = 3;
            if (forwardVector.X < 0f)
            {
                spriteeffectsArm = SpriteEffects.None;
            }
            if (forwardVector.X > 0f)
            {
                spriteeffectsArm = SpriteEffects.FlipHorizontally;
            }

            if (forwardVector.Y < -0.75f)
            {
                animFrameArmX = 4;
            }
            if (forwardVector.Y > 0.75f)
            {
                animFrameArmX = 5;
            }
        }

        // ---------- ARM ANIMATION ---------------------------------
        protected enum ArmDrawType
        {
            /// <summary>
            /// NoDraw hides the arm. Back and Front name the layer the arm is drawn on.
            /// </summary>
            NoDraw,
            Back,
            Front
        };

        protected ArmDrawType armDrawType;

        protected SpriteEffects spriteeffectsArm = SpriteEffects.None;

        // different draw colours based on the reflect type for the reflection overlay
        float armReflectAlpha = 0f;
        protected ReflectType armReflectType = Bleed_II.ReflectType.Unreflectable;

        /// <summary>
        /// 0 selects the monoreflective overlay strip and 1 the polyreflective one, 96 source
        /// pixels further right.
        /// </summary>
        protected int armReflectTextureOffset = 0;

        protected Color ArmReflectColour
        {
            get
            {
                return new Color(255, 255, 255, (int)((byte)armReflectAlpha));
            }
        }

        private void animate_updateArmReflectOverlay()
        {
            if (armReflectType == ReflectType.Unreflectable)
            {
                // Fading out uses factor 0.4 and fading in 0.2, so the overlay disappears faster
                // than it appears. From 0 at TimeSpeed 1, one fade-in step gives 51. The texture
                // offset is not changed while fading out, so the last strip stays visible until it
                // is gone.
                armReflectAlpha = MathHelper.Lerp(armReflectAlpha, 0f, 0.4f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                armReflectAlpha = MathHelper.Lerp(armReflectAlpha, 255f, 0.2f * MIRIZOTimeEngine.TimeSpeed);
                switch (armReflectType)
                {
                    case ReflectType.Monoreflective:
                        armReflectTextureOffset = 0;
                        break;
                    // Any reflect type other than Unreflectable or Monoreflective falls here.
                    default: // polyreflective
                        armReflectTextureOffset = 1;
                        break;
                }
            }
        }

        // position for the centre of the arm
        protected Vector2 armCenter
        {
            get
            {
                // Same point as DrawCenter. The arm is drawn from the body's drawn centre.
                return Center + FlinchVector + ShakeVector;
            }
        }

        // position for the centre of the hand
        protected Vector2 armForwardVector
        {
            get
            {
                return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(armRotationRad));
            }
        }

        protected Vector2 armHandPosition
        {
            get
            {
                // The hand sits 16 sprite pixels along the arm from armCenter. At scale 4 this is
                // 64 pixels, rotated by armRotationRad, so at angle 0 it is straight above.
                Vector2 local = new Vector2(0, -16);

                if (armForwardVector.X > 0f)  // when the forward vector is pointing to the right (and facing that way)
                {
                    local.X = local.X * -1f;   // invert it because we're going to be drawing the arm in reverse
                }
                
                return armCenter + Vector2.Transform(local * DrawScale, Matrix.CreateRotationZ(armRotationRad));
            }
        }

        private void animate_updateHandGlow(float elapsedTimeMilliseconds)
        {
            if (hand_showGlow)
            {
                // While the glow is on, the scale grows by 0.25 times TimeSpeed per call up to 4,
                // so it takes 16 calls at TimeSpeed 1. The glow frame cycles 0 to 3, one step
                // every 50 ms.
                hand_glowScale = MathHelper.Clamp(hand_glowScale + 0.25f * MIRIZOTimeEngine.TimeSpeed, 0f, 4f);
                hand_glowAnimTimer += elapsedTimeMilliseconds;
                if (hand_glowAnimTimer >= 50f)
                {
                    hand_glowAnimFrameX++;
                    if (hand_glowAnimFrameX > 3)
                    {
                        hand_glowAnimFrameX = 0;
                    }
                    hand_glowAnimTimer = 0f;
                }
            }
            else
            {
                // When off, the scale snaps to 0 at once, but the glow frame and timer keep their
                // values.
                hand_glowScale = 0f;
            }

            // The flag is cleared after every update, so a subclass must set hand_showGlow to true
            // again before each call to keep the glow growing.
            hand_showGlow = false;
        }

        protected void animate_drawArm(SpriteBatch spriteBatch)
        {
            // draw the arm sprite
            spriteBatch.Draw(
                spriteSheet,
                armCenter,
                new System.Nullable<Rectangle>(new Rectangle(412 + animFrameArmX * 16, 568, 16, 30)),
                DrawColor,
                armRotationRad,
                new Vector2(8f, 24f),
                4f,
                spriteeffectsArm,
                0f
                );

            // draw the white flicker for the arm when bullets are reflected
            spriteBatch.Draw(
                spriteSheet,
                armCenter,
                new System.Nullable<Rectangle>(new Rectangle(508 + animFrameArmX * 16 + armReflectTextureOffset * 96, 568, 16, 30)),
                ArmReflectColour,
                armRotationRad,
                new Vector2(8f, 24f),
                4f,
                spriteeffectsArm,
                0f
                );
        }

        protected bool DrawHead
        {
            get
            {
                // Uses the raw animFrameX, not AnimFrameX. A separate head is drawn for rows above
                // 3 on frames 0 to 5, and for row 3 on frames 4 and up.
                if ((animFrameY > 3 && animFrameX < 6) || (animFrameY == 3 && animFrameX > 3))
                {
                    return true;
                }
                return false;
            }
        }

        protected float HeadRotationRad
        {
            get
            {
                float automatedRotation = 0f;

                // Row 4, frame 5 turns the head a further quarter turn, toward the side the body
                // faces.
                if (animFrameY == 4 && animFrameX == 5)
                {
                    if (isFacingRight)
                    {
                        automatedRotation = MathHelper.ToRadians(-90f);
                    }
                    else
                    {
                        automatedRotation = MathHelper.ToRadians(90f);
                    }
                }

                return bodyRotationRad + automatedRotation;
            }
        }

        protected Vector2 HeadPosition
        {
            get
            {
                // Offsets are in sprite pixels from DrawCenter, mirrored in X when facing left,
                // then scaled by DrawScale and rotated with the body. For example, row 5, frame 3
                // facing left gives (2, -11), which at scale 4 becomes (8, -44) before rotation.
                Vector2 local = Vector2.Zero;
                if (animFrameY <= 3)
                {
                    // bottom half frame animations need to shift it
                    local.X = -1f;
                    if (animFrameX == 6)
                    {
                        local.Y = -10f;
                    }
                    else
                    {
                        local.Y = -11f;
                    }
                }
                else
                {
                    if (animFrameX == 0 || animFrameX == 1)
                    {
                        local.X = -1f;
                        local.Y = -11;
                    }
                    else if (animFrameX == 2)
                    {
                        local.X = -1f;
                        local.Y = -12;
                    }
                    else if (animFrameX == 3)
                    {
                        local.X = -2f;
                        local.Y = -11;
                    }
                    else if (animFrameX == 4)
                    {
                        local.X = 1f;
                        local.Y = -11;
                    }
                    else
                    {
                        local.X = -2f;
                        local.Y = -11;
                    }
                }
                if (!isFacingRight)
                {
                    local.X = local.X * -1f;
                }
                local = Vector2.Transform(local * DrawScale, Matrix.CreateRotationZ(bodyRotationRad));

                return DrawCenter + local;
            }
        }

        protected SpriteEffects spriteEffectsScarf = SpriteEffects.None;
        protected float animTimerScarf = 0f;
        protected int animFrameScarfX = 0;
        protected float scarfRotationRad = MathHelper.ToRadians(180f);
        protected bool isFacingRight = true;

        private void animate_animateScarf(float elapsedTimeMilliseconds)
        {
            // The scarf frame advances every 125 ms across frames 0 to 5. Above a speed of 10 the
            // timer runs twice as fast, so the scarf cycles every 62.5 ms.
            animTimerScarf += elapsedTimeMilliseconds;
            Vector2 actualVelocity = Velocity;
            if (actualVelocity.Length() > 10f)
            {
                animTimerScarf += elapsedTimeMilliseconds;
            }
            if (animTimerScarf >= 125f)
            {
                animTimerScarf = 0f;
                animFrameScarfX++;
                if (animFrameScarfX > 5)
                {
                    animFrameScarfX = 0;
                }
            }

            Vector2 forwardVector = Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(scarfRotationRad));
            // The resting target is straight down. Above a speed of 4 it blends toward the
            // direction opposite the motion, weighted by speed over 24. For example, velocity (12,
            // 0) gives a target of (-0.5, 0.5). Above a speed of 24 the weight exceeds 1 and the
            // blend overshoots.
            Vector2 scarfLocalVelocity = new Vector2(0f, 1f);
            // lerp on the non-normalized velocity, straight y velocity yields a more sensible lerp straight down,
            // rather than a lerp when pointed straight down
            Vector2 normalVelocity = Velocity;
            if (normalVelocity.Length() > 4f)
            {
                scarfLocalVelocity = Vector2.Lerp(scarfLocalVelocity, MIRIZOUtility.SafeNormalize(-Velocity), Velocity.Length() / 24f);
            }
                
            // The scarf eases a quarter of the way toward its target per call at TimeSpeed 1. The
            // flip follows the same sign rule as the arm.
            forwardVector = Vector2.Lerp(forwardVector, scarfLocalVelocity, 0.25f * MIRIZOTimeEngine.TimeSpeed);
            scarfRotationRad = MIRIZOUtility.Vector2ToRadians(forwardVector);

            if (forwardVector.X < 0f)
            {
                spriteEffectsScarf = SpriteEffects.None;
            }
            if (forwardVector.X > 0f)
            {
                spriteEffectsScarf = SpriteEffects.FlipHorizontally;
            }
        }
        
        protected float hand_glowScale = 0f;
        protected bool hand_showGlow = false;
        protected float hand_glowAnimTimer = 0f;
        protected int hand_glowAnimFrameX = 0;

        /// <summary>
        /// Copies body, head and scarf frames, scarf angle, scarf flip and facing from another
        /// instance. Arm state, body rotation, glow, timers and DrawScale are not copied.
        /// </summary>
        public void MatchAnimations(B_ValentineBase otherValentine)
        {
            animFrameX = otherValentine.animFrameX;
            animFrameY = otherValentine.animFrameY;
            animFrameHeadX = otherValentine.animFrameHeadX;
            animFrameScarfX = otherValentine.animFrameScarfX;
            scarfRotationRad = otherValentine.scarfRotationRad;
            isFacingRight = otherValentine.isFacingRight;
            spriteEffectsScarf = otherValentine.spriteEffectsScarf;
        }

        protected void makeParticle_KOSmoke_Flat()
        {
            B_Coop_PII.MakeBlueSmoke(Center + new Vector2(-16f, 18f) * 4f, MIRIZOUtility.SafeNormalize(new Vector2(-5f, -1f)), 6f);
            B_Coop_PII.MakeBlueSmoke(Center + new Vector2(16f, 17f) * 4f, MIRIZOUtility.SafeNormalize(new Vector2(6f, -1.25f)), 5f);
            B_Coop_PII.MakeBlueSmoke(Center + new Vector2(-8f, 17f) * 4f, MIRIZOUtility.SafeNormalize(new Vector2(-3f, -1f)), 5f);
            B_Coop_PII.MakeBlueSmoke(Center + new Vector2(8f, 18f) * 4f, MIRIZOUtility.SafeNormalize(new Vector2(2f, -1.5f)), 6f);
            B_Coop_PII.MakeBlueSmoke(Center + new Vector2(0f, 18f) * 4f, MIRIZOUtility.SafeNormalize(new Vector2(0f, -1.25f)), 2f);
        }

        protected void makeParticle_KOSmoke_Radial()
        {
            int number_dir = 9;
            Vector2 forward;
            for (int i = 0; i < number_dir; i++)
            {
                // 360 / 9 is exactly 40 in integer math. A count that does not divide 360 would
                // leave the directions unevenly spaced. Each puff starts 64 pixels out and moves
                // along its own direction.
                forward = Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(MathHelper.ToRadians(360 / number_dir * i)));
                B_Coop_PII.MakeBlueSmoke(Center + forward * 64f, forward, 5f);
            }
        }

        protected void makeAnnouncerSpeak()
        {
            // make the announcer say something vile
            if (GameState_Playing.CurrentLevel is Level_6_arena_1)
            {
                ((Level_6_arena_1)GameState_Playing.CurrentLevel).Announcer_Speak();
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            // Hitbox outlines are drawn after the boss, so they appear on top of the sprite.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hb_bodyT.Draw(spriteBatch);
                hb_bodyB.Draw(spriteBatch);
            }
        }
    }
}
