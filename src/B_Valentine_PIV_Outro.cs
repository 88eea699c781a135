/*
 * Plays a scripted boss defeat as a state machine keyed on outroPhase, with outroTimer counting
 * milliseconds within a phase. A burst of three explosions leads into a hold and a sink to the
 * floor. A landing follows, then a run of breaths and a final collapse. Along the way, a
 * Level_6_arena_1 level is told to start its jumbotron countdown and later to show the KO.
 * IsFinished turns true once phase 11's two-second wait ends; after that, no branch matches and
 * Update only runs the base logic and the hitbox moves.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_Valentine_PIV_Outro : B_ValentineBase
    {
        private float outroTimer;
        /// <summary>
        /// Advanced one step at a time; values past 11 have no branch.
        /// </summary>
        private int outroPhase;

        public B_Valentine_PIV_Outro()
        {
            //core
            ignoreAllCollisions = true;
            collidesWithTiles = false;

        }

        public override void Initialize()
        {
            outroTimer = 0;
            outroPhase = 0;
            // Set again here because phase 4 can switch tile collision on in challenge and endless
            // modes.
            collidesWithTiles = false;

            base.Initialize();
        }

        /// <summary>
        /// True from phase 12, which is reached 2000 ms after the final collapse.
        /// </summary>
        public bool IsFinished { get { return outroPhase > 11; } }

        #region // // // // OUTRO BOUNDS
        /// <summary>
        /// Phase 4 keeps X between 10% and 90% of the room width; for example, a room from 0 to
        /// 1000 gives 100 and 900.
        /// </summary>
        float OUTRO_MIN_X { get { return MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, .1f); } }
        float OUTRO_MAX_X { get { return MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, .9f); } }
        #endregion

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            // Phase 0 runs for one Update. It freezes pose (5,2) and clamps the position to at
            // most 8 tiles past either side and between 4 tiles above the top and 5 tiles above
            // the bottom. It then shakes, flashes and sets off the first blast.
            if (outroPhase == 0)
            {
                //doomedstance and smoke
                animFrameX = 5;
                animFrameY = 2;
                animTimer = 0;
                ShakeIntensity = 16;

                //jump if off screen horiz.
                center.X = MathHelper.Clamp(Center.X,
                    BossRoom_MinX - 8 * Game1.TileSize,
                    BossRoom_MaxX + 8 * Game1.TileSize
                    );
                center.Y = MathHelper.Clamp(Center.Y,
                    BossRoom_MinY - 4 * Game1.TileSize,
                    BossRoom_MaxY - 5 * Game1.TileSize
                    );
                Game1.Camera.Shake(48, .925f);

                GameState_Playing.GetInstance().FlashScreen();
                makeParticle_KOSmoke_Radial();
                MIRIZOAudioEngine.PlaySound("Valentine FINAL HP0 blue explosion bigger", Center, 1, -99, true);


                outroPhase++;
                outroTimer = 0;
            }
            else if (outroPhase == 1 || outroPhase == 2)
            {
                //sink
                animFrameX = 5;
                animFrameY = 2;
                animTimer = 0;
                ShakeIntensity = 16;

                //Timer
                outroTimer += elapsedTimeMilliseconds;
                // Phases 1 and 2 share this branch, so the blast repeats twice more, 475 ms apart,
                // before phase 3 holds for 1250 ms.
                if (outroTimer >= 475)
                {
                    Game1.Camera.Shake(40, .925f);
                    makeParticle_KOSmoke_Radial();
                    MIRIZOAudioEngine.PlaySound("Valentine FINAL HP0 blue explosion bigger", Center, 1, -99, true);


                    outroPhase++;
                    outroTimer = 0;
                }
            }
            else if (outroPhase == 3)
            {
                animFrameX = 5;
                animFrameY = 2;
                animTimer = 0;
                ShakeIntensity = 16;

                outroTimer += elapsedTimeMilliseconds;
                if (outroTimer >= 1250)
                {
                    outroPhase++;
                    outroTimer = 0;
                }
            }
            else if (outroPhase == 4)
            {

                #region // // // // DEATH SINK
                //sink
                animFrameX = 5;
                animFrameY = 2;
                ShakeIntensity = 16;

                center.Y += 4 * MIRIZOTimeEngine.TimeSpeed;
                // Phase 4 sinks 4 px per frame scaled by TimeSpeed. Outside the band, Y is capped
                // 4 tiles above the floor and X eases toward a point one tile inside the nearer
                // edge. The step is a tenth of the gap per frame, capped at 20; for example, a 300
                // px gap gives 30, which is capped to 20.
                if (Center.X < OUTRO_MIN_X
                    || Center.X > OUTRO_MAX_X)
                {
                    //sink
                    if (Center.Y > BossRoom_MaxY - 4 * Game1.TileSize)
                        center.Y = BossRoom_MaxY - 4 * Game1.TileSize;

                    //pick target x
                    var x = OUTRO_MIN_X + Game1.TileSize;
                    if (Center.X > OUTRO_MAX_X)
                        x = OUTRO_MAX_X - Game1.TileSize;

                    //move
                    center.X += MathHelper.Clamp(
                        MathHelper.Lerp(Center.X, x, .1f) - Center.X,
                        -20, 20) * MIRIZOTimeEngine.TimeSpeed;
                }

                //small smoke and explodey sounds
                animTimer += elapsedTimeMilliseconds;
                // Every 142 ms there is a small smoke puff 40 px out along a random vector and a
                // small explosion sound.
                if (animTimer >= 142)
                {
                    Vector2 v = MIRIZOUtility.GetRandomVector2();
                    B_Coop_PII.MakeBlueSmoke(Center + v * 40, v, 4);
                    MIRIZOAudioEngine.PlaySound("Valentine FINAL HP0 blue explosion small", Center, 1, -99, true);
                    animTimer = 0;
                }

                //ground check
                if (GameState_Playing.IsChallengeMode || GameState_Playing.IsEndlessMode)
                {
                    // In challenge and endless modes, tile collision is switched on and landing
                    // waits for OnGround, after which the figure is lifted one tile.
                    collidesWithTiles = true;
                    if (OnGround)
                    {
                        center.Y -= Game1.TileSize;
                        Game1.Camera.Shake(20, .95f);
                        animFrameX = 2;
                        animFrameY = 1;
                        animTimer = 0;
                        ShakeIntensity = 0;
                        makeParticle_KOSmoke_Flat();

                        MIRIZOAudioEngine.PlaySound("Valentine Collapse on ground", Center, 1, -99, true);

                        outroPhase++;
                        outroTimer = 0;
                        animTimer = 0;
                    }
                }
                else if(Center.Y + 96 >= BossRoom_MaxY)
                {
                    // Elsewhere, landing is decided by position: once Center.Y is within 96 px of
                    // the room bottom, it snaps to 88 px above it. Both landing paths set pose
                    // (2,1), stop the sprite shake and move to phase 5.
                    center.Y = BossRoom_MaxY - 88;
                    Game1.Camera.Shake(20, .95f);
                    animFrameX = 2;
                    animFrameY = 1;
                    animTimer = 0;
                    ShakeIntensity = 0;
                    makeParticle_KOSmoke_Flat();

                    MIRIZOAudioEngine.PlaySound("Valentine Collapse on ground", Center, 1, -99, true);

                    outroPhase++;
                    outroTimer = 0;
                    animTimer = 0;
                }

                #endregion
            }
            else if (outroPhase == 5)
            {
                #region // // // // DEATH BREATH

                // Breathing phases 5 to 9 use the same arguments 2, 5, 1, with the last one
                // stepping down from 7 to 3. The breath sound plays on an Update where animFrameX
                // is 2 and animTimer is exactly 0.
                animate_genericAnimate(elapsedTimeMilliseconds, 2, 5, 1, 7);
                if(animFrameX == 2)
                if(animTimer == 0)
                    MIRIZOAudioEngine.PlaySound("Valentine Breathing on ground", Center);

                outroTimer += elapsedTimeMilliseconds;
                if (outroTimer >= 1250)
                {
                    // Only a Level_6_arena_1 level gets the countdown call; on any other level the
                    // phase still advances.
                    if (GameState_Playing.CurrentLevel is Level_6_arena_1)
                        ((Level_6_arena_1)GameState_Playing.CurrentLevel).Jumbotron_BeginCountdown();
                    outroTimer = 0;
                    outroPhase++;
                }
                #endregion
            }
            else if (outroPhase == 6)
            {
                #region // // // // DEATH BREATH 2

                animate_genericAnimate(elapsedTimeMilliseconds, 2, 5, 1, 6);
                if (animFrameX == 2)
                    if (animTimer == 0)
                        MIRIZOAudioEngine.PlaySound("Valentine Breathing on ground", Center);
                // From here on, outroTimer is not reset between phases, so the thresholds add up.
                // Phase 6 ends at 1500 ms; phases 7, 8 and 9 end at 2500, 3500 and 4500, about a
                // second each; phase 10 ends at 6000, about 1.5 s later.
                outroTimer += elapsedTimeMilliseconds;
                if (outroTimer >= 1500)
                {
                    outroPhase++;
                }
                #endregion
            }
            else if(outroPhase == 7)
            {
                #region // // // // DEATH BREATH 3

                animate_genericAnimate(elapsedTimeMilliseconds, 2, 5, 1, 5);
                if (animFrameX == 2)
                    if (animTimer == 0)
                        MIRIZOAudioEngine.PlaySound("Valentine Breathing on ground", Center);
                outroTimer += elapsedTimeMilliseconds;
                if (outroTimer >= 2500)
                {
                    outroPhase++;
                }
                #endregion
            }
            else if (outroPhase == 8)
            {
                #region // // // // DEATH BREATH 4

                animate_genericAnimate(elapsedTimeMilliseconds, 2, 5, 1, 4);
                if (animFrameX == 2)
                    if (animTimer == 0)
                        MIRIZOAudioEngine.PlaySound("Valentine Breathing on ground", Center);

                outroTimer += elapsedTimeMilliseconds;
                if (outroTimer >= 3500)
                {
                    outroPhase++;
                }
                #endregion
            }
            else if (outroPhase == 9)
            {

                #region // // // // DEATH BREATH 5

                animate_genericAnimate(elapsedTimeMilliseconds, 2, 5, 1, 3);
                if (animFrameX == 2)
                    if (animTimer == 0)
                        MIRIZOAudioEngine.PlaySound("Valentine Breathing on ground", Center);

                outroTimer += elapsedTimeMilliseconds;
                if (outroTimer >= 4500)
                {
                    // Leaving for phase 10, which holds pose (5,1) until the running total reaches
                    // 6000 ms.
                    animFrameX = 5;
                    animTimer = 0;
                    outroPhase++;
                }
                #endregion
            }
            else if(outroPhase == 10)
            {
                animFrameX = 5;
                animFrameY = 1;
                animTimer = 0;

                outroTimer += elapsedTimeMilliseconds;
                if (outroTimer >= 6000)
                {
                    // Final collapse: pose (6,1), shake, flat smoke and sound. The timer is reset
                    // for phase 11.
                    Game1.Camera.Shake(24, .9f);
                    animFrameX = 6;
                    animFrameY = 1;
                    makeParticle_KOSmoke_Flat();
                    MIRIZOAudioEngine.PlaySound("Valentine Final Collapse", Center, 1, -99, true);

                    outroPhase++;
                    outroTimer = 0;
                }
            }
            else if(outroPhase == 11)
            {
                outroTimer += elapsedTimeMilliseconds;
                // After two seconds, the KO is shown on a Level_6_arena_1 level and the phase
                // passes 11, which makes IsFinished true.
                if (outroTimer >= 1000 * 2)
                {
                    if (GameState_Playing.CurrentLevel is Level_6_arena_1)
                        ((Level_6_arena_1)GameState_Playing.CurrentLevel).Jumbotron_ShowKO();
                    outroPhase++;
                    outroTimer = 0;
                }
            }


            // base.Update follows the phase logic. The body hitboxes are moved far off after it,
            // so that point is the last position they are given each frame.
            base.Update(elapsedTimeMilliseconds);

            hb_bodyT.Teleport(new Vector2(-7777));
            hb_bodyB.Teleport(new Vector2(-7777));
        }
        

        #region // // // // // DRAW
        /// <summary>
        /// Same layer order as the intro, without the shield. The scarf is skipped for row 1 frames
        /// from 2 upward, which covers the landing pose (2,1), the held pose (5,1) and the collapse
        /// pose (6,1).
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // draw scarf
            if(!(animFrameY == 1 && animFrameX >= 2))
                spriteBatch.Draw(spriteSheet, DrawCenter, new Rectangle(
                    animFrameScarfX * 16 + 686, 
                    674,
                    16,
                    32), DrawColor, scarfRotationRad, new Vector2(8, 28), DrawScale, spriteEffectsScarf, 0);

            // draw back arm
            if (armDrawType == ArmDrawType.Back)
                animate_drawArm(spriteBatch);

            // draw body
            spriteBatch.Draw(spriteSheet, DrawCenter, new Rectangle(
                AnimFrameX * 50,
                88 + animFrameY * 60,
                50,
                60), DrawColor, bodyRotationRad, new Vector2(25, 30), DrawScale, spriteEffects, 0);

            // draw head
            if (DrawHead)
            spriteBatch.Draw(spriteSheet, HeadPosition, new Rectangle(
                    animFrameHeadX * 44,
                    0,
                    44,
                    44), DrawColor, HeadRotationRad, new Vector2(22, 22), DrawScale, SpriteEffects.None, 0);
            
            // draw front arm
            if (armDrawType == ArmDrawType.Front)
                animate_drawArm(spriteBatch);
            
            // cleanupdraw
            base.Draw(spriteBatch);
        }
        #endregion
    }
}
