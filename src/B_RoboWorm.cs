/*
 * A boss worm made of a head entity and four trailing segments (top, middle, bottom, tail), each
 * segment with its own 128x128 hitbox. Each segment follows the one ahead through a fixed-length
 * queue of past positions: every tick of at least 10 ms each segment receives its leader's current
 * center and eases toward the oldest queued entry. A controller starts attacks through the public
 * Attack_* methods, which teleport the worm outside the arena, give it a launch velocity and set
 * the shot timing, speed and spread. Update then runs the active state's phases: a warning phase
 * that shakes the camera and returns early, then the flight, with burrow debris and rumble while
 * the worm passes through the floor or walls. Damage taken is passed to the controller and the
 * head's own health is put back to full. Initialize must run before Activate, Deactivate or
 * AssignColour, because it creates the hitboxes and the default pink audio loops that AssignColour
 * may replace.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Bleed_II
{
    /// <summary>
    /// A Boss whose own health is kept full; the linked B_RoboWormController takes the damage, and
    /// its Alive flag decides whether this worm may still fire or deal contact damage.
    /// </summary>
    public class B_RoboWorm : Boss
    {
        #region FIELDS
        /// <summary>
        /// One texture holds the head, mouth, body and tail frames; Draw picks each by a source
        /// rectangle and scales it by 4.
        /// </summary>
        Texture2D spriteSheet;
        /// <summary>
        /// Initialize creates both loops with the pink sounds and AssignColour swaps in yellow
        /// ones; die and KillMe set their volume to zero.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_electricity;
        /// <summary>
        /// Its volume rises only while the burrow effect runs, and each Update moves it to
        /// fxPosition.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_rumble;
        /// <summary>
        /// Each segment hitbox is moved to its segment's CurrentCenter on every Update and is
        /// activated and deactivated together with the boss.
        /// </summary>
        EnemyHitbox hitbox_top;
        EnemyHitbox hitbox_middle;
        EnemyHitbox hitbox_bottom;
        EnemyHitbox hitbox_tail;
        /// <summary>
        /// A null or dead controller makes IsDying true, which sets contact damage to zero each
        /// frame and makes fire return at once.
        /// </summary>
        B_RoboWormController controller;
        /// <summary>
        /// Position-delay queue for the segment behind the head; the middle, bottom and tail
        /// segments trail the top, middle and bottom in turn.
        /// </summary>
        WormBodyInfo bodyInfo_top;
        WormBodyInfo bodyInfo_middle;
        WormBodyInfo bodyInfo_bottom;
        WormBodyInfo bodyInfo_tail;
        /// <summary>
        /// Milliseconds since the last push along the segment chain; ForceBodyPositions sets it to
        /// -32, so the next push waits 42 ms instead of 10.
        /// </summary>
        float bodyAndTailTimer = 0;

        #region FX
        /// <summary>
        /// Scratch direction reused by makeDamageParticle for each particle's spawn offset,
        /// velocity and rotation.
        /// </summary>
        Vector2 particleDirection = Vector2.Zero;
        /// <summary>
        /// Direction to the player, eased each Update by 0.2 * TimeSpeed; HeadRotation_Rad uses it
        /// whenever no head rotation override is set.
        /// </summary>
        Vector2 headLookAt = Vector2.Zero;
        ReflectType enemyColour;
        /// <summary>
        /// Source Y of the head frames: 0 for pink and 110 for every other colour, set in
        /// AssignColour.
        /// </summary>
        int textureCoordY;
        /// <summary>
        /// Distance in pixels beyond any arena edge at which IsReady counts the worm as parked.
        /// </summary>
        const int READINESS_ARENA_PADDING = 800;
        #endregion

        #region Fx Envir
        /// <summary>
        /// -9999 on both axes marks that no burrow effect is active; the checks against -7777 in
        /// Update test for this mark.
        /// </summary>
        Vector2 fxPosition = Vector2.Zero;
        /// <summary>
        /// A zero vector switches the debris and rumble off; startFX stores a normalized direction
        /// here.
        /// </summary>
        Vector2 fxDirection = Vector2.Zero;
        /// <summary>
        /// Milliseconds since the last debris particle; one is spawned every 66 ms while the effect
        /// runs.
        /// </summary>
        float fxTimer = 0;
        #endregion
        #region Attack
        /// <summary>
        /// Always written through BossState so that a change of state resets attackPhase and
        /// attackTimer.
        /// </summary>
        WormState bossState;
        /// <summary>
        /// Counts the warning time in phase 0, and in Malfunction phase 2 the shooting time.
        /// </summary>
        float attackTimer = 0;
        /// <summary>
        /// 0 is the warning phase in every attack state; Malfunction also uses 1 (rising), 2
        /// (hovering and shooting) and 3 (falling).
        /// </summary>
        int attackPhase = 0;
        #endregion
        #region Offensive
        /// <summary>
        /// Aim vector of the last shot: (0, -512) rotated by the head rotation.
        /// </summary>
        Vector2 shotVector = Vector2.Zero;
        /// <summary>
        /// A negative value stops firing. Warning phases set it back to 50 every frame, so the
        /// first shot comes about 50 ms after the flight begins.
        /// </summary>
        float shotTimer = -1;
        /// <summary>
        /// Reload time in milliseconds; each Attack_* method sets it from difficulty values.
        /// </summary>
        float timeBetweenShots = 200;
        //Randomness used to make bullets in quick succession not at regular intervals 
        int shotTimerVariance = 200;
        //The speed that bullets are launched from the mouth of the worm
        int shotSpeed = 20;
        //If a little variance is added to the direction the bullets are launched from the mouth of the worm (so not all perfectly aimed)
        bool shotVariance = true;
        #endregion
        #region Rotation
        /// <summary>
        /// A negative value means the head follows headLookAt. Any negative value counts, including
        /// one the Malfunction wobble reaches by easing toward targets as low as -15.
        /// </summary>
        float headRotationOverride_Deg = -1;
        #endregion

        #region Animation
        //Used for mouth and head animation detail
        float animTimerMouth = 0;
        /// <summary>
        /// Milliseconds toward the next head frame; only Malfunction advances it, every 41 ms.
        /// </summary>
        float animTimerHead = 0;
        /// <summary>
        /// Mouth frame 0 to 3: fire sets it to 0 and Update moves it up one step every 50 ms, where
        /// it stays at 3 until the next shot.
        /// </summary>
        int mouthFrameX = 0;
        /// <summary>
        /// Head frame column: 0 by default, cycled through 1 to 3 during Malfunction, and set back
        /// to 0 when the worm parks.
        /// </summary>
        int headFrameX = 0;
        /// <summary>
        /// Set by the attack's direction or by where the player stands; it also mirrors the mouth
        /// offset through GetTransformVector.
        /// </summary>
        SpriteEffects spriteEffects;
        #endregion
        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Tile and entity collision are switched off, so the worm can pass through the arena
        /// bounds, and every attack starts and ends outside them.
        /// </summary>
        public B_RoboWorm()
        {
            Width = 192;
            Height = 192;

            weight = 1.5f;
            maxHealth = 1000;

            // Contact damage is also read again in Initialize and on every Update, so changes to
            // the difficulty setting take effect while the fight runs.
            damage = MIRIZODifficultyEngine.GetValue(B_RoboWormController._damage);
            knockback = 50;

            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        /// <summary>
        /// Only in the Idle state is the base time speed multiplied by a difficulty modifier; every
        /// other state uses the base speed unchanged.
        /// </summary>
        public override float GetEntityTimeSpeed()
        {
            if (BossState == WormState.Idle)
                return base.GetEntityTimeSpeed() * MIRIZODifficultyEngine.GetValue(B_RoboWormController._idleSpeedModifier);
            else
                return base.GetEntityTimeSpeed();
        }

        #endregion

        #region LOADING
        /// <summary>
        /// Loads the shared sprite sheet before the base class loads its own content.
        /// </summary>
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboWorms");
            base.loadContent();
        }

        /// <summary>
        /// The hitboxes are created in Initialize, so this must not run before Initialize.
        /// </summary>
        public override void Deactivate()
        {
            hitbox_top.Deactivate();
            hitbox_middle.Deactivate();
            hitbox_bottom.Deactivate();
            hitbox_tail.Deactivate();

            base.Deactivate();
        }

        /// <summary>
        /// Brings the four segment hitboxes back together with the boss; like Deactivate, it needs
        /// Initialize to have run first.
        /// </summary>
        public override void Activate()
        {
            hitbox_top.Activate();
            hitbox_middle.Activate();
            hitbox_bottom.Activate();
            hitbox_tail.Activate();

            base.Activate();
        }

        /// <summary>
        /// Builds the audio loops, delay queues and hitboxes, then parks the worm in Ready with the
        /// burrow effect off before the base initialization runs.
        /// </summary>
        public override void Initialize()
        {
            loopingCue_electricity = MIRIZOAudioEngine.CreateLoopingCue("Robo-Worms Pink Elec Loop", 0f, 0f);
            loopingCue_rumble = MIRIZOAudioEngine.CreateLoopingCue("Robo-Worms Pink Rumble Loop", 0f, 0f);

            damage = MIRIZODifficultyEngine.GetValue(B_RoboWormController._damage);

            // A queue of length N shows a position N-1 pushes after it was added. For example,
            // with a delay of 4, an entry added at index 3 reaches index 0 after three more pushes
            // of at least 10 ms each.
            bodyInfo_top = new WormBodyInfo(MIRIZODifficultyEngine.GetValue(B_RoboWormController._bodySegmentFrameDelay));
            bodyInfo_middle = new WormBodyInfo(MIRIZODifficultyEngine.GetValue(B_RoboWormController._bodySegmentFrameDelay));
            bodyInfo_bottom = new WormBodyInfo(MIRIZODifficultyEngine.GetValue(B_RoboWormController._bodySegmentFrameDelay));
            bodyInfo_tail = new WormBodyInfo(MIRIZODifficultyEngine.GetValue(B_RoboWormController._bodySegmentFrameDelay));

            // The constructor filled each queue with 9999; this fills it with the current Center
            // instead, so the segments do not start far from the head.
            bodyInfo_top.Reset(Center);
            bodyInfo_middle.Reset(Center);
            bodyInfo_bottom.Reset(Center);
            bodyInfo_tail.Reset(Center);

            hitbox_top = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, false);
            hitbox_middle = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, false);
            hitbox_bottom = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, false);
            hitbox_tail = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, false);

            // The setter resets the phase and timer only when the state changes, so they are also
            // reset directly in case the state was already Ready.
            BossState = WormState.Ready;
            attackPhase = 0;
            attackTimer = 0;

            // Clears fxDirection and puts the -9999 mark into fxPosition, so no rumble or debris
            // carries over.
            stopFX();

            base.Initialize();
        }

        /// <summary>
        /// Must be called for the worm to take part in the fight: without a controller, IsDying
        /// stays true, contact damage is zero and fire does nothing.
        /// </summary>
        public void AssignController(B_RoboWormController controller)
        {
            this.controller = controller;
        }
        #endregion

        #region FX
        /// <summary>
        /// Spawns one spark 128–191 px from Center in a random direction, moving outward at 4–9 px
        /// per step and rotated to face that way; it uses texture row 32 for pink and 17 otherwise.
        /// </summary>
        void makeDamageParticle()
        {
            particleDirection = MIRIZOUtility.GetRandomVector2();
            int textureCoordinateY = 17;
            if (enemyColour == ReflectType.Pink)
                textureCoordinateY = 32;

            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + particleDirection * Game1.RandomNumber.Next(128,192), particleDirection * Game1.RandomNumber.Next(4, 10), 0,
                                                                                     new Rectangle(234, textureCoordinateY, 6, 17), new Vector2(2, 2), Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(particleDirection), 0, 4, 1, Game1.RandomNumber.Next(20, 40), 3, true, 0, -1, false, true);
        }

        /// <summary>
        /// Simple function to get the damage value correct before moving onto the base method
        /// </summary>
        /// <param name="damageAmount"></param>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            // Health is full before each hit, so MaxHealth - Health is the damage of this hit. For
            // example, with 1000 max and 970 left, the controller takes 30 and health goes back to
            // 1000.
            if (controller != null && controller.Alive)
            {
                controller.TakeDamage((MaxHealth - Health), -1, bulletDirection, null);
                health = MaxHealth;
            }

            // Two sparks are spawned for each hit.
            makeDamageParticle();
            makeDamageParticle();

            // Yellow worms play the yellow hit sound; every other colour plays the pink one.
            if (enemyColour == ReflectType.Yellow)
                MIRIZOAudioEngine.PlaySound("Robo-Worms Get Hit Yellow", Center, 1f, -99, false);
            else
                MIRIZOAudioEngine.PlaySound("Robo-Worms Get Hit Pink", Center, 1f, -99, false);

            // Health is restored again whether or not a controller is alive, before
            // base.onTakeDamage runs.
            health = MaxHealth;
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        /// <summary>
        /// Silences both loops before the base death handling runs.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            loopingCue_electricity.Volume = 0;
            loopingCue_rumble.Volume = 0;

            base.die(killedByPlayer);
        }

        /// <summary>
        /// Silences the loops and marks the worm dead without calling die, so none of the base
        /// death handling runs.
        /// </summary>
        public void KillMe()
        {
            loopingCue_electricity.Volume = 0;
            loopingCue_rumble.Volume = 0;
            alive = false;
        }
        #endregion

        #region Body/Tail Updates

        /// <summary>
        /// Each push uses the leader's CurrentCenter from the last update, so the delay adds up
        /// down the chain: the tail is three queues behind the top segment.
        /// </summary>
        void updateBodyAndTail(float elapsedTimeMilliseconds)
        {
            bodyAndTailTimer += elapsedTimeMilliseconds;
            // The timer is set back to zero rather than reduced by 10, so each call pushes at most
            // once. With 16 ms frames that is one push per frame.
            if (bodyAndTailTimer >= 10)
            {
                bodyAndTailTimer = 0;

                bodyInfo_tail.AddEntry(bodyInfo_bottom.CurrentCenter);
                bodyInfo_bottom.AddEntry(bodyInfo_middle.CurrentCenter);
                bodyInfo_middle.AddEntry(bodyInfo_top.CurrentCenter);
                bodyInfo_top.AddEntry(Center);
            }

            // Each segment eases toward the oldest entry in its queue; this also clears any forced
            // rotation, so ForceRotations calls made later in the same Update last only until the
            // next one.
            bodyInfo_tail.Update(elapsedTimeMilliseconds);
            bodyInfo_bottom.Update(elapsedTimeMilliseconds);
            bodyInfo_middle.Update(elapsedTimeMilliseconds);
            bodyInfo_top.Update(elapsedTimeMilliseconds);

            // The hitboxes follow the drawn segment positions, not the queued ones.
            hitbox_top.Teleport(bodyInfo_top.CurrentCenter);
            hitbox_middle.Teleport(bodyInfo_middle.CurrentCenter);
            hitbox_bottom.Teleport(bodyInfo_bottom.CurrentCenter);
            hitbox_tail.Teleport(bodyInfo_tail.CurrentCenter);
        }

        /// <summary>
        /// Fills every queue with a fixed position but leaves CurrentCenter alone, so each segment
        /// moves there on its next Update. Erupt and Malfunction call this every frame to hold the
        /// body in a column.
        /// </summary>
        public void ForceBodyPositions(Vector2 forcedTop, Vector2 forcedMiddle, Vector2 forcedBottom, Vector2 forcedTail)
        {
            bodyAndTailTimer = -32;
            bodyInfo_top.FloodEntries(forcedTop);
            bodyInfo_middle.FloodEntries(forcedMiddle);
            bodyInfo_bottom.FloodEntries(forcedBottom);
            bodyInfo_tail.FloodEntries(forcedTail);
        }

        /// <summary>
        /// Forces a float in radians to each body part
        /// </summary>
        /// <param name="forcedTopRad"></param>
        /// <param name="forcedMiddleRad"></param>
        /// <param name="forcedBottomRad"></param>
        /// <param name="forcedTailRad"></param>
        public void ForceRotations(float forcedTopRad, float forcedMiddleRad, float forcedBottomRad, float forcedTailRad)
        {
            // Each angle holds only until that segment's next Update, which clears the override.
            bodyInfo_top.ForceRotation(forcedTopRad);
            bodyInfo_middle.ForceRotation(forcedMiddleRad);
            bodyInfo_bottom.ForceRotation(forcedBottomRad);
            bodyInfo_tail.ForceRotation(forcedTailRad);
        }

        /// <summary>
        /// Sets CurrentCenter as well as the queues so the segments appear at once instead of
        /// easing over from where they were.
        /// </summary>
        public void TeleportHeadBodyAndTail(Vector2 position)
        {
            center = position;
            bodyInfo_top.FloodEntries(position);
            bodyInfo_top.CurrentCenter = position;

            bodyInfo_middle.FloodEntries(position);
            bodyInfo_middle.CurrentCenter = position;

            bodyInfo_bottom.FloodEntries(position);
            bodyInfo_bottom.CurrentCenter = position;

            bodyInfo_tail.FloodEntries(position);
            bodyInfo_tail.CurrentCenter = position;
        }
        #endregion

        #region Colour

        /// <summary>
        /// Must come after Initialize, which would otherwise put the pink loops back. Any colour
        /// other than pink gets the yellow loops and head row 110; the worm then picks a player
        /// whose reflect type matches.
        /// </summary>
        public void AssignColour(ReflectType reflectType)
        {
            enemyColour = reflectType;
            if (enemyColour == ReflectType.Pink)
                textureCoordY = 0;
            else
            {
                loopingCue_electricity = MIRIZOAudioEngine.CreateLoopingCue("Robo-Worms Yellow Elec Loop", 0f, 0f);
                loopingCue_rumble = MIRIZOAudioEngine.CreateLoopingCue("Robo-Worms Yellow Rumble Loop", 0f, 0f);
                textureCoordY = 110;
            }

            GetNewPlayerTarget_MatchingReflectType(enemyColour);
        }
        #endregion

        #region State
        /// <summary>
        /// True once Center is more than 800 px past any arena edge. For example, with
        /// BossRoom_MaxX at 2000, an X of 2801 counts. Every attack starts 400–480 px outside the
        /// room, inside this margin, so a new attack is not reset at once.
        /// </summary>
        public bool IsReady
        {
            get
            {
                return (Center.X < BossRoom_MinX - READINESS_ARENA_PADDING || Center.X > BossRoom_MaxX + READINESS_ARENA_PADDING ||
                        Center.Y < BossRoom_MinY - READINESS_ARENA_PADDING || Center.Y > BossRoom_MaxY + READINESS_ARENA_PADDING);
            }
        }

        /// <summary>
        /// Will return the head rotation override if it has been set
        /// </summary>
        private float HeadRotation_Rad
        {
            // An override of 0 or more is in degrees; otherwise the angle comes from the eased
            // look-at vector.
            get
            {
                if (headRotationOverride_Deg >= 0)
                    return MathHelper.ToRadians(headRotationOverride_Deg);
                return MIRIZOUtility.Vector2ToRadians(headLookAt);
            }
        }
        #endregion

        /// <summary>
        /// True when no controller is set or the controller is no longer alive.
        /// </summary>
        private bool IsDying
        {
            get
            {
                return (controller == null || !(controller.Alive));
            }
        }

        #region Update
        /// <summary>
        /// Order within each frame: damage, segment chain, look-at, parking reset, mouth animation,
        /// shot timer, burrow effect, then the state logic. Warning phases return before
        /// base.Update.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Contact damage is zero while dying, so the remains cannot hurt the player.
            damage = MIRIZODifficultyEngine.GetValue(B_RoboWormController._damage);
            if (IsDying)
                damage = 0;

            updateBodyAndTail(elapsedTimeMilliseconds);
            // Eased at 0.2 * TimeSpeed, so the head turns toward the player over several frames
            // instead of snapping.
            headLookAt = Vector2.Lerp(headLookAt, MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center), 0.2f * MIRIZOTimeEngine.TimeSpeed);

            #region Default State
            // While parked, the worm is kept at -9999, which is past the 800 px margin. IsReady
            // therefore stays true and this reset repeats every frame until an attack teleports
            // the worm back in.
            if (IsReady)
            {
                //Basic State
                TeleportHeadBodyAndTail(new Vector2(-9999));
                Velocity = Vector2.Zero;
                shotTimer = -1;
                timeBetweenShots = 500;
                shotTimerVariance = 0;
                headRotationOverride_Deg = -1;
                shotSpeed = 16;
                shotVariance = true;
                weight = 1.5f;
                headFrameX = 0;
                BossState = WormState.Ready;
                attackTimer = 0;
                attackPhase = 0;
                stopFX();
            }
            #endregion

            #region Mouth Animation
            // After a shot the mouth moves from frame 0 to 3 in 50 ms steps; fire sets the timer
            // to -16, so frame 0 lasts 66 ms.
            animTimerMouth += elapsedTimeMilliseconds;
            if (animTimerMouth >= 50)
            {
                animTimerMouth = 0;
                mouthFrameX++;

                if (mouthFrameX > 3)
                    mouthFrameX = 3;
            }
            #endregion

            #region Shoot
            //A value greater than or equal to zero means the boss is allowed to fire
            if (shotTimer >= 0)
            {
                // After each shot the reload is timeBetweenShots plus a random 0 to variance-1.
                // For example, 200 and 200 give 200–399 ms.
                shotTimer -= elapsedTimeMilliseconds;

                if (shotTimer <= 0)
                {
                    shotTimer = timeBetweenShots;
                    if (shotTimerVariance > 0)
                        shotTimer += Game1.RandomNumber.Next(0, shotTimerVariance);
                    fire();
                }
            }
            #endregion

            #region FX Updates

            // While the effect runs, rumble volume closes 12.5% of its gap to 0.9 each frame.
            // Every 66 ms, debris spawns 32–95 px around fxPosition, flying along fxDirection
            // turned by -16 to 15 degrees at speed 16–23.
            if (fxDirection.Length() > 0)
            {
                loopingCue_rumble.Volume = MathHelper.Lerp(loopingCue_rumble.Volume, 0.9f, 0.125f);
                fxTimer += elapsedTimeMilliseconds;
                if (fxTimer >= 66)
                {
                    MIRIZOParticleEngine.GetInstance().MakeParticle(fxPosition + MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(32, 96),
                                                 Vector2.Transform(fxDirection, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-16, 16)))) * (float)Game1.RandomNumber.Next(16, 24),
                                                 Weight, new Rectangle(566, Game1.RandomNumber.Next(0, 4) * 44, 44, 44), null, Color.White, 224, 2, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), Game1.RandomNumber.Next(-4, 5), 4, 1, 1, 0,
                                                 false, 0, Game1.RandomNumber.Next(250, 400), true, true);
                    fxTimer = 0;
                }
            }
            else
            {
                // With no direction the rumble is silent and the position goes back to the -9999
                // mark.
                loopingCue_rumble.Volume = 0;
                fxPosition = new Vector2(-9999);
                fxTimer = 0;
            }
            // The rumble loop follows fxPosition, which may be far from the head.
            loopingCue_rumble.Update(fxPosition, 0, loopingCue_rumble.Volume, 15f);
            #endregion

            #region State Updates
            // Ready has no case, so a parked worm only runs the shared code above and base.Update.
            switch (BossState)
            {
                #region Idle Attack
                // Phase 0 holds the worm still with a light camera shake. When the difficulty
                // warning time passes, it plays the crash sound if the burrow effect was running,
                // shakes the camera hard, stops the effect, picks a new player target and moves to
                // phase 1.
                case (WormState.Idle):
                    {
                        loopingCue_electricity.Volume = 0;
                        if (attackPhase == 0)
                        {
                            GameState_Playing.Camera.Shake(8, 0.95f);
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_RoboWormController._idleLeapWarningTime))
                            {
                                if (fxPosition.X > -7777)
                                    MIRIZOAudioEngine.PlaySound("Robo-Worms Crash through ground and wall", Vector2.Lerp(Center, Game1.Camera.Center, 0.6f), 1f, -99, true);
                                GameState_Playing.Camera.Shake(40, 0.95f);
                                stopFX();
                                GetNewPlayerTarget_MatchingReflectType(enemyColour);
                                attackTimer = 0;
                                attackPhase++;
                            }
                            //Especially simple update for phase 0
                            shotTimer = 50;
                            return;
                        }

                        // In flight, the burrow effect starts when the worm falls below the floor
                        // with no effect running, or passes a side wall in its direction of
                        // travel. The side cases do not check fxDirection, so the effect is
                        // restarted at the head every frame while it is beyond a wall.
                        if ((fxDirection.Length() <= 0 && Velocity.Y > 0 && center.Y > BossRoom_MaxY) ||
                            (Velocity.X < 0 && center.X < BossRoom_MinX) ||
                            (Velocity.X > 0 && center.X > BossRoom_MaxX))
                        {
                            // The burrow sound and shake play only when no effect was running, so
                            // they do not repeat every frame.
                            if (fxPosition.X < -7777)
                            {
                                MIRIZOAudioEngine.PlaySound("Robo-Worms Burrow To Ground", Vector2.Lerp(Center, Game1.Camera.Center, 0.5f), 1f, -99, false);
                                Game1.Camera.Shake(32, 0.98f);
                            }

                            startFX(Center, -Velocity);
                        }
                        break;
                    }
                #endregion

                #region TwoWay Attack
                // Works like Idle, but the camera shakes in every phase, the style meter is held
                // during the warning, and the target is not changed when the warning ends.
                case (WormState.TwoWay):
                    {
                        GameState_Playing.Camera.Shake(10, 0.95f);
                        if (attackPhase == 0)
                        {
                            MIRIZOStyleEngine.Persist();
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_RoboWormController._twoWayWarningTime))
                            {
                                if (fxPosition.X > -7777)
                                    MIRIZOAudioEngine.PlaySound("Robo-Worms Crash through ground and wall", Vector2.Lerp(Center, Game1.Camera.Center, 0.6f), 1f, -99, true);
                                GameState_Playing.Camera.Shake(40, 0.95f);
                                stopFX();
                                attackTimer = 0;
                                attackPhase++;
                            }
                            //Especially simple update for phase 0
                            shotTimer = 50;
                            return;
                        }

                        if ((fxDirection.Length() <= 0 && Velocity.Y > 0 && center.Y > BossRoom_MaxY) ||
                            (Velocity.X < 0 && center.X < BossRoom_MinX) ||
                            (Velocity.X > 0 && center.X > BossRoom_MaxX))
                        {
                            if (fxPosition.X < -7777)
                            {
                                MIRIZOAudioEngine.PlaySound("Robo-Worms Burrow To Ground", Vector2.Lerp(Center, Game1.Camera.Center, 0.5f), 1f, -99, false);
                                Game1.Camera.Shake(32, 0.98f);
                            }

                            startFX(Center, -Velocity);
                        }
                        break;
                    }
                #endregion

                #region Erupt Attack

                // Each frame the segments are placed 128, 256, 384 and 512 px below the head in
                // screen coordinates and set to rotation 0. For example, a head at (500, 300) puts
                // the tail at (500, 812).
                case (WormState.Erupt):
                    {
                        //Set the body and tail of the worm to point straight up
                        Vector2 upUnitVector = new Vector2(0, 1);
                        ForceBodyPositions(Center + upUnitVector * 128, Center + upUnitVector * 256, Center + upUnitVector * 384, Center + upUnitVector * 512);
                        ForceRotations(0, 0, 0, 0);

                        if (attackPhase == 0)
                        {
                            MIRIZOStyleEngine.Persist();
                            GameState_Playing.Camera.Shake(10, 0.95f);
                            attackTimer += elapsedTimeMilliseconds;

                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_RoboWormController._eruptWarningTime))
                            {
                                if (fxPosition.X > -7777)
                                    MIRIZOAudioEngine.PlaySound("Robo-Worms Crash through ground and wall", Vector2.Lerp(Center, Game1.Camera.Center, 0.6f), 1f, -99, true);
                                GameState_Playing.Camera.Shake(40, 0.95f);
                                stopFX();
                                GetNewPlayerTarget_MatchingReflectType(enemyColour);
                                attackTimer = 0;
                                attackPhase++;
                            }
                            // During the warning the worm faces the player horizontally and the
                            // head points straight up with rotation 0.
                            if (PlayerTarget.Center.X > Center.X)
                                spriteEffects = SpriteEffects.None;
                            else
                                spriteEffects = SpriteEffects.FlipHorizontally;

                            headRotationOverride_Deg = 0;

                            //Especially simple update for phase 0
                            shotTimer = 50;
                            return;
                        }

                        // After the warning the head follows the player again. While rising more
                        // than two tiles below the floor, the worm is held at -30; once it falls
                        // with its top more than two tiles below the floor, it is sent 9999 below
                        // the floor, past the IsReady margin, so the next frame parks it.
                        headRotationOverride_Deg = -1;
                        if (Velocity.Y < 0 && Center.Y > BossRoom_MaxY + Game1.TileSize * 2)
                            velocity.Y = -30;
                        else if (Velocity.Y > 0 && MinY > BossRoom_MaxY + Game1.TileSize * 2)
                            TeleportHeadBodyAndTail(new Vector2(Center.X, BossRoom_MaxY + 9999));

                        break;
                    }
                #endregion

                #region Malfunction Attack
                // The body is held in the same column as in Erupt. The head rotation eases at 0.15
                // * TimeSpeed toward a new random angle each frame, in -15 to 199 degrees when
                // facing right or 160 to 374 when flipped.
                case (WormState.Malfunction):
                    {
                        loopingCue_electricity.Update(Center, Velocity.Length(), loopingCue_electricity.Volume, 15f);

                        Vector2 upUnitVector = new Vector2(0, 1);
                        ForceBodyPositions(Center + upUnitVector * 128, Center + upUnitVector * 256, Center + upUnitVector * 384, Center + upUnitVector * 512);
                        ForceRotations(0, 0, 0, 0);

                        #region Head Animation
                        // Every 41 ms the head frame moves through 1 to 3; after the warning, two
                        // sparks also fly outward 128–255 px from Center, using texture row 34 for
                        // pink and 17 otherwise.
                        animTimerHead += elapsedTimeMilliseconds;
                        if (animTimerHead >= 41)
                        {
                            animTimerHead = 0;
                            headFrameX++;

                            if (headFrameX > 3)
                                headFrameX = 1;
                            //Spawn some random electrical damage effects
                            if (attackPhase > 0)
                            {
                                Vector2 particleVector = Vector2.Zero;
                                int particleY = 17;
                                if (enemyColour == ReflectType.Pink)
                                    particleY = 34;
                                for (int i = 0; i < 2; i++)
                                {
                                    particleVector = MIRIZOUtility.GetRandomVector2();
                                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center + particleVector * Game1.RandomNumber.Next(128, 256), particleVector * Game1.RandomNumber.Next(10, 20), 0,
                                                                                                             new Rectangle(234, particleY, 6, 17), new Vector2(2, 2), Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(particleVector), 0, 4, 1, Game1.RandomNumber.Next(20, 40), 3, true, 0, -1, false, true);
                                }
                            }
                        }

                        //A random rotation for the head that moves towards the correct direction after a little while
                        if (spriteEffects == SpriteEffects.None)
                            headRotationOverride_Deg = MathHelper.Lerp(headRotationOverride_Deg, Game1.RandomNumber.Next(-15, 200), 0.15f * MIRIZOTimeEngine.TimeSpeed);
                        else
                            headRotationOverride_Deg = MathHelper.Lerp(headRotationOverride_Deg, Game1.RandomNumber.Next(160, 375), 0.15f * MIRIZOTimeEngine.TimeSpeed);
                        #endregion

                        // The warning is silent and suppresses shots. When it ends, the burrow
                        // sound plays only if no effect was running; the effect is then stopped, a
                        // new target is picked and phase 1 begins.
                        if (attackPhase == 0)
                        {
                            MIRIZOStyleEngine.Persist();

                            loopingCue_electricity.Volume = 0;
                            GameState_Playing.Camera.Shake(8, 0.95f);
                            if (PlayerTarget.Center.X > Center.X)
                                spriteEffects = SpriteEffects.None;
                            else
                                spriteEffects = SpriteEffects.FlipHorizontally;

                            //Bullets should generally be suppressed until the boss rises a little
                            shotTimer = 50;

                            attackTimer += elapsedTimeMilliseconds;

                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_RoboWormController._malfunctionWarningTime))
                            {
                                if (fxPosition.X < -7777)
                                {
                                    MIRIZOAudioEngine.PlaySound("Robo-Worms Burrow To Ground", Vector2.Lerp(Center, Game1.Camera.Center, 0.5f), 1f, -99, false);
                                }
                                GameState_Playing.Camera.Shake(40, 0.95f);
                                stopFX();
                                GetNewPlayerTarget_MatchingReflectType(enemyColour);
                                attackTimer = 0;
                                attackPhase++;
                            }
                            return;
                        }
                        else if (attackPhase == 1)
                        {
                            // Rising with shots suppressed; once Velocity.Y climbs above -5, the
                            // worm stops and phase 2 begins.
                            loopingCue_electricity.Volume = 1f;
                            shotTimer = 50;
                            if (Velocity.Y > -5)
                            {
                                Velocity = Vector2.Zero;
                                attackTimer = 0;
                                attackPhase++;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            // The worm hovers in place and picks a new random shot speed every
                            // frame, from the difficulty minimum up to one below the maximum. When
                            // the spam duration ends, it gets a small upward speed of -5 and moves
                            // to phase 3.
                            loopingCue_electricity.Volume = 1f;
                            Velocity = Vector2.Zero;

                            shotSpeed = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(B_RoboWormController._malfunctionShotSpeedMin), MIRIZODifficultyEngine.GetValue(B_RoboWormController._malfunctionShotSpeedMax));

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_RoboWormController._malfunctionSpamDuration))
                            {
                                velocity.Y = -5;
                                attackTimer = 0;
                                attackPhase++;
                            }
                        }
                        else
                        {
                            // Shots stay suppressed. The electricity falls silent once the worm is
                            // falling with its top more than two tiles below the floor, and the
                            // worm parks when it passes the IsReady margin.
                            shotTimer = 50;
                            if (Velocity.Y > 0 && MinY > BossRoom_MaxY + Game1.TileSize * 2)
                                loopingCue_electricity.Volume = 0;
                            else
                                loopingCue_electricity.Volume = 1;
                        }
                        break;
                    }
                #endregion
            }
            #endregion

            // Reached only in flight phases, because every warning phase returns first.
            base.Update(elapsedTimeMilliseconds);
        }
        #endregion

        #region Horror effects

        /// <summary>
        /// Stores the direction normalized, so the debris speed in Update does not depend on the
        /// velocity that was passed in.
        /// </summary>
        void startFX(Vector2 fxPosition, Vector2 fxDirection)
        {
            this.fxPosition = fxPosition;
            this.fxDirection = MIRIZOUtility.SafeNormalize(fxDirection);
        }

        /// <summary>
        /// Clears the effect and puts the -9999 mark into fxPosition, which Update treats as no
        /// effect running.
        /// </summary>
        void stopFX()
        {
            fxDirection = Vector2.Zero;
            fxPosition = new Vector2(-9999);
            fxTimer = 0;
        }

        #endregion

        #region Attack Methods

        /// <summary>
        /// Each shot opens the mouth and fires from MouthCenter along (0, -512) rotated by the head
        /// rotation. A rotation of 180 degrees, as TwoWay sets, fires straight down in screen
        /// coordinates.
        /// </summary>
        void fire()
        {
            if (IsDying)
                return;

            // Opening the mouth together with the -16 timer keeps frame 0 on screen for 66 ms.
            mouthFrameX = 0;
            animTimerMouth = -16;

            //Remove a number of frames until the mouth should close again

            shotVector = Vector2.Transform(new Vector2(0, -512), Matrix.CreateRotationZ(HeadRotation_Rad));


            // The start point and the aim point are both taken from MouthCenter, so the direction
            // comes from the head rotation alone.
            Vector2 shotStartPosition = MouthCenter;
            Vector2 endPosition = MouthCenter + shotVector;
            Vector2 bulletVector = MIRIZOUtility.NormalizedVectorFacingTarget(shotStartPosition, endPosition);

            //If the shot variance is enabled then make the shot very slightly wavy
            if (shotVariance && (shotStartPosition - endPosition).Length() >= 320)
                bulletVector = Vector2.Transform(bulletVector, Matrix.CreateRotationZ(MathHelper.ToRadians((Game1.RandomNumber.Next(-50, 50) * 0.1f))));

            //Speed may be boosted but only for shots not fired during the two-way attack
            float speedBoost = shotSpeed;
            // The random spread is Next(-50, 50) * 0.1, from -5.0 to 4.9 degrees. Outside TwoWay,
            // 0–2 is added to the speed, and any speed is capped at 30: 29 + 2 gives 31, which
            // becomes 30.
            if (BossState != WormState.TwoWay)
                speedBoost += Game1.RandomNumber.Next(0, 3);
            bulletVector *= speedBoost;
            if (bulletVector.Length() > 30)
                bulletVector = MIRIZOUtility.SafeNormalize(bulletVector) * 30;

            // The bullet takes the worm's colour, or is made unreflectable while that cheat is on.
            EB_RoboWorms_LavaBullet newLavaBullet = MIRIZOEntityEngine.MakeGenericEntity<EB_RoboWorms_LavaBullet>(shotStartPosition, bulletVector);
            newLavaBullet.ReflectType = enemyColour;
            if (MIRIZOCheatEngine.UnreflectableBullets)
                newLavaBullet.ReflectType = ReflectType.Unreflectable;
            Enemy.MakeBulletParticle(shotStartPosition, MIRIZOUtility.SafeNormalize(bulletVector), BulletStyle.Blast96, enemyColour);
            MIRIZOAudioEngine.PlaySound("Generic Shoot Round Bullet", Center, 1f, -99, false);
            // TwoWay plays the worm's vocal at 0.875 volume; every other state uses full volume.
            float shotVolume = 1;
            if (BossState == WormState.TwoWay)
                shotVolume = 0.875f;
            if (enemyColour == ReflectType.Yellow)
                MIRIZOAudioEngine.PlaySound("Robo-Worms Yellow Vocal", Center, shotVolume, -99, false);
            else
                MIRIZOAudioEngine.PlaySound("Robo-Worms Pink Vocal", Center, shotVolume, -99, false);
        }

        /// <summary>
        /// Setting a different state resets the phase and timer; setting the same state leaves them
        /// as they are.
        /// </summary>
        WormState BossState
        {
            get { return bossState; }
            set
            {
                //When the boss attack state is changed, reset the attack phase and attack timer
                if (bossState != value)
                {
                    attackPhase = 0;
                    attackTimer = 0;
                }
                bossState = value;
            }
        }

        /// <summary>
        /// Launches from 460 px outside the left or right wall at a random height between 40% and
        /// 80% of the room, moving 18–29 px inward and 12–28 px upward. The effect starts at the
        /// wall, clamped to within one tile outside it, and five steps of vertical travel ahead.
        /// </summary>
        public void Attack_IdleLeap(bool leapFromLeft)
        {
            BossState = WormState.Idle;
            attackPhase = 0;
            attackTimer = 0;
            shotTimer = 100;
            timeBetweenShots = MIRIZODifficultyEngine.GetValue(B_RoboWormController._idleTimeBetweenShots);
            shotTimerVariance = MIRIZODifficultyEngine.GetValue(B_RoboWormController._idleShotTimeVariance);
            shotSpeed = MIRIZODifficultyEngine.GetValue(B_RoboWormController._idleShotSpeed);
            shotVariance = true;

            Vector2 tempVel = new Vector2(Game1.RandomNumber.Next(18, 30), Game1.RandomNumber.Next(-28, -11));
            if (leapFromLeft)
            {
                spriteEffects = SpriteEffects.None;
                TeleportHeadBodyAndTail(new Vector2(BossRoom_MinX - 460, Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.4f), (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.8f))));
            }
            else
            {
                tempVel.X *= -1;
                spriteEffects = SpriteEffects.FlipHorizontally;
                TeleportHeadBodyAndTail(new Vector2(BossRoom_MaxX + 460, Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.4f), (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.8f))));
            }

            velocity = tempVel;


            startFX(new Vector2(MathHelper.Clamp(Center.X, BossRoom_MinX - Game1.TileSize, BossRoom_MaxX + Game1.TileSize), Center.Y + Velocity.Y * 5), Velocity);
        }

        /// <summary>
        /// The head points straight down (180 degrees) with no spread or reload jitter. The launch
        /// speed and weight come from difficulty values (weight is divided by 10), and the worm
        /// starts at 60% of the room's height from the left or 90% from the right.
        /// </summary>
        public void Attack_TwoWay(bool leapFromLeft)
        {
            BossState = WormState.TwoWay;
            headRotationOverride_Deg = 180;
            shotTimer = 50;
            timeBetweenShots = MIRIZODifficultyEngine.GetValue(B_RoboWormController._twoWayTimeBetweenShots);
            shotTimerVariance = 0;
            shotSpeed = MIRIZODifficultyEngine.GetValue(B_RoboWormController._twoWayShotSpeed);
            shotVariance = false;
            weight = (MIRIZODifficultyEngine.GetValue(B_RoboWormController._twoWayWeight) / 10.0f);

            Vector2 tempVel = new Vector2(MIRIZODifficultyEngine.GetValue(B_RoboWormController._twoWayLaunchSpeedHorizontal), -MIRIZODifficultyEngine.GetValue(B_RoboWormController._twoWayLaunchSpeedVertical));
            if (leapFromLeft)
            {
                spriteEffects = SpriteEffects.None;
                TeleportHeadBodyAndTail(new Vector2(BossRoom_MinX - 480, (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.6f)));
            }
            else
            {
                tempVel.X *= -1;
                spriteEffects = SpriteEffects.FlipHorizontally;
                TeleportHeadBodyAndTail(new Vector2(BossRoom_MaxX + 480, (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.9f)));
            }

            velocity = tempVel;
            startFX(new Vector2(MathHelper.Clamp(Center.X, BossRoom_MinX - Game1.TileSize, BossRoom_MaxX + Game1.TileSize), Center.Y + Velocity.Y * 5), Velocity);
        }

        /// <summary>
        /// Without a positionX, the player's X is used. Either value is clamped to 100 px inside
        /// the walls, and the worm starts 440 px below the floor, rising at 30 with the effect one
        /// tile below the floor.
        /// </summary>
        public void Attack_Erupt(float positionX = -1)
        {
            BossState = WormState.Erupt;
            attackPhase = 0;
            attackTimer = 0;
            weight = 2.25f;
            shotTimer = 50;
            timeBetweenShots = MIRIZODifficultyEngine.GetValue(B_RoboWormController._eruptTimeBetweenShots);
            shotTimerVariance = MIRIZODifficultyEngine.GetValue(B_RoboWormController._eruptShotTimeVariance);
            shotSpeed = MIRIZODifficultyEngine.GetValue(B_RoboWormController._eruptShotSpeed);
            shotVariance = true;

            if (positionX < 0)
                positionX = MathHelper.Clamp(PlayerTarget.Center.X, BossRoom_MinX + 100, BossRoom_MaxX - 100);
            else
                positionX = MathHelper.Clamp(positionX, BossRoom_MinX + 100, BossRoom_MaxX - 100);

            TeleportHeadBodyAndTail(new Vector2(positionX, BossRoom_MaxY + 440));
            Velocity = new Vector2(0, -30);

            startFX(new Vector2(Center.X, BossRoom_MaxY + Game1.TileSize), Velocity);
        }

        /// <summary>
        /// Like Erupt, but the worm starts 400 px below the floor with weight 1.6. The shot speed
        /// starts at the difficulty maximum until phase 2 starts picking it at random.
        /// </summary>
        public void Attack_Malfunction(float positionX = -1)
        {
            BossState = WormState.Malfunction;
            attackPhase = 0;
            attackTimer = 0;
            weight = 1.6f;
            shotTimer = 50;

            timeBetweenShots = MIRIZODifficultyEngine.GetValue(B_RoboWormController._malfunctionTimeBetweenShots);
            shotTimerVariance = MIRIZODifficultyEngine.GetValue(B_RoboWormController._malfunctionShotTimeVariance);
            shotSpeed = MIRIZODifficultyEngine.GetValue(B_RoboWormController._malfunctionShotSpeedMax);
            shotVariance = true;

            if (positionX < 0)
                positionX = MathHelper.Clamp(PlayerTarget.Center.X, BossRoom_MinX + 100, BossRoom_MaxX - 100);
            else
                positionX = MathHelper.Clamp(positionX, BossRoom_MinX + 100, BossRoom_MaxX - 100);

            TeleportHeadBodyAndTail(new Vector2(positionX, BossRoom_MaxY + 400));
            Velocity = new Vector2(0, -30);

            startFX(new Vector2(Center.X, BossRoom_MaxY + Game1.TileSize), Velocity);
        }
        #endregion

        /// <summary>
        /// Returns the scale that mirrors an offset across the vertical axis when the sprite is
        /// flipped.
        /// </summary>
        Vector2 GetTransformVector(SpriteEffects spriteEffects)
        {
            if (spriteEffects == SpriteEffects.FlipHorizontally)
                return new Vector2(-1, 1);
            else
                return new Vector2(1, 1);
        }

        /// <summary>
        /// The mouth sits (11, -28) sprite pixels from the head center. Scaled by 4 that is (44,
        /// -112), mirrored in X when flipped and rotated by the head. For example, unflipped at
        /// rotation 0 it is Center + (44, -112).
        /// </summary>
        private Vector2 MouthCenter
        {
            get
            {
                return Center + Vector2.Transform(new Vector2(11, -28) * 4 * GetTransformVector(spriteEffects), Matrix.CreateRotationZ(HeadRotation_Rad));
            }
        }

        /// <summary>
        /// Draws from back to front: tail, bottom, middle, top, head, mouth. Segments alternate the
        /// sign of half the flinch offset, and the head and mouth take the full offset.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(spriteSheet, bodyInfo_tail.CurrentCenter + ShakeVector + FlinchVector * 0.5f, new Rectangle(440, 0, 64, 86), Color.White, bodyInfo_tail.Rotation_Rad,
                                                                                                                        new Vector2(32, 43), 4, spriteEffects, 0);
            spriteBatch.Draw(spriteSheet, bodyInfo_bottom.CurrentCenter + ShakeVector - FlinchVector * 0.5f, new Rectangle(0, 220, 86, 64), Color.White, bodyInfo_bottom.Rotation_Rad,
                                                                                                                        new Vector2(43, 32), 4, spriteEffects, 0);
            spriteBatch.Draw(spriteSheet, bodyInfo_middle.CurrentCenter + ShakeVector + FlinchVector * 0.5f, new Rectangle(0, 220, 86, 64), Color.White, bodyInfo_middle.Rotation_Rad,
                                                                                                                        new Vector2(43, 32), 4, spriteEffects, 0);
            spriteBatch.Draw(spriteSheet, bodyInfo_top.CurrentCenter + ShakeVector - FlinchVector * 0.5f, new Rectangle(0, 220, 86, 64), Color.White, bodyInfo_top.Rotation_Rad,
                                                                                                                        new Vector2(43, 32), 4, spriteEffects, 0);


            //Head
            spriteBatch.Draw(spriteSheet, Center + ShakeVector + FlinchVector, new Rectangle(headFrameX * 110, textureCoordY, 110, 110), Color.White, HeadRotation_Rad,
                                                                                                                             new Vector2(55, 55), 4, spriteEffects, 0);



            //Mouth
            spriteBatch.Draw(spriteSheet, MouthCenter + ShakeVector + FlinchVector, new Rectangle(258 + mouthFrameX * 48, 220, 48, 60), Color.White, HeadRotation_Rad, 
                                                                                                                                new Vector2(24, 30), 4, spriteEffects, 0);

            // Base drawing comes after the worm's own sprites, so anything it draws appears on
            // top.
            base.Draw(spriteBatch);

            // Segment hitboxes are drawn only while the hitbox debug cheat is on.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hitbox_top.Draw(spriteBatch);
                hitbox_middle.Draw(spriteBatch);
                hitbox_bottom.Draw(spriteBatch);
                hitbox_tail.Draw(spriteBatch);
            }
        }

        #region NESTED CLASSES
        /// <summary>
        /// A fixed-length queue of past positions for one segment, plus the segment's drawn center
        /// and rotation.
        /// </summary>
        class WormBodyInfo
        {
            /// <summary>
            /// Any value of 0 or more counts as forced, including 0, which Erupt and Malfunction
            /// use.
            /// </summary>
            float overrideRotation = -1; //If this is beyond -1 the worm will use this in radians instead of the calculated rotation

            /// <summary>
            /// Index 0 holds the oldest position; AddEntry keeps the length fixed.
            /// </summary>
            List<Vector2> centerList = new List<Vector2>();
            public Vector2 CurrentCenter = Vector2.Zero;
            /// <summary>
            /// The center from the last update; the rotation is taken from here toward
            /// CurrentCenter.
            /// </summary>
            Vector2 previousCenter = Vector2.Zero; //For rotation reasons

            /// <summary>
            /// A frameDelay of zero leaves the list empty, and Update's read of index 0 then
            /// throws.
            /// </summary>
            public WormBodyInfo(int frameDelay)
            {
                for (int i = 0; i < frameDelay; i++)
                    centerList.Add(new Vector2(9999));
            }

            public void ForceRotation(float forcedRotationRad)
            {
                overrideRotation = forcedRotationRad;
            }

            /// <summary>
            /// Will return either a forced rotation or the calculated rotation in radians
            /// </summary>
            public float Rotation_Rad
            {
                get 
                {
                    if (overrideRotation >= 0)
                        return overrideRotation;
                    // Without an override, the segment faces the direction it moved during its
                    // last Update.
                    return MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(previousCenter, CurrentCenter));
                }       
            }
            

            /// <summary>
            /// Fills the queue without changing CurrentCenter or the rotation override.
            /// </summary>
            public void Reset(Vector2 resetCenter)
            {
                for (int i = 0; i < centerList.Count; i++)
                    centerList[i] = resetCenter;
            }

            /// <summary>
            /// Adds at the end and removes the front, keeping the length at frameDelay.
            /// </summary>
            public void AddEntry(Vector2 newEntry)
            {
                centerList.Add(newEntry);
                centerList.RemoveAt(0);
            }

            /// <summary>
            /// Makes every frame in the sequential center list equal to the same given position
            /// </summary>
            /// <param name="floodEntry"></param>
            public void FloodEntries(Vector2 floodEntry)
            {
                // Used by ForceBodyPositions and TeleportHeadBodyAndTail; only
                // TeleportHeadBodyAndTail also sets CurrentCenter.
                for (int i = 0; i < centerList.Count; i++)
                {
                    centerList[i] = floodEntry;
                }
            }

            /// <summary>
            /// Clears the forced rotation first, so a forced angle lasts only until the next
            /// update. A TimeSpeed of 1 moves the segment right onto index 0; at 0.5 it moves
            /// halfway.
            /// </summary>
            public void Update(float elapsedTimeMilliseconds)
            {
                overrideRotation = -1;
                previousCenter = CurrentCenter;
                CurrentCenter = Vector2.Lerp(CurrentCenter, centerList[0], 1 * MIRIZOTimeEngine.TimeSpeed);
            }
        }

        enum WormState
        {
            /// <summary>
            /// The parked state: the worm waits at -9999 until an Attack_* method starts an attack.
            /// </summary>
            Ready,
            Idle,                   //The basic mode where the worm shoots a lot and hops along the ground or the ceiling
            TwoWay,                 //Only shoots occasionally, but dives along the ground twice
            Erupt,                  //Only shoots occasionally, and jumps up out of the ground
            Malfunction             //Rises from the ground to shoot upwards laser blasts of random (possibly rapidly shifting) timings and directions
        }
        #endregion
    }
}
