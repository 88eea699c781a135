/*
 * Drives one boss missile that flies left across the view, waits a random delay off the left edge,
 * then re-enters from there moving right at a difficulty-based speed until it leaves past the
 * room's right side. Its separate hitbox sits at the nose and follows the current rotation each
 * update. A perfect reflect against its travel direction sends it spinning along the reflect
 * direction. If it then enters a region to the left of and above a live B_SemiCore, it reports the
 * hit to that core and explodes. SetBossRoomDimensions sets the opening leftward pass, and
 * Initialize resets the reflect state and creates the hitbox.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II;

public class B_SemiCore_Missile : Boss
{
    private Texture2D spriteSheet;

    private EnemyHitbox hitbox;

    private float animTimer;

    private float delayTimer;

    private int animFrameX;

    private bool wasReflected;

    private float rotationRad;

    /// <summary>
    /// Offset (0, -76) rotated by rotationRad: at -90 degrees it gives (-76, 0), at 90 degrees (76,
    /// 0), so it always points toward the nose.
    /// </summary>
    private Vector2 hitboxPosition => Center + Vector2.Transform(new Vector2(0f, -19f) * 4f, Matrix.CreateRotationZ(rotationRad));

    public B_SemiCore_Missile()
    {
        // The body ignores tiles and other entities, so only the separate hitbox interacts.
        Width = 136;
        Height = 48;
        weight = 0f;
        maxHealth = 40;
        knockback = 10;
        alwaysUpdate = true;
        blocksBigShots = false;
        collidesWithEntities = false;
        collidesWithTiles = false;
    }

    public override int GetDrawOrder()
    {
        return 540;
    }

    protected override void loadContent()
    {
        spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_semiCore");
        base.loadContent();
    }

    public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
    {
        base.SetBossRoomDimensions(minX, maxX, minY, maxY);
        // Sets the facing and leftward speed for the first pass; Update's non-reflected branch
        // reads the sign of X to pick its phase.
        rotationRad = MathHelper.ToRadians(-90f);
        velocity.X = -28f;
        velocity.Y = 0f;
    }

    public void MakeReflectable(ReflectType missileReflectType)
    {
        // Unreflectable is ignored, so the missile keeps whatever reflect setting it already has.
        if (missileReflectType != ReflectType.Unreflectable)
        {
            hitbox.ReflectType = missileReflectType;
            hitbox.ReflectAlpha = 255;
        }
    }

    public override void Initialize()
    {
        maxHealth = MIRIZODifficultyEngine.GetValue(B_SemiCore._idleMissilesHealth);
        wasReflected = false;
        ignoreAllCollisions = false;
        // The hitbox is 48x48, smaller than the 136x48 body, and is the part that carries the
        // reflect state.
        hitbox = MIRIZOEntityEngine.Make_EnemyHitbox(48, 48, this);
        ReflectType = ReflectType.Unreflectable;
        hitbox.ReflectType = ReflectType.Unreflectable;
        delayTimer = 0f;
        base.Initialize();
    }

    public override void Update(float elapsedTimeMilliseconds)
    {
        base.Update(elapsedTimeMilliseconds);
        animTimer += elapsedTimeMilliseconds;
        // Advances through frames 0, 1 and 2 every 50 ms, wrapping back to 0.
        if (animTimer >= 50f)
        {
            animFrameX++;
            if (animFrameX > 2)
            {
                animFrameX = 0;
            }
            animTimer = 0f;
        }
        extraUpdates = 0;
        if (wasReflected)
        {
            extraUpdates = 1;
            ignoreAllCollisions = true;
            // The spin direction follows the horizontal direction of the reflected flight.
            if (Velocity.X < 0f)
            {
                rotationRad -= MathHelper.ToRadians(12f) * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                rotationRad += MathHelper.ToRadians(12f) * MIRIZOTimeEngine.TimeSpeed;
            }
            foreach (B_SemiCore item in MIRIZOEntityEngine.FindAllActive<B_SemiCore>())
            {
                // The core is hit only when the missile is 92 to 1508 units left of its center and
                // 32 to 560 units above it.
                if (Center.X < item.Center.X - 92f && Center.X > item.Center.X - 1508f && Center.Y > item.Center.Y - 560f && Center.Y < item.Center.Y - 32f)
                {
                    item.HitByReflectedMissile();
                    MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 7, 6f);
                    alive = false;
                    break;
                }
            }
            // Leaving far off screen removes it silently, but leaving the room vertically goes
            // through die() and its explosion.
            if (Center.X < Game1.Camera.ViewArea.Left - 512 || Center.X > Game1.Camera.ViewArea.Right + 512)
            {
                alive = false;
            }
            else if (Center.Y < BossRoom_MinY || Center.Y > BossRoom_MaxY)
            {
                die();
            }
        }
        else
        {
            ignoreAllCollisions = false;
            if (Velocity.X < 0f)
            {
                // Phase one is the leftward pass, which adds 16 units per update scaled by time
                // speed.
                center.X -= 16f * MIRIZOTimeEngine.TimeSpeed;
                rotationRad = MathHelper.ToRadians(-90f);
                if (Center.X < Game1.Camera.ViewArea.Left - 160)
                {
                    Velocity = Vector2.Zero;
                    // Next's upper bound is exclusive, so the wait is 100 to 399 ms; a zero
                    // velocity moves control to the delay branch.
                    delayTimer = Game1.RandomNumber.Next(100, 400);
                }
            }
            else if (delayTimer > 0f)
            {
                delayTimer -= elapsedTimeMilliseconds;
                if (delayTimer <= 0f)
                {
                    // Respawns 160 to 320 units left of the view. Y is picked between the room's
                    // top plus 32 and its center. Vertical speed is one of -1, -0.5, 0, 0.5 or 1.
                    center.X = Game1.RandomNumber.Next(Game1.Camera.ViewArea.Left - 320, Game1.Camera.ViewArea.Left - 160);
                    center.Y = Game1.RandomNumber.Next(BossRoom_MinY + 32, BossRoom_CenterY);
                    velocity.X = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(B_SemiCore._idleMissileSpeedMin), MIRIZODifficultyEngine.GetValue(B_SemiCore._idleMissileSpeedMax));
                    velocity.Y = (float)Game1.RandomNumber.Next(-2, 3) * 0.5f;
                }
            }
            else
            {
                rotationRad = MathHelper.ToRadians(90f);
                // Keeps the top edge inside the room while the missile drifts upward.
                if (MinY < BossRoom_MinY)
                {
                    center.Y = BossRoom_MinY + Height / 2;
                }
                if (Center.X > BossRoom_MaxX + 128)
                {
                    alive = false;
                }
            }
        }
        hitbox.Teleport(hitboxPosition);
        if (wasReflected)
        {
            // A reflected missile's hitbox is moved far off the map so it can no longer hit
            // anything.
            hitbox.Teleport(new Vector2(-8888f));
        }
    }

    public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
    {
        ReflectType = ReflectType.Unreflectable;
        hitbox.ReflectType = ReflectType.Unreflectable;
        if (!wasReflected)
        {
            Vector2 vector = Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(rotationRad));
            // The reflect is accepted only if its direction does not point along the nose (dot
            // product at or below zero). Reflect types are cleared first, so later reflects do
            // nothing.
            if (!(Vector2.Dot(reflectDirection, MIRIZOUtility.SafeNormalize(vector)) > 0f))
            {
                GameState_Playing.GetInstance().AddLagFrames(1);
                Velocity = MIRIZOUtility.SafeNormalize(reflectDirection) * 20f;
                wasReflected = true;
                // Health is restored so the reflected missile can survive until it reaches the
                // core.
                health = MaxHealth;
                base.WasReflected_Perfect(reflectDirection, player);
            }
        }
    }

    public void KillMe()
    {
        MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 2, 5f);
        alive = false;
    }

    protected override void die(bool killedByPlayer = true)
    {
        Enemy.MakeMissileExplosion(Center, !killedByPlayer);
        base.die(killedByPlayer);
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
        // The body uses frames from column 538 on. The second draw overlays the reflect tint, with
        // its row shifted by ReflectTextureOffset times 192. Both draws use scale 4 and origin
        // (16, 28).
        spriteBatch.Draw(spriteSheet, Center + FlinchVector, new Rectangle(538 + animFrameX * 32, 322, 32, 64), Color.White, rotationRad, new Vector2(16f, 28f), 4f, SpriteEffects.None, 0f);
        spriteBatch.Draw(spriteSheet, Center + FlinchVector, new Rectangle(796, animFrameX * 64 + hitbox.ReflectTextureOffset * 192, 32, 64), hitbox.ReflectColour, rotationRad, new Vector2(16f, 28f), 4f, SpriteEffects.None, 0f);
        base.Draw(spriteBatch);
        if (MIRIZOCheatEngine.DrawHitboxes)
        {
            hitbox.Draw(spriteBatch);
        }
    }
}
