/*
 * Plays a boss's entrance as a standalone entity that spirals in toward the centre of the boss
 * room and then replaces itself with the fighting B_ChaffSpammer. SetBossRoomDimensions has to run
 * first, because it places the ship far out on a circle around the room centre and sets the
 * starting scale, spin and flap angle. Update then steps through four phases held in introPhase: a
 * 500 ms rumble, a shrinking spiral inward, growth to full size, and a flap swing that creates,
 * sizes and registers the real boss before calling die(false). Draw builds the ship from layered
 * sprite-sheet pieces, and their size, brightness and flap placement all follow the shared scale,
 * shipRotationRad and flapRotationRad fields.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Bleed_II
{
    public class B_ChaffSpammer_Intro : Boss
    {
        private Texture2D spriteSheet;
        /// <summary>
        /// Milliseconds spent in the current phase. It is reset to zero on every phase change but
        /// only read in phases 0 and 3.
        /// </summary>
        private float introTimer;
        /// <summary>
        /// 0 is the rumble, 1 the inward spiral while shrinking, 2 the growth, and 3 the flap swing
        /// and hand-off. Any value above 2 takes the last branch of Update.
        /// </summary>
        private int introPhase;
        /// <summary>
        /// Distance from the room centre along the spiral, and the previous frame's spin, which is
        /// compared against the current spin to detect quarter-turn crossings for the whoosh sound.
        /// </summary>
        private float radiusFromSpawnPoint,
                      previousShipRotationRad;
        /// <summary>
        /// SCALE_MIN is the starting scale and the threshold at or below which the ship draws
        /// dimmed and with a fixed draw order. SCALE_MAX is the full size that phase 2 grows to.
        /// </summary>
        private const float SCALE_MIN = 2f,
                            SCALE_MAX = 4f;

        public B_ChaffSpammer_Intro() : base()
        {
            base.Width = 360;
            base.Height = 360;
            this.weight = 0.0f;
            this.alwaysUpdate = true;
            this.ignoreAllCollisions = true;
            this.collidesWithTiles = false;
        }

        public override int GetDrawOrder()
        {
            // While scale is at or below SCALE_MIN, a fixed order of -7500 replaces the base
            // order. That covers the start, and all of phase 1, where scale eases toward 1. Once
            // phase 2 grows the scale past 2, the base value applies.
            if (this.scale <= SCALE_MIN)
                return -7500;
            return base.GetDrawOrder();
        }

        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_chaffSpammer");

            base.loadContent();
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            
            // Starting pose: a spin of -1200° (about -20.9 rad) gives several turns to unwind, the
            // flaps start at 90°, and the orbit radius is 1.5 room heights.
            this.scale = SCALE_MIN;
            this.shipRotationRad = MathHelper.ToRadians(-1200f);
            this.flapRotationRad = MathHelper.ToRadians(90f);
            this.radiusFromSpawnPoint = this.BossRoom_Height * 1.5f;
            // 270° replaces the 180° field initialiser. Rotating (0, -r) by 270° gives an offset
            // of (-r, 0), so the ship starts straight to the left of the room centre.
            this.rotationAroundSpawnPointDeg = 270f;
            // Phase 0 never moves the ship, so this assignment decides where it sits during the
            // rumble.
            this.center = this.positionGivenRadius;
        }

        // Position > Radius.
        private Vector2 spawnPoint
        {
            get
            {
                return new Vector2(this.BossRoom_CenterX, this.BossRoom_CenterY);
            }
        }
        private Vector2 positionGivenRadius
        {
            get
            {
                // Rotates (0, -radius), which points up in screen space, by the orbit angle about
                // Z and adds it to the room centre. The offset's length always equals
                // radiusFromSpawnPoint, which is why phase 1 can compare the distance to the
                // centre against 160 directly.
                return this.spawnPoint + Vector2.Transform(
                    new Vector2(0f, -this.radiusFromSpawnPoint),
                    Matrix.CreateRotationZ(MathHelper.ToRadians(this.rotationAroundSpawnPointDeg)));
            }
        }

        #region Init
        /// <summary>
        /// SetBossRoomDimensions overwrites both of these, so the initialisers only matter if it is
        /// never called.
        /// </summary>
        float rotationAroundSpawnPointDeg = 180f;
        float scale = SCALE_MIN;

        public override void Initialize()
        {
            // Restarts the sequence at phase 0. Position, scale and spin are not reset here; they
            // come from SetBossRoomDimensions.
            this.introTimer = 0f;
            this.introPhase = 0;
            base.Initialize();
        }

        /// <summary>
        /// engineGlowFrameX alternates between 0 and 1 to pick one of two engine frames.
        /// shipRotationRad is the spin shared by every drawn piece and by the flap position
        /// properties.
        /// </summary>
        private int engineGlowFrameX;
        private float engineGlowAnimTimer,
                      shipRotationRad;
        #endregion

        #region Update
        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            // Dividing by a quarter turn and truncating toward zero gives a quadrant index, and
            // the sound plays on any frame where that index changes. For example, 1.5 rad gives 0
            // and 1.6 rad gives 1, so crossing π/2 plays it. Because of the truncation, index 0
            // covers -π/2 to π/2, so crossing zero plays nothing, and a jump across several
            // quadrants still plays only once.
            if (Math.Abs(
                    (int)(this.shipRotationRad / MathHelper.PiOver2) -
                    (int)(this.previousShipRotationRad / MathHelper.PiOver2)) > 0)
            {
                // The third argument rises with size: 0.875 at scale 2 and 1.0 at scale 4.
                MIRIZOAudioEngine.PlaySound("Chaff Spammer Spin Whoosh", this.Center, MathHelper.Lerp(0.75f, 1f, this.scale / SCALE_MAX));
            }
            // This must be stored after the comparison above, or the quadrant check would always
            // compare equal values.
            this.previousShipRotationRad = this.shipRotationRad;

            if (this.introPhase == 0)
            {
                this.introTimer += elapsedTimeMilliseconds;
                // Shake strength ramps linearly from 0 to 20 over the 500 ms of this phase.
                Game1.Camera.Shake(this.introTimer / 500f * 20f, 0.975f);

                if (this.introTimer >= 500f)
                {
                    MIRIZOAudioEngine.PlaySound("Explosion Medium", Game1.Camera.Center, 0.8f);
                    Game1.Camera.Shake(32f, 0.975f);
                    this.introTimer = 0f;
                    this.introPhase++;
                }
            }
            else if (this.introPhase == 1)
            {
                // Scale eases toward 1, closing 5% of the gap per frame at TimeSpeed 1. It
                // therefore shrinks from 2 and stays at or below SCALE_MIN for this whole phase.
                this.scale = MathHelper.Lerp(this.scale, 1f, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                // The step toward zero spin is 5% of the current angle, clamped to ±12° per frame.
                // From -20.9 rad the raw step is about 1.05 rad, so the spin unwinds at the 12°
                // cap until |angle| drops below 240°, where 5% equals 12°, and then eases out.
                this.shipRotationRad +=
                    MathHelper.Clamp(MathHelper.Lerp(this.shipRotationRad, 0f, 0.05f) - this.shipRotationRad,
                                     -MathHelper.ToRadians(12f),
                                     MathHelper.ToRadians(12f)) *
                    MIRIZOTimeEngine.TimeSpeed;
                // Radius and orbit angle each lose 2.5% per frame at the same rate. The angle
                // sweeps from 270° back toward 0° while the ship closes in, which traces the
                // spiral.
                this.radiusFromSpawnPoint =
                    MathHelper.Lerp(this.radiusFromSpawnPoint, 0f, 0.025f * MIRIZOTimeEngine.TimeSpeed);
                this.rotationAroundSpawnPointDeg =
                    MathHelper.Lerp(this.rotationAroundSpawnPointDeg, 0f, 0.025f * MIRIZOTimeEngine.TimeSpeed);
                this.center = this.positionGivenRadius;

                Game1.Camera.Shake(10f, 0.975f);

                // The phase ends once the ship is within 160 px of the centre. For example, at
                // TimeSpeed 1 with a starting radius of 1080, 1080 × 0.975^n drops below 160 after
                // about 75 frames.
                if ((this.center - this.spawnPoint).Length() < 160f)
                {
                    MIRIZOAudioEngine.PlaySound("Chaff Spammer Appear");
                    this.introPhase++;
                    this.introTimer = 0f;
                }
            }
            else if (this.introPhase == 2)
            {
                // Spin now closes 7.5% of the angle per frame, still capped at 12°. The radius and
                // orbit angle keep converging as in phase 1.
                this.shipRotationRad +=
                    MathHelper.Clamp(MathHelper.Lerp(this.shipRotationRad, 0f, 0.075f) - this.shipRotationRad,
                                     -MathHelper.ToRadians(12f),
                                     MathHelper.ToRadians(12f)) *
                    MIRIZOTimeEngine.TimeSpeed;
                this.radiusFromSpawnPoint =
                    MathHelper.Lerp(this.radiusFromSpawnPoint, 0f, 0.025f * MIRIZOTimeEngine.TimeSpeed);
                this.rotationAroundSpawnPointDeg =
                    MathHelper.Lerp(this.rotationAroundSpawnPointDeg, 0f, 0.025f * MIRIZOTimeEngine.TimeSpeed);
                this.center = this.positionGivenRadius;
                // Scale grows linearly by 0.06 per frame at TimeSpeed 1, so from near 1 it takes
                // roughly 50 frames to reach SCALE_MAX. Brightness and draw order follow this
                // value.
                this.scale += 0.06f * MIRIZOTimeEngine.TimeSpeed;

                // Shake grows with size and reaches 24 at full scale.
                Game1.Camera.Shake(24f * (this.scale / SCALE_MAX), 0.975f);

                if (this.scale >= SCALE_MAX)
                {
                    MIRIZOAudioEngine.PlaySound("Chaff Spammer INTRO open hatches", this.Center);
                    this.introPhase++;
                    this.introTimer = 0f;
                    Game1.Camera.Shake(40f, 0.975f);
                }
            }
            else
            {
                this.shipRotationRad +=
                    MathHelper.Clamp(MathHelper.Lerp(this.shipRotationRad, 0f, 0.075f) - this.shipRotationRad,
                                     -MathHelper.ToRadians(12f),
                                     MathHelper.ToRadians(12f)) *
                    MIRIZOTimeEngine.TimeSpeed;
                this.radiusFromSpawnPoint =
                    MathHelper.Lerp(this.radiusFromSpawnPoint, 0f, 0.025f * MIRIZOTimeEngine.TimeSpeed);
                this.rotationAroundSpawnPointDeg =
                    MathHelper.Lerp(this.rotationAroundSpawnPointDeg, 0f, 0.025f * MIRIZOTimeEngine.TimeSpeed);
                this.center = this.positionGivenRadius;

                // Pinned at SCALE_MAX because the last step of phase 2 can overshoot it by up to
                // one increment.
                this.scale = SCALE_MAX;
                // The flap angle drops 1.75° per frame from 90° and is clamped to [0°, 90°]. At
                // TimeSpeed 1 it reaches 0 after about 52 frames.
                this.flapRotationRad =
                    MathHelper.Clamp(
                        this.flapRotationRad - MathHelper.ToRadians(1.75f) * MIRIZOTimeEngine.TimeSpeed,
                        0f,
                        MathHelper.ToRadians(90f));

                this.introTimer += elapsedTimeMilliseconds;
                // Both conditions must hold, so the hand-off waits for whichever comes last: 1000
                // ms in this phase or flaps fully at 0.
                if (this.introTimer >= 1000f && this.flapRotationRad <= 0f)
                {
                    // The fighting boss is created at this entity's Center and given the same room
                    // bounds. It is registered before this entity removes itself with die(false).
                    B_ChaffSpammer boss = MIRIZOEntityEngine.MakeGenericEntity<B_ChaffSpammer>(this.Center, Vector2.Zero);
                    boss.SetBossRoomDimensions(this.BossRoom_MinX,
                                               this.BossRoom_MaxX,
                                               this.BossRoom_MinY,
                                               this.BossRoom_MaxY);
                    MIRIZOBossEngine.GetInstance().RegisterBoss(boss);
                    this.die(false);
                }
            }

            // Base update runs after the phase code has set this frame's center and scale.
            base.Update(elapsedTimeMilliseconds);

            this.engineGlowAnimTimer += elapsedTimeMilliseconds;
            if (this.engineGlowAnimTimer >= 125f)
            {
                this.engineGlowFrameX++;
                if (this.engineGlowFrameX > 1)
                {
                    this.engineGlowFrameX = 0;
                }
                // After each toggle the timer restarts at a random value in [-150, 0), upper bound
                // excluded. The next toggle therefore comes 125 to 275 ms later, which makes the
                // flicker irregular.
                this.engineGlowAnimTimer = Game1.RandomNumber.Next(-150, 0);
            }
        }
        #endregion

        #region Health and Death
        protected override void die(bool killedByPlayer = true)
        {
            base.die(killedByPlayer);
        }
        #endregion

        #region Draw
        private float drawBrightness
        {
            get
            {
                // Maps scale 2..4 onto brightness 128..255 and clamps it, so the ship draws at
                // half brightness at or below SCALE_MIN. For example, scale 3 gives 191.5, which
                // drawColour casts to 191.
                return MathHelper.Clamp(
                    MathHelper.Lerp(128f, 255f, (this.scale - SCALE_MIN) / (SCALE_MAX - SCALE_MIN)),
                    128f, 255f);
            }
        }
        private Color drawColour
        {
            get
            {
                return new Color((byte)this.drawBrightness, (byte)this.drawBrightness, (byte)this.drawBrightness);
            }
        }

        private float TopLeftFlap_Rotation
        {
            get
            {
                // Left flaps add the flap angle and right flaps subtract it, so each pair swings
                // as mirror images and lines up with the ship once flapRotationRad reaches 0.
                return this.shipRotationRad + this.flapRotationRad;
            }
        }
        private float TopRightFlap_Rotation
        {
            get
            {
                return this.shipRotationRad - this.flapRotationRad;
            }
        }
        private Vector2 TopFlapL_Position
        {
            get
            {
                // The hinge offset is given in unscaled sprite pixels, multiplied by scale, then
                // rotated with the ship, so the flap stays attached at every size and spin.
                return this.Center +
                    Vector2.Transform(new Vector2(-8f, -39f) * this.scale,
                                      Matrix.CreateRotationZ(this.shipRotationRad));
            }
        }
        private Vector2 TopFlapR_Position
        {
            get
            {
                return this.Center +
                    Vector2.Transform(new Vector2(8f, -39f) * this.scale,
                                      Matrix.CreateRotationZ(this.shipRotationRad));
            }
        }
        private float BottomLeftFlap_Rotation
        {
            get
            {
                return this.shipRotationRad + this.flapRotationRad;
            }
        }
        private float BottomRightFlap_Rotation
        {
            get
            {
                return this.shipRotationRad - this.flapRotationRad;
            }
        }
        private Vector2 BottomFlapL_Position
        {
            get
            {
                return this.Center +
                    Vector2.Transform(new Vector2(-37f, 14f) * this.scale,
                                      Matrix.CreateRotationZ(this.shipRotationRad));
            }
        }
        private Vector2 BottomFlapR_Position
        {
            get
            {
                return this.Center +
                    Vector2.Transform(new Vector2(37f, 14f) * this.scale,
                                      Matrix.CreateRotationZ(this.shipRotationRad));
            }
        }
        float flapRotationRad;
        public override void Draw(SpriteBatch spriteBatch)
        {
            #region Background Glow
            // The glow's colour channels are scaled by brightness / 255 with a fixed alpha of 192.
            // Unlike every other layer, it takes no FlinchVector offset.
            float bgBrightness = this.drawBrightness / 255f;
            spriteBatch.Draw(this.spriteSheet,
                this.Center,
                new Rectangle?
                (
                    new Rectangle(0, 294, 164, 154)
                ),
                new Color(
                    (byte)(37f * bgBrightness),
                    (byte)(174f * bgBrightness),
                    (byte)(152f * bgBrightness),
                    (byte)192
                ),
                this.shipRotationRad,
                new Vector2(82f, 91f),
                this.scale,
                SpriteEffects.None, 0f);
            #endregion

            #region Engine
            // Frame 0 reads from x 264 on the sheet and frame 1 from x 340.
            spriteBatch.Draw(
                this.spriteSheet,
                this.Center + FlinchVector,
                new Rectangle?(
                    new Rectangle(264 + this.engineGlowFrameX * 76, 0, 76, 164)
                ),
                this.drawColour,
                this.shipRotationRad,
                new Vector2(38f, 97f),
                this.scale,
                SpriteEffects.None, 0f);
            #endregion

            #region Core
            spriteBatch.Draw(
                this.spriteSheet,
                this.Center + FlinchVector,
                new Rectangle?(
                    new Rectangle(168, 0, 96, 104)
                ),
                this.drawColour,
                this.shipRotationRad,
                new Vector2(48f, 40f),
                this.scale,
                SpriteEffects.None, 0f);
            #endregion

            #region Bottom Flaps
            // The left flap's origin is its top-left corner and the right flap's is its top-right
            // corner, so each one pivots about the point its position property computes.
            spriteBatch.Draw(
                this.spriteSheet,
                this.BottomFlapL_Position + FlinchVector,
                new Rectangle?(
                    new Rectangle(100, 0, 34, 26)
                ),
                this.drawColour,
                this.BottomLeftFlap_Rotation,
                new Vector2(1f, 1f),
                this.scale,
                SpriteEffects.None, 0f);
            spriteBatch.Draw(
                this.spriteSheet,
                this.BottomFlapR_Position + FlinchVector,
                new Rectangle?(
                    new Rectangle(134, 0, 34, 26)
                ),
                this.drawColour,
                this.BottomRightFlap_Rotation,
                new Vector2(33f, 1f),
                this.scale,
                SpriteEffects.None, 0f);
            #endregion

            #region Body
            // The body is drawn after the core and bottom flaps and before the top flaps. Every
            // call uses layer depth 0, so how they overlap is set by the batch's sort mode.
            spriteBatch.Draw(
                this.spriteSheet,
                this.Center + FlinchVector,
                new Rectangle?(
                    new Rectangle(0, 30, 168, 130)
                ),
                this.drawColour,
                this.shipRotationRad,
                new Vector2(84f, 90f),
                this.scale,
                SpriteEffects.None, 0f);
            #endregion
            
            #region Top Flaps
            spriteBatch.Draw(
                this.spriteSheet,
                this.TopFlapL_Position + FlinchVector,
                new Rectangle?(
                    new Rectangle(168, 104, 40, 32)
                ),
                this.drawColour,
                this.TopLeftFlap_Rotation,
                new Vector2(37f, 2f),
                this.scale,
                SpriteEffects.None, 0f);
            spriteBatch.Draw(
                this.spriteSheet,
                this.TopFlapR_Position + FlinchVector,
                new Rectangle?(
                    new Rectangle(208, 104, 40, 32)
                ),
                this.drawColour,
                this.TopRightFlap_Rotation,
                new Vector2(3f, 2f),
                this.scale,
                SpriteEffects.None, 0f);
            #endregion

            base.Draw(spriteBatch);
        }
        #endregion
    }
}
