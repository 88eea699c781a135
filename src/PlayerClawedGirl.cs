/*
 * Defines a playable character and a pink second-player variant that shares all its logic and
 * swaps only its name, sprite sheet, particle colour and particle source rectangles. Incoming
 * alerts from attacks, kills and reflects turn hits into energy and dodge refills, and a stab hit
 * can start a hang time that slows the player in mid-air. The taunt is a held "save" that drains
 * energy to restore health and keeps a sigil entity above the player. A small book floats beside
 * the player and opens while the taunt runs. PlayerUpdate clears the per-frame energy guards
 * before the base update and applies hang-time limits to velocity, and Draw chooses a taunt, dodge
 * or layered rear/front body pass.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Bleed_II;

//////////////////////////////////////////
/* Includes all Clawed Girl classes
 * 
 *      Player_ClawedGirl       - Limited base class used in both players
 *          Player_ClawedGirl_P2    - Pink Clawed Girl
 */
//////////////////////////////////////////

#region Player_ClawedGirl

namespace Bleed_II
{
    /// <summary>
    /// Character class holding the energy rules, hang time, held taunt and drawing for both colour
    /// variants; Player_ClawedGirl_P2 derives from it.
    /// </summary>
    public class Player_ClawedGirl : Player
    {
        #region Proper Constructors
        public Player_ClawedGirl() : base()
        {
            friendlyName = MIRIZOResource.GetString("Characters_ClawedGirl_FriendlyName");
            preferredPronoun = PlayerPronoun.She;
            // Passive energy recovery is set to zero here, so in the code shown energy comes from
            // the Alert_ methods.
            ENERGY_RECOVER_SPEED = 0.0f;
        }
        #endregion

        #region SaveSigil Variables
        /// <summary>
        /// Sigil entity shown above the player during the taunt; Reset creates it and taunt_Animate
        /// recreates it whenever it has died.
        /// </summary>
        Player_ClawedGirl_SaveSigil saveSigil = null;
        #endregion

        #region Misc
        /// <summary>
        /// Loads content from what's loaded in Game1's content manager.
        /// </summary>
        protected override void loadContent()
        {
            base.loadContent();

            // Subclasses call this base method first and then load over spriteSheet, so the last
            // load wins.
            spriteSheet = Game1.Instance.Content.Load<Texture2D>(@"Sprites/Player/spriteSheet_clawedGirl");

            attackType = ReflectType.Unreflectable;

            particleColour = new Color(224, 24, 24);

            // Each player gets its own weapon and dodge instances wrapped by engines bound to this
            // player; Alert_LandedAttack and Draw later cast CurrentWeapon back to
            // SpecialWeapon_ClawedGirl.
            SpecialWeapon_ClawedGirl swClawedGirl = new SpecialWeapon_ClawedGirl();
            weaponEngine = new SpecialWeaponEngine(swClawedGirl, this);

            SpecialDodge_ClawedGirl dClawedGirl = new SpecialDodge_ClawedGirl();
            dodgeEngine = new SpecialDodgeEngine(dClawedGirl, this);
        }

        /// <summary>
        /// Spawns one smoke puff from a 26x26 source region with a random starting rotation;
        /// Next(0, 360) excludes 360, so the angle is a whole degree from 0 to 359.
        /// </summary>
        public override void MakeParticle_ColouredSmoke(Vector2 particleCenter, Vector2 particleVelocity, bool inBackground, byte alpha = 255, float fadeSpeed = 0.0f, float scaleFactor = 1.0f)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(
            particleCenter,
            particleVelocity,
            0.0f,
            new Rectangle(588, 329, 26, 26),
            null,
            Color.White,
            alpha,
            fadeSpeed,
            MathHelper.ToRadians((float)Game1.RandomNumber.Next(0, 360)), 0.0f, 4.0f, scaleFactor,
            16, 6,
            true, 0, -1,
            inBackground, false);
        }

        /// <summary>
        /// Leaves a fading afterimage at the player's centre, rotated to the dodge direction;
        /// textureOffset picks a 66-pixel-tall row, so offset 1 reads from y = 523.
        /// </summary>
        public virtual void MakeParticle_DodgeTrail_ClawedGirl(int textureOffset, Vector2 direction)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(
            Center,
            Vector2.Zero,
            0.0f,
            new Rectangle(530, 457 + (textureOffset * 66), 44, 66),
            null,
            Color.White,
            255,
            16.0f,
            MIRIZOUtility.Vector2ToRadians(direction), 0.0f, 4.0f, 1.0f,
            1, 0,
            false, 0, -1,
            true, false);
        }

        protected override void playSound_hurt()
        {
            MIRIZOAudioEngine.PlaySound("Clawed Girl Hurt", AudioCenter, 1.0f, -99.0f, true);
        }

        protected override void playSound_death()
        {
            MIRIZOAudioEngine.PlaySound("Clawed Girl Death", AudioCenter, 1.0f, -99.0f, true);
        }

        protected override void PlaySound_taunt()
        {
            MIRIZOAudioEngine.PlaySound("Clawed Girl Save Start", AudioCenter, 1.0f, -99.0f, false);
        }

        #region Animation Sounds
        public override void PlaySound_Jump()
        {
            MIRIZOAudioEngine.PlaySound("Clawed Girl Jump", AudioCenter, 1.0f, -99.0f, false);
        }
        public override void PlaySound_Land()
        {
            MIRIZOAudioEngine.PlaySound("Clawed Girl Land", AudioCenter, 1.0f, -99.0f, false);
        }
        public override void PlaySound_SwordReflectBig()
        {
            MIRIZOAudioEngine.PlaySound("Clawed Girl Block", AudioCenter, 1.0f, -99.0f, false);
            // The big-reflect sound is paired with a 300-unit yell, which Draw shows as the
            // IsYelling head overlay.
            Yell(300);
        }
        public override void PlaySound_IntroStand()
        {
            MIRIZOAudioEngine.PlaySound("Clawed Girl Jump", AudioCenter, 1.0f, -99.0f, false);
        }
        #endregion

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// The book animates exactly when the player is taunting; PlayerUpdate uses this to open or
        /// close it.
        /// </summary>
        private bool isClawedBookAnimating
        {
            get
            {
                return InTaunt;
            }
        }

        /// <summary>
        /// Clears per-taunt, per-frame and hang-time state and creates a fresh sigil far off-screen
        /// at (-9999, -9999) until the taunt repositions it. The book is snapped to its target so
        /// it does not glide in from an old position. base.Reset runs last, after these fields are
        /// set.
        /// </summary>
        public override void Reset(bool resetAll)
        {
            friendlyName = MIRIZOResource.GetString("Characters_ClawedGirl_FriendlyName");
            gainedEnergyThisFrame = 0.0f;
            killedEnemyThisFrame = false;
            tauntPersist = false;
            healthRecoverTimer = 0.0f;
            notifyStyleGauge = false;
            // Each Reset replaces the saveSigil reference with a newly created entity.
            saveSigil = MIRIZOEntityEngine.MakeGenericEntity<Player_ClawedGirl_SaveSigil>(new Vector2(-9999.0f), Vector2.Zero);
            saveSigil.SetOwner(this);
            //////////
            BookFloatOffset_AngleDeg = 0.0f;
            bookPosition = targetBookPosition;
            bookAnimFrameY = 0;
            bookAnimTimer = 0.0f;
            //////////
            hangTimeTimer = 0.0f;
            base.Reset(resetAll);
        }

        /// <summary>
        /// Static multiplier for reflected damage, readable without an instance.
        /// </summary>
        public static float REFLECT_DAMAGE_MODIFIER
        {
            get
            {
                return 1.2f;
            }
        }

        #region Hang Time
        /// <summary>
        /// Hang time lasts 1000 ms in total: for the first 300 ms the timer stays at or above
        /// HANG_TIME_FADE, so the movement factor in PlayerUpdate stays 0 (fully held); the last
        /// 700 ms fade that hold out.
        /// </summary>
        private int HANG_TIME_FROZEN
        {
            get
            {
                return 300;
            }
        }

        private int HANG_TIME_FADE
        {
            get
            {
                return 700;
            }
        }

        private int HANG_TIME_TOTAL_DURATION
        {
            get
            {
                return HANG_TIME_FROZEN + HANG_TIME_FADE;
            }
        }
        #endregion

        #endregion

        #region Power Stuff
        /// <summary>
        /// Milliseconds left of hang time; 0 means inactive. Alert_HangTime_HitEnemy sets it and
        /// PlayerUpdate counts it down.
        /// </summary>
        float hangTimeTimer = 0.0f;
        /// <summary>
        /// Largest energy gain already granted this frame; Alert_LandedAttack only adds the
        /// difference above it, and PlayerUpdate clears it at the start of every update.
        /// </summary>
        float gainedEnergyThisFrame = 0.0f;
        /// <summary>
        /// Lets Alert_KilledEnemy pay its bonus at most once per frame, however many enemies die.
        /// </summary>
        bool killedEnemyThisFrame = false;

        public void Alert_HangTime_NoHit()
        {
        }

        /// <summary>
        /// Restarts hang time at its full 1000 ms even if some is still left.
        /// </summary>
        public void Alert_HangTime_HitEnemy()
        {
            hangTimeTimer = HANG_TIME_TOTAL_DURATION;
        }

        public void Alert_SuccessfulBigReflect()
        {
            // Only this character's weapon type can be forced ready to reflect; any other current
            // weapon is left alone.
            if (WeaponEngine.CurrentWeapon is SpecialWeapon_ClawedGirl)
            {
                ((SpecialWeapon_ClawedGirl)WeaponEngine.CurrentWeapon).Alert_ForceReadyReflect();
            }

            // A successful big reflect refills dodges only when none remain, so a partial stock is
            // not topped up.
            if (DodgeEngine.CurrentDodge.DodgesRemaining < 1)
            {
                DodgeEngine.CurrentDodge.RestoreDodges_RoboWrynOnly();
            }
        }

        public enum ClawedGirlAttack
        { Swipe, Stab, Dodge, Reflect }

        /// <summary>
        /// Turns a landed hit into energy: picks a base gain by attack type, applies up to three
        /// halvings, floors the result at 0.25, then adds only what exceeds the largest gain
        /// already paid this frame. Example: a Swipe (2) during slow time, during a taunt and on an
        /// invincible enemy gives 2 × 0.5 × 0.5 × 0.5 = 0.25; a Dodge (1) under the same halvings
        /// gives 0.125 and is raised to 0.25.
        /// </summary>
        public void Alert_LandedAttack(ClawedGirlAttack attackType, bool invincibleEnemy)
        {
            float gain = 0.0f;

            #region attackType - add to gain
            if (attackType == ClawedGirlAttack.Swipe)
            {
                gain = 2.0f;
            }

            else if (attackType == ClawedGirlAttack.Stab)
            {
                gain = 2.0f;
            }

            else if (attackType == ClawedGirlAttack.Dodge)
            {
                gain = 1.0f;
            }

            else if (attackType == ClawedGirlAttack.Reflect)
            {
                gain = 2.0f;
            }
            #endregion

            #region attackType Specials
            // When anything except Dodge damages an enemy, restore a dodge if left out of dodges
            if (attackType != ClawedGirlAttack.Dodge)
            {
                // For non-dodge hits the dodge is reset and refilled only while not mid-dodge, so
                // an active dodge is not cut short.
                if (DodgeEngine.InDodge == false &&
                    DodgeEngine.CurrentDodge.DodgesRemaining < 1)
                {
                    DodgeEngine.CurrentDodge.Reset();
                    DodgeEngine.CurrentDodge.RestoreDodges_RoboWrynOnly();
                }

                // Activate Hang Time
                if (attackType == ClawedGirlAttack.Stab)
                {
                    // Only Stab starts hang time; Swipe and Reflect do not.
                    Alert_HangTime_HitEnemy();
                }
            }

            // When Dodge is used on or deals damage to the enemy, restore a dodge if out of dodges
            if (attackType == ClawedGirlAttack.Dodge &&
                DodgeEngine.CurrentDodge.DodgesRemaining < 1)
            {
                DodgeEngine.CurrentDodge.RestoreDodges_RoboWrynOnly();
            }
            #endregion

            #region General Halves
            // Any slowed time speed halves the gain.
            if (MIRIZOTimeEngine.TimeSpeed < 1.0f)
            {
                gain *= 0.5f;
            }

            // Checks both players, so one player's taunt also halves the other's gain in co-op.
            if (Game1.Player.InTaunt ||
                (Game1.IsCoop && Game1.PlayerTwo.InTaunt))
            {
                gain *= 0.5f;
            }

            if (invincibleEnemy)
            {
                gain *= 0.5f;
            }
            #endregion

            if (gain < 0.25f)
            {
                gain = 0.25f;
            }

            // Several hits in one frame pay out like the single biggest hit. Example: a Dodge hit
            // adds 1, then a Swipe in the same frame adds 2 − 1 = 1 more, and a further Dodge adds
            // nothing.
            if (gainedEnergyThisFrame >= gain)
            {
                return;
            }

            Player.Energy += (gain - gainedEnergyThisFrame);
            gainedEnergyThisFrame = gain;
        }

        /// <summary>
        /// Adds 2 energy for the first kill in a frame; later kills that frame are ignored until
        /// PlayerUpdate clears the flag.
        /// </summary>
        public void Alert_KilledEnemy()
        {
            if (killedEnemyThisFrame)
            {
                return;
            }

            Player.Energy += 2.0f;
            killedEnemyThisFrame = true;
        }
        #endregion

        #region Attack
        int CLAWEDBOOK_ATTACK_ENERGY_COST
        {
            get
            {
                return 8;
            }
        }

        int CLAWEDBOOK_ATTACK_COOLDOWN
        {
            get
            {
                return 96;
            }
        }
        #endregion

        #region MiniBook
        /* Floats beside the player and plays a little animation while taunting. It moves towards
         * a target point relative to the Player's position every frame, but with a delay.
         * Also bobs up and down.
         */
        Vector2 bookPosition = Vector2.Zero;

        /// <summary>
        /// Rest point for the book: 24 by 16 sprite pixels scaled ×4, so 96 px to the side and 64
        /// px above the centre. The X offset is negated when facing right, which puts the book on
        /// the side opposite the facing direction.
        /// </summary>
        Vector2 targetBookPosition
        {
            get
            {
                Vector2 offset = new Vector2(24, -16) * 4;
                if (FacingRight == true)
                {
                    offset.X *= -1.0f;
                }
                
                return (Center + offset);
            }
        }

        float bookFloatOffset_angleDeg;

        /// <summary>
        /// Keeps the bob angle in 0–360 by adding or removing one full turn, which is enough for
        /// the +2 per frame step at time speed 1.
        /// </summary>
        float BookFloatOffset_AngleDeg
        {
            get
            {
                return bookFloatOffset_angleDeg;
            }
            set
            {
                bookFloatOffset_angleDeg = value;
                if (bookFloatOffset_angleDeg < 0.0f)
                {
                    bookFloatOffset_angleDeg += 360.0f;
                }
                if (bookFloatOffset_angleDeg > 360.0f)
                {
                    bookFloatOffset_angleDeg -= 360.0f;
                }
            }
        }

        /// <summary>
        /// Rotates a 16 px upward vector by the bob angle, then keeps only 10% of its X, so the
        /// book mostly bobs ±16 px up and down with ±1.6 px of sideways drift.
        /// </summary>
        Vector2 bookFloatOffset
        {
            get
            {
                return Vector2.Transform(new Vector2(0, -16), Matrix.CreateRotationZ(MathHelper.ToRadians(BookFloatOffset_AngleDeg))) * new Vector2(0.1f, 1);
            }
        }

        /// <summary>
        /// The book faces the same way as the player, using the unflipped sprite when facing right.
        /// </summary>
        SpriteEffects bookSpriteEffects
        {
            get
            {
                if (FacingRight == true)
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
        /// Book frame row 0–6: 0 is closed, 1–3 open it, and 4–6 loop while taunting; PlayerUpdate
        /// steps it every 55 ms.
        /// </summary>
        int bookAnimFrameY = 0;
        float bookAnimTimer = 0.0f;
        #endregion

        #region Save - Taunt
        float TAUNT_ENERGY_DRAIN_SPEED
        {
            get
            {
                return 0.5f;
            }
        }

        int TAUNT_HEALTH_RECOVER_SPEED
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        /// Milliseconds of held taunt toward the next health point.
        /// </summary>
        float healthRecoverTimer = 0.0f;
        /// <summary>
        /// True while the taunt button keeps the save going; it is armed during the intro only when
        /// slow time is not restricted.
        /// </summary>
        bool tauntPersist = false;
        /// <summary>
        /// Set once the main phase starts, so the outro alerts the style engine and plays the
        /// reached sound once per taunt.
        /// </summary>
        bool notifyStyleGauge = false;

        /// <summary>
        /// Runs the taunt in three phases keyed on tauntFrameX and tauntTimer: intro frames 0–2 at
        /// 50 ms each, a main phase looping frames 3–6 while held or while tauntTimer is at least
        /// 225, and an outro that picks frame 7, 8 or 9 from tauntTimer.
        /// </summary>
        protected override void taunt_Animate(float elapsedTimeMilliseconds)
        {
            #region Intro
            if (tauntFrameX <= 2)
            {
                healthRecoverTimer = 0.0f;

                if (Player.SlowTimeRestricted == false)
                {
                    tauntPersist = true;
                }

                tauntAnimTimer += elapsedTimeMilliseconds;
                // At 50 ms per frame the three intro frames take about 150 ms before the main
                // phase can start.
                if (tauntAnimTimer >= 50.0f)
                {
                    tauntFrameX++;
                    tauntAnimTimer = 0.0f;
                }
            }
            #endregion
            #region Main Animation
            else if (tauntPersist ||
                tauntTimer >= 225.0f)
            {
                // Unlock style gauge after intro animation - happens once per taunt
                notifyStyleGauge = true;

                // If taunt is persisting, handle taunt timing
                if (tauntPersist)
                {
                    // While held, tauntTimer is pinned at 225 so the main phase does not end.
                    // Energy drains 0.5 per frame, not per millisecond, so the drain rate follows
                    // the frame rate.
                    if (tauntTimer < 225.0f)
                    {
                        MIRIZORumbleEngine.RumbleController(GetControllerIndex(), 50.0f, 0.5f, new Vector2(0.15f));
                        tauntTimer = 225.0f;
                        Player.Energy -= TAUNT_ENERGY_DRAIN_SPEED;
                        healthRecoverTimer += elapsedTimeMilliseconds;

                        // Health rises by 1 each time more than 80 ms of held time has built up;
                        // the surplus is dropped, so at most one point is gained per frame.
                        if (healthRecoverTimer > 80.0f)
                        {
                            Player.Health += TAUNT_HEALTH_RECOVER_SPEED;
                            healthRecoverTimer = 0.0f;
                        }
                    }

                    // Letting go of the button or running out of energy ends the hold with a
                    // stronger rumble; the main phase then lasts while tauntTimer stays at or
                    // above 225.
                    if (CurrentReplayData.IsTauntButtonDown() == false ||
                        Player.Energy <= 0.0f)
                    {
                        tauntPersist = false;
                        healthRecoverTimer = 0.0f;
                        MIRIZORumbleEngine.RumbleController(GetControllerIndex(), 100.0f, 0.5f, new Vector2(0.5f));
                    }
                }

                tauntAnimTimer += elapsedTimeMilliseconds;
                if (tauntAnimTimer >= 50.0f)
                {
                    tauntFrameX++;
                    // Main-phase frames cycle 3, 4, 5, 6, 3, … for as long as the phase lasts.
                    if (tauntFrameX > 6)
                    {
                        tauntFrameX = 3;
                    }
                    tauntAnimTimer = 0.0f;
                }

                // Keep sigil above player
                if (saveSigil == null ||
                    saveSigil.Alive == false)
                {
                    // The sigil may have been removed by the entity engine, so a new one is made
                    // off-screen and moved into place on a later frame.
                    saveSigil = MIRIZOEntityEngine.MakeGenericEntity<Player_ClawedGirl_SaveSigil>(new Vector2(-9999.0f), Vector2.Zero);
                    saveSigil.SetOwner(this);
                }
                else
                {
                    // Keeps the sigil 48 px above the player's centre every frame of the main
                    // phase.
                    saveSigil.Reposition(Center + new Vector2(0.0f, -48.0f));
                }
            }
            #endregion
            #region Outro
            else
            {
                // If we've just left rising/persist phase, unlock style gauge
                if (notifyStyleGauge)
                {
                    taunt_AlertStyleEngineAndPlayFX();
                    MIRIZOAudioEngine.PlaySound("Clawed Girl Save Reached", AudioCenter, 1.0f, -99.0f, false);
                    notifyStyleGauge = false;
                }

                tauntPersist = false;
                healthRecoverTimer = 0.0f;

                // Outro frame follows the remaining tauntTimer: 7 above 120, 8 from 61 to 120, and
                // 9 at 60 or below.
                if (tauntTimer <= 60.0f)
                {
                    tauntFrameX = 9;
                }
                else if (tauntTimer <= 120.0f)
                {
                    tauntFrameX = 8;
                }
                else
                {
                    tauntFrameX = 7;
                }
            }
            #endregion
        }
        #endregion

        #region General
        /// <summary>
        /// Clears per-frame energy guards, applies hang-time limits to velocity before the base
        /// update moves the player, then eases the book, advances its animation and overrides
        /// airborne body frames after the base update has chosen them.
        /// </summary>
        public override void PlayerUpdate(float elapsedTimeMilliseconds, MIRIZOReplayEngine.ReplayFrameData newReplayData)
        {
            if (MIRIZOCheatEngine.InfiniteEnergy)
            {
                Player.Energy = 9999.0f;
            }

            // Must be cleared before any hit or kill alert of the new frame, otherwise the
            // once-per-frame checks would wrongly block fresh gains.
            gainedEnergyThisFrame = 0.0f;
            killedEnemyThisFrame = false;

            if (InCutscene)
            {
                // During cutscenes the book is held on the player so it does not drift in from far
                // away afterwards.
                bookPosition = Center;
            }

            #region Hang Time
            if (hangTimeTimer > 0.0f)
            {
                // Cancel out of hang time via various ways
                if (WeaponEngine.ShotDirection == Vector2.Zero ||
                    OnGround)
                {
                    hangTimeTimer = 0.0f;
                }

                if (CurrentReplayData.GetThumbstickVector_Right() == Vector2.Zero)
                {
                    hangTimeTimer = 0.0f;
                }

                else
                {
                    if (OnGround &&
                        hangTimeTimer > HANG_TIME_FADE)
                    {
                        hangTimeTimer = HANG_TIME_FADE;
                    }

                    else if (PlayerState == PlayerState.FreeFall &&
                        hangTimeTimer > HANG_TIME_FADE / 2)
                    {
                        hangTimeTimer = HANG_TIME_FADE / 2;
                    }

                    else
                    {
                        // Lose time
                        hangTimeTimer -= elapsedTimeMilliseconds;
                        if (hangTimeTimer <= 0.0f)
                        {
                            hangTimeTimer = 0.0f;
                        }

                        // mod rises from 0 to 1 as the timer runs out. Example: timer 1000 to 700
                        // gives mod 0 (frozen); 350 gives 0.5; 0 gives 1.
                        float mod = MathHelper.Lerp(1f, 0f, MathHelper.Clamp(hangTimeTimer / HANG_TIME_FADE, 0f, 1f));

                        if (PlayerState == PlayerState.FreeFall)
                        {
                            // In free fall velocity is multiplied by at least 0.5 every frame, so
                            // the slowdown compounds from frame to frame.
                            float modifier = Math.Max(mod, 0.5f);
                            velocity *= modifier;
                        }

                        else
                        {
                            // Stop Player from moving downwards - prevent fall lock, mitigate jump death
                            float verticalMax = 30.0f * mod;
                            if (Velocity.Y > verticalMax)
                            {
                                velocity.Y = verticalMax;
                            }

                            // If in the air and falling, limit horizontal speed
                            if (OnGround == false &&
                                Velocity.Y >= verticalMax)
                            {
                                // While airborne and falling at the cap, horizontal speed is held
                                // to between 20% and 100% of MAX_MOVE_SPEED, following mod, with
                                // the sign kept.
                                float horizontalMax = MAX_MOVE_SPEED * MathHelper.Clamp(mod, 0.2f, 1.0f);

                                if (Math.Abs(Velocity.X) > horizontalMax)
                                {
                                    if (Velocity.X < 0.0f)
                                    {
                                        velocity.X = -horizontalMax;
                                    }
                                    else
                                    {
                                        velocity.X = horizontalMax;
                                    }
                                }
                            }

                            else
                            {
                                // Stop Player from running too fast
                                float horizontalMax = MAX_MOVE_SPEED * MathHelper.Clamp(mod, 0.6f, 1.0f);
                                if (Math.Abs(Velocity.X) > horizontalMax)
                                {
                                    if (Velocity.X < 0.0f)
                                    {
                                        velocity.X = -horizontalMax;
                                    }
                                    else
                                    {
                                        velocity.X = horizontalMax;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            base.PlayerUpdate(elapsedTimeMilliseconds, newReplayData);

            // The book covers 10% of the gap to its target each frame at normal time speed, so it
            // trails the player smoothly; in slow time both the easing and the bob slow with it.
            bookPosition = Vector2.Lerp(bookPosition, targetBookPosition, 0.1f * MIRIZOTimeEngine.TimeSpeed);
            BookFloatOffset_AngleDeg += 2.0f * MIRIZOTimeEngine.TimeSpeed;

            #region BookAnim Update
            // When the taunt ends with the book in its loop frames, it jumps to frame 3 so it can
            // then close step by step to 0.
            if (isClawedBookAnimating == false &&
                bookAnimFrameY > 3)
            {
                bookAnimFrameY = 3;
                bookAnimTimer = 0.0f;
            }

            bookAnimTimer += elapsedTimeMilliseconds;
            if (bookAnimTimer > 55.0f)
            {
                if (isClawedBookAnimating == false)
                {
                    bookAnimFrameY -= 1;
                    if (bookAnimFrameY < 0)
                    {
                        bookAnimFrameY = 0;
                    }
                }
                else
                {
                    bookAnimFrameY += 1;
                    // While taunting the book opens through frames 1–3, then loops 4, 5, 6, 4, …
                    if (bookAnimFrameY > 6)
                    {
                        bookAnimFrameY = 4;
                    }
                }

                bookAnimTimer = 0.0f;
            }
            #endregion

            if (Player.Energy > 0.0f)
            {
                float energyValue = Player.Energy;
                Player.Energy += 9999;
                Player.Energy = energyValue;
            }

            // SI Sprite Adjustments
            if (PlayerState != PlayerState.FreeFall &&
                OnGround == false &&
                WeaponEngine.WeaponOutTimer != 0.0f)
            {
                if (Velocity.Y > 12.5f)
                {
                    bodyFrameX = 8;
                    feetFrameX = 8;
                }
                else if (Velocity.Y < -12.5f)
                {
                    bodyFrameX = 6;
                    feetFrameX = 6;
                }
                else
                {
                    bodyFrameX = 7;
                    feetFrameX = 7;
                }
            }
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Tints every body and taunt sprite light red while hurt; the book and particles keep
        /// Color.White.
        /// </summary>
        public Color ClawedGirlColour
        {
            get
            {
                if (IsHurt)
                {
                    return new Color(255, 80, 80);
                }

                else
                {
                    return Color.White;
                }
            }
        }

        /// <summary>
        /// The back arm flips vertically when the aim is within about 22° of straight down (dot
        /// with the up vector rotated by 180° above 0.925); the flip is toggled relative to the
        /// normal arm effect.
        /// </summary>
        private SpriteEffects spriteEffectsArmBack
        {
            get
            {
                // Flip the sprite if aimed too high/low
                if (Vector2.Dot(weaponEngine.ShotDirection, Vector2.Transform(PlayerDirection_Up, Matrix.CreateRotationZ(MathHelper.ToRadians(180.0f)))) > 0.925f)
                {
                    if (spriteEffectsArms == SpriteEffects.None)
                    {
                        return SpriteEffects.FlipVertically;
                    }
                    else
                    {
                        return SpriteEffects.None;
                    }
                }

                else
                {
                    return spriteEffectsArms;
                }
            }
        }

        /// <summary>
        /// Same test for the front arm, but against straight up.
        /// </summary>
        private SpriteEffects spriteEffectsArmFront
        {
            get
            {
                // Flip the sprite if aimed too high/low
                if (Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Up) > 0.925f)
                {
                    if (spriteEffectsArms == SpriteEffects.None)
                    {
                        return SpriteEffects.FlipVertically;
                    }
                    else
                    {
                        return SpriteEffects.None;
                    }
                }

                else
                {
                    return spriteEffectsArms;
                }
            }
        }

        /// <summary>
        /// Draws the player's entity, in addition to any child entities.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Nothing is drawn in cutscenes, including the book.
            if (InCutscene)
            {
                return;
            }

            #region Draw Miniature Book
            // Book frames are 30×30 cells stacked down from y = 132, drawn at ×4 around their
            // centre plus the bob offset.
            spriteBatch.Draw(
                spriteSheet,
                bookPosition + bookFloatOffset,
                new Rectangle(770, 132 + (bookAnimFrameY * 30), 30, 30),
                Color.White,
                0.0f,
                new Vector2(15, 15),
                4.0f,
                bookSpriteEffects,
                0.0f);
            #endregion

            #region Intro/Outro
            if (InTaunt)
            {
                if (tauntFrameX <= 2)
                {
                    // Intro frames sit in row y = 0, starting at x = 450 for one facing and x =
                    // 600 for the other; the sprite is never flipped, so the two facings are
                    // separate art.
                    int spriteSheetTextureOffset = 450;
                    if (FacingRight)
                    {
                        spriteSheetTextureOffset = 600;
                    }

                    spriteBatch.Draw(
                    spriteSheet,
                    Center,
                    new Rectangle(spriteSheetTextureOffset + (tauntFrameX * 50), 0, 50, 66),
                    ClawedGirlColour,
                    0.0f,
                    new Vector2(25, 44),
                    4.0f,
                    SpriteEffects.None,
                    0.0f);
                }
            #endregion
                #region Main Animation
                else
                {
                    // Main-phase frames 3–6 map to x = 450, 500, 550 and 600 in row y = 66. Outro
                    // frames 7–9 also use this branch, which reads cells further along the row.
                    spriteBatch.Draw(
                    spriteSheet,
                    Center,
                    new Rectangle(450 + ((tauntFrameX - 3) * 50), 66, 50, 66),
                    ClawedGirlColour,
                    0.0f,
                    new Vector2(25, 44),
                    4.0f,
                    SpriteEffects.None,
                    0.0f);
                }
            }
            #endregion
            #region Dodge
            else if (DodgeEngine.InDodge)
            {
                // Dodge art is one 60×66 cell: row y = 44 by default and y = 110 when dodging
                // rightward, rotated to face the dodge vector.
                int textureOffset = 0;
                if (DodgeEngine.DodgeVector.X > 0.0f)
                {
                    textureOffset = 66;
                }
                
                spriteBatch.Draw(spriteSheet, Center,
                    new Rectangle(352, 44 + textureOffset, 60, 66),
                    ClawedGirlColour,
                    MIRIZOUtility.Vector2ToRadians(DodgeEngine.DodgeVector),
                    new Vector2(30, 33),
                    4.0f,
                    SpriteEffects.None,
                    0.0f);
            }
            #endregion
            #region Normal
            else
            {
                #region SpecialWeapon Front Arm
                // Draws the special weapon's arms
                if (weaponEngine.WeaponOutTimer != 0.0f &&
                    this.WeaponEngine.CurrentWeapon is SpecialWeapon_ClawedGirl)
                {
                    SpecialWeapon_ClawedGirl thisSW = ((SpecialWeapon_ClawedGirl)this.WeaponEngine.CurrentWeapon);

                    // After a reflect the front arm is drawn from a narrower 24-pixel strip at x =
                    // 534; otherwise both arms come from 28-pixel cells at x = 630, indexed by the
                    // weapon's own arm frames.
                    if (thisSW.WasReflectJustUsed)
                    {
                        spriteBatch.Draw(
                        SpriteSheet,
                        ShoulderPosFront,
                        new Rectangle(534 + ((thisSW.FrontArmFrameX) * 24), 814, 24, 72),
                        ClawedGirlColour,
                        MIRIZOUtility.Vector2ToRadians(WeaponEngine.ShotDirection),
                        new Vector2(12, 36),
                        4.0f,
                        spriteEffectsArmFront,
                        0.0f);
                    }

                    // Normal
                    else
                    {
                        spriteBatch.Draw(
                            spriteSheet,
                            ShoulderPosBack,
                            new Rectangle(630 + ((thisSW.BackArmFrameX) * 28), 814, 28, 72),
                            ClawedGirlColour,
                            MIRIZOUtility.Vector2ToRadians(WeaponEngine.ShotDirection),
                            new Vector2(14, 36),
                            4.0f,
                            spriteEffectsArmBack,
                            0.0f);

                        spriteBatch.Draw(
                        spriteSheet,
                        ShoulderPosFront,
                        new Rectangle(630 + ((thisSW.FrontArmFrameX) * 28), 814, 28, 72),
                        ClawedGirlColour,
                        MIRIZOUtility.Vector2ToRadians(WeaponEngine.ShotDirection),
                        new Vector2(14, 36),
                        4.0f,
                        spriteEffectsArmFront,
                        0.0f);
                    }
                }
                #endregion

                #region Draw Player Rear Side
                // The rear-side pass draws head, feet and body from the lower rows (550 and 638)
                // before the back arm, so the back arm sits between the rear and front layers.
                spriteBatch.Draw(
                    spriteSheet,
                    HitboxEngine.HitboxT.Center + headOffset,
                    new Rectangle(headFrameX * 44, 550 + headFrameY * 44, 44, 44),
                    ClawedGirlColour,
                    rotationHead,
                    new Vector2(22, 22),
                    4.0f,
                    SpriteEffects.None,
                    0.0f);

                spriteBatch.Draw(
                    spriteSheet,
                    HitboxEngine.HitboxB.Center + feetOffset,
                    new Rectangle(feetFrameX * 44, 638 + feetFrameY * 44, 44, 44),
                    ClawedGirlColour,
                    rotationFeet,
                    new Vector2(22, 22),
                    4.0f,
                    spriteEffectsBody,
                    0.0f);

                spriteBatch.Draw(
                    spriteSheet,
                    HitboxEngine.HitboxM.Center,
                    new Rectangle(bodyFrameX * 44, 638 + bodyFrameY * 44, 44, 44),
                    ClawedGirlColour,
                    rotationBody,
                    new Vector2(22, 22),
                    4.0f,
                    spriteEffectsBody,
                    0.0f);

                if (weaponEngine.WeaponOutTimer != 0.0f)
                {
                    weaponEngine.CurrentWeapon.DrawBackArm(spriteBatch, ShoulderPosBack, spriteEffectsArmBack);
                }
                #endregion
                #region Draw Player Front Side
                // The front-side pass uses rows 0 and 132 and is drawn over the rear pass.
                spriteBatch.Draw(
                    spriteSheet,
                    HitboxEngine.HitboxT.Center + headOffset,
                    new Rectangle(headFrameX * 44, headFrameY * 44, 44, 44),
                    ClawedGirlColour,
                    rotationHead,
                    new Vector2(22, 22),
                    4.0f,
                    SpriteEffects.None,
                    0.0f);

                // Make the Player look like they're yelling - Yell Blur
                if (IsYelling)
                {
                    // The yell overlay redraws the head from row 132 over the normal head.
                    spriteBatch.Draw(
                        spriteSheet,
                        HitboxEngine.HitboxT.Center + headOffset,
                        new Rectangle(headFrameX * 44, 132, 44, 44),
                        ClawedGirlColour,
                        rotationHead,
                        new Vector2(22, 22),
                        4.0f,
                        SpriteEffects.None,
                        0.0f);
                }

                spriteBatch.Draw(
                    spriteSheet,
                    HitboxEngine.HitboxB.Center + feetOffset,
                    new Rectangle(feetFrameX * 44, 132 + feetFrameY * 44, 44, 44),
                    ClawedGirlColour,
                    rotationFeet,
                    new Vector2(22, 22),
                    4.0f,
                    spriteEffectsBody,
                    0.0f);

                spriteBatch.Draw(
                    spriteSheet,
                    HitboxEngine.HitboxM.Center,
                    new Rectangle(bodyFrameX * 44, 132 + bodyFrameY * 44, 44, 44),
                    ClawedGirlColour,
                    rotationBody,
                    new Vector2(22, 22),
                    4.0f,
                    spriteEffectsBody,
                    0.0f);

                // When aiming almost straight up or down (|dot| above 0.95) the back arm is drawn
                // again on top of the front body, so it is not hidden behind it.
                if (weaponEngine.WeaponOutTimer != 0.0f &&
                    Math.Abs(Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Up)) > 0.95f)
                {
                    weaponEngine.CurrentWeapon.DrawBackArm(spriteBatch, ShoulderPosBack, spriteEffectsArmBack);
                }

                if (weaponEngine.WeaponOutTimer != 0.0f)
                {
                    weaponEngine.CurrentWeapon.DrawFrontArm(spriteBatch, ShoulderPosFront, spriteEffectsArmFront);
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
#endregion

#region Player_ClawedGirl_P2
namespace Bleed_II
{
    /// <summary>
    /// Pink second-player variant: same behaviour as the base class, with a different name, sprite
    /// sheet, particle colour and particle source rectangles.
    /// </summary>
    public class Player_ClawedGirl_P2 : Player_ClawedGirl
    {
        public Player_ClawedGirl_P2()
            : base()
        {
            friendlyName = MIRIZOResource.GetString("Characters_ClawedGirl_P2_FriendlyName");
        }

        public override void Reset(bool resetAll)
        {
            // base.Reset sets the first-player name, so the P2 name must be assigned after it.
            base.Reset(resetAll);
            friendlyName = MIRIZOResource.GetString("Characters_ClawedGirl_P2_FriendlyName");
        }

        /// <summary>
        /// Loads content from what's loaded in Game1's content manager.
        /// </summary>
        protected override void loadContent()
        {
            // The base call first loads the first player's sheet and sets up the weapon and dodge
            // engines; the P2 sheet then replaces that sheet.
            base.loadContent();

            spriteSheet = Game1.Instance.Content.Load<Texture2D>(@"Sprites/Player/spriteSheet_clawedGirl_P2");

            attackType = ReflectType.Unreflectable;

            particleColour = new Color(255, 62, 150);
        }

        public override void MakeParticle_ColouredSmoke(Vector2 particleCenter, Vector2 particleVelocity, bool inBackground, byte alpha = 255, float fadeSpeed = 0.0f, float scaleFactor = 1.0f)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(
            particleCenter,
            particleVelocity,
            0.0f,
            new Rectangle(842, 523, 26, 26),
            null,
            Color.White,
            alpha,
            fadeSpeed,
            MathHelper.ToRadians((float)Game1.RandomNumber.Next(0, 360)), 0.0f, 4.0f, scaleFactor,
            16, 6,
            true, 0, -1,
            inBackground, false);
        }

        /// <summary>
        /// Unlike the base version, trail frames here are laid out sideways: offset 1 reads from x
        /// = 618 instead of moving down a row.
        /// </summary>
        public override void MakeParticle_DodgeTrail_ClawedGirl(int textureOffset, Vector2 direction)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(
            Center,
            Vector2.Zero,
            0.0f,
            new Rectangle(574 + (textureOffset * 44), 485, 44, 66),
            null,
            Color.White,
            255,
            16.0f,
            MIRIZOUtility.Vector2ToRadians(direction), 0.0f, 4.0f, 1.0f,
            1, 0,
            false, 0, -1,
            true, false);
        }
    }
}
#endregion
