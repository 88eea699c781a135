/*
 * Plays the defeated Rex Rocket boss's exit as an entity with collisions turned off. It drifts
 * toward a point 80% across the boss room while its launcher, exhaust and body keep animating.
 * Update runs a two-phase timer: phase 0 plays the death sound on its first frame and breaks the
 * helmet after about a second. Phase 1 switches the body to another sprite row and, 750 ms later,
 * bursts particles, mutes the looping cue and calls die(). DelayOutro lets outside code hold phase
 * 0 back, and Draw reads the frame counters and tilt that Update advances.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Steamworks;

namespace Bleed_II
{
	public class B_RexRocket_Outro : Boss
	{
		Texture2D spriteSheet;
		MIRIZOAudioEngine.LoopingCue loopingCue_rexRocket;

		/// <summary>
		/// 0 until the helmet breaks, 1 afterwards; any nonzero value takes the second branch of
		/// Update.
		/// </summary>
		int introPhase;
		/// <summary>
		/// Milliseconds spent in the current phase; in phase 0 a value of 0 or less also marks that
		/// the death sound has not played yet.
		/// </summary>
		float introTimer;

		/// <summary>
		/// Small launcher tilt in degrees, eased toward zero and re-randomised in Update; it also
		/// rotates the flame and missile points and their draws.
		/// </summary>
		float rocketLauncherRotationDeg;
		float rocketAnimTimer;
		float bodyAnimTimer;

		int exhaustAnimFrameX;
		int bodyAnimFrameX;
		/// <summary>
		/// Selects the body sprite row: 1 in phase 0 and 0 afterwards, giving source Y 386 or 330
		/// in Draw.
		/// </summary>
		int bodyAnimFrameY;

		public B_RexRocket_Outro()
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

		public override void Initialize()
		{
			loopingCue_rexRocket = MIRIZOAudioEngine.CreateLoopingCue("Rex Rocket Boss Loop");

			introPhase = 0;
			introTimer = 0;
			bodyAnimFrameY = 1;

			base.Initialize();
		}

		/// <summary>
		/// Pulls the helmet-break timer back to 500 ms while still in phase 0, so each call leaves
		/// at least 500 ms before the break at 1000 ms; it does nothing once the timer is at or
		/// below 500 or the helmet has broken.
		/// </summary>
		public void DelayOutro()
		{
			if (introPhase == 0 && introTimer > 500) introTimer = 500;
		}

		public override void Update(float elapsedTimeMilliseconds)
		{
			MIRIZOStyleEngine.Persist();

			loopingCue_rexRocket.Update(Center, Velocity.Length(), 1, 15);

			bodyAnimTimer += elapsedTimeMilliseconds;
			// Cycles five body frames, 0 to 4, one every 62 ms; the timer is reset to 0 rather
			// than reduced, so any overshoot is dropped.
			if (bodyAnimTimer >= 62)
			{
				bodyAnimFrameX++;
				if (bodyAnimFrameX > 4) bodyAnimFrameX = 0;
				bodyAnimTimer = 0;
			}

			// move toward the heroic pose
			center = Vector2.Lerp(center, new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f), center.Y), 0.075f * MIRIZOTimeEngine.TimeSpeed);

			if (introPhase == 0)
			{
				// introTimer starts at 0, so this runs only on the first phase-0 frame; setting it
				// to 1 keeps the death sound from repeating.
				if (introTimer <= 0)
				{
					introTimer = 1;
					MIRIZOAudioEngine.PlaySound("Rex Rocket PINK SCREEN Death", null, 1, -99, true);
				}

				bodyAnimFrameY = 1;
				// Caps shake at 4 in phase 0; the clamp at the end of Update then adds 0.25, so
				// the value left after Update can reach 4.25.
				if (ShakeIntensity > 4) ShakeIntensity = 4;

				// helmet breaking
				introTimer += elapsedTimeMilliseconds;
				// After one second the helmet breaks: seven debris particles from random 22-pixel
				// tiles, a camera shake, and shake set to its maximum of 8 before phase 1 starts
				// with a fresh timer.
				if (introTimer >= 1000)
				{
					// spawn debris
					for (int i = 0; i < 7; i++)
						MIRIZOParticleEngine.GetInstance().MakeParticle(
							Center + new Vector2(Game1.RandomNumber.Next(-16, 16), Game1.RandomNumber.Next(-24, -6)) * 4,
							MIRIZOUtility.GetRandomVector2(-100, 60) * Game1.RandomNumber.Next(16, 24),
							1, new Rectangle(890 + Game1.RandomNumber.Next(0, 5) * 22, 411, 22, 22), null, Color.White, 192,
							0, 0, -8, 4, 1, 1, 0, false, 0, 600, false, false
						);

					Game1.Camera.Shake(20, 0.975f);
					MIRIZOAudioEngine.PlaySound("Rex Rocket Helmet Shatter and cry", Center);
					ShakeIntensity = 8;
					introTimer = 0;
					introPhase++;
				}
			}
			else
			{
				bodyAnimFrameY = 0;

				introTimer += elapsedTimeMilliseconds;
				// After 750 ms in phase 1 the boss bursts, its loop is silenced and die() ends the
				// entity.
				if (introTimer >= 750) // crying while lowering head
				{
					// burst of air leaving the helmet
					Boss.MakeParticle_FinalExplosion(Center, true, 256);
					MIRIZOParticleEngine.GetInstance().Make_MetalBurst(
						Center,
						16,							// rays
						0, -100, 80, 8, 20,			// ray properties
						0, 64, 400, 800,			// ray length
						false, 128, 320				// burst options
					);

					loopingCue_rexRocket.Volume = 0;
					die();
				}
			}

			base.Update(elapsedTimeMilliseconds);

			rocketAnimTimer += elapsedTimeMilliseconds;
			// Every 25 ms advances the three-frame exhaust loop and puffs coloured smoke around
			// the flame point.
			if (rocketAnimTimer >= 25)
			{
				exhaustAnimFrameX++;
				if (exhaustAnimFrameX > 2) exhaustAnimFrameX = 0;

				MIRIZOParticleEngine.GetInstance().Make_ColouredSmoke(RocketFlameCenter + MIRIZOUtility.GetRandomVector2(0, 180) * Game1.RandomNumber.Next(32, 128),
					MIRIZOUtility.GetRandomVector2(70, 110) * Game1.RandomNumber.Next(24, 32), ReflectType.Unreflectable, true);
				rocketAnimTimer = 0;
			}

			// rotation
			rocketLauncherRotationDeg = MathHelper.Lerp(rocketLauncherRotationDeg, 0, 0.25f * MIRIZOTimeEngine.TimeSpeed);
			// Once the lerp brings the tilt within half a degree of zero, a new tilt of -1.2 to
			// 1.1 degrees is chosen (Next excludes 12), giving a constant slight wobble.
			if (Math.Abs(rocketLauncherRotationDeg) < 0.5f)
				rocketLauncherRotationDeg = Game1.RandomNumber.Next(-12, 12) * 0.1f;

			ShakeIntensity = MathHelper.Clamp(ShakeIntensity + 0.25f * MIRIZOTimeEngine.TimeSpeed, 0, 8);
		}

		Vector2 drawPosition { get { return Center + FlinchVector + ShakeVector; } }

		Vector2 RocketCenter { get { return Center + new Vector2(8, 0 - 32); } }
		/// <summary>
		/// The flame offset (48, -14) is scaled by 4 to (192, -56) before rotating with the
		/// launcher; the two missile offsets below are used unscaled.
		/// </summary>
		Vector2 RocketFlameCenter { get { return RocketCenter + Vector2.Transform((new Vector2(48, -14)) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(rocketLauncherRotationDeg))); } }
		Vector2 NextMissileCenter { get { return RocketCenter + Vector2.Transform(new Vector2(-128, -52), Matrix.CreateRotationZ(MathHelper.ToRadians(rocketLauncherRotationDeg))); } }
		Vector2 SmallMissileCenter { get { return RocketCenter + Vector2.Transform(new Vector2(160, -52), Matrix.CreateRotationZ(MathHelper.ToRadians(rocketLauncherRotationDeg))); } }

		/// <summary>
		/// Draws flames, small missile, launcher and body in that order from the shared sheet; the
		/// small missile is turned 90 degrees past the launcher tilt.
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
				new Rectangle(52 * bodyAnimFrameX, 330 + bodyAnimFrameY * 56, 52, 56),
				Color.White * 1.0f, 0, new Vector2(30, 28), 4, SpriteEffects.None, 0
			);

			base.Draw(spriteBatch);
		}
	}
}
