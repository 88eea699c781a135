/*
 * Drives a jet-bike enemy that flies rightward onto the screen, stops at a set distance past its
 * target player, grows and brightens, then drifts back left while firing a rifle, rocket launcher
 * or grenades at that player. Update runs a three-step state machine on attackPhase. In phase 0 it
 * flies in with collisions off until it is past PlayerTarget.MaxX plus offsetX and overlaps no
 * highway container or player. Phase 1 brakes and scales the sprite up over 500 ms. Phase 2 turns
 * tile collisions on, counts down shotTimer and calls fireWeapon. Initialize resets colour, weapon
 * and rotation, so SetParameters only takes effect when called after it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class E_Kitty_Jet : Enemy
    {
        /// <summary>
        /// Each array holds one value per difficulty tier and is read through
        /// MIRIZODifficultyEngine.GetValue. A cooldown is in milliseconds. At 9999 the first two
        /// tiers fire grenades about once every ten seconds, less the variance.
        /// </summary>
        int[] _shotCooldownRifle = new int[] { 2000, 1750, 1500, 1200 };
        int[] _shotCooldownRockets = new int[] { 2500, 2000, 1800, 1500 };
        int[] _shotCooldownGrenades = new int[] { 9999, 9999, 4000, 3500 };

        /// <summary>
        /// Random.Next treats the max as exclusive, so on tier 0 a rifle shot moves at a speed from
        /// 8 to 10 and never reaches 11.
        /// </summary>
        int[] _rifleShotSpeedMin = new int[] { 8, 9, 10, 13 };
        int[] _rifleShotSpeedMax = new int[] { 11, 12, 13, 17 };

        int[] _rocketShotSpeedMin = new int[] { 12, 16, 14, 16 };
        int[] _rocketShotSpeedMax = new int[] { 15, 20, 17, 19 };

        /// <summary>
        /// The number of milliseconds before a shot at which a jet made unreflectable by its
        /// previous shot takes its colour back. On tier 3 that is only 150 ms before the shot.
        /// </summary>
        int[] _weaponGlowWarning = new int[] { 600, 500, 400, 150 };

        /// <summary>
        /// DrawScale is clamped to this range: 3.5 while flying in and 4 once fully scaled.
        /// </summary>
        const float SCALE_MIN = 3.5f;
        const float SCALE_MAX = 4f;

        /// <summary>
        /// Per-tier health and damage, read in both the constructor and Initialize.
        /// </summary>
        public static int[] _health = new int[] { 16, 16, 16, 16 };
        public static int[] _damage = new int[] { 10, 10, 10, 10 };

        /// <summary>
        /// Extra distance in pixels past PlayerTarget.MaxX that the jet must reach before it leaves
        /// phase 0. SetParameters overwrites it.
        /// </summary>
        private int offsetX = -1;

        /// <summary>
        /// Milliseconds counted in phase 1 for the scale-up. In phase 0 it is only a flag, set to 1
        /// once the fly-by sound has played.
        /// </summary>
        float attackTimer;
        /// <summary>
        /// Milliseconds left until the next shot. It is held at 9999 through phases 0 and 1.
        /// </summary>
        float shotTimer;
        int attackPhase;

        float kittyAnimTimer;
        float jetAnimTimer;

        int kittyAnimFrameX;
        int jetAnimFrameX;

        /// <summary>
        /// A small random bob added to the draw position. Each frame it eases toward
        /// targetOffsetVector.
        /// </summary>
        Vector2 offsetVector = Vector2.Zero;
        Vector2 targetOffsetVector = Vector2.Zero;

        ReflectType kittyColour;
        InvaderWeaponType weaponType;

        float drawScale = SCALE_MAX;
        bool weaponStartedGlowing;

        /// <summary>
        /// A rotation of zero points the weapon along (0, -1). weaponForwardVector and the draw
        /// calls both use this convention.
        /// </summary>
        float weaponRotationRad;
        /// <summary>
        /// Values below zero mean the weapon aims at PlayerTarget. Values of zero or more lock the
        /// weapon at that angle.
        /// </summary>
        float weaponOverrideRotationRad;

        public E_Kitty_Jet()
            : base()
        {
            Width = 64;
            Height = 112;
            maxHealth = MIRIZODifficultyEngine.GetValue(_health);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        /// <summary>
        /// The cooldown after each shot is shifted by Random.Next(-400, 400), that is from -400 to
        /// +399 ms.
        /// </summary>
        protected int SHOT_COOLDOWN_VARIANCE { get { return 400; } }

        /// <summary>
        /// The first shot after the intro comes after a random delay from half this value up to
        /// just under it. For a rifle that is 125 to 249 ms.
        /// </summary>
        protected int SHOOT_DELAY_AFTER_INTRO_RIFLE { get { return 250; } }
        protected int SHOOT_DELAY_AFTER_INTRO_ROCKET { get { return 200; } }
        protected int SHOOT_DELAY_AFTER_INTRO_GRENADE { get { return 150; } }

        int WEAPON_GLOW_WARNING_TIME { get { return MIRIZODifficultyEngine.GetValue(_weaponGlowWarning); } }

        public override int GetDrawOrder()
        {
            // Phases 0 and 1 return the lower order value; the attack phase returns 200.
            if (attackPhase <= 1)
                return 10;

            return 200;
        }

        public override void Initialize()
        {
            maxHealth = MIRIZODifficultyEngine.GetValue(_health);

            damage = MIRIZODifficultyEngine.GetValue(_damage);

            kittyColour = ReflectType.Purple;
            weaponType = InvaderWeaponType.Rifle;

            weaponRotationRad = 0f;
            weaponOverrideRotationRad = -1f;
            weaponStartedGlowing = false;

            DrawScale = SCALE_MIN;
            collidesWithTiles = false;
            ignoreAllCollisions = true;

            attackTimer = 0f;
            attackPhase = 0;
            base.Initialize();
        }

        /// <summary>
        /// Sets the jet's colour and weapon, picks a player target of the matching colour and aims
        /// the weapon at it. The target must be picked before the aim line reads
        /// PlayerTarget.Center.
        /// </summary>
        public void SetParameters(ReflectType kittyColour, InvaderWeaponType weaponType, int offsetX, float weaponOverrideRotationDeg = -1f)
        {
            this.kittyColour = kittyColour;
            this.weaponType = weaponType;

            GetNewPlayerTarget_MatchingReflectType(this.kittyColour);

            // The default of -1 degrees becomes a negative radian value, so the weapon aims
            // automatically. An override of 0 degrees or more is kept as a fixed angle.
            weaponOverrideRotationRad = MathHelper.ToRadians(weaponOverrideRotationDeg);
            if (weaponOverrideRotationRad >= 0)
                weaponRotationRad = weaponOverrideRotationRad;
            else
                weaponRotationRad = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center));

            this.offsetX = offsetX;

            // Starting as true keeps the glow check in phase 2 from firing before the first shot.
            // ReflectType is set to kittyColour at the end of phase 0 anyway.
            weaponStartedGlowing = true;

            DrawScale = SCALE_MIN;
            collidesWithTiles = false;
            ignoreAllCollisions = true;

            attackTimer = 0f;
            attackPhase = 0;
        }

        float MOVE_THIRDSPEED_INTRO { get { return 25f; } }
        float MOVE_SPEED_NORMAL { get { return 20f; } }

        /// <summary>
        /// The first branch handles the fly-in and the second the scale-up; the last branch handles
        /// attacking and leaving. Weapon aim, animation and bobbing run every frame afterward,
        /// whatever the phase.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            extraUpdates = 0;
            if (attackPhase == 0)
            {
                // attackTimer is set to 1 after the sound plays, so the sound plays once, after
                // the jet passes 128 px inside the left edge of the view.
                if (attackTimer <= 0f)
                {
                    if (Center.X > Game1.Camera.ViewArea.Left + 128)
                    {
                        MIRIZOAudioEngine.PlaySound("Kitty Rocket Bike Zoom By");
                        attackTimer = 1f;
                    }
                }

                DrawScale = SCALE_MIN;
                collidesWithTiles = false;
                ignoreAllCollisions = true;
                shotTimer = 9999f;
                extraUpdates = 2;

                velocity.X = MOVE_THIRDSPEED_INTRO;

                // check for any blocking walls
                bool blocked = false;
                // The jet keeps moving right past its stop point while it overlaps a highway semi
                // container or either player. This keeps it from settling, with collisions turned
                // on, on top of one of them.
                foreach (Entity entity in MIRIZOEntityEngine.ActiveEntities)
                {
                    if ((entity is WE_2_HighwaySemi_Container) || (entity is WE_2_HighwaySemi_ContainerFront))
                    {
                        if (checkForCollisions(entity) != Vector2.Zero)
                        {
                            blocked = true;
                            break;
                        }
                    }
                }

                if (checkForCollisions(Game1.Player) != Vector2.Zero)
                {
                    blocked = true;
                }
                if (Game1.IsCoop)
                {
                    if (checkForCollisions(Game1.PlayerTwo) != Vector2.Zero)
                    {
                        blocked = true;
                    }
                }

                // Example: with the target's MaxX at 1000 and offsetX at 200, the jet stops flying
                // in only once Center.X passes 1200 and nothing blocks it. Setting ReflectType
                // here makes it reflectable from the start of phase 1.
                if ((Center.X > PlayerTarget.MaxX + offsetX) && (!blocked))
                {
                    velocity.X = MOVE_THIRDSPEED_INTRO;
                    ReflectType = kittyColour;
                    attackPhase++;
                    attackTimer = 0f;
                }

            }
            else if (attackPhase == 1)
            {
                collidesWithTiles = false;
                ignoreAllCollisions = true;
                shotTimer = 9999f;
                extraUpdates = 2;

                float _new_moveScaleTime = 500f;

                attackTimer += elapsedTimeMilliseconds;
                // Eases the rightward speed toward zero by 7.5% per frame, scaled by time speed.
                velocity.X = MathHelper.Lerp(Velocity.X, 0f, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                // attackTimer / 500 runs from 0 to 1. At 250 ms the scale is 3.75. The DrawScale
                // setter clamps any overshoot past 500 ms.
                DrawScale = MathHelper.Lerp(SCALE_MIN, SCALE_MAX, attackTimer / _new_moveScaleTime);

                if (attackTimer >= _new_moveScaleTime)
                {
                    if (weaponType == InvaderWeaponType.RocketLauncher)
                        shotTimer = Game1.RandomNumber.Next(SHOOT_DELAY_AFTER_INTRO_ROCKET / 2, SHOOT_DELAY_AFTER_INTRO_ROCKET);
                    else if (weaponType == InvaderWeaponType.Grenade)
                        shotTimer = Game1.RandomNumber.Next(SHOOT_DELAY_AFTER_INTRO_GRENADE / 2, SHOOT_DELAY_AFTER_INTRO_GRENADE);
                    else // rifle
                        shotTimer = Game1.RandomNumber.Next(SHOOT_DELAY_AFTER_INTRO_RIFLE / 2, SHOOT_DELAY_AFTER_INTRO_RIFLE);

                    // MOVE_SPEED_NORMAL is multiplied by zero, so this sets the velocity to zero.
                    // The leftward speed then builds from a standstill in phase 2.
                    velocity = new Vector2(-MOVE_SPEED_NORMAL * 0, 0f);
                    attackPhase++;
                    attackTimer = 0f;
                }
            }
            else
            {
                collidesWithTiles = true;
                ignoreAllCollisions = false;

                // Builds up to 20 px toward the left at 1.25% per frame, so the jet speeds up
                // slowly as it drifts back.
                velocity.X = MathHelper.Lerp(Velocity.X, -MOVE_SPEED_NORMAL, 0.0125f * MIRIZOTimeEngine.TimeSpeed);

                // The shot countdown is paused while the jet is right of the view's right edge.
                if (Center.X < Game1.Camera.ViewArea.Right)
                    shotTimer -= elapsedTimeMilliseconds;

                // After a shot the jet is unreflectable. It gets its colour back once fewer than
                // WEAPON_GLOW_WARNING_TIME ms remain. The flag keeps this from running more than
                // once per shot.
                if ((!weaponStartedGlowing) && (shotTimer < WEAPON_GLOW_WARNING_TIME) && (ReflectType == ReflectType.Unreflectable))
                {
                    weaponStartedGlowing = true;
                    ReflectType = kittyColour;
                }

                if (shotTimer <= 0f)
                {
                    fireWeapon();

                    // Example: a rifle on tier 0 waits 2000 ms plus a variance of -400 to +399, so
                    // 1600 to 2399 ms.
                    shotTimer = getWeaponCooldown();
                    shotTimer += Game1.RandomNumber.Next(-SHOT_COOLDOWN_VARIANCE, SHOT_COOLDOWN_VARIANCE);

                    // shake weapon for next shot
                    float _shakedRotation = MathHelper.ToRadians(-10f);
                    if (weaponType == InvaderWeaponType.Grenade)
                        _shakedRotation *= -1.5f;

                    weaponRotationRad += _shakedRotation;

                    // weapon glow
                    ReflectType = ReflectType.Unreflectable;
                    weaponStartedGlowing = false;
                }

                // Once the jet is 512 px past the left edge of the view it is removed with no
                // death effects, no death bullets and no level alert.
                if (Center.X < Game1.Camera.ViewArea.Left - 512)
                    KillMe_Silent();
            }

            if (weaponOverrideRotationRad >= 0)
            {
                weaponRotationRad = weaponOverrideRotationRad;
            }
            else
            {
                Vector2 forwardVector = MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center);
                // Turns the current angle into a direction vector. It then moves 15% of the way
                // toward the target direction and converts back to an angle. This gives smooth
                // tracking instead of snapping.
                Vector2 currentVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(weaponRotationRad));
                Vector2 newVector = Vector2.Lerp(currentVector, forwardVector, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                weaponRotationRad = MIRIZOUtility.Vector2ToRadians(newVector);
            }

            base.Update(elapsedTimeMilliseconds);

            kittyAnimTimer += elapsedTimeMilliseconds;
            // The kitty sprite cycles through frames 0 to 2 every 50 ms, and the jet flame every
            // 41 ms.
            if (kittyAnimTimer >= 50f)
            {
                kittyAnimFrameX++;
                if (kittyAnimFrameX > 2)
                    kittyAnimFrameX = 0;

                kittyAnimTimer = 0f;
            }

            jetAnimTimer += elapsedTimeMilliseconds;
            if (jetAnimTimer >= 41f)
            {
                jetAnimFrameX++;
                if (jetAnimFrameX > 2)
                    jetAnimFrameX = 0;

                jetAnimTimer = 0f;
            }

            // When the bob has nearly reached its goal, a new random goal scaled by 8 is picked.
            // This keeps the sprite drifting all the time.
            if ((offsetVector - targetOffsetVector).Length() < 1f)
                targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 8f;

            offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.1f * MIRIZOTimeEngine.TimeSpeed);
        }

        /// <summary>
        /// Spawns one shot from muzzlePosition along weaponForwardVector. Rifle and rocket shots go
        /// through FireBullet toward a point 512 px ahead, with a random speed for the tier.
        /// Grenades are separate entities launched at 22 times the forward vector.
        /// </summary>
        protected void fireWeapon()
        {
            switch (weaponType)
            {
                case InvaderWeaponType.Rifle:
                    FireBullet(muzzlePosition, muzzlePosition + weaponForwardVector * 512f, true, Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_rifleShotSpeedMin), MIRIZODifficultyEngine.GetValue(_rifleShotSpeedMax)), BulletStyle.Blast96, kittyColour, 0, "AUTO", true);
                    MakeBulletParticle(muzzlePosition, weaponForwardVector, BulletStyle.Blast96, kittyColour);
                    break;

                case InvaderWeaponType.RocketLauncher:
                    FireBullet(muzzlePosition, muzzlePosition + weaponForwardVector * 512f, false, Game1.RandomNumber.Next( MIRIZODifficultyEngine.GetValue(_rocketShotSpeedMin), MIRIZODifficultyEngine.GetValue(_rocketShotSpeedMax)), BulletStyle.Ball256, kittyColour, 0, "AUTO", true);
                    MakeBulletParticle(muzzlePosition, weaponForwardVector, BulletStyle.Ball256, kittyColour);
                    break;

                case InvaderWeaponType.Grenade:
                    EnemyBullet_Grenade _new_grenade = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Grenade>(muzzlePosition, weaponForwardVector * 22f);
                    _new_grenade.ReflectType = kittyColour;
                    // The cheat setting overrides the grenade's colour so it cannot be reflected.
                    if (MIRIZOCheatEngine.UnreflectableBullets)
                        _new_grenade.ReflectType = ReflectType.Unreflectable;

                    Game1.Camera.Shake(16f, 0.95f);

                    MIRIZOAudioEngine.PlaySound("Generic Shoot Big Bullet", Center, 1f, -99f, true);
                    MakeBulletParticle(muzzlePosition + weaponForwardVector * 24f, weaponForwardVector, BulletStyle.Ball128, kittyColour);
                    break;
            }
        }

        /// <summary>
        /// Rocket launcher and grenade have their own tables; any other weapon type uses the rifle
        /// cooldown.
        /// </summary>
        protected int getWeaponCooldown()
        {
            if (weaponType == InvaderWeaponType.RocketLauncher)
                return MIRIZODifficultyEngine.GetValue(_shotCooldownRockets);

            if (weaponType == InvaderWeaponType.Grenade)
                return MIRIZODifficultyEngine.GetValue(_shotCooldownGrenades);

            return MIRIZODifficultyEngine.GetValue(_shotCooldownRifle);
        }

        /// <summary>
        /// The barrel offset for each weapon is multiplied by a fixed 4 and mirrored on X when the
        /// weapon faces left, then rotated by the weapon angle. Example: a rifle at angle 0 facing
        /// right gives kittyFGArmPosition + (-20, -160). Weapon types not listed fire from Center.
        /// </summary>
        protected Vector2 muzzlePosition
        {
            get
            {
                Vector2 weaponOffset = Vector2.Zero;
                Vector2 weaponPos = Center;

                switch (weaponType)
                {
                    case InvaderWeaponType.Rifle:
                        weaponOffset = new Vector2(-5f, -40f);
                        weaponPos = kittyFGArmPosition;
                        break;
                    case InvaderWeaponType.RocketLauncher:
                        weaponOffset = new Vector2(-10f, -35f);
                        break;
                    case InvaderWeaponType.Grenade:
                        weaponOffset = new Vector2(8f, -34f);
                        break;
                }

                return weaponPos + Vector2.Transform(weaponOffset * 4f * weaponTransformVector, Matrix.CreateRotationZ(weaponRotationRad));
            }
        }

        /// <summary>
        /// Mirrors X offsets when the weapon points left, so the same offsets work for both
        /// facings. This matches the flip in weaponSpriteEffects.
        /// </summary>
        protected Vector2 weaponTransformVector
        {
            get
            {
                if (weaponForwardVector.X < 0f)
                    return new Vector2(-1f, 1f);

                return new Vector2(1f, 1f);
            }
        }

        Vector2 weaponForwardVector { get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(weaponRotationRad)); } }
        SpriteEffects weaponSpriteEffects
        { get
            {
                if (weaponForwardVector.X < 0f)
                    return SpriteEffects.FlipHorizontally;

                return SpriteEffects.None;
            }
        }

        /// <summary>
        /// Moves the weapon with the kitty's frame 0 and frame 2 poses, scaled by DrawScale. Frame
        /// 1 adds no offset.
        /// </summary>
        Vector2 weaponAnimOffset
        { get
            {
                if (kittyAnimFrameX == 0)
                    return new Vector2(-1f, 0f) * DrawScale;
                else if (kittyAnimFrameX == 2)
                    return new Vector2(-1f, 1f) * DrawScale;
                else
                    return Vector2.Zero;
            }
        }

        float DrawScale
        {
            get { return drawScale; }
            // Clamping here means the phase 1 lerp may overshoot 1 without the scale going past
            // SCALE_MAX.
            set { drawScale = MathHelper.Clamp(value, SCALE_MIN, SCALE_MAX); }
        }

        /// <summary>
        /// Maps DrawScale to 0..1. Brightness then runs from 0.5 to 1, so a jet still flying in at
        /// scale 3.5 is drawn at grey 127, since the byte cast drops the fraction of 127.5.
        /// </summary>
        float scaledAmount { get { return ((DrawScale - SCALE_MIN) / (SCALE_MAX - SCALE_MIN)); } }
        float drawBrightness { get { return MathHelper.Lerp(0.5f, 1f, scaledAmount); } }
        Color drawColour { get { return new Color((byte)(255 * drawBrightness), (byte)(255 * drawBrightness), (byte)(255 * drawBrightness)); } }
        /// <summary>
        /// Scales only the RGB of the reflect colour by the brightness and keeps its alpha.
        /// </summary>
        Color drawReflectColour { get { return new Color((byte)(drawBrightness * ReflectColour.R), (byte)(drawBrightness * ReflectColour.G), (byte)(drawBrightness * ReflectColour.B), (byte)ReflectColour.A); } }
        int kittyColourTextureOffset
        { get
            {
                // Yellow kitties use sprites moved along the texture sheet by a multiple of this
                // value (400, 48, 34 or 554 px, depending on the part). Every other colour uses
                // the base position.
                if (kittyColour == ReflectType.Yellow)
                    return 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Every draw position starts from this point, so shake, flinch and bobbing move all parts
        /// together.
        /// </summary>
        Vector2 drawCenter { get { return Center + ShakeVector + FlinchVector + offsetVector; } }
        Vector2 kittyPosition { get { return drawCenter + new Vector2(0, -6f) * DrawScale; } }
        Vector2 kittyFGArmPosition { get { return drawCenter + new Vector2(-7f, -7f) * DrawScale; } }
        Vector2 jetBikePosition { get { return drawCenter + new Vector2(14f, 8f) * DrawScale; } }
        Vector2 jetFlamePosition { get { return drawCenter + new Vector2(-17f, 11f) * DrawScale; } }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Rocket launcher and grenade weapons are drawn before the kitty and the bike. The
            // rifle is drawn last from the arm position. Each weapon is drawn twice: a
            // brightness-tinted base, then an overlay in the reflect colour.
            if (weaponType == InvaderWeaponType.RocketLauncher)
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter + weaponAnimOffset, new Rectangle(kittyColourTextureOffset * 400, 328, 48, 68), drawColour, weaponRotationRad, new Vector2(24f, 35f), DrawScale, weaponSpriteEffects, 0f);
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter + weaponAnimOffset, new Rectangle(48 + kittyColourTextureOffset * 400, 328, 48, 68), drawReflectColour, weaponRotationRad, new Vector2(24f, 35f), DrawScale, weaponSpriteEffects, 0f);
            }
            else if (weaponType == InvaderWeaponType.Grenade)
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter + weaponAnimOffset, new Rectangle(308 + kittyColourTextureOffset * 400, 374, 46, 68), drawColour, weaponRotationRad, new Vector2(23f, 35f), DrawScale, weaponSpriteEffects, 0f);
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter + weaponAnimOffset, new Rectangle(354 + kittyColourTextureOffset * 400, 374, 46, 68), drawReflectColour, weaponRotationRad, new Vector2(23f, 35f), DrawScale, weaponSpriteEffects, 0f);
            }

            // The flame frame is picked by moving down the sheet in 32 px steps. It is turned 90
            // degrees.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, jetFlamePosition, new Rectangle(1000, kittyColourTextureOffset * 554 + jetAnimFrameX * 32, 20, 32), drawColour, MathHelper.ToRadians(90f), new Vector2(10f, 8f), DrawScale, SpriteEffects.None, 0f);
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, kittyPosition, new Rectangle(266 + kittyAnimFrameX * 34, 740, 34, 40), drawColour, 0f, new Vector2(21f, 23f), DrawScale, SpriteEffects.None, 0f);

            if (kittyColour == ReflectType.Purple)
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, kittyPosition + new Vector2(-1f, -10f) * DrawScale, new Rectangle(936, 613 + kittyAnimFrameX * 12, 28, 12), drawColour, 0f, new Vector2(14f, 6f), DrawScale, SpriteEffects.None, 0f);

            spriteBatch.Draw(MIRIZOResource.TextureEnemy, jetBikePosition, new Rectangle(266 + kittyColourTextureOffset * 48, 780, 48, 28), drawColour, 0f, new Vector2(34f, 17f), DrawScale, SpriteEffects.None, 0f);

            if (weaponType == InvaderWeaponType.Rifle)
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, kittyFGArmPosition + weaponAnimOffset, new Rectangle(266 + kittyColourTextureOffset * 34, 808, 34, 46), drawColour, weaponRotationRad, new Vector2(17f, 34f), DrawScale, weaponSpriteEffects, 0f);
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, kittyFGArmPosition + weaponAnimOffset, new Rectangle(342 + kittyColourTextureOffset * 400, 328, 34, 46), drawReflectColour, weaponRotationRad, new Vector2(17f, 34f), DrawScale, weaponSpriteEffects, 0f);
            }

            base.Draw(spriteBatch);
        }

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // A perfect reflect makes the jet unreflectable. If the next shot's glow window has
            // already begun, it stays that way until after that shot.
            ReflectType = ReflectType.Unreflectable;
            base.WasReflected_Perfect(reflectDirection, player);
        }

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Kitty Get Hit", Center);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        /// <summary>
        /// Sets alive to false only, with no sound, debris or death bullets. KillMe runs the full
        /// death effects but without death bullets.
        /// </summary>
        public void KillMe_Silent() { alive = false; }
        public void KillMe() { die(false); }

        /// <summary>
        /// Only deaths caused by the player release the burst of death bullets and alert the
        /// highway level. Every death spawns the falling kitty and weapon pieces, an explosion and
        /// a camera shake.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer)
                fireDeathBullets(DeathBulletStyle.Burst, kittyColour);

            if ((killedByPlayer) && (GameState_Playing.CurrentLevel != null) && (GameState_Playing.CurrentLevel is Level_2_highway_2))
                ((Level_2_highway_2)GameState_Playing.CurrentLevel).Alert_KilledRespawningEnemy();

            MIRIZOAudioEngine.PlaySound("Kitty Rocket Bike Death", Center, 1f, -99f, true);
            Vector2 _new_motion = MIRIZOUtility.GetRandomVector2(-55, -35) * 16f;
            E_Kitty_Outro _new_kitty = MIRIZOEntityEngine.MakeGenericEntity<E_Kitty_Outro>(kittyPosition, _new_motion);
            _new_kitty.IsFacingRight = true;
            _new_kitty.KittyColour = kittyColour;

            _new_motion = MIRIZOUtility.GetRandomVector2(-65, -25) * 16f;
            // The weapon piece spawns 64 px along the aim direction, keeps the current angle and
            // faces the way the weapon sprite was flipped.
            E_Invader_OutroWeapon _new_weapon = MIRIZOEntityEngine.MakeGenericEntity<E_Invader_OutroWeapon>(drawCenter + (weaponForwardVector * 64f), _new_motion);
            _new_weapon.RotationRad = weaponRotationRad;
            _new_weapon.WeaponColour = kittyColour;
            _new_weapon.WeaponType = weaponType;
            if (weaponSpriteEffects == SpriteEffects.FlipHorizontally)
                _new_weapon.IsFacingRight = false;
            else
                _new_weapon.IsFacingRight = true;

            MIRIZOParticleEngine.GetInstance().Make_Explosion(jetBikePosition + new Vector2(-40f, 0f), 2, 4f, false);

            Game1.Camera.Shake(24f, 0.95f);

            base.die(killedByPlayer);
        }

        /// <summary>
        /// Tile collisions only happen in phase 2, when collidesWithTiles is true. Hitting a
        /// ceiling, floor or left-side tile destroys the jet without death bullets.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber) { die(false); }
        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber) { die(false); }
        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber) { die(false); }
    }
}
