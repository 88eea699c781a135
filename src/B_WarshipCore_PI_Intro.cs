/*
 * An intro entity that plays a scripted, non-colliding cutscene and then hands over to the real
 * warship core boss. Trigger moves it out of idle. Each Update then runs one step of a phase
 * counter: sounds, camera shake, spiked walls sliding in, and the eye opening. The final step
 * spawns and registers B_WarshipCore_PI with the same room bounds and removes itself. Update
 * changes and clamps the wall offset and eyelid amount. Draw reads them through the position
 * properties to place the walls, eyelids, body, pods and top bar. Initialize resets every step's
 * state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
	public class B_WarshipCore_PI_Intro : Boss
	{

	#region fields

		/// <summary>
		/// Set in loadContent; every Draw call takes its source rectangle from this one sheet.
		/// </summary>
		Texture2D spriteSheet;

		/// <summary>
		/// 0 is idle and 1 to 5 are scripted steps. Any other value falls to the final spawn branch
		/// in Update. Each step adds one when it completes.
		/// </summary>
		private int introPhase;
		/// <summary>
		/// Milliseconds within the current phase, zeroed on every phase advance. Phase 1 also uses
		/// a value of 0 or less as its signal to play the opening sound.
		/// </summary>
		private float introTimer;
		/// <summary>
		/// Extra outward push of each spiked wall beyond its resting spot. It is 172 after
		/// Initialize, driven to 0 in phase 3, and clamped to 0..192 each Update.
		/// </summary>
		private float spikedWall_OffsetX;
		/// <summary>
		/// 1 means fully closed. Phase 5 lowers it to 0.6, and Draw scales the eyelid pieces by it.
		/// </summary>
		private float eyelidClosedAmount = 1.0f;

		#endregion

		#region constructors

        public B_WarshipCore_PI_Intro()
        {
			Width  = 128;
			Height = 128;
			weight = 0;

			maxHealth = 9999;

			///////////////////////////
			ignoreAllCollisions = true;
			// With all collisions off, the entity acts only as a timer and a picture.
			collidesWithEntities = false;
			collidesWithTiles = false;
			///////////////////////////
        }
		
		protected override void loadContent()
		{
			// Loaded before base.loadContent, so the sheet exists before any Draw.
			spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_warshipCore");
			
			base.loadContent();
		}

		#endregion

		#region Trigger

		/// <summary>
		/// Starts the sequence only from idle (phase 0 or below). Calls made while a sequence runs
		/// are ignored and cannot restart it midway.
		/// </summary>
		public void Trigger()
		{		
			if (introPhase <= 0)
			{
				introPhase = 1;
				// A zero timer makes phase 1 play its sound on its first frame.
				introTimer = 0;
			}
		}

		#endregion

		#region Initialize

        public override void Initialize()
        {
			// Reset to default state...
			introPhase = 0;
			introTimer = 0;
			eyelidClosedAmount = 1;
			// Starts the walls 172 pixels further out than their final spot, inside the 0..192
			// clamp applied in Update.
			spikedWall_OffsetX = 172;
			
            base.Initialize();
        }

		#endregion

		#region update

        public override void Update(float elapsedTimeMilliseconds)
        {
			MIRIZOStyleEngine.Persist();
			
			if (introPhase == 0)
			{
				// [IDLE]
			}
			else if (introPhase == 1)
			{
				// "PHASE SHIFT INCOMPLETE... ABORTING SYSTEM... (float groan) ... VECTOR DECAY PROBABILITY... 100%"
				if (introTimer <= 0)
				{
					// Setting the timer to 1 right after the sound keeps the sound from playing
					// again on later frames of this phase.
					MIRIZOAudioEngine.PlaySound("Warship Core Intro mumbling", this.Center, 1, -99f, false);
					introTimer = 1;
				}

				float Time = 1000;
				
				introTimer += elapsedTimeMilliseconds;

				// Shake grows linearly with the timer. At 500 ms it is 25 * 500 / 1000 = 12.5, and
				// at 1000 ms it reaches 25, the constant strength used in phases 2 and 3.
				Game1.Camera.Shake( 25 * (introTimer) / Time, 0.95f);
				
				if (introTimer >= Time)
				{
					introPhase += 1;
					introTimer = 0;
				}
			}
			else if (introPhase == 2)
			{
				Game1.Camera.Shake(25, 0.95f);
				
				introTimer += elapsedTimeMilliseconds;
				// 1000 / 4 is integer division, giving 250 ms of steady shake before the rumble
				// starts.
				if (introTimer >= 1000 / 4)
				{
					MIRIZOAudioEngine.PlaySound("Rumble Rock Long",  null,  1,  -99f, false);
					
					introPhase += 1;
					introTimer = 0;
				}
			}
			else if( introPhase == 3 )
			{
				Game1.Camera.Shake( 25, 0.95f );
				
				// The step is per frame, scaled by TimeSpeed rather than elapsed milliseconds.
				// From 172 at TimeSpeed 1, 172 / 2.5 = 68.8, so the walls land on the 69th frame.
				spikedWall_OffsetX -= 2.5f * MIRIZOTimeEngine.TimeSpeed;

				if( spikedWall_OffsetX <= 0 )
				{
					// Snapping to 0 stops an overshoot such as -0.5, so the walls rest exactly at
					// their final offset.
					spikedWall_OffsetX = 0;
					
					// A stronger one-off shake marks the walls landing.
					Game1.Camera.Shake( 40, 0.95f );
					
					MIRIZOAudioEngine.PlaySound("Warship Core Spikes Set", this.Center, 1,  -99f, false);
					
					introPhase += 1;
					introTimer = 0;
				}
			}
			else if (introPhase == 4)
			{
				introTimer += elapsedTimeMilliseconds;
				// A one-second pause after the walls land, before the eye starts to open.
				if (introTimer >= 1000)
				{
					Game1.Camera.Shake( 48, 0.98f );
					
					MIRIZOAudioEngine.PlaySound("Warship Core Eye Open", this.Center, 1, -99f, true);
					
					introPhase += 1;
					introTimer = 0;
				}
			}
			else if (introPhase == 5)
			{
				// Also per frame. At TimeSpeed 1, going from 1.0 to 0.6 takes 0.4 / 0.075 = 5.33,
				// so the eyelids finish on the 6th frame.
				eyelidClosedAmount -= 0.075f * MIRIZOTimeEngine.TimeSpeed;
				if (eyelidClosedAmount <= 0.6f)
				{
					eyelidClosedAmount = 0.6f;
					
					introPhase += 1;
					introTimer = 0;
				}
			}
			else
			{
				// Reached by any phase the branches above don't match, which after phase 5 is
				// phase 6. It waits 400 ms before handing over.
				introTimer += elapsedTimeMilliseconds;
				if (introTimer >= 400)
				{
					// Spawn REAL boss entity...
					B_WarshipCore_PI bossEntity = MIRIZOEntityEngine.MakeGenericEntity<B_WarshipCore_PI>(Center, Vector2.Zero);
					// The spawned boss gets this entity's room bounds, so its arena matches the
					// one these walls framed.
					bossEntity.SetBossRoomDimensions( BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY );

					// Then add last boss to boss engine to control "Defeated Boss" event...
					MIRIZOBossEngine.GetInstance().RegisterBoss(bossEntity);
					
					MIRIZOAudioEngine.PlaySound("Warship Core HP Bar Appear", this.Center, 1, -99f, true);
					
					// Removes the intro once the real boss, its registration and its sound are in
					// place.
					die(false);
				}
			}
			
            // The base update runs after the phase step, and the clamps below run after both.
            base.Update(elapsedTimeMilliseconds);

			// Keeps the Draw inputs in range. An eyelid amount of 0.6..1 gives eyelidDrawOffset
			// 21..35, and the wall offset stays between 0 and 64 * 3 = 192.
			eyelidClosedAmount = MathHelper.Clamp(eyelidClosedAmount, 0.6f, 1.0f);
			spikedWall_OffsetX = MathHelper.Clamp(spikedWall_OffsetX, 0, 64 * 3);
        }

		#endregion

		#region Kill Me

		/// <summary>
		/// Removes the entity without spawning the real boss.
		/// </summary>
		public void KillMe()
		{
			die(false);
		}
	
		#endregion

		#region Position Definitions

		/// <summary>
		/// 180 degrees, so both pods and every piece attached to them are drawn upside down.
		/// </summary>
		float podRotationRad { get{ return MathHelper.ToRadians(180); } }

		Vector2 PodL_Position { get{
			// Offsets are given in sheet pixels, then multiplied by the same 4x scale Draw uses.
			// For example, -217 * 4 puts the left pod 868 pixels left of Center.
			return Center + new Vector2(-217,2) * 4f;
		}}
		Vector2 PodR_Position { get{
			return Center + new Vector2(217,2) * 4f;
		}}

		Vector2 PodL_FlapL_Position { get{
			// Rotating by 180 degrees flips both signs. The flap offset (-28, -9) * 4 = (-112,
			// -36) becomes about (112, 36), so this flap ends up right of and below the pod
			// center.
			return PodL_Position + Vector2.Transform(new Vector2(-28, -9) * 4f, Matrix.CreateRotationZ(podRotationRad));
		}}
		Vector2 PodL_FlapR_Position { get{
			return PodL_Position + Vector2.Transform(new Vector2(28, -9) * 4f, Matrix.CreateRotationZ(podRotationRad));
		}}
		
		Vector2 PodR_FlapL_Position { get{
			return PodR_Position + Vector2.Transform(new Vector2(-28, -9) * 4f, Matrix.CreateRotationZ(podRotationRad));
		}}
		Vector2 PodR_FlapR_Position { get{
			return PodR_Position + Vector2.Transform(new Vector2(28, -9) * 4f, Matrix.CreateRotationZ(podRotationRad));
		}}

		Vector2 SpikedWallL_Position { get{
			// The left wall's center sits 64 + offset left of BossRoom_MinX: 236 pixels out when
			// the offset is 172, and 64 once it reaches 0.
			return new Vector2(BossRoom_MinX - (64 + spikedWall_OffsetX), Center.Y);
		}}
		Vector2 SpikedWallR_Position { get{
			return new Vector2(BossRoom_MaxX + (64 + spikedWall_OffsetX), Center.Y);
		}}

		/// <summary>
		/// Width and height of each eyelid source piece: 35 when closed (1.0) and 35 * 0.6 = 21
		/// when open.
		/// </summary>
		int eyelidDrawOffset { get { return (int)(35.0f * eyelidClosedAmount); } }

		Vector2 eyelidTL_Position { get{
			// Corner anchors sit 128 pixels from Center on each axis. They share FlinchVector with
			// the socket and eye, so all of them move together.
			return Center + FlinchVector + new Vector2(-32, -32) * 4f;
		}}
		Vector2 eyelidTR_Position { get{
			return Center + FlinchVector + new Vector2(32, -32) * 4f;
		}}
		Vector2 eyelidBL_Position { get{
			return Center + FlinchVector + new Vector2(-32, 32) * 4f;
		}}
		Vector2 eyelidBR_Position { get{
			return Center + FlinchVector + new Vector2(32, 32) * 4f;
		}}

		#endregion

		/// <summary>
		/// Pieces are drawn in this order: walls, body, socket, eyelids, eye, pods, top bar. Every
		/// call uses layer depth 0.
		/// </summary>
		public override void Draw(SpriteBatch spriteBatch)
		{
			// Left-side spiked wall...
            spriteBatch.Draw( spriteSheet 
                , SpikedWallL_Position + new Vector2(0, -256 * 2)
                , new Rectangle(0 ,316 ,130 ,130)
                , Color.White 
                , 0 
                , new Vector2(65, 65) 
                , 4f 
                , SpriteEffects.None 
                , 0);
			
            // Each wall is four tiles spaced 512 apart, at -512, 0, 512 and 1024. A 130-pixel tile
            // scaled by 4 is 520 tall with a centered origin, so neighbours overlap by 8 pixels.
            spriteBatch.Draw( spriteSheet 
                , SpikedWallL_Position + new Vector2(0, 256 * 0)
                , new Rectangle(0 ,316 ,130 ,130)
                , Color.White 
                , 0 
                , new Vector2(65, 65) 
                , 4f 
                , SpriteEffects.None 
                , 0);

            spriteBatch.Draw( spriteSheet 
                , SpikedWallL_Position + new Vector2(0, 256 * 2)
                , new Rectangle(0 ,316 ,130 ,130)
                , Color.White 
                , 0 
                , new Vector2(65, 65) 
                , 4f 
                , SpriteEffects.None 
                , 0);
			
            spriteBatch.Draw( spriteSheet 
                , SpikedWallL_Position + new Vector2(0, 256 * 4)
                , new Rectangle(0 ,316 ,130 ,130)
                , Color.White 
                , 0 
                , new Vector2(65, 65) 
                , 4f 
                , SpriteEffects.None 
                , 0);
			
			// Right-side spiked wall...
			
            spriteBatch.Draw( spriteSheet 
                , SpikedWallR_Position + new Vector2(0, -256 * 2)
                , new Rectangle(0 ,316 ,130 ,130)
                , Color.White 
                , 0 
                , new Vector2(65, 65) 
                , 4f 
                , SpriteEffects.FlipHorizontally 
                , 0);

            // The right wall uses the same tiles flipped horizontally, mirroring the left.
            spriteBatch.Draw( spriteSheet 
                , SpikedWallR_Position + new Vector2(0, 256 * 0)
                , new Rectangle(0 ,316 ,130 ,130)
                , Color.White 
                , 0 
                , new Vector2(65, 65) 
                , 4f 
                , SpriteEffects.FlipHorizontally 
                , 0);

            spriteBatch.Draw( spriteSheet 
                , SpikedWallR_Position + new Vector2(0, 256 * 2)
                , new Rectangle(0 ,316 ,130 ,130)
                , Color.White 
                , 0 
                , new Vector2(65, 65) 
                , 4f 
                , SpriteEffects.FlipHorizontally 
                , 0);

            spriteBatch.Draw( spriteSheet 
                , SpikedWallR_Position + new Vector2(0, 256 * 4)
                , new Rectangle(0 ,316 ,130 ,130)
                , Color.White 
                , 0 
                , new Vector2(65, 65) 
                , 4f 
                , SpriteEffects.FlipHorizontally 
                , 0);
			
			// Main body...
			
            spriteBatch.Draw( spriteSheet 
                , Center
                , new Rectangle(0 ,0 ,588 ,192)
                , Color.White 
                , 0 
                , new Vector2 (293 ,129) 
                , 4f 
                , SpriteEffects.None 
                , 0);

			// Eye socket...
			
            spriteBatch.Draw( spriteSheet 
                , Center + FlinchVector
                , new Rectangle(478 ,316 ,52 ,52)
                , Color.White 
                , 0 
                , new Vector2(26, 26) 
                , 4f 
                , SpriteEffects.None 
                , 0);

            // The source rectangle ends at the fixed corner (513, 403) and grows up and left as
            // eyelidDrawOffset rises. All four corners share it and are rotated 0, 90, 180 and 270
            // degrees about the same (1, 1) origin.
            spriteBatch.Draw( spriteSheet 
                , eyelidTL_Position
                , new Rectangle(513 - eyelidDrawOffset ,403 - eyelidDrawOffset,(int)eyelidDrawOffset ,(int)eyelidDrawOffset)
                , Color.White 
                , 0 
                , new Vector2 (1 ,1)
                , 4f 
                , SpriteEffects.None 
                , 0);
			
            // Rotated 90 degrees to cover the top-right quarter.
            spriteBatch.Draw( spriteSheet 
                , eyelidTR_Position
                , new Rectangle(513 - eyelidDrawOffset ,403 - eyelidDrawOffset,(int)eyelidDrawOffset ,(int)eyelidDrawOffset)
                , Color.White 
                , MathHelper.ToRadians(90) 
                , new Vector2 (1 ,1)
                , 4f 
                , SpriteEffects.None 
                , 0);
			
            spriteBatch.Draw( spriteSheet 
                , eyelidBR_Position
                , new Rectangle(513 - eyelidDrawOffset ,403 - eyelidDrawOffset,(int)eyelidDrawOffset ,(int)eyelidDrawOffset)
                , Color.White 
                , MathHelper.ToRadians(180) 
                , new Vector2 (1 ,1)
                , 4f 
                , SpriteEffects.None 
                , 0);
			
            spriteBatch.Draw( spriteSheet 
                , eyelidBL_Position
                , new Rectangle(513 - eyelidDrawOffset ,403 - eyelidDrawOffset,(int)eyelidDrawOffset ,(int)eyelidDrawOffset)
                , Color.White 
                , MathHelper.ToRadians(270) 
                , new Vector2 (1 ,1)
                , 4f 
                , SpriteEffects.None 
                , 0);

			// Eye
			
            spriteBatch.Draw( spriteSheet 
                , Center + FlinchVector
                , new Rectangle(0 ,192 ,124 ,124)
                , Color.White 
                , 0 
                , new Vector2 (62 ,62) 
                , 4f 
                , SpriteEffects.None 
                , 0);
			
			// Hover mines...
						
            spriteBatch.Draw( spriteSheet 
                , PodL_Position
                , new Rectangle( 372 ,192 ,80 ,80 )
                , Color.White 
                , podRotationRad 
                , new Vector2( 40 ,40 ) 
                , 4f 
                , SpriteEffects.None 
                , 0);
			
            // Flap origins (11, 33) and (33, 33) lie near each 44-pixel piece's lower inner
            // corner. The shared pod rotation turns each piece about that point.
            spriteBatch.Draw( spriteSheet 
                , PodL_FlapL_Position
                , new Rectangle( 372 ,272 ,44 ,44 )
                , Color.White 
                , podRotationRad 
                , new Vector2( 11 ,33 ) 
                , 4f 
                , SpriteEffects.None 
                , 0);
			
            spriteBatch.Draw( spriteSheet 
                , PodL_FlapR_Position
                , new Rectangle( 416 ,272 ,44 ,44 )
                , Color.White 
                , podRotationRad 
                , new Vector2( 33 ,33 ) 
                , 4f 
                , SpriteEffects.None 
                , 0);
			
            // The mine and the lower pod piece add ShakeVector, while the pod body and flaps do
            // not, so only those two pieces jitter.
            spriteBatch.Draw( spriteSheet 
                , MineL_Position + ShakeVector
                , new Rectangle( 460 ,272 ,44 ,44 )
                , Color.White 
                , podRotationRad 
                , new Vector2( 22 ,22 ) 
                , 4f 
                , SpriteEffects.None 
                , 0);
			
            spriteBatch.Draw( spriteSheet 
                , PodL_Position + ShakeVector
                , new Rectangle( 390 ,404 ,80 ,42 )
                , Color.White 
                , podRotationRad 
                , new Vector2( 40 ,10 ) 
                , 4f 
                , SpriteEffects.None 
                , 0);
			
            spriteBatch.Draw( spriteSheet 
                , PodR_Position
                , new Rectangle( 372 ,192 ,80 ,80 )
                , Color.White 
                , podRotationRad 
                , new Vector2( 40 ,40 ) 
                , 4f 
                , SpriteEffects.None 
                , 0);
			
            spriteBatch.Draw( spriteSheet 
                , PodR_FlapL_Position
                , new Rectangle( 372 ,272 ,44 ,44 )
                , Color.White 
                , podRotationRad 
                , new Vector2( 11 ,33 ) 
                , 4f 
                , SpriteEffects.None 
                , 0);
			
            spriteBatch.Draw( spriteSheet 
                , PodR_FlapR_Position
                , new Rectangle( 416 ,272 ,44 ,44 )
                , Color.White 
                , podRotationRad 
                , new Vector2( 33 ,33 ) 
                , 4f 
                , SpriteEffects.None 
                , 0);
			
            spriteBatch.Draw( spriteSheet 
                , MineR_Position + ShakeVector
                , new Rectangle( 460 ,272 ,44 ,44 )
                , Color.White 
                , podRotationRad 
                , new Vector2( 22 ,22 ) 
                , 4f 
                , SpriteEffects.None 
                , 0);
			
            spriteBatch.Draw( spriteSheet 
                , PodR_Position + ShakeVector
                , new Rectangle( 390 ,404 ,80 ,42 )
                , Color.White 
                , podRotationRad 
                , new Vector2( 40 ,10 ) 
                , 4f 
                , SpriteEffects.None 
                , 0);

			// Top hanging bar...
			
            spriteBatch.Draw( spriteSheet 
                , Center + new Vector2(0, -158 * 4)
                , new Rectangle(0 ,446 ,610 ,98)
                , Color.White 
                , 0 
                , new Vector2 (305 ,49) 
                , 4f 
                , SpriteEffects.None 
                , 0);

			// The base draw runs last, after every warship piece.
			base.Draw(spriteBatch);
		}
		
		Vector2 MineL_Position { get{
			// Rotating (0, -1) by 180 degrees gives about (0, 1). That puts the mine one pixel
			// below the pod center, unscaled unlike the other offsets.
			return PodL_Position + Vector2.Transform(new Vector2(0,-1), Matrix.CreateRotationZ(podRotationRad));
		}}
		Vector2 MineR_Position { get{
			return PodR_Position + Vector2.Transform(new Vector2(0,-1), Matrix.CreateRotationZ(podRotationRad));
		}}

	}
}
