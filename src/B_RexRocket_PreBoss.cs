/*
 * Drives the lead-in to the Rex Rocket fight while the boss waits off screen right of the camera.
 * During the wait it feeds giant missiles across five height lanes and, once enabled, homing small
 * missiles. When the player, and in co-op the second player too, pass a quarter of the way across
 * the boss room, Update removes stray enemy bullets and starts a phased intro. After a 500 ms wait
 * and one safe missile, the boss flies in to 85% of the room width. 500 ms after arriving it
 * spawns and registers B_RexRocket and dies.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Steamworks;
using System.Collections.Generic;

namespace Bleed_II
{
	public class B_RexRocket_PreBoss : Boss
	{
		Texture2D spriteSheet;
		MIRIZOAudioEngine.LoopingCue loopingCue_rexRocket;

		/// <summary>
		/// 0 until the transition starts; 1 waits off screen, 2 flies in, and any higher value
		/// counts down to the handover.
		/// </summary>
		int introPhase;
		float introTimer;
		/// <summary>
		/// Milliseconds toward the next small-missile attempt; it is reset to a random negative
		/// value to stagger launches.
		/// </summary>
		float smallMissileTimer;

		bool fireSmallMissiles;
		bool fireExplosiveMissiles;
		/// <summary>
		/// Four divisions give five lanes, 0 to 4, between the minimum and maximum missile spawn Y.
		/// </summary>
		const int ARENA_HEIGHT_DIVISIONS = 4;
		/// <summary>
		/// Counts down over giant missiles while explosives are enabled; at zero the current
		/// missile becomes explosive and the count restarts.
		/// </summary>
		int explosiveMissileCounter;
		/// <summary>
		/// Read only by Draw, to show the yellow or the normal loaded-missile sprite.
		/// </summary>
		ReflectType nextMissileColour;
		/// <summary>
		/// Lanes of the last three giant missiles; after Initialize, spawnMissile keeps exactly
		/// three entries and never reuses one, so each new missile picks from the two remaining
		/// lanes.
		/// </summary>
		List<int> previousRandomNumber = new List<int>();

		float rocketLauncherRotationDeg;
		float rocketAnimTimer;
		float bodyAnimTimer;

		int exhaustAnimFrameX;
		int bodyAnimFrameX;

		public B_RexRocket_PreBoss()
			: base()
		{
			Width = 96;
			Height = 160;

			weight = 0;

			ignoreAllCollisions = true;
			collidesWithEntities = false;
			collidesWithTiles = false;
		}

		protected override void loadContent()
		{
			spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/3_rexRocket");

			base.loadContent();
		}

		/// <summary>
		/// Initialize sets both flags back to false, so these must be called after it.
		/// </summary>
		public void EnableSmallMissiles() { fireSmallMissiles = true; }
		public void EnableExplosiveMissiles() { fireExplosiveMissiles = true; }

		public override void Initialize()
		{
			loopingCue_rexRocket = MIRIZOAudioEngine.CreateLoopingCue("Rex Rocket Boss Loop");

			// Seeding with lanes 0, 1 and 4 makes the first giant missile come in lane 2 or 3.
			previousRandomNumber.Clear();
			previousRandomNumber.Add(0);
			previousRandomNumber.Add(1);
			previousRandomNumber.Add(4);

			fireSmallMissiles = false;
			smallMissileTimer = 0;

			nextMissileColour = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);

			fireExplosiveMissiles = false;
			// Starting at the full count makes the first explosive missile the Nth one spawned
			// after explosives are enabled.
			explosiveMissileCounter = EXPLOSIVE_MISSILE_EVERY;

			introPhase = 0;
			introTimer = 0;

			base.Initialize();
		}

		/// <summary>
		/// New missiles appear this far beyond MISSILE_SPAWN_X, and one spawns once the rightmost
		/// passes MISSILE_SPAWN_X, so missiles end up about 500 px apart.
		/// </summary>
		int DISTANCE_BETWEEN_MISSILES { get { return 500; } }

		float MISSILE_SPAWN_X { get { return Game1.Camera.ViewArea.Right - 128; } }
		float MISSILE_SPAWN_MIN_Y { get { return MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.4f); } }
		float MISSILE_SPAWN_MAX_Y { get { return MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.9f); } }

		/// <summary>
		/// Read from the difficulty settings on each access, so a change takes effect at the next
		/// counter reset.
		/// </summary>
		int EXPLOSIVE_MISSILE_EVERY { get { return MIRIZODifficultyEngine.GetValue(B_RexRocket._preBossExplodingMissileEvery); } }

		void spawnMissile(bool forceSafeMissile = false)
		{
			// Starting from the oldest stored lane, which is always in the list, forces at least
			// one random roll.
			int height = previousRandomNumber[0];
			while (previousRandomNumber.Contains(height))
				height = Game1.RandomNumber.Next(0, ARENA_HEIGHT_DIVISIONS + 1);

			// Lane step is a quarter of the spawn band; e.g. minimum Y 400 and maximum Y 800 give
			// a step of 100, so lane 3 spawns at Y 700.
			Vector2 missileCenter = new Vector2(MISSILE_SPAWN_X + DISTANCE_BETWEEN_MISSILES, MISSILE_SPAWN_MIN_Y + ((MISSILE_SPAWN_MAX_Y - MISSILE_SPAWN_MIN_Y) / ARENA_HEIGHT_DIVISIONS) * height);
			// Drop the oldest lane and append the new one, keeping the list at three.
			previousRandomNumber.RemoveAt(0);
			previousRandomNumber.Add(height);

			PTF_RexRocket_GiantMissile missile = MIRIZOEntityEngine.MakeGenericEntity<PTF_RexRocket_GiantMissile>(missileCenter, new Vector2(-6, 0));
			missile.SetBossRoomDimensions(0, BossRoom_MaxX);

			// Safe missiles skip the countdown entirely, so they neither advance nor reset it.
			if (fireExplosiveMissiles && !forceSafeMissile)
			{
				explosiveMissileCounter--;
				if (explosiveMissileCounter <= 0)
				{
					// With the difficulty's unreflectable chance the explosive missile turns
					// yellow, and its left bound moves to 8 tiles inside the view.
					if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
						missile.ReflectType = ReflectType.Yellow;
					missile.SetBossRoomDimensions(Game1.Camera.ViewArea.Left + 8 * Game1.TileSize, BossRoom_MaxX);

					missile.MarkExplosive();
					explosiveMissileCounter = EXPLOSIVE_MISSILE_EVERY;
				}
			}
		}

		/// <summary>
		/// True from the frame the players cross the trigger line; the off-screen missile feed
		/// stops once it is set.
		/// </summary>
		public bool TransitionToBossHasBegun { get { return introPhase > 0; } }

		float TRANSITION_INTO_BOSS_FIGHT_AT_X { get { return MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.25f); } }

		public override void Update(float elapsedTimeMilliseconds)
		{
			if (TransitionToBossHasBegun)
			{
				MIRIZOStyleEngine.Persist();

				loopingCue_rexRocket.Update(Center, Velocity.Length(), 1, 15);

				// update intro phases
				if (introPhase < 1)
				{
					spawnMissile(true);

					introPhase = 1;
					introTimer = 0;
				}
				else if (introPhase == 1)
				{
					// While waiting it stays 750 px right of the view, so the phase 2 flight
					// starts off screen.
					center = new Vector2(Game1.Camera.ViewArea.Right + 750, Game1.Camera.ViewArea.Center.Y);

					introTimer += elapsedTimeMilliseconds;
					// After 500 ms one more missile is fired with forceSafeMissile set, so it
					// cannot be explosive.
					if (introTimer >= 500)
					{
						spawnMissile(true);

						introPhase++;
						introTimer = 0;
					}
				}
				else if (introPhase == 2)
				{
					// play new missile sound
					if (center.X < BossRoom_MaxX + 128 && introTimer <= 0)
					{
						// introTimer is 0 on entry to phase 2 and becomes 1 here, so the appear
						// sound plays once, when the boss comes within 128 px of the room's right
						// bound.
						introTimer = 1;
						MIRIZOAudioEngine.PlaySound("Rex Rocket Appear", Center);
					}

					// move to the heroic starting point
					Vector2 destinationPoint = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.85f), BossRoom_CenterY);
					// Each frame closes 10% of the remaining distance, capped at 16 px, then
					// scaled by time speed; e.g. 600 px away the 60 px step is cut to 16, while
					// 100 px away it moves 10.
					Vector2 forceVector = (Vector2.Lerp(Center, destinationPoint, 0.1f) - Center);
					if (forceVector.Length() > 16f) forceVector = MIRIZOUtility.SafeNormalize(forceVector) * 16f;
					center += forceVector * MIRIZOTimeEngine.TimeSpeed;

					// on arrival we begin the flight
					if ((Center - destinationPoint).Length() < 8f * MIRIZOTimeEngine.TimeSpeed)
					{
						// Arrival counts from within 8 px at normal time speed; phase 3 then
						// starts its own 500 ms timer.
						introPhase++;
						introTimer = 0;
					}
				}
				else
				{
					// move to the heroic starting point
					Vector2 destinationPoint = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.85f), BossRoom_CenterY);
					Vector2 forceVector = (Vector2.Lerp(Center, destinationPoint, 0.1f) - Center);
					if (forceVector.Length() > 16f) forceVector = MIRIZOUtility.SafeNormalize(forceVector) * 16f;
					center += forceVector * MIRIZOTimeEngine.TimeSpeed;

					// cooldown before final switch-over
					introTimer += elapsedTimeMilliseconds;
					if (introTimer >= 500)
					{
						// Handover: the loop is silenced, the full boss is made at this position
						// with the same room bounds and registered with the boss engine, then this
						// entity dies.
						loopingCue_rexRocket.Volume = 0;

						B_RexRocket boss = MIRIZOEntityEngine.MakeGenericEntity<B_RexRocket>(Center);
						boss.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
						MIRIZOBossEngine.GetInstance().RegisterBoss(boss);
						die();
					}
				}
			}
			else
			{
				// despawn missiles that go off screen
				float rightmostMissile = 0;
				// Kills giant missiles more than 1024 px left of the view and records the largest
				// X among the rest; with none left it stays 0, so a missile spawns whenever
				// MISSILE_SPAWN_X is above 0.
				foreach (PTF_RexRocket_GiantMissile missile in MIRIZOEntityEngine.FindAllActive<PTF_RexRocket_GiantMissile>())
				{
					if (missile.Center.X < Game1.Camera.ViewArea.Left - 1024)
					{
						missile.KillMe();
						continue;
					}
					else
						if (missile.Center.X > rightmostMissile) rightmostMissile = missile.Center.X;
				}

				// spawn missiles when needed
				if (rightmostMissile < MISSILE_SPAWN_X)
					spawnMissile();

				// fire small missiles
				if (Game1.Player.Center.X < BossRoom_MinX && fireSmallMissiles)
				{
					// Small missiles build up only while the player is left of the boss room's
					// minimum X and the attack is enabled.
					smallMissileTimer += elapsedTimeMilliseconds;
					if (smallMissileTimer >= MIRIZODifficultyEngine.GetValue(B_RexRocket._preBossSmallMissileCooldown))
					{
						// A launch is skipped while any live homing missile is within 128 px of
						// the view's right edge or beyond it; the timer is reset either way.
						bool found = true;

						foreach (B_RexRocket_HomingMissile existingMissile in MIRIZOEntityEngine.FindAll<B_RexRocket_HomingMissile>())
						{
							if (existingMissile.Alive && existingMissile.Center.X > Game1.Camera.ViewArea.Right - 128)
							{
								found = false;
								break;
							}
						}

						if (found)
						{
							B_RexRocket_HomingMissile newMissile = MIRIZOEntityEngine.MakeGenericEntity<B_RexRocket_HomingMissile>(Vector2.Zero, Vector2.Zero);
							newMissile.MarkAsPreBossMissile();
						}

						// A random value in [-variance, 0) makes the next wait the cooldown plus
						// up to variance ms; e.g. cooldown 2000 and variance 1000 give 2001 to
						// 3000 ms.
						smallMissileTimer = Game1.RandomNumber.Next(-MIRIZODifficultyEngine.GetValue(B_RexRocket._preBossSmallMissileCooldownVariance), 0);
					}
				}

				// overlay over host
				center = new Vector2(Game1.Camera.ViewArea.Right + 750, Game1.Camera.ViewArea.Center.Y);

				// once player strays from the main arena it's time to enter the boss
				if (Game1.Player.Center.X > TRANSITION_INTO_BOSS_FIGHT_AT_X
					&& (!Game1.IsCoop || Game1.PlayerTwo.Center.X > TRANSITION_INTO_BOSS_FIGHT_AT_X))
				{
					// delete bullets aimed at host
					foreach (EnemyBullet bullet in MIRIZOEntityEngine.FindAllActive<EnemyBullet>())
					{
						// Enemy bullets more than 128 px left of the view are removed before the
						// transition starts.
						if (bullet.Center.X < Game1.Camera.ViewArea.Left - 128)
							bullet.KillMe();
					}

					// in-game transition
					introPhase = 1;
					// Jumping straight to phase 1 puts the boss in the off-screen wait on the next
					// frame.
					introTimer = 0;
				}
			}

			// update overlay host
			base.Update(elapsedTimeMilliseconds);

			// rocket animation
			rocketAnimTimer += elapsedTimeMilliseconds;
			// Three exhaust frames, one every 25 ms; no smoke is made here.
			if (rocketAnimTimer >= 25)
			{
				exhaustAnimFrameX++;
				if (exhaustAnimFrameX > 2) exhaustAnimFrameX = 0;
				rocketAnimTimer = 0;
			}

			// rotation
			rocketLauncherRotationDeg = MathHelper.Lerp(rocketLauncherRotationDeg, 0, 0.25f * MIRIZOTimeEngine.TimeSpeed);
			// Within half a degree of zero a new tilt of -1.2 to 1.1 degrees is chosen, keeping a
			// slight wobble.
			if (Math.Abs(rocketLauncherRotationDeg) < 0.5f)
				rocketLauncherRotationDeg = Game1.RandomNumber.Next(-12, 12) * 0.1f;

			// heroic pose
			bodyAnimTimer += elapsedTimeMilliseconds;
			// Five body frames, 0 to 4, one every 62 ms.
			if (bodyAnimTimer >= 62)
			{
				bodyAnimFrameX++;
				if (bodyAnimFrameX > 4) bodyAnimFrameX = 0;
				bodyAnimTimer = 0;
			}
		}

		Vector2 drawPosition { get { return Center + FlinchVector + ShakeVector; } }

		/// <summary>
		/// Launcher pivot sits 8 px right of and 32 px above the entity center; the flame,
		/// loaded-missile and small-missile points are offsets from it rotated by the tilt.
		/// </summary>
		Vector2 RocketCenter { get { return Center + new Vector2(8, 0 - 32); } }
		Vector2 RocketFlameCenter { get { return RocketCenter + Vector2.Transform((new Vector2(48, -14)) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(rocketLauncherRotationDeg))); } }
		Vector2 NextMissileCenter { get { return RocketCenter + Vector2.Transform(new Vector2(-128, -52), Matrix.CreateRotationZ(MathHelper.ToRadians(rocketLauncherRotationDeg))); } }
		Vector2 SmallMissileCenter { get { return RocketCenter + Vector2.Transform(new Vector2(160, -52), Matrix.CreateRotationZ(MathHelper.ToRadians(rocketLauncherRotationDeg))); } }

		/// <summary>
		/// Layers flames, small missile, loaded giant missile, launcher and body in call order; the
		/// loaded missile uses source row 52 for Yellow and row 0 otherwise, pivoting 8 px in from
		/// its right end, and the body always uses row 274.
		/// </summary>
		public override void Draw(SpriteBatch spriteBatch)
		{
			// rocket flames
			spriteBatch.Draw(
				spriteSheet,
				RocketFlameCenter,
				new Rectangle(260 + exhaustAnimFrameX * 52, 274, 52, 52),
				Color.White * 1.0f, 0, new Vector2(26, 26), 3.5f, SpriteEffects.None, 0
			);

			// small missiles
			spriteBatch.Draw(
				spriteSheet,
				SmallMissileCenter,
				new Rectangle(260, 330, 24, 24),
				Color.White, MathHelper.ToRadians(rocketLauncherRotationDeg + 90), new Vector2(12, 12), 4, SpriteEffects.None, 0
			);


			// next missile
			if (nextMissileColour == ReflectType.Yellow)
			{
				spriteBatch.Draw(
					spriteSheet,
					NextMissileCenter,
					new Rectangle(0, 52, 82, 52),
					Color.White, MathHelper.ToRadians(rocketLauncherRotationDeg), new Vector2(82 - 8, 52 / 2), 4, SpriteEffects.None, 0
				);
			}
			else
			{
				spriteBatch.Draw(
					spriteSheet,
					NextMissileCenter,
					new Rectangle(0, 0, 82, 52),
					Color.White, MathHelper.ToRadians(rocketLauncherRotationDeg), new Vector2(82 - 8, 52 / 2), 4, SpriteEffects.None, 0
				);
			}
			
			// rocket launcher
			spriteBatch.Draw(
				spriteSheet,
				RocketCenter,
				new Rectangle(0, 208, 116, 66),
				Color.White * 1.0f, MathHelper.ToRadians(rocketLauncherRotationDeg), new Vector2(66, 53), 4, SpriteEffects.None, 0
			);

			// body
			spriteBatch.Draw(
				spriteSheet,
				RocketCenter,
				new Rectangle(52 * bodyAnimFrameX, 274, 52, 56),
				Color.White * 1.0f, 0, new Vector2(30, 28), 4, SpriteEffects.None, 0
			);

			base.Draw(spriteBatch);
		}
	}
}
