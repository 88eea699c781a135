/*
 * Runs one boss phase as a per-frame state machine. Update advances the current ValentineState
 * through numbered attackPhase steps, times each step with attackTimer in milliseconds, and reads
 * per-difficulty tuning arrays. In Idle the boss shrinks, flies to a random spot, grows back and
 * yawns; GetRandomValentineState then picks one of the four attacks, and the two-slot
 * pastBossStates history keeps the last two picks from being chosen again. In one arena level Idle
 * can branch to Taunt instead. Attacks spawn kitty, guppy and squid controller entities and
 * command them, or summon an invader whose weapon the boss catches and fires; die spawns an outro
 * and kills every active controller and squid.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Steamworks;

namespace Bleed_II
{
    /// <summary>
    /// Boss phase driven by a state machine (BossState) and, inside each state, a step counter
    /// (attackPhase) plus a millisecond timer (attackTimer). Every per-difficulty array has four
    /// entries, read through MIRIZODifficultyEngine.GetValue.
    /// </summary>
    public class B_Valentine_PII : B_ValentineBase
    {
        /// <summary>
        /// bossState is only written through the BossState property, so a real change of state also
        /// zeroes attackTimer and attackPhase. attackPhase numbers the step inside the current
        /// state, and attackTimer usually adds up milliseconds within a step. Some steps count it
        /// down, start it negative or use it as a one-shot flag instead.
        /// </summary>
        private ValentineState bossState;
        private float attackTimer;
        private int attackPhase;

        /// <summary>
        /// Health is multiplied by MIRIZODifficultyEngine.BossHealthModifier after the lookup, so
        /// the third entry with a modifier of 1.5 gives a maxHealth of 3900. The constructor and
        /// Initialize both compute it.
        /// </summary>
        private int[] _health = new int[] { 2400, 2500, 2600, 2700 };
        private int[] _damage = new int[] { 10, 10, 10, 10 };

        /// <summary>
        /// _idleMoveCount sets how many shrink-move-grow hops Idle makes before its yawn, one at
        /// every level. _idleMoveHalfSpeed caps the wanted velocity in Idle phases 2 and 3, and
        /// _idlePauseTime is the wait before shrinking starts. _idleCooldown is the pause after
        /// landing, and Taunt phase 0 reuses it as its opening wait.
        /// </summary>
        private int[] _idleMoveCount = new int[] { 1, 1, 1, 1 };
        private int[] _idleMoveHalfSpeed = new int[] { 14, 17, 20, 24 };
        private int[] _idlePauseTime = new int[] { 250, 200, 125, 50 };
        private int[] _idleCooldown = new int[] { 400, 300, 150, 50 };

        /// <summary>
        /// The kitty count goes to every kitty controller and also sets the angle of the extra
        /// ring. The time before smash is the hold in Kitties phase 2, and the extra attack is true
        /// only in the last entry. _kittiesExtraAttackSmashDelay is read only when that flag is
        /// true, and the cooldown ends the attack.
        /// </summary>
        private int[] _kittiesCountPerAttack = new int[] { 5, 6, 7, 6 };
        private int[] _kittiesTimeBeforeSmash = new int[] { 300, 250, 150, 50 };
        private bool[] _kittiesExtraAttack = new bool[] { false, false, false, true };
        private int[] _kittiesExtraAttackSmashDelay = new int[] { 1, 1, 750, 600 };
        private int[] _kittiesCooldown = new int[] { 250, 250, 150, 50 };

        /// <summary>
        /// _guppiesWarmup replaces _guppiesTimeBeforeSmash as the countdown for the first wave of
        /// each attack. _guppiesWaveCount plus a random 0 or 1 gives the number of waves, and
        /// _guppiesSmashWarning is the delay before each smash, adjusted for some player
        /// characters. _guppiesSmashCooldown separates waves and _guppiesCooldown ends the attack.
        /// </summary>
        private int[] _guppiesWarmup = new int[] { 750, 550, 300, 50 };
        private int[] _guppiesWaveCount = new int[] { 1, 2, 2, 3 };
        private int[] _guppiesTimeBeforeSmash = new int[] { 300, 200, 150, 100 };
        private int[] _guppiesSmashWarning = new int[] { 700, 600, 450, 300 };
        private int[] _guppiesSmashCooldown = new int[] { 300, 250, 200, 150 };
        private int[] _guppiesCooldown = new int[] { 500, 400, 200, 50 };

        /// <summary>
        /// _squidsTimeBeforeLaunch is the minimum wait after spawning and also sets the length of
        /// the boss's shake ramp. _squidsCount goes to the squid controller, the launch cooldown
        /// and random flag are passed to Command_LaunchSquids, and _squidsCooldown is the last wait
        /// before Idle.
        /// </summary>
        private int[] _squidsTimeBeforeLaunch = new int[] { 250, 200, 125, 50 };
        private int[] _squidsCount = new int[] { 4, 5, 6, 6 };
        private int[] _squidsLaunchCooldown = new int[] { 275, 225, 175, 125 };
        private bool[] _squidsLaunchRandomly = new bool[] { false, false, true, true };
        private int[] _squidsCooldown = new int[] { 1000, 750, 400, 200 };

        /// <summary>
        /// _invaderWarmup is loaded as a negative attackTimer, so it adds to _invaderShotWarmup
        /// before every shot. _invadershotCount is the number of shots, one fewer with the grenade
        /// launcher, and _invaderChanceOfGrenades picks the weapon. The speed values go to the
        /// rocket bullet and the grenade entity.
        /// </summary>
        private int[] _invaderWarmup = new int[] { 175, 150, 125, 100 };
        private int[] _invadershotCount = new int[] { 2, 2, 3, 4 };
        private int[] _invaderShotWarmup = new int[] { 500, 425, 350, 200 };
        private int[] _invaderRocketHalfSpeed = new int[] { 16, 18, 21, 26 };
        private int[] _invaderShotCooldown = new int[] { 100, 80, 50, 20 };
        private int[] _invaderChanceOfGrenades = new int[] { 0, 20, 40, 50 };
        private int[] _invaderGrenadeSpeed = new int[] { 13, 15, 17, 21 };
        private int[] _invaderCooldown = new int[] { 400, 350, 200, 50 };

        /// <summary>
        /// These arrays are public static, so other types can read them by class name without a
        /// reference to the boss.
        /// </summary>
        public static float[] _kittiesRotSpeedDeg = new float[] { 3.0f, 3.0f, 3.25f, 3.5f };
        public static int[] _kittiesSmashWarning = new int[] { 600, 500, 450, 350 };
        public static int[] _kittiesSmashSpeed = new int[] { 60, 62, 64, 64 };
        public static int[] _guppiesSpaceBetweenGuppies = new int[] { 150, 140, 130, 120 };
        public static int[] _guppiesSafeZoneRadius = new int[] { 300, 275, 250, 225 };
        public static bool[] _guppiesSafeZoneFilled = new bool[] { false, false, false, false };
        public static int[] _guppiesSmashSpeed = new int[] { 160, 165, 170, 175 };
        public static int[] _squidsLaunchWarning = new int[] { 400, 350, 200, 50 };
        public static int[] _squidsMoveHalfSpeed = new int[] { 15, 16, 17, 18 };
        public static float[] _squidsTurnSpeed = new float[] { 0.1f, 0.5f, 0.75f, 1.0f };
        public static int[] _invaderGrenadeBulletCount = new int[] { 5, 6, 7, 8 };
        public static int[] _invaderGrenadeBulletSpeed = new int[] { 8, 9, 10, 12 };

        /// <summary>
        /// Two-slot history of chosen states, stored as ints: slot 0 holds the newest and slot 1
        /// the one before. GetRandomValentineState, the Idle taunt roll and IntroJustFinished shift
        /// or overwrite it. Apart from its starting zeros it never holds Idle.
        /// </summary>
        private int[] pastBossStates = new int[2] { 0, 0 };
        private Vector2 targetPosition = Vector2.Zero;

        /// <summary>
        /// Kitty controllers for player one and, in coop, player two. Kitties phases 1 and 3 poll
        /// them for IsReadyToAttack and Alive, and a null kittyController1 lets both phases move on
        /// at once.
        /// </summary>
        private B_Valentine_PII_KittyController kittyController1;
        private B_Valentine_PII_KittyController kittyController2;

        /// <summary>
        /// Second-ring controllers, created only when _kittiesExtraAttack is true. Each is offset
        /// by half the spacing between kitties and is given a delayed Command_Smash.
        /// </summary>
        private B_Valentine_PII_KittyController kittyController1E;
        private B_Valentine_PII_KittyController kittyController2E;

        private B_Valentine_PII_LilGuppyController guppyController;
        /// <summary>
        /// Holds the value returned by the last guppy SetParameters call so it can be handed to the
        /// next one. -9999 is the starting value, set here and again in Initialize.
        /// </summary>
        private int guppyController_LastSafeZoneX = -9999;

        private B_Valentine_PII_SquidController squidController;

        /// <summary>
        /// invaderWeaponType is the weapon the invader brings in; it is chosen in Invaders phase 0
        /// and picks the floating weapon sprite. armItemType is what the boss holds: it is copied
        /// from invaderWeaponType on the catch and cleared when the weapon is thrown away. It also
        /// picks the arm sprite and hides the hand glow.
        /// </summary>
        private ArmItemType invaderWeaponType;
        private ArmItemType armItemType;

        private float invaderAnimTimer;
        /// <summary>
        /// Range for InvaderDrawScale, which also sets the invader brightness and effect size. Idle
        /// phase 0 resets it to the minimum, and it grows toward the maximum while the weapon is
        /// being caught.
        /// </summary>
        public float INVADER_SCALE_MIN { get { return 3.6f; } }
        public float INVADER_SCALE_MAX { get { return 4.0f; } }
        private float INVADER_BRIGHTNESS_MIN { get { return 128f; } }
        private float INVADER_BRIGHTNESS_MAX { get { return 255f; } }
        private float invaderDrawScale = 4.0f;
        /// <summary>
        /// The setter clamps to 3.6..4.0, so the +0.1 per tick in Invaders phase 2 stops at 4.0
        /// after four ticks from 3.6 at TimeSpeed 1.
        /// </summary>
        public float InvaderDrawScale
        {
            get
            {
                return invaderDrawScale;
            }
            set
            {
                invaderDrawScale = MathHelper.Clamp(value, INVADER_SCALE_MIN, INVADER_SCALE_MAX);
            }
        }
        /// <summary>
        /// Maps the draw scale onto 0..1: 3.6 gives 0, 3.8 gives 0.5 and 4.0 gives 1.
        /// </summary>
        private float InvaderScaledAmount
        {
            get
            {
                return (InvaderDrawScale - INVADER_SCALE_MIN) / (INVADER_SCALE_MAX - INVADER_SCALE_MIN);
            }
        }
        /// <summary>
        /// Lerps 128..255 by the scaled amount. A scale of 3.8 gives 191.5, which InvaderDrawColor
        /// truncates to the grey 191, 191, 191.
        /// </summary>
        private float invaderDrawBrightness
        {
            get
            {
                return MathHelper.Lerp(INVADER_BRIGHTNESS_MIN, INVADER_BRIGHTNESS_MAX, MathHelper.Clamp(InvaderScaledAmount, 0.0f, 1.0f));
            }
        }
        private Color InvaderDrawColor
        {
            get
            {
                return new Color((byte)invaderDrawBrightness, (byte)invaderDrawBrightness, (byte)invaderDrawBrightness);
            }
        }
        private Vector2 invaderPosition = Vector2.Zero;
        private Vector2 invaderWeaponPosition = Vector2.Zero;
        private float invaderRotationRad;
        private float invaderWeaponRotationRad;
        private int invaderAnimFrameX;

        private float invaderPosessedEffectScale = 4.0f;
        /// <summary>
        /// The stored pulse value times the draw scale divided by 4, so a pulse of 4.5 at draw
        /// scale 3.6 renders at 4.05. Only the first, effect layer of the invader and of its weapon
        /// uses this; their main sprites use invaderDrawScale.
        /// </summary>
        private float InvaderPosessedEffectScale
        {
            get
            {
                return this.invaderPosessedEffectScale * (this.InvaderDrawScale / 4.0f);
            }
        }

        /// <summary>
        /// Current and target wobble offsets for the invader and its weapon.
        /// animate_invaderElements eases each current offset toward its target and draws a new
        /// random target once the gap is 12 px or less. Draw adds the current offset to the
        /// position.
        /// </summary>
        private Vector2 invaderFloatOffset = Vector2.Zero;
        private Vector2 invaderTargetFloatOffset = Vector2.Zero;
        private Vector2 invaderWeaponFloatOffset = Vector2.Zero;
        private Vector2 invaderWeaponTargetFloatOffset = Vector2.Zero;

        /// <summary>
        /// The invader and its weapon share the boss's facing: not flipped when isFacingRight,
        /// mirrored otherwise. animate_invaderElements also reads this to choose each spin
        /// direction.
        /// </summary>
        private SpriteEffects invaderAndWeaponSpriteEffects
        {
            get
            {
                if (isFacingRight)
                {
                    return SpriteEffects.None;
                }
                else
                {
                    return SpriteEffects.FlipHorizontally;
                }
            }
        }

        /// <summary>
        /// While true, the weapon draws from frame column 0 and the effect scale keeps pulsing. The
        /// invader's death in Invaders phase 1 sets it false, which switches to column 1 and pins
        /// the effect scale at 1; Idle phase 0 and Initialize set it back.
        /// </summary>
        private bool invaderWeaponIsPossessed = true;
        private int invaderWeaponFrameX
        {
            get
            {
                if (this.invaderWeaponIsPossessed)
                {
                    return 0;
                }

                return 1;
            }
        }

        private MIRIZOAudioEngine.LoopingCue loopingCue_controlField;

        /// <summary>
        /// Shared values whose meaning depends on the state. shotCounter counts the idle hops,
        /// guppy waves or invader shots still to come. shotTimer is the vertical speed of the
        /// falling weapon in Invaders phase 2 and the smoke interval timer in Squids phase 0.
        /// </summary>
        private int shotCounter;
        private float shotTimer;

        /// <summary>
        /// Set during the kitty finish and read by HeadAnimOffsetX to choose the yelling head
        /// frames; Idle phase 0 clears it.
        /// </summary>
        private bool isYelling;

        /// <summary>
        /// Health and damage are read here and read again in Initialize, which recomputes them from
        /// the same arrays. pointWorth and blocksBigShots are set only here.
        /// </summary>
        public B_Valentine_PII() : base()
        {
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);

            blocksBigShots = true;

            pointWorth = 1500;
        }

        /// <summary>
        /// Fills both history slots with Taunt, which keeps the Idle taunt roll from firing until
        /// two attacks have been picked. After the first pick slot 1 still holds Taunt; after the
        /// second pick neither slot does.
        /// </summary>
        public void IntroJustFinished()
        {
            this.pastBossStates[0] = (int)ValentineState.Taunt;
            this.pastBossStates[1] = (int)ValentineState.Taunt;
        }

        /// <summary>
        /// Assigning the current state again changes nothing, but any other state zeroes
        /// attackTimer and attackPhase. So a caller that sets a new state starts it at phase 0,
        /// even if it changed the phase just before.
        /// </summary>
        private ValentineState BossState
        {
            get { return bossState; }
            set
            {
                if (bossState != value)
                {
                    attackTimer = 0.0f;
                    attackPhase = 0;
                }
                bossState = value;
            }
        }
        /// <summary>
        /// Returns the state held in both history slots when they match, otherwise 0, the numeric
        /// value of Idle. After IntroJustFinished it returns Taunt until an attack is picked.
        /// </summary>
        private int StaleBossState
        {
            get
            {
                if (pastBossStates[0] == pastBossStates[1])
                {
                    return pastBossStates[0];
                }

                return 0;
            }
        }
        /// <summary>
        /// The newest history slot cast back to the enum. Before anything is recorded, the zeroed
        /// array makes it Idle.
        /// </summary>
        private ValentineState LastBossState
        {
            get
            {
                return (ValentineState)(this.pastBossStates[0]);
            }
        }
        /// <summary>
        /// Draws states from minState to maxState, with the + 1 making maxState reachable under an
        /// exclusive upper bound, until one differs from both history slots. The starting value
        /// equals slot 0, so at least one draw always happens. At most 32 draws are made, and the
        /// last one is kept even if it repeats. With the range 1..4 and two different recent
        /// attacks, only the other two can come out.
        /// </summary>
        private ValentineState GetRandomValentineState(int minState, int maxState)
        {
            ValentineState previousState = this.LastBossState;
            for (int seekChances = 32; seekChances > 0; seekChances--)
            {
                if (previousState != (ValentineState)this.pastBossStates[0] &&
                        previousState != (ValentineState)this.pastBossStates[1])
                {
                    break;
                }
                previousState = (ValentineState)Game1.RandomNumber.Next(minState, maxState + 1);
            }

            // The pick is pushed into the history, dropping the older entry, before it is returned
            // for the caller to assign to BossState.
            this.pastBossStates[1] = this.pastBossStates[0];
            this.pastBossStates[0] = (int)previousState;
            return previousState;
        }
        //get random target position around the boss, then retry if too close to the boss
        private Vector2 getNewTargetPosition()
        {
            // Picks a point with X between 10% and 90% of the room width and Y between 37.5% and
            // 50% of its height. It retries while X is within 512 px of the boss, and starting
            // from Center forces the first draw. After 32 draws the last one is returned even if
            // it is still close. For a room spanning X 0..2000, X is drawn from 200 up to 1800.
            Vector2 pos = Vector2.Zero;
            pos = Center;

            int LOOP_MAX = 32;
            while (Math.Abs(pos.X - Center.X) < 512f && LOOP_MAX > 0)
            {
                pos.X = Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.1f), (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.9f));
                pos.Y = Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.375f), (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f));

                LOOP_MAX--;
            }

            return pos;
        }

        /// <summary>
        /// Called every frame after the state machine, whether or not the invader is on screen. Its
        /// frame, pulse, wobble and spin therefore keep advancing while it is parked off screen.
        /// </summary>
        private void animate_invaderElements(float elapsedTimeMilliseconds)
        {
            this.invaderAnimTimer += elapsedTimeMilliseconds;
            // Steps through four frames, one every 66 ms. The timer is zeroed rather than reduced,
            // so any overshoot is dropped.
            if (invaderAnimTimer >= 66f)
            {
                this.invaderAnimFrameX++;
                if (this.invaderAnimFrameX > 3)
                {
                    this.invaderAnimFrameX = 0;
                }
                this.invaderAnimTimer = 0.0f;
            }

            // The effect scale eases 15% of the way to 4.0 each tick and snaps back to 4.5 once it
            // is 4.1 or less, which gives a repeating pulse of 4.5, 4.425, 4.361 and so on. When
            // the weapon is unpossessed the scale is forced to 1.0 after the lerp, so it stays at
            // 1.0 until possession returns.
            this.invaderPosessedEffectScale = MathHelper.Lerp(this.invaderPosessedEffectScale, 4.0f, 0.15f * MIRIZOTimeEngine.TimeSpeed);
            if (this.invaderPosessedEffectScale <= 4.1f)
            {
                this.invaderPosessedEffectScale = 4.5f;
            }
            if (this.invaderWeaponIsPossessed == false)
            {
                this.invaderPosessedEffectScale = 1.0f;
            }

            // The invader eases 3.5% toward its wobble target each tick, scaled by TimeSpeed. Once
            // the gap is 12 px or less, a new target is drawn from a random vector scaled by 24.
            // The weapon below follows the same rule with its own offsets.
            invaderFloatOffset = Vector2.Lerp(invaderFloatOffset, this.invaderTargetFloatOffset, 0.035f * MIRIZOTimeEngine.TimeSpeed);
            if ((invaderFloatOffset - this.invaderTargetFloatOffset).Length() <= 12.0f)
            {
                invaderTargetFloatOffset = MIRIZOUtility.GetRandomVector2() * 24f;
            }

            // The invader spins 1.25 degrees per tick and the weapon 1.5 degrees per tick in the
            // opposite direction. Both directions swap when the sprites are mirrored, and both
            // rates are scaled by TimeSpeed.
            if (this.invaderAndWeaponSpriteEffects == SpriteEffects.None)
            {
                this.invaderRotationRad -= MathHelper.ToRadians(1.25f) * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                this.invaderRotationRad += MathHelper.ToRadians(1.25f) * MIRIZOTimeEngine.TimeSpeed;
            }

            invaderWeaponFloatOffset = Vector2.Lerp(invaderWeaponFloatOffset, this.invaderWeaponTargetFloatOffset, 0.035f * MIRIZOTimeEngine.TimeSpeed);
            if ((invaderWeaponFloatOffset - this.invaderWeaponTargetFloatOffset).Length() <= 12.0f)
            {
                this.invaderWeaponTargetFloatOffset = MIRIZOUtility.GetRandomVector2() * 24f;
            }

            if (this.invaderAndWeaponSpriteEffects == SpriteEffects.None)
            {
                this.invaderWeaponRotationRad += MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                this.invaderWeaponRotationRad -= MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed;
            }
        }
        /// <summary>
        /// Draws the weapon twice at the same position and rotation. The effect layer comes first
        /// at InvaderPosessedEffectScale, then the weapon at invaderDrawScale from column
        /// invaderWeaponFrameX, so once possession is lost the effect layer shrinks to scale 1.
        /// Every origin is the centre of its source rectangle, so the weapon spins about its
        /// middle.
        /// </summary>
        private void drawInvaderWeapon(SpriteBatch spriteBatch)
        {
            if (invaderWeaponType == ArmItemType.GrenadeLauncher)
            {
                spriteBatch.Draw(spriteSheet, this.invaderWeaponPosition + this.invaderWeaponFloatOffset, new Rectangle(626, 693, 30, 52), this.InvaderDrawColor, this.invaderWeaponRotationRad, new Vector2(15f, 26f), this.InvaderPosessedEffectScale, this.invaderAndWeaponSpriteEffects, 0f);
                spriteBatch.Draw(spriteSheet, this.invaderWeaponPosition + this.invaderWeaponFloatOffset, new Rectangle(144 + this.invaderWeaponFrameX * 26, 488 + 149, 26, 48), this.InvaderDrawColor, this.invaderWeaponRotationRad, new Vector2(13f, 24f), this.invaderDrawScale, this.invaderAndWeaponSpriteEffects, 0f);
            }
            else
            {
                spriteBatch.Draw(spriteSheet, this.invaderWeaponPosition + this.invaderWeaponFloatOffset, new Rectangle(598, 689, 28, 68), this.InvaderDrawColor, this.invaderWeaponRotationRad, new Vector2(14f, 34f), this.InvaderPosessedEffectScale, this.invaderAndWeaponSpriteEffects, 0f);
                spriteBatch.Draw(spriteSheet, this.invaderWeaponPosition + this.invaderWeaponFloatOffset, new Rectangle(this.invaderWeaponFrameX * 24, 671, 24, 64), this.InvaderDrawColor, this.invaderWeaponRotationRad, new Vector2(12f, 32f), this.invaderDrawScale, this.invaderAndWeaponSpriteEffects, 0f);
            }
        }

        /// <summary>
        /// Creates a kitty controller at the boss centre and gives it the room bounds, the player
        /// to target and the per-attack kitty count. The caller keeps the reference so it can poll
        /// and command it.
        /// </summary>
        private B_Valentine_PII_KittyController makeController_Kitty(Player playerTarget)
        {
            B_Valentine_PII_KittyController controller = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PII_KittyController>(this.Center, Vector2.Zero);
            controller.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);
            controller.SetParameters(playerTarget, MIRIZODifficultyEngine.GetValue(_kittiesCountPerAttack));
            return controller;
        }
        private B_Valentine_PII_LilGuppyController makeController_Guppy()
        {
            B_Valentine_PII_LilGuppyController controller = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PII_LilGuppyController>(Center, Vector2.Zero);
            controller.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);
            // The safe-zone bounds start as the room's X range and are widened by nine tiles on
            // each side in Level_6_arena_1. They are then passed to SetParameters together with
            // the boss X.
            int safeZoneMinX = this.BossRoom_MinX;
            int safeZoneMaxX = this.BossRoom_MaxX;
            if (GameState_Playing.CurrentLevel is Level_6_arena_1)
            {
                safeZoneMinX = safeZoneMinX - (Game1.TileSize * 9);
                safeZoneMaxX = safeZoneMaxX + (Game1.TileSize * 9);
            }
            // The value SetParameters returns is stored and given back on the next spawn, so each
            // guppy controller receives what its predecessor returned.
            this.guppyController_LastSafeZoneX = controller.SetParameters(safeZoneMinX, safeZoneMaxX, (int)this.Center.X, this.guppyController_LastSafeZoneX);

            return controller;
        }
        /// <summary>
        /// Spawns the squid controller two tiles below the boss centre, with the room bounds and
        /// the squid count.
        /// </summary>
        private B_Valentine_PII_SquidController makeController_Squid()
        {
            B_Valentine_PII_SquidController controller = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PII_SquidController>(Center + new Vector2(0.0f, (Game1.TileSize * 2)), Vector2.Zero);
            controller.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);
            controller.SetParameters(MIRIZODifficultyEngine.GetValue(_squidsCount));
            return controller;
        }

        /// <summary>
        /// Resets the boss to a fresh Idle start. It creates the looping cue, recomputes health and
        /// damage, drops the kitty and guppy controller references and resets the safe-zone memory.
        /// BossState is set to Idle and then attackPhase and attackTimer are zeroed directly,
        /// because the property only resets them on a real change of state, and a boss already in
        /// Idle would keep its old step.
        /// </summary>
        public override void Initialize()
        {
            this.loopingCue_controlField = MIRIZOAudioEngine.CreateLoopingCue("Valentine ControlFieldLoop-1", 0f, 0f);

            this.maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            this.damage = MIRIZODifficultyEngine.GetValue(_damage);

            this.armItemType = ArmItemType.None;
            this.isYelling = false;
            this.kittyController1 = null;
            this.kittyController2 = null;
            this.kittyController1E = null;
            this.kittyController2E = null;
            this.guppyController = null;
            this.guppyController_LastSafeZoneX = -9999;

            this.BossState = ValentineState.Idle;
            this.attackPhase = 0;
            this.attackTimer = 0;

            this.shotCounter = 0;
            this.shotTimer = 0.0f;

            //resets drawing code
            base.Initialize();

            //invader doesn't draw until needed
            this.invaderPosition = new Vector2(-9999, -9999);
            this.invaderWeaponPosition = new Vector2(-9999, -9999);
            this.invaderWeaponIsPossessed = true;
        }

        /// <summary>
        /// Each frame: fades the control-field loop, clears extraUpdates and runs one step of the
        /// current state. It then calls base.Update, animates the invader pieces and finally
        /// switches collisions on or off by DrawScale. The collision check comes after the state
        /// step, so a scale change made this frame takes effect at once.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // The loop volume eases 20% per frame toward full while hand_glowScale is above 3, and
            // toward silence otherwise; this ease is not scaled by TimeSpeed. The cue is then
            // updated with the boss centre and speed.
            if (this.hand_glowScale > 3.0f)
            {
                this.loopingCue_controlField.Volume = MathHelper.Lerp(this.loopingCue_controlField.Volume, 1.0f, 0.2f);
            }
            else
            {
                this.loopingCue_controlField.Volume = MathHelper.Lerp(this.loopingCue_controlField.Volume, 0.0f, 0.2f);
            }
            this.loopingCue_controlField.Update(this.Center, this.Velocity.Length(), this.loopingCue_controlField.Volume, 15f);

            // extraUpdates is cleared every frame and set back to 1 only by Idle phases 2 to 4, so
            // it never carries into another state.
            this.extraUpdates = 0;
            // Switch based on the current Boss state //
            switch (this.BossState)
            {
                case ValentineState.Idle:           // RANDOM MOVEMENT AROUND ZONE THEN CHOOSing NEXT PATTERN //
                    #region ValentineState.Idle

                    // Phase 0 runs once per Idle visit. It stops the boss, hides the arm, parks
                    // the invader and weapon at -9999, and restores possession and the minimum
                    // invader scale. It then loads the hop count and calls GetNewPlayerTarget
                    // before moving to phase 1.
                    if (this.attackPhase == 0)
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        this.animate_lookAtPlayer();

                        this.Velocity = Vector2.Zero;
                        this.isYelling = false;

                        this.armDrawType = ArmDrawType.NoDraw;
                        this.armItemType = ArmItemType.None;

                        this.invaderPosition = new Vector2(-9999);
                        this.invaderWeaponPosition = new Vector2(-9999);
                        this.invaderWeaponIsPossessed = true;
                        this.InvaderDrawScale = INVADER_SCALE_MIN;

                        this.shotCounter = MIRIZODifficultyEngine.GetValue(_idleMoveCount);
                        this.GetNewPlayerTarget();

                        this.attackPhase++;
                        this.attackTimer = 0.0f;

                        // In Level_6_arena_1 a random roll may switch to Taunt, but only while
                        // neither history slot holds Taunt. The history is shifted here by hand
                        // because Taunt does not come from GetRandomValentineState. The state
                        // really changes, so the setter starts Taunt at phase 0 despite the
                        // increment above.
                        if (GameState_Playing.CurrentLevel is Level_6_arena_1 == true)
                        {
                            if (this.pastBossStates[0] != (int)ValentineState.Taunt &&
                                this.pastBossStates[1] != (int)ValentineState.Taunt &&
                                 MIRIZOUtility.GetRandomBool(TAUNT_CHANCE) == true)
                            {
                                this.pastBossStates[1] = this.pastBossStates[0];
                                this.pastBossStates[0] = (int)ValentineState.Taunt;
                                this.BossState = ValentineState.Taunt;
                            }
                        }
                    }

                    #endregion

                    #region ValentineState.Idle -- Attack Phase 1
                    else if (this.attackPhase == 1)      // Wait a bit and small hurry on over
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        this.animate_lookAtPlayer();
                        this.Velocity = Vector2.Lerp(this.Velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        this.attackTimer += elapsedTimeMilliseconds;
                        // Once the pause has passed, the boss shrinks by 0.015 per tick until it
                        // reaches the midpoint of SCALE_MAX and SCALE_MIN. Only then is a
                        // destination chosen and the move sound played.
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_idlePauseTime))
                        {
                            this.DrawScale -= 0.015f * MIRIZOTimeEngine.TimeSpeed;

                            if (this.DrawScale <= MathHelper.Lerp(this.SCALE_MAX, this.SCALE_MIN, 0.50f))
                            {
                                this.targetPosition = this.getNewTargetPosition();

                                MIRIZOAudioEngine.PlaySound("Valentine Start Moving", new Vector2?(this.Center));

                                this.attackPhase++;
                                this.attackTimer = 0.0f;
                            }
                        }
                    }
                    #endregion

                    #region ValentineState.Idle -- Attack Phase 2
                    else if (this.attackPhase == 2)
                    {
                        this.extraUpdates = 1;
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        this.animate_lookAtPlayer();

                        this.DrawScale -= 0.015f * MIRIZOTimeEngine.TimeSpeed;

                        // The wanted velocity is 7.5% of the gap to the target, capped at
                        // _idleMoveHalfSpeed. For a 1000 px gap that is 75, which the third
                        // difficulty cuts to 20. The actual velocity then eases 20% toward it,
                        // which smooths changes of direction.
                        Vector2 velocity = Vector2.Lerp(this.Center, this.targetPosition, 0.075f) - this.Center;
                        if (velocity.Length() > MIRIZODifficultyEngine.GetValue(_idleMoveHalfSpeed))
                        {
                            velocity = MIRIZOUtility.SafeNormalize(velocity) * (float)MIRIZODifficultyEngine.GetValue(_idleMoveHalfSpeed);
                        }
                        this.Velocity = Vector2.Lerp(this.Velocity, velocity, 0.20f * MIRIZOTimeEngine.TimeSpeed);

                        Vector2 target = this.Center - this.targetPosition;
                        // Phase 2 ends within 192 px of the target, scaled by TimeSpeed, and the
                        // boss keeps shrinking until then.
                        if (target.Length() < 192f * MIRIZOTimeEngine.TimeSpeed)
                        {
                            this.attackPhase++;
                            this.attackTimer = 0.0f;
                        }
                    }
                    #endregion

                    #region ValentineState.Idle - Attack Phase 3
                    else if (this.attackPhase == 3)      // MOVING TOWARD TARGET POSITION
                    {
                        this.extraUpdates = 1;
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        this.animate_lookAtPlayer();

                        Vector2 velocity = Vector2.Lerp(this.Center, this.targetPosition, 0.075f) - this.Center;
                        if (velocity.Length() > MIRIZODifficultyEngine.GetValue(_idleMoveHalfSpeed))
                        {
                            velocity = MIRIZOUtility.SafeNormalize(velocity) * (float)MIRIZODifficultyEngine.GetValue(_idleMoveHalfSpeed);
                        }
                        this.Velocity = Vector2.Lerp(this.Velocity, velocity, 0.20f * MIRIZOTimeEngine.TimeSpeed);

                        // Phase 3 keeps steering toward the target while growing 0.04 per tick. It
                        // ends when DrawScale reaches SCALE_MAX, whether or not the target was
                        // reached.
                        this.DrawScale += 0.04f * MIRIZOTimeEngine.TimeSpeed;

                        if (this.DrawScale >= this.SCALE_MAX)
                        {
                            // Each full regrowth uses up one hop. With _idleMoveCount at 1 at
                            // every level, the counter reaches 0 on the first pass and the boss
                            // goes on to the cooldown. A larger count would loop back to phase 1
                            // for another shrink and move.
                            this.shotCounter--;

                            if (this.shotCounter <= 0)
                            {
                                this.attackPhase++;
                                this.attackTimer = 0.0f;
                            }
                            else
                            {
                                this.attackPhase = 1;
                                this.attackTimer = 0.0f;
                            }
                        }
                    }
                    #endregion

                    #region ValentineState.Idle - Attack Phase 4
                    else if (this.attackPhase == 4)      // WAIT A BIT BEFORE DOING SOMETHING
                    {
                        this.extraUpdates = 1;
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        this.animate_lookAtPlayer();

                        this.Velocity = Vector2.Lerp(this.Velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_idleCooldown))
                        {
                            // After the cooldown the boss turns to face the room centre, so a boss
                            // left of centre faces right. The yawn animation then starts from row
                            // 3, frame 0.
                            if (this.Center.X < this.BossRoom_CenterX)
                            {
                                this.isFacingRight = true;
                            }
                            else
                            {
                                this.isFacingRight = false;
                            }

                            this.animFrameY = 3;
                            this.animFrameX = 0;
                            this.animTimer = 0.0f;

                            this.attackPhase++;
                            this.attackTimer = 0.0f;
                        }
                    }
                    #endregion

                    #region ValentineState.Idle - Attack Phase 5
                    else if (this.attackPhase == 5)      // STRETCH YAWN
                    {
                        // Plays row 3 from frame 0 and moves on once frame 3 shows, damping and
                        // then clearing any leftover drift.
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 0, 3, 3, 12);
                        this.Velocity = Vector2.Lerp(this.Velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        if (this.animFrameX >= 3)
                        {
                            this.Velocity = Vector2.Zero;

                            this.attackPhase++;
                            this.attackTimer = 0.0f;
                        }
                    }
                    #endregion

                    #region ValentineState.Idle - Attack Phase 6
                    else
                    {
                        this.animFrameX = 3;
                        this.animFrameY = 3;
                        this.animTimer = 0.0f;

                        this.attackTimer += elapsedTimeMilliseconds;
                        // Holds the last yawn frame for 125 ms, then picks an attack from Guppies
                        // to Squids. DrawScale is set to 4.0 here, which is above the 3.95
                        // collision threshold checked after the switch, so the hitboxes come back
                        // for the attack.
                        if (this.attackTimer >= 125f)
                        {
                            this.BossState = this.GetRandomValentineState(1, 4);
                            this.makeAnnouncerSpeak();
                            this.DrawScale = INVADER_SCALE_MAX;
                        }
                    }
                    #endregion
                    break;
                case ValentineState.Guppies:        // DROPS A BUNCH OF MINI BOMBS ESH
                    #region ValentineState.Guppies

                    // Heights as fractions of the room height: groundY at 42.5%, safeY at 37.5%
                    // and idleY at 50%. safeY then becomes the smaller of its own value and the
                    // player's Y; in coop it uses the smaller of the two players' Y values.
                    int groundY = (int)MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.425f);
                    int safeY = (int)MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.375f);
                    int idleY = (int)MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.5f);
                    float playerY = Game1.Player.Center.Y;
                    if (Game1.IsCoop == true)
                    {
                        playerY = Math.Min(Game1.Player.Center.Y, Game1.PlayerTwo.Center.Y);
                    }
                    safeY = (int)Math.Min(playerY, safeY);

                    if (this.attackPhase == 0)          // TAKE THE BACK POSITION //
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);

                        this.hand_showGlow = true;
                        this.armDrawType = ArmDrawType.Front;

                        // The boss faces the room centre from whichever side it is on, with the
                        // arm at ±90° and a matching head frame.
                        if (this.Center.X > this.BossRoom_CenterX)
                        {
                            this.animFrameHeadX = 3;
                            this.armRotationRad = MathHelper.ToRadians(-90.0f);

                            this.isFacingRight = false;
                        }
                        else
                        {
                            this.animFrameHeadX = 4;
                            this.armRotationRad = MathHelper.ToRadians(90.0f);

                            this.isFacingRight = true;
                        }

                        // The wave count gets a random bonus of 0 or 1, so the second difficulty
                        // makes 2 or 3 waves.
                        this.shotCounter = MIRIZODifficultyEngine.GetValue(_guppiesWaveCount) + Game1.RandomNumber.Next(0, 2);

                        MIRIZOAudioEngine.PlaySound("Valentine Zombie Guppies Appear", new Vector2?(Vector2.Lerp(this.Center, Game1.Camera.Center, 0.5f)));

                        this.attackPhase++;
                        this.attackTimer = 0.0f;
                    }
                    else if (this.attackPhase == 1)     // SPAWN THE GUPPIES //
                    {
                        this.guppyController = this.makeController_Guppy();
                        // The new controller is moved to a random X within about 64 px of where it
                        // spawned. Its Y is the smaller of the camera view's top and the room's
                        // MinY, and PositionGuppies is called after the move.
                        this.guppyController.Teleport(new Vector2(this.guppyController.Center.X + Game1.RandomNumber.Next(-64, 64), Math.Min(Game1.Camera.ViewArea.Top, this.BossRoom_MinY)));
                        this.guppyController.PositionGuppies();

                        this.attackPhase++;
                        // Phase 2 counts attackTimer down from this value. A non-zero
                        // targetPosition is still left over from the Idle move before this attack,
                        // so the first wave uses _guppiesWarmup and clears it. Later waves come
                        // back through phase 4 and use _guppiesTimeBeforeSmash.
                        this.attackTimer = MIRIZODifficultyEngine.GetValue(_guppiesTimeBeforeSmash);

                        if (this.targetPosition != Vector2.Zero)
                        {
                            this.attackTimer = MIRIZODifficultyEngine.GetValue(_guppiesWarmup);
                            this.targetPosition = Vector2.Zero;
                        }
                    }
                    else if (this.attackPhase == 2)     // MOVE TO THE FRONT CENTER
                    {
                        // With no controller reference the phase is skipped, which also keeps the
                        // member accesses below from running on null.
                        if (this.guppyController == null)
                        {
                            this.attackPhase++;
                            this.attackTimer = 0.0f;
                        }
                        else
                        {
                            this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);

                            this.hand_showGlow = true;
                            this.armDrawType = ArmDrawType.Front;

                            float endRotation = MathHelper.ToRadians(90.0f);
                            this.animFrameHeadX = 4;
                            if (this.Center.X > this.BossRoom_CenterX)
                            {
                                endRotation *= -1f;
                                this.animFrameHeadX = 3;
                            }
                            this.armRotationRad = MathHelper.Lerp(this.armRotationRad, endRotation, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                            // The boss descends toward groundY only while above it, easing 10% per
                            // tick and snapping to it once within 4 px.
                            if (this.Center.Y < groundY)
                            {
                                this.center.Y = MathHelper.Lerp(this.Center.Y, groundY, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                                if (Math.Abs(this.Center.Y - groundY) < 4f * MIRIZOTimeEngine.TimeSpeed)
                                {
                                    this.center.Y = groundY;
                                }
                            }

                            // The guppy target keeps the controller's own X and sits 96 px above
                            // the hand, so only the vertical gap closes. Each step is 10% of the
                            // gap, capped at 40 px, then scaled by TimeSpeed.
                            Vector2 pos = new Vector2(this.guppyController.Center.X, this.armHandPosition.Y - 96);
                            Vector2 guppyTravel = Vector2.Lerp(this.guppyController.Center, pos, 0.1f * MIRIZOTimeEngine.TimeSpeed) - this.guppyController.Center;
                            if (guppyTravel.Length() >= 40)
                            {
                                guppyTravel = (MIRIZOUtility.SafeNormalize(guppyTravel) * 40);
                            }
                            this.guppyController.Teleport(this.guppyController.Center + guppyTravel * MIRIZOTimeEngine.TimeSpeed);

                            // Both conditions are needed: the guppies must be within 48 px of
                            // their spot and the countdown must have run out. A fast arrival
                            // therefore still waits out the warmup.
                            attackTimer -= elapsedTimeMilliseconds;
                            if ((this.guppyController.Center - pos).Length() < 48f * MIRIZOTimeEngine.TimeSpeed
                                && this.attackTimer <= 0.0f)
                            {
                                MIRIZOAudioEngine.PlaySound("Valentine Zombie Guppies Prepare Slam", new Vector2?(Vector2.Lerp(this.Center, Game1.Camera.Center, 0.5f)));

                                this.attackPhase++;
                                this.attackTimer = 0.0f;
                            }
                        }
                    }
                    else if (this.attackPhase == 3)     // LOWER ARM AND EXPLODE BELOW
                    {
                        if (this.guppyController == null)
                        {
                            this.attackPhase++;
                            this.attackTimer = 0.0f;
                        }
                        else
                        {
                            this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);

                            this.hand_showGlow = true;
                            this.armDrawType = ArmDrawType.Front;

                            // While the warning runs, the arm tilts to 45° toward the room and the
                            // boss eases toward safeY. The guppies follow in steps of up to 24 px
                            // and are scaled up every tick.
                            float endRotation = MathHelper.ToRadians(45.0f);
                            this.animFrameHeadX = 2;
                            if (this.Center.X > this.BossRoom_CenterX)
                            {
                                endRotation *= -1f;
                                this.animFrameHeadX = 0;
                            }
                            this.armRotationRad = MathHelper.Lerp(this.armRotationRad, endRotation, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            this.center.Y = MathHelper.Lerp(this.Center.Y, safeY, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                            Vector2 pos = new Vector2(this.guppyController.Center.X, this.armHandPosition.Y - 96);
                            Vector2 guppyTravel = Vector2.Lerp(this.guppyController.Center, pos, 0.1f * MIRIZOTimeEngine.TimeSpeed) - this.guppyController.Center;
                            if (guppyTravel.Length() >= 24)
                            {
                                guppyTravel = (MIRIZOUtility.SafeNormalize(guppyTravel) * 24);
                            }
                            this.guppyController.Teleport(this.guppyController.Center + guppyTravel * MIRIZOTimeEngine.TimeSpeed);
                            this.guppyController.AllGuppies_ScaleUp();

                            // Sets the warning time before the smash. With a Player_Valentine in
                            // the game it is forced into 850..1100, so the fourth entry of 300
                            // becomes 850. With Player_Plucky as player one, any value below 600
                            // becomes 650. && binds tighter than ||, so player two only counts in
                            // coop.
                            int sSpeed = MIRIZODifficultyEngine.GetValue(_guppiesSmashWarning);
                            if (Game1.Player is Player_Valentine || Game1.IsCoop == true && Game1.PlayerTwo is Player_Valentine)
                            {
                                sSpeed = (int)MathHelper.Clamp(sSpeed, 850, 1100);
                            }
                            if (Game1.Player is Player_Plucky)
                            {
                                if (sSpeed < 600)
                                {
                                    sSpeed = 650;
                                }
                            }

                            this.attackTimer += elapsedTimeMilliseconds;
                            if (this.attackTimer >= sSpeed)
                            {
                                this.makeParticle_HandSmoke();

                                MIRIZOAudioEngine.PlaySound("Valentine Zombie Guppies Slam Down", new Vector2?(Vector2.Lerp(this.Center, Game1.Camera.Center, 0.5f)), 1.0f, -99.0f, true);

                                // After Command_Smash the reference is dropped; die still reaches
                                // this controller through its FindAllActive sweep.
                                this.guppyController.Command_Smash();
                                this.guppyController = null;

                                // The last wave jumps to phase 99, which lands in the final else
                                // branch. Otherwise phase 4 waits out the cooldown and returns to
                                // phase 1 to spawn the next wave.
                                this.shotCounter--;
                                if (this.shotCounter <= 0)
                                {
                                    this.attackPhase = 99;
                                    this.attackTimer = 0.0f;
                                }
                                else
                                {
                                    this.attackPhase++;
                                    this.attackTimer = 0.0f;
                                }
                            }
                        }
                    }
                    else if (this.attackPhase == 4)     // MOVE ARM UP FOR A BIT
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);

                        this.armDrawType = ArmDrawType.Front;

                        float endRotation = MathHelper.ToRadians(135.0f);
                        this.animFrameHeadX = 7;
                        if (this.Center.X > this.BossRoom_CenterX)
                        {
                            endRotation *= -1f;
                            this.animFrameHeadX = 5;
                        }
                        this.armRotationRad = MathHelper.Lerp(this.armRotationRad, endRotation, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                        this.center.Y = MathHelper.Lerp(this.Center.Y, groundY, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                        this.attackTimer += elapsedTimeMilliseconds;
                        // Between waves the arm rises to 135° and the boss eases back toward
                        // groundY.
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_guppiesSmashCooldown))
                        {
                            this.attackPhase = 1;
                            this.attackTimer = 0.0f;
                        }
                    }
                    else                                // MOVE ARM UP
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);

                        this.armDrawType = ArmDrawType.Front;

                        float endRotation = MathHelper.ToRadians(135.0f);
                        this.animFrameHeadX = 7;
                        if (this.Center.X > this.BossRoom_CenterX)
                        {
                            endRotation *= -1f;
                            this.animFrameHeadX = 5;
                        }
                        this.armRotationRad = MathHelper.Lerp(this.armRotationRad, endRotation, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                        // After the last wave the boss eases toward the 50% idle height before
                        // returning to Idle.
                        this.center.Y = MathHelper.Lerp(this.Center.Y, idleY, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_guppiesCooldown))
                        {
                            this.BossState = ValentineState.Idle;
                        }
                    }
                    #endregion
                    break;
                case ValentineState.Kitties:        // 1) SPINS AROUND YOU ON THE GROUND AND THEN HORIZONTALLY SINGLE ATTEMPT
                    #region ValentineState.Kitties
                    if (this.attackPhase == 0)          // TAKE THE BACK POSITION //
                    {
                        // The arm angle first snaps to the target's direction and is then eased by
                        // animate_pointArmAtPlayer.
                        this.armRotationRad = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, this.PlayerTarget.Center));
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                        this.animate_lookAtPlayer();

                        this.hand_showGlow = true;
                        this.animate_pointArmAtPlayer(0.25f);

                        this.armDrawType = ArmDrawType.Front;
                        this.armItemType = ArmItemType.None;

                        this.kittyController1 = this.makeController_Kitty(Game1.Player);
                        if (Game1.IsCoop == true)
                        {
                            this.kittyController2 = this.makeController_Kitty(Game1.PlayerTwo);
                        }

                        if (MIRIZODifficultyEngine.GetValue(_kittiesExtraAttack) == true)
                        {
                            this.kittyController1E = this.makeController_Kitty(Game1.Player);
                            // The extra ring starts rotated by half the gap between kitties, and
                            // the gap uses integer division. With 6 kitties that is 360 / 6 = 60,
                            // so the offset is 30°; with 7 it would be 51 / 2 = 25.5°. MoveSpeed
                            // is copied from the matching main controller.
                            this.kittyController1E.CircleRotationRad = this.kittyController1.CircleRotationRad + MathHelper.ToRadians(360 / MIRIZODifficultyEngine.GetValue(_kittiesCountPerAttack)) / 2.0f;
                            this.kittyController1E.MoveSpeed = this.kittyController1.MoveSpeed;

                            if (Game1.IsCoop == true)
                            {
                                this.kittyController2E = this.makeController_Kitty(Game1.PlayerTwo);
                                this.kittyController2E.CircleRotationRad = this.kittyController2.CircleRotationRad + MathHelper.ToRadians(360 / MIRIZODifficultyEngine.GetValue(_kittiesCountPerAttack)) / 2.0f;
                                this.kittyController2E.MoveSpeed = this.kittyController2.MoveSpeed;
                            }
                        }

                        MIRIZOAudioEngine.PlaySound("Valentine Zombie Kitties Appear", new Vector2?(Game1.Player.Center));
                        Game1.Camera.Shake(10f, 0.975f);

                        this.attackTimer = 0.0f;
                        this.attackPhase++;
                    }
                    else if (this.attackPhase == 1)     // SPAWN THE KITTIE FOLLOWERS //SELF GUARD UNTIL CONTROLLER SAYS GO
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                        this.animate_lookAtPlayer();

                        this.hand_showGlow = true;
                        this.animate_pointArmAtPlayer(0.25f);

                        this.armDrawType = ArmDrawType.Front;
                        this.armItemType = ArmItemType.None;
                        Boolean controllerIsSafe = true;

                        // The else-if chain stops at the first controller that is not yet ready.
                        // The result matches a full check, since any one controller that is not
                        // ready holds the phase.
                        if (this.kittyController1 != null && this.kittyController1.IsReadyToAttack == false)
                        {
                            controllerIsSafe = false;
                        }
                        else if (this.kittyController2 != null && this.kittyController2.IsReadyToAttack == false)
                        {
                            controllerIsSafe = false;
                        }
                        else if (this.kittyController1E != null && this.kittyController1E.IsReadyToAttack == false)
                        {
                            controllerIsSafe = false;
                        }
                        else if (this.kittyController2E != null && this.kittyController2E.IsReadyToAttack == false)
                        {
                            controllerIsSafe = false;
                        }

                        // A missing kittyController1 also lets the attack go on, so the state
                        // cannot stall without a controller.
                        if (controllerIsSafe == true || this.kittyController1 == null)
                        {
                            this.attackPhase++;
                            this.attackTimer = 0.0f;
                        }
                    }
                    else if (this.attackPhase == 2)     //HOLD HOLD HOLD TIMER//THEN SMASH
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                        this.animate_lookAtPlayer();

                        this.hand_showGlow = true;
                        this.animate_pointArmAtPlayer(0.25f);

                        this.armDrawType = ArmDrawType.Front;
                        this.armItemType = ArmItemType.None;

                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_kittiesTimeBeforeSmash))
                        {
                            if (this.kittyController1 != null)
                            {
                                this.kittyController1.Command_Smash();
                            }
                            if (this.kittyController2 != null)
                            {
                                this.kittyController2.Command_Smash();
                            }

                            // The main rings smash at once. The extra rings get the
                            // _kittiesExtraAttackSmashDelay value, 600 at the only difficulty
                            // where they exist.
                            if (this.kittyController1E != null)
                            {
                                this.kittyController1E.Command_Smash(MIRIZODifficultyEngine.GetValue(_kittiesExtraAttackSmashDelay));
                            }
                            if (this.kittyController2E != null)
                            {
                                this.kittyController2E.Command_Smash(MIRIZODifficultyEngine.GetValue(_kittiesExtraAttackSmashDelay));
                            }

                            this.makeParticle_HandSmoke();

                            MIRIZOAudioEngine.PlaySound("Valentine Zombie Kittie Prepare to launch growl", new Vector2?(Center));

                            this.attackPhase++;
                            this.attackTimer = 0.0f;
                        }
                    }
                    else if (this.attackPhase == 3)     //WAIT UNTIL ALL KITTIES ARE DEAD THEN WRAP HIM UP
                    {
                        this.isYelling = true;

                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                        this.armDrawType = ArmDrawType.Front;
                        this.armItemType = ArmItemType.None;
                        Boolean controllerIsDead = true;

                        // Waits until every held controller has Alive false, with the same early
                        // stop as the readiness check.
                        if (this.kittyController1 != null && this.kittyController1.Alive == true)
                        {
                            controllerIsDead = false;
                        }
                        else if (this.kittyController2 != null && this.kittyController2.Alive == true)
                        {
                            controllerIsDead = false;
                        }
                        else if (this.kittyController1E != null && this.kittyController1E.Alive == true)
                        {
                            controllerIsDead = false;
                        }
                        else if (this.kittyController2E != null && this.kittyController2E.Alive == true)
                        {
                            controllerIsDead = false;
                        }

                        if (controllerIsDead == true || this.kittyController1 == null)
                        {
                            this.attackPhase++;
                            this.attackTimer = 0.0f;
                        }
                    }
                    else                                //PAUSE HIM THEN IDDLE
                    {
                        // The yell check reads attackTimer before it is advanced. Kitty cooldowns
                        // are at most 250 ms, so at normal frame times the timer stays under 500
                        // and the boss yells through the whole finish; Idle phase 0 clears the
                        // yell.
                        if (this.attackTimer <= 500)
                        {
                            this.isYelling = true;
                        }
                        else
                        {
                            this.isYelling = false;
                        }

                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                        this.animate_lookAtPlayer();

                        this.animate_pointArmAtPlayer(0.25f);

                        this.armDrawType = ArmDrawType.Front;
                        this.armItemType = ArmItemType.None;

                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_kittiesCooldown))
                        {
                            this.BossState = ValentineState.Idle;
                        }
                    }
                    #endregion
                    break;
                case ValentineState.Invaders:       // PICKS UP A ROCKET AIMS THEN ONE INVADER SHOOTS THEN ANOTHER INVADER SHOOTS
                    #region ValentineState.Invaders

                    // The invader attack is fought from half the room height, reached in phase 0.
                    int invaderTrueY = (int)MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.5f);

                    if (this.attackPhase == 0)          // TAKE THE LEFT OR RIGHT SIDE //
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);

                        this.hand_showGlow = true;
                        this.armDrawType = ArmDrawType.Front;

                        if (this.Center.X > this.BossRoom_CenterX)
                        {
                            this.animFrameHeadX = 3;
                            this.armRotationRad = MathHelper.ToRadians(-90.0f);

                            this.isFacingRight = false;
                        }
                        else
                        {
                            this.animFrameHeadX = 4;
                            this.armRotationRad = MathHelper.ToRadians(90.0f);

                            this.isFacingRight = true;
                        }

                        this.animate_pickCorrectArmFrame();

                        if (this.Center.Y < invaderTrueY)
                        {
                            this.center.Y = MathHelper.Lerp(this.Center.Y, invaderTrueY, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        }

                        // Arrival means within 4 px of invaderTrueY, scaled by TimeSpeed, or
                        // already below it, in which case the descent is skipped.
                        if (this.Center.Y >= invaderTrueY - 4f * MIRIZOTimeEngine.TimeSpeed)
                        {
                            // The weapon is picked once per attack with _invaderChanceOfGrenades,
                            // whose first entry is 0.
                            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_invaderChanceOfGrenades)))
                            {
                                this.invaderWeaponType = ArmItemType.GrenadeLauncher;
                            }
                            else
                            {
                                this.invaderWeaponType = ArmItemType.RocketLauncher;
                            }

                            // The invader starts 128 px beyond the camera edge on the side the
                            // boss faces and 512 px below the boss, rotated 50° (negative when
                            // facing left). The weapon starts 448 px below the boss, shifted from
                            // the invader by 256 px times the arm's forward X.
                            this.invaderPosition = new Vector2(Game1.Camera.ViewArea.Right + 128, this.Center.Y + 512f);
                            this.invaderRotationRad = MathHelper.ToRadians(50.0f);
                            if (this.isFacingRight == false)
                            {
                                this.invaderPosition.X = Game1.Camera.ViewArea.Left - 128;
                                this.invaderRotationRad = MathHelper.ToRadians(-50.0f);
                            }

                            this.invaderWeaponPosition = new Vector2(this.invaderPosition.X + this.armForwardVector.X * 256f, this.Center.Y + 448f);

                            MIRIZOAudioEngine.PlaySound("Valentine Zombie Invader Appear", new Vector2?(this.Center));
                            Game1.Camera.Shake(14f, 0.95f);

                            this.attackPhase++;
                            this.attackTimer = 0.0f;
                        }
                    }
                    else if (this.attackPhase == 1)     // MOVE TO THE FRONT CENTER
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);

                        this.hand_showGlow = true;
                        this.armDrawType = ArmDrawType.Front;

                        this.animate_pickCorrectArmFrame();

                        // Targets relative to the boss, mirrored in X when facing left: the
                        // invader 256 px ahead and 32 px lower, the weapon 350 px ahead and 64 px
                        // higher.
                        Vector2 invaderTargetOffset = new Vector2(256f, 32f);
                        Vector2 invaderWeaponTargetOffset = new Vector2(350f, -64f);
                        if (this.isFacingRight == false)
                        {
                            invaderTargetOffset.X = invaderTargetOffset.X * -1f;
                            invaderWeaponTargetOffset.X = invaderWeaponTargetOffset.X * -1f;
                        }
                        Vector2 invaderTargetPosition = this.Center + invaderTargetOffset;
                        Vector2 invaderWeaponTargetPosition = this.Center + invaderWeaponTargetOffset;

                        Vector2 invaderTravel = Vector2.Zero;
                        int spaceForMovement = 128;

                        // Each piece moves 10% of its remaining gap per tick, capped at 128 px,
                        // then scaled by TimeSpeed. They close quickly from off screen and slow
                        // near the end.
                        invaderTravel = Vector2.Lerp(this.invaderPosition, invaderTargetPosition, 0.1f) - this.invaderPosition;
                        if (invaderTravel.Length() > spaceForMovement)
                        {
                            invaderTravel = (MIRIZOUtility.SafeNormalize(invaderTravel) * spaceForMovement);
                        }
                        this.invaderPosition = this.invaderPosition + invaderTravel * MIRIZOTimeEngine.TimeSpeed;

                        invaderTravel = Vector2.Lerp(this.invaderWeaponPosition, invaderWeaponTargetPosition, 0.1f) - this.invaderWeaponPosition;
                        if (invaderTravel.Length() > spaceForMovement)
                        {
                            invaderTravel = (MIRIZOUtility.SafeNormalize(invaderTravel) * spaceForMovement);
                        }
                        this.invaderWeaponPosition = this.invaderWeaponPosition + invaderTravel * MIRIZOTimeEngine.TimeSpeed;

                        this.attackTimer += elapsedTimeMilliseconds;
                        // At least 200 ms must pass and both pieces must be within 48 px of their
                        // targets before the invader dies; until then they keep homing.
                        if (this.attackTimer >= 200)
                        {
                            Vector2 invaderTarget = this.invaderPosition - invaderTargetPosition;
                            if (invaderTarget.Length() < 48f * MIRIZOTimeEngine.TimeSpeed)
                            {
                                Vector2 invaderWeaponTarget = this.invaderWeaponPosition - invaderWeaponTargetPosition;
                                if (invaderWeaponTarget.Length() < 48f * MIRIZOTimeEngine.TimeSpeed)
                                {
                                    MIRIZOAudioEngine.PlaySound("Invader Death", new Vector2?(this.invaderPosition));
                                    MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(this.invaderPosition);
                                    MIRIZOParticleEngine.GetInstance().Make_Explosion(this.invaderPosition, 7, 6.0f, false);
                                    Game1.Camera.Shake(20f, 0.85f);

                                    // The corpse gets random speeds of 8..12 on each axis with
                                    // negative Y. X is negative when the boss faces right and
                                    // positive otherwise.
                                    Vector2 velocity = new Vector2(Game1.RandomNumber.Next(8, 13), -Game1.RandomNumber.Next(8, 13));
                                    if (this.isFacingRight)
                                    {
                                        velocity.X = velocity.X * -1f;
                                    }
                                    E_Invader_Outro ded = MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Outro>(this.invaderPosition, velocity);
                                    ded.HeadType = InvaderHeadType.Default;
                                    ded.BackpackType = InvaderBackpackType.None;
                                    ded.IsFacingRight = this.isFacingRight;
                                    ded.InvaderColour = Bleed_II.ReflectType.Purple;

                                    // Adding a full turn to the weapon angle makes the ease toward
                                    // ±10° in phase 2 unwind an extra spin.
                                    if (this.isFacingRight)
                                    {
                                        this.invaderWeaponRotationRad += MathHelper.ToRadians(360.0f);
                                    }
                                    else
                                    {
                                        this.invaderWeaponRotationRad -= MathHelper.ToRadians(360.0f);
                                    }
                                    // shotTimer becomes the weapon's vertical speed. Starting at
                                    // -16 and growing 1.25 per tick, it moves the weapon up for 13
                                    // ticks at TimeSpeed 1, about 110 px in all, and then down.
                                    // Possession ends and the invader is parked at -9999.
                                    this.shotTimer = -16.0f;
                                    this.invaderWeaponIsPossessed = false;

                                    MIRIZOAudioEngine.PlaySound("Valentine Bazooka Fly in air", new Vector2?(this.Center));

                                    this.invaderPosition = new Vector2(-9999, -9999);

                                    this.makeParticle_HandSmoke();

                                    this.attackPhase++;
                                    this.attackTimer = 0.0f;
                                }
                            }
                        }
                    }
                    else if (this.attackPhase == 2)     // Back Punch for a moment then Attack
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);

                        this.armDrawType = ArmDrawType.Front;

                        this.animate_pickCorrectArmFrame();
                        // The arm's current direction is the up vector rotated by armRotationRad.
                        // It eases 25% toward the direction of the weapon, whose X is held at
                        // least 0.15 toward the facing side, so the target never points behind it.
                        Vector2 armTarget = Vector2.Transform(new Vector2(0.0f, -1.0f), Matrix.CreateRotationZ(this.armRotationRad));
                        Vector2 invaderWeaponTarget = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.invaderWeaponPosition);
                        if (this.isFacingRight == true && invaderWeaponTarget.X < 0.15f)
                        {
                            invaderWeaponTarget.X = 0.15f;
                        }
                        else if (this.isFacingRight == false && invaderWeaponTarget.X > -0.15f)
                        {
                            invaderWeaponTarget.X = -0.15f;
                        }
                        armTarget = Vector2.Lerp(armTarget, invaderWeaponTarget, 0.25f * MIRIZOTimeEngine.TimeSpeed);
                        this.armRotationRad = MIRIZOUtility.Vector2ToRadians(armTarget);
                        this.animate_pickCorrectArmFrame();

                        if (this.isFacingRight)
                        {
                            this.animFrameHeadX = 2;
                        }
                        else
                        {
                            this.animFrameHeadX = 0;
                        }

                        // The weapon's X eases toward the hand while its Y moves by shotTimer, and
                        // shotTimer then grows; together they make the rise-and-fall arc.
                        this.invaderWeaponPosition.X = MathHelper.Lerp(this.invaderWeaponPosition.X, this.armHandPosition.X, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        this.invaderWeaponPosition.Y = this.invaderWeaponPosition.Y + (this.shotTimer * MIRIZOTimeEngine.TimeSpeed);//offset to invader position
                        this.shotTimer = this.shotTimer + 1.25f * MIRIZOTimeEngine.TimeSpeed;//speed of popping the rocket out

                        //make the Invader jerk back so that it looks like the rocket punched him back.
                        this.InvaderDrawScale += 0.1f * MIRIZOTimeEngine.TimeSpeed;
                        // The weapon's spin eases toward 10°, negated when facing left.
                        float invaderYaw = 10.0f;
                        if (this.isFacingRight == false)
                        {
                            invaderYaw = invaderYaw * -1;
                        }
                        this.invaderWeaponRotationRad = MathHelper.Lerp(this.invaderWeaponRotationRad, MathHelper.ToRadians(invaderYaw), 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        // The catch counts only once shotTimer is positive, so the weapon cannot
                        // be caught while still moving up. On the catch the held item copies the
                        // invader's weapon, the floating weapon is parked, the arm moves to the
                        // back layer and the shot values are cleared.
                        if (this.shotTimer > 0)
                        {
                            if (this.invaderWeaponPosition.Y >= this.armHandPosition.Y)
                            {
                                if (this.invaderWeaponType == ArmItemType.GrenadeLauncher)
                                {
                                    this.armItemType = ArmItemType.GrenadeLauncher;
                                }
                                else
                                {
                                    this.armItemType = ArmItemType.RocketLauncher;
                                }
                                this.invaderWeaponPosition = new Vector2(-9999, -9999);

                                this.animate_pointArmAtPlayer(0.25f);
                                this.armDrawType = ArmDrawType.Back;
                                MIRIZOAudioEngine.PlaySound("Valentine Pick up Bazooka", new Vector2?(this.Center), 1.0f, -99.0f, true);

                                this.attackPhase++;
                                this.attackTimer = 0.0f;
                                this.shotTimer = 0.0f;
                                this.shotCounter = 0;
                            }
                        }
                    }
                    else if (this.attackPhase == 3)     // RELOAD GET NEW TARGET
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                        this.animate_lookAtPlayer();

                        this.animate_pointArmAtPlayer(0.25f);
                        this.armDrawType = ArmDrawType.Back;

                        this.GetNewPlayerTarget();
                        // The shot count comes from _invadershotCount. The grenade launcher fires
                        // one fewer, clamped to 1..5, so 2 becomes 1 and 4 becomes 3.
                        this.shotCounter = MIRIZODifficultyEngine.GetValue(_invadershotCount);
                        this.shotTimer = 0.0f;
                        if (this.invaderWeaponType == ArmItemType.GrenadeLauncher)
                        {
                            this.shotCounter = (int)MathHelper.Clamp(this.shotCounter - 1, 1, 5);
                        }

                        this.attackPhase++;
                        this.attackTimer = 0.0f;
                    }
                    else if (this.attackPhase == 4)     // BOUNCE BACK FOR A SHOT, GET NEW REFLECT STATE
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                        this.animate_lookAtPlayer();

                        this.animate_pointArmAtPlayer(0.25f);
                        this.armDrawType = ArmDrawType.Back;

                        // Each shot picks a reflect type matching the player, swapped for the
                        // opposite type when the unreflectable-chance roll succeeds. Phase 5 fires
                        // with it and then resets it.
                        this.armReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                        if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                        {
                            this.armReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                        }

                        this.attackPhase++;
                        // attackTimer starts negative, so phase 5 waits _invaderWarmup plus
                        // _invaderShotWarmup, 125 + 350 = 475 ms at the third difficulty.
                        this.attackTimer = -(MIRIZODifficultyEngine.GetValue(_invaderWarmup));
                    }
                    else if (this.attackPhase == 5)     // BOUNCE BACK FOR A SHOT
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                        this.animate_lookAtPlayer();

                        this.animate_pointArmAtPlayer(0.325f);
                        this.armDrawType = ArmDrawType.Back;

                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_invaderShotWarmup))
                        {
                            if (this.armItemType == ArmItemType.GrenadeLauncher)
                            {
                                // Only the grenade path applies the UnreflectableBullets cheat;
                                // the rocket path below fires with armReflectType as it stands.
                                ReflectType reflectType = this.armReflectType;
                                if (MIRIZOCheatEngine.UnreflectableBullets == true)
                                {
                                    reflectType = Bleed_II.ReflectType.Unreflectable;
                                }
                                // The muzzle offset (-8, -34) times 4 gives (-32, -136). It is
                                // mirrored in X when facing left and rotated with the arm about
                                // armCenter.
                                Vector2 bulletOrigin = new Vector2(-8.0f, -34.0f) * 4f;
                                if (this.isFacingRight == false)
                                {
                                    bulletOrigin.X = bulletOrigin.X * -1;
                                }
                                Vector2 handLocation = this.armCenter + Vector2.Transform(bulletOrigin, Matrix.CreateRotationZ(this.armRotationRad));
                                // The grenade velocity is the arm's forward vector times
                                // _invaderGrenadeSpeed, with X doubled by the (2, 1) factor. At
                                // the third difficulty that is 34 per unit of forward X and 17 per
                                // unit of forward Y.
                                EB_Valentine_PII_Grenade grenade = MIRIZOEntityEngine.MakeGenericEntity<EB_Valentine_PII_Grenade>(handLocation, this.armForwardVector * MIRIZODifficultyEngine.GetValue(_invaderGrenadeSpeed) * (new Vector2(2.0f, 1.0f)));
                                grenade.ReflectType = reflectType;

                                Enemy.MakeBulletParticle(handLocation + (this.armForwardVector * 24f), this.armForwardVector, BulletStyle.Ball128, reflectType);
                                MIRIZOAudioEngine.PlaySound("Generic Shoot Big Bullet", new Vector2?(Center), 1.0f, -99.0f, true);
                            }
                            else
                            {
                                Vector2 bulletOrigin = new Vector2(-10.0f, -32.0f) * 4f;
                                if (this.isFacingRight == false)
                                {
                                    bulletOrigin.X = bulletOrigin.X * -1;
                                }
                                Vector2 handLocation = this.armCenter + Vector2.Transform(bulletOrigin, Matrix.CreateRotationZ(this.armRotationRad));
                                // The rocket is aimed at a point 512 px along the arm's forward
                                // vector and fired at _invaderRocketHalfSpeed.
                                Enemy.FireBullet(handLocation, handLocation + this.armForwardVector * 512f, false, MIRIZODifficultyEngine.GetValue(_invaderRocketHalfSpeed), BulletStyle.Ball256, this.armReflectType);
                                Enemy.MakeBulletParticle(handLocation, this.armForwardVector, BulletStyle.Ball256, this.armReflectType);
                            }

                            Game1.Camera.Shake(18f, 0.925f);

                            this.shotCounter--;
                            // After firing, the reflect type stays Unreflectable until phase 4
                            // rolls a new one.
                            this.armReflectType = Bleed_II.ReflectType.Unreflectable;

                            this.attackPhase++;
                            this.attackTimer = 0.0f;
                        }
                    }
                    else if (this.attackPhase == 6)     // WAIT A BIT
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                        this.animate_lookAtPlayer();

                        this.animate_pointArmAtPlayer(0.325f);
                        this.armDrawType = ArmDrawType.Back;

                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_invaderShotCooldown))
                        {
                            // With shots left the attack loops back to phase 4 for a fresh reflect
                            // roll; with none left it moves on to the toss-away step.
                            if (this.shotCounter <= 0)
                            {
                                this.attackPhase++;
                                this.attackTimer = 0.0f;
                            }
                            else
                            {
                                this.attackPhase = 4;
                                this.attackTimer = 0.0f;
                            }
                        }
                    }
                    else                                // TOSS ROCKET LAUNCHER AWAY
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                        this.animate_lookAtPlayer();

                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_invaderCooldown))
                        {
                            // The thrown weapon gets a random launch velocity, mirrored in X when
                            // facing left. It starts at the hand with the arm's rotation and shows
                            // as a grenade or rocket launcher to match what was held.
                            Vector2 launchVelocity = MIRIZOUtility.GetRandomVector2(-35, -25) * Game1.RandomNumber.Next(15, 20);
                            if (this.isFacingRight == false)
                            {
                                launchVelocity.X = launchVelocity.X * -1;
                            }
                            E_Invader_OutroWeapon rocket = MIRIZOEntityEngine.MakeGenericEntity<E_Invader_OutroWeapon>(armHandPosition, launchVelocity);
                            rocket.RotationRad = this.armRotationRad;
                            rocket.WeaponColour = Bleed_II.ReflectType.Purple;
                            rocket.IsFacingRight = this.isFacingRight;
                            rocket.WeaponType = InvaderWeaponType.RocketLauncher;
                            if (this.armItemType == ArmItemType.GrenadeLauncher)
                            {
                                rocket.WeaponType = InvaderWeaponType.Grenade;
                            }

                            MIRIZOAudioEngine.PlaySound("Valentine Throw Away Bazooka", new Vector2?(this.Center));
                            this.armItemType = ArmItemType.None;

                            this.BossState = ValentineState.Idle;
                        }
                    }
                    #endregion
                    break;
                case ValentineState.Squids:         // DROPS SQUIDS DOWN AND THEN THE SQUIDS FIRE ZOOM BULLETS AT THE PLAYER
                    #region ValentineState.Squids

                    int squidTrueY = (int)MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.5f);

                    if (this.attackPhase == 0)          // GROWL AND TELEGRAPH SPAWNING SQUID //
                    {
                        // attackTimer is zero when the state starts, so this block runs once: the
                        // timer is set to 1 as a flag and the grunt plays. It is not used as a
                        // timer in this phase.
                        if (this.attackTimer <= 0.0f)
                        {
                            this.attackTimer = 1.0f;

                            MIRIZOAudioEngine.PlaySound("Valentine Summoning Zombie Squid Grunt", new Vector2?(this.Center));
                        }

                        this.ShakeIntensity = 10f;
                        Game1.Camera.Shake(6f, 0.95f);

                        this.animate_genericAnimate(elapsedTimeMilliseconds, 3, 4, 2, 12);

                        // A blue smoke puff spawns 160 px from the boss every 90 ms, with
                        // shotTimer as the interval timer.
                        this.shotTimer += elapsedTimeMilliseconds;
                        if (this.shotTimer >= 90f)
                        {
                            Vector2 spotInMap = MIRIZOUtility.GetRandomVector2();
                            B_Coop_PII.MakeBlueSmoke(this.Center + (spotInMap * 160f), spotInMap, -6f);
                            this.shotTimer = 0;
                        }

                        if (this.Center.Y < squidTrueY)
                        {
                            this.center.Y = MathHelper.Lerp(this.Center.Y, squidTrueY, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        }

                        // Once the boss is at half the room height or below it, the squid
                        // controller is spawned and the phase moves on.
                        if (this.Center.Y >= squidTrueY - 4f * MIRIZOTimeEngine.TimeSpeed)
                        {
                            this.squidController = this.makeController_Squid();

                            MIRIZOAudioEngine.PlaySound("Valentine Zombie Squid Appear", new Vector2?(this.Center));
                            this.attackPhase++;
                            this.attackTimer = 0.0f;
                        }
                    }
                    else if (this.attackPhase == 1)     // SPAWN SQUIDS WAIT FOR BOMBS TO LAND
                    {
                        if (this.squidController == null)
                        {
                            this.attackPhase++;
                            this.attackTimer = 0.0f;
                        }
                        else
                        {
                            this.ShakeIntensity = 16f;
                            Game1.Camera.Shake(8f, 0.95f);

                            this.animate_genericAnimate(elapsedTimeMilliseconds, 3, 4, 2, 12);

                            this.attackTimer += elapsedTimeMilliseconds;

                            // The shake ramps linearly from 0 to 20 over _squidsTimeBeforeLaunch.
                            // At the second difficulty (200 ms) it reaches 10 after 100 ms, and it
                            // overrides the value of 16 set above.
                            this.ShakeIntensity = MathHelper.Clamp((this.attackTimer / (float)MIRIZODifficultyEngine.GetValue(_squidsTimeBeforeLaunch)) * 20f, 0.0f, 20.0f);

                            // The launch needs AllSquidsInPosition and the minimum wait. The
                            // reference is then dropped, and die's FindAllActive sweep still
                            // reaches the controller.
                            if (this.squidController.AllSquidsInPosition && this.attackTimer >= MIRIZODifficultyEngine.GetValue(_squidsTimeBeforeLaunch))
                            {
                                this.squidController.Command_LaunchSquids(MIRIZODifficultyEngine.GetValue(_squidsLaunchCooldown), MIRIZODifficultyEngine.GetValue(_squidsLaunchRandomly));
                                this.squidController = null;

                                // Five smoke puffs, 72° apart, 48 px out from the boss, each at a
                                // random speed of 12 to 19.
                                int k = 5;
                                Vector2 pos = Vector2.Zero;
                                for (int i = 0; i < k; i++)
                                {
                                    pos = Vector2.Transform(new Vector2(0.0f, -1.0f), Matrix.CreateRotationZ(MathHelper.ToRadians((360.0f / k) * i)));
                                    B_Coop_PII.MakeBlueSmoke(this.Center + (pos * 48f), pos, Game1.RandomNumber.Next(12, 20));
                                }

                                MIRIZOAudioEngine.PlaySound("Valentine Zombie Squid Shoot Phase Yell", new Vector2?(this.Center));
                                Game1.Camera.Shake(20f, 0.925f);

                                this.attackPhase++;
                                this.attackTimer = 0.0f;
                            }
                        }
                    }
                    else if (this.attackPhase == 2)     // WAIT A BIT FOR CHARACTERTOASTING
                    {
                        this.attackTimer += elapsedTimeMilliseconds;
                        // The boss holds one frame for the first 800 ms and then goes back to the
                        // idle animation. The 1000 ms cooldown at the first difficulty leaves 200
                        // ms of idle animation. The other cooldowns end at or before 800 ms, so
                        // the hold lasts the whole phase.
                        if (this.attackTimer <= 800.0f)
                        {
                            this.animTimer = 0.0f;
                            this.animFrameX = 5;
                            this.animFrameY = 2;
                        }
                        else
                        {
                            this.animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                            this.animate_lookAtPlayer();
                        }

                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_squidsCooldown))
                        {
                            this.BossState = ValentineState.Idle;
                        }
                    }
                    #endregion
                    break;
                case ValentineState.Taunt:          // TAUNT 
                    #region ValentineState.Taunt
                    // Taunt is entered only from Idle in Level_6_arena_1, and the boss turns to
                    // face the player on every frame of it.
                    this.animate_turnToFacePlayer();

                    if (this.attackPhase == 0)
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        this.animate_lookAtPlayer();

                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_idleCooldown))
                        {
                            MIRIZOAudioEngine.PlaySound("Valentine Short Laugh", new Vector2?(Center));

                            this.attackPhase++;
                            this.attackTimer = 0;
                        }
                    }
                    else if (this.attackPhase == 1)
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 0, 16);
                        this.attackTimer += elapsedTimeMilliseconds;

                        // The laugh ends only after TAUNT_LAUGH_TIME has passed and the animation
                        // is on frame 2, so phase 2 holds the frame it ended on.
                        if (this.attackTimer >= TAUNT_LAUGH_TIME && this.animFrameX == 2)
                        {
                            this.attackPhase++;
                            this.attackTimer = 0;
                        }
                    }
                    else if (this.attackPhase == 2)
                    {
                        this.animFrameX = 2;
                        this.animTimer = 0.0f;

                        this.attackTimer += elapsedTimeMilliseconds;
                        // Frame 2 is held for _tauntWarningTime before the taunt sound plays.
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_tauntWarningTime))
                        {
                            MIRIZOAudioEngine.PlaySound("Valentine Taunt", new Vector2?(Center));

                            this.attackPhase++;
                            this.attackTimer = 0.0f;
                        }
                    }
                    else if (this.attackPhase == 3)
                    {
                        this.animate_genericAnimate(elapsedTimeMilliseconds, 3, 6, 0, 16);
                        // When the taunt animation reaches frame 6, the level is told the taunt
                        // happened.
                        if (this.animFrameX == 6)
                        {
                            if (GameState_Playing.CurrentLevel is Level_6_arena_1)
                            {
                                ((Level_6_arena_1)GameState_Playing.CurrentLevel).Alert_TauntExecuted(null);
                            }

                            this.attackPhase++;
                            this.attackTimer = 0;
                        }
                    }
                    else
                    {
                        this.animFrameX = 6;
                        this.animTimer = 0.0f;

                        this.attackTimer += elapsedTimeMilliseconds;
                        // The last hold ends when no B_6_ThrownGarbage is active or after
                        // _tauntCooldownTime, whichever comes first.
                        if (MIRIZOEntityEngine.FindAllActive<B_6_ThrownGarbage>().Count <= 0 ||
                                this.attackTimer >= MIRIZODifficultyEngine.GetValue(_tauntCooldownTime))
                        {
                            this.BossState = ValentineState.Idle;
                        }
                    }
                    #endregion
                    break;
            }

            base.Update(elapsedTimeMilliseconds);

            this.animate_invaderElements(elapsedTimeMilliseconds);

            // While DrawScale is at or below 3.95, for example during the Idle shrink, both body
            // hitboxes are moved to -7777 every frame and ignoreAllCollisions is set. At any
            // larger scale the flag is cleared again.
            if (this.DrawScale <= 3.95f)
            {
                MIRIZOStyleEngine.Persist();
                this.hb_bodyT.Teleport(new Vector2(-7777));
                this.hb_bodyB.Teleport(new Vector2(-7777));
                this.ignoreAllCollisions = true;
            }
            else
            {
                this.ignoreAllCollisions = false;
            }
        }

        /// <summary>
        /// Alerts the level when it is Level_6_arena_1, then applies 60 reflected damage.
        /// </summary>
        public void Alert_HitByReflectedSquid()
        {
            if (GameState_Playing.CurrentLevel is Level_6_arena_1)
            {
                ((Level_6_arena_1)GameState_Playing.CurrentLevel).Alert_WrynDidSomethingCool();
            }

            this.TakeReflectedDamage(60, false);
        }

        /// <summary>
        /// Plays the hit sound at 0.9 volume before passing the damage on to the base handler.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Valentine Get Hit-1", new Vector2?(Center), 0.9f, -99.0f, false);

            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }
        /// <summary>
        /// Mutes the control-field loop and spawns the outro with the room bounds and the current
        /// animation. It then clears enemy bullets, kills every active kitty, guppy and squid
        /// controller and every squid, and explodes at the invader and weapon positions before
        /// base.die.
        /// </summary>
        protected override void die(Boolean killedByPlayer = true)
        {
            MIRIZOAudioEngine.PlaySound("Valentine HP0 between phases", null, 1.0f, -99.0f, true);

            this.loopingCue_controlField.Volume = 0.0f;

            // Challenge and endless modes spawn B_Valentine_PIV_Outro; otherwise
            // B_Valentine_PII_Outro is used.
            if (GameState_Playing.IsChallengeMode == true ||
                GameState_Playing.IsEndlessMode == true)
            {
                B_Valentine_PIV_Outro theOutro = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PIV_Outro>(this.Center, Vector2.Zero);
                theOutro.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);
                theOutro.MatchAnimations(this);
            }
            else
            {
                B_Valentine_PII_Outro theOutro = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PII_Outro>(this.Center, Vector2.Zero);
                theOutro.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);
                theOutro.MatchAnimations(this);
            }

            Boss.DismissEnemyBullets();

            // Death bullets are fired only when the player made the kill.
            if (killedByPlayer == true)
            {
                this.fireDeathBullets(DeathBulletStyle.GiantBurst);
            }

            // The sweep uses FindAllActive rather than the fields, because the guppy and squid
            // fields are cleared after their commands and no longer point at those entities.
            foreach (B_Valentine_PII_KittyController kitty in MIRIZOEntityEngine.FindAllActive<B_Valentine_PII_KittyController>())
            {
                kitty.KillMe();
            }
            foreach (B_Valentine_PII_LilGuppyController guppy in MIRIZOEntityEngine.FindAllActive<B_Valentine_PII_LilGuppyController>())
            {
                guppy.KillMe();
            }
            foreach (B_Valentine_PII_SquidController bos in MIRIZOEntityEngine.FindAllActive<B_Valentine_PII_SquidController>())
            {
                bos.KillMe();
            }
            foreach (B_Valentine_PII_Squid sqd in MIRIZOEntityEngine.FindAllActive<B_Valentine_PII_Squid>())
            {
                sqd.KillMe();
            }

            // The explosions use the stored positions, which are -9999 while the invader and
            // weapon are parked.
            MIRIZOParticleEngine.GetInstance().Make_Explosion(this.invaderWeaponPosition, 7, 6.0f, false);
            MIRIZOParticleEngine.GetInstance().Make_Explosion(this.invaderPosition, 7, 6.0f, false);

            base.die(killedByPlayer);
        }
        /// <summary>
        /// Shakes the camera and spawns five blue smoke puffs around the hand. They sit 72° apart
        /// (360 / 5) from a random start angle, 32 px out, at speed 5.
        /// </summary>
        private void makeParticle_HandSmoke()
        {
            Game1.Camera.Shake(20f, 0.95f);

            Vector2 spotInMap = Vector2.Zero;
            int k = 5;
            float alphaOffset = Game1.RandomNumber.Next(0, 360);
            for (int i = 0; i < k; i++)
            {
                spotInMap = Vector2.Transform(new Vector2(0.0f, -1.0f), Matrix.CreateRotationZ(MathHelper.ToRadians(alphaOffset + ((360 / k) * i))));
                B_Coop_PII.MakeBlueSmoke(this.armHandPosition + (spotInMap * 32f), spotInMap, 5f);
            }
        }

        /// <summary>
        /// Shifts the head's source X by 44 × 8 = 352 px while yelling; Draw adds this to the head
        /// frame column.
        /// </summary>
        private int HeadAnimOffsetX
        {
            get
            {
                if (this.isYelling == true)
                {
                    return 44 * 8;
                }
                return 0;
            }
        }

        /// <summary>
        /// None draws the bare arm and lets the hand glow show; each launcher has its own arm
        /// sprites.
        /// </summary>
        private enum ArmItemType
        {
            None,
            RocketLauncher,
            GrenadeLauncher
        }
        /// <summary>
        /// The numeric order matters: Idle is 0, so the zeroed history reads as Idle, and Guppies
        /// to Squids are 1..4, the range GetRandomValentineState(1, 4) draws from. The history
        /// stores these values as ints.
        /// </summary>
        private enum ValentineState
        {
            Idle,
            Guppies,
            Kitties,
            Invaders,
            Squids,
            Taunt
        }
        /// <summary>
        /// Draws the arm in two passes at armCenter with the arm rotation: first the base sprite in
        /// DrawColor, then the reflect overlay tinted ArmReflectColour. The overlay source moves by
        /// armReflectTextureOffset, in 68 px rows for the launchers and 96 px steps for the bare
        /// arm. The bare arm's frame is animFrameArmX in 16 px columns.
        /// </summary>
        private void animate_drawArmWithItem(SpriteBatch spriteBatch)
        {
            switch (armItemType)
            {
                #region ArmItemType.RocketLauncher
                case ArmItemType.RocketLauncher:
                    spriteBatch.Draw(this.spriteSheet, this.armCenter, new Rectangle(0, 487, 48, 68), this.DrawColor, this.armRotationRad, new Vector2(24.0f, 35.0f), this.DrawScale, this.spriteeffectsArm, 0f);//Forward Race Arm
                    spriteBatch.Draw(this.spriteSheet, this.armCenter, new Rectangle(48, 487 + (this.armReflectTextureOffset * 68), 48, 68), this.ArmReflectColour, this.armRotationRad, new Vector2(24.0f, 35.0f), this.DrawScale, this.spriteeffectsArm, 0f);//Forward Race Arm Reflectable Texture
                    break;
                #endregion
                #region ArmItemType.GrenadeLauncher
                case ArmItemType.GrenadeLauncher:
                    spriteBatch.Draw(this.spriteSheet, this.armCenter, new Rectangle(96, 487, 46, 68), this.DrawColor, this.armRotationRad, new Vector2(23.0f, 35.0f), this.DrawScale, this.spriteeffectsArm, 0f);//Forward Race Arm
                    spriteBatch.Draw(this.spriteSheet, this.armCenter, new Rectangle(142, 487 + (this.armReflectTextureOffset * 68), 46, 68), this.ArmReflectColour, this.armRotationRad, new Vector2(23.0f, 35.0f), this.DrawScale, this.spriteeffectsArm, 0f);//Forward Race Arm Reflectable Texture
                    break;
                #endregion
                #region Default
                default:
                    spriteBatch.Draw(this.spriteSheet, this.armCenter, new Rectangle(412 + this.animFrameArmX * 16, 568, 16, 30), this.DrawColor, this.armRotationRad, new Vector2(8.0f, 24.0f), this.DrawScale, this.spriteeffectsArm, 0f);//Forward Race Arm
                    spriteBatch.Draw(this.spriteSheet, this.armCenter, new Rectangle(508 + this.animFrameArmX * 16 + (this.armReflectTextureOffset * 96), 568, 16, 30), this.ArmReflectColour, this.armRotationRad, new Vector2(8.0f, 24.0f), this.DrawScale, this.spriteeffectsArm, 0f);//Forward Race Arm Reflectable Texture
                    break;
                #endregion
            }
        }
        /// <summary>
        /// Every call uses layer depth 0, so the stacking follows call order when the batch draws
        /// in call order. The order is: invader weapon, invader, scarf, hand glow when nothing is
        /// held, back arm, body, head, front arm, then base.Draw.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            this.drawInvaderWeapon(spriteBatch);

            // The invader is drawn twice like its weapon: the effect layer at
            // InvaderPosessedEffectScale, then the sprite at invaderDrawScale. Both use
            // invaderAnimFrameX in 40 px columns.
            spriteBatch.Draw(spriteSheet, this.invaderPosition + this.invaderFloatOffset, new Rectangle(358 + 40 * this.invaderAnimFrameX, 697, 40, 60), this.InvaderDrawColor, this.invaderRotationRad, new Vector2(20f, 30f), this.InvaderPosessedEffectScale, this.invaderAndWeaponSpriteEffects, 0f);
            spriteBatch.Draw(spriteSheet, this.invaderPosition + this.invaderFloatOffset, new Rectangle(222 + 40 * this.invaderAnimFrameX, 637, 40, 60), this.InvaderDrawColor, this.invaderRotationRad, new Vector2(20f, 30f), this.invaderDrawScale, this.invaderAndWeaponSpriteEffects, 0f);

            #region Draw Scarf
            spriteBatch.Draw(spriteSheet, this.DrawCenter, new Rectangle((686 + this.animFrameScarfX * 16), 674, 16, 32), this.DrawColor, this.scarfRotationRad, new Vector2(8.0f, 28.0f), this.DrawScale, this.spriteEffectsScarf, 0f);//FORWARD Mark 22 Scarf
            #endregion

            #region Draw Hand With Held Item If Arm Is In The BACK

            #region Hand Glow
            if (this.armItemType == ArmItemType.None)
            {
                spriteBatch.Draw(this.spriteSheet, this.armHandPosition, new Rectangle(142 + this.hand_glowAnimFrameX * 52, 388, 52, 52), this.DrawColor, 0.0f, new Vector2(26.0f, 26.0f), this.hand_glowScale, SpriteEffects.None, 0f);//Forward Hand Glow
            }
            #endregion

            // The arm is drawn once per frame, here or after the head depending on armDrawType;
            // NoDraw matches neither branch, so the arm is skipped.
            if (this.armDrawType == ArmDrawType.Back)
            {
                this.animate_drawArmWithItem(spriteBatch);
            }

            #endregion


            #region Body
            //Draw Body
            spriteBatch.Draw(spriteSheet, this.DrawCenter, new Rectangle((this.AnimFrameX * 50), 88 + (this.animFrameY * 60), 50, 60), this.DrawColor, this.bodyRotationRad, new Vector2(25.0f, 30.0f), this.DrawScale, this.spriteEffects, 0f);//FORWARD Body
            //Draw Body Reflectable Textures
            if (this.animFrameY == 4 && this.animFrameX <= 5)//FORWARD Mark 22 Body Recoil frame only
            {
                // The body overlay is drawn only on row 4, frames 0 to 5. It is tinted by the top
                // hitbox's reflect colour, and its source moves down by ReflectTextureOffset in 60
                // px rows.
                spriteBatch.Draw(spriteSheet, this.DrawCenter, new Rectangle((350) + this.AnimFrameX * 50, 328 + (this.hb_bodyT.ReflectTextureOffset * 60), 50, 60), this.hb_bodyT.ReflectColour, this.bodyRotationRad, new Vector2(25.0f, 30.0f), this.DrawScale, this.spriteEffects, 0f);//FORWARD Mark 22
            }
            #endregion


            #region Head
            //Head and Head Reflectable
            if (this.DrawHead)
            {
                // The head frame is animFrameHeadX in 44 px columns plus HeadAnimOffsetX. The
                // overlay below uses the 44 px row and moves 352 px per ReflectTextureOffset,
                // without the yell offset.
                spriteBatch.Draw(spriteSheet, this.HeadPosition, new Rectangle(this.HeadAnimOffsetX + (this.animFrameHeadX * 44), 0, 44, 44), this.DrawColor, this.HeadRotationRad, new Vector2(22.0f, 22.0f), this.DrawScale, SpriteEffects.None, 0f);//FORWARD Mark 52 Face
                spriteBatch.Draw(spriteSheet, this.HeadPosition, new Rectangle((this.animFrameHeadX * 44) + (this.hb_bodyT.ReflectTextureOffset * (44 * 8)), (44 * 1), 44, 44), this.hb_bodyT.ReflectColour, this.HeadRotationRad, new Vector2(22.0f, 22.0f), this.DrawScale, SpriteEffects.None, 0f);//FORWARD Mark 52 Head Reflectable Texture
            }
            #endregion


            #region Draw Hand With Held Item If Arm Is In The FRONT

            if (this.armDrawType == ArmDrawType.Front)
            {
                this.animate_drawArmWithItem(spriteBatch);
            }

            #endregion

            base.Draw(spriteBatch);
        }
    }
}
