/*
 * Runs one frame of this level: a threat-scaled camera rumble, the background and blob-spawner
 * updates, then a state machine picked by Checkpoint. Within each checkpoint, checkpointPhase
 * counts sub-steps and checkpointTimer accumulates milliseconds. Every phase advance resets the
 * timer to zero, so each step measures its own delay. The checkpoints run in order: the tram intro
 * cutscene, a position-driven camera walk to the boss room, the two boss stages, and finally an
 * escape with alarms and a door opening. Cases 0 to 3 end by calling ReachedCheckpoint when their
 * last phase completes. The shared base update, door shaking and decorative animation run after
 * the switch.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    public partial class Level_5_space_2 : Level
    {
        /// <summary>
        /// Per-frame entry point. elapsedTimeMilliseconds drives the timers, while most easing and
        /// rotation steps scale by MIRIZOTimeEngine.TimeSpeed instead.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {

            // Update rumble stuff
            float r = MathHelper.Clamp(ThreatLevel, 0.1f, 1f);
            // A small shake is applied on every frame. Random.Next excludes its upper bound, so
            // the base is 1 to 12, then scaled by r. At ThreatLevel 0, r clamps to 0.1, giving a
            // shake of 0.1 to 1.2; at ThreatLevel 1 or above it is the full 1 to 12.
            Game1.Camera.Shake(Game1.RandomNumber.Next(1, 13) * r, 0.985f);
            // Explosion bursts happen only once the clamped threat passes 0.25. rumbleTimer keeps
            // its value while the threat is lower.
            if (r > 0.25f)
            {
                // rumbleTimer is advanced only inside this threat check, so a quiet spell pauses
                // the countdown instead of restarting it.
                rumbleTimer += elapsedTimeMilliseconds;
                if (rumbleTimer >= 400f)
                {
                    // Picks between a medium and a large burst. The large branch uses a higher
                    // shake range (48 to 79 against 32 to 49), and both are scaled by r.
                    if (MIRIZOUtility.GetRandomBool(75))
                    {
                        Game1.Camera.Shake(Game1.RandomNumber.Next(32, 50) * r, 0.99f);
                        // The sound is placed at a random offset up to about 640 units around the
                        // camera centre. The volume is 85 to 89 hundredths, since Next(85, 90)
                        // returns 85 to 89.
                        MIRIZOAudioEngine.PlaySound("Explosion Medium", Game1.Camera.Center + MIRIZOUtility.GetRandomVector2() * 640f, ((float)(Game1.RandomNumber.Next(85, 90)) * 0.01f));
                    }
                    else
                    {
                        // Large burst: a stronger shake with the same placement and volume rule as
                        // the medium one.
                        Game1.Camera.Shake(Game1.RandomNumber.Next(48, 80) * r, 0.99f);
                        MIRIZOAudioEngine.PlaySound("Explosion Large", Game1.Camera.Center + MIRIZOUtility.GetRandomVector2() * 640f, ((float)(Game1.RandomNumber.Next(85, 90)) * 0.01f));
                    }
                    // Resets to a random negative value from -3000 to -1. The timer must then
                    // climb back to 400, so the next burst comes 401 to 3400 ms later.
                    rumbleTimer = (float)Game1.RandomNumber.Next(-3000, 0);
                }
            }



            // Update backgrounds
            updateBackgrounds();
            // Both background and spawner updates run before the checkpoint logic, on every
            // checkpoint.
            updateBlobSpawners();



            // Checkpoint selects the stage. Each case treats checkpointPhase as its own sub-step
            // counter, incrementing it and zeroing checkpointTimer whenever a step finishes.
            switch (Checkpoint)
            {
                // Intro: the tram slides in carrying the cutscene characters, and control returns
                // to the players once they land.
                case 0: // INTRO

                    // Force persist
                    MIRIZOStyleEngine.Persist();

                    // Override camera if needed
                    Game1.Camera.OverrideZoom(0.425f);
                    // The zoom and position are fixed for the whole intro. Case 1's first camera
                    // zone uses the same position and 5200 value, so the framing matches after the
                    // handover.
                    Game1.Camera.OverridePosition(new Vector2(40f, 182f) * Game1.TileSize, 5200, 1f, 0.05f);


                    // Force not in control if needed
                    Game1.Player.MarkAs_InCutscene(true);
                    // Both players are flagged as in a cutscene, even when Game1.IsCoop is false.
                    Game1.PlayerTwo.MarkAs_InCutscene(true);


                    // Handle phases
                    if (checkpointPhase == 0)
                    {
                        // Phase 0 is a one-second wind-up.
                        checkpointTimer += elapsedTimeMilliseconds;
                        float t = 1000;
                        // The shake grows linearly with elapsed time: at 500 ms it is 10, and at
                        // 1000 ms it is 20.
                        Game1.Camera.Shake((checkpointTimer / t) * 20, 0.9f);
                        if (checkpointTimer >= t)
                        {
                            // Play segment slider fly by sound
                            MIRIZOAudioEngine.PlaySound("Segment Slider Part Fly by");



                            // Once the fly-by sound is played, the timer is cleared so phase 1
                            // starts from zero.
                            checkpointTimer = 0f;
                            checkpointPhase++;
                        }
                    }
                    else if (checkpointPhase == 1)
                    {
                        // Tram movement
                        float xSpeed = 80f;
                        // Eases the tram toward TRAM_FINAL_POSITION.X by 8% of the remaining gap,
                        // capped at 80 units a frame. At 2000 units away the lerp gives 160, which
                        // clamps to 80. At 500 away it gives 40.
                        float xVariance = MathHelper.Clamp(MathHelper.Lerp(ptf_tram.Center.X, TRAM_FINAL_POSITION.X, 0.08f) - ptf_tram.Center.X, -xSpeed, xSpeed);
                        // The step is scaled by TimeSpeed when applied. The arrival test just
                        // below compares the signed step against 8 × TimeSpeed, which at TimeSpeed
                        // 1 means a gap under about 100 units. A negative step, with the tram past
                        // the target, also counts as arrived.
                        ptf_tram.Teleport(ptf_tram.Center + new Vector2(xVariance, 0f) * MIRIZOTimeEngine.TimeSpeed);



                        // Check reach final
                        if (xVariance < (8 * MIRIZOTimeEngine.TimeSpeed))
                        {
                            // Camera
                            Game1.Camera.Shake(12f, 0.99f);

                            // Cine characters
                            cine_playerOne.Velocity = new Vector2(8f, -10f);
                            // Each landing character gets an upward-and-right launch, with
                            // negative Y pointing up in XNA screen space. Player two's character
                            // is only launched in co-op.
                            if (Game1.IsCoop) { cine_playerTwo.Velocity = new Vector2(7f, -12f); }

                            // Phase 2 handles the jump-off and landing.
                            checkpointTimer = 0f;
                            checkpointPhase++;
                        }






                        // Move cutscene player to tram
                        cine_playerOne.Teleport(ptf_tram.Center + CINE_PLAYERONE_OFFSET_FROM_TRAM);
                        // While riding, the cutscene characters are re-glued to the tram every
                        // frame at fixed offsets. This runs after the arrival check, so on the
                        // arrival frame they are still placed on the tram.
                        cine_playerOne.GenericAnimate(elapsedTimeMilliseconds, 0, 6, 8, 8);
                        // The real players are kept on the cutscene characters' positions, so they
                        // end up where the cutscene leaves off.
                        Game1.Player.Teleport(cine_playerOne.Center);
                        if (Game1.IsCoop)
                        {
                            cine_playerTwo.Teleport(ptf_tram.Center + CINE_PLAYERTWO_OFFSET_FROM_TRAM);
                            cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds, 0, 6, 8, 8);
                            Game1.PlayerTwo.Teleport(cine_playerTwo.Center);
                        }
                    }
                    else
                    {
                        // Tram movement
                        float xSpeed = 80f;
                        // The tram keeps easing toward its final X during the landing, with the
                        // same 8% step capped at 80.
                        float xVariance = MathHelper.Clamp(MathHelper.Lerp(ptf_tram.Center.X, TRAM_FINAL_POSITION.X, 0.08f) - ptf_tram.Center.X, -xSpeed, xSpeed);
                        ptf_tram.Teleport(ptf_tram.Center + new Vector2(xVariance, 0f) * MIRIZOTimeEngine.TimeSpeed);

                        // Slow down and animate cinematic players
                        cine_playerOne.Velocity = Vector2.Lerp(cine_playerOne.Velocity, Vector2.Zero, 0.04f * MIRIZOTimeEngine.TimeSpeed);
                        // The velocity decays by 4% a frame at TimeSpeed 1, so a vertical speed of
                        // -10 becomes -9.6 after one frame. Animation frame 11 is shown while the
                        // vertical speed is at least 2, and frame 10 once it drops below that.
                        int animationNumber = 11;
                        if (Math.Abs(cine_playerOne.Velocity.Y) < 2f) { animationNumber = 10; }
                        cine_playerOne.GenericAnimate(elapsedTimeMilliseconds, 0, animationNumber, animationNumber, 1);
                        if (Game1.IsCoop)
                        {
                            cine_playerTwo.Velocity = Vector2.Lerp(cine_playerTwo.Velocity, Vector2.Zero, 0.04f * MIRIZOTimeEngine.TimeSpeed);
                            // Player two's character uses the same decay and frame choice, reusing
                            // animationNumber.
                            animationNumber = 11; if (Math.Abs(cine_playerTwo.Velocity.Y) < 2f) { animationNumber = 10; }
                            // Only player one's character is tested for landing below. Its launch
                            // speed is about 12.8 (from 8, -10), and 12.8 × 0.96^n drops under 1
                            // after about 63 frames at TimeSpeed 1.
                            cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds, 0, animationNumber, animationNumber, 1);
                        }


                        // Check reach ground
                        if (cine_playerOne.Velocity.Length() < 1f * MIRIZOTimeEngine.TimeSpeed)
                        {
                            // Tram itself
                            ptf_tram.Teleport(TRAM_FINAL_POSITION);


                            // Play sound of it locking into place
                            MIRIZOAudioEngine.PlaySound("Segment Slider Part lock into place", null, 0.8f);


                            // Move players along
                            Game1.Player.Teleport(cine_playerOne.Center);
                            // On landing, the tram is snapped exactly to its final position and
                            // the lock sound plays. The real players take over both the position
                            // and the remaining small velocity of the cutscene characters, so
                            // there is no jump when control returns.
                            Game1.Player.Velocity = cine_playerOne.Velocity;
                            if (Game1.IsCoop)
                            {
                                Game1.PlayerTwo.Teleport(cine_playerTwo.Center);
                                Game1.PlayerTwo.Velocity = cine_playerTwo.Velocity;
                            }


                            // Run actions that occur when first reached the checkpoint
                            ReachedCheckpoint();
                        }

                    }
                    



                    // Until the landing condition holds, this case repeats every frame with the
                    // cutscene flags still forced.
                    break;

                // The cutscene characters are parked far off-level and stopped on every frame of
                // this checkpoint, so they don't reappear.
                case 1: // spaceship combined (tram - nose - alarms)

                    // remove cine characters
                    cine_playerOne.Teleport(new Vector2(-9999f));
                    cine_playerOne.Velocity = Vector2.Zero;
                    cine_playerTwo.Teleport(new Vector2(-9999f));
                    cine_playerTwo.Velocity = Vector2.Zero;


                    // Needed
                    if (checkpointPhase == 0)
                    {
                        // Camera ... focus on combined spaceship highlights
                        float minZoom = 0.45f;
                        // Phase 0 picks a camera zone from player one's position only. The
                        // branches are tested in order and the first match wins, so each later
                        // condition implicitly excludes the earlier zones. All bounds are tile
                        // counts multiplied by Game1.TileSize.
                        if (Game1.Player.Center.X < 49 * Game1.TileSize)
                        {
                            Game1.Camera.OverrideZoom(0.425f);
                            Game1.Camera.OverridePosition(new Vector2(40f, 182f)*Game1.TileSize, 5200, 0.05f, 0.05f);
                        }
                        else if (Game1.Player.Center.X < 63 * Game1.TileSize)
                        {
                            // ================== NOSE HIGHLIGHT
                            // Smooth transition to nose highlight
                            int t_x1 = 52 * Game1.TileSize; int t_x2 = 63 * Game1.TileSize;
                            // The zoom blends from 0.425 to 0.45 as the player crosses tiles 52 to
                            // 63. At tile 57.5 the blend factor is 0.5, giving 0.4375. Between
                            // tiles 49 and 52 the factor clamps to 0.
                            float tZoom = MathHelper.Lerp(0.425f, minZoom, MathHelper.Clamp((Game1.Player.Center.X - t_x1) / (t_x2 - t_x1), 0f, 1f));
                            Game1.Camera.OverrideZoom(tZoom);
                            // The camera leads the player by 8 tiles horizontally, with Y pinned
                            // at tile 180.
                            Game1.Camera.OverridePosition(new Vector2(Game1.CameraTarget.X + 8 * Game1.TileSize, 180 * Game1.TileSize), 5201, 0.04f, 0.05f);

                        }
                        else if (Game1.Player.Center.X < 92 * Game1.TileSize || ((Game1.Player.Center.Y > 166 * Game1.TileSize) && (Game1.Player.Center.X < 105 * Game1.TileSize)))
                        {
                            // ================== TRAM
                            // Smooth transition
                            int t_y1 = 168 * Game1.TileSize; int t_y2 = 178 * Game1.TileSize;
                            // Dropping from tile row 168 to 178 moves tAmount from 0 to 1.
                            float tAmount = MathHelper.Clamp((Game1.Player.Center.Y - t_y1) / (t_y2 - t_y1), 0f, 1f);
                            // The upward lift of the view shrinks from 5 tiles to 0 as the player
                            // descends.
                            float t_negativeY = MathHelper.Lerp(5 * Game1.TileSize, 0, tAmount);
                            // The right-hand X limit moves from tile 95 to tile 84. It stays above
                            // the left limit of 81 at every blend value.
                            float t_minX = MathHelper.Lerp(95 * Game1.TileSize, 84 * Game1.TileSize, tAmount);
                            Game1.Camera.OverrideZoom(minZoom);
                            // X is the target plus 4 tiles, pulled 25% toward tile 83 and then
                            // clamped. Y is kept between tile rows 146 and 180.
                            Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(MathHelper.Lerp(Game1.CameraTarget.X + 4 * Game1.TileSize, 83*Game1.TileSize, 0.25f), 81 * Game1.TileSize, t_minX), MathHelper.Clamp(Game1.CameraTarget.Y - t_negativeY, 146 * Game1.TileSize, 180 * Game1.TileSize)), 5202, 0.05f, 0.05f);
                        }
                        else if (Game1.Player.Center.X < 150 * Game1.TileSize && Game1.Player.Center.Y < 160 * Game1.TileSize)
                        {
                            // ================== BULB
                            // Smooth transition
                            int t_x1 = 105 * Game1.TileSize; int t_x2 = 115 * Game1.TileSize;
                            // Crossing tiles 105 to 115 tightens the lowest allowed camera Y from
                            // row 158 to row 156.
                            float tAmount = MathHelper.Clamp((Game1.Player.Center.X - t_x1) / (t_x2 - t_x1), 0f, 1f);
                            float t_maxY = MathHelper.Lerp(158 * Game1.TileSize, 156 * Game1.TileSize, tAmount);

                            Game1.Camera.OverrideZoom(minZoom);
                            // X leads by 8 tiles and is held between tiles 87 and 128. Y is pulled
                            // 40% toward row 149.
                            Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X + 8 * Game1.TileSize, 87 * Game1.TileSize, 128 * Game1.TileSize), MathHelper.Clamp(MathHelper.Lerp(Game1.CameraTarget.Y, 149 * Game1.TileSize, 0.4f), 146 * Game1.TileSize, t_maxY)), 5203, 0.05f, 0.05f);

                            // ================== At this point, there is the core AND THERE IS BLOB STUFF HERE! DESTROY IT!
                            if (Game1.Player.Center.X > 120 * Game1.TileSize)
                            {
                                // Past tile 120, enemy bullets and both blob sizes inside the box
                                // X 115–142 and below row 170 are removed on every frame the
                                // player stays here.
                                foreach (EnemyBullet_Generic t_b in MIRIZOEntityEngine.FindAllActive<EnemyBullet_Generic>()) { if (t_b.Center.Y > 170 * Game1.TileSize) { if (t_b.Center.X > 115 * Game1.TileSize) { if (t_b.Center.X < 142 * Game1.TileSize) { t_b.KillMe(); } } } }
                                foreach (E_5_WeightlessBlobSmall t_b in MIRIZOEntityEngine.FindAllActive<E_5_WeightlessBlobSmall>()) { if (t_b.Center.Y > 170 * Game1.TileSize) { if (t_b.Center.X > 115 * Game1.TileSize) { if (t_b.Center.X < 142 * Game1.TileSize) { t_b.KilLMe(); } } } }
                                foreach (E_5_WeightlessBlobLarge t_b in MIRIZOEntityEngine.FindAllActive<E_5_WeightlessBlobLarge>()) { if (t_b.Center.Y > 170 * Game1.TileSize) { if (t_b.Center.X > 115 * Game1.TileSize) { if (t_b.Center.X < 142 * Game1.TileSize) { t_b.KilLMe(); } } } }
                            }



                        }
                        else if (Game1.Player.Center.X < 150 * Game1.TileSize && Game1.Player.Center.Y < 174 * Game1.TileSize)
                        {
                            // ================== Bulb trigger to begin boss

                            // Smooth transition
                            int t_y1 = 160 * Game1.TileSize; int t_y2 = 169 * Game1.TileSize;
                            // Descending from row 160 to row 169 drives this trigger-zone blend.
                            float tAmount = MathHelper.Clamp((Game1.Player.Center.Y - t_y1) / (t_y2 - t_y1), 0f, 1f);
                            float t_x = MathHelper.Lerp(128 * Game1.TileSize, 138 * Game1.TileSize, tAmount);
                            float t_y = MathHelper.Lerp(155 * Game1.TileSize, 182 * Game1.TileSize, tAmount);
                            // The fixed camera point moves from (128, 155) to (138, 182) tiles,
                            // and the zoom moves from 0.45 to 0.5. Halfway, at row 164.5, the
                            // result is (133, 168.5) and 0.475.
                            float t_minZoom = MathHelper.Lerp(minZoom, 0.5f, tAmount);

                            Game1.Camera.OverrideZoom(t_minZoom);
                            Game1.Camera.OverridePosition(new Vector2(t_x, t_y), 5204, 0.1f, 0.05f);

                        }
                        else if (Game1.Player.Center.X < 200 * Game1.TileSize && Game1.Player.Center.Y > 174 * Game1.TileSize)
                        {
                            // ================== Between nose camera and core camera
                            int t_x1 = 171 * Game1.TileSize; int t_x2 = 174 * Game1.TileSize;
                            // Crossing tiles 171 to 174 lowers the upper Y clamp from row 186 to
                            // row 183.
                            float tAmount = MathHelper.Clamp((Game1.Player.Center.X - t_x1) / (t_x2 - t_x1), 0f, 1f);
                            float t_y = MathHelper.Lerp(186 * Game1.TileSize, 183 * Game1.TileSize, tAmount);

                            // X leads by 9 tiles and is held between tiles 136 and 178. Y is
                            // pulled 40% toward row 182 and kept between row 182 and t_y.
                            Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X + 9 * Game1.TileSize, 136 * Game1.TileSize, 178 * Game1.TileSize), MathHelper.Clamp(MathHelper.Lerp(Game1.CameraTarget.Y, 182 * Game1.TileSize, 0.4f), 182 * Game1.TileSize, t_y)), 5205, 0.05f, 0.1f);

                            // Remove bullets way in the room
                            foreach (EnemyBullet_Generic t_b in MIRIZOEntityEngine.FindAllActive<EnemyBullet_Generic>()) { if (t_b.Center.Y < 168 * Game1.TileSize) { t_b.KillMe(); } }
                            // Bullets above row 168 are all removed. Blobs are only removed in the
                            // band between rows 162 and 168.
                            foreach (E_5_WeightlessBlobSmall t_b in MIRIZOEntityEngine.FindAllActive<E_5_WeightlessBlobSmall>()) { if (t_b.Center.Y < 168 * Game1.TileSize) { if (t_b.Center.Y > 162 * Game1.TileSize) { t_b.KilLMe(); } } }
                            foreach (E_5_WeightlessBlobLarge t_b in MIRIZOEntityEngine.FindAllActive<E_5_WeightlessBlobLarge>()) { if (t_b.Center.Y < 168 * Game1.TileSize) { if (t_b.Center.Y > 162 * Game1.TileSize) { t_b.KilLMe(); } } }


                        }
                        else if (Game1.Player.Center.X < 200 * Game1.TileSize && Game1.Player.Center.Y > 162 * Game1.TileSize)
                        {
                            // ================== CORE
                            int t_y1 = 166 * Game1.TileSize; int t_y2 = 174 * Game1.TileSize;
                            // Descending from row 166 to row 174 drives the core blend.
                            float tAmount = MathHelper.Clamp((Game1.Player.Center.Y - t_y1) / (t_y2 - t_y1), 0f, 1f);
                            float t_x = MathHelper.Lerp(183 * Game1.TileSize, 178 * Game1.TileSize, tAmount);
                            float t_y = MathHelper.Lerp(154 * Game1.TileSize, 182 * Game1.TileSize, tAmount);
                            // The camera point moves from (183, 154) to (178, 182) tiles while the
                            // zoom goes from 0.45 to 0.5.
                            float t_minZoom = MathHelper.Lerp(minZoom, 0.5f, tAmount);

                            Game1.Camera.OverrideZoom(t_minZoom);
                            Game1.Camera.OverridePosition(new Vector2(t_x, t_y), 5206, 0.1f, 0.05f);
                        } else if (Game1.Player.Center.X < 220 * Game1.TileSize && Game1.Player.Center.Y > 135*Game1.TileSize)
                        {
                            // ================== Enter Boss room
                            int t_x1 = 210 * Game1.TileSize; int t_x2 = 215 * Game1.TileSize;
                            // Crossing tiles 210 to 215 raises the Y ceiling from row 154 to row
                            // 157.
                            float tAmount = MathHelper.Clamp((Game1.Player.Center.X - t_x1) / (t_x2 - t_x1), 0f, 1f);
                            float t_y = MathHelper.Lerp(154 * Game1.TileSize, 157*Game1.TileSize, tAmount);

                            Game1.Camera.OverrideZoom(minZoom);
                            // X leads by 9 tiles, clamped between tiles 183 and 250. Y is pulled
                            // 40% toward row 156, with a floor at row 148.
                            Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X + 9 * Game1.TileSize, 183 * Game1.TileSize, 250 * Game1.TileSize), MathHelper.Clamp(MathHelper.Lerp(Game1.CameraTarget.Y, 156 * Game1.TileSize, 0.4f), 148 * Game1.TileSize, t_y)), 5207, 0.05f, 0.05f);

                        } else if (Game1.Player.Center.Y > 124 * Game1.TileSize)
                        {
                            // ================== Enter boss room lower ... shift down a little
                            int t_x1 = 220 * Game1.TileSize; int t_x2 = 230 * Game1.TileSize;
                            // Crossing tiles 220 to 230 raises the view offset from 0 to 5 tiles.
                            float tAmount = MathHelper.Clamp((Game1.Player.Center.X - t_x1) / (t_x2 - t_x1), 0f, 1f);
                            float t_y = MathHelper.Lerp(0, 5 * Game1.TileSize, tAmount);

                            Game1.Camera.OverrideZoom(minZoom);
                            // X is pulled halfway toward tile 242 and held within tiles 241 to
                            // 243, which keeps the room centred horizontally. Y is the target
                            // minus the offset, clamped to rows 128–157.
                            Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(MathHelper.Lerp(Game1.CameraTarget.X, 242 * Game1.TileSize, 0.5f), 241 * Game1.TileSize, 243*Game1.TileSize), MathHelper.Clamp(Game1.CameraTarget.Y - t_y, 128 * Game1.TileSize, 157 * Game1.TileSize)), 5208, 0.04f, 0.05f);
                        } else if (Game1.Player.Center.Y > 96 * Game1.TileSize)
                        {
                            // ================== in boss room
                            Game1.Camera.OverrideZoom(minZoom);
                            // Inside the boss room, the view sits 5 tiles above the target and is
                            // clamped to rows 102–157.
                            Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(MathHelper.Lerp(Game1.CameraTarget.X, 242 * Game1.TileSize, 0.5f), 241 * Game1.TileSize, 243 * Game1.TileSize), MathHelper.Clamp(Game1.CameraTarget.Y - 5 * Game1.TileSize, 102 * Game1.TileSize, 157 * Game1.TileSize)), 5209, 0.04f, 0.05f);
                        }
                        else
                        {
                            // ================== going in and coming out boss room
                            Game1.Camera.OverrideZoom(minZoom);
                            // Above row 96, the Y floor becomes BOSS_ROOM_MAX_Y plus 4 tiles. This
                            // branch passes the same 5208 value as the lower-entry branch.
                            Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(MathHelper.Lerp(Game1.CameraTarget.X, 242 * Game1.TileSize, 0.5f), 241 * Game1.TileSize, 243 * Game1.TileSize), MathHelper.Clamp(Game1.CameraTarget.Y - 5 * Game1.TileSize, BOSS_ROOM_MAX_Y + 4 * Game1.TileSize, 157 * Game1.TileSize)), 5208, 0.05f, 0.05f);
                        }

                        // Kick back players
                        if (Game1.Player.Center.X < 15 * Game1.TileSize) { Game1.Player.Teleport(new Vector2(15 * Game1.TileSize, Game1.Player.Center.Y)); }
                        // Players are pushed back to at least tile 15 on X, for each present
                        // player.
                        if (Game1.IsCoop) { if (Game1.PlayerTwo.Center.X < 15 * Game1.TileSize) { Game1.PlayerTwo.Teleport(new Vector2(15 * Game1.TileSize, Game1.PlayerTwo.Center.Y)); } }
                        // Kick back players
                        if (Game1.Player.Center.Y < 56 * Game1.TileSize) { Game1.Player.Teleport(new Vector2(Game1.Player.Center.X, 56 * Game1.TileSize)); }
                        // They are likewise held at or below row 56 on Y.
                        if (Game1.IsCoop) { if (Game1.PlayerTwo.Center.Y < 56 * Game1.TileSize) { Game1.PlayerTwo.Teleport(new Vector2(Game1.PlayerTwo.Center.X, 56 * Game1.TileSize)); } }



                        // Check trigger boss entrance is hit
                        if (Game1.Player.Center.Y < BOSS_ROOM_MAX_Y - 4 * Game1.TileSize && (!Game1.IsCoop || Game1.PlayerTwo.Center.Y < BOSS_ROOM_MAX_Y - 4 * Game1.TileSize))
                        {
                            // Kill all non-boss important enemies and bullets
                            foreach (E_5_WeightlessBlobSmall t_b in MIRIZOEntityEngine.FindAll<E_5_WeightlessBlobSmall>()) { t_b.KilLMe(); }
                            // Once every present player is more than 4 tiles above
                            // BOSS_ROOM_MAX_Y, all blobs are removed. This uses FindAll rather
                            // than the FindAllActive used elsewhere in this method.
                            foreach (E_5_WeightlessBlobLarge t_b in MIRIZOEntityEngine.FindAll<E_5_WeightlessBlobLarge>()) { t_b.KilLMe(); }


                            // Close doors
                            closeBossRoomEntrance();
                            // Both doors are closed before moving to phase 1, sealing the players
                            // in for the boss intro.
                            closeBossRoomExit();


                            // Next phase
                            checkpointPhase++;
                            checkpointTimer = 0f;
                        }

                    }
                    else
                    {
                        // Force persist
                        MIRIZOStyleEngine.Persist();


                        // Camera behaviour for boss I
                        cameraBehaviour_BossPI();


                        // Trigger boss with shaking doors, etc
                        if (checkpointPhase == 1)
                        {
                            // Shake door
                            ShakeDoors_Bottom();
                            // A timer at or below 0 marks the first frame of this phase. The
                            // rumble plays once, and setting the timer to 1 stops it replaying.
                            if (checkpointTimer <= 0f) { MIRIZOAudioEngine.PlaySound("Rumble Rock Medium", new Vector2(Game1.Camera.Center.X, Game1.Camera.ViewArea.Bottom - 384f), 1f); checkpointTimer = 1f; }
                            checkpointTimer += elapsedTimeMilliseconds;
                            // After 600 ms: a shake of Lerp(0, 64, 0.25) = 16, the floor-move
                            // sound, and on to phase 2.
                            if (checkpointTimer >= 600f) { Game1.Camera.Shake(MathHelper.Lerp(0, 64, 0.25f), 0.925f); MIRIZOAudioEngine.PlaySound("Warship Core Bottom Floor Move", new Vector2(Game1.Camera.Center.X, Game1.Camera.ViewArea.Bottom - 384f), 1f); checkpointPhase++; checkpointTimer = 0f; }
                        }
                        else if (checkpointPhase == 2)
                        {
                            // The bottom doors close by 12.5% of the remaining gap each frame.
                            // Starting from 0, the gap is 0.875^n, which falls under 0.025 after
                            // 28 frames at TimeSpeed 1. At that point the value is snapped to
                            // exactly 1.
                            DoorsBottom_ClosedAmount = MathHelper.Lerp(DoorsBottom_ClosedAmount, 1f, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                            if ((1f - DoorsBottom_ClosedAmount) < (0.025f * MIRIZOTimeEngine.TimeSpeed)) { DoorsBottom_ClosedAmount = 1f; checkpointPhase++; checkpointTimer = 0f; }
                        }
                        else if (checkpointPhase == 3)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            // The boss intro is triggered 400 ms after the doors finish closing.
                            if (checkpointTimer >= 400f) { bossIntro.Trigger(); checkpointPhase++; checkpointTimer = 0f; }
                        }
                        else
                        {
                            // The checkpoint ends once no active B_WarshipCore_PI_Intro entity is
                            // left.
                            if (MIRIZOEntityEngine.FindAllActive<B_WarshipCore_PI_Intro>().Count <= 0)
                            {
                                // Move on
                                ReachedCheckpoint();
                            }
                        }

                    }

                    
                    break;

                case 2: // Boss PII

                    // levelInfo is reassigned on every frame of this checkpoint.
                    levelInfo = LevelIdentifier.L54;
                    if (checkpointPhase == 0)
                    {
                        // Camera behaviour for boss I
                        cameraBehaviour_BossPI();
                        // Phase 0 waits for every active B_WarshipCore_PI to be gone.
                        if (MIRIZOEntityEngine.FindAllActive<B_WarshipCore_PI>().Count <= 0) { checkpointPhase++; checkpointTimer = 0f; }

                    } else if (checkpointPhase == 1)
                    {
                        // Force persist
                        MIRIZOStyleEngine.Persist();

                        // Camera behaviour for boss I
                        cameraBehaviour_BossPI();
                        // After the first-stage outro is gone, the music is stopped with null, and
                        // the second-stage camera is used from then on.
                        if (MIRIZOEntityEngine.FindAllActive<B_WarshipCore_PI_Outro>().Count <= 0) { checkpointPhase++; checkpointTimer = 0f; MIRIZOAudioEngine.PlayMusic(null); }
                    }
                    else
                    {
                        // Force persist
                        MIRIZOStyleEngine.Persist();


                        // Core camera
                        cameraBehaviour_BossPII();

                        // While a B_WarshipCore_PII_Intro exists, boss music starts as soon as the
                        // first one reports ReadyToStartBossMusic. Once none exists, the KO effect
                        // is readied, boss music is requested again, and the checkpoint ends.
                        if (MIRIZOEntityEngine.FindAllActive<B_WarshipCore_PII_Intro>().Count <= 0)
                        {
                            // KO Effect
                            MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                            
                            // Move on
                            MIRIZOAudioEngine.PlayMusic("bgm_boss");
                            // The music call here covers the case where the intro ended before its
                            // flag was ever seen as set.
                            ReachedCheckpoint();
                        } else
                        {
                            // Boss music start
                            if (MIRIZOEntityEngine.FindAllActive<B_WarshipCore_PII_Intro>()[0].ReadyToStartBossMusic) { MIRIZOAudioEngine.PlayMusic("bgm_boss"); }
                        }
                    }


                    break;


                // This checkpoint waits for the second stage to end, then waits for its outro.
                case 3: // Boss PII cutscene victory/defeat


                    levelInfo = LevelIdentifier.L55;

                    if (checkpointPhase == 0)
                    {
                        // Core camera
                        cameraBehaviour_BossPII();
                        // Once no B_WarshipCore_PII remains, the music is stopped and phase 1
                        // waits for the outro.
                        if (MIRIZOEntityEngine.FindAllActive<B_WarshipCore_PII>().Count <= 0) { checkpointPhase++; checkpointTimer = 0f; MIRIZOAudioEngine.PlayMusic(null); }
                    } else
                    {
                        // Force persist
                        MIRIZOStyleEngine.Persist();

                        // Core camera
                        cameraBehaviour_BossPII();
                        // ReachedCheckpoint is called once the outro entities are all gone.
                        if (MIRIZOEntityEngine.FindAllActive<B_WarshipCore_PII_Outro>().Count <= 0)
                        {
                            // Move on
                            ReachedCheckpoint();
                        }
                    }

                    break;

                // Post-boss escape: alarms, explosions, escape music, then the top exit door
                // opens.
                default:

                    // Force persist
                    MIRIZOStyleEngine.Persist();

                    // Left-over rumble
                    loopingCue_rumble.Update(Game1.Camera.Center, 0f, MathHelper.Clamp(ThreatLevel, 0f, 0.75f), 15f);



                    // Camera
                    if (Game1.Player.Center.Y > 44 * Game1.TileSize)
                    {
                        // Boss camera
                        Game1.Camera.OverrideZoom(0.475f);
                        // Below row 44, the boss-room camera applies. X is pulled 60% toward the
                        // room's horizontal centre and kept 16 tiles in from each side. Y is
                        // pulled 35% toward the point 30% of the way from BOSS_ROOM_MIN_Y to
                        // BOSS_ROOM_MAX_Y, and kept 5 tiles in from each edge.
                        Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(MathHelper.Lerp(Game1.CameraTarget.X, MathHelper.Lerp(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, 0.5f), 0.6f), BOSS_ROOM_MIN_X + 16 * Game1.TileSize, BOSS_ROOM_MAX_X - 16 * Game1.TileSize), MathHelper.Clamp(MathHelper.Lerp(Game1.CameraTarget.Y, MathHelper.Lerp(BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y, 0.3f), 0.35f), BOSS_ROOM_MIN_Y + 5 * Game1.TileSize, (BOSS_ROOM_MAX_Y - 5 * Game1.TileSize))), 5400, 0.05f, 0.05f);
                    } else if (Game1.Player.Center.X < 258 * Game1.TileSize)
                    {
                        // Pan left
                        Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X + 5 * Game1.TileSize, 242 * Game1.TileSize, 999*Game1.TileSize), MathHelper.Clamp(Game1.CameraTarget.Y - 3 * Game1.TileSize, 17 * Game1.TileSize, 40 * Game1.TileSize)), 5401, 0.05f, 0.05f);
                    } else
                    {
                        // Normal camera
                        Game1.Camera.OverridePosition(new Vector2(270.0f, 18.0f) * Game1.TileSize, 5402, 0.05f, 0.05f);
                    }




                    // Increment threat
                    ThreatLevel += 1 * 0.01f * MIRIZOTimeEngine.TimeSpeed;






                    if (checkpointPhase == 0)
                    {
                        // ThreatLevel is incremented by 0.01 × TimeSpeed before this, but phases 0
                        // and 1 reset it. It therefore only builds from phase 2 onward, reaching
                        // the rumble's full scale of 1 about 100 frames later at TimeSpeed 1.
                        ThreatLevel = 0f;

                        // Presetting alarmTimer to 500 makes the first alarm sound 750 ms after
                        // phase 1 starts, instead of a full 1250 ms.
                        alarmTimer = 500f;
                        alarmVolume = 1f;

                        // The shake ramps to 32 over 1250 ms. At the end there is a medium
                        // explosion, an 80 shake, and phase 1 begins.
                        float t = 1000 + 250;
                        checkpointTimer += elapsedTimeMilliseconds;
                        Game1.Camera.Shake(32 * (checkpointTimer / t), 0.95f);
                        if (checkpointTimer >= t) { MIRIZOAudioEngine.PlaySound("Explosion Medium", null, 0.85f); Game1.Camera.Shake(80f, 0.975f); checkpointPhase++; checkpointTimer = 0f; }
                    }
                    else
                    {

                        // Manual alarm
                        alarmTimer += elapsedTimeMilliseconds;
                        // An alarm plays every 1250 ms. Each play uses the current volume and then
                        // lowers it by 0.015, with a floor of 0.9: 1.0, 0.985, 0.97 and so on,
                        // until it reaches 0.9 on the eighth alarm.
                        if (alarmTimer >= (1000f + 250f)) { MIRIZOAudioEngine.PlaySound("Alarm", null, alarmVolume); alarmVolume = MathHelper.Clamp(alarmVolume - 0.015f, 0.9f, 1f); alarmTimer = 0f; }







                        if (checkpointPhase == 1)
                        {
                            ThreatLevel = 0f;

                            checkpointTimer += elapsedTimeMilliseconds;
                            // Phase 1 is a 250 ms pause, during which the threat is still held at
                            // 0.
                            if (checkpointTimer >= 250) { checkpointPhase++; checkpointTimer = 0f; }
                        }
                        else if (checkpointPhase == 2)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            // After one more second comes the big explosion with a 160 shake.
                            if (checkpointTimer >= 1000f) { Game1.Camera.Shake(160f, 0.98f); MIRIZOAudioEngine.PlaySound("Explosion Large", null, 0.875f, -99f, true); checkpointPhase++; checkpointTimer = 0f; }

                        }
                        else if (checkpointPhase == 3)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            // After 500 ms the escape track is set and played.
                            if (checkpointTimer >= 500) { musicTrack = "bgm_escape"; MIRIZOAudioEngine.PlayMusic(MusicTrack); checkpointPhase++; checkpointTimer = 0f; }
                        }
                        else if (checkpointPhase == 4)
                        {
                            // Glue camera to sand zone door
                            Game1.Camera.OverridePosition(new Vector2(242.0f, 48.0f) * Game1.TileSize, 5499, 0.035f, 0.05f);


                            checkpointTimer += elapsedTimeMilliseconds;
                            // Phases 4 to 7 pin the camera on tile (242, 48). After 750 ms a
                            // rumble plays near the top of the view.
                            if (checkpointTimer >= 750) { MIRIZOAudioEngine.PlaySound("Rumble Rock Medium", new Vector2(Game1.Camera.Center.X, Game1.Camera.ViewArea.Top + 384f), 1f, -99f, false); checkpointPhase++; checkpointTimer = 0f; }
                        }
                        else if (checkpointPhase == 5)
                        {
                            // Glue camera to sand zone door
                            Game1.Camera.OverridePosition(new Vector2(242.0f, 48.0f) * Game1.TileSize, 5499, 0.035f, 0.05f);


                            ShakeDoors_Top();
                            checkpointTimer += elapsedTimeMilliseconds;
                            // The top doors shake for 500 ms, then the exit is opened with a shake
                            // and the floor-move sound.
                            if (checkpointTimer >= 500) { Game1.Camera.Shake(16f, 0.925f); openBossRoomExit(); MIRIZOAudioEngine.PlaySound("Warship Core Bottom Floor Move", new Vector2(Game1.Camera.Center.X, Game1.Camera.ViewArea.Top + 384f), 1f, -99f, false); checkpointPhase++; checkpointTimer = 0f; }
                        }
                        else if (checkpointPhase == 6)
                        {
                            // Glue camera to sand zone door
                            Game1.Camera.OverridePosition(new Vector2(242.0f, 48.0f) * Game1.TileSize, 5499, 0.035f, 0.05f);


                            // The top doors ease open by 12.5% a frame. Starting from 1, they snap
                            // to 0 after about 28 frames at TimeSpeed 1.
                            DoorsTop_ClosedAmount = MathHelper.Lerp(DoorsTop_ClosedAmount, 0f, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                            if (DoorsTop_ClosedAmount < (0.025f * MIRIZOTimeEngine.TimeSpeed)) { DoorsTop_ClosedAmount = 0f; checkpointPhase++; checkpointTimer = 0f; }
                        }
                        else if (checkpointPhase == 7)
                        {
                            // Glue camera to sand zone door
                            Game1.Camera.OverridePosition(new Vector2(242.0f, 48.0f) * Game1.TileSize, 5499, 0.035f, 0.05f);


                            checkpointTimer += elapsedTimeMilliseconds;
                            // After a last 200 ms the phase becomes 8, which matches no branch.
                            // The camera is released while the alarm keeps sounding.
                            if (checkpointTimer >= 200) { checkpointPhase++; checkpointTimer = 0f; }
                        }

                    }






                    // Check reach next level
                    if (Game1.Player.Center.X > 282 * Game1.TileSize)
                    {
                        // Player one crossing tile 282 starts the next level, whatever the current
                        // escape phase.
                        GameState_Playing.GetInstance().EnterLevel<Level_5_space_3>(null);
                    }




                    break;
            }







            // Update all
            base.Update(elapsedTimeMilliseconds);
            // The level logic above runs before the base update, and door shaking runs after it on
            // every frame.
            updateDoorShaking();






            // ===================================================== EFFECTS

            effectsAlphaFire = MathHelper.Lerp(effectsAlphaFire, MathHelper.Clamp((float)Game1.RandomNumber.Next(0, 120) * 0.01f, 0.4f, 1f), 0.2f * MIRIZOTimeEngine.TimeSpeed);
            // Fire alpha eases 20% a frame toward a random target. Next(0, 120) × 0.01 gives 0 to
            // 1.19, clamped to 0.4–1, so about a third of draws land on 0.4 and 19 of 120 land on
            // 1.
            GooGlowAngleDeg += 3 * MIRIZOTimeEngine.TimeSpeed;


            // Player free fall
            Game1.Player.PlayerState = PlayerState.FreeFall;
            // Free-fall state is set after base.Update, for each present player, on every frame of
            // every checkpoint.
            if (Game1.IsCoop) { Game1.PlayerTwo.PlayerState = PlayerState.FreeFall; }




            // Box rotation
            BoxOffsetAngleDeg += 0.75f * MIRIZOTimeEngine.TimeSpeed;
            // Each box angle wraps by 360 once it passes a full turn. Angle 2 turns the opposite
            // way, so it wraps at -360 instead.
            boxRotDeg1 += 0.1f * MIRIZOTimeEngine.TimeSpeed; if (boxRotDeg1 > 360f) { boxRotDeg1 -= 360f; }
            boxRotDeg2 -= 0.15f * MIRIZOTimeEngine.TimeSpeed; if (boxRotDeg2 < -360f) { boxRotDeg2 += 360f; }
            boxRotDeg3 += 0.125f * MIRIZOTimeEngine.TimeSpeed; if (boxRotDeg3 > 360f) { boxRotDeg3 -= 360f; }
            
        }
    }
}
