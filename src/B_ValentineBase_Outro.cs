/*
 * Plays the Valentine boss's knockout sequence through a phase counter stepped once per Update.
 * The body shakes in mid-air, falls and lands on the arena floor, then pants on the ground while
 * the arena level first starts and later clears its jumbotron. It rises briefly, and finally
 * explosions fire and the boss is removed together with every active outro kitty, invader and
 * invader weapon. outroTimer counts milliseconds within the current phase and is zeroed on each
 * advance; jumbotron calls happen only when the current level is Level_6_arena_1.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics; 
namespace Bleed_II
{
    public class B_ValentineBase_Outro : B_ValentineBase
    {
        /// <summary>
        /// Milliseconds in the current phase, reset on every advance.
        /// </summary>
        private float outroTimer;
        /// <summary>
        /// Phases 0 to 6 are scripted steps; any higher value runs the final step.
        /// </summary>
        private int outroPhase;

        public B_ValentineBase_Outro()
        {
            ignoreAllCollisions = true;
            collidesWithTiles = false;
        }

        public override void Initialize()
        {
            outroTimer = 0;
            outroPhase = 0;
            base.Initialize();
        }

        /// <summary>
        /// The X band runs from 10% to 90% of the room width; a room spanning 0..1000 gives
        /// 100..900.
        /// </summary>
        private float OUTRO_MIN_X
        {
            get
            {
                return MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.1f);
            }
        }

        private float OUTRO_MAX_X
        {
            get
            {
                return MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.9f);
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            // Runs once: freezes on frame 0 of row 1, clamps the position and fires the knockout
            // effects.
            if (outroPhase == 0)
            {
                animFrameX = 0;
                animFrameY = 1;
                animTimer = 0;

                ShakeIntensity = 16;

                center.X = MathHelper.Clamp(Center.X, BossRoom_MinX - (8 * Game1.TileSize), BossRoom_MaxX + (8 * Game1.TileSize));
                // Y is capped 4 tiles above the floor, so the phase 2 fall always starts above the
                // landing height.
                center.Y = MathHelper.Clamp(Center.Y, BossRoom_MinY - (4 * Game1.TileSize), BossRoom_MaxY - (4 * Game1.TileSize));

                Game1.Camera.Shake(20f, 0.95f);
                makeParticle_KOSmoke_Radial();
                makeAnnouncerSpeak();

                outroPhase++;
                outroTimer = 0;
            }
            else if (outroPhase == 1)
            {
                // Phases 1 and 2 rewrite frame, timer and ShakeIntensity every frame, so the
                // stunned pose cannot drift.
                animFrameX = 0;
                animFrameY = 1;
                animTimer = 0;

                ShakeIntensity = 16;

                outroTimer += elapsedTimeMilliseconds;
                if (outroTimer >= OUTRO_PAUSE_BEFORE_FALL)
                {
                    outroPhase++;
                    outroTimer = 0;
                }
            }
            else if (outroPhase == 2)
            {
                animFrameX = 0;
                animFrameY = 1;
                animTimer = 0;
                ShakeIntensity = 16;

                // Falls OUTRO_FALL_SPEED per frame, scaled by TimeSpeed.
                center.Y += OUTRO_FALL_SPEED * MIRIZOTimeEngine.TimeSpeed;
                // Outside the band, Y is kept no lower than four tiles above the floor while X
                // eases toward a point one tile inside the nearer edge, 10% of the gap per frame
                // capped at ±20. For a 0..1000 room at X 950 the aim is 900 minus one tile.
                if (Center.X < OUTRO_MIN_X || Center.X > OUTRO_MAX_X)
                {
                    if (Center.Y > BossRoom_MaxY - (4 * Game1.TileSize))
                    {
                        center.Y = BossRoom_MaxY - (4 * Game1.TileSize);
                    }

                    float rescueX = OUTRO_MIN_X + Game1.TileSize;
                    if (Center.X > OUTRO_MAX_X)
                    {
                        rescueX = OUTRO_MAX_X - Game1.TileSize;
                    }

                    center.X += MathHelper.Clamp(
                        MathHelper.Lerp(Center.X, rescueX, 0.1f) - Center.X, -20, 20) * MIRIZOTimeEngine.TimeSpeed;
                }

                // Landing needs Center.Y within 64 of the floor, so with four tiles over 64 px the
                // cap above delays it until X is back inside the band. The body then snaps to 88
                // above the floor, the shake stops and frame 2 is set.
                if (Center.Y + 64 >= BossRoom_MaxY)
                {
                    center.Y = BossRoom_MaxY - 88;

                    Game1.Camera.Shake(16f, 0.95f);
                    animFrameX = 2;
                    animFrameY = 1;
                    animTimer = 0;
                    ShakeIntensity = 0;

                    makeParticle_KOSmoke_Flat();

                    MIRIZOAudioEngine.PlaySound("Valentine Collapse on ground", Center, 1f, -99, true);
                    outroPhase++;
                    outroTimer = 0;
                }
            }
            else if (outroPhase == 3)
            {
                animate_genericAnimate(elapsedTimeMilliseconds, 2, 5, 1, 7);
                
                // The breathing sound plays on each Update that finds the animation at frame 2
                // with animTimer exactly 0.
                if (animFrameX == 2 && animTimer == 0)
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Breathing on ground", Center, 1f, -99, false);
                }

                outroTimer += elapsedTimeMilliseconds;
                // A fixed 1250 ms on the ground passes before the jumbotron countdown starts.
                if (outroTimer >= 1250)
                {
                    if (GameState_Playing.CurrentLevel is Level_6_arena_1)
                    {
                        ((Level_6_arena_1)GameState_Playing.CurrentLevel).Jumbotron_BeginCountdown();
                    }

                    outroTimer = 0;
                    outroPhase++;
                }
            }
            else if (outroPhase == 4)
            {
                animate_genericAnimate(elapsedTimeMilliseconds, 2, 5, 1, 7);

                if (animFrameX == 2 && animTimer == 0)
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Breathing on ground", Center, 1f, -99, false);
                }

                outroTimer += elapsedTimeMilliseconds;
                // After OUTRO_PANT_TIME the phase also waits for frame 5, so panting ends on the
                // frame that phase 5 holds.
                if (outroTimer >= OUTRO_PANT_TIME)
                {
                    if (animFrameX == 5)
                    {
                        animTimer = 0;
                        outroPhase++;
                        outroTimer = 0;
                    }
                }
            }
            else if (outroPhase == 5)
            {
                animFrameX = 5;
                animFrameY = 1;
                animTimer = 0;

                outroTimer += elapsedTimeMilliseconds;
                // After OUTRO_PAUSE_BEFORE_RISING the line plays and the jumbotron is cleared in
                // the same frame.
                if (outroTimer >= OUTRO_PAUSE_BEFORE_RISING)
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Scrub it Off", Center, 1f, -99, false);
                    
                    if (GameState_Playing.CurrentLevel is Level_6_arena_1)
                    {
                        ((Level_6_arena_1)GameState_Playing.CurrentLevel).Jumbotron_ClearDisplay();
                    }

                    outroPhase++;
                    outroTimer = 0;
                }
            }
            else if (outroPhase == 6)
            {
                // Steps animFrameX down once per 55 ms. From 5 it reaches 1 after four steps,
                // about 220 ms, and is set to 2 in the same Update, so frame 1 is never drawn;
                // animFrameY stays 1 from phase 5.
                animTimer += elapsedTimeMilliseconds;
                if (animTimer >= 55)
                {
                    animFrameX--;
                    animTimer = 0;
                }

                if (animFrameX <= 1)
                {
                    animFrameX = 2;
                    outroPhase++;
                    outroTimer = 0;
                }
            }
            else
            {
                // Holds frame 2 of row 1 for 750 ms before the finish.
                animFrameX = 2;
                animFrameY = 1;
                animTimer = 0;

                outroTimer += elapsedTimeMilliseconds;
                if (outroTimer >= 750)
                {
                    // Three bursts fire 80 px below center at offsets −16, 0 and +16, sent left,
                    // up and right.
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(
                        new Vector2(Center.X - 16f, Center.Y + 80f), new Vector2(-5, -2), false, 0);
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(
                        new Vector2(Center.X, Center.Y + 80f), new Vector2(0, -6), false, 0);
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(
                        new Vector2(Center.X + 16f, Center.Y + 80f), new Vector2(6, -1), false, 0);

                    MIRIZOAudioEngine.PlaySound("Valentine Get Up from ground", Center, 1f, -99, true);

                    die(false);

                    // After die, every active outro kitty, invader and invader weapon is removed
                    // as well.
                    foreach (E_Kitty_Outro kitty in MIRIZOEntityEngine.FindAllActive<E_Kitty_Outro>())
                    {
                        kitty.KillMe();
                    }
                    foreach (E_Invader_Outro caller in MIRIZOEntityEngine.FindAllActive<E_Invader_Outro>())
                    {
                        caller.KillMe();
                    }
                    foreach (E_Invader_OutroWeapon weapon in MIRIZOEntityEngine.FindAllActive<E_Invader_OutroWeapon>())
                    {
                        weapon.KillMe();
                    }
                }
            }

            base.Update(elapsedTimeMilliseconds);

            hb_bodyT.Teleport(new Vector2(-7777, -7777));
            hb_bodyB.Teleport(new Vector2(-7777, -7777));
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The scarf is skipped on row 1 from frame 2 up, the ground poses from landing onward;
            // frame 0 of row 1, used in phases 0 to 2, still draws it.
            if (animFrameY != 1 || animFrameX < 2)
            {
                spriteBatch.Draw(spriteSheet, DrawCenter, new Rectangle(686 + (animFrameScarfX * 16), 674, 16, 32), DrawColor,
                    scarfRotationRad, new Vector2(8f, 28f), DrawScale, spriteEffectsScarf, 0);
            }

            if (armDrawType == ArmDrawType.Back)
            {
                animate_drawArm(spriteBatch);
            }

            spriteBatch.Draw(spriteSheet, DrawCenter, new Rectangle((AnimFrameX * 50), 88 + (animFrameY * 60), 50, 60), DrawColor,
                bodyRotationRad, new Vector2(25, 30), DrawScale, spriteEffects, 0);

            if (DrawHead)
            {
                spriteBatch.Draw(spriteSheet, HeadPosition, new Rectangle(animFrameHeadX * 44, 0, 44, 44), DrawColor, HeadRotationRad,
                    new Vector2(22, 22), DrawScale, SpriteEffects.None, 0f);
            }

            if (armDrawType == ArmDrawType.Front)
            {
                animate_drawArm(spriteBatch);
            }

            base.Draw(spriteBatch);
        }

    }
}
