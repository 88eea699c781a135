/*
 * A damageable missile that steers toward the player but only within 30° of its 270° heading,
 * where it travels left. It accelerates along its heading and is removed once it is 256 units past
 * the camera's left edge. Initialize sets difficulty-based health, a separate 52x52 EnemyHitbox
 * and a random starting angle of 70–119°. MarkAsPreBossMissile must come after Initialize, since
 * Initialize resets isPreBossMissile to false. It places the missile off the right of the view and
 * cuts its speed to 0.666×. Update moves the hitbox to a point 72 units ahead of the center each
 * frame, and Draw uses the same rotation for the body and jets.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Bleed_II
{
	[Serializable]
    public class B_RexRocket_HomingMissile : Boss
    {
		private Texture2D spriteSheet;

		//Passed Variables
		private float rotation_deg;

		//Other Variables
		private EnemyHitbox hitbox;
		private bool isPreBossMissile;

		private float animTimerMissile;
		private float animTimerJets;
		private int animFrameMissileX;
		private int animFrameJetsX;

		public B_RexRocket_HomingMissile()
		{
			this.Width = 52;
			this.Height = 52;
			this.weight = 0;
			this.maxHealth = 16;
			this.damage = 10;
			this.knockback = 10;
			this.blocksBigShots = false;
			this.collidesWithEntities = false;
			this.collidesWithTiles = false;
		}
		public override int GetDrawOrder()
		{
			return 250;
		}
		protected override void loadContent()
		{
			this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/3_rexRocket");
			base.loadContent();
		}
		private float vector2ToDegrees_Special(Vector2 input)
		{
			//Translates XNA rotation into degrees we can work with
			//...0 is pointing to the right...90 is pointing down
			return Math.Abs(MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(input)) + 180);
		}
		public float Rotation_Deg //XNA Compatible Rotation In Degrees
		{
			get
			{
				return rotation_deg;
			}
			set
			{
				//360...0 is pointing to the right...90 is pointing down...180 is pointing left...270 is pointing up
				rotation_deg = value;
				// Wraps by a single turn only: for example -10 becomes 350, and 360 itself is
				// kept.
				if (rotation_deg < 0) { rotation_deg += 360; }
				if (rotation_deg > 360) { rotation_deg -= 360; }
			}
		}
		private float rotationRad
		{
			get
			{
				return MathHelper.ToRadians(this.Rotation_Deg); 
			}
		}
		private Vector2 hitboxPosition
		{
			get
			{
				// Example at 270°: local (0, -72) rotates to (-72, 0), so the hitbox sits 72 units
				// ahead of the center in the direction of travel.
				return (this.Center + Vector2.Transform(new Vector2(0, -18) * 4, Matrix.CreateRotationZ(rotationRad)));
			}
		}

		//Public Methods
		public override void Initialize()
		{
			this.maxHealth = MIRIZODifficultyEngine.GetValue(B_RexRocket._idleHomingMisslesHealth);
			this.hitbox = MIRIZOEntityEngine.Make_EnemyHitbox(52, 52, this, false);
			this.Rotation_Deg = Game1.RandomNumber.Next(70, 120);
			this.isPreBossMissile = false;
			base.Initialize();
		}
		public void MarkAsPreBossMissile()
		{
			this.isPreBossMissile = true;
			// The range is 240–299, since the upper bound of Next is exclusive.
			this.Rotation_Deg = Game1.RandomNumber.Next(270 - this.ANGLE_VARIATION, 270 + this.ANGLE_VARIATION);
			// Starts at 10% of the move speed along its heading; the velocity lerp in Update then
			// ramps it up.
			this.Velocity = Vector2.Transform(new Vector2(0, -MOVE_SPEED * 0.1f), Matrix.CreateRotationZ(rotationRad));
			// Starts 192 units past the right edge of the view, at a random height in the middle
			// half of the view.
			this.center.X = Game1.Camera.ViewArea.Right + 192;
			this.center.Y = Game1.RandomNumber.Next
			(
				(int)MathHelper.Lerp((float)Game1.Camera.ViewArea.Top, (float)Game1.Camera.ViewArea.Bottom, 0.25f),
				(int)MathHelper.Lerp((float)Game1.Camera.ViewArea.Top, (float)Game1.Camera.ViewArea.Bottom, 0.75f)
			);
		}

		//Additional Properties
		private int MOVE_SPEED_STANDARD
		{
			get { return MIRIZODifficultyEngine.GetValue(B_RexRocket._homingMissileMoveSpeed); }
		}
		private float TURN_SPEED_STANDARD
		{
			get { return MIRIZODifficultyEngine.GetValue(B_RexRocket._homingMissileTurnSpeed); }
		}
		private float MOVE_SPEED
		{
			get 
			{
				return this.isPreBossMissile ? this.MOVE_SPEED_STANDARD * 0.666f : this.MOVE_SPEED_STANDARD;
			}
		}
		private float TURN_SPEED
		{
			// Outside 240–300° it turns at a fixed 7 per scaled frame to return to the range;
			// inside the range it uses the difficulty turn speed.
			get { return (this.Rotation_Deg > 270 + this.ANGLE_VARIATION) || (this.Rotation_Deg < 270 - this.ANGLE_VARIATION) ? 7 : this.TURN_SPEED_STANDARD; } //Faster to get out of its range
		}
		private int ANGLE_VARIATION
		{
			get { return 30; }
		}

		public override void Update(float elapsedTimeMilliseconds)
		{
			float rotation_previous = this.Rotation_Deg;
			float rotation_target = this.vector2ToDegrees_Special(this.Center - this.PlayerTarget.Center);
			// Clamping keeps the target heading within 240–300°.
			rotation_target = MathHelper.Clamp(rotation_target, 270 - this.ANGLE_VARIATION, 270 + this.ANGLE_VARIATION); //Cannot move to the right of center NOR move down a long lower angle
			// Unless the player is more than 128 units left of the missile, the target becomes the
			// current angle, so the missile stops turning and holds its course.
			if (this.PlayerTarget.Center.X > this.Center.X - 128) //Will not turn left if player is right
				rotation_target = rotation_previous;
			float rotation_difference = Math.Abs(rotation_previous - rotation_target);
			float rotation_amount = 0;
			if (rotation_difference > 0) //If there is a difference
			{
				rotation_amount = this.TURN_SPEED * MIRIZOTimeEngine.TimeSpeed; //Set angle_amount
				// Picks the turn sign. Example: previous 250 and target 290 give a difference of
				// 40, which is under 180 with previous below target, so the amount stays positive.
				// The full turn step is applied whatever the size of the difference.
				if ((rotation_difference > 180f && rotation_previous < rotation_target) || (rotation_difference < 180f && rotation_previous > rotation_target))
					rotation_amount *= -1; //Make it go either clockwise (positive) or counter-clockwise (negative)
			}
			this.Rotation_Deg += rotation_amount; //Turn towards Player

			//Always move towards direction ship is facing
			Vector2 velocity_target = Vector2.Transform(new Vector2(0, -this.MOVE_SPEED), Matrix.CreateRotationZ(this.rotationRad));
			// Velocity eases 5% per scaled frame toward the heading times speed, so turns curve
			// rather than snap.
			this.Velocity = Vector2.Lerp(this.Velocity, velocity_target, 0.05f * MIRIZOTimeEngine.TimeSpeed);

			base.Update(elapsedTimeMilliseconds);
			// The hitbox follows after base.Update has moved the body.
			this.hitbox.Teleport(this.hitboxPosition);
			// Setting alive directly skips die, so a missile culled this way makes no explosion.
			if (this.Center.X < Game1.Camera.ViewArea.Left - 256)
				this.alive = false;

			this.animTimerMissile += elapsedTimeMilliseconds;
			if (this.animTimerMissile >= 50)
			{
				animFrameMissileX++;
				if (animFrameMissileX > 2)
					animFrameMissileX = 0;
				animTimerMissile = 0;
			}

			this.animTimerJets += elapsedTimeMilliseconds;
			// The jets use > 27 ms across four frames; the body uses >= 50 ms across three.
			if (this.animTimerJets > 27)
			{
				animFrameJetsX++;
				if (animFrameJetsX > 3)
					animFrameJetsX = 0;
				animTimerJets = 0;
			}
		}
		public void KillMe()
		{
			this.die(false);
		}
		protected override void die(bool killedByPlayer = true)
		{
			// Every removal through die, including KillMe, makes an explosion whose flag is the
			// inverse of killedByPlayer.
			Enemy.MakeMissileExplosion(this.Center, !killedByPlayer);
			base.die(killedByPlayer);
		}

		//Additional Properties
		private Vector2 jetsPosition
		{
			get
			{
				return (this.Center + Vector2.Transform(new Vector2(0, 30) * 4, Matrix.CreateRotationZ(rotationRad)));
			}
		}
		public override void Draw(SpriteBatch spriteBatch)
		{
			// The jets are drawn at 3x and the body at 4x, both rotated by the same angle and
			// shifted by FlinchVector.
			spriteBatch.Draw(this.spriteSheet, this.jetsPosition + this.FlinchVector, new Rectangle(animFrameJetsX * 48, 442, 48, 52), Color.White, this.rotationRad, new Vector2(24, 26), 3f, SpriteEffects.None, 0); //Jets
			spriteBatch.Draw(this.spriteSheet, this.Center + this.FlinchVector, new Rectangle(260 + animFrameMissileX * 24, 330, 24, 76), Color.White, this.rotationRad, new Vector2(12, 30), 4f, SpriteEffects.None, 0); //Body
			base.Draw(spriteBatch);

			if (MIRIZOCheatEngine.DrawHitboxes) { this.hitbox.Draw(spriteBatch); }
		}
	}
}
