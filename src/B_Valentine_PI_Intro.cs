/*
 * Runs a boss entrance as a step machine in Update. The boss waits above the camera view, drops to
 * a landing point in the room and pauses. It then laughs, shows a taunt warning, plays the taunt
 * and waits for thrown garbage to clear. Last, it hands over to a new fight entity and removes
 * itself. introPhase picks the step and introTimer times it, and HasTaunted lets other code see
 * when the taunt is done.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class B_Valentine_PI_Intro : B_ValentineBase
    {
        #region INITIALIZATION

        public B_Valentine_PI_Intro()
        {
            // With both flags set, the entity passes through other entities and tiles for the
            // whole entrance.
            ignoreAllCollisions = true;
            collidesWithTiles = false;
        }

        #endregion

        #region OVERRIDES

        /// <summary>
        /// Milliseconds spent in the current phase; each phase change resets it to zero.
        /// </summary>
        float introTimer;
        /// <summary>
        /// Step of the entrance: 0 wait above view, 1 descend, 2 pause, 3 laugh, 4 taunt warning, 5
        /// taunt animation, 6 wait for garbage, 7 or more hand over.
        /// </summary>
        int introPhase;

        public override void Initialize()
        {
            introTimer = 0.0f;
            introPhase = 0;

            base.Initialize();
        }

        #endregion

        #region TAUNT INFO

        public bool HasTaunted
        {
            get
            {
                // Phase 6 begins when the taunt animation reaches frame 6, so this stays true
                // through the garbage wait and the handover.
                if (introPhase >= 6) return true;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Landing point at 72.5% of the room width and 60% of its height from the minimum edges;
        /// with MinX 0 and MaxX 1000 the X is 725.
        /// </summary>
        Vector2 TARGET_POSITION { get { return new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.725f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.6f)); } }

        #region UPDATE

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            // knock down
            if (introPhase == 0)
            {
                animate_lookAtPlayer();

                animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);

                // Holds the boss at the landing X, 128 pixels above the top of the camera view,
                // for 750 ms, so it appears by dropping in.
                center.X = TARGET_POSITION.X;
                center.Y = Game1.Camera.ViewArea.Top - 128;

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 750f)
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Appear-1");
                    introPhase++;
                    introTimer = 0.0f;
                }
            }

            // float down
            else if (introPhase == 1)
            {
                animate_lookAtPlayer();

                animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);

                // Falls a tenth of the remaining gap per frame, clamped to 0..10 so it never rises
                // and never moves more than 10 before time scaling; 200 px above the target gives
                // 20, cut to 10, while 30 px gives 3.
                center.Y += MathHelper.Clamp(MathHelper.Lerp(Center.Y, TARGET_POSITION.Y, 0.1f) - Center.Y, 0.0f, 10.0f) * MIRIZOTimeEngine.TimeSpeed;

                if (isFacingRight)
                    scarfRotationRad = MathHelper.ToRadians(250.0f);
                else
                    scarfRotationRad = MathHelper.ToRadians(110.0f);

                // The eased step only shrinks toward the target, so a time-scaled 8-pixel
                // tolerance ends the descent.
                if (Math.Abs(Center.Y - TARGET_POSITION.Y) < 8.0f * MIRIZOTimeEngine.TimeSpeed)
                {
                    introPhase++;
                    introTimer = 0.0f;
                }
            }

            // pause before taunt
            else if (introPhase == 2)
            {
                animate_lookAtPlayer();

                animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);

                center.Y += MathHelper.Clamp(MathHelper.Lerp(Center.Y, TARGET_POSITION.Y, 0.1f) - Center.Y, 0.0f, 10.0f) * MIRIZOTimeEngine.TimeSpeed;

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= INTRO_PAUSE_BEFORE_TAUNT)
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Short Laugh", Center);
                    introPhase++;
                    introTimer = 0.0f;
                }
            }

            // quick laugh
            else if (introPhase == 3)
            {
                animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 0, 16);

                introTimer += elapsedTimeMilliseconds;

                // Both the laugh time and frame 2 are required, so the frozen warning pose in
                // phase 4 follows on from the same frame.
                if (introTimer >= TAUNT_LAUGH_TIME && animFrameX == 2)
                {
                    introPhase++;
                    introTimer = 0.0f;
                }
            }

            // taunt warning
            else if (introPhase == 4)
            {
                // Resetting animTimer every frame keeps the body frozen on frame 2 while the
                // warning time runs.
                animFrameX = 2;
                animTimer = 0.0f;

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= MIRIZODifficultyEngine.GetValue(B_ValentineBase._tauntWarningTime))
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Taunt", Center);
                    introPhase++;
                    introTimer = 0.0f;
                }
            }

            // taunt animation
            else if (introPhase == 5)
            {
                animate_genericAnimate(elapsedTimeMilliseconds, 3, 6, 0, 16);

                if (animFrameX == 6)
                {
                    // Only a Level_6_arena_1 is told of the taunt; on any other level the phase
                    // still advances.
                    if (GameState_Playing.CurrentLevel is Level_6_arena_1)
                        ((Level_6_arena_1)GameState_Playing.CurrentLevel).Alert_TauntExecuted(null);

                    introPhase++;
                    introTimer = 0.0f;
                }
            }
            // pause for garbage
            else if (introPhase == 6)
            {
                animFrameX = 6;
                animTimer = 0.0f;

                introTimer += elapsedTimeMilliseconds;

                // Ends the wait as soon as no active B_6_ThrownGarbage is left or the cooldown
                // expires, whichever comes first.
                if (MIRIZOEntityEngine.FindAllActive<B_6_ThrownGarbage>().Count <= 0 ||
                    introTimer >= MIRIZODifficultyEngine.GetValue(B_ValentineBase._tauntCooldownTime))
                {
                    introPhase += 1;
                    introTimer = 0.0f;
                }
            }

            else
            {
                animate_lookAtPlayer();

                animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= INTRO_PAUSE_AFTER_TAUNT)
                {
                    // switch to phase 2

                    var boss = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PI>(Center, Vector2.Zero);
                    // The fight entity starts at this center with the same room bounds and
                    // animation state and is registered with the boss engine; this entity then
                    // dies without counting as a player kill.
                    boss.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                    boss.MatchAnimations(this);
                    boss.IntroJustFinished();
                    MIRIZOBossEngine.GetInstance().RegisterBoss(boss);

                    die(false);
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // Placed after base.Update so the body hitboxes finish each frame at (-7777, -7777),
            // far from anything they could touch.
            hb_bodyT.Teleport(new Vector2(-7777.0f));
            hb_bodyB.Teleport(new Vector2(-7777.0f));
        }

        #endregion

        #region DRAWING

        /// <summary>
        /// Layers are drawn back to front: scarf, arm when armDrawType is Back, body, head when
        /// DrawHead is set, arm when it is Front, then base drawing.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // scarf
            spriteBatch.Draw(spriteSheet, DrawCenter, new Rectangle(686 + animFrameScarfX * 16, 674, 16, 32), DrawColor, scarfRotationRad, new Vector2(8.0f, 28.0f), DrawScale, spriteEffectsScarf, 0.0f);

            // body arm
            if (armDrawType == ArmDrawType.Back) animate_drawArm(spriteBatch);

            // body
            spriteBatch.Draw(spriteSheet, DrawCenter, new Rectangle(AnimFrameX * 50, 88 + animFrameY * 60, 50, 60), DrawColor, bodyRotationRad, new Vector2(25.0f, 30.0f), DrawScale, spriteEffects, 0.0f);

            // head
            if (DrawHead) spriteBatch.Draw(spriteSheet, HeadPosition, new Rectangle(animFrameHeadX * 44, 0, 44, 44), DrawColor, HeadRotationRad, new Vector2(22.0f, 22.0f), DrawScale, SpriteEffects.None, 0.0f);

            // body arm
            if (armDrawType == ArmDrawType.Front) animate_drawArm(spriteBatch);

            base.Draw(spriteBatch);
        }

        #endregion
    }
}
