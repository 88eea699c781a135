/*
 * Runs one frame of a level that builds from a debris-field run into a chain of boss fights and an
 * exit cutscene. The first part of each frame is shared by every checkpoint: ThreatLevel sets the
 * looping debris sound's volume, the camera shake, the background alpha and the background sway.
 * After that, a switch on Checkpoint runs a small state machine whose step is held in
 * checkpointPhase and whose timing comes from checkpointTimer. Every time the phase advances in
 * this file, the timer is reset to 0, so each step measures its own time. Checkpoint 0 spawns
 * debris and guides the camera. Checkpoints 1 to 5 wait for boss and cutscene entities to
 * disappear, and the default case plays the ending and leaves the level.
 */
using System;
using Microsoft.Xna.Framework;

using Steamworks;
using System.Linq;

namespace Bleed_II
{
    public partial class Level_4_launch_3 : Level
    {
        /// <summary>
        /// Volume, shake and background values are set here before the switch. This lets a case
        /// overwrite them for the current frame. The fade at the end overwrites the debris volume,
        /// and that value is what loopingCue_debrisField.Update receives at the bottom.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Multiplier for camera shake and background sway. At checkpoint 0 it stays at 1. At
            // any later checkpoint it is halved, and ThreatLevel is forced to 1 on every frame, so
            // the boss fights get a steady, milder rumble.
            float screenShakeMulti = 1;
            if(Checkpoint > 0)
            {
                ThreatLevel = 1;
                screenShakeMulti = 0.5f;
            }

            // The volume cap is 0.975 during checkpoint 0. The volume there is ThreatLevel * 1.5,
            // clamped to 0..0.975. For example, ThreatLevel 0.4 gives 0.6, and any ThreatLevel
            // from 0.65 up hits the cap.
            float debrisLoopingCue_maxVolume = (0.925f + 0.05f);
            if(Checkpoint <= 0)
                loopingCue_debrisField.Volume = MathHelper.Clamp((ThreatLevel * 1.5f), 0, debrisLoopingCue_maxVolume);
            else
            {
                // After checkpoint 0 the volume is eased toward a target instead of being set
                // directly. The target is 0.925, or DEBRIS_BOSS_VOLUME_MAX while any Boss entity
                // is active.
                float volumeToReachTo = 0.925f;
                if(MIRIZOEntityEngine.FindAllActive<Boss>().Count > 0)
                    volumeToReachTo = DEBRIS_BOSS_VOLUME_MAX;
                // Each call moves the volume 2.5% of the remaining distance toward the target. The
                // step is fixed per call and is not scaled by elapsed time. The result is then
                // clamped between DEBRIS_BOSS_VOLUME_MAX and 0.925.
                loopingCue_debrisField.Volume = MathHelper.Clamp(MathHelper.Lerp(loopingCue_debrisField.Volume, volumeToReachTo, 0.025f), DEBRIS_BOSS_VOLUME_MAX, 0.925f);
            }

            #region Debris Stuff
            // Random.Next excludes its upper bound, so the base intensity is 4..31 before scaling
            // by ThreatLevel. For example, at ThreatLevel 0.5 the shake is 2..15.5, and that is
            // halved again after checkpoint 0.
            float debrisField_shakeIntensity = Game1.RandomNumber.Next(4, 32) * ThreatLevel;
            Game1.Camera.Shake(debrisField_shakeIntensity * screenShakeMulti, 0.95f);
            // The fire and debris layers fade in linearly with ThreatLevel. For example,
            // ThreatLevel 0.5 gives Lerp 127.5, which the byte cast truncates to 127.
            bg_fireBG.Alpha = (byte)MathHelper.Lerp(0, 255, ThreatLevel);
            bg_smallDebrisFireSlow.Alpha = (byte)MathHelper.Lerp(0, 255, ThreatLevel);
            bg_smallDebrisFireFast.Alpha = (byte)MathHelper.Lerp(0, 255, ThreatLevel);
            be_debrisField.Alpha = (byte)MathHelper.Lerp(0, 255, ThreatLevel);
            // At ThreatLevel 0 the debris layer sits at -2000. At ThreatLevel 1 it sits at a
            // random value from -999 to -980 that is picked again every frame, so the layer
            // jitters vertically as the threat rises.
            be_debrisField.OffsetY = MathHelper.Lerp(-2000, -Game1.RandomNumber.Next(980, 1000), ThreatLevel);

            // Each axis of the target sway starts as a random value in [-0.5, 0.5). After scaling
            // by 20 * ThreatLevel, it is at most ±10 pixels at full threat.
            desiredBGOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
            desiredBGOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            desiredBGOffset *= 20 * ThreatLevel;
            // bgOffset covers half the remaining distance to the new random target per frame
            // (scaled by TimeSpeed). This smooths the per-frame random target into a wobble
            // instead of a flicker.
            bgOffset = Vector2.Lerp(bgOffset, desiredBGOffset, 0.5f * MIRIZOTimeEngine.TimeSpeed);
            bg_normalBG.CenterActual = bgOffset * screenShakeMulti;
            bg_fireBG.CenterActual = bgOffset * screenShakeMulti;

            // This comes after the alpha assignments above, so it overrides them on the same
            // frame. When screen flashing is disabled, the small debris layers and their fire
            // layers stay invisible whatever the ThreatLevel.
            if(MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled == false)
            {
                be_smallDebrisFast.Alpha = 0;
                be_smallDebrisSlow.Alpha = 0;
                bg_smallDebrisFireFast.Alpha = 0;
                bg_smallDebrisFireSlow.Alpha = 0;
            }
            #endregion

            #region Checkpoint 0 (Debris Field, Part I)
            // Each case is one checkpoint. A case only reads and advances checkpointPhase. The
            // move to the next case goes through ReachedCheckpoint.
            switch(Checkpoint)
            {
                case 0:
                    {
                        #region Shoot Movement Debris
                        // Establish standard, starting boundaries for Spawning
                        int spawning_minX = (int)MathHelper.Lerp(Game1.Camera.ViewArea.Left, Game1.Camera.ViewArea.Right, 0.25f);
                        // The spawn band starts a quarter of the view width in from the left edge
                        // and ends half a view width past the right edge. For example, with a view
                        // from 0 to 1000 the band is 250..1500, with width 1250.
                        int spawning_maxX = (int)MathHelper.Lerp(Game1.Camera.ViewArea.Left, Game1.Camera.ViewArea.Right, 1.5f);
                        // The unshifted width is kept as the baseline. The spawn rate below
                        // compares the band after shifting and capping against it.
                        int spawning_width = Math.Abs(spawning_maxX - spawning_minX);
                        // Adjust boundaries according to player velocity
                        float velocityPercentage = MathHelper.Clamp(Game1.Player.Velocity.X, 0, 12);
                        // Only rightward speed counts: negative velocity is clamped to 0, and
                        // speed is capped at 12. Full speed shifts the band by 40% of the view
                        // width. For example, velocity 6 with a view width of 1000 gives a shift
                        // of 200, moving the band to 450..1700.
                        int shift = (int)MathHelper.Lerp(0, Game1.Camera.ViewArea.Width * 0.4f, velocityPercentage / 12);
                        spawning_minX += shift; spawning_maxX += shift;
                        // Both edges are capped at DEBRIS_SPAWN_MAX_X so that no debris appears
                        // past that x. The last check keeps the band from inverting, which
                        // Random.Next would reject.
                        if(spawning_minX > DEBRIS_SPAWN_MAX_X) spawning_minX = DEBRIS_SPAWN_MAX_X;
                        if(spawning_maxX > DEBRIS_SPAWN_MAX_X) spawning_maxX = DEBRIS_SPAWN_MAX_X;
                        if(spawning_maxX < spawning_minX) spawning_maxX = spawning_minX;
                        // Adjust spawn cooldown accordingly
                        int newSpawning_width = Math.Abs(spawning_maxX - spawning_minX);
                        // If the capped band is 96 pixels wide or less, the multiplier stays 0 and
                        // the timer stops advancing, so spawning halts near the cap. Otherwise the
                        // multiplier is twice the width ratio, clamped to 0.4..1. For example, 500
                        // of 1250 gives 0.8, and 200 of 1250 gives 0.32, which is raised to 0.4.
                        float spawnMulti = 0;
                        if(newSpawning_width > 96)
                            spawnMulti = MathHelper.Clamp(((float)newSpawning_width / spawning_width * 2), 0.4f, 1);
                        // The timer grows with elapsed time, band width and ThreatLevel together.
                        // A low threat or a narrow band therefore slows spawning without changing
                        // the cooldown constant.
                        debrisSpawnTimer += elapsedTimeMilliseconds * spawnMulti * ThreatLevel;
                        // Spawn, if not on CD
                        if(debrisSpawnTimer >= DEBRIS_SPAWN_COOLDOWN)
                        {
                            // If the live debris count is at MAX_DEBRIS, nothing spawns, but the
                            // timer below is still reset. The next try waits another full
                            // cooldown.
                            if(MIRIZOEntityEngine.FindAllActive<E_FieryDebris>().Count < MAX_DEBRIS)
                            {
                                // Random.Next(min, max) returns min when both are equal. This
                                // happens when both edges were capped to the same value.
                                Vector2 position = new Vector2(Game1.RandomNumber.Next(spawning_minX, spawning_maxX), Game1.Camera.ViewArea.Top);
                                // Debris spawned beyond the right edge, and more than 20 tiles
                                // short of the cap, gets a random height. Its y is between the
                                // view top and 30% of the way to the view centre, which is the top
                                // 15% of the view. For example, with Top 0 and Center.Y 500, y is
                                // 0..149.
                                if(position.X > Game1.Camera.ViewArea.Right && position.X < DEBRIS_SPAWN_MAX_X - 20 * Game1.TileSize)
                                {
                                    position.Y = Game1.RandomNumber.Next(Game1.Camera.ViewArea.Top, (int) MathHelper.Lerp(Game1.Camera.ViewArea.Top, Game1.Camera.ViewArea.Center.Y, 0.3f));
                                }
                                // Large debris moves at 60% of the rolled speed. The roll is
                                // DEBRIS_SPEED_MIN up to, but not including, DEBRIS_SPEED_MAX.
                                float speed = Game1.RandomNumber.Next(DEBRIS_SPEED_MIN, DEBRIS_SPEED_MAX);
                                bool large = MIRIZOUtility.GetRandomBool(CHANCE_OF_LARGE_DEBRIS);
                                if(large)
                                    speed *= 0.6f;
                                // At ThreatLevel 0.15 or below, no entity is created, but the
                                // timer still resets. Early in the ramp the cooldown runs without
                                // producing debris.
                                if(ThreatLevel > 0.15f)
                                {
                                    // The velocity is the vector from
                                    // MIRIZOUtility.GetRandomVector2(240, 241) scaled by the
                                    // rolled speed. The size flag is applied after creation.
                                    E_FieryDebris debris = MIRIZOEntityEngine.MakeGenericEntity<E_FieryDebris>(position, MIRIZOUtility.GetRandomVector2(240, 241) * speed);
                                    debris.SetDebrisSize(large);
                                }
                            }
                            // The timer restarts at a random negative value from
                            // -DEBRIS_SPAWN_VARIANCE to -1. The next spawn therefore needs the
                            // cooldown plus up to that much extra scaled time, which staggers the
                            // spawns.
                            debrisSpawnTimer = Game1.RandomNumber.Next(-DEBRIS_SPAWN_VARIANCE, 0);
                        }
                        #endregion

                        #region Set Boundaries, Prevent Players from going out of bounds
                        // Neither player's centre may go left of x = 0. In co-op each player is
                        // checked separately.
                        if(Game1.Player.Center.X < 0)
                            Game1.Player.Teleport(new Vector2(0, Game1.Player.Center.Y));
                        if(Game1.IsCoop)
                        {
                            if(Game1.PlayerTwo.Center.X < 0)
                                Game1.PlayerTwo.Teleport(new Vector2(0, Game1.PlayerTwo.Center.Y));
                        }
                        #endregion

                        #region Camera manipulation
                        // Tile-based camera constants for the first band. The first two are used
                        // as the camera's lower limit (y from 61 down to 56 tiles). The last two
                        // give the x range (22 to 36 tiles) over which that limit moves.
                        int camera_leftStickShot_changeXWhenPlayerCrossedX = 61 * Game1.TileSize;
                        int camera_leftStickShot_targetX = 56 * Game1.TileSize;
                        int camera_leftStickShot_topDescendingX = 22 * Game1.TileSize;
                        int camera_leftStickShot_topAscendingX = 36 * Game1.TileSize;
                        // The camera bands are picked by the first player's position only. Their x
                        // thresholds rise from 63 tiles to the arena. Some bands also hold a few
                        // tiles further right while the player is below a given y, so a low route
                        // stays in the earlier band.
                        if((Game1.Player.Center.X < 63 * Game1.TileSize) || ((Game1.Player.Center.X < 68 * Game1.TileSize) && (Game1.Player.Center.Y > 57 * Game1.TileSize)))
                        {
                            // Prevent players from walking back past the start
                            int levelStart_minX = 16 * Game1.TileSize + Game1.Player.Width / 2 + 20;
                            // Below y = 52 tiles this wall does not apply. Above it, each player
                            // is pushed back to 16 tiles plus half the first player's width plus
                            // 20 pixels. The first player's width is also used for the second
                            // player.
                            if(Game1.Player.Center.Y < 52 * Game1.TileSize && Game1.Player.Center.X < levelStart_minX)
                            {
                                Game1.Player.Teleport(new Vector2(levelStart_minX, Game1.Player.Center.Y));
                            }
                            if(Game1.IsCoop)
                            {
                                if(Game1.PlayerTwo.Center.Y < 52 * Game1.TileSize && Game1.PlayerTwo.Center.X < levelStart_minX)
                                {
                                    Game1.PlayerTwo.Teleport(new Vector2(levelStart_minX, Game1.PlayerTwo.Center.Y));
                                }
                            }

                            // The camera's lower limit moves linearly from 61 to 56 tiles as the
                            // player crosses x = 22..36 tiles. For example, at x = 29 tiles t is
                            // 0.5, giving 58.5 tiles.
                            float topY = MathHelper.Lerp(camera_leftStickShot_changeXWhenPlayerCrossedX, camera_leftStickShot_targetX, MathHelper.Clamp((Game1.Player.Center.X - camera_leftStickShot_topDescendingX) / (camera_leftStickShot_topAscendingX - camera_leftStickShot_topDescendingX), 0, 1));
                            // The camera follows the target's x plus CameraOffset.X. Its y is the
                            // target two tiles lower, clamped between 46 tiles and the computed
                            // limit. Each band passes its own integer from 4301 to 4307 with the
                            // same two 0.05 values.
                            Game1.Camera.OverridePosition(new Vector2(
                                Game1.CameraTarget.X + CameraOffset.X, 
                                (MathHelper.Clamp(Game1.CameraTarget.Y + 2 * Game1.TileSize, 46 * Game1.TileSize, topY))), 4301 /* Uniqueness */, 0.05f, 0.05f);
                        }
                        else if((Game1.Player.Center.X < 125 * Game1.TileSize) || ((Game1.Player.Center.X < 130 * Game1.TileSize) && (Game1.Player.Center.Y > 44 * Game1.TileSize)))
                        {
                            float topStart = 47 * Game1.TileSize;
                            float topEnd = 42 * Game1.TileSize;
                            int heightToTarget_min = 91 * Game1.TileSize;
                            int heightToTarget_max = 104 * Game1.TileSize;
                            // The player's x sets how far, from 0 to 1, the limit has moved
                            // between the band's start and end columns. Outside those columns the
                            // limit holds at topStart or topEnd. For example, at x = 97.5 tiles t
                            // is 0.5, so the limit is 44.5 tiles, with a floor of 38 tiles.
                            float xPercentage = MathHelper.Clamp((Game1.Player.Center.X - heightToTarget_min) / (heightToTarget_max - heightToTarget_min), 0, 1);
                            float topY = MathHelper.Lerp(topStart, topEnd, xPercentage);
                            Game1.Camera.OverridePosition(new Vector2(
                                Game1.CameraTarget.X + CameraOffset.X,
                                MathHelper.Clamp(Game1.CameraTarget.Y + 2 * Game1.TileSize, 38 * Game1.TileSize, topY)), 4302 /* Uniqueness */, 0.05f, 0.05f);
                        }

                        else if(Game1.Player.Center.X < 175 * Game1.TileSize)
                        {
                            float topStart = 34 * Game1.TileSize;
                            float topEnd = 38 * Game1.TileSize;
                            int heightToTarget_min = 140 * Game1.TileSize;
                            int heightToTarget_max = 162 * Game1.TileSize;
                            // In this band the limit goes the other way, from 34 up to 38 tiles
                            // between x = 140 and 162 tiles. For example, at x = 151 tiles it is
                            // 36 tiles, with a floor of 30 tiles.
                            float xPercentage = MathHelper.Clamp((Game1.Player.Center.X - heightToTarget_min) / (heightToTarget_max - heightToTarget_min), 0, 1);
                            float topY = MathHelper.Lerp(topStart, topEnd, xPercentage);
                            Game1.Camera.OverridePosition(new Vector2(
                                Game1.CameraTarget.X + CameraOffset.X,
                                MathHelper.Clamp(Game1.CameraTarget.Y + 2 * Game1.TileSize, 30 * Game1.TileSize, topY)), 4303 /* Uniqueness */, 0.05f, 0.05f);
                        }

                        else if((Game1.Player.Center.X < 201 * Game1.TileSize) || ((Game1.Player.Center.X < 205 * Game1.TileSize) && (Game1.Player.Center.Y > 37 * Game1.TileSize)))
                        {
                            // Between 175 and 201 tiles (or 205 tiles while below y = 37 tiles)
                            // the camera y is simply kept between 30 and 36 tiles.
                            Game1.Camera.OverridePosition(new Vector2(
                                Game1.CameraTarget.X + CameraOffset.X,
                                MathHelper.Clamp(Game1.CameraTarget.Y + 2 * Game1.TileSize, 30 * Game1.TileSize, 36 * Game1.TileSize)), 4304 /* Uniqueness */, 0.05f, 0.05f);
                        }
                        else if(Game1.Player.Center.X < 252 * Game1.TileSize)
                        {
                            float topStart = 27 * Game1.TileSize;
                            float topEnd = 23 * Game1.TileSize;
                            int heightToTarget_min = 208 * Game1.TileSize;
                            int heightToTarget_max = 235 * Game1.TileSize;
                            // The limit moves from 27 up to 23 tiles as the player goes from 208
                            // to 235 tiles, with a floor of 18 tiles.
                            float xPercentage = MathHelper.Clamp((Game1.Player.Center.X - heightToTarget_min) / (heightToTarget_max - heightToTarget_min), 0, 1);
                            float topY = MathHelper.Lerp(topStart, topEnd, xPercentage);
                            Game1.Camera.OverridePosition(new Vector2(
                                Game1.CameraTarget.X + CameraOffset.X,
                                MathHelper.Clamp(Game1.CameraTarget.Y + 2 * Game1.TileSize, 18 * Game1.TileSize, topY)), 4305 /* Uniqueness */, 0.05f, 0.05f);
                        }

                        else if(Game1.Player.Center.X < 296 * Game1.TileSize)
                        {
                            float topStart = 23 * Game1.TileSize;
                            float topEnd = 20 * Game1.TileSize;
                            int heightToTarget_min = 254 * Game1.TileSize;
                            int heightToTarget_max = 290 * Game1.TileSize;
                            // The limit moves from 23 up to 20 tiles between x = 254 and 290
                            // tiles, with a floor of 0.
                            float xPercentage = MathHelper.Clamp((Game1.Player.Center.X - heightToTarget_min) / (heightToTarget_max - heightToTarget_min), 0, 1);
                            float topY = MathHelper.Lerp(topStart, topEnd, xPercentage);
                            Game1.Camera.OverridePosition(new Vector2(
                                Game1.CameraTarget.X + CameraOffset.X,
                                MathHelper.Clamp(Game1.CameraTarget.Y + 2 * Game1.TileSize, 0 * Game1.TileSize, topY)), 4306 /* Uniqueness */, 0.05f, 0.05f);
                        }
                        else
                        {
                            // Past 296 tiles the players are in the arena. Above y = 9 tiles they
                            // cannot step back left of 302 tiles plus half the first player's
                            // width plus 20 pixels.
                            int endOfBossRoom_minX = 302 * Game1.TileSize + Game1.Player.Width / 2 + 20;
                            if(Game1.Player.Center.Y < 9 * Game1.TileSize && Game1.Player.Center.X < endOfBossRoom_minX)
                            {
                                Game1.Player.Teleport(new Vector2(endOfBossRoom_minX, Game1.Player.Center.Y));
                            }
                            if(Game1.IsCoop)
                            {
                                if(Game1.PlayerTwo.Center.Y < 9 * Game1.TileSize && Game1.PlayerTwo.Center.X < endOfBossRoom_minX)
                                {
                                    Game1.PlayerTwo.Teleport(new Vector2(endOfBossRoom_minX, Game1.PlayerTwo.Center.Y));
                                }
                            }

                            // Right wall at 342 tiles minus half the first player's width. Neither
                            // player's centre can pass it.
                            int levelEnd_minX = 342 * Game1.TileSize - Game1.Player.Width / 2;
                            if(Game1.Player.Center.X > levelEnd_minX)
                            {
                                Game1.Player.Teleport(new Vector2(levelEnd_minX, Game1.Player.Center.Y));
                            }
                            if(Game1.IsCoop)
                            {
                                if(Game1.PlayerTwo.Center.X > levelEnd_minX)
                                {
                                    Game1.PlayerTwo.Teleport(new Vector2(levelEnd_minX, Game1.PlayerTwo.Center.Y));
                                }
                            }

                            // In the arena the camera y is kept between 0 and 18 tiles.
                            Game1.Camera.OverridePosition(new Vector2(
                                Game1.CameraTarget.X + CameraOffset.X,
                                MathHelper.Clamp(Game1.CameraTarget.Y + 2 * Game1.TileSize, 0 * Game1.TileSize, 18 * Game1.TileSize)), 4307 /* Uniqueness */, 0.05f, 0.05f);
                        }
                        #endregion

                        // A player whose centre is within 80 pixels below the view top is pushed
                        // down to Top + 80. A centre already above the view top is left alone.
                        if(Game1.Player.Center.Y > Game1.Camera.ViewArea.Top && Game1.Player.Center.Y < Game1.Camera.ViewArea.Top + 80)
                        { Game1.Player.Teleport(new Vector2(Game1.Player.Center.X, Game1.Camera.ViewArea.Top + 80)); }
                        if(Game1.IsCoop)
                        {
                            if(Game1.PlayerTwo.Center.Y > Game1.Camera.ViewArea.Top && Game1.PlayerTwo.Center.Y < Game1.Camera.ViewArea.Top + 80)
                            { Game1.PlayerTwo.Teleport(new Vector2(Game1.PlayerTwo.Center.X, Game1.Camera.ViewArea.Top + 80)); }
                        }

                        // Checkpoint code
                        if(checkpointPhase == 0)
                        {
                            // Persist is called on every frame until both players pass x = 30
                            // tiles. After that, a 24-strength shake marks the start of the ramp
                            // phase.
                            MIRIZOStyleEngine.Persist();
                            int leverMovedTo_minX = 30 * Game1.TileSize;
                            if(Game1.Player.Center.X > leverMovedTo_minX && (!Game1.IsCoop || Game1.PlayerTwo.Center.X > leverMovedTo_minX))
                            {
                                Game1.Camera.Shake(24, 0.98f);
                                ++checkpointPhase;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            // ThreatLevel rises by a fixed 0.002 per frame, not by elapsed time,
                            // so every 0.1 takes 50 frames. The zoom goes from 0.5 to 0.46 as
                            // ThreatLevel goes from 0 to 0.5 and stays there above that. For
                            // example, ThreatLevel 0.25 gives zoom 0.48.
                            ThreatLevel += 0.002f;
                            Game1.Camera.OverrideZoom(MathHelper.Lerp(0.5f, 0.46f, MathHelper.Clamp(ThreatLevel * 2, 0, 1)));

                            // Prevent players from leaving the arena
                            int bossDoor_minX = 341 * Game1.TileSize;
                            // While the threat ramps, a wall at 341 tiles stops the players just
                            // before the right edge used in the arena band.
                            if(Game1.Player.Center.X > bossDoor_minX)
                            { Game1.Player.Teleport(new Vector2(bossDoor_minX, Game1.Player.Center.Y)); }
                            if(Game1.IsCoop)
                            {
                                if(Game1.PlayerTwo.Center.X > bossDoor_minX)
                                { Game1.PlayerTwo.Teleport(new Vector2(bossDoor_minX, Game1.PlayerTwo.Center.Y)); }
                            }

                            // Past 303 tiles, Persist is called on each frame only until 6000 ms
                            // have built up in this phase. Outside this check the timer does not
                            // advance in this phase.
                            if(Game1.Player.Center.X > (303) * Game1.TileSize && checkpointTimer < 6000)
                            {
                                MIRIZOStyleEngine.Persist();
                                checkpointTimer += elapsedTimeMilliseconds;
                            }

                            int doorsCloseAt_minX = 334 * Game1.TileSize;
                            // All players must be past 334 tiles. ThreatLevel is then set to 1 and
                            // both doors close before ReachedCheckpoint is called.
                            if(Game1.Player.Center.X > doorsCloseAt_minX && (!Game1.IsCoop || Game1.PlayerTwo.Center.X > doorsCloseAt_minX))
                            {
                                ThreatLevel = 1;
                                bossRoom_CloseEntrance();
                                bossRoom_CloseExit();
                                ReachedCheckpoint();
                            }
                        }
            #endregion
                    }
                    break;
            #region Checkpoint 1 (Debris Field, Part VI)
                case 1:
                    {
                        // Persist is called on every frame of this checkpoint, whatever the phase.
                        // The arena camera and limits also run on every frame here.
                        MIRIZOStyleEngine.Persist();
                        bossArena_cameraBehaviourAndPlayerLimiting();


                        #region Dissipate at end
                        if(checkpointPhase == 0)
                        {
                            // After a 200 ms pause, both door offsets rise by 48 * TimeSpeed per
                            // frame up to 8 tiles. At TimeSpeed 1 this takes 8 * TileSize / 48
                            // frames, rounded up.
                            checkpointTimer += elapsedTimeMilliseconds;
                            if(checkpointTimer >= 200)
                            {
                                doorLeftOffsetY = MathHelper.Clamp(doorLeftOffsetY + 48 * MIRIZOTimeEngine.TimeSpeed, 0, 8 * Game1.TileSize);
                                doorRightOffsetY = doorLeftOffsetY;
                                if(doorLeftOffsetY >= 8 * Game1.TileSize)
                                {
                                    doorLeftOffsetY = 8 * Game1.TileSize;
                                    doorRightOffsetY = doorLeftOffsetY;
                                    // The lock sounds are placed halfway between each door and the
                                    // camera centre. They and the effects below fire once, on the
                                    // frame the doors reach 8 tiles.
                                    MIRIZOAudioEngine.PlaySound("Segment Slider Round lock into place", Vector2.Lerp(DoorRightPosition, Game1.Camera.Center, 0.5f));
                                    MIRIZOAudioEngine.PlaySound("Segment Slider Part lock into place", Vector2.Lerp(DoorLeftPosition, Game1.Camera.Center, 0.5f));
                                    MIRIZOAudioEngine.PlaySound("Rumble Rock Short");

                                    // Twelve fire trails at y = 26 tiles. Six spread from x = 299
                                    // to 301 tiles and six from 343 to 345 tiles. Their x
                                    // velocities go from -12 to 11, so each group fans out both
                                    // ways.
                                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(299, 26) * Game1.TileSize, new Vector2(-12, 0), false, false);
                                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(299.5f, 26) * Game1.TileSize, new Vector2(-09, 0), false, false);
                                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(300, 26) * Game1.TileSize, new Vector2(-04, 0), false, false);
                                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(300, 26) * Game1.TileSize, new Vector2(5, 0), false, false);
                                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(300.5f, 26) * Game1.TileSize, new Vector2(8, 0), false, false);
                                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(301, 26) * Game1.TileSize, new Vector2(11, 0), false, false);
                                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(343, 26) * Game1.TileSize, new Vector2(-12, 0), false, false);
                                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(343.5f, 26) * Game1.TileSize, new Vector2(-09, 0), false, false);
                                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(344, 26) * Game1.TileSize, new Vector2(-04, 0), false, false);
                                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(344, 26) * Game1.TileSize, new Vector2(5, 0), false, false);
                                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(344.5f, 26) * Game1.TileSize, new Vector2(8, 0), false, false);
                                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(345, 26) * Game1.TileSize, new Vector2(11, 0), false, false);
                                    Game1.Camera.Shake(64, 0.925f);
                                    checkpointPhase++;
                                    checkpointTimer = 0;
                                }
                            }
                        }
                        else if(checkpointPhase == 1)
                        {
                            // OverrideLerp grows by 0.015 per frame until it reaches 1, so each
                            // full unit takes 67 frames. The shake grows with it, up to 24.
                            if(be_debrisField.OverrideLerp < 1)
                                be_debrisField.OverrideLerp += 0.015f;
                            Game1.Camera.Shake(24 * be_debrisField.OverrideLerp, 0.95f);

                            // The timer counts from the start of this phase, including the time
                            // OverrideLerp is still rising. The 2250 ms limit below is therefore
                            // shared with that ramp.
                            checkpointTimer += elapsedTimeMilliseconds;
                            int invadersInBossRoom = 0;
                            foreach(E_InvaderBase e in MIRIZOEntityEngine.FindAllActive<E_InvaderBase>())
                            {
                                // Only active invaders right of BOSS_ROOM_MIN_X minus 8 tiles
                                // count toward holding this phase.
                                if(e.Center.X > BOSS_ROOM_MIN_X - 8 * Game1.TileSize)
                                    invadersInBossRoom++;
                            }
                            if(be_debrisField.OverrideLerp >= 1)
                            {
                                // The phase ends when no invader remains near the boss room, or
                                // when 2250 ms have passed in the phase.
                                if(invadersInBossRoom <= 0 || checkpointTimer >= (150 + 0600 + 1500))
                                {
                                    #region Kill Invaders
                                    // FindAll can return entities that are not alive, so Alive is
                                    // checked before killing. Only invaders left of
                                    // BOSS_ROOM_MAX_X are killed. Only those right of the view's
                                    // left edge get an explosion and the two sounds, once for each
                                    // visible invader.
                                    foreach(E_InvaderBase e in MIRIZOEntityEngine.FindAll<E_InvaderBase>())
                                    {
                                        bool wasAlive = false;
                                        if(e.Alive)
                                        {
                                            if(e.Center.X < BOSS_ROOM_MAX_X)
                                            {
                                                e.KillMe();
                                                if(e.Center.X > Game1.Camera.ViewArea.Left)
                                                {
                                                    MIRIZOParticleEngine.GetInstance().Make_Explosion(e.Center, 7, 6, false);
                                                    wasAlive = true;
                                                }
                                            }
                                        }
                                        if(wasAlive)
                                        {
                                            MIRIZOAudioEngine.PlaySound("Explosion Medium", null, 0.775f);
                                            MIRIZOAudioEngine.PlaySound("Invader Death", null, 0.925f);
                                        }
                                    }
                                    #endregion
                                    #region Kill Debris
                                    // Every living debris entity is removed, not just those in
                                    // view. The music is then stopped before the next phase.
                                    foreach(E_FieryDebris e in MIRIZOEntityEngine.FindAll<E_FieryDebris>())
                                    {
                                        if(e.Alive)
                                            e.KillMe();
                                    }
                                    #endregion
                                    MIRIZOAudioEngine.PlayMusic(null);

                                    checkpointPhase++;
                                    checkpointTimer = 0;
                                }
                            }
                        }
                        else if(checkpointPhase == 2)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            // 1800 ms of silence, then the boss-rush track starts. 125 ms after
                            // that, the first boss intro is activated.
                            if(checkpointTimer >= 1500 + 300)
                            {
                                MIRIZOAudioEngine.PlayMusic("bgm_bossRush");
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if(checkpointPhase == 3)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            if(checkpointTimer >= 75 + 50)
                            {
                                intro_guppy.Activate();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if(MIRIZOEntityEngine.FindAllActive<B_RoboGuppy_Intro>().Count <= 0)
                        {
                            ReachedCheckpoint();
                        }
                        #endregion
                    }
                    break;
                case 2:
                    {
                        levelInfo = LevelIdentifier.L45; // 45
                        bossArena_cameraBehaviourAndPlayerLimiting();
                        // Cases 2, 3 and 4 follow the same four steps. First, wait until the
                        // current boss type has no active entity. Next, wait until its outro
                        // entity is gone. Then wait 500 ms and activate the next intro. Finally,
                        // wait until that intro is gone. Persist is called from the second step
                        // on.
                        if(checkpointPhase == 0)
                        {
                            if(MIRIZOEntityEngine.FindAllActive<B_RoboGuppy>().Count <= 0)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if(checkpointPhase == 1)
                        {
                            MIRIZOStyleEngine.Persist();
                            if(MIRIZOEntityEngine.FindAllActive<B_RoboGuppy_Outro>().Count <= 0)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if(checkpointPhase == 2)
                        {
                            MIRIZOStyleEngine.Persist();
                            checkpointTimer += elapsedTimeMilliseconds;
                            if(checkpointTimer >= 500)
                            {
                                intro_worms.Activate();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            MIRIZOStyleEngine.Persist();
                            if(MIRIZOEntityEngine.FindAllActive<B_RoboWorms_Intro>().Count <= 0)
                            {
                                ReachedCheckpoint();
                            }
                        }
                    }
                    break;
                case 3:
                    {
                        levelInfo = LevelIdentifier.L46; // 46
                        bossArena_cameraBehaviourAndPlayerLimiting();
                        if(checkpointPhase == 0)
                        {
                            if(MIRIZOEntityEngine.FindAllActive<B_RoboWormController>().Count <= 0)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if(checkpointPhase == 1)
                        {
                            MIRIZOStyleEngine.Persist();
                            if(MIRIZOEntityEngine.FindAllActive<B_RoboWorm_Outro>().Count <= 0)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if(checkpointPhase == 2)
                        {
                            MIRIZOStyleEngine.Persist();
                            checkpointTimer += elapsedTimeMilliseconds;
                            if(checkpointTimer >= 500)
                            {
                                intro_white.Activate();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            MIRIZOStyleEngine.Persist();
                            if(MIRIZOEntityEngine.FindAllActive<B_RoboWhite_Intro>().Count <= 0)
                            {
                                ReachedCheckpoint();
                            }
                        }
                    }
                    break;
                case 4:
                    {
                        levelInfo = LevelIdentifier.L47; // 47
                        bossArena_cameraBehaviourAndPlayerLimiting();
                        if(checkpointPhase == 0)
                        {
                            if(MIRIZOEntityEngine.FindAllActive<B_RoboWhiteCore>().Count <= 0)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if(checkpointPhase == 1)
                        {
                            MIRIZOStyleEngine.Persist();
                            if(MIRIZOEntityEngine.FindAllActive<B_RoboWhite_Outro>().Count <= 0)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if(checkpointPhase == 2)
                        {
                            MIRIZOStyleEngine.Persist();
                            checkpointTimer += elapsedTimeMilliseconds;
                            if(checkpointTimer >= 500)
                            {
                                intro_bunny.Activate();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            MIRIZOStyleEngine.Persist();
                            if(MIRIZOEntityEngine.FindAllActive<B_RoboBunny_Intro>().Count <= 0)
                            {
                                // Only this last intro prepares the boss engine's KO effect before
                                // the checkpoint advances.
                                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                                ReachedCheckpoint();
                            }
                        }
                    }
                    break;
                case 5:
                    {
                        levelInfo = LevelIdentifier.L48; // 48
                        bossArena_cameraBehaviourAndPlayerLimiting();
                        if(checkpointPhase == 0)
                        {
                            if(MIRIZOEntityEngine.FindAllActive<B_RoboBunny>().Count <= 0)
                            {
                                // Music stops as soon as the last boss is gone, before its outro
                                // finishes.
                                MIRIZOAudioEngine.PlayMusic(null);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if(checkpointPhase == 1)
                        {
                            MIRIZOStyleEngine.Persist();
                            if(MIRIZOEntityEngine.FindAllActive<B_RoboBunny_Outro>().Count <= 0)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            // 500 ms after the outro ends, ReachedCheckpoint is called. Every
                            // later checkpoint value falls to the default case.
                            MIRIZOStyleEngine.Persist();
                            checkpointTimer += elapsedTimeMilliseconds;
                            if(checkpointTimer >= 500)
                            {
                                ReachedCheckpoint();
                            }
                        }
                    }
                    break;
                default:
                    {
                        // The default case is the ending sequence. Persist runs on every frame.
                        // The arena camera is used until the cutscene players take over, and from
                        // phase 2 on levelEnd_cameraBehaviour replaces it.
                        MIRIZOStyleEngine.Persist();
                        if(checkpointPhase == 0)
                        {
                            bossArena_cameraBehaviourAndPlayerLimiting();
                            checkpointTimer += elapsedTimeMilliseconds;
                            // 2000 ms after the last boss, the level-clear mini state is shown,
                            // using the arguments 3 and false.
                            if(checkpointTimer >= 2000)
                            {
                                GameState_Playing.GetInstance().SetMiniState(MiniGameState_LevelClear.GetInstance(3, false));
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if(checkpointPhase == 1)
                        {
                            bossArena_cameraBehaviourAndPlayerLimiting();
                            checkpointTimer += elapsedTimeMilliseconds;
                            if(checkpointTimer >= 400)
                            {
                                // 400 ms later, each real player is swapped for a cutscene double.
                                // The double copies the position and velocity, has weight turned
                                // on and is animated once. The real player is parked at (-9999,
                                // -9999), because the single-value Vector2 constructor sets both
                                // axes.
                                cine_playerOne.Teleport(Game1.Player.Center);
                                cine_playerOne.Velocity = Game1.Player.Velocity;
                                cine_playerOne.Weightless = false;
                                cine_playerOne.GenericAnimate(elapsedTimeMilliseconds);
                                Game1.Player.Teleport(new Vector2(-9999));
                                Game1.Player.MarkAs_InCutscene(false);

                                if(Game1.IsCoop)
                                {
                                    cine_playerTwo.Teleport(Game1.PlayerTwo.Center);
                                    cine_playerTwo.Velocity = Game1.PlayerTwo.Velocity;
                                    cine_playerTwo.Weightless = false;
                                    cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds);
                                    Game1.PlayerTwo.Teleport(new Vector2(-9999));
                                    Game1.PlayerTwo.MarkAs_InCutscene(false);
                                }

                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            levelEnd_cameraBehaviour();
                            if(checkpointPhase == 2)
                            {
                                // Every phase after the swap keeps animating the doubles, easing
                                // their x speed toward 0 by 10% per frame (times TimeSpeed) and
                                // parking the real players again.
                                cine_playerOne.GenericAnimate(elapsedTimeMilliseconds);
                                cine_playerOne.Velocity = new Vector2(MathHelper.Lerp(cine_playerOne.Velocity.X, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed), cine_playerOne.Velocity.Y);
                                Game1.Player.Teleport(new Vector2(-9999));
                                Game1.Player.MarkAs_InCutscene(false);

                                if(Game1.IsCoop)
                                {
                                    cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds);
                                    cine_playerTwo.Velocity = new Vector2(MathHelper.Lerp(cine_playerTwo.Velocity.X, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed), cine_playerTwo.Velocity.Y);
                                    Game1.PlayerTwo.Teleport(new Vector2(-9999));
                                    Game1.PlayerTwo.MarkAs_InCutscene(false);
                                }

                                checkpointTimer += elapsedTimeMilliseconds;
                                // 500 ms later, a long rumble plays at the right door.
                                if(checkpointTimer >= 500)
                                {
                                    MIRIZOAudioEngine.PlaySound("Rumble Rock Long", DoorRightPosition);
                                    checkpointPhase++;
                                    checkpointTimer = 0;
                                }
                            }
                            else if(checkpointPhase == 3)
                            {
                                cine_playerOne.GenericAnimate(elapsedTimeMilliseconds);
                                cine_playerOne.Velocity = new Vector2(MathHelper.Lerp(cine_playerOne.Velocity.X, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed), cine_playerOne.Velocity.Y);
                                Game1.Player.Teleport(new Vector2(-9999));
                                Game1.Player.MarkAs_InCutscene(false);

                                if(Game1.IsCoop)
                                {
                                    cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds);
                                    cine_playerTwo.Velocity = new Vector2(MathHelper.Lerp(cine_playerTwo.Velocity.X, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed), cine_playerTwo.Velocity.Y);
                                    Game1.PlayerTwo.Teleport(new Vector2(-9999));
                                    Game1.PlayerTwo.MarkAs_InCutscene(false);
                                }

                                // The right door's fire alpha climbs by 4 * TimeSpeed per frame,
                                // reaching 255 in 64 frames at TimeSpeed 1. The door's y offset
                                // shakes by up to 47 pixels, scaled by alpha/255.
                                doorRightFireAlpha = (int)MathHelper.Clamp(doorRightFireAlpha + 4 * MIRIZOTimeEngine.TimeSpeed, 0, 255);
                                doorRightOffsetY = 8 * Game1.TileSize + Game1.RandomNumber.Next(0, 48) * ((float)doorRightFireAlpha / 255);
                                if(doorRightFireAlpha >= 255)
                                {
                                    // The timer only runs once the fire alpha is full. The blast
                                    // comes 400 ms after that, not 400 ms after the phase started.
                                    checkpointTimer += elapsedTimeMilliseconds;
                                    if(checkpointTimer >= 400)
                                    {
                                        // Two final explosions, 2.5 tiles above and below the
                                        // right door, use the same angle. Afterwards the fire and
                                        // offset are cleared, a metal burst appears at (343, 22)
                                        // tiles and the exit opens.
                                        Boss.MakeParticle_FinalExplosion(DoorRightPosition + new Vector2(0, 2.5f) * Game1.TileSize, false, 256, true, MathHelper.ToRadians(-90));
                                        Boss.MakeParticle_FinalExplosion(DoorRightPosition - new Vector2(0, 2.5f) * Game1.TileSize, false, 256, true, MathHelper.ToRadians(-90), false);
                                        doorRightFireAlpha = 0;
                                        doorRightOffsetY = 0;
                                        MIRIZOParticleEngine.GetInstance().Make_MetalBurst(new Vector2(343, 22) * Game1.TileSize, 16, 4, -50, 80, 8, 32, 0, 150, 250, 600, false, 32, 192, false);
                                        Game1.Camera.Shake(64, 0.95f);
                                        bossRoom_OpenExit();
                                        checkpointTimer = 0;
                                        checkpointPhase++;
                                    }
                                }
                            }
                            else if(checkpointPhase == 4)
                            {
                                cine_playerOne.GenericAnimate(elapsedTimeMilliseconds);
                                cine_playerOne.Velocity = new Vector2(MathHelper.Lerp(cine_playerOne.Velocity.X, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed), cine_playerOne.Velocity.Y);
                                Game1.Player.Teleport(new Vector2(-9999));
                                Game1.Player.MarkAs_InCutscene(false);

                                if(Game1.IsCoop)
                                {
                                    cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds);
                                    cine_playerTwo.Velocity = new Vector2(MathHelper.Lerp(cine_playerTwo.Velocity.X, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed), cine_playerTwo.Velocity.Y);
                                    Game1.PlayerTwo.Teleport(new Vector2(-9999));
                                    Game1.PlayerTwo.MarkAs_InCutscene(false);
                                }

                                checkpointTimer += elapsedTimeMilliseconds;
                                // A 400 ms pause with the doubles still slowing, before they walk
                                // out.
                                if(checkpointTimer >= 400)
                                {
                                    checkpointPhase++;
                                    checkpointTimer = 0;
                                }
                            }
                            else if(checkpointPhase == 5)
                            {
                                // The doubles now ease toward x speed 20 instead of 0. In co-op
                                // the second real player is teleported to its own centre.
                                Game1.Player.MarkAs_InCutscene(false);
                                cine_playerOne.Velocity = new Vector2(MathHelper.Lerp(cine_playerOne.Velocity.X, 20, 0.1f * MIRIZOTimeEngine.TimeSpeed), cine_playerOne.Velocity.Y);
                                cine_playerOne.GenericAnimate(elapsedTimeMilliseconds);

                                if(Game1.IsCoop)
                                {
                                    Game1.PlayerTwo.MarkAs_InCutscene(false);
                                    Game1.PlayerTwo.Teleport(Game1.PlayerTwo.Center);
                                    cine_playerTwo.Velocity = new Vector2(MathHelper.Lerp(cine_playerTwo.Velocity.X, 20, 0.1f * MIRIZOTimeEngine.TimeSpeed), cine_playerTwo.Velocity.Y);
                                    cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds);
                                }

                                // The exit x is the collision grid's second dimension plus two, in
                                // tiles. The phase ends when every double is past it, and their
                                // velocity is then zeroed.
                                int killPlayerAt_minX = ((Grid_Collision.GetLength(1) + 2) * Game1.TileSize);
                                if(cine_playerOne.Center.X > killPlayerAt_minX && (!Game1.IsCoop || cine_playerTwo.Center.X > killPlayerAt_minX))
                                {
                                    cine_playerOne.Velocity = Vector2.Zero;
                                    if(Game1.IsCoop)
                                        cine_playerTwo.Velocity = Vector2.Zero;
                                    checkpointPhase++;
                                    checkpointTimer = 0;
                                }
                            }
                            else
                            {
                                Game1.Player.MarkAs_InCutscene(false);
                                if(Game1.IsCoop)
                                {
                                    Game1.PlayerTwo.MarkAs_InCutscene(false);
                                }
                                float fadeDuration = 1250;
                                // The volume fades linearly from 0.925 to 0 over 1250 ms, using
                                // the timer value from before this frame's increment. For example,
                                // 625 ms gives 0.4625. This overrides the easing at the top of the
                                // frame, and the fade value is what the cue update below receives.
                                loopingCue_debrisField.Volume = MathHelper.Lerp(0.925f, 0, MathHelper.Clamp((float)checkpointTimer / fadeDuration, 0, 1));
                                checkpointTimer += elapsedTimeMilliseconds;
                                if(checkpointTimer >= fadeDuration)
                                {
                                    // When the fade completes, arcade mode records a level start
                                    // and goes straight to Level_5_space_1. Otherwise the
                                    // intermission state for index 3 is entered with an instant
                                    // transition.
                                    if(GameState_Playing.IsArcadeMode)
                                    {
                                        MIRIZOStatsEngine.Alert_ArcadeMode_BeginLevel();
                                        GameState_Playing.GetInstance().EnterLevel<Level_5_space_1>();
                                    }
                                    else
                                    {
                                        MIRIZOGameStateEngine.ChangeGameState(GameState_Intermission.GetInstance(3), Transition_Instant.GetInstance());
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
            // Runs on every frame after the switch, so any volume set by a case this frame reaches
            // the cue on the same frame.
            loopingCue_debrisField.Update(Game1.Camera.Center, 0, loopingCue_debrisField.Volume, 15);
            // Destructible elements are updated only from checkpoint 2 on, with a step of 10 *
            // TimeSpeed.
            if(Checkpoint >= 2)
                updateDestructibleElements(10 * MIRIZOTimeEngine.TimeSpeed);
            #endregion
            // The base level update runs last, after all the state changes above.
            base.Update(elapsedTimeMilliseconds);
        }
    }
}
