/*
 * Draws an 88×50 sprite at scale 4 that flickers between two frames stored side by side in the
 * texture. A timer with random negative resets decides which frame shows.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
	public class BE_1_Television : BackgroundEntity
	{
		#region "Constructors"
		public BE_1_Television(Vector2 center)
			: base(
				@"Sprites/Levels/1_city_entities",
				center,
				0,
				4,
				BGTileSettings.None,
				Vector2.Zero
				)
		{
			
		}//End Constructor
		#endregion
		
		#region "Private Variables/Constants"
			private int glowFrameX = 0;
			
			/// <summary>
			/// Starting below zero keeps frame 0 showing for the first 500 ms.
			/// </summary>
			private float glowTimer = -500;
		#endregion
		
		#region "Public Methods"
			public override void Update(float elapsedTimeMilliseconds)
			{
				glowTimer += elapsedTimeMilliseconds;
				
				// The timer runs from 0 to 150, so frame 1 shows for about 150 ms. Each reset then
				// gives 150–400 ms of frame 0 before the next flash.
				if (glowTimer >= 150)
				{
					glowTimer = Game1.RandomNumber.Next(-400,-150);
				}
				
				if (glowTimer > 0)
				{
					glowFrameX = 1;
				}
				else
				{
					glowFrameX = 0;
				}
			}//End Update

			public override void Draw(SpriteBatch spriteBatch)
			{
				spriteBatch.Draw(
					BackgroundTexture,
					CenterFinal,
					new Rectangle(
						88 * glowFrameX, 60,
						88, 50),
					Color.White,
					0,
					new Vector2(44,25),
					4,
					0,
					0
				);
			}//End Draw
		#endregion
	}//End Class
}//End namespace
