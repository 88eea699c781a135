/*
 * A boss-fight invader that appears above the room, flies down to a given point, and waits there
 * until Trigger starts its attack. Update then steps attackPhase through a fixed sequence: 0
 * travel, 1 grow, 2 warm-up pause, 3 fire, 4 pause, 5 shrink, then leave and die above the camera.
 * drawScale also serves as depth. Below 3.9 the invader draws behind other sprites, ignores
 * collisions and has its hitboxes parked far away, so it can only be hit near full size.
 * SetParameters reads BossRoom_MinY, so room dimensions should be set before it is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;


namespace Bleed_II
{
	public class B_Valentine_PI_Invader : E_InvaderBase
	{
		int bossRoom_MinX;
		int bossRoom_MinY;
		/// <summary>
		/// Until SetBossRoomDimensions runs, the room spans 0 to 9999 on both axes.
		/// </summary>
		int bossRoom_MaxX = 9999;
		int bossRoom_MaxY = 9999;

		/// <summary>
		/// Destination flown toward in phase 0; set by SetParameters and tested by IsInPosition.
		/// </summary>
		Vector2 targetPosition = Vector2.Zero;


		public B_Valentine_PI_Invader()
			: base()
		{
			maxHealth = MIRIZODifficultyEngine.GetValue(B_Valentine_PI._invadersHealth);

			collidesWithTiles = false;
			alwaysUpdate = true;
			blocksBigShots = false;
		}

		/// <summary>
		/// Uses the same 3.9 threshold as the collision cutoff in Update, so the invader draws in
		/// front exactly when it becomes hittable.
		/// </summary>
		public override int GetDrawOrder()
		{
			if (drawScale < 3.9f)
				return 25;
			return 250;
		}



		public int BossRoom_MinX
		{
			get { return bossRoom_MinX; }
		}
		public int BossRoom_MaxX
		{
			get { return bossRoom_MaxX; }
		}
		public int BossRoom_MinY
		{
			get { return bossRoom_MinY; }
		}
		public int BossRoom_MaxY
		{
			get { return bossRoom_MaxY; }
		}

		public int BossRoom_CenterX
		{
			get
			{
				// Lerp at 0.5 is the midpoint, truncated to int; for example, 100 and 301 give
				// 200.
				return (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f);
			}
		}
		public int BossRoom_CenterY
		{
			get
			{
				return (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f);
			}
		}
		public int BossRoom_Width
		{
			get
			{
				return BossRoom_MaxX - BossRoom_MinX;
			}
		}
		public int BossRoom_Height
		{
			get
			{
				return BossRoom_MaxY - BossRoom_MinY;
			}
		}

		/// <summary>
		/// Arguments come in min/max pairs per axis (minX, maxX, minY, maxY), not as x,y corners.
		/// </summary>
		public void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
		{
			this.bossRoom_MinX = minX;
			this.bossRoom_MaxX = maxX;

			this.bossRoom_MinY = minY;
			this.bossRoom_MaxY = maxY;
		}





		/// <summary>
		/// This is the most important method for the Entity class.
		/// Initialize() sets this Entity back to it's original values before it SPAWNED LAST TIME.
		/// This is where you can set some default values for this particular Entity.
		/// </summary>
		public override void Initialize()
		{
			HeadType = InvaderHeadType.Beret;
			backpackType = InvaderBackpackType.Jetpack;
			WeaponType = InvaderWeaponType.Rifle;

			// Re-read on every respawn so the current difficulty applies; it must precede
			// base.Initialize.
			maxHealth = MIRIZODifficultyEngine.GetValue(B_Valentine_PI._invadersHealth);
			base.Initialize();

			pointWorth = 0;
			isActive = true;
			weight = 0f;
			armRotationRad = MathHelper.ToRadians(-90f);

			// Starts unreflectable; SetParameters later replaces this with the chosen colour.
			this.ReflectType = ReflectType.Unreflectable;
			EnemyState = InvaderState.Idle;

			attackPhase = 0;
			attackTimer = 0f;
		}


		#region "Stuff"
		float SCALE_MIN
		{
			get { return 3f; }
		}
		float SCALE_MAX
		{
			get { return 4f; }
		}

		/// <summary>
		/// Maps drawScale 3–4 onto 0–1; for example, a scale of 3.5 gives 0.5, and phase 1 turns
		/// that into brightness 175.5.
		/// </summary>
		float ScaledAmount
		{
			get { return (drawScale - SCALE_MIN) / (SCALE_MAX - SCALE_MIN); }
		}
		float BRIGHTNESS_MIN
		{
			get { return 96f; }
		}
		float BRIGHTNESS_MAX
		{
			get { return 255f; }
		}
		#endregion

		#region "Methods"
		public void SetParameters(ReflectType invaderColour, Vector2 targetPosition)
		{
			this.center.X = targetPosition.X;
			// X is taken from the target so the descent is straight down, and Y is 128 above
			// whichever is higher, the camera top or the room top, so it enters from off-screen.
			this.center.Y = Math.Min(Game1.Camera.ViewArea.Top - 128, BossRoom_MinY - 128);
			this.targetPosition = targetPosition;

			this.InvaderColour = invaderColour;
			this.ReflectType = InvaderColour;

			GetNewPlayerTarget_MatchingReflectType(ReflectType);

			WeaponType = InvaderWeaponType.Rifle;

			animate_arm_aimAtPlayer();

			ignoreAllCollisions = true;
			drawScale = SCALE_MIN;
			drawBrightness = BRIGHTNESS_MIN;
		}

		public bool IsInPosition
		{
			get
			{
				// Counts as arrived within 32 units of the target.
				if ((this.Center - targetPosition).Length() < 32)
					return true;

				return false;
			}
		}

		public void Trigger()
		{
			// Once the attack has begun, further calls do nothing.
			if (attackPhase >= 1)
				return;

			attackPhase = 1;
			// A random 0–124 ms delay, so invaders triggered together do not grow in unison.
			attackTimer = Game1.RandomNumber.Next(0, 125);
		}
		#endregion

		#region "Update"
		public override void Update(float elapsedTimeMilliseconds)
		{
			// Collision is recomputed every frame from the current scale.
			ignoreAllCollisions = false;
			if (drawScale < 3.9f)
			{
				ignoreAllCollisions = true;
			}

			genericAnimate(elapsedTimeMilliseconds, 2, 2, 5, 12f);
			animate_arm_aimAtPlayer();
			animate_head_lookAtPlayer();

			drawJetFlame = true;

			if (attackPhase == 0) //Going to position
			{
				int speed = 30;
				// Covers 15% of the remaining distance per frame, capped at 30. A target 100 away
				// moves 15; one 400 away would move 60 but is capped to 30.
				Vector2 offset = Vector2.Lerp(Center, targetPosition, 0.15f) - Center;

				if (offset.Length() >= speed)
					offset = MIRIZOUtility.SafeNormalize(offset) * speed;

				center += offset * MIRIZOTimeEngine.TimeSpeed;
			}

			else if (attackPhase == 1) //Ready set grow!
			{
				attackTimer -= elapsedTimeMilliseconds;

				if (attackTimer <= 0)
				{
					// At TimeSpeed 1, growing from 3 to 4 takes about 14 frames.
					drawScale += 0.075f * MIRIZOTimeEngine.TimeSpeed;
					if (drawScale >= SCALE_MAX)
					{
						drawScale = SCALE_MAX;
						attackPhase += 1;
						attackTimer = 0;
					}
				}

				drawBrightness = MathHelper.Lerp(BRIGHTNESS_MIN, BRIGHTNESS_MAX, ScaledAmount);
			}

			else if (attackPhase == 2) //Pause
			{
				attackTimer += elapsedTimeMilliseconds;

				if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_Valentine_PI._invadersShootWarmup))
				{
					shotCounter = MIRIZODifficultyEngine.GetValue(B_Valentine_PI._invadersShotCount);
					// Starting at 999 makes the first shot fire on the next frame whenever the
					// cooldown is 999 or less.
					shotTimer = 999;

					attackPhase += 1;
					attackTimer = 0;
				}
			}

			else if (attackPhase == 3) //Fire
			{
				shotTimer += elapsedTimeMilliseconds;

				if (shotTimer >= MIRIZODifficultyEngine.GetValue(B_Valentine_PI._invadersShotCooldown))
				{
					// Aims at a point 512 units along the arm, rotated by a random −10 to 10
					// degrees.
					Vector2 trajectory = muzzlePosition + Vector2.Transform(armForwardVector * 512, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-10, 11))));
					Enemy.FireBullet(muzzlePosition,
						trajectory,
						false,
						Game1.RandomNumber.Next(
							MIRIZODifficultyEngine.GetValue(B_Valentine_PI._invadersShotSpeed),
							MIRIZODifficultyEngine.GetValue(B_Valentine_PI._invadersShotSpeed) + 3),
						BulletStyle.Blast96,
						InvaderColour);

					Enemy.MakeBulletParticle(muzzlePosition, armForwardVector, BulletStyle.Blast96, InvaderColour);

					Game1.Camera.Shake(15f, 0.85f);
					shotTimer = 0;
					shotCounter--;
				}

				// Checked after firing, so a shot count of zero or less still fires one shot
				// before the phase ends.
				if (shotCounter <= 0)
				{
					attackPhase += 1;
					attackTimer = 0;
				}
			}

			else if (attackPhase == 4) //Pause
			{
				attackTimer += elapsedTimeMilliseconds;

				if (attackTimer >= 500)
				{
					attackPhase += 1;
					attackTimer = 0;
				}
			}

			else if (attackPhase == 5) //Grow down partially
			{
				// Eases the scale toward 3.4 (40% of the way from 3 to 4) and dims the brightness.
				// Once the scale drops below 3.9, collisions turn off again.
				drawScale = MathHelper.Lerp(drawScale, MathHelper.Lerp(SCALE_MIN, SCALE_MAX, 0.4f), 0.05f * MIRIZOTimeEngine.TimeSpeed);
				drawBrightness = MathHelper.Lerp(drawBrightness, BRIGHTNESS_MIN, 0.05f * MIRIZOTimeEngine.TimeSpeed);

				attackTimer += elapsedTimeMilliseconds;
				if (attackTimer >= 100)
				{
					attackPhase += 1;
					attackTimer = 0f;
				}
			}

			else //Leave
			{
				drawScale = MathHelper.Lerp(drawScale, MathHelper.Lerp(SCALE_MIN, SCALE_MAX, 0.4f), 0.05f * MIRIZOTimeEngine.TimeSpeed);
				drawBrightness = MathHelper.Lerp(drawBrightness, BRIGHTNESS_MIN, 0.05f * MIRIZOTimeEngine.TimeSpeed);

				// Accelerates upward and away from the room centre; the invader is removed once it
				// is 128 above the camera top.
				velocity.Y -= 0.8f * MIRIZOTimeEngine.TimeSpeed;

				if (Center.X < BossRoom_CenterX)
					velocity.X -= 0.25f * MIRIZOTimeEngine.TimeSpeed;
				else
					velocity.X += 0.25f * MIRIZOTimeEngine.TimeSpeed;

				if (Center.Y < Game1.Camera.ViewArea.Top - 128)
					alive = false;
			}


			base.Update(elapsedTimeMilliseconds);



			if (ignoreAllCollisions)
			{
				// While collisions are ignored, all three hitboxes are moved far from play after
				// base.Update.
				hb_T.Teleport(new Vector2(-9999));
				hb_M.Teleport(new Vector2(-9999));
				hb_B.Teleport(new Vector2(-9999));
			}
		}
		#endregion

		#region "Perfect Reflect"
		public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
		{
			// Set before the base call runs.
			this.ReflectType = ReflectType.Unreflectable;

			base.WasReflected_Perfect(reflectDirection, player);
		}
		#endregion
	}
}
