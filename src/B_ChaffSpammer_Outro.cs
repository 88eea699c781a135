/*
 * Plays a boss's destruction as a standalone entity that spins, loses its flaps in two explosions,
 * and drifts down out of the room before a final blast. SetAnimations lets the caller hand over
 * its background-glow chain and flap angles. Without it, Initialize builds a three-glow chain and
 * resets the phase, timer, spin and flap visibility. Update moves outroPhase from a one-frame
 * trigger, through a 40° wind-up and a fast spin, to a fall that ends in die(false). Throughout, a
 * spin speed that grows every frame drives ShipRotationRad. Draw renders the same layered pieces
 * at a fixed scale of 4 and skips each flap pair once its flag is cleared.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Bleed_II
{
    public class B_ChaffSpammer_Outro : Boss
    {
        private Texture2D spriteSheet;
        /// <summary>
        /// 0 is the one-frame trigger, 1 the wind-up, 2 the spin after the first explosion, and 3
        /// the fall. Any value above 2 takes the last branch of Update.
        /// </summary>
        private int outroPhase;
        /// <summary>
        /// outroTimer holds a target angle in radians during phase 1 and elapsed milliseconds in
        /// phases 2 and 3. previousRotationRad is used only for the quadrant check that triggers
        /// the whoosh.
        /// </summary>
        private float outroTimer,
                      previousRotationRad;

        public B_ChaffSpammer_Outro() : base()
        {
            base.Width = 360;
            base.Height = 360;
            this.weight = 0.0f;
            this.alwaysUpdate = true;
            this.ignoreAllCollisions = true;
            this.collidesWithTiles = false;
        }

        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_chaffSpammer");

            base.loadContent();
        }

        public void SetAnimations(List<B_ChaffSpammer.ChaffSpammer_BackgroundGlow> bgGlowList,
                                  float topFlapRotation,
                                  float bottomFlapRotation)
        {
            // Empties the list held so far, then keeps the caller's list object itself. From then
            // on both sides share one list, so a later Initialize clears and refills that shared
            // list with three new glows.
            this.bgGlowList.Clear();
            this.bgGlowList = bgGlowList;
            this.topFlapRotationRad = topFlapRotation;
            this.bottomFlapRotationRad = bottomFlapRotation;
        }

        public override void Initialize()
        {
            this.bgGlowList.Clear();
            // Three glows at maximum, midpoint and minimum alpha form the chain that Update links
            // outward from the ship.
            this.bgGlowList.Add(new B_ChaffSpammer.ChaffSpammer_BackgroundGlow((byte)B_ChaffSpammer.BG_GLOW_ALPHA_MAX));
            this.bgGlowList.Add(new B_ChaffSpammer.ChaffSpammer_BackgroundGlow((byte)MathHelper.Lerp(B_ChaffSpammer.BG_GLOW_ALPHA_MIN, B_ChaffSpammer.BG_GLOW_ALPHA_MAX, 0.5f)));
            this.bgGlowList.Add(new B_ChaffSpammer.ChaffSpammer_BackgroundGlow((byte)B_ChaffSpammer.BG_GLOW_ALPHA_MIN));

            this.outroPhase = 0;
            this.outroTimer = 0f;
            // Both flap pairs start visible. The spin speed starts at 0.05° per frame, but phase 0
            // replaces it with 0.5.
            this.drawClockwiseFlaps = true;
            this.drawAntiClockwiseFlaps = true;
            this.ShipRotationRad = 0f;
            this.shipRotationSpeedDeg = 0.05f;
            base.Initialize();
        }
        
        /// <summary>
        /// Ordered chain: each entry is positioned relative to the one before it, and the first
        /// relative to the ship.
        /// </summary>
        private List<B_ChaffSpammer.ChaffSpammer_BackgroundGlow> bgGlowList = new List<B_ChaffSpammer.ChaffSpammer_BackgroundGlow>();
        private int engineGlowFrameX;
        private float engineGlowAnimTimer,
                      shipRotationSpeedDeg;
        /// <summary>
        /// drawAntiClockwiseFlaps controls the bottom-left and top-right flaps, and
        /// drawClockwiseFlaps the top-left and bottom-right. Each flag is cleared by one of the two
        /// explosion steps.
        /// </summary>
        private bool drawClockwiseFlaps = true,
                     drawAntiClockwiseFlaps = true;
        public float ShipRotationRad;
        
        #region Update
        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            // This is the same truncated quadrant-index test as the entrance: one sound per frame
            // on which ShipRotationRad crosses a quarter-turn boundary, except at zero.
            if (Math.Abs((int)(this.ShipRotationRad / MathHelper.PiOver2) - (int)(this.previousRotationRad / MathHelper.PiOver2)) > 0)
            {
                MIRIZOAudioEngine.PlaySound("Chaff Spammer Spin Whoosh", this.Center, 0.85f);
            }
            this.previousRotationRad = this.ShipRotationRad;

            // Speed grows by 0.025° per frame in every phase, before the phase code runs. Phase 0
            // overwrites it, and the later ×4 and ×2 multiply whatever has built up by then.
            this.shipRotationSpeedDeg += 0.025f * MIRIZOTimeEngine.TimeSpeed;


            if (this.outroPhase == 0)
            {
                // Phase 0 lasts exactly one frame: it plays the death sounds, sets the speed and
                // shake, and moves straight on.
                MIRIZOAudioEngine.PlaySound("Chaff Spammer Death HP0 marker", this.Center, 1f, -99f, true);
                MIRIZOAudioEngine.PlaySound("Chaff Spammer Death vocal1", this.Center);

                this.shipRotationSpeedDeg = 0.5f;
                Game1.Camera.Shake(32f, 0.95f);
                this.outroPhase++;
                // Phase 1's target angle is stored in outroTimer: the current spin plus 40°.
                this.outroTimer = this.ShipRotationRad + MathHelper.ToRadians(40f);
            }
            else if (this.outroPhase == 1)
            {
                this.ShakeIntensity =
                    MathHelper.Lerp(this.ShakeIntensity, 24f, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                // Rotation eases 5% of the remaining gap toward the target per frame. The speed
                // field is not applied in this phase.
                this.ShipRotationRad = 
                    MathHelper.Lerp(this.ShipRotationRad, this.outroTimer, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                this.Velocity = 
                    Vector2.Lerp(this.Velocity, new Vector2(1.0f, -2.0f), 0.1f * MIRIZOTimeEngine.TimeSpeed);

                // The phase ends when the gap drops below 0.025 rad times TimeSpeed. For example,
                // the 40° gap is 0.698 rad, and 0.698 × 0.95^n falls below 0.025 after about 65
                // frames. By then the speed has climbed to about 0.5 + 65 × 0.025 ≈ 2.1° per
                // frame.
                if (Math.Abs(this.ShipRotationRad - this.outroTimer) < 0.025f * MIRIZOTimeEngine.TimeSpeed)
                {
                    MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(this.Center);
                    MIRIZOAudioEngine.PlaySound("Chaff Spammer Death vocal2", this.Center, 1f, -99f, true);

                    // The explosions sit on the top-right and bottom-left flaps, the same pair
                    // that clearing drawAntiClockwiseFlaps hides.
                    MIRIZOParticleEngine.GetInstance().Make_Explosion(this.TopFlapR_Position, 7, 6f);
                    MIRIZOParticleEngine.GetInstance().Make_Explosion(this.BottomFlapL_Position, 7, 6f);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(this.TopFlapR_Position, 4, 0, 10, 80, 8, 16, 0, 8, 200, 500);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(this.BottomFlapL_Position, 4, 0, 100, 200, 8, 16, 0, 8, 200, 500);

                    this.drawAntiClockwiseFlaps = false;
                    // Quadrupled, which is about 8.5° per frame in the example above.
                    this.shipRotationSpeedDeg *= 4f;
                    Game1.Camera.Shake(48f, 0.95f); 
                   
                    this.outroPhase++;
                    this.outroTimer = 0f;
                }
            }
            else if (this.outroPhase == 2)
            {
                this.ShakeIntensity = 32f;

                // The spin now advances by the speed field, converted from degrees, while the
                // velocity eases toward (-4, 2).
                this.ShipRotationRad += MathHelper.ToRadians(this.shipRotationSpeedDeg) * MIRIZOTimeEngine.TimeSpeed;
                this.Velocity =
                    Vector2.Lerp(this.Velocity, new Vector2(-4.0f, 2.0f), 0.05f * MIRIZOTimeEngine.TimeSpeed);

                this.outroTimer += elapsedTimeMilliseconds;
                // After 1000 ms in this phase the other pair, top-left and bottom-right, explodes
                // and is hidden.
                if (this.outroTimer >= 1000f)
                {

                    MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(this.Center);
                    MIRIZOAudioEngine.PlaySound("Chaff Spammer Death vocal3", this.Center);

                    MIRIZOParticleEngine.GetInstance().Make_Explosion(this.TopFlapL_Position, 7, 6f);
                    MIRIZOParticleEngine.GetInstance().Make_Explosion(this.BottomFlapR_Position, 7, 6f);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(this.TopFlapL_Position, 4, 0, -80, 80, 8, 16, 0, 8, 200, 500);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(this.BottomFlapR_Position, 4, 0, 60, 110, 8, 16, 0, 8, 200, 500);

                    this.drawClockwiseFlaps = false;

                    // Doubled again on top of the growth accumulated during phase 2.
                    this.shipRotationSpeedDeg *= 2f;
                    Game1.Camera.Shake(64f, 0.95f);

                    this.outroPhase++;
                    this.outroTimer = 0f;
                }
            }
            else
            {
                this.ShakeIntensity = 48f;

                this.ShipRotationRad += MathHelper.ToRadians(this.shipRotationSpeedDeg) * MIRIZOTimeEngine.TimeSpeed;

                this.outroTimer += elapsedTimeMilliseconds;
                // For the first 400 ms of this phase this code leaves the velocity alone. After
                // that it eases 5% per frame toward (16, 16).
                if (this.outroTimer >= 400f)
                {
                    this.Velocity =
                        Vector2.Lerp(this.Velocity, new Vector2(16.0f, 16.0f), 0.05f * MIRIZOTimeEngine.TimeSpeed);
                }

                // The fall ends once MaxY minus 64 exceeds BossRoom_MaxY. The final explosion and
                // metal burst are then centred on the entity before die(false).
                if (this.MaxY - 64 > this.BossRoom_MaxY)
                {
                    Boss.MakeParticle_FinalExplosion(
                        this.Center, true, 256,
                        true, 0f,
                        true, false);

                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(this.Center, 24, 0, -60, 60, 12, 32, 0, 64, 400, 800);
                    Game1.Camera.Shake(64f, 0.95f);
                    
                    this.die(false);
                }
            }

            base.Update(elapsedTimeMilliseconds);


            // Update background.
            Vector2 parentPosition = Vector2.Zero;
            // Each glow follows a parent: index 0 follows the ship's Center and spin, and each
            // later glow follows the glow before it. Updating in index order means every glow
            // reads its parent's values after the parent has already moved this frame.
            float parentRotationRad = 0;

            for (int i = 0; i < this.bgGlowList.Count; i++)
            {
                // Since i starts at 0, this branch is taken only for the first glow.
                if (i <= 0)
                { 
                    parentPosition = this.Center;
                    parentRotationRad = this.ShipRotationRad;
                }
                else
                {
                    parentPosition = this.bgGlowList[i - 1].Center;
                    parentRotationRad = this.bgGlowList[i - 1].RotationRad;
                }

                this.bgGlowList[i].Update(parentPosition, parentRotationRad);
            }


            this.engineGlowAnimTimer += elapsedTimeMilliseconds;
            if (this.engineGlowAnimTimer >= 125f)
            {
                this.engineGlowFrameX++;
                if (this.engineGlowFrameX > 1)
                {
                    this.engineGlowFrameX = 0;
                }
                // Same flicker as the entrance: after each toggle, the next one comes 125 to 275
                // ms later.
                this.engineGlowAnimTimer = Game1.RandomNumber.Next(-150, 0);
            }
        }
        #endregion
        #region Draw
        // Keep track of shaking.
        private Vector2 drawCenter
        {
            get
            {
                // The flap position properties build on this value, so particles spawned at flap
                // positions include the shake and flinch offsets too.
                return this.Center + FlinchVector + ShakeVector;
            }
        }
        private float TopLeftFlap_Rotation
        {
            get
            {
                // The flap angles come only from SetAnimations and stay 0 if it is never called.
                return this.ShipRotationRad + this.topFlapRotationRad;
            }
        }
        private float TopRightFlap_Rotation
        {
            get
            {
                return this.ShipRotationRad - this.topFlapRotationRad;
            }
        }
        private Vector2 TopFlapL_Position
        {
            get
            {
                // These are the same hinge offsets as the entrance, with the scale fixed at 4.
                return this.drawCenter +
                    Vector2.Transform(new Vector2(-8f, -39f) * 4.0f,
                                      Matrix.CreateRotationZ(this.ShipRotationRad));
            }
        }
        private Vector2 TopFlapR_Position
        {
            get
            {
                return this.drawCenter +
                    Vector2.Transform(new Vector2(8f, -39f) * 4.0f,
                                      Matrix.CreateRotationZ(this.ShipRotationRad));
            }
        }
        private float BottomLeftFlap_Rotation
        {
            get
            {
                return this.ShipRotationRad + this.bottomFlapRotationRad;
            }
        }
        private float BottomRightFlap_Rotation
        {
            get
            {
                return this.ShipRotationRad - this.bottomFlapRotationRad;
            }
        }
        private Vector2 BottomFlapL_Position
        {
            get
            {
                return this.drawCenter +
                    Vector2.Transform(new Vector2(-37f, 14f) * 4.0f,
                                      Matrix.CreateRotationZ(this.ShipRotationRad));
            }
        }
        private Vector2 BottomFlapR_Position
        {
            get
            {
                return this.drawCenter +
                    Vector2.Transform(new Vector2(37f, 14f) * 4.0f,
                                      Matrix.CreateRotationZ(this.ShipRotationRad));
            }
        }
        private float topFlapRotationRad,
                      bottomFlapRotationRad;
        public override void Draw(SpriteBatch spriteBatch)
        {
            #region Background Glow
            // Glows are drawn first, before every ship layer.
            foreach (B_ChaffSpammer.ChaffSpammer_BackgroundGlow bg in this.bgGlowList)
            {
                bg.Draw(spriteBatch, this.spriteSheet);
            }
            #endregion

            #region Engine
            // Full white and a fixed scale of 4: the outro has no dimming or size change.
            spriteBatch.Draw(
                this.spriteSheet,
                this.drawCenter,
                new Rectangle?(
                    new Rectangle(264 + this.engineGlowFrameX * 76, 0, 76, 164)
                ),
                Color.White,
                this.ShipRotationRad,
                new Vector2(38f, 97f),
                4.0f,
                SpriteEffects.None, 0f);
            #endregion

            #region Core
            spriteBatch.Draw(
                this.spriteSheet,
                this.drawCenter,
                new Rectangle?(
                    new Rectangle(168, 0, 96, 104)
                ),
                Color.White,
                this.ShipRotationRad,
                new Vector2(48f, 40f),
                4.0f,
                SpriteEffects.None, 0f);
            #endregion

            #region Bottom Flaps
            // Hidden after the first explosion.
            if (this.drawAntiClockwiseFlaps)
            {
                spriteBatch.Draw(
                    this.spriteSheet,
                    this.BottomFlapL_Position,
                    new Rectangle?(
                        new Rectangle(100, 0, 34, 26)
                    ),
                    Color.White,
                    this.BottomLeftFlap_Rotation,
                    new Vector2(1f, 1f),
                    4.0f,
                    SpriteEffects.None, 0f);
            }
            // Hidden after the second explosion.
            if (this.drawClockwiseFlaps)
            {
                spriteBatch.Draw(
                    this.spriteSheet,
                    this.BottomFlapR_Position,
                    new Rectangle?(
                        new Rectangle(134, 0, 34, 26)
                    ),
                    Color.White,
                    this.BottomRightFlap_Rotation,
                    new Vector2(33f, 1f),
                    4.0f,
                    SpriteEffects.None, 0f);
            }
            #endregion

            #region Body
            // Drawn over the core and bottom flaps and under the top flaps, as in the entrance.
            spriteBatch.Draw(
                this.spriteSheet,
                this.drawCenter,
                new Rectangle?(
                    new Rectangle(0, 30, 168, 130)
                ),
                Color.White,
                this.ShipRotationRad,
                new Vector2(84f, 90f),
                4.0f,
                SpriteEffects.None, 0f);
            #endregion
            
            #region Top Flaps
            // The top flaps use the opposite flags to their matching bottom flaps, so each
            // explosion removes one top flap and one bottom flap.
            if (this.drawClockwiseFlaps)
            {
                spriteBatch.Draw(
                    this.spriteSheet,
                    this.TopFlapL_Position,
                    new Rectangle?(
                        new Rectangle(168, 104, 40, 32)
                    ),
                    Color.White,
                    this.TopLeftFlap_Rotation,
                    new Vector2(37f, 2f),
                    4.0f,
                    SpriteEffects.None, 0f);
            }
            if (this.drawAntiClockwiseFlaps)
            {
                spriteBatch.Draw(
                    this.spriteSheet,
                    this.TopFlapR_Position,
                    new Rectangle?(
                        new Rectangle(208, 104, 40, 32)
                    ),
                    Color.White,
                    this.TopRightFlap_Rotation,
                    new Vector2(3f, 2f),
                    4.0f,
                    SpriteEffects.None, 0f);
            }
            #endregion

            base.Draw(spriteBatch);
        }
        #endregion
    }
}
