using Microsoft.Xna.Framework;
using System;

namespace Bleed_II
{
	/// <summary>
	/// Officer that rolls away from nearby melee and incoming bullets, then jumps and fires in the
	/// air.
	/// </summary>
	public class E_Invader_Officer : E_InvaderBase
	{
		const int
			DODGE_RADIUS = 512,
			DODGE_TIME_MIN = 200,
			DODGE_TIME_MAX = 500,
			DODGE_CHANCE_OF_OPPOSITE_DODGE = 20,
			DODGE_SPEED = 20;

		float dodgeCooldownTimer = 0f;

		public E_Invader_Officer()
		{

		}

		public override void Initialize()
		{
			HeadType = InvaderHeadType.Beret;
			backpackType = InvaderBackpackType.None;
			WeaponType = InvaderWeaponType.Rifle;
			base.Initialize();

			EnemyState = InvaderState.Idle;
			attackPhase = 0;
			attackTimer = 0f;
		}

		/// <summary>
		/// Grounded only. A nearby player with a nonzero weapon cooldown counts as a melee attack
		/// and wins over bullets. Every qualifying bullet calls dodgeThisAttack, so the last one
		/// sets the final direction.
		/// </summary>
		void checkForAttacks_toDodge(float elapsedTimeMilliseconds)
		{
			if(OnGround == false) return;

			if(Game1.Player.WeaponEngine.CooldownTimer != 0f)
			{
				if((Game1.Player.Center - Center).Length() < 320)
				{
					dodgeThisAttack(Game1.Player.Center, Game1.Player);
					return; //don't bother with bullets
				}
			}

			//is any player firing? coop
			if(Game1.IsCoop)
			{
				if(Game1.PlayerTwo.WeaponEngine.CooldownTimer != 0f)
				{
					if((Game1.PlayerTwo.Center - Center).Length() < 320)
					{
						dodgeThisAttack(Game1.PlayerTwo.Center, Game1.PlayerTwo);
						return; //don't bother with bullets
					}
				}
			}

			//were we attacked?
			foreach(PlayerBullet playerBullet in MIRIZOEntityEngine.FindAllActive<PlayerBullet>())
			{
				//only dodge if close enough.
				if((playerBullet.Center - Center).Length() > DODGE_RADIUS) continue;

				//is the bullet heading towards us?
				if(Vector2.Dot(MIRIZOUtility.NormalizedVectorFacingTarget(playerBullet.Center, Center), MIRIZOUtility.SafeNormalize(playerBullet.Velocity)) < 0.85f) continue;

				dodgeThisAttack(playerBullet.Center, playerBullet.Owner);
			}
		}
		void dodgeThisAttack(Vector2 attackPosition, Player playerWhoAttacked)
		{
			isActive = true;
			if(playerWhoAttacked != null)
			{
				SetPlayerTarget(playerWhoAttacked);
			}

			// Faces toward the attack only when it lies outside his horizontal bounds. The roll
			// then moves him toward the attack, and the random flip below rolls him away instead.
			if(attackPosition.X < MinX)
			{
				isFacingRight = false;
			}
			if(attackPosition.X > MaxX)
			{
				isFacingRight = true;
			}

			if(MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_officerChanceOfOppositeDodge)))
			{
				isFacingRight = !isFacingRight;
			}

			//set dodge stuff
			if(isFacingRight)
			{
				velocity.X = DODGE_SPEED;
			}
			else
			{
				velocity.X = -DODGE_SPEED;
			}
			animFrameBodyX = 7;
			animFrameBodyY = 0;

			//send them to dodge state
			EnemyState = InvaderState.Dodge;
			MIRIZOAudioEngine.PlaySound("Invader Roll", Center);
		}

		public override void Update(float elapsedTimeMilliseconds)
		{
			headType = InvaderHeadType.Beret;

			standardBehaviour(elapsedTimeMilliseconds);

			if(EnemyState == InvaderState.Rush || EnemyState == InvaderState.Reflected)
			{
				EnemyState = InvaderState.Idle;
			}

			//////////////////////
			//_________State Machine________
			//////////////////////
			if(EnemyState == InvaderState.Dodge)
			{
				//PHASE 0: Forward dash
				//PHASE 1: Jump
				//PHASE 2: Unfurl (for normal)
				//PHASE 3: Full speed jump.
				//PHASE 4: Land
				isActive = true;
				// Re-armed every dodge frame, so the cooldown only starts counting down after the
				// dodge ends.
				dodgeCooldownTimer = MIRIZODifficultyEngine.GetValue(_officerDodgeCooldown);

				if(attackPhase == 0)
				{
					genericAnimate(elapsedTimeMilliseconds, 0, 7, 9, 32);
					ReflectType = ReflectType.Unreflectable;

					attackTimer = 1000f / 2f;
					shotTimer = 0f;

					attackPhase++;
				} //END of super jump start
				else if(attackPhase == 1) //wait a time. then jump. after that is up to unfurl code.
				{
					genericAnimate(elapsedTimeMilliseconds, 0, 7, 9, 32);
					if(isFacingRight)
					{
						velocity.X = DODGE_SPEED;
					}
					else
					{
						velocity.X = -DODGE_SPEED;
					}
					attackTimer -= elapsedTimeMilliseconds;
					shotTimer += elapsedTimeMilliseconds;

					// Jumps when the roll time runs out, or after 200 ms once he is 256 px past
					// the target in the roll direction.
					if(
						attackTimer < 0f ||
						(shotTimer > 200 && ((isFacingRight && Center.X > PlayerTarget.Center.X + 256) || (isFacingRight == false && Center.X < PlayerTarget.Center.X - 256)))
					)
					{
						// Keeps 40 to 59 percent of roll speed in the jump.
						velocity.X *= Game1.RandomNumber.Next(40, 60) * .01f;
						velocity.Y = -Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_officerPostDodgeJumpPowerMin), MIRIZODifficultyEngine.GetValue(_officerPostDodgeJumpPowerMax));

						//we only want spread in this wild jump.
						if(MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_officerChanceOfSmallJump)))
						{
							velocity.Y *= 0.75f;
							// -1 makes the unfurl phase skip loading shots, so phase 3 never fires
							// for this jump.
							shotCounter = -1; //special case. skips firing (everything else is normal though)
						}

						Vector2 _currentPlayerTargetPosition = PlayerTarget.Center;
						if(_currentPlayerTargetPosition.X < MinX)
						{
							isFacingRight = false;
						}
						if(_currentPlayerTargetPosition.X > MaxX)
						{
							isFacingRight = true;
						}

						MIRIZOAudioEngine.PlaySound("Invader Jump", Center);

						animTimerBody = 0f;
						animFrameBodyX = 2;
						animFrameBodyY = 4;

						attackPhase++;
						attackTimer = 0f;
					}
				} //END of super jump action
				else if(attackPhase == 2) //unfurl phase
				{
					attackTimer += elapsedTimeMilliseconds;
					if(attackTimer >= MIRIZODifficultyEngine.GetValue(_officerUnfurlDelay))
					{
						animFrameBodyY = 4;
						// Body row 4 unfurls frames 2 down to 0, one frame per 41 ms. Dropping
						// below 0 arms the shots and moves on to phase 3.
						if(animFrameBodyX > 2)
						{
							animFrameBodyX = 2;
						}
						animTimerBody += elapsedTimeMilliseconds;
						if(animTimerBody >= 41f)
						{
							animFrameBodyX--;
							animTimerBody = 0f;
						}
					}
					else
					{
						genericAnimate(elapsedTimeMilliseconds, 0, 7, 9, 32);
					}
					if(animFrameBodyX < 0)
					{
						animFrameBodyX = 0;
						if(shotCounter >= 0)
						{
							shotCounter = getWeaponShotCount();
							shotTimer = getWeaponWarmup() / 2;
							ReflectType = InvaderColour;
						}
						attackPhase++;
						attackTimer = 0f;
					}
					// Landing mid-unfurl goes straight to phase 4 and skips the firing.
					if(OnGround)
					{
						animFrameBodyX = 5;
						animFrameBodyY = 0;
						attackPhase++;
						attackTimer = 0f;
					}

					//animate head and arm
					animate_head_lookAtPlayer();
					animate_arm_defaultRotation();
				} //END of unfold phase
				else if(attackPhase == 3)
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

					// The first shot comes after half the warmup. Reflectable only until that
					// first shot.
					if(shotCounter > 0) //only needed for special spread shot
					{
						shotTimer -= elapsedTimeMilliseconds;
						if(shotTimer <= 0f)
						{
							fireWeapon();
							shotTimer = getWeaponCooldown();
							ReflectType = ReflectType.Unreflectable;

							shotCounter--;
						}
					}

					if(OnGround)
					{
						animFrameBodyX = 5;
						animFrameBodyY = 0;
						attackPhase++;
						attackTimer = 0f;
					}

					//animate head and arm
					animate_head_lookAtPlayer();
					animate_arm_aimAtPlayer();
				} //END of fire middle jump
				else if(attackPhase == 4) //landing attack
				{
					//Stand up animation.

					ReflectType = ReflectType.Unreflectable;
					animFrameBodyX = 5;
					animFrameBodyY = 0;
					velocity.X = MathHelper.Lerp(velocity.X, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed);

					animate_head_lookForward();
					animate_arm_defaultRotation();

					attackTimer += elapsedTimeMilliseconds;
					if(attackTimer >= 500f)
					{
						velocity.X = 0;
						attackPhase++;
						attackTimer = 0f;
					}
				}
				else
				{
					EnemyState = InvaderState.Idle;
				}
			} //END of dodge roll attack
			else
			{
				//every neither-running state will check for attacks to dodge. time controlled by cooldown.
				if(dodgeCooldownTimer > 0f)
				{
					dodgeCooldownTimer -= elapsedTimeMilliseconds;
				}
				else
				{
					checkForAttacks_toDodge(elapsedTimeMilliseconds);
				}

				//in-air animation? in the super jump, they will be handled in the main state machine
				if(OnGround == false)
				{
					// Falling off a ledge cancels any non-patrol state back to Idle and slowly
					// drains horizontal speed.
					if(EnemyState != InvaderState.Patrol)
					{
						velocity.X = MathHelper.Lerp(velocity.X, 0f, 0.01f * MIRIZOTimeEngine.TimeSpeed);
						EnemyState = InvaderState.Idle;
						attackPhase = 0;
						attackTimer = 0f;
					}

					animFrameBodyY = 2;
					if(Math.Abs(Velocity.Y) < 3f)
					{
						animFrameBodyX = 2;
					}
					else if(Velocity.Y < 0f)
					{
						animFrameBodyX = 0;
					}
					else
					{
						animFrameBodyX = 1;
					}

					animate_arm_defaultRotation();
				}
			}

			base.Update(elapsedTimeMilliseconds);

			// Row 4 is the curled or unfurling frame set. Moving the hitboxes far away makes him
			// unhittable during it.
			if(animFrameBodyY == 4)
			{
				hb_T.Teleport(new Vector2(-9999f));
				hb_M.Teleport(new Vector2(-9999f));
				hb_B.Teleport(new Vector2(-9999f));
			}
		} //END of Update

		protected override void beginAttack()
		{
			EnemyState = InvaderState.Attack;
		}
		
		/// <summary>
		/// Shows them jumping into visibility. this can activate them pursuing a player.
		/// </summary>
		public void PlayRecoilAnimation(bool isFacingRight)
		{
			Activate();
			this.isFacingRight = isFacingRight;
			EnemyState = InvaderState.Taunt;
			attackPhase = 0;
			attackTimer = 0f;
			animFrameBodyX = 0;
			animFrameBodyY = 3;

			animate_head_lookForward();
			animate_arm_defaultRotation();

			dodgeCooldownTimer = MIRIZODifficultyEngine.GetValue(_officerDodgeCooldown);
			// Forced true so the taunt pose starts as grounded without waiting on physics.
			onGround = true; //no physics for some simple effects
		}
	}
}
