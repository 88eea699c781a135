/*
 * Runs a helicopter boss as a per-frame state machine. Update switches on BossState, and inside
 * each state an attackPhase index and a shared millisecond attackTimer step through approach,
 * warning, attack and cooldown. Along the way it moves the chopper toward targets computed as
 * fractions of the boss room and fires missiles, minigun bullets or a giant missile. Every state
 * change goes through the BossState setter, which clears phase and timer, and every attack ends
 * back in Idle, directly or through a reverse state; Idle's cooldown then calls GetRandomBossState
 * to pick the next attack. After the state logic, base.Update runs, then fourteen hitboxes move to
 * rotated sprite offsets, animation timers advance, and Draw layers regions of one sprite sheet
 * using the same offsets plus shake. Initialize must run before SetBossRoomDimensions, Update or
 * Draw, because it creates the hitboxes and the background helper they use.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    /// <summary>
    /// Boss entity whose Update decides movement, firing and the reflect colour shown on its nose
    /// each frame, while the hitboxes, looping sound and background helper it creates in Initialize
    /// are moved, switched and silenced from here.
    /// </summary>
    public class B_KittyChopper : Boss
    {
        /// <summary>
        /// Loaded in loadContent; every spriteBatch.Draw call in Draw samples a region of this
        /// single texture at scale 4.
        /// </summary>
        Texture2D spriteSheet;

        /// <summary>
        /// The integer values matter: GetRandomBossState draws ints and casts them, so its range 1
        /// to 4 can reach only GiantMissile, Rush, Minigun and FlyOff, and pastBossStates stores
        /// these ints. Reordering members changes which attacks the random pick can produce.
        /// </summary>
        enum ChopperState
        {
            Idle,           //0
            GiantMissile,   //1
            Rush,           //2
            Minigun,        //3
            FlyOff,         //4
            /// <summary>
            /// Set by WasReflected_Perfect and Alert_WasHitByGiantMissile, never by the random
            /// pick.
            /// </summary>
            Reflected,      //5
            /// <summary>
            /// ReverseFlyBy and ReverseMinigun are entered only from the end of Rush or FlyOff,
            /// chosen by a coin flip, and both return to Idle.
            /// </summary>
            ReverseFlyBy,   //6
            ReverseMinigun, //7
        }

        #region Difficulty Values
        /// <summary>
        /// Each difficulty table has four entries read through MIRIZODifficultyEngine.GetValue;
        /// across the entries health rises while warmups shrink. Times are milliseconds compared
        /// against summed elapsedTimeMilliseconds, and speeds are distances per frame scaled by
        /// TimeSpeed. Health is multiplied by BossHealthModifier and truncated, so 3000 with a
        /// modifier of 1.5 gives 4500.
        /// </summary>
        int[] _health = { 2750, 3000, 3250, 3500 };
        int[] _damage = { 10, 10, 10, 10 };

        /// <summary>
        /// Minimum wait in the first Idle phase; the volley also waits until the chopper has
        /// reached its idle spot, so both conditions must hold.
        /// </summary>
        int[] _idleWarmupTime = { 500, 400, 250, 50 };
        public static int[] _idleMissileHealth = { 24, 48, 70, 100 };
        public static int[] _idleMissileHalfSpeedMin = { 12, 12, 12, 17 };
        public static int[] _idleMissileHalfSpeedMax = { 20, 18, 18, 22 };
        /// <summary>
        /// Largest random deflection in degrees for volley missiles; an entry of 0 turns deflection
        /// off, because fireMissile_Immediate rotates the direction only when the value is
        /// positive.
        /// </summary>
        int[] _idleMissileVarianceDeg = { 0, 0, 6, 12 };

        /// <summary>
        /// Volley size is drawn once per volley from these bounds, passing max + 1 as the upper
        /// argument to Next.
        /// </summary>
        int[] _idleMissileCountMin = { 4, 4, 5, 5 };
        int[] _idleMissileCountMax = { 5, 6, 7, 8 };
        /// <summary>
        /// After each volley missile, the wait before the next one is drawn between these two
        /// values.
        /// </summary>
        int[] _idleMissileCooldownMin = { 250, 300, 250, 200 };
        int[] _idleMissileCooldownMax = { 750, 700, 600, 450 };
        int[] _idleCooldownTime = { 250, 250, 250, 100 };

        /// <summary>
        /// When false, every volley missile stays unreflectable, because the switch to a
        /// reflectable next missile sits inside this check.
        /// </summary>
        static bool[] _firesReflectableMissiles = { true, true, true, true };
        /// <summary>
        /// Longest run of unreflectable volley missiles before the next one is forced reflectable.
        /// With 3, missiles one to three can be unreflectable and the fourth is then reflectable.
        /// </summary>
        static int[] _maxConsecUnreflectMissiles = { 3, 3, 4, 4 };
        /// <summary>
        /// Passed to GetRandomBool after each volley shot; a true roll makes the next missile
        /// reflectable before the consecutive cap is reached.
        /// </summary>
        static int[] _unreflectableMissileChance = { 30, 30, 25, 20 };

        /// <summary>
        /// Hold time at full load before the giant missile fires, while the chopper shakes at full
        /// intensity.
        /// </summary>
        int[] _giantMissileWarmup = { 800, 600, 300, 150 };
        /// <summary>
        /// Wait after returning to position; it passes five times faster once no giant missile,
        /// wreckage car or wreckage truck is active.
        /// </summary>
        int[] _giantMissileCooldown = { 4000, 3750, 3750, 3250 };

        /// <summary>
        /// Rush warmup both gates the charge and sets the length of the shake ramp from 0 to 48.
        /// </summary>
        int[] _rushWarmup = { 1000, 800, 600, 250 };
        /// <summary>
        /// On the first charge frame velocity.X is clamped up to the start value, then grows by 1
        /// per frame until the max.
        /// </summary>
        int[] _rushSpeedStart = { 16, 18, 21, 26 };
        int[] _rushSpeedMax = { 18, 20, 24, 29 };

        int[] _minigunWarmup = { 900, 700, 500, 200 };
        /// <summary>
        /// Minimum gap between minigun bullets; each reset adds up to 32 ms of random extra wait.
        /// </summary>
        int[] _minigunBulletCooldown = { 80, 74, 68, 55 };
        int[] _minigunShotSpeedMin = { 16, 18, 20, 24 };
        int[] _minigunShotSpeedMax = { 20, 22, 25, 29 };
        /// <summary>
        /// Length of the firing phase, timed separately from the bullet gap.
        /// </summary>
        int[] _minigunFireDuration = { 1000, 1200, 1400, 1600 };
        int[] _minigunCooldown = { 900, 750, 550, 300 };

        int[] _flyOffWarmup = { 750, 600, 500, 400 };
        int[] _flyOffCooldown = { 350, 250, 150, 100 };

        /// <summary>
        /// Wait after the background helper leaves the room, before Idle.
        /// </summary>
        int[] _bgAttackCooldown = { 600, 300, 300, 250 };
        public static int[] _bgAttackFlyBySpeed = { 50, 50, 50, 50 };
        public static int[] _bgAttackMissileCooldown = { 175, 135, 115, 95 };

        public static int[] _giantMissileHalfSpeed = { 20, 23, 26, 29 };
        public static bool[] _giantMissileSpawnTruck = { false, false, true, true };
        public static int[] _giantMissileCarSpeed = { 15, 16, 17, 22 };
        public static int[] _giantMissileTruckSpeed = { 12, 14, 15, 18 };

        /// <summary>
        /// Leftward travel per frame during ReverseMinigun; together with the room width it sets
        /// how long that pass fires.
        /// </summary>
        int[] _reverseMinigunFlySpeed = { 30, 30, 30, 30 };
        /// <summary>
        /// Gap between reverse-minigun shots; each reset adds up to 64 ms of random extra wait.
        /// </summary>
        int[] _reverseMinigunShotCooldown = { 90, 70, 54, 40 };
        int[] _reverseMinigunShotSpeed = { 10, 11, 12, 16 };
        int[] _reverseMinigunCooldown = { 250, 200, 150, 125 };
        #endregion Difficulty Values

        /// <summary>
        /// Backing field; write through BossState so the phase and timer are cleared on a real
        /// change.
        /// </summary>
        ChopperState bossState = ChopperState.Idle;
        /// <summary>
        /// One millisecond counter reused by every state and phase. ReverseMinigun also uses it as
        /// its shot timer, where it is reset to a negative value.
        /// </summary>
        float attackTimer = 0;
        /// <summary>
        /// Sub-step index inside the current state; each state reads it as 0, 1, 2 and so on, with
        /// its last branch catching every higher value.
        /// </summary>
        int attackPhase = 0;

        /// <summary>
        /// Fourteen hitboxes created in Initialize and teleported every Update after base.Update.
        /// hb_nose also carries the reflect colour previewed for a rush or a giant missile.
        /// </summary>
        EnemyHitbox hb_rotor1, hb_rotor2, hb_rotor3, hb_rotor4, hb_rotor5, hb_rotor6, hb_rotor7,
            hb_rotor8, hb_rotor9, hb_back, hb_bottom, hb_middle, hb_nose, hb_top;

        /// <summary>
        /// Created in Initialize at -9999; ReverseFlyBy starts its sweep, and its position drives
        /// the rotor sound while the chopper is parked.
        /// </summary>
        B_KittyChopper_BGHelper bgChopper;

        /// <summary>
        /// Rotor loop created in Initialize, repositioned each Update and silenced on death.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_rotors;

        /// <summary>
        /// Unreflectable volley missiles fired since the last reflectable one; compared against
        /// _maxConsecUnreflectMissiles.
        /// </summary>
        int unreflectableMissileCounter;
        /// <summary>
        /// Counts down in the Idle volley and up in Minigun. Because the field is shared, whatever
        /// one state leaves behind carries into the other.
        /// </summary>
        float shotTimer;
        /// <summary>
        /// Volley missiles still to fire.
        /// </summary>
        int shotCounter;

        /// <summary>
        /// Slot 0 holds the most recent random pick and slot 1 the one before. Only
        /// GetRandomBossState writes it, so Idle and the reverse states never enter the history;
        /// both slots start at 0.
        /// </summary>
        int[] pastBossStates = new int[2];

        #region Boss States
        /// <summary>
        /// Collision flags are all switched off and weight is 0; position changes come only from
        /// the center and Velocity changes made in Update.
        /// </summary>
        public B_KittyChopper()
        {
            Width = 64;
            Height = 64;
            weight = 0;

            // Health and damage are computed here and again in Initialize from the same tables.
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            knockback = 20;

            alwaysUpdate = true;
            alwaysDraw = true;

            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;

            pointWorth = PointWorth_Boss;
        }

        public override int GetDrawOrder()
        {
            return 190;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_kittyChopper");

            base.loadContent();
        }

        /// <summary>
        /// Clears attackTimer and attackPhase only when the new state differs. Assigning the
        /// current state keeps its progress, which is why Alert_WasHitByGiantMissile and
        /// WasReflected_Perfect clear both themselves.
        /// </summary>
        ChopperState BossState
        {
            get { return bossState; }
            set
            {
                if (bossState != value)
                {
                    attackTimer = 0;
                    attackPhase = 0;
                }

                bossState = value;
            }
        }

        /// <summary>
        /// Returns the state id only when the last two picks are equal, otherwise 0. History {2,2}
        /// gives 2 and {2,3} gives 0; since the one caller draws from 1 upward, a result of 0
        /// excludes nothing.
        /// </summary>
        int StaleBossState
        {
            get
            {
                if (pastBossStates[0] == pastBossStates[1])
                    return pastBossStates[0];

                return 0;
            }
        }

        ChopperState LastBossState { get { return (ChopperState)pastBossStates[0]; } }

        /// <summary>
        /// Draws a state between minState and maxState, avoids repeats in one of two ways, then
        /// pushes the result into pastBossStates.
        /// </summary>
        ChopperState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            ChopperState state = LastBossState;

            // In this mode the draw repeats while it equals StaleBossState. A state may therefore
            // come up twice in a row but not a third time, and the loop has no try limit.
            if (allowRepeats)
            {
                //Generate until the state is different from both previous states
                state = (ChopperState)Game1.RandomNumber.Next(minState, maxState + 1);
                while ((int)state == StaleBossState)
                    state = (ChopperState)Game1.RandomNumber.Next(minState, maxState + 1);
            }
            else
            {
                // state starts equal to the last pick, so at least one draw happens. Redrawing
                // stops when it differs or after 32 tries, so a repeat stays possible. Idle's
                // cooldown uses this with 1 to 4.
                for (int x = 32; state == LastBossState && x > 0; x--)
                    state = (ChopperState)Game1.RandomNumber.Next(minState, maxState + 1);
            }

            // Shift the history before recording, so slot 1 keeps the previous pick.
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)state;

            return state;
        }
        #endregion Boss States

        #region Hitbox Positions
        /// <summary>
        /// Sprite offset (-36,-3) is scaled by 4, the draw scale, rotated with the body and added
        /// to Center plus offsetVector. FlinchVector and ShakeVector are left out, so hitboxes
        /// follow the wobble but not the shake.
        /// </summary>
        Vector2 hbRotorCenter
        {
            get
            {
                //For all hitboxes, first calculate the offset from the cart center to reach the rotor center,
                //then have that offset also "follow" the cart, accounting for its rotation relative to game world space.
                return Center + offsetVector + (Vector2.Transform((new Vector2(-36, -3) * 4), Matrix.CreateRotationZ(rotationRad)));
            }
        }

        /// <summary>
        /// Maps rotor frame 0 to 1, frame 2 to 0.2, and frames 1 and 3 to 0.75, pulling the blade
        /// hitboxes toward the rotor centre as the animated blade shortens. Rotor 1 sits 448 units
        /// out on frame 0 and 89.6 on frame 2.
        /// </summary>
        float hbRotorScaleBasedOnXFrame
        {
            get
            {
                if (rotorAnimFrameX == 0) { return 1f; }
                else if (rotorAnimFrameX == 2) { return 0.2f; }

                return 0.75f;
            }
        }

        /// <summary>
        /// Nine points 28 sprite pixels apart along the rotated blade axis, with rotor 5 at the
        /// centre; each offset is scaled by 4 and by the frame factor.
        /// </summary>
        Vector2 hbPos_Rotor1 { get { return hbRotorCenter + (Vector2.Transform((new Vector2(0, -112) * 4 * hbRotorScaleBasedOnXFrame), Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 hbPos_Rotor2 { get { return hbRotorCenter + (Vector2.Transform((new Vector2(0, -84) * 4 * hbRotorScaleBasedOnXFrame), Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 hbPos_Rotor3 { get { return hbRotorCenter + (Vector2.Transform((new Vector2(0, -56) * 4 * hbRotorScaleBasedOnXFrame), Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 hbPos_Rotor4 { get { return hbRotorCenter + (Vector2.Transform((new Vector2(0, -28) * 4 * hbRotorScaleBasedOnXFrame), Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 hbPos_Rotor5 { get { return hbRotorCenter; } }
        Vector2 hbPos_Rotor6 { get { return hbRotorCenter + (Vector2.Transform((new Vector2(0, 28) * 4 * hbRotorScaleBasedOnXFrame), Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 hbPos_Rotor7 { get { return hbRotorCenter + (Vector2.Transform((new Vector2(0, 56) * 4 * hbRotorScaleBasedOnXFrame), Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 hbPos_Rotor8 { get { return hbRotorCenter + (Vector2.Transform((new Vector2(0, 84) * 4 * hbRotorScaleBasedOnXFrame), Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 hbPos_Rotor9 { get { return hbRotorCenter + (Vector2.Transform((new Vector2(0, 112) * 4 * hbRotorScaleBasedOnXFrame), Matrix.CreateRotationZ(rotationRad))); } }

        /// <summary>
        /// Body hitboxes use fixed sprite offsets times 4, rotated with the chopper and unaffected
        /// by the rotor frame.
        /// </summary>
        Vector2 hbPos_Back { get { return Center + offsetVector + (Vector2.Transform((new Vector2(18, 30) * 4), Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 hbPos_Bottom { get { return Center + offsetVector + (Vector2.Transform((new Vector2(44, -6) * 4), Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 hbPos_Middle { get { return Center + offsetVector + (Vector2.Transform((new Vector2(35, -49) * 4), Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 hbPos_Nose { get { return Center + offsetVector + (Vector2.Transform((new Vector2(41, -90) * 4), Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 hbPos_Top { get { return Center + offsetVector + (Vector2.Transform((new Vector2(4, -4) * 4), Matrix.CreateRotationZ(rotationRad))); } }
        #endregion Hitbox Positions

        /// <summary>
        /// Hitboxes are separate entities, so they are switched off alongside the boss before
        /// base.Deactivate.
        /// </summary>
        public override void Deactivate()
        {
            hb_rotor1.Deactivate();
            hb_rotor2.Deactivate();
            hb_rotor3.Deactivate();
            hb_rotor4.Deactivate();
            hb_rotor5.Deactivate();
            hb_rotor6.Deactivate();
            hb_rotor7.Deactivate();
            hb_rotor8.Deactivate();
            hb_rotor9.Deactivate();
            hb_back.Deactivate();
            hb_bottom.Deactivate();
            hb_middle.Deactivate();
            hb_nose.Deactivate();
            hb_top.Deactivate();

            base.Deactivate();
        }

        public override void Activate()
        {
            hb_rotor1.Activate();
            hb_rotor2.Activate();
            hb_rotor3.Activate();
            hb_rotor4.Activate();
            hb_rotor5.Activate();
            hb_rotor6.Activate();
            hb_rotor7.Activate();
            hb_rotor8.Activate();
            hb_rotor9.Activate();
            hb_back.Activate();
            hb_bottom.Activate();
            hb_middle.Activate();
            hb_nose.Activate();
            hb_top.Deactivate();

            base.Activate();
        }

        #region Rotation & Forward Vector
        /// <summary>
        /// 90 degrees means facing right: forwardVector then points along +X.
        /// </summary>
        float rotationDeg = 90;
        /// <summary>
        /// Wraps once each way: 365 becomes 5 and -10 becomes 350, while exactly 360 is kept.
        /// Values assigned in this class stay between 30 and 160, so one correction is enough.
        /// </summary>
        float RotationDeg
        {
            get { return rotationDeg; }
            set
            {
                rotationDeg = value;
                if (rotationDeg > 360) { rotationDeg -= 360; }
                if (rotationDeg < 0) { rotationDeg += 360; }
            }
        }
        float rotationRad
        {
            get { return MathHelper.ToRadians(RotationDeg); }
        }

        /// <summary>
        /// Rotates (0,-1) by the current angle. At 90 degrees it gives (1,0); at 135 about
        /// (0.71,0.71), right and down on screen; at 60 about (0.87,-0.5), right and up. Missiles,
        /// bullets and the giant missile recoil use it.
        /// </summary>
        Vector2 forwardVector
        {
            get
            {
                return Vector2.Transform((new Vector2(0, -1)), Matrix.CreateRotationZ(rotationRad));
            }
        }
        #endregion Rotation

        #region Cart Target Locations

        /// <summary>
        /// Passes the room bounds on to bgChopper, so Initialize must already have created the
        /// helper.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            bgChopper.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

            // In endless mode a chopper right of the room centre is moved 512 left of MinX, so its
            // Idle approach starts from the left.
            if (GameState_Playing.IsEndlessMode)
            {
                if (Center.X > BossRoom_CenterX)
                    center.X = BossRoom_MinX - 512;
            }
        }

        /// <summary>
        /// Each target is a fraction of the room size. With X 0 to 2000 and Y 0 to 1000, the idle
        /// spot is (180,400).
        /// </summary>
        Vector2 chopper_IdlePosition
        {
            get { return new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.09f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.4f)); }
        }

        /// <summary>
        /// Same spot as idle, so after an Idle cooldown the giant missile approach finishes almost
        /// at once.
        /// </summary>
        Vector2 chopper_GiantMissilePosition
        {
            get { return new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.09f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.4f)); }
        }

        /// <summary>
        /// The rush lane is lower in challenge and endless modes: 70% of the room height instead of
        /// 54%.
        /// </summary>
        Vector2 chopper_RushPosition
        {
            get
            {
                if (GameState_Playing.IsChallengeMode || GameState_Playing.IsEndlessMode)
                    return new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.125f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.7f));
                else
                    return new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.125f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.54f));
            }
        }

        Vector2 chopper_MinigunPosition
        {
            get { return new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.04f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.3f)); }
        }

        /// <summary>
        /// Fractions outside 0 to 1 place this point beyond the room: with the example room it is
        /// (2200,-250), past the right edge and above the top.
        /// </summary>
        Vector2 chopper_FlyOffPosition
        {
            get { return new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 1.1f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, -0.25f)); }
        }

        Vector2 chopper_ReverseMinigunPosition
        {
            get { return new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.075f)); }
        }

        /// <summary>
        /// 1000 units left of MinX at 20% height; the chopper is driven here after a successful
        /// reflect.
        /// </summary>
        Vector2 chopper_ReflectedPosition
        {
            get { return new Vector2(BossRoom_MinX - 1000, MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.2f)); }
        }
        #endregion Cart Target Locations

        /// <summary>
        /// 1 for Yellow and 0 otherwise; Draw multiplies it by 22 to pick the rack overlay column.
        /// The overlay is skipped for Unreflectable, so 0 stands for the other reflect colour.
        /// </summary>
        int NextMissileReflectOverlayTexOffset
        {
            get
            {
                if (nextMissileReflectType == ReflectType.Yellow)
                    return 1;

                return 0;
            }
        }

        #region Update
        public override void Update(float elapsedTimeMilliseconds)
        {
            #region Background Sounds
            // Parked states put the chopper at -9999, and the -7777 test detects that; the rotor
            // loop then follows the background helper instead of the hidden chopper.
            if (bgChopper != null && Center.X < -7777f)
            {
                loopingCue_rotors.Update(bgChopper.Center, Velocity.Length(), 0.925f, 15f);
            }
            else
            {
                loopingCue_rotors.Update(Center, Velocity.Length(), 1f, 15f);
            }
            #endregion Background Sounds

            switch (BossState)
            {
                #region Idle
                case ChopperState.Idle:
                    // A rush charge sets extraUpdates to 1, so each state that can follow one
                    // clears it again.
                    extraUpdates = 0;

                    //Reset movement
                    Velocity = Vector2.Zero;

                    //Reset shooting
                    ReflectType = ReflectType.Unreflectable;
                    hb_nose.ReflectType = ReflectType.Unreflectable;
                    minigunReflectType = ReflectType.Unreflectable;

                    //Reset gfx stuff
                    bgChopper.Teleport(new Vector2(-9999));
                    // Clearing the load also hides the giant missile exhaust, because the exhaust
                    // flag requires a load of at least 0.95.
                    giantMissileLoadedPercent = 0;
                    cockpitAnimFrameX = 0;
                    showAnimatingMinigun = false;

                    //Make the chopper way offscreen to begin approach
                    if (center.X < BossRoom_MinX - 800)
                    {
                        // Any parked position, such as -9999, snaps to 800 left of MinX at idle
                        // height, so a return from offscreen flies in level from the left.
                        center.X = BossRoom_MinX - 800;
                        center.Y = chopper_IdlePosition.Y;
                    }

                    offsetAmount = 96;

                    // Step is 10% of the remaining distance, capped at 20 and scaled by TimeSpeed.
                    // From 500 away it moves 20; from 100 away, 10; from 10 away, 1. Motion slows
                    // near the target until the 2 × TimeSpeed arrival test passes.
                    Vector2 toIdlePos = Vector2.Lerp(Center, chopper_IdlePosition, 0.1f) - Center;
                    if (toIdlePos.Length() > 20) { toIdlePos = MIRIZOUtility.SafeNormalize(toIdlePos) * 20; }
                    center += (toIdlePos * MIRIZOTimeEngine.TimeSpeed);

                    if (attackPhase == 0)
                    {
                        MIRIZOStyleEngine.Persist(); //Prevent style meter decreasing during this time
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer > MIRIZODifficultyEngine.GetValue(_idleWarmupTime))
                        {
                            // attackTimer keeps counting while the chopper is still far away, so a
                            // late arrival starts the volley on the first frame in range.
                            if ((Center - chopper_IdlePosition).Length() < 2 * MIRIZOTimeEngine.TimeSpeed)
                            {
                                shotCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_idleMissileCountMin), MIRIZODifficultyEngine.GetValue(_idleMissileCountMax) + 1);

                                GetNewPlayerTarget(); //Game decides what player will be targeted for homing shots

                                // Volleys begin with an unreflectable loaded missile and a cleared
                                // run count, so the first missile of every volley is
                                // unreflectable.
                                nextMissileReflectType = ReflectType.Unreflectable;
                                unreflectableMissileCounter = 0;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }

                        // Aims toward the targeted player, with the extra arguments -65 and 40
                        // passed to NormalizedVectorFacingTarget. The angle is clamped to 60–140
                        // degrees and eased 3.5% per frame, keeping the nose pointed rightward.
                        RotationDeg = MathHelper.Lerp(RotationDeg, MathHelper.Clamp(MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center, -65, 40))), 60, 140), 0.035f * MIRIZOTimeEngine.TimeSpeed);
                    }
                    else if (attackPhase == 1) //fire missiles
                    {
                        // shotTimer keeps whatever value it had on entering this phase: 0 from
                        // Initialize fires on the first frame, while a positive leftover from
                        // Minigun delays the first missile.
                        shotTimer -= elapsedTimeMilliseconds;
                        if (shotTimer <= 0)
                        {
                            // The jitter lands in RotationDeg before the shot, so it also bends
                            // the missile's path.
                            RotationDeg += Game1.RandomNumber.Next(-3, 3); //this directly affects flight path of shots. 

                            fireMissile_Immediate(MIRIZODifficultyEngine.GetValue(_idleMissileVarianceDeg));
                            shotCounter--;
                            shotTimer = (float)Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_idleMissileCooldownMin), MIRIZODifficultyEngine.GetValue(_idleMissileCooldownMax));

                            if (MIRIZODifficultyEngine.GetValue(_firesReflectableMissiles)) //if missile type can be reflectable
                            {
                                nextMissileReflectType = ReflectType.Unreflectable;
                                unreflectableMissileCounter++;

                                // Skipped after the last missile, so the rack preview ends the
                                // volley unreflectable.
                                if (shotCounter > 0) //missiles remaining
                                {
                                    //Check if new missile type should become reflectable
                                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_unreflectableMissileChance))
                                        || unreflectableMissileCounter >= MIRIZODifficultyEngine.GetValue(_maxConsecUnreflectMissiles))
                                    {
                                        //Reflectable missile is either matching or opposite
                                        nextMissileReflectType = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                        // Worked case with a cap of 3: shots one to three raise
                                        // the count to 3, forcing the fourth to be reflectable and
                                        // resetting the count. A second roll can turn the chosen
                                        // type to the opposite colour.
                                        if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance())) //small chance of opposite
                                            nextMissileReflectType = DetermineReflectType(BulletReflectProperties.OppositePlayer);

                                        unreflectableMissileCounter = 0;
                                    }
                                }
                            }
                        }

                        // Reaching zero moves straight to the cooldown phase with the rack
                        // cleared.
                        if (shotCounter <= 0)
                        {
                            nextMissileReflectType = ReflectType.Unreflectable;

                            attackPhase++;
                            attackTimer = 0;
                        }

                        #region Desperation Attack For Endless or Challenge
                        //In these modes, the player can't easily reach the enemy, so if they
                        //are inside its "nose" they get hit by a big attack after a few ticks.

                        if ((GameState_Playing.IsEndlessMode || GameState_Playing.IsChallengeMode)
                            && (Game1.Player.Center.X < hb_nose.Center.X || Game1.IsCoop && Game1.PlayerTwo.Center.X < hb_nose.Center.X))
                        {
                            // This sum grows only while a player is left of the nose and is not
                            // cleared when they move back, so short visits add up. At 500 ms the
                            // volley is cut short into the cooldown phase.
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 500)
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (Game1.Player is Player_Valentine || Game1.Player is Player_ClawedGirl)
                        {
                            // Outside endless and challenge, only player one is checked for these
                            // two player types, and the chopper leaves through FlyOff instead.
                            if (Game1.Player.Center.X < hb_nose.Center.X)
                            {
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= 500)
                                {
                                    // The setter already clears phase and timer here, since FlyOff
                                    // differs from Idle.
                                    BossState = ChopperState.FlyOff;
                                    attackPhase = 0;
                                    attackTimer = 0;
                                }
                            }
                        }

                        #endregion Desperation Attack For Endless

                        RotationDeg = MathHelper.Lerp(RotationDeg, MathHelper.Clamp(MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center, -65, 40))), 60, 140), 0.035f * MIRIZOTimeEngine.TimeSpeed);
                    }
                    else
                    {
                        // Once the cooldown passes, the next attack is drawn from states 1 to 4
                        // and avoids repeating the last pick.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleCooldownTime))
                        {
                            BossState = GetRandomBossState(1, 4, false);
                        }

                        // A new random target angle is drawn every frame and eased 3%, giving a
                        // restless sway rather than a fixed pose.
                        RotationDeg = MathHelper.Lerp(RotationDeg, (float)Game1.RandomNumber.Next(85, 130), 0.03f * MIRIZOTimeEngine.TimeSpeed);
                    }
                    break;
                #endregion Idle
                #region GiantMissile
                case ChopperState.GiantMissile:
                    // Phase 0 approaches; phase 1 loads; phase 2 holds and fires; phase 3 coasts
                    // from the recoil; the last phase returns and cools down.
                    if (attackPhase == 0)
                    {
                        Vector2 toGiantMissilePos = Vector2.Lerp(Center, chopper_GiantMissilePosition, 0.1f) - Center;
                        if (toGiantMissilePos.Length() > 20) { toGiantMissilePos = MIRIZOUtility.SafeNormalize(toGiantMissilePos) * 20; }
                        center += toGiantMissilePos * MIRIZOTimeEngine.TimeSpeed;

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer > 200)
                        {
                            // The reflect colour is chosen on arrival and stored on hb_nose. Draw
                            // tints the loaded missile with it, and fireGiantMissile copies it
                            // into the missile, so preview and shot match.
                            if ((Center - chopper_GiantMissilePosition).Length() < 2 * MIRIZOTimeEngine.TimeSpeed)
                            {
                                //Assign the reflect type ahead due to preview
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance())) //small chance of opposite
                                    hb_nose.ReflectType = DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                else //chance of matching opponent
                                    hb_nose.ReflectType = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                makeParticle_ReflectWarning(reflectWarningPosition, 3, hb_nose.ReflectType); //Show missile reflect type

                                MIRIZOAudioEngine.PlaySound("Kitty Chopper Big Missile Shoot Warning", Center, 1f, -99f, true);
                                MIRIZOAudioEngine.PlaySound("Kitty Chopper Big Missile Readying to fire", Center);

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }

                        RotationDeg = MathHelper.Lerp(RotationDeg, (float)Game1.RandomNumber.Next(90, 110), 0.03f * MIRIZOTimeEngine.TimeSpeed);
                    }
                    else if (attackPhase == 1)
                    {
                        Vector2 toGiantMissilePos = Vector2.Lerp(Center, chopper_GiantMissilePosition, 0.1f) - Center;
                        if (toGiantMissilePos.Length() > 20) { toGiantMissilePos = MIRIZOUtility.SafeNormalize(toGiantMissilePos) * 20; }
                        center += toGiantMissilePos * MIRIZOTimeEngine.TimeSpeed;

                        // Load grows 0.025 per frame, so a full load takes 40 frames at TimeSpeed
                        // 1. Shake scales with it: half loaded gives 12.
                        giantMissileLoadedPercent += 0.025f * MIRIZOTimeEngine.TimeSpeed;
                        if (giantMissileLoadedPercent >= 1)
                        {
                            giantMissileLoadedPercent = 1;
                            attackPhase++;
                            attackTimer = 0;
                        }

                        ShakeIntensity = 24 * giantMissileLoadedPercent;
                        RotationDeg = MathHelper.Lerp(RotationDeg, (float)Game1.RandomNumber.Next(90, 100), 0.03f * MIRIZOTimeEngine.TimeSpeed);
                    }
                    else if (attackPhase == 2)
                    {
                        // Pinned at full load so the exhaust flag stays on during the hold.
                        giantMissileLoadedPercent = 1;

                        RotationDeg = MathHelper.Lerp(RotationDeg, (float)Game1.RandomNumber.Next(90, 100), 0.03f * MIRIZOTimeEngine.TimeSpeed);

                        attackTimer += elapsedTimeMilliseconds;
                        ShakeIntensity = 24;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_giantMissileWarmup))
                        {
                            // After launch the chopper recoils backward: at about 95 degrees
                            // forward points right, so -30 times forward pushes it left about 30
                            // units per frame.
                            fireGiantMissile();

                            MIRIZOAudioEngine.PlaySound("Kitty Chopper Big Missile Launch", Center, 1f, -99f, true);

                            //Launch chopper in opposite direction
                            Velocity = forwardVector * -30;

                            RotationDeg = 75;

                            ShakeIntensity = 0;
                            // The fired missile already holds its copy of the nose colour, so the
                            // nose can be cleared right away.
                            ReflectType = ReflectType.Unreflectable;
                            hb_nose.ReflectType = ReflectType.Unreflectable;

                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 3)
                    {
                        // Recoil decays 6% per frame at TimeSpeed 1, 30 then 28.2 then 26.5, until
                        // under 2, when it is zeroed. While still moving left faster than 12, the
                        // nose is held near 75 degrees.
                        Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.06f * MIRIZOTimeEngine.TimeSpeed);
                        if (Velocity.Length() < 2)
                        {
                            Velocity = Vector2.Zero;
                            attackPhase++;
                            attackTimer = 0;
                        }

                        //Reposition to back towards giant missile position when near
                        if (Velocity.X < -12)
                            RotationDeg = MathHelper.Lerp(RotationDeg, 75, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                        else
                            RotationDeg = MathHelper.Lerp(RotationDeg, (float)Game1.RandomNumber.Next(80, 120), 0.03f * MIRIZOTimeEngine.TimeSpeed);
                    }
                    else
                    {
                        Vector2 toGiantMissilePos = Vector2.Lerp(Center, chopper_GiantMissilePosition, 0.1f) - Center;
                        if (toGiantMissilePos.Length() > 20) { toGiantMissilePos = MIRIZOUtility.SafeNormalize(toGiantMissilePos) * 20; }
                        center += toGiantMissilePos * MIRIZOTimeEngine.TimeSpeed;

                        RotationDeg = MathHelper.Lerp(RotationDeg, (float)Game1.RandomNumber.Next(80, 120), 0.03f * MIRIZOTimeEngine.TimeSpeed);

                        attackTimer += elapsedTimeMilliseconds;

                        // With no giant missile, car or truck active, the timer gains five times
                        // the elapsed time per frame, so a 4000 ms cooldown passes in about 800
                        // ms.
                        if (MIRIZOEntityEngine.FindAllActive<B_KittyChopper_GiantMissile>().Count <= 0
                            && MIRIZOEntityEngine.FindAllActive<B_KittyChopper_WreckageCar>().Count <= 0
                            && MIRIZOEntityEngine.FindAllActive<B_KittyChopper_WreckageTruck>().Count <= 0)
                            attackTimer += elapsedTimeMilliseconds * 4;

                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_giantMissileCooldown))
                        {
                            BossState = ChopperState.Idle;
                        }
                    }
                    break;
                #endregion GiantMissile
                #region Rush
                // Phases: approach the rush lane, back up 320 units while shaking, charge right at
                // increasing speed, then wait parked and pick a reverse attack.
                case ChopperState.Rush:
                    extraUpdates = 0;

                    if (attackPhase == 0) //approach
                    {
                        // The wobble radius shrinks from 48 to 24 to 12 as the charge approaches,
                        // steadying the chopper.
                        offsetAmount = 48;

                        Vector2 toRushPos = Vector2.Lerp(Center, chopper_RushPosition, 0.1f) - Center;
                        if (toRushPos.Length() > 20) { toRushPos = MIRIZOUtility.SafeNormalize(toRushPos) * 20; }
                        center += toRushPos * MIRIZOTimeEngine.TimeSpeed;

                        attackTimer += elapsedTimeMilliseconds;

                        if (attackTimer > 150)
                        {
                            // As with the giant missile, the nose colour is picked before the
                            // charge and shown by the warning particle; a perfect reflect during
                            // the charge depends on it.
                            if ((Center - chopper_RushPosition).Length() < 2 * MIRIZOTimeEngine.TimeSpeed)
                            {
                                //Assign the reflect type ahead due to preview
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance())) //small chance of opposite
                                    hb_nose.ReflectType = DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                else //chance of matching opponent
                                    hb_nose.ReflectType = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                makeParticle_ReflectWarning(reflectWarningPosition, 3, hb_nose.ReflectType); //Show missile reflect type
                                MIRIZOAudioEngine.PlaySound("Kitty Chopper Charge Warning", Center, 1f, -99f, true);

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }

                        RotationDeg = MathHelper.Lerp(RotationDeg, (float)Game1.RandomNumber.Next(85, 95), 0.03f * MIRIZOTimeEngine.TimeSpeed);
                    }
                    else if (attackPhase == 1)
                    {
                        offsetAmount = 24;

                        // The charge begins 320 units left of the rush spot, so the chopper
                        // visibly pulls back first.
                        Vector2 chargeStartPos = chopper_RushPosition + new Vector2(-320, 0);

                        // Plain 12.5% easing with no speed cap, unlike the approach steps that cap
                        // at 20.
                        center = Vector2.Lerp(Center, chargeStartPos, 0.125f * MIRIZOTimeEngine.TimeSpeed);

                        attackTimer += elapsedTimeMilliseconds;

                        // Shake ramps with warmup progress: with a 1000 ms warmup it is 12 at 250
                        // ms and 48 from 1000 ms on.
                        ShakeIntensity = 48 * MathHelper.Clamp(attackTimer / MIRIZODifficultyEngine.GetValue(_rushWarmup), 0, 1);

                        if (attackTimer > MIRIZODifficultyEngine.GetValue(_rushWarmup))
                        {
                            // Warmup alone is not enough; the chopper must also be within 4 ×
                            // TimeSpeed of the start point. The Y snap makes the charge run level.
                            if ((Center - chargeStartPos).Length() < 4 * MIRIZOTimeEngine.TimeSpeed)
                            {
                                center.Y = chargeStartPos.Y; //snap to correct vertical position.

                                Game1.Camera.Shake(16, 0.98f);
                                attackPhase++;
                                attackTimer = 0;

                                MIRIZOAudioEngine.PlaySound("Kitty Chopper Charge", Center, 1f, -99f, true);
                            }
                        }

                        RotationDeg = MathHelper.Lerp(RotationDeg, (float)Game1.RandomNumber.Next(105, 115), 0.05f * MIRIZOTimeEngine.TimeSpeed);
                    }
                    else if (attackPhase == 2) //charge
                    {
                        offsetAmount = 12;

                        //Charge across screen
                        extraUpdates = 1;
                        ShakeIntensity = 0;
                        // Only the X speed is driven. From 0 the first frame clamps up to the
                        // start value, then it adds 1 per frame: with 16 and 18 that is 16, 17,
                        // 18, 18.
                        velocity.X = MathHelper.Clamp(velocity.X + (1 * MIRIZOTimeEngine.TimeSpeed), MIRIZODifficultyEngine.GetValue(_rushSpeedStart), MIRIZODifficultyEngine.GetValue(_rushSpeedMax));

                        //Flew past to the right of the screen; finish attack
                        if (Center.X - 640 > BossRoom_MaxX)
                        {
                            // Once 640 past the right edge, the nose colour is cleared and the
                            // chopper is parked at -9999.
                            hb_nose.ReflectType = ReflectType.Unreflectable;

                            Velocity = Vector2.Zero;
                            center = new Vector2(-9999);

                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        MIRIZOStyleEngine.Persist(); //Prevent style meter decreasing during this time
                        Velocity = Vector2.Zero;
                        center = new Vector2(-9999);

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 200)
                        {
                            // The chopper is parked at this point, so the next attack starts fresh
                            // from whatever position that state sets.
                            if (MIRIZOUtility.GetRandomBool()) //change to new attack and go back
                            {
                                BossState = ChopperState.ReverseFlyBy;
                            }
                            else
                            {
                                BossState = ChopperState.ReverseMinigun;
                            }
                        }
                    }
                    break;
                #endregion Rush
                #region Minigun
                case ChopperState.Minigun:
                    // Approach runs in every minigun phase, so the chopper keeps settling while it
                    // fires.
                    Vector2 toMinigunPos = Vector2.Lerp(Center, chopper_MinigunPosition, 0.1f) - Center;
                    if (toMinigunPos.Length() > 20) { toMinigunPos = MIRIZOUtility.SafeNormalize(toMinigunPos) * 20; }
                    center += toMinigunPos * MIRIZOTimeEngine.TimeSpeed;

                    offsetAmount = 48;

                    RotationDeg = MathHelper.Lerp(RotationDeg, MathHelper.Clamp(MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center, -65, 40))), 60, 140), 0.05f * MIRIZOTimeEngine.TimeSpeed);

                    //Handle minigun's reflect color
                    minigunReflectAnimTimer += elapsedTimeMilliseconds;
                    // The yellow/purple swap every 125 ms only drives the minigun overlay in Draw;
                    // each bullet gets its own reflect type when fired.
                    if (minigunReflectAnimTimer >= 125)
                    {
                        if (minigunReflectType == ReflectType.Yellow)
                            minigunReflectType = ReflectType.Purple;
                        else
                            minigunReflectType = ReflectType.Yellow;

                        minigunReflectAnimTimer = 0;
                    }

                    if (attackPhase == 0)
                    {
                        showAnimatingMinigun = false;

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer > 200)
                        {
                            //Check if close enough to position, then start minigun effects & transform to minigun sprite
                            if ((Center - chopper_MinigunPosition).Length() < 2 * MIRIZOTimeEngine.TimeSpeed)
                            {
                                // Target chosen once per minigun attack; the aiming above follows
                                // PlayerTarget from then on.
                                GetNewPlayerTarget(); //Game decides what player will be targeted for homing shots

                                MIRIZOAudioEngine.PlaySound("Kitty Chopper Load Minigun", Center);

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                    }
                    else if (attackPhase == 1)
                    {
                        showAnimatingMinigun = true;

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_minigunWarmup))
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        // Counts up, unlike the volley. The reset to −32..0 adds random extra
                        // wait, so with an 80 ms gap shots come roughly 80 to 112 ms apart.
                        shotTimer += elapsedTimeMilliseconds;
                        if (shotTimer > MIRIZODifficultyEngine.GetValue(_minigunBulletCooldown))
                        {
                            // Speed is drawn per bullet. An opposite-colour bullet is slowed to
                            // 70%, so a drawn 20 becomes 14.
                            float minigunBulletSpeed = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_minigunShotSpeedMin), MIRIZODifficultyEngine.GetValue(_minigunShotSpeedMax));
                            ReflectType minigunBulletType = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                            {
                                minigunBulletType = DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                minigunBulletSpeed *= 0.70f; //slower bullets for unreflectable
                            }

                            // Fired from the muzzle toward a point 512 units along forwardVector.
                            // The muzzle is measured from drawCenter, so shake moves the spawn
                            // point.
                            Enemy.FireBullet(minigunSpawnLocation, minigunSpawnLocation + (forwardVector * 512), true, (int)minigunBulletSpeed, BulletStyle.Blast96, minigunBulletType);
                            Game1.Camera.Shake(15, 0.95f);

                            shotTimer = Game1.RandomNumber.Next(-32, 0);
                        }

                        attackTimer += elapsedTimeMilliseconds;
                        // Duration and shot gap are separate timers: 1000 ms at an 80 ms gap
                        // allows roughly nine to twelve bullets.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_minigunFireDuration))
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        showAnimatingMinigun = false;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_minigunCooldown))
                        {
                            BossState = ChopperState.Idle;
                        }
                    }
                    break;
                #endregion Minigun
                #region FlyOff
                case ChopperState.FlyOff:
                    //Always lean way back while in this state
                    offsetAmount = 48;
                    extraUpdates = 0;
                    RotationDeg = MathHelper.Lerp(RotationDeg, (float)Game1.RandomNumber.Next(110, 140), 0.03f * MIRIZOTimeEngine.TimeSpeed);

                    if (attackPhase == 0) //jump to offscreen
                    {
                        // Phase 0 places the chopper on the idle spot in one step rather than
                        // easing there.
                        center = chopper_IdlePosition;
                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 1) //warm up rotors briefly
                    {
                        // Velocity eases 5% per frame toward 8 units per frame aimed at the
                        // fly-off point, a slow lift during warmup.
                        Velocity = Vector2.Lerp(Velocity, MIRIZOUtility.NormalizedVectorFacingTarget(Center, chopper_FlyOffPosition) * 8, 0.05f * MIRIZOTimeEngine.TimeSpeed);

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_flyOffWarmup))
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 2) //start flying
                    {
                        // Target speed rises to 30. Above 28 an extra 5 per frame is added
                        // straight to center, without TimeSpeed scaling.
                        Velocity = Vector2.Lerp(Velocity, MIRIZOUtility.NormalizedVectorFacingTarget(Center, chopper_FlyOffPosition) * 30, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        if (Velocity.Length() > 28)
                        {
                            center += MIRIZOUtility.NormalizedVectorFacingTarget(Center, chopper_FlyOffPosition) * 5; //Further help push cart in direction when vel is high
                        }

                        // Only X is compared, so the phase ends as soon as the chopper passes the
                        // point horizontally.
                        if (Center.X > chopper_FlyOffPosition.X)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        MIRIZOStyleEngine.Persist(); //Prevent style meter decreasing during this time
                        attackTimer += elapsedTimeMilliseconds;

                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_flyOffCooldown))
                        {
                            //change to new attack and go back
                            if (MIRIZOUtility.GetRandomBool())
                                BossState = ChopperState.ReverseFlyBy;
                            else
                                BossState = ChopperState.ReverseMinigun;
                        }
                    }
                    break;
                #endregion FlyOff
                #region ReverseFlyBy
                case ChopperState.ReverseFlyBy:
                    // The chopper stays parked through this state while the helper performs the
                    // attack; the -7777 test moves the rotor sound onto the helper.
                    Velocity = Vector2.Zero;
                    center = new Vector2(-9999);
                    MIRIZOStyleEngine.Persist(); //Prevent style meter decreasing during this time

                    if (attackPhase == 0)
                    {
                        // The sweep starts once, in phase 0.
                        bgChopper.BeginSweep();
                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 1)
                    {
                        // Waits for the helper to leave the room, with no time limit.
                        if (!bgChopper.IsInsideBossRoom)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_bgAttackCooldown))
                        {
                            BossState = ChopperState.Idle;
                        }
                    }
                    break;
                #endregion ReverseFlyBy
                #region ReverseMinigun
                case ChopperState.ReverseMinigun:
                    // The minigun stays shown for the whole state, so its overlay alpha eases in
                    // as the pass begins.
                    showAnimatingMinigun = true;
                    offsetAmount = 64;

                    Velocity = Vector2.Zero;

                    // At 110–160 degrees forward points right and down, behind the chopper's
                    // leftward travel.
                    RotationDeg = MathHelper.Lerp(RotationDeg, (float)Game1.RandomNumber.Next(110, 160), 0.064f * MIRIZOTimeEngine.TimeSpeed);

                    //Handle minigun's reflect color
                    minigunReflectAnimTimer += elapsedTimeMilliseconds;
                    if (minigunReflectAnimTimer >= 125)
                    {
                        if (minigunReflectType == ReflectType.Yellow)
                            minigunReflectType = ReflectType.Purple;
                        else
                            minigunReflectType = ReflectType.Yellow;

                        minigunReflectAnimTimer = 0;
                    }

                    if (attackPhase == 0) //start offscreen
                    {
                        MIRIZOStyleEngine.Persist(); //Prevent style meter decreasing during this time
                        // Starts 512 right of MaxX at 7.5% of the room height.
                        center.X = BossRoom_MaxX + 512;
                        center.Y = chopper_ReverseMinigunPosition.Y;
                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 1) //fly in from the right & fire minigun
                    {
                        // Moves left a fixed distance per frame with Y pinned. Starting at 2512 in
                        // a 0–2000 room, it fires until X reaches 200: about 77 frames at speed
                        // 30.
                        center.X -= MIRIZODifficultyEngine.GetValue(_reverseMinigunFlySpeed) * MIRIZOTimeEngine.TimeSpeed;
                        center.Y = chopper_ReverseMinigunPosition.Y;

                        if (Center.X > MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.1f))
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            // attackTimer acts as the shot timer here, reset to −64..0 after each
                            // shot for an uneven rhythm.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_reverseMinigunShotCooldown))
                            {
                                // Fixed speed; an opposite-colour bullet is cut to 75%, so 12
                                // becomes 9.
                                float minigunBulletSpeed = MIRIZODifficultyEngine.GetValue(_reverseMinigunShotSpeed);
                                ReflectType minigunBulletType = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                {
                                    minigunBulletSpeed *= 0.75f; //slower bullets for unreflectable
                                    minigunBulletType = DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                }

                                Enemy.FireBullet(minigunSpawnLocation, minigunSpawnLocation + (forwardVector * 512), true, (int)minigunBulletSpeed, BulletStyle.Blast96, minigunBulletType);
                                attackTimer = Game1.RandomNumber.Next(-64, 0);
                            }
                        }

                        // The pass ends 640 left of MinX, well clear of the room.
                        if (center.X < BossRoom_MinX - 640)
                        {
                            attackPhase++; attackTimer = 0;
                        }
                    }
                    else //cooldown
                    {
                        MIRIZOStyleEngine.Persist(); //Prevent style meter decreasing during this time
                        center = new Vector2(-9999);
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_reverseMinigunCooldown)) { BossState = ChopperState.Idle; }
                    }
                    break;
                #endregion ReverseMinigun
                #region Reflected
                case ChopperState.Reflected:
                    extraUpdates = 0;
                    // The nose colour is cleared so another perfect reflect cannot trigger while
                    // this sequence plays.
                    hb_nose.ReflectType = ReflectType.Unreflectable;

                    ShakeIntensity = 32;

                    cockpitAnimFrameX = 1;

                    Velocity = Vector2.Zero;

                    if (attackPhase == 0)
                    {
                        offsetAmount = 64;

                        // The step of 56 × TimeSpeed is smaller than the 64 × TimeSpeed arrival
                        // window, and the check runs after each move, so the chopper cannot jump
                        // past the target without triggering.
                        center += MIRIZOUtility.NormalizedVectorFacingTarget(Center, chopper_ReflectedPosition) * 56 * MIRIZOTimeEngine.TimeSpeed;
                        if ((Center - chopper_ReflectedPosition).Length() <= 64 * MIRIZOTimeEngine.TimeSpeed)
                        {
                            MIRIZOAudioEngine.PlayCommonSound_ExplosionLarge(Game1.Camera.Center);

                            // Four explosion trails start just left of the camera view, within 400
                            // units above or below its centre.
                            for (int x = 0; x < 4; x++)
                            {
                                MIRIZOParticleEngine.GetInstance().Make_ExplosionTrail(new Vector2(Game1.Camera.ViewArea.Left - 64,
                                    Game1.Camera.ViewArea.Center.Y + Game1.RandomNumber.Next(-400, 400)), MIRIZOUtility.GetRandomVector2(40, 70) * Game1.RandomNumber.Next(24, 48), false, false);
                            }

                            // Damage is 11% of MaxHealth, truncated: 2750 gives 302.
                            TakeReflectedDamage((int)(MaxHealth * 0.11f), true);

                            Game1.Camera.Shake(80, 0.96f);

                            attackPhase++;
                            attackTimer = 0;
                        }

                        RotationDeg = MathHelper.Lerp(RotationDeg, (float)Game1.RandomNumber.Next(30, 80), 0.075f * MIRIZOTimeEngine.TimeSpeed);
                    }
                    else
                    {
                        MIRIZOStyleEngine.Persist(); //Prevent style meter decreasing during this time
                        center = new Vector2(-9999);
                        // Angle reset to 90 so Idle starts from level.
                        RotationDeg = 90;

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 1000)
                        {
                            BossState = ChopperState.Idle;
                        }
                    }
                    break;
                #endregion Reflected
            }
            // base.Update runs after the state logic so this frame's Velocity is applied. Hitboxes
            // are moved after it, so they match the final position.
            base.Update(elapsedTimeMilliseconds);

            #region Hitboxes
            hb_rotor1.Teleport(hbPos_Rotor1);
            hb_rotor2.Teleport(hbPos_Rotor2);
            hb_rotor3.Teleport(hbPos_Rotor3);
            hb_rotor4.Teleport(hbPos_Rotor4);
            hb_rotor5.Teleport(hbPos_Rotor5);
            hb_rotor6.Teleport(hbPos_Rotor6);
            hb_rotor7.Teleport(new Vector2(-99999));
            hb_rotor8.Teleport(new Vector2(-99999));
            hb_rotor9.Teleport(new Vector2(-99999));
            hb_back.Teleport(hbPos_Back);
            hb_bottom.Teleport(hbPos_Bottom);
            hb_middle.Teleport(hbPos_Middle);
            hb_nose.Teleport(hbPos_Nose);
            hb_top.Teleport(hbPos_Top);
            #endregion Hitboxes

            #region Animation
            rotorAnimTimer += elapsedTimeMilliseconds;
            // Rotor frame cycles 0–3 every 15 ms; the same value picks the rotor sprite column and
            // the blade hitbox scale.
            if (rotorAnimTimer >= 15)
            {
                rotorAnimTimer = 0;
                rotorAnimFrameX++;
                if (rotorAnimFrameX > 3)
                {
                    rotorAnimFrameX = 0;
                }
            }

            #region Cockpit Animation
            cockpitAnimTimer += elapsedTimeMilliseconds;
            if (cockpitAnimTimer >= 300)
            {
                int lastY = cockpitAnimFrameY;
                // Redraws until the row differs from the last. The range must contain more than
                // one row, or the loop never ends.
                while (lastY == cockpitAnimFrameY)
                {
                    cockpitAnimFrameY = Game1.RandomNumber.Next(0, 3);
                }

                cockpitAnimTimer = 0;
            }
            #endregion Cockpit Animation

            // Tail rotor turns 45 degrees per TimeSpeed frame, wrapped back under 360.
            tailRotorRotationDeg += 45 * MIRIZOTimeEngine.TimeSpeed;
            if (tailRotorRotationDeg >= 360) { tailRotorRotationDeg -= 360; }

            #region Giant Missile Exhaust
            giantMissileExhaustAnimTimer += elapsedTimeMilliseconds;
            // Exhaust sprite row cycles 0–2, stepping after more than 25 ms.
            if (giantMissileExhaustAnimTimer > 25)
            {
                giantMissileExhaustAnimFrameY++;
                if (giantMissileExhaustAnimFrameY > 2)
                {
                    giantMissileExhaustAnimFrameY = 0;
                }

                giantMissileExhaustAnimTimer = 0;
            }

            if (showGiantMissileExhaust)
            {
                // While the exhaust shows, a smoke puff spawns every 31 ms near the exhaust, with
                // its velocity rotated by the body angle and scaled by −4 to −15.
                exhaustTimer += elapsedTimeMilliseconds;
                if (exhaustTimer >= 31)
                {
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(GiantMissileExhaustPosition + MIRIZOUtility.GetRandomVector2() * 32, Vector2.Transform((MIRIZOUtility.GetRandomVector2(-10, 10)), Matrix.CreateRotationZ(rotationRad))* -(Game1.RandomNumber.Next(4, 16)), false);
                    exhaustTimer = 0;
                }
            }
            #endregion Giant Missile Exhaust

            minigunAnimTimer += elapsedTimeMilliseconds;
            // Minigun frame toggles between 0 and 1 every 25 ms.
            if (minigunAnimTimer >= 25)
            {
                minigunAnimFrameX++;
                if (minigunAnimFrameX > 1) { minigunAnimFrameX = 0; }

                minigunAnimTimer = 0;
            }

            #region Minigun and Reflect Overlay
            if (showAnimatingMinigun)
            {
                // Overlay alpha eases toward 255 at 20% per frame while the minigun shows and
                // fades at 40% when hidden, so it disappears faster than it appears.
                minigunReflectAlpha = MathHelper.Lerp(minigunReflectAlpha, 255, 0.2f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                minigunReflectAlpha = MathHelper.Lerp(minigunReflectAlpha, 0, 0.4f * MIRIZOTimeEngine.TimeSpeed);
            }
            #endregion Minigun and Reflect Overlay

            #region GiantMissileLoading
            // Load is clamped to 0–1, and the exhaust shows from 0.95 up. Smoke spawning above
            // reads the flag before this update, so it lags one frame.
            giantMissileLoadedPercent = MathHelper.Clamp(giantMissileLoadedPercent, 0, 1);

            if (giantMissileLoadedPercent < 0.95f)
                showGiantMissileExhaust = false;
            else
                showGiantMissileExhaust = true;
            #endregion GiantMissileLoading

            #region Missile Load
            // Rack reload gains 0.05 per frame, taking 20 frames from 0 after a shot.
            // MisslePosition slides the missile from −56 to −76 sprite pixels as it loads.
            missileLoadedPercent = MathHelper.Clamp(missileLoadedPercent + (0.05f * MIRIZOTimeEngine.TimeSpeed), 0, 1);
            #endregion Missile Load

            #region Center Offset
            if (offsetAmount > 0)
            {
                // When the wobble gets within 4 units of its target, a new random target scaled by
                // offsetAmount is picked, and offsetVector eases 10% per frame toward it.
                if ((offsetVector - targetOffsetVector).Length() < 4)
                    targetOffsetVector = MIRIZOUtility.GetRandomVector2() * offsetAmount;

                offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.1f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                offsetVector = Vector2.Lerp(offsetVector, Vector2.Zero, 0.1f);
            }

            #endregion Center Offset

            #endregion Animation
        }
        #endregion Update

        #region Shoot Rocket Missiles
        /// <summary>
        /// Spawn points are measured from drawCenter, so shake and flinch move them, unlike the
        /// hitboxes.
        /// </summary>
        private Vector2 minigunSpawnLocation
        {
            get
            {
                return drawCenter + (Vector2.Transform((new Vector2(68, -66) * 4), Matrix.CreateRotationZ(rotationRad)));
            }
        }

        private Vector2 missileSpawnLocation
        {
            get
            {
                return drawCenter + (Vector2.Transform((new Vector2(76, -86) * 4), Matrix.CreateRotationZ(rotationRad)));
            }
        }

        void fireMissile()
        {
            B_KittyChopper_Missile newMissile = MIRIZOEntityEngine.MakeGenericEntity<B_KittyChopper_Missile>(missileSpawnLocation, forwardVector);

            newMissile.RotationRad = this.rotationRad;
            newMissile.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

            MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", Center);

            Game1.Camera.Shake(16, 0.9f);

            missileLoadedPercent = 0;
        }

        /// <summary>
        /// Deflection is drawn from −varianceDeg to varianceDeg / 2 with integer division: 12 gives
        /// −12..6 and 6 gives −6..3. It leans toward smaller angles, which tilts shots upward when
        /// facing right.
        /// </summary>
        void fireMissile_Immediate(int varianceDeg = 0)
        {
            Vector2 dir = forwardVector;
            if (varianceDeg > 0)
                dir = Vector2.Transform(dir, Matrix.CreateRotationZ(MathHelper.ToRadians((float)Game1.RandomNumber.Next(-varianceDeg, (varianceDeg / 2)))));

            B_KittyChopper_Missile newMissile = MIRIZOEntityEngine.MakeGenericEntity<B_KittyChopper_Missile>(missileSpawnLocation, dir);

            // Missile angle comes from the deflected direction, so the sprite matches its path.
            newMissile.RotationRad = MIRIZOUtility.Vector2ToRadians(dir);
            
            newMissile.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

            // Launched with the type shown on the rack overlay, so the preview always matches the
            // fired missile.
            newMissile.Launch(nextMissileReflectType);

            MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", Center);

            Game1.Camera.Shake(16, 0.9f);

            // The rack empties after every shot and refills over 20 frames.
            missileLoadedPercent = 0;
        }

        /// <summary>
        /// Public collision circle for missiles: a fixed offset from Center that ignores
        /// offsetVector and shake, with a fixed radius of 384.
        /// </summary>
        public Vector2 MissileCollisionCenter
        {
            get
            {
                return Center + (Vector2.Transform((new Vector2(67, -40) * 4), Matrix.CreateRotationZ(rotationRad)));
            }
        }

        public float MissileCollisionRadius
        {
            get
            {
                return 384;
            }
        }

        /// <summary>
        /// A reflected volley missile deals a flat 80 through TakeReflectedDamage.
        /// </summary>
        public void HitByReflectedMissile()
        {
            MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(Center);

            TakeReflectedDamage(80, false);
        }

        private Vector2 giantMissileSpawnLocation
        {
            get
            {
                return drawCenter + (Vector2.Transform((new Vector2(92, -31) * 4), Matrix.CreateRotationZ(rotationRad)));
            }
        }

        /// <summary>
        /// The missile gets the room bounds, the nose colour previewed in phase 0 and a parent link
        /// to this boss. Clearing the load afterward hides the exhaust and snaps the drawn missile
        /// back.
        /// </summary>
        void fireGiantMissile()
        {
            B_KittyChopper_GiantMissile giantMissile = MIRIZOEntityEngine.MakeGenericEntity<B_KittyChopper_GiantMissile>(giantMissileSpawnLocation, forwardVector);

            giantMissile.RotationRad = this.rotationRad;
            giantMissile.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            giantMissile.SetReflectType(hb_nose.ReflectType);
            giantMissile.SetParent(this);
            giantMissile.Launch();

            Game1.Camera.Shake(48, 0.9f);

            giantMissileLoadedPercent = 0;
        }

        /// <summary>
        /// Phase, timer and extraUpdates are cleared here directly, because the setter skips them
        /// when the state is already Reflected.
        /// </summary>
        public void Alert_WasHitByGiantMissile()
        {
            BossState = ChopperState.Reflected;
            attackPhase = 0;
            attackTimer = 0;
            extraUpdates = 0;
        }
        #endregion Shoot Rockets

        #region Get Hit By & Reflect Bullets
        /// <summary>
        /// Both reflect colours are cleared on every call. The reflect counts only during Rush at a
        /// speed of at least 2 with an accurate direction; in Rush only the charge sets Velocity.
        /// Otherwise the method returns without calling the base.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            ReflectType = ReflectType.Unreflectable;
            hb_nose.ReflectType = ReflectType.Unreflectable;

            //Check if bullet impact is good
            if (BossState != ChopperState.Rush || Velocity.Length() < 2 || !MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, Velocity))
                return;

            // Adds 5 lag frames through GameState_Playing before entering Reflected.
            GameState_Playing.GetInstance().AddLagFrames(5);

            BossState = ChopperState.Reflected;
            attackPhase = 0;
            attackTimer = 0;
            // Clears the charge's extraUpdates, which the Reflected state would also reset on its
            // first frame.
            extraUpdates = 0;

            base.WasReflected_Perfect(reflectDirection, player);
        }

        /// <summary>
        /// Plays the hit sound on every damage event, then defers to the base.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Kitty Chopper Get Hit", Center);

            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }
        #endregion Get Hit By Bullets

        #region Die
        /// <summary>
        /// Snaps a parked chopper back near the room so death bullets and the outro appear on
        /// screen, kills all three missile types, dismisses bullets, fires death bullets only on a
        /// player kill, spawns the outro, silences the rotors and calls base.die last.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            //Snap to position, in case of wonky offset
            if (center.X < BossRoom_MinX - 800)
            {
                center.X = BossRoom_MinX - 800;
                center.Y = chopper_IdlePosition.Y;
            }

            //Default
            foreach (B_KittyChopper_Missile b in MIRIZOEntityEngine.FindAllActive<B_KittyChopper_Missile>())
                b.KillMe();

            foreach (B_KittyChopper_GiantMissile b in MIRIZOEntityEngine.FindAllActive<B_KittyChopper_GiantMissile>())
                b.KillMe();

            foreach (B_KittyChopper_BGMissile b in MIRIZOEntityEngine.FindAllActive<B_KittyChopper_BGMissile>())
                b.KillMe();

            Boss.DismissEnemyBullets();

            if (killedByPlayer)
                fireDeathBullets(DeathBulletStyle.GiantBurst, ReflectType.Unreflectable, hbPos_Middle);

            #region Make Outro
            B_KittyChopper_Outro outro = MIRIZOEntityEngine.MakeGenericEntity<B_KittyChopper_Outro>(Center, Vector2.Zero);
            outro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            #endregion 

            loopingCue_rotors.Volume = 0f;

            Game1.Camera.Shake(64, 0.95f);
            base.die(killedByPlayer);
        }
        #endregion Die

        #region Animation

        /// <summary>
        /// Shake and flinch are applied only here, so drawing and spawn points shake while hitboxes
        /// do not.
        /// </summary>
        Vector2 drawCenter { get { return (Center + FlinchVector + offsetVector + ShakeVector); } }
        Vector2 reflectWarningPosition { get { return (drawCenter + (Vector2.Transform((new Vector2(18, -69) * 4), Matrix.CreateRotationZ(rotationRad)))); } }
        Vector2 TailRotorPosition { get { return (drawCenter + (Vector2.Transform((new Vector2(10, 127) * 4), Matrix.CreateRotationZ(rotationRad)))); } }
        Vector2 MissileBayBGPosition { get { return (drawCenter + (Vector2.Transform((new Vector2(75, -80) * 4), Matrix.CreateRotationZ(rotationRad)))); } }
        Vector2 RotorPosition { get { return (drawCenter + (Vector2.Transform((new Vector2(-33, -3) * 4), Matrix.CreateRotationZ(rotationRad)))); } }
        Vector2 CockpitPosition { get { return (drawCenter + (Vector2.Transform((new Vector2(16, -69) * 4), Matrix.CreateRotationZ(rotationRad)))); } }
        /// <summary>
        /// Load 0 gives a Y offset of −56 and load 1 gives −76, in sprite pixels before the scale
        /// of 4.
        /// </summary>
        Vector2 MisslePosition { get { return (drawCenter + (Vector2.Transform((new Vector2(76, -56 - (missileLoadedPercent * 20)) * 4), Matrix.CreateRotationZ(rotationRad)))); } }
        /// <summary>
        /// Exhaust and giant missile slide 32 sprite pixels outward as the load goes from 0 to 1.
        /// </summary>
        Vector2 GiantMissileExhaustPosition { get { return (drawCenter + (Vector2.Transform((new Vector2(60 + (giantMissileLoadedPercent * 32), 5) * 4), Matrix.CreateRotationZ(rotationRad)))); } }
        Vector2 GiantMissilePosition { get { return (drawCenter + (Vector2.Transform((new Vector2(60 + (giantMissileLoadedPercent * 32), -26) * 4), Matrix.CreateRotationZ(rotationRad)))); } }
        Vector2 MinigunPosition { get { return (drawCenter + (Vector2.Transform((new Vector2(69, -46) * 4), Matrix.CreateRotationZ(rotationRad)))); } }

        float tailRotorRotationDeg;

        float rotorAnimTimer;
        float cockpitAnimTimer;

        int rotorAnimFrameX;
        int cockpitAnimFrameX;
        int cockpitAnimFrameY;

        float minigunReflectAnimTimer = 0;
        float minigunReflectAlpha = 0;

        float giantMissileLoadedPercent = 0f;
        float giantMissileExhaustAnimTimer;
        float missileLoadedPercent = 1f;

        float minigunAnimTimer;

        int giantMissileExhaustAnimFrameY;
        int minigunAnimFrameX;

        bool showGiantMissileExhaust;
        bool showAnimatingMinigun;

        ReflectType nextMissileReflectType = ReflectType.Unreflectable;

        Vector2 offsetVector = Vector2.Zero;
        Vector2 targetOffsetVector = Vector2.Zero;
        /// <summary>
        /// Wobble radius set by each state: 96 in Idle, down to 12 in the rush charge.
        /// </summary>
        float offsetAmount = 64;

        ReflectType minigunReflectType = ReflectType.Unreflectable;

        float exhaustTimer = 0;

        /// <summary>
        /// Draw order is back to front: tail rotor, exhaust, giant missile, rack, cockpit, body,
        /// minigun, nose overlay and main rotor. Each part uses its own rotated position and an
        /// origin in sprite pixels at scale 4.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(spriteSheet, TailRotorPosition, new Rectangle(114, 214, 48, 48), Color.White, MathHelper.ToRadians(tailRotorRotationDeg), new Vector2(24, 24), 4, SpriteEffects.None, 0);

            if (showGiantMissileExhaust)
                spriteBatch.Draw(spriteSheet, GiantMissileExhaustPosition, new Rectangle(172, 238 + (giantMissileExhaustAnimFrameY * 30), 30, 30), Color.White, rotationRad, new Vector2(15, 15), 4, SpriteEffects.None, 0);

            spriteBatch.Draw(spriteSheet, GiantMissilePosition, new Rectangle(702, 352, 38, 70), Color.White, rotationRad, new Vector2(19, 40), 4, SpriteEffects.None, 0);
            // The overlay is tinted with the nose colour, and ReflectTextureOffset picks a
            // 70-pixel row, so the previewed giant missile colour shows on the loaded missile.
            spriteBatch.Draw(spriteSheet, GiantMissilePosition, new Rectangle(626, hb_nose.ReflectTextureOffset * 70, 38, 70), hb_nose.ReflectColour, rotationRad, new Vector2(19, 40), 4, SpriteEffects.None, 0);

            spriteBatch.Draw(spriteSheet, MissileBayBGPosition, new Rectangle(707, 422, 22, 20), Color.White, rotationRad, new Vector2(11, 10), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, MisslePosition, new Rectangle(224, 258, 22, 32), Color.White, rotationRad, new Vector2(11, 27), 4, SpriteEffects.None, 0);
            // The rack overlay appears only while the next volley missile is reflectable.
            if (nextMissileReflectType != ReflectType.Unreflectable)
                spriteBatch.Draw(spriteSheet, MisslePosition, new Rectangle(740 + (NextMissileReflectOverlayTexOffset * 22), 268, 22, 32), Color.White, rotationRad, new Vector2(11, 27), 4, SpriteEffects.None, 0);

            spriteBatch.Draw(spriteSheet, CockpitPosition, new Rectangle(398 + (cockpitAnimFrameX * 82), cockpitAnimFrameY * 92, 82, 92), Color.White, rotationRad, new Vector2(41, 46), 4, SpriteEffects.None, 0);

            spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(268, 0, 130, 280), Color.White, rotationRad, new Vector2(37, 124), 4, SpriteEffects.None, 0);

            if (showAnimatingMinigun)
            {
                spriteBatch.Draw(spriteSheet, MinigunPosition, new Rectangle(114 + (minigunAnimFrameX * 28), 262, 28, 52), Color.White, rotationRad, new Vector2(14, 26), 4, SpriteEffects.None, 0);

                int reflectTexOffset = 0;
                if (minigunReflectType == ReflectType.Yellow)
                    reflectTexOffset = 1;

                // Each colour column holds two stacked 52-pixel frames: yellow frame 1 reads from
                // Y = 104 + 52 = 156. Alpha comes from the eased minigunReflectAlpha.
                spriteBatch.Draw(spriteSheet, MinigunPosition, new Rectangle(740, reflectTexOffset * 104 + (minigunAnimFrameX * 52), 28, 52), new Color(255, 255, 255, (int)minigunReflectAlpha), rotationRad, new Vector2(14, 26), 4, SpriteEffects.None, 0);
            }

            // The nose overlay region is stored sideways, 280 by 130, so it is rotated 90 degrees
            // less than the body to line up.
            spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(hb_nose.ReflectTextureOffset * 280, 328, 280, 130), hb_nose.ReflectColour, rotationRad - MathHelper.ToRadians(90), new Vector2(156, 37), 4, SpriteEffects.None, 0);

            // The main rotor is drawn last so it covers the body.
            spriteBatch.Draw(spriteSheet, RotorPosition, new Rectangle(212 + (rotorAnimFrameX * 14), 0, 14, 258), Color.White, rotationRad, new Vector2(10, 129), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);

            // Debug drawing of all fourteen hitboxes when the cheat flag is set.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hb_rotor1.Draw(spriteBatch);
                hb_rotor2.Draw(spriteBatch);
                hb_rotor3.Draw(spriteBatch);
                hb_rotor4.Draw(spriteBatch);
                hb_rotor5.Draw(spriteBatch);
                hb_rotor6.Draw(spriteBatch);
                hb_rotor7.Draw(spriteBatch);
                hb_rotor8.Draw(spriteBatch);
                hb_rotor9.Draw(spriteBatch);
                hb_back.Draw(spriteBatch);
                hb_bottom.Draw(spriteBatch);
                hb_middle.Draw(spriteBatch);
                hb_nose.Draw(spriteBatch);
                hb_top.Draw(spriteBatch);
            }
        }
        #endregion Animation

        #region Initialize
        /// <summary>
        /// Creates the hitboxes and helper before anything dereferences them, then resets reflect,
        /// state and counters. Phase and timer are set explicitly, since the BossState setter
        /// leaves them alone if the state is already Idle.
        /// </summary>
        public override void Initialize()
        {
            nextMissileReflectType = ReflectType.Unreflectable;
            unreflectableMissileCounter = 0;

            hb_rotor1 = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, false);
            hb_rotor2 = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, false);
            hb_rotor3 = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, false);
            hb_rotor4 = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, false);
            hb_rotor5 = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, false);
            hb_rotor6 = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, false);
            hb_rotor7 = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, false);
            hb_rotor8 = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, false);
            hb_rotor9 = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, false);
            hb_back = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, false);
            hb_bottom = MIRIZOEntityEngine.Make_EnemyHitbox(200, 200, this, false);
            hb_middle = MIRIZOEntityEngine.Make_EnemyHitbox(224, 224, this, false);
            hb_nose = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, false);
            hb_top = MIRIZOEntityEngine.Make_EnemyHitbox(192, 192, this, false);

            // The helper is parked at -9999 until ReverseFlyBy starts a sweep.
            bgChopper = MIRIZOEntityEngine.MakeGenericEntity<B_KittyChopper_BGHelper>(new Vector2(-9999), Vector2.Zero);

            offsetAmount = 64;

            giantMissileLoadedPercent = 0f;

            cockpitAnimFrameX = 0;
            ReflectType = ReflectType.Unreflectable;
            hb_nose.ReflectType = ReflectType.Unreflectable;
            minigunReflectType = ReflectType.Unreflectable;

            BossState = ChopperState.Idle;
            attackPhase = 0;
            attackTimer = 0;
            shotCounter = 0;
            shotTimer = 0;

            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);

            loopingCue_rotors = MIRIZOAudioEngine.CreateLoopingCue("Kitty Chopper Helicopter Loop", 0f, 0f);

            // base.Initialize runs last, after every field it might rely on is set.
            base.Initialize();
        }
        #endregion Initialize
    }
}
