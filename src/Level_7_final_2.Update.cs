/*
 * Runs the per-frame script for a multi-stage boss level as a state machine: Checkpoint picks the
 * stage and checkpointPhase the step within it, and checkpointTimer accumulates elapsed
 * milliseconds so a step can wait. Each branch steers the camera, clamps the players to the
 * playable area, and moves on either after a set delay or once no active entity of a given boss,
 * intro or outro type is left. ReachedCheckpoint moves to the next stage, and every phase change
 * resets checkpointTimer to zero so the next step times from a clean start. After the stage logic,
 * base.Update always runs, and soundType is then chosen from player one's horizontal position.
 */
using Microsoft.Xna.Framework;
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace Bleed_II
{
    public partial class Level_7_final_2 : Level
    {
        /// <summary>
        /// Delays are counted in real milliseconds through elapsedTimeMilliseconds, while per-frame
        /// motion (camera scroll, falling reticle and nuke, easing) is scaled by
        /// MIRIZOTimeEngine.TimeSpeed, so these two kinds of pacing respond differently if the time
        /// speed changes.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Any Checkpoint value above 4 falls through to the default branch, which holds the
            // final sequence and the move to the next level.
            switch (Checkpoint)
            {
                // Phases 0 to 2 script the players' entry into the first boss room. Phase 3 and
                // above hand control to cameraAndPlayerBehaviour_bossRoomI and wait for the intro
                // entity to finish.
                case 0: // MANTIS CORE PREP/INTRO
                    
                    MIRIZOStyleEngine.Persist();

                    // While the entry is scripted, the camera follows the target here directly.
                    // Only once checkpointPhase exceeds 2 does cameraAndPlayerBehaviour_bossRoomI
                    // take over.
                    if (checkpointPhase <= 2)
                    {
                        #region CAMERA & PLAYERS SLAM INTO BUILDING

                        // The camera follows CameraTarget, clamped on X between BOSS_ROOM_I_MIN_X
                        // plus 18 tiles and 162 tiles, and on Y between BOSS_ROOM_I_MIN_Y plus 10
                        // tiles and 111 tiles. For example, a target at 170 tiles across holds the
                        // camera at 162 tiles.
                        Game1.Camera.OverridePosition(new Vector2(
                            MathHelper.Clamp(Game1.CameraTarget.X, BOSS_ROOM_I_MIN_X + 18 * Game1.TileSize, 162 * Game1.TileSize),
                            MathHelper.Clamp(Game1.CameraTarget.Y, BOSS_ROOM_I_MIN_Y + 10 * Game1.TileSize, 111 * Game1.TileSize)),
                            7001, 1.0f, 0.05f);

                        // Phase 0 holds the players at the start point for 400 ms, then launches
                        // them. The mirroring code below this timer runs every frame of the phase,
                        // including the launch frame itself.
                        if (checkpointPhase == 0)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;

                            if (checkpointTimer >= 400.0f)
                            {
                                cine_playerOne.Weightless = false;
                                cine_playerOne.Velocity = new Vector2(-16.0f, -14.0f);
                                Game1.Player.PlaySound_Jump();

                                if (Game1.IsCoop)
                                {
                                    cine_playerTwo.Weightless = false;
                                    cine_playerTwo.Velocity = new Vector2(-14.0f, -12.0f);
                                    Game1.PlayerTwo.PlaySound_Jump();
                                }

                                // Ten debris particles spawn around tile (175,108). The source
                                // rectangle's Y is 60 plus 0 to 3 times 20, so it is one of 60,
                                // 80, 100 or 120. The speed factor is 12 to 19, because
                                // Random.Next excludes its upper bound, and the spin is -12 to -5
                                // degrees.
                                Vector2 emitPosition = new Vector2(175, 108) * Game1.TileSize;
                                for (int i = 0; i < 10; i++)
                                {
                                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                                        emitPosition + MIRIZOUtility.GetRandomVector2() * 96.0f,
                                        MIRIZOUtility.GetRandomVector2(-50, -20) * (float)Game1.RandomNumber.Next(12, 20),
                                        2.5f,
                                        new Rectangle(770, 60 + Game1.RandomNumber.Next(0, 4) * 20, 20, 20),
                                        null,
                                        Color.White,
                                        255,
                                        0.0f,
                                        MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2()),
                                        MathHelper.ToRadians(Game1.RandomNumber.Next(-12, -4)),
                                        4.0f,
                                        1.0f,
                                        1,
                                        0,
                                        false,
                                        0,
                                        2000,
                                        true,
                                        false);
                                }

                                MIRIZOAudioEngine.PlaySound(
                                    "Segment Slider Glass Break",
                                    null,
                                    0.9f,
                                    -99.0f,
                                    false);

                                Game1.Player.PlaySound_Jump();
                                Game1.Camera.Shake(24.0f, 0.95f);

                                checkpointTimer = 0.0f;
                                checkpointPhase++;
                            }
                            Game1.Player.MarkAs_InCutscene(false);
                            cine_playerOne.Teleport(new Vector2(175.25f, 109) * Game1.TileSize);
                            Game1.Player.Teleport(cine_playerOne.Center);
                            Game1.Player.Velocity = cine_playerOne.Velocity;
                            Game1.Player.SetFacingDirection(false);

                            if (Game1.IsCoop)
                            {
                                Game1.PlayerTwo.MarkAs_InCutscene(false);
                                cine_playerTwo.Teleport(new Vector2(176.25f, 109) * Game1.TileSize);
                                Game1.PlayerTwo.Teleport(cine_playerTwo.Center);
                                Game1.PlayerTwo.Velocity = cine_playerTwo.Velocity;
                                Game1.PlayerTwo.SetFacingDirection(false);
                            }
                        }

                        else if (checkpointPhase == 1)
                        {
                            if (cine_playerOne.Center.X < 170 * Game1.TileSize ||
                                cine_playerOne.Center.Y > 115 * Game1.TileSize)
                            {
                                cine_playerOne.Weightless = true;
                                cine_playerOne.Teleport(new Vector2(-9999.0f));

                                cine_playerTwo.Weightless = true;
                                cine_playerTwo.Teleport(new Vector2(-9999.0f));

                                closeIntroBuilding();

                                checkpointPhase++;
                                checkpointTimer = 0.0f;
                            }
                            else
                            {
                                Game1.Player.MarkAs_InCutscene(false);
                                // The horizontal speed is forced back to -16 every frame while
                                // vertical speed is left to physics, so the flight keeps a steady
                                // leftward pace as it falls.
                                cine_playerOne.Velocity =
                                    new Vector2(-16.0f, cine_playerOne.Velocity.Y);
                                cine_playerOne.GenericAnimate(elapsedTimeMilliseconds, 0, 12, 12, 2);
                                Game1.Player.Teleport(cine_playerOne.Center);
                                Game1.Player.Velocity = cine_playerOne.Velocity;
                                Game1.Player.SetFacingDirection(false);

                                if (Game1.IsCoop)
                                {
                                    Game1.PlayerTwo.MarkAs_InCutscene(false);
                                    cine_playerTwo.Velocity =
                                        new Vector2(-14.0f, cine_playerTwo.Velocity.Y);
                                    cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds, 0, 12, 12, 2);
                                    Game1.PlayerTwo.Teleport(cine_playerTwo.Center);
                                    Game1.PlayerTwo.Velocity = cine_playerTwo.Velocity;
                                    Game1.PlayerTwo.SetFacingDirection(false);
                                }
                            }
                        }
                        else
                        {
                            // Player bound
                            if (Game1.Player.Center.Y < BOSS_ROOM_I_MIN_Y - 2 * Game1.TileSize)
                                Game1.Player.Teleport(new Vector2(Game1.Player.Center.X, BOSS_ROOM_I_MIN_Y - 2 * Game1.TileSize));
                            if (Game1.Player.Center.X < BOSS_ROOM_I_MIN_X - 1 * Game1.TileSize)
                                Game1.Player.Teleport(new Vector2(BOSS_ROOM_I_MIN_X - 1 * Game1.TileSize, Game1.Player.Center.Y));
                            if (Game1.IsCoop)
                            {
                                if (Game1.PlayerTwo.Center.Y < BOSS_ROOM_I_MIN_Y - 2 * Game1.TileSize)
                                    Game1.PlayerTwo.Teleport(
                                        new Vector2(Game1.PlayerTwo.Center.X, BOSS_ROOM_I_MIN_Y - 2 * Game1.TileSize));
                                if (Game1.PlayerTwo.Center.X < BOSS_ROOM_I_MIN_X - 1 * Game1.TileSize)
                                    Game1.PlayerTwo.Teleport(
                                        new Vector2(BOSS_ROOM_I_MIN_X - 1 * Game1.TileSize, Game1.PlayerTwo.Center.Y));
                            }


                            // Respawn
                            int respawnX = (int)MathHelper.Lerp(BOSS_ROOM_I_MIN_X, BOSS_ROOM_I_MAX_X, 0.5f);
                            // The intro starts only once every player in play is left of the
                            // room's horizontal midpoint. With room bounds of 1000 and 3000
                            // pixels, respawnX is 2000, and in co-op both players must be below
                            // that X. Lerp gives a float, and the cast truncates it.
                            if (Game1.Player.Center.X < respawnX &&
                                (!Game1.IsCoop || Game1.PlayerTwo.Center.X < respawnX))
                            {
                                mantisCoreIntro.Activate();
                                checkpointPhase++;
                                checkpointTimer = 0.0f;
                            }
                        }

                        #endregion
                    }
                    else
                    {
                        // The stage ends when FindAllActive finds no active B_MantisCoreII_Intro,
                        // meaning the intro has deactivated itself. Until then, this branch runs
                        // every frame.
                        cameraAndPlayerBehaviour_bossRoomI();

                        if (MIRIZOEntityEngine.FindAllActive<B_MantisCoreII_Intro>().Count <= 0)
                            ReachedCheckpoint();
                    }
                    break;

                // The boss stage has three phases. Phase 0 waits for no active B_MantisCoreII,
                // phase 1 for no active B_MantisCoreII_Outro, and phase 2 waits one more second
                // before ReachedCheckpoint.
                case 1: // MANTIS CORE
                    cameraAndPlayerBehaviour_bossRoomI();

                    if (checkpointPhase == 0)
                    {
                        if (MIRIZOEntityEngine.FindAllActive<B_MantisCoreII>().Count <= 0)
                        {
                            checkpointPhase++;
                            checkpointTimer = 0.0f;
                        }
                    }
                    else if (checkpointPhase == 1)
                    {
                        if (MIRIZOEntityEngine.FindAllActive<B_MantisCoreII_Outro>().Count <= 0)
                        {
                            checkpointPhase++;
                            checkpointTimer = 0.0f;
                        }
                    }
                    else
                    {
                        MIRIZOStyleEngine.Persist();

                        checkpointTimer += elapsedTimeMilliseconds;

                        if (checkpointTimer >= 1000.0f)
                        {
                            ReachedCheckpoint();
                        }
                    }
                    break;

                // levelInfo is reassigned to L73 every frame of this stage, not only on entry.
                case 2: // POST MANTIS CORE SKYWALK BUILDING KO + WHALE CORE PRE-BOSS INTRO
                    this.levelInfo = LevelIdentifier.L73;
                    MIRIZOStyleEngine.Persist();

                    // In this stage the players are boxed relative to the current camera view
                    // rather than the room. They are kept 384 px in from each side of the view and
                    // no higher than 3 tiles below the room's top. With a view from 2000 to 3920,
                    // X stays between 2384 and 3536.
                    int play65Y = BOSS_ROOM_I_MIN_Y + 3 * Game1.TileSize;
                    int play65MinX = ((int)Game1.Camera.ViewArea.Left) + 384;
                    int play65MaxX = ((int)Game1.Camera.ViewArea.Right) - 384;

                    if (Game1.Player.Center.Y < play65Y)
                    {
                        Game1.Player.Teleport(new Vector2(Game1.Player.Center.X, play65Y));
                    }
                    if (Game1.Player.Center.X < play65MinX)
                    {
                        Game1.Player.Teleport(new Vector2(play65MinX, Game1.Player.Center.Y));
                    }
                    if (Game1.Player.Center.X > play65MaxX)
                    {
                        Game1.Player.Teleport(new Vector2(play65MaxX, Game1.Player.Center.Y));
                    }

                    if (Game1.IsCoop)
                    {
                        if (Game1.PlayerTwo.Center.Y < play65Y)
                        {
                            Game1.PlayerTwo.Teleport(new Vector2(Game1.PlayerTwo.Center.X, play65Y));
                        }
                        if (Game1.PlayerTwo.Center.X < play65MinX)
                        {
                            Game1.PlayerTwo.Teleport(new Vector2(play65MinX, Game1.PlayerTwo.Center.Y));
                        }
                        if (Game1.PlayerTwo.Center.X > play65MaxX)
                        {
                            Game1.PlayerTwo.Teleport(new Vector2(play65MaxX, Game1.PlayerTwo.Center.Y));
                        }
                    }

                    // Phase 0 keeps the normal room camera for one second, then records the
                    // camera's X in preBossCameraX. The next phases use that value to freeze the
                    // camera horizontally.
                    if (checkpointPhase == 0)
                    {
                        cameraAndPlayerBehaviour_bossRoomI();

                        checkpointTimer += elapsedTimeMilliseconds;
                        if (checkpointTimer >= 1000.0f)
                        {
                            this.preBossCameraX = (float)Game1.Camera.Center.X;
                            checkpointTimer = 0.0f;
                            checkpointPhase++;
                        }
                    }
                    else if (checkpointPhase == 1)
                    {
                        // The camera is fixed at the recorded X, 8 tiles above the room's bottom
                        // edge, while the ground shakes.
                        Game1.Camera.OverridePosition(
                            new Vector2(preBossCameraX, BOSS_ROOM_I_MAX_Y - 8 * Game1.TileSize),
                            7203,
                            0.05f,
                            0.05f);

                        float delayMs = 500.0f;

                        checkpointTimer += elapsedTimeMilliseconds;

                        // The shake grows linearly over the 500 ms delay. At 250 ms the magnitude
                        // is 16, and at 500 ms it is 32.
                        Game1.Camera.Shake((checkpointTimer / delayMs) * 32.0f, 0.95f);

                        if (checkpointTimer >= delayMs)
                        {
                            this.whaleCorePreBossIntro.Activate();
                            this.whaleCorePreBossIntro.Teleport(
                                new Vector2(
                                MathHelper.Lerp((float)BOSS_ROOM_I_MIN_X, (float)BOSS_ROOM_I_MAX_X, 0.65f)
                                , BOSS_ROOM_I_MAX_Y + 8 * Game1.TileSize));

                            // The laugh is skipped when Game1.IsRivalInUse is true. It is placed
                            // at the intro's X and at the height the intro will rise to.
                            if (!Game1.IsRivalInUse)
                            {
                                MIRIZOAudioEngine.PlaySound("Rival Laugh",
                                    new Vector2(whaleCorePreBossIntro.Center.X, BOSS_ROOM_I_MAX_Y - 15 * Game1.TileSize),
                                    1.1f, -99.0f, false);
                            }

                            Game1.Camera.Shake(64.0f, 0.975f);

                            checkpointTimer = 0;
                            checkpointPhase++;
                        }
                    }
                    else if (checkpointPhase == 2)
                    {
                        Game1.Camera.OverridePosition(
                            new Vector2(preBossCameraX, BOSS_ROOM_I_MAX_Y - 8 * Game1.TileSize),
                            7203,
                            0.05f,
                            0.05f);

                        // Each frame the whale moves 10% of its remaining distance to whaleYDest,
                        // capped at 40 px and then scaled by TimeSpeed. At 736 px below the target
                        // the 73.6 px step is capped to 40, and at 200 px the step is 20, so the
                        // rise slows as it closes in.
                        float whaleYDest = BOSS_ROOM_I_MAX_Y - 15 * Game1.TileSize;

                        float whaleYu = MathHelper.Lerp(whaleCorePreBossIntro.Center.Y, whaleYDest, 0.1f);
                        float whalePingY = MathHelper.Clamp((float)whaleYu - whaleCorePreBossIntro.Center.Y, -40f, 40f);

                        whaleCorePreBossIntro.Teleport(new Vector2(
                            whaleCorePreBossIntro.Center.X,
                            whaleCorePreBossIntro.Center.Y + (whalePingY * MIRIZOTimeEngine.TimeSpeed)));
                        // The 800 ms hold only counts while the whale is within 8 px, scaled by
                        // TimeSpeed, of its destination. The timer is not reset if it drifts out
                        // again.
                        if (Math.Abs(whaleCorePreBossIntro.Center.Y - whaleYDest) < 8.0f * MIRIZOTimeEngine.TimeSpeed)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 800.0f)
                            {
                                checkpointTimer = 0.0f;
                                checkpointPhase++;
                            }
                        }
                    }
                    else if (checkpointPhase == 3)
                    {
                        // Phase 3 pans the camera left 11 px per TimeSpeed unit each frame until
                        // it reaches CHASE_CAMERA_X. At that point the whale is made dangerous,
                        // and missiles whose left edge lies beyond 256 px from the view's right
                        // side are removed.
                        this.preBossCameraX -= 11.0f * MIRIZOTimeEngine.TimeSpeed;
                        if (this.preBossCameraX <= CHASE_CAMERA_X)
                        {
                            this.preBossCameraX = CHASE_CAMERA_X;
                            whaleCorePreBossIntro.MarkAs_Dangerous();

                            foreach (B_WhaleCore_Missile missle in
                                MIRIZOEntityEngine.FindAllActive<B_WhaleCore_Missile>())
                            {
                                if (missle.MinX > Game1.Camera.ViewArea.Right - 256)
                                    missle.KillMe();
                            }

                            checkpointPhase++;
                            checkpointTimer = 0.0f;
                        }

                        Game1.Camera.OverridePosition(
                            new Vector2(preBossCameraX, BOSS_ROOM_I_MAX_Y - 8 * Game1.TileSize),
                            7204,
                            1.0f,
                            0.05f);

                        // During the pan the whale is kept between CHASE_MIN_X plus 42 tiles and
                        // 256 px in from the view's right edge. Because that edge moves left with
                        // the camera, the whale is pushed along with the scroll.
                        float chaseMinX = CHASE_MIN_X + 42 * Game1.TileSize;
                        float chaseMaxX =
                            (float)(Game1.Camera.ViewArea.Right - 256);

                        if (whaleCorePreBossIntro.Center.X > chaseMaxX)
                            whaleCorePreBossIntro.Teleport(
                                new Vector2(chaseMaxX, whaleCorePreBossIntro.Center.Y));
                        if (whaleCorePreBossIntro.Center.X < chaseMinX)
                            whaleCorePreBossIntro.Teleport(
                                new Vector2(chaseMinX, whaleCorePreBossIntro.Center.Y));

                        // The whale is also made dangerous early if its right edge reaches within
                        // 128 px of the view's right edge, before the pan has finished.
                        if (whaleCorePreBossIntro.MaxX > Game1.Camera.ViewArea.Right - 128)
                            whaleCorePreBossIntro.MarkAs_Dangerous();
                    }
                    else
                    {
                        // The last phase of this stage pins both the camera and the whale at the
                        // end of the pan while the view zooms out.
                        Game1.Camera.OverridePosition(
                            new Vector2(
                                (float)CHASE_CAMERA_X,
                                BOSS_ROOM_I_MAX_Y - 8 * Game1.TileSize),
                            7204,
                            1.0f,
                            0.05f);

                        whaleCorePreBossIntro.Teleport(
                            new Vector2(
                                CHASE_MIN_X + 42 * Game1.TileSize,
                                whaleCorePreBossIntro.Center.Y));

                        // Missiles are cleared in a band around the top of the view, from 384 px
                        // above it to 128 px below it, but only left of 80% of the view's width.
                        // Missiles on the far right are kept.
                        foreach (B_WhaleCore_Missile missle in
                            MIRIZOEntityEngine.FindAllActive<B_WhaleCore_Missile>())
                        {
                            if (missle.Center.Y < Game1.Camera.ViewArea.Top + 128 &&
                                missle.Center.Y > Game1.Camera.ViewArea.Top - 384 &&
                                missle.Center.X < MathHelper
                                    .Lerp(Game1.Camera.ViewArea.Left, Game1.Camera.ViewArea.Right, 0.8f))
                                missle.KillMe();
                        }

                        checkpointTimer += elapsedTimeMilliseconds;

                        float delay = 500;

                        // Zoom moves from LevelZoom to 0.425 over the 500 ms delay, with the
                        // fraction clamped to 1. At 250 ms it sits halfway between them.
                        Game1.Camera.OverrideZoom(
                            MathHelper.Lerp(
                            this.LevelZoom,
                            0.425f,
                            MathHelper.Clamp((checkpointTimer / delay), 0.0f, 1.0f)));

                        if (checkpointTimer >= delay)
                        {
                            // The pre-boss is spawned with the four chase bounds, and the stage
                            // ends in the same frame.
                            this.whaleCorePreBossIntro.Alert_SpawnPreBoss(
                                CHASE_MIN_X,
                                CHASE_MAX_X,
                                CHASE_MIN_Y,
                                CHASE_MAX_Y);
                            ReachedCheckpoint();
                        }
                    }
                    break;

                case 3: // WHALE CORE PRE-BOSS BATTLE + WHALE CORE BUILDING DESTRUCTION + WHALE CORE INTRO

                    // Phase 0 runs the chase until player one is both above 32 tiles and left of
                    // 96 tiles. Player two's position is not checked.
                    if (checkpointPhase == 0)
                    {
                        cameraAndPlayerBehaviour_chase();

                        if (Game1.Player.Center.Y < 32 * Game1.TileSize)
                        {
                            if (Game1.Player.Center.X < 96 * Game1.TileSize)
                            {
                                // FindAll is used here rather than FindAllActive, so Dismiss is
                                // called on every B_WhaleCore_PreBoss the engine returns from that
                                // call.
                                foreach (B_WhaleCore_PreBoss whalePreBoss in
                                    MIRIZOEntityEngine.FindAll<B_WhaleCore_PreBoss>())
                                {
                                    whalePreBoss.Dismiss();
                                }
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                    }
                    else if (checkpointPhase == 1)
                    {
                        MIRIZOStyleEngine.Persist();

                        // While player one is below 32 tiles or right of 90 tiles, the chase
                        // camera and limits still apply. Otherwise the camera trails 8 tiles left
                        // of the target at a fixed height of 23 tiles.
                        if (Game1.Player.Center.Y > 32 * Game1.TileSize
                        || Game1.Player.Center.X > 90 * Game1.TileSize)
                        {
                            cameraAndPlayerBehaviour_chase();
                        }
                        else
                        {
                            Game1.Camera.OverridePosition(
                                new Vector2(
                                    Game1.CameraTarget.X - 8 * Game1.TileSize,
                                    23 * Game1.TileSize),
                                7301,
                                0.035f,
                                0.05f);

                            // In that case players are kept no higher than CHASE_MIN_Y and no
                            // further left than BOSS_ROOM_II_MIN_X.
                            int play65y = CHASE_MIN_Y;
                            if (Game1.Player.Center.Y < play65y)
                            {
                                Game1.Player.Teleport(new Vector2(Game1.Player.Center.X, play65y));
                            }
                            if (Game1.Player.Center.X < BOSS_ROOM_II_MIN_X)
                            {
                                Game1.Player.Teleport(new Vector2(BOSS_ROOM_II_MIN_X, Game1.Player.Center.Y));
                            }
                            if (Game1.IsCoop)
                            {
                                if (Game1.PlayerTwo.Center.Y < play65y)
                                {
                                    Game1.PlayerTwo.Teleport(new Vector2(Game1.PlayerTwo.Center.X, play65y));
                                }
                                if (Game1.PlayerTwo.Center.X < BOSS_ROOM_II_MIN_X)
                                {
                                    Game1.PlayerTwo.Teleport(new Vector2(BOSS_ROOM_II_MIN_X, Game1.PlayerTwo.Center.Y));
                                }
                            }
                        }

                        // Missiles that have moved more than 128 px past the view's right edge are
                        // removed each frame of this phase.
                        foreach (B_WhaleCore_Missile missle in
                            MIRIZOEntityEngine.FindAllActive<B_WhaleCore_Missile>())
                        {
                            if (missle.MinX > Game1.Camera.ViewArea.Right + 128)
                                missle.KillMe();
                        }

                        // Respawn
                        int reset_play65 = (int)MathHelper.Lerp(BOSS_ROOM_II_MIN_X, BOSS_ROOM_II_MAX_X, 0.8f);
                        // The whale intro starts once every player in play is left of 80% across
                        // room II. With room bounds of 1000 and 3000 pixels, that threshold is
                        // 2600.
                        if (Game1.Player.Center.X < reset_play65 &&
                            (!Game1.IsCoop || Game1.PlayerTwo.Center.X < reset_play65))
                        {
                            whaleCoreIntro.Activate();
                            checkpointPhase++;
                            checkpointTimer = 0.0f;
                        }
                    }
                    else
                    {
                        MIRIZOStyleEngine.Persist();

                        cameraAndPlayerBehaviour_bossRoomII();

                        // Phase 2 and above run the room II behaviour until no active
                        // B_WhaleCore_Intro remains, then end the stage.
                        if (MIRIZOEntityEngine.FindAllActive<B_WhaleCore_Intro>().Count <= 0)
                            ReachedCheckpoint();
                    }
                    break;

                case 4: // WHALE CORE
                    // levelInfo is set to L74 each frame. The stage waits first for the boss and
                    // then for its outro to have no active instances.
                    this.levelInfo = LevelIdentifier.L74;

                    cameraAndPlayerBehaviour_bossRoomII();
                    if (checkpointPhase == 0)
                    {
                        if (MIRIZOEntityEngine.FindAllActive<B_WhaleCore>().Count <= 0)
                        {
                            checkpointPhase++;
                            checkpointTimer = 0.0f;
                        }
                    }
                    else
                    {
                        MIRIZOStyleEngine.Persist();

                        if (MIRIZOEntityEngine.FindAllActive<B_WhaleCore_Outro>().Count <= 0)
                            ReachedCheckpoint();
                    }
                    break;

                default: // WHALE CORE POST-BOSS SKYWALK BUILDING KO
                    // The reticle's looping sound cue is updated every frame of the final sequence
                    // from ReticlePosition, and the zoom is held at 0.45.
                    loopingCue_reticle.Update(this.ReticlePosition, 0.0f, 1.0f, 15.0f);

                    MIRIZOStyleEngine.Persist();
                    Game1.Camera.OverrideZoom(0.45f);

                    // Players are kept inside room II widened by one tile on each side, and no
                    // higher than 2 tiles above its top edge.
                    int playerY = BOSS_ROOM_II_MIN_Y - 2 * Game1.TileSize;
                    int playerMinX = BOSS_ROOM_II_MIN_X - 1 * Game1.TileSize;
                    int playerMaxX = BOSS_ROOM_II_MAX_X + 1 * Game1.TileSize;

                    if (Game1.Player.Center.Y < playerY)
                    {
                        Game1.Player.Teleport(new Vector2(Game1.Player.Center.X, playerY));
                    }
                    if (Game1.Player.Center.X < playerMinX)
                    {
                        Game1.Player.Teleport(new Vector2(playerMinX, Game1.Player.Center.Y));
                    }
                    if (Game1.Player.Center.X > playerMaxX)
                    {
                        Game1.Player.Teleport(new Vector2(playerMaxX, Game1.Player.Center.Y));
                    }

                    if (Game1.IsCoop)
                    {
                        if (Game1.PlayerTwo.Center.Y < playerY)
                        {
                            Game1.PlayerTwo.Teleport(new Vector2(Game1.PlayerTwo.Center.X, playerY));
                        }
                        if (Game1.PlayerTwo.Center.X < playerMinX)
                        {
                            Game1.PlayerTwo.Teleport(new Vector2(playerMinX, Game1.PlayerTwo.Center.Y));
                        }
                        if (Game1.PlayerTwo.Center.X > playerMaxX)
                        {
                            Game1.PlayerTwo.Teleport(new Vector2(playerMaxX, Game1.PlayerTwo.Center.Y));
                        }
                    }

                    // Phases 0 to 3 play the targeting and nuke sequence with a camera clamped to
                    // room II. Phase 4 and above play the fall through the broken skywalk.
                    if (checkpointPhase <= 3)
                    {
                        Game1.Camera.OverridePosition(
                            new Vector2(
                                MathHelper.Clamp(
                                    Game1.CameraTarget.X,
                                    BOSS_ROOM_II_MIN_X + 18 * Game1.TileSize,
                                    BOSS_ROOM_II_MAX_X - 18 * Game1.TileSize),
                                MathHelper.Clamp(
                                    Game1.CameraTarget.Y + 4 * Game1.TileSize,
                                    BOSS_ROOM_II_MIN_Y + 10 * Game1.TileSize,
                                    BOSS_ROOM_II_MAX_Y - 7 * Game1.TileSize)),
                            7501,
                            0.05f,
                            0.05f);

                        // Phase 0 resets all reticle and nuke state every frame and parks both at
                        // -9999. After 500 ms the reticle is placed 128 px above the view, ready
                        // to drop in.
                        if (checkpointPhase == 0)
                        {
                            this.reticleOffset = 32.0f;
                            this.reticleAlpha = 0.0f;
                            this.reticleAnimFrameY = 0;
                            this.reticleAnimTimer = 0.0f;

                            this.nukePositionY = -9999.0f;
                            this.reticlePositionY = -9999.0f;

                            // Wait.
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 500.0f)
                            {
                                reticlePositionY = Game1.Camera.ViewArea.Top - 128;
                                checkpointPhase++;
                                checkpointTimer = 0.0f;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            // The reticle fades in 16 alpha per TimeSpeed unit, clamped to 255, so
                            // at TimeSpeed 1 it is fully opaque after 16 frames. Its offset eases
                            // 15% of the way to zero per step.
                            this.reticleAlpha = MathHelper.Clamp(this.reticleAlpha + 16.0f * MIRIZOTimeEngine.TimeSpeed, 0.0f, 255.0f);
                            this.reticleOffset = MathHelper.Lerp(reticleOffset, 0.0f, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                            float destY = this.be_skywalk.CenterFinal.Y - 9 * Game1.TileSize;

                            // The reticle falls 24 px per step, spinning fast, until it is within
                            // 48 px of destY, 9 tiles above the skywalk's final centre. It then
                            // snaps to destY and spins slowly. After 300 ms, and only once alpha
                            // is full, it confirms and moves on.
                            if (reticlePositionY >= destY - 48.0f)
                            {
                                this.reticlePositionY = destY;
                                this.reticleRotationDeg += 1.5f * MIRIZOTimeEngine.TimeSpeed;

                                checkpointTimer += elapsedTimeMilliseconds;
                                if (checkpointTimer >= 300.0f)
                                {
                                    if (reticleAlpha >= 255.0f)
                                    {
                                        MIRIZOAudioEngine.PlaySound("Semi Core Aim Confirm", null, 1.0f,
                                            -99.0f, false);
                                        // The confirm sets frame 2 directly, so phase 2 starts on
                                        // its own frame pair without waiting for a wrap.
                                        reticleAnimFrameY = 2;
                                        reticleAnimTimer = 0.0f;
                                        checkpointTimer = 0.0f;
                                        checkpointPhase++;
                                    }
                                }
                            }
                            else
                            {
                                this.reticlePositionY += 24.0f * MIRIZOTimeEngine.TimeSpeed;
                                this.reticleRotationDeg += 6.5f * MIRIZOTimeEngine.TimeSpeed;
                            }

                            // Every 200 ms the frame steps forward, and reaching 2 wraps back to
                            // 0, so the reticle alternates between frames 0 and 1 in this phase.
                            reticleAnimTimer += elapsedTimeMilliseconds;

                            if (reticleAnimTimer >= 200.0f)
                            {
                                reticleAnimFrameY++;
                                reticleAnimTimer = 0.0f;
                            }

                            if (reticleAnimFrameY < 0 || reticleAnimFrameY > 1)
                            {
                                reticleAnimFrameY = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            this.reticleRotationDeg += 1.5f * MIRIZOTimeEngine.TimeSpeed;
                            // The timer runs three times faster here, so frames 2 and 3 alternate
                            // about every 67 ms. The range check wraps 4 back to 2.
                            reticleAnimTimer += elapsedTimeMilliseconds * 3.0f;

                            if (reticleAnimTimer >= 200.0f)
                            {
                                reticleAnimFrameY++;
                                reticleAnimTimer = 0.0f;
                            }

                            if (reticleAnimFrameY < 2 || reticleAnimFrameY > 3)
                            {
                                reticleAnimFrameY = 2;
                            }

                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 600.0f)
                            {
                                // After 600 ms the reticle is hidden and parked, and the nuke is
                                // placed 256 px above the view to begin its fall.
                                reticleAlpha = 0.0f;
                                reticlePositionY = -9999.0f;
                                nukePositionY = Game1.Camera.ViewArea.Top - 256;

                                checkpointTimer = 0.0f;
                                checkpointPhase++;
                            }
                        }
                        else
                        {
                            // The nuke falls 64 px per TimeSpeed unit. Each time more than 25 ms
                            // has passed, it emits a fire-trail particle 160 px above itself, at
                            // -96 to 95 px around the skywalk's X, and advances its frame, which
                            // cycles 0 to 2.
                            nukePositionY += 64.0f * MIRIZOTimeEngine.TimeSpeed;

                            nukeAnimTimer += elapsedTimeMilliseconds;
                            if (nukeAnimTimer > 25.0f)
                            {
                                MIRIZOParticleEngine.GetInstance().Make_FireTrail(
                                    new Vector2(be_skywalk.CenterFinal.X + Game1.RandomNumber.Next(-96,96), nukePositionY - 160.0f), new Vector2(0.0f, -16.0f), true, true);

                                nukeAnimFrameX++;
                                nukeAnimTimer = 0.0f;
                            }

                            if (nukeAnimFrameX < 0 || nukeAnimFrameX > 2)
                            {
                                nukeAnimFrameX = 0;
                            }

                            // Once the nuke is within 96 px of BOSS_ROOM_II_MAX_Y it detonates:
                            // explosion particles, rumble, openOutroSkywalk and a heavy shake, and
                            // the nuke is parked again.
                            if (nukePositionY > BOSS_ROOM_II_MAX_Y - 96)
                            {
                                Boss.MakeParticle_FinalExplosion(
                                    new Vector2(be_skywalk.CenterFinal.X, nukePositionY),
                                    false,
                                    256,
                                    true,
                                    0.0f,
                                    true,
                                    false);

                                MIRIZOAudioEngine.PlaySound(
                                    "Rumble Rock Long",
                                    new Vector2(be_skywalk.CenterFinal.X, nukePositionY),
                                    1.0f,
                                    -99.0f,
                                    false);

                                openOutroSkywalk();

                                Game1.Camera.Shake(128.0f, 0.96f);

                                nukePositionY = -9999.0f;
                                nukeAnimTimer = 0.0f;
                                // Setting the frame to 1 here starts the explosion chain in the
                                // outro branch, which uses nukeAnimFrameX as its step counter.
                                nukeAnimFrameX = 1;

                                // Knock 'em off their feet.
                                if (Game1.Player.OnGround)
                                    Game1.Player.Velocity = new Vector2(Game1.Player.Velocity.X, -20.0f);

                                // Only players standing on the ground are thrown upward. Their
                                // horizontal speed is kept and their vertical speed is set to -20.
                                if (Game1.IsCoop && Game1.PlayerTwo.OnGround)
                                    Game1.PlayerTwo.Velocity = new Vector2(Game1.PlayerTwo.Velocity.X, -20.0f);

                                checkpointPhase++;
                                checkpointTimer = 0.0f;
                            }
                        }
                    }
                    else // The outro cutscene
                    {
                        // In the outro the camera's lower Y limit becomes 18 tiles above
                        // pylonsBottomY instead of the room's bottom, so the view stays above the
                        // pylons while the players fall.
                        int pylonsBottomY = 55 * Game1.TileSize;

                        Game1.Camera.OverridePosition(
                            new Vector2(
                                MathHelper.Clamp(
                                    Game1.CameraTarget.X,
                                    BOSS_ROOM_II_MIN_X + 18 * Game1.TileSize,
                                    BOSS_ROOM_II_MAX_X - 18 * Game1.TileSize),
                                MathHelper.Clamp(
                                    Game1.CameraTarget.Y + 4 * Game1.TileSize,
                                    BOSS_ROOM_II_MIN_Y + 10 * Game1.TileSize,
                                    pylonsBottomY - 18 * Game1.TileSize)),
                            7502,
                            0.05f,
                            0.05f);

                        // Every 64 ms a pair of explosions fires along the room's bottom edge, at
                        // the skywalk's centre minus and plus nukeAnimFrameX times 224 px.
                        // Starting from 1, frames 1 to 8 give eight pairs spreading out to 1792 px
                        // over about 512 ms.
                        if (nukeAnimFrameX < 9)
                        {
                            nukeAnimTimer += elapsedTimeMilliseconds;

                            if (nukeAnimTimer >= 64.0f)
                            {
                                MIRIZOParticleEngine.GetInstance().Make_Explosion(
                                    new Vector2((float)be_skywalk.CenterFinal.X - ((float)nukeAnimFrameX * 224),
                                    (float)BOSS_ROOM_II_MAX_Y), 7, 6.0f);
                                MIRIZOParticleEngine.GetInstance().Make_Explosion(
                                    new Vector2((float)be_skywalk.CenterFinal.X + ((float)nukeAnimFrameX * 224),
                                    (float)BOSS_ROOM_II_MAX_Y), 7, 6.0f);

                                nukeAnimTimer = 0.0f;
                                nukeAnimFrameX++;
                            }
                        }

                        if (checkpointPhase == 4)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;

                            // Go either x seocnds or until players are below boss room II second floor
                            if (checkpointTimer >= 4000.0f ||
                                (Game1.Player.Center.Y > pylonsBottomY &&
                                 (!Game1.IsCoop || Game1.PlayerTwo.Center.Y > pylonsBottomY)))
                            {
                                Game1.Player.MarkAs_InCutscene(false);
                                cine_playerOne.Teleport(Game1.Player.Center);
                                cine_playerOne.Velocity = Game1.Player.Velocity;
                                cine_playerOne.Weightless = false; // Let photon physics take control.
                                cine_playerOne.GenericAnimate(elapsedTimeMilliseconds);

                                if (Game1.IsCoop)
                                {
                                    Game1.PlayerTwo.MarkAs_InCutscene(false);
                                    cine_playerTwo.Teleport(Game1.PlayerTwo.Center);
                                    cine_playerTwo.Velocity = Game1.PlayerTwo.Velocity;
                                    cine_playerTwo.Weightless = false;
                                    cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds);
                                }

                                checkpointPhase++;
                                checkpointTimer = 0.0f;
                            }
                        }
                        else if (checkpointPhase == 5)
                        {
                            Game1.Player.MarkAs_InCutscene(false);

                            cine_playerOne.GenericAnimate(elapsedTimeMilliseconds);
                            cine_playerOne.Velocity = new Vector2(
                                MathHelper.Lerp(cine_playerOne.Velocity.X, 0.0f, 0.1f * MIRIZOTimeEngine.TimeSpeed),
                                cine_playerOne.Velocity.Y);

                            if (Game1.IsCoop)
                            {
                                Game1.PlayerTwo.MarkAs_InCutscene(false);

                                cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds);
                                cine_playerTwo.Velocity = new Vector2(
                                    MathHelper.Lerp(cine_playerTwo.Velocity.X, 0.0f, 0.1f * MIRIZOTimeEngine.TimeSpeed),
                                    cine_playerTwo.Velocity.Y);
                            }

                            if (cine_playerOne.Center.Y > pylonsBottomY &&
                                (!Game1.IsCoop || cine_playerTwo.Center.Y > pylonsBottomY))
                            {
                                checkpointPhase++;
                                checkpointTimer = 0.0f;
                            }
                        }
                        else
                        {
                            // The last phase waits 500 ms before entering Level_7_final_3 through
                            // GameState_Playing.
                            Game1.Player.MarkAs_InCutscene(false);
                            if (Game1.IsCoop)
                                Game1.PlayerTwo.MarkAs_InCutscene(false);

                            checkpointTimer += elapsedTimeMilliseconds;

                            if (checkpointTimer >= 500.0f)
                            {
                                GameState_Playing.GetInstance().EnterLevel<Level_7_final_3>();
                            }
                        }
                    }
                    break;
            }

            // base.Update runs after every branch on every frame, so the stage logic above always
            // acts before the base level update.
            base.Update(elapsedTimeMilliseconds);

            // soundType is reset to Generic every frame, then set to Grating when player one's X
            // lies strictly inside 76 to 88, 121 to 128 or 152 to 160 tiles. Player two's position
            // is not considered.
            soundType = LevelSoundType.Generic;

            if ((Game1.Player.Center.X > 76 * Game1.TileSize && Game1.Player.Center.X < 88 * Game1.TileSize)||
                (Game1.Player.Center.X > 121 * Game1.TileSize && Game1.Player.Center.X < 128 * Game1.TileSize)||
                (Game1.Player.Center.X > 152 * Game1.TileSize && Game1.Player.Center.X < 160 * Game1.TileSize)) 
                    soundType = LevelSoundType.Grating;
        }
    }
}
