/*
 * Emits rising smoke puffs from a pool of at most 10 reusable cloud objects. Each Update advances
 * the live clouds, then spawns one only when no cloud is still near its starting height, which
 * spaces the puffs apart. A cloud drifts for its lifetime, then shrinks until its scale drops to
 * the minimum, at which point it counts as dead and its slot can be reused. Draw skips everything
 * when the entity is more than half a view width from the camera horizontally. Otherwise it paints
 * each live cloud twice: a larger gray layer, then a white layer on top.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
	public class BE_1_Smoke : BackgroundEntity
	{
		#region "Constructors"
		public BE_1_Smoke()
			: base(
				@"Sprites/Levels/1_city_entities",
				Vector2.Zero,
				1,
				4,
				BGTileSettings.None,
				Vector2.Zero
				)
		{
			
		}//End Constructor
		#endregion
		
		#region "Private Variables/Constants"
		/// <summary>
		/// Milliseconds a cloud drifts before shrinking; Initialize varies this by up to 500 either
		/// way.
		/// </summary>
		private const float SMOKE_CLOUD_LIFE = 3200f;
		/// <summary>
		/// Clouds at or below this scale are treated as dead and are eligible for reuse.
		/// </summary>
		private const float SMOKE_CLOUD_MIN_SCALE = 0.25f;
		/// <summary>
		/// Multiplies the spawn velocity and sets the (-2,-2) velocity that aging clouds ease
		/// toward.
		/// </summary>
		private const float SMOKE_RISE_SPEED = 2f;
		#endregion
		
		#region "Public Methods"
			public override void Update(float elapsedTimeMilliseconds)
			{
				foreach (smokeCloud smokeCloudInstance in smokeCloudList)
				{
					if (smokeCloudInstance.Alive)
					{
						smokeCloudInstance.Update(elapsedTimeMilliseconds);
					}
				}//End foreach
				
				var createNewSmokeCloud = true;
				foreach (smokeCloud smokeCloudInstance in smokeCloudList)
				{
					// Offset.Y starts at 0, so a cloud of scale 3 (radius 192) blocks spawning
					// until it has moved 28.8 units vertically. Dead clouds have scale 0 and never
					// block.
					if (Math.Abs(smokeCloudInstance.Offset.Y) < smokeCloudInstance.Radius * 0.15f)
					{
						createNewSmokeCloud = false;
						break;
					}
				}//End foreach
				
				if (createNewSmokeCloud == true)
				{
					smokeCloud newSmokeCloud = getInactiveCloud();
					if (newSmokeCloud != null)
					{
						newSmokeCloud.Initialize();
						// Replaces the velocity that Initialize just set.
						newSmokeCloud.Velocity = MIRIZOUtility.GetRandomVector2(-12,12) * SMOKE_RISE_SPEED;
					}//End if
				}//End if
				
				base.Update(elapsedTimeMilliseconds);
				
			}//End Update

			public override void Draw(SpriteBatch spriteBatch)
			{
				
				Vector2 center = CenterFinal;
				// Culls on horizontal distance only; the vertical position is not checked.
				if (Math.Abs(center.X - Game1.Camera.Center.X) > Game1.Camera.ViewArea.Width / 2)
				{
					return;
				}
				
				foreach (smokeCloud smokeCloudInstance in smokeCloudList)
				{
					if (smokeCloudInstance.Alive)
					{
						// This first pass, slightly gray and 25% larger, is finished for every
						// cloud before any white pass is drawn, so it stays underneath all of
						// them.
						spriteBatch.Draw(
							BackgroundTexture,
							CenterFinal + smokeCloudInstance.Offset,
							new Rectangle(
								226, 60,
								34, 34),
							new Color(224,224,224),
							0,
							new Vector2(15, 15),
							smokeCloudInstance.Scale * 1.25f,
							0,
							0);
					}//End if
				}//End foreach
				
				foreach (smokeCloud smokeCloudInstance in smokeCloudList)
				{
					if (smokeCloudInstance.Alive)
					{
						spriteBatch.Draw(
							BackgroundTexture,
							CenterFinal + smokeCloudInstance.Offset,
							new Rectangle(
								226, 60,
								34, 34),
							Color.White,
							0,
							new Vector2(34 / 2, 34 / 2),
							smokeCloudInstance.Scale,
							0,
							0);
					}//End if
				}//End foreach
				
				
			}//End Draw
		#endregion
		
		#region "SubClasses"
			class smokeCloud
			{
				public smokeCloud()
				{
				}
				
				public Vector2 Offset = Vector2.Zero;
				public Vector2 Velocity = Vector2.Zero;
				public float Scale;
				public float LifeTimer;
				
				public bool Alive
				{
					get
					{
						if (Scale > SMOKE_CLOUD_MIN_SCALE)
						{
							return true;
						}
						else{
							return false;
						}//End if
					}//End get
				}//End Property

				public float Radius
				{
					get
					{
						return Scale * 64;
					}//End get
				}//End Property
				
				public void Initialize()
				{
					Offset = new Vector2( Game1.RandomNumber.Next(-64,64), 0);
					// Gives a starting scale of roughly 2 to 4 in 0.1 steps.
					Scale = Game1.RandomNumber.Next(20,40)*0.1f;
					LifeTimer = SMOKE_CLOUD_LIFE + Game1.RandomNumber.Next(-500,500);
					Velocity = new Vector2(0, -2);
					Velocity.X = Game1.RandomNumber.Next(-10, 10) * 0.1f;
				}//End Method
				
				public void Update(float elapsedTimeMilliseconds)
				{
					
					Offset += Velocity * MIRIZOTimeEngine.TimeSpeed;
					
					if (LifeTimer > 0)
					{
						LifeTimer -= elapsedTimeMilliseconds;
					}
					else{
						// After the lifetime expires, velocity eases 2.5% per update toward
						// (-2,-2) while scale drops 0.075. At TimeSpeed 1, a cloud starting at
						// scale 3.0 needs about 37 updates to reach 0.25.
						Velocity = Vector2.Lerp(
							Velocity,
							new Vector2(-SMOKE_RISE_SPEED,-SMOKE_RISE_SPEED),
							0.025f * MIRIZOTimeEngine.TimeSpeed);
						Scale -= 0.075f * MIRIZOTimeEngine.TimeSpeed;
						if (Scale <= SMOKE_CLOUD_MIN_SCALE)
						{
							// Setting the scale to zero makes Radius 0, so dead clouds cannot
							// suppress spawning.
							Scale = 0;
						}//End if
					}//End if
				}//End Update
			}//End Class
			
			private List<smokeCloud> smokeCloudList = new List<smokeCloud>();
			private smokeCloud getInactiveCloud()
			{
				for (int i = 0; i < smokeCloudList.Count; i++)
				{
					if (smokeCloudList[i].Alive == false)
					{
						return smokeCloudList[i];
					}//End if
				}//End for
				
				// With 10 clouds all alive this returns null, and Update skips spawning that
				// frame.
				if (smokeCloudList.Count >= 10)
				{
					return null;
				}
				else{
					smokeCloud newSmokeCloud = new smokeCloud();
					smokeCloudList.Add(
						newSmokeCloud
						);
					return newSmokeCloud;
				}//End if
			}//End Method
		#endregion
	}//End Class
}//End namespace
