/*
 * Runs a scripted boss entrance. The rider starts 800 units left of the room and glides to a spot
 * a quarter of the way from the room's left edge to its center. After about 400 ms it spawns a
 * B_RedSprite at the same point and removes itself. SetBossRoomDimensions must run before the
 * first Update, because it sets the start position that phase 0 moves from. Update advances the
 * phase, a random bop offset and two 50 ms frame counters, and Draw reads them to layer the
 * exhaust, bird, arm and rider sprites, mirrored depending on which side the player is on.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Bleed_II
{
	[Serializable]
    public class B_RedSprite_Intro : Boss
    {
		private Texture2D spriteSheet;

		/// <summary>
		/// Looping jet sound that is given the entity's position and speed every frame; its volume
		/// is set to 0 just before the handover so it does not keep playing after this entity dies.
		/// </summary>
		private MIRIZOAudioEngine.LoopingCue loopingCue_jet;

		//Passed Variables
		private int introPhase;
		/// <summary>
		/// In phase 0 this only works as a flag: it is set to 1 so the appear yell plays once. In
		/// phase 1 it adds up milliseconds.
		/// </summary>
		private float introTimer;

		//Other Variables
		private float animTimerRider;
		private int animFrameRiderX;
		private float exhaustAnimTimer;
		private int exhaustFrameY;
		/// <summary>
		/// Jitter used only for drawing and added to every sprite position; it eases toward
		/// targetOffsetVector, which is re-rolled as a random vector scaled by 8.
		/// </summary>
		private Vector2 offsetVector = Vector2.Zero;
		private Vector2 targetOffsetVector = Vector2.Zero;


		public B_RedSprite_Intro()
		{
			this.Width = 50;
			this.Height = 160;
			this.weight = 0f;
			this.ignoreAllCollisions = true;
			this.invincible = true;
			this.collidesWithEntities = false;
			this.collidesWithTiles = false;
		}
		protected override void loadContent()
		{
			this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/3_redSprite");
			base.loadContent();
		}

		//Public Methods
		public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
		{
			base.SetBossRoomDimensions(minX, maxX, minY, maxY); //This should almost always be called first!
			// The start position is read from BossRoom_MinX and BossRoom_CenterY, so it is only
			// valid once the base call has stored the room bounds.
			this.center = RIDER_INITIAL_POSITION;
		}

		//Additional Properties
		private Vector2 RIDER_INITIAL_POSITION
		{
			get { return new Vector2((float)BossRoom_MinX - 800, (float)BossRoom_CenterY); }
		}
		private Vector2 RIDER_FINAL_POSITION
		{
			get
			{
				// Example: with MinX 0 and CenterX 800, X is Lerp(0, 800, 0.25) = 200, on the
				// room's vertical center.
				return new Vector2
				(
					MathHelper.Lerp
					(
						(float)BossRoom_MinX,
						(float)BossRoom_CenterX,
						0.25f
					),
					(float)BossRoom_CenterY
				);
			}
		}
		
		public override void Initialize()
		{
			this.loopingCue_jet = MIRIZOAudioEngine.CreateLoopingCue("Red Sprite Board Loop", 0f, 0);

			this.introPhase = 0;
			this.introTimer = 0;

			base.Initialize(); //This should almost always be called last!
		}
		public override void Update(float elapsedTimeMilliseconds)
		{
			//Should always update
			this.loopingCue_jet.Update(this.Center, this.Velocity.Length(), 1f, 15f);

			MIRIZOStyleEngine.Persist(); //Ensure drawing priority

			//Intro Phases
			if (this.introPhase == 0) //Lerp To Position
			{
				if (this.introTimer <= 0)
				{
					this.introTimer = 1f;
					MIRIZOAudioEngine.PlaySound("Red Sprite Appear Yell", null, 0.95f, -99f, false);
				}

				// Each frame moves 7.5% of the remaining gap, capped at 12 units and scaled by
				// TimeSpeed. Starting 800+ units away the raw step is over 60, so it is clamped to
				// 12 until the gap drops below 160, after which it eases in.
				var vectorFacingTarget = Vector2.Lerp(this.center, RIDER_FINAL_POSITION, 0.075f) - this.center;
				if (vectorFacingTarget.Length() > 12)
					vectorFacingTarget = MIRIZOUtility.SafeNormalize(vectorFacingTarget) * 12;
				this.center += vectorFacingTarget * MIRIZOTimeEngine.TimeSpeed;
				float dist = (this.center - RIDER_FINAL_POSITION).Length();
				// The snap distance scales with TimeSpeed. Snapping to the exact target and
				// zeroing the timer lets phase 1 start its 400 ms count from zero.
				if (dist < 1f * MIRIZOTimeEngine.TimeSpeed)
				{
					this.center = RIDER_FINAL_POSITION;
					this.introPhase++;
					this.introTimer = 0;
				}
			}
			else
			{
				// Phase 1 holds still. After 400 ms it passes its own room bounds to the spawned
				// boss before registering it, then removes itself with die(false).
				this.introTimer += elapsedTimeMilliseconds;
				if (this.introTimer > 400)
				{
					this.loopingCue_jet.Volume = 0f;

					B_RedSprite _redSprite = MIRIZOEntityEngine.MakeGenericEntity<B_RedSprite>(this.center, Vector2.Zero);
					_redSprite.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);
					MIRIZOBossEngine.GetInstance().RegisterBoss(_redSprite);

					this.die(false);
				}
			}


			//Should always update
			base.Update(elapsedTimeMilliseconds);

			//Idle Bop
			var vectorFacingTargetOffset = this.offsetVector - this.targetOffsetVector;
			// Once the bop offset is within 1 unit of its target, a new random target is picked,
			// so the rider keeps drifting.
			if (vectorFacingTargetOffset.Length() < 1f)
				this.targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 8f;
			this.offsetVector = Vector2.Lerp(this.offsetVector, this.targetOffsetVector, 0.1f * MIRIZOTimeEngine.TimeSpeed);

			this.exhaustAnimTimer += elapsedTimeMilliseconds;
			// The exhaust cycles frames 0–2 and the rider frames 0–4, each advancing once per 50
			// ms. The timers reset to 0 rather than subtracting 50, so any overshoot is dropped.
			if (this.exhaustAnimTimer >= 50)
			{
				exhaustFrameY++;
				if (exhaustFrameY > 2)
					exhaustFrameY = 0;
				exhaustAnimTimer = 0;
			}

			this.animTimerRider += elapsedTimeMilliseconds;
			if (this.animTimerRider >= 50)
			{
				animFrameRiderX++;
				if (animFrameRiderX > 4)
					animFrameRiderX = 0;
				animTimerRider = 0;
			}
		}

		//Additional Properties
		private bool IsOnLeftSide
		{
			get
			{
				return this.Center.X < (float)this.BossRoom_CenterX;
			}
		}
		private SpriteEffects spriteEffects
		{
			get
			{
				// On the left half the sprite is unflipped unless the player is left of this
				// entity's MinX; on the right half it is flipped unless the player is right of
				// MaxX.
				if (this.IsOnLeftSide)
				{
					var playerCenter = Game1.Player.Center;
					if (playerCenter.X < MinX)
						return SpriteEffects.FlipHorizontally;
					else
						return SpriteEffects.None;
				} 
				else
				{
					if (Game1.Player.Center.X > MaxX)
						return SpriteEffects.None;
					else
						return SpriteEffects.FlipHorizontally;
				}
			}
		}
		private Vector2 transformVector
		{
			get
			{
				// Gives -1 on X when flipped, so the arm-socket and exhaust offsets mirror along
				// with the sprite.
				return (this.spriteEffects == SpriteEffects.None) ? Vector2.One : new Vector2(-1f, 1f);
			}
		}
		private float armRotation
		{
			get
			{
				return MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, Game1.Player.Center));
			}
		}
		private Vector2 armSocket
		{
			get
			{
				Vector2 a = new Vector2(0, 0);
				// Per-frame arm offsets in sprite-sheet pixels, later multiplied by the 4x draw
				// scale; frame 4 falls to the else branch.
				if (animFrameRiderX == 0)
					a = new Vector2(3, 0);
				else if (animFrameRiderX == 1)
					a = new Vector2(3, -1);
				else if (animFrameRiderX == 2)
					a = new Vector2(2, -1);
				else if (animFrameRiderX == 3)
					a = new Vector2(1, 0);
				else
					a = new Vector2(2, 0);

				return (this.Center + a * 4f * this.transformVector);
			}
		}
		private Vector2 birdPosition
		{
			get
			{
				return this.Center + new Vector2(0, 92);
			}
		}
		private Vector2 exhaustPosition
		{
			get
			{
				return this.birdPosition + new Vector2(-18, 3) * 4f * this.transformVector;
			}
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			// Later draws overlap earlier ones: exhaust, then bird, then arm, then rider. Source
			// rectangles are in sheet pixels drawn at 4x, and the arm's origin (24, 29) sits near
			// the bottom of its 48x32 frame, so it rotates toward the player about that point.
			spriteBatch.Draw(this.spriteSheet, this.exhaustPosition + this.offsetVector, new Rectangle(200, this.exhaustFrameY * 28, 72, 28), Color.White, 0f, new Vector2(36, 14), 4f, this.spriteEffects, 0f);
			spriteBatch.Draw(this.spriteSheet, this.birdPosition + this.offsetVector, new Rectangle(88, 86, 88, 38), Color.White, 0f, new Vector2(44, 19), 4f, this.spriteEffects, 0f);
			spriteBatch.Draw(this.spriteSheet, this.armSocket + this.offsetVector, new Rectangle(0, 54, 48, 32), Color.White, this.armRotation, new Vector2(24, 29), 4f, this.spriteEffects, 0f);
			spriteBatch.Draw(this.spriteSheet, this.Center + this.offsetVector, new Rectangle(animFrameRiderX * 40, 0, 40, 54), Color.White, 0f, new Vector2(20, 27), 4f, this.spriteEffects, 0f);
			base.Draw(spriteBatch);
		}
	}
}
