/*
 * Plays a scripted boss death: every Update spawns random small explosions and advances a phase
 * counter driven by a millisecond timer, and Draw paints the walls, core, eyelids, eyeball, two
 * side pods and a cover from one sprite sheet. Phase 0 ramps the screen shake over 1250 ms while
 * the spiked walls drift outward. Phases 1 and 2 each wait 400 ms and then blow up the right pod
 * and then the left pod, clearing drawPodR and drawPodL so Draw skips them. Phase 3 waits 1250 ms,
 * spawns B_WarshipCore_PII_Intro with the same room bounds and calls die. SetAnimations supplies
 * the starting pod and wall pose, and Initialize resets the phase, the timer and pod visibility.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
	public class B_WarshipCore_PI_Outro : Boss
	{
		/// <summary>
		/// Loaded in loadContent; every draw call in Draw takes a source rectangle from this sheet.
		/// </summary>
		private Texture2D spriteSheet;
		/// <summary>
		/// 0 is the shake ramp, 1 breaks the right pod, 2 breaks the left pod, and any higher value
		/// is the final wait before the hand-off.
		/// </summary>
		private int outroPhase;
		/// <summary>
		/// Milliseconds spent in the current phase; it is reset to 0 on every phase change, and in
		/// phase 0 a value of 0 or less marks the first frame.
		/// </summary>
		private float outroTimer;
		/// <summary>
		/// Centres of the spiked wall sprites. They stay at Vector2.Zero until SetAnimations is
		/// called, and Update moves them outward.
		/// </summary>
		private Vector2 spikedWallL_Position = Vector2.Zero;
		private Vector2 spikedWallR_Position = Vector2.Zero;
		/// <summary>
		/// Half-opening angle of each pod's flaps: the left flap is drawn at pod angle minus this
		/// value and the right flap at pod angle plus it, so the two open symmetrically.
		/// </summary>
		private float podFlapRotationRadL;
		private float podFlapRotationRadR;
		/// <summary>
		/// Pod angles; besides rotating the pod sprites they also rotate the flap and mine offsets
		/// around each pod centre.
		/// </summary>
		private float podL_RotationRad;
		private float podR_RotationRad;
		/// <summary>
		/// Only changed by the clamp at the end of Update, so it is 0 before the first Update and
		/// 0.6 after it.
		/// </summary>
		private float eyelidClosedAmount;
		/// <summary>
		/// Public flags, set back to true by Initialize and cleared when the matching pod explodes.
		/// </summary>
		public bool drawPodL = true;
		public bool drawPodR = true;
		/// <summary>
		/// Offsets are in sprite pixels times the draw scale of 4, so the pod sits 868 world units
		/// to the side of Center and 8 units below it.
		/// </summary>
		private Vector2 PodL_Position
		{
			get { return Center + new Vector2(-217, 2) * 4; }
		}
		private Vector2 PodR_Position
		{
			get { return Center + new Vector2(217, 2) * 4; }
		}
		/// <summary>
		/// The flap hinge offset (-28,-9)*4 = (-112,-36) is rotated by the pod angle before it is
		/// added, so the flaps stay attached as the pod turns.
		/// </summary>
		private Vector2 PodL_FlapL_Position
		{
			get { return PodL_Position + Vector2.Transform(new Vector2(-28, -9) * 4, Matrix.CreateRotationZ(podL_RotationRad)); }
		}
		private Vector2 PodL_FlapR_Position
		{
			get { return PodL_Position + Vector2.Transform(new Vector2(28, -9) * 4, Matrix.CreateRotationZ(podL_RotationRad)); }
		}
		private Vector2 PodR_FlapL_Position
		{
			get { return PodR_Position + Vector2.Transform(new Vector2(-28, -9) * 4, Matrix.CreateRotationZ(podR_RotationRad)); }
		}
		private Vector2 PodR_FlapR_Position
		{
			get { return PodR_Position + Vector2.Transform(new Vector2(28, -9) * 4, Matrix.CreateRotationZ(podR_RotationRad)); }
		}
		/// <summary>
		/// Truncated to an int: 0.6 gives 21 and 1 gives 35. It is both the side of the eyelid
		/// source square and how far that square's corner moves back from (513,403).
		/// </summary>
		private int eyelidDrawOffset
		{
			get { return (int)(35 * eyelidClosedAmount); }
		}
		/// <summary>
		/// The four eyelid anchors sit ±128 world units around Center, shifted by FlinchVector.
		/// </summary>
		private Vector2 eyelidTL_Position
		{
			get { return Center + FlinchVector + new Vector2(-32, -32) * 4; }
		}
		private Vector2 eyelidTR_Position
		{
			get { return Center + FlinchVector + new Vector2(32, -32) * 4; }
		}
		private Vector2 eyelidBL_Position
		{
			get { return Center + FlinchVector + new Vector2(-32, 32) * 4; }
		}
		private Vector2 eyelidBR_Position
		{
			get { return Center + FlinchVector + new Vector2(32, 32) * 4; }
		}
		/// <summary>
		/// A fixed 128x128 entity that ignores collisions and has no weight; it is removed by die
		/// at the end of Update, not through damage.
		/// </summary>
		public B_WarshipCore_PI_Outro()
		{
			Width = 128;
			Height = 128;
			weight = 0f;
			maxHealth = 9999;
			ignoreAllCollisions = true;
			collidesWithEntities = false;
			collidesWithTiles = false;
		}
		protected override void loadContent()
		{
			spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_warshipCore");
			base.loadContent();
		}
		/// <summary>
		/// Only stores the values and does not touch the phase or timer. Call it before the
		/// sequence runs, or the walls start at the origin.
		/// </summary>
		public void SetAnimations(float podLRotRad, float podLFlapRotRad, float podRRotRad, float podRFlapRotRad, Vector2 wallLPos, Vector2 wallRPos)
		{
			podL_RotationRad = podLRotRad;
			podFlapRotationRadL = podLFlapRotRad;

			podR_RotationRad = podRRotRad;
			podFlapRotationRadR = podRFlapRotRad;

			spikedWallL_Position = wallLPos;
			spikedWallR_Position = wallRPos;
		}
		/// <summary>
		/// Lets the entity replay the sequence from phase 0 with both pods visible.
		/// </summary>
		public override void Initialize()
		{
			drawPodL = true;
			drawPodR = true;

			outroPhase = 0;
			outroTimer = 0f;
			base.Initialize();
		}
		public override void Update(float elapsedTimeMilliseconds)
		{
			/* Persist */
			MIRIZOStyleEngine.Persist();

			/* Generic */

			float outroSeconds = 1250f;

			// Explosions
			makeParticles_RandomExplosions(elapsedTimeMilliseconds * 1.5f, (int)(Center.X - 280 * 4), (int)(Center.X + 280 * 4), (int)(Center.Y - 70 * 4), (int)(Center.Y + 40 * 4), "Explosion Small");

			// Outro 1
			if (outroPhase == 0)
			{
				// Setting the timer to 1 rather than 0 means the sound plays only on the first
				// frame, because later frames see a positive value.
				if (outroTimer <= 0f)
				{
					outroTimer = 1f;
					MIRIZOAudioEngine.PlaySound("Warship Core HP 0", Center, 1f);
				}
				outroTimer += elapsedTimeMilliseconds;

				// Shake grows linearly with time; at 625 ms ShakeIntensity is 12.5 and the camera
				// shake is 12.
				ShakeIntensity = outroTimer / outroSeconds * 25f;
				Game1.Camera.Shake(outroTimer / outroSeconds * 24f, 0.95f);

				// Walls move 1 unit per Update scaled by TimeSpeed, not by elapsed milliseconds,
				// so their speed follows the update rate.
				spikedWallL_Position.X -= 1 * MIRIZOTimeEngine.TimeSpeed;
				spikedWallR_Position.X += 1 * MIRIZOTimeEngine.TimeSpeed;

				// Resetting the timer here lets the next phase count its own 400 ms from zero.
				if (outroTimer >= outroSeconds)
				{
					outroTimer = 0f;
					outroPhase++;
				}
			}
			// Break Pods and Begin Phase B
			else
			{
				// Every phase after 0 holds the shake at the ramp's final level.
				ShakeIntensity = 25f;
				Game1.Camera.Shake(24f, 0.95f);

				// Each frame closes 7.5% of the remaining gap (at TimeSpeed 1) toward 320 units
				// beyond each room edge; for example, a gap of 1000 becomes 925 and then about
				// 856.
				spikedWallL_Position.X = MathHelper.Lerp(spikedWallL_Position.X, BossRoom_MinX - 20 * 16, 0.075f * MIRIZOTimeEngine.TimeSpeed);
				spikedWallR_Position.X = MathHelper.Lerp(spikedWallR_Position.X, BossRoom_MaxX + 20 * 16, 0.075f * MIRIZOTimeEngine.TimeSpeed);

				// Phase A of Break
				if (outroPhase == 1)
				{
					outroTimer += elapsedTimeMilliseconds;

					// After 400 ms the right pod is hidden and replaced by an explosion and a
					// metal burst at its position, and the next phase begins.
					if (outroTimer >= 400f)
					{
						drawPodR = false;
						Game1.Camera.Shake(48f, 0.95f);
						MakeParticle_FinalExplosion(PodR_Position, false, 256, true, 0f, true);
						MIRIZOParticleEngine.GetInstance().Make_MetalBurst(PodR_Position, 12, 0, 110, 250, 8, 20, 0, 8, 400, 800, false, 16 * 2, 16 * 12, false);
						outroPhase++;
						outroTimer = 0f;
					}
				}
				// Phase B of Break
				else if (outroPhase == 2)
				{
					outroTimer += elapsedTimeMilliseconds;

					// Same as the right pod's break, but for the left pod, 400 ms later.
					if (outroTimer >= 400f)
					{
						drawPodL = false;
						Game1.Camera.Shake(48f, 0.95f);
						MakeParticle_FinalExplosion(PodL_Position, false, 256, true, 0f, true);
						MIRIZOParticleEngine.GetInstance().Make_MetalBurst(PodL_Position, 12, 0, 110, 250, 8, 20, 0, 8, 400, 800, false, 16 * 2, 16 * 12, false);
						outroPhase++;
						outroTimer = 0f;
					}
				}
				// Phase C
				else
				{
					// Phase 3 and any higher value land here; the timer keeps accumulating until
					// the 1250 ms hand-off.
					outroTimer += elapsedTimeMilliseconds;

					// Phase C Ends
					if (outroTimer >= 1250)
					{
						// The hand-off plays two sounds, flashes the screen, gives a strong camera
						// shake, spawns the next boss stage at Center with the same room bounds,
						// adds explosions and bursts, and then calls die.
						MIRIZOAudioEngine.PlaySound("Warship Core Eye Come off Phase A - B White screen", Center, 1f);
						MIRIZOAudioEngine.PlaySound("Explosion Large", null, 0.75f);

						GameState_Playing.GetInstance().FlashScreen();

						Game1.Camera.Shake(64f, 0.975f);
						B_WarshipCore_PII_Intro bWarshipCore_PIIIntro = MIRIZOEntityEngine.MakeGenericEntity<B_WarshipCore_PII_Intro>(Center, Vector2.Zero);
						bWarshipCore_PIIIntro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
						// Eight big explosions are scattered over a box 720 units either side of
						// Center, from 400 units above it to 80 units below; vec is just a copy of
						// Center.
						for (int _ = 0; _ < 8; _++)
						{
							Vector2 vec = Center;
							Boss.MakeParticle_BigExplosion((int)(vec.X - 180 * 4), (int)(Center.X + 180 * 4), (int)(Center.Y - 100 * 4), (int)(Center.Y + 20 * 4), -1);
						}
						// Three metal bursts fan across the core: left, centre and right.
						MIRIZOParticleEngine.GetInstance().Make_MetalBurst(Center + new Vector2(-130, -64) * 4, 12, 0, 80, 220, 8, 20, 0, 8, 400, 800, false, 16 * 2, 16 * 12, false);
						MIRIZOParticleEngine.GetInstance().Make_MetalBurst(Center + new Vector2(0, 0) * 4, 12, 0, 110, 250, 8, 20, 0, 8, 400, 800, false, 16 * 2, 16 * 12, false);
						MIRIZOParticleEngine.GetInstance().Make_MetalBurst(Center + new Vector2(130, -64) * 4, 12, 0, 140, 280, 8, 20, 0, 8, 400, 800, false, 16 * 2, 16 * 12, false);
						die(false);
					}
				}
			}
			// The base update runs after the phase logic, so this frame's ShakeIntensity is
			// already set when it runs.
			base.Update(elapsedTimeMilliseconds);

			// Keeps the eyelids between 60% and fully closed. With nothing else writing the value,
			// it settles at 0.6.
			eyelidClosedAmount = MathHelper.Clamp(eyelidClosedAmount, 0.6f, 1f);
		}
		/// <summary>
		/// Layers are drawn in this order: dark fill and spiked walls, core bone and inside,
		/// eyelids, eyeball, pods, then the cover, all at layer depth 0.
		/// </summary>
		public override void Draw(SpriteBatch spriteBatch)
		{
			// Dark Walls
			if (spikedWallL_Position.X > BossRoom_MinX - 64f)
			{
				// The dark fill is drawn only while the left wall is right of the room's left edge
				// minus 64, and it spans the room's height plus 64 above and below.
				spriteBatch.Draw(Game1.Empty, new Rectangle((int)BossRoom_MinX - 64, (int)BossRoom_MinY - 64, (int)(spikedWallL_Position.X - BossRoom_MinX - 64), (int)(BossRoom_MaxY - BossRoom_MinY + 128)), new Color(8, 8, 8));
			}

			// Spiked Walls
			spriteBatch.Draw(this.spriteSheet, this.spikedWallL_Position - this.ShakeVector * 0.5f + new Vector2(0f, -128f * 4), new Rectangle?(new Rectangle(0, 79 * 4, 130, 130)), Color.White, 0f, new Vector2(65, 65), 4, SpriteEffects.None, 0f);
			// Four copies of the 130x130 tile at scale 4 (520 units tall) are stacked at 512-unit
			// steps from -512 to +1024 around the wall centre. Subtracting half the ShakeVector
			// makes the walls shake half as much as the core and in the opposite direction.
			spriteBatch.Draw(this.spriteSheet, this.spikedWallL_Position - this.ShakeVector * 0.5f + new Vector2(0f, 0), new Rectangle?(new Rectangle(0, 79 * 4, 130, 130)), Color.White, 0f, new Vector2(65, 65), 4, SpriteEffects.None, 0f);
			spriteBatch.Draw(this.spriteSheet, this.spikedWallL_Position - this.ShakeVector * 0.5f + new Vector2(0f, 128f * 4), new Rectangle?(new Rectangle(0, 79 * 4, 130, 130)), Color.White, 0f, new Vector2(65, 65), 4, SpriteEffects.None, 0f);
			spriteBatch.Draw(this.spriteSheet, this.spikedWallL_Position - this.ShakeVector * 0.5f + new Vector2(0f, 256f * 4), new Rectangle?(new Rectangle(0, 79 * 4, 130, 130)), Color.White, 0f, new Vector2(65, 65), 4, SpriteEffects.None, 0f);

			// Fills from the right wall's x to 64 past the room's right edge while the wall is
			// still inside that limit.
			if (spikedWallR_Position.X < BossRoom_MaxX + 64f)
			{
				spriteBatch.Draw(Game1.Empty, new Rectangle((int)spikedWallR_Position.X, (int)BossRoom_MinY - 64, (int)(BossRoom_MaxX + 64 - (int)spikedWallR_Position.X), (int)(BossRoom_MaxY - BossRoom_MinY + 128)), new Color(8, 8, 8));
			}

			// The right wall mirrors the left with FlipHorizontally and adds the half shake
			// instead of subtracting it.
			spriteBatch.Draw(this.spriteSheet, this.spikedWallR_Position + this.ShakeVector * 0.5f + new Vector2(0f, -128f * 4), new Rectangle?(new Rectangle(0, 79 * 4, 130, 130)), Color.White, 0f, new Vector2(65, 65), 4, SpriteEffects.FlipHorizontally, 0f);
			spriteBatch.Draw(this.spriteSheet, this.spikedWallR_Position + this.ShakeVector * 0.5f + new Vector2(0f, 0), new Rectangle?(new Rectangle(0, 79 * 4, 130, 130)), Color.White, 0f, new Vector2(65, 65), 4, SpriteEffects.FlipHorizontally, 0f);
			spriteBatch.Draw(this.spriteSheet, this.spikedWallR_Position + this.ShakeVector * 0.5f + new Vector2(0f, 128f * 4), new Rectangle?(new Rectangle(0, 79 * 4, 130, 130)), Color.White, 0f, new Vector2(65, 65), 4, SpriteEffects.FlipHorizontally, 0f);
			spriteBatch.Draw(this.spriteSheet, this.spikedWallR_Position + this.ShakeVector * 0.5f + new Vector2(0f, 256f * 4), new Rectangle?(new Rectangle(0, 79 * 4, 130, 130)), Color.White, 0f, new Vector2(65, 65), 4, SpriteEffects.FlipHorizontally, 0f);

			// Warship Core Bone
			spriteBatch.Draw(this.spriteSheet,
				this.Center - this.ShakeVector * 0.5f,
				new Rectangle?(new Rectangle(0 * 4, 0 * 4, 147 * 4, 48 * 4)),
				Color.White,
				0f,
				new Vector2(293f, 516.0f / 4),
				4,
				SpriteEffects.None,
				0f);
			// Warship Core Inside
			spriteBatch.Draw(this.spriteSheet,
				this.Center + this.ShakeVector,
				new Rectangle?(new Rectangle(478,
				316,
				52,
				52)),
				Color.White,
				0,
				new Vector2(26, 26),
				4,
				SpriteEffects.None,
				0f);

			// Eyelids
			spriteBatch.Draw(this.spriteSheet,
				this.eyelidTL_Position + this.ShakeVector,
				new Rectangle?(new Rectangle(513 - eyelidDrawOffset,
				403 - eyelidDrawOffset,
				eyelidDrawOffset,
				eyelidDrawOffset)),
				Color.White,
				0f,
				new Vector2(1, 1),
				4,
				SpriteEffects.None,
				0f);
			// Each corner reuses the same source square, turned in 90° steps. The square's
			// bottom-right stays at (513,403) while it grows up-left; at 0.6 it is the rectangle
			// (492,382,21,21).
			spriteBatch.Draw(this.spriteSheet,
				this.eyelidTR_Position + this.ShakeVector,
				new Rectangle?(new Rectangle(513 - eyelidDrawOffset,
				403 - eyelidDrawOffset,
				eyelidDrawOffset,
				eyelidDrawOffset)),
				Color.White,
				MathHelper.ToRadians(90),
				new Vector2(1, 1),
				4,
				SpriteEffects.None,
				0f);
			spriteBatch.Draw(this.spriteSheet,
				this.eyelidBR_Position + this.ShakeVector,
				new Rectangle?(new Rectangle(513 - eyelidDrawOffset,
				403 - eyelidDrawOffset,
				eyelidDrawOffset,
				eyelidDrawOffset)),
				Color.White,
				MathHelper.ToRadians(180),
				new Vector2(1, 1),
				4,
				SpriteEffects.None,
				0f);
			spriteBatch.Draw(this.spriteSheet,
				this.eyelidBL_Position + this.ShakeVector,
				new Rectangle?(new Rectangle(513 - eyelidDrawOffset,
				403 - eyelidDrawOffset,
				eyelidDrawOffset,
				eyelidDrawOffset)),
				Color.White,
				MathHelper.ToRadians(270),
				new Vector2(1, 1),
				4,
				SpriteEffects.None,
				0f);

			// Eyeball
			spriteBatch.Draw(this.spriteSheet,
				this.Center + this.ShakeVector,
				new Rectangle?(new Rectangle(0,
				48 * 4,
				31 * 4,
				31 * 4)),
				Color.White,
				0f,
				new Vector2(62, 62),
				4,
				SpriteEffects.None,
				0f);

			// Pods
			if (drawPodL)
			{
				// Base
				spriteBatch.Draw(this.spriteSheet,
					this.PodL_Position + this.ShakeVector * 0.5f,
					new Rectangle?(new Rectangle(93 * 4,
					48 * 4,
					20 * 4,
					20 * 4)),
					Color.White,
					podL_RotationRad,
					new Vector2(40, 40),
					4,
					SpriteEffects.None,
					0f);
				// L Flap
				spriteBatch.Draw(this.spriteSheet,
					this.PodL_FlapL_Position + this.ShakeVector * 0.5f,
					new Rectangle?(new Rectangle(93 * 4,
					68 * 4,
					11 * 4,
					11 * 4)),
					Color.White,
					(podL_RotationRad - podFlapRotationRadL),
					new Vector2(11, 33),
					4,
					SpriteEffects.None,
					0f);
				// R Flap
				spriteBatch.Draw(this.spriteSheet,
					this.PodL_FlapR_Position + this.ShakeVector * 0.5f,
					new Rectangle?(new Rectangle(104 * 4,
					68 * 4,
					11 * 4,
					11 * 4)),
					Color.White,
					(podL_RotationRad + podFlapRotationRadL),
					new Vector2(33, 33),
					4,
					SpriteEffects.None,
					0f);
				// Mine
				spriteBatch.Draw(this.spriteSheet,
					this.MineL_Position + this.ShakeVector,
					new Rectangle?(new Rectangle(115 * 4,
					68 * 4,
					11 * 4,
					11 * 4)),
					Color.White,
					podL_RotationRad,
					new Vector2(22, 22),
					4,
					SpriteEffects.None,
					0f);
				// Shroud
				spriteBatch.Draw(this.spriteSheet,
					this.PodL_Position + this.ShakeVector,
					new Rectangle?(new Rectangle(390,
					101 * 4,
					20 * 4,
					42)),
					Color.White,
					podL_RotationRad,
					new Vector2(40, 10),
					4,
					SpriteEffects.None,
					0f);
			}
			// Mirrors the left pod using the right pod's angles; it stops drawing once phase 1
			// clears drawPodR.
			if (drawPodR)
			{
				// Base
				spriteBatch.Draw(this.spriteSheet,
					this.PodR_Position + this.ShakeVector * 0.5f,
					new Rectangle?(new Rectangle(93 * 4,
					48 * 4,
					20 * 4,
					20 * 4)),
					Color.White,
					podR_RotationRad,
					new Vector2(40, 40),
					4,
					SpriteEffects.None,
					0f);
				// L Flap
				spriteBatch.Draw(this.spriteSheet,
					this.PodR_FlapL_Position + this.ShakeVector * 0.5f,
					new Rectangle?(new Rectangle(93 * 4,
					68 * 4,
					11 * 4,
					11 * 4)),
					Color.White,
					(podR_RotationRad - podFlapRotationRadR),
					new Vector2(11, 33),
					4,
					SpriteEffects.None,
					0f);
				// R Flap
				spriteBatch.Draw(this.spriteSheet,
					this.PodR_FlapR_Position + this.ShakeVector * 0.5f,
					new Rectangle?(new Rectangle(104 * 4,
					68 * 4,
					11 * 4,
					11 * 4)),
					Color.White,
					(podR_RotationRad + podFlapRotationRadR),
					new Vector2(33, 33),
					4,
					SpriteEffects.None,
					0f);
				// Mine
				spriteBatch.Draw(this.spriteSheet,
					this.MineR_Position + this.ShakeVector,
					new Rectangle?(new Rectangle(115 * 4,
					68 * 4,
					11 * 4,
					11 * 4)),
					Color.White,
					podR_RotationRad,
					new Vector2(22, 22),
					4,
					SpriteEffects.None,
					0f);
				// Shroud
				spriteBatch.Draw(this.spriteSheet,
					this.PodR_Position + this.ShakeVector,
					new Rectangle?(new Rectangle(390,
					101 * 4,
					20 * 4,
					42)),
					Color.White,
					podR_RotationRad,
					new Vector2(40, 10),
					4,
					SpriteEffects.None,
					0f);
			}

			// Cover
			spriteBatch.Draw(this.spriteSheet,
				this.Center + new Vector2(0f, -158f * 4),
				new Rectangle?(new Rectangle(0,
				446,
				305 * 2,
				98)),
				Color.White,
				0f,
				new Vector2(305f, 49f),
				4,
				SpriteEffects.None,
				0f);

			// The base draw runs after all of this entity's layers.
			base.Draw(spriteBatch);
		}
		/// <summary>
		/// (0,-1) rotated by the pod angle puts the mine within one world unit of the pod centre,
		/// so it turns with the pod.
		/// </summary>
		private Vector2 MineL_Position
		{
			get { return PodL_Position + Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(podL_RotationRad)); }
		}
		private Vector2 MineR_Position
		{
			get { return PodR_Position + Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(podR_RotationRad)); }
		}
	}
}
