using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// A "falling" kitty enemy, currently used as corpses for E_Kitty enemies. Moves through the environment according to external physical 
    /// forces such as gravity. Can bounce off surfaces and slide on the ground. Basically just the kitty enemy without attacks.
    /// </summary>
    public class E_Kitty_Outro : Enemy
    {
        #region Variables and Attributes

        /// <summary>
        /// Loaded in loadContent, so Draw relies on that having run first.
        /// </summary>
        private Texture2D spriteSheet;        // The Texture that this kitty enemy will be drawn with. Specifically, Sprites/Enemies/enemies

        /// <summary>
        /// Keep writes going through RotationDeg so the value stays between 0 and 360.
        /// </summary>
        private float rotationDeg;            // What amount in degrees that this kitty will be rotated when drawn. Note that "RotationDeg" is a public wrapping property that can handle values higher than 360 or lower than 0, constraining "rotationDeg" to 0 to 360.
        public ReflectType KittyColour;       // Determines the colour of the optional "torso armband" detail on this object. Doesn't have any effect on gameplay at all, and is only set for visual purposes.

        /// <summary>
        /// Zero means this kitty never explodes; only a positive value counts down.
        /// </summary>
        private float explosionTimer;         // This will contain a value that will remain at 0 UNLESS initialized with a set probability via MIRIZOUtility.GetRandomBool(CHANCE_OF_EXPLOSION), in which it is set to some number of milliseconds. When reached, KillMe() and detonate.
        private int animFrameX;               // Which of his animation frames that this kitty will be drawn as. Each frame is 48 pixels wide.
        private float animTimer;              // Keeps track of how much time that must pass before animFrameX gets moved to the next animation frame

        #endregion

        #region Accessors and Mutators

        public bool IsFacingRight = true;     // Whether or not this kitty will be drawn as facing right (true), or left (false)

        private float drawBrightness = 255f;  // how to colour this enemy when drawing. 255 = full brightness (drawn normally, does not affect colour), 0 = black (darkness). Must be a float for smooth effects.
        /// <summary>
        /// The byte casts truncate, so a brightness of 128.9 draws as 128.
        /// </summary>
        protected Color drawColor { get { return new Color((byte)this.drawBrightness, (byte)this.drawBrightness, (byte)this.drawBrightness); } }   // Constructed at draw-time by drawBrightness

        private int WEIGHT { get { return 2; } }

        /// <summary>
        /// Get/Set the value that this will be rotated by when drawn. NOTE: This keeps itself within the bounds (0 to 360) at all times. Setting it to 380 really just means setting it to 20.
        /// </summary>
        public float RotationDeg
        {
            get { return this.rotationDeg; }
            set
            {
                this.rotationDeg = value;
                // One wrap each way is enough for the small per-frame steps used here; a change of
                // more than 360 would stay out of range.
                if (this.rotationDeg < 0f)
                    this.rotationDeg += 360f;
                // Both checks run, so a value just wrapped up from below zero is checked again
                // against 360.
                if (this.rotationDeg > 360f)    // never just else
                    this.rotationDeg -= 360f;
            }
        }

        /// <summary>
        /// Gets the rotationDeg value as a radian value. This is what is actually used when drawing, as the framework expects angles in radians.
        /// </summary>
        private float rotationRad { get { return MathHelper.ToRadians(this.RotationDeg); } }

        private SpriteEffects spriteEffects { get { if (this.IsFacingRight == true) return SpriteEffects.None; else return SpriteEffects.FlipHorizontally; } }
        private int CHANCE_OF_EXPLOSION { get { return 25; } }
        
        #endregion

        #region Virtual Property Overrides

        public override int GetDrawOrder() { return 50; }

        public override float GetEntityTimeSpeed()
        {
            // Below 0.9 time speed this body moves at a quarter of the slowdown, e.g. 0.5 becomes
            // 0.125, so slow motion looks heavier on it.
            if (MIRIZOTimeEngine.TimeSpeed >= 0.9f)
                return MIRIZOTimeEngine.TimeSpeed;
            else
                return MIRIZOTimeEngine.TimeSpeed * 0.25f;
        }

        #endregion

        #region Constructor and Initialization

        public E_Kitty_Outro() : base()
        {
            this.Width = 88;
            this.Height = 88;
            this.weight = this.WEIGHT;

            this.ignoreAllCollisions = true;
            this.invincible = true;
            this.alwaysUpdate = true;
            this.collidesWithPassThruTiles = true;
        }

        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies");
            base.loadContent();
        }

        /// <summary>
        /// Resets properties that were possibly changed during gameplay.
        /// </summary>
        public override void Initialize()
        {
            // Explosion
            this.explosionTimer = 0f;

            // Decided once per Initialize, with CHANCE_OF_EXPLOSION passed as 25.
            if (MIRIZOUtility.GetRandomBool(CHANCE_OF_EXPLOSION) == true)
                this.explosionTimer = 750f; // This kitty will explode after this long. 750 is just enough time for most people to have seen it happen, but max out extra time anyways.

            this.alwaysUpdate = true;

            this.onGround = false;

            this.animFrameX = 0;
            this.animTimer = 0f;

            this.IsFacingRight = true;
            this.RotationDeg = 0f;

            this.weight = WEIGHT;

            this.KittyColour = ReflectType.Yellow;

            // Base initialization runs last, after this kitty's own fields are reset.
            base.Initialize();
        }

        /// <summary>
        /// Allows the caller to extend this kitty's time before it disappears.
        /// </summary>
        public void ExtendOutro()
        {
            // Explosion
            this.explosionTimer = 0f;
        }

        #endregion

        #region Logic and Movement

        public override void Update(float elapsedTimeMilliseconds)
        {
            bool wasOnGround = this.OnGround;

            this.drawBrightness = MathHelper.Lerp(this.drawBrightness, 128f, 0.10f * MIRIZOTimeEngine.TimeSpeed);

            // A kitty counts as at rest once weight is 0, even if it stops counting as on the
            // ground.
            if(this.onGround == true || this.Weight <= 0f)   // Don't need anything else done if we're landed.
            {
                // Once landed it stops forcing updates; the explosion countdown turns this back on
                // for a kitty that will explode.
                this.alwaysUpdate = false;
                // Only on the first landing frame: spinning frames 0 to 2 get swapped for a
                // resting frame 3 or 4, so this doesn't run again.
                if (this.Velocity.Y > 0 && this.animFrameX <= 2)
                {
                    // If most (but not maximum) rotation, get the middle frame
                    if (this.RotationDeg > 180f)
                    {
                        if (this.IsFacingRight == true)
                            this.animFrameX = 3;
                        else
                            this.animFrameX = 4;
                    }
                    // else if moderate rotation, get the middle-down frame
                    else
                    {
                        if (this.IsFacingRight == true)
                            this.animFrameX = 4;
                        else
                            this.animFrameX = 3;
                    }

                    this.RotationDeg = 0f;
                    this.velocity.Y = 0f;
                }

                // Slides to a stop, losing 15% of speed per frame at normal time speed.
                this.velocity.X = MathHelper.Lerp(this.velocity.X, 0f, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                // At 2 or below the slide ends and weight goes to zero, so gravity no longer acts
                // on the body.
                if(Math.Abs(this.Velocity.X) <= 2f)
                {
                    this.weight = 0f;
                    this.Velocity = Vector2.Zero;
                }
            }
            else
            {
                this.animTimer += elapsedTimeMilliseconds;
                // Spin frames cycle 0 to 2 every 62 ms while airborne.
                if (this.animTimer >= 62)
                {
                    this.animFrameX++;
                    if (this.animFrameX > 2)
                        this.animFrameX = 0;

                    this.animTimer = 0f;
                }

                // Right-facing kitties spin anticlockwise, left-facing ones clockwise, at 2.5
                // degrees per frame at normal time speed.
                if (this.IsFacingRight == true)
                    this.RotationDeg -= 2.5f * MIRIZOTimeEngine.TimeSpeed;
                else
                    this.RotationDeg += 2.5f * MIRIZOTimeEngine.TimeSpeed;
            }

            if(this.explosionTimer > 0f) // explosionTimer won't be anything besides 0f unless it was set on initialization
            {
                this.alwaysUpdate = true; // We still need to update when we're called to do so.
                this.explosionTimer -= elapsedTimeMilliseconds;
                if (this.explosionTimer <= 0f)
                {
                    // Returns before base.Update so a dead kitty isn't moved or given a landing
                    // sound that frame.
                    this.KillMe();
                    return;
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // The landing sound plays only on the frame contact begins, and not once weight is
            // zero.
            if (this.Weight > 0 && wasOnGround == false && this.OnGround == true)
                Player.PlayEnvironmentalSound_Land(this.Center, 1f);
        }

        #endregion

        #region Death

        /// <summary>
        /// Stops updating this, destroys it, and blows up.
        /// </summary>
        public void KillMe()
        {
            MIRIZOAudioEngine.PlaySound("Kitty Get Hit", this.Center);
            MIRIZOAudioEngine.PlaySound("Kitty Corpse Die", this.Center);
            Game1.Camera.Shake(16f, 0.95f); 
            MakeDeathParticles(this.Center);
            this.alive = false;
        }

        public static void MakeDeathParticles(Vector2 center)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                center,
                Vector2.Zero,
                0f,
                new Rectangle(264, 174, 62, 62), 
                null, Color.White, 255, 18f, 
                MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                0f, 
                3.75f, 
                1.025f,
                1, 0,
                false, 0, -1,
                false, false);

            // 5x Metal bits
            Vector2 randomVector = Vector2.Zero;
            for (int i = 0; i < 5; i++ )
            {
                randomVector = MIRIZOUtility.GetRandomVector2();

                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    center + (randomVector * (float)Game1.RandomNumber.Next(32, 80)),
                    randomVector * (float)Game1.RandomNumber.Next(3, 8),
                    0.5f,
                    new Rectangle(332, 136, 8, 16), 
                    null, Microsoft.Xna.Framework.Color.White, 255, 8f, 
                    MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                    (float)Game1.RandomNumber.Next(-3, 4), 
                    5f,
                    1f, 
                    1, 0,
                    false, 0, -1,
                    false, false);
            }
        }

        #endregion

        #region Drawing

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Frames are 48 pixels apart on row 476 and drawn at 4x scale about their point (24,
            // 24).
            spriteBatch.Draw(this.spriteSheet, this.Center, new Rectangle(this.animFrameX * 48, 476, 48, 44), this.drawColor, this.rotationRad, new Vector2(24, 24f), 4f, this.spriteEffects, 0f);

            if (this.KittyColour == ReflectType.Yellow)
            {
                // Frames 0 to 2 and frames 3 to 4 have different armband strips with their own
                // sizes and origins.
                if (this.animFrameX <= 2)
                {
                    spriteBatch.Draw(MIRIZOResource.TextureEnemy, this.Center, new Rectangle(842 + (this.animFrameX * 48), 722, 48, 14), this.drawColor, this.rotationRad, new Vector2(24f, 16f), 4f, this.spriteEffects, 0f);
                }
                else
                {
                    spriteBatch.Draw(MIRIZOResource.TextureEnemy, this.Center, new Rectangle(266 + ((this.animFrameX - 3) * 34), 854, 34, 44), this.drawColor, this.rotationRad, new Vector2(17f, 24f), 4f, this.spriteEffects, 0f);
                }
            }

            base.Draw(spriteBatch);
        }

        #endregion
    }
}
