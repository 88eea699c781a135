/*
 * Runs the Valentine boss's scripted entrance as a phase counter advanced once per Update. It
 * pulls the body back near the arena, eases it to a set height, pauses, laughs, holds a warning
 * pose, plays the taunt and notifies the arena level, waits for thrown garbage to clear, then
 * removes itself. introTimer is zeroed at every phase change, so each phase measures its own
 * elapsed milliseconds. After each base update both body hitboxes are parked far off the arena,
 * and Draw layers scarf, arms, body and head back to front.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics; 
namespace Bleed_II
{
    public class B_ValentineBase_Intro : B_ValentineBase
    {
        /// <summary>
        /// Milliseconds spent in the current phase; every phase advance resets it to 0.
        /// </summary>
        private float introTimer;
        /// <summary>
        /// Phases 0 to 6 select scripted steps; any higher value runs the closing wait that ends in
        /// die.
        /// </summary>
        private int introPhase;



        /// <summary>
        /// Tile and entity collisions are off so the scripted movement below is never stopped by
        /// walls or bodies.
        /// </summary>
        public B_ValentineBase_Intro()
        {
            ignoreAllCollisions = true;
            collidesWithTiles = false;

        }

        /// <summary>
        /// Both counters are reset before the base Initialize, so a reused instance restarts its
        /// script at phase 0.
        /// </summary>
        public override void Initialize()
        {
            introTimer = 0;
            introPhase = 0;
            base.Initialize();
        }

        /// <summary>
        /// Point 72.5% across and 60% down the boss room; only its Y is used. For a room spanning X
        /// 0..1000 and Y 0..800 it gives (725, 480).
        /// </summary>
        private Vector2 TARGET_POSITION
        {
            get
            {
                return new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.725f), 
                    MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.6f));
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {

            MIRIZOStyleEngine.Persist();

            if (introPhase == 0)
            {
                animate_lookAtPlayer();
                animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);

                // This step runs once: the start is limited to 8 tiles beyond either side, 4 tiles
                // above the top and 8 below the bottom, which bounds how far phase 1 must travel.
                center.X = MathHelper.Clamp(Center.X, BossRoom_MinX - (8 * Game1.TileSize), BossRoom_MaxX + (8 * Game1.TileSize));
                center.Y = MathHelper.Clamp(Center.Y, BossRoom_MinY - (4 * Game1.TileSize), BossRoom_MaxY + (8 * Game1.TileSize));

                introPhase++;
                introTimer = 0;
            }
            else if (introPhase == 1)
            {
                animate_lookAtPlayer();
                animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);

                // Left of the two-tile margin, X moves 12.5% of the remaining gap per frame,
                // capped at 24 and scaled by TimeSpeed; a 300 px gap gives 37.5, capped to 24, and
                // a 100 px gap gives 12.5.
                if (Center.X < BossRoom_MinX + (2 * Game1.TileSize))
                {
                    center.X += MathHelper.Clamp(
                        MathHelper.Lerp(Center.X, BossRoom_MinX + (2 * Game1.TileSize), 0.125f) - Center.X,
                        -24f, 24f) * MIRIZOTimeEngine.TimeSpeed;
                }

                if (Center.X > BossRoom_MaxX - (2 * Game1.TileSize))
                {
                    center.X += MathHelper.Clamp(
                        MathHelper.Lerp(Center.X, BossRoom_MaxX - (2 * Game1.TileSize), 0.125f) - Center.X, 
                        -24f, 24f) * MIRIZOTimeEngine.TimeSpeed;
                }

                // Y eases toward the target height the same way, capped at INTRO_RISE_SPEED.
                center.Y += MathHelper.Clamp(
                    MathHelper.Lerp(Center.Y, TARGET_POSITION.Y, 0.125f) - Center.Y,
                    -INTRO_RISE_SPEED, INTRO_RISE_SPEED) * MIRIZOTimeEngine.TimeSpeed;

                // The tolerance scales with TimeSpeed, so at slower time the body must come closer
                // before phase 2 begins.
                if (Math.Abs(Center.Y - TARGET_POSITION.Y) < (8 * MIRIZOTimeEngine.TimeSpeed)) 
                {
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 2)
            {
                animate_lookAtPlayer();
                animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);

                // Easing continues through the pause, so the gap left by phase 1's tolerance still
                // closes.
                center.Y += MathHelper.Clamp(
                    MathHelper.Lerp(Center.Y, TARGET_POSITION.Y, 0.125f) - Center.Y,
                    -INTRO_RISE_SPEED, INTRO_RISE_SPEED) * MIRIZOTimeEngine.TimeSpeed;

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= INTRO_PAUSE_BEFORE_TAUNT)
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Short Laugh", Center, 1f, -99, false);
                    introPhase++;
                    introTimer = 0;
                }

            }
            else if (introPhase == 3)
            {
                // The laugh animates without animate_lookAtPlayer, so the facing stays as it was
                // when the laugh began.
                animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 0, 16);

                introTimer += elapsedTimeMilliseconds;
                // Once TAUNT_LAUGH_TIME has passed, the phase also waits for animFrameX to reach
                // 2, so it ends on that frame rather than mid-cycle.
                if (introTimer >= TAUNT_LAUGH_TIME)
                {
                    if (animFrameX == 2)
                    {
                        introPhase++;
                        introTimer = 0;
                    }
                }
            }
            else if (introPhase == 4)
            {
                // Frame is pinned at 2 with a zero timer, holding the pose while the
                // difficulty-scaled warning time runs.
                animFrameX = 2;
                animTimer = 0;

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= MIRIZODifficultyEngine.GetValue(_tauntWarningTime))
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Taunt", Center, 1f, -99, false);
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 5)
            {
                animate_genericAnimate(elapsedTimeMilliseconds, 3, 6, 0, 16);

                // The arena level is told of the taunt only when it is Level_6_arena_1; on other
                // levels the phase just advances.
                if (animFrameX == 6)
                {
                    if (GameState_Playing.CurrentLevel is Level_6_arena_1)
                    {
                        ((Level_6_arena_1)GameState_Playing.CurrentLevel).Alert_TauntExecuted(null);
                    }

                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 6)
            {
                // Holds frame 6 until no B_6_ThrownGarbage is active or the difficulty-scaled
                // cooldown ends, whichever comes first; with no garbage active it leaves on the
                // first frame.
                animFrameX = 6;
                animTimer = 0;

                introTimer += elapsedTimeMilliseconds;

                if (MIRIZOEntityEngine.FindAllActive<B_6_ThrownGarbage>().Count <= 0 ||
                    introTimer >= MIRIZODifficultyEngine.GetValue(_tauntCooldownTime))
                {
                    introPhase++;
                    introTimer = 0;
                }
            }
            else
            {
                // Last step: idle facing the player, then die(false) after
                // INTRO_PAUSE_AFTER_TAUNT.
                animate_lookAtPlayer();
                animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= INTRO_PAUSE_AFTER_TAUNT)
                {
                    die(false);
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // Done after base.Update, so any position the base gave the hitboxes this frame is
            // replaced by a point far outside the arena.
            hb_bodyT.Teleport(new Vector2(-7777, -7777));
            hb_bodyB.Teleport(new Vector2(-7777, -7777));
        }

        /// <summary>
        /// Each body cell is 50×60 starting at y 88; AnimFrameX 3 with animFrameY 1 selects the
        /// cell at (150, 148). Scarf cells are 16×32 at x 686 plus 16 per frame.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(spriteSheet, DrawCenter, new Rectangle(686 + (animFrameScarfX * 16), 674, 16, 32), DrawColor,
                scarfRotationRad, new Vector2(8f, 28f), DrawScale, spriteEffectsScarf, 0);

            if (armDrawType == ArmDrawType.Back)
            {
                animate_drawArm(spriteBatch);
            }

            spriteBatch.Draw(spriteSheet, DrawCenter, new Rectangle((AnimFrameX * 50), 88 + (animFrameY * 60), 50, 60), DrawColor,
                bodyRotationRad, new Vector2(25, 30), DrawScale, spriteEffects, 0);

            if (DrawHead)
            {
                spriteBatch.Draw(spriteSheet, HeadPosition, new Rectangle(animFrameHeadX * 44, 0, 44, 44), DrawColor, HeadRotationRad,
                    new Vector2(22, 22), DrawScale, SpriteEffects.None, 0f);
            }

            if (armDrawType == ArmDrawType.Front)
            {
                animate_drawArm(spriteBatch);
            }

            base.Draw(spriteBatch);
        }

    }
}
