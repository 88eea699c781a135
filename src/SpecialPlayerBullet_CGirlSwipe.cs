/*
 * Sweeping claw attack that lives for eight animation frames, reflecting enemy projectiles in
 * frames 0 and 1 and damaging enemies and world objects in frames 0 to 2. The engine's relevance
 * test, isRelevant, is the entry point. It first runs the reflect check as a side effect, then
 * passes ReflectableEntity targets to the base test so that onCollision can apply damage.
 * Reflection uses two circles: one around the swipe, and a rear one pushed back behind it. Bullets
 * that overlap the rear circle are absorbed instead of reflected. alreadyHitList and animFrameX
 * are shared by both paths and are reset in Initialize.
 */
namespace Bleed_II {
  public class SpecialPlayerBullet_CGirlSwipe : PlayerBullet {
    private Microsoft.Xna.Framework.Vector2 direction = Microsoft.Xna.Framework.Vector2.Zero;
    /// <summary>
    /// Targets already damaged by this swipe. EnemyHitbox hits are recorded under the hitbox's
    /// Owner, so an enemy with several hitboxes takes damage once per swipe.
    /// </summary>
    private System.Collections.Generic.List<Entity>
      alreadyHitList = new System.Collections.Generic.List<Entity>();
    /// <summary>
    /// Current animation column, 0 to 7. It also gates behaviour: reflecting stops after frame 1
    /// and damage stops after frame 2.
    /// </summary>
    private int animFrameX;
    private float animTimer;
    private Microsoft.Xna.Framework.Graphics.SpriteEffects spriteEffects;
    public SpecialPlayerBullet_CGirlSwipe() {
      weaponCode = 999;
      // Square hit area scaled with the sprite: (int)(352 * 1.15) gives 404 pixels per side.
      Width = (int)(352f * SwipeScale);
      Height = Width;
      collidesWithTiles = false;
      damage = 15;
    }
    private float SwipeScale { get { return 1.15f; } }
    public Microsoft.Xna.Framework.Vector2 Direction {
      get { return (direction); }
      set { direction = value; }
    }
    public void SetExtraUpdates(int extraUpdates) {
      this.extraUpdates = extraUpdates;
    }
    /// <summary>
    /// Resets per-swipe state before the base initialisation. extraUpdates is zeroed here, so a
    /// value set through SetExtraUpdates before Initialize runs is lost.
    /// </summary>
    public override void Initialize() {
      alreadyHitList.Clear();
      animFrameX = 0;
      animTimer = 0f;
      extraUpdates = 0;
      base.Initialize();
      // Each swipe randomly picks whether it is drawn mirrored.
      spriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects.None;
      if (MIRIZOUtility.GetRandomBool())
        spriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally;
    }
    private int MAX_REFLECT_FRAME { get { return (1); } }
    /// <summary>
    /// True only while the difficulty flag allows it and the swipe is still in frame 0 or 1, the
    /// same window in which projectiles are reflected.
    /// </summary>
    public bool CanReflectLasers {
      get {
        if (MIRIZODifficultyEngine.SWORD_CAN_REFLECT_LASERS == false ||
            animFrameX > MAX_REFLECT_FRAME)
          return (false);
        return (true);
      }
    }
    /// <summary>
    /// Outer reach of the reflect zone: 160 * 1.15 = 184 pixels around Center.
    /// </summary>
    private float CIRCLE_INCLUSIVE_RADIUS {
      get { return (160f * SwipeScale); }
    }
    private Microsoft.Xna.Framework.Vector2 CIRCLE_INCLUSIVE_CENTER {
      get { return (Center); }
    }
    private float CIRCLE_EXCLUSIVE_RADIUS {
      get { return (140f * SwipeScale); }
    }
    /// <summary>
    /// Rear circle of radius 140 * 1.15 = 161, whose centre sits 192 * 1.15 = 220.8 pixels behind
    /// Center, opposite Direction.
    /// </summary>
    private Microsoft.Xna.Framework.Vector2 CIRCLE_EXCLUSIVE_CENTER {
      get { return (Center - (MIRIZOUtility.SafeNormalize(Direction) * (192f * SwipeScale))); }
    }
    /// <summary>
    /// Returns true when the entity overlaps the front circle. An EnemyBullet that also overlaps
    /// the rear circle is told it was absorbed and returns false, while other types in the rear
    /// circle still count. Example: a bullet of radius 8 at 150 from Center passes the outer test
    /// (150 &lt;= 192). If it is 100 from the rear centre, it is absorbed because 100 &lt; 169.
    /// </summary>
    private bool collidesWith_ReflectableEntitiesOnly(ReflectableEntity reflectableEntity) {
      Microsoft.Xna.Framework.Vector2 dif =
        (CIRCLE_INCLUSIVE_CENTER - reflectableEntity.Center);
      if (dif.Length() > (CIRCLE_INCLUSIVE_RADIUS + reflectableEntity.Radius))
        return (false);
      if ((CIRCLE_EXCLUSIVE_CENTER - reflectableEntity.Center).Length() <
          CIRCLE_EXCLUSIVE_RADIUS + reflectableEntity.Radius &&
          reflectableEntity is EnemyBullet) {
        ((EnemyBullet)reflectableEntity).WasAbsorbed();
        return (false);
      }
      return (true);
    }
    /// <summary>
    /// Called from isRelevant for every candidate, so reflection happens whether or not the base
    /// collision test later reports a hit.
    /// </summary>
    private void checkCollision_ReflectableEntitiesOnly(
      ReflectableEntity reflectableEntity)
    {
      // Nothing is reflected after frame 1, or when IsReflectable(ReflectType.Unreflectable)
      // returns false.
      if (animFrameX > MAX_REFLECT_FRAME ||
          !reflectableEntity.IsReflectable(ReflectType.Unreflectable))
        return;
      if (collidesWith_ReflectableEntitiesOnly(reflectableEntity)) {
        if (Owner is Player_ClawedGirl) {
          ((Player_ClawedGirl)Owner).Alert_LandedAttack(
            Player_ClawedGirl.ClawedGirlAttack.Reflect, false);
        }
        reflectableEntity.WasReflected_Perfect(
          MIRIZOUtility.SafeNormalize(Direction), Owner);
        if (reflectableEntity is EnemyBullet)
          MIRIZOStyleEngine.Alert_ReflectedBullet();
        else
          MIRIZOStyleEngine.Alert_ReflectedAttack();
        {
          // Places the effect on the line from Center toward the entity, at the entity's distance
          // capped to 184. An entity 250 away gets its effect 184 pixels out toward it, and one 60
          // away gets it at 60.
          float closeRadius = Microsoft.Xna.Framework.MathHelper.Clamp(
            (reflectableEntity.Center - Center).Length(), 0f,
            CIRCLE_INCLUSIVE_RADIUS);
          Microsoft.Xna.Framework.Vector2 newTipLocation =
            Center +
            (MIRIZOUtility.NormalizedVectorFacingTarget(
              Center, reflectableEntity.Center) * closeRadius);
          // These types get the large reflect: bosses, boss-owned hitboxes, the listed heavy
          // projectiles and Ball256 generic bullets. They receive stronger rumble, the big-reflect
          // alerts and heavier effects, while everything else goes to makeParticle_reflectSmall.
          if (reflectableEntity is Boss ||
              ((reflectableEntity is EnemyHitbox &&
                ((EnemyHitbox)reflectableEntity).Owner is Boss)) ||
              reflectableEntity is EnemyBullet_Grenade ||
              reflectableEntity is EB_Hairball ||
              reflectableEntity is EB_Valentine_PII_Grenade ||
              reflectableEntity is EB_ShieldInvader_SpecialHugeBullet ||
              (reflectableEntity is EnemyBullet_Generic &&
               ((EnemyBullet_Generic)reflectableEntity).BulletStyle ==
               BulletStyle.Ball256))
          {
            Owner.Alert_ReflectedBigAttack();
            MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(),
                                             100f, 0.5f,
                                             new Microsoft.Xna.Framework.Vector2(
                                               1f, 1f));
            makeParticle_reflectLarge(newTipLocation, reflectableEntity);
            if (Owner is Player_ClawedGirl)
              ((Player_ClawedGirl)Owner).Alert_SuccessfulBigReflect();
          } else
            makeParticle_reflectSmall(newTipLocation, reflectableEntity);
        }
      }
    }
    /// <summary>
    /// Feedback for big reflects: impact sprites, two crossing streaks, five sparks, the big
    /// reflect sound, a camera shake and three lag frames.
    /// </summary>
    private void makeParticle_reflectLarge(
      Microsoft.Xna.Framework.Vector2 pCenter, ReflectableEntity reflectedEntity)
    {
      // Non-generic entities get their impact and spark sprites enlarged by 1.25.
      float bulletScale = 1f;
      if (!(reflectedEntity is EnemyBullet_Generic))
        bulletScale = 1.25f;
      // A Yellow reflect type selects the next sprite row in each strip, whose row height differs
      // per strip (24, 22 and 78 pixels).
      int yellowOffset = 0;
      if (reflectedEntity.ReflectType == ReflectType.Yellow)
        yellowOffset = 1;
      if (reflectedEntity is EnemyBullet_Generic) {
        MIRIZOParticleEngine.GetInstance().MakeParticle(
          pCenter, MIRIZOUtility.SafeNormalize(Velocity), 0f,
          new Microsoft.Xna.Framework.Rectangle(66, 452 + (yellowOffset * 24),
                                                66, 24),
          new Microsoft.Xna.Framework.Vector2(33f, 8f),
          Microsoft.Xna.Framework.Color.White, 255, 0f,
          MIRIZOUtility.Vector2ToRadians(Velocity), 0f, 5f * bulletScale, 1f, 27,
          3, true, 0, -1, false, false);
      } else if (reflectedEntity.ReflectType == ReflectType.Yellow) {
        MIRIZOParticleEngine.GetInstance().MakeParticle(
          pCenter, Microsoft.Xna.Framework.Vector2.Zero, 0f,
          new Microsoft.Xna.Framework.Rectangle(104, 104, 52, 52), null,
          Microsoft.Xna.Framework.Color.White, 255, 0f, 0f, 0f,
          5f * bulletScale, 1.04f, 24, 2, true, 0, -1, false, false);
      } else {
        MIRIZOParticleEngine.GetInstance().MakeParticle(
          pCenter, Microsoft.Xna.Framework.Vector2.Zero, 0f,
          new Microsoft.Xna.Framework.Rectangle(104, 52, 52, 52), null,
          new Microsoft.Xna.Framework.Color(255, 126, 233), 255, 0f, 0f, 0f,
          5f * bulletScale, 1.04f, 24, 2, true, 0, -1, false, false);
        MIRIZOParticleEngine.GetInstance().MakeParticle(
          pCenter, Microsoft.Xna.Framework.Vector2.Zero, 0f,
          new Microsoft.Xna.Framework.Rectangle(104, 200, 52, 52), null,
          Microsoft.Xna.Framework.Color.White, 255, 0f, 0f, 0f,
          5f * bulletScale, 1.04f, 24, 2, true, 0, -1, false, false);
      }
      // The two streaks share one sprite. One is rotated 90 degrees from the swipe's Velocity at
      // scale 5, and the other follows Velocity at 2.5, so together they form a cross.
      MIRIZOParticleEngine.GetInstance().MakeParticle(
        pCenter, Microsoft.Xna.Framework.Vector2.Zero, 0f,
        new Microsoft.Xna.Framework.Rectangle(330, 457 + (yellowOffset * 22),
                                              200, 14),
        new Microsoft.Xna.Framework.Vector2(125f, 7f),
        Microsoft.Xna.Framework.Color.White, 255, 0f,
        MIRIZOUtility.Vector2ToRadians(Velocity) +
        Microsoft.Xna.Framework.MathHelper.ToRadians(90f), 0f, 5f, 0.6f, 1, 0,
        false, 0, -1, false, false);
      MIRIZOParticleEngine.GetInstance().MakeParticle(
        pCenter, Microsoft.Xna.Framework.Vector2.Zero, 0f,
        new Microsoft.Xna.Framework.Rectangle(330, 457 + (yellowOffset * 22),
                                              200, 14), null,
        Microsoft.Xna.Framework.Color.White, 255, 0f,
        MIRIZOUtility.Vector2ToRadians(Velocity), 0f, 2.5f, 0.6f, 1, 0, false, 0,
        -1, false, false);
      Owner.PlaySound_SwordReflectBig();
      // big sparks
      {
        float TOTAL_SPARKS = 5f;
        float sparkScale = 4f;
        float sparkDirectionSwivel = 0f;
        // Sparks are spaced 360 / 5 = 72 degrees apart with random jitter of -36 to 35 degrees, so
        // spark 2 points between 108 and 179 degrees. Each spark moves at 8 along its angle and
        // gets a random scale of 2.00 to 3.99.
        for (int i = 0; i < TOTAL_SPARKS; i++) {
          sparkScale = Game1.RandomNumber.Next(200, 400) * 0.01f;
          sparkDirectionSwivel =
            Microsoft.Xna.Framework.MathHelper.ToRadians(
              ((360f / TOTAL_SPARKS) * i) +
              Game1.RandomNumber.Next(-(int)(180f / TOTAL_SPARKS),
                                      (int)(180f / TOTAL_SPARKS)));
          MIRIZOParticleEngine.GetInstance().MakeParticle(
            pCenter, Microsoft.Xna.Framework.Vector2.Transform(
              new Microsoft.Xna.Framework.Vector2(0f, -8f),
              Microsoft.Xna.Framework.Matrix.CreateRotationZ(
                sparkDirectionSwivel)), 0f,
            new Microsoft.Xna.Framework.Rectangle(418, 223 + (yellowOffset * 78),
                                                  14, 78),
            new Microsoft.Xna.Framework.Vector2(7f, 78f),
            Microsoft.Xna.Framework.Color.White, 255, 0f, sparkDirectionSwivel,
            0f, sparkScale * bulletScale, 1f, 40, 4, true, 0, -1, false, false);
        }
      }
      // This shake is twice the small reflect's 20, and lag frames are added only here.
      Game1.Camera.Shake(40f, 0.9f);
      GameState_Playing.GetInstance().AddLagFrames(3);
    }
    /// <summary>
    /// Small reflect feedback: two sounds, one impact sprite, a lighter shake, and the same pair of
    /// crossing streaks at smaller scales (3 and 1.5).
    /// </summary>
    private void makeParticle_reflectSmall(
      Microsoft.Xna.Framework.Vector2 pCenter, ReflectableEntity reflectedEntity)
    {
      MIRIZOAudioEngine.PlaySound("Sword Reflect Normal", Center, 1f, -99f, false);
      Owner.PlaySound_SwordReflect();
      int yellowOffset = 0;
      if (reflectedEntity.ReflectType == ReflectType.Yellow)
        yellowOffset = 1;
      MIRIZOParticleEngine.GetInstance().MakeParticle(
        pCenter, Microsoft.Xna.Framework.Vector2.Zero, 0f,
        new Microsoft.Xna.Framework.Rectangle(40, 404 + (yellowOffset * 16),
                                              40, 16),
        new Microsoft.Xna.Framework.Vector2(20f, 6f),
        Microsoft.Xna.Framework.Color.White, 255, 0f,
        MIRIZOUtility.Vector2ToRadians(Velocity), 0f, 4f, 1f, 27, 3, true, 0, -1,
        false, false);
      Game1.Camera.Shake(20f, 0.9f);
      MIRIZOParticleEngine.GetInstance().MakeParticle(
        pCenter, Microsoft.Xna.Framework.Vector2.Zero, 0f,
        new Microsoft.Xna.Framework.Rectangle(330, 457 + (yellowOffset * 22),
                                              200, 14),
        new Microsoft.Xna.Framework.Vector2(125f, 7f),
        Microsoft.Xna.Framework.Color.White, 255, 0f,
        MIRIZOUtility.Vector2ToRadians(Velocity) +
        Microsoft.Xna.Framework.MathHelper.ToRadians(90f), 0f, 3f, 0.6f, 1, 0,
        false, 0, -1, false, false);
      MIRIZOParticleEngine.GetInstance().MakeParticle(
        pCenter, Microsoft.Xna.Framework.Vector2.Zero, 0f,
        new Microsoft.Xna.Framework.Rectangle(330, 457 + (yellowOffset * 22),
                                              200, 14), null,
        Microsoft.Xna.Framework.Color.White, 255, 0f,
        MIRIZOUtility.Vector2ToRadians(Velocity), 0f, 1.5f, 0.6f, 1, 0, false, 0,
        -1, false, false);
    }
    private int MAX_DAMAGE_FRAME { get { return (2); } }
    protected override bool isRelevant(Entity entity) {
      if (!entity.Alive || entity.IgnoreAllCollisions ||
            entity == this)
        return (false);
      // After frame 2 the swipe ignores everything, so it neither damages nor reflects in its last
      // frames even though it is still drawn.
      if (animFrameX > MAX_DAMAGE_FRAME)
        return (false);
      // Only ReflectableEntity instances can reach onCollision, because any other type returns
      // false here.
      if (entity is ReflectableEntity) {
        checkCollision_ReflectableEntitiesOnly((ReflectableEntity)entity);
        return (base.isRelevant(entity));
      }
      return (false);
    }
    public static void MakeParticle_enemyHit(Microsoft.Xna.Framework.Vector2 pCenter) {
    }
    /// <summary>
    /// Applies damage once per target per swipe. Enemy and WorldEntity targets are keyed on
    /// themselves, EnemyHitbox targets on their Owner, and other types are ignored.
    /// </summary>
    protected override void onCollision(Entity other,
        Microsoft.Xna.Framework.Vector2 adjVector)
    {
      if (other is Enemy) {
        if (alreadyHitList.Contains(other))
          return;
        alreadyHitList.Add((Enemy)other);
        ((Enemy)other).TakeDamage(Damage, weaponCode, Direction, Owner);
        if (Owner is Player_ClawedGirl) {
          ((Player_ClawedGirl)Owner).Alert_LandedAttack(
            Player_ClawedGirl.ClawedGirlAttack.Swipe,
            ((Enemy)other).Invincible);
        }
        MakeParticle_enemyHit(other.Center);
      } else if (other is EnemyHitbox) {
        // A hitbox without an owner is skipped entirely, because its owner is the key in
        // alreadyHitList.
        if (((EnemyHitbox)other).Owner == null)
          return;
        if (alreadyHitList.Contains(((EnemyHitbox)other).Owner))
          return;
        alreadyHitList.Add(((EnemyHitbox)other).Owner);
        ((EnemyHitbox)other).TakeDamage(Damage, weaponCode, Direction, Owner);
        if (Owner is Player_ClawedGirl) {
          ((Player_ClawedGirl)Owner).Alert_LandedAttack(
            Player_ClawedGirl.ClawedGirlAttack.Swipe,
            ((EnemyHitbox)other).Invincible);
        }
        MakeParticle_enemyHit(other.Center);
      } else if (other is WorldEntity) {
        if (alreadyHitList.Contains(other))
          return;
        alreadyHitList.Add(other);
        ((WorldEntity)other).WasHit(Damage, weaponCode, Direction);
        // For a world object, the landed-attack alert fires only when it was not invincible. Enemy
        // and hitbox targets always alert and pass their Invincible flag instead.
        if (!((WorldEntity)other).IsInvincible && Owner is Player_ClawedGirl) {
          ((Player_ClawedGirl)Owner).Alert_LandedAttack(
            Player_ClawedGirl.ClawedGirlAttack.Swipe, false);
        }
      }
    }
    /// <summary>
    /// Advances one frame each time more than 16 ms has accumulated, and the reset to zero discards
    /// leftover time. Stepping past frame 7 kills the swipe, so it lasts eight frames.
    /// </summary>
    public override void Update(float elapsedTimeMilliseconds) {
      animTimer += elapsedTimeMilliseconds;
      if (animTimer > 16f) {
        animTimer = 0f;
        animFrameX++;
        if (animFrameX > 7)
          die(false);
      }
      // Velocity decays by 5 percent each update, before base.Update runs.
      velocity *= 0.95f;
      base.Update(elapsedTimeMilliseconds);
    }
    /// <summary>
    /// Draws the current column from the owner's sheet, rotated to Direction and scaled 4 * 1.15 =
    /// 4.6 around origin (50, 43), using the flip picked in Initialize.
    /// </summary>
    public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch
        ) {
      spriteBatch.Draw(OwnerSpriteSheet, Center,
        new Microsoft.Xna.Framework.Rectangle(animFrameX * 100, 472, 100, 78),
        Microsoft.Xna.Framework.Color.White, MIRIZOUtility.Vector2ToRadians(
          Direction), new Microsoft.Xna.Framework.Vector2(50f, 43f), 4f *
        SwipeScale, spriteEffects, 0f);
      base.Draw(spriteBatch);
    }
  }
}
