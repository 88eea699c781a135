/*
 * A boss body that first appears as a harmless backdrop and later turns hostile when
 * MarkAs_Dangerous is called. While harmless it draws far behind other entities, ignores
 * collisions, parks its two jet hitboxes off the map and shows the rival laughing. Once dangerous
 * it keeps those hitboxes on the two front jets and spawns missiles at the room's right edge on a
 * randomised timer. Every attachment point is a sprite-pixel offset scaled by 4, mirrored and
 * rotated around drawOrigin, so Update, the particle code and Draw all agree on positions.
 * Initialize creates the cue and hitboxes that Activate, Deactivate and Update use, and
 * Alert_SpawnPreBoss hands over to a B_WhaleCore_PreBoss and ends this entity.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace Bleed_II
{
	public class B_WhaleCore_PreBoss_Intro : Boss
	{
		Texture2D spriteSheet;
		/// <summary>
		/// Starts false. It controls draw order, collisions, where the hitboxes sit and whether
		/// missiles launch, and nothing here sets it back to false except Initialize.
		/// </summary>
		bool isDangerous;
		MIRIZOAudioEngine.LoopingCue loopingCue_thrusters;
		/// <summary>
		/// Counts up in milliseconds. After each launch it is set to a negative random value, so
		/// the gap to the next launch is the cooldown plus that extra wait.
		/// </summary>
		float missileLaunchTimer = 0;
		/// <summary>
		/// Both hitboxes are 128x128 and are created in Initialize. They follow the front-middle
		/// and front jets only while the boss is dangerous.
		/// </summary>
		EnemyHitbox hb_jetFM;
		EnemyHitbox hb_jetF;

		/// <summary>
		/// Whole-body rotation. It feeds every attachment position and most Draw calls.
		/// </summary>
		float rotationRad = MathHelper.ToRadians(0f);
		/// <summary>
		/// Current drift added to drawOrigin. Update eases it toward targetOffsetVector and picks a
		/// new random target within 40 px once the gap drops below 12.
		/// </summary>
		Vector2 offsetVector = Vector2.Zero;
		Vector2 targetOffsetVector = Vector2.Zero;

		float jetParticleTimer = 0;

		// Rival
		float cockpit_animTimer = 0;
		/// <summary>
		/// Column and row in the 64-px cockpit grid, whose rows start at y 116 on the sheet.
		/// </summary>
		int cockpit_animFrameX = 0;
		int cockpit_animFrameY = 0;
		RivalCockpitAnimation cockpitAnimation = RivalCockpitAnimation.Idle;
		/// <summary>
		/// Row in the 44-px head column at x 696. Update picks it from the arm direction.
		/// </summary>
		int rival_headFrameY = 0;
		Vector2 rival_armDirectionVector = Vector2.Zero;
		/// <summary>
		/// While positive it raises rival_ArmFrameY by one. Update counts it down.
		/// </summary>
		float rival_armAnimTimer = 0;

		// Nuke
		float nukeFlap_Lerp = 0;
		
		// Lasers
		float jet_rotationRad = MathHelper.ToRadians(180f);
		float jet_animTimer = 0;
		int jet_animFrameX = 0;
		/// <summary>
		/// Backing field. Writes should go through LaserCannon_RotationDeg so the value is wrapped.
		/// </summary>
		float laserCannon_RotationDeg = 225;

		public B_WhaleCore_PreBoss_Intro()
		{
			// Sprite-sheet pixels scaled by 4, the same scale Draw uses.
			Width = 370 * 4;
			Height = 75 * 4;
			ignoreAllCollisions = false;
			collidesWithTiles = false;
			// Read by Initialize when the jet hitboxes are made, so it must be set before
			// Initialize runs.
			invincible = true;
		}

		#region Init

		/// <summary>
		/// While harmless, -6000 sorts the body behind other drawables. After MarkAs_Dangerous it
		/// falls back to the base ordering.
		/// </summary>
		public override int GetDrawOrder()
		{
			if (isDangerous == false)
				return -6000;
			return base.GetDrawOrder();
		}

		protected override void loadContent()
		{
			spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_whaleCore");
			base.loadContent();
		}

		public override void Deactivate()
		{
			hb_jetF.Deactivate();
			hb_jetFM.Deactivate();

			base.Deactivate();
		}

		public override void Activate()
		{
			hb_jetF.Activate();
			hb_jetFM.Activate();

			base.Activate();
		}

		public void MarkAs_Dangerous()
		{
			this.isDangerous = true;
		}

		/// <summary>
		/// Builds the cue and hitboxes, resets animation, laser and missile state to harmless, then
		/// calls base.Initialize.
		/// </summary>
		public override void Initialize()
		{
			loopingCue_thrusters = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Jet loop", 0, 0f);
			hb_jetFM = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, invincible);
			hb_jetF = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, invincible);

			cockpitAnimation = RivalCockpitAnimation.Idle;
			// Goes through the property so the wrap rule applies.
			LaserCannon_RotationDeg = 225;
			missileLaunchTimer = 0;
			isDangerous = false;

			base.Initialize();
		}

		#endregion

		#region Update

		public override void Update(float elapsedTimeMilliseconds)
		{
			MIRIZOStyleEngine.Persist();
			loopingCue_thrusters.Update(Center, Velocity.Length(), 1f, 15);

			base.Update(elapsedTimeMilliseconds);

			// The hostile branch runs every frame. It re-teleports the hitboxes because the jet
			// positions move with drift, shake and flinch.
			if (isDangerous == true)
			{
				cockpitAnimation = RivalCockpitAnimation.Idle;
				ignoreAllCollisions = false;

				hb_jetFM.Teleport(jetFM_Position);
				hb_jetF.Teleport(jetF_Position);

				missileLaunchTimer += elapsedTimeMilliseconds;
				if (missileLaunchTimer >= B_WhaleCore_PreBoss.MISSILE_COOLDOWN)
				{
					launchMissile();
					// Example: if the variance is V, the timer drops to -r with r in 0..V-1, so
					// the next launch waits the cooldown plus r ms.
					missileLaunchTimer = -Game1.RandomNumber.Next(0, B_WhaleCore_PreBoss.MISSILE_COOLDOWN_VARIANCE);
				}
			}
			else
			{
				cockpitAnimation = RivalCockpitAnimation.Laughing;
				ignoreAllCollisions = true;

				// Keeps the hitboxes alive but far from play while the boss is harmless.
				hb_jetFM.Teleport(new Vector2(-7777f));
				hb_jetF.Teleport(new Vector2(-7777f));
			}

			// Rival
			cockpit_animTimer += elapsedTimeMilliseconds;
			if (cockpitAnimation == RivalCockpitAnimation.Damaged)
				cockpit_animTimer += elapsedTimeMilliseconds * 0.5f;

			if (rival_armAnimTimer > 0)
				rival_armAnimTimer -= elapsedTimeMilliseconds;

			// Frames advance every 125 ms. The timer is reset to 0 and not reduced, so any
			// overshoot is lost. Idle's four frames therefore loop in about 500 ms.
			if (cockpit_animTimer >= 125)
			{
				#region

				switch (cockpitAnimation)
				{
					case RivalCockpitAnimation.Idle:
						cockpit_animFrameY = 0;
						cockpit_animFrameX++;
						if (cockpit_animFrameX > 3)
							cockpit_animFrameX = 0;
						break;
					case RivalCockpitAnimation.Damaged:
						cockpit_animFrameY = 1;
						cockpit_animFrameX++;
						if (cockpit_animFrameX > 2)
							cockpit_animFrameX = 0;
						break;
					case RivalCockpitAnimation.Laughing:
						cockpit_animFrameY = 2;
						cockpit_animFrameX++;
						if (cockpit_animFrameX > 2)
							cockpit_animFrameX = 0;
						break;

					// Next(0,6) gives 0 to 5, and 3 to 5 all become column 3 on row 1 or 2. Column
					// 3 is therefore chosen half the time.
					case RivalCockpitAnimation.Fiddling:
						cockpit_animFrameY = 0;
						cockpit_animFrameX = Game1.RandomNumber.Next(0, 6);
						if (cockpit_animFrameX >= 3)
						{
							cockpit_animFrameX = 3;
							cockpit_animFrameY = Game1.RandomNumber.Next(1, 3);
						}
						break;

					case RivalCockpitAnimation.Shooting:
						cockpit_animFrameY = 3;
						cockpit_animFrameX++;
						if (cockpit_animFrameX > 1)
							cockpit_animFrameX = 0;
						break;
				}

				#endregion
				cockpit_animTimer = 0;
			}

			#region clamping

			// Re-clamps every frame because the animation can change between 125-ms ticks. For
			// example, Idle at column 3 switching to Laughing would otherwise draw column 3 of a
			// three-frame row.
			if (cockpitAnimation == RivalCockpitAnimation.Idle)
			{
				cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0f, 3f);
				cockpit_animFrameY = 0;
			}
			else if (cockpitAnimation == RivalCockpitAnimation.Damaged)
			{
				cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0f, 2f);
				cockpit_animFrameY = 1;
			}
			else if (cockpitAnimation == RivalCockpitAnimation.Laughing)
			{
				cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0f, 2f);
				cockpit_animFrameY = 2;
			}
			else if (cockpitAnimation == RivalCockpitAnimation.Fiddling)
			{
				cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0f, 3f);
				cockpit_animFrameY = (int)MathHelper.Clamp(cockpit_animFrameY, 0f, 2f);
			}
			else if (cockpitAnimation == RivalCockpitAnimation.Shooting)
			{
				cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0f, 1f);
				cockpit_animFrameY = 3;
			}

			#endregion

			#region Arm / Head

			// Lerp(target, current, t) gives 85% of the fresh direction toward the player and 15%
			// of the old one at TimeSpeed 1, so the arm follows the player closely.
			rival_armDirectionVector = Vector2.Lerp(
				rival_ArmPivot.NormalizedVectorFacingTarget(Game1.Player.Center),
				rival_armDirectionVector,
				0.15f * MIRIZOTimeEngine.TimeSpeed);

			// The dot product with up is 1 when aiming straight up and -1 straight down. Near
			// vertical (beyond 0.9) uses rows 1 or 6. Otherwise the side and the tilt pick among
			// rows 0, 2, 3, 4, 5 and 7; for example, (1,0) gives 0 and row 4.
			float angle = Vector2.Dot(new Vector2(0f, -1f), rival_armDirectionVector.SafeNormalize());
			if (angle > 0.9f)
				rival_headFrameY = 1;
			else if (angle < -0.9f)
				rival_headFrameY = 6;
			else
			{
				if (rival_armDirectionVector.X < 0)
				{
					if (Math.Abs(angle) < 0.4f)
						rival_headFrameY = 3;
					else if (angle > 0)
						rival_headFrameY = 0;
					else
						rival_headFrameY = 5;
				}
				else
				{
					if (Math.Abs(angle) < 0.4f)
						rival_headFrameY = 4;
					else if (angle > 0)
						rival_headFrameY = 2;
					else
						rival_headFrameY = 7;
				}
			}

			#endregion

			#region Jet

			// Three jet frames, stepping every 20 ms.
			jet_animTimer += elapsedTimeMilliseconds;
			if (jet_animTimer >= 20)
			{
				jet_animFrameX++;
				if (jet_animFrameX > 2)
					jet_animFrameX = 0;
				jet_animTimer = 0;
			}

			if ((offsetVector - targetOffsetVector).Length() < 12)
				targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 40;

			offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.04f * MIRIZOTimeEngine.TimeSpeed);

			makeJetParticles(elapsedTimeMilliseconds);

			#endregion
		}

		/// <summary>
		/// Every 66 ms this puts one small explosion at each jet. Each sits 96 px along the exhaust
		/// direction plus a shared random offset of 32 to 63 px, moving at 8 to 15 along that
		/// direction.
		/// </summary>
		void makeJetParticles(float elapsedTimeMilliseconds)
		{
			jetParticleTimer += elapsedTimeMilliseconds;
			if (jetParticleTimer >= 66f)
			{
				Vector2 directionVector = Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(jet_rotationRad + rotationRad));
				Vector2 randomVector = MIRIZOUtility.GetRandomVector2() * (float)Game1.RandomNumber.Next(32, 64);

				MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetB_Position + directionVector * 24 * 4 + randomVector, directionVector * (float)Game1.RandomNumber.Next(8, 16), false);
				MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetBM_Position + directionVector * 24 * 4 + randomVector, directionVector * (float)Game1.RandomNumber.Next(8, 16), false);
				MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetFM_Position + directionVector * 24 * 4 + randomVector, directionVector * (float)Game1.RandomNumber.Next(8, 16), false);
				MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetF_Position + directionVector * 24 * 4 + randomVector, directionVector * (float)Game1.RandomNumber.Next(8, 16), false);

				jetParticleTimer = 0;
			}
		}

		/// <summary>
		/// Silences the thruster loop, spawns the next boss phase at this center with the given
		/// room bounds, then marks this entity not alive.
		/// </summary>
		public void Alert_SpawnPreBoss(int _bossRoomMinX, int _bossRoomMaxX, int _bossRoomMinY, int _bossRoomMaxY)
		{
			loopingCue_thrusters.Volume = 0;

			B_WhaleCore_PreBoss preBoss = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore_PreBoss>(this.Center, Vector2.Zero);
			preBoss.SetBossRoomDimensions(_bossRoomMinX, _bossRoomMaxX, _bossRoomMinY, _bossRoomMaxY);

			alive = false;
		}

		/// <summary>
		/// The sound plays halfway between the middle cannon and the camera centre. Its third
		/// argument is a random value from 0.70 to 0.89.
		/// </summary>
		void launchMissile()
		{
			MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", Vector2.Lerp(missileCannonM_Position, Game1.Camera.Center, 0.5f), Game1.RandomNumber.Next(70, 90) * 0.01f, -99f, false);

			// X starts 80 px past the room's right edge and is clamped straight back, so missiles
			// always spawn at BossRoom_MaxX. Random.Next throws if the view area is under 320 px
			// tall, since the lower bound would pass the upper.
			Vector2 spawnVector = new Vector2(BossRoom_MaxX + 80 /* pixels offscreen */, (float)Game1.RandomNumber.Next(Game1.Camera.ViewArea.Top - 80 * 4, Game1.Camera.ViewArea.Bottom - 160 * 4));
			if (spawnVector.X > BossRoom_MaxX)
				spawnVector.X = BossRoom_MaxX;

			B_WhaleCore_Missile missile = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore_Missile>(spawnVector, Vector2.Zero);
			missile.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
		}

		#endregion

		#region Assets & Enum

		enum RivalCockpitAnimation
		{
			Idle,
			Damaged,
			Laughing,
			Fiddling,
			Shooting
		}

		/// <summary>
		/// Fixed to a horizontal flip, so transformVector is always (-1,1) and every local X offset
		/// below is mirrored.
		/// </summary>
		SpriteEffects spriteEffects
		{
			get { return SpriteEffects.FlipHorizontally; }
		}

		/// <summary>
		/// Shared anchor for every part. It is the center plus the shake, flinch and drift offsets.
		/// </summary>
		Vector2 drawOrigin
		{
			get { return Center + ShakeVector + FlinchVector + offsetVector; }
		}

		Vector2 transformVector
		{
			get
			{
				if (spriteEffects == SpriteEffects.FlipHorizontally)
					return new Vector2(-1, 1);
				return Vector2.One;
			}
		}
		/// <summary>
		/// Pattern for all parts below: local offset × 4, X mirrored, rotated by rotationRad, then
		/// added to drawOrigin. For example, (160,-10) becomes (-640,-40) at rotation 0.
		/// </summary>
		Vector2 cockpit_Position
		{
			get { return drawOrigin + Vector2.Transform(new Vector2(160f, -10f) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); }
		}
		Vector2 rival_HeadPosition
		{
			get { return cockpit_Position; }
		}
		Vector2 rival_ArmPivot
		{
			get { return drawOrigin + Vector2.Transform(new Vector2(158f, -1f) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); }
		}
		SpriteEffects rival_ArmSpriteEffects
		{
			get
			{
				if (rival_armDirectionVector.X < 0)
					return SpriteEffects.FlipHorizontally;
				return SpriteEffects.None;
			}
		}
		Vector2 rival_MuzzlePosition
		{
			get { return rival_ArmPivot + rival_armDirectionVector.SafeNormalize() * 32 * 4; }
		}
		/// <summary>
		/// Row 0 for mostly sideways aim, 2 for up and 4 for down when |X| &lt; 0.4. One more while
		/// the arm timer runs.
		/// </summary>
		int rival_ArmFrameY
		{
			get
			{
				int output = 0;
				if (Math.Abs(rival_armDirectionVector.X) < 0.4f)
				{
					if (rival_armDirectionVector.Y < 0)
						output = 2;
					else
						output = 4;
				}
				if (rival_armAnimTimer > 0)
					output++;

				return output;
			}
		}
		Vector2 missileCannonT_Position
		{
			get { return drawOrigin + Vector2.Transform(new Vector2(-214, -27) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); }
		}
		Vector2 missileCannonM_Position
		{
			get { return drawOrigin + Vector2.Transform(new Vector2(-214, -5) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); }
		}
		Vector2 missileCannonB_Position
		{
			get { return drawOrigin + Vector2.Transform(new Vector2(-214, 17) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); }
		}
		Vector2 nukeFlap_Position
		{
			get { return Vector2.Lerp(nukeFlap_Position_CLOSED, nukeFlap_Position_OPEN, nukeFlap_Lerp); }
		}
		Vector2 nukeFlap_Position_CLOSED
		{
			get { return drawOrigin + Vector2.Transform(new Vector2(-18f, -42f) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); }
		}
		Vector2 nukeFlap_Position_OPEN
		{
			get { return drawOrigin + Vector2.Transform(new Vector2(-18f, -34f) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); }
		}
		Vector2 nukeSilo_Position
		{
			get { return drawOrigin + Vector2.Transform(new Vector2(-18f, -37f) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); }
		}
		Vector2 jetB_Position
		{
			get { return drawOrigin + Vector2.Transform(new Vector2(-141f, 45f) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); }
		}
		Vector2 jetBM_Position
		{
			get { return drawOrigin + Vector2.Transform(new Vector2(-89f, 45f) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); }
		}
		Vector2 jetFM_Position
		{
			get { return drawOrigin + Vector2.Transform(new Vector2(-13f, 45f) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); }
		}
		Vector2 jetF_Position
		{
			get { return drawOrigin + Vector2.Transform(new Vector2(39f, 45f) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); }
		}
		Vector2 laser_Position
		{
			get { return drawOrigin + Vector2.Transform(new Vector2(95f, 15f) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); }
		}
		/// <summary>
		/// Wraps only once. So -30 becomes 330 and 370 becomes 10, but -400 becomes -40, and 360
		/// stays 360.
		/// </summary>
		float LaserCannon_RotationDeg
		{
			get { return laserCannon_RotationDeg; }
			set
			{
				laserCannon_RotationDeg = value;
				if (laserCannon_RotationDeg < 0)
					laserCannon_RotationDeg += 360;
				if (laserCannon_RotationDeg > 360)
					laserCannon_RotationDeg -= 360;
			}
		}
		float LaserCannon_RotationRad
		{
			get { return MathHelper.ToRadians(LaserCannon_RotationDeg); }
		}
		/// <summary>
		/// Rotates up by the cannon angle. At 225 degrees this gives about (-0.71, 0.71), which
		/// points down-left in screen space.
		/// </summary>
		Vector2 Laser_DirectionVector
		{
			get { return Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(LaserCannon_RotationRad)); }
		}
		Vector2 Laser_Origin
		{
			// The beam starts 112 px out from the cannon pivot along its direction.
			get { return laser_Position + Laser_DirectionVector * 28f * 4; }
		}
		Vector2 finB_Position
		{
			get { return drawOrigin + Vector2.Transform(new Vector2(-139f, -52f) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); }
		}
		Vector2 finM_Position
		{
			get { return drawOrigin + Vector2.Transform(new Vector2(-22f, -61f) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); }
		}
		Color DrawColour
		{
			get { return new Color(192, 224, 255); }
		}

		#endregion

		#region Render

		/// <summary>
		/// Parts are drawn back to front: fins, body, nuke, jet exhausts, then housings, cockpit,
		/// laser, the base layer, and finally debug hitboxes.
		/// </summary>
		public override void Draw(SpriteBatch spriteBatch)
		{
			// Fins
			spriteBatch.Draw(spriteSheet, finB_Position, new Rectangle(138, 383, 81, 54), DrawColour, rotationRad, new Vector2(40f, 40f), 4f, spriteEffects, 0f);
			spriteBatch.Draw(spriteSheet, finM_Position, new Rectangle(219, 383, 62, 54), DrawColour, rotationRad, new Vector2(31, 31), 4f, spriteEffects, 0f);

			// Body
			spriteBatch.Draw(spriteSheet, drawOrigin, new Rectangle(0, 0, 408, 116), DrawColour, rotationRad, new Vector2(204, 52), 4f, spriteEffects, 0f);

			// Nuke
			spriteBatch.Draw(spriteSheet, nukeFlap_Position, new Rectangle(545, 372, 96, 14), DrawColour, rotationRad, new Vector2(48f, 7f), 4f, spriteEffects, 0f);
			spriteBatch.Draw(spriteSheet, nukeSilo_Position, new Rectangle(545, 312, 104, 20), DrawColour, rotationRad, new Vector2(52f, 10f), 4f, spriteEffects, 0f);

			// Jet
			spriteBatch.Draw(spriteSheet, jetB_Position, new Rectangle(jet_animFrameX * 46, 374, 46, 64), DrawColour, jet_rotationRad + MathHelper.ToRadians(180f) + rotationRad, new Vector2(23f, 0f), 4f, SpriteEffects.None, 0f);
			spriteBatch.Draw(spriteSheet, jetBM_Position, new Rectangle(jet_animFrameX * 46, 374, 46, 64), DrawColour, jet_rotationRad + MathHelper.ToRadians(180f) + rotationRad, new Vector2(23f, 0f), 4f, SpriteEffects.None, 0f);
			spriteBatch.Draw(spriteSheet, jetFM_Position, new Rectangle(jet_animFrameX * 46, 374, 46, 64), DrawColour, jet_rotationRad + MathHelper.ToRadians(180f) + rotationRad, new Vector2(23f, 0f), 4f, SpriteEffects.None, 0f);
			spriteBatch.Draw(spriteSheet, jetF_Position, new Rectangle(jet_animFrameX * 46, 374, 46, 64), DrawColour, jet_rotationRad + MathHelper.ToRadians(180f) + rotationRad, new Vector2(23f, 0f), 4f, SpriteEffects.None, 0f);
			spriteBatch.Draw(spriteSheet, jetB_Position, new Rectangle(409, 58, 58, 58), DrawColour, jet_rotationRad + rotationRad, new Vector2(29f, 29f), 4f, SpriteEffects.None, 0f);
			spriteBatch.Draw(spriteSheet, jetBM_Position, new Rectangle(409, 58, 58, 58), DrawColour, jet_rotationRad + rotationRad, new Vector2(29f, 29f), 4f, SpriteEffects.None, 0f);
			spriteBatch.Draw(spriteSheet, jetFM_Position, new Rectangle(409, 58, 58, 58), DrawColour, jet_rotationRad + rotationRad, new Vector2(29f, 29f), 4f, SpriteEffects.None, 0f);
			spriteBatch.Draw(spriteSheet, jetF_Position, new Rectangle(409, 58, 58, 58), DrawColour, jet_rotationRad + rotationRad, new Vector2(29f, 29f), 4f, SpriteEffects.None, 0f);

			// Rival
			if (Game1.IsRivalInUse == false)
			{
				spriteBatch.Draw(spriteSheet, cockpit_Position, new Rectangle(cockpit_animFrameX * 64, 116 + cockpit_animFrameY * 64, 64, 64), DrawColour, rotationRad, new Vector2(32f, 32f), 4f, spriteEffects, 0f);

				if (cockpitAnimation == RivalCockpitAnimation.Shooting)
				{
					spriteBatch.Draw(spriteSheet, rival_HeadPosition, new Rectangle(696, rival_headFrameY * 44, 44, 44), DrawColour, rotationRad, new Vector2(22f, 22f), 4f, spriteEffects, 0f);
					// The pivot (10,37) sits near the base of the 20x44 arm frame, so the arm
					// turns about the shoulder.
					spriteBatch.Draw(spriteSheet, rival_ArmPivot, new Rectangle(536, rival_ArmFrameY * 44, 20, 44), DrawColour, rival_armDirectionVector.Vector2ToRadians(), new Vector2(10, 37), 4f, rival_ArmSpriteEffects, 0f);
				}
			}

			// Laser
			spriteBatch.Draw(spriteSheet, laser_Position, new Rectangle(409, 0, 58, 58), DrawColour, LaserCannon_RotationRad, new Vector2(29, 33), 4f, SpriteEffects.None, 0f);

			base.Draw(spriteBatch);

			if (MIRIZOCheatEngine.DrawHitboxes == true)
			{
				hb_jetFM.Draw(spriteBatch);
				hb_jetF.Draw(spriteBatch);
			}
		}

		#endregion
	}
}
