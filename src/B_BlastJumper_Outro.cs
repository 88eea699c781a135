namespace Bleed_II;

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Defeat sequence of the first Bleed boss.
/// </summary>
public class B_BlastJumper_Outro : Boss
{
    /// <summary>
    /// Sprite sheet.
    /// </summary>
    private Texture2D spriteSheet;

    /// <summary>
    /// X position of the boss at the end of the fight.
    /// </summary>
    public float FinalX => MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f);

    /// <summary>
    /// Color used for drawing the boss body, as it darkens at the end.
    /// </summary>
    private Color drawColour => new Color((byte)brightness, (byte)brightness, (byte)brightness);

    // Colour value associated with the draw colour.
    private float brightness = 255f;

    /// <summary>
    /// Returns the vector used for multiplying the x and y positions.
    /// </summary>
    private Vector2 transformVector => IsFacingRight ? new Vector2(-1, 1) : Vector2.One;

    /// <summary>
    /// Returns the spriteEffects to be used in drawing.
    /// </summary>
    private SpriteEffects spriteEffects => IsFacingRight ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

    /// <summary>
    /// Returns the actual position of the body.
    /// </summary>
    private Vector2 bodyPosition = Vector2.Zero;

    /// <summary>
    /// Offset applied to the body when drawing.
    /// </summary>
    private Vector2 bodyOffset = Vector2.Zero;

    /// <summary>
    /// Returns the drawing position for the body. This also accounts for the shake vector.
    /// </summary>
    private Vector2 bodyDrawPosition => bodyPosition + ShakeVector + bodyOffset;

    /// <summary>
    /// Returns the position of the shutters.
    /// </summary>
    private Vector2 shutterPosition => bodyDrawPosition + Vector2.Transform(new Vector2(-29, 2) * transformVector * 4, Matrix.CreateRotationZ(bodyRotationRad));

    /// <summary>
    /// Returns whether the foreground cannon is alive.
    /// </summary>
    private bool fgCannonAlive = true;

    /// <summary>
    /// Returns the position of the left upper leg.
    /// </summary>
    private Vector2 legBG_Position_Default => Center + new Vector2(-39, -14) * transformVector * 4;

    /// <summary>
    /// Returns the position of the right upper leg.
    /// </summary>
    private Vector2 legFG_Position_Default => Center + new Vector2(33, -14) * transformVector * 4;

    /// <summary>
    /// Whether the legs are alive.
    /// </summary>
    private bool legsAlive = true;

    /// <summary>
    /// Returns the position of the cannon from the front.
    /// </summary>
    private Vector2 cannonFront_CannonPosition => bodyDrawPosition + new Vector2(59, -15) * transformVector * 4;

    /// <summary>
    /// Returns the position of the cover for the cannon from the front.
    /// </summary>
    private Vector2 cannonFront_CoverFGPosition => bodyDrawPosition + new Vector2(71, -15) * transformVector * 4;

    /// <summary>
    /// Returns the position of the cover for the cannon from the front.
    /// </summary>
    private Vector2 cannonFront_CoverBGPosition => bodyDrawPosition + new Vector2(57, -15) * transformVector * 4;

    /// <summary>
    /// Returns the position of the cannon from the back.
    /// </summary>
    private Vector2 cannonBack_CannonPosition => bodyDrawPosition + new Vector2(-45, -15) * transformVector * 4;

    /// <summary>
    /// Returns the position of the cover for the cannon from the back.
    /// </summary>
    private Vector2 cannonBack_CoverFGPosition => bodyDrawPosition + new Vector2(-33, -15) * transformVector * 4;

    /// <summary>
    /// Returns the position of the cover for the cannon from the back.
    /// </summary>
    private Vector2 cannonBack_CoverBGPosition => bodyDrawPosition + new Vector2(-47, -15) * transformVector * 4;

    /// <summary>
    /// Body rotation rad.
    /// </summary>
    private float bodyRotationRad = 0;

    /// <summary>
    /// Random explosion timer.
    /// </summary>
    private float explosionTimer = 0;

    /// <summary>
    /// Audio alarm timer.
    /// </summary>
    private float audioAlarmTimer = 0;

    /// <summary>
    /// Timer for looping explosion-type sounds.
    /// </summary>
    private float audioExplosionTimer = 0;

    /// <summary>
    /// Phase for handling alarm type sounds.
    /// </summary>
    private int audioAlarmPhase = 0;

    /// <summary>
    /// Whether the boss faces right.
    /// </summary>
    public bool IsFacingRight = false;

    /// <summary>
    /// Constructor.
    /// </summary>
    public B_BlastJumper_Outro()
        : base()
    {
        // Dimensions.
        Width = 96;
        Height = 96;

        // Physics.
        weight = 2f;
        alwaysUpdate = true;
        invincible = true;
        collidesWithEntities = false;
        collidesWithTiles = false;
        ignoreAllCollisions = true;
    }

    /// <summary>
    /// Load content.
    /// </summary>
    protected override void loadContent()
    {
        spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/1_blastJumper");
        base.loadContent();
    }

    /// <summary>
    /// Set the boss room dimensions.
    /// </summary>
    /// <param name="minX">Left side of the boss room dimensions.</param>
    /// <param name="maxX">Right side of the boss room dimensions.</param>
    /// <param name="minY">Top side of the boss room dimensions.</param>
    /// <param name="maxY">Bottom side of the boss room dimensions.</param>
    public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
    {
        base.SetBossRoomDimensions(minX, maxX, minY, maxY);
        velocity.X = 0;
        velocity.Y = 8f;
    }

    /// <summary>
    /// Handles assignment of some parameters.
    /// </summary>
    public void SetOutroParameters(Vector2 bodyOffset, float bgCannonRotRad, int bgCannonFrameX, float fgCannonRotRad, int fgCannonFrameX)
    {
        this.bodyOffset = bodyOffset;
        cannonBack_rotationRad = bgCannonRotRad;
        cannonBack_animFrameX = bgCannonFrameX;
        cannonFront_rotationRad = fgCannonRotRad;
        cannonFront_animFrameX = fgCannonFrameX;
    }

    /// <summary>
    /// Rotation radians for the cannon in the background.
    /// </summary>
    private float cannonBack_rotationRad = 0;

    /// <summary>
    /// Rotation radians for the cannon in the foreground.
    /// </summary>
    private float cannonFront_rotationRad = 0;

    /// <summary>
    /// Animation frame for the cannon in the background.
    /// </summary>
    private int cannonBack_animFrameX = 0;

    /// <summary>
    /// Animation frame for the cannon in the foreground.
    /// </summary>
    private int cannonFront_animFrameX = 0;

    /// <summary>
    /// Initialize.
    /// </summary>
    public override void Initialize()
    {
        introPhase = 0;
        introTimer = 0;
        // Starting at 9999 makes the first alarm play on the very first update rather than after
        // 825 ms.
        audioAlarmTimer = 9999;
        audioAlarmPhase = 0;

        bodyPosition = Center + new Vector2(-6, -62) * 4;
        brightness = 255f;
        bodyRotationRad = 0;
        bgCannonAlive = true;
        fgCannonAlive = true;
        legsAlive = true;

        base.Initialize();
    }

    /// <summary>
    /// The timer of the intro.
    /// </summary>
    private float introTimer;

    /// <summary>
    /// The intro phase.
    /// </summary>
    private int introPhase;

    /// <summary>
    /// Whether the cannon in the back is alive.
    /// </summary>
    private bool bgCannonAlive = true;

    /// <summary>
    /// Update.
    /// </summary>
    /// <param name="elapsedTimeMilliseconds">Elapsed time.</param>
    public override void Update(float elapsedTimeMilliseconds)
    {
        // Persist.
        MIRIZOStyleEngine.Persist();

        // Alarm sounds.
        audioAlarmTimer += elapsedTimeMilliseconds;

        // Alarm.
        if (audioAlarmTimer >= 850 - 25)
        {
            // Phases 0 and 1 both play Whine2. Past phase 3 no sound plays, but the phase still
            // counts up.
            if (audioAlarmPhase <= 1)
            {
                MIRIZOAudioEngine.PlaySound("Blast Jumper Death Whine2", Center, 1f, -99f, false);
            }
            else if (audioAlarmPhase == 2)
            {
                MIRIZOAudioEngine.PlaySound("Blast Jumper Death Whine3", Center, 1f, -99f, false);
            }
            else if (audioAlarmPhase == 3)
            {
                MIRIZOAudioEngine.PlaySound("Blast Jumper Death Whine4", Center, 1f, -99f, false);
            }

            audioAlarmPhase++;
            audioAlarmTimer = 0;
        }

        // Same thing with explosion sounds.
        audioExplosionTimer += elapsedTimeMilliseconds;
        if (audioExplosionTimer >= 175)
        {
            MIRIZOAudioEngine.PlaySound("Blast Jumper Death Single mini explosion", Center, 1f, -99f, false);
            // The timer restarts at a random value from 0 to 74 instead of zero, so the next
            // explosion comes 101 to 175 ms later and the rhythm is uneven.
            audioExplosionTimer = Game1.RandomNumber.Next(0, 75);
        }

        // Body bobbing.
        bodyOffset = Vector2.Lerp(bodyOffset, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);

        // Intro bobbing motions.
        if (introPhase == 0)
        {
            bodyPosition = Center + new Vector2(-6, -62) * 4;

            // A minimum downward speed of 8 keeps the fall going even if base physics slows it.
            if (velocity.Y < 8)
                velocity.Y = 8;

            if (MaxY >= BossRoom_MaxY)
            {
                Game1.Camera.Shake(24, 0.95f);
                // The boss is snapped onto the floor, so an overshoot from this frame's velocity
                // is undone.
                center.Y = BossRoom_MaxY - Height / 2;
                MIRIZOAudioEngine.PlaySound("Blast Jumper Land", Center, 1f, -99f, true);
                velocity = Vector2.Zero;

                introPhase++;
                introTimer = 0;
            }
        }
        else if (introPhase <= 4)
        {
            var maxChargeX = 32;

            // During phases 1 to 4 the boss is held on the floor with zero velocity, whatever
            // base.Update did.
            center.Y = BossRoom_MaxY - Height / 2;
            velocity = Vector2.Zero;
            bodyPosition = Center + new Vector2(-6, -62) * 4;

            // The explosion rate scales with the shake: at ShakeIntensity 16 of 32 the timer runs
            // at half speed. At zero shake, no explosions occur.
            explosionTimer += elapsedTimeMilliseconds * (ShakeIntensity / maxChargeX);
            // Create explosions at random points.
            if (explosionTimer > 83)
            {
                var rand = MIRIZOUtility.GetRandomVector2();
                // Explosions are scattered within 160 pixels of a point 240 pixels above Center,
                // around the body, and drift outward along the same random direction.
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(Center + new Vector2(0, -240) + (rand * 160), rand * 4, false, 0);
                explosionTimer = 0;
            }

            if (introPhase == 1)
            {
                // Main sequence.
                ShakeIntensity = MathHelper.Clamp(ShakeIntensity + (0.32f * MIRIZOTimeEngine.TimeSpeed), 0f, maxChargeX);

                // The shake grows by 0.32 per TimeSpeed unit until it is clamped at 32, which
                // takes about 100 units. Only then does the 100 ms hold begin.
                if (ShakeIntensity >= maxChargeX)
                {
                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 100f)
                    {
                        introPhase++;
                        introTimer = 0;
                    }
                }
            }
            else if (introPhase == 2)
            {
                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 300f)
                {
                    // FG cannon explodes.
                    fgCannonAlive = false;
                    // The cannon is marked dead before the effects are spawned. Its position is
                    // still computed from the body, so the effects appear where the cannon was.
                    MIRIZOParticleEngine.GetInstance().Make_Explosion(cannonFront_CannonPosition, 3, 8f, false);
                    MIRIZOAudioEngine.PlaySound("Blast Jumper Death bigger explosionball 1", Center, 1f, -99f, false);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(cannonFront_CannonPosition, 12, 0, -60, 60, 8, 20, 0, 8, 400, 800, false, 32, 192, false);
                    Game1.Camera.Shake(64, 0.95f);

                    introTimer = 0;
                    introPhase++;
                }
            }
            else if (introPhase == 3)
            {
                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 400f)
                {
                    // BG cannon explodes.
                    bgCannonAlive = false;
                    MIRIZOParticleEngine.GetInstance().Make_Explosion(cannonBack_CannonPosition, 3, 8f, false);
                    MIRIZOAudioEngine.PlaySound("Blast Jumper Death bigger explosionball 2", Center, 1f, -99f, false);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(cannonBack_CannonPosition, 12, 0, -60, 60, 8, 20, 0, 8, 400, 800, false, 32, 192, false);
                    Game1.Camera.Shake(64, 0.95f);

                    introTimer = 0;
                    introPhase++;
                }
            }
            else
            {
                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 800f)
                {
                    // Legs explode.
                    legsAlive = false;
                    MIRIZOParticleEngine.GetInstance().Make_Explosion(legBG_Position_Default, 3, 8f, false);
                    MIRIZOParticleEngine.GetInstance().Make_Explosion(legFG_Position_Default, 3, 8f, false);
                    MIRIZOAudioEngine.PlaySound("Blast Jumper Death Explosion head come off", Center, 1f, -99f, true);
                    // The metal bursts start 64 pixels above each leg and use 6 pieces each,
                    // rather than the 12 used for a cannon.
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(legBG_Position_Default - new Vector2(0, 64), 6, 0, -60, 60, 8, 20, 0, 8, 400, 800, false, 32, 192, false);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(legFG_Position_Default - new Vector2(0, 64), 6, 0, -60, 60, 8, 20, 0, 8, 400, 800, false, 32, 192, false);
                    Game1.Camera.Shake(96, 0.95f);

                    // Flash and transition to the next phase.
                    GameState_Playing.GetInstance().FlashScreen();

                    // Evasion.
                    velocity.Y = -30;
                    // It launches upward and sideways towards FinalX, 80% of the way across the
                    // room. It moves leftwards slower when already past that point.
                    if (Center.X > FinalX)
                        velocity.X = -18;
                    else
                        velocity.X = 30;

                    introTimer = 0;
                    // The phase is set directly to 5, not incremented, so everything from here on
                    // runs in the final else branch.
                    introPhase = 5;
                }
            }
        }
        else
        {
            // Create explosions at random points.
            explosionTimer += elapsedTimeMilliseconds;
            if (explosionTimer > 83)
            {
                var rand = MIRIZOUtility.GetRandomVector2();
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(Center + new Vector2(0, -240) + (rand * 160), rand * 4, false, 0);
                explosionTimer = 0;
            }

            // Darken.
            brightness = MathHelper.Lerp(brightness, 160f, 0.05f * MIRIZOTimeEngine.TimeSpeed);

            // Fly away and disappear.
            bodyPosition = Vector2.Lerp(bodyPosition, Center, 0.25f * MIRIZOTimeEngine.TimeSpeed);
            // The spin direction follows facing. transformVector.X is -1 when facing right, so the
            // rotation reverses. The rate is 8 degrees per TimeSpeed unit.
            bodyRotationRad -= MathHelper.ToRadians(8f) * MIRIZOTimeEngine.TimeSpeed * transformVector.X;
            // Every 90 units, about 11 frames at TimeSpeed 1, the whoosh sound repeats while it
            // spins.
            introTimer += 8 * MIRIZOTimeEngine.TimeSpeed;
            if (introTimer >= 90)
            {
                introTimer = 0;
                MIRIZOAudioEngine.PlaySound("Blast Jumper Death Head Spin Whoosh", Center, 1f, -99f, false);
            }

            // Within 32 pixels of FinalX, horizontal motion stops. Line 774 overrides the easing
            // just before it, so the stop is immediate.
            if (Math.Abs(Center.X - FinalX) < 32f)
            {
                velocity.X = MathHelper.Lerp(velocity.X, 0f, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                velocity.X = 0f;
            }

            // The ground check applies only while falling, so the upward launch is not caught at
            // the floor line.
            if (Velocity.Y > 0)
            {
                if (Center.Y > BossRoom_MaxY - 160)
                {
                    // The final explosion happens 160 pixels above the floor, not at floor level,
                    // and the entity is then removed.
                    center.Y = BossRoom_MaxY - 160;
                    velocity.X = MathHelper.Lerp(velocity.X, 0f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                    velocity.Y = 0f;
                    bodyRotationRad = 0;
                    Game1.Camera.Shake(128, 0.925f);
                    Boss.MakeParticle_FinalExplosion(Center, false, 256, true, 0f, true, false);
                    alive = false;
                }
            }
        }

        // Normal update behaviour.
        base.Update(elapsedTimeMilliseconds);
        // All four bounds are -9999 with an empty string; these are the arguments the base
        // random-explosion helper receives here.
        makeParticles_RandomExplosions(elapsedTimeMilliseconds, -9999, -9999, -9999, -9999, string.Empty);
    }

    // Draw.
    public override void Draw(SpriteBatch spriteBatch)
    {
        // Each part is drawn only while alive, so parts vanish in the same frame as their
        // explosion.
        if (bgCannonAlive)
        {
            // Cannon cover outer.
            spriteBatch.Draw(
                spriteSheet,
                cannonBack_CoverBGPosition,
                new Rectangle(0, 64, 70, 70),
                new Color(192, 192, 192),
                0,
                new Vector2(35, 35),
                4.0f,
                spriteEffects,
                0f);

            // Cannon.
            spriteBatch.Draw(
                spriteSheet,
                cannonBack_CannonPosition,
                new Rectangle(70 + cannonBack_animFrameX * 66, 64, 66, 96),
                new Color(192, 192, 192),
                cannonBack_rotationRad,
                new Vector2(33, 62),
                4.0f,
                spriteEffects,
                0f);

            // Cannon cover outer.
            spriteBatch.Draw(
                spriteSheet,
                cannonBack_CoverFGPosition,
                new Rectangle(0, 134, 70, 70),
                new Color(192, 192, 192),
                0,
                new Vector2(35, 35),
                4.0f,
                spriteEffects,
                0f);
        }

        if (legsAlive)
        {
            // BG Leg.
            spriteBatch.Draw(
                spriteSheet,
                legBG_Position_Default,
                new Rectangle(268, 64, 62, 54),
                new Color(192, 192, 192),
                0,
                new Vector2(31, 27),
                4.0f,
                spriteEffects,
                0f);
        }

        // Body.
        spriteBatch.Draw(
            spriteSheet,
            bodyDrawPosition,
            new Rectangle(342, 0, 134, 84),
            drawColour,
            bodyRotationRad,
            new Vector2(67, 42),
            4.0f,
            spriteEffects,
            0f);

        // Shutter
        spriteBatch.Draw(
            spriteSheet,
            shutterPosition,
            new Rectangle(0, 0, 64, 64),
            drawColour,
            bodyRotationRad,
            new Vector2(32, 32),
            4.0f,
            spriteEffects,
            0f);

        // The front leg keeps full white rather than drawColour, so it does not darken; it is
        // hidden by then in any case, since the legs die before the darkening phase.
        if (legsAlive)
        {
            // FG Leg.
            spriteBatch.Draw(
                spriteSheet,
                legFG_Position_Default,
                new Rectangle(268, 226, 74, 54),
                Color.White,
                0,
                new Vector2(37, 27),
                4.0f,
                spriteEffects,
                0f);

        }

        if (fgCannonAlive)
        {
            // Cannon cover.
            spriteBatch.Draw(
                spriteSheet,
                cannonFront_CoverBGPosition,
                new Rectangle(0, 64, 70, 70),
                Color.White,
                0,
                new Vector2(35, 35),
                4.0f,
                spriteEffects,
                0f);

            // Cannon.
            spriteBatch.Draw(
                spriteSheet,
                cannonFront_CannonPosition,
                new Rectangle(70 + cannonFront_animFrameX * 66, 64, 66, 96),
                Color.White,
                cannonFront_rotationRad,
                new Vector2(33, 62),
                4.0f,
                spriteEffects,
                0f);

            // Cannon cover outer.
            spriteBatch.Draw(
                spriteSheet,
                cannonFront_CoverFGPosition,
                new Rectangle(0, 134, 70, 70),
                Color.White,
                0,
                new Vector2(35, 35),
                4.0f,
                spriteEffects,
                0f);
        }

        // Flinch and draw with default.
        base.Draw(spriteBatch);
    }
}
