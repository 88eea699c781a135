/*
 * Runs a larger truck body that spins and bounces in the boss fight, in the same way as the car
 * but with two hitboxes and stronger bounces. Each update lowers the angle, moves the front and
 * rear hitboxes to rotated points along the body, and checks whether either end has dropped below
 * the boss room floor while falling. If it has, the truck shakes the camera, plays a sound,
 * bounces up and spins faster. Initialize must run first because the hitboxes it creates are used
 * by Update, Draw and bounds_MaxY.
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
	public class B_KittyChopper_WreckageTruck : Boss {
		#region Initialization
		public B_KittyChopper_WreckageTruck() : base( ) {
			Width = 280;
			Height = 280;

			weight = 2.2f;
			maxHealth = 999; //Invincible car basically

			damage = 10;
			knockback = 32;

			invincible = true;
			alwaysUpdate = true;

			collidesWithEntities = false;
			// Tile collision is off; the floor check in Update compares the lower hitbox edge
			// against BossRoom_MaxY.
			collidesWithTiles = false;
		}
		Texture2D spriteSheet;
		protected override void loadContent() {
			spriteSheet = Game1.Instance.Content.Load<Texture2D>( "Sprites/Bosses/2_kittyChopper" );

			base.loadContent( ); }
		Single rotation_deg = 0f;
		float Rotation_Deg { get { return rotation_deg; } set {
				rotation_deg = value;
				if( rotation_deg < 0 ) { rotation_deg += 360f; }
				if( rotation_deg > 360 ) { rotation_deg -= 360; }
			}
		}
		EnemyHitbox hitboxF = null;
		EnemyHitbox hitboxB = null;
		/// <summary>
		/// Takes the lower bottom edge of the two hitboxes, whichever end faces down; both are null
		/// until Initialize creates them.
		/// </summary>
		float bounds_MaxY { get { return Math.Max( hitboxB.MaxY, hitboxF.MaxY ); } }

		/// <summary>
		/// At 0 degrees the front box is at Center plus (80, -256) and the rear at Center plus (0,
		/// 276): local sprite offsets times the 4x draw scale, then rotated by the body angle.
		/// </summary>
		Vector2 HitboxPositionF => Center + Vector2.Transform( new Vector2( 20f, -64f ) * 4f, Matrix.CreateRotationZ( MathHelper.ToRadians( Rotation_Deg ) ) );
		Vector2 HitboxPositionB => Center + Vector2.Transform( new Vector2( 0f, 69f ) * 4f, Matrix.CreateRotationZ( MathHelper.ToRadians( Rotation_Deg ) ) );
		float rotationSpeed = 1f;

		public override void Initialize() {
			//Settings
			extraUpdates = 0;
			reflectType = ReflectType.Unreflectable;

			//Movement stuff
			rotationSpeed = 0.9f;
			// Starts turned half around; the setter keeps later decreases in range, for example
			// 180 minus 0.9 gives 179.1.
			Rotation_Deg = 180.0f;

			//Make hitboxes
			hitboxF = MIRIZOEntityEngine.Make_EnemyHitbox( 160, 160, this, solid: true );

			hitboxB = MIRIZOEntityEngine.Make_EnemyHitbox( 220, 220, this, solid: true );

			base.Initialize(); }
		#endregion

		#region Updates
		/// <summary>
		/// The angle changes before base.Update, and the hitboxes are moved after it, so they
		/// follow this frame's angle and Center.
		/// </summary>
		public override void Update( float elapsedTimeMilliseconds ) {
			//Update the rotation (Applies to the hitboxes)
			Rotation_Deg -= rotationSpeed * MIRIZOTimeEngine.TimeSpeed;

			//Base update
			base.Update( elapsedTimeMilliseconds );

			//Update all hitboxes
			hitboxF.Teleport( HitboxPositionF );

			hitboxB.Teleport( HitboxPositionB );

			//Hit ground
			if( Velocity.Y > 0 ) {
				// The downward velocity check keeps the bounce from repeating while the truck is
				// still below the floor, since velocity.Y turns negative after it.
				if( bounds_MaxY > BossRoom_MaxY ) {
					Game1.Camera.Shake( 25, 0.95f );
					MIRIZOAudioEngine.PlaySound( "Kitty Chopper Car Hit Ground", Center, 1f, -99f );

					velocity.Y = -30f;
					// From 0.9 the spin grows to 2.4, then 3.9, then is capped at 4.
					rotationSpeed += 1.5f;

					if( rotationSpeed >= 4 ) { rotationSpeed = 4; }
				}
			}

			//Check for deletion
			if( Center.X < BossRoom_MinX - 500 ) {
				//Become super dead
				alive = false;
			}
			
			//Wheel animation
			wheelAnimTimer += elapsedTimeMilliseconds;

			// Frames cycle 0, 1, 2 every 31 ms of elapsed time, and any time past 31 is dropped on
			// reset.
			if( wheelAnimTimer >= 31 ) {
				wheelAnimFrameX += 1;

				if( wheelAnimFrameX > 2 ) { wheelAnimFrameX = 0; }

				wheelAnimTimer = 0;
			}
		}
		#endregion

		#region Drawing
		float wheelAnimTimer = 0;
		int wheelAnimFrameX = 0;
		Vector2 frontWheel_Position => Center + Vector2.Transform( new Vector2( 43f, -76f ) * 4f, Matrix.CreateRotationZ( MathHelper.ToRadians( Rotation_Deg ) ) );
		Vector2 rearWheel_Position => Center + Vector2.Transform( new Vector2( 43f, 52f ) * 4f, Matrix.CreateRotationZ( MathHelper.ToRadians( Rotation_Deg ) ) );
		public override void Draw( SpriteBatch spriteBatch ) {
			// The 132 by 214 body frame is drawn about its center at 4x scale, turned by the
			// hitbox angle.
			spriteBatch.Draw( spriteSheet, Center, new Rectangle( 80, 0, 132, 214 ), Color.White, MathHelper.ToRadians( Rotation_Deg ), new Vector2( 66f, 107f ), 4f, SpriteEffects.None, 0f );

			// Each frame index moves the wheel source right by 42 pixels, and the wheel is turned
			// 90 degrees less than the body.
			spriteBatch.Draw( spriteSheet, frontWheel_Position, new Rectangle( 561 + wheelAnimFrameX * 42, 414, 42, 42 ), Color.White, MathHelper.ToRadians( Rotation_Deg - 90 ), new Vector2( 21f, 21f ), 4f, SpriteEffects.None, 0f );
			spriteBatch.Draw( spriteSheet, rearWheel_Position, new Rectangle( 561 + wheelAnimFrameX * 42, 414, 42, 42 ), Color.White, MathHelper.ToRadians( Rotation_Deg - 90 ), new Vector2( 21f, 21f ), 4f, SpriteEffects.None, 0f );

			base.Draw( spriteBatch );

			if( MIRIZOCheatEngine.DrawHitboxes ) {
				hitboxF.Draw( spriteBatch );

				hitboxB.Draw( spriteBatch );
			}
		} 
		#endregion
	}
}
