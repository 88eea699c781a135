/*
 * Drives one falling bomb: it drops under its weight, bounces once off the floor, settles and
 * plays a slowing telegraph animation, and waits a delay set by difficulty. It then raises a
 * column of explosions straight up from where it sits and removes itself. attackPhase and
 * attackTimer carry the steps across Update calls, and shotCounter counts explosions in the
 * column.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_WhaleCore_Bomb : Boss
    {
        Texture2D spriteSheet;

        //Bouncy Particle animation variables
        float animTimer;
        /// <summary>
        /// Row of the bouncing particle strip, 0 to 7, so each bomb starts on its own random frame.
        /// </summary>
        int animFrameY;

        int attackPhase;
        float attackTimer;

        int shotCounter;

        //Hold last ~1/2 of bounce
        int animSlowCounter = 4;

        public B_WhaleCore_Bomb()
        {
            //SPRITE PROPERTIES
            Width = 110;
            Height = 110;

            // Non-zero weight, with collisions on until the column phase, lets the bomb fall and
            // land.
            weight = 2.5f;
            invincible = true;
            maxHealth = 999;
            damage = 10;

            alwaysUpdate = true;
            blocksBigShots = false;
            collidesWithEntities = false;

        }
        public override int GetDrawOrder()
        {
            return 150;//Shoulda been in front of mist layer, but ok behind the rest of wepons & stuff
        }
        #region IO ---------------------------------------------------------------------
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_whaleCore");
            base.loadContent();
        }
        #endregion ------------------------------------------------------------------------------------------

        #region UPDATE INITIALIZE ----------------------------------------------------
        public override void Initialize()
        {
            attackTimer = 0;
            attackPhase = 0;

            // Random start frame from 0 to 7, since Next excludes 8.
            animFrameY = Game1.RandomNumber.Next(0, 8);
            animTimer = 0.0f;

            ignoreAllCollisions = false;

            base.Initialize();
        }
        public override void Update(float elapsedTimeMilliseconds)
        {
            if (attackPhase == 0)//Fall to ground 
            {
                // Landing counts only while falling faster than 4; touching ground or passing the
                // room floor then sends the bomb back up at speed 16.
                if (velocity.Y > 4.0f)
                {
                    
                    if (OnGround || MaxY > BossRoom_MaxY)//Hit the floor
                    {
                        MIRIZOAudioEngine.PlaySound("Whale Core Bomb Bounce", this.Center);
                        velocity.Y = -16.0f;
                        attackPhase++;
                        attackTimer = 0;
                    }
                }

                //Animate Particle - independent library versions
                animTimer += elapsedTimeMilliseconds;
                if (animTimer >= 62.0f)
                {
                    animFrameY++;
                    if (animFrameY > 7)
                    {
                        animFrameY = 0;
                    }
                    animTimer = 0.0f;
                }
            }
            else if (attackPhase == 1)//Bounce, till back on ground
            {
                // Settles only on the way down, so the upward half of the bounce cannot end the
                // phase early.
                if (velocity.Y > 0)
                {
                    if (OnGround || MaxY > BossRoom_MaxY)//Hit the floor                        
                    {
                        center.Y = MathHelper.Clamp(Center.Y, BossRoom_MinY, BossRoom_MaxY);
                        Velocity = Vector2.Zero;
                        attackPhase++;
                        attackTimer = 0;
                        MIRIZOAudioEngine.PlaySound("Whale Core Bomb Set", this.Center);

                        // Restarts the telegraph on frame 4 with three slowed steps, which phase 2
                        // plays.
                        animSlowCounter = 3;
                        animFrameY = 4;
                        animTimer = 0.0f;
                    }
                }

                //Animate Particle - independent library versions
                animTimer += elapsedTimeMilliseconds;
                if (animTimer >= 62.0f)
                {
                    animFrameY++;
                    if (animFrameY > 7)
                    {
                        animFrameY = 0;
                    }
                    animTimer = 0.0f;
                }
            }
            else if (attackPhase == 2)//Sit, hold out telegraphing, wait on signal
            {
                // Held in place every tick, with Y kept inside the room.
                center.Y = MathHelper.Clamp(Center.Y, BossRoom_MinY, BossRoom_MaxY);
                Velocity = Vector2.Zero;

                attackTimer += elapsedTimeMilliseconds;
                if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_WhaleCore._bombExplodeDelay))
                {
                    shotCounter = 0;
                    // 9999 makes the first explosion go off on the next tick instead of after 24
                    // ms.
                    attackTimer = 9999;
                    attackPhase++;
                }

                //Slow down for 3 ticks
                if (animSlowCounter > 0)
                {
                    // Counter 3 runs the timer at 0.8, 2 at 0.6 and 1 at 0.4, so frame 4 lasts
                    // about 78 ms, 5 about 103 ms and 6 about 155 ms, and the animation then rests
                    // on frame 7.
                    float usingSlow = 0.8f;
                    if (animSlowCounter == 2)
                    {
                        usingSlow = 0.6f;
                    }
                    else if (animSlowCounter == 1)
                    {
                        usingSlow = 0.4f;
                    }

                    animTimer += elapsedTimeMilliseconds * usingSlow;
                    if (animTimer >= 62.0f)
                    {
                        animFrameY++;
                        animSlowCounter--;
                        if (animFrameY > 7)
                        {
                            animFrameY = 0;
                        }
                        animTimer = 0.0f;
                    }
                }
            }
            else//Explode in a column going upward, then go away
            {
                center.Y = MathHelper.Clamp(Center.Y, BossRoom_MinY, BossRoom_MaxY);
                Velocity = Vector2.Zero;
                // Draw checks IgnoreAllCollisions, so the bomb sprite disappears while the
                // explosions play.
                ignoreAllCollisions = true;

                {
                    int delay = 24;

                    attackTimer += elapsedTimeMilliseconds;
                    if (attackTimer >= delay)
                    {


                        bool big = false;
                        if (shotCounter <= 0)//Firs shot is big
                        {
                            big = true;
                        }

                        // One explosion every 24 ms, each 200 units above the last. The first, at
                        // the bomb's centre, is 288 and marked big, and the rest are 224. Example
                        // with a count of 3: offsets 0, -200 and -400 over about 72 ms.
                        EnemyBullet_Explosion splork = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(
                            Center + new Vector2(0, -200 * shotCounter), Vector2.Zero);
                        int size = 224;
                        if (shotCounter == 0)
                        {
                            size = 288;
                        }
                        splork.SetParameters(size, size, 10, big, 1.0f);

                        attackTimer = 0.0f;
                        shotCounter++;
                    }

                    // Checked after any spawn in the same tick, so a count of 0 or 1 still yields
                    // exactly one explosion.
                    if (shotCounter >= MIRIZODifficultyEngine.GetValue(B_WhaleCore._bombExplosionCount))
                    {                       
                        alive = false;
                    }
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }
        /// <summary>
        /// Ends the bomb from any phase with a particle burst at its centre and no explosion
        /// column.
        /// </summary>
        public void KillMe()
        {
            alive = false;
            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center,7, 6.0f, false);
        }
        #endregion ---------------------------------------------------------------------

        #region DRAW ---------------------------------------------------------------------
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (IgnoreAllCollisions == false)
            {
                spriteBatch.Draw(spriteSheet, this.Center, new Rectangle(740,
                    192 + animFrameY * 44, 44, 44), Color.White, 0, new Vector2(22, 22), 4.0f, SpriteEffects.None, 0.0f);
            }

            base.Draw(spriteBatch);
        }
        #endregion ------------------------------------------------------------------------------------------
    }
}
