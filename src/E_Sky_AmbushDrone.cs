/*
 * Drives a drone that hides as a growing, shaking warning marker while turning to face the player.
 * It then bursts out with smoke and a short lunge, keeps re-aiming while it slows, and finally
 * charges in a straight line until it leaves the camera view. dronePhase (0 warning, 1 aiming, 2
 * charging) and droneTimer are shared by Update, Draw and GetDrawOrder, so the phase sets
 * movement, collision, sprite and layer together. Timings and charge speed come from four-entry
 * tables read through MIRIZODifficultyEngine.GetValue.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
	public class E_Sky_AmbushDrone : Enemy
	{
		private Texture2D spriteSheet;

		private ReflectType enemyColour;

		/// <summary>
		/// Phase 0 lasts this many milliseconds, and warningScale is measured as a fraction of it.
		/// </summary>
		private int[] _inCloudsTime = new int[] { 700, 625, 550, 300 };
		/// <summary>
		/// Milliseconds spent turning toward the player in phase 1, counted from a random start
		/// between -128 and -1.
		/// </summary>
		private int[] _trackPlayerTime = new int[] { 600, 525, 450, 275 };
        /// <summary>
        /// Target charge speed in phase 2; half of it is the threshold below which the drone keeps
        /// shaking harder.
        /// </summary>
        private int[] _moveHalfSpeed = new int[] { 15, 16, 18, 22 };

        /// <summary>
        /// Facing angle; (0, -1) rotated by it is the direction the drone faces, lunges, charges
        /// and is drawn pointing.
        /// </summary>
        private float rotationRad = MathHelper.ToRadians(0f);

        private int dronePhase;
        private float droneTimer;

        private float warningScale = 2f;

        private float animTimer;
        private int animFrameX;

		public E_Sky_AmbushDrone()
		{
			Width = 52;
			Height = 52;
			maxHealth = 7;
			damage = 10;
			knockback = 10;

			collidesWithEntities = false;
			collidesWithTiles = false;

            alwaysUpdate = true;

			pointWorth = PointWorth_EnemyMinor;
		}

		/// <summary>
		/// Puts the warning marker on a lower layer (100) than the emerged drone (200).
		/// </summary>
		public override int GetDrawOrder()
		{
            if (dronePhase == 0) return 100;
			return 200;
		}

		protected override void loadContent()
		{
			spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies");
            
			base.loadContent();
		}

        public ReflectType EnemyColour
        {
            get { return enemyColour; }
            set { enemyColour = value; }
        }

        /// <summary>
        /// Yellow drones use the body frames 112 pixels to the right on the sheet; every other
        /// colour uses the first block.
        /// </summary>
        private int enemyColourOffset
        {
            get
            {
				if (enemyColour == ReflectType.Yellow) return 1;

				return 0;
            }
        }

		public override void Initialize()
		{
            ignoreAllCollisions = true;
            // Resets the colour to purple, so a value given through EnemyColour before Initialize
            // is overwritten.
            enemyColour = ReflectType.Purple;

			ReflectType = ReflectType.Unreflectable;

            warningScale = 2f;

            dronePhase = 0;
            droneTimer = 0f;

            // A random start frame from 0 to 3 keeps drones spawned together from animating in
            // step.
            animFrameX = Game1.RandomNumber.Next(0, 4);

			base.Initialize();
		}

		public override void Update(float elapsedTimeMilliseconds)
		{
			// Stays zero unless the charge branch sets it, so extra updates apply only in phase 2.
			extraUpdates = 0;

            if (dronePhase == 0)
            {
                rotationRad = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center));

                ShakeIntensity = 8f;

                droneTimer += elapsedTimeMilliseconds;

                // Example: with 700 ms, the drone emerges on the first frame droneTimer reaches
                // 700, by which point warningScale has grown to 5.
                if (droneTimer >= MIRIZODifficultyEngine.GetValue(_inCloudsTime))
                {
                    ShakeIntensity = 24f;

                    // Initial 8-unit lunge along the facing direction, which phase 1 then eases to
                    // zero.
                    Velocity = Vector2.Transform(new Vector2(0f, -8f), Matrix.CreateRotationZ(rotationRad));

                    // Each puff leaves at a random 110–160 degrees to one side of the motion, so
                    // the pair sprays backward and outward.
                    makeBigSmoke(Vector2.Transform(MIRIZOUtility.SafeNormalize(Velocity), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-160, -110)))));
                    makeBigSmoke(Vector2.Transform(MIRIZOUtility.SafeNormalize(Velocity), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(110, 160)))));

					MIRIZOAudioEngine.PlaySound("Small Drone Appear from smoke", Center);

                    dronePhase++;
                    // The negative start lengthens phase 1 by up to 127 ms.
                    droneTimer = Game1.RandomNumber.Next(-128, 0);
                }

				// Example: 350 of 700 ms gives 1.5 + 0.5 × 3.5 = 3.25. After the switch droneTimer
				// is negative, but the result is never drawn outside phase 0.
				warningScale = MathHelper.Lerp(1.5f, 5f, droneTimer / MIRIZODifficultyEngine.GetValue(_inCloudsTime));
            }
            else if (dronePhase == 1)
            {
				// Velocity loses 6% per frame, scaled by TimeSpeed.
				Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.06f * MIRIZOTimeEngine.TimeSpeed);

				Vector2 rotationVelocity = Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(rotationRad));
                Vector2 playerVector = MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center);
                // Moves the facing 12.5% of the way toward the player per frame, so the drone
                // turns smoothly instead of snapping.
                rotationVelocity = Vector2.Lerp(rotationVelocity, playerVector, 0.125f * MIRIZOTimeEngine.TimeSpeed);

				rotationRad = MIRIZOUtility.Vector2ToRadians(rotationVelocity);

				droneTimer += elapsedTimeMilliseconds;

                if (droneTimer >= MIRIZODifficultyEngine.GetValue(_trackPlayerTime))
                {
					ShakeIntensity = 8f;

                    // A tiny but nonzero velocity along the facing, so that SafeNormalize in phase
                    // 2 has a heading to accelerate along.
                    Velocity = MIRIZOUtility.SafeNormalize(rotationVelocity) * 0.1f;

					MIRIZOAudioEngine.PlaySound("Small Drone Charge", Center);

					droneTimer = 0f;
                    dronePhase++;
                }
            }
            else
            {
                extraUpdates = 1;

				// Eases velocity 7.5% per frame toward full charge speed along its current
				// heading, so speed builds up from 0.1.
				Velocity = Vector2.Lerp(Velocity, MIRIZOUtility.SafeNormalize(Velocity) * MIRIZODifficultyEngine.GetValue(_moveHalfSpeed), 0.075f * MIRIZOTimeEngine.TimeSpeed);

                // Example: with a target of 15, the drone shakes harder until its speed passes
                // 7.5.
                if (Velocity.Length() < MIRIZODifficultyEngine.GetValue(_moveHalfSpeed) * 0.5f)
                {
                    ShakeIntensity = 16f;
                }

                // Each test pairs the direction of travel with the matching far edge. The drone
                // therefore dies only when it is 128 pixels past the edge it is heading out of,
                // not while it is still coming in from off screen.
                if (Velocity.X > 0 && Center.X > Game1.Camera.ViewArea.Right + 128 ||
                    Velocity.X < 0 && Center.X < Game1.Camera.ViewArea.Left - 128 ||
                    Velocity.Y > 0 && Center.Y > Game1.Camera.ViewArea.Bottom + 128 ||
                    Velocity.Y < 0 && Center.Y < Game1.Camera.ViewArea.Top - 128)
                {
                    die(killedByPlayer: false);
                }
            }

            // Only the hidden warning marker is immune to hits and contact.
            if (dronePhase == 0) ignoreAllCollisions = true;
            else ignoreAllCollisions = false;

			base.Update(elapsedTimeMilliseconds);

			animTimer += elapsedTimeMilliseconds;
            // Warning frames advance 1.5 times as fast, reaching the 50 ms threshold after about
            // 33 ms.
            if (dronePhase == 0) animTimer += elapsedTimeMilliseconds * 0.5f;

			if (animTimer >= 50f)
			{
				animFrameX++;

				if (animFrameX > 3) animFrameX = 0;

				animTimer = 0f;
			}
        }

		/// <summary>
		/// Spawns one smoke particle 16 pixels out along direction, moving 8 units along it, with a
		/// random spin angle.
		/// </summary>
		private void makeBigSmoke(Vector2 direction)
		{
			MIRIZOParticleEngine.GetInstance().MakeParticle
				(
					Center + (direction * 16f),
					direction * 8f,
					0f,
					new Rectangle(192, 560, 26, 26),
					null,
					Color.White,
					255,
					0f,
					MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 
					0f,
					4f,
					1f,
					28,
					5,
					true,
					0
				);
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			// Draw warning or drone
			if (dronePhase == 0) spriteBatch.Draw
				(
					spriteSheet,
					Center + FlinchVector + ShakeVector,
					new Rectangle(660 + (animFrameX * 28), 526, 28, 28),
					Color.White,
					0f,
					new Vector2(14f, 14f),
					warningScale,
					SpriteEffects.None,
					0f
				);
			else spriteBatch.Draw
				(
					spriteSheet,
					Center + FlinchVector + ShakeVector,
					new Rectangle(800 + (enemyColourOffset * 112) + (animFrameX * 28), 288, 28, 36),
					Color.White,
					rotationRad,
					new Vector2(14f, 12f),
					4f,
					SpriteEffects.None,
					0f
				);

			base.Draw(spriteBatch);
		}

        /// <summary>
        /// Off-screen exits arrive here with killedByPlayer false, so they get the explosion and
        /// shards but no bullets or sound.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer)
            {
				fireDeathBullets(Enemy.DeathBulletStyle.Single, enemyColour);
            }

            if (killedByPlayer)
            {
				MIRIZOAudioEngine.PlaySound("Small Drone Death", Center);
            }

			MIRIZOParticleEngine.GetInstance().MakeParticle
				(
					Center,
					Vector2.Zero,
					0f,
					new Rectangle(104, 104, 52, 52),
					null,
					Color.White,
					255,
					0f,
					0f,
					0f,
					4f,
					1f,
					30,
					2,
					true,
					0
				);

			// Two debris shards fly off in independent random directions, starting 16 pixels out.
			Vector2 randomVector = new Vector2();

			randomVector = MIRIZOUtility.GetRandomVector2();
			MIRIZOParticleEngine.GetInstance().MakeParticle
				(
					Center + (randomVector * 16f),
					randomVector * 6f,
					0f,
					new Rectangle(26, 26, 26, 26),
					null,
					Color.White,
					255,
					0f,
					MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
					0f,
					4f,
					1f,
					32,
					7,
					true,
					0
				);

			randomVector = MIRIZOUtility.GetRandomVector2();
			MIRIZOParticleEngine.GetInstance().MakeParticle
				(
					Center + (randomVector * 16f),
					randomVector * 6f,
					0f,
					new Rectangle(26, 26, 26, 26),
					null,
					Color.White,
					255,
					0f,
					MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
					0f,
					4f,
					1f,
					32,
					7,
					true,
					0
				);

            base.die(killedByPlayer);
        }
	}
}
