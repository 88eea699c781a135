/*
 * Gives this player character a single mid-air double jump through Dodge_Initiate, plus a jump
 * buffer and a coyote window that PlayerUpdate runs with the timer fields. Each update also counts
 * nearby enemies and enemy bullets into a stress level, which speeds up or forces blinking, sets
 * the value ChanceOfMisfire returns and adds a face overlay in Draw. Jumps, hurts, deaths and
 * firing call Yell, and Draw adds a head overlay while IsYelling holds. The taunt loops while the
 * taunt button is held, can be stretched from a time budget, and spawns a shockwave bullet owned
 * by this player. Initialize and Reset set the same starting values.
 */
using System.Text;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class Player_Plucky : Player
    {
        

        /// <summary>
        /// Milliseconds left in the double-jump state, set to 400 by Dodge_Initiate and counted
        /// down in PlayerUpdate; IsInDoubleJump is true while it is above zero.
        /// </summary>
        private float jumpDodgeTimer;
        /// <summary>
        /// Double jumps still available. It is refilled to 1 on the ground, in FreeFall, by a wall
        /// kick and by simulateNormalJump, and Dodge_Initiate refuses to act at zero.
        /// </summary>
        private int jumpsRemaining = 1;

        /// <summary>
        /// Each update subtracts a flat 16 from the buffer, so 110 lasts seven updates: 94, 78, 62,
        /// 46, 30, 14, then -2 is clamped to 0.
        /// </summary>
        private int JUMP_BUFFER_TIME { get { return 110; } }

        /// <summary>
        /// Armed when jump is newly pressed in the air with no double jump left; while it is
        /// positive, touching the ground fires simulateNormalJump.
        /// </summary>
        int jumpBufferTimer;

        /// <summary>
        /// Captured before base.PlayerUpdate moves the player, so the end of PlayerUpdate can
        /// detect the update in which the ground was left.
        /// </summary>
        bool wasPreviouslyOnGround = true;
        /// <summary>
        /// While positive, Dodge_Initiate performs a normal jump instead of spending the double
        /// jump.
        /// </summary>
        int airBufferTimer; // a kind of coyote timer

        /// <summary>
        /// Milliseconds until the next blink. At or below zero the eyes are drawn closed, and once
        /// it reaches -80 a new random wait is drawn, so a blink lasts about 80 ms.
        /// </summary>
        private float blinkTimer;
        private StressLevel stressLevel;

        private int AIR_BUFFER_TIME
        {
            get
            {
                // With the flat 16 per update, 90 gives six updates: 74, 58, 42, 26, 10, then -6
                // is clamped to 0.
                return 90;
            }
        }




        public Player_Plucky()
        {
            this.friendlyName = MIRIZOResource.GetString("Characters_Plucky_FriendlyName");
            this.preferredPronoun = PlayerPronoun.He;

            this.WEIGHT = 2.4f;
            // Negative Y is upward here: simulateNormalJump sets velocity.Y to -27, and the double
            // jump uses the stronger -29.
            this.JUMP_POWER = 27f;

        }

        public override float GetEntityTimeSpeed()
        {
            // Slow-motion can slow this character to half speed at most, and speeds above normal
            // are cut to 1; a TimeSpeed of 0.2 gives 0.5, and 1.5 gives 1.
            return MathHelper.Clamp(MIRIZOTimeEngine.TimeSpeed, 0.5f, 1f);
        }


        public void Alert_JustFired(bool wasMisfire)
        {
            int yellTime = 90;
            // A misfire keeps the yell overlay up for 200 instead of 90.
            if (wasMisfire)
                yellTime = 200;

            Yell(yellTime);
        }

        protected override void playSound_hurt()
        {
            MIRIZOAudioEngine.PlaySound("Plucky Hurt", new Vector2?(this.AudioCenter), 1f, -99f, true);
            Yell(90);
        }

        protected override void playSound_death()
        {
            MIRIZOAudioEngine.PlaySound("Plucky Die", new Vector2?(this.AudioCenter), 1f, -99f, true);
            Yell(90);
        }

        protected override void playSound_enterBulletTime()
        {
            MIRIZOAudioEngine.PlaySound("Plucky Jump", new Vector2?(this.AudioCenter), 1f, -99f, false);
        }


        public override void PlaySound_Jump()
        {
            MIRIZOAudioEngine.PlaySound("Plucky Jump", new Vector2?(this.AudioCenter), 1f, -99f, false);
            Yell(110);
        }

        public override void PlaySound_IntroStartled()
        {
            MIRIZOAudioEngine.PlaySound("Plucky Hurt", new Vector2?(this.AudioCenter), 1f, -99f, false);
        }

        public override void PlaySound_IntroStand()
        {
            MIRIZOAudioEngine.PlaySound("Plucky Jump", new Vector2?(this.AudioCenter), 1f, -99f, false);
        }

        protected override void PlaySound_GotHealth()
        {
            MIRIZOAudioEngine.PlaySound("Plucky Taunt", new Vector2?(this.AudioCenter), 1f, -99f, false);
        }

        protected override void MakeParticle_WallKick()
        {
            // A wall kick gives the double jump back before the particle is made.
            jumpsRemaining = 1;
            MakeParticle_WallKick_Plucky();
        }



        public virtual void MakeParticle_WallKick_Plucky()
        {
            // The dust appears 40 px below the centre with a random rotation.
            MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center + new Vector2(0f, 40f), Vector2.Zero, 0f, new Rectangle(360, 598, 32, 32), null, Color.White, 255, 0f, MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2()), 0f, 4f, 1f, 24, 2, true, 0, -1, false, false);

        }


    

        protected override void loadContent()
        {
            // Runs first so the sprite sheet, weapon engine and dodge engine set after it replace
            // whatever the base class set.
            base.loadContent();

            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Player/spriteSheet_plucky");
            this.attackType = ReflectType.Unreflectable;
            this.particleColour = new Color(80, 224, 24);

            SpecialWeapon_Plucky PluckyGun = new SpecialWeapon_Plucky();
            this.weaponEngine = new SpecialWeaponEngine(PluckyGun, this);

            Dodge_Classic phaseDash = new Dodge_Classic();
            this.dodgeEngine = new SpecialDodgeEngine(phaseDash, this);
        }


        public bool IsInDoubleJump
        {
            get
            {
                // True only during the 400 ms window opened by Dodge_Initiate; PlayerUpdate zeroes
                // it early on taunt, landing or hurt.
                if (jumpDodgeTimer > 0f)
                    return true;

                return false;
            }
        }

        // Empty, who cares
        protected override void Dodge_Persist()
        {
           
        }


        protected override void Dodge_Initiate()
        {
            
            // Shouldn't happen but jic
            if (jumpsRemaining <= 0)
                return;

            // Coyote case: just after walking off a ledge, dodge makes an ordinary jump, and
            // simulateNormalJump leaves jumpsRemaining at 1 so the double jump is still available.
            if (airBufferTimer > 0)
            {
                simulateNormalJump();
                return;
            }         

            MIRIZORumbleEngine.RumbleController(GetControllerIndex(), 50f, 0.5f, new Vector2(0.2f, 0.2f));

            MIRIZOAudioEngine.PlaySound("Plucky Double Jump", new Vector2?(this.AudioCenter), 1f, -99f, false);

            Yell(130);
            jumpsRemaining--;            

            // Sets vertical speed outright rather than adding to it, so a fast fall is cancelled
            // entirely.
            velocity.Y = -29f;
            jumpDodgeTimer = 400f;

            Vector2 ThumbStickLeft = CurrentReplayData.GetThumbstickVector_Left();
            // A 0.1 dead zone on the left stick; inside it the facing direction is left as it was.
            if (ThumbStickLeft.X > 0.1f)
            {
               SetFacingDirection(true);
            }
            else if (CurrentReplayData.GetThumbstickVector_Left().X < -0.1f)
            {
               SetFacingDirection(false);
            }
                      
            MakeParticle_DoubleJump_Plucky();

        }

        public virtual void MakeParticle_DoubleJump_Plucky()
        {


            // The burst is placed at the feet (half the height below the centre) and drifts down
            // at 2.
            MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center + new Vector2(0f, (float)(this.Height / 2)), new Vector2(0f, 2f), 0f, new Rectangle(790, 0, 66, 24), null, Color.White, 192, 32f, 0f, 0f, 4f, 1.075f, 24, 2, true, 0, -1, false, false);

            for (int i = 0; i < 3; i++)
            {
                // Three coloured smoke puffs spread horizontally from -80 to 79 px around the
                // feet, since Next excludes its upper bound.
                MakeParticle_ColouredSmoke(Center + new Vector2(Game1.RandomNumber.Next(-80, 80), (float)(Height / 2)), MIRIZOUtility.GetRandomVector2(130, 240) * Game1.RandomNumber.Next(2, 8), true, 192, 8f, 1f);
            }
        }




        // Blinking stuff

        private bool IsBlinking
        {
            get
            {
                // While stress is High, PlayerUpdate sets the timer to 0 and then subtracts
                // elapsed time, so it stays below zero and the eyes stay closed for as long as the
                // stress lasts.
                if (blinkTimer <= 0f)
                    return true;

                return false;
            }
        }

        public override void Initialize()
        {
            // The first blink comes 2000 ms after start; later waits are random.
            blinkTimer = 2000f; // Initial

            jumpsRemaining = 1;
            jumpDodgeTimer = 0f;

            stressLevel = StressLevel.Normal;
            jumpBufferTimer = 0;
            wasPreviouslyOnGround = true;
            airBufferTimer = 0;

            tauntExtendTimer = 0f;
            tauntParticleTimer = 0f;


            base.Initialize();
        }



        /// <summary>
        /// Levels come from the stress count in PlayerUpdate: 0–5 is Normal, 6–11 Medium, 12 or
        /// more High.
        /// </summary>
        public enum StressLevel
        {
            Normal,
            Medium,
            High
        }

        public StressLevel PluckyStressLevel
        {
            get { return stressLevel; }
        }

        public override void Reset(bool resetAll)
        {
            this.friendlyName = MIRIZOResource.GetString("Characters_Plucky_FriendlyName");



            blinkTimer = 2000f;

            jumpsRemaining = 1;
            jumpDodgeTimer = 0f;

            stressLevel = StressLevel.Normal;
            jumpBufferTimer = 0;
            wasPreviouslyOnGround = true;
            airBufferTimer = 0;

            tauntExtendTimer = 0f;
            tauntParticleTimer = 0f;

            base.Reset(resetAll);
        }

        public int ChanceOfMisfire
        {
            get
            {
                // Returns 9 for High, 5 for Medium and 2 for Normal stress, so crowding raises the
                // value.
                if (stressLevel == StressLevel.High)
                    return 9;
                else if(stressLevel == StressLevel.Medium)
                    return 5;
                else
                    return 2;
            }
        }


        public override void PlayerUpdate(float elapsedTimeMilliseconds, MIRIZOReplayEngine.ReplayFrameData newReplayData)
        {
            wasPreviouslyOnGround = OnGround;
            base.PlayerUpdate(elapsedTimeMilliseconds, newReplayData);

            if (jumpDodgeTimer > 0)
            {
                // Zeroing first and then subtracting leaves the timer negative, which the check
                // below clamps back to 0.
                if (this.InTaunt || OnGround || IsHurt)
                    jumpDodgeTimer = 0f;

                jumpDodgeTimer -= elapsedTimeMilliseconds;
                if (jumpDodgeTimer <= 0f)
                {
                    jumpDodgeTimer = 0f;
                }
            }


            // Manage stress state
            int Stress = 0;
            // Overwritten for each entity in turn; only the Stress total carries across the loop.
            float closeDistance = 0f;

            // Counts each active enemy or enemy bullet that takes part in collisions. Within 768
            // px (3 × 256) it adds 1, and within 320 px (2.5 × 128) it adds 2. For example, three
            // entities within 320 px give 6, so Medium, and six of them give 12, so High.
            foreach (Entity entity in MIRIZOEntityEngine.ActiveEntities)
            {

                if (entity.IgnoreAllCollisions)
                    continue;

                // Only for enemies or their bullets
                if (!(entity is Enemy || entity is EnemyBullet))
                    continue;

                Vector2 DirectionVector = entity.Center - this.Center;
                closeDistance = DirectionVector.Length();

                // First, get distance - closer == more stress

                if (closeDistance <= 3f * 256)
                {
                    if (closeDistance <= 2.5f * 128f)
                        Stress += 2;
                    else
                        Stress += 1;

                    // If it is the shield invader's big bullet, add a ton of stress
                    if (entity is EB_ShieldInvader_SpecialHugeBullet)
                        Stress += 99;
                }
            }


            if (Stress >= 12)
                stressLevel = StressLevel.High;
            else if (Stress >= 6)
                stressLevel = StressLevel.Medium;
            else
                stressLevel = StressLevel.Normal;



            // Now change blink timer based on the stress

            if (stressLevel == StressLevel.Medium)
            {
                // Medium drains the timer at triple rate (2× here plus 1× below) until it falls to
                // 200; at 16 ms per update a 3000 ms wait loses 48 each update.
                if (blinkTimer > 200)
                    blinkTimer -= elapsedTimeMilliseconds * 2;
            }
            else if (stressLevel == StressLevel.High)
            {
                // Reset every update, so the blink timer never recovers while stress stays High.
                blinkTimer = 0f;
            }




            blinkTimer -= elapsedTimeMilliseconds;

            if (blinkTimer <= -80f)
            {
                // Next excludes its upper bound, so the wait is from 500 to 4999 ms.
                this.blinkTimer = Game1.RandomNumber.Next(500, 5000);
            }
            

            // Landing or entering FreeFall refills the double jump.
            if (OnGround || this.PlayerState == PlayerState.FreeFall)
            {
                jumpsRemaining = 1;
            }

            // This section is just jump-buffering
            if (this.PlayerState != PlayerState.FreeFall && !OnGround && jumpsRemaining <= 0 && !CurrentReplayData.WasJustInMenu() && CurrentReplayData.IsJumpButtonDown() && !PreviousReplayData.IsJumpButtonDown())  
            {
                // Arms only on the first update of a press (down now, up before), not right after
                // a menu, in the air, outside FreeFall and with no double jump left, so holding
                // jump does not re-arm it.
                jumpBufferTimer = JUMP_BUFFER_TIME;
            }

            if(jumpBufferTimer > 0)
            {
                // Touching ground inside the window jumps at once, unless hurt, taunting or in a
                // cutscene.
                if (this.PlayerState != PlayerState.FreeFall && OnGround && !IsHurt && !InTaunt && !InCutscene)
                {
                    simulateNormalJump();
                }

                // Landing clears the buffer whether or not the jump fired, so a blocked landing
                // does not jump later.
                if (OnGround || InCutscene || IsHurt || InTaunt)
                {
                    jumpBufferTimer = 0;
                }

                // Counts down by a fixed 16 per update regardless of elapsedTimeMilliseconds.
                jumpBufferTimer -= 16;
                if(jumpBufferTimer <= 0)
                {
                    jumpBufferTimer = 0;
                }
            }


            // Air coyote jump. There's also the player's normal jump function, which executes if jump is buffered

            if(airBufferTimer > 0)
            {
                // The coyote window is cleared on landing, hurt, taunt or cutscene, in the same
                // way as the jump buffer.
                if (OnGround || InCutscene || IsHurt || InTaunt)
                {
                    airBufferTimer = 0;
                }

                airBufferTimer -= 16;
                if (airBufferTimer <= 0)
                {
                    airBufferTimer = 0;
                }
            }

            if (wasPreviouslyOnGround && !OnGround)
            {
                // Only leaving the ground without upward speed opens the coyote window, so a jump
                // off the ground (negative Y) does not grant a second ground jump.
                if (Velocity.Y >= 0)
                {
                    airBufferTimer = AIR_BUFFER_TIME;
                }
            }
        }

        /// <summary>
        /// Shared by the buffered landing jump and the coyote path. It clears both timers so one
        /// press cannot trigger twice, and it restores the double jump.
        /// </summary>
        private void simulateNormalJump()
        {
            velocity.Y = -JUMP_POWER;

            Player.PlayEnvironmentalSound_Jump(AudioCenter);     
            // This also calls Yell(110), so the yelling face shows on every normal jump.
            PlaySound_Jump();
            MakeParticle_JumpDust(false);

            jumpsRemaining = 1;
            jumpBufferTimer = 0;
            airBufferTimer = 0;
        }


        public override void Draw(SpriteBatch spriteBatch)
        {
            // Nothing is drawn during a cutscene, including the hitboxes.
            if (InCutscene)
                return;

            if (this.InTaunt)
            {
                // Taunt frames are 50 × 66 with separate sheet rows by facing (y 110 for right, y
                // 44 for left) and drawn at 4× scale around the same origin.
                if (FacingRight)
                {
                    spriteBatch.Draw(spriteSheet, this.Center, new Rectangle?(new Rectangle(352 + tauntFrameX * 50, 2 * 44 + 22, 50, 44 + 22)), Color.White, 0f, new Vector2(25f, 44f), 4f, SpriteEffects.None, 0f);
                }
                else
                {
                    spriteBatch.Draw(spriteSheet, this.Center, new Rectangle?(new Rectangle(352 + tauntFrameX * 50, 1 * 44, 50, 44 + 22)), Color.White, 0f, new Vector2(25f, 44f), 4f, SpriteEffects.None, 0f);
                }
            }
            else
            {
                // The back arm is drawn first so the body covers it; later draws lie on top of
                // earlier ones.
                if (weaponEngine.WeaponOutTimer != 0f)
                {
                    this.weaponEngine.CurrentWeapon.DrawBackArm(spriteBatch, ShoulderPosBack, this.spriteEffectsArms);
                }
                


                spriteBatch.Draw(this.spriteSheet, HitboxEngine.HitboxM.Center, new Rectangle?(new Rectangle(bodyFrameX * 44, 3 * 44 + bodyFrameY * 44, 44, 44)), this.playerColour, this.rotationBody, new Vector2(22f, 22f), 4f, this.spriteEffectsBody, 0f);
                spriteBatch.Draw(this.spriteSheet, this.HitboxEngine.HitboxT.Center + this.headOffset, new Rectangle?(new Rectangle(this.headFrameX * 44, this.headFrameY * 44, 44, 44)), this.playerColour, this.rotationHead, new Vector2(22f, 22f), 4f, SpriteEffects.None, 0f);
                // Face overlays are stacked on the head in order: stress, then closed eyes, then
                // yelling, so the yell frame covers the others.
                if (stressLevel != StressLevel.Normal && !IsHurt && Health > 0) // Show stress level
                {
                    spriteBatch.Draw(this.spriteSheet, this.HitboxEngine.HitboxT.Center + this.headOffset, new Rectangle?(new Rectangle((8 * 44) + this.headFrameX * 44, 9 * 44, 44, 44)), this.playerColour, this.rotationHead, new Vector2(22f, 22f), 4f, SpriteEffects.None, 0f);
                }
                if (IsBlinking && !IsHurt && Health > 0)
                {
                    spriteBatch.Draw(this.spriteSheet, this.HitboxEngine.HitboxT.Center + this.headOffset, new Rectangle?(new Rectangle(this.headFrameX * 44, 9 * 44, 44, 44)), this.playerColour, this.rotationHead, new Vector2(22f, 22f), 4f, SpriteEffects.None, 0f);
                }
                if (IsYelling)
                {
                    spriteBatch.Draw(this.spriteSheet, this.HitboxEngine.HitboxT.Center + this.headOffset, new Rectangle?(new Rectangle(this.headFrameX * 44, 3 * 44, 44, 44)), this.playerColour, this.rotationHead, new Vector2(22f, 22f), 4f, SpriteEffects.None, 0f);
                }

                spriteBatch.Draw(this.spriteSheet, this.HitboxEngine.HitboxB.Center + this.feetOffset, new Rectangle?(new Rectangle(this.feetFrameX * 44, 3 * 44 + this.feetFrameY * 44, 44, 44)), this.playerColour, this.rotationFeet, new Vector2(22f, 22f), 4f, this.spriteEffectsBody, 0f);

                // When the shot direction is nearly parallel to the player's up axis (absolute dot
                // product above 0.9), the back arm is drawn again over the body and feet.
                if (weaponEngine.WeaponOutTimer != 0f && Math.Abs(Vector2.Dot(this.weaponEngine.ShotDirection, this.PlayerDirection_Up)) > 0.9f)
                {
                    this.weaponEngine.CurrentWeapon.DrawBackArm(spriteBatch, ShoulderPosBack, this.spriteEffectsArms);
                }
                
                if (weaponEngine.WeaponOutTimer != 0f)
                {
                    this.weaponEngine.CurrentWeapon.DrawFrontArm(spriteBatch, ShoulderPosFront, this.spriteEffectsArms);
                }


            }

            // Hitboxes are drawn last, taunt or not.
            HitboxEngine.Draw(spriteBatch);
        }
        /// <summary>
        /// Milliseconds of holding that can keep the taunt in its loop phase before it is let go.
        /// </summary>
        private int TAUNT_EXTEND_MAX_TIME { get { return 2500; } }

        protected override void taunt_Animate(float elapsedTimeMilliseconds)
        {
            // Keyed on tauntTimer ranges: above 300 frames 1–3 loop every 33 ms, 300–200 shows
            // frame 4, 200–50 shows frame 5 and fires the shockwave, and below 50 shows frame 6.
            if (tauntTimer <= 300f)
            {
               tauntExtendTimer = 0f;
               tauntParticleTimer = 0f;
                if (tauntTimer >= 200f)
                {
                    tauntFrameX = 4;
                   // Arms the shockwave: the frame-5 branch fires only while tauntAnimTimer is
                   // above zero, then zeroes it, so the effect runs once.
                   tauntAnimTimer = 9999f;
                }
                else if (tauntTimer >= 50f)
                {
                    tauntFrameX = 5;
                    if (tauntAnimTimer > 0f)
                    {
                        MIRIZORumbleEngine.RumbleController(GetControllerIndex(), 125f, 0.7f, new Vector2(0.5f, 0.5f));

                        taunt_AlertStyleEngineAndPlayFX();

                        MIRIZOAudioEngine.PlaySound("Plucky Taunt", new Vector2?(this.AudioCenter), 1f, -99f, false);

                        Yell(90);
                        shockwaveReflect();
                        tauntAnimTimer = 0f;
                    }
                }
                else
                {
                    tauntFrameX = 6;
                }
            }
            else
            {
                tauntAnimTimer += elapsedTimeMilliseconds;
                if (tauntAnimTimer >= 33f)
                {
                   tauntFrameX++;
                    if (tauntFrameX > 3)
                    {
                        tauntFrameX = 1;
                    }
                    tauntAnimTimer = 0f;
                }

                // Taunt hold - extend it!
                tauntParticleTimer -= elapsedTimeMilliseconds;
                if(tauntParticleTimer <= 0)
                {
                    Vector2 dir = MIRIZOUtility.GetRandomVector2(-40, 41);
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center + (dir * 128f), dir * Game1.RandomNumber.Next(4, 10), 1f, new Rectangle(240, 398, 6, 6), null, Color.White, 192, 0f, 0f, 0f, 4f, 1f, 1, 0, false, 0, 200, true, true);

                    // One hold particle every 96 ms; each spawns 128 px out along a random
                    // direction and moves along it at a speed from 4 to 9.
                    tauntParticleTimer = 48 * 2;


                }


                // At 500 or above the extend budget is refilled to 2500. With the button held at
                // 325 or below, tauntTimer is pinned at 325 while the budget drains; at 16 ms per
                // update that is 157 updates.
                if (tauntTimer >= 500f)
                {
                    tauntExtendTimer = TAUNT_EXTEND_MAX_TIME;
                }
                else if (CurrentReplayData.IsTauntButtonDown() && tauntTimer <= 325f && tauntExtendTimer > 0)
                {
                    tauntTimer = 325f;
                    tauntExtendTimer -= elapsedTimeMilliseconds;
                    if (tauntExtendTimer <= 0)
                    {
                        tauntExtendTimer = 0f;
                    }
                }

            }
        }

        public static float REFLECT_DAMAGE_MODIFIER { get { return 1.5f; } }

        /// <summary>
        /// Used both for the bullet and for its particles, so the two line up 52 px above the
        /// centre.
        /// </summary>
        public Vector2 SHOCKWAVE_CENTER { get { return this.Center + new Vector2(0, -52); } }

        private void shockwaveReflect()
        {
            SpecialPlayerBullet_PluckyTaunt ShockWave = MIRIZOEntityEngine.MakeGenericEntity<SpecialPlayerBullet_PluckyTaunt>(SHOCKWAVE_CENTER, Vector2.Zero);
            // Registers this player as the shockwave's owner.
            ShockWave.SetOwner(this);

            MakeParticle_TauntShockwave_Plucky();


        }

        public virtual void MakeParticle_TauntShockwave_Plucky()
        {
            // Throw a bunch of particles on him
            MIRIZOParticleEngine.GetInstance().MakeParticle(this.SHOCKWAVE_CENTER, Vector2.Zero, 0f, new Rectangle(0, 52, 52, 52), null, ParticleColour, 255, 0f, 0f, 0f, 9f, 1f, 44, 4, true, 0, -1, true, false);
            MIRIZOParticleEngine.GetInstance().MakeParticle(this.SHOCKWAVE_CENTER, Vector2.Zero, 0f, new Rectangle(0, 200, 52, 52), null, Color.White, 255, 0f, 0f, 0f, 9f, 1f, 44, 4, true, 0, -1, true, false);
            MIRIZOParticleEngine.GetInstance().MakeParticle(this.SHOCKWAVE_CENTER, Vector2.Zero, 0f, new Rectangle(104, 52, 52, 52), null, new Color(178, 249, 69), 128, 20f, 0f, 0f, 11f, 1.025f, 22, 2, true, 0, -1, true, true);


        }



        /// <summary>
        /// Milliseconds of taunt extension left, and the countdown to the next hold particle; both
        /// are zeroed in Initialize and Reset and again when the taunt leaves its loop phase.
        /// </summary>
        private float tauntExtendTimer;
        private float tauntParticleTimer;      
    }
}
