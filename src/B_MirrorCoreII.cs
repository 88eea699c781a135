/*
 * Runs a large boss that sits near the right edge of its room and cycles through timed attack
 * patterns. Update drives every pattern with a per-state phase counter and a millisecond timer.
 * Tuning comes from four-entry tables read through MIRIZODifficultyEngine.GetValue, so waits,
 * counts and speeds all change with difficulty. Hitboxes, cannons, energy wells and missile seats
 * are local offsets rotated by rotationRad about Center and recomputed each frame. Attacks colour
 * the front hitboxes or the bullets with reflect types, and an accurate perfect reflect during the
 * charge sends the core into a bouncing Reflected state that damages it. Draw renders from the
 * same fields Update writes: cannonGlowList, the offsets and the rotation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
	public class B_MirrorCoreII : Boss
	{
		/// <summary>
		/// Loaded in loadContent; Draw and drawCannonGlow cut every sprite from this sheet, so
		/// loadContent must run before the first Draw.
		/// </summary>
		Texture2D spriteSheet;

		/// <summary>
		/// Each table holds four values and GetValue picks one for the current difficulty. Values
		/// compared with sums of elapsedTimeMilliseconds are milliseconds; speeds are amounts per
		/// update. _maxColourRepeats sets the length of reflectTypeHistoryList: with 3, a fourth
		/// pick of the same colour in a row is flipped to the other colour.
		/// </summary>
		int[] _health = new int[] { 3400, 3500, 3800, 4000 };
		int[] _damage = new int[] { 10, 10, 10, 10 };
		int[] _maxColourRepeats = new int[] { 3, 3, 3, 2 };

		/// <summary>
		/// Volley tuning: VerticalSpeed caps how fast the core tracks the player's Y, Warmup is the
		/// glow time before the first volley, and Cooldown is the drift back before Idle resumes.
		/// </summary>
		static int[] _volleyVerticalSpeed = new int[] { 6, 7, 8, 8 };
		static int[] _volleyWarmup = new int[] { 1000, 900, 700, 500 };
		/// <summary>
		/// Passed to GetRandomBool each time the cannons are chosen; on success four of the five
		/// cannons light instead of three adjacent ones. The first two entries are zero.
		/// </summary>
		static int[] _volleyChanceOfAllCannons = new int[] { 0, 0, 20, 30 };
		static int[] _volleyNumberOfVolleys = new int[] { 4, 4, 5, 5 };
		static int[] _volleyShotSpeed = new int[] { 11, 13, 14, 16 };
		static int[] _volleyTimeBetweenVolleys = new int[] { 1000, 900, 700, 500 };
		static int[] _volleyCooldown = new int[] { 1250, 1000, 650, 300 };

		/// <summary>
		/// Idle stream tuning. NumberOfStreams is also the highest attack phase that fires, because
		/// phase 0 is the warm-up.
		/// </summary>
		static int[] _idleWarmUp = new int[] { 600, 500, 400, 250 };
		static int[] _idleNumberOfStreams = new int[] { 3, 4, 5, 6 };
		static int[] _idleBulletsPerStream = new int[] { 4, 4, 5, 5 };
		static int[] _idleBulletSpeed = new int[] { 15, 15, 18, 24 };
		static int[] _idleTimeBetweenBullets = new int[] { 72, 72, 52, 60 };
		static int[] _idleTimeBetweenStreams = new int[] { 100, 80, 60, 50 };
		static int[] _idleCooldown = new int[] { 1600, 1200, 800, 400 };

		static int[] _rushWarmUp = new int[] { 1000, 800, 600, 350 };
		/// <summary>
		/// Upper bound on the leftward X speed the charge phase of Rush may set in a single update.
		/// </summary>
		static int[] _rushHalfSpeed = new int[] { 18, 21, 24, 26 };
		static int[] _rushCooldown = new int[] { 600, 500, 250, 50 };

		static int[] _missilesWarmUp = new int[] { 500, 400, 250, 200 };
		/// <summary>
		/// These public missile tables are not read by this class; being static and public, other
		/// types can read them.
		/// </summary>
		public static int[] _misslWarningTime = new int[] { 300, 200, 200, 150 };
		public static int[] _misslSpeed = new int[] { 16, 18, 20, 24 };
		public static float[] _misslInitialSpeed = new float[] { 3, 3, 4, 4 };
		public static float[] _misslSpeedFactor = new float[] { 1.05f, 1.06f, 1.07f, 1.08f };
		public static int[] _misslExplosionEvery = new int[] { 64, 64, 64, 64 };
		public static int[] _misslExplosionSizeMin = new int[] { 256, 256, 256, 256 };
		public static int[] _misslExplosionSizeMax = new int[] { 448, 512, 576, 640 };
		static int[] _missilesCooldown = new int[] { 250, 200, 125, 50 };

		static int[] _spamWarmUp = new int[] { 1000, 900, 600, 325 };
		/// <summary>
		/// Spam sweep limits, given in degrees and converted with ToRadians where they are used.
		/// _spamFullSweep is false in every entry, so the downward sweep phase is skipped on all
		/// difficulties.
		/// </summary>
		static int[] _spamMaxRotationInDegrees = new int[] { 40, 40, 40, 45 };
		static float[] _spamMaxRotationSpeedDeg = new float[] { 0.4f, 0.45f, 0.5f, 0.5f };
		static bool[] _spamFullSweep = new bool[] { false, false, false, false };
		static int[] _spamTimeBetweenShots = new int[] { 115, 100, 80, 65 };
		static int[] _spamShotSpeed = new int[] { 14, 16, 17, 20 };
		static int[] _spamCooldown = new int[] { 1000, 900, 500, 150 };

		/// <summary>
		/// Tunnel tuning. Count is the number of tunnels, which maps onto attack phases 1 through
		/// Count. The MoveSpeedY bounds go to Random.Next, whose upper bound is exclusive, so 5 and
		/// 8 give 5 to 7.
		/// </summary>
		static int[] _tunnelWarmUp = new int[] { 800, 800, 800, 400 };
		static int[] _tunnelCount = new int[] { 3, 3, 3, 3 };
		static int[] _tunnelMoveSpeedYMin = new int[] { 5, 5, 5, 5 };
		static int[] _tunnelMoveSpeedYMax = new int[] { 8, 8, 8, 9 };
		static int[] _tunnelBulletsPerTunnel = new int[] { 3, 3, 3, 4 };
		static int[] _tunnelBulletSpeed = new int[] { 15, 15, 15, 18 };
		static int[] _tunnelTimeBetweenBullets = new int[] { 120, 120, 120, 140 };
		static int[] _tunnelTimeBetweenTunnels = new int[] { 900, 900, 900, 600 };
		static int[] _tunnelCooldown = new int[] { 800, 800, 600, 200 };

		/// <summary>
		/// The order matters: GetRandomBossState picks by integer range, so Volley (1) through
		/// Tunnel (5) are the random attacks. Idle (0) and Reflected (6) are entered only by direct
		/// assignment.
		/// </summary>
		enum MirrorCoreState
		{
			Idle,
			Volley,
			Rush,
			Missiles,
			Spam,
			Tunnel,
			Reflected,
		}
		/// <summary>
		/// Use BossState rather than this field so that a change of state resets the phase and
		/// timer.
		/// </summary>
		MirrorCoreState bossState;
		/// <summary>
		/// Besides counting milliseconds, this doubles as a flag (set to 1 or 9999 to show that
		/// one-time setup is done) and, in Reflected, as the spin speed in degrees per update.
		/// </summary>
		float attackTimer;
		int attackPhase;
		/// <summary>
		/// [0] holds the most recent pick from GetRandomBossState and [1] the one before it. Both
		/// start at 0 (Idle).
		/// </summary>
		int[] pastBossStates = new int[2];

		EnemyHitbox hb_top;
		EnemyHitbox hb_bottom;
		EnemyHitbox hb_frontT;
		EnemyHitbox hb_frontTM;
		EnemyHitbox hb_frontM;
		EnemyHitbox hb_frontBM;
		EnemyHitbox hb_frontB;
		bool suppressHitboxes;
		/// <summary>
		/// Chosen once per idle stream; it picks the colour of the bouncing bullets and which
		/// firing sound plays.
		/// </summary>
		public bool energyWellMatchesPlayer;
		/// <summary>
		/// Cycles from 0 to 80 ms; cannonGlowFrameX reads it to blink the glow sprites.
		/// </summary>
		float cannonGlowTimer;

		/// <summary>
		/// Five entries, index 0 for the top cannon through 4 for the bottom. Unreflectable means
		/// the cannon is unlit: it is not drawn and Volley does not fire it.
		/// </summary>
		List<ReflectType> cannonGlowList = new List<ReflectType>();
		/// <summary>
		/// A fixed-length sliding window of recent colours, used to stop one colour from repeating
		/// more than _maxColourRepeats times in a row.
		/// </summary>
		List<ReflectType> reflectTypeHistoryList = new List<ReflectType>();
		Vector2 energyWellShotDirection = Vector2.Zero;
		Vector2 energyWellShotPosition = Vector2.Zero;
		/// <summary>
		/// offsetVector drifts toward targetOffsetVector to make the body wobble slightly; it is
		/// added only to drawn positions, never to Center.
		/// </summary>
		Vector2 offsetVector = Vector2.Zero;
		Vector2 targetOffsetVector = Vector2.Zero;
		/// <summary>
		/// The Y that the idle and spam movement steer toward. It flips between the upper and lower
		/// halves of the room each time it is reached.
		/// </summary>
		float idleTargetY;
		/// <summary>
		/// Meaning depends on the state: bullets left in an idle stream, volleys left in Volley,
		/// the last cannon fired in Spam, and salvos fired so far in Tunnel.
		/// </summary>
		int shotCounter;
		float shotTimer;
		MIRIZOAudioEngine.LoopingCue loopingCue_rumble;
		MIRIZOAudioEngine.LoopingCue loopingCue_turning;
		float rotationRad;
		float scrapeParticleTimer;
		/// <summary>
		/// Extra X offset of each loaded missile sprite, where 0 means seated. Update clamps it to
		/// 0..96 and lowers it each frame, so a large value makes the missile slide back into its
		/// seat.
		/// </summary>
		float loadedMissileT_xOffset;
		float loadedMissileB_xOffset;

		/// <summary>
		/// Sets the body size and stats. Initialize recomputes health and damage from the same
		/// tables.
		/// </summary>
		public B_MirrorCoreII()
		{
			Width = 384;
			Height = 384;

			weight = 0f;
			// For example, the first health entry, 3400, with a modifier of 1.5 gives 5100.
			maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
			damage = MIRIZODifficultyEngine.GetValue(_damage);
			knockback = 40;

			alwaysUpdate = true;
			collidesWithEntities = false;
			collidesWithTiles = false;

			pointWorth = Enemy.PointWorth_Boss;
		}

		protected override void loadContent()
		{
			spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/1_mirrorCore");
			base.loadContent();
		}

		/// <summary>
		/// The phase and timer reset only when the state actually changes, so assigning the current
		/// state again keeps the attack running. Initialize sets both explicitly for that reason.
		/// </summary>
		MirrorCoreState BossState
		{
			get
			{
				return bossState;
			}
			set
			{
				if (bossState != value)
				{
					attackTimer = 0;
					attackPhase = 0;
				}
				bossState = value;
			}
		}
		/// <summary>
		/// Returns a state only when the last two picks were the same; otherwise it returns 0
		/// (Idle). Every caller's range starts at 1 or higher, so the returned 0 never matches a
		/// pick, and the loop that uses it only rerolls after a doubled pick.
		/// </summary>
		int StaleBossState
		{
			get
			{
				if (pastBossStates[0] == pastBossStates[1])
					return pastBossStates[0];
				else
					return 0;
			}
		}

		MirrorCoreState LastBossState
		{
			get { return (MirrorCoreState)pastBossStates[0]; }
		}

		/// <summary>
		/// Picks a random attack between minState and maxState inclusive, which is why maxState + 1
		/// is passed to Random.Next. In the no-repeat branch used by Idle it rerolls up to 32 times
		/// to avoid the last state. Example: pastBossStates {2,3} with range 1..3 rerolls until the
		/// pick is not Rush (2); a pick of Missiles (3) leaves {3,2}.
		/// </summary>
		MirrorCoreState GetRandomBossState(int minState, int maxState, bool allowRepeats)
		{
			MirrorCoreState newState = LastBossState;
			if (allowRepeats)
			{
				newState = (MirrorCoreState)Game1.RandomNumber.Next(minState, maxState + 1);

				while (newState == (MirrorCoreState)StaleBossState)
				{
					newState = (MirrorCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
				}
			}
			else
			{
				// this ensures the boss never selects the same state twice in a row.
				for (int i = 32; newState == LastBossState && i > 0; i--) // timed out at in 32 tries, because something weird can happen and
					newState = (MirrorCoreState)Game1.RandomNumber.Next(minState, maxState + 1); //..then the game would softlock
			}

			// Shifts the history so that StaleBossState and LastBossState see the newest pick.
			pastBossStates[1] = pastBossStates[0];
			pastBossStates[0] = (int)newState;
			return newState;
		}
		/// <summary>
		/// The hitboxes are separate entities, so they must follow the boss in and out of activity.
		/// They are created in Initialize, so these calls assume Initialize has already run.
		/// </summary>
		public override void Deactivate()
		{
			hb_top.Deactivate();
			hb_bottom.Deactivate();
			hb_frontT.Deactivate();
			hb_frontTM.Deactivate();
			hb_frontM.Deactivate();
			hb_frontBM.Deactivate();
			hb_frontB.Deactivate();
			base.Deactivate();
		}
		public override void Activate()
		{
			hb_top.Activate();
			hb_bottom.Activate();
			hb_frontT.Activate();
			hb_frontTM.Activate();
			hb_frontM.Activate();
			hb_frontBM.Activate();
			hb_frontB.Activate();
			base.Activate();
		}
		/// <summary>
		/// Each offset is in sprite pixels, scaled by 4 to match the draw scale, then rotated with
		/// the body. For example, hb_frontM at (-58,0) lies 232 px left of Center when rotationRad
		/// is 0.
		/// </summary>
		Vector2 hb_top_Position
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(-13, -38) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		Vector2 hb_bottom_Position
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(-13, 38) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		Vector2 hb_frontT_Position
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(-58, -56) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		Vector2 hb_frontTM_Position
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(-58, -28) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		Vector2 hb_frontM_Position
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(-58, 0) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		Vector2 hb_frontBM_Position
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(-58, 28) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		Vector2 hb_frontB_Position
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(-58, 56) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		/// <summary>
		/// The three points from which idle streams fire; a random one is chosen per stream.
		/// </summary>
		Vector2 energyWellT_Position
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(-9, -56) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		Vector2 energyWellM_Position
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(17, 0) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		Vector2 energyWellB_Position
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(-9, 56) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		/// <summary>
		/// The muzzles sit further forward (x -77 or -73) than the front hitboxes (x -58). Volley
		/// and Spam add a further 32 px along the facing direction when they fire.
		/// </summary>
		Vector2 frontCannonT_Position
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(-77, -56) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		Vector2 frontCannonTM_Position
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(-73, -28) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		Vector2 frontCannonM_Position
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(-77, 0) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		Vector2 frontCannonBM_Position
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(-73, 28) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		Vector2 frontCannonB_Position
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(-77, 56) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		/// <summary>
		/// Two-frame blink: frame 0 for 0–39 ms of the 80 ms cycle and frame 1 for the rest.
		/// </summary>
		int cannonGlowFrameX
		{
			get
			{
				if (cannonGlowTimer >= 40)
					return 1;
				return 0;
			}
		}

		/// <summary>
		/// Ninety percent of the way across the room at its vertical centre; for example, a room
		/// spanning X 0 to 2000 gives X 1800.
		/// </summary>
		Vector2 idlePosition
		{
			get
			{
				return new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.9f), BossRoom_CenterY);
			}
		}

		/// <summary>
		/// Appending and then removing the oldest entry keeps the window at a constant length. The
		/// list is filled in Initialize, so RemoveAt(0) always has an entry to remove.
		/// </summary>
		void addReflectTypeToHistory(ReflectType colour)
		{
			reflectTypeHistoryList.Add(colour);
			reflectTypeHistoryList.RemoveAt(0);
		}

		/// <summary>
		/// Maps the room's left edge to pan -1, its middle to 0 and its right edge to +1. For
		/// example, Center.X at MinX gives 1 - 0 = 1, which is negated to -1.
		/// </summary>
		void updateLoopingCues()
		{
			// calculate the pan based on this enemy's x position on the screen
			float pan = MathHelper.Clamp(1 - ((Center.X - BossRoom_MinX) / (BossRoom_Width / 2)), -1, 1) * -1;

			loopingCue_rumble.LeftToRightPan = pan;
			loopingCue_turning.LeftToRightPan = pan;
		}

		/// <summary>
		/// Resets all attack state to a fresh Idle, builds the hitboxes and the looping cues, and
		/// then defers to the base class.
		/// </summary>
		public override void Initialize()
		{
			reflectTypeHistoryList.Clear();
			// Filling the window with Unreflectable means no real colour counts as repeated until
			// enough real picks have replaced these entries.
			for (int i = 0; i < MIRIZODifficultyEngine.GetValue(_maxColourRepeats); i++)
				reflectTypeHistoryList.Add(ReflectType.Unreflectable);

			maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
			damage = MIRIZODifficultyEngine.GetValue(_damage);

			// Two large body hitboxes (top and bottom) and five small front hitboxes. Only the
			// front ones ever receive a colour, during Rush.
			hb_top = MIRIZOEntityEngine.Make_EnemyHitbox(240, 240, this, false);
			hb_bottom = MIRIZOEntityEngine.Make_EnemyHitbox(240, 240, this, false);
			hb_frontT = MIRIZOEntityEngine.Make_EnemyHitbox(88, 88, this, false);
			hb_frontTM = MIRIZOEntityEngine.Make_EnemyHitbox(88, 88, this, false);
			hb_frontM = MIRIZOEntityEngine.Make_EnemyHitbox(88, 88, this, false);
			hb_frontBM = MIRIZOEntityEngine.Make_EnemyHitbox(88, 88, this, false);
			hb_frontB = MIRIZOEntityEngine.Make_EnemyHitbox(88, 88, this, false);

			loopingCue_rumble = MIRIZOAudioEngine.CreateLoopingCue("Mirror Core MK2 Rumble Loop", 0, 0);
			loopingCue_turning = MIRIZOAudioEngine.CreateLoopingCue("Mirror Core MK2 Turn while shoot loop", 0, 0);

			// set idle
			BossState = MirrorCoreState.Idle;
			attackPhase = 0;
			// A negative start gives the first idle warm-up 400 ms more than usual. Idle also
			// holds idleTargetY at Center.Y while the timer stays at or below 0.
			attackTimer = -400;
			shotCounter = 0;
			shotTimer = 0;
			ReflectType = ReflectType.Unreflectable;
			hb_frontT.ReflectType = ReflectType.Unreflectable;
			hb_frontTM.ReflectType = ReflectType.Unreflectable;
			hb_frontM.ReflectType = ReflectType.Unreflectable;
			hb_frontBM.ReflectType = ReflectType.Unreflectable;
			hb_frontB.ReflectType = ReflectType.Unreflectable;
			cannonGlowList.Clear();
			cannonGlowList.Add(ReflectType.Unreflectable);
			cannonGlowList.Add(ReflectType.Unreflectable);
			cannonGlowList.Add(ReflectType.Unreflectable);
			cannonGlowList.Add(ReflectType.Unreflectable);
			cannonGlowList.Add(ReflectType.Unreflectable);
			rotationRad = 0;
			suppressHitboxes = false;
			energyWellMatchesPlayer = false;
			// Both values clamp to 96 on the first Update, so the missiles slide into their seats
			// at the start of the fight.
			loadedMissileB_xOffset = 999;
			loadedMissileT_xOffset = 999;
			extraUpdates = 0;
			base.Initialize();
		}
		/// <summary>
		/// Runs the current state's phase logic, then base movement, then the shared per-frame
		/// work: sound pan, wall-scrape effects, missile reload slide, hitbox placement, glow blink
		/// and wobble.
		/// </summary>
		public override void Update(float elapsedTimeMilliseconds)
		{
			// Cleared every frame; only the charge and drift phases of Rush and the bouncing phase
			// of Reflected set it back to 1.
			extraUpdates = 0;

			suppressHitboxes = false;

			switch (BossState)
			{
				case MirrorCoreState.Idle:

					// set rumble and looping cues to zero;
					loopingCue_rumble.Volume = 0;
					loopingCue_turning.Volume = 0;

					rotationRad = MathHelper.Lerp(rotationRad, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);

					// Phase 0 is the warm-up, and it also strips every colour so the idle pattern
					// starts neutral.
					if (attackPhase == 0)
					{// make sure reflectTypeHistoryList is cleared

						// The window is reset on every warm-up frame, so colour-repeat limits
						// apply only within one idle pattern.
						for (int i = 0; i < reflectTypeHistoryList.Count; i++)
							reflectTypeHistoryList[i] = ReflectType.Unreflectable;

						if (attackTimer <= 0)
							idleTargetY = Center.Y;
						ReflectType = ReflectType.Unreflectable;
						hb_frontT.ReflectType = ReflectType.Unreflectable;
						hb_frontTM.ReflectType = ReflectType.Unreflectable;
						hb_frontM.ReflectType = ReflectType.Unreflectable;
						hb_frontBM.ReflectType = ReflectType.Unreflectable;
						hb_frontB.ReflectType = ReflectType.Unreflectable;
						for (int i = 0; i < cannonGlowList.Count; i++)
							cannonGlowList[i] = ReflectType.Unreflectable;

						attackTimer += elapsedTimeMilliseconds;
						if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleWarmUp))
						{
							attackPhase++;
							attackTimer = 0;
						}
					}
					else if (attackPhase <= MIRIZODifficultyEngine.GetValue(_idleNumberOfStreams))
					{// make a stream of bullets
						// An attackTimer of exactly 0 marks the start of a stream: choose the
						// well, colour and direction once, then set attackTimer to 9999 so this
						// branch does not run again until the next phase resets it.
						if (attackTimer == 0)
						{// determine shot in a shot direction
							// Random.Next(0,3) returns 0, 1 or 2, one value per well.
							int shotPosition = Game1.RandomNumber.Next(0, 3);
							if (shotPosition == 0)
								energyWellShotPosition = energyWellT_Position;
							else if (shotPosition == 1)
								energyWellShotPosition = energyWellM_Position;
							else
								energyWellShotPosition = energyWellB_Position;

							energyWellMatchesPlayer = true;
							// The stream matches the player's colour unless the difficulty's
							// unreflectable-chance roll succeeds.
							if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
								energyWellMatchesPlayer = false;

							ReflectType newReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
							if (!energyWellMatchesPlayer)
								newReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);

							// Example with a window of three: if the window is
							// {Purple,Purple,Purple} and Purple is picked again, every entry
							// equals the pick, so the choice flips to the opposite property.
							bool repeatCountFull = true;
							foreach (ReflectType r in reflectTypeHistoryList)
							{
								if (r != newReflectType)
								{
									repeatCountFull = false;
									break;
								}
							}

							if (repeatCountFull) // if the colour has been repeated too many times, pick the other one
							{
								energyWellMatchesPlayer = !energyWellMatchesPlayer;
								newReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
								if (!energyWellMatchesPlayer)
									newReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
							}

							addReflectTypeToHistory(newReflectType);

							// When a player is within 128 px of the core's front edge or past it,
							// a different pair of direction ranges is used than when both players
							// are farther left.
							if (Game1.Player.Center.X > MinX - 128 || Game1.IsCoop && Game1.PlayerTwo.Center.X > MinX - 128)
							{// if either player is close to or past the front of the mirror core
								if (MIRIZOUtility.GetRandomBool())
									energyWellShotDirection = MIRIZOUtility.GetRandomVector2(320, 345);
								else
									energyWellShotDirection = MIRIZOUtility.GetRandomVector2(195, 220);
							}
							else
							{// both players are well in front of the mirror core
								if (MIRIZOUtility.GetRandomBool())
									energyWellShotDirection = MIRIZOUtility.GetRandomVector2(310, 330);
								else
									energyWellShotDirection = MIRIZOUtility.GetRandomVector2(210, 230);
							}

							shotTimer = 0;
							shotCounter = MIRIZODifficultyEngine.GetValue(_idleBulletsPerStream);
							// Marks setup as done; shotTimer starts at 0, so the first bullet
							// fires after one TimeBetweenBullets interval.
							attackTimer = 9999;
						}
						else if (shotCounter > 0)
						{// wait for bullets to fire
							shotTimer += elapsedTimeMilliseconds;
							// Fires one bullet per interval until shotCounter reaches zero. Every
							// bullet in the stream shares one well and one direction.
							if (shotTimer >= MIRIZODifficultyEngine.GetValue(_idleTimeBetweenBullets))
							{// fire bullets until the stream is over
								EB_MirrorCoreII_BouncingBullet bb = MIRIZOEntityEngine.MakeGenericEntity<EB_MirrorCoreII_BouncingBullet>(energyWellShotPosition, energyWellShotDirection * MIRIZODifficultyEngine.GetValue(_idleBulletSpeed));
								if (energyWellMatchesPlayer)
									bb.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
								else
									bb.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
								// The cheat override runs after the colour is assigned, so it
								// wins.
								if (MIRIZOCheatEngine.UnreflectableBullets)
									bb.ReflectType = ReflectType.Unreflectable;
								string soundName = "Mirror Core MK2 Shoot Yellowbullet Row";
								if (energyWellMatchesPlayer)
									soundName = "Mirror Core MK2 Shoot Pinkbullet Row";

								MIRIZOAudioEngine.PlaySound(soundName, Center, 1, -99, false);

								shotCounter--;
								shotTimer = 0;
							}
						}
						else
						{// each attack phase, go through this block until the break time is over, then move on to the next shot.
							// Counts down from 0 and is clamped so it cannot overshoot. With a
							// TimeBetweenStreams of 100 and steps of 16 ms, it moves 0, -16, ... ,
							// -96, then clamps at -100 and the next stream begins.
							shotTimer = MathHelper.Clamp(shotTimer - elapsedTimeMilliseconds, -MIRIZODifficultyEngine.GetValue(_idleTimeBetweenStreams), 0);
							if (shotTimer <= -MIRIZODifficultyEngine.GetValue(_idleTimeBetweenStreams))
							{
								attackPhase++;
								attackTimer = 0;
							}
						}
					}
					else
					{
						// After the last stream, waits for the cooldown and then picks the next
						// attack.
						attackTimer += elapsedTimeMilliseconds;
						if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleCooldown))
						{
							shotCounter = 0;
							shotTimer = -9999;

							// Difficulty 0–1 picks from Volley, Rush and Missiles; difficulty 2
							// from Rush, Missiles and Spam; higher difficulties from Rush through
							// Tunnel.
							if ((int)MIRIZODifficultyEngine.CurrentDifficulty <= 1)
								BossState = GetRandomBossState(1, 3, false);
							else if ((int)MIRIZODifficultyEngine.CurrentDifficulty <= 2)
								BossState = GetRandomBossState(2, 4, false);
							else
								BossState = GetRandomBossState(2, 5, false);
						}
					}

					// follow player to a close Y value
					{
						// Steers toward (idlePosition.X, idleTargetY) whichever phase is active.
						float followSpeed = 6;
						Vector2 targetPlayerPos_Y = idlePosition;
						targetPlayerPos_Y.Y = idleTargetY;

						// While a player is near the front of the core and on the same side as the
						// target, the target is pushed to that wall, keeping 64 px between the
						// body and the wall.
						if (Game1.Player.Center.X >= MinX - Game1.TileSize || Game1.IsCoop && Game1.PlayerTwo.Center.X >= MinX - Game1.TileSize)
						{
							if (idleTargetY > BossRoom_CenterY && (Game1.Player.Center.Y > BossRoom_CenterY || Game1.IsCoop && Game1.PlayerTwo.Center.Y > BossRoom_CenterY))
								idleTargetY = BossRoom_MaxY - Height / 2 - 64;
							else if (idleTargetY < BossRoom_CenterY && (Game1.Player.Center.Y < BossRoom_CenterY || Game1.IsCoop && Game1.PlayerTwo.Center.Y < BossRoom_CenterY))
								idleTargetY = BossRoom_MinY + Height / 2 + 64;
						}

						// Moves 7.5% of the remaining distance, capped at followSpeed. For
						// example, 100 px away gives 7.5, which is capped to 6 per update before
						// TimeSpeed scaling.
						Vector2 move_Y = Vector2.Lerp(Center, targetPlayerPos_Y, 0.075f) - Center;

						if (move_Y.Length() >= followSpeed)
							move_Y = MIRIZOUtility.SafeNormalize(move_Y) * followSpeed;
						center += move_Y * MIRIZOTimeEngine.TimeSpeed;

						// On arrival a new target is picked in the opposite half: below the centre
						// line when the core is above it, and above it when the core is below,
						// each keeping at least one tile from the centre line.
						if ((Center - targetPlayerPos_Y).Length() < 4 * MIRIZOTimeEngine.TimeSpeed)
						{
							int randMin = BossRoom_CenterY + Game1.TileSize;
							int randMax = BossRoom_CenterY - Game1.TileSize;
							if (Center.Y > BossRoom_CenterY)
								randMin = BossRoom_MinY + Height / 2 + 80;
							else
								randMax = BossRoom_MaxY - Height / 2 - 80;

							idleTargetY = Game1.RandomNumber.Next(randMin, randMax);
						}
					}

					break;
				case MirrorCoreState.Rush:
					// move to the lower right edge, then charge towards the left and drift back.
					{
						int yCoordY = BossRoom_MaxY - 360;

						// Phase 0 colours all five front hitboxes with one colour; that colour
						// decides whether the charge can be perfectly reflected.
						if (attackPhase == 0)
						{// select random colour
							ReflectType newReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
							if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
								newReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);

							makeParticle_ReflectWarning(reflectWarning_particleLocation, 3, newReflectType);
							MIRIZOAudioEngine.PlaySound("Mirror Core MK2 Charge Attack Blink warn", Center, 1, -99, true);
							hb_frontT.ReflectType = newReflectType;
							hb_frontTM.ReflectType = newReflectType;
							hb_frontM.ReflectType = newReflectType;
							hb_frontBM.ReflectType = newReflectType;
							hb_frontB.ReflectType = newReflectType;

							attackPhase++;
							attackTimer = 0;
						}
						else if (attackPhase == 1)
						{// move towards the charge height.
							// Drifts toward the charge line while the shake builds to a maximum of
							// 20, for the warm-up time.
							center.Y = MathHelper.Lerp(center.Y, yCoordY, 0.04f * MIRIZOTimeEngine.TimeSpeed);
							ShakeIntensity = MathHelper.Clamp(ShakeIntensity + 1.5f * MIRIZOTimeEngine.TimeSpeed, 0, 20);

							attackTimer += elapsedTimeMilliseconds;
							if (attackTimer >= MIRIZODifficultyEngine.GetValue(_rushWarmUp))
							{
								attackPhase++;
								attackTimer = 0;
							}

						}
						else if (attackPhase == 2)
						{// back up to the right edge
							// MathHelper.Lerp with 1f is simply BossRoom_MaxX, so the core backs
							// up to the right edge for 250 ms before launching.
							center.X = MathHelper.Lerp(center.X, MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 1f), 0.15f * MIRIZOTimeEngine.TimeSpeed);
							center.Y = MathHelper.Lerp(center.Y, yCoordY, 0.08f * MIRIZOTimeEngine.TimeSpeed);
							ShakeIntensity = MathHelper.Clamp(ShakeIntensity + 1.5f * MIRIZOTimeEngine.TimeSpeed, 0, 20);

							attackTimer += elapsedTimeMilliseconds;

							if (attackTimer >= 250)
							{
								Game1.Camera.Shake(40, 0.985f);
								MIRIZOAudioEngine.PlaySound("Mirror Core MK2 Charge Attack", Center, 1, -99, true);

								attackPhase++;
								attackTimer = 0;
							}
						}
						else if (attackPhase == 3)
						{// charge the initial charge attack
							// The charge moves by velocity, set afresh every update from the
							// remaining distance to the stop point 32.5% of the way across the
							// room.
							extraUpdates = 1;
							center.Y = yCoordY;
							float xCoordX = MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.325f);

							// Ten percent of the gap, clamped to between -halfSpeed and 0.
							// Example: 300 px from the stop point gives -30, which the
							// lowest-difficulty cap of 18 cuts to -18.
							float newSpeed_X = MathHelper.Clamp(MathHelper.Lerp(Center.X, xCoordX, 0.1f) - Center.X, -MIRIZODifficultyEngine.GetValue(_rushHalfSpeed), 0);

							velocity.X = newSpeed_X;

							// Once the charge slows below 5 px per update (under about 50 px from
							// the stop point) the front turns colourless, which closes the window
							// for a perfect reflect.
							if (Math.Abs(velocity.X) < 5)
							{
								hb_frontT.ReflectType = ReflectType.Unreflectable;
								hb_frontTM.ReflectType = ReflectType.Unreflectable;
								hb_frontM.ReflectType = ReflectType.Unreflectable;
								hb_frontBM.ReflectType = ReflectType.Unreflectable;
								hb_frontB.ReflectType = ReflectType.Unreflectable;
							}

							// Stops once within 1 px (scaled by TimeSpeed) of the stop point and
							// zeroes velocity so that the drift in phase 5 starts from rest.
							if (Math.Abs(Center.X - xCoordX) < 1 * MIRIZOTimeEngine.TimeSpeed)
							{
								velocity = Vector2.Zero;
								attackPhase++;
								attackTimer = 0;
							}
						}
						else if (attackPhase == 4)
						{
							attackTimer += elapsedTimeMilliseconds;
							if (attackTimer >= 50)
							{
								attackPhase++;
								attackTimer = 0;
							}
						}
						else if (attackPhase == 5)
						{// drift back towards the idle position
							extraUpdates = 1;
							// Accelerates rightward by 0.5 per update; from rest that reaches 10
							// px per update after 20 updates.
							velocity.X += 0.5f * MIRIZOTimeEngine.TimeSpeed;

							// Snaps to idle X instead of overshooting it, then eases the rest of
							// the way in the last phase.
							if (Center.X + Velocity.X > idlePosition.X)
							{
								center.X = idlePosition.X;
								velocity = Vector2.Zero;
								attackPhase++;
								attackTimer = 0;
							}
						}
						else
						{
							center = Vector2.Lerp(center, idlePosition, 0.05f * MIRIZOTimeEngine.TimeSpeed);
							attackTimer += elapsedTimeMilliseconds;
							if (attackTimer >= MIRIZODifficultyEngine.GetValue(_rushCooldown))
							{
								BossState = MirrorCoreState.Idle;
							}
						}
					}
					break;
				case MirrorCoreState.Volley:
					// Phases 0–2 track the target's Y: the desired speed is 10% of the gap,
					// clamped to ±VerticalSpeed, and velocity eases 10% toward it. Y is then kept
					// 256 px from the top and bottom walls.
					if (attackPhase <= 2)
					{// follow player Y movement closely
						float newSpeed_Y = MathHelper.Clamp(MathHelper.Lerp(Center.Y, PlayerTarget.Center.Y, 0.1f) - Center.Y, -MIRIZODifficultyEngine.GetValue(_volleyVerticalSpeed), MIRIZODifficultyEngine.GetValue(_volleyVerticalSpeed));

						velocity.X = 0;
						velocity.Y = MathHelper.Lerp(Velocity.Y, newSpeed_Y, 0.1f * MIRIZOTimeEngine.TimeSpeed);
						center.Y = MathHelper.Clamp(Center.Y, BossRoom_MinY + 256, BossRoom_MaxY - 256);
					}

					if (attackPhase == 0)
					{
						// Clears all glows and then lights a new set, so each volley starts from a
						// known state.
						for (int i = 0; i < cannonGlowList.Count; i++)
							cannonGlowList[i] = ReflectType.Unreflectable;

						ReflectType newReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
						if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
							newReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
						if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_volleyChanceOfAllCannons)))
						{
							for (int i = 0; i < cannonGlowList.Count; i++)
								cannonGlowList[i] = newReflectType;
							// Random.Next(0,5) clears one of the five, so four cannons stay lit.
							cannonGlowList[Game1.RandomNumber.Next(0, 5)] = ReflectType.Unreflectable;
						}
						else
						{
							// Random.Next(1,4) gives 1 to 3, so the lit trio is cannons 0–2, 1–3
							// or 2–4 and never runs off either end of the list.
							int firstCannon = Game1.RandomNumber.Next(1, 4);
							cannonGlowList[firstCannon - 1] = newReflectType;
							cannonGlowList[firstCannon] = newReflectType;
							cannonGlowList[firstCannon + 1] = newReflectType;
						}

						GetNewPlayerTarget();

						attackPhase++;
						attackTimer = 0;
					}
					else if (attackPhase == 1)
					{// wait for the glowing for a bit
						attackTimer += elapsedTimeMilliseconds;
						if (attackTimer >= MIRIZODifficultyEngine.GetValue(_volleyWarmup))
						{
							shotCounter = MIRIZODifficultyEngine.GetValue(_volleyNumberOfVolleys);
							// Starting shotTimer above every TimeBetweenVolleys value makes the
							// first volley fire on the first update of phase 2.
							shotTimer = 9999;
							attackPhase++;
							attackTimer = 0;
						}
					}
					else if (attackPhase == 2)
					{// fire volleys
						shotTimer += elapsedTimeMilliseconds;

						if (shotTimer >= MIRIZODifficultyEngine.GetValue(_volleyTimeBetweenVolleys))
						{
							// fire the front cannons that are glowing.
							Vector2 firePos = Vector2.Zero;
							// Fires only the lit cannons, each with its own colour from
							// cannonGlowList.
							for (int c = 0; c < cannonGlowList.Count; c++)
							{
								if (cannonGlowList[c] == ReflectType.Unreflectable)
									continue;
								switch (c)
								{
									case 0: firePos = frontCannonT_Position; break;
									case 1: firePos = frontCannonTM_Position; break;
									case 2: firePos = frontCannonM_Position; break;
									case 3: firePos = frontCannonBM_Position; break;
									case 4: firePos = frontCannonB_Position; break;
								}

								// The muzzle is offset 32 px along the rotated facing direction;
								// the aim point is a fixed 512 px to the left of it, so volley
								// shots travel straight left.
								firePos += Vector2.Transform(new Vector2(-32, 0), Matrix.CreateRotationZ(rotationRad));
								FireBullet(firePos, firePos + new Vector2(-512, 0), false, MIRIZODifficultyEngine.GetValue(_volleyShotSpeed), BulletStyle.Blast96, cannonGlowList[c], 0, string.Empty, true);
							}
							MIRIZOAudioEngine.PlaySound("Mirror Core MK2 Triple Shot", Center, 1, -99, true);
							Game1.Camera.Shake(14, 0.97f);

							// Lights the next volley's cannons right after firing so the player
							// sees them during the gap. After the final volley these glows are
							// cleared again below.
							for (int i = 0; i < cannonGlowList.Count; i++)
								cannonGlowList[i] = ReflectType.Unreflectable;

							ReflectType newReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
							if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
								newReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
							if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_volleyChanceOfAllCannons)))
							{
								for (int i = 0; i < cannonGlowList.Count; i++)
									cannonGlowList[i] = newReflectType;
								cannonGlowList[Game1.RandomNumber.Next(0, 5)] = ReflectType.Unreflectable;
							}
							else
							{
								int firstCannon = Game1.RandomNumber.Next(1, 4);
								cannonGlowList[firstCannon - 1] = newReflectType;
								cannonGlowList[firstCannon] = newReflectType;
								cannonGlowList[firstCannon + 1] = newReflectType;
							}

							shotTimer = 0;
							shotCounter--;
						}


						if (shotCounter <= 0)
						{
							for (int i = 0; i < cannonGlowList.Count; i++)
								cannonGlowList[i] = ReflectType.Unreflectable;
							attackPhase++;
							attackTimer = 0;
						}
					}
					else
					{// slowly go back to idle position
						// Returns slowly to idle with glows off, then waits out the cooldown.
						Velocity = Vector2.Zero;

						center = Vector2.Lerp(center, idlePosition, 0.025f * MIRIZOTimeEngine.TimeSpeed);
						for (int i = 0; i < cannonGlowList.Count; i++)
							cannonGlowList[i] = ReflectType.Unreflectable;
						attackTimer += elapsedTimeMilliseconds;
						if (attackTimer > MIRIZODifficultyEngine.GetValue(_volleyCooldown))
							BossState = MirrorCoreState.Idle;
					}
					break;
				case MirrorCoreState.Missiles:
					// Eases toward the idle position on every update of this state, including
					// while missiles are in flight.
					center = Vector2.Lerp(center, idlePosition, 0.1f * MIRIZOTimeEngine.TimeSpeed);
					if (attackPhase == 0)
					{// play the warning, then wait
						// The sound plays once because attackTimer is set to 1, which fails the
						// check from then on.
						if (attackTimer <= 0)
						{
							MIRIZOAudioEngine.PlaySound("Mirror Core MK2 Missile Warning", Center, 1, -99, false);
							attackTimer = 1;
						}

						attackTimer += elapsedTimeMilliseconds;
						if (attackTimer >= MIRIZODifficultyEngine.GetValue(_missilesWarmUp))
						{
							// Snapping to the vertical centre makes both missiles launch from a
							// fixed height.
							center.Y = BossRoom_CenterY;
							attackPhase++;
							attackTimer = 0;
						}

					}
					else if (attackPhase == 1)
					{// shoot missiles
						// The seat positions include the draw-only shake, wobble and flinch
						// offsets, so these are subtracted to spawn each missile relative to
						// Center. The offset of 9999 is clamped to 96 at the end of this update,
						// then slides back at 3 per update (32 updates at TimeSpeed 1), showing
						// the reload.
						B_MirrorCoreII_Missile m1 = MIRIZOEntityEngine.MakeGenericEntity<B_MirrorCoreII_Missile>(loadedMissileT_Position - ShakeVector - offsetVector - FlinchVector, Vector2.Zero);
						m1.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
						loadedMissileT_xOffset = 9999;
						m1 = MIRIZOEntityEngine.MakeGenericEntity<B_MirrorCoreII_Missile>(loadedMissileB_Position - ShakeVector - offsetVector - FlinchVector, Vector2.Zero);
						m1.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
						loadedMissileB_xOffset = 9999;
						MIRIZOAudioEngine.PlaySound("Mirror Core MK2 Shoot Missiles Vocal", Center, 1, -99, false);
						Game1.Camera.Shake(40, 0.95f);

						attackPhase++;
						attackTimer = 0;
					}
					else if (MIRIZOEntityEngine.FindAllActive<B_MirrorCoreII_Missile>().Count <= 0)
					{
						// Time builds up only on updates when no missile is active, so the
						// cooldown starts after the last missile is gone.
						attackTimer += elapsedTimeMilliseconds;
						if (attackTimer >= MIRIZODifficultyEngine.GetValue(_missilesCooldown))
							BossState = MirrorCoreState.Idle;
					}
					break;
				case MirrorCoreState.Spam:
					// Phase 0 is the wind-up: the turning sound fades in, the body tilts toward
					// -MaxRotation, and the shake builds to a maximum of 12.
					if (attackPhase == 0)
					{
						if (attackTimer == 0)
						{
							MIRIZOAudioEngine.PlaySound("Mirror Core MK2 Bullet Pattern Change", Center, 1, -99, false);
							attackTimer = 1;
						}
						loopingCue_turning.Volume = MathHelper.Lerp(loopingCue_turning.Volume, 1, 0.05f);
						rotationRad = MathHelper.Lerp(rotationRad, MathHelper.ToRadians(-MIRIZODifficultyEngine.GetValue(_spamMaxRotationInDegrees)), 0.045f * MIRIZOTimeEngine.TimeSpeed);

						ShakeIntensity = MathHelper.Clamp(ShakeIntensity + 0.5f * MIRIZOTimeEngine.TimeSpeed, 0, 12);

						// The clamp keeps shotTimer between 0 and one interval. Each time it
						// fills, all five glows flicker to random Purple or Yellow as a warning.
						shotTimer = MathHelper.Clamp(shotTimer + elapsedTimeMilliseconds, 0, MIRIZODifficultyEngine.GetValue(_spamTimeBetweenShots));
						if (shotTimer >= MIRIZODifficultyEngine.GetValue(_spamTimeBetweenShots))
						{
							for (int i = 0; i < cannonGlowList.Count; i++)
							{
								cannonGlowList[i] = ReflectType.Purple;
								if (MIRIZOUtility.GetRandomBool())
									cannonGlowList[i] = ReflectType.Yellow;
							}
							shotTimer = 0;
						}

						attackTimer += elapsedTimeMilliseconds;
						if (attackTimer > MIRIZODifficultyEngine.GetValue(_spamWarmUp))
						{
							shotTimer = 0;
							// A value of -1 matches no cannon, so the first shot may come from any
							// of the five.
							shotCounter = -1;
							attackPhase++;
							attackTimer = 0;
						}
					}
					else if (attackPhase >= 1 && attackPhase <= 2)
					{
						// Phases 1 and 2 fire one shot per interval while the body rotates.
						ShakeIntensity = 15;
						loopingCue_turning.Volume = MathHelper.Lerp(loopingCue_turning.Volume, 1, 0.05f);
						shotTimer += elapsedTimeMilliseconds;
						if (shotTimer >= MIRIZODifficultyEngine.GetValue(_spamTimeBetweenShots))
						{
							for (int i = 0; i < cannonGlowList.Count; i++)
							{
								// Each cannon gets its own colour roll, and the fired cannon's
								// colour becomes its bullet's colour.
								cannonGlowList[i] = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
								if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
									cannonGlowList[i] = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
							}

							int oldShotCounter = shotCounter;

							// There are five choices, so rerolling until the pick differs from the
							// previous cannon always ends.
							while (oldShotCounter == shotCounter)
							{ // do not fire a shot from the same cannon twice in a row, ever
								shotCounter = Game1.RandomNumber.Next(0, 5);
							}

							Vector2 firePos = Vector2.Zero;

							switch (shotCounter)
							{
								case 0: firePos = frontCannonT_Position; break;
								case 1: firePos = frontCannonTM_Position; break;
								case 2: firePos = frontCannonM_Position; break;
								case 3: firePos = frontCannonBM_Position; break;
								case 4: firePos = frontCannonB_Position; break;
							}

							firePos += Vector2.Transform(new Vector2(-32, 0), Matrix.CreateRotationZ(rotationRad));
							// The direction is (-1,0) rotated by the current angle, so the shots
							// fan out as the body sweeps.
							FireBullet(firePos, firePos + Vector2.Transform(new Vector2(-1, 0), Matrix.CreateRotationZ(rotationRad)), false, MIRIZODifficultyEngine.GetValue(_spamShotSpeed), BulletStyle.Blast96, cannonGlowList[shotCounter], 0, "AUTO", true);


							shotTimer = 0;
						}

						if (attackPhase == 1)
						{
							// go up
							float targetRotation = MathHelper.ToRadians(MIRIZODifficultyEngine.GetValue(_spamMaxRotationInDegrees));

							// The step is 10% of the remaining angle, clamped to between 0 and
							// MaxRotationSpeed. Example: from -40° toward +40°, 10% is 8°, capped
							// at 0.4° per update, so the sweep takes about 200 updates.
							float rotationDifference = MathHelper.Clamp(MathHelper.Lerp(rotationRad, targetRotation, 0.1f) - rotationRad, 0, MathHelper.ToRadians(MIRIZODifficultyEngine.GetValue(_spamMaxRotationSpeedDeg)));
							rotationRad += rotationDifference * MIRIZOTimeEngine.TimeSpeed;

							if (Math.Abs(rotationRad - targetRotation) < MathHelper.ToRadians(1) * MIRIZOTimeEngine.TimeSpeed)
							{
								attackPhase++;
								attackTimer = 0;
								// When FullSweep is false the downward sweep (phase 2) is skipped
								// and the attack goes straight to the 500 ms hold.
								if (!MIRIZODifficultyEngine.GetValue(_spamFullSweep))
									attackPhase = 3;
							}
						}
						else if (attackPhase == 2)
						{
							// go down
							float targetRotation = MathHelper.ToRadians(-MIRIZODifficultyEngine.GetValue(_spamMaxRotationInDegrees));

							// Mirror of the upward sweep, with the step clamped to the negative
							// range.
							float rotationDifference = MathHelper.Clamp(MathHelper.Lerp(rotationRad, targetRotation, 0.1f) - rotationRad, -MathHelper.ToRadians(MIRIZODifficultyEngine.GetValue(_spamMaxRotationSpeedDeg)), 0);
							rotationRad += rotationDifference * MIRIZOTimeEngine.TimeSpeed;

							if (Math.Abs(rotationRad - targetRotation) < MathHelper.ToRadians(1) * MIRIZOTimeEngine.TimeSpeed)
							{
								attackPhase++;
								attackTimer = 0;
							}
						}

					}
					else if (attackPhase == 3)
					{
						// Holds the final angle for 500 ms without firing, then clears the glows.
						attackTimer += elapsedTimeMilliseconds;
						if (attackTimer >= 500)
						{
							for (int i = 0; i < cannonGlowList.Count; i++)
								cannonGlowList[i] = ReflectType.Unreflectable;

							attackTimer = 0;
							attackPhase++;
						}
					}
					else
					{
						// Fades the turning sound, levels the body and returns to Idle after the
						// cooldown.
						loopingCue_turning.Volume = MathHelper.Lerp(loopingCue_turning.Volume, 0, 0.05f);
						rotationRad = MathHelper.Lerp(rotationRad, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed);
						attackTimer += elapsedTimeMilliseconds;
						if (attackTimer >= MIRIZODifficultyEngine.GetValue(_spamCooldown))
							BossState = MirrorCoreState.Idle;
					}

					// muh float forward, float backward

					{
						// Same steering as in Idle but slower, with a wider two-tile wall margin
						// and no pushing toward the players, so the core keeps drifting while it
						// sprays.
						float followSpeed = 5;
						Vector2 targetPlayerPos_Y = idlePosition;
						targetPlayerPos_Y.Y = idleTargetY;

						Vector2 move_Y = Vector2.Lerp(Center, targetPlayerPos_Y, 0.075f) - Center;

						if (move_Y.Length() >= followSpeed)
							move_Y = MIRIZOUtility.SafeNormalize(move_Y) * followSpeed;
						center += move_Y * MIRIZOTimeEngine.TimeSpeed;

						if ((Center - targetPlayerPos_Y).Length() < 4 * MIRIZOTimeEngine.TimeSpeed)
						{
							int randMin = BossRoom_CenterY + Game1.TileSize;
							int randMax = BossRoom_CenterY - Game1.TileSize;
							if (Center.Y > BossRoom_CenterY)
								randMin = BossRoom_MinY + Height / 2 + Game1.TileSize * 2;
							else
								randMax = BossRoom_MaxY - Height / 2 - Game1.TileSize * 2;

							idleTargetY = Game1.RandomNumber.Next(randMin, randMax);
						}
					}

					break;
				case MirrorCoreState.Tunnel:
					// Phase 0 sets up all tunnels: resets the colour window, sets a random
					// vertical speed, and lights the outer four cannons.
					if (attackPhase == 0)
					{//determine colour
						for (int i = 0; i < reflectTypeHistoryList.Count; i++)
							reflectTypeHistoryList[i] = ReflectType.Unreflectable;

						shotCounter = 0;
						// The negative start delays the first salvo by the warm-up time, because
						// shots fire only once shotTimer reaches TimeBetweenBullets.
						shotTimer = -MIRIZODifficultyEngine.GetValue(_tunnelWarmUp);
						velocity.Y = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_tunnelMoveSpeedYMin), MIRIZODifficultyEngine.GetValue(_tunnelMoveSpeedYMax));
						// Starts moving toward the side where idleTargetY lies.
						if (idleTargetY < Center.Y)
							velocity.Y *= -1;

						ReflectType newReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
						if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
							newReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);

						// Cannon 2 (the middle one) stays dark, leaving the gap that forms the
						// tunnel.
						cannonGlowList[0] = newReflectType;
						cannonGlowList[1] = newReflectType;
						cannonGlowList[3] = newReflectType;
						cannonGlowList[4] = newReflectType;
						addReflectTypeToHistory(newReflectType);

						attackPhase++;
						attackTimer = 0;
					}
					else if (attackPhase <= MIRIZODifficultyEngine.GetValue(_tunnelCount))
					{// fire cannon tunnel
						// Bounces when the body comes within 80 px of the top or bottom wall while
						// moving toward it. The new direction comes from which half of the room
						// the core is in, so it always points away from the nearer wall.
						if (Velocity.Y < 0 && MinY - 80 < BossRoom_MinY || Velocity.Y > 0 && MaxY + 80 > BossRoom_MaxY)
						{// bounce off top or bottom of the room
							velocity.Y = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_tunnelMoveSpeedYMin), MIRIZODifficultyEngine.GetValue(_tunnelMoveSpeedYMax));
							if (Center.Y > BossRoom_CenterY)
								velocity.Y *= -1;
							MIRIZOAudioEngine.PlaySound("Mirror Core MK2 Death Bounce", Center, 0.9f, -99, true);

						}

						if (shotCounter < MIRIZODifficultyEngine.GetValue(_tunnelBulletsPerTunnel))
						{
							shotTimer += elapsedTimeMilliseconds;
							if (shotTimer >= MIRIZODifficultyEngine.GetValue(_tunnelTimeBetweenBullets))
							{
								// One salvo is four bullets: the outer pair straight from their
								// muzzles and the inner pair moved 32 px outward, all heading
								// left. cannonGlowList[0] colours every bullet because all four
								// lit cannons are always set together.
								FireBullet(frontCannonT_Position, frontCannonT_Position - new Vector2(512, 0), false, MIRIZODifficultyEngine.GetValue(_tunnelBulletSpeed), BulletStyle.Blast96, cannonGlowList[0], 0, "AUTO", true);
								FireBullet(frontCannonTM_Position + new Vector2(0, -32), frontCannonTM_Position + new Vector2(-512, -32), false, MIRIZODifficultyEngine.GetValue(_tunnelBulletSpeed), BulletStyle.Blast96, cannonGlowList[0], 0, "AUTO", true);
								FireBullet(frontCannonBM_Position + new Vector2(0, 32), frontCannonBM_Position + new Vector2(-512, 32), false, MIRIZODifficultyEngine.GetValue(_tunnelBulletSpeed), BulletStyle.Blast96, cannonGlowList[0], 0, "AUTO", true);
								FireBullet(frontCannonB_Position, frontCannonB_Position - new Vector2(512, 0), false, MIRIZODifficultyEngine.GetValue(_tunnelBulletSpeed), BulletStyle.Blast96, cannonGlowList[0], 0, "AUTO", true);
								shotCounter++;
								shotTimer = 0;
							}
						}
						else
						{
							// Runs once per gap between tunnels: the timer is set to 1 so the next
							// colour is chosen only once.
							if (attackTimer <= 0)
							{
								attackTimer = 1;

								ReflectType newReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
								if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
									newReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);

								bool repeatCountFull = true;
								foreach (ReflectType r in reflectTypeHistoryList)
								{
									if (r != newReflectType)
									{
										repeatCountFull = false;
										break;
									}
								}

								// The flip is written directly as Purple to Yellow and anything
								// else to Purple.
								if (repeatCountFull) // if the colour has been repeated too many times, pick the other one
								{
									if (newReflectType == ReflectType.Purple)
										newReflectType = ReflectType.Yellow;
									else
										newReflectType = ReflectType.Purple;
								}

								addReflectTypeToHistory(newReflectType);

								cannonGlowList[0] = newReflectType;
								cannonGlowList[1] = newReflectType;
								cannonGlowList[3] = newReflectType;
								cannonGlowList[4] = newReflectType;

								// After the last tunnel there is no next one, so the glows go out.
								if (attackPhase == MIRIZODifficultyEngine.GetValue(_tunnelCount))
								{
									for (int i = 0; i < cannonGlowList.Count; i++)
										cannonGlowList[i] = ReflectType.Unreflectable;
								}
							}

							attackTimer += elapsedTimeMilliseconds;
							if (attackTimer >= MIRIZODifficultyEngine.GetValue(_tunnelTimeBetweenTunnels))
							{
								// shotTimer returns to 0 rather than to the warm-up value, so
								// later tunnels start after one bullet interval.
								shotCounter = 0;
								shotTimer = 0;
								attackTimer = 0;
								attackPhase++;
							}
						}
					}
					else
					{// go back to idle phase
						// Velocity is zeroed so that the tunnel's vertical motion stops while the
						// core eases back to idle.
						Velocity = Vector2.Zero;
						center = Vector2.Lerp(center, idlePosition, 0.025f * MIRIZOTimeEngine.TimeSpeed);
						attackTimer += elapsedTimeMilliseconds;
						if (attackTimer > MIRIZODifficultyEngine.GetValue(_tunnelCooldown))
						{
							Velocity = Vector2.Zero;
							BossState = MirrorCoreState.Idle;
						}
					}
					break;
				case MirrorCoreState.Reflected:
					// Phase 0 flies at the reflected velocity, bouncing between walls, until the
					// core is 1024 px past the right side of the view.
					if (attackPhase == 0)
					{// bounce around until the core flies far past the right side of the view
						extraUpdates = 1;
						// attackTimer now stores the spin speed in degrees per update, starting at
						// 1.
						if (attackTimer < 1)
							attackTimer = 1;

						// Bounces when within 256 px of a wall while moving toward it. Each bounce
						// costs 16 health and speeds the spin by 4, up to 16.
						if (Velocity.Y < 0 && Center.Y < BossRoom_MinY + 256 || Velocity.Y > 0 && Center.Y > BossRoom_MaxY - 256)
						{// bounce off top or bottom of the room
							velocity.Y *= -1;
							Game1.Camera.Shake(64, 0.95f);

							TakeReflectedDamage(16, false);
							MIRIZOAudioEngine.PlaySound("Mirror Core MK2 Death Bounce", Center, 1, -99, true);
							attackTimer = MathHelper.Clamp(attackTimer + 4, 1, 16);

						}
						rotationRad += MathHelper.ToRadians(attackTimer) * MIRIZOTimeEngine.TimeSpeed;

						// Once the core is far past the view, it explodes once, takes 11% of
						// MaxHealth (440 for a MaxHealth of 4000) and is parked off screen.
						if (MinX > Game1.Camera.ViewArea.Right + 1024)
						{
							Boss.MakeParticle_FinalExplosion(new Vector2(MathHelper.Clamp(Center.X, BossRoom_MinX - 256, BossRoom_MaxX + 256), BossRoom_CenterY), true, 256, true, MathHelper.ToRadians(-90), true, false);
							TakeReflectedDamage((int)(MaxHealth * 0.11f), true);
							Game1.Camera.Shake(64, 0.95f);
							velocity = Vector2.Zero;
							center.X = Game1.Camera.ViewArea.Right + 800;
							attackPhase++;
							attackTimer = 0;
						}
					}
					else if (attackPhase == 1)
					{
						// Stays hidden far off map for one second.
						center = new Vector2(-9999);
						attackTimer += elapsedTimeMilliseconds;
						if (attackTimer >= 1000)
						{
							// Re-enters from 320 px right of the view at idle height, then eases
							// in. The state returns to Idle once it is within 64 px (scaled by
							// TimeSpeed) of the idle position.
							center = new Vector2(Game1.Camera.ViewArea.Right + 320, idlePosition.Y);
							attackTimer = 0;
							attackPhase++;
						}
					}
					else
					{
						rotationRad = 0;
						center = Vector2.Lerp(center, idlePosition, 0.1f * MIRIZOTimeEngine.TimeSpeed);

						if ((Center - idlePosition).Length() < 64 * MIRIZOTimeEngine.TimeSpeed)
						{
							BossState = MirrorCoreState.Idle;
						}
					}
					break;
				default:
					break;
			}
			// base.Update runs after the state logic, so velocities set above take effect this
			// same update.
			base.Update(elapsedTimeMilliseconds);
			updateLoopingCues();

			// 288 px is half the 384 px height plus 96, so the effects start when the body comes
			// within 96 px of the top or bottom wall.
			if (Center.Y < BossRoom_MinY + 288 || Center.Y > BossRoom_MaxY - 288)
			{
				scrapeParticleTimer += elapsedTimeMilliseconds;
				// Spawns a scrape particle about every 41 ms at the wall being touched, 128 px
				// right of Center and jittered by up to 16 px.
				if (scrapeParticleTimer >= 41)
				{
					Vector2 spawnPosition_particle = new Vector2(Center.X + 128, BossRoom_MinY);
					if (Center.Y > BossRoom_CenterY)
						spawnPosition_particle.Y = BossRoom_MaxY;
					spawnPosition_particle += MIRIZOUtility.GetRandomVector2() * 16;

					MIRIZOParticleEngine.GetInstance().MakeParticle(spawnPosition_particle, new Vector2(-28, 0), 0, new Rectangle(26, 26, 26, 26), null, Color.White, 255, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0, 4, 1.025f, 28, 7, true, 0, -1, false, false);
					scrapeParticleTimer = 0;
				}

				loopingCue_rumble.Volume = MathHelper.Lerp(loopingCue_rumble.Volume, 1, 0.1f);
				ShakeIntensity = 24;
				Game1.Camera.Shake(18, 0.925f);
			}
			else
			{
				loopingCue_rumble.Volume = MathHelper.Lerp(loopingCue_rumble.Volume, 0, 0.1f);
				scrapeParticleTimer = 0;
			}

			// Slides each loaded missile back toward its seat by 3 px per update, clamped to
			// 0..96.
			loadedMissileT_xOffset = MathHelper.Clamp(loadedMissileT_xOffset - 3 * MIRIZOTimeEngine.TimeSpeed, 0, 96);
			loadedMissileB_xOffset = MathHelper.Clamp(loadedMissileB_xOffset - 3 * MIRIZOTimeEngine.TimeSpeed, 0, 96);

			// Moves the hitboxes every update so they follow position and rotation; suppressing
			// them parks them far off map.
			if (suppressHitboxes)
			{
				hb_top.Teleport(new Vector2(-9999));
				hb_bottom.Teleport(new Vector2(-9999));
				hb_frontT.Teleport(new Vector2(-9999));
				hb_frontTM.Teleport(new Vector2(-9999));
				hb_frontM.Teleport(new Vector2(-9999));
				hb_frontBM.Teleport(new Vector2(-9999));
				hb_frontB.Teleport(new Vector2(-9999));
			}
			else
			{
				hb_top.Teleport(hb_top_Position);
				hb_bottom.Teleport(hb_bottom_Position);
				hb_frontT.Teleport(hb_frontT_Position);
				hb_frontTM.Teleport(hb_frontTM_Position);
				hb_frontM.Teleport(hb_frontM_Position);
				hb_frontBM.Teleport(hb_frontBM_Position);
				hb_frontB.Teleport(hb_frontB_Position);
			}

			// Wraps at 80 ms to drive the two-frame blink read by cannonGlowFrameX.
			cannonGlowTimer += elapsedTimeMilliseconds;
			if (cannonGlowTimer > 80)
				cannonGlowTimer = 0;

			// Once the wobble reaches its target, a new random target within 12 px is chosen,
			// which keeps the body drifting.
			if ((offsetVector - targetOffsetVector).Length() < 2 * MIRIZOTimeEngine.TimeSpeed)
				targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 12;

			offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.075f * MIRIZOTimeEngine.TimeSpeed);
		}
		/// <summary>
		/// Any perfect reflect strips every colour. Only an accurate reflect during the charge
		/// (Rush phase 3) throws the core into Reflected.
		/// </summary>
		public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
		{
			ReflectType = ReflectType.Unreflectable;
			hb_frontT.ReflectType = ReflectType.Unreflectable;
			hb_frontTM.ReflectType = ReflectType.Unreflectable;
			hb_frontM.ReflectType = ReflectType.Unreflectable;
			hb_frontBM.ReflectType = ReflectType.Unreflectable;
			hb_frontB.ReflectType = ReflectType.Unreflectable;

			if (BossState == MirrorCoreState.Rush && attackPhase == 3 && MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, Velocity))
			{
				BossState = MirrorCoreState.Reflected;
				GameState_Playing.GetInstance().AddLagFrames(4);
				velocity = reflectDirection;
				// Forces a rightward component of at least 0.75 and renormalises; a direction that
				// already meets that is used as given. Example: (0.2,-0.98) becomes (0.75,-0.98),
				// normalises to about (0.61,-0.79), then ×30 gives about (18,-24).
				if (velocity.X < 0.75f)
				{
					velocity.X = 0.75f;
					velocity = MIRIZOUtility.SafeNormalize(velocity);
				}
				velocity *= 30;
				base.WasReflected_Perfect(reflectDirection, player);
			}
		}

		/// <summary>
		/// Plays the hit sound before the base class applies the damage.
		/// </summary>
		protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
		{
			MIRIZOAudioEngine.PlaySound("Mirror Core MK2 Get Hit", Center, 1, -99, false);
			base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
		}
		/// <summary>
		/// The outro entity takes over the death, given the room bounds. Missiles and bouncing
		/// bullets are killed and enemy bullets dismissed before the base death runs; death bullets
		/// fire only when a player made the kill.
		/// </summary>
		protected override void die(bool killedByPlayer = true)
		{
			// spawn the outro first
			B_MirrorCoreII_Outro outro = MIRIZOEntityEngine.MakeGenericEntity<B_MirrorCoreII_Outro>(Center, Vector2.Zero);

			outro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
			Game1.Camera.Shake(64, 0.925f);

			loopingCue_rumble.Volume = 0;
			loopingCue_turning.Volume = 0;

			// kill all associated enemies
			foreach (B_MirrorCoreII_Missile m in MIRIZOEntityEngine.FindAllActive<B_MirrorCoreII_Missile>())
			{
				m.KillMe();
			}
			foreach (EB_MirrorCoreII_BouncingBullet bb in MIRIZOEntityEngine.FindAllActive<EB_MirrorCoreII_BouncingBullet>())
			{
				bb.KillMe();
			}

			Boss.DismissEnemyBullets();
			if (killedByPlayer)
				fireDeathBullets(DeathBulletStyle.GiantBurst, ReflectType.Unreflectable, null);

			base.die(killedByPlayer);
		}

		/// <summary>
		/// The point at the body's centre line where the Rush colour warning particle appears.
		/// </summary>
		Vector2 reflectWarning_particleLocation
		{
			get
			{
				return Center + Vector2.Transform(new Vector2(-13, 0) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		/// <summary>
		/// Center plus the shake, wobble and flinch offsets; every body part is drawn relative to
		/// this, never to Center alone.
		/// </summary>
		Vector2 drawCenter
		{
			get
			{
				return Center + ShakeVector + offsetVector + FlinchVector;
			}
		}
		Vector2 core_Position
		{
			get
			{
				// The core sits 220 px behind the centre along the facing direction. It is drawn
				// unrotated because its sprite is the same at any angle.
				return drawCenter + Vector2.Transform(new Vector2(55, 0) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}
		/// <summary>
		/// Opacity of the red core grows as health falls. Example: at 25% health the alpha is 0.75
		/// × 255, which casts to 191.
		/// </summary>
		byte RedCoreAlpha
		{
			get
			{
				return (byte)((1 - ((float)Health / (float)MaxHealth)) * 255);
			}
		}
		Vector2 loadedMissileT_Position
		{
			get
			{
				// Unlike the hitbox offsets, these are not scaled by 4; an xOffset of 96 puts the
				// missile at local X 44 instead of -52.
				return drawCenter + Vector2.Transform(new Vector2(-52 + loadedMissileT_xOffset, -40), Matrix.CreateRotationZ(rotationRad));
			}
		}
		Vector2 loadedMissileB_Position
		{
			get
			{
				return drawCenter + Vector2.Transform(new Vector2(-52 + loadedMissileB_xOffset, 40), Matrix.CreateRotationZ(rotationRad));
			}
		}
		Vector2 missileCover_Position
		{
			get
			{
				return drawCenter + Vector2.Transform(new Vector2(5, 0) * 4, Matrix.CreateRotationZ(rotationRad));
			}
		}

		/// <summary>
		/// Glows are drawn first so the body covers their edges. Then come the body, the missiles
		/// under their cover, the core with its red overlay, and the front-colour overlay.
		/// </summary>
		public override void Draw(SpriteBatch spriteBatch)
		{
			drawCannonGlow(0, spriteBatch);
			drawCannonGlow(1, spriteBatch);
			drawCannonGlow(2, spriteBatch);
			drawCannonGlow(3, spriteBatch);
			drawCannonGlow(4, spriteBatch);

			// draw parts of the boss 
			spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(0, 0, 164, 160), Color.White, rotationRad, new Vector2(82, 80), 4, SpriteEffects.None, 0);
			// The missile sprite is turned a further -90° so it points along the body's facing.
			spriteBatch.Draw(spriteSheet, loadedMissileT_Position, new Rectangle(164, 96, 32, 26), Color.White, rotationRad - MathHelper.ToRadians(90), new Vector2(16, 13), 4, SpriteEffects.None, 0);
			spriteBatch.Draw(spriteSheet, loadedMissileB_Position, new Rectangle(164, 96, 32, 26), Color.White, rotationRad - MathHelper.ToRadians(90), new Vector2(16, 13), 4, SpriteEffects.None, 0);
			spriteBatch.Draw(spriteSheet, missileCover_Position, new Rectangle(164, 0, 54, 54), Color.White, rotationRad, new Vector2(27, 27), 4, SpriteEffects.None, 0);
			spriteBatch.Draw(spriteSheet, core_Position, new Rectangle(218, 0, 40, 40), Color.White, 0, new Vector2(20, 20), 4, SpriteEffects.None, 0);
			spriteBatch.Draw(spriteSheet, core_Position, new Rectangle(258, 0, 40, 40), new Color(255, 255, 255, (int)RedCoreAlpha), 0, new Vector2(20, 20), 4, SpriteEffects.None, 0);
			// The overlay row at Y 160 is selected and tinted by hb_frontM's reflect type. During
			// Rush all five front hitboxes share one colour, so the middle one stands for the
			// whole front.
			spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(hb_frontM.ReflectTextureOffset * 164, 160, 164, 160), hb_frontM.ReflectColour, rotationRad, new Vector2(82, 80), 4, SpriteEffects.None, 0);

			if (MIRIZOCheatEngine.DrawHitboxes)
			{
				hb_top.Draw(spriteBatch);
				hb_bottom.Draw(spriteBatch);
				hb_frontT.Draw(spriteBatch);
				hb_frontTM.Draw(spriteBatch);
				hb_frontM.Draw(spriteBatch);
				hb_frontBM.Draw(spriteBatch);
				hb_frontB.Draw(spriteBatch);
			}
			base.Draw(spriteBatch);
		}
		/// <summary>
		/// Draws one lit cannon's glow: unlit cannons are skipped, Yellow uses the strip at X 250
		/// and any other colour the strip at X 218, and each strip has two 16 px blink frames.
		/// </summary>
		void drawCannonGlow(int cannonGlowIndex, SpriteBatch spriteBatch)
		{
			if (cannonGlowList[cannonGlowIndex] == ReflectType.Unreflectable)
				return;
			int spriteSheetDrawOffset = 218;
			if (cannonGlowList[cannonGlowIndex] == ReflectType.Yellow)
				spriteSheetDrawOffset = 250;

			Vector2 cannonDrawPos = Center;

			switch (cannonGlowIndex)
			{
				case 0: cannonDrawPos = frontCannonT_Position; break;
				case 1: cannonDrawPos = frontCannonTM_Position; break;
				case 2: cannonDrawPos = frontCannonM_Position; break;
				case 3: cannonDrawPos = frontCannonBM_Position; break;
				case 4: cannonDrawPos = frontCannonB_Position; break;
			}
			// The glow gets the same flinch, shake and wobble offsets as drawCenter so it stays on
			// its cannon.
			spriteBatch.Draw(spriteSheet, cannonDrawPos + FlinchVector + ShakeVector + offsetVector, new Rectangle(spriteSheetDrawOffset + cannonGlowFrameX * 16, 40, 16, 16), Color.White, rotationRad, new Vector2(8, 8), 4, SpriteEffects.None, 0);
		}
	}
}
