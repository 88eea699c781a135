/*
 * Runs a car body in the boss fight that spins and bounces. It turns a little every update and
 * bounces back up, with a camera shake and a sound, whenever one of its ends passes below the boss
 * room floor while falling. It spins faster with each bounce. Four solid hitboxes made in
 * Initialize are moved each update to points along the rotated body, so Initialize must run before
 * Update, Draw or bounds_MaxY. The same angle places and turns the two wheel sprites, and the car
 * marks itself dead once its center is 500 units left of the room.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace Bleed_II {
	public class B_KittyChopper_WreckageCar : Boss {
		#region Initialization
		public B_KittyChopper_WreckageCar() : base( ) {
			Width = 160;
			Height = 160;

			weight = 1.75f;
			maxHealth = 999; //Invincible car basically

			damage = 10;
			knockback = 32;

			invincible = true;
			alwaysUpdate = true;

			collidesWithEntities = false;
			// With tile collision off, the floor is found in Update instead, by comparing the
			// lowest hitbox edge against BossRoom_MaxY.
			collidesWithTiles = false;
		}
		Texture2D spriteSheet;
		protected override void loadContent() {
			spriteSheet = Game1.Instance.Content.Load<Texture2D>( "Sprites/Bosses/2_kittyChopper" );

			base.loadContent( ); }
		Single rotation_deg = 0f;
		/// <summary>
		/// The setter wraps only once, so the stored angle stays in 0 to 360 only while each change
		/// is under 360 degrees; for example 0.5 minus 1.5 gives -1, stored as 359.
		/// </summary>
		float Rotation_Deg { get { return rotation_deg; } set {
				rotation_deg = value;
				if( rotation_deg < 0 ) { rotation_deg += 360f; }
				if( rotation_deg > 360 ) { rotation_deg -= 360; }
			}
		}
		EnemyHitbox hitboxF = null;
		EnemyHitbox hitboxMF = null;
		EnemyHitbox hitboxMB = null;
		EnemyHitbox hitboxB = null;
		/// <summary>
		/// Only the two end hitboxes are compared, since whichever end points down reaches lowest;
		/// both are null until Initialize runs.
		/// </summary>
		float bounds_MaxY { get { return Math.Max( hitboxB.MaxY, hitboxF.MaxY ); } }

		/// <summary>
		/// Each offset is in sprite pixels, scaled by the 4x draw scale and then rotated by the
		/// body angle; at 0 degrees the front box sits at Center plus (24, -288), and at 90 degrees
		/// at Center plus (288, 24).
		/// </summary>
		Vector2 HitboxPositionF => Center + Vector2.Transform( new Vector2( 6f, -72f ) * 4f, Matrix.CreateRotationZ( MathHelper.ToRadians( Rotation_Deg ) ) );
		Vector2 HitboxPositionMF => Center + Vector2.Transform( new Vector2( 4f, -40f ) * 4f, Matrix.CreateRotationZ( MathHelper.ToRadians( Rotation_Deg ) ) );
		Vector2 HitboxPositionMB => Center + Vector2.Transform( new Vector2( 4f, 40f ) * 4f, Matrix.CreateRotationZ( MathHelper.ToRadians( Rotation_Deg ) ) );
		Vector2 HitboxPositionB => Center + Vector2.Transform( new Vector2( 6f, 72f ) * 4f, Matrix.CreateRotationZ( MathHelper.ToRadians( Rotation_Deg ) ) );

		float rotationSpeed = 1f;

		public override void Initialize() {
			//Settings
			extraUpdates = 0;
			reflectType = ReflectType.Unreflectable;

			//Movement stuff
			rotationSpeed = 1.5f;
			// Rotation counts down from this starting tilt on every update.
			Rotation_Deg = 135.0f;

			//Make hitboxes
			hitboxF = MIRIZOEntityEngine.Make_EnemyHitbox( 100, 100, this, solid: true );

			hitboxMF = MIRIZOEntityEngine.Make_EnemyHitbox( 128, 128, this, solid: true );
			hitboxMB = MIRIZOEntityEngine.Make_EnemyHitbox( 128, 128, this,  solid: true );

			hitboxB = MIRIZOEntityEngine.Make_EnemyHitbox( 100, 100, this, solid: true );

			base.Initialize(); }
		#endregion

		#region Updates
		/// <summary>
		/// The angle changes first, then base.Update runs, and only then are the hitboxes moved, so
		/// they match the angle and Center used for this frame's ground check and drawing.
		/// </summary>
		public override void Update( float elapsedTimeMilliseconds ) {
			//Update the rotation (Applies to the hitboxes)
			Rotation_Deg -= rotationSpeed * MIRIZOTimeEngine.TimeSpeed;

			//Base update
			base.Update( elapsedTimeMilliseconds );

			//Update all hitboxes
			hitboxF.Teleport( HitboxPositionF );

			hitboxMF.Teleport( HitboxPositionMF );
			hitboxMB.Teleport( HitboxPositionMB );

			hitboxB.Teleport( HitboxPositionB );

			//Hit ground
			if( Velocity.Y > 0 ) {
				// Requiring downward velocity keeps the bounce from firing again while the body is
				// still below the floor just after bouncing, because velocity.Y is negative then.
				if( bounds_MaxY > BossRoom_MaxY ) {
					Game1.Camera.Shake( 25, 0.95f );
					MIRIZOAudioEngine.PlaySound( "Kitty Chopper Car Hit Ground", Center, 1f, -99f );

					velocity.Y = -25f;
					// Each bounce spins the car faster: from the 1.5 set in Initialize the speed
					// goes to 2.5, then 3, and stays capped at 3.
					rotationSpeed++;

					if( rotationSpeed >= 3 ) { rotationSpeed = 3; }
				}
			}

			//Check for deletion
			if( Center.X < BossRoom_MinX - 500 ) {
				//Become super dead
				alive = false;
			}

			//Wheel animation
			wheelAnimTimer += elapsedTimeMilliseconds;

			// The timer is reset to 0 rather than reduced by 31, so leftover time is dropped;
			// frames alternate between 0 and 1.
			if( wheelAnimTimer >= 31 ) {
				wheelAnimFrameX += 1;

				if( wheelAnimFrameX > 1 ) { wheelAnimFrameX = 0; }

				wheelAnimTimer = 0;
			}
		}
		#endregion

		#region Drawing
		float wheelAnimTimer = 0;
		int wheelAnimFrameX = 0;
		Vector2 frontWheel_Position => Center + Vector2.Transform( new Vector2( 22f, -56f ) * 4f, Matrix.CreateRotationZ( MathHelper.ToRadians( Rotation_Deg ) ) );
		Vector2 rearWheel_Position => Center + Vector2.Transform( new Vector2( 22f, 48f ) * 4f, Matrix.CreateRotationZ( MathHelper.ToRadians( Rotation_Deg ) ) );

		public override void Draw( SpriteBatch spriteBatch ) {
			
			// The 80 by 184 body frame is drawn around its own center at 4x scale, turned by the
			// same angle the hitboxes use.
			spriteBatch.Draw( spriteSheet, Center, new Rectangle( 0, 0, 80, 184 ), Color.White, MathHelper.ToRadians(Rotation_Deg), new Vector2( 40f, 92f ), 4f, SpriteEffects.None, 0f );
			// Wheels sit at rotated offsets and turn 90 degrees less than the body; each frame
			// index moves the source rectangle right by one 34 pixel wheel.
			spriteBatch.Draw( spriteSheet, frontWheel_Position, new Rectangle( 626 + wheelAnimFrameX * 34, 140, 34, 34 ), Color.White, MathHelper.ToRadians( Rotation_Deg - 90 ), new Vector2( 17f, 17f ), 4f, SpriteEffects.None, 0f );
			spriteBatch.Draw( spriteSheet, rearWheel_Position, new Rectangle( 626 + wheelAnimFrameX * 34, 140, 34, 34 ), Color.White, MathHelper.ToRadians( Rotation_Deg - 90 ), new Vector2( 17f, 17f ), 4f, SpriteEffects.None, 0f );

			base.Draw( spriteBatch );

			if( MIRIZOCheatEngine.DrawHitboxes ) {
				hitboxF.Draw( spriteBatch );

				hitboxMF.Draw( spriteBatch );
				hitboxMB.Draw( spriteBatch );

				hitboxB.Draw( spriteBatch );
			}
		}
		#endregion
	}
}
