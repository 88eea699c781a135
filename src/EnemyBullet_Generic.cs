/*
 * Turns one reusable enemy bullet class into any of nine ball or blast styles, each with its own
 * hitbox, sprite frame, damage, heal amount, draw order and death effect. SetProperties must be
 * called after the entity is made, because Update, Draw, die and the reflect and absorb overrides
 * all branch on the style it stores. The sprite frame is built from textureBounds (the style's
 * frame, shifted by reflect colour) plus animOffset (which of two frames is showing), so
 * SetProperties and Update together decide what Draw shows. Deaths from tile hits play a
 * style-based sound, then die picks particles or an explosion by size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    /// <summary>
    /// Bullet whose look and stats come from a BulletStyle passed to SetProperties, not from the
    /// constructor.
    /// </summary>
    public class EnemyBullet_Generic : EnemyBullet
    {
        #region Fields

        #region Private
        #region State Data
        /// <summary>
        /// Update runs base.Update this many extra times each frame, all with the same elapsed
        /// time.
        /// </summary>
        private int extraUpdates;//additional, extra updates done on the bullet
        /*this is because, since the bullet itself is not a Loop_Entity, it has no extra updates;
         * being shot out of such a weapon, or being set with a constructor to do such a thing, does nothing extra*/
        private BulletStyle preservedBulletStyle;//what bullet style it was created as
        #endregion
        #region Animation
        /// <summary>
        /// Milliseconds since the last animation frame swap; reset to 0 once it passes 50.
        /// </summary>
        private float animTimer;
        #endregion
        #region Texture Stuff
        private Rectangle textureBounds = new Rectangle(0, 0, 0, 0);//this is hacked together so SetProperties() always sets the real value
        private Vector2 textureOrigin = Vector2.Zero;
        /// <summary>
        /// Which of the two side-by-side frames Draw uses, either 0 or 1; starting at 1 means the
        /// first frame drawn is the second frame of the pair.
        /// </summary>
        private int animOffset = 1;
        #endregion
        #endregion

        #endregion

        #region Properties

        #region General
        /// <summary>
        /// Larger bullets get lower values: 570 for the 32 styles, down to 510 for Ball256, with
        /// 540 for any style not listed. For example, Ball64 gives 560, or 558 when its reflect
        /// type matches the player.
        /// </summary>
        public override int GetDrawOrder()
        {
            int DRAW_ORDER = 540;

            if (preservedBulletStyle == BulletStyle.Ball32 || preservedBulletStyle == BulletStyle.Blast32) DRAW_ORDER = 570;
            else if (preservedBulletStyle == BulletStyle.Ball64 || preservedBulletStyle == BulletStyle.Blast64) DRAW_ORDER = 560;
            else if (preservedBulletStyle == BulletStyle.Ball96 || preservedBulletStyle == BulletStyle.Blast96) DRAW_ORDER = 550;
            else if (preservedBulletStyle == BulletStyle.Ball128 || preservedBulletStyle == BulletStyle.Blast128) DRAW_ORDER = 530;
            else if (preservedBulletStyle == BulletStyle.Ball256) DRAW_ORDER = 510;

            if (ReflectType == Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer)) DRAW_ORDER += -2;//appear above other bullets

            return DRAW_ORDER;
        }
        /// <summary>
        /// Only the two 32-size styles return false; every other style, including ones added later,
        /// returns true.
        /// </summary>
        public bool CausesReflectEffect
        {
            get
            {
                if (preservedBulletStyle == BulletStyle.Ball32 || preservedBulletStyle == BulletStyle.Blast32) return false;
                return true;
            }
        }
        public BulletStyle BulletStyle
        {
            get { return preservedBulletStyle; }
        }
        #endregion
        #endregion
        #region Methods

        #region General
        /// <summary>
        /// Fills in hitbox size, sprite frame, frame origin, heal amount and difficulty-scaled
        /// damage for the given style, then stores the reflect type. A style with no case leaves
        /// the earlier size, frame and damage as they were. Calling it again is safe, because each
        /// listed case rebuilds textureBounds from scratch, so the colour shift below does not pile
        /// up.
        /// </summary>
        public void SetProperties(BulletStyle bulletStyle, ReflectType reflectType, int extraUpdates)
        {
            preservedBulletStyle = bulletStyle;
            this.extraUpdates = extraUpdates;

            // The origin is always half the frame's width and height, so the sprite rotates around
            // its middle; blast frames are taller than ball frames of the same size.
            switch (bulletStyle)
            {
                case BulletStyle.Ball32:
                    {
                        this.Width = 24;
                        this.Height = 24;
                        this.textureBounds = new Rectangle(000, 996, 014, 014);
                        this.textureOrigin = new Vector2(007f, 007f);
                        absorbHealAmount = 5;
                        damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Small);
                        break;
                    }
                case BulletStyle.Ball64:
                    {
                        this.Width = 40;
                        this.Height = 40;
                        this.textureBounds = new Rectangle(815, 630, 020, 020);
                        this.textureOrigin = new Vector2(010f, 010f);
                        absorbHealAmount = 5;
                        damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Normal);
                        break;
                    }
                case BulletStyle.Ball96:
                    {
                        this.Width = 60;
                        this.Height = 60;
                        this.textureBounds = new Rectangle(090, 950, 026, 026);
                        this.textureOrigin = new Vector2(013f, 013f);
                        absorbHealAmount = 5;
                        damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Normal);
                        break;
                    }
                case BulletStyle.Ball128:
                    {
                        this.Width = 80;
                        this.Height = 80;
                        this.textureBounds = new Rectangle(638, 700, 034, 034);
                        this.textureOrigin = new Vector2(017f, 017f);
                        absorbHealAmount = 6;
                        damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Large);
                        break;
                    }
                case BulletStyle.Ball256:
                    {
                        this.Width = 168;
                        this.Height = 168;
                        this.textureBounds = new Rectangle(242, 674, 066, 066);
                        this.textureOrigin = new Vector2(033f, 033f);
                        absorbHealAmount = 10;
                        damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Huge);
                        break;
                    }
                case BulletStyle.Blast32:
                    {
                        this.Width = 24;
                        this.Height = 24;
                        this.textureBounds = new Rectangle(000, 976, 014, 020);
                        this.textureOrigin = new Vector2(007f, 010f);
                        absorbHealAmount = 5;
                        damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Small);
                        break;
                    }
                case BulletStyle.Blast64:
                    {
                        this.Width = 40;
                        this.Height = 40;
                        this.textureBounds = new Rectangle(815, 602, 020, 028);
                        this.textureOrigin = new Vector2(010f, 013f);
                        absorbHealAmount = 5;
                        damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Normal);
                        break;
                    }
                case BulletStyle.Blast96:
                    {
                        this.Width = 60;
                        this.Height = 60;
                        this.textureBounds = new Rectangle(090, 976, 026, 038);
                        this.textureOrigin = new Vector2(013f, 018f);
                        absorbHealAmount = 5;
                        damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Normal);
                        break;
                    }
                case BulletStyle.Blast128:
                    {
                        this.Width = 80;
                        this.Height = 80;
                        this.textureBounds = new Rectangle(638, 650, 034, 050);
                        this.textureOrigin = new Vector2(017f, 024f);
                        absorbHealAmount = 6;
                        damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Large);
                        break;
                    }
            }

            // The colour shift must come after the switch so it moves the frame just assigned.
            // Each colour takes two frames side by side (one per animOffset), so Purple skips two
            // widths and Unreflectable skips four. For example, Ball64 Purple moves X from 815 to
            // 855, and the drawn frames are then 855 and 875.
            this.reflectType = reflectType;
            if (ReflectType == ReflectType.Purple) textureBounds.X += textureBounds.Width * 2;
            else if (ReflectType == ReflectType.Unreflectable) textureBounds.X += textureBounds.Width * 4;
        }
        /// <summary>
        /// Spawns a player-owned bullet at this bullet's center, moving along reflectDirection at
        /// 15 times its length and keeping the same style and reflect type. It then lets the base
        /// class finish handling the reflect.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            if (preservedBulletStyle == BulletStyle.Ball256)
            {
                // Ball256 needs the large reflected-bullet class; every other style goes through
                // the normal one.
                PlayerBullet_ReflectedBullet_Large pb = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_ReflectedBullet_Large>(Center, reflectDirection * 15f);
                pb.SetProperties(BulletStyle.Ball256, reflectType);//yes this ball has only one style, otherwise it'd need to be more complicated
                pb.SetOwner(player);//owner
            }
            else
            {
                PlayerBullet_ReflectedBullet pb = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_ReflectedBullet>(Center, reflectDirection * 15f);
                pb.SetProperties(preservedBulletStyle, reflectType);//Set bullet style to what this one was
                pb.SetOwner(player);//owner
            }
            base.WasReflected_Perfect(reflectDirection, player);
        }
        /// <summary>
        /// Swaps animOffset between 0 and 1 about every 50 ms. It then advances the bullet 1 +
        /// extraUpdates times; for example, extraUpdates = 2 makes it move three steps per frame.
        /// The animation is not sped up by the extra updates.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            #region Animation
            animTimer += elapsedTimeMilliseconds;
            // The timer is set back to 0 rather than reduced by 50, so any time past 50 ms is
            // dropped, and each frame lasts slightly over 50 ms.
            if (animTimer > 50)
            {
                animTimer = 0;
                animOffset++;
                if (animOffset > 1) animOffset = 0;
            }
            #endregion

            base.Update(elapsedTimeMilliseconds);
            for (int loop = 0; loop < extraUpdates; ++loop) base.Update(elapsedTimeMilliseconds);//additional updates
        }

        /// <summary>
        /// Picks the break sound by size: Ball256 makes no sound, the 128 styles use the big break
        /// sound, and every other style uses the normal one.
        /// </summary>
        private void playDeathSFX()
        {
            if (preservedBulletStyle == BulletStyle.Ball256)
            {
                //silent for now
            }
            else if (preservedBulletStyle == BulletStyle.Ball128 || preservedBulletStyle == BulletStyle.Blast128)
            {
                MIRIZOAudioEngine.PlaySound("Bullet Break Big", Center, 1);
            }
            else
            {
                MIRIZOAudioEngine.PlaySound("Bullet Break", Center, 1);
            }
        }
        /// <summary>
        /// Each of the four tile-hit handlers plays the break sound first and then hands off to the
        /// base handler.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            playDeathSFX();
            base.onTileCollision_Ceiling(adjVector, tileNumber);
        }
        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            playDeathSFX();
            base.onTileCollision_Floor(adjVector, tileNumber);
        }
        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            playDeathSFX();
            base.onTileCollision_LeftSide(adjVector, tileNumber);
        }
        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            playDeathSFX();
            base.onTileCollision_RightSide(adjVector, tileNumber);
        }

        /// <summary>
        /// Picks a death effect by style before base.die runs. The 32 styles make one animated
        /// burst, the 64 styles add two small bouncing pieces, and the 96 and 128 styles make a
        /// larger burst (the 128 styles also get pieces). Ball256, and any style not matched,
        /// spawns an explosion entity instead.
        /// </summary>
        protected override void die()
        {

            #region Particle Effect
            // 0 for yellow, 1 for purple and 2 for blue. This index moves the particle source
            // frames down or across by one frame size per colour, for example 24 px down for the
            // small burst.
            int colour = 0;//this is used to offset further below
            Color particleColour = new Color(255, 244, 126);//yellow (default)
            if (ReflectType == ReflectType.Purple)
            {
                colour = 1;
                particleColour = new Color(255, 126, 233);//purple
            }
            else if (ReflectType == ReflectType.Unreflectable)
            {
                colour = 2;
                particleColour = new Color(054, 255, 224);//blue
            }

            // The burst's position is jittered by up to 8 px on each axis around the center, and
            // it is rotated to match the direction of travel.
            if (preservedBulletStyle == BulletStyle.Ball32 || preservedBulletStyle == BulletStyle.Blast32)
            {
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    Center + new Vector2(Game1.RandomNumber.Next(-16 / 2, 16 / 2), Game1.RandomNumber.Next(-16 / 2, 16 / 2)),
                    Vector2.Zero,
                    0, new Rectangle(240, 286 + (24 * colour), 24, 24), null, Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0, 4, 1, 20, 5, true, 0, -1);
                //animated bullet
            }
            else if (preservedBulletStyle == BulletStyle.Ball64 || preservedBulletStyle == BulletStyle.Blast64)
            {
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    Center + new Vector2(Game1.RandomNumber.Next(-16 / 2, 16 / 2), Game1.RandomNumber.Next(-16 / 2, 16 / 2)),
                    Vector2.Zero,
                    0, new Rectangle(240, 286 + (24 * colour), 24, 24), null, Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0, 4, 1, 20, 5, true, 0, -1);
                //animated bullet
                for (int loop = 0; loop < 2; ++loop)
                {
                    // The same random direction sets both where each piece starts (24 px out) and
                    // where it flies, so pieces move outward from the center.
                    Vector2 randVect = MIRIZOUtility.GetRandomVector2();
                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                        Center + randVect * 24,
                        randVect * 4, 0,
                        new Rectangle(180 + (48 * colour), 586, 12, 12), null, Color.White, 255, 0, 0, 0, 4, 1, 24, 3, true, 18, -1);
                    //little pieces bouncing off
                }
            }
            else if (preservedBulletStyle == BulletStyle.Ball128 || preservedBulletStyle == BulletStyle.Ball96 || preservedBulletStyle == BulletStyle.Blast128 || preservedBulletStyle == BulletStyle.Blast96)
            {
                // Larger bursts use a 40 px source frame and up to 12 px of position jitter.
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    Center + new Vector2(Game1.RandomNumber.Next(-24 / 2, 24 / 2), Game1.RandomNumber.Next(-24 / 2, 24 / 2)),
                    Vector2.Zero,
                    0, new Rectangle(000, 284 + (40 * colour), 40, 40), null, Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0, 4, 1, 24, 5, true, 0, -1);
                //animated bullet
                if (preservedBulletStyle == BulletStyle.Ball128 || preservedBulletStyle == BulletStyle.Blast128)
                {
                    for (int loop = 0; loop < 2; ++loop)
                    {
                        Vector2 randVect = MIRIZOUtility.GetRandomVector2();
                        MIRIZOParticleEngine.GetInstance().MakeParticle(
                            Center + randVect * 24,
                            randVect * 2, 0,
                            new Rectangle(000, 156, 18, 18), null, particleColour, 255, 0, MIRIZOUtility.Vector2ToRadians(randVect), 0, 4, 1, 30, 7, true, 18, -1, false, false);
                        //little pieces bouncing off
                        MIRIZOParticleEngine.GetInstance().MakeParticle(
                            Center + randVect * 24,
                            randVect * 2, 0,
                            new Rectangle(156, 174, 18, 18), null, Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(randVect), 0, 4, 1, 30, 5, true, 18, -1, false, false);
                        //little pieces bouncing off
                    }
                }
            }
            else//default for the remaining bullets: an explosion
            {
                // The explosion entity takes over damage for Ball256, since its SetParameters call
                // passes 10 and a true flag.
                EnemyBullet_Explosion exp = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(Center, Vector2.Zero);
                exp.SetParameters(224, 224, 10, true);
            }
            #endregion
            base.die();
        }
        /// <summary>
        /// Ball256 spawns its own absorb particle and skips base.WasAbsorbed entirely. Every other
        /// style uses the base absorb behaviour.
        /// </summary>
        public override void WasAbsorbed()
        {
            if (this.preservedBulletStyle == BulletStyle.Ball256)
            {
                // The colour index is ordered differently from the reflect type checks: yellow is
                // 0, purple (the default) is 1 and unreflectable is 2. Each step moves 58 px down
                // in the particle frame.
                int colour = 1;
                if (ReflectType == ReflectType.Yellow) colour = 0;
                else if (ReflectType == ReflectType.Unreflectable) colour = 2;

                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    MIRIZOUtility.SafeNormalize(Velocity) * 32 + Center,
                    MIRIZOUtility.SafeNormalize(Velocity),
                    0,
                    new Rectangle(790, 88 + (58 * colour), 58, 58), new Vector2(29, 29),
                    Color.White,
                    255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0, 4, 1, 24, 3, true, 0, -1);
                // Setting alive directly, instead of calling die, means no death particles, sound
                // or explosion follow the absorb.
                this.alive = false;
            }
            else
            {
                base.WasAbsorbed();
            }
        }
        #endregion
        #region Drawing

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draws the current animation frame, rotated to the direction of travel and scaled 4
            // times. For example, Ball64's 20 px frame appears 80 px wide, about twice its 40 px
            // hitbox.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                            this.Center,
                            new Rectangle(textureBounds.X + (animOffset * textureBounds.Width), textureBounds.Y, textureBounds.Width, textureBounds.Height),
                            Color.White,
                            MIRIZOUtility.Vector2ToRadians(Velocity),
                            textureOrigin,
                            4f, SpriteEffects.None, 0f);
            base.Draw(spriteBatch);
        }
        #endregion
        #endregion
    }
}
