/*
 * Runs the rotating shield half of the Robo-White boss. The body is invincible and never collides,
 * and its contact area is left to seven enemy hitboxes that are placed each frame along an arc
 * turning with Rotation_Deg. Six launchers, placed and aimed the same way, fire missiles. FlingAt,
 * or a perfect reflect, sends the shield at a point with a fixed velocity, and Update ends the
 * fling within 64 px by teleporting there and restoring idle state. Update reads the core from
 * AssignCore on every fling, and Initialize creates the hitboxes, so both must run before
 * flinging, Activate, Deactivate, Update or Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Bleed_II
{
    public class B_RoboWhiteShield : Boss
    {
        private Texture2D spriteSheet;

        /// <summary>
        /// Kept near [0, 360] by the Rotation_Deg setter, and drives the hitbox offsets, launcher
        /// positions and directions, and sprite rotation.
        /// </summary>
        private float rotation_deg;

        /// <summary>
        /// Separate entities, moved each frame to HitboxPosition_1 to 7, or parked at (-9999,
        /// -9999) while suppressHitboxTimer is positive.
        /// </summary>
        private EnemyHitbox hitbox1, hitbox2, hitbox3, hitbox4, hitbox5, hitbox6, hitbox7;
        /// <summary>
        /// Vector2.Zero means not flinging, and any other value is the point being travelled to.
        /// IsFlinging and Update both read it.
        /// </summary>
        private Vector2 flingTarget = Vector2.Zero;
        private B_RoboWhiteCore core;

        /// <summary>
        /// Milliseconds since the last frame step. It is reset to 0 rather than reduced once it
        /// passes 166, so the overshoot is dropped.
        /// </summary>
        private float animTimer;
        /// <summary>
        /// Last frame's angle, compared with the current one to detect a 180-degree boundary
        /// crossing for the spin sound.
        /// </summary>
        private float previousShieldRotDeg = 0;
        /// <summary>
        /// Sprite sheet column of the shield frame, cycling 0, 1, 2.
        /// </summary>
        private int animFrameX;

        /// <summary>
        /// Milliseconds left with hitboxes parked off the map. Zero or below means the hitboxes
        /// follow the shield.
        /// </summary>
        private float suppressHitboxTimer = 0;

        /// <summary>
        /// Values 0 to 5 are the launcherNumber values FireMissile switches on.
        /// </summary>
        private enum LauncherType
        {
            FrontL,
            FrontR,
            MidL,
            MidR,
            BackL,
            BackR,
        }

        // Missile Placeholders
        private Vector2 newMissileCenter = Vector2.Zero;
        /// <summary>
        /// Overwritten on every FireMissile call. It holds a unit direction, which is scaled to
        /// speed only when the missile is made.
        /// </summary>
        private Vector2 newMissileVelocity = Vector2.Zero;

        /// <summary>
        /// The body has no collisions and cannot be hurt. It only carries position, rotation and
        /// drawing; its 68 * 4 = 272 px square is the hurtbox.
        /// </summary>
        public B_RoboWhiteShield()
        {
            Width = 68 * 4; // hurtbox
            Height = 68 * 4; // hurtbox

            weight = 0;

            maxHealth = 1000;
            damage = 10;
            knockback = 50;

            invincible = true;
            collidesWithTiles = false;
            collidesWithEntities = false;
            ignoreAllCollisions = true;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboWhite");
            base.loadContent();
        }

        /// <summary>
        /// Hitboxes are their own entities, so they are switched off along with the shield. They
        /// exist only after Initialize.
        /// </summary>
        public override void Deactivate()
        {
            hitbox1.Deactivate();
            hitbox2.Deactivate();
            hitbox3.Deactivate();
            hitbox4.Deactivate();
            hitbox5.Deactivate();
            hitbox6.Deactivate();
            hitbox7.Deactivate();
            base.Deactivate();
        }

        /// <summary>
        /// Mirrors Deactivate so the hitboxes return with the shield.
        /// </summary>
        public override void Activate()
        {
            hitbox1.Activate();
            hitbox2.Activate();
            hitbox3.Activate();
            hitbox4.Activate();
            hitbox5.Activate();
            hitbox6.Activate();
            hitbox7.Activate();
            base.Activate();
        }

        public float Rotation_Deg
        {
            get
            {
                return rotation_deg;
            }
            // Wraps by one 360 step only, so inputs in (-360, 720) land in [0, 360]: -10 gives 350
            // and 370 gives 10, but -400 would stay at -40.
            set
            {
                rotation_deg = value;
                if (rotation_deg < 0)
                {
                    rotation_deg += 360;
                }
                if (rotation_deg > 360)
                {
                    rotation_deg -= 360;
                }
            }
        }

        // Hurtbox Positions
        private Vector2 HitboxPosition_1
        {
            // Each position rotates a fixed local offset by Rotation_Deg about Center. At 0
            // degrees the seven offsets run along an arc on the -Y side, from (-160, -16) through
            // (0, -160) to (160, -16). At 90 degrees, offset 4's (0, -160) becomes (160, 0).
            get { return Center + Vector2.Transform(new Vector2(-10, -1) * 16, Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg))); }
        }
        private Vector2 HitboxPosition_2
        {
            get { return Center + Vector2.Transform(new Vector2(-34, -21) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg))); }
        }
        private Vector2 HitboxPosition_3
        {
            get { return Center + Vector2.Transform(new Vector2(-20, -35) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg))); }
        }
        private Vector2 HitboxPosition_4
        {
            get { return Center + Vector2.Transform(new Vector2(0, -40) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg))); }
        }
        private Vector2 HitboxPosition_5
        {
            get { return Center + Vector2.Transform(new Vector2(20, -35) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg))); }
        }
        private Vector2 HitboxPosition_6
        {
            get { return Center + Vector2.Transform(new Vector2(34, -21) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg))); }
        }
        private Vector2 HitboxPosition_7
        {
            get { return Center + Vector2.Transform(new Vector2(10, -1) * 16, Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg))); }
        }

        // Missile Launcher Positions and Rotations
        private Vector2 LauncherPosition_FrontL
        {
            // Same scheme in 16 px units: FrontL at 0 degrees sits at (-116, -168) from Center,
            // and FrontR mirrors it at (116, -168).
            get { return Center + Vector2.Transform(new Vector2(-7.25f, -10.5f) * 16, Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg))); }
        }
        private Vector2 LauncherPosition_FrontR
        {
            get { return Center + Vector2.Transform(new Vector2(7.25f, -10.5f) * 16, Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg))); }
        }
        private Vector2 LauncherPosition_MidL
        {
            get { return Center + Vector2.Transform(new Vector2(-11.5f, -5.75f) * 16, Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg))); }
        }
        private Vector2 LauncherPosition_MidR
        {
            get { return Center + Vector2.Transform(new Vector2(11.5f, -5.75f) * 16, Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg))); }
        }
        private Vector2 LauncherPosition_BackL
        {
            get { return Center + Vector2.Transform(new Vector2(-12.25f, 1.5f) * 16, Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg))); }
        }
        private Vector2 LauncherPosition_BackR
        {
            get { return Center + Vector2.Transform(new Vector2(12.25f, 1.5f) * 16, Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg))); }
        }

        /// <summary>
        /// Rotating (0, -1) keeps length 1, so these are unit firing directions. Left and right
        /// launchers turn opposite ways by 40, 65 and 96 degrees on top of the shield's angle.
        /// </summary>
        private Vector2 LauncherRotation_FrontL
        {
            get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(-40 + Rotation_Deg))); }
        }
        private Vector2 LauncherRotation_FrontR
        {
            get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(40 + Rotation_Deg))); }
        }
        private Vector2 LauncherRotation_MidL
        {
            get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(-65 + Rotation_Deg))); }
        }
        private Vector2 LauncherRotation_MidR
        {
            get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(65 + Rotation_Deg))); }
        }
        private Vector2 LauncherRotation_BackL
        {
            get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(-96 + Rotation_Deg))); }
        }
        private Vector2 LauncherRotation_BackR
        {
            get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(96 + Rotation_Deg))); }
        }

        /// <summary>
        /// Builds the hitboxes with this shield as owner. The end ones, 1 and 7, are 72 px square
        /// and the five between are 80 px.
        /// </summary>
        public override void Initialize()
        {
            extraUpdates = 0;
            ignoreAllCollisions = true;
            reflectType = ReflectType.Unreflectable;

            hitbox1 = MIRIZOEntityEngine.Make_EnemyHitbox(18 * 4, 18 * 4, this, true);
            hitbox2 = MIRIZOEntityEngine.Make_EnemyHitbox(20 * 4, 20 * 4, this, true);
            hitbox3 = MIRIZOEntityEngine.Make_EnemyHitbox(20 * 4, 20 * 4, this, true);
            hitbox4 = MIRIZOEntityEngine.Make_EnemyHitbox(20 * 4, 20 * 4, this, true);
            hitbox5 = MIRIZOEntityEngine.Make_EnemyHitbox(20 * 4, 20 * 4, this, true);
            hitbox6 = MIRIZOEntityEngine.Make_EnemyHitbox(20 * 4, 20 * 4, this, true);
            hitbox7 = MIRIZOEntityEngine.Make_EnemyHitbox(18 * 4, 18 * 4, this, true);

            base.Initialize();

            // A negative value counts as not suppressed, so the hitboxes follow the shield from
            // the first Update.
            suppressHitboxTimer = -9999;
        }

        public void AssignCore(B_RoboWhiteCore core)
        {
            this.core = core;
        }
 
        /// <summary>
        /// Fling arrival and missile removal use the position from before base.Update. The hitboxes
        /// are placed after it, so they use the position that call leaves.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // (int)(deg / 180) is 0 below 180 and 1 from 180 up. The sound therefore plays when
            // the angle crosses 180 or wraps past 0/360, e.g. 175 to 185 or 355 to 5, about twice
            // a turn.
            if (Math.Abs((int)(Rotation_Deg / 180) - (int)(previousShieldRotDeg / 180)) > 0)
            {
                MIRIZOAudioEngine.PlaySound("Robo-White Shield Spin", Center, 0.85f);
            }
            previousShieldRotDeg = Rotation_Deg;

            // Steps the three-frame loop every 166 ms of update time.
            animTimer += elapsedTimeMilliseconds;
            if (animTimer >= 166)
            {
                animTimer = 0;
                animFrameX++;
                if (animFrameX > 2)
                {
                    animFrameX = 0;
                }
            }

            // Velocity was fixed when the fling began and is not changed here; this block only
            // checks arrival.
            if (flingTarget != Vector2.Zero)
            {
                float distance;
                distance = (flingTarget - Center).Length();
                // Arrival is within 64 px, and Teleport then closes the remaining gap exactly.
                if (distance <= 64)
                {
                    // Exact equality with the core's current center marks a fling aimed at the
                    // core. Any other target just ends the fling.
                    if (flingTarget == core.Center)
                    {
                        MIRIZOAudioEngine.PlayCommonSound_ExplosionLarge(Center);

                        // Blast away core
                        core.Velocity = Velocity;
                        // The core takes 10% of the shield's MaxHealth as reflected damage (100
                        // when that is 1000) and has already inherited the shield's velocity.
                        core.TakeReflectedDamage((int)((float)MaxHealth * 0.1f), true);

                        // Three large bursts spread over the core's bounds padded by 96 px on
                        // every side, then three small ones inside the bounds.
                        Boss.MakeParticle_BigExplosion((int)core.MinX - 96, (int)core.MaxX + 96, (int)core.MinY - 96, (int)core.MaxY + 96);
                        Boss.MakeParticle_BigExplosion((int)core.MinX - 96, (int)core.MaxX + 96, (int)core.MinY - 96, (int)core.MaxY + 96);
                        Boss.MakeParticle_BigExplosion((int)core.MinX - 96, (int)core.MaxX + 96, (int)core.MinY - 96, (int)core.MaxY + 96);


                        Boss.MakeParticle_LittleExplosion((int)core.MinX, (int)core.MaxX, (int)core.MinY, (int)core.MaxY);
                        Boss.MakeParticle_LittleExplosion((int)core.MinX, (int)core.MaxX, (int)core.MinY, (int)core.MaxY);
                        Boss.MakeParticle_LittleExplosion((int)core.MinX, (int)core.MaxX, (int)core.MinY, (int)core.MaxY);

                    }

                    // Snaps to the target and returns to idle: no extra updates, collisions
                    // ignored, no velocity, fling cleared, unreflectable.
                    Teleport(flingTarget);
                    
                    extraUpdates = 0;
                    ignoreAllCollisions = true;
                    Velocity = Vector2.Zero;
                    flingTarget = Vector2.Zero;

                    reflectType = ReflectType.Unreflectable;
                }
                // While still heading for the core, this destroys every active missile whose
                // center is within the two radii plus 32 px. After arrival flingTarget is zero, so
                // this stops.
                if (flingTarget == core.Center)
                {
                    foreach (E_RoboWhite_Missile missile in MIRIZOEntityEngine.FindAllActive<E_RoboWhite_Missile>())
                    {
                        if ((missile.Center - Center).Length() < Radius + missile.Radius + 32) // Within range of soak
                        {
                            missile.KillMe();
                        }
                    }
                }
            }

            base.Update(elapsedTimeMilliseconds);
            // Normal case: each hitbox is moved to its rotated offset around the shield's current
            // Center.
            if (suppressHitboxTimer <= 0)
            {
                hitbox1.Teleport(HitboxPosition_1);
                hitbox2.Teleport(HitboxPosition_2);
                hitbox3.Teleport(HitboxPosition_3);
                hitbox4.Teleport(HitboxPosition_4);
                hitbox5.Teleport(HitboxPosition_5);
                hitbox6.Teleport(HitboxPosition_6);
                hitbox7.Teleport(HitboxPosition_7);
            }
            else
            {
                // Counts down while parking every hitbox at (-9999, -9999). On the Update after it
                // reaches zero or less, normal placement resumes.
                suppressHitboxTimer -= elapsedTimeMilliseconds;
                hitbox1.Teleport(new Vector2(-9999));
                hitbox2.Teleport(new Vector2(-9999));
                hitbox3.Teleport(new Vector2(-9999));
                hitbox4.Teleport(new Vector2(-9999));
                hitbox5.Teleport(new Vector2(-9999));
                hitbox6.Teleport(new Vector2(-9999));
                hitbox7.Teleport(new Vector2(-9999));
            }
        }

        /// <summary>
        /// Hides the hitboxes for 64 ms of Update time.
        /// </summary>
        public void SuppressHitboxes()
        {
            suppressHitboxTimer = 64;
        }

        public void SetShakeIntensity(float shakeIntensity)
        {
            this.ShakeIntensity = shakeIntensity;
        }

        /// <summary>
        /// True for any target other than Vector2.Zero, the same idle marker Update uses.
        /// </summary>
        public bool IsFlinging
        {
            get
            {
                if (flingTarget == Vector2.Zero)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Clamps the target to 150 px inside the room on each axis, so an X of BossRoom_MinX + 20
        /// becomes BossRoom_MinX + 150. It then sets a fixed velocity toward the target at the
        /// core's difficulty-scaled fling speed and turns collisions on, which the reflect paths do
        /// not.
        /// </summary>
        public void FlingAt(Vector2 target)
        {
            extraUpdates = 1;
            ignoreAllCollisions = false;
            flingTarget = new Vector2(
                MathHelper.Clamp(target.X, BossRoom_MinX + 150, BossRoom_MaxX - 150),
                MathHelper.Clamp(target.Y, BossRoom_MinY + 150, BossRoom_MaxY - 150));
            Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, flingTarget) * MIRIZODifficultyEngine.GetValue(B_RoboWhiteCore._flingHalfSpeed);
        }

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // Made unreflectable at once so this fling cannot be reflected again. Update sets the
            // same value again on arrival.
            ReflectType = ReflectType.Unreflectable;


            // An inaccurate reflect sends the shield 1024 px along reflectDirection, clamped to
            // 200 px inside the room, instead of at the core.
            if (!MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, Velocity))
            {
                extraUpdates = 1;
                flingTarget = Center + (reflectDirection * 1024);
                flingTarget = new Vector2(
                    MathHelper.Clamp(flingTarget.X, BossRoom_MinX + 200, BossRoom_MaxX - 200),
                    MathHelper.Clamp(flingTarget.Y, BossRoom_MinY + 200, BossRoom_MaxY - 200));

                Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, flingTarget) * MIRIZODifficultyEngine.GetValue(B_RoboWhiteCore._flingHalfSpeed);
            }
            else
            {
                extraUpdates = 1;
                // An accurate reflect targets core.Center as it is now, and Update's exact
                // comparison with core.Center later decides whether the core is hit. It also adds
                // four lag frames.
                flingTarget = core.Center;
                Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, flingTarget) * MIRIZODifficultyEngine.GetValue(B_RoboWhiteCore._flingHalfSpeed);
                GameState_Playing.GetInstance().AddLagFrames(4);
            }

            MIRIZOAudioEngine.PlaySound("Robo-White Shield Deflected", Center, 1f, -99, true);
            base.WasReflected_Perfect(reflectDirection, player);
        }

        public void KillMe()
        {
            alive = false;
        }

        /// <summary>
        /// Numbers outside 0 to 5 pick a launcher at random, since Next(0, 6) gives 0 to 5, so the
        /// switch always matches a case. For example, FrontL at 0 degrees fires along (0, -1)
        /// turned -40 degrees.
        /// </summary>
        public void FireMissile(int launcherNumber = -1)
        {
            if (launcherNumber < 0 || launcherNumber > 5)
            {
                launcherNumber = Game1.RandomNumber.Next(0, 6);
            }

            GameState_Playing.Camera.Shake(10, 0.95f);

            newMissileCenter = Vector2.Zero;
            newMissileVelocity = Vector2.Zero;

            switch (launcherNumber)
            {
                case (int)LauncherType.FrontL:
                    newMissileCenter = LauncherPosition_FrontL;
                    newMissileVelocity = LauncherRotation_FrontL;
                    break;
                case (int)LauncherType.FrontR:
                    newMissileCenter = LauncherPosition_FrontR;
                    newMissileVelocity = LauncherRotation_FrontR;
                    break;
                case (int)LauncherType.MidL:
                    newMissileCenter = LauncherPosition_MidL;
                    newMissileVelocity = LauncherRotation_MidL;
                    break;
                case (int)LauncherType.MidR:
                    newMissileCenter = LauncherPosition_MidR;
                    newMissileVelocity = LauncherRotation_MidR;
                    break;
                case (int)LauncherType.BackL:
                    newMissileCenter = LauncherPosition_BackL;
                    newMissileVelocity = LauncherRotation_BackL;
                    break;
                case (int)LauncherType.BackR:
                    newMissileCenter = LauncherPosition_BackR;
                    newMissileVelocity = LauncherRotation_BackR;
                    break;
            }

            // The missile starts 25 px out along the unit direction and moves at 30 times it.
            E_RoboWhite_Missile newMissile = MIRIZOEntityEngine.MakeGenericEntity<E_RoboWhite_Missile>(newMissileCenter + (newMissileVelocity * 25), newMissileVelocity * 30);
            // The missile's sprite angle follows its velocity.
            newMissile.Rotation_Deg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(newMissile.Velocity));

            // Muzzle particle 20 px out from the launcher, angled like the missile.
            MIRIZOParticleEngine.GetInstance().MakeParticle(newMissileCenter + (newMissileVelocity * 20), newMissileVelocity, 0, new Rectangle(0, 26, 26, 26),
                null, Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(newMissileVelocity), 0, 4, 1, 24, 8, true, 0, -1, false, false);

            MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", Center, 0.925f);
        }

        /// <summary>
        /// Both layers take a 110 px frame with origin (55, 55) at scale 4, so the sprite spins
        /// about Center plus the shake offset. The shield row starts at y 88 in column animFrameX,
        /// and the overlay row at y 198 is tinted by ReflectColour.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(spriteSheet, Center + this.ShakeVector, new Rectangle(animFrameX * 110, 22 * 4,
                110, 110), Color.White, MathHelper.ToRadians(Rotation_Deg), 
                new Vector2(55f, 55f), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, Center + this.ShakeVector, new Rectangle(ReflectTextureOffset * 110, 198,
                110, 110), this.ReflectColour, MathHelper.ToRadians(Rotation_Deg),
                new Vector2(55f, 55f), 4, SpriteEffects.None, 0);
            base.Draw(spriteBatch);

            // Debug
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                // Hitboxes are drawn only when the DrawHitboxes cheat flag is on.
                hitbox1.Draw(spriteBatch);
                hitbox2.Draw(spriteBatch);
                hitbox3.Draw(spriteBatch);
                hitbox4.Draw(spriteBatch);
                hitbox5.Draw(spriteBatch);
                hitbox6.Draw(spriteBatch);
                hitbox7.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Exposes the base class's reflect tint and overlay column to other objects.
        /// </summary>
        public Color GetReflectColour()
        {
            return ReflectColour;
        }

        public int GetReflectTextureOffset()
        {
            return ReflectTextureOffset;
        }

    }
}
