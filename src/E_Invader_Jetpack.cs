/*
 * A hovering invader with zero weight that drifts around a remembered point until it sees the
 * player. Once active it circles a point above the player and chooses between a rifle burst and a
 * rush dive. The rush dive can be perfectly reflected, which sends it tumbling with gravity.
 * Update first resets weight and the jet flame. It then runs the idle wander or the state machine
 * keyed on EnemyState and attackPhase, with attackTimer used as a countdown or a count-up
 * depending on the phase. After base.Update it applies a cosmetic wobble offset.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II
{
	public class E_Invader_Jetpack : E_InvaderBase
	{
		public E_Invader_Jetpack()
		{
			weight = 0f;
			alwaysUpdate = true;
		}

		/// <summary>
		/// Anchor for idle wandering; Vector2.Zero means unset, and the first inactive Update
		/// captures the current Center into it.
		/// </summary>
		Vector2 idleCenter = Vector2.Zero;

		/// <summary>
		/// Distance range of the hover point from the player once active.
		/// </summary>
		const int
			TARGET_OFFSET_MIN = 500,
			TARGET_OFFSET_MAX = 800;
		Vector2 targetOffsetVector = Vector2.Zero;

		/// <summary>
		/// -9999 is a sentinel: real picks lie within -180..179, so any value at or below -999
		/// forces a fresh target at the next movement check.
		/// </summary>
		float
			targetRotationDeg = -9999f,
			targetOffset = TARGET_OFFSET_MIN;

		public override void Initialize()
		{
			HeadType = InvaderHeadType.Default;
			backpackType = InvaderBackpackType.Jetpack;
			WeaponType = InvaderWeaponType.Rifle;
			base.Initialize();

			isActive = false;
			idleCenter = Vector2.Zero;
			weight = 0f;

			targetRotationDeg = -9999f;
			hb_T.ReflectType = ReflectType.Unreflectable;

			EnemyState = InvaderState.Idle;
			attackPhase = 0;
			attackTimer = 0f;
		}

		public override void Activate()
		{
			getNewTargetPosition();
			base.Activate();
		}

		/// <summary>
		/// Rotates (0, -targetOffset) about Z around the anchor; e.g. 90 degrees and offset 500
		/// gives (500, 0), directly to the right.
		/// </summary>
		Vector2 TargetPosition
		{
			get
			{
				Vector2 toReturn = idleCenter;
				if(isActive)
				{
					toReturn = Game1.Player.Center;
				}
				return toReturn + Vector2.Transform(new Vector2(0, -targetOffset), Matrix.CreateRotationZ(MathHelper.ToRadians(targetRotationDeg)));
			}
		}
		/// <summary>
		/// Random.Next excludes its upper bound, so active picks are -70..69 degrees and 500..799
		/// px, an arc above the player; idle picks cover the full circle at 80..159 px.
		/// </summary>
		void getNewTargetPosition()
		{
			if(isActive)
			{
				targetRotationDeg = Game1.RandomNumber.Next(-70, 70);
				targetOffset = Game1.RandomNumber.Next(TARGET_OFFSET_MIN, TARGET_OFFSET_MAX);
			}
			else
			{
				targetRotationDeg = Game1.RandomNumber.Next(-180, 180);
				targetOffset = Game1.RandomNumber.Next(80, 160);
			}
		}

		protected override void beginAttack()
		{
			if(MIRIZOUtility.GetRandomBool(30))
			{
				EnemyState = InvaderState.Rush;
			}
			else
			{
				EnemyState = InvaderState.Attack;
			}
		}

		public override void Update(float elapsedTimeMilliseconds)
		{
			// Reassigned every frame, so a BlackOps head always shows the AirTank backpack.
			backpackType = InvaderBackpackType.Jetpack;
			if(HeadType == InvaderHeadType.BlackOps)
			{
				backpackType = InvaderBackpackType.AirTank;
			}

			weight = 0f;
			drawJetFlame = true;

			if(isActive == false)
			{
				if(idleCenter == Vector2.Zero)
				{
					idleCenter = Center;
				}

				genericAnimate(elapsedTimeMilliseconds, 2, 2, 5, 12);
				animate_arm_defaultRotation();
				animate_head_lookForward();

				// Re-pick the target when within 128 px of it, touching ground or a wall, or while
				// the sentinel is still set.
				if((TargetPosition - Center).Length() < 128 || OnGround || OnWall || targetRotationDeg <= -999f)
				{
					getNewTargetPosition();
				}

				// Eases velocity 2.5% per frame (scaled by TimeSpeed) toward 8 px toward the
				// target; the active states use 12.
				velocity = Vector2.Lerp(velocity, MIRIZOUtility.NormalizedVectorFacingTarget(Center, TargetPosition) * 8f, 0.025f * MIRIZOTimeEngine.TimeSpeed);

				//can we see the player?
				if(
					(Game1.Player.Center - Center).Length() < SIGHT_RADIUS &&
					Vector2.Dot(forwardVector, MIRIZOUtility.NormalizedVectorFacingTarget(headPosition, Game1.Player.Center)) > 0
				)
				{
					// Activates only when the player is inside SIGHT_RADIUS and in the half-space
					// the body faces (positive dot product).
					Activate();
				}
			}
			else
			{
				if(EnemyState == InvaderState.Idle)
				{
					drawJetFlame = true;
					genericAnimate(elapsedTimeMilliseconds, 2, 2, 5, 12);
					animate_arm_defaultRotation();
					animate_head_lookForward();

					// Facing flips only once the player is fully past the body's MaxX or MinX, so
					// it does not jitter while overlapping horizontally.
					if(Game1.Player.Center.X > MaxX)
					{
						isFacingRight = true;
					}
					if(Game1.Player.Center.X < MinX)
					{
						isFacingRight = false;
					}

					if((TargetPosition - Center).Length() < 128 || OnGround || OnWall || targetRotationDeg <= -999f)
					{
						getNewTargetPosition();
					}

					velocity = Vector2.Lerp(velocity, MIRIZOUtility.NormalizedVectorFacingTarget(Center, TargetPosition) * 12f, 0.025f * MIRIZOTimeEngine.TimeSpeed);

					// The first pass sets a 500..1249 ms delay; later passes count it down until
					// an attack is chosen.
					if(attackPhase == 0)
					{
						attackTimer = Game1.RandomNumber.Next(TARGET_OFFSET_MIN, 1250);
						attackPhase++;
					}
					else
					{
						attackTimer -= elapsedTimeMilliseconds;
						if(attackTimer <= 0)
						{
							beginAttack();
						}
					}
				}
				else if(EnemyState == InvaderState.Attack)
				{
					genericAnimate(elapsedTimeMilliseconds, 2, 2, 5, 12);
					animate_arm_aimAtPlayer();
					animate_head_lookAtPlayer();

					if((TargetPosition - Center).Length() < 128 || OnGround || OnWall || targetRotationDeg <= -999f)
					{
						getNewTargetPosition();
					}

					velocity = Vector2.Lerp(velocity, MIRIZOUtility.NormalizedVectorFacingTarget(Center, TargetPosition) * 12f, 0.025f * MIRIZOTimeEngine.TimeSpeed);

					// Phase 0 waits 250 ms and then loads warmup and shot count. ReflectType is
					// set to the invader's colour through the charge-up and switches to
					// Unreflectable once firing starts.
					if(attackPhase == 0)
					{
						shotCounter = 0;
						shotTimer = 0f;
						attackTimer += elapsedTimeMilliseconds;
						if(attackTimer >= 250)
						{
							attackTimer = getWeaponWarmup();
							shotCounter = getWeaponShotCount();
							ReflectType = InvaderColour;

							shotTimer = 0f;
							attackPhase++;
						}
					}
					else if(attackPhase == 1)
					{
						//charge up
						attackTimer -= elapsedTimeMilliseconds;
						if(attackTimer <= 0)
						{
							attackPhase++;
							attackTimer = 0f;
						}
					}
					else if(attackPhase == 2)
					{
						ReflectType = ReflectType.Unreflectable;

						shotTimer -= elapsedTimeMilliseconds;
						if(shotTimer <= 0)
						{
							fireWeapon();
							shotTimer = getWeaponCooldown();

							// Rocket recoil throws the body 16 px opposite the arm's aim.
							if(WeaponType == InvaderWeaponType.RocketLauncher)
							{
								velocity = MIRIZOUtility.SafeNormalize(armForwardVector) * -16f;
							}

							shotCounter--;
						}
						if(shotCounter <= 0)
						{
							attackPhase++;
							attackTimer = 0f;
						}
					}
					else
					{
						// The last phase eases the arm back and returns to Idle after 400 ms.
						armRotationRad = MathHelper.Lerp(armRotationRad, armRotationRadDefault, 0.25f * MIRIZOTimeEngine.TimeSpeed);

						attackTimer += elapsedTimeMilliseconds;
						if(attackTimer >= 400f)
						{
							EnemyState = InvaderState.Idle;
						}
					}
				} //END of attack state
				else if(EnemyState == InvaderState.Rush)
				{
					if(attackPhase == 0)
					{
						// Only the top hitbox takes the colour for the rush; it goes back to
						// Unreflectable when the dash ends or on a perfect reflect.
						hb_T.ReflectType = InvaderColour;
						attackPhase++;
						attackTimer = 0f;
					}
					else if(attackPhase == 1)
					{
						// Brakes 15% per frame during an 800 ms wind-up, then launches straight at
						// the player at 24 px.
						velocity = Vector2.Lerp(velocity, Vector2.Zero, 0.15f * MIRIZOTimeEngine.TimeSpeed);
						genericAnimate(elapsedTimeMilliseconds, 1, 6, 7, 16);

						if(Game1.Player.Center.X > MaxX)
						{
							isFacingRight = true;
						}
						if(Game1.Player.Center.X < MinX)
						{
							isFacingRight = false;
						}

						attackTimer += elapsedTimeMilliseconds;
						if(attackTimer >= 800f)
						{
							genericAnimate(elapsedTimeMilliseconds, 1, 8, 9, 16);
							velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, Game1.Player.Center) * 24f;

							if(Velocity.X > 0)
							{
								isFacingRight = true;
							}
							else
							{
								isFacingRight = false;
							}

							attackPhase++;
							attackTimer = 0f;
						}
					}
					else if(attackPhase == 2)
					{
						genericAnimate(elapsedTimeMilliseconds, 1, 8, 9, 16);

						if(Velocity.X > 0)
						{
							isFacingRight = true;
						}
						else
						{
							isFacingRight = false;
						}

						attackTimer += elapsedTimeMilliseconds;
						// The dash lasts up to 750 ms or until touching ground.
						if(attackTimer >= 750f || OnGround)
						{
							hb_T.ReflectType = ReflectType.Unreflectable;

							attackPhase++;
							attackTimer = 0f;
						}
					}
					else if(attackPhase == 3)
					{
						velocity = Vector2.Lerp(velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);

						if(OnGround)
						{
							drawJetFlame = false;
							genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12);

							// While grounded, Y velocity is held at least 2 (downward). After 500
							// ms a grounded body hops with -16.
							if(velocity.Y < 2f)
							{
								velocity.Y = 2f;
							}
						}
						else
						{
							genericAnimate(elapsedTimeMilliseconds, 2, 2, 5, 12);
						}

						attackTimer += elapsedTimeMilliseconds;
						if(attackTimer > 500f)
						{
							if(OnGround)
							{
								velocity.Y = -16f;
							}

							attackPhase++;
							attackTimer = 0f;
						}
					}
					else
					{
						EnemyState = InvaderState.Idle;
					}
					animate_arm_defaultRotation();
					animate_head_lookForward();
				} //END of rush state
				else if(EnemyState == InvaderState.Reflected)
				{
					// Weight 2.5 lets gravity act while tumbling, and the flame is hidden.
					weight = 2.5f;
					drawJetFlame = false;

					if(attackPhase == 0)
					{
						genericAnimate(elapsedTimeMilliseconds, 4, 4, 5, 12);
						// Phase 0 waits for a landing that is not still rising. Phase 1 slides to
						// a stop for 750 ms and then jumps at -12. Phase 2 picks the airborne
						// frame from vertical speed. The last phase stands for 400 ms, then lifts
						// off at -16 and returns to Idle.
						if(OnGround && velocity.Y >= 0f)
						{
							genericAnimate(elapsedTimeMilliseconds, 4, 6, 6, 12);
							attackPhase++;
							attackTimer = 0f;
						}
					}
					else if(attackPhase == 1)
					{
						genericAnimate(elapsedTimeMilliseconds, 4, 6, 6, 12);
						velocity.X = MathHelper.Lerp(velocity.X, 0, 0.075f * MIRIZOTimeEngine.TimeSpeed);

						attackTimer += elapsedTimeMilliseconds;
						if(attackTimer >= 750)
						{
							velocity.Y = -12f;
							animFrameBodyY = 2;
							animFrameBodyX = 0;
							attackPhase++;
							attackTimer = 0f;
						}
					}
					else if(attackPhase == 2)
					{
						animFrameBodyY = 2;

						if(Math.Abs(Velocity.Y) < 3f)
						{
							animFrameBodyX = 2;
						}
						else
						{
							if(Velocity.Y < 0f)
							{
								animFrameBodyX = 0;
							}
							else
							{
								animFrameBodyX = 1;
							}
						}

						if(OnGround)
						{
							genericAnimate(elapsedTimeMilliseconds, 0, 0, 4, 12);
							attackPhase++;
							attackTimer = 0f;
						}
					}
					else
					{
						genericAnimate(elapsedTimeMilliseconds, 0, 0, 4, 12);
						attackTimer += elapsedTimeMilliseconds;
						if(attackTimer >= 400f)
						{
							velocity.Y = -16;
							EnemyState = InvaderState.Idle;
						}
					}
					animate_head_lookForward();
					animate_arm_defaultRotation();

					// Before the recovery jump the head frame is fixed at 5, and the invader dies
					// once its centre falls four tiles below the grid's row count; e.g. 40 rows at
					// 32 px gives 44 * 32 = 1408.
					if(attackPhase <= 1)
					{
						animFrameHeadX = 5;
						if(Center.Y > (GameState_Playing.CurrentLevel.Grid_Collision.GetLength(0) + 4) * Game1.TileSize)
						{
							die(true);
						}
					}
				} //END of reflect state
				else
				{
					EnemyState = InvaderState.Idle;
				}
			}

			base.Update(elapsedTimeMilliseconds);
			// The wobble is zeroed on ground, in the dash frames (row 1, columns 8–9) and in the
			// tumble frames (row 4, columns 4–6). Otherwise it eases toward a random target scaled
			// by 8, and a new target is picked once within 1 px.
			if(
				onGround ||
				((animFrameBodyY == 1 && (animFrameBodyX == 8 || animFrameBodyX == 9)) ||
				(animFrameBodyY == 4 && (animFrameBodyX == 4 || animFrameBodyX == 5 || animFrameBodyX == 6)))
			)
			{
				offsetVector = Vector2.Zero;
			}
			else
			{
				if((offsetVector - targetOffsetVector).Length() < 1f)
				{
					targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 8;
				}
				offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.125f * MIRIZOTimeEngine.TimeSpeed);
			}
		} //END of Update

		/// <summary>
		/// The top hitbox is made Unreflectable before any check, so a rush can be reflected at
		/// most once. The reflect applies only in rush phase 2 or later, and only if the reflect
		/// direction is accurate against the current heading. The relaunch is 24 px along the
		/// reflect direction, and facing is set opposite to the new X velocity.
		/// </summary>
		public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
		{
			hb_T.ReflectType = ReflectType.Unreflectable;

			if(EnemyState != InvaderState.Rush || attackPhase < 2) return;

			if(!MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, MIRIZOUtility.SafeNormalize(Velocity))) return;

			velocity = MIRIZOUtility.SafeNormalize(reflectDirection) * 24f;

			if(velocity.X < 0)
			{
				isFacingRight = true;
			}
			else
			{
				isFacingRight = false;
			}

			EnemyState = InvaderState.Reflected;

			base.WasReflected_Perfect(reflectDirection, player);
		}
	} //END of class
}
