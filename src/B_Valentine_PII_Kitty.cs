/*
 * A spinning, floating kitty that is invincible and passes through tiles, and whose size decides
 * whether it collides at all. DrawScale is clamped to 3.25–4 and drives three things: draw order
 * (behind the player below 3.9), collision (off at 3.95 or less) and a grey tint that brightens
 * from 96 to 255. Initialize randomises frame, angle and flip and resets the kitty to its smallest
 * scale. Each Update animates, drifts, spins and pulses a glow layer, which Draw paints behind the
 * sprite.
 */
namespace Bleed_II
{
    public class B_Valentine_PII_Kitty : Boss
    {
        protected Microsoft.Xna.Framework.Graphics.Texture2D spriteSheet;
        Microsoft.Xna.Framework.Graphics.SpriteEffects spriteEffects;
        float rotationRad;
        /// <summary>
        /// Starts at 4, but Initialize resets it through DrawScale to 3.25, so a fresh kitty begins
        /// small, dim and not colliding.
        /// </summary>
        float drawScale = 4f;
        /// <summary>
        /// Raw size of the glow layer. Update keeps it pulsing between about 4.1 and 4.5, and
        /// PosessedEffectScale shrinks it in step with DrawScale.
        /// </summary>
        float posessedEffectScale = 4f;
        public B_Valentine_PII_Kitty()
        {
            Width = 72; //Technically kind of a hitbox
            Height = 72;
            alwaysUpdate = true;
            invincible = true;
            collidesWithTiles = false; //Just dies when it hits the floor
            damage = 10;
        }
        public override int GetDrawOrder()
        {
            // Between 3.9 and 3.95 the kitty already draws in front of the player while Update
            // still keeps its collisions off.
            if (drawScale < 3.9f) //Kinda flexible
            {
                return (int)DrawOrder.AfterPlayer; //Should draw behind the player - disappears into the abyss
            }
            return (int)DrawOrder.BeforeBoss;
        }
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load
                <Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Bosses/6_valentine");
            base.loadContent();
        }
        public override void Initialize()
        {
            animFrameX = Game1.RandomNumber.Next(0, 3);
            animTimer = 0;

            //Spinning + scaling
            rotationRad = Microsoft.Xna.Framework.MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
            spriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects.None;
            // The flip also picks the spin direction in Update: unflipped kitties lower
            // rotationRad each update and flipped ones raise it.
            if (MIRIZOUtility.GetRandomBool())
            {
                spriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally;
            }
            DrawScale = SCALE_MIN;
            base.Initialize();
        }
        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);

            #region Animation
            animTimer += elapsedTimeMilliseconds;
            // Time-based frame step: three frames at 62 ms each. The timer resets to 0 rather than
            // subtracting 62, so any overshoot is dropped.
            if (animTimer >= 62)
            {
                animFrameX++;
                if (animFrameX > 2)
                {
                    animFrameX = 0;
                }
                animTimer = 0;
            }
            // Eases 3.5% of the remaining gap per update (times TimeSpeed) toward a random target,
            // and picks a new target of 14 times a random vector once within 7 px, so the drift
            // never settles.
            floatOffset = Microsoft.Xna.Framework.Vector2.Lerp(floatOffset, targetFloatOffset, 0.035f * MIRIZOTimeEngine.TimeSpeed);
            Microsoft.Xna.Framework.Vector2 difference = floatOffset - targetFloatOffset;
            if (difference.Length() <= 7f)
            {
                targetFloatOffset = MIRIZOUtility.GetRandomVector2() * 14f;
            }
            #endregion
            #region Scaling + Spinning
            if (spriteEffects == Microsoft.Xna.Framework.Graphics.SpriteEffects.None)
            {
                rotationRad -= Microsoft.Xna.Framework.MathHelper.ToRadians(1f) * MIRIZOTimeEngine.TimeSpeed; //One full revolution every 6s
            }
            else
            {
                rotationRad += Microsoft.Xna.Framework.MathHelper.ToRadians(1f) * MIRIZOTimeEngine.TimeSpeed;
            }

            // Glow pulse: at TimeSpeed 1 the 0.5 excess above 4 shrinks 15% per update (4.5,
            // 4.425, 4.361...), and after about ten updates it reaches 4.1 or less and snaps back
            // to 4.5. On the first update the field is exactly 4, so it snaps at once.
            posessedEffectScale = Microsoft.Xna.Framework.MathHelper.Lerp(posessedEffectScale, SCALE_MAX, 0.15f * MIRIZOTimeEngine.TimeSpeed);
            if (posessedEffectScale <= SCALE_MAX + 0.1f)
            {
                posessedEffectScale = SCALE_MAX + 0.5f; //POSESSED
            }

            if (DrawScale <= 3.95f)
            {
                ignoreAllCollisions = true; //Can't hit you when it's scaled down. Nothing fancy
            }
            else
            {
                ignoreAllCollisions = false; //GET THE PLAYER TURNIP
            }
            #endregion
        }
        /// <summary>
        /// Ends the kitty by clearing alive after the outro death particles, without going through
        /// die.
        /// </summary>
        public void KillMe()
        {
            E_Kitty_Outro.MakeDeathParticles(Center);
            alive = false;
        }
        #region Scaling
        public float SCALE_MIN
        {
            get
            { 
                return 3.25f;
            }
        }
        public float SCALE_MAX
        {
            get
            {
                return 4.0f;
            }
        }
        float BRIGHTNESS_MIN
        {
            get
            {
                return 96;
            }
        }
        float BRIGHTNESS_MAX
        {
            get
            {
                return 255;
            }
        }
        public float DrawScale
        {
            get
            {
                return drawScale;
            }
            set
            {
                drawScale = Microsoft.Xna.Framework.MathHelper.Clamp(value, SCALE_MIN, SCALE_MAX);
            }
        }
        /// <summary>
        /// Example: DrawScale 3.625 gives (3.625 - 3.25) / 0.75 = 0.5; since DrawScale is clamped
        /// this stays within 0 to 1.
        /// </summary>
        float ScaledAmount  //Morph value between scale_min/scale_max
        {
            get
            {
                return (DrawScale - SCALE_MIN) / (SCALE_MAX - SCALE_MIN);
            }
        }
        float drawBrightness
        {
            get
            {
                // Continuing the example, 0.5 maps to 96 + 0.5 × 159 = 175.5, which DrawColor
                // truncates to 175.
                return Microsoft.Xna.Framework.MathHelper.Lerp(BRIGHTNESS_MIN, BRIGHTNESS_MAX, Microsoft.Xna.Framework.MathHelper.Clamp(ScaledAmount, 0.0f, 1.0f));
            }
        }
        Microsoft.Xna.Framework.Color DrawColor
        {
            get
            {
                // Equal red, green and blue make a grey tint, so the sprite darkens as it shrinks
                // and shows full colour only at scale 4.
                return new Microsoft.Xna.Framework.Color((byte)drawBrightness, (byte)drawBrightness, (byte)drawBrightness);
            }
        }
        float PosessedEffectScale
        {
            get
            {
                // Example: a raw 4.5 at DrawScale 3.25 draws at 4.5 × 0.8125 ≈ 3.66.
                return posessedEffectScale * (DrawScale / SCALE_MAX);
            }
        }
        #endregion
        #region Centers
        Microsoft.Xna.Framework.Vector2 drawCenter
        {
            get
            {
                return Center + FlinchVector + ShakeVector + floatOffset;
            }
        }
        #endregion
        #region Floating
        Microsoft.Xna.Framework.Vector2 floatOffset = Microsoft.Xna.Framework.Vector2.Zero;
        Microsoft.Xna.Framework.Vector2 targetFloatOffset = Microsoft.Xna.Framework.Vector2.Zero;
        float animTimer = 0;
        int animFrameX = 0;
        #endregion
        public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch)
        {
            #region Posessed Effect (Back)
            // The glow is drawn first so the regular sprite covers it. Both layers share frame,
            // rotation, flip and the (24, 24) pivot, and frames step 48 px across the sheet.
            spriteBatch.Draw(spriteSheet, drawCenter,
               new Microsoft.Xna.Framework.Rectangle?(new Microsoft.Xna.Framework.Rectangle
                   (478 + (animFrameX * 48), 637, 48, 44)),
                   DrawColor, rotationRad, new Microsoft.Xna.Framework.Vector2(24f, 24f), PosessedEffectScale, spriteEffects, 0f);
            #endregion

            #region Sprites
            spriteBatch.Draw(spriteSheet, drawCenter,
              new Microsoft.Xna.Framework.Rectangle?(new Microsoft.Xna.Framework.Rectangle
                  (256 + (animFrameX * 48), 545, 48, 44)),
                  DrawColor, rotationRad, new Microsoft.Xna.Framework.Vector2(24f, 24f), DrawScale, spriteEffects, 0f);
            #endregion
            base.Draw(spriteBatch);
        }
    }
}
