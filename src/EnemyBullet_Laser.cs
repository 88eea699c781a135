/*
 * Runs an enemy laser beam as a timed state machine: Fire takes it from Inactive to Warmup, or
 * straight to Firing when the warmup time is zero, and Update moves it on to Firing, then
 * Cooldown, then back to Inactive, each time a shared millisecond timer reaches that phase's
 * length. Stop and ForceStopImmediate can cut the cycle short. Every update recasts the MIRIZORay
 * from LaserOrigin along LaserDirection, and only the Firing state asks the ray for a player and
 * deals damage. Draw stretches sprites along the ray's start, end, length and rotation, while up
 * to three looping sounds from SetAudio are faded per state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// The beam lives entirely in the ray rather than in the entity's own box, so the base
    /// collision paths are switched off in the constructor and the tile-collision hooks below are
    /// empty.
    /// </summary>
    public class EnemyBullet_Laser : EnemyBullet
    {
        public enum LaserState
        {
            Inactive,
            Warmup,
            Firing,
            Cooldown,

            // Other names for the resting state, from which Fire can start a new shot.
            Idle = Inactive,
            Ready = Inactive,
            NeutralState = Inactive
        }

        /// <summary>
        /// Ray rotation in degrees from the previous Update, kept so the next Update can measure
        /// how far the beam turned in one step.
        /// </summary>
        private float lastRotationDeg;
        /// <summary>
        /// Beam turn rate turned into a value from 0 to 15 and passed to every looping cue's
        /// Update.
        /// </summary>
        private float audioSpeed;

        /// <summary>
        /// Any of the three cues may stay null when SetAudio got an empty name, so each use is
        /// null-checked.
        /// </summary>
        private MIRIZOAudioEngine.LoopingCue loopingCue_warmUp;
        private MIRIZOAudioEngine.LoopingCue loopingCue_fire;
        private MIRIZOAudioEngine.LoopingCue loopingCue_coolDown;

        private MIRIZORay ray = new MIRIZORay();
        /// <summary>
        /// Passed to every FindCollision call; Fire and Initialize turn it back on, so
        /// DisableTileCheck only lasts for the current shot.
        /// </summary>
        private bool CHECK_TILES = true;

        private LaserState state = LaserState.Inactive;

        private Vector2 laserOrigin = Vector2.Zero;
        private Vector2 laserDirection = Vector2.Zero;

        /// <summary>
        /// One timer shared by all three phases, reset to zero at each state change so every phase
        /// counts from its own start.
        /// </summary>
        private float laserTimer = 0;

        /// <summary>
        /// These defaults are overwritten by Fire, which clamps warmup and cooldown to 0..5000 ms
        /// and fire duration to 0..10000 ms.
        /// </summary>
        private int WARMUP_TIME = 500;
        private int FIRE_DURATION = 1000;
        private int COOLDOWN_TIME = 500;

        /// <summary>
        /// Scroll position inside the 150-pixel-tall beam strip on the texture, kept in range by
        /// the LaserBeamOffset property.
        /// </summary>
        private int laserBeamOffset = 0;

        private ReflectType laserType = ReflectType.Unreflectable;

        private float fxRotation = 0;
        /// <summary>
        /// Size of the start and end glow sprites; it is 0 until the first 62 ms reset in Update
        /// sets it to 3.25.
        /// </summary>
        private float fxScale = 0;
        private float scaleTimer = 0;

        private Vector2 particleDirection = Vector2.Zero;
        private float fxTimer = 0;

        /// <summary>
        /// Passed unchanged to FindCollision and compared with the ray length in Draw; Fire
        /// replaces it with its maxLaserLength argument.
        /// </summary>
        private int MAX_LASER_LENGTH = -1;

        private bool drawStartPoint = true;
        private bool drawEndPoint = true;

        /// <summary>
        /// Accumulates elapsed time so beamFrameY steps once every 31 ms or more.
        /// </summary>
        private float beamAnimTimer = 0;
        /// <summary>
        /// Vertical frame index for the thin warmup and cooldown beam; Update only ever sets it to
        /// 0 or -1.
        /// </summary>
        private int beamFrameY = 0;

        public EnemyBullet_Laser()
        {
            // Size and the flags set here are never touched again below, so every laser keeps them
            // for its whole life.
            Width = 64;
            Height = 64;
            ReflectType = ReflectType.Unreflectable;

            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;

            alwaysUpdate = true;
            alwaysDraw = true;
        }

        public override int GetDrawOrder()
        {
            // A fixed draw order shared by every laser instance.
            return 500;
        }

        /// <summary>
        /// Must be called after Initialize, because Initialize mutes the cues and clears all three
        /// fields. Each cue is created at zero volume, and Update fades it in only while its own
        /// state runs.
        /// </summary>
        public void SetAudio(string warmUpLoop, string fireLoop, string cooldownLoop = null)
        {
            if (!String.IsNullOrEmpty(warmUpLoop))
            {
                loopingCue_warmUp = MIRIZOAudioEngine.CreateLoopingCue(warmUpLoop, 0f, 0f);
            }
            if (!String.IsNullOrEmpty(fireLoop))
            {
                loopingCue_fire = MIRIZOAudioEngine.CreateLoopingCue(fireLoop, 0f, 0f);
            }
            if (!String.IsNullOrEmpty(cooldownLoop))
            {
                loopingCue_coolDown = MIRIZOAudioEngine.CreateLoopingCue(cooldownLoop, 0f, 0f);
            }
        }
        /// <summary>
        /// Only sets each existing cue's volume to 0 and keeps the cue object, so a later Fire can
        /// fade it back in.
        /// </summary>
        public void stopLoopingCues()
        {
            if (loopingCue_coolDown != null)
			{
                loopingCue_coolDown.Volume = 0f;
            }
            if (loopingCue_fire != null)
			{
                loopingCue_fire.Volume = 0f;
            }
            if (loopingCue_warmUp != null)
			{
                loopingCue_warmUp.Volume = 0f;
            }
        }

        public MIRIZORay Ray
        {
            get
            {
                return ray;
            }
        }
        public Vector2 LaserOrigin
        {
            get
            {
                return laserOrigin;
            }
            set
            {
                laserOrigin = value;
            }
        }
        public Vector2 LaserDirection
        {
            get
            {
                return laserDirection;
            }
            set
            {
                laserDirection = value;
            }
        }
        public Vector2 EndPoint
        {
            get
            {
                return ray.EndPoint;
            }
        }
        public LaserState State
        {
            get
            {
                return state;
            }
        }

        /// <summary>
        /// Resets the shot back to the resting state. The cues are muted before they are dropped so
        /// none keeps sounding once unreachable, which means SetAudio has to run again after every
        /// Initialize.
        /// </summary>
        public override void Initialize()
        {
            state = LaserState.Inactive;

            // Default damage until Fire passes its own value.
            damage = 10;

            laserOrigin = Vector2.Zero;
            laserDirection = Vector2.Zero;
            laserTimer = 0;

            fxTimer = 0;
            scaleTimer = 0;

            drawEndPoint = true;
            drawStartPoint = true;
            CHECK_TILES = true;

            stopLoopingCues();
            loopingCue_coolDown = null;
            loopingCue_fire = null;
            loopingCue_warmUp = null;

            base.Initialize();
        }

        /// <summary>
        /// Wraps the scroll value after a change of at most one strip height. For example, 0 minus
        /// 16 gives -16, which becomes 134. Exactly 150 is kept as is.
        /// </summary>
        private int LaserBeamOffset
        {
            get
            {
                return laserBeamOffset;
            }
            set
            {
                laserBeamOffset = value;
                if (laserBeamOffset < 0)
                {
                    laserBeamOffset += 150;
                }
                if (laserBeamOffset > 150)
                {
                    laserBeamOffset -= 150;
                }
            }
        }

        /// <summary>
        /// Picks the texture row or column for the current colour: Yellow gives 1, Unreflectable
        /// gives 2 and any other type gives 0. In launchFireParticles, for example, Unreflectable
        /// reads its particle at x = 284 + 2 * 12 = 308.
        /// </summary>
        private int LaserOffset
        {
            get
            {
                switch (laserType)
                {
                    case ReflectType.Yellow:
                        return 1;
                    case ReflectType.Unreflectable:
                        return 2;
                }
                return 0;
            }
        }
        private float Scale
        {
            get
            {
                return 1f;
            }
        }
        /// <summary>
        /// Fade of the beam: it rises through Warmup and falls through Cooldown. In Warmup, 250 of
        /// 500 ms gives 250 / 500 * 255 = 127.5, cast to 127, with a floor of 64 once the timer has
        /// started. In Cooldown, 250 of 500 ms gives (1 - 0.5) * 255, also 127, with a floor of 32.
        /// A zero phase length or any other state gives full 255.
        /// </summary>
        private byte Alpha
        {
            get
            {
                switch (state)
                {
                    case LaserState.Warmup:
                        if (WARMUP_TIME <= 0)
                        {
                            return 255;
                        }
                        else
                        {
                            // At the exact start of the phase the timer is still 0, so the beam is
                            // fully clear for that first draw instead of jumping to the 64 floor.
                            if (laserTimer <= 0)
                            {
                                return 0;
                            }
                            return (byte)MathHelper.Clamp(laserTimer / (float)WARMUP_TIME * 255f, 64f, 255f);
                        }
                    case LaserState.Cooldown:
                        if (COOLDOWN_TIME <= 0)
                        {
                            return 255;
                        }
                        else
                        {
                            if (laserTimer <= 0)
                            {
                                return 0;
                            }
                            return (byte)MathHelper.Clamp((1f - (laserTimer / (float)COOLDOWN_TIME)) * 255f, 32f, 255f);
                        }
                    default:
                        return 255;
                }
            }
        }

        private void launchFireParticles()
        {
            // Six particles burst outward from the beam start, each placed 32 to 95 pixels away
            // along its own random direction.
            for (int i = 0; i < 6; i++)
            {
                particleDirection = MIRIZOUtility.GetRandomVector2();
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    ray.StartPoint + (particleDirection * (float)Game1.RandomNumber.Next(32, 96) * Scale),
                    particleDirection * Game1.RandomNumber.Next(4, 12),
                    0,
                    new Rectangle(284 + (LaserOffset * 12), 138, 12, 12),
                    null,
                    Color.White,
                    255,
                    8,
                    0, 0,
                    Game1.RandomNumber.Next(6, 10),
                    0.9f);
            }
        }
        private void launchStopParticles()
        {
            // Six particles burst from the beam end rather than the start, with a shorter spread
            // and slower speed than the fire burst.
            for (int i = 0; i < 6; i++)
            {
                particleDirection = MIRIZOUtility.GetRandomVector2();
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    ray.EndPoint + (particleDirection * (float)Game1.RandomNumber.Next(16, 32) * Scale),
                    particleDirection * Game1.RandomNumber.Next(4, 8),
                    0,
                    new Rectangle(284 + (LaserOffset * 12), 138, 12, 12),
                    null,
                    Color.White,
                    255,
                    10,
                    0, 0,
                    Game1.RandomNumber.Next(8, 12),
                    0.9f);
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Scrolls the beam texture 16 pixels per update, scaled by the global time speed, so
            // the animation slows along with game time.
            LaserBeamOffset -= (int)(16 * MIRIZOTimeEngine.TimeSpeed);

            beamAnimTimer += elapsedTimeMilliseconds;
            if (beamAnimTimer > 31f)
            {
                // Steps 0 to -1 and then, through -2, back to 0, so the strip swaps between two
                // frames 8 pixels apart.
                beamFrameY--;
                if (beamFrameY < -1)
                {
                    beamFrameY = 0;
                }
                beamAnimTimer = 0f;
            }

            // Despite the name, this adds 7.5% of the current scale per update at time speed 1, so
            // 3.25 grows to about 3.49 in one step. The 62 ms reset below keeps the growth from
            // running on.
            float fxScaleDec = (fxScale * 1.075f - fxScale) * MIRIZOTimeEngine.TimeSpeed;
            fxScale += fxScaleDec;

            scaleTimer += elapsedTimeMilliseconds;
            if (scaleTimer >= 62f)
            {
                fxRotation = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2());
                fxScale = 3.25f;
                scaleTimer = 0;
            }

            // A turn of 0.4 degrees since the last update gives 0.4 * 15 = 6, and any turn of 1
            // degree or more gives 15. The subtraction is of raw degrees, so a wrap from 359 to 0
            // counts as a full turn.
            audioSpeed = MathHelper.Clamp(Math.Abs(MathHelper.ToDegrees(ray.Rotation) - lastRotationDeg), 0f, 1f) * 15f;
            lastRotationDeg = MathHelper.ToDegrees(ray.Rotation);
            switch (state)
            {
                case LaserState.Warmup:
                    if (loopingCue_warmUp != null)
                    {
                        // Each update moves the warmup volume 15% of the way toward 1, so it fades
                        // in over several updates instead of starting at full.
                        loopingCue_warmUp.Update(LaserOrigin, audioSpeed, MathHelper.Lerp(loopingCue_warmUp.Volume, 1f, 0.15f), 15f);
                    }
                    // The warmup ray is cast with the third and last flags false, unlike the
                    // damaging cast in Firing, so Warmup only aims and shows where the beam will
                    // go.
                    ray.FindCollision(LaserOrigin, LaserDirection, false, true, CHECK_TILES, MAX_LASER_LENGTH, laserType, false);
                    fxTimer += elapsedTimeMilliseconds;
                    // Roughly every 50 ms a particle starts 120 to 179 pixels behind the beam
                    // start along a random direction and moves back the other way, drawing in
                    // toward the start point. It uses the current Alpha so it fades in with the
                    // beam.
                    if (fxTimer > 50)
                    {
                        particleDirection = MIRIZOUtility.GetRandomVector2();
                        MIRIZOParticleEngine.GetInstance().MakeParticle(
                            ray.StartPoint - (particleDirection * (float)Game1.RandomNumber.Next(120, 180)),
                            particleDirection * Game1.RandomNumber.Next(2, 8),
                            0,
                            new Rectangle(284 + (LaserOffset * 12), 138, 12, 12),
                            null,
                            Color.White,
                            Alpha,
                            6,
                            0, 0,
                            Game1.RandomNumber.Next(2, 4),
                            0.95f);
                        fxTimer = 0;
                    }
                    laserTimer += elapsedTimeMilliseconds;
                    // The warmup cue is cut and the fire cue set to full volume at the same
                    // moment. The fire particle burst marks the switch into Firing.
                    if (laserTimer >= WARMUP_TIME)
                    {
                        if (loopingCue_warmUp != null)
                        {
                            loopingCue_warmUp.Volume = 0f;
                        }
                        if (loopingCue_fire != null)
                        {
                            loopingCue_fire.Volume = 1f;
                        }
                        laserTimer = 0;
                        launchFireParticles();
                        state = LaserState.Firing;
                    }
                    break;
                case LaserState.Firing:
                    if (loopingCue_fire != null)
                    {
                        loopingCue_fire.Update(LaserOrigin, audioSpeed, MathHelper.Lerp(loopingCue_fire.Volume, 1f, 0.15f), 15f);
                    }
                    // Only this cast, with both extra flags true, can return a player. It runs
                    // every update while firing, so damage is dealt once per update for as long as
                    // the beam touches the player.
                    Player player = ray.FindCollision(LaserOrigin, LaserDirection, true, true, CHECK_TILES, MAX_LASER_LENGTH, laserType, true);
                    if (player != null)
                    {
                        player.TakeDamage(Damage, Damage * 2);
                        // Recasts without the player flags, so the ray values read later by Draw
                        // come from this second trace rather than the hit trace.
                        ray.FindCollision(LaserOrigin, LaserDirection, false, true, CHECK_TILES, MAX_LASER_LENGTH, laserType, false);
                    }
                    // A fire duration of 0 never ends on its own: the laser stays in Firing until
                    // Stop, ForceStopImmediate or die is called.
                    if (FIRE_DURATION > 0)
                    {
                        laserTimer += elapsedTimeMilliseconds;
                        if (laserTimer >= FIRE_DURATION)
                        {
                            if (loopingCue_fire != null)
                            {
                                loopingCue_fire.Volume = 0f;
                            }
                            if (loopingCue_coolDown != null)
                            {
                                loopingCue_coolDown.Volume = 1f;
                            }
                            laserTimer = 0;
                            launchStopParticles();
                            state = LaserState.Cooldown;
                        }
                    }
                    break;
                case LaserState.Cooldown:
                    if(loopingCue_coolDown != null)
                    {
                        // Moves the cooldown volume only 1% per update toward 0, a much slower
                        // fade than the 15% fade-ins.
                        loopingCue_coolDown.Update(LaserOrigin, audioSpeed, MathHelper.Lerp(loopingCue_coolDown.Volume, 0f, 0.01f), 15f);
                    }
                    ray.FindCollision(LaserOrigin, LaserDirection, false, true, CHECK_TILES, MAX_LASER_LENGTH, laserType, false);
                    laserTimer += elapsedTimeMilliseconds;
                    // Cooldown lasts until its timer runs out, and only then does the laser return
                    // to Inactive so that Fire can be called again.
                    if (laserTimer >= COOLDOWN_TIME)
                    {
                        if (loopingCue_coolDown != null)
                        {
                            loopingCue_coolDown.Volume = 0f;
                        }
                        laserTimer = 0;
                        state = LaserState.Inactive;
                    }
                    break;
            }
        }

        /// <summary>
        /// Any call made while the laser is not Inactive, including during Cooldown, is ignored.
        /// Durations are in milliseconds and are clamped before use. A negative warmup, for
        /// example, becomes 0 and starts the beam firing on this call, with the fire particle
        /// burst.
        /// </summary>
        public void Fire(Vector2 laserOrigin, Vector2 laserDirection, ReflectType laserType, int warmupTime, int fireDuration, int cooldownTime, int damage = 10, int maxLaserLength = -1)
        {
            if (state != LaserState.Inactive)
            {
                return;
            }

            // These three flags are restored on every shot, so the Disable methods have to be
            // called again after each Fire.
            drawEndPoint = true;
            drawStartPoint = true;
            CHECK_TILES = true;

            this.damage = damage;
            this.laserType = laserType;

            laserTimer = 0;

            LaserOrigin = laserOrigin;
            LaserDirection = laserDirection;

            WARMUP_TIME = (int)MathHelper.Clamp((float)warmupTime, 0f, 5000f);
            FIRE_DURATION = (int)MathHelper.Clamp((float)fireDuration, 0f, 10000f);
            COOLDOWN_TIME = (int)MathHelper.Clamp((float)cooldownTime, 0f, 5000f);

            MAX_LASER_LENGTH = maxLaserLength;

            if (WARMUP_TIME > 0)
            {
                state = LaserState.Warmup;
            }
            else
            {
                state = LaserState.Firing;
                launchFireParticles();
            }
        }
        /// <summary>
        /// Goes straight to Inactive from any state, with no particles and no cooldown, and mutes
        /// every cue.
        /// </summary>
        public void ForceStopImmediate()
        {
            stopLoopingCues();
            laserTimer = 0;
            state = LaserState.Inactive;
        }
        /// <summary>
        /// Works only while Firing. Its cooldown replaces the one given to Fire, and 0 sends the
        /// laser to Inactive right away. In both cases the stop particles still burst at the beam
        /// end.
        /// </summary>
        public void Stop(int cooldownTime = 0)
        {
            if (state != LaserState.Firing)
            {
                return;
            }
            // All cues are muted first, including the cooldown cue, which the Cooldown state then
            // fades toward 0.
            stopLoopingCues();
            COOLDOWN_TIME = (int)MathHelper.Clamp((float)cooldownTime, 0f, 5000f);
            laserTimer = 0;
            if (COOLDOWN_TIME > 0)
            {
                state = LaserState.Cooldown;
            }
            else
            {
                state = LaserState.Inactive;
            }
            launchStopParticles();
        }

        /// <summary>
        /// Mutes the sounds before the entity is marked dead, since an entity that is not alive
        /// would no longer fade its own cues.
        /// </summary>
        protected override void die()
        {
            stopLoopingCues();
            alive = false;
        }

        public void DisableTileCheck()
        {
            CHECK_TILES = false;
        }
        public void DisableStartPoint()
        {
            drawStartPoint = false;
        }
        public void DisableEndPoint()
        {
            drawEndPoint = false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Nothing at all is drawn while Inactive.
            if (state != LaserState.Inactive)
            {
                if (state == LaserState.Firing)
                {
                    // The 28-by-150 beam strip has its origin at the top centre and is stretched
                    // so 150 pixels cover the ray length. A 300-pixel ray gives a vertical scale
                    // of 2, and the strip is drawn 6 times wide. Its source y scrolls with
                    // LaserBeamOffset.
                    spriteBatch.Draw(
                        MIRIZOResource.TextureEnemy, 
                        ray.StartPoint, 
                        new Rectangle(LaserOffset * 30, 674 + LaserBeamOffset, 28, 150), 
                        Color.White,
                        ray.Rotation,
                        new Vector2(14f, 0f),
                        new Vector2(6f * Scale, ray.Length / 150f),
                        SpriteEffects.None,
                        0f);
                    // The end glow is drawn when drawEndPoint is set or the ray is shorter than
                    // MAX_LASER_LENGTH. It is only drawn while Firing, with a random spin chosen
                    // every 62 ms.
                    if (drawEndPoint || ray.Length < MAX_LASER_LENGTH)
                    {
                        spriteBatch.Draw(
                            MIRIZOResource.TextureEnemy,
                            ray.EndPoint,
                            new Rectangle(166, 674 + (LaserOffset * 92), 76, 76),
                            new Color(255, 255, 255, (int)Alpha),
                            fxRotation,
                            new Vector2(38f, 38f),
                            fxScale * Scale,
                            SpriteEffects.None,
                            0f);
                    }
                }
                else
                {
                    // Warmup and Cooldown draw a thin 150-by-6 line instead. It is turned 90
                    // degrees from the beam rotation because its length runs along the texture's x
                    // axis, and it is scaled by ray length / 150 along x and 6 across.
                    spriteBatch.Draw(
                        MIRIZOResource.TextureEnemy,
                        ray.StartPoint,
                        new Rectangle(91, 759 + (LaserOffset * 92) + (beamFrameY * 8), 150, 6),
                        new Color(255, 255, 255, (int)Alpha),
                        ray.Rotation + MathHelper.ToRadians(90f),
                        new Vector2(0f, 3f),
                        new Vector2(ray.Length / 150f, 6f * Scale),
                        SpriteEffects.None,
                        0f);
                }
                
                

                // Start Point
                if (drawStartPoint)
                {
                    // The start glow is drawn in every non-inactive state. It uses the same
                    // pulsing fxScale as the end glow but follows the beam rotation.
                    spriteBatch.Draw(
                    MIRIZOResource.TextureEnemy,
                    ray.StartPoint,
                    new Rectangle(90, 674 + (LaserOffset * 92), 76, 76),
                    new Color(255, 255, 255, (int)Alpha),
                    ray.Rotation,
                    new Vector2(38f, 38f),
                    fxScale * Scale,
                    SpriteEffects.None,
                    0f);
                }
                // Debug view of the ray: one 2-by-1 pixel scaled 8 wide and ray-length long, which
                // makes a 16-pixel band along the beam, tinted by the laser's reflect type.
                if (MIRIZOCheatEngine.DrawHitboxes)
                {
                    Color color = Color.White;
                    if (laserType == ReflectType.Unreflectable)
                    {
                        color = new Color(255, 126, 233, 128);
                    }
                    else if (laserType == ReflectType.Yellow)
                    {
                        color = new Color(255, 244, 126, 128);
                    }
                    else
                    {
                        color = new Color(255, 0, 0, 128);
                    }
                    spriteBatch.Draw(
                        Game1.Empty,
                        ray.StartPoint,
                        new Rectangle(0, 0, 2, 1),
                        color,
                        ray.Rotation,
                        new Vector2(1f, 0f),
                        new Vector2(8f, ray.Length),
                        SpriteEffects.None,
                        0f);
                }
            }
        }

        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
        }
        /// <summary>
        /// Left empty, so absorbing the laser does nothing to it.
        /// </summary>
        public override void WasAbsorbed()
        {
        }
    }
}
