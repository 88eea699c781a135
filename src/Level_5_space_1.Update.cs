/*
 * Runs one frame of this level. It first applies a threat-driven camera shake and updates the
 * backgrounds and blob spawners. It then advances a checkpoint state machine: an intro cutscene,
 * the vents with their camera zones, the tram ride into the first boss fight, a second boss fight,
 * and an outro in which the tram leaves and the next level is entered. Within each stage,
 * checkpointPhase selects a sub-step and checkpointTimer times it; both are zeroed whenever the
 * phase advances. ReachedCheckpoint is called when a stage's exit condition holds. The base update
 * runs after the switch, and the cheat and effect values are applied after that.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
	public partial class Level_5_space_1 : Level
	{
		/// <summary>
		/// Timers in the cutscene phases count elapsedTimeMilliseconds, while threat decay, tram
		/// travel and effect easing advance per call scaled by MIRIZOTimeEngine.TimeSpeed.
		/// </summary>
		public override void Update(float elapsedTimeMilliseconds)
		{
			{
				// Threat Level
				float sustainTimeSeconds = 20f;

				// At TimeSpeed 1 and 60 calls per second this removes 1/1200 per call, so a full
				// unit of threat drains in 20 seconds. Nothing here stops it going below zero.
				ThreatLevel -= 1f / (sustainTimeSeconds * 60f) * MIRIZOTimeEngine.TimeSpeed;

				// The clamp only bounds the shake factor, so the shake never falls under 40
				// percent even once ThreatLevel has drained below 0.4.
				float normalizedThreatLevel = MathHelper.Clamp(ThreatLevel, 0.4f, 1f);

				// Next(1, 8) yields 1 to 7, so the constant shake strength runs from 0.4 up to 7.
				Game1.Camera.Shake(Game1.RandomNumber.Next(1, 8) * normalizedThreatLevel, 0.985f);

				// Occasional heavier rumbles stack on top of the constant shake.
				rumbleTimer += elapsedTimeMilliseconds;
				if (rumbleTimer >= 750f)
				{
					// Rumble strength is 10 to 13 times the factor.
					Game1.Camera.Shake(Game1.RandomNumber.Next(10, 14) * normalizedThreatLevel, 0.99f);
					// The reset is negative, from -2000 to -1, so the next rumble comes 751 to
					// 2750 ms later instead of at a fixed beat.
					rumbleTimer = Game1.RandomNumber.Next(-2000, 0);
				}
			}

			// Backgrounds and spawners update on every frame whatever the checkpoint, before the
			// stage logic changes any scroll speeds.
			updateBackgrounds();

			updateBlobSpawners();

			// Checkpoint selects the stage and checkpointPhase the step inside it. Any value above
			// 3 falls to the outro.
			switch (Checkpoint)
			{
				#region Cutscene
				case 0:
					{
						MIRIZOStyleEngine.Persist();

						// Same position formula and id 5002 as the vents zone for player X between
						// 42 and 80 tiles: 10 tiles ahead of the target, X clamped to 63..999
						// tiles and Y to 18..22 tiles.
						Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X + 10 * Game1.TileSize, 63 * Game1.TileSize, 999 * Game1.TileSize), MathHelper.Clamp(Game1.CameraTarget.Y + 4 * Game1.TileSize, 18 * Game1.TileSize, 22 * Game1.TileSize)), 5002, 1f, 0.05f);

						if (checkpointPhase == 0)
						{
							// Phases 0 and 1 re-teleport the cutscene actors on each frame, so
							// they stay pinned at their start positions until the walk begins.
							Game1.Player.MarkAs_InCutscene(true);
							if (Game1.IsCoop)
								Game1.PlayerTwo.MarkAs_InCutscene(true);

							cine_playerOne.Teleport(CINE_PLAYERONE_START_POSITION);
							cine_playerOne.Weightless = false;
							if (Game1.IsCoop)
							{
								cine_playerTwo.Teleport(CINE_PLAYERTWO_START_POSITION);
								cine_playerTwo.Weightless = false;
							}
							
							checkpointTimer += elapsedTimeMilliseconds;
							// If no state transition is running, this passes on the very first
							// frame; the 1600 ms limit only matters while a transition is still
							// playing.
							if (checkpointTimer > 1600f || !MIRIZOGameStateEngine.InTransition)
							{
								checkpointPhase += 1;
								checkpointTimer = 0f;
							}
						}
						else if (checkpointPhase == 1)
						{
							Game1.Player.MarkAs_InCutscene(true);
							if (Game1.IsCoop)
								Game1.PlayerTwo.MarkAs_InCutscene(true);

							cine_playerOne.Teleport(CINE_PLAYERONE_START_POSITION);
							cine_playerOne.Weightless = false;
							if (Game1.IsCoop)
							{
								cine_playerTwo.Teleport(CINE_PLAYERTWO_START_POSITION);
								cine_playerTwo.Weightless = false;
							}

							checkpointTimer += elapsedTimeMilliseconds;
							if (checkpointTimer >= 150f)
							{
								// Music starts 150 ms into phase 1.
								MIRIZOAudioEngine.PlayMusic("bgm_level5");

								checkpointPhase += 1;
								checkpointTimer = 0f;
							}
						}
						else if (checkpointPhase == 2)
						{
							// Phase 2 is a 200 ms hold before the walk.
							Game1.Player.MarkAs_InCutscene(true);
							if (Game1.IsCoop)
								Game1.PlayerTwo.MarkAs_InCutscene(true);

							checkpointTimer += elapsedTimeMilliseconds;
							if (checkpointTimer >= 200f)
							{
								checkpointPhase += 1;
								checkpointTimer = 0f;
							}
						}
						else
						{
							// Only X is forced to 16, so Y keeps whatever GenericAnimate applies.
							// The real players are then teleported onto the actors and given their
							// velocity, so they follow the actors.
							cine_playerOne.Velocity = new Vector2(16f, cine_playerOne.Velocity.Y);
							cine_playerOne.GenericAnimate(elapsedTimeMilliseconds);
							Game1.Player.Teleport(cine_playerOne.Center);
							Game1.Player.Velocity = cine_playerOne.Velocity;
							if (Game1.IsCoop)
							{
								cine_playerTwo.Velocity = new Vector2(16f, cine_playerTwo.Velocity.Y);
								cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds);
								Game1.PlayerTwo.Teleport(cine_playerTwo.Center);
								Game1.PlayerTwo.Velocity = cine_playerTwo.Velocity;
							}

							// Only player one's actor decides the end; player two's actor moves at
							// the same speed. Until then the else branch re-marks both players as
							// in cutscene on each frame, and on the ending frame it does not.
							if (cine_playerOne.Center.X >= CINE_PLAYERONE_END_POSITION.X)
							{
								// Actors are parked far off-map, stopped and made weightless, so
								// they no longer move.
								cine_playerOne.Teleport(new Vector2(-9999f));
								cine_playerOne.Velocity = Vector2.Zero;
								cine_playerOne.Weightless = true;
								if (Game1.IsCoop)
								{
									cine_playerTwo.Teleport(new Vector2(-9999f));
									cine_playerTwo.Velocity = Vector2.Zero;
									cine_playerTwo.Weightless = true;
								}

								if (GameState_Playing.IsArcadeMode)
								{
									// In arcade mode a hidden health pickup is placed at tile
									// (17.5, 26).
									var healthPickup = MIRIZOEntityEngine.MakeGenericEntity<HealthPickup>(new Vector2(17.5f, 26f) * Game1.TileSize, Vector2.Zero);
									healthPickup.IsHidden = true;
								}

								ReachedCheckpoint();
							}
							else
							{
								Game1.Player.MarkAs_InCutscene(true);
								if (Game1.IsCoop)
									Game1.PlayerTwo.MarkAs_InCutscene(true);
							}
						}

						break;
					}
				#endregion
				#region Vents
				case 1:
					{
						// Camera zones are picked from player one's position only. The upper band
						// (Y under 46 tiles) is split at X = 42, 80, 111, 137 and 160 tiles, and
						// each zone has its own id from 5001 to 5012.
						if (Game1.Player.Center.Y < 46 * Game1.TileSize)
						{
							if (Game1.Player.Center.X < 42 * Game1.TileSize)
								Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X - 6 * Game1.TileSize, 0f, 999 * Game1.TileSize), 22 * Game1.TileSize), 5001, 0.025f, 0.025f);
							else if (Game1.Player.Center.X < 80 * Game1.TileSize)
								Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X + 10 * Game1.TileSize, 63 * Game1.TileSize, 999 * Game1.TileSize), MathHelper.Clamp(Game1.CameraTarget.Y + 4 * Game1.TileSize, 18 * Game1.TileSize, 22 * Game1.TileSize)), 5002, 0.04f, 0.04f);
							else if (Game1.Player.Center.X < 111 * Game1.TileSize)
							{
								// Here focusStartX and focusEndX hold the Y endpoints (22 and 26
								// tiles) and focusStartY and focusEndY hold the X range (80 to 95
								// tiles).
								int focusStartX = 22 * Game1.TileSize, focusEndX = 26 * Game1.TileSize;
								int focusStartY = 80 * Game1.TileSize, focusEndY = 95 * Game1.TileSize;

								// Example: at player X = 87.5 tiles, t = 7.5/15 = 0.5, so focusY =
								// 24 tiles. Below 80 tiles it stays at 22 and above 95 tiles at
								// 26.
								float focusY = MathHelper.Lerp(focusStartX, focusEndX, MathHelper.Clamp((Game1.Player.Center.X - focusStartY) / (focusEndY - focusStartY), 0f, 1f));

								Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X + 10 * Game1.TileSize, 63 * Game1.TileSize, 999 * Game1.TileSize), focusY), 5003, 0.05f, 0.05f);
							}
							else if (Game1.Player.Center.X < 137 * Game1.TileSize)
							{
								Game1.Camera.OverrideZoom(0.475f);
								// Each axis sits halfway between the target and a fixed point (129
								// tiles for X, 21 tiles for Y), clamped to 125..132 tiles and
								// 16..24 tiles.
								Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(MathHelper.Lerp(Game1.CameraTarget.X + 2 * Game1.TileSize, 129 * Game1.TileSize, 0.5f), 125 * Game1.TileSize, 132 * Game1.TileSize), MathHelper.Clamp(MathHelper.Lerp(Game1.CameraTarget.Y, 21 * Game1.TileSize, 0.5f), 16 * Game1.TileSize, 24 * Game1.TileSize)), 5004, 0.04f, 0.05f);
							}
							else if (Game1.Player.Center.X < 160 * Game1.TileSize)
							{
								int focusStartX = 15 * Game1.TileSize, focusEndX = 21 * Game1.TileSize;
								int focusStartY = 140 * Game1.TileSize, focusEndY = 155 * Game1.TileSize;

								// Y eases from 15 to 21 tiles while zoom eases from 0.475 to 0.45
								// as X goes from 140 to 155 tiles. Both use the same t.
								float focusY = MathHelper.Lerp(focusStartX, focusEndX, MathHelper.Clamp((Game1.Player.Center.X - focusStartY) / (focusEndY - focusStartY), 0f, 1f));

								Game1.Camera.OverrideZoom(MathHelper.Lerp(0.475f, 0.45f, MathHelper.Clamp((Game1.Player.Center.X - focusStartY) / (focusEndY - focusStartY), 0f, 1f)));
								Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X + 8 * Game1.TileSize, 0 * Game1.TileSize, 999 * Game1.TileSize), focusY), 5005, 0.04f, 0.05f);
							}
							else
							{
								Game1.Camera.OverrideZoom(0.45f);
								// X sits halfway toward 177 tiles, clamped to 175..177 tiles.
								Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(MathHelper.Lerp(Game1.CameraTarget.X, 177 * Game1.TileSize, 0.5f), 175f * Game1.TileSize, 177f * Game1.TileSize), MathHelper.Clamp(Game1.CameraTarget.Y + 2 * Game1.TileSize, 12f * Game1.TileSize, 55 * Game1.TileSize)), 5006, 0.05f, 0.05f);
							}
						}
						else if (Game1.Player.Center.Y < 72 * Game1.TileSize && Game1.Player.Center.X > 70 * Game1.TileSize)
						{
							// This middle band covers Y from 46 to 72 tiles for X past 70 tiles.
							if (Game1.Player.Center.X > 164 * Game1.TileSize)
							{
								Game1.Camera.OverrideZoom(0.45f);
								Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X - 6 * Game1.TileSize, 0 * Game1.TileSize, 177 * Game1.TileSize), MathHelper.Clamp(Game1.CameraTarget.Y + 2 * Game1.TileSize, 12f * Game1.TileSize, 55 * Game1.TileSize)), 5007, 0.035f, 0.05f);
							}
							else if (Game1.Player.Center.X > 106 * Game1.TileSize)
							{
								int focusStartX = 155 * Game1.TileSize, focusEndX = 164 * Game1.TileSize;

								// Zoom is 0.5 from 106 to 155 tiles and then eases to 0.45 by 164
								// tiles. At 159.5 tiles, t = 0.5 and zoom = 0.475.
								float zoom = MathHelper.Lerp(0.5f, 0.45f, MathHelper.Clamp((Game1.Player.Center.X - focusStartX) / (focusEndX - focusStartX), 0f, 1f));

								Game1.Camera.OverrideZoom(zoom);
								Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X - 8 * Game1.TileSize, 0 * Game1.TileSize, 178 * Game1.TileSize), 59 * Game1.TileSize), 5008, 0.05f, 0.05f);
							}
							else
							{
								int focusStartX = 55 * Game1.TileSize, focusEndX = 57 * Game1.TileSize;
								int focusStartY = 75 * Game1.TileSize, focusEndY = 85 * Game1.TileSize;

								float focusY = MathHelper.Lerp(focusStartX, focusEndX, MathHelper.Clamp((Game1.Player.Center.X - focusStartY) / (focusEndY - focusStartY), 0f, 1f));

								// Zoom eases from 0.45 to 0.5 as X goes from 75 to 85 tiles. The
								// position itself uses a fixed Y of 57 tiles.
								Game1.Camera.OverrideZoom(MathHelper.Lerp(0.45f, 0.5f, MathHelper.Clamp((Game1.Player.Center.X - focusStartY) / (focusEndY - focusStartY), 0f, 1f)));
								Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X - 8 * Game1.TileSize, 65 * Game1.TileSize, 999 * Game1.TileSize), 57 * Game1.TileSize), 5009, 0.04f, 0.05f);
							}
						}
						else if (Game1.Player.Center.Y < 75 * Game1.TileSize || Game1.Player.Center.X < 65 * Game1.TileSize)
						{
							// This shaft view fixes X at 65 tiles and lets Y follow the target
							// within 57..83 tiles.
							Game1.Camera.OverrideZoom(0.45f);
							Game1.Camera.OverridePosition(new Vector2(65 * Game1.TileSize, MathHelper.Clamp(Game1.CameraTarget.Y + 4 * Game1.TileSize, 57 * Game1.TileSize, 83 * Game1.TileSize)), 5010, 0.04f, 0.05f);
						}
						else if (Game1.Player.Center.X < 103 * Game1.TileSize)
						{
							int focusStartX = 84 * Game1.TileSize, focusEndX = 87 * Game1.TileSize;
							int focusStartY = 66 * Game1.TileSize, focusEndY = 80 * Game1.TileSize;

							// The clamp's upper bound rises from 84 to 87 tiles as X goes from 66
							// to 80 tiles. At X of 66 tiles or less, min equals max and Y is
							// pinned at 84 tiles.
							float focusY = MathHelper.Lerp(focusStartX, focusEndX, MathHelper.Clamp((Game1.Player.Center.X - focusStartY) / (focusEndY - focusStartY), 0f, 1f));

							Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X + 8 * Game1.TileSize, 65 * Game1.TileSize, 999 * Game1.TileSize), MathHelper.Clamp(Game1.CameraTarget.Y + 4 * Game1.TileSize, 84 * Game1.TileSize, focusY)), 5011, 0.05f, 0.05f);
						}
						else
						{
							float focusX = Game1.CameraTarget.X + 8 * Game1.TileSize;

							// This falls back to leading the target by 8 tiles when there is no
							// tram.
							if (ptf_tram != null)
								focusX = ptf_tram.Center.X;

							Game1.Camera.OverrideZoom(0.425f);
							Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(focusX, 122 * Game1.TileSize, 999 * Game1.TileSize), 87 * Game1.TileSize), 5012, 0.05f, 0.05f);
						}

						// A wall at -1 tile is applied to each player separately.
						if (Game1.Player.Center.X < -1 * Game1.TileSize)
							Game1.Player.Teleport(new Vector2(-1 * Game1.TileSize, Game1.Player.Center.Y));

						if (Game1.IsCoop && Game1.PlayerTwo.Center.X < -1 * Game1.TileSize)
							Game1.PlayerTwo.Teleport(new Vector2(-1 * Game1.TileSize, Game1.PlayerTwo.Center.Y));

						// Below Y = 75 tiles, players cannot pass 142 tiles.
						int playerMaxX = 142 * Game1.TileSize;
						if (Game1.Player.Center.Y > 75 * Game1.TileSize && Game1.Player.Center.X > playerMaxX)
							Game1.Player.Teleport(new Vector2(playerMaxX, Game1.Player.Center.Y));
						if (Game1.IsCoop && Game1.PlayerTwo.Center.Y > 75 * Game1.TileSize && Game1.PlayerTwo.Center.X > playerMaxX)
							Game1.PlayerTwo.Teleport(new Vector2(playerMaxX, Game1.PlayerTwo.Center.Y));

						// In co-op both players must be below 75 tiles and past 114 tiles before
						// the tram stage starts.
						if (Game1.Player.Center.Y > 75 * Game1.TileSize && Game1.Player.Center.X > 114 * Game1.TileSize && (!Game1.IsCoop || (Game1.PlayerTwo.Center.Y > 75 * Game1.TileSize && Game1.PlayerTwo.Center.X > 114 * Game1.TileSize)))
							ReachedCheckpoint();

						break;
					}
				#endregion
				#region Tram (Bullets)
				case 2:
					{
						MIRIZOStyleEngine.Persist();

						Game1.Camera.OverrideZoom(0.425f);
						if (checkpointPhase <= 2)
						{
							// The camera keeps id 5012 from the vents tram zone, following the
							// tram at a fixed Y of 87 tiles.
							Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(ptf_tram.Center.X, 122 * Game1.TileSize, 999 * Game1.TileSize), 87 * Game1.TileSize), 5012, 1f, 0.05f);

							if (checkpointPhase == 0)
							{
								ptf_tram.RestrictPlayers();

								checkpointTimer += elapsedTimeMilliseconds;
								if (checkpointTimer >= 400f)
								{
									MIRIZOAudioEngine.PlaySound("Segment Slider Start Moving");

									checkpointPhase += 1;
									checkpointTimer = 0f;
								}
							}
							else if (checkpointPhase == 1)
							{
								ptf_tram.RestrictPlayers();

								float intro = 800f;

								// The shake ramps linearly using the timer before this frame's
								// addition. At 400 ms it is 20, approaching 40 at 800 ms.
								Game1.Camera.Shake(checkpointTimer / intro * 40f, 0.95f);

								checkpointTimer += elapsedTimeMilliseconds;
								if (checkpointTimer >= intro)
								{
									Game1.Camera.Shake(64f, 0.95f);
									MIRIZOAudioEngine.PlaySound("Warship Core Bottom Floor Move", null, 0.8f);
									MIRIZOAudioEngine.PlaySound("Segment Slider Part Fly by");

									// On departure, grounded players are nudged once by the tram's
									// per-frame step.
									if (Game1.Player.OnGround)
										Game1.Player.Teleport(Game1.Player.Center + new Vector2(TRAM_MOVE_SPEED_X, 0f));
									if (Game1.IsCoop && Game1.PlayerTwo.OnGround)
										Game1.PlayerTwo.Teleport(Game1.PlayerTwo.Center + new Vector2(TRAM_MOVE_SPEED_X, 0f));

									checkpointPhase += 1;
									checkpointTimer = 0f;
								}
							}
							else
							{
								// The tram X is stored before moving so that the real distance
								// travelled this frame can be given to the players below.
								float xTravel = ptf_tram.Center.X;
								ptf_tram.Teleport(ptf_tram.Center + new Vector2(TRAM_MOVE_SPEED_X, 0f) * MIRIZOTimeEngine.TimeSpeed);

								// Far tunnel layers get larger factors (0.8 down to 0.1 for the
								// near tubes) while the ceiling and floor stop.
								bg_tunnelBG.AutoScrollSpeed = new Vector2(TRAM_MOVE_SPEED_X, 0f) * 0.8f;
								bg_tunnelTubesFarT.AutoScrollSpeed = new Vector2(TRAM_MOVE_SPEED_X, 0f) * 0.4f;
								bg_tunnelTubesFarB.AutoScrollSpeed = new Vector2(TRAM_MOVE_SPEED_X, 0f) * 0.4f;
								bg_tunnelTubesMidT.AutoScrollSpeed = new Vector2(TRAM_MOVE_SPEED_X, 0f) * 0.2f;
								bg_tunnelTubesMidB.AutoScrollSpeed = new Vector2(TRAM_MOVE_SPEED_X, 0f) * 0.2f;
								bg_tunnelTubesNearT.AutoScrollSpeed = new Vector2(TRAM_MOVE_SPEED_X, 0f) * 0.1f;
								bg_tunnelTubesNearB.AutoScrollSpeed = new Vector2(TRAM_MOVE_SPEED_X, 0f) * 0.1f;
								bg_tunnelCeiling.AutoScrollSpeed = new Vector2(0f, 0f);
								bg_tunnelFloor.AutoScrollSpeed = new Vector2(0f, 0f);

								// Debris speeds use +=, so they gain 0.35 of the tram speed on
								// every frame of the ride.
								bg_smallDebrisFast.AutoScrollSpeed += new Vector2(TRAM_MOVE_SPEED_X, 0f) * 0.35f;
								bg_smallDebrisFireFast.AutoScrollSpeed += new Vector2(TRAM_MOVE_SPEED_X, 0f) * 0.35f;
								bg_smallDebrisSlow.AutoScrollSpeed += new Vector2(TRAM_MOVE_SPEED_X, 0f) * 0.35f;
								bg_smallDebrisFireSlow.AutoScrollSpeed += new Vector2(TRAM_MOVE_SPEED_X, 0f) * 0.35f;

								// On arrival the tram is clamped to the boss position. The scroll
								// factors are inverted (near layers fastest, ceiling and floor at
								// full negative speed) and the foreground ceiling and floor are
								// made fully opaque.
								if (ptf_tram.Center.X >= TRAM_BOSS_POSITION_X)
								{
									ptf_tram.Teleport(new Vector2(TRAM_BOSS_POSITION_X, ptf_tram.Center.Y));

									bg_tunnelBG.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f) * 0.1f;
									bg_tunnelTubesFarT.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f) * 0.2f;
									bg_tunnelTubesFarB.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f) * 0.2f;
									bg_tunnelTubesMidT.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f) * 0.4f;
									bg_tunnelTubesMidB.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f) * 0.4f;
									bg_tunnelTubesNearT.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f) * 0.8f;
									bg_tunnelTubesNearB.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f) * 0.8f;
									bg_tunnelCeiling.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f);
									bg_tunnelFloor.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f);

									fg_tunnelCeiling.Alpha = 255;
									fg_tunnelCeiling.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f);
									fg_tunnelFloor.Alpha = 255;
									fg_tunnelFloor.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f);

									checkpointPhase += 1;
									checkpointTimer = 0f;
								}

								// This is skipped on the arrival frame because the phase has just
								// become 3.
								if (checkpointPhase <= 2)
								{
									float xTravelDelta = ptf_tram.Center.X - xTravel;

									if (Game1.Player.OnGround)
										Game1.Player.Teleport(Game1.Player.Center + new Vector2(xTravelDelta, 0f));
									if (Game1.IsCoop && Game1.PlayerTwo.OnGround)
										Game1.PlayerTwo.Teleport(Game1.PlayerTwo.Center + new Vector2(xTravelDelta, 0f));
								}

								ptf_tram.RestrictPlayers();

								// The camera is snapped to the tram on each ride frame rather than
								// eased.
								Game1.Camera.Snap(new Vector2(ptf_tram.Center.X, 87 * Game1.TileSize));
							}
						}
						else
						{
							// The camera moves 7.5 percent of the way from the boss position
							// toward the intro boss's VisualFocusX.
							if (MIRIZOEntityEngine.FindAllActive<B_SegmentSlider_Intro>().Count > 0)
								Game1.Camera.OverridePosition(Vector2.Lerp(new Vector2(TRAM_BOSS_POSITION_X, 87 * Game1.TileSize), new Vector2(MIRIZOEntityEngine.FindAllActive<B_SegmentSlider_Intro>()[0].VisualFocusX, 87 * Game1.TileSize), 0.075f), 5013, 0.04f, 0.05f);
							else
								Game1.Camera.OverridePosition(new Vector2(TRAM_BOSS_POSITION_X, 87 * Game1.TileSize), 5013, 0.05f, 0.05f);

							// Gravity gets a horizontal component of -2 while the game's vertical
							// gravity is kept.
							overrideGravity = new Vector2(-2f, GameState_Playing.Gravity.Y);
							keepPlayersInBossArena();

							if (checkpointPhase == 3)
							{
								checkpointTimer += elapsedTimeMilliseconds;
								if (checkpointTimer >= 500f)
								{
									// 500 ms into phase 3 the boss intro activates. From phase 4
									// on, the stage ends once no B_SegmentSlider_Intro is active.
									bossIntro.Activate();

									checkpointPhase += 1;
									checkpointTimer = 0f;
								}
							}
							else
							{
								if (MIRIZOEntityEngine.FindAllActive<B_SegmentSlider_Intro>().Count <= 0)
									ReachedCheckpoint();
							}

							// A grounded player whose MaxY passes 96 tiles is put in ForcedRun and
							// takes environmental damage from a point 64 px to their right.
							// Otherwise the state is set back to Normal on each frame.
							if (Game1.Player.MaxY > 96 * Game1.TileSize && Game1.Player.OnGround)
							{
								Game1.Player.PlayerState = PlayerState.ForcedRun;
								Game1.Player.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 10, Game1.Player.Center + new Vector2(64f, 0f));
							}
							else
							{
								Game1.Player.PlayerState = PlayerState.Normal;
							}

							if (Game1.IsCoop)
							{
								if (Game1.PlayerTwo.MaxY > 96 * Game1.TileSize && Game1.PlayerTwo.OnGround)
								{
									Game1.PlayerTwo.PlayerState = PlayerState.ForcedRun;
									Game1.PlayerTwo.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 10, Game1.PlayerTwo.Center + new Vector2(64f, 0f));
								}
								else
								{
									Game1.PlayerTwo.PlayerState = PlayerState.Normal;
								}
							}
						}

						break;
					}
				#endregion
				#region Tram (Gravel)
				case 3:
					{
						// levelInfo is reassigned on each frame of this stage.
						levelInfo = LevelIdentifier.L52;

						Game1.Camera.OverrideZoom(0.425f);

						// The second-boss camera uses 0.4 as its third argument, where the intro
						// fight used 0.04.
						if (MIRIZOEntityEngine.FindAllActive<B_SegmentSlider>().Count > 0)
							Game1.Camera.OverridePosition(Vector2.Lerp(new Vector2(TRAM_BOSS_POSITION_X, 87 * Game1.TileSize), new Vector2(MIRIZOEntityEngine.FindAllActive<B_SegmentSlider>()[0].VisualFocusX, 87 * Game1.TileSize), 0.075f), 5014, 0.4f, 0.05f);
						else
							Game1.Camera.OverridePosition(new Vector2(TRAM_BOSS_POSITION_X, 87 * Game1.TileSize), 5014, 0.05f, 0.05f);

						keepPlayersInBossArena();

						// Phase 0 lasts while any B_SegmentSlider is active. In phase 1 the
						// checkpoint is reached as soon as no B_SegmentSlider_Outro is active,
						// which can be on the first frame of that phase.
						if (checkpointPhase == 0)
						{
							if (MIRIZOEntityEngine.FindAllActive<B_SegmentSlider>().Count <= 0)
							{
								checkpointPhase += 1;
								checkpointTimer = 0f;
							}
						}
						else
						{
							MIRIZOStyleEngine.Persist();

							if (MIRIZOEntityEngine.FindAllActive<B_SegmentSlider_Outro>().Count <= 0)
								ReachedCheckpoint();
						}

						// Same floor hazard as the intro fight, checked per player.
						if (Game1.Player.MaxY > 96 * Game1.TileSize && Game1.Player.OnGround)
						{
							Game1.Player.PlayerState = PlayerState.ForcedRun;
							Game1.Player.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 10, Game1.Player.Center + new Vector2(64f, 0f));
						}
						else
						{
							Game1.Player.PlayerState = PlayerState.Normal;
						}

						if (Game1.IsCoop)
						{
							if (Game1.PlayerTwo.MaxY > 96 * Game1.TileSize && Game1.PlayerTwo.OnGround)
							{
								Game1.PlayerTwo.PlayerState = PlayerState.ForcedRun;
								Game1.PlayerTwo.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 10, Game1.PlayerTwo.Center + new Vector2(64f, 0f));
							}
							else
							{
								Game1.PlayerTwo.PlayerState = PlayerState.Normal;
							}
						}

						break;
					}
				#endregion
				#region Cutscene Outro
				default:
					{
						MIRIZOStyleEngine.Persist();

						Game1.Camera.OverrideZoom(0.425f);
						Game1.Camera.OverridePosition(new Vector2(TRAM_BOSS_POSITION_X, 87 * Game1.TileSize), 5014, 0.05f, 0.05f);

						if (checkpointPhase == 0)
						{
							// The first second of the outro keeps players in the arena while the
							// tram waits.
							keepPlayersInBossArena();

							checkpointTimer += elapsedTimeMilliseconds;
							if (checkpointTimer >= 1000f)
							{
								checkpointPhase += 1;
								checkpointTimer = 0f;
							}
						}
						else
						{
							ptf_tram.RestrictPlayers();

							// Velocity eases 7.5 percent per TimeSpeed step toward 30 px on X.
							ptf_tram.Velocity = Vector2.Lerp(ptf_tram.Velocity, new Vector2(30f, 0f), 0.075f * MIRIZOTimeEngine.TimeSpeed);
							// Reaching the final X stops the tram and enters the next level.
							if (ptf_tram.MinX >= TRAM_FINAL_POSITION_X)
							{
								ptf_tram.Velocity = Vector2.Zero;

								GameState_Playing.GetInstance().EnterLevel<Level_5_space_2>();
							}

							// The shake grows with the tram's progress from the boss position to
							// the final position: halfway gives 8, arrival gives 16.
							Game1.Camera.Shake((ptf_tram.MinX - TRAM_BOSS_POSITION_X) / (TRAM_FINAL_POSITION_X - TRAM_BOSS_POSITION_X) * 16f, 0.975f);
						}

						break;
					}
				#endregion
			}

			// Update the game
			base.Update(elapsedTimeMilliseconds);

			// Weightless stuff
			if (MIRIZOCheatEngine.Weightless)
			{
				// This runs after base.Update, so the cheat's FreeFall overrides the ForcedRun or
				// Normal set by the boss stages.
				Game1.Player.PlayerState = PlayerState.FreeFall;
				if (Game1.IsCoop)
					Game1.PlayerTwo.PlayerState = PlayerState.FreeFall;
			}

			// The target is 0 to 1.19, clamped to 0.4..1, and eased 20 percent per step, giving a
			// flickering fire alpha.
			effectsAlphaFire = MathHelper.Lerp(effectsAlphaFire, MathHelper.Clamp(Game1.RandomNumber.Next(0, 120) * 0.01f, 0.4f, 1f), 0.2f * MIRIZOTimeEngine.TimeSpeed);
			// The angle grows by 3 degrees per step and is never wrapped here.
			GooGlowAngleDeg += 3f * MIRIZOTimeEngine.TimeSpeed;

			// Wind is on once the tram is moving (checkpoint 2, phase 2 or later) and stays on for
			// every later stage.
			if (Checkpoint >= 3 || (Checkpoint == 2 && checkpointPhase > 1))
				isWindyEnvironment = true;
			else
				isWindyEnvironment = false;
		}
	}
}
