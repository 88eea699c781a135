using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;
using MathHelper = Microsoft.Xna.Framework.MathHelper;

namespace Bleed_II
{
    public class MIRIZOParticleEngine
    {
        #region -- [ Singleton ] --------------------------------------------------------------------

        private static MIRIZOParticleEngine instance;

        private MIRIZOParticleEngine()
        {
            // Construction loads the texture through Game1's content manager, so the first
            // GetInstance call must come after content loading is possible.
            customLoadContent();
        }

        public static MIRIZOParticleEngine GetInstance()
        {
            // This is lazy creation with no locking, so a single-threaded caller is assumed.
            if (instance == null)
            {
                instance = new MIRIZOParticleEngine();
            }
            return instance;
        }
        #endregion
        #region -- [ Parameters ] -------------------------------------------------------------------

        // Total number of particles.
        private const int MAX_NUMBER_OF_PARTICLES = 256;

        // List of particles.
        private static List<Particle> particleList = new List<Particle>();

        // Active (alive) particles list.
        private static List<Particle> activeParticlesFG = new List<Particle>();
        private static List<Particle> activeParticlesBG = new List<Particle>();

        // All public particles use the same texture.
        private static Texture2D particleTexture;

        // Alpha of a particle drawn with no transparency.
        public const byte FULLY_OPAQUE = 255;

        #endregion
        #region -- [ Properties ] --------------------------------------------------------------------

        /// <summary>
        /// These return the live lists, not copies; changing them from outside changes the engine's
        /// state until the next Update rebuilds the active lists.
        /// </summary>
        public static List<Particle> AllParticles
        {
            get { return MIRIZOParticleEngine.particleList; }
        }

        public static List<Particle> ActiveParticlesFG
        {
            get { return MIRIZOParticleEngine.activeParticlesFG; }
        }

        public static List<Particle> ActiveParticlesBG
        {
            get { return MIRIZOParticleEngine.activeParticlesBG; }
        }

        public static Texture2D ParticleTexture
        {
            get { return MIRIZOParticleEngine.particleTexture; }
        }
        #endregion

        #region -- [ Particle Functions (Protected Methods) ] ---------------------------------------

        /// <summary>
        /// Loads particle texture and initializes particle pool.
        /// </summary>
        private void customLoadContent()
        {
            particleTexture = Game1.Instance.Content.Load<Texture2D>("particles");

            // Generate particle pool (which will be re-used, not remade later).
            for (int i = 0; i < MAX_NUMBER_OF_PARTICLES; i++)
            {
                // The pool size is fixed here and never grows; only MakeParticle's reuse supplies
                // particles afterwards.
                MIRIZOParticleEngine.particleList.Add(new Particle());
            }

            // Reset particles.
            MIRIZOParticleEngine.ResetParticles();
        }

        /// <summary>
        /// Resets all particles. This includes setting lifetimes to 0.
        /// </summary>
        public static void ResetParticles()
        {
            // Loop through every particle, and reset it.
            foreach (Particle particle in MIRIZOParticleEngine.AllParticles)
            {
                // This kills every particle, so the next Update leaves the active lists empty.
                particle.Reset();
            }
        }

        /// <summary>
        /// Search throughout the pre-made particle collection if any particles are 'dead' (not alive, lifetime = 0),
        /// and return that particle.
        /// </summary>
        /// <returns></returns>
        private Particle getInactiveParticle()
        {
            // Return first dead particle found.
            foreach (Particle particle in MIRIZOParticleEngine.AllParticles)
            {
                if (false == particle.Alive)
                {
                    // The particle is reset before reuse so nothing left over from its last life
                    // carries into the new one.
                    particle.Reset();
                    return particle;
                }
            }

            // Return null if somehow there are no 'dead' particles to work with.
            return null;
        }

        /// <summary>
        /// Creates a particle by grabbing an 'inactive' one from within the pre-made particle pool if any exist. Then customizes the particle.
        /// 
        /// </summary>
        public void MakeParticle(
            Vector2 center, Vector2 velocity, float weight, Rectangle texCoords, Vector2? origin,
            Color colour, byte alpha, float fadeSpeed, float rotation, float rotationSpeed_inDeg,
            float scale, float scaleFactor, int fps = 0, int animMaxFrame = 0, bool dieOnAnimEnd = true,
            int launchDelay = 0, int lifeTime = -1, bool inBackground = false, bool ignoreCustomGravity = false
            )
        {
            // Get particle instance from inactive pool.
            Particle particle = getInactiveParticle();

            // Particle could be null.
            if (particle == null)
            {
                // When all 256 particles are alive, the request is dropped silently; callers get
                // no signal and effects may appear partial.
                return;
            }

            // Set values.
            particle.SetParameters(
                center, velocity, weight, texCoords, origin, colour, alpha, fadeSpeed, rotation, rotationSpeed_inDeg,
                scale, scaleFactor, fps, animMaxFrame, dieOnAnimEnd, launchDelay, inBackground, ignoreCustomGravity
                );

            // Set custom lifetime if one is passed in.
            if (lifeTime > 0)
            {
                // The lifetime timer is set to the maximum minus the requested lifetime, so it
                // runs out after lifeTime ms; e.g. a 600 ms request starts the timer at
                // MAX_PARTICLE_LIFETIME_IN_MILSEC - 600. Zero or negative keeps the default
                // lifetime.
                particle.SetLifeTimer(Particle.MAX_PARTICLE_LIFETIME_IN_MILSEC - lifeTime);
            }
        }

        public void MakeParticle(Vector2 center, Vector2 velocity,  Rectangle texCoords, int fps, int animMaxFrame)
        {
            Particle particle = getInactiveParticle();
            if (particle == null)
            {
                return;
            }

            // This shorthand overload makes a white, unrotated, weightless foreground particle at
            // scale 4 that dies when its animation ends.
            particle.SetParameters(
                center, velocity, 0f, texCoords, null, Color.White, 255, 0f, 0f, 0f,
                4f, 1f, fps, animMaxFrame, true, 0, false, false);
        }

        /// <summary>
        /// Spawn a dust cloud particle (That dies after one animation cycle).
        /// Perfect for when a bullet lands on ground to describe where it was.
        /// </summary>
        /// <param name="center"></param>
        /// <param name="velocity"></param>
        public void Make_DustCloud(Vector2 center, Vector2 velocity, bool inBackground = true)
        {
            // The negative weight makes dust drift against gravity. Facing the velocity points the
            // cloud away from the impact.
            MakeParticle(
                center, velocity, -0.5f, new Rectangle(262, 236, 18, 18), null, Color.White, 255, 0f /*fadespeed*/,
                MIRIZOUtility.Vector2ToRadians(velocity) /*rotation: face away from centre*/, 0f /*rotationSpeed_inDeg*/,
                5f, 1f, 28, 7, true, 0, -1, inBackground, false
            );
        }

        /// <summary>
        /// Spawns a metal particle randomly
        /// </summary>
        /// <param name="center"></param>
        /// <param name="velocity"></param>
        private void make_Metal(Vector2 center, Vector2 velocity, int metalType, int launchDelay, int lifeTime, bool ignoreCustomGravity, bool inBackground)
        {
            // Random chance of the metal piece spinning counter-clockwise instead of clockwise.
            int baseRotation = Game1.RandomNumber.Next(8, 16);
            // A random sign gives the spin, either -15..-8 or 8..15 degrees per update.
            if (MIRIZOUtility.GetRandomBool())
            {
                baseRotation *= -1;
            }

            MakeParticle(
                center, velocity, 2f, new Rectangle(588 + (Game1.RandomNumber.Next(0, 8) * 24), 355 + (metalType * 26), 24, 26), null, Microsoft.Xna.Framework.Color.White, (byte)255,
                0f /*fadespeed*/, MIRIZOUtility.Vector2ToRadians(velocity) /*rotation*/, baseRotation,
                5f, 1f, 1, 0, false,
                launchDelay, lifeTime, inBackground, ignoreCustomGravity
            );
        }

        /// <summary>
        /// Bursts out a bunch of metals randomly
        /// </summary>
        /// <param name="center"></param>
        public void Make_MetalBurst(
            Vector2 center, int metalCount, int metalType, int minDeg = -60, int maxDeg = 60, int minVel = 8, int maxVel = 20,
            int minDelay = 0, int maxDelay = 8, int minLife = 400, int maxLife = 800,
            bool ignoreCustomGravity = false, int minOffset = 32, int maxOffset = 192,
            bool inBackground = false)
        {
            // Error check.
            if (maxDeg <= minDeg || maxVel <= minVel || maxDelay <= minDelay || maxLife <= minLife)
            {
                return;
            }

            // Temp.
            Vector2 direction = Vector2.Zero;
            int velocityAdd = 0, delay = 0, life = 0;

            // Spawn metals.
            for (int i = 0; i < metalCount; i++)
            {
                direction = MIRIZOUtility.GetRandomVector2(minDeg, maxDeg);
                velocityAdd = Game1.RandomNumber.Next(minVel, maxVel);
                delay = Game1.RandomNumber.Next(minDelay, maxDelay);
                life = Game1.RandomNumber.Next(minLife, maxLife);

                // Each piece starts minOffset to maxOffset pixels out along its own direction, and
                // its vertical speed is scaled by 1.5, so bursts spread taller than wide.
                make_Metal(center + (direction * (float)Game1.RandomNumber.Next(minOffset, maxOffset)), direction * (float)velocityAdd * new Vector2(1, 1.5f),
                    metalType, delay, life, ignoreCustomGravity, inBackground);
            }
        }

        /// <summary>
        /// Spawn a coloured smoke particle, based on reflect type.
        /// </summary>
        /// <param name="center"></param>
        /// <param name="velocity"></param>
        /// <param name="reflectType">I want 2 particles to represent reflection stuff, a main big particle and a smokier faded silhouette</param>
        public void Make_ColouredSmoke(Vector2 center, Vector2 velocity, ReflectType reflectType, bool ignoreCustomGravity = false)
        {
            // Get random base rotation (in radians)
            float baseRotation = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2());

            // By default, colour is pink.
            Color smokeColor = new Color(252, 54, 255); // Normal
 
            // Types other than Yellow and Unreflectable keep the pink default.
            if (reflectType == ReflectType.Yellow)
            {
                smokeColor = new Color(255, 201, 54); // Yellow
            }
            else if(reflectType == ReflectType.Unreflectable)
            {
                smokeColor = new Color(37, 174, 152); // Hot Teal (for Unreflectable)
            }

            // Spawn particle (main smoke /w colour applied)
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                center, velocity, 0.5f, new Rectangle(36, 156, 18, 18), null, smokeColor, 255, 0f /*fadespeed*/,
                baseRotation /*rotation*/, 0f /*rotationSpeed_inDeg*/,
                5f, 1f, 25, 5, true, 0, -1, true, ignoreCustomGravity
            );

            // Spawn white smoke on top (adds detail to smoke, so it's not just a flat colour).
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                center, velocity, 0.5f, new Rectangle(192, 174, 18, 18), null, Microsoft.Xna.Framework.Color.White, 128,
                0f /*fadespeed*/, baseRotation /*rotation*/, 0f /*rotationSpeed_inDeg*/,
                5f, 1f /*scaleFactor*/, 25, 3, true, 0, -1, true, ignoreCustomGravity
            );
        }

        /// <summary>
        /// Spawn fire exhaust particle, to be attached to ship.
        /// </summary>
        /// <param name="center"></param>
        public void Make_FireTrail(Vector2 center, Vector2 velocity, bool inBackground = false, bool ignoreCustomGravity = false)
        {
            MakeParticle(
                center, velocity, 0f, new Rectangle(52, 26, 26, 26), null, new Microsoft.Xna.Framework.Color(192, 192, 192), 255,
                0f /*fadespeed*/, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)) /*rotation*/, 0f /*rotationSpeed_inDeg*/,
                4f, 1f /*scaleFactor*/, 52, 6, true, 0, -1, inBackground, ignoreCustomGravity
            );
        }

        /// <summary>
        ///  creates explosion
        /// </summary>
        /// <param name="center"></param>
        public void Make_Explosion(Vector2 center, int littleExplosions = 7, float scale = 6f, bool inBackground = false)
        {
            // Randomized.
            Vector2 direction = Vector2.Zero;
            // The spread radius grows with scale: at the default scale of 6 it is 192, so the
            // large puffs sit within 57.6 and the outer sparks within 172.8.
            float addition = 128f * (scale / 4f);

            // Two large blasts are spawned, the second delayed by 20.
            for (int i = 0; i < 2; i++)
            {
                direction = MIRIZOUtility.GetRandomVector2();
                MakeParticle(
                    center + (direction * addition * 0.3f), Vector2.Zero, 0f, new Rectangle(0, 104, 52, 52), null, 
                    Microsoft.Xna.Framework.Color.White, 255, 0f, 0f, 0f, scale, 1.015f, 32, 4, true, i * 20, -1, inBackground, false);
            }

            // Each small explosion also gets a spark; their delays step by 20 and 24, so the
            // spawns stagger outwards over time.
            for (int i = 0; i < littleExplosions; i++)
            {
                direction = MIRIZOUtility.GetRandomVector2();
                MakeParticle(
                    center + (direction * addition * 0.6f), direction * 3f, 0f, new Rectangle(0, 26, 26, 26), null, Microsoft.Xna.Framework.Color.White, 255,
                    0f /*fadespeed*/, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)) /*rotation*/, 0f /*rotationSpeed_inDeg*/,
                    4f, 1f /*scaleFactor*/, 48, 8, true, i * 20, -1, inBackground, false
                );

                direction = MIRIZOUtility.GetRandomVector2();
                MakeParticle(
                    center + (direction * addition * 0.9f), direction * 6f, 0f, new Rectangle(144, 156, 18, 18), null, Microsoft.Xna.Framework.Color.White, 255,
                    0f /*fadespeed*/, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)) /*rotation*/, 0f /*rotationSpeed_inDeg*/,
                    4f, 1f /*scaleFactor*/, 56, 7, true, i * 24, -1, inBackground, false
                );
            }
        }

        /// <summary>
        /// Small explosion
        /// </summary>
        /// <param name="center"></param>
        public void Make_SmallExplosion(Vector2 center, Vector2 velocity, bool inBackground = false, int launchDelay = 0)
        {
            MakeParticle(
                center, velocity, 0f, new Rectangle(0, 26, 26, 26), null, Color.White, 255,
                0f /*fadespeed*/, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)) /*rotation*/, 0f /*rotationSpeed_inDeg*/,
                4f, 1f /*scaleFactor*/, 48, 8, true, launchDelay, -1, inBackground, false
            );

        }

        public void Make_TinyExplosion(Vector2 center, Vector2 velocity)
        {
            MakeParticle(
                center, velocity, 0f, new Rectangle(144, 156, 18, 18), null, Color.White, 255,
                0f /*fadespeed*/, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)) /*rotation*/, 0f /*rotationSpeed_inDeg*/,
                4f, 1f /*scaleFactor*/, 56, 7, true, 0, -1, false, false
            );
        }

        /// <summary>
        /// This is really cool when used with CommonAPI's Fire Trail via a projectile.
        /// I will let it remain in the code for future use.
        /// </summary>
        /// <param name="trailCenter"></param>
        /// <param name="trailVelocity"></param>
        public void Make_ExplosionTrail(Vector2 trailCenter, Vector2 trailVelocity, bool inBackground = false, bool ignoreOverrideGravity = false)
        {
            // The weight is 2.25 to 2.99 in steps of 0.01, and it scales gravity each step.
            float weight = 2.25f + (Game1.RandomNumber.Next(0, 75) * 0.01f);
            // Random.Next excludes its upper bound, so the length is 10 to 16 puffs and the speed
            // is 40 to 60.
            int traiLength = 10 + Game1.RandomNumber.Next(0, 7);
            int speed = 40 + Game1.RandomNumber.Next(0, 21);

            int delay = Game1.RandomNumber.Next(0, 64);

            trailVelocity = MIRIZOUtility.SafeNormalize(trailVelocity) * (float)speed;

            Vector2 velocityAdjustBack;

            for (int i = 0; i < traiLength; i++)
            {
                // Three motion steps run between placed puffs, so the puffs are spaced along the
                // simulated arc rather than at every step.
                for (int j = 0; j < 3; j++)
                {
                    // Gravity is read from the current level's override unless the caller asks for
                    // plain gravity.
                    if (ignoreOverrideGravity)
                        trailVelocity += GameState_Playing.Gravity * weight;
                    else
                        trailVelocity += GameState_Playing.CurrentLevel.OverrideGravity * weight;

                    trailCenter += trailVelocity;

                    // Each step pulls the velocity 7.5% towards zero, capped at 1 unit per step,
                    // acting as drag; e.g. a speed of 50 loses 1, not 3.75.
                    velocityAdjustBack = Vector2.Lerp(trailVelocity, Vector2.Zero, 0.075f) - trailVelocity;
                    if (velocityAdjustBack.Length() > 1)
                    {
                        velocityAdjustBack = MIRIZOUtility.SafeNormalize(velocityAdjustBack);
                    }
                    trailVelocity += velocityAdjustBack;
                }

                // Later trail puffs shrink from scale 4 to 3 and use later frames, 0 to 3, with
                // fewer frames left to play. traiLength is at least 10, so the divisor is never
                // zero.
                float scale = MathHelper.Lerp(4f, 3f, (float)i / (float)(traiLength - 1));
                int frame = (int)MathHelper.Lerp(0, 3, (float)i / (float)(traiLength - 1));

                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    trailCenter, Vector2.Zero, 0f, new Rectangle(26 + (frame * 26), 26, 26, 26), null, Color.White, 255, 0f,
                    MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0f /*rotationSpeed_inDeg*/,
                    scale, 1f /*scaleFactor*/, 48, 7 - frame, true, delay + (i * 60), -1, inBackground, false
                );
            }
        }

        #endregion

        #region -- [ Particle Functions (Public Methods) ] ------------------------------------------

        /// <summary>
        /// Sorts alive particles into the background and foreground lists, then calls each active particle's Update method.
        /// </summary>
        /// <param name="elapsedTimeMilliseconds"></param>
        public static void Update(float elapsedTimeMilliseconds)
        {
            // The active lists are rebuilt from scratch every frame, so a particle spawned after
            // Update runs is neither updated nor drawn until the next Update.
            activeParticlesFG.Clear();
            activeParticlesBG.Clear();

            foreach (Particle p in particleList)
            {
                if (p.Alive)
                {
                    // Each live particle goes into exactly one layer list, chosen by its
                    // background flag.
                    if (p.IsInBackground)
                    {
                        activeParticlesBG.Add(p);
                    }
                    else
                    {
                        activeParticlesFG.Add(p);
                    }
                }
            }

            // Both layers get the same elapsed time; only draw order differs between them.
            foreach (Particle p in ActiveParticlesFG)
            {
                // this is what we want in BG (deals with slow-motion, etc.)
                p.Update(elapsedTimeMilliseconds );
            }

            foreach (Particle p in ActiveParticlesBG)
            {
                // this is what we want in BG (deals with slow-motion, etc.)
                p.Update(elapsedTimeMilliseconds);
            }
        }

        /// <summary>
        /// DrawBG and DrawFG draw only what the last Update collected, so Update must run before
        /// drawing each frame.
        /// </summary>
        public static void DrawBG(SpriteBatch spriteBatch)
        {
            foreach (Particle p in ActiveParticlesBG)
            {
                p.Draw(spriteBatch);
            }
        }

        public static void DrawFG(SpriteBatch spriteBatch)
        {
            foreach (Particle p in ActiveParticlesFG)
            {
                p.Draw(spriteBatch);
            }
        }
        
        #endregion

        #region -- [ Particle ] ---------------------------------------------------------------------

        /// <summary>
        /// One pooled particle. Frames sit side by side on the particle texture, starting at
        /// texCoords and each texCoords.Width wide; frames 0 to animMaxFrame play at fps. A particle
        /// dies when its animation ends (if dieOnAnimEnd), when it has faded out, or when its life
        /// timer reaches MAX_PARTICLE_LIFETIME_IN_MILSEC. Motion, spin, growth and fade are steps per
        /// update scaled by the time speed; the timers run on the elapsed time Update is given.
        /// </summary>
        public class Particle
        {
            public const int MAX_PARTICLE_LIFETIME_IN_MILSEC = 5000;

            private bool alive;
            private Vector2 center;
            private Vector2 velocity;
            private float weight;
            private Rectangle texCoords;
            private Vector2 origin;
            private Color colour;
            private float alpha;
            private float fadeSpeed;
            private float rotation;
            private float rotationSpeed_inDeg;
            private float scale;
            private float scaleFactor;
            private int fps;
            private int animMaxFrame;
            private bool dieOnAnimEnd;
            private float launchDelay;
            private bool inBackground;
            private bool ignoreCustomGravity;

            private float lifeTimer;
            private float animTimer;
            private int animFrame;

            public Particle()
            {
                Reset();
            }

            public bool Alive { get { return alive; } }
            public bool IsInBackground { get { return inBackground; } }

            /// <summary>
            /// Kills the particle and clears its timers, so it is free for MakeParticle to reuse.
            /// </summary>
            public void Reset()
            {
                alive = false;
                center = Vector2.Zero;
                velocity = Vector2.Zero;
                weight = 0f;
                texCoords = Rectangle.Empty;
                origin = Vector2.Zero;
                colour = Color.White;
                alpha = 255f;
                fadeSpeed = 0f;
                rotation = 0f;
                rotationSpeed_inDeg = 0f;
                scale = 1f;
                scaleFactor = 1f;
                fps = 0;
                animMaxFrame = 0;
                dieOnAnimEnd = false;
                launchDelay = 0f;
                inBackground = false;
                ignoreCustomGravity = false;
                lifeTimer = 0f;
                animTimer = 0f;
                animFrame = 0;
            }

            /// <summary>
            /// Brings the particle to life. A null origin means the middle of the frame. The
            /// particle waits launchDelay ms, unseen and unmoving, before it starts.
            /// </summary>
            public void SetParameters(
                Vector2 center, Vector2 velocity, float weight, Rectangle texCoords, Vector2? origin,
                Color colour, int alpha, float fadeSpeed, float rotation, float rotationSpeed_inDeg,
                float scale, float scaleFactor, int fps, int animMaxFrame, bool dieOnAnimEnd,
                int launchDelay, bool inBackground, bool ignoreCustomGravity)
            {
                this.center = center;
                this.velocity = velocity;
                this.weight = weight;
                this.texCoords = texCoords;
                this.origin = origin ?? new Vector2(texCoords.Width * 0.5f, texCoords.Height * 0.5f);
                this.colour = colour;
                this.alpha = alpha;
                this.fadeSpeed = fadeSpeed;
                this.rotation = rotation;
                this.rotationSpeed_inDeg = rotationSpeed_inDeg;
                this.scale = scale;
                this.scaleFactor = scaleFactor;
                this.fps = fps;
                this.animMaxFrame = animMaxFrame;
                this.dieOnAnimEnd = dieOnAnimEnd;
                this.launchDelay = launchDelay;
                this.inBackground = inBackground;
                this.ignoreCustomGravity = ignoreCustomGravity;
                lifeTimer = 0f;
                animTimer = 0f;
                animFrame = 0;
                alive = true;
            }

            public void SetLifeTimer(int lifeTimer)
            {
                this.lifeTimer = lifeTimer;
            }

            public void Update(float elapsedTimeMilliseconds)
            {
                if (!alive) { return; }

                if (launchDelay > 0)
                {
                    launchDelay -= elapsedTimeMilliseconds;
                    return;
                }

                lifeTimer += elapsedTimeMilliseconds;
                if (lifeTimer >= MAX_PARTICLE_LIFETIME_IN_MILSEC)
                {
                    alive = false;
                    return;
                }

                float timeSpeed = MIRIZOTimeEngine.TimeSpeed;

                // Gravity is the level's override unless the particle asks for plain gravity, as
                // in Make_ExplosionTrail.
                if (ignoreCustomGravity)
                    velocity += GameState_Playing.Gravity * weight * timeSpeed;
                else
                    velocity += GameState_Playing.CurrentLevel.OverrideGravity * weight * timeSpeed;
                center += velocity * timeSpeed;

                rotation += MathHelper.ToRadians(rotationSpeed_inDeg) * timeSpeed;
                scale *= 1f + (scaleFactor - 1f) * timeSpeed;

                alpha -= fadeSpeed * timeSpeed;
                if (alpha <= 0)
                {
                    alive = false;
                    return;
                }

                if (fps > 0)
                {
                    animTimer += elapsedTimeMilliseconds;
                    while (animTimer >= 1000f / fps)
                    {
                        animTimer -= 1000f / fps;
                        animFrame++;
                        if (animFrame > animMaxFrame)
                        {
                            if (dieOnAnimEnd)
                            {
                                alive = false;
                                return;
                            }
                            animFrame = 0;
                        }
                    }
                }
            }

            public void Draw(SpriteBatch spriteBatch)
            {
                if (!alive || launchDelay > 0) { return; }

                spriteBatch.Draw(MIRIZOParticleEngine.ParticleTexture, center,
                    new Rectangle(texCoords.X + animFrame * texCoords.Width, texCoords.Y, texCoords.Width, texCoords.Height),
                    new Color(colour.R, colour.G, colour.B, (byte)MathHelper.Clamp(alpha, 0, 255)),
                    rotation, origin, scale, SpriteEffects.None, 0f);
            }
        }

        #endregion
    }
}
