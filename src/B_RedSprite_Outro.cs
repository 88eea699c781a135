/*
 * Plays a boss death sequence. The rider flies 256 units from its spawn toward the room center
 * while a detached bird sprite arcs right, swings back left and explodes. If an active
 * PTF_3_WhaleCore exists, the core then fires eight attacks at this entity, and a final explosion
 * and yell end the sequence. SetBossRoomDimensions must be called after the entity is positioned,
 * because it derives the flight target and the bird's start from the current center. Update runs
 * an integer phase machine (fly, find core, shoot, wait for last shot, grace, finish), with
 * introTimer reused by each phase.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Bleed_II
{
    [Serializable]
    public class B_RedSprite_Outro : Boss
    {
		private Texture2D spriteSheet;

		//Passed Variables
		private Vector2 birdPosition = Vector2.Zero;
		/// <summary>
		/// Starts at (16, 3) and loses 0.75 X per scaled frame, so the bird first heads right, then
		/// curves back left while drifting down.
		/// </summary>
		private Vector2 birdVelocity = Vector2.Zero;
		private Vector2 targetPosition = Vector2.Zero;

		//Other Variables
		private float birdRotationRad;
		private float rotationRad;
		private PTF_3_WhaleCore whaleCore;
		/// <summary>
		/// The most recent attack returned by the core; phase 3 waits until it is null or no longer
		/// alive.
		/// </summary>
		private WE_3_WhaleCoreAttack lastAttack;

		private float introTimer;
		private int introPhase;
		private int shotCounter = 0;

		private float bodyAnimTimer;
		private int bodyAnimFrameX;


		public B_RedSprite_Outro()
		{
			this.Width = 64;
			this.Height = 64;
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
				// Flips the sprites on the right half of the room; transformVector gives -1 X in
				// the same case, so the lean below also mirrors.
				return (!this.IsOnLeftSide) ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
			}
		}
		private Vector2 transformVector
		{
			get
			{
				return (!this.IsOnLeftSide) ? new Vector2(-1f, 1f) : Vector2.One;
			}
		}
		private float targetRotationRad
		{
			get
			{
				// Example: on the left side the lean is -30°; on the right side transformVector.X
				// is -1, so it becomes +30°. rotationRad eases 5% toward this each scaled frame.
				return MathHelper.ToRadians(-30f) * this.transformVector.X;
			}
		}

		//Public Methods
		public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
		{
			base.SetBossRoomDimensions(minX, maxX, minY, maxY); //This should almost always be called first!
			// The target is 256 units from the current center, in the direction of the room
			// center, so the entity must already be placed at its spawn point.
			this.targetPosition = this.center + MIRIZOUtility.NormalizedVectorFacingTarget(this.center, new Vector2((float)this.BossRoom_CenterX, (float)this.BossRoom_CenterY)) * 256f;
			// The bird starts 92 units below the center, the same offset the intro uses for its
			// bird, so the two line up at the handover.
			this.birdPosition = this.center + new Vector2(0, 92);
			this.birdVelocity = new Vector2(16, 3);
		}
		public override void Initialize()
		{
			this.introTimer = 0;
			this.introPhase = 0;
			this.shotCounter = 0;

			this.rotationRad = 0;
			this.birdRotationRad = 0;

			this.whaleCore = null;
			this.lastAttack = null;

			base.Initialize(); //This should almost always be called last!
		}
		public override void Update(float elapsedTimeMilliseconds)
		{
			MIRIZOStyleEngine.Persist(); //Ensure drawing priority

			//Should always update
			this.rotationRad = MathHelper.Lerp(this.rotationRad, this.targetRotationRad, 0.05f * MIRIZOTimeEngine.TimeSpeed);
			// Vector2.Zero marks the bird as gone, which stops this motion once the explosion
			// below clears it.
			if (this.birdPosition != Vector2.Zero)
			{
				this.birdRotationRad += MathHelper.ToRadians(2f) * MIRIZOTimeEngine.TimeSpeed;
				this.birdVelocity.X -= 0.75f * MIRIZOTimeEngine.TimeSpeed;
				this.birdPosition += this.birdVelocity * MIRIZOTimeEngine.TimeSpeed;

				// The bird explodes only once it moves left faster than 20 units per frame and is
				// left of the midpoint between the room's left edge and its center. Velocity X
				// falls from 16 past -20 after more than 48 scaled frames (36 / 0.75).
				if (this.birdVelocity.X < -20f && this.birdPosition.X < MathHelper.Lerp((float)this.BossRoom_MinX, (float)this.BossRoom_CenterX, 0.5f))
				{
					Boss.MakeParticle_FinalExplosion(this.birdPosition, false, 256);

					//Hide Eye+Bird body
					this.birdPosition = Vector2.Zero;
					this.birdVelocity = Vector2.Zero;
				}
			}

			if (this.introPhase == 0) //Fly Away
			{
				// Setting the timer to 1 makes these sounds play only on the first frame of phase
				// 0.
				if (this.introTimer <= 0)
				{
					this.introTimer = 1f;
					MIRIZOAudioEngine.PlaySound("Red Sprite DEATH Board fly away", new Vector2?(this.Center));
					MIRIZOAudioEngine.PlaySound("Red Sprite DEATH Yell part1", new Vector2?(this.Center), 1f, -99f, true);
				}

				// Each frame moves 10% of the gap, capped at 16 units. There is no snap, so the
				// phase changes once the rider is within 2 × TimeSpeed of the target.
				var vectorFacingTarget = Vector2.Lerp(this.center, this.targetPosition, 0.1f) - this.center;
				if (vectorFacingTarget.Length() > 16)
					vectorFacingTarget = MIRIZOUtility.SafeNormalize(vectorFacingTarget) * 16;
				this.center += vectorFacingTarget * MIRIZOTimeEngine.TimeSpeed;
				float dist = (this.center - this.targetPosition).Length();
				if (dist < 2f * MIRIZOTimeEngine.TimeSpeed)
				{
					this.introPhase++;
					this.introTimer = 0;
				}
			}
			else if (this.introPhase == 1) //Wait For Core
			{
				// The first element of the active list is taken after 400 ms. If none exists,
				// whaleCore stays null and phase 2 skips ahead at once.
				if (this.whaleCore != null && this.whaleCore.Alive)
					this.whaleCore.PlayAnimation(2, 800);

				this.introTimer += elapsedTimeMilliseconds;
				if (this.introTimer >= 400)
				{
					if (MIRIZOEntityEngine.FindAllActive<PTF_3_WhaleCore>().Count > 0)
						this.whaleCore = MIRIZOEntityEngine.FindAllActive<PTF_3_WhaleCore>()[0];

					this.shotCounter = 0;
					this.introPhase++;
					this.introTimer = 0;
				}
			}
			else if (this.introPhase == 2) //Shoot Whale Core X Times In Direction of Bird
			{
				if (this.whaleCore == null || !this.whaleCore.Alive) //If whaleCore isn't valid, hop along to the end of the intro
				{
					this.introPhase += 1;
					this.introTimer = 0;
				}
				else
				{
					this.whaleCore.PlayAnimation(2, 2000);

					this.introTimer += elapsedTimeMilliseconds;
					// Resetting the timer to Next(-50, 0), which gives -50 to -1, makes each gap
					// between shots 49–98 ms of accumulated time.
					if (this.introTimer >= 48)
					{
						this.lastAttack = this.whaleCore.AttackThisEnemy(this, true); //<<Has the whaleCore spawn an attack
						this.introTimer = Game1.RandomNumber.Next(-50, 0);
						this.shotCounter++;
					}
					// The count is checked right after the increment, so the eighth shot moves to
					// phase 3 in the same frame.
					if (this.shotCounter >= 8)
					{
						this.introPhase++;
						this.introTimer = 0;
					}
				}
			}
			else if (this.introPhase == 3) //Wait for whaleCore's last shot to finish
			{
				// If the core returned no attack, or the core was never found, this passes at
				// once.
				if (this.lastAttack == null || !this.lastAttack.Alive) //If lastAttack isn't valid, hop along to the end of the intro
				{
					this.introPhase++;
					this.introTimer = 0;
				}
			}
			else if (this.introPhase == 4) //Grace Period For Player
			{
				this.introTimer += elapsedTimeMilliseconds;
				if (this.introTimer >= 400)
				{
					this.introPhase++;
					this.introTimer = 0;
				}
			}
			else
			{
				// This branch runs only once, because die follows in the same frame.
				if (this.whaleCore != null && this.whaleCore.Alive)
					this.whaleCore.PlayAnimation(2, 1500);

				Boss.MakeParticle_FinalExplosion(this.Center, true, 256);
				MIRIZOAudioEngine.PlaySound("Red Sprite DEATH final yell", new Vector2?(this.Center), 1f, -99f, true);
				this.die(false);
			}


			//Should always update
			base.Update(elapsedTimeMilliseconds);
			// Body frames 0–2 advance every 50 ms and select source X 272 + 44 × frame.
			bodyAnimTimer += elapsedTimeMilliseconds;
			if (this.bodyAnimTimer >= 50)
			{
				bodyAnimFrameX++;
				if (bodyAnimFrameX > 2)
					bodyAnimFrameX = 0;
				bodyAnimTimer = 0;
			}
		}
		public override void Draw(SpriteBatch spriteBatch)
		{
			// Rotates about (22, 27), the middle of the 44x54 frame, drawn at 4x.
			spriteBatch.Draw(this.spriteSheet, this.Center, new Rectangle(272 + (bodyAnimFrameX * 44), 0, 44, 54), Color.White, this.rotationRad, new Vector2(22, 27), 4f, this.spriteEffects, 0f);
			spriteBatch.Draw(this.spriteSheet, this.birdPosition, new Rectangle(264, 86, 88, 38), Color.White, this.birdRotationRad, new Vector2(44, 29), 4f, this.spriteEffects, 0f);
			base.Draw(spriteBatch);
		}
	}
}
