/*
 * Clawed girl's weapon, which alternates between a reflecting swipe and repeated stabs. A reflect
 * is ready when reflectChargeTimer is exactly zero. Firing a swipe arms the timer, and Update
 * counts it down only while the right stick is below 0.5 or another weapon is current; reaching
 * zero plays the ready effects. Fire_Primary uses readiness to spawn either a swipe or a stab
 * bullet, each paired with a PlayerBullet_Melee, and sets arm frames that Update winds down and
 * the Draw methods render. Cooldown is re-chosen on every Update from the same readiness.
 */
namespace Bleed_II {
  public class SpecialWeapon_ClawedGirl : Weapon {
    private static int WEAK_STAB_COUNT { get { return (1); } }
    /// <summary>
    /// Milliseconds until the next reflect, where 0 means ready. The value -1, set by
    /// Alert_ForceReadyReflect, is a pending ready that stabbing and holding the stick leave
    /// untouched.
    /// </summary>
    private float reflectChargeTimer;
    private bool wasReflectJustUsed;
    private PlayerBullet_Melee meleeBullet = null;
    private float animTimer;
    private int frontArmFrameX;
    private int backArmFrameX;
    private bool frontArm = true;
    /// <summary>
    /// Number of stabs still to be marked weak. Reset, ResetWeakStabCounter and each swipe refill
    /// it to WEAK_STAB_COUNT.
    /// </summary>
    private int weakStabCounter = WEAK_STAB_COUNT;
    public SpecialWeapon_ClawedGirl() {
      friendlyName = "Characters_ClawedGirl_FriendlyName";
      muzzlePosition = new Microsoft.Xna.Framework.Vector2(0f, -128f);
      cooldown = COOLDOWN_REFLECT;
    }
    public void ResetWeakStabCounter() {
      weakStabCounter = WEAK_STAB_COUNT;
    }
    public override void Reset() {
      reflectChargeTimer = 0f;
      wasReflectJustUsed = false;
      cooldown = COOLDOWN_REFLECT;
      frontArm = true;
      animTimer = 0f;
      frontArmFrameX = 0;
      backArmFrameX = 0;
      weakStabCounter = WEAK_STAB_COUNT;
    }
    private int REFLECT_CHARGE_TIME {
      get { return (95); }
    }
    private bool isReflectReady {
      get {
        if (reflectChargeTimer == 0f)
          return (true);
        return (false);
      }
    }
    public bool WasReflectJustUsed { get { return (wasReflectJustUsed); } }
    public void Alert_ForceReadyReflect() {
      // -1 does not count as ready yet. The next Update that counts down takes it below zero and
      // snaps it to 0 with the ready sound and smoke; for example, -1 - 16 = -17 becomes 0.
      reflectChargeTimer = -1f;
    }
    private int COOLDOWN_REFLECT {
      get { return (170); }
    }
    private int COOLDOWN_STAB {
      get { return (125); }
    }
    public override void Fire_Primary(Microsoft.Xna.Framework.Vector2 shotDirection) {
      // frontArm alternates on each call, and for a stab it picks which arm animates.
      frontArm = !frontArm;
      Microsoft.Xna.Framework.Vector2 shootPosition =
        Microsoft.Xna.Framework.Vector2.Zero;
      if (isReflectReady) {
        shootPosition = Owner.MuzzlePosition_FrontHand;
      } else {
        if (frontArm) {
          frontArmFrameX = 4;
          shootPosition = Owner.MuzzlePosition_FrontHand;
        } else {
          backArmFrameX = 4;
          shootPosition = Owner.MuzzlePosition_BackHand;
        }
        shootPosition = Owner.NeckPos;
        // Stabs are aimed within 12 degrees either side of shotDirection in 3-degree steps, since
        // Next(-4, 5) yields -4 to 4.
        shotDirection = MIRIZOUtility.SafeNormalize(
          Microsoft.Xna.Framework.Vector2.Transform(shotDirection,
            Microsoft.Xna.Framework.Matrix.CreateRotationZ(
              Microsoft.Xna.Framework.MathHelper.ToRadians(
                Game1.RandomNumber.Next(-4, 5) * 3))));
        // The stab spawn point is a random 96 to 191 pixels out along the jittered direction.
        shootPosition += (shotDirection * Game1.RandomNumber.Next(96, 192));
      }
      // When the owner moves at speed 5 or more, the spawn point leads by 80 pixels along the
      // movement. The vertical shift is applied only while airborne.
      if (Owner.Velocity.Length() >= 5f) {
        shootPosition.X += (MIRIZOUtility.SafeNormalize(Owner.Velocity) * 80f).X;
        if (!Owner.OnGround)
          shootPosition.Y += (MIRIZOUtility.SafeNormalize(Owner.Velocity) * 80f).Y;
      }
      int extraUpdates = 0;
      Microsoft.Xna.Framework.Vector2 bulletVelocity = shotDirection * 8f;
      // During a dodge, the bullet gets the dodge's extra updates and 80 percent speed, so 8
      // becomes 6.4.
      if (Owner.DodgeEngine.InDodge) {
        extraUpdates = Owner.DodgeEngine.ExtraUpdates;
        bulletVelocity *= 0.8f;
      }
      // Swipe path: refills the weak stab count, arms the 95 ms recharge, marks the reflect as
      // used for arm drawing, and pins the front arm to frame 3 with the back arm hidden.
      if (isReflectReady == true) {
        weakStabCounter = WEAK_STAB_COUNT;
        reflectChargeTimer = REFLECT_CHARGE_TIME;
        wasReflectJustUsed = true;
        frontArmFrameX = 3;
        backArmFrameX = 0;
        frontArm = false;
        SpecialPlayerBullet_CGirlSwipe swipeBullet =
          MIRIZOEntityEngine.MakeGenericEntity<SpecialPlayerBullet_CGirlSwipe>(
            shootPosition, bulletVelocity);
        swipeBullet.Direction = MIRIZOUtility.SafeNormalize(shotDirection);
        swipeBullet.SetExtraUpdates(extraUpdates);
        swipeBullet.SetOwner(Owner);
        // A 100 by 100 melee box with 15 damage sits 32 pixels behind the swipe's spawn point,
        // back toward the shot origin.
        meleeBullet =
          MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Melee>(
          shootPosition - (shotDirection * 32f),
          Microsoft.Xna.Framework.Vector2.Zero);
        meleeBullet.Width = 100;
        meleeBullet.Height = 100;
        meleeBullet.SetDamage(15);
        meleeBullet.SetOwner(Owner);
        MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 75f, 0.5f,
          new Microsoft.Xna.Framework.Vector2(0.85f, 0.85f));
        MIRIZOAudioEngine.PlaySound("Clawed Girl Kick Miss",
          Owner.AudioCenter, 1f, -99f, false);
        Game1.Camera.Shake(16f, 0.925f);
        Microsoft.Xna.Framework.Vector2 artLengthVector =
          Microsoft.Xna.Framework.Vector2.Zero, artVelocity =
          Microsoft.Xna.Framework.Vector2.Zero;
        // Three smoke puffs at -20, 0 and 20 degrees around the backward direction, each placed
        // 160 pixels from the spawn point and drifting outward at 8.
        for (int i = -1; i <= 1; i++) {
          artLengthVector = Microsoft.Xna.Framework.Vector2.Transform(
            MIRIZOUtility.SafeNormalize(-shotDirection),
            Microsoft.Xna.Framework.Matrix.CreateRotationZ(
              Microsoft.Xna.Framework.MathHelper.ToRadians(20 * i)));
          artVelocity = artLengthVector * 8f;
          Owner.MakeParticle_ColouredSmoke(shootPosition + (artLengthVector *
            160f), artVelocity, true, 255, 0f, 1f);
        }
      } else {
        wasReflectJustUsed = false;
        // A negative timer from Alert_ForceReadyReflect is kept, so stabbing does not cancel a
        // forced ready. Otherwise each stab restarts the full 95 ms charge.
        if (reflectChargeTimer >= 0f)
          reflectChargeTimer = REFLECT_CHARGE_TIME;
        MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 50f, 0.25f,
          new Microsoft.Xna.Framework.Vector2(0.25f, 0.25f));
        MIRIZOAudioEngine.PlaySound("Clawed Girl Miss", Owner.AudioCenter,
          0.75f, -99f, false);
        SpecialPlayerBullet_CGirlStab newBullet =
          MIRIZOEntityEngine.MakeGenericEntity<SpecialPlayerBullet_CGirlStab>(
          shootPosition + (shotDirection * 80f), bulletVelocity);
        newBullet.Direction = MIRIZOUtility.SafeNormalize(shotDirection);
        newBullet.SetExtraUpdates(extraUpdates);
        newBullet.SetOwner(Owner);
        // Only the first WEAK_STAB_COUNT stabs after a refill are weak, and the counter stops at
        // zero.
        if (weakStabCounter > 0) {
          newBullet.MarkAsWeak();
          weakStabCounter--;
        }
        // A 224 by 160 melee box, centred 48 pixels ahead of the owner, copies the stab bullet's
        // damage.
        meleeBullet =
          MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Melee>(
          Owner.Center + (shotDirection * 48f),
          Microsoft.Xna.Framework.Vector2.Zero);
        meleeBullet.Width = 224;
        meleeBullet.Height = 160;
        meleeBullet.SetDamage(newBullet.Damage);
        meleeBullet.SetOwner(Owner);
        Game1.Camera.Shake(8f, 0.925f);
      }
      if (Owner != null && Owner is Player_ClawedGirl)
        ((Player_ClawedGirl)Owner).Alert_HangTime_NoHit();
      base.Fire_Primary(shotDirection);
    }
    public int FrontArmFrameX { get { return (frontArmFrameX); } }
    public int BackArmFrameX { get { return (backArmFrameX); } }
    public override void Update(float elapsedTimeMilliseconds) {
      // Arm frames step down by one per 31 ms or more and stop at 0, so a stab starting at frame 4
      // settles after four steps.
      if (frontArmFrameX + backArmFrameX > 0) {
        animTimer += elapsedTimeMilliseconds;
        if (animTimer >= 31f) {
          animTimer = 0f;
          frontArmFrameX--;
          backArmFrameX--;
          if (frontArmFrameX < 0)
            frontArmFrameX = 0;
          if (backArmFrameX < 0)
            backArmFrameX = 0;
        }
      }
      // reflectChargeTimer
      if (Owner is Player_ClawedGirl) {
        // Recharge runs only while the right stick is under half deflection or this weapon is not
        // current. Holding the stick while the timer is positive restarts it at 95.
        if (Owner.CurrentReplayData.GetThumbstickVector_Right().Length() <
            0.5f ||
            !(Owner.WeaponEngine.CurrentWeapon is SpecialWeapon_ClawedGirl)) {
          if (reflectChargeTimer != 0f) {
            // The step is the elapsed time clamped to 14 to 16 ms and truncated to an int. From
            // 95, the reflect is ready after 6 updates at 16 ms (95 - 96 < 0) or 7 updates at 14
            // ms.
            reflectChargeTimer -=
              (int)Microsoft.Xna.Framework.MathHelper.Clamp(
                elapsedTimeMilliseconds, 14f, 16f);
            if (reflectChargeTimer <= 0f) {
              reflectChargeTimer = 0f;
              MIRIZOAudioEngine.PlaySound("Clawed Girl Save Start",
                Owner.AudioCenter, 0.7f, -99f, true);
              Game1.Camera.Shake(10f, 0.95f);
              Owner.MakeParticle_ColouredSmoke(
                new Microsoft.Xna.Framework.Vector2(Owner.MinX, Owner.MaxY),
                new Microsoft.Xna.Framework.Vector2(-5f, -2f), true, 255, 0f, 1f);
              Owner.MakeParticle_ColouredSmoke(
                new Microsoft.Xna.Framework.Vector2(Owner.MaxX, Owner.MaxY),
                new Microsoft.Xna.Framework.Vector2(5f, -2f), true, 255, 0f, 1f);
            }
          }
        } else {
          if (reflectChargeTimer > 0f)
            reflectChargeTimer = REFLECT_CHARGE_TIME;
        }
      }
      // Cooldown is 170 ms while a reflect is ready and 125 ms otherwise.
      if (isReflectReady)
        cooldown = COOLDOWN_REFLECT;
      else {
        cooldown = COOLDOWN_STAB;
      }
      base.Update(elapsedTimeMilliseconds);
    }
    private Microsoft.Xna.Framework.Color ownerColour {
      get {
        // White whenever there is no live clawed-girl owner.
        if (Owner == null || !Owner.Alive || !(Owner is Player_ClawedGirl))
          return (Microsoft.Xna.Framework.Color.White);
        return (((Player_ClawedGirl)Owner).ClawedGirlColour);
      }
    }
    public override void DrawFrontArm(
      Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch,
      Microsoft.Xna.Framework.Vector2 frontShoulderCenter,
      Microsoft.Xna.Framework.Graphics.SpriteEffects spriteEffects)
    {
      // After a swipe the front arm uses 24-pixel frames starting at x 560; otherwise it uses
      // 28-pixel stab frames at x 656. Both are rotated to the weapon engine's shot direction.
      if (wasReflectJustUsed) {
        spriteBatch.Draw(Owner.SpriteSheet, frontShoulderCenter,
          new Microsoft.Xna.Framework.Rectangle(
            560 + (frontArmFrameX * 24), 396, 24, 72),
          ownerColour, MIRIZOUtility.Vector2ToRadians(
            Owner.WeaponEngine.ShotDirection),
          new Microsoft.Xna.Framework.Vector2(12f, 36f), 4f, spriteEffects, 0f);
      } else {
        spriteBatch.Draw(Owner.SpriteSheet, frontShoulderCenter,
          new Microsoft.Xna.Framework.Rectangle(
            656 + (frontArmFrameX * 28), 396, 28, 72),
          ownerColour, MIRIZOUtility.Vector2ToRadians(
            Owner.WeaponEngine.ShotDirection),
          new Microsoft.Xna.Framework.Vector2(14f, 36f), 4f, spriteEffects, 0f);
      }
    }
    public override void DrawBackArm(
      Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch,
      Microsoft.Xna.Framework.Vector2 backShoulderCenter,
      Microsoft.Xna.Framework.Graphics.SpriteEffects spriteEffects)
    {
      // The back arm is not drawn after a swipe. Otherwise it uses the stab strip at
      // backArmFrameX.
      if (wasReflectJustUsed)
        return;
      spriteBatch.Draw(Owner.SpriteSheet, backShoulderCenter,
        new Microsoft.Xna.Framework.Rectangle(656 + (backArmFrameX * 28), 396, 28,
                                              72),
        new Microsoft.Xna.Framework.Color(ownerColour.R * 0.5f,
                                          ownerColour.G * 0.5f,
                                          ownerColour.B * 0.5f),
        MIRIZOUtility.Vector2ToRadians(Owner.WeaponEngine.ShotDirection),
        new Microsoft.Xna.Framework.Vector2(14f, 36f), 4f, spriteEffects, 0f);
    }
  }
}
