/*
 * Runs a one-shot background flyby attack as a phase state machine driven by Update. Phase 0 idles
 * until Begin places the entity and starts it, phases 1 and 2 grow and then fade a sparkle, and
 * phase 3 waits briefly. Phase 4 flies the craft across and up out of the room while spawning
 * B_WhaleCore_BGMissile targets, and the last phase waits for every active missile to report
 * IsReadyToFire, then fires them all and removes itself. attackTimer is reused per phase as a
 * one-shot sound flag, a millisecond wait or a vertical speed. Size grows during the flyby and
 * drives brightness, screen shake, jet volume and the placement of each drawn part.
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
    public class B_WhaleCore_BGAttack : Boss
    {
        Texture2D spriteSheet;
        /// <summary>
        /// Set by Begin; false mirrors the start position, tilt and horizontal travel so the craft
        /// crosses from right to left.
        /// </summary>
        bool flyLeftToRight;

        /// <summary>
        /// Created in Initialize and refreshed every frame; only its Volume changes, staying zero
        /// before the flyby, following ScaledAmount during it and easing down afterwards.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_jetEngine;

        //the explosion bullet this becomes will take girth from this object's scale
        float scale = 4.0f;

        /// <summary>
        /// Missiles still to spawn in phase 4, loaded from the difficulty value when the flyby
        /// starts; the last regular spawn also triggers the floor and player volleys.
        /// </summary>
        int shotCounter;
        /// <summary>
        /// Milliseconds since the last missile spawn; primed to 9999 so the first spawn happens on
        /// the first eligible tick.
        /// </summary>
        float shotTimer;

        /// <summary>
        /// 0 idle, 1 sparkle grows, 2 sparkle fades, 3 short wait, 4 flyby, anything higher waits
        /// to fire the missiles.
        /// </summary>
        int attackPhase;
        float attackTimer;

        /// <summary>
        /// Sparkle values matter only in phases 0 to 2, the only phases that draw the sparkle.
        /// </summary>
        float sparkleAlpha;
        float sparkleScale = 1.0f;
        float sparkleRotation;
        /// <summary>
        /// Tilt of the whole craft in degrees, applied to the body and to every part offset.
        /// </summary>
        float rotationDeg;

        /// <summary>
        /// Set to 0 to play once: it advances a row every 31 ms through rows 0 to 2, then returns
        /// to -1 and stops.
        /// </summary>
        int cannonFrameY = -1;//Render cannon only when frame is >= 0
        //Open/close cockpit animation variables
        float cockpitAnimTimer;
        int cockpitAnimFrameX;

        //Jet flame animation variables    
        float jetAnimTimer;
        int jetFrameX;

        //Cannon (when firing) animation variables
        float cannonAnimTimer;


        public B_WhaleCore_BGAttack()
        {
            //SPRITE PROPERTIES
            Width = 64;
            Height = 64;

            weight = 0.0f;//So it doesn't fall, and so player doesn't interact
            maxHealth = 9999;
            damage = 10;

            alwaysUpdate = true;
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        public override int GetDrawOrder()
        {
            return -7000;//Behind red, lighting, etc to look like HUGE distance
        }
        #region IO ---------------------------------------------------------------------
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_whaleCore");
            base.loadContent();
        }
        #endregion ------------------------------------------------------------------------------------------

        #region UPDATE INITIALIZE ----------------------------------------------------
        /// <summary>
        /// Starts only from the idle phase, so calls made while an attack is running are ignored;
        /// Initialize is what resets the phase to 0.
        /// </summary>
        public void Begin(bool flyLeftToRight)
        {
            if (attackPhase != 0)
            {
                return;
            }

            attackPhase = 1;
            attackTimer = 0.0f;
            this.flyLeftToRight = flyLeftToRight;

            // Starts 30% across and 60% down the boss room, and X moves to 70% when flying right
            // to left. Example: a room spanning X 0 to 1000 gives 300, or 700.
            center = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.3f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.6f));
            if (this.flyLeftToRight == false)
            {
                center.X = MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.7f);
            }
        }
        /// <summary>
        /// Resets the state machine and sparkle so the entity starts idle; the sparkle begins small
        /// and tilted -45 degrees, which phase 1 eases out.
        /// </summary>
        public override void Initialize()
        {
            loopingCue_jetEngine = MIRIZOAudioEngine.CreateLoopingCue("Whale Core Jet Loop", 0.0f, 0.0f);
           
            attackPhase = 0;
            attackTimer = 0.0f;

            sparkleScale = 0.25f;
            sparkleAlpha = 255;
            sparkleRotation = MathHelper.ToRadians(-45);

            base.Initialize();
        }
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Refreshed against the camera centre using the cue's current Volume; the phase code
            // below sets the volume used on the next refresh.
            loopingCue_jetEngine.Update(Game1.Camera.Center, 0.0f, loopingCue_jetEngine.Volume, 15.0f);

            if (attackPhase == 0)//Hide, hold, wait
            {
                loopingCue_jetEngine.Volume = 0;
            }
            else if (attackPhase == 1)//Grow and straighten the sparkle
            {
                loopingCue_jetEngine.Volume = 0;

                // attackTimer is 0 on entry, so the shine plays on the first tick of this phase
                // only; setting it to 1 blocks repeats.
                if (attackTimer <= 0)
                {
                    attackTimer = 1;
                    MIRIZOAudioEngine.PlaySound("Whale Core BG Shine", Center, 1.0f, -99.0f, true);
                }

                sparkleAlpha = 255;
                // Both values ease by a fraction of the remaining gap per tick, so they never land
                // exactly and the thresholds end the phase. At time speed 1 the scale passes 3.4
                // after about nine ticks, but the -45 degree rotation needs about twenty to fall
                // within 0.1 radians, so rotation decides when the phase ends.
                sparkleRotation = MathHelper.Lerp(sparkleRotation, 0, 0.10f * MIRIZOTimeEngine.TimeSpeed);

                sparkleScale = MathHelper.Lerp(sparkleScale, 3.5f, 0.35f * MIRIZOTimeEngine.TimeSpeed);
                if (sparkleScale >= 3.4f && Math.Abs(sparkleRotation) <= 0.1f)
                {
                    sparkleScale = 3.5f;
                    attackPhase++;
                    attackTimer = 0.0f;
                }
            }
            else if (attackPhase == 2)
            {
                // Alpha drops 30 per tick, so from 255 it reaches 15 after eight ticks at time
                // speed 1, well before the scale falls to 0.5, which takes about fifteen.
                sparkleAlpha = MathHelper.Clamp(sparkleAlpha - 30 * MIRIZOTimeEngine.TimeSpeed, 0, 255);
                sparkleRotation = MathHelper.Lerp(sparkleRotation, 0, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                sparkleScale = MathHelper.Lerp(sparkleScale, 0, 0.125f * MIRIZOTimeEngine.TimeSpeed);

                if (sparkleAlpha <= 16 || sparkleScale <= 0.5f)
                {
                    sparkleAlpha = 0;
                    sparkleScale = 0;
                    attackPhase++;
                    attackTimer = 0.0f;
                }
            }
            else if (attackPhase == 3)//Hide out, wait till time to begin
            {
                // Held at minimum size and a steep starting tilt of -280 degrees, mirrored for
                // right to left, so phase 4 can swing it toward its cruising tilt.
                Scale = SCALE_MIN;
                rotationDeg = -280;
                if (flyLeftToRight == false)
                {
                    rotationDeg *= -1;
                }

                attackTimer += elapsedTimeMilliseconds;
                // Arms the flyby: attackTimer becomes the vertical speed, starting at 12 and
                // moving the craft down, and shotTimer is primed so the first missile spawns
                // without a 40 ms wait.
                if (attackTimer >= 50.0f)
                {                    
                    MIRIZOAudioEngine.PlaySound("Whale Core Jet Flyby");
                    attackPhase++;
                    attackTimer = 12.0f;
                    shotTimer = 9999;
                    shotCounter = MIRIZODifficultyEngine.GetValue(B_WhaleCore._bgAttackMissileCount);
                }
            }
            else if (attackPhase == 4)
            {
                float rotationTo = 25;
                if (flyLeftToRight == false)
                {
                    rotationTo *= -1;
                }

                // Moves 6% of the way toward the target tilt per tick, with each step capped at 12
                // degrees before time scaling. Example: from -280 toward 25 the gap is 305, 6% is
                // 18.3, so the early steps are held to 12 degrees.
                rotationDeg += MathHelper.Clamp(MathHelper.Lerp(rotationDeg, rotationTo, 0.06f) - rotationDeg, -12.0f, 12.0f) * MIRIZOTimeEngine.TimeSpeed;

                // True only while the speed is still positive before this tick's decrement, so the
                // flyby whoosh plays once, on the tick the speed crosses to zero or below.
                bool shheez = false;
                if (attackTimer > 0)
                {
                    shheez = true;
                }
                attackTimer -= 0.25f * MIRIZOTimeEngine.TimeSpeed;
                if (attackTimer <= 0)
                {
                    if (shheez)
                    {
                        MIRIZOAudioEngine.PlaySound("Segment Slider Part Fly by");
                        shheez = false;
                    }
                }

                float xAdd = 8;

                // Writes the field directly, bypassing the Scale clamp, so scale can pass
                // SCALE_MAX and ScaledAmount can pass 1; drawBrightness clamps it, while shake and
                // jet volume use it as it is.
                scale += 0.015f * MIRIZOTimeEngine.TimeSpeed;

                // Below 4 the speed falls an extra 1.4 per tick, horizontal speed rises to 10 and
                // growth speeds up; the timer only keeps falling, so this holds for the rest of
                // the phase. At time speed 1, 12 falling 0.25 a tick drops below 4 after 33 ticks,
                // then falls 1.65 a tick until the -175 cap.
                if (attackTimer < 4.0f)
                {
                    attackTimer = attackTimer - (1.4f * MIRIZOTimeEngine.TimeSpeed);
                    xAdd = 10;

                    scale += 0.06f * MIRIZOTimeEngine.TimeSpeed;
                }

                if (flyLeftToRight == false)
                {
                    xAdd *= -1;
                }

                center.X += xAdd * MIRIZOTimeEngine.TimeSpeed;

                if (attackTimer < -175)//Speed cap
                {
                    attackTimer = -175;
                }
                // Once attackTimer is negative the craft moves up the screen, climbing faster each
                // tick until the speed cap.
                center.Y += attackTimer * MIRIZOTimeEngine.TimeSpeed;

                // Keeps X inside the room so a long flight stops at the wall.
                center.X = MathHelper.Clamp(Center.X, BossRoom_MinX, BossRoom_MaxX);//Keep in X bounds                

                // Stops the climb 1000 above the room's top; the exit check below, at 512 above,
                // is passed on the way there.
                if (Center.Y < BossRoom_MinY - 1000)//Keep UP only one time from Y bounds
                {
                    center.Y = BossRoom_MinY - 1000;                   
                }
                // Screen shake applies only while the craft is less than 250 above the room's top,
                // and grows with its size.
                if (Center.Y > BossRoom_MinY - 250)
                {
                    ShakeIntensity = ScaledAmount * 40.0f;
                    Game1.Camera.Shake(ScaledAmount * 50, 0.975f);
                }

                loopingCue_jetEngine.Volume = ScaledAmount;

                //Fire shots stuff
                if (attackTimer < 10)
                {
                    // Spawning starts once the speed is under 10, nine ticks into the flyby at
                    // time speed 1, and then repeats every 40 ms of elapsed time until shotCounter
                    // runs out.
                    if (shotCounter > 0)
                    {
                        shotTimer += elapsedTimeMilliseconds;
                        if (shotTimer >= 40)
                        {
                            {
                                // Each regular missile goes to a random spot kept apart from the
                                // missiles already active.
                                B_WhaleCore_BGMissile sharp = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore_BGMissile>(getMissilePosition(), Vector2.Zero);
                                sharp.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                            }

                            shotTimer = 0.0f;
                            shotCounter--;

                            // After the last regular missile, three more land at random X just
                            // above the floor, one on player one's centre and, in co-op, one on
                            // player two's centre.
                            if (shotCounter == 0)
                            {
                                for (int no = 0; no < 3; no++)
                                {
                                    Vector2 loc = new Vector2(Game1.RandomNumber.Next(BossRoom_MinX, BossRoom_MaxX), BossRoom_MaxY - 64);
                                    B_WhaleCore_BGMissile sharp = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore_BGMissile>(loc, Vector2.Zero);
                                    sharp.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                }

                                //Hit Player!                               
                                {
                                    B_WhaleCore_BGMissile sharp = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore_BGMissile>(Game1.Player.Center, Vector2.Zero);
                                    sharp.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                }
                                if (Game1.IsCoop)
                                {
                                    B_WhaleCore_BGMissile sharp = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore_BGMissile>(Game1.PlayerTwo.Center, Vector2.Zero);
                                    sharp.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

                                }
                            }
                        }
                    }
                }

                // Leaves the flyby only once the craft is more than 512 above the room and every
                // missile has been spawned; either condition alone keeps phase 4 running.
                if (Center.Y < BossRoom_MinY - 512)
                {
                    if (shotCounter <= 0)
                    {
                        attackPhase++;
                        attackTimer = 0;
                    }
                }
            }
            else//Fall away, wait for number shoting stuff then run explosion and go away for good
            {
                // Eases the jet volume 5% per tick toward zero while waiting.
                loopingCue_jetEngine.Volume = MathHelper.Lerp(loopingCue_jetEngine.Volume, 0, 0.05f);

                attackTimer += elapsedTimeMilliseconds;

                bool doExplode = true;

                // Every active missile must be holding its telegraph, so one still closing its
                // reticle blocks the explosion; with no active missiles, doExplode stays true.
                List<B_WhaleCore_BGMissile> allMissiles = MIRIZOEntityEngine.FindAllActive<B_WhaleCore_BGMissile>();
                foreach (B_WhaleCore_BGMissile unit in allMissiles)
                {//Is not ready? Then do not explode
                    if (unit.IsReadyToFire == false)
                    {
                        doExplode = false;
                        break;
                    }
                }

                if (doExplode == true)
                {
                    //Clear and explode
                    if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_WhaleCore._bgAttackMissileExplodeDelay))
                    {
                        // After the difficulty delay, counted in milliseconds since this phase
                        // began, all missiles are fired together and the attack removes itself.
                        MIRIZOAudioEngine.PlaySound("Semi Core Aim Confirm");
                        loopingCue_jetEngine.Volume = 0;
                        foreach (B_WhaleCore_BGMissile unit in allMissiles)
                        {
                            unit.Fire();
                        }

                        alive = false;
                    }
                }
            }

            base.Update(elapsedTimeMilliseconds);

            //Animate jet flames - independent library versions
            jetAnimTimer += elapsedTimeMilliseconds;
            // Jet flames cycle columns 0, 1, 2 every 20 ms in every phase, though they are drawn
            // only in phase 4.
            if (jetAnimTimer >= 20.0f)
            {
                jetFrameX++;
                if (jetFrameX > 2)
                {
                    jetFrameX = 0;
                }
                jetAnimTimer = 0.0f;
            }

            //Animate cockpit open/close - independent library versions
            cockpitAnimTimer += elapsedTimeMilliseconds;
            // Cockpit cycles columns 0 to 3 every 200 ms; the range check also resets any
            // out-of-range value to 0.
            if (cockpitAnimTimer >= 200.0f)
            {
                cockpitAnimFrameX++;
                if (cockpitAnimFrameX < 0 || cockpitAnimFrameX > 3)
                {
                    cockpitAnimFrameX = 0;
                }
                cockpitAnimTimer = 0.0f;
            }

            //Animate cannon firing
            if (cannonFrameY >= 0)
            {
                cannonAnimTimer += elapsedTimeMilliseconds;
                if (cannonAnimTimer >= 31.0f)
                {
                    cannonFrameY++;
                    if (cannonFrameY > 2)
                    {
                        cannonFrameY = -1;
                    }

                    cannonAnimTimer = 0.0f;
                }
            }
        }
        /// <summary>
        /// Ends the attack from any phase and mutes the jet loop with it.
        /// </summary>
        public void KillMe()
        {
            loopingCue_jetEngine.Volume = 0;
            alive = false;
        }
        /// <summary>
        /// Picks a random point in the boss room at least 100 units from every active missile,
        /// trying up to 30 times; if every try is too close, it returns the last point anyway.
        /// Random.Next excludes its upper bound, so X and Y stay just below the room maximums.
        /// </summary>
        Vector2 getMissilePosition()
        {
            Vector2 loc = Vector2.Zero;
            List<B_WhaleCore_BGMissile> allMissiles = MIRIZOEntityEngine.FindAllActive<B_WhaleCore_BGMissile>();

            bool good = false;
            for (int attemptsLeft = 30; good == false && attemptsLeft > 0; attemptsLeft--)
            {
                loc = new Vector2(Game1.RandomNumber.Next(BossRoom_MinX, BossRoom_MaxX), Game1.RandomNumber.Next(BossRoom_MinY, BossRoom_MaxY));
                good = true;
                //Check distance to each of the currently active missiles
                foreach (B_WhaleCore_BGMissile unit in allMissiles)
                {
                    if ((loc - unit.Center).Length() < 100)//Too close!
                    {
                        good = false;
                        break;
                    }
                }
            }
            
            
            return loc;
        }
        #endregion ---------------------------------------------------------------------

        #region SIZING and COLORING ------------------------------------------------------
        /// <summary>
        /// Size and brightness bounds; brightness follows size, so the craft lightens as it grows.
        /// </summary>
        float SCALE_MIN { get { return 0.25f; } }
        float SCALE_MAX { get { return 4.0f; } }

        float BRIGHTNESS_MIN { get { return 64.0f; } }
        float BRIGHTNESS_MAX { get { return 224.0f; } }


        float Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = MathHelper.Clamp(value, SCALE_MIN, SCALE_MAX);
            }
        }
        /// <summary>
        /// Example: scale 2.125 gives (2.125 - 0.25) / 3.75 = 0.5, which makes drawBrightness 144
        /// on its 64 to 224 range.
        /// </summary>
        float ScaledAmount
        {//  0 = small, no shake, black, 1 = large, max shake, white
            get
            {
                return (Scale - SCALE_MIN) / (SCALE_MAX - SCALE_MIN);
            }
        }
        float drawBrightness
        {
            get
            {
                return MathHelper.Lerp(BRIGHTNESS_MIN, BRIGHTNESS_MAX, MathHelper.Clamp(ScaledAmount, 0.0f, 1.0f));

            }
        }

        protected Color DrawColor
        {
            get
            {
                // The same value goes into all three channels, so the sprites are tinted grey and
                // are darker when small.
                return new Color((byte)drawBrightness, (byte)drawBrightness, (byte)drawBrightness);
            }
        }
        Vector2 DrawOrigin
        {
            get
            {
                // The shake offset scales with size: it is applied in full at scale 4 and at a
                // sixteenth at 0.25.
                return Center + (ShakeVector * (Scale / 4.0f));
            }
        }
        float RotationRad
        {
            get
            {
                return MathHelper.ToRadians(rotationDeg);
            }
        }
        /// <summary>
        /// Part positions are fixed sprite-pixel offsets, multiplied by Scale and rotated by the
        /// craft's tilt, so the cockpit, jets and cannon stay attached as the body grows and turns.
        /// Example: at scale 2 with no tilt, the cannon sits 106 below DrawOrigin.
        /// </summary>
        Vector2 cockpit_Position
        {
            get 
            { 
                return DrawOrigin + Vector2.Transform(new Vector2(0, -14.0f) * Scale,
                    Matrix.CreateRotationZ(RotationRad));
            }
        }
        Vector2 jetL_Position
        {
            get 
            { 
                return DrawOrigin + Vector2.Transform(
                    new Vector2(-43, 30.0f) * Scale, Matrix.CreateRotationZ(RotationRad));
            }
        }
        Vector2 jetR_Position
        {
            get
            {
                return DrawOrigin + Vector2.Transform(
                    new Vector2(43, 30.0f) * Scale, Matrix.CreateRotationZ(RotationRad));
            }
        }
        Vector2 cannon_Position
        {
            get
            {
                return DrawOrigin + Vector2.Transform(new Vector2(0, 53.0f) * Scale,
                    Matrix.CreateRotationZ(RotationRad));
            }
        }
        #endregion ------------------------------------------------------------------------------------------

        #region DRAW ---------------------------------------------------------------------
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The sparkle is drawn until its fade in phase 2 ends, and phases 3 and 5 draw none of
            // this entity's own sprites.
            if (attackPhase <= 2)
            {
               spriteBatch.Draw(spriteSheet, DrawOrigin, new Rectangle(474,192,62,28), new Color(255, 255, 255, (int)sparkleAlpha), sparkleRotation, new Vector2(30, 15), sparkleScale, SpriteEffects.None, 0.0f);
            }

            if (attackPhase == 4)
            {
                // Jets, body, cockpit and cannon share the same tilt, scale and grey tint, and are
                // drawn in that order.
                spriteBatch.Draw(spriteSheet, jetL_Position, new Rectangle(jetFrameX * 46, 374, 46, 64), DrawColor, RotationRad, new Vector2(23, 24), Scale, SpriteEffects.None, 0.0f);
                spriteBatch.Draw(spriteSheet, jetR_Position, new Rectangle(jetFrameX * 46, 374, 46, 64), DrawColor, RotationRad, new Vector2(23, 24), Scale, SpriteEffects.None, 0.0f);

                spriteBatch.Draw(spriteSheet, DrawOrigin, new Rectangle(264, 220, 272, 160), DrawColor, RotationRad, new Vector2(136, 93), Scale, SpriteEffects.None, 0.0f);

                if (Game1.IsRivalInUse == false)
                {
                    spriteBatch.Draw(spriteSheet, cockpit_Position, new Rectangle(cockpitAnimFrameX * 60, 564, 60, 60), DrawColor, RotationRad, new Vector2(30, 30), Scale, SpriteEffects.None, 0.0f);
                }

                if (cannonFrameY >= 0)
                {
                    // Cannon frames stack vertically 40 pixels apart and are drawn at twice the
                    // craft's scale.
                    spriteBatch.Draw(spriteSheet, cannon_Position, new Rectangle(649, 312 + cannonFrameY * 40,
                        40, 40), DrawColor, RotationRad, new Vector2(20, 20), Scale * 2.0f, SpriteEffects.None, 0.0f);
                }
            }

            base.Draw(spriteBatch);
        }
        #endregion ------------------------------------------------------------------------------------------

    }
}
