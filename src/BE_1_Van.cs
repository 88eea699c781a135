/*
 * Animates a vehicle that is active only while IsCarRunning is set. While running, it bobs the
 * body vertically with eased random jitter, cycles three wheel frames, and repeatedly requests a
 * dust cloud from the particle engine. Draw applies the jitter to the body only; the wheels stay
 * at fixed offsets. Initialize stops the car and clears the shake, even though the field starts
 * true.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
	public class BE_1_Van : BackgroundEntity
	{
		#region "Constructors"
		public BE_1_Van()
			: base(
				@"Sprites/Levels/1_city_entities",
				new Vector2(-9999),
				0,
				4,
				BGTileSettings.None,
				Vector2.Zero
				)
		{
		}//End Constructor
		#endregion
		
		#region "Private Variables/Constants"
			private Vector2 desiredShakeVector = Vector2.Zero;
			private Vector2 shakeVector = Vector2.Zero;
			
			private float wheelAnimTimer = 0;
			private float fxTimer = 0;
			
			private int wheelFrameY = 0;
		#endregion
		
		#region "Public Variables"
			public bool IsCarRunning = true;
		#endregion
		
		#region "Public Methods"
			public void Initialize()
			{
				IsCarRunning = false;
				
				CenterActual = new Vector2(-9999);
				
				desiredShakeVector = Vector2.Zero;
				shakeVector = Vector2.Zero;
			}//End Method
			
			public override void Update(float elapsedTimeMilliseconds)
			{
				if (IsCarRunning)
				{
					//Shake View
					desiredShakeVector.X = 0;
					// The random value is centered on zero and scaled by 12, and X stays 0, so the
					// shake is purely vertical. The lerp of 0.5 halves the remaining gap each
					// update at TimeSpeed 1.
					desiredShakeVector.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 12;
					shakeVector = Vector2.Lerp(
						shakeVector,
						desiredShakeVector,
						0.5f * MIRIZOTimeEngine.TimeSpeed
						);
					
					wheelAnimTimer += elapsedTimeMilliseconds;
					// The wheel frame advances after every 31 ms accumulated and wraps 0, 1, 2, 0.
					if (wheelAnimTimer >= 31)
					{
						wheelFrameY += 1;
						if (wheelFrameY > 2)
						{
							wheelFrameY = 0;
						}
						wheelAnimTimer = 0;
					}//End if
					
					fxTimer += elapsedTimeMilliseconds;
					if (fxTimer >= 41)
					{
						// With integer division, (-212/2, 80/2)*4 is (-424,160) from the van's
						// center, where the dust appears.
						MIRIZOParticleEngine.GetInstance().Make_DustCloud(
							CenterFinal + new Vector2(
								-212/2,80/2) * 4,
								MIRIZOUtility.GetRandomVector2(-80,-50) * 16,
								true
							);
						// Resetting to a value from -30 to 0 means the next puff needs 41 to 71 ms
						// more.
						fxTimer = Game1.RandomNumber.Next(-30,0);
					}//End if
				}//End if
			} //End Update

			public override void Draw(SpriteBatch spriteBatch)
			{
				spriteBatch.Draw(
					BackgroundTexture,
					CenterFinal + shakeVector,
					new Rectangle(
						304,0,
						216, 116),
					Color.White,
					0,
					new Vector2(108,50),
					4,
					0,
					0
				);
				
				// Both wheels share the current frame row (116 + 42 per frame) and sit 168 units
				// below center, at -212 and +300 on X.
				spriteBatch.Draw(
					BackgroundTexture,
					CenterFinal + new Vector2(-212,168),
					new Rectangle(
						354,
						116 + wheelFrameY * 42,
						42, 42),
					Color.White,
					0,
					new Vector2(42/2,42/2),
					4,
					0,
					0
				);
				
				spriteBatch.Draw(
					BackgroundTexture,
					CenterFinal + new Vector2(216+84,168),
					new Rectangle(
						354,
						116 + wheelFrameY * 42,
						42, 42),
					Color.White,
					0,
					new Vector2(42/2,42/2),
					4,
					0,
					0
				);
				
			}//End Draw
		#endregion
	}//End Class
}//End namespace
