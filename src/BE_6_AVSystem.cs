/*
 * Draws the arena's audio-system backdrop and eight speaker sprites on top of it, all cut from one
 * texture. Update makes the speakers throb by easing speakerScale down toward 3.75 and snapping it
 * back up to 4.1 once it falls to 3.875. Draw reads that shared scale for every speaker, so they
 * all pulse together.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
	public class BE_6_AVSystem : BackgroundEntity
	{
		/// <summary>
		/// Shared draw scale for all eight speaker sprites; it starts at 4 and then cycles between
		/// 4.1 and 3.875 in Update.
		/// </summary>
		private float speakerScale = 4f;
		
		public BE_6_AVSystem(Vector2 center, float depth) : base("Sprites/Backgrounds/6_arena/6_arena_bg_avSystem", center, depth, 4, BGTileSettings.None, Vector2.Zero)
		{			
			
		}

        public override void Update(float elapsedTimeMilliseconds)
		{
			// Each update closes 4% of the gap to 3.75, scaled by time speed. From 4.1 at speed 1,
			// the gap shrinks 0.35, 0.336, 0.323 and so on, reaching 0.125 after about 26 updates.
			speakerScale = MathHelper.Lerp(speakerScale, 3.75f, 0.04f * MIRIZOTimeEngine.TimeSpeed);
			
			// The threshold sits halfway to the lerp target, so an approach that never reaches
			// 3.75 still crosses it in finite steps. The jump to 4.1 then gives the pulse its pop.
			if (speakerScale <= 3.875f)
			{
				speakerScale = 4.1f;
			}
			
			base.Update(elapsedTimeMilliseconds);
		}
		public override void Draw(SpriteBatch spriteBatch)
		{
			// The origin (400, 216) is half of the 800x432 source, which centres the base frame on
			// CenterFinal.
			spriteBatch.Draw(BackgroundTexture, CenterFinal, new Rectangle(0, 0, 800, 432), Colour, 0f, new Vector2(400f, 216f), Scale, SpriteEffects.None, 0f);
			
			// The offsets are in texture pixels and are multiplied by 4, the scale passed to the
			// base constructor. The origin (12, 12) centres each 24x24 cone, so the pulse grows it
			// about its middle.
			spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(-213f, -72f) * 4f, new Rectangle(800, 96, 24, 24), Colour, 0f, new Vector2(12f, 12f), speakerScale, SpriteEffects.None, 0f);
			spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(-189f, -72f) * 4f, new Rectangle(800, 96, 24, 24), Colour, 0f, new Vector2(12f, 12f), speakerScale, SpriteEffects.None, 0f);
			spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(187f, -72f) * 4f, new Rectangle(800, 96, 24, 24), Colour, 0f, new Vector2(12f, 12f), speakerScale, SpriteEffects.None, 0f);
			spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(211f, -72f) * 4f, new Rectangle(800, 96, 24, 24), Colour, 0f, new Vector2(12f, 12f), speakerScale, SpriteEffects.None, 0f);
			
			// The left pair anchors the 48x48 frame at x 34 and the right pair at x 14, so the two
			// columns place the same frame differently around their points.
			spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(-191f, -40f) * 4f, new Rectangle(800, 0, 48, 48), Colour, 0f, new Vector2(34f, 24f), speakerScale, SpriteEffects.None, 0f);
			spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(-191f, 6f) * 4f, new Rectangle(800, 0, 48, 48), Colour, 0f, new Vector2(34f, 24f), speakerScale, SpriteEffects.None, 0f);
			
			spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(189f, -40f) * 4f, new Rectangle(800, 0, 48, 48), Colour, 0f, new Vector2(14f, 24f), speakerScale, SpriteEffects.None, 0f);
			spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(189f, 6f) * 4f, new Rectangle(800, 0, 48, 48), Colour, 0f, new Vector2(14f, 24f), speakerScale, SpriteEffects.None, 0f);
		}
	}
}
