/*
 * Runs a large flying boss body that other code steers: it draws the craft from one sprite sheet,
 * animates its cockpit, jets and an occupant's aim, and launches attack entities from its cannons.
 * Update runs every frame: it feeds the thruster loop, advances the cockpit and jet frame timers,
 * re-aims the occupant's arm at player one, shakes the body and spawns jet particles. It also
 * removes large ball bullets that overlap the body and plays the hit reaction for each. Every
 * mount point is computed on request from one local offset. The offset is scaled by 4, mirrored
 * with the sprite, rotated and added to the shaken center, so Draw, particles and attacks all line
 * up with the body's current position and shake.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Steamworks;

namespace Bleed_II
{
    public class PTF_3_WhaleCore : PassThruFloor
    {
        /// <summary>
        /// Values run 0 to 4; PlayAnimation takes the plain integer and casts it to this enum.
        /// </summary>
        enum RivalCockpitAnimation { Idle, Damaged, Laughing, Fiddling, Shooting }

        /// <summary>
        /// Single texture; every source rectangle in Draw and DrawFins indexes into it.
        /// </summary>
        Texture2D spriteSheet;

        /// <summary>
        /// Created in Initialize and updated every frame with the body's position and speed, so the
        /// loop follows the craft.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_thrusters;

        /// <summary>
        /// While true, Update forces the Damaged animation every frame and doubles the shake
        /// target.
        /// </summary>
        bool isDamaged;

        /// <summary>
        /// Milliseconds left before the cockpit falls back to Idle; zero or less means the current
        /// animation holds until changed.
        /// </summary>
        float animationDurationTimer;
        /// <summary>
        /// Accumulates time between particle bursts in makeJetParticles.
        /// </summary>
        float jetParticleTimer;

        /// <summary>
        /// Only FlipHorizontally changes anything: it makes transformVector mirror every mount
        /// point across the vertical axis.
        /// </summary>
        SpriteEffects spriteEffects;

        public PTF_3_WhaleCore()
        {
            // Bounds are 1550 by 320, which is smaller than the 408 by 116 body sprite drawn at
            // scale 4 (1632 by 464).
            this.Width = 400 * 4 - 50;
            this.Height = 80 * 4;

            // The body neither falls nor collides with entities or tiles, so its position follows
            // only what other code sets.
            this.weight = 0;
            this.collidesWithEntities = false;
            collidesWithTiles = false;

            alwaysUpdate = true;
        }
        public override Int32 GetDrawOrder()
        {
            return 40;
        }

        /// <summary>
        /// Loads the sheet before the base class finishes its own loading.
        /// </summary>
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_whaleCore");

            base.loadContent();
        }

        /// <summary>
        /// Fixed switch: while it returns false, the full body is drawn, jet particles spawn and
        /// the occupant's sounds can play.
        /// </summary>
        bool DEBUG_FAKE_AIRSHIP
        {
            get { return false; }
        }
        public override void Initialize()
        {
            // The loop is created before the animation state is reset, so the per-frame Update in
            // Update always has a cue to drive.
            loopingCue_thrusters = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Jet loop", THRUSTERS_MAX_VOLUME, 0.0f);

            nukeFlap_Lerp = 0.0f;
            cockpitAnimation = RivalCockpitAnimation.Idle;
            animationDurationTimer = 0.0f;
            isDamaged = false;

            // base.Initialize runs last, after the cue and the cockpit and flap state are reset.
            base.Initialize();
        }
        /// <summary>
        /// Sets the thruster loop's volume to zero.
        /// </summary>
        public void MakeQuiet()
        {
            loopingCue_thrusters.Volume = 0;
        }
        /// <summary>
        /// Keeps each player over the body: X is held at least 64 units inside either edge, and a
        /// player whose bottom sinks below the body's top is lifted to stand on it. For example,
        /// with MinX 1000 a player centered at X 1020 is moved to 1064.
        /// </summary>
        public void RestrictPlayers()
        {
            Vector2 targetCenter = Game1.Player.Center;

            if (targetCenter.X < MinX + 64)
                Game1.Player.Teleport(new Vector2(MinX + 64, Game1.Player.Center.Y));

            // Re-read after the first teleport, because that teleport may have changed the center
            // the second check uses.
            targetCenter = Game1.Player.Center;

            if (targetCenter.X > MaxX - 64)
                Game1.Player.Teleport(new Vector2(MaxX - 64, Game1.Player.Center.Y));

            // Puts the player's bottom exactly on MinY by setting the center half a height above
            // it.
            if (Game1.Player.MaxY > MinY)
                Game1.Player.Teleport(new Vector2(Game1.Player.Center.X, MinY - Game1.Player.Height / 2));


            // The same three clamps are applied to the second player only in co-op.
            if (Game1.IsCoop)
            {
                targetCenter = Game1.PlayerTwo.Center;

                if (targetCenter.X < MinX + 64)
                    Game1.PlayerTwo.Teleport(new Vector2(MinX + 64, Game1.PlayerTwo.Center.Y));

                targetCenter = Game1.PlayerTwo.Center;

                if (targetCenter.X > MaxX - 64)
                    Game1.PlayerTwo.Teleport(new Vector2(MaxX - 64, Game1.PlayerTwo.Center.Y));

                if (Game1.PlayerTwo.MaxY > MinY)
                    Game1.PlayerTwo.Teleport(new Vector2(Game1.PlayerTwo.Center.X, MinY - Game1.PlayerTwo.Height / 2));
            }
        }


        
        /// <summary>
        /// Peak loop volume, used both when the cue is created and on each per-frame update.
        /// </summary>
        float THRUSTERS_MAX_VOLUME
        {
            get { return 0.55f; }
        }
        public bool IsDamaged
        {
            get
            {
                return isDamaged;
            }

            set
            {
                isDamaged = value;
            }
        }

        /// <summary>
        /// The clip sound plays only when the requested number differs from the current animation
        /// and neither the rival-in-use flag nor the debug switch is set: 1 plays the hit sound and
        /// 2 the laugh.
        /// </summary>
        public void PlayAnimation(Int32 animationNumber, float animationDuration = 0)
        {
            if ((Int32)cockpitAnimation != animationNumber && !Game1.IsRivalInUse && !DEBUG_FAKE_AIRSHIP)
            {
                if (animationNumber == 1)
                    MIRIZOAudioEngine.PlaySound("Rival Get Hit", Center);
                else if (animationNumber == 2)
                    MIRIZOAudioEngine.PlaySound("Rival Laugh", Center);
            }


            // Clamped to 0 to 3 after the sound check, so -1 becomes Idle and 7 becomes Fiddling.
            animationNumber  = (Int32)MathHelper.Clamp(animationNumber, 0, (Int32)RivalCockpitAnimation.Fiddling);
            cockpitAnimation = (RivalCockpitAnimation)animationNumber;

            // A duration of 0 leaves the timer idle in Update, so the animation stays until
            // another call or the damaged state replaces it.
            animationDurationTimer = animationDuration;
        }
        /// <summary>
        /// Spawns one attack entity at the origin, gives it the target and kind, then moves it to a
        /// launch point on the body. The new entity is returned to the caller.
        /// </summary>
        public WE_3_WhaleCoreAttack AttackThisEnemy(Enemy attackTarget, bool isMissile)
        {
            WE_3_WhaleCoreAttack returnValue = MIRIZOEntityEngine.MakeGenericEntity<WE_3_WhaleCoreAttack>(Vector2.Zero, Vector2.Zero);
            returnValue.SetTarget(attackTarget);
            returnValue.SetAttackType(isMissile);


            // The non-missile attack starts 128 units above the silo's current point.
            Vector2 laserOrigin = nukeSilo_Position + new Vector2(0, -128);

            if (isMissile)
            {
                // Next(0, 3) returns 0, 1 or 2, so each of the three cannons is picked with equal
                // chance.
                Int32 launcherNumber = Game1.RandomNumber.Next(0, 3);

                if (launcherNumber == 0)
                    laserOrigin = missileCannonB_Position;

                else if (launcherNumber == 1)
                    laserOrigin = missileCannonM_Position;

                else
                    laserOrigin = missileCannonT_Position;



                // The rocket sound is placed at the middle cannon whichever cannon fired.
                MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", missileCannonM_Position, 0.95f, -99);
            }
            else
            {
                MIRIZOAudioEngine.PlaySound("Semi Core Mega Missile Launch", nukeFlap_Position, 1, -99, true);
            }


            // Teleport happens last, so the entity appears at the chosen launch point rather than
            // at zero.
            returnValue.Teleport(laserOrigin);

            return returnValue;
        }


        RivalCockpitAnimation cockpitAnimation = RivalCockpitAnimation.Idle;
        /// <summary>
        /// The random target for this frame; shakeVector eases toward it and drawOrigin adds it to
        /// Center.
        /// </summary>
        Vector2 desiredShakeVector = Vector2.Zero;
        Vector2 shakeVector = Vector2.Zero;

        /// <summary>
        /// Counts milliseconds toward the next cockpit frame at 125 ms per frame.
        /// </summary>
        float cockpit_animTimer = 0;
        Int32 cockpit_animFrameX = 0;
        Int32 cockpit_animFrameY = 0;


        /// <summary>
        /// Smoothed aim of the occupant's arm; it also chooses the head frame, the arm frame and
        /// the arm flip.
        /// </summary>
        Vector2 rival_armDirectionVector = Vector2.Zero;
        Int32 rival_headFrameY = 0;
        float rival_armAnimTimer = 0;


        /// <summary>
        /// Fixed 225 degree base angle for every jet sprite; the animated sprite adds 180 degrees
        /// on top.
        /// </summary>
        float jet_rotationRad = MathHelper.ToRadians(225);
        float jet_animTimer = 0;
        Int32 jet_animFrameX = 0;


        /// <summary>
        /// Body rotation applied to every mount point and body sprite; nothing in this class
        /// changes it after it is set.
        /// </summary>
        float rotationRad = MathHelper.ToRadians(0);

        /// <summary>
        /// Starts at 135 degrees; the property setter wraps later values.
        /// </summary>
        float laserCannon_RotationDeg = 135;

        /// <summary>
        /// 0 puts the flap at its closed point and 1 at its open point; the public setter clamps to
        /// this range.
        /// </summary>
        float nukeFlap_Lerp;
        /// <summary>
        /// The lower door sprite is drawn only while this is true.
        /// </summary>
        bool isLowerDoorOpen = false;

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Runs before base.Update, so the loop uses this frame's starting position and speed.
            loopingCue_thrusters.Update(Center, Velocity.Length(), THRUSTERS_MAX_VOLUME, 1500.0f / 100);

            base.Update(elapsedTimeMilliseconds);

            // Only a positive timer counts down; when it crosses zero the cockpit returns to Idle.
            if (animationDurationTimer > 0)
            {
                animationDurationTimer -= elapsedTimeMilliseconds;

                if (animationDurationTimer <= 0)
                    cockpitAnimation = RivalCockpitAnimation.Idle;
            }


            cockpit_animTimer += elapsedTimeMilliseconds;

            // Damaged adds half again, so its frames advance about every 83 ms instead of 125 ms.
            if (cockpitAnimation == RivalCockpitAnimation.Damaged)
                cockpit_animTimer += elapsedTimeMilliseconds * 0.5f;


            if (rival_armAnimTimer > 0)
                rival_armAnimTimer -= elapsedTimeMilliseconds;



            // 1000 / 8 gives 125 ms per cockpit frame; the timer is reset to 0 after each step,
            // not reduced.
            if (cockpit_animTimer >= 1000.0f / 8)
            {
                switch (cockpitAnimation)
                {
                    // Idle cycles columns 0 to 3 on row 0.
                    case RivalCockpitAnimation.Idle:
                        {
                            cockpit_animFrameY = 0;

                            cockpit_animFrameX++;
                            if (cockpit_animFrameX > 3)
                                cockpit_animFrameX = 0;

                            break;
                        }
                    // Damaged cycles columns 0 to 2 on row 1.
                    case RivalCockpitAnimation.Damaged:
                        {
                            cockpit_animFrameY = 1;

                            cockpit_animFrameX++;
                            if (cockpit_animFrameX > 2)
                                cockpit_animFrameX = 0;

                            break;
                        }
                    // Laughing cycles columns 0 to 2 on row 2.
                    case RivalCockpitAnimation.Laughing:
                        {
                            cockpit_animFrameY = 2;

                            cockpit_animFrameX++;
                            if (cockpit_animFrameX > 2)
                                cockpit_animFrameX = 0;

                            break;
                        }
                    // Fiddling picks a random frame each step instead of cycling.
                    case RivalCockpitAnimation.Fiddling:
                        {
                            cockpit_animFrameY = 0;

                            // Next(0, 6) gives 0 to 5: values 0 to 2 are used as columns on row 0,
                            // and 3 to 5 fix column 3 with row 1 or 2 chosen at random.
                            cockpit_animFrameX = Game1.RandomNumber.Next(0, 6);
                            if (cockpit_animFrameX >= 3)
                            {
                                cockpit_animFrameX = 3;
                                cockpit_animFrameY = Game1.RandomNumber.Next(1, 3);
                            }

                            break;
                        }
                    // Shooting alternates columns 0 and 1 on row 3.
                    case RivalCockpitAnimation.Shooting:
                        {
                            cockpit_animFrameY = 3;

                            cockpit_animFrameX++;
                            if (cockpit_animFrameX > 1)
                                cockpit_animFrameX = 0;

                            break;
                        }
                }



                cockpit_animTimer = 0;
            }

            // Runs every frame, so a frame left over from the old animation is pulled into range
            // at once. For example, Idle column 3 becomes column 2 on switching to Damaged, before
            // the next 125 ms step.
            if (cockpitAnimation == RivalCockpitAnimation.Idle)
            {
                cockpit_animFrameX = (Int32)MathHelper.Clamp(cockpit_animFrameX, 0, 3);
                cockpit_animFrameY = 0;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Damaged)
            {
                cockpit_animFrameX = (Int32)MathHelper.Clamp(cockpit_animFrameX, 0, 2);
                cockpit_animFrameY = 1;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Laughing)
            {
                cockpit_animFrameX = (Int32)MathHelper.Clamp(cockpit_animFrameX, 0, 2);
                cockpit_animFrameY = 2;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Fiddling)
            {
                cockpit_animFrameX = (Int32)MathHelper.Clamp(cockpit_animFrameX, 0, 3);
                cockpit_animFrameY = (Int32)MathHelper.Clamp(cockpit_animFrameY, 0, 2);
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Shooting)
            {
                cockpit_animFrameX = (Int32)MathHelper.Clamp(cockpit_animFrameX, 0, 1);
                cockpit_animFrameY = 3;
            }



            // The current aim is weighted by 150 / 1000 times the time speed, so at speed 1 the
            // new aim is 85% toward player one and 15% the old aim.
            rival_armDirectionVector = Vector2.Lerp(MIRIZOUtility.NormalizedVectorFacingTarget(rival_ArmPivot, Game1.Player.Center), rival_armDirectionVector, (150.0f / 1000 * MIRIZOTimeEngine.TimeSpeed));

            // Dot with straight up (0, -1): 1 means aiming up and -1 means aiming down.
            float dotValue = Vector2.Dot(new Vector2(0, -1), MIRIZOUtility.SafeNormalize(rival_armDirectionVector));


            // Past 0.9 either way picks the straight-up or straight-down head; otherwise the side
            // of X and the dot choose among the upper, level and lower frames.
            if (dotValue > 0.9f)
                rival_headFrameY = 1;

            else if (dotValue < -0.9f)
                rival_headFrameY = 6;

            else if (rival_armDirectionVector.X < 0)
            {
                // A dot within ±0.4 counts as roughly level.
                if (Math.Abs(dotValue) < 0.4f)
                    rival_headFrameY = 3;

                else if (dotValue > 0)
                    rival_headFrameY = 0;

                else
                    rival_headFrameY = 5;
            }
            else
            {
                if (Math.Abs(dotValue) < 0.4f)
                    rival_headFrameY = 4;

                else if (dotValue > 0)
                    rival_headFrameY = 2;

                else
                    rival_headFrameY = 7;
            }


            // Each axis gets a value in -6 to 6 units, a new one every frame.
            desiredShakeVector.X = (Game1.RandomNumber.NextFloat() - 0.5f) * 3 * 4;
            desiredShakeVector.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 3 * 4;

            // Zeroing the timer means that after IsDamaged goes false the cockpit stays Damaged
            // until PlayAnimation sets another animation.
            if (isDamaged)
            {
                animationDurationTimer = 0;
                cockpitAnimation = RivalCockpitAnimation.Damaged;

                // Doubles the range to -12 to 12 units. With the line below, the shake is eased
                // twice this frame, so it moves faster toward the larger target.
                desiredShakeVector *= 2;
                shakeVector = Vector2.Lerp(shakeVector, desiredShakeVector, (1.0f / 2 * MIRIZOTimeEngine.TimeSpeed));
            }

            // Eases halfway (times time speed) toward the target each frame, which softens the
            // per-frame random jumps.
            shakeVector = Vector2.Lerp(shakeVector, desiredShakeVector, (1.0f / 2 * MIRIZOTimeEngine.TimeSpeed));



            jet_animTimer += elapsedTimeMilliseconds;
            if(DEBUG_FAKE_AIRSHIP )
                jet_animTimer -= elapsedTimeMilliseconds * 0.5f;

            // 1000 / 50 gives 20 ms per jet frame, cycling columns 0 to 2.
            if (jet_animTimer >= 1000.0f / 50)
            {
                jet_animFrameX++;
                if (jet_animFrameX > 2)
                    jet_animFrameX = 0;

                jet_animTimer = 0;
            }

            makeJetParticles(elapsedTimeMilliseconds);




            // Only bullets whose style is Ball256 are checked against the body.
            List<EnemyBullet_Generic> activeBullets = MIRIZOEntityEngine.FindAllActive<EnemyBullet_Generic>();

            for (Int32 i = 0; i < activeBullets.Count; i++)
            {
                if (activeBullets[i].BulletStyle != BulletStyle.Ball256)
                    continue;

                // Box overlap test in which the bullet's bottom must reach 32 units past the
                // body's top. For each hit the bullet is removed and the hit reaction is set for
                // 800 ms.
                if (activeBullets[i].MinX < this.MaxX && activeBullets[i].MaxX > this.MinX &&
                    activeBullets[i].MinY < this.MaxY && activeBullets[i].MaxY - 32 > this.MinY)

                {
                    activeBullets[i].KillMe();
                    PlayAnimation(1, 800);
                }
            }
        }

        /// <summary>
        /// Emits one burst of four small explosions, one at each jet, whenever enough time has
        /// built up.
        /// </summary>
        private void makeJetParticles(float elapsedTimeMilliseconds)
        {
            if (DEBUG_FAKE_AIRSHIP)
                return;

            jetParticleTimer += elapsedTimeMilliseconds;
            // 1000 * 1 / 15 is integer division, giving 66, so a burst fires once 66 ms have built
            // up.
            if (jetParticleTimer >= 1000 * 1 / 15)
            {
                Vector2 jetMotionVector = Vector2.Zero;

                // Each jet gets its own random vector: the explosion starts 96 to 127 units along
                // it and moves along it scaled by 8 to 15.
                jetMotionVector = MIRIZOUtility.GetRandomVector2(195, 255);
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetB_Position + jetMotionVector * Game1.RandomNumber.Next(96, 128), jetMotionVector * Game1.RandomNumber.Next(8, 16), false);
                jetMotionVector = MIRIZOUtility.GetRandomVector2(195, 255);
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetBM_Position + jetMotionVector * Game1.RandomNumber.Next(96, 128), jetMotionVector * Game1.RandomNumber.Next(8, 16), false);
                jetMotionVector = MIRIZOUtility.GetRandomVector2(195, 255);
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetFM_Position + jetMotionVector * Game1.RandomNumber.Next(96, 128), jetMotionVector * Game1.RandomNumber.Next(8, 16), false);
                jetMotionVector = MIRIZOUtility.GetRandomVector2(195, 255);
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetF_Position + jetMotionVector * Game1.RandomNumber.Next(96, 128), jetMotionVector * Game1.RandomNumber.Next(8, 16), false);

                jetParticleTimer = 0;
            }
        }


        /// <summary>
        /// Every mount point and the body are drawn relative to this shaken center, so all parts
        /// shake together.
        /// </summary>
        Vector2 drawOrigin
        {
            get { return Center + shakeVector; }
        }
        /// <summary>
        /// Mirrors X when the sprite is flipped, so mount offsets follow the art.
        /// </summary>
        Vector2 transformVector
        {
            get
            {
                if (spriteEffects == SpriteEffects.FlipHorizontally)
                    return new Vector2(-1, 1);
                else
                    return new Vector2(1, 1);
            }
        }
        Vector2 cockpit_Position
        {
            get
            {
                // The added zero vector leaves the offset unchanged. The (160, -10) sprite-pixel
                // offset becomes (640, -40) units after the scale of 4.
                Vector2 outVector = new Vector2(160, -10) + new Vector2(0, 0) * 4 * 4;
                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }
        Vector2 rival_HeadPosition
        {
            get { return cockpit_Position; }
        }
        /// <summary>
        /// Pivot for the arm sprite and the origin of the aim toward player one in Update.
        /// </summary>
        Vector2 rival_ArmPivot
        {
            get
            {
                Vector2 outVector = new Vector2(158, -1) + new Vector2(0, 0) * 4 * 4;

                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }
        /// <summary>
        /// Flips the arm sprite when aiming left.
        /// </summary>
        SpriteEffects rival_ArmSpriteEffects
        {
            get
            {
                if (rival_armDirectionVector.X < 0)
                    return SpriteEffects.FlipHorizontally;
                else
                    return SpriteEffects.None;
            }
        }
        /// <summary>
        /// Point 128 units out along the normalized arm aim.
        /// </summary>
        Vector2 rival_MuzzlePosition
        {
            get { return rival_ArmPivot + MIRIZOUtility.SafeNormalize(rival_armDirectionVector) * 128; }
        }
        /// <summary>
        /// A mostly horizontal aim (|X| of 0.4 or more) uses frame 0; a near-vertical aim uses 2
        /// when up and 4 when down. Each gets one frame higher while the arm timer is positive.
        /// </summary>
        Int32 rival_ArmFrameY
        {
            get
            {
                Int32 returnValue = 0;


                if (Math.Abs(rival_armDirectionVector.X) < 0.4f)
                {
                    if (rival_armDirectionVector.Y < 0)
                        returnValue = 2;
                    else
                        returnValue = 4;
                }

                if (rival_armAnimTimer > 0)
                    returnValue++;


                return returnValue;
            }
        }

        /// <summary>
        /// The three cannon points share X -214 and differ only in height: top -27, middle -5 and
        /// bottom 17 sprite pixels.
        /// </summary>
        Vector2 missileCannonT_Position
        {
            get
            {
                Vector2 outVector = new Vector2(-214, -27) + new Vector2(0, 0) * 4 * 4;
                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }
        Vector2 missileCannonM_Position
        {
            get
            {
                Vector2 outVector = new Vector2(-214, -5) + new Vector2(0, 0) * 4 * 4;
                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }
        Vector2 missileCannonB_Position
        {
            get
            {
                Vector2 outVector = new Vector2(-214, 17) + new Vector2(0, 0) * 4 * 4;
                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }


        public float NukeFlap_Lerp
        {
            get { return nukeFlap_Lerp; }
            // Out-of-range values are clamped, so 1.7 becomes 1 and -0.2 becomes 0.
            set { nukeFlap_Lerp = MathHelper.Clamp(value, 0, 1); }
        }
        /// <summary>
        /// Straight-line blend: at 0.5 the flap sits midway between its closed and open points,
        /// which are 8 sprite pixels apart in Y.
        /// </summary>
        Vector2 nukeFlap_Position
        {
            get { return Vector2.Lerp(nukeFlap_Position_CLOSED, nukeFlap_Position_OPEN, nukeFlap_Lerp); }
        }
        Vector2 nukeFlap_Position_CLOSED
        {
            get
            {
                Vector2 outVector = new Vector2(-18, -46 + 4) + new Vector2(0, 0) * 4 * 4;
                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }
        Vector2 nukeFlap_Position_OPEN
        {
            get
            {
                Vector2 outVector = new Vector2(-18, -34) + new Vector2(0, 0) * 4 * 4;
                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        /// <summary>
        /// Also the base for the non-missile launch point in AttackThisEnemy.
        /// </summary>
        Vector2 nukeSilo_Position
        {
            get
            {
                Vector2 outVector = new Vector2(-18, -40 + 3) + new Vector2(0, 0) * 4 * 4;
                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        Vector2 lowerDoor_Position
        {
            get
            {
                Vector2 outVector = new Vector2(88, 67) + new Vector2(0, 0) * 4 * 4;
                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }


        /// <summary>
        /// The four jets sit on one line at Y 45; only X differs: -141, -89, -13 and 39.
        /// </summary>
        Vector2 jetB_Position
        {
            get
            {
                Vector2 outVector = new Vector2(-141, 45) + new Vector2(0, 0) * 4 * 4;
                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }
        Vector2 jetBM_Position
        {
            get
            {
                Vector2 outVector = new Vector2(-89, 45) + new Vector2(0, 0) * 4 * 4;
                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }
        Vector2 jetFM_Position
        {
            get
            {
                Vector2 outVector = new Vector2(-13, 45) + new Vector2(0, 0) * 4 * 4;
                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }
        Vector2 jetF_Position
        {
            get
            {
                Vector2 outVector = new Vector2(39, 45) + new Vector2(0, 0) * 4 * 4;
                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        //Blown out
        Vector2 laser_Position
        {
            get
            {
                Vector2 outVector = new Vector2(95, 15) + new Vector2(0, 0) * 4 * 4;
                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        /// <summary>
        /// The setter wraps only once, so -30 becomes 330 and 400 becomes 40, but -400 stays at
        /// -40.
        /// </summary>
        float LaserCannon_RotationDeg
        {
            get { return laserCannon_RotationDeg; }

            set
            {
                laserCannon_RotationDeg = value;
                if (laserCannon_RotationDeg < 0)
                    laserCannon_RotationDeg += 360;
                if (laserCannon_RotationDeg > 360)
                    laserCannon_RotationDeg -= 360;
            }
        }

        float LaserCannon_RotationRad
        {
            get { return MathHelper.ToRadians(LaserCannon_RotationDeg); }
        }
        /// <summary>
        /// Rotates straight up by the cannon angle; at 135 degrees this gives about (0.707, 0.707).
        /// </summary>
        Vector2 Laser_DirectionVector
        {
            get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(LaserCannon_RotationRad)); }
        }
        /// <summary>
        /// 28 sprite pixels times 4 gives 112 units along the cannon's direction from its mount.
        /// </summary>
        Vector2 Laser_Origin
        {
            get { return laser_Position + Laser_DirectionVector * 28 * 4; }
        }



        Vector2 finB_Position
        {
            get
            {
                Vector2 outVector = new Vector2(-139, -52) + new Vector2(0, 0) * 4 * 4;
                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }
        Vector2 finM_Position
        {
            get
            {
                Vector2 outVector = new Vector2(-22, -61) + new Vector2(0, 0) * 4 * 4;
                return drawOrigin + Vector2.Transform(outVector * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }



        /// <summary>
        /// A single tint applied to every sprite in Draw and DrawFins.
        /// </summary>
        Color drawColor
        {
            get { return new Color(208, 192, 224); }
        }
        /// <summary>
        /// Sprites are drawn back to front: fins, lower door, body, flap, silo, jets, cockpit, then
        /// the cannon piece. Each part is scaled by 4 around an origin matching its mount point.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {

            if (DEBUG_FAKE_AIRSHIP)
            {
                //big fin
                spriteBatch.Draw(spriteSheet, drawOrigin + new Vector2(-223, -16) * 4, new Rectangle(jet_animFrameX * 108, 484, 108, 80), drawColor, 0, new Vector2(54, 40), 4, spriteEffects, 0);

                //faux body
                spriteBatch.Draw(spriteSheet, drawOrigin, new Rectangle(326, 445, 414, 164), drawColor, 0, new Vector2(223, 106), 4, spriteEffects, 0);


            }
            else
            {
                //fin
                if (GameState_Playing.CurrentLevel != null && !(GameState_Playing.CurrentLevel is Level_3_airship_2))
                    DrawFins(spriteBatch);

                //lower door
                if (isLowerDoorOpen)
                    spriteBatch.Draw(spriteSheet, lowerDoor_Position, new Rectangle(545, 386, 96, 46), drawColor, rotationRad, new Vector2(96 / 2, 46 / 2), 4, spriteEffects, 0);




                //body
                spriteBatch.Draw(spriteSheet, drawOrigin, new Rectangle(0, 0, 408, 116), drawColor, rotationRad, new Vector2(408 / 2, 52), 4, spriteEffects, 0);


                //nuke flap
                spriteBatch.Draw(spriteSheet, nukeFlap_Position, new Rectangle(545, 372, 96, 14), drawColor, rotationRad, new Vector2(96 / 2, 14 / 2), 4, spriteEffects, 0);


                //nuke silo
                spriteBatch.Draw(spriteSheet, nukeSilo_Position, new Rectangle(545, 312, 104, 20), drawColor, rotationRad, new Vector2(104 / 2, 20 / 2), 4, spriteEffects, 0);




                //jet B
                spriteBatch.Draw(spriteSheet, jetB_Position, new Rectangle(jet_animFrameX * 46, 374, 46, 64), drawColor, jet_rotationRad + MathHelper.ToRadians(180) + rotationRad, new Vector2(23, -8), 4, 0, 0);

                //jet BM
                spriteBatch.Draw(spriteSheet, jetBM_Position, new Rectangle(jet_animFrameX * 46, 374, 46, 64), drawColor, jet_rotationRad + MathHelper.ToRadians(180) + rotationRad, new Vector2(23, -8), 4, 0, 0);

                //jet FM
                spriteBatch.Draw(spriteSheet, jetFM_Position, new Rectangle(jet_animFrameX * 46, 374, 46, 64), drawColor, jet_rotationRad + MathHelper.ToRadians(180) + rotationRad, new Vector2(23, -8), 4, 0, 0);

                //jet F
                spriteBatch.Draw(spriteSheet, jetF_Position, new Rectangle(jet_animFrameX * 46, 374, 46, 64), drawColor, jet_rotationRad + MathHelper.ToRadians(180) + rotationRad, new Vector2(23, -8), 4, 0, 0);




                spriteBatch.Draw(spriteSheet, jetB_Position, new Rectangle(409, 58, 58, 58), drawColor, jet_rotationRad + rotationRad, new Vector2(29, 29), 4, 0, 0);
                spriteBatch.Draw(spriteSheet, jetBM_Position, new Rectangle(409, 58, 58, 58), drawColor, jet_rotationRad + rotationRad, new Vector2(29, 29), 4, 0, 0);
                spriteBatch.Draw(spriteSheet, jetFM_Position, new Rectangle(409, 58, 58, 58), drawColor, jet_rotationRad + rotationRad, new Vector2(29, 29), 4, 0, 0);
                spriteBatch.Draw(spriteSheet, jetF_Position, new Rectangle(409, 58, 58, 58), drawColor, jet_rotationRad + rotationRad, new Vector2(29, 29), 4, 0, 0);





                //cockpit
                if (!Game1.IsRivalInUse)
                {
                    spriteBatch.Draw(spriteSheet, cockpit_Position, new Rectangle(cockpit_animFrameX * (32 * 2), 116 + (cockpit_animFrameY * (32 * 2)), 32 * 2, 32 * 2), drawColor, rotationRad, new Vector2(32, 32), 4, spriteEffects, 0);

                    //rival (should be behind glass)
                    if (cockpitAnimation == RivalCockpitAnimation.Shooting)
                    {
                        //head
                        spriteBatch.Draw(spriteSheet, rival_HeadPosition, new Rectangle(348 * 2, rival_headFrameY * (11 * 4), 11 * 4, 11 * 4), drawColor, rotationRad, new Vector2(11 * 2, 11 * 2), 4, spriteEffects, 0);

                        //arm
                        spriteBatch.Draw(spriteSheet, rival_ArmPivot, new Rectangle(268 * 2, rival_ArmFrameY * (11 * 4), 10 * 2, 11 * 4), drawColor, MIRIZOUtility.Vector2ToRadians(rival_armDirectionVector), new Vector2(10, 37), 4, rival_ArmSpriteEffects, 0);
                    }
                }

                //blown out part
                spriteBatch.Draw(spriteSheet, laser_Position, new Rectangle(409, 0, 58, 58), drawColor, LaserCannon_RotationRad, new Vector2(29, 33), 4, 0, 0);
            }
            // The base class draws after all the parts.
            base.Draw(spriteBatch);
        }

        /// <summary>
        /// Both fins use the body's rotation and flip, so they stay attached when the body turns or
        /// mirrors; Draw skips them when there is no current level or on Level_3_airship_2.
        /// </summary>
        public void DrawFins(SpriteBatch spriteBatch)
        {

            //fin back 
            spriteBatch.Draw(spriteSheet, finB_Position, new Rectangle(138, 383, 81, 54), drawColor, rotationRad, new Vector2(40, 40), 4, spriteEffects, 0);

            //fin 
            spriteBatch.Draw(spriteSheet, finM_Position, new Rectangle(219, 383, 62, 54), drawColor, rotationRad, new Vector2(31, 31), 4, spriteEffects, 0);
        }
    }
}
