/*
 * Runs a boss fight as a state machine. Update switches on BossState and, inside each state, on
 * attackPhase, moving to the next phase when attackTimer passes a threshold in milliseconds or
 * when the swarm or the spawned guppies reach a condition. Idle resets a companion swarm entity
 * and, once the boss is standing, picks Hadouken, Leap or Swarm at random. Swarm hands off to one
 * of two guppy-wave attacks, and every attack ends by setting BossState back to Idle, whose setter
 * zeroes the phase and timer. Draw builds the swarm, gas tank, body and arms from one sprite
 * sheet, using the current frame, facing and arm direction.
 */
using System;
using System.Collections.Generic;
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
    /// All progress through an attack lives in attackPhase, attackTimer, shotCounter and shotTimer,
    /// which the different attacks reuse with their own meanings.
    /// </summary>
    public class B_GuppyCommander : Boss
    {
        /// <summary>
        /// The integer values matter: Idle is 0, Hadouken 1, Leap 2, Swarm 3, DirectionalSwarm 4
        /// and AirmanSwarm 5. GetRandomBossState draws from a numeric range of these, so reordering
        /// members changes which states Idle can pick.
        /// </summary>
        private enum CommanderState
        {
            Idle,
            Hadouken,
            Leap,
            Swarm,
            DirectionalSwarm,
            AirmanSwarm,
        }

        private Texture2D spriteSheet;

        private CommanderState bossState;
        /// <summary>
        /// Every attack reads attackPhase and attackTimer from zero, so the setter clears both
        /// whenever the state actually changes. Assigning the same state again leaves them
        /// untouched, which is why Initialize also zeroes them by hand.
        /// </summary>
        private CommanderState BossState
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
        /// History of randomly chosen states, stored as ints: index 0 is the latest pick and index
        /// 1 the one before. Both start at 0 (Idle). States entered only through the BossState
        /// setter, such as the Swarm redirects, are not recorded here.
        /// </summary>
        private int[] pastBossStates = new int[2];

        /// <summary>
        /// Returns the state to exclude when repeats are allowed: the previous state if the last
        /// two picks were identical, otherwise Idle. Example: history [2,2] gives 2, so Leap cannot
        /// be picked a third time in a row; history [2,1] gives 0.
        /// </summary>
        private int StaleBossState
        {
            get
            {
                if (pastBossStates[0] == pastBossStates[1])
                {
                    return pastBossStates[0];
                }
                else
                {
                    return (int)CommanderState.Idle;
                }
            }
        }

        private CommanderState LastBossState
        {
            get { return (CommanderState)pastBossStates[0]; }
        }

        /// <summary>
        /// Draws a random state in minState..maxState inclusive and pushes it into the history.
        /// With allowRepeats, only a third identical pick in a row is rejected. Without it, up to
        /// 32 draws try to differ from the last pick, and the last draw is kept even if it still
        /// matches, so a one-value range returns after 32 tries instead of looping forever.
        /// </summary>
        private CommanderState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            CommanderState newState = LastBossState;
            if (allowRepeats == true)
            {
                // Random.Next has an exclusive upper bound, hence maxState + 1; Next(1, 4) yields
                // 1, 2 or 3.
                newState = (CommanderState)Game1.RandomNumber.Next(minState, maxState + 1);

                // This loop has no retry cap, so the range must contain at least one value other
                // than StaleBossState.
                while ((int)newState == StaleBossState)
                {
                    newState = (CommanderState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                // newState starts equal to LastBossState, so the loop condition holds on entry and
                // at least one draw is always made.
                for (int i = 32; newState == LastBossState && i > 0; i--)
                {
                    newState = (CommanderState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }

            // Shift the history so the new pick becomes index 0 and the previous latest pick
            // becomes index 1.
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)newState;
            return newState;
        }

        /// <summary>
        /// Milliseconds spent in the current phase. Some phases preload it with a negative value to
        /// add a delay before the next step.
        /// </summary>
        private float attackTimer;
        /// <summary>
        /// Step within the current BossState's sequence. Each number means something only within
        /// its own state, and Hadouken jumps to 100 to reach its closing branch.
        /// </summary>
        private int attackPhase;
        /// <summary>
        /// Direction the guppies fly in during DirectionalSwarm waves, or Left/Right toward the
        /// player's half in AirmanSwarm. lastAttackDirection keeps the previous wave's value so
        /// consecutive waves differ.
        /// </summary>
        private Direction attackDirection;
        private Direction lastAttackDirection;
        /// <summary>
        /// Leap uses shotCounter as shots left and shotTimer as the countdown to the next shot.
        /// DirectionalSwarm uses shotCounter as waves left and shotTimer as the milliseconds
        /// between guppy bursts.
        /// </summary>
        private int shotCounter;
        private float shotTimer;

        /// <summary>
        /// Companion swarm entity created in Initialize. This class teleports, sizes, fades and
        /// draws it, and kills it in die.
        /// </summary>
        private E_GuppyCommander_SwarmController swarmController;
        /// <summary>
        /// Swarm hitbox side lengths: 320 while the swarm sits on the boss, 160 while it is thrown
        /// as the hadouken.
        /// </summary>
        private const int SWARM_SIZE_DEFAULT = 320;
        private const int SWARM_SIZE_HADOUKEN = 160;

        /// <summary>
        /// Column and row of the 96-pixel cell drawn from the sprite sheet. Arms are drawn only in
        /// row 0, Animation_Idle uses row 1, Animation_SummonSwarm row 2, and Hadouken and Leap set
        /// poses in row 3.
        /// </summary>
        private int animFrameX;
        private int animFrameY;
        /// <summary>
        /// Shared frame timer: the idle and summon animations count it up, while Leap sets it to
        /// 150 after each shot and counts it down to hold the firing frame.
        /// </summary>
        private float animTimer;
        /// <summary>
        /// Horizontal flip for the body and gas tank; also decides whether GasTankPosition mirrors
        /// its offsets.
        /// </summary>
        private SpriteEffects spriteEffects;
        /// <summary>
        /// Pose of both arms, turned into a rotation by ArmRotationRad; the arms are only drawn
        /// while animFrameY is 0.
        /// </summary>
        private Direction armDirection;
        /// <summary>
        /// Values passed to GetRandomBool when spawning guppies in the two swarm attacks. The first
        /// constant is also reused as the boss's contact damage, as the AirmanSwarm grid's column
        /// count and as the guppy-count threshold in DirectionalSwarm.
        /// </summary>
        private const int PERCENT_CHANCE_OF_TOUGH_GUPPY_ABBADON = 10;
        private const int PERCENT_CHANCE_OF_TOUGH_GUPPY_AIRMAN = 30;

        public B_GuppyCommander()
            : base()
        {
            // The hitbox is 96 by 256, while the sprites are 96-pixel cells drawn at scale 4, so
            // the drawn body is wider than the box.
            Width = 96;
            Height = 256;
            weight = 3;
            maxHealth = 2500;
            // Contact damage takes the value 10 from this constant.
            damage = B_GuppyCommander.PERCENT_CHANCE_OF_TOUGH_GUPPY_ABBADON;
            knockback = 20;
            // Idle and Leap both wait on onGround before leaving their phases, so the boss has to
            // land on tiles for the fight to move on.
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        protected override void loadContent()
        {
            // Body frames, gas tank and arm all come from this one sheet and are picked out by the
            // source rectangles in Draw.
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/0_guppyCommander");
            base.loadContent();
        }

        public override void Initialize()
        {
            // The swarm starts parked at (-999, -999) with no velocity. Idle's first frame moves
            // it onto the boss and sets its size, scale and alpha.
            swarmController = MIRIZOEntityEngine.MakeGenericEntity<E_GuppyCommander_SwarmController>(new Vector2(-999), Vector2.Zero);
            attackDirection = Direction.None;
            lastAttackDirection = Direction.None;
            shotCounter = 0;
            shotTimer = 0;

            // bossState already defaults to Idle, so the setter sees no change and does not reset
            // anything; the next two lines zero the phase and timer explicitly.
            BossState = CommanderState.Idle; //boss sequence begins here upon summon
            attackPhase = 0;
            attackTimer = 0;
            base.Initialize();
        }

        /// <summary>
        /// True when the boss's center lies right of the room's horizontal center. Hadouken and
        /// Leap use it to choose which way to act.
        /// </summary>
        private bool IsOnRightSide
        {
            get
            {
                if (Center.X > BossRoom_CenterX)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Runs one frame of the current state's current phase, then base.Update. Timers add
        /// elapsedTimeMilliseconds, while lerps and alpha fades are scaled per frame by
        /// MIRIZOTimeEngine.TimeSpeed, so the fades count frames rather than milliseconds.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            switch (BossState)
            {
                case CommanderState.Idle:

                    // In Idle the swarm is pinned to the boss's center every frame.
                    swarmController.Teleport(Center);

                    if (attackPhase == 0)
                    {
                        // Phase 0 restores every swarm property the attacks change, so any attack
                        // may hand back the swarm in whatever state it ended.
                        swarmController.Width = SWARM_SIZE_DEFAULT;
                        swarmController.Height = SWARM_SIZE_DEFAULT;
                        swarmController.Velocity = Vector2.Zero;
                        swarmController.Scale = 1;
                        swarmController.Alpha = 255; //make it fully visible
                        swarmController.IsIntangible = true;
                        swarmController.IsSwarmIntangible = false;
                        swarmController.ExtraUpdates = 0;
                        swarmController.ReflectType = ReflectType.Unreflectable;

                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 1)
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        // Waits at least 500 ms and until the boss is standing, so a boss still
                        // falling after a leap stays idle longer.
                        if (attackTimer >= 500 && onGround == true)
                        {
                            // Picks Hadouken, Leap or Swarm. It differs from the last pick unless
                            // all 32 draws matched it, and the setter then zeroes the phase and
                            // timer.
                            BossState = GetRandomBossState(1, 3, false);
                        }
                    }

                    Animation_Idle(elapsedTimeMilliseconds);
                    TurnToFacePlayer();
                    break;
                case CommanderState.Hadouken:
                    if (attackPhase == 0)
                    {
                        // Phase 0 shrinks the swarm into a projectile. WasReflected is cleared so
                        // that only a reflection during this throw counts, and ReflectType comes
                        // from DetermineReflectType with MatchingPlayer.
                        swarmController.Width = SWARM_SIZE_HADOUKEN;
                        swarmController.Height = SWARM_SIZE_HADOUKEN;
                        swarmController.IsSwarmIntangible = false;
                        swarmController.IsIntangible = true;
                        swarmController.WasReflected = false;
                        swarmController.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);

                        attackPhase++;
                        attackTimer = 0;
                        animFrameX = 2;
                        animFrameY = 3;

                        TurnToFacePlayer();
                    }
                    else if (attackPhase == 1)
                    {
                        //The side we're nearest to is the side we teleport to
                        Vector2 targetCenter = new Vector2(MinX, Center.Y);
                        // targetCenter is the boss's own left edge (MinX) at its center height, or
                        // its right edge (MaxX) when the boss is right of the room center.
                        if (IsOnRightSide == true)
                        {
                            targetCenter.X = MaxX;
                        }
                        // Moves 5% of the remaining distance per frame at TimeSpeed 1, easing in.
                        // Example: from 200 units away the first frame moves 10, the next 9.5.
                        // After 800 ms it is snapped exactly onto the target, so phase 2 starts
                        // from a known point.
                        swarmController.Teleport(Vector2.Lerp(swarmController.Center, targetCenter, 0.05f * MIRIZOTimeEngine.TimeSpeed));

                        float targetSwarmScale = 0.6f;
                        // Scale eases toward 0.6 the same way and is snapped to it at the 800 ms
                        // mark.
                        swarmController.Scale = MathHelper.Lerp(swarmController.Scale, targetSwarmScale, 0.05f * MIRIZOTimeEngine.TimeSpeed);

                        attackTimer += elapsedTimeMilliseconds;

                        if (attackTimer >= 800)
                        {
                            swarmController.Teleport(targetCenter);
                            swarmController.Scale = targetSwarmScale;
                            attackPhase++;
                            attackTimer = 0;
                        }

                        animFrameX = 2;
                        animFrameY = 3;

                        TurnToFacePlayer();
                    }
                    else if (attackPhase == 2)
                    {
                        // ExtraUpdates 2 is set only for the throw; Idle's phase 0 puts it back to
                        // 0.
                        swarmController.ExtraUpdates = 2;
                        // Aimed from the boss's center at the player at speed 24. The direction is
                        // fixed at release, and the swarm flies straight until phase 3 detects a
                        // wall or a reflection.
                        swarmController.Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, Game1.Player.Center) * 24;
                        attackPhase++;
                        attackTimer = 0;
                        animFrameX = 3;
                        animFrameY = 3;
                    }
                    else if (attackPhase == 3)
                    {
                        //once the hadouken hits a wall it returns and is no longer reflectable
                        if (swarmController.Velocity.X > 0 && swarmController.Center.X > BossRoom_MaxX - 64) //right wall
                        {
                            // Each wall test also checks the direction of travel, so a swarm
                            // moving away from a wall is not caught by it. Left and right use a
                            // 64-unit margin, the top a 150-unit margin and the bottom none.
                            attackPhase = 4;
                            attackTimer = 0;
                        }
                        else if (swarmController.Velocity.X < 0 && swarmController.Center.X < BossRoom_MinX + 64) //left wall
                        {
                            attackPhase = 4;
                            attackTimer = 0;
                        }
                        else if (swarmController.Velocity.Y > 0 && swarmController.Center.Y > BossRoom_MaxY) //bottom wall
                        {
                            attackPhase = 4;
                            attackTimer = 0;
                        }
                        else if (swarmController.Velocity.Y < 0 && swarmController.Center.Y < BossRoom_MinY + 150) //top wall
                        {
                            attackPhase = 4;
                            attackTimer = 0;
                        }

                        //reflectable sequence
                        if (swarmController.WasReflected == true)
                        {
                            // This test runs after the wall tests, so if a reflection happens on
                            // the same frame as a wall hit, the reflection wins and the attack
                            // goes to phase 5.
                            attackPhase = 5;
                            attackTimer = 0;
                        }

                        animFrameX = 3;
                        animFrameY = 3;
                    }
                    else if (attackPhase == 4)
                    {
                        // Phase 4 brings the swarm back to the boss. It can no longer be
                        // reflected, grows back toward scale 1 by 10% of the gap per frame, and
                        // steers its velocity 5% per frame toward a speed-30 heading on the boss's
                        // current center.
                        swarmController.ReflectType = ReflectType.Unreflectable;
                        swarmController.IsIntangible = true;

                        swarmController.Scale = MathHelper.Lerp(swarmController.Scale, 1, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        swarmController.Velocity = Vector2.Lerp(swarmController.Velocity, MIRIZOUtility.NormalizedVectorFacingTarget(swarmController.Center, Center) * 30f, 0.05f * MIRIZOTimeEngine.TimeSpeed);

                        float distFromBoss = (swarmController.Center - Center).Length();

                        // Within 512 units the hitbox regains its full 320 size. Within 75 the
                        // swarm snaps onto the boss, stops, and the attack jumps to the closing
                        // branch at phase 100.
                        if (distFromBoss < 512)
                        {
                            swarmController.Width = SWARM_SIZE_DEFAULT;
                            swarmController.Height = SWARM_SIZE_DEFAULT;

                            if (distFromBoss < 75)
                            {
                                swarmController.Teleport(Center);
                                swarmController.Velocity = Vector2.Zero;

                                //we removed the losing of the swarm altogether
                                // so we'll do sth else as a reward
                                attackPhase = 100;
                                attackTimer = 0;
                            }
                        }

                        Animation_Idle(elapsedTimeMilliseconds);
                        TurnToFacePlayer();
                    }
                    else if (attackPhase == 5)
                    {
                        // Phase 5 follows a reflection: the swarm stops, sets both intangible
                        // flags, swells toward scale 2 and fades. At TimeSpeed 1, alpha 255 falls
                        // by 8 a frame and reaches 0 after 32 frames.
                        swarmController.WasReflected = false;

                        swarmController.IsIntangible = true;
                        swarmController.IsSwarmIntangible = true;
                        swarmController.ReflectType = ReflectType.Unreflectable;

                        swarmController.Velocity = Vector2.Zero;
                        swarmController.Scale = MathHelper.Lerp(swarmController.Scale, 2f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        swarmController.Alpha -= 8f * MIRIZOTimeEngine.TimeSpeed;
                        if (swarmController.Alpha <= 0)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 6)
                    {
                        // Phase 6 holds the hadouken pose for 500 ms, then switches to row 0,
                        // where the arms are visible, with the arms pointing left.
                        animFrameX = 2;
                        animFrameY = 3;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 500)
                        {
                            animFrameY = 0;
                            animFrameX = 1;

                            armDirection = Direction.Left;
                            attackPhase++;
                            // Starting at -250 delays the first arm step in phase 7: it comes
                            // after 290 ms, and later steps come every 40 ms.
                            attackTimer = -250f;
                        }
                    }
                    else if (attackPhase == 7)
                    {
                        animFrameY = 0;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer > 40f)
                        {
                            attackTimer = 0f;
                            // Each 40 ms step turns the arms 45 degrees, going Left, DownLeft,
                            // Down, DownRight, Right, UpRight and finally Up, six steps in all.
                            // The sprite column changes at DownLeft and at Right, and the last
                            // branch also catches any other value.
                            if (armDirection == Direction.Left)
                            {
                                armDirection = Direction.DownLeft;
                                animFrameX = 0;
                            }
                            else if (armDirection == Direction.DownLeft)
                            {
                                armDirection = Direction.Down;
                            }
                            else if (armDirection == Direction.Down)
                            {
                                armDirection = Direction.DownRight;
                            }
                            else if (armDirection == Direction.DownRight)
                            {
                                armDirection = Direction.Right;
                                animFrameX = 1;
                            }
                            else if (armDirection == Direction.Right)
                            {
                                armDirection = Direction.UpRight;
                            }
                            else //entering up
                            {
                                armDirection = Direction.Up;
                                attackPhase++;
                                // Another 250 ms lead-in: phase 8 shows the summon animation only
                                // once attackTimer is positive and moves on at 400, so the arms
                                // stay raised for 250 ms and then summon for 400 ms.
                                attackTimer = -250f;
                            }
                        }
                    }
                    else if (attackPhase == 8)
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 400f)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        if (attackTimer > 0f)
                        {
                            Animation_SummonSwarm(elapsedTimeMilliseconds);
                        }
                    }
                    else if (attackPhase == 9)
                    {
                        // Phase 9 re-forms the swarm on the boss at full size, fading alpha up by
                        // 8 a frame and easing scale toward 1. Reaching 255 jumps to the closing
                        // branch.
                        swarmController.Teleport(Center);
                        swarmController.Width = SWARM_SIZE_DEFAULT;
                        swarmController.Height = SWARM_SIZE_DEFAULT;

                        swarmController.Scale = MathHelper.Lerp(swarmController.Scale, 1, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        swarmController.Alpha += 8f * MIRIZOTimeEngine.TimeSpeed;
                        if (swarmController.Alpha >= 255)
                        {
                            //completed
                            attackPhase = 100;
                            attackTimer = 0;
                        }

                        Animation_SummonSwarm(elapsedTimeMilliseconds);
                    }
                    else
                    {
                        //reward for completing hadouken == the player sees the swarm reacting to the boss again
                        // this is because back in A2, the swarm would retarget whenever you achieved the end
                        swarmController.Velocity = Vector2.Zero;
                        // Closing branch for phase 100 and any other phase number not handled
                        // above: clears the reflection flag and IsSwarmIntangible, resets the
                        // scale, waits 150 ms and returns to Idle.
                        swarmController.WasReflected = false;
                        swarmController.IsSwarmIntangible = false;
                        swarmController.Scale = 1;

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 150)
                        {
                            BossState = CommanderState.Idle;
                        }

                        Animation_Idle(elapsedTimeMilliseconds);
                        TurnToFacePlayer();
                    }
                    break;
                case CommanderState.Leap:
                    // In every phase after the wind-up, the sprite uses row 3. It shows column 1
                    // while animTimer is positive, which is for 150 ms after each shot, and column
                    // 0 otherwise.
                    if (attackPhase > 0)
                    {
                        animFrameY = 3;
                        animTimer -= elapsedTimeMilliseconds;
                        if (animTimer <= 0)
                        {
                            animFrameX = 0;
                        }
                        else
                        {
                            animFrameX = 1;
                        }
                    }

                    TurnToFacePlayer();
                    if (attackPhase == 0)
                    {
                        // Phase 0 crouches in the wind-up frame for 500 ms.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 500)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        animFrameX = 2;
                        animFrameY = 3;
                    }
                    else if (attackPhase == 1)
                    {
                        // Launches up at 30 and sideways at 18 toward the room's center: positive
                        // X from the left half, negated from the right half.
                        velocity.Y = -30f;
                        velocity.X = 18f;

                        if (IsOnRightSide == true)
                        {
                            velocity.X *= -1;
                        }

                        shotCounter = 5;
                        // Five shots are planned. Starting shotTimer at -200 means the first shot
                        // needs 400 ms of accumulated time inside the firing band.
                        shotTimer = -200;

                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 2)
                    {
                        swarmController.Width = 180;
                        swarmController.Height = 120;

                        //the swarm hovers right above the boss while they are both in the air
                        Vector2 targetSwarmPoint = new Vector2(Center.X + Velocity.X * 4, MinY);
                        // The swarm's target is the boss's top edge, led horizontally by four
                        // frames of the boss's X velocity. It closes 20% of the gap per frame at
                        // TimeSpeed 1.
                        swarmController.Teleport(Vector2.Lerp(swarmController.Center, targetSwarmPoint, 0.2f * MIRIZOTimeEngine.TimeSpeed));

                        // Firing band: moving right while left of 75% of the room width, or moving
                        // left while right of 25%. Example: in a room from 0 to 2000, going right,
                        // shots fire while X < 1500.
                        if (Velocity.X > 0 && Center.X < MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.75f)
                            || Velocity.X < 0 && Center.X > MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.25f))
                        {
                            if (shotCounter > 0)
                            {
                                shotTimer += elapsedTimeMilliseconds;
                                if (shotTimer > 200f)
                                {
                                    // Each shot is a tough lil guppy aimed 80 units above the
                                    // player's center, at speed 30.
                                    B_GuppyCommander_ProjectileLilGuppy guppyBullet = MIRIZOEntityEngine.MakeGenericEntity<B_GuppyCommander_ProjectileLilGuppy>(Center, MIRIZOUtility.NormalizedVectorFacingTarget(Center, Game1.Player.Center + new Vector2(0, -80)) * 30f);
                                    guppyBullet.MarkTough();

                                    animTimer = 150f;
                                    // Restarting shotTimer at a random value in -80..79 means the
                                    // next shot needs just over 121 to 280 more ms, since a shot
                                    // fires once shotTimer exceeds 200.
                                    shotTimer = Game1.RandomNumber.Next(-80, 80);
                                    shotCounter--;
                                }
                            }

                            // While in the band, falling below the room's vertical midpoint is
                            // turned into a small hop at upward speed 6. This keeps the boss
                            // airborne until it crosses out of the band.
                            if (Center.Y > MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f)
                                && velocity.Y > 0)
                            {
                                velocity.Y = -6;
                            }
                        }
                        else
                        {
                            // Outside the band, the boss is stopped at 90% of the width when
                            // moving right or 10% when moving left. It then simply falls, because
                            // with X velocity at zero none of these tests match any more.
                            if (Velocity.X > 0 && Center.X > MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.9f))
                            {
                                center.X = MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.9f);
                                velocity.X = 0;
                            }

                            if (Velocity.X < 0 && Center.X < MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.1f))
                            {
                                center.X = MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.1f);
                                velocity.X = 0;
                            }
                        }

                        // Landing in any branch ends the airborne phase.
                        if (onGround == true)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 3)
                    {
                        // Phase 3 stops the boss, restores the swarm's size and pulls the swarm
                        // back by 20% of the gap per frame, then returns to Idle after 150 ms.
                        Velocity = Vector2.Zero;

                        swarmController.Width = SWARM_SIZE_DEFAULT;
                        swarmController.Height = SWARM_SIZE_DEFAULT;
                        swarmController.Teleport(Vector2.Lerp(swarmController.Center, Center, 0.2f * MIRIZOTimeEngine.TimeSpeed));

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 150)
                        {
                            BossState = CommanderState.Idle;
                        }

                        Animation_Idle(elapsedTimeMilliseconds);
                    }
                    break;
                case CommanderState.Swarm:
                    //entry point for swarm attacks
                    //redirect to a choice
                    if (MIRIZOUtility.GetRandomBool())
	                {
		                // Swarm lasts a single frame: it picks DirectionalSwarm or AirmanSwarm
		                // from GetRandomBool, and the setter's reset gives the chosen attack a
		                // fresh phase 0. pastBossStates still records Swarm, so the next Idle pick
		                // avoids Swarm itself.
		                BossState = CommanderState.DirectionalSwarm;
	                }
                    else
                    {
                        BossState = CommanderState.AirmanSwarm;
                    }
                    break;
                case CommanderState.DirectionalSwarm:
                    if (attackPhase == 0)
                    {
                        // Phase 0 clears the shot state and plays the summon animation for 500 ms.
                        shotCounter = 0;
                        shotTimer = 0;

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 500)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        Animation_SummonSwarm(elapsedTimeMilliseconds);
                    }
                    else if (attackPhase == 1)
                    {
                        swarmController.IsIntangible = true;
                        swarmController.IsSwarmIntangible = true;

                        // The swarm is dispersed with both intangible flags set. Then 2 or 3 waves
                        // are planned, since Next(2, 4) excludes 4.
                        swarmController.DisperseSwarm();

                        shotCounter = Game1.RandomNumber.Next(2, 4);

                        attackPhase++;
                        attackTimer = 0;
                        animFrameY = 2;
                        animFrameX = 0;
                    }
                    else if (attackPhase == 2)
                    {
                        swarmController.Scale = MathHelper.Lerp(swarmController.Scale, 2f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        // Fades out at 10 alpha per frame, which takes 26 frames from 255 at
                        // TimeSpeed 1, while swelling toward scale 2.
                        swarmController.Alpha -= 10f * MIRIZOTimeEngine.TimeSpeed;

                        if (swarmController.Alpha <= 0)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        animFrameY = 2;
                        animFrameX = 0;
                    }
                    else if (attackPhase == 3)
                    {
                        // The hidden swarm is parked at (-999, -999) with no velocity for 400 ms.
                        swarmController.Teleport(new Vector2(-999));
                        swarmController.Velocity = Vector2.Zero;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 400)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        Animation_Idle(elapsedTimeMilliseconds);
                    }
                    else if (attackPhase == 4)
                    {
                        // Copying the current value and then redrawing until it differs guarantees
                        // each wave flies a different way from the previous one. Next(4, 9) yields
                        // 4..8, which in Direction's order are Left, DownLeft, Down, DownRight and
                        // Right. On the first wave the previous value is None, so any of them is
                        // accepted.
                        lastAttackDirection = attackDirection;

                        while (attackDirection == lastAttackDirection)
                        {
                            attackDirection = (Direction)Game1.RandomNumber.Next(4, 9);
                        }

                        attackPhase++;
                        attackTimer = 0;
                        animFrameX = 2;
                        animFrameY = 0;
                        // The arms wind up pointing opposite the wave direction: Left gets Right,
                        // DownLeft gets UpRight, Down gets Up, DownRight gets UpLeft, and Right
                        // falls through to the else and gets Left.
                        if (attackDirection == Direction.Left)
                        {
                            armDirection = Direction.Right;
                        }
                        else if (attackDirection == Direction.DownLeft)
                        {
                            armDirection = Direction.UpRight;
                        }
                        else if (attackDirection == Direction.Down)
                        {
                            armDirection = Direction.Up;
                        }
                        else if (attackDirection == Direction.DownRight)
                        {
                            armDirection = Direction.UpLeft;
                        }
                        else
                        {
                            armDirection = Direction.Left;
                        }
                    }
                    else if (attackPhase == 5)
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        // After 250 ms the arms swing to the wave direction, and phase 6 holds
                        // that pose another 250 ms before the guppies launch.
                        if (attackTimer >= 250)
                        {
                            animFrameX = 0;
                            armDirection = attackDirection;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 6)
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 250)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 7)
                    {
                        //executing the lil guppy attack
                        shotTimer += elapsedTimeMilliseconds;
                        // Every 70 ms three guppies spawn. Over the 1250 ms window that is about
                        // 17 bursts, roughly 51 guppies per wave. The exact count depends on frame
                        // timing, since shotTimer is reset to 0 rather than reduced by 70.
                        if (shotTimer >= 70)
                        {
                            for (int x = 0; x < 3; x++)
                            {
                                Vector2 guppyVelocity = Vector2.Zero;
                                Vector2 guppyCenter = Vector2.Zero;
                                // Speeds come from Next(20, 30), so 20..29 before the diagonal
                                // (0.8) or downward (0.7) multipliers. Example: a draw of 25 gives
                                // a Down guppy a speed of 17.5.
                                int minVelocity = 20;
                                int maxVelocity = 30;

                                switch (attackDirection)
                                {
                                    case Direction.Left:
                                        guppyVelocity = (MIRIZOUtility.SafeNormalize(new Vector2(-1, 0))) * Game1.RandomNumber.Next(minVelocity, maxVelocity); //only moving left
                                        // Horizontal waves enter from the opposite wall at a
                                        // random height anywhere across the room.
                                        guppyCenter.X = BossRoom_MaxX;
                                        guppyCenter.Y = Game1.RandomNumber.Next(BossRoom_MinY, BossRoom_MaxY);
                                        break;
                                    case Direction.DownLeft:
                                        guppyVelocity = (MIRIZOUtility.SafeNormalize(new Vector2(-1, 1))) * Game1.RandomNumber.Next(minVelocity, maxVelocity) * 0.8f;
                                        if (MIRIZOUtility.GetRandomBool() == true)
                                        {
                                            // Diagonal waves are split by GetRandomBool between
                                            // two entry edges. On the top edge, X runs from 512
                                            // left of room center to 512 past the far wall. On the
                                            // side wall, Y runs from the top down to 512 below
                                            // room center.
                                            guppyCenter.X = Game1.RandomNumber.Next(BossRoom_CenterX - 512, BossRoom_MaxX + 512);
                                            guppyCenter.Y = BossRoom_MinY;
                                        }
                                        else
                                        {
                                            guppyCenter.X = BossRoom_MaxX;
                                            guppyCenter.Y = Game1.RandomNumber.Next(BossRoom_MinY, BossRoom_CenterY + 512);
                                        }
                                        break;
                                    case Direction.Down:
                                        guppyVelocity = (MIRIZOUtility.SafeNormalize(new Vector2(0, 1))) * Game1.RandomNumber.Next(minVelocity, maxVelocity) * 0.7f; //on top
                                        // Lerp with amounts -0.1 and 1.1 extends the range 10%
                                        // beyond each wall; for a room from 0 to 1000 the X range
                                        // is -100..1099.
                                        guppyCenter.X = Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, -0.1f), (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 1.1f));
                                        guppyCenter.Y = BossRoom_MinY;
                                        break;
                                    case Direction.DownRight:
                                        guppyVelocity = (MIRIZOUtility.SafeNormalize(new Vector2(1, 1))) * Game1.RandomNumber.Next(minVelocity, maxVelocity) * 0.8f;
                                        if (MIRIZOUtility.GetRandomBool() == true)
                                        {
                                            guppyCenter.X = Game1.RandomNumber.Next(BossRoom_MinX - 512, BossRoom_CenterX + 512);
                                            guppyCenter.Y = BossRoom_MinY;
                                        }
                                        else
                                        {
                                            guppyCenter.X = BossRoom_MinX;
                                            guppyCenter.Y = Game1.RandomNumber.Next(BossRoom_MinY, BossRoom_CenterY + 512);
                                        }
                                        break;
                                    case Direction.Right:
                                        guppyVelocity = (MIRIZOUtility.SafeNormalize(new Vector2(1, 0))) * Game1.RandomNumber.Next(minVelocity, maxVelocity); //only moving right
                                        guppyCenter.X = BossRoom_MinX;
                                        guppyCenter.Y = Game1.RandomNumber.Next(BossRoom_MinY, BossRoom_MaxY);
                                        break;
                                    default:
                                        break;
                                }

                                // Each guppy is moved 256 units back along its own direction of
                                // travel, so it starts outside the chosen edge and flies in.
                                spawnLilGuppy_Abbadon(guppyCenter + MIRIZOUtility.SafeNormalize(guppyVelocity) * -256, guppyVelocity);
                            }

                            shotTimer = 0;
                        }

                        attackTimer += elapsedTimeMilliseconds;
                        // After 1250 ms the wave ends and one wave is counted off. From 1000 ms
                        // on, the boss relaxes into the idle animation while guppies keep
                        // spawning.
                        if (attackTimer >= 1250)
                        {
                            shotCounter--;
                            attackTimer = 0;
                            attackPhase++;
                        }

                        if (attackTimer > 1000)
                        {
                            Animation_Idle(elapsedTimeMilliseconds);
                        }
                    }
                    else if (attackPhase == 8)
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 250)
                        {
                            attackTimer = 0;
                            // After a 250 ms pause, go back to phase 4 for a new direction while
                            // waves remain; otherwise wait for the guppies to clear.
                            if (shotCounter <= 0)
                            {
                                attackPhase = 9;
                            }
                            else
                            {
                                attackPhase = 4;
                            }
                        }

                        Animation_Idle(elapsedTimeMilliseconds);
                    }
                    else if (attackPhase == 9)
                    {
                        // Phase 9 waits until at most 10 SwarmLilGuppy entities are still active;
                        // the threshold is the value of PERCENT_CHANCE_OF_TOUGH_GUPPY_ABBADON.
                        if (MIRIZOEntityEngine.FindAllActive<B_GuppyCommander_SwarmLilGuppy>().Count <= PERCENT_CHANCE_OF_TOUGH_GUPPY_ABBADON)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        Animation_Idle(elapsedTimeMilliseconds);
                    }
                    else if (attackPhase == 10)
                    {
                        // Phase 10 raises both arms for 250 ms before the swarm returns.
                        animFrameX = 2;
                        animFrameY = 0;
                        armDirection = Direction.Up;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 250)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 11)
                    {
                        // Phase 11 re-forms the swarm on the boss at full size, fading in by 8
                        // alpha per frame (32 frames from 0 at TimeSpeed 1) while easing scale
                        // toward 1. Both intangible flags stay set until the closing branch.
                        swarmController.IsIntangible = true;
                        swarmController.IsSwarmIntangible = true;
                        swarmController.Teleport(Center);
                        swarmController.Width = SWARM_SIZE_DEFAULT;
                        swarmController.Height = SWARM_SIZE_DEFAULT;
                        swarmController.Scale = MathHelper.Lerp(swarmController.Scale, 1, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        swarmController.Alpha += 8f * MIRIZOTimeEngine.TimeSpeed;
                        if (swarmController.Alpha >= 255)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        Animation_SummonSwarm(elapsedTimeMilliseconds);
                    }
                    else
                    {
                        // Closing branch: IsSwarmIntangible is cleared, and after 200 ms the fight
                        // returns to Idle, whose phase 0 restores the other swarm settings.
                        swarmController.IsSwarmIntangible = false;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 200)
                        {
                            BossState = CommanderState.Idle;
                        }

                        Animation_Idle(elapsedTimeMilliseconds);
                    }
                    break;
                case CommanderState.AirmanSwarm:
                    // Facing follows the player through the set-up phases and is frozen from phase
                    // 7 on, just before the sweep.
                    if (attackPhase < 7)
                    {
                        TurnToFacePlayer();
                    }
                    if (attackPhase == 0)
                    {
                        // Phases 0 to 3 repeat DirectionalSwarm's summon, disperse, fade and park
                        // sequence, without planning waves.
                        shotCounter = 0;
                        shotTimer = 0;

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 500)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        Animation_SummonSwarm(elapsedTimeMilliseconds);
                    }
                    else if (attackPhase == 1)
                    {
                        swarmController.IsIntangible = true;
                        swarmController.IsSwarmIntangible = true;
                        swarmController.DisperseSwarm();
                        attackPhase++;
                        attackTimer = 0;
                        animFrameY = 2;
                        animFrameX = 0;
                    }
                    else if (attackPhase == 2)
                    {
                        swarmController.Scale = MathHelper.Lerp(swarmController.Scale, 2f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        swarmController.Alpha -= 10f * MIRIZOTimeEngine.TimeSpeed;

                        if (swarmController.Alpha <= 0)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        animFrameY = 2;
                        animFrameX = 0;
                    }
                    else if (attackPhase == 3)
                    {
                        swarmController.Teleport(new Vector2(-999));
                        swarmController.Velocity = Vector2.Zero;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 400)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        Animation_Idle(elapsedTimeMilliseconds);
                    }
                    else if (attackPhase == 4)
                    {
                        // Phase 4 lays out a 10-by-4 grid of target points across the room: column
                        // i at MinX + Width/10*i and row j at MaxY - Height/4*j, each moved 160
                        // units in a random direction. Example: in a 2000-wide room the columns
                        // are 200 apart, from MinX up to MinX + 1800. Row 0 sits on the floor
                        // line, so many of its points fall under spawnLilGuppy_Airman's floor
                        // rule.
                        int bgGuppyColumns = B_GuppyCommander.PERCENT_CHANCE_OF_TOUGH_GUPPY_ABBADON;
                        int bgGuppyRows = 4;

                        for (int i = 0; i < bgGuppyColumns; i++)
                        {
                            for (int j = 0; j < bgGuppyRows; j++)
                            {
                                spawnLilGuppy_Airman(new Vector2(this.BossRoom_MinX + this.BossRoom_Width / (float)bgGuppyColumns * i, this.BossRoom_MaxY - this.BossRoom_Height / (float)bgGuppyRows * j) + Vector2.Transform(new Vector2(0, -160), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)))));
                            }
                        }

                        attackPhase++;
                        attackTimer = 0;
                        Animation_Idle(elapsedTimeMilliseconds);
                    }
                    else if (attackPhase == 5)
                    {
                        // Phase 5 waits until every active background guppy reports IsInPosition;
                        // an empty list also passes.
                        bool allGuppiesInPosition = true;
                        List<B_GuppyCommander_BackgroundLilGuppy> guppies = MIRIZOEntityEngine.FindAllActive<B_GuppyCommander_BackgroundLilGuppy>();
                        foreach (B_GuppyCommander_BackgroundLilGuppy guppy in guppies)
                        {
                            if (guppy.IsInPosition == false)
                            {
                                allGuppiesInPosition = false;
                                break;
                            }
                        }

                        if (allGuppiesInPosition == true)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        Animation_Idle(elapsedTimeMilliseconds);
                    }
                    else if (attackPhase == 6)
                    {
                        // Phase 6 clears InBackground on every active background guppy in a single
                        // frame.
                        List<B_GuppyCommander_BackgroundLilGuppy> guppies = MIRIZOEntityEngine.FindAllActive<B_GuppyCommander_BackgroundLilGuppy>();
                        foreach (B_GuppyCommander_BackgroundLilGuppy guppy in guppies)
                        {
                            guppy.InBackground = false;
                        }

                        attackPhase++;
                        attackTimer = 0;

                        Animation_Idle(elapsedTimeMilliseconds);
                    }
                    else if (attackPhase == 7)
                    {
                        // A 100 ms pause before the sweep.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 100)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        Animation_Idle(elapsedTimeMilliseconds);
                    }
                    else if (attackPhase == 8)
                    {
                        //hadouken-like-start
                        attackDirection = Direction.Left;
                        // The sweep heads toward the player's half of the room: Right if the
                        // player is right of the room center, otherwise Left. The arms first point
                        // the other way as a wind-up.
                        if (Game1.Player.Center.X > BossRoom_CenterX)
                        {
                            attackDirection = Direction.Right;
                        }

                        attackPhase++;
                        attackTimer = 0;
                        animFrameX = 2;
                        animFrameY = 0;
                        if (attackDirection == Direction.Left)
                        {
                            armDirection = Direction.Right;
                        }
                        else
                        {
                            armDirection = Direction.Left;
                        }
                    }
                    else if (attackPhase == 9)
                    {
                        //hadouken-like-start
                        attackTimer += elapsedTimeMilliseconds;
                        // The arms swing to the sweep direction after 250 ms, and the sweep starts
                        // after 350 ms.
                        if (attackTimer > 250)
                        {
                            animFrameX = 0;
                            animFrameY = 0;
                            armDirection = attackDirection;
                        }
                        if (attackTimer > 350)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 10)
                    {
                        // Each frame adds 0.3 × TimeSpeed to every guppy's X speed in the sweep
                        // direction, clamped to ±30, and zeroes its Y speed. From rest a guppy
                        // reaches 30 after 100 frames at TimeSpeed 1.
                        float speedPerUpdate = 0.3f;
                        List<B_GuppyCommander_BackgroundLilGuppy> guppies = MIRIZOEntityEngine.FindAllActive<B_GuppyCommander_BackgroundLilGuppy>();
                        foreach (B_GuppyCommander_BackgroundLilGuppy guppy in guppies)
                        {
                            if (attackDirection == Direction.Right)
                            {
                                guppy.Velocity = new Vector2(MathHelper.Clamp(guppy.Velocity.X + speedPerUpdate * MIRIZOTimeEngine.TimeSpeed, -30f, 30f), 0);
                            }
                            else
                            {
                                guppy.Velocity = new Vector2(MathHelper.Clamp(guppy.Velocity.X - speedPerUpdate * MIRIZOTimeEngine.TimeSpeed, -30f, 30f), 0);
                            }
                        }

                        // The phase ends only once no background guppies remain active, however
                        // they were removed.
                        if (MIRIZOEntityEngine.FindAllActive<B_GuppyCommander_BackgroundLilGuppy>().Count <= 0)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 11)
                    {
                        // Phases 11 to 13 raise the arms for 200 ms, summon for 100 ms, then fade
                        // the swarm back in as DirectionalSwarm does.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 200)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        animFrameX = 2;
                        animFrameY = 0;
                        armDirection = Direction.Up;
                    }
                    else if (attackPhase == 12)
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 100)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        Animation_SummonSwarm(elapsedTimeMilliseconds);
                    }
                    else if (attackPhase == 13)
                    {
                        swarmController.IsIntangible = true;
                        swarmController.IsSwarmIntangible = true;
                        swarmController.Teleport(Center);
                        swarmController.Width = SWARM_SIZE_DEFAULT;
                        swarmController.Height = SWARM_SIZE_DEFAULT;
                        swarmController.Scale = MathHelper.Lerp(swarmController.Scale, 1, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        swarmController.Alpha += 8f * MIRIZOTimeEngine.TimeSpeed;
                        if (swarmController.Alpha >= 255)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        Animation_SummonSwarm(elapsedTimeMilliseconds);
                    }
                    else
                    {
                        // Same closing step as DirectionalSwarm: clear IsSwarmIntangible, wait 200
                        // ms, return to Idle.
                        swarmController.IsSwarmIntangible = false;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 200)
                        {
                            BossState = CommanderState.Idle;
                        }

                        Animation_Idle(elapsedTimeMilliseconds);
                    }
                    break;
                default:
                    break;
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Flips only when the player's center is fully past one of the boss's edges; while it lies
        /// within the boss's horizontal span, the facing stays as it was. Player left of MinX gives
        /// FlipHorizontally, so the unflipped sprite faces right.
        /// </summary>
        private void TurnToFacePlayer()
        {
            if (Game1.Player.Center.X < MinX)
            {
                spriteEffects = SpriteEffects.FlipHorizontally;
            }
            if (Game1.Player.Center.X > MaxX)
            {
                spriteEffects = SpriteEffects.None;
            }
        }

        /// <summary>
        /// Forces the idle row and steps the column every 100 ms through 0, 1, 2, 3 and back to 0.
        /// </summary>
        private void Animation_Idle(float elapsedTimeMilliseconds)
        {
            animFrameY = 1;
            animTimer += elapsedTimeMilliseconds;
            if (animTimer >= 100)
            {
                //we are already animating
                animFrameX++;
                if (animFrameX > 3)
                {
                    animFrameX = 0;
                }

                animTimer = 0;
            }
        }

        /// <summary>
        /// Forces the summon row and steps every 40 ms. The clamps turn a column below 1 into 1 and
        /// a column of 4 into 2, so the sequence runs 1, 2, 3, 2, 3, and so on.
        /// </summary>
        private void Animation_SummonSwarm(float elapsedTimeMilliseconds)
        {
            //animTimer is in ms.
            animFrameY = 2;
            animTimer += elapsedTimeMilliseconds;
            if (animTimer >= 40)
            {
                //we are already animating
                animFrameX++;
                animTimer = 0;
            }
            if (animFrameX < 1)
            {
                animFrameX = 1;
            }
            if (animFrameX > 3)
            {
                animFrameX = 2;
            }
        }

        /// <summary>
        /// Multiplier that mirrors X offsets when the sprite is flipped.
        /// </summary>
        private Vector2 TransformVector
        {
            get
            {
                if (spriteEffects == SpriteEffects.None)
                {
                    return Vector2.One;
                }
                else
                {
                    return new Vector2(-1f, 1f);
                }
            }
        }

        /// <summary>
        /// Gas tank position for the current frame: a per-frame offset from the body center in
        /// sprite pixels, times 4 for the draw scale and mirrored in X when flipped. Example: idle
        /// row, column 2 gives (-16, -15) × 4 = (-64, -60), or (64, -60) when flipped. Row 3 and
        /// any other row use the final branch.
        /// </summary>
        private Vector2 GasTankPosition
        {
            get
            {
                //because things are relative, the x coordinate needs to be reversed 
                // since the center position is at the edge of the other sprites but in the center of the gas tank sprite
                Vector2 pos = Vector2.Zero;
                if (animFrameY == 0)
                {
                    if (animFrameX == 0)
                    {
                        pos = new Vector2(-14, -16);
                    }
                    else if (animFrameX == 1)
                    {
                        pos = new Vector2(-14, -20);
                    }
                    else
                    {
                        pos = new Vector2(-14, -24);
                    }
                }
                else if (animFrameY == 1)
                {
                    if (animFrameX == 0)
                    {
                        pos = new Vector2(-12, -15);
                    }
                    else if (animFrameX == 1)
                    {
                        pos = new Vector2(-14, -16);
                    }
                    else if (animFrameX == 2)
                    {
                        pos = new Vector2(-16, -15);
                    }
                    else
                    {
                        pos = new Vector2(-14, -16);
                    }
                }
                else if (animFrameY == 2)
                {
                    if (animFrameX == 0)
                    {
                        pos = new Vector2(-14, -23);
                    }
                    else if (animFrameX == 1)
                    {
                        pos = new Vector2(-14, -17);
                    }
                    else if (animFrameX == 2)
                    {
                        pos = new Vector2(-14, -16);
                    }
                    else
                    {
                        pos = new Vector2(-14, -15);
                    }
                }
                else
                {
                    if (animFrameX == 0)
                    {
                        pos = new Vector2(-14, -10);
                    }
                    else if (animFrameX == 1)
                    {
                        pos = new Vector2(-14, -10);
                    }
                    else if (animFrameX == 2)
                    {
                        pos = new Vector2(-17, -16);
                    }
                    else
                    {
                        pos = new Vector2(-9, -16);
                    }
                }

                pos *= 4;
                pos *= TransformVector;

                return Center + pos;
            }
        }

        /// <summary>
        /// Turns the arm pose into radians, with Up as 0 and each clockwise step adding 45 degrees.
        /// None and any unlisted value give 0, the same as Up.
        /// </summary>
        private float ArmRotationRad
        {
            get
            {
                switch (armDirection)
                {
                    case Direction.Up:
                        return MathHelper.ToRadians(0);
                    case Direction.UpRight:
                        return MathHelper.ToRadians(45);
                    case Direction.Right:
                        return MathHelper.ToRadians(90);
                    case Direction.DownRight:
                        return MathHelper.ToRadians(135);
                    case Direction.Down:
                        return MathHelper.ToRadians(180);
                    case Direction.DownLeft:
                        return MathHelper.ToRadians(225);
                    case Direction.Left:
                        return MathHelper.ToRadians(270);
                    case Direction.UpLeft:
                        return MathHelper.ToRadians(315);
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Shoulder points 56 units either side of the body center, at the gas tank's current
        /// height, so the arms follow its per-frame bob.
        /// </summary>
        private Vector2 armSocketL
        {
            get { return new Vector2(Center.X - 56, GasTankPosition.Y); }
        }

        private Vector2 armSocketR
        {
            get { return new Vector2(Center.X + 56, GasTankPosition.Y); }
        }

        /// <summary>
        /// Draw order sets the layering: the swarm first so it sits behind the boss, then the gas
        /// tank, the body and, in row 0, both arms. During Hadouken the swarm is drawn a second
        /// time on top. Body cells are 96×96 starting 60 pixels down the sheet, centred by origin
        /// (48,48) at scale 4.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            swarmController.ManualDraw(spriteBatch);
            //draw gas tank.
            spriteBatch.Draw(spriteSheet, GasTankPosition, new Rectangle(288, 60, 96, 96), Color.White, 0, new Vector2(48, 48), 4f, spriteEffects, 0);

            //draw boss sprite
            spriteBatch.Draw(spriteSheet, Center, new Rectangle(animFrameX * 96, 60 + animFrameY * 96, 96, 96), Color.White, 0, new Vector2(48, 48), 4f, spriteEffects, 0);

            //draw arms as necessary
            if (animFrameY == 0)
            {
                // Both arms use the same 16×34 region and rotation, with no flip. Their pivot at
                // (8,30), near the base, makes each arm rotate around its socket.
                spriteBatch.Draw(spriteSheet, armSocketL, new Rectangle(384 + 3, 0, 16, 34), Color.White, ArmRotationRad, new Vector2(8, 30), 4f, SpriteEffects.None, 0);
                spriteBatch.Draw(spriteSheet, armSocketR, new Rectangle(384 + 3, 0, 16, 34), Color.White, ArmRotationRad, new Vector2(8, 30), 4f, SpriteEffects.None, 0);
            }

            if (BossState == CommanderState.Hadouken)
            {
                swarmController.ManualDraw(spriteBatch);
            }

            base.Draw(spriteBatch);
        }

        /// <summary>
        /// Spawns one DirectionalSwarm guppy, gives it the room bounds, and marks it tough when
        /// GetRandomBool(10) returns true.
        /// </summary>
        private void spawnLilGuppy_Abbadon(Vector2 guppyCenter, Vector2 guppyVelocity)
        {
            B_GuppyCommander_SwarmLilGuppy lilGuppy = MIRIZOEntityEngine.MakeGenericEntity<B_GuppyCommander_SwarmLilGuppy>(guppyCenter, guppyVelocity);
            lilGuppy.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

            if (MIRIZOUtility.GetRandomBool(PERCENT_CHANCE_OF_TOUGH_GUPPY_ABBADON) == true)
            {
                lilGuppy.MarkTough();
            }
        }

        /// <summary>
        /// Targets within 64 units of the floor are either raised to MaxY - 64 or skipped, as
        /// GetRandomBool decides. The spawn point lies 4000 units from the target on the side away
        /// from the room center, clamped to at most 256 units outside the room. Example: a target
        /// level with the center and left of it spawns at X = MinX - 256.
        /// </summary>
        private void spawnLilGuppy_Airman(Vector2 targetCenter)
        {
            if (targetCenter.Y > BossRoom_MaxY - 64)
            {
                if (MIRIZOUtility.GetRandomBool() == true)
                {
                    targetCenter.Y = BossRoom_MaxY - 64;
                }
                else
                {
                    //no guppy pls
                    return;
                }
            }
            Vector2 guppyCenter = Vector2.Zero;
            //spawn with some offset
            guppyCenter = targetCenter - MIRIZOUtility.NormalizedVectorFacingTarget(targetCenter, new Vector2(BossRoom_CenterX, BossRoom_CenterY)) * 4000;
            guppyCenter.X = MathHelper.Clamp(guppyCenter.X, BossRoom_MinX - 256, BossRoom_MaxX + 256);
            guppyCenter.Y = MathHelper.Clamp(guppyCenter.Y, BossRoom_MinY - 256, BossRoom_MaxY + 256);

            B_GuppyCommander_BackgroundLilGuppy lilGuppy = MIRIZOEntityEngine.MakeGenericEntity<B_GuppyCommander_BackgroundLilGuppy>(guppyCenter, Vector2.Zero);
            lilGuppy.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            lilGuppy.SetTargetPosition(targetCenter);
            // Tough with GetRandomBool(30).
            if (MIRIZOUtility.GetRandomBool(PERCENT_CHANCE_OF_TOUGH_GUPPY_AIRMAN) == true)
            {
                lilGuppy.MarkTough();
            }
        }

        /// <summary>
        /// Order matters: DirectionalSwarm draws Next(4, 9), which maps to Left through Right.
        /// </summary>
        private enum Direction
        {
            None,
            UpRight,
            Up,
            UpLeft,
            Left,
            DownLeft,
            Down,
            DownRight,
            Right,
        }

        /// <summary>
        /// Removes the swarm and every guppy of the three spawned types, found with FindAll rather
        /// than FindAllActive, before the base death handling runs.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            swarmController.KillMe();
            foreach (B_GuppyCommander_BackgroundLilGuppy guppy in MIRIZOEntityEngine.FindAll<B_GuppyCommander_BackgroundLilGuppy>())
            {
                guppy.KillMe();
            }
            foreach (B_GuppyCommander_SwarmLilGuppy guppy in MIRIZOEntityEngine.FindAll<B_GuppyCommander_SwarmLilGuppy>())
            {
                guppy.KillMe();
            }
            foreach (B_GuppyCommander_ProjectileLilGuppy guppy in MIRIZOEntityEngine.FindAll<B_GuppyCommander_ProjectileLilGuppy>())
            {
                guppy.KillMe();
            }
            base.die(killedByPlayer);
        }
    }
}
