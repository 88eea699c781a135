namespace Bleed_II;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Entrance sequence of the first Bleed boss.
/// </summary>
public class B_BlastJumper_Intro : Boss
{
    /// <summary>
    /// Sprite sheet.
    /// </summary>
    private Texture2D spriteSheet;

    /// <summary>
    /// Returns the actual position of the body.
    /// </summary>
    private Vector2 bodyPosition = Vector2.Zero;

    /// <summary>
    /// Offset applied to the body when drawing.
    /// </summary>
    private Vector2 bodyOffset = Vector2.Zero;

    /// <summary>
    /// Returns the default position of the body.
    /// </summary>
    private Vector2 bodyPosition_Default => Center + new Vector2(-6, -62) * 4;

    /// <summary>
    /// Returns the drawing position for the body. This also accounts for the flinch vector.
    /// </summary>
    private Vector2 bodyDrawPosition => bodyPosition + FlinchVector + bodyOffset;

    /// <summary>
    /// Returns the position of the left upper leg.
    /// </summary>
    private Vector2 legBG_Position_Default => Center + new Vector2(-39, -14) * 4;

    /// <summary>
    /// Returns the position of the right upper leg.
    /// </summary>
    private Vector2 legFG_Position_Default => Center + new Vector2(33, -14) * 4;

    /// <summary>
    /// Returns the position of the shutters.
    /// </summary>
    private Vector2 shutterPosition => bodyDrawPosition + new Vector2(-29, 2) * 4;

    /// <summary>
    /// Returns the position of the cannon from the front.
    /// </summary>
    private Vector2 cannonFront_CannonPosition => bodyDrawPosition + new Vector2(59, -15) * 4;

    /// <summary>
    /// Returns the position of the cover for the cannon from the front.
    /// </summary>
    private Vector2 cannonFront_CoverFGPosition => bodyDrawPosition + new Vector2(71, -15) * 4;

    /// <summary>
    /// Returns the position of the cover for the cannon from the front.
    /// </summary>
    private Vector2 cannonFront_CoverBGPosition => bodyDrawPosition + new Vector2(57, -15) * 4;

    /// <summary>
    /// Returns the position of the cannon from the back.
    /// </summary>
    private Vector2 cannonBack_CannonPosition => bodyDrawPosition + new Vector2(-45, -15) * 4;

    /// <summary>
    /// Returns the position of the cover for the cannon from the back.
    /// </summary>
    private Vector2 cannonBack_CoverFGPosition => bodyDrawPosition + new Vector2(-33, -15) * 4;

    /// <summary>
    /// Returns the position of the cover for the cannon from the back.
    /// </summary>
    private Vector2 cannonBack_CoverBGPosition => bodyDrawPosition + new Vector2(-47, -15) * 4;

    /// <summary>
    /// Constructor.
    /// </summary>
    public B_BlastJumper_Intro()
        : base()
    {
        // Dimensions.
        Width = 96;
        // The 96x96 box is only the hitbox; the body is drawn 248 pixels above Center, so Center
        // sits near the feet.
        Height = 96;
        // Kept updating off-screen, because it spawns above the camera view and must fall in from
        // there.
        alwaysUpdate = true;
        invincible = true;

        // Physics.
        collidesWithEntities = false;
        collidesWithTiles = false;
        // Collisions are ignored so the fall from above the view is not stopped by tiles or
        // entities before it reaches the boss room floor.
        ignoreAllCollisions = true;
    }

    /// <summary>
    /// Load content.
    /// </summary>
    protected override void loadContent()
    {
        // It loads the same sheet as the fight and the outro, so all three draw from identical
        // source rectangles.
        spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/1_blastJumper");
        base.loadContent();
    }

    // Assigns the skywalk to this entity.
    public void AssignSkywalk(BE_1_DestructibleSkywalk skywalk) =>
        this.skywalk = skywalk;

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
        // This runs after the base sets the room bounds and moves the spawn 256 pixels above the
        // camera's top edge, so the drop begins out of sight.
        center.Y = Game1.Camera.ViewArea.Top - 256;
    }

    /// <summary>
    /// Initialize.
    /// </summary>
    public override void Initialize()
    {
        // This clears any skywalk from a previous run; AssignSkywalk must therefore be called
        // after Initialize, or the skywalk never triggers.
        skywalk = null;
        introPhase = 0;
        introTimer = 0;
        base.Initialize();
    }

    // The skywalk to base the intro timing on.
    private BE_1_DestructibleSkywalk skywalk;

    /// <summary>
    /// The timer of the intro.
    /// </summary>
    private float introTimer;

    /// <summary>
    /// The intro phase.
    /// </summary>
    private int introPhase;

    /// <summary>
    /// Update.
    /// </summary>
    /// <param name="elapsedTimeMilliseconds">Elapsed time.</param>
    public override void Update(float elapsedTimeMilliseconds)
    {
        // Persist.
        MIRIZOStyleEngine.Persist();

        // Intro bobbing motions.
        if (introPhase == 0)
        {
            // The fall is a fixed 40 pixels per TimeSpeed unit, not a physics velocity, so slowed
            // time slows the drop evenly.
            center.Y += 40f * MIRIZOTimeEngine.TimeSpeed;

            // The skywalk is triggered when the bottom edge comes within 512 pixels above it,
            // which is before contact, so it breaks as the boss arrives.
            if (skywalk != null && MaxY > (skywalk.CenterActual.Y - 512))
            {
                skywalk.Trigger();
                // Clearing the reference makes the trigger fire only once.
                skywalk = null;
            }

            // Landing is detected as soon as the bottom edge passes the room floor; line 176 snaps
            // it back so it never rests inside the floor.
            if (MaxY > BossRoom_MaxY)
            {
                MIRIZOAudioEngine.PlaySound("Blast Jumper Land", null, 1f, -99f, true);
                center.Y = BossRoom_MaxY - Height / 2;
                Game1.Camera.Shake(64, 0.95f);
                // The body starts 100 pixels low to give a squash on impact; phase 1 eases it back
                // up.
                bodyOffset.Y = 100;

                introPhase++;
                introTimer = 0;
            }
        }
        else if (introPhase == 1)
        {
            // Each frame removes 16% of the remaining offset, scaled by TimeSpeed. At a scale of
            // 1, 100 becomes 84 and then 70.6, so it shrinks but never reaches zero on its own.
            bodyOffset.Y = MathHelper.Lerp(bodyOffset.Y, 0, 0.16f * MIRIZOTimeEngine.TimeSpeed);

            introTimer += elapsedTimeMilliseconds;
            // After 500 ms the easing is cut off, and line 191 snaps the remainder to zero.
            if (introTimer > 500)
            {
                bodyOffset.Y = 0;

                introPhase++;
                introTimer = 0;
            }
        }
        else
        {
            // Only the player can trigger the next phase.
            if (Game1.Player.Center.Y > BossRoom_MinY + 256)
            {
                // The fighting boss is spawned at this Center and inherits the same room bounds,
                // so it starts exactly where the intro stands.
                var blastjumperBody = MIRIZOEntityEngine.MakeGenericEntity<B_BlastJumper>(Center, Vector2.Zero);
                blastjumperBody.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

                MIRIZOBossEngine.GetInstance().RegisterBoss(blastjumperBody);
                // The intro removes itself in the same frame the real boss is registered, so the
                // boss is never drawn twice.
                alive = false;
            }
        }

        // Body positions.
        base.Update(elapsedTimeMilliseconds);
        // The body is recomputed after base.Update, so it follows the Center that was just moved.
        bodyPosition = bodyPosition_Default;
    }

    // Draw.
    public override void Draw(SpriteBatch spriteBatch)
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
            SpriteEffects.None,
            0f);

        // Cannon.
        spriteBatch.Draw(
            spriteSheet,
            cannonBack_CannonPosition,
            new Rectangle(70, 64, 66, 96),
            new Color(192, 192, 192),
            MathHelper.ToRadians(-90),
            new Vector2(33, 62),
            4.0f,
            SpriteEffects.None,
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
            SpriteEffects.None,
            0f);

        // BG Leg.
        spriteBatch.Draw(
            spriteSheet,
            legBG_Position_Default,
            new Rectangle(268, 64, 62, 54),
            new Color(192, 192, 192),
            0,
            new Vector2(31, 27),
            4.0f,
            SpriteEffects.None,
            0f);

        // Body.
        spriteBatch.Draw(
            spriteSheet,
            bodyDrawPosition,
            new Rectangle(342, 0, 134, 84),
            Color.White,
            0,
            new Vector2(67, 42),
            4.0f,
            SpriteEffects.None,
            0f);

        // Shutter
        spriteBatch.Draw(
            spriteSheet,
            shutterPosition,
            new Rectangle(0, 0, 64, 64),
            Color.White,
            0,
            new Vector2(32, 32),
            4.0f,
            SpriteEffects.None,
            0f);

        // FG Leg.
        spriteBatch.Draw(
            spriteSheet,
            legFG_Position_Default,
            new Rectangle(268, 226, 74, 54),
            Color.White,
            0,
            new Vector2(37, 27),
            4.0f,
            SpriteEffects.None,
            0f);

        // Cannon cover.
        spriteBatch.Draw(
            spriteSheet,
            cannonFront_CoverBGPosition,
            new Rectangle(0, 64, 70, 70),
            Color.White,
            0,
            new Vector2(35, 35),
            4.0f,
            SpriteEffects.None,
            0f);

        // Cannon.
        spriteBatch.Draw(
            spriteSheet,
            cannonFront_CannonPosition,
            new Rectangle(70, 64, 66, 96),
            Color.White,
            MathHelper.ToRadians(-90),
            new Vector2(33, 62),
            4.0f,
            SpriteEffects.None,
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
            SpriteEffects.None,
            0f);

        // Flinch and draw with default.
        base.Draw(spriteBatch);
    }
}
