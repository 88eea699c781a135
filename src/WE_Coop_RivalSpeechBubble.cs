/*
 * A temporary speech bubble pinned at a fixed offset from a WE_Coop_SemiCore. It follows its
 * parent while the parent lives, fades and scales in over a 1600 ms life, then fades out and
 * removes itself. Initialize clears the parent and outcome, so SetParameters must be called after
 * it. The outcome flag chooses the success or failure frames and disables the shake for success.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class WE_Coop_RivalSpeechBubble : WorldEntity
    {
        //content
        Texture2D spriteSheet;

        //parent values
        WE_Coop_SemiCore parent;
        bool isSuccessful;

        //anim
        int animFrameX;
        float animTimer;

        //draw values
        float drawScale;
        float drawAlpha;
        float lifeTimer;

        //shake
        Vector2 desiredShakeVector = Vector2.Zero;
        Vector2 shakeVector = Vector2.Zero;
        float shakeIntensity;

        //constructor
        public WE_Coop_RivalSpeechBubble():base()
        {
            Width = 128;
            Height = 128;
            weight = 0;
            blocksPlayer = false;
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }

        //GetDrawOrder
        public override int GetDrawOrder()
        {
            // The draw order value of -7500 sets where the bubble falls among other entities.
            return -7500;
        }

        //load content
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_semiCore");
            base.loadContent();
        }

        //calculated
        Vector2 offsetFromParent
        {
            get
            {
                // The offset is (64, -104) scaled by the 4× sprite scale, giving (256, -416).
                return new Vector2(64, -104) * 4;
            }
        }

        //SetParameters
        public void SetParameters(WE_Coop_SemiCore parent, bool isSuccessful)
        {
            this.parent = parent;
            center = parent.Center + offsetFromParent;
            this.isSuccessful = isSuccessful;
        }

        //LIFE_TIME
        int LIFE_TIME
        {
            get
            {
                return 1600;
            }
        }

        //init
        public override void Initialize()
        {
            parent = null;
            isSuccessful = false;

            drawScale = 0;
            drawAlpha = 0;
            lifeTimer = LIFE_TIME;
            // The bubble starts with a large shake intensity: each axis is a random value in
            // [-0.5, 0.5) times this, so the first offsets reach up to about 128 px.
            shakeIntensity = 256;
            base.Initialize();
        }

        //update
        public override void Update(float elapsedTimeMilliseconds)
        {
            if (parent != null)
            {
                // Once the parent dies, the bubble stays at its last position and finishes its own
                // lifetime.
                if (parent.Alive)
                {
                    center = parent.Center + offsetFromParent;
                }
            }

            lifeTimer -= elapsedTimeMilliseconds;
            if (lifeTimer >= 0)
            {
                // While life remains, alpha rises by 20 per update up to 255, about 13 updates at
                // TimeSpeed 1, and scale eases toward 4.
                drawAlpha = MathHelper.Clamp(drawAlpha + (20 * MIRIZOTimeEngine.TimeSpeed), 0, 255);
                drawScale = MathHelper.Lerp(drawScale, 4, 0.3f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                // After expiry, alpha falls 12 per update. From 255 it takes about 22 updates,
                // then the bubble dies and returns before animating or updating further.
                drawAlpha -= (12 * MIRIZOTimeEngine.TimeSpeed);
                if (drawAlpha <= 0)
                {
                    drawAlpha = 0;
                    alive = false;
                    return;
                }
            }

            animTimer += elapsedTimeMilliseconds;
            // The bubble loops three frames at 62 ms each.
            if (animTimer >= 62)
            {
                animFrameX++;
                if (animFrameX > 2)
                {
                    animFrameX = 0;
                }
                animTimer = 0;
            }

            //super
            base.Update(elapsedTimeMilliseconds);

            //shake
            if (isSuccessful)
            {
                // A successful bubble holds intensity at zero, so it never shakes.
                shakeIntensity = 0;
            }

            desiredShakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            desiredShakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            desiredShakeVector *= shakeIntensity;
            // The shake is smoothed by lerping 80% toward a new random offset each update, while
            // the intensity decays by 5%.
            shakeVector = Vector2.Lerp(shakeVector, desiredShakeVector, 0.8f * MIRIZOTimeEngine.TimeSpeed);
            shakeIntensity = MathHelper.Lerp(shakeIntensity, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed);
        }

        //draw
        public override void Draw(SpriteBatch spriteBatch)
        {
            int mO = 0;
            if (!isSuccessful)
            {
                // The failure frames start 372 px in, which is three 124 px frames past the
                // success set.
                mO = 372;
            }

            // The origin 3,61 sits near the frame's lower-left corner, so the bubble grows and
            // sits outward from that point.
            spriteBatch.Draw(spriteSheet,
                Center+ shakeVector,
                new Rectangle(mO + animFrameX * 124, 620, 124, 64),
                new Color(255, 255, 255, (int)drawAlpha),
                0,
                new Vector2(3, 61),
                drawScale,
                SpriteEffects.None,
                0);

            base.Draw(spriteBatch);
        }
    }
}
