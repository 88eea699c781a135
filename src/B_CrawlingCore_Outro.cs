/*
 * Runs the crawling core boss's scripted outro. An invincible, non-colliding boss entity first
 * slides to a point near the left of the boss room. It then creeps toward the room centre while
 * its two arms walk and the screen shakes, and explosions grow over two seconds. Initialize
 * creates a separate B_CrawlingCoreBody entity, which the outer class teleports to its body
 * position on every Update; that child draws the vent, rear boosters and torso through the
 * parent's getters, and the parent draws the head, core, arm vents, arm boosters and arms. The
 * pose state (centre, both foot offsets, phases, timers and rotation) lives in the outer class and
 * can be replaced in one call through SetAnimations, and each Update also crushes any active
 * WE_CrawlingCore_Block near the feet or behind the head.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Bleed_II
{
	public class B_CrawlingCore_Outro : Boss
	{
		#region GENERAL

			Texture2D spriteSheet;
			/// <summary>
			/// Looping death sound, created in Initialize, moved to the boss centre every Update
			/// and muted in die.
			/// </summary>
			MIRIZOAudioEngine.LoopingCue loopingCue_death;
			/// <summary>
			/// Torso entity created in Initialize and moved to BodyPosition after every Update.
			/// </summary>
			B_CrawlingCoreBody crawlingCoreBody;
			/// <summary>
			/// 0 while sliding to IDLE_TARGET_X and 1 for the rest of the outro; it never passes 1
			/// because only the phase 0 branch increments it.
			/// </summary>
			int outroPhase;

			/// <summary>
			/// Invincible and excluded from entity and tile collisions; its position is driven by
			/// the velocity and centre changes made in Update.
			/// </summary>
			public B_CrawlingCore_Outro()
			{
				Width = 64;
				Height = 64;
				weight = 0.0f;
				collidesWithEntities = false;
				collidesWithTiles = false;
				ignoreAllCollisions = true;
				invincible = true;
			}

			protected override void loadContent()
			{
				spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_crawlingCore");
				base.loadContent();
			}

			/// <summary>
			/// Forwards to the child first; crawlingCoreBody is assigned only in Initialize, so
			/// this and Activate need Initialize to have run.
			/// </summary>
			public override void Deactivate()
			{
				crawlingCoreBody.Deactivate();
				base.Deactivate();
			}

			public override void Activate()
			{
				crawlingCoreBody.Activate();
				base.Activate();
			}

			#region TARGET POSITIONS

				/// <summary>
				/// Point 5% of the way across the room from its left edge; e.g. MinX 0 and MaxX
				/// 2000 give 100.
				/// </summary>
				private float IDLE_TARGET_X { get { return MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.05f); } }

				/// <summary>
				/// Places the boss at the idle point, vertically centred; resetFeet then re-plants
				/// the feet against the Y limits, which are derived from the room height.
				/// </summary>
				public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
				{
					base.SetBossRoomDimensions(minX, maxX, minY, maxY);
					center.X = IDLE_TARGET_X;
					center.Y = BossRoom_CenterY;
					resetFeet();
				}

			#endregion

			/// <summary>
			/// Any pose passed to SetAnimations before this call is partly lost here, because
			/// resetFeet clears the foot offsets, phases and timers; centre and rotation are left
			/// as they were.
			/// </summary>
			public override void Initialize()
			{
				loopingCue_death = MIRIZOAudioEngine.CreateLoopingCue("Crawling Core HP0 Loop", 1.0f, 0);

				outroPhase = 0;
				outroTimer = 0;

				// The child starts at BodyPosition, computed from the current pose;
				// B_CrawlingCoreBody.Initialize clears parent, so the link has to be set after
				// that runs, or the child marks itself dead on its next Update.
				crawlingCoreBody = MIRIZOEntityEngine.MakeGenericEntity<B_CrawlingCoreBody>(BodyPosition, Vector2.Zero);
				crawlingCoreBody.SetParent(this);

				// Boosters start hidden; Update keeps lowering this and the setter clamps it to
				// 0..4, so it stays at 0 unless other code raises it.
				BoosterScale = 0;
				resetFeet();

				base.Initialize();
			}

			#region UPDATE

				public override void Update(float elapsedTimeMilliseconds)
				{
					loopingCue_death.Update(Center, 0, 1.0f, 15.0f);
					MIRIZOStyleEngine.Persist();

					// At the default 90 degrees, (0,-1) rotated by BodyRotationRad is (1,0), so
					// lerping 12.5% toward (1,0) each frame eases the current angle back toward 90
					// degrees before it is turned back into radians.
					Vector2 bodyRotateVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(BodyRotationRad));
					Vector2 bodyRotateVector_neutral = new Vector2(1, 0);
					bodyRotateVector_neutral = Vector2.Lerp(bodyRotateVector, bodyRotateVector_neutral, 0.125f * MIRIZOTimeEngine.TimeSpeed);
					bodyRotationRad = MIRIZOUtility.Vector2ToRadians(bodyRotateVector_neutral); //painful way to within Y-axis tolerance of 90 degrees

					// Shrinks the boosters by 0.2 per frame; e.g. from 4 they reach 0 after 20
					// frames at TimeSpeed 1.
					BoosterScale -= 0.2f * MIRIZOTimeEngine.TimeSpeed;

					if (outroPhase == 0) //center on x
					{
						// Arrival test with a tolerance of 8 units per frame; the else branch only
						// ever moves rightward, so a boss already right of the target also ends
						// the phase at once, without moving back.
						if (Center.X > IDLE_TARGET_X - (8.0f * MIRIZOTimeEngine.TimeSpeed))
						{
							Velocity = Vector2.Zero;
							// Snaps only inside the band; a boss further right keeps its X.
							if (Center.X < IDLE_TARGET_X + (8.0f * MIRIZOTimeEngine.TimeSpeed))
								center.X = IDLE_TARGET_X;
							outroPhase++;
							outroTimer = 0;
						}
						else
						{
							// Velocity is 10% of the remaining distance, capped at 30; e.g. from X
							// 100 toward a target of 500 the raw step is 40, which is clamped to
							// 30.
							velocity.X = MathHelper.Clamp(MathHelper.Lerp(Center.X, IDLE_TARGET_X, 0.1f) - Center.X, -30, 30);
							// Meanwhile both feet slide back toward the -320 X limit at 10% of the
							// gap, capped at 25 per frame.
							topFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(topFootOffset.X, BOTH_FEET_OFFSET_MIN_X, 0.1f) - topFootOffset.X, -25, 25) * MIRIZOTimeEngine.TimeSpeed;
							bottomFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(bottomFootOffset.X, BOTH_FEET_OFFSET_MIN_X, 0.1f) - bottomFootOffset.X, -25, 25) * MIRIZOTimeEngine.TimeSpeed;
						}
					}
					else
					{
						// Creeps toward the room's centre X at 5% of the gap but never more than
						// 1.5 per frame; e.g. 900 units away gives 45, which is clamped to 1.5.
						center.X += MathHelper.Clamp(MathHelper.Lerp(Center.X, BossRoom_CenterX, 0.05f) - Center.X, -1.5f, 1.5f) * MIRIZOTimeEngine.TimeSpeed;
						// Past the room's right edge the feet settle into a planted stance instead
						// of stepping.
						if (Center.X > BossRoom_MaxX) animateFeet_NeutralStance();
						else animateFeet_Walking(elapsedTimeMilliseconds);

						float OUTRO_MS_MAX = 2000;
						// The timer saturates at 2000 ms, so outroTimer / OUTRO_MS_MAX is a 0..1
						// progress value driving shake, explosion rate and camera shake; e.g.
						// after 500 ms it is 0.25, which gives ShakeIntensity 6.
						outroTimer = MathHelper.Clamp(outroTimer + elapsedTimeMilliseconds, 0, OUTRO_MS_MAX);
						ShakeIntensity = (outroTimer / OUTRO_MS_MAX) * 24;

						// Explosions span 256 units either side of the centre, and vertically
						// between the two feet; the time passed in is scaled by progress, so at
						// 0.25 only a quarter of the frame's time is fed in.
						makeParticles_RandomExplosions(elapsedTimeMilliseconds * (outroTimer / OUTRO_MS_MAX), (int)Center.X - 256, (int)Center.X + 256, (int)TopFootFinalPosition.Y, (int)BottomFootFinalPosition.Y, "Explosion Small");

						// Jitters the body toward 90 degrees plus a random whole-degree offset in
						// [-ShakeIntensity, ShakeIntensity), a range that grows to 24; at
						// intensity 0, Next(0,0) gives 0 and the target is exactly 90.
						bodyRotationRad = MathHelper.Lerp(bodyRotationRad, MathHelper.ToRadians(90 + Game1.RandomNumber.Next(-(int)ShakeIntensity, (int)ShakeIntensity)), 0.15f * MIRIZOTimeEngine.TimeSpeed);
						// Camera shake strength rises linearly to 20 with progress.
						Game1.Camera.Shake((outroTimer / OUTRO_MS_MAX) * 20, 0.95f);
					}

					base.Update(elapsedTimeMilliseconds);
					// Teleported after base.Update so the torso matches the positions produced by
					// this frame's movement.
					crawlingCoreBody.Teleport(BodyPosition);


					// Crushes each active block within 512 units of either foot, or whose left
					// edge lies left of a point 128 units right of the head; at the default
					// rotation the head sits 148 units right of the body.
					foreach (WE_CrawlingCore_Block wecrush in MIRIZOEntityEngine.FindAllActive<WE_CrawlingCore_Block>())
						if ((TopFootFinalPosition - wecrush.Center).Length() < 512 || (BottomFootFinalPosition - wecrush.Center).Length() < 512 || wecrush.MinX < headPosition.X + 128)
							wecrush.GotCrushed();


					// Booster frames cycle through 0, 1 and 2 every 20 ms; the leftover time is
					// dropped on reset, so a 33 ms frame still advances only one frame.
					boosterAnimTimer += elapsedTimeMilliseconds;
					if (boosterAnimTimer >= ANIM_MS)
					{
						BoosterAnimFrameX++;
						if (BoosterAnimFrameX > 2)
							BoosterAnimFrameX = 0;
						boosterAnimTimer = 0;
					}
				}

				protected override void die(bool killedByPlayer = true)
				{
					// Silences the death loop before the base class handles the death.
					loopingCue_death.Volume = 0.0f;

					base.die(killedByPlayer);
				}

			#endregion

			#region ORIENTATION

				/// <summary>
				/// Starts at 90 degrees, the angle that the easing in Update returns to.
				/// </summary>
				float bodyRotationRad = MathHelper.ToRadians(90);

				/// <summary>
				/// Midpoint between the two feet plus shake and flinch, so the torso hangs centred
				/// between the arms.
				/// </summary>
				public Vector2 BodyPosition { get { return Vector2.Lerp(TopFootFinalPosition, BottomFootFinalPosition, 0.5f) + ShakeVector + FlinchVector; } }
				public float BodyRotationRad { get { return bodyRotationRad; } }

				/// <summary>
				/// Sprite-pixel offsets times 4 (the draw scale), rotated with the body so that
				/// these points follow the torso's angle.
				/// </summary>
				public Vector2 BodyVentPosition { get { return BodyPosition + Vector2.Transform((new Vector2(0, 51) * 4), Matrix.CreateRotationZ(BodyRotationRad)); } }
				public Vector2 BodyTopBoosterPosition { get { return BodyPosition + Vector2.Transform((new Vector2(-46, 34) * 4), Matrix.CreateRotationZ(BodyRotationRad)); } }
				public Vector2 BodyBottomBoosterPosition { get { return BodyPosition + Vector2.Transform((new Vector2(46, 34) * 4), Matrix.CreateRotationZ(BodyRotationRad)); } }

				/// <summary>
				/// E.g. (0,-37)*4 = (0,-148), which becomes (148,0) at the default 90 degrees.
				/// </summary>
				private Vector2 headPosition { get { return BodyPosition + Vector2.Transform((new Vector2(0, -37) * 4), Matrix.CreateRotationZ(BodyRotationRad)); } }
				/// <summary>
				/// The core sits a further 32 units along the same axis, 180 units right of the
				/// body at 90 degrees.
				/// </summary>
				private Vector2 corePosition { get { return headPosition + Vector2.Transform((new Vector2(0, -8) * 4), Matrix.CreateRotationZ(BodyRotationRad)); } }

			#endregion

			/// <summary>
			/// Replaces the full pose in one call; Initialize and SetBossRoomDimensions both run
			/// resetFeet, so a pose given before either of them loses its foot offsets, phases and
			/// timers.
			/// </summary>
			public void SetAnimations(Vector2 center, Vector2 topFootOffset, Vector2 bottomFootOffset, int topFootPhase, int bottomFootPhase, float topFootTimer, float bottomFootTimer, float bodyRotationRad)
			{
				this.center = center;
				this.topFootOffset = topFootOffset;
				this.bottomFootOffset = bottomFootOffset;
				this.topFootPhase = topFootPhase;
				this.bottomFootPhase = bottomFootPhase;
				this.topFootTimer = topFootTimer;
				this.bottomFootTimer = bottomFootTimer;
				this.bodyRotationRad = bodyRotationRad;
			}

		#endregion

		#region FOOT ANIMATIONS

			/// <summary>
			/// Outro progress in milliseconds, clamped to 0..2000 in Update; reset in Initialize
			/// and when phase 0 ends.
			/// </summary>
			float outroTimer;

			/// <summary>
			/// Feet lift by 80 units from their resting Y toward the room's middle.
			/// </summary>
			float BOTH_FEET_RAISED_OFFSET_Y { get { return 80; } }
			/// <summary>
			/// X travel for both feet runs from -320 (back) to 256 (front), with its midpoint at
			/// -32.
			/// </summary>
			private float BOTH_FEET_OFFSET_MIN_X { get { return -320; } }
			private float BOTH_FEET_OFFSET_MAX_X { get { return 256; } }

			int topFootPhase;
			float topFootTimer;
			Vector2 topFootOffset = Vector2.Zero;
			float topFootRotationRad { get { return 0; } }
			/// <summary>
			/// The top foot rests at the room's top edge and lifts to 80 below it; e.g. a room
			/// height of 1000 gives -500 at rest and -420 raised.
			/// </summary>
			float TOP_FOOT_OFFSET_MIN_Y { get { return -BossRoom_Height / 2; } }
			float TOP_FOOT_OFFSET_MAX_Y { get { return TOP_FOOT_OFFSET_MIN_Y + BOTH_FEET_RAISED_OFFSET_Y; } }
			/// <summary>
			/// Foot positions are the boss centre plus offset plus shake; the foot rotations are
			/// fixed at 0, so the vent and booster offsets below are plain offsets times 4.
			/// </summary>
			private Vector2 TopFootFinalPosition { get { return Center + topFootOffset + ShakeVector; } }
			private Vector2 TopFootVentPosition { get { return TopFootFinalPosition + Vector2.Transform((new Vector2(-65, 19) * 4), Matrix.CreateRotationZ(topFootRotationRad)); } }
			private Vector2 TopFootBoosterPosition { get { return TopFootFinalPosition + Vector2.Transform((new Vector2(-53, 17) * 4), Matrix.CreateRotationZ(topFootRotationRad)); } }

			int bottomFootPhase;
			float bottomFootTimer;
			Vector2 bottomFootOffset = Vector2.Zero;
			float bottomFootRotationRad { get { return 0; } }
			/// <summary>
			/// Mirrors the top foot: rest at +height/2 and raised 80 above it, e.g. 420..500 for a
			/// height of 1000.
			/// </summary>
			float BOTTOM_FOOT_OFFSET_MIN_Y { get { return BOTTOM_FOOT_OFFSET_MAX_Y - BOTH_FEET_RAISED_OFFSET_Y; } }
			float BOTTOM_FOOT_OFFSET_MAX_Y { get { return BossRoom_Height / 2; } }
			private Vector2 BottomFootFinalPosition { get { return Center + bottomFootOffset + ShakeVector; } }
			private Vector2 BottomFootVentPosition { get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(-65, -19) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); } }
			private Vector2 BottomFootBoosterPosition { get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(-53, -17) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); } }

			/// <summary>
			/// Steps the feet in turn. A planted foot drifts backward, and once it is at -320, with
			/// the other foot planted at or behind -32, it lifts, speeds forward to 128, eases to
			/// 256 and then stomps back down.
			/// </summary>
			private void animateFeet_Walking(float elapsedTimeMilliseconds)
			{
				// Step speed cap, reduced by the boss's own forward X velocity.
				float demandedStepSpeed = B_CrawlingCore.FOOT_STEP_SPEED - Velocity.X;

				// Planted feet drift back at the difficulty's auto-scroll speed (sign ignored)
				// plus the boss's X velocity, so a faster boss leaves its feet behind faster.
				float extendTopZero = -Math.Abs(MIRIZODifficultyEngine.GetValue(B_CrawlingCore._idleAutoScrollSpeed)) - Velocity.X;
				if (topFootPhase == 0) //initial fwd motion
				{
					topFootOffset.X += extendTopZero * MIRIZOTimeEngine.TimeSpeed;
					topFootOffset.Y = TOP_FOOT_OFFSET_MIN_Y;
						// The top foot is handled first, so when both qualify in the same frame it
						// lifts, and the bottom foot's check then sees topFootPhase 1 and waits.
						if (bottomFootPhase == 0 && (bottomFootOffset.X <= MathHelper.Lerp(BOTH_FEET_OFFSET_MIN_X, BOTH_FEET_OFFSET_MAX_X, 0.5f)) && topFootOffset.X <= BOTH_FEET_OFFSET_MIN_X)
						{
							MIRIZOAudioEngine.PlaySound("Crawling Core Move Top Arm", TopFootFinalPosition, 1.0f, -99f, false);
							topFootPhase = 1;
							topFootTimer = 0;
						}
				}
				else if (topFootOffset.X < BOTH_FEET_OFFSET_MAX_X - (64 * 2)) //high-speed fwd motion to midpoint
				{
					// The timer holds the current step speed, growing by FOOT_ACCEL_SPEED per
					// frame within 0..demandedStepSpeed; the foot rises toward the raised Y by
					// 7.5% of the gap, at most 6 per frame.
					topFootTimer = MathHelper.Clamp(topFootTimer + B_CrawlingCore.FOOT_ACCEL_SPEED * MIRIZOTimeEngine.TimeSpeed, 0, demandedStepSpeed);
					topFootOffset.X += topFootTimer * MIRIZOTimeEngine.TimeSpeed;
					topFootOffset.Y += MathHelper.Clamp(MathHelper.Lerp(topFootOffset.Y, TOP_FOOT_OFFSET_MAX_Y, 0.075f) - topFootOffset.Y, -6, 6) * MIRIZOTimeEngine.TimeSpeed;
				}
				else //stomping
				{
					// The lower clamp of 0 keeps the foot from moving backward while it eases
					// toward 256.
					topFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(topFootOffset.X, BOTH_FEET_OFFSET_MAX_X, 0.125f) - topFootOffset.X, 0, demandedStepSpeed) * MIRIZOTimeEngine.TimeSpeed;
					// The drop starts only within 64 units per frame of the front limit.
					if (Math.Abs(topFootOffset.X - BOTH_FEET_OFFSET_MAX_X) <= 64 * MIRIZOTimeEngine.TimeSpeed)
					{
						topFootOffset.Y -= B_CrawlingCore.FOOT_STOMP_SPEED * MIRIZOTimeEngine.TimeSpeed;
						// Tested before restrictFootOffsets runs, so an overshoot past the rest Y
						// still counts as a landing and is then clamped back.
						if (topFootOffset.Y <= TOP_FOOT_OFFSET_MIN_Y)
						{
							Game1.Camera.Shake(32, 0.9f);
							MIRIZOAudioEngine.PlaySound("Crawling Core Top Arm Step", TopFootFinalPosition, 1.0f, -99f, true);
							// Six dust puffs from -192 to +288 in 96-unit steps, each with an X
							// speed equal to its offset / 16 (e.g. -12, -6, 0) and a Y speed of 2,
							// away from the top edge.
							B_CrawlingCore.MakeDustParticle(TopFootFinalPosition + new Vector2(-64 * 3, 0), new Vector2(-64 * 3 / 16, 2));
							B_CrawlingCore.MakeDustParticle(TopFootFinalPosition + new Vector2(-64 * 1.5f, 0), new Vector2(-64 * 1.5f / 16, 2));
							B_CrawlingCore.MakeDustParticle(TopFootFinalPosition + new Vector2(0, 0), new Vector2(0 / 16, 2));
							B_CrawlingCore.MakeDustParticle(TopFootFinalPosition + new Vector2(64 * 1.5f, 0), new Vector2(64 * 1.5f / 16, 2));
							B_CrawlingCore.MakeDustParticle(TopFootFinalPosition + new Vector2(64 * 3, 0), new Vector2(64 * 3 / 16, 2));
							B_CrawlingCore.MakeDustParticle(TopFootFinalPosition + new Vector2(64 * 4.5f, 0), new Vector2(64 * 4.5f / 16, 2));

							// Back to phase 0, so the foot drifts back and waits for its next
							// turn.
							topFootTimer = 0;
							topFootPhase = 0;
						}
					}
				}

				if (bottomFootPhase == 0) //initial fwd motion
				{
					bottomFootOffset.X += extendTopZero * MIRIZOTimeEngine.TimeSpeed;
					bottomFootOffset.Y = BOTTOM_FOOT_OFFSET_MAX_Y;
						// Reads topFootPhase as already updated earlier in this frame.
						if (topFootPhase == 0 && (topFootOffset.X <= MathHelper.Lerp(BOTH_FEET_OFFSET_MIN_X, BOTH_FEET_OFFSET_MAX_X, 0.5f)) && bottomFootOffset.X <= BOTH_FEET_OFFSET_MIN_X)
						{
							MIRIZOAudioEngine.PlaySound("Crawling Core Move Bottom Arm", BottomFootFinalPosition, 1.0f, -99f, false);
							bottomFootPhase = 1;
							bottomFootTimer = 0;
						}
				}
				else if (bottomFootOffset.X < BOTH_FEET_OFFSET_MAX_X - (64 * 2)) //high-speed fwd motion to midpoint
				{
					bottomFootTimer = MathHelper.Clamp(bottomFootTimer + B_CrawlingCore.FOOT_ACCEL_SPEED * MIRIZOTimeEngine.TimeSpeed, 0, demandedStepSpeed);
					bottomFootOffset.X += bottomFootTimer * MIRIZOTimeEngine.TimeSpeed;
					bottomFootOffset.Y += MathHelper.Clamp(MathHelper.Lerp(bottomFootOffset.Y, BOTTOM_FOOT_OFFSET_MIN_Y, 0.075f) - bottomFootOffset.Y, -6, 6) * MIRIZOTimeEngine.TimeSpeed;
				}
				else //stomping
				{
					bottomFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(bottomFootOffset.X, BOTH_FEET_OFFSET_MAX_X, 0.125f) - bottomFootOffset.X, 0, demandedStepSpeed) * MIRIZOTimeEngine.TimeSpeed;
					if (Math.Abs(bottomFootOffset.X - BOTH_FEET_OFFSET_MAX_X) <= 64 * MIRIZOTimeEngine.TimeSpeed)
					{
						// The bottom foot stomps in +Y, toward its rest at the bottom edge.
						bottomFootOffset.Y += B_CrawlingCore.FOOT_STOMP_SPEED * MIRIZOTimeEngine.TimeSpeed;
						if (bottomFootOffset.Y >= BOTTOM_FOOT_OFFSET_MAX_Y)
						{
							Game1.Camera.Shake(32, 0.9f);
							MIRIZOAudioEngine.PlaySound("Crawling Core Bottom Arm Step", BottomFootFinalPosition, 1.0f, -99f, true);
							// Same dust pattern as the top foot, with a Y speed of -2 so it rises
							// away from the bottom edge.
							B_CrawlingCore.MakeDustParticle(BottomFootFinalPosition + new Vector2(-64 * 3, 0), new Vector2(-64 * 3 / 16, -2));
							B_CrawlingCore.MakeDustParticle(BottomFootFinalPosition + new Vector2(-64 * 1.5f, 0), new Vector2(-64 * 1.5f / 16, -2));
							B_CrawlingCore.MakeDustParticle(BottomFootFinalPosition + new Vector2(0, 0), new Vector2(0 / 16, -2));
							B_CrawlingCore.MakeDustParticle(BottomFootFinalPosition + new Vector2(64 * 1.5f, 0), new Vector2(64 * 1.5f / 16, -2));
							B_CrawlingCore.MakeDustParticle(BottomFootFinalPosition + new Vector2(64 * 3, 0), new Vector2(64 * 3 / 16, -2));
							B_CrawlingCore.MakeDustParticle(BottomFootFinalPosition + new Vector2(64 * 4.5f, 0), new Vector2(64 * 4.5f / 16, -2));

							bottomFootTimer = 0;
							bottomFootPhase = 0;
						}
					}
				}

				// Clamped last, so each branch's overshoot is trimmed to the limits.
				restrictFootOffsets();
			}

			/// <summary>
			/// First lowers both feet together at stomp speed until both are planted; only then
			/// does it clear phases and timers and slide both back toward -320 at up to 20 per
			/// frame.
			/// </summary>
			private void animateFeet_NeutralStance()
			{
				// Both feet keep moving while either one is raised; the clamp at the end stops the
				// one that is already planted.
				if (topFootOffset.Y > TOP_FOOT_OFFSET_MIN_Y || bottomFootOffset.Y < BOTTOM_FOOT_OFFSET_MAX_Y)
				{
					topFootOffset.Y -= B_CrawlingCore.FOOT_STOMP_SPEED * MIRIZOTimeEngine.TimeSpeed;
					bottomFootOffset.Y += B_CrawlingCore.FOOT_STOMP_SPEED * MIRIZOTimeEngine.TimeSpeed;
				}
				else
				{
					topFootPhase = 0;
					topFootTimer = 0;
					
					bottomFootPhase = 0;
					bottomFootTimer = 0;

					topFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(topFootOffset.X, BOTH_FEET_OFFSET_MIN_X, 0.1f * MIRIZOTimeEngine.TimeSpeed) - topFootOffset.X, -20, 20) * MIRIZOTimeEngine.TimeSpeed;
					bottomFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(bottomFootOffset.X, BOTH_FEET_OFFSET_MIN_X, 0.1f * MIRIZOTimeEngine.TimeSpeed) - bottomFootOffset.X, -20, 20) * MIRIZOTimeEngine.TimeSpeed;
				}

				restrictFootOffsets();
			}
			
			/// <summary>
			/// Keeps X within -320..256 and each Y between its rest and raised limits.
			/// </summary>
			private void restrictFootOffsets()
			{
				topFootOffset.X = MathHelper.Clamp(topFootOffset.X, BOTH_FEET_OFFSET_MIN_X, BOTH_FEET_OFFSET_MAX_X);
				topFootOffset.Y = MathHelper.Clamp(topFootOffset.Y, TOP_FOOT_OFFSET_MIN_Y, TOP_FOOT_OFFSET_MAX_Y);
				bottomFootOffset.X = MathHelper.Clamp(bottomFootOffset.X, BOTH_FEET_OFFSET_MIN_X, BOTH_FEET_OFFSET_MAX_X);
				bottomFootOffset.Y = MathHelper.Clamp(bottomFootOffset.Y, BOTTOM_FOOT_OFFSET_MIN_Y, BOTTOM_FOOT_OFFSET_MAX_Y);
			}

			/// <summary>
			/// Plants both feet at the rest Y with an X offset of 0; from 0, a planted foot must
			/// drift back to -320 before it can step.
			/// </summary>
			private void resetFeet()
			{
				topFootOffset.X = 0;
				topFootOffset.Y = TOP_FOOT_OFFSET_MIN_Y;
				topFootPhase = 0;
				topFootTimer = 0;
				bottomFootOffset.X = 0;
				bottomFootOffset.Y = BOTTOM_FOOT_OFFSET_MAX_Y;
				bottomFootPhase = 0;
				bottomFootTimer = 0;
			}

			/// <summary>
			/// Fixed points on each arm, mirrored in Y between the top and bottom arms; with
			/// rotation 0 each is its offset times 4, e.g. (22,16) gives (88,64) from the top foot.
			/// </summary>
			private Vector2 hb_topFootT_Position { get { return TopFootFinalPosition + Vector2.Transform((new Vector2(22, 16) * 4), Matrix.CreateRotationZ(topFootRotationRad)); } }
			private Vector2 hb_topFootB_Position { get { return TopFootFinalPosition + Vector2.Transform((new Vector2(9, 50) * 4), Matrix.CreateRotationZ(topFootRotationRad)); } }
			private Vector2 hb_bottomFootT_Position { get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(9, -50) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); } }
			private Vector2 hb_bottomFootB_Position { get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(22, -16) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); } }
			private Vector2 hb_topFootReflectT_Position { get { return TopFootFinalPosition + Vector2.Transform((new Vector2(99, 14) * 4), Matrix.CreateRotationZ(topFootRotationRad)); } }
			private Vector2 hb_topFootReflectB_Position { get { return TopFootFinalPosition + Vector2.Transform((new Vector2(56, 49) * 4), Matrix.CreateRotationZ(topFootRotationRad)); } }
			private Vector2 hb_bottomFootReflectT_Position { get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(56, -49) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); } }
			private Vector2 hb_bottomFootReflectB_Position { get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(99, -14) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); } }

		#endregion

		#region BIG HEADS

			private float boosterScale = 4;
			/// <summary>
			/// The setter clamps to 0..4, and 4 matches the full draw scale of the other sprites.
			/// </summary>
			public float BoosterScale { get { return boosterScale; } set { boosterScale = MathHelper.Clamp(value, 0, 4); } }
			float boosterAnimTimer;

			/// <summary>
			/// Milliseconds per booster frame.
			/// </summary>
			private const int ANIM_MS = 20;
			public int BoosterAnimFrameX;

			/// <summary>
			/// Grows as health falls: e.g. 25 of 100 health gives (1-0.25)*255 = 191.
			/// </summary>
			byte RedCoreAlpha { get { return (byte)((1 - ((float)Health / (float)MaxHealth)) * 255); } }

		#endregion

		/// <summary>
		/// Draws the head, the two core layers, then each arm's vent, booster and arm, all from the
		/// shared crawling core sheet; the torso, body vent and body boosters come from the child
		/// entity.
		/// </summary>
		public override void Draw(SpriteBatch spriteBatch)
		{
			// The head uses a 70x70 cell, drawn at scale 4 and turned with the body.
			spriteBatch.Draw(spriteSheet, headPosition, new Rectangle(416, (1 * 2) * 32, 35 * 2, 35 * 2), Color.White, BodyRotationRad, new Vector2(35, 37), 2 * 2, SpriteEffects.None, 0);

			spriteBatch.Draw(spriteSheet, corePosition, new Rectangle(416, 134, 5 * 8, 5 * 8), Color.White, BodyRotationRad, new Vector2(20, 20), 1 * 4, SpriteEffects.None, 0);
			spriteBatch.Draw(spriteSheet, corePosition, new Rectangle(416, 174, 5 * 8, 5 * 8), Color.White, BodyRotationRad, new Vector2(20, 20), 1 * 4, SpriteEffects.None, 0);

			spriteBatch.Draw(spriteSheet, TopFootVentPosition, new Rectangle(146, 400, 2 * 16, 3 * 16), Color.White, topFootRotationRad, new Vector2(16, 24),  4, SpriteEffects.None, 0);
			// The frame is picked by BoosterAnimFrameX * 48, and the scale is BoosterScale, so at
			// 0 the booster has no size.
			spriteBatch.Draw(spriteSheet, TopFootBoosterPosition, new Rectangle(BoosterAnimFrameX * 48, 400, 48, 72), Color.White, topFootRotationRad - MathHelper.ToRadians(90), new Vector2(24, 70), BoosterScale, SpriteEffects.None, 0); //back booster

			// Origin (81,5) anchors the top arm near its top edge at the foot position; the bottom
			// arm uses (81,79), near its bottom edge.
			spriteBatch.Draw(spriteSheet, TopFootFinalPosition, new Rectangle(0, (1 * 2) * 32, 105 * 2, 21 * 4), Color.White, topFootRotationRad, new Vector2(81, 5), 1 * 4, SpriteEffects.None, 0); //top arm


			spriteBatch.Draw(spriteSheet, BottomFootVentPosition, new Rectangle(178, 400, 2 * 16, 3 * 16), Color.White, bottomFootRotationRad, new Vector2(16, 24), 4, SpriteEffects.None, 0);
			spriteBatch.Draw(spriteSheet, BottomFootBoosterPosition, new Rectangle(BoosterAnimFrameX * 48, 400, 48, 72), Color.White, bottomFootRotationRad - MathHelper.ToRadians(90), new Vector2(24, 70), BoosterScale, SpriteEffects.None, 0);

			spriteBatch.Draw(spriteSheet, BottomFootFinalPosition, new Rectangle(0, 148, 105 * 2, 21 * 4), Color.White, bottomFootRotationRad, new Vector2(81, 79), 1 * 4, SpriteEffects.None, 0);


			base.Draw(spriteBatch);
		}

		/// <summary>
		/// Torso entity that reads every position, angle and booster state from its parent when it
		/// draws.
		/// </summary>
		private class B_CrawlingCoreBody : Boss
		{
			Texture2D spriteSheet;
			B_CrawlingCore_Outro parent;

			public B_CrawlingCoreBody()
			{
				Width = 32 * 4;
				Height = 32 * 4;
				weight = 0.0f;

				maxHealth = 9999;
				damage = 1;

				collidesWithEntities = false;
				collidesWithTiles = false;
				ignoreAllCollisions = true;

				invincible = true;
			}

			/// <summary>
			/// Fixed draw order that sorts the torso separately from the parent's own sprites.
			/// </summary>
			public override int GetDrawOrder()
			{
				return -7500;
			}

				protected override void loadContent()
				{
					spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_crawlingCore");
					base.loadContent();
				}

				public void SetParent(B_CrawlingCore_Outro parent)
				{
					this.parent = parent;
				}

				/// <summary>
				/// Clears parent, so SetParent has to be called after this.
				/// </summary>
				public override void Initialize()
				{
					parent = null;
					base.Initialize();
				}

				public override void Update(float elapsedTimeMilliseconds)
				{
					// Dies with its parent, or at once if it was never linked; returning skips
					// base.Update for that frame.
					if (parent == null || !parent.Alive)
					{
						alive = false;
						return;
					}

					base.Update(elapsedTimeMilliseconds);
				}

				/// <summary>
				/// 0.44 of full brightness is 112 per channel, a grey tint that darkens the torso.
				/// </summary>
				byte DrawBrightness { get { return (byte)(0.44f * 255); } }
				Color DrawColour { get { return new Color(DrawBrightness, DrawBrightness, DrawBrightness); } }

				public override void Draw(SpriteBatch spriteBatch)
				{
					spriteBatch.Draw(spriteSheet, parent.BodyVentPosition, new Rectangle(105 * 2, 424, 75 * 2, 3 * 16), DrawColour, parent.BodyRotationRad, new Vector2(75, 24), 2 * 2, SpriteEffects.None, 0); //vent
					// 180 degrees is added so the body boosters face the opposite way to the head.
					spriteBatch.Draw(spriteSheet, parent.BodyTopBoosterPosition, new Rectangle(parent.BoosterAnimFrameX * 48, 400, 48, 72), DrawColour, parent.BodyRotationRad + MathHelper.ToRadians(180), new Vector2(24, 70), parent.BoosterScale, SpriteEffects.None, 0); //back booster
					spriteBatch.Draw(spriteSheet, parent.BodyBottomBoosterPosition, new Rectangle(parent.BoosterAnimFrameX * 48, 400, 48, 72), DrawColour, parent.BodyRotationRad + MathHelper.ToRadians(180), new Vector2(24, 70), parent.BoosterScale, SpriteEffects.None, 0); //back booster

					spriteBatch.Draw(spriteSheet, parent.BodyPosition, new Rectangle(105 * 2, 64, 75 * 2, 45 * 4), DrawColour, parent.BodyRotationRad, new Vector2(75, 105), 2 * 2, SpriteEffects.None, 0); //body

					base.Draw(spriteBatch);
				}
		}
	}
}
