/*
 * Shows one target marker for the background attack and turns it into an explosion on command.
 * Phase 0 draws a four-piece reticle that closes in, and phase 1 holds it and reports
 * IsReadyToFire. Fire moves it to a short random wait at small size, and the final phase grows the
 * missile to full size, kills it and spawns an EnemyBullet_Explosion at its centre. The attacking
 * craft polls IsReadyToFire on every active missile and calls Fire on all of them at once.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_WhaleCore_BGMissile : Boss
    {
        Texture2D spriteSheet;

        /// <summary>
        /// Distance the reticle pieces start from the centre, eased to 0 in phase 0; the draw
        /// origin adds it to 32.
        /// </summary>
        float reticleOffset = 32.0f;

        /// <summary>
        /// 0 reticle closing, 1 holding, 2 random wait, anything higher growing to explode.
        /// </summary>
        int attackPhase;
        float attackTimer;

        //the explosion bullet this becomes will take girth from this object's scale
        float scale = 4.0f;

        //"Loading" cursor spinny animiation variables
        float reticleAlpha;
        float reticleAnimTimer;
        int reticleFrameY;

        //Spinning slightly animation variables    
        float missileAnimTimer;
        int missileFrameX;


        public B_WhaleCore_BGMissile()
        {
            //SPRITE PROPERTIES
            Width = 96;
            Height = 96;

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
            // Drawn far in front while it is only a reticle, then dropped to a lower layer once it
            // becomes a missile.
            if (attackPhase <= 1)
            {
                return 9000;//Telegraphing target reticle in front of player
            }
            else
            {
                return 150;
            }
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
            attackPhase = 0;
            attackTimer = 0.0f;

            reticleOffset = 32.0f;
            reticleAlpha = 0;

            // Starts at the minimum through the clamped setter, replacing the field default of 4.
            Scale = SCALE_MIN;

            reticleFrameY = 0;

            missileFrameX = 0;

            base.Initialize();
        }
        public bool IsReadyToFire
        {
            get
            {
                // True only while the telegraph is held; earlier markers are still closing in and
                // later ones have already fired.
                if (attackPhase == 1)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Ignored unless the marker is holding, so a second call cannot restart it.
        /// </summary>
        public void Fire()
        {
            if (IsReadyToFire == false)
            {
                return;
            }

            attackPhase = 2;

            // The negative start gives each missile its own delay: Next(0, 125) yields 0 to 124,
            // so phase 2 lasts 100 to 224 ms and a volley goes off staggered.
            attackTimer = - Game1.RandomNumber.Next(0, 100 + 1 + 24);
        }
        public override void Update(float elapsedTimeMilliseconds)
        {
            if (attackPhase == 0)//Make 4 targetting lines
            {
                // Timer is 0 on entry, so the appear sound plays once; setting it to 1 blocks
                // repeats.
                if (attackTimer <= 0)
                {
                    attackTimer = 1;
                    MIRIZOAudioEngine.PlaySound("Semi Core Aim Appear", Center);
                }
                reticleAlpha = MathHelper.Clamp(reticleAlpha + 16 * MIRIZOTimeEngine.TimeSpeed, 0, 255);
                // The offset shrinks by 15% of the remaining gap per tick, and snapping at 0.5
                // ends the phase; from 32 at time speed 1 that takes 26 ticks, while alpha is
                // already full after 16.
                reticleOffset = MathHelper.Lerp(reticleOffset, 0.0f, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                if (reticleOffset <= 0.5f)
                {
                    reticleOffset = 0.0f;
                    reticleAlpha = 255;
                    attackPhase++;
                    attackTimer = 9999;
                }
            }
            else if (attackPhase == 1)//Hold telegraph until 'given signal'
            {
            }
            else if (attackPhase == 2)//Render at small scale
            {
                Scale = SCALE_MIN;

                attackTimer += elapsedTimeMilliseconds;
                if (attackTimer >= 100.0f)
                {                
                    attackPhase++;
                    attackTimer = 0.0f;
                }
            }
            else//Expand
            {
                // Grows 0.15 per tick through the clamped setter, so going from 1 to 4 takes 20
                // ticks at time speed 1; at full size the missile dies and spawns its explosion in
                // its place.
                Scale += 0.15f * MIRIZOTimeEngine.TimeSpeed;

                if (Scale >= SCALE_MAX)
                {
                    this.die(false);

                    EnemyBullet_Explosion explosion = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(this.Center, Vector2.Zero);

                    explosion.SetParameters(320, 320, 10, true, 1.0f);
                }
            }

            base.Update(elapsedTimeMilliseconds);

            //Animate missile - independent library versions
            reticleAnimTimer += elapsedTimeMilliseconds;
            // Reticle rows alternate every 200 ms and missile columns cycle through three every 20
            // ms, both in every phase.
            if (reticleAnimTimer >= 200.0f)
            {
                reticleFrameY++;
                if (reticleFrameY > 1)
                {
                    reticleFrameY = 0;
                }
                reticleAnimTimer = 0.0f;
            }

            missileAnimTimer += elapsedTimeMilliseconds;
            if (missileAnimTimer >= 20.0f)
            {
                missileFrameX++;
                if (missileFrameX > 2)
                {
                    missileFrameX = 0;
                }
                missileAnimTimer = 0.0f;
            }
        }
        public void KillMe()
        {
            alive = false;
        }
        #endregion ---------------------------------------------------------------------

        #region SIZING and COLORING ------------------------------------------------------
        float SCALE_MIN { get { return 1.0f; } }
        float SCALE_MAX { get { return 4.0f; } }

        /// <summary>
        /// Brightness follows ScaledAmount = (Scale - 1) / 3; at scale 2.5 that is 0.5, giving 175
        /// on the 96 to 255 range.
        /// </summary>
        float BRIGHTNESS_MIN { get { return 96.0f; } }
        float BRIGHTNESS_MAX { get { return 255.0f; } }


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
                return new Color((byte)drawBrightness, (byte)drawBrightness, (byte)drawBrightness);
            }
        }
        #endregion ------------------------------------------------------------------------------------------

        #region DRAW ---------------------------------------------------------------------
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (attackPhase <= 1)
            {
                // Four copies of the same 32 by 32 piece at 0, 90, 180 and 270 degrees form the
                // reticle. The origin lies past the piece's corner by reticleOffset, so at scale 4
                // each piece sits offset times 4 pixels out from the centre along its diagonal,
                // and all four meet when the offset reaches 0.
                spriteBatch.Draw(spriteSheet, this.Center, new Rectangle(474,
                  64 + reticleFrameY * 32, 32, 32), new Color(255, 255, 255, (int)reticleAlpha), 0, new Vector2(32 + reticleOffset), 4.0f, SpriteEffects.None, 0.0f);
                spriteBatch.Draw(spriteSheet, this.Center, new Rectangle(474,
                  64 + reticleFrameY * 32, 32, 32), new Color(255, 255, 255, (int)reticleAlpha), MathHelper.ToRadians(90), new Vector2(32 + reticleOffset), 4.0f, SpriteEffects.None, 0.0f);

                spriteBatch.Draw(spriteSheet, this.Center, new Rectangle(474,
                  64 + reticleFrameY * 32, 32, 32), new Color(255, 255, 255, (int)reticleAlpha), MathHelper.ToRadians(180), new Vector2(32 + reticleOffset), 4.0f, SpriteEffects.None, 0.0f);
                spriteBatch.Draw(spriteSheet, this.Center, new Rectangle(474,
                  64 + reticleFrameY * 32, 32, 32), new Color(255, 255, 255, (int)reticleAlpha), MathHelper.ToRadians(270), new Vector2(32 + reticleOffset), 4.0f, SpriteEffects.None, 0.0f);
            }
            else if (attackPhase >= 2)
            {
                // Drawn from phase 2 on, so the marker shows at small scale during its random
                // wait.
                spriteBatch.Draw(spriteSheet, this.Center, new Rectangle(170 + (missileFrameX * 30),
                352, 30, 30), DrawColor, 0, new Vector2(15, 15), Scale, SpriteEffects.None, 0.0f);
            }

            base.Draw(spriteBatch);
        }
        #endregion ------------------------------------------------------------------------------------------
    }
}
