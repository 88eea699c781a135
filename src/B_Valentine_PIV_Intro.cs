/*
 * Plays a scripted boss entrance as a state machine. Each Update runs the branch for the current
 * introPhase, and most branches count introTimer up to a threshold, then bump the phase and zero
 * the timer. The figure rises into place, laughs and taunts, and throws a friendly piece of
 * garbage. It then waits for a shield breaker to come near or for time to run out, and summons and
 * shows a shield. At the end, die spawns a B_Valentine_PIV in its place and registers it as the
 * boss. WasHitByGarbage and HasRaisedShield report progress by phase number, and Draw overlays the
 * shield while drawShield is set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_Valentine_PIV_Intro : B_ValentineBase
    {
        /// <summary>
        /// Created in Initialize and dereferenced on every Update, so Initialize has to run before
        /// the first Update.
        /// </summary>
        private MIRIZOAudioEngine.LoopingCue loopingCue_shield;

        private float introTimer;
        /// <summary>
        /// Current intro step, only ever incremented during Update; values of 11 and above all fall
        /// into the final branch.
        /// </summary>
        private int introPhase;
        /// <summary>
        /// Set in phase 9 and never cleared here; it gates both the shield overlay in Draw and the
        /// volume of the looping shield sound.
        /// </summary>
        private bool drawShield;
        /// <summary>
        /// The shield animation runs from the first Update even while the shield is hidden.
        /// shiledAnimTimer counts milliseconds and shieldAnimFrameY cycles 0, 1, 2.
        /// </summary>
        private float shiledAnimTimer = 0;
        /// <summary>
        /// Paces the smoke puffs of phase 8, one every 62 ms.
        /// </summary>
        private float shieldFXTimer = 0;
        private int shieldAnimFrameY = 0;


        public B_Valentine_PIV_Intro()
		{
			//core
			ignoreAllCollisions = true;
            collidesWithTiles = false;
		}

		public override void Initialize()
		{
            loopingCue_shield = MIRIZOAudioEngine.CreateLoopingCue("Valentine Shield Loop-1",0,0);

            introTimer = 0;
            introPhase = 0;
            drawShield = false;

            base.Initialize();
		}

        /// <summary>
        /// Both flags compare against phase numbers. Phase 6 starts when phase 5 plays the hit
        /// reaction, and phase 11 starts after the shield has been shown and held for 900 ms.
        /// Renumbering the phases means updating these checks.
        /// </summary>
        public bool WasHitByGarbage { get { return introPhase >= 6; } }
        public bool HasRaisedShield { get { return introPhase >= 11; } }


        /// <summary>
        /// A point 72.5% across and 60% down the boss room, recomputed on every read; for example,
        /// a room from Y 1000 to 2000 gives a target Y of 1600. Only its Y part is used below.
        /// </summary>
        Vector2 TARGET_POSITION { get { return new Vector2(
            MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, .725f),
            MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, .6f)
            ); } }

        public override void Update(float elapsedTimeMilliseconds)
        {
            #region // // // // SHIELD LOOPING SOUND

            // Volume follows drawShield, so the loop stays silent until phase 9 shows the shield.
            if (drawShield)
            {
                loopingCue_shield.Volume = 1;
            }
            else
            {
                loopingCue_shield.Volume = 0;
            }
            loopingCue_shield.Update(Center, (Velocity).Length(), loopingCue_shield.Volume, 15);

            MIRIZOStyleEngine.Persist();
            #endregion
            // Phase 0: face the player and rise toward the target height.
            if (introPhase == 0)
            {
                animate_lookAtPlayer();
                animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);

                // // proper stay-in-bounds
                if (Center.X < BossRoom_MinX + 2 * Game1.TileSize)
                    center.X += MathHelper.Clamp(
                        MathHelper.Lerp(Center.X, BossRoom_MinX + 2 * Game1.TileSize, .125f) - Center.X,
                        -24, 24) * MIRIZOTimeEngine.TimeSpeed;
                // Mirrors the left-edge check. X eases toward a point two tiles inside the wall by
                // 1/8 of the gap per frame, capped at 24 before scaling by TimeSpeed. For example,
                // a 100 px gap moves 12.5 px, while a 400 px gap would give 50 and is capped to
                // 24.
                if (Center.X > BossRoom_MaxX - 2 * Game1.TileSize)
                    center.X += MathHelper.Clamp(
                        MathHelper.Lerp(Center.X, BossRoom_MaxX - 2 * Game1.TileSize, .125f) - Center.X,
                        -24, 24) * MIRIZOTimeEngine.TimeSpeed;

                // // going up
                center.Y += MathHelper.Clamp(
                    MathHelper.Lerp(Center.Y, TARGET_POSITION.Y, .125f) - Center.Y,
                    -INTRO_RISE_SPEED, INTRO_RISE_SPEED) * MIRIZOTimeEngine.TimeSpeed;
                // The stop tolerance scales with TimeSpeed just as the step does, so it grows with
                // the step size.
                if (Math.Abs(Center.Y - TARGET_POSITION.Y) < 8 * MIRIZOTimeEngine.TimeSpeed)
                {
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 1)
            {
                // Phase 1: keep easing toward the target height until INTRO_PAUSE_BEFORE_TAUNT has
                // passed, then laugh.
                animate_lookAtPlayer();
                animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                center.Y += MathHelper.Clamp(
                    MathHelper.Lerp(Center.Y, TARGET_POSITION.Y, .125f) - Center.Y,
                    -INTRO_RISE_SPEED, INTRO_RISE_SPEED) * MIRIZOTimeEngine.TimeSpeed;

                introTimer += elapsedTimeMilliseconds;
                if(introTimer >= INTRO_PAUSE_BEFORE_TAUNT)
                {
                    //laugh
                    MIRIZOAudioEngine.PlaySound("Valentine Short Laugh", Center);
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 2)
            {
                //go when sound effect done
                animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 0, 16);
                // Phase 2 ends only on an Update where the time has passed and the animation is on
                // frame 2 together. It can therefore run past TAUNT_LAUGH_TIME until the cycle
                // reaches that frame, which phase 3 then holds.
                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= TAUNT_LAUGH_TIME
                    && animFrameX == 2)
                {
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 3)
            {
                // // brief pause in open-face taunt
                animFrameX = 2;
                // Zeroing animTimer each frame freezes the open-face frame; the length of the wait
                // comes from the difficulty setting.
                animTimer = 0;
                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= MIRIZODifficultyEngine.GetValue(_tauntWarningTime))
                {
                    //sound packed full of speech
                    MIRIZOAudioEngine.PlaySound("Valentine Taunt", Center);
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 4)
            {
                //start animation and throw some garbage. bang
                animTimer += elapsedTimeMilliseconds;
                // Phase 4 steps one frame every 62 ms, starting from the frame 2 held in phase 3,
                // so frame 6 is reached after four steps, about 248 ms. animTimer starts at 0
                // because phase 3 zeroed it.
                if (animTimer >= 62)
                {
                    animFrameX++;
                    animTimer = 0;
                }
                if(animFrameX >= 6)
                {
                    animFrameX = 6;
                    introTimer += elapsedTimeMilliseconds;
                    // introTimer only counts while frame 6 is held, so the throw comes 1250 ms
                    // after that frame is reached.
                    if (introTimer >= 1250)
                    {
                        //create garbage
                        var trash = MIRIZOEntityEngine.MakeGenericEntity<B_6_ThrownGarbage>(Center, Vector2.Zero);
                        trash.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                        trash.MarkFriendly();

                        introPhase++;
                        introTimer = 0;
                    }
                }
            }
            else if (introPhase == 5)
            {
                // a shield breaker will knock down the shield, or 5 seconds pass, after which the boss will use the shield anyway

                bool UseShieldAnyway = false;
                // Find Shield Breaker...catch it 
                var breakers = MIRIZOEntityEngine.FindAllActive<E_Valentine_ShieldBreaker>();
                // A single active breaker within 320 px of the centre is enough; the loop stops at
                // the first match.
                foreach (var breaker in breakers)
                    if ((breaker.Center - Center).Length() < 320)
                    {
                        UseShieldAnyway = true;
                        break;
                    }

                introTimer += elapsedTimeMilliseconds;
                // Under the difficulty-based cooldown, frame 6 stays frozen; after it, facing and
                // animation resume. This only picks the look and never ends the phase.
                if (introTimer < MIRIZODifficultyEngine.GetValue(_tauntCooldownTime))
                // feign anger
                {
                    animFrameX = 6;
                    animTimer = 0;
                }
                else
                // be angry
                {
                    animate_lookAtPlayer();
                    animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                }

                // use shield and progress
                if(UseShieldAnyway || introTimer > 5000)
                {
                    // Reached when a breaker is near or after 5000 ms in this phase, whichever
                    // comes first. It sets the hit pose (frame 1, row 1), shakes the camera and
                    // the sprite, and plays the hit sound.
                    animFrameX = 1;
                    animFrameY = 1;
                    Game1.Camera.Shake(32, .95f);
                    MIRIZOAudioEngine.PlaySound("Valentine Tomato Hit", Center);
                    ShakeIntensity = 32;

                    introPhase++;
                    introTimer = 0;
                }
            }
            else if(introPhase == 6)
            {
                // Phase 6 holds the hit pose for 1250 ms, then plays the frustration sound; phase
                // 7 animates for another 1250 ms before the grunt.
                animFrameX = 1;
                animFrameY = 1;

                introTimer += elapsedTimeMilliseconds;

                if (introTimer >= 1250) // // WAIT UNTIL AFTER WARNING
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Frustration", Center);
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if(introPhase == 7)
            {
                animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 2, 13);

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 1250)
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Summoning Zombie Squid Grunt", Center);
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 8)
            {
                // arms up
                animate_genericAnimate(elapsedTimeMilliseconds, 3, 4, 2, 16);

                //cool smoke FX
                shieldFXTimer += elapsedTimeMilliseconds;
                // One blue smoke puff every 62 ms, placed 160 px out along a random vector and
                // given that vector as its direction; the camera shake is renewed every frame.
                if (shieldFXTimer >= 62)
                {
                    Vector2 v = MIRIZOUtility.GetRandomVector2();
                    B_Coop_PII.MakeBlueSmoke(Center + v * 160, v, -6);
                    shieldFXTimer = 0;
                }

                //shake
                Game1.Camera.Shake(20, 0.975f);

                //wait for time-out
                introTimer += elapsedTimeMilliseconds;
                // After 1250 ms, both shield sounds start together and phase 9 follows.
                if (introTimer >= 1250)
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Shield Appear", Center, 1, -99, true);
                    MIRIZOAudioEngine.PlaySound("Explosion Medium", Center, 0.925f, -99, true);
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 9)
            {
                //show shield. bang
                int flashCt = 11;
                Vector2 dir = Vector2.Zero;
                // Phase 9 runs for a single Update. It sends 11 puffs from 48 px out along rotated
                // copies of the up vector, each with a random last argument from 12 to 19.
                for(int i = 0; i < flashCt; i++)
                {
                    dir = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ((360f / flashCt) * i));
                    B_Coop_PII.MakeBlueSmoke(Center + dir * 48, dir, Game1.RandomNumber.Next(12, 20));
                }

                // Flash and heavy shake, then pose (5,2), which phase 10 keeps. drawShield turns
                // on the overlay and its loop sound.
                GameState_Playing.GetInstance().FlashScreen();
                GameState_Playing.Camera.Shake(80, .975f);

                animFrameX = 5;
                animFrameY = 2;
                ShakeIntensity = 20;
                drawShield = true;

                introPhase++;
                introTimer = 0;
            }
            else if(introPhase == 10)
            {
                //wait a sec
                animFrameX = 5;
                animFrameY = 2;
                
                introTimer += elapsedTimeMilliseconds;
                // Phase 10 holds the pose for 900 ms; moving to phase 11 makes HasRaisedShield
                // true.
                if (introTimer >= 900)
                {
                    introPhase++;
                    introTimer = 0;
                }
            }
            else
            {
                // Final branch: animate normally for 1250 ms, then hand over through die(false).
                animate_lookAtPlayer();
                animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 1250)
                {
                    die(false);
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // Done after base.Update, so the far-off point is the last position given to both body
            // hitboxes this frame.
            hb_bodyT.Teleport(new Vector2(-7777));
            hb_bodyB.Teleport(new Vector2(-7777));

            #region // // // // SHIELD ANI

            // Shield frames advance every 41 ms through rows 0, 1 and 2, then wrap back to 0.
            shiledAnimTimer += elapsedTimeMilliseconds;
            if(shiledAnimTimer >= 41)
            {
                ++shieldAnimFrameY;
                if(shieldAnimFrameY > 2)
                {
                    shieldAnimFrameY = 0;
                }
                shiledAnimTimer = 0;
            }
            #endregion
        }

        /// <summary>
        /// Silences the shield loop first. It then spawns the successor at the same centre with the
        /// same room bounds and copied animation state, and registers it with the boss engine. Only
        /// after that does the base death run.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            loopingCue_shield.Volume = 0;
            // Supplant Self
            var valentine = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PIV>(Center, Vector2.Zero);
            valentine.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            valentine.MatchAnimations(this);
            MIRIZOBossEngine.GetInstance().RegisterBoss(valentine);

            base.die(killedByPlayer);
        }


        #region // // // // // DRAW
        /// <summary>
        /// Layers are drawn back to front: shield, scarf, back arm, body, head, front arm. Body
        /// cells are 50 by 60 from Y 88, so pose (5,2) reads the cell at X 250, Y 208.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // draw shield
            if (drawShield)
            {
                // The shield uses a 100 by 100 cell at X 700 in row shieldAnimFrameY, drawn around
                // its centre at scale 4, so it covers 400 by 400 px. It follows Center minus
                // ShakeVector rather than DrawCenter.
                spriteBatch.Draw(spriteSheet, Center - ShakeVector, new Rectangle(700, shieldAnimFrameY * 100, 100, 100), Color.White, 0, new Vector2(50, 50), 4, SpriteEffects.None, 0);
            }

            // draw scarf
            spriteBatch.Draw(spriteSheet, DrawCenter, new Rectangle(
                animFrameScarfX * 16 + 686, 
                674,
                16,
                32), DrawColor, scarfRotationRad, new Vector2(8, 28), DrawScale, spriteEffectsScarf, 0);

            // draw back arm
            if (armDrawType == ArmDrawType.Back)
                animate_drawArm(spriteBatch);

            // draw body
            spriteBatch.Draw(spriteSheet, DrawCenter, new Rectangle(
                AnimFrameX * 50,
                88 + animFrameY * 60,
                50,
                60), DrawColor, bodyRotationRad, new Vector2(25, 30), DrawScale, spriteEffects, 0);

            // draw head
            if (DrawHead)
            spriteBatch.Draw(spriteSheet, HeadPosition, new Rectangle(
                    animFrameHeadX * 44,
                    0,
                    44,
                    44), DrawColor, HeadRotationRad, new Vector2(22, 22), DrawScale, SpriteEffects.None, 0);
            
            // draw front arm
            if (armDrawType == ArmDrawType.Front)
                animate_drawArm(spriteBatch);
            
            // cleanupdraw
            base.Draw(spriteBatch);
        }
        #endregion
    }
}
