/*
 * Draws a large sprite and a smaller 40×40 piece of the same texture that move together around the
 * entity's center. The movement is a slowly eased random offset plus a fresh per-update jitter.
 * Update maintains both vectors, and Draw adds them to the position of both sprites, so the two
 * parts never separate.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
	public class BE_1_MirrorCore : BackgroundEntity
	{
		#region "Constructors"
		public BE_1_MirrorCore()
			: base(
				"Sprites/Bosses/1_mirrorCore",
				new Vector2(-9999),
				0,
				4,
				BGTileSettings.None,
				Vector2.Zero
				)
		{
			
		}//End Constructor
		#endregion
		
		#region "Private Variables"
		private Vector2 offsetVector	= Vector2.Zero;
		private Vector2 targetOffsetVector = Vector2.Zero;
		private Vector2 shakeVector = Vector2.Zero;
		#endregion
		
		#region "Public Methods"
			public void Initialize()
			{
				CenterActual = new Vector2(-9999);
			}//End Method
			
			
			public override void Update(float elapsedTimeMilliseconds)
			{
				// A new target is picked only once the eased offset is within 2 units of the old
				// one, so the drift keeps heading to fresh points instead of settling.
				if ((offsetVector - targetOffsetVector).Length() < 2)
				{
					targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 12;
				}
				
				// The lerp factor 0.075 scales with TimeSpeed. At TimeSpeed 1 the offset closes
				// 7.5% of the remaining gap each update, so it slows as it nears the target.
				offsetVector = Vector2.Lerp(offsetVector,
					targetOffsetVector,
					0.075f * MIRIZOTimeEngine.TimeSpeed);
				
				
				shakeVector.X = Game1.RandomNumber.NextFloat() -0.5f;
				shakeVector.Y = Game1.RandomNumber.NextFloat() -0.5f;
				
				shakeVector *= 5;
			} //End Update
			
			Vector2 core_Position
			{
				get
					{
						// A (55,0)*3 rotated by zero radians stays at (165,0), placing the core
						// 165 units right of the body's center.
						return CenterFinal +
							offsetVector + shakeVector +
							Vector2.Transform(
								new Vector2(55,0) * 3,
								Matrix.CreateRotationZ(0
									));
					}//End get
			}//End property

			public override void Draw(SpriteBatch spriteBatch)
			{
				// The 164×160 body region is drawn around its middle (82,80) at scale 3 with a
				// mid-gray tint.
				spriteBatch.Draw(
					BackgroundTexture,
					CenterFinal + offsetVector + shakeVector,
					new Rectangle(
						0,0,
						164, 160
					),
					new Color(128,128,128),
					0,
					new Vector2(82, 80),
					3,
					0,
					0
				);//End Draw
				
				spriteBatch.Draw(
					BackgroundTexture,
					core_Position,
					new Rectangle(
						218,0,
						40, 40
					),
					new Color(128,128,128),
					0,
					new Vector2(20, 20),
					3,
					0,
					0
				);
			}//End Draw
		#endregion
	}//End Class
}//End namespace
