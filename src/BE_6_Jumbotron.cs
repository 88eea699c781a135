/*
 * Renders an arena jumbotron made of a frame, a live feed from a render target, a HUD with player
 * and boss health, portraits and names, and a centre bar for countdowns, a KO splash or queued
 * two-line messages. QueueMessage, BeginCountdown and ShowKO start sequences, and ClearDisplay and
 * Reset stop them. Update advances two timers whose sign encodes their phase: positive means
 * showing, negative means a pause counting up to zero, and zero means idle. An active countdown
 * discards queued messages. Draw reads this state every frame and layers the elements, with later
 * draws covering earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
	public class BE_6_Jumbotron : BackgroundEntity
	{
		private SpriteFont font_titles;
		private SpriteFont font_messages;

		private Texture2D texture_static;
		private Texture2D texture_jumbotronTexture;

		/// <summary>
		/// These are random offsets into the static texture, rerolled every Update so the static
		/// pattern jitters.
		/// </summary>
		private int staticX;
		private int staticY;

		/// <summary>
		/// These two lists run in parallel: index 0 is the message on screen. QueueMessage adds to
		/// both, and they are trimmed together.
		/// </summary>
		private List<string> messageListTop = new List<string>();
		private List<string> messageListBottom = new List<string>();

		/// <summary>
		/// The boss health shown on the bar. It drops to the real value at once but refills
		/// gradually in Update.
		/// </summary>
		private float displayBossHealthPercent;

		/// <summary>
		/// Selects the digit column, counting from 4 down to 0; a value of -1 selects the KO art
		/// instead.
		/// </summary>
		private int countdownIndex;
		private float countdownScale = 4f;
		/// <summary>
		/// Positive means a number or KO is on screen for that many milliseconds, negative means a
		/// pause before the next number, and zero means no countdown.
		/// </summary>
		private float countdownTimer;
		private float countdownShineAlpha = 255f;

		private float koBackgroundAlpha;
		
		/// <summary>
		/// Positive means the current message remains for that many milliseconds, negative means a
		/// pause before the next one, and zero means idle.
		/// </summary>
		private float messageDisplayTimer;

		private float messageBarScaleY = 4f;
		private float messageBarShineAlpha = 255f;
		/// <summary>
		/// The fraction of the bar's width revealed so far, from 0 to 1.
		/// </summary>
		private float messageBarDisplayPercent;
		private const int MESSAGE_DISPLAY_TIME = 2000;
		private const int MESSAGE_WAIT_TIME = 200;
		
		
		
		
		/// <summary>
		/// No texture is loaded here. BackgroundTexture must be supplied through SetTexture before
		/// Draw, which renders it as the screen feed.
		/// </summary>
		public BE_6_Jumbotron(Vector2 center, float depth, float scale) : base(null, center, depth, scale, BGTileSettings.None, Vector2.Zero)
		{
			font_titles = Game1.Instance.Content.Load<SpriteFont>("Fonts/font_jumbotronTitles");
			font_messages = Game1.Instance.Content.Load<SpriteFont>("Fonts/font_jumbotronMessages");
			
			texture_static = Game1.Instance.Content.Load<Texture2D>("Sprites/Effects/staticEffect");
			texture_jumbotronTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/6_arena_entities");
		}

		public void SetTexture(RenderTarget2D renderTarget)
		{
			this.BackgroundTexture = renderTarget;
		}

		public void Reset()
		{
			ClearDisplay();
			displayBossHealthPercent = 0;
			
		}

		/// <summary>
		/// With the lists emptied and both timers zeroed, drawBackgroundBar turns false, so the bar
		/// resets and the KO background stays hidden.
		/// </summary>
		public void ClearDisplay()
		{
			messageListTop.Clear();
			messageListBottom.Clear();
			
			messageDisplayTimer = 0;
			
			countdownTimer = 0;
			
			koBackgroundAlpha = 0;
		}

		public override void Update(float elapsedTimeMilliseconds)
		{
			// A lower health value is shown at once, while a higher one fills at 0.0125 per
			// update. At time speed 1, going from 0 to full takes 80 updates.
			if (actualBossHealthPercent <= displayBossHealthPercent)
			{
				displayBossHealthPercent = actualBossHealthPercent;
			}
			else
			{
				displayBossHealthPercent = MathHelper.Clamp(displayBossHealthPercent + (0.0125f * MIRIZOTimeEngine.TimeSpeed), 0, actualBossHealthPercent);
			}

			if (drawBackgroundBar)
			{
				// The bar widens 0.125 per update, reaching full width after 8 updates. Only then
				// does its height ease from 6 back to 4 and its shine fade.
				messageBarDisplayPercent = MathHelper.Clamp(messageBarDisplayPercent + (0.125f * MIRIZOTimeEngine.TimeSpeed), 0, 1);
				
				if (messageBarDisplayPercent >= 1.0f)
				{
					messageBarScaleY = MathHelper.Lerp(messageBarScaleY, 4f, 0.125f * MIRIZOTimeEngine.TimeSpeed);
					messageBarShineAlpha = MathHelper.Lerp(messageBarShineAlpha, 0, 0.025f * MIRIZOTimeEngine.TimeSpeed);
					
				}
			}
			else
			{
				// Resetting here makes the bar's next appearance start squashed at 6 with full
				// shine. The KO background fades only while no bar is shown.
				messageBarDisplayPercent = 0;
				messageBarScaleY = 6f;
				messageBarShineAlpha = 255;
				
				koBackgroundAlpha = MathHelper.Lerp(koBackgroundAlpha, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed);
			}
			 
			if (countdownTimer != 0)
			{
				// A running countdown discards queued top messages. The check at the next block
				// then clears the bottom list and zeroes the message timer.
				if (messageListTop.Count > 0)
				{
					messageListTop.Clear();
					
				}
				
				// BeginCountdown sets the index to 4, so five numbers (4 down to 0) each show for
				// 800 ms with 200 ms pauses between them: 5×800 + 4×200 = 4800 ms in all.
				if (countdownTimer > 0)
				{
					//Number to Pop
					countdownScale = MathHelper.Lerp(countdownScale, 4f, 0.25f * MIRIZOTimeEngine.TimeSpeed);
					countdownShineAlpha = MathHelper.Lerp(countdownShineAlpha, 0f, 0.125f * MIRIZOTimeEngine.TimeSpeed);
					
					countdownTimer -= elapsedTimeMilliseconds;
					if (countdownTimer <= 0)
					{
						// After ShowKO the index falls from -1 to -2, so it takes this branch as
						// well and the KO ends with no pause.
						countdownIndex--;
						if (countdownIndex < 0)
						{
							countdownIndex = 0;
							countdownTimer = 0;
						}
						else
						{
							countdownTimer = -COUNTDOWN_NUMBER_WAIT_TIME;
						}
					}
				}
				else
				{
					//No Counter - Waiting
					countdownTimer += elapsedTimeMilliseconds;
					// The announcer sound plays again and the scale and shine reset, so each new
					// number pops in the same way as the first.
					if (countdownTimer >= 0)
					{
						MIRIZOAudioEngine.PlaySound("Announcer Countdown", null, 1f, -99f, false);
						
						countdownTimer = COUNTDOWN_NUMBER_DISPLAY_TIME;
						countdownScale = 6f;
						countdownShineAlpha = 255f;
					}
				}
			}

			// With no top message, this keeps the bottom list the same length and returns the
			// timer to idle.
			if (messageListTop.Count <= 0)
			{
				messageDisplayTimer = 0;
				
				if (messageListBottom.Count > 0)
				{
					messageListBottom.Clear();
				}
			}

			if (messageDisplayTimer > 0)
			{
				// A message being shown hides any remaining KO background.
				koBackgroundAlpha = 0;
				
				//Wait
				messageDisplayTimer -= elapsedTimeMilliseconds;
				if (messageDisplayTimer <= 0)
				{
					// This drops the finished pair. If more remain, a 200 ms pause precedes the
					// next one.
					messageListTop.RemoveAt(0);
					if (messageListBottom.Count > 0)
					{
						messageListBottom.RemoveAt(0);
					}
					
					if (messageListTop.Count > 0)
					{
						messageDisplayTimer = -MESSAGE_WAIT_TIME;
					}
					else
					{
						messageDisplayTimer = 0;
					}
				}
			}
			else if (messageDisplayTimer < 0)
			{
				//Show next
				
				messageDisplayTimer += elapsedTimeMilliseconds;
				// When the pause ends, the next message shows for 2000 ms and the bar shine
				// flashes again.
				if (messageDisplayTimer >= 0)
				{
					messageDisplayTimer = MESSAGE_DISPLAY_TIME;
					messageBarShineAlpha = 255;
				}
			}
			
			
			staticX = Game1.RandomNumber.Next(0, 320);
			staticY = Game1.RandomNumber.Next(0, 180);
		}

		/// <summary>
		/// True only while a message is on screen, and false during the pause between queued
		/// messages.
		/// </summary>
		public bool IsShowingMessage
		{
			get
			{
				if (messageDisplayTimer > 0)
				{
					return true;
				}
				
				return false;
			}
		}

		float actualBossHealthPercent 
		{ 
			get 
			{ 
				// Returns 0 when the boss is inactive, has no positive maximum, or has no health
				// left. This also avoids dividing by a zero maximum.
				if (!MIRIZOBossEngine.GetInstance().IsActive || MIRIZOBossEngine.GetInstance().MaxHealth <= 0 || MIRIZOBossEngine.GetInstance().CurrentHealth <= 0)
				{
					return 0f;
				}
				
				return MIRIZOBossEngine.GetInstance().CurrentHealth / MIRIZOBossEngine.GetInstance().MaxHealth;
			}
		}

		/// <summary>
		/// Picks the source column of a 32x32 portrait in the entities texture. The P2 checks are
		/// nested because those types also pass the outer check. Player types not listed fall back
		/// to column 304.
		/// </summary>
		private int GetPortraitSourceX(Player player)
		{
			if (player is Player_Twyn)
			{
				return 336;
			}
			else if (player is Player_Rival)
			{
				return 368;
			}
			else if (player is Player_ClawedGirl)
			{
				if (player is Player_ClawedGirl_P2)
				{
					return 472;
				}
				else
				{
					return 432;
				}
			}
			else if (player is Player_White)
			{
				if (player is Player_White_P2)
				{
					return 472;
				}
				else
				{
					return 464;
				}
			}
			else if (player is Player_Valentine)
			{
				if (player is Player_Valentine_P2)
				{
					return 472;
				}
				else
				{
					return 400;
				}
			}
			else if (player is Player_Plucky)
			{
				if (player is Player_Plucky_P2)
				{
					return 472;
				}
				else
				{
					return 472;
				}
			}
			
			return 304;
		}

		/// <summary>
		/// This is the row half of the portrait lookup; it must be kept in step with
		/// GetPortraitSourceX.
		/// </summary>
		private int GetPortraitSourceY(Player player)
		{
			if (player is Player_Twyn)
			{
				return 0;
			}
			else if (player is Player_Rival)
			{
				return 0;
			}
			else if (player is Player_ClawedGirl)
			{
				if (player is Player_ClawedGirl_P2)
				{
					return 64;
				}
				else
				{
					return 0;
				}
			}
			else if (player is Player_White)
			{
				if (player is Player_White_P2)
				{
					return 96;
				}
				else
				{
					return 0;
				}
			}
			else if (player is Player_Valentine)
			{
				if (player is Player_Valentine_P2)
				{
					return 128;
				}
				else
				{
					return 0;
				}
			}
			else if (player is Player_Plucky)
			{
				if (player is Player_Plucky_P2)
				{
					return 160;
				}
				else
				{
					return 32;
				}
			}
			
			return 0;
		}
			
		int SCREEN_WIDTH 
		{ 
			get 
			{ 
				return 896;
			} 
		}
		
		int SCREEN_HEIGHT 
		{ 
			get 
			{ 
				return 512;
			}
		}
			
		/// <summary>
		/// A 896x512 rectangle centred on CenterFinal. For example, a centre at (1000, 600) gives
		/// (552, 344, 896, 512).
		/// </summary>
		Rectangle DrawRectangle
		{
			get
			{
				return new Rectangle((int)CenterFinal.X - (SCREEN_WIDTH / 2), (int)CenterFinal.Y - (SCREEN_HEIGHT / 2), SCREEN_WIDTH, SCREEN_HEIGHT); 
			}
		}

		/// <summary>
		/// The 236x140 frame pieces are drawn at 4x (944x560) and offset by half that size to
		/// centre them.
		/// </summary>
		public override void Draw(SpriteBatch spriteBatch)
		{
			//Main
			spriteBatch.Draw(texture_jumbotronTexture, new Rectangle((int)this.CenterFinal.X - 472, (int)this.CenterFinal.Y - 280, 944, 560), new Rectangle(0, 32, 236, 140), Color.White);
			
			//Screen Feed
			spriteBatch.Draw(this.BackgroundTexture, DrawRectangle, null, new Color(255, 255, 255, 255));

			//Overlay
			spriteBatch.Draw(texture_jumbotronTexture, new Rectangle((int)this.CenterFinal.X - 472, (int)this.CenterFinal.Y - 280, 944, 560), new Rectangle(236, 32, 236, 140), new Color(255, 255, 255, 128));
			
			
			//Elements
			float healthMod = (float)Player.Health / (float)Player.MaxHealth;
			
			//# Top
			//Health Left
			spriteBatch.Draw(texture_jumbotronTexture, this.CenterFinal + new Vector2(-42f, -57f) * 4f, new Rectangle(0, 222, 74, 10), Color.White, 0, new Vector2(37f, 5f), 4f, SpriteEffects.None, 0f);
			// The fill width in source pixels is 70 × health fraction, truncated, and then ×4 on
			// screen. At 50 of 100 health that is 35 source pixels, giving a bar 140 pixels wide
			// and 24 tall.
			spriteBatch.Draw(texture_jumbotronTexture, new Rectangle((int)this.CenterFinal.X - 308, (int)this.CenterFinal.Y - 240, (int)(70f*healthMod) * 4, 24), new Rectangle(150, 224, (int)(70f*healthMod), 6), Color.White);
			
			//Portrait
			spriteBatch.Draw(texture_jumbotronTexture, this.CenterFinal + new Vector2(-95f, -47f) * 4f, new Rectangle(GetPortraitSourceX(Game1.Player), GetPortraitSourceY(Game1.Player), 32, 32), Color.White, 0, new Vector2(16f, 16f), 4f, SpriteEffects.None, 0f);
			
			//Name
			drawStringWithBorder(spriteBatch, this.CenterFinal + new Vector2(-77f, -55f) * 4f, Game1.Player.FriendlyName.ToUpper(), new Color(0, 175, 235), new Color(39, 72, 94));
			
			// The second portrait and name are drawn only in co-op.
			if (Game1.IsCoop)
			{
				//Portrait
				spriteBatch.Draw(texture_jumbotronTexture, this.CenterFinal + new Vector2(-95f, -28f) * 4f, new Rectangle(GetPortraitSourceX(Game1.PlayerTwo), GetPortraitSourceY(Game1.PlayerTwo), 32, 32), Color.White, 0, new Vector2(16f, 16f), 4f, SpriteEffects.None, 0f);
				
				//Name
				drawStringWithBorder(spriteBatch, this.CenterFinal + new Vector2(-77f, -44f) * 4f, Game1.PlayerTwo.FriendlyName.ToUpper(), new Color(0, 175, 235), new Color(39, 72, 94));
			}

			//VS Icon
			spriteBatch.Draw(texture_jumbotronTexture, this.CenterFinal + new Vector2(95f, -47f) * 4f, new Rectangle(272, 0, 32, 32), Color.White, 0, new Vector2(16f, 16f), 4f, SpriteEffects.None, 0f);

			//Health Right
			spriteBatch.Draw(texture_jumbotronTexture, this.CenterFinal + new Vector2(42f, -57f) * 4f, new Rectangle(74, 222, 74, 10), Color.White, 0, new Vector2(37f, 5f), 4f, SpriteEffects.None, 0f);
			// The boss bar keeps its right edge fixed at CenterFinal.X + 308 and its source
			// window's right edge at 294, so it empties toward the right. At 0.5 it is 35 pixels
			// wide, the source starts at x 259, and the bar starts at CenterFinal.X + 168.
			spriteBatch.Draw(texture_jumbotronTexture, new Rectangle((int)this.CenterFinal.X + 308 - (int)(70f*displayBossHealthPercent) * 4, (int)this.CenterFinal.Y - 240, (int)(70f*displayBossHealthPercent) * 4, 24), new Rectangle(294 - (int)(70f*displayBossHealthPercent), 224, (int)(70f*displayBossHealthPercent), 6), Color.White);

			// Challenge mode shows a generic name, drawn further right.
			if (GameState_Playing.IsChallengeMode)
			{
				drawStringWithBorder(spriteBatch, this.CenterFinal + new Vector2(44f, -55f) * 4f, MIRIZOResource.GetString("Jumbotron_Name_Generic"), new Color(0, 175, 235), new Color(39, 72, 94));
			}
			else
			{
				drawStringWithBorder(spriteBatch, this.CenterFinal + new Vector2(22f, -55f) * 4f, MIRIZOResource.GetString("Jumbotron_Name_Valentine"), new Color(0, 175, 235), new Color(39, 72, 94));
			}
			
			//# KO
			if (koBackgroundAlpha > 0)
			{
				spriteBatch.Draw(texture_jumbotronTexture, CenterFinal, new Rectangle(0, 352, 236, 140), new Color(255, 255, 255, (int)koBackgroundAlpha), 0f, new Vector2(118f, 70f), 4f, SpriteEffects.None, 0f);
			}

			//# Middle
			//Bar Background
			if (drawBackgroundBar)
			{
				// Only the source width is cropped, while the origin stays at half the full 226,
				// so the bar reveals from its left edge rightward. The shine layer below uses the
				// same geometry.
				spriteBatch.Draw(texture_jumbotronTexture, this.backgroundBarPosition, new Rectangle(0, 172, (int)(226f * messageBarDisplayPercent), 50), Color.White, 0, new Vector2(226f/2f, 50/2f), new Vector2(4f, messageBarScaleY), SpriteEffects.None, 0f);
				spriteBatch.Draw(texture_jumbotronTexture, this.backgroundBarPosition, new Rectangle(226, 172, (int)(226f * messageBarDisplayPercent), 50), new Color(255, 255, 255, (int)messageBarShineAlpha), 0, new Vector2(226f/2f, 50/2f), new Vector2(4f, messageBarScaleY), SpriteEffects.None, 0f);
			}

			//Countdown
			if (countdownTimer > 0)
			{
				// A negative index only comes from ShowKO, which draws the 120-wide KO art instead
				// of a 64-wide digit.
				if (countdownIndex < 0)
				{
					//KO
					spriteBatch.Draw(texture_jumbotronTexture, this.backgroundBarPosition, new Rectangle(0, 232, 120, 60), Color.White, 0, new Vector2(120f/2f, 60f/2f), countdownScale, SpriteEffects.None, 0f);
					spriteBatch.Draw(texture_jumbotronTexture, this.backgroundBarPosition, new Rectangle(0, 292, 120, 60), new Color(255, 255, 255, (int)countdownShineAlpha), 0, new Vector2(120f/2f, 60f/2f), countdownScale, SpriteEffects.None, 0f);
				}
				else
				{
					// Digit columns are 64 wide starting at x 120; for example, index 4 reads from
					// x 376.
					spriteBatch.Draw(texture_jumbotronTexture, this.backgroundBarPosition, new Rectangle(120 + (64 * countdownIndex), 232, 64, 60), Color.White, 0, new Vector2(64f/2f, 60f/2f), countdownScale, SpriteEffects.None, 0f);
					spriteBatch.Draw(texture_jumbotronTexture, this.backgroundBarPosition, new Rectangle(120 + (64 * countdownIndex), 292, 64, 60), new Color(255, 255, 255, (int)countdownShineAlpha), 0, new Vector2(64f/2f, 60f/2f), countdownScale, SpriteEffects.None, 0f);
				}
			}
			//Message
			else if (messageDisplayTimer > 0)
			{
				// The shadow copies sit 4 pixels down-right and the foreground copies sit 4 pixels
				// up-left. Indexing the bottom list assumes it stays parallel to the top list.
				MIRIZOUtility.DrawStringCentered(spriteBatch, font_messages, messageListTop[0], this.MessagePositionTop + new Vector2(1f, 1f) * 4f, messageColourBG);
				MIRIZOUtility.DrawStringCentered(spriteBatch, font_messages, messageListBottom[0], this.MessagePositionBottom + new Vector2(1f, 1f) * 4f, messageColourBG);
				
				MIRIZOUtility.DrawStringCentered(spriteBatch, font_messages, messageListTop[0], this.MessagePositionTop - new Vector2(1f, 1f) * 4f, messageColourFG);
				MIRIZOUtility.DrawStringCentered(spriteBatch, font_messages, messageListBottom[0], this.MessagePositionBottom - new Vector2(1f, 1f) * 4f, messageColourFG);
			}
			
			//# Brighten
			spriteBatch.Draw(texture_jumbotronTexture, new Rectangle((int)this.CenterFinal.X - 472, (int)this.CenterFinal.Y - 280, 944, 560), new Rectangle(236, 32, 236, 140), new Color(255, 255, 255, 64));
			
			//# Static 2 - to make the central TV overlay be affected by it
			spriteBatch.Draw(texture_static, DrawRectangle, new Rectangle(staticX, staticY, (int)(SCREEN_WIDTH / 4), (int)(SCREEN_HEIGHT / 4)), new Color(255, 255, 255, 40));
		}

		/// <summary>
		/// The bar is shown while any message is queued or a countdown is in either phase,
		/// including its pauses.
		/// </summary>
		bool drawBackgroundBar
		{
			get
			{
				if (messageListTop.Count <= 0 && countdownTimer == 0)
				{
					return false;
				}
				return true;
			}
		}

		Vector2 backgroundBarPosition
		{
			get
			{
				return this.CenterFinal + new Vector2(0f, 0f) * 4f;
			}
		}

		int COUNTDOWN_NUMBER_DISPLAY_TIME
		{
			get
			{
				return 800;
			}
		}
		
		int COUNTDOWN_NUMBER_WAIT_TIME
		{
			get
			{
				return MESSAGE_WAIT_TIME;
			}
		}

		/// <summary>
		/// The sound is played here because Update plays it only at the end of each pause, not for
		/// the first number.
		/// </summary>
		public void BeginCountdown()
		{
			MIRIZOAudioEngine.PlaySound("Announcer Countdown", null, 1f, -99f, false);
			
			countdownScale = 6f;
			countdownShineAlpha = 255f;
			countdownIndex = 4;
			countdownTimer = COUNTDOWN_NUMBER_DISPLAY_TIME;
			
			koBackgroundAlpha = 0;
		}

		int KO_DISPLAY_TIME
		{
			get
			{
				return 3200;
			}
		}

		/// <summary>
		/// The index of -1 makes Draw show the KO art for 3200 ms. After that, Update turns the
		/// countdown off, and the KO background fades once no bar remains.
		/// </summary>
		public void ShowKO()
		{
			MIRIZOAudioEngine.PlaySound("Announcer KO", null, 1f, -99f, true);
			
			countdownScale = 6f;
			countdownShineAlpha = 255f;
			countdownIndex = -1;
			countdownTimer = KO_DISPLAY_TIME;
			
			koBackgroundAlpha = 255f;
		}

		/// <summary>
		/// Four dark copies, offset 4 pixels left, right, up and down, form an outline around the
		/// coloured copy. DrawString treats the given point as the text's top-left corner.
		/// </summary>
		private void drawStringWithBorder(SpriteBatch spriteBatch, Vector2 center, string text, Color fgColour, Color bgColour)
		{
			spriteBatch.DrawString(font_titles, text, center + new Vector2(4f, 0f), bgColour);
			spriteBatch.DrawString(font_titles, text, center + new Vector2(0f, 4f), bgColour);
			spriteBatch.DrawString(font_titles, text, center - new Vector2(4f, 0f), bgColour);
			spriteBatch.DrawString(font_titles, text, center - new Vector2(0f, 4f), bgColour);
			
			spriteBatch.DrawString(font_titles, text, center, fgColour);
		}

		Vector2 MessagePositionTop
		{
			get
			{
				return new Vector2(backgroundBarPosition.X, backgroundBarPosition.Y - 20f);
			}
		}

		Vector2 MessagePositionBottom
		{
			get
			{
				return new Vector2(backgroundBarPosition.X, backgroundBarPosition.Y + 32f);
			}
		}

		Color messageColourBG
		{
			get
			{
				return new Color(15,27,35);
			}
		}

		Color messageColourFG
		{
			get
			{
				return new Color(126,180,212);
			}
		}

		/// <summary>
		/// Null or empty text becomes empty so both lists grow together. Display starts at once
		/// only when idle; otherwise the pair waits its turn.
		/// </summary>
		public void QueueMessage(string messageTop, string messageBottom)
		{
			if (string.IsNullOrEmpty(messageTop))
			{
				messageTop = string.Empty;
			}
			if (string.IsNullOrEmpty(messageBottom))
			{
				messageBottom = string.Empty;
			}
			
			messageListTop.Add(messageTop);
			messageListBottom.Add(messageBottom);
			
			if (messageDisplayTimer == 0)
			{
				messageDisplayTimer = MESSAGE_DISPLAY_TIME;
			}
		}
	}
}
