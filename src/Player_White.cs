/*
 * A playable character built on Player that loads its own sprite sheet, weapon engine and dodge
 * engine, and layers glow sprites when drawing. Each PlayerUpdate clears the per-frame heal
 * counter, runs the dodge rumble, fire-dodge animation and jet-cue volume, then calls
 * base.PlayerUpdate, and only afterwards handles the fire-dodge charge and the eye pulse. Pressing
 * alt fire spends a quarter of max health to set a ready flag that stays set until
 * Alert_UsedFireDodge or a full Reset clears it. Public Alert_ methods let other code heal the
 * player from absorbed bullets and grant brief invincibility after a fire dodge. A P2 subclass
 * swaps only the display name and the sprite sheet.
 */
#region Using Statements
using System;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Bleed_II
{
    /// <summary>
    /// Heal, fire-dodge and eye-pulse state lives in this class, while health, hurt timers, replay
    /// input and hitboxes come from Player.
    /// </summary>
    public class Player_White : Player
    {
        #region Private Data Members

        /// <summary>
        /// Backing field for LoopingCue_Jet; it is replaced by a fresh cue whenever it is null or
        /// has stopped playing.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_Jet;

        /// <summary>
        /// Above 255 this counts down in milliseconds and the eye overlay is hidden; at 255 or
        /// below it is the overlay alpha, which fades to 0 and then jumps back to 1600.
        /// </summary>
        float eyePulseAlpha;

        /// <summary>
        /// Health already granted by Alert_AbsorbedBullet during the current frame; PlayerUpdate
        /// sets it back to 0 first.
        /// </summary>
        int gainedEnergyThisFrame;
        /// <summary>
        /// Milliseconds since the last ready-state particle burst; it is held at 0 whenever the
        /// fire dodge is not ready.
        /// </summary>
        float fireDodgeFXTimer;
        /// <summary>
        /// Set by a fresh alt-fire press, cleared by Alert_UsedFireDodge or Reset(true); a partial
        /// reset leaves it as it is.
        /// </summary>
        bool isFireDodgeReady;

        /// <summary>
        /// Fire-dodge animation frame, kept in 0..5 and split into a 3-column, 2-row grid by
        /// FireDodgeFrameX and FireDodgeFrameY.
        /// </summary>
        int fireDodgeFrameX;
        /// <summary>
        /// Milliseconds spent on the current fire-dodge frame.
        /// </summary>
        float fireDodgeTimer;

        #endregion

        /// <summary>
        /// Sets the display name and pronoun, and creates a silent jet cue.
        /// </summary>
        public Player_White()
        {
            friendlyName = MIRIZOResource.GetString("Characters_White_FriendlyName");
            preferredPronoun = PlayerPronoun.It;

            // Reading the property creates the cue when none exists; zeroing its volume keeps it
            // silent until a dodge raises it.
            LoopingCue_Jet.Volume = 0;
        }

        /// <summary>
        /// Every read may hand back a new cue instance when the previous one has stopped, so
        /// callers should read it each time rather than hold on to it.
        /// </summary>
        public MIRIZOAudioEngine.LoopingCue LoopingCue_Jet
        {
            get
            {
                if (loopingCue_Jet == null || !loopingCue_Jet.IsPlaying)
                {
                    loopingCue_Jet = MIRIZOAudioEngine.CreateLoopingCue("White Dash Loop", 0, 0);
                }

                return loopingCue_Jet;
            }
        }

        /// <summary>
        /// Loads the sheet and builds the White-specific weapon and dodge engines after the base
        /// content has loaded.
        /// </summary>
        protected override void loadContent()
        {
            base.loadContent();

            LoopingCue_Jet.Volume = 0;

            // The concatenation gives the content path Sprites/Player/spriteSheet_white;
            // Player_White_P2 loads a different sheet after this call.
            spriteSheet = Game1.Instance.Content.Load<Texture2D>(@"Sprites" + @"/" + @"Player" + @"/" + @"spriteSheet_white");

            attackType = ReflectType.Unreflectable;
            particleColour = Color.White;

            // Both engines wrap White-specific objects, and PlayerUpdate and Draw rely on this
            // when they cast CurrentDodge to SpecialDodge_White.
            Weapon_White newWeapon = new Weapon_White();
            weaponEngine = new SpecialWeaponEngine(newWeapon, this);

            SpecialDodge_White dodge = new SpecialDodge_White();
            dodgeEngine = new SpecialDodgeEngine(dodge, this);
        }

        /// <summary>
        /// Player colour with the eye-pulse alpha; Draw uses it only while eyePulseAlpha is 0..255,
        /// so the byte cast stays in range.
        /// </summary>
        Color eyePulseColour
        {
            get
            {
                return new Color(playerColour.R, playerColour.G, playerColour.B, (byte)eyePulseAlpha);
            }
        }

        /// <summary>
        /// Clears the per-frame and animation state, keeps the ready flag on a partial reset, then
        /// lets the base class finish.
        /// </summary>
        public override void Reset(bool resetAll)
        {
            friendlyName = MIRIZOResource.GetString("Characters_White_FriendlyName");
            gainedEnergyThisFrame = 0;
            eyePulseAlpha = 0;
            fireDodgeFrameX = 0;
            fireDodgeTimer = 0;
            fireDodgeFXTimer = 0;

            if (resetAll)
            {
                isFireDodgeReady = false;
            }

            base.Reset(resetAll);
        }

        public bool IsFireDodgeReady
        {
            get
            {
                return isFireDodgeReady;
            }
        }

        /// <summary>
        /// Spending the fire dodge removes the ready state, which also stops the ready particles
        /// and lowers the glow alphas.
        /// </summary>
        public void Alert_UsedFireDodge()
        {
            isFireDodgeReady = false;
        }

        /// <summary>
        /// Heals half of AbsorbHealAmount, but a frame's total equals the largest half among the
        /// bullets absorbed that frame, not their sum. For bullets of 10, 30 and 20 in one frame,
        /// the first gives 5, the second gives 15 - 5 = 10, and the third returns early because 10
        /// &lt;= 15. An amount of 1 halves to 0 and gives nothing.
        /// </summary>
        public void Alert_AbsorbedBullet(EnemyBullet enemyBullet)
        {
            int healthToGainCheck = enemyBullet.AbsorbHealAmount / 2;
            if (gainedEnergyThisFrame >= healthToGainCheck) 
            {
                return;
            }
            Health += healthToGainCheck - gainedEnergyThisFrame;
            gainedEnergyThisFrame = healthToGainCheck;
        }

        /// <summary>
        /// Length of the post-fire-dodge invincibility, counted in 60 fps frames.
        /// </summary>
        int POST_FIRE_DODGE_INVINCIBILITY_FRAMES
        {
            get
            {
                return 6;
            }
        }

        int PostFireDodge_InvincibilityDuration
        {
            get
            {
                // 1000/60 is integer division and gives 16, so the duration is 6 * 16 = 96 ms.
                return POST_FIRE_DODGE_INVINCIBILITY_FRAMES * (1000/60);
            }
        }

        /// <summary>
        /// Changes the hurt timer only when it lies between -96 and 0 inclusive, and then sets it
        /// to -96. For example, -40 becomes -96, while 200 or -150 stay as they are.
        /// </summary>
        public void Alert_FireDodgeOver()
        {
            if (HurtTimer_WHITEONLY <= 0 && Math.Abs(HurtTimer_WHITEONLY) <= PostFireDodge_InvincibilityDuration)
            {
                HurtTimer_WHITEONLY = -PostFireDodge_InvincibilityDuration;
            }
        }

        /// <summary>
        /// The fire-dodge charge check runs after base.PlayerUpdate, and it reads CurrentReplayData
        /// and PreviousReplayData to detect the button edge.
        /// </summary>
        public override void PlayerUpdate(float elapsedTimeMilliseconds, MIRIZOReplayEngine.ReplayFrameData newReplayData)
        {
            // Reset first so that any bullet absorbed during this frame's update can heal again.
            gainedEnergyThisFrame = 0;

            if (this.DodgeEngine.InDodge)
            {
                // Rumbles the controller on every update for as long as any dodge lasts.
                MIRIZORumbleEngine.RumbleController(this.GetControllerIndex(), 100, .25f, new Vector2(.25f, .25f));

                // The type test guards the cast, because the dodge engine's current dodge may be
                // of another type.
                if (this.DodgeEngine.CurrentDodge is SpecialDodge_White &&
                    ((SpecialDodge_White)this.DodgeEngine.CurrentDodge).InFireDodge)
                {
                    // The player is currently reflecting bullets
                    Alert_ReflectedBigAttack();

                    // Advances one frame every 31 ms; the timer restarts at 0, so any time over 31
                    // is dropped and a six-frame loop takes at least 186 ms.
                    fireDodgeTimer += elapsedTimeMilliseconds;
                    if (fireDodgeTimer >= 31)
                    {
                        fireDodgeTimer = 0;
                        fireDodgeFrameX ++;
                    }

                    // Wraps back to frame 0 after frame 5, so the 3x2 sprite grid is never indexed
                    // out of range.
                    if (fireDodgeFrameX < 0 || fireDodgeFrameX > 5)
                    {
                        fireDodgeFrameX = 0;
                    }
                }
            }
            else
            {
                // Leaving the dodge restarts the animation from its first frame for the next
                // dodge.
                fireDodgeTimer = 0;
                fireDodgeFrameX = 0;
            }

            // Each read of the property can swap in a new cue when the old one has stopped, so the
            // volume writes below always reach whichever cue is current.
            if ( LoopingCue_Jet != null && LoopingCue_Jet.IsPlaying )
            {
                if (this.DodgeEngine.InDodge)
                {
                    LoopingCue_Jet.Volume = 1;
                }
                else
                {
                    // Moves 10% of the way to silence on each update, for example 1, 0.9, 0.81,
                    // and so on. The step is taken per call, not per millisecond.
                    LoopingCue_Jet.Volume = MathHelper.Lerp(LoopingCue_Jet.Volume, 0, .1f);
                }
            }
            
            // The base update runs between the dodge handling and the charge handling, so the
            // charge check sees the health values the base update produced.
            base.PlayerUpdate(elapsedTimeMilliseconds, newReplayData);

            // While ready, emits a paired particle burst every 200 ms of accumulated time.
            if (IsFireDodgeReady)
            {
                fireDodgeFXTimer += elapsedTimeMilliseconds;
                if (fireDodgeFXTimer >= 200)
                {
                    // The spawn point is the centre plus a random vector scaled by 64, and the
                    // velocity is a separate random vector scaled by 4.
                    Vector2 particlePosition = Center + MIRIZOUtility.GetRandomVector2() * 64;
                    Vector2 particleVelocity = MIRIZOUtility.GetRandomVector2(-15, 16) * 4;
                    // A style-rank-coloured particle from the top row of the sheet; the next call
                    // adds a white one from row y 174 with the same position and motion.
                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                        particlePosition,
                        particleVelocity,
                        0,
                        new Rectangle(1 * 52, 0, 26,26),
                        null,
                        Weapon_White.GetColourFromStyleRank(MIRIZOStyleEngine.StyleRank),
                        192, 0, MIRIZOUtility.Vector2ToRadians(particleVelocity),
                        0, 4, 1, 20, 6, true, 0, -1, true);
                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                        particlePosition,
                        particleVelocity,
                        0,
                        new Rectangle(1 * 52, 174, 26, 26),
                        null,
                        Color.White,
                        192, 0, MIRIZOUtility.Vector2ToRadians(particleVelocity),
                        0, 4, 1, 20, 3, true, 0, -1, true);

                    fireDodgeFXTimer = 0;
                }
            }
            else
            {
                fireDodgeFXTimer = 0;
                // Triggers only on the press edge (down now, up on the previous frame) and only at
                // a quarter of max health or more. With MaxHealth 100, at least 25 is needed and
                // 25 is spent.
                if (CurrentReplayData.IsAltFireButtonDown() &&
                    !PreviousReplayData.IsAltFireButtonDown() &&
                    Health >= MaxHealth / 4)
                {
                    // White Player has entered fire dodge output mode!
                    isFireDodgeReady = true;
                    // The infinite-health cheat grants the ready state without charging health.
                    if (!MIRIZOCheatEngine.InfiniteHealth)
                    {
                        Health -= MaxHealth / 4;
                    }
                    // Clamps the health so paying the cost never takes it below the death
                    // threshold.
                    if (Health < MIN_HEALTH_BEFORE_DEATH)
                    {
                        Health = MIN_HEALTH_BEFORE_DEATH;
                    }

                    Game1.Camera.Shake(24, .9f);
                    MIRIZOAudioEngine.PlaySound("Valentine Portal Enter Sound", Center, 1, -99, false);
                    Vector2 randomVector = Vector2.Zero;

                    // Five smoke puffs at random offsets scaled by 80 around the centre mark the
                    // switch into the ready state.
                    for(int i = 0; i < 5; i++)
                    {
                        randomVector = MIRIZOUtility.GetRandomVector2();
                        MakeParticle_ColouredSmoke(Center + randomVector * 80, 
                            MIRIZOUtility.GetRandomVector2(-15, 16) * 4, true, 255);
                    }
                }
            }

            // The tint is recomputed from the style rank every frame, and particles share it.
            playerColour = Weapon_White.GetColourFromStyleRank(MIRIZOStyleEngine.StyleRank);
            particleColour = playerColour;

            //Eye pulse Logic
            if (eyePulseAlpha > 255)
            {
                // The hidden phase counts down by elapsed milliseconds; crossing 255 starts the
                // visible fade at 192. From 1600, this takes about 84 updates of 16 ms.
                eyePulseAlpha -= elapsedTimeMilliseconds;
                if (eyePulseAlpha <= 255)
                {
                    eyePulseAlpha = 192;
                }
            }
            else
            {
                // The fade follows entity time speed rather than elapsed time. At speed 1, fading
                // from 192 to 0 takes 96 updates before the next hidden phase at 1600.
                eyePulseAlpha -= 2.0f * GetEntityTimeSpeed();
                if (eyePulseAlpha <= 0)
                {
                    eyePulseAlpha = 1600;
                }
            }
        }

        /// <summary>
        /// Holds frame 1 while tauntTimer is 80 or less, then steps a frame every 50 ms and clamps
        /// at frame 2.
        /// </summary>
        protected override void taunt_Animate(float elapsedTimeMilliseconds)
        {
            if (tauntTimer <= 80)
            {
                tauntFrameX = 1;
                tauntAnimTimer = 0;
            }
            else
            {
                tauntAnimTimer += elapsedTimeMilliseconds;
                if (tauntAnimTimer > 50)
                {
                    tauntAnimTimer = 0;
                    if (tauntFrameX == 1)
                    {
                        // Fires only on the step away from frame 1; after that the frame is 2,
                        // each later step is clamped back to 2, and this call does not repeat.
                        taunt_AlertStyleEngineAndPlayFX();
                    }
                    tauntFrameX ++;
                }
                if (tauntFrameX > 2)
                {
                    tauntFrameX = 2;
                }
            }
        }

        #region Properties



        /// <summary>
        /// Column of the fire-dodge frame: frame 4 gives 4 % 3 = 1.
        /// </summary>
        int FireDodgeFrameX
        {
            get
            {
                return fireDodgeFrameX % 3;
            }
        }
        /// <summary>
        /// Row of the fire-dodge frame: frame 4 gives 4 / 3 = 1, so it sits in the second row.
        /// </summary>
        int FireDodgeFrameY
        {
            get
            {
                return fireDodgeFrameX / 3;
            }
        }

/******************************************
 * 
 *      PARTICLE(s) STUFF
 * 
 ******************************************/



        #region Particle Functions
        public override void MakeParticle_DodgeBlast(Vector2 direction)
        {
        }

        /// <summary>
        /// Emits a coloured puff from sheet column 0 and a white puff from row y 174 at the same
        /// spot, both rotated to face their velocity and using the given alpha.
        /// </summary>
        public override void MakeParticle_ColouredSmoke(Vector2 particleCenter, Vector2 particleVelocity, bool inBackground,
            Byte alpha = 255, float fadeSpeed = 0, float scaleFactor = 1.0f)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                particleCenter,
                particleVelocity,
                0,
                new Rectangle(0 * 52, 0, 26, 26),
                null,
                Weapon_White.GetColourFromStyleRank(MIRIZOStyleEngine.StyleRank),
                alpha, 0, MIRIZOUtility.Vector2ToRadians(particleVelocity),
                0, 4, 1, 20, 8, true, 0, -1, true);
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                particleCenter,
                particleVelocity,
                0,
                new Rectangle(0 * 52, 174, 26, 26),
                null,
                Color.White,
                alpha, 0, MIRIZOUtility.Vector2ToRadians(particleVelocity),
                0, 4, 1, 20, 5, true, 0, -1, true);
        }
        /// <summary>
        /// Random.Next(-32, 32) returns -32..31, so the offset is slightly biased toward negative
        /// values. The puffs sit still, 80 px behind the forward direction.
        /// </summary>
        public override void MakeParticle_DodgeTrail()
        {
            Vector2 randomVector = new Vector2(Game1.RandomNumber.Next(-32, 32), Game1.RandomNumber.Next(-32, 32));

            MIRIZOParticleEngine.GetInstance().MakeParticle(
                Center - PlayerDirection_Forward * 80 + randomVector,
                Vector2.Zero,
                0,
                new Rectangle(0 * 52, 0, 26, 26),
                null,
                Weapon_White.GetColourFromStyleRank(MIRIZOStyleEngine.StyleRank),
                255, 0, MIRIZOUtility.Vector2ToRadians(randomVector),
                0, 5, 1, 20, 8, true, 0, -1, true);
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                Center - PlayerDirection_Forward * 80 + randomVector,
                Vector2.Zero,
                0,
                new Rectangle(0 * 52, 174, 26, 26),
                null,
                Color.White,
                255, 0, MIRIZOUtility.Vector2ToRadians(randomVector),
                0, 5, 1, 20, 5, true, 0, -1, true);
        }
        /// <summary>
        /// A single white 52x52 particle at the centre; inBackground is passed through to the
        /// particle engine.
        /// </summary>
        public override void MakeParticle_TeleportBlast(bool inBackground = false, float scale = 5.0f)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center,
                Vector2.Zero,
                0,
                new Rectangle(0, 104, 52, 52), 
                null,
                Color.White,
                255, 0, 0, 0, 5.0f, 1.0f, 40, 4, true, 0, -1, inBackground);
        }

        #endregion


        #region Sound
        /// <summary>
        /// Hurt and death use their own cues, played at AudioCenter.
        /// </summary>
        protected override void playSound_hurt()
        {
            MIRIZOAudioEngine.PlaySound("White Hurt", AudioCenter, 1, -99, true);
        }

        protected override void playSound_death()
        {
            MIRIZOAudioEngine.PlaySound("White Killed", AudioCenter, 1, -99, true);
        }

        protected override void PlaySound_taunt()
        {
            MIRIZOAudioEngine.PlaySound("White Taunt", AudioCenter, 1, -99, false);
        }
        /// <summary>
        /// The intro and health-pickup sounds all reuse the "White Taunt" cue.
        /// </summary>
        public override void PlaySound_IntroStartled()
        {
            MIRIZOAudioEngine.PlaySound("White Taunt", AudioCenter, 1, -99, false);
        }
        public override void PlaySound_IntroStand()
        {
            MIRIZOAudioEngine.PlaySound("White Taunt", AudioCenter, 1, -99, false);
        }
        protected override void PlaySound_GotHealth()
        {
            MIRIZOAudioEngine.PlaySound("White Taunt", AudioCenter, 1, -99, false);
        }
        #endregion

        #region Whiteness

        /// <summary>
        /// Alpha of the 5x outer glow layer in Draw: 128 while the fire dodge is ready, otherwise
        /// 0, which hides that layer.
        /// </summary>
        public byte WhiteAlpha_WideGlow
        {
            get
            {
                if (IsFireDodgeReady)
                {
                    return 128;
                }
                return 0;
            }
        }

        /// <summary>
        /// Alpha of the 4x inner glow layer: fully opaque while ready, half otherwise.
        /// </summary>
        public byte WhiteAlpha_TightGlow
        {
            get
            {
                if (IsFireDodgeReady)
                {
                    return 255;
                }
                return 128;
            }
        }

        /// <summary>
        /// Player tint at the inner-glow alpha, used for the 4x glow layers.
        /// </summary>
        Color whiteColour
        {
            get
            {
                return new Color(playerColour.R, playerColour.G, playerColour.B, WhiteAlpha_TightGlow);
            }
        }
        #endregion

        #endregion

        #region Drawing
        /// <summary>
        /// Three cases are handled: taunt, fire dodge, and the normal pose. The normal pose draws
        /// each body part as a 5x glow, then a 4x glow, then the plain 4x sprite, and the larger
        /// scale leaves a glow rim around the sprite.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Nothing is drawn during cutscenes.
            if (InCutscene)
            {
                return;
            }
            if (InTaunt)
            {
                if (FacingRight)
                {
                    // Taunt frames are 50 px wide, and the sheet column depends on facing. Both
                    // glow layers and the plain sprite share the origin (25, 38).
                    spriteBatch.Draw(spriteSheet, Center,
                    new Rectangle(302 + (tauntFrameX * 50), 308, 50, 60),
                    new Color(playerColour.R, playerColour.G, playerColour.B, WhiteAlpha_WideGlow), 0,
                    new Vector2(25, 38), 5.0f, SpriteEffects.None, 0);

                    spriteBatch.Draw(spriteSheet, Center,
                    new Rectangle(483 + (tauntFrameX * 50), 88, 50, 60), whiteColour, 0,
                    new Vector2(25, 38), 4.0f, SpriteEffects.None, 0);

                    spriteBatch.Draw(spriteSheet, Center,
                        new Rectangle(0 + (tauntFrameX * 50), 308, 50, 60), Color.White, 0,
                        new Vector2(25, 38), 4.0f, SpriteEffects.None, 0);
                }
                else
                {
                    spriteBatch.Draw(spriteSheet, Center,
                    new Rectangle(452 + (tauntFrameX * 50), 308, 50, 60),
                    new Color(playerColour.R, playerColour.G, playerColour.B, WhiteAlpha_WideGlow), 0,
                    new Vector2(25, 38), 5.0f, SpriteEffects.None, 0);
                    
                    spriteBatch.Draw(spriteSheet, Center,
                    new Rectangle(483 + (tauntFrameX * 50), 148, 50, 60), whiteColour, 0,
                    new Vector2(25, 38), 4.0f, SpriteEffects.None, 0);

                    spriteBatch.Draw(spriteSheet, Center,
                        new Rectangle(150 + (tauntFrameX * 50), 308, 50, 60), Color.White, 0,
                        new Vector2(25, 38), 4.0f, SpriteEffects.None, 0);
                }
            }
            else if (this.DodgeEngine.InDodge &&
                this.DodgeEngine.CurrentDodge is SpecialDodge_White &&
                ((SpecialDodge_White)this.DodgeEngine.CurrentDodge).InFireDodge)
            {
                // Frames are 42x90 at x 554 + 42 * column and y 368 + 90 * row, rotated to follow
                // the dodge vector.
                spriteBatch.Draw(spriteSheet, Center,
                new Rectangle(554 + (FireDodgeFrameX * 42), 368 + FireDodgeFrameY * 90, 42, 90),
                Color.White,
                MIRIZOUtility.Vector2ToRadians(this.DodgeEngine.DodgeVector),
                new Vector2(21, 34), 4.0f, SpriteEffects.None, 0);
            }
            else
            {
                // Arm glows are drawn only while the weapon is out, rotated to the shot direction.
                if (weaponEngine.WeaponOutTimer != 0)
                {
                    spriteBatch.Draw(spriteSheet, ShoulderPosBack, // Render at back shoulder pos
                        new Rectangle(632, 026, 18, 38), // Regular Sprite in sheet
                        new Color(playerColour.R, playerColour.G, playerColour.B, WhiteAlpha_WideGlow),
                        MIRIZOUtility.Vector2ToRadians(this.WeaponEngine.ShotDirection), // Rotate based on the shot direction
                        new Vector2(9, 29), // Set origin at middle of the player's hand/gun
                        5.0f, // Scale
                        spriteEffectsArms, // Flip depending on if they're facing left or right
                        0);


                    spriteBatch.Draw(spriteSheet, ShoulderPosFront, // Render at front shoulder pos
                        new Rectangle(632, 026, 18, 38), // Regular Sprite in sheet
                        new Color(playerColour.R, playerColour.G, playerColour.B, WhiteAlpha_WideGlow),
                        MIRIZOUtility.Vector2ToRadians(this.WeaponEngine.ShotDirection), // Rotate based on the shot direction
                        new Vector2(9, 29), // Set origin at middle of the player's hand/gun
                        5.0f, // Scale
                        spriteEffectsArms, // Flip depending on if they're facing left or right
                        0);
                }

                //Body
                spriteBatch.Draw(spriteSheet, HitboxEngine.HitboxM.Center,
                new Rectangle(bodyFrameX * 44, 368 + (bodyFrameY * 44),
                    44, 44),
                    new Color(playerColour.R, playerColour.G, playerColour.B, WhiteAlpha_WideGlow),
                    rotationBody,
                    new Vector2(22, 22),
                    5.0f,
                    spriteEffectsBody,
                    0);

                //Head
                spriteBatch.Draw(spriteSheet, HitboxEngine.HitboxT.Center + headOffset,
                new Rectangle(headFrameX * 44, 368,
                44, 44),
                    new Color(playerColour.R, playerColour.G, playerColour.B, WhiteAlpha_WideGlow),
                    rotationHead,
                    new Vector2(22, 22),
                    5.0f,
                    SpriteEffects.None,
                    0);

                //Feet
                spriteBatch.Draw(spriteSheet, HitboxEngine.HitboxB.Center + feetOffset,
                new Rectangle(feetFrameX * 44, 368 + (feetFrameY * 44),
                    44, 44),
                    new Color(playerColour.R, playerColour.G, playerColour.B, WhiteAlpha_WideGlow),
                    rotationFeet,
                    new Vector2(22, 22),
                    5.0f,
                    spriteEffectsBody,
                    0);


                //Body
                spriteBatch.Draw(spriteSheet, HitboxEngine.HitboxM.Center,
                new Rectangle(bodyFrameX * 44, 368 + (bodyFrameY * 44),
                    44, 44),
                    whiteColour,
                    rotationBody,
                    new Vector2(22, 22),
                    4.0f,
                    spriteEffectsBody,
                    0);


                //Head
                spriteBatch.Draw(spriteSheet, HitboxEngine.HitboxT.Center + headOffset,
                new Rectangle(headFrameX * 44, 368,
                    44, 44),
                    whiteColour,
                    rotationHead,
                    new Vector2(22, 22),
                    4.0f,
                    SpriteEffects.None,
                    0);

                //Feet
                spriteBatch.Draw(spriteSheet, HitboxEngine.HitboxB.Center + feetOffset,
                new Rectangle(feetFrameX * 44, 368 + (feetFrameY * 44),
                    44, 44),
                    whiteColour,
                    rotationFeet,
                    new Vector2(22, 22),
                    4.0f,
                    spriteEffectsBody,
                    0);


                // The back arm goes in before the plain body so the body covers it.
                if (weaponEngine.WeaponOutTimer != 0)
                {
                    weaponEngine.CurrentWeapon.DrawBackArm(spriteBatch, ShoulderPosBack, spriteEffectsArms);
                }

                //Body
                spriteBatch.Draw(spriteSheet, HitboxEngine.HitboxM.Center,
                    new Rectangle(bodyFrameX * 44, 44 + (bodyFrameY * 44),
                        44, 44),
                    Color.White,
                    rotationBody,
                    new Vector2(22, 22),
                    4.0f,
                    spriteEffectsBody,
                    0);

                //Head
                spriteBatch.Draw(spriteSheet, HitboxEngine.HitboxT.Center + headOffset,
                    new Rectangle(headFrameX * 44, 44,
                        44, 44),
                    Color.White,
                    rotationHead,
                    new Vector2(22, 22),
                    4.0f,
                    SpriteEffects.None,
                    0);


                // The eye overlay from row y 0 shows only in the visible phase of the pulse and
                // not while hurt.
                if (eyePulseAlpha <= 255 && !IsHurt && !InCutscene)
                {
                    //Head
                    spriteBatch.Draw(spriteSheet, HitboxEngine.HitboxT.Center + headOffset,
                        new Rectangle(headFrameX * 44, 000,
                            44, 44),
                        eyePulseColour,
                        rotationHead,
                        new Vector2(22, 22),
                        4.0f,
                        SpriteEffects.None,
                        0);
                }

                //Feet
                spriteBatch.Draw(spriteSheet, HitboxEngine.HitboxB.Center + feetOffset,
                    new Rectangle(feetFrameX * 44, 44 + (feetFrameY * 44),
                        44, 44),
                    Color.White,
                    rotationFeet,
                    new Vector2(22, 22),
                    4.0f,
                    spriteEffectsBody,
                    0);


                // When the shot direction is within about 26 degrees of the up axis (|dot| > 0.9),
                // the back arm is drawn again over the body.
                if (weaponEngine.WeaponOutTimer != 0 && 
                    Math.Abs(Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Up)) > 0.9f)
                {
                    weaponEngine.CurrentWeapon.DrawBackArm(spriteBatch, ShoulderPosBack, spriteEffectsArms);
                }

                // The front arm is drawn last, over everything else.
                if (weaponEngine.WeaponOutTimer != 0)
                {
                    weaponEngine.CurrentWeapon.DrawFrontArm(spriteBatch, ShoulderPosFront, spriteEffectsArms);
                }
            }

        }
        #endregion
    }

    /// <summary>
    /// Player-two variant that changes only the display name and the sprite sheet.
    /// </summary>
    public class Player_White_P2 : Player_White
    {
        public Player_White_P2()
            : base()
        {
            friendlyName = MIRIZOResource.GetString("Characters_White_P2_FriendlyName");
        }

        public override void Reset(bool resetAll)
        {
            // The base reset writes the player-one name, so the P2 name must be set after it.
            base.Reset(resetAll);
            friendlyName = MIRIZOResource.GetString("Characters_White_P2_FriendlyName");
        }

        protected override void loadContent()
        {
            // The base loads its sheet, engines and colours first, and only the sheet is replaced
            // here.
            base.loadContent();
            spriteSheet = Game1.Instance.Content.Load<Texture2D>(@"Sprites" + @"/" + @"Player" + @"/" + @"spriteSheet_white_P2");
        }
    }
}
