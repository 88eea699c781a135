/*
 * A barrel-sitting enemy that wakes once a player comes within SIGHT_RADIUS and then rolls
 * E_ManorBarrel entities forward. It only throws while its target is on the side it faces. Update
 * runs the wake check until the enemy is active, then a cooldown timer that throws when it runs
 * out and the target is in front. Each throw also starts a short throw pose that Draw shows. Draw
 * layers the kitty frame over a fixed barrel sprite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Kitty sitting on a barrel. Once a player comes near it rolls barrels (E_ManorBarrel) the
    /// way it faces, one every cooldown, while the player is on that side.
    /// </summary>
    public class E_ManorBarrelKitty : EndlessEnemy
    {
        /// <summary>
        /// Health of the barrels it throws, read through MIRIZODifficultyEngine.GetValue.
        /// </summary>
        public static int[] _barrelHealth = new int[] { 2, 3, 3, 4 };

        /// <summary>
        /// Milliseconds between throws, one of four values picked by
        /// MIRIZODifficultyEngine.GetValue; Update resets the timer to it after each throw.
        /// </summary>
        int[] _throwCooldown = new int[] { 2600, 2200, 1900, 1600 };
        /// <summary>
        /// Horizontal speed of each thrown barrel; throwBarrel gives it the sign of the facing.
        /// </summary>
        int[] _barrelSpeed = new int[] { 7, 8, 9, 10 };

        bool isFacingRight;
        bool isActive;
        float throwTimer;
        float animTimer;
        int animFrameX;

        public E_ManorBarrelKitty()
        {
            Width = 96;
            Height = 104;
            weight = 2f;
            maxHealth = 10;
            damage = 10;
            knockback = 12;
            pointWorth = PointWorth_EnemyMedium;
            collidesWithTiles = true;
        }

        public override int GetDrawOrder()
        {
            return 590;
        }

        public override void Initialize()
        {
            ReflectType = ReflectType.Unreflectable;
            isFacingRight = false;
            isActive = false;
            // The first throw can come no sooner than 600 ms after waking, since the timer only
            // counts down once active.
            throwTimer = 600;
            base.Initialize();
        }

        /// <summary>
        /// Initialize resets the facing to left, so a facing set here only holds if this is called
        /// after Initialize.
        /// </summary>
        public void SetParameters(bool isFacingRight)
        {
            this.isFacingRight = isFacingRight;
        }

        /// <summary>
        /// With a 1920-pixel-wide view this is 1056 pixels, measured centre to centre.
        /// </summary>
        protected float SIGHT_RADIUS => Game1.Camera.ViewArea.Width * 0.55f;

        bool playerInFront
        {
            get
            {
                if (isFacingRight) return PlayerTarget.Center.X > Center.X;
                return PlayerTarget.Center.X < Center.X;
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Waking is one-way; nothing here sets isActive back to false.
            if (!isActive)
            {
                if ((Game1.Player.Center - Center).Length() < SIGHT_RADIUS)
                {
                    isActive = true;
                    SetPlayerTarget(Game1.Player);
                }
                // Player two is checked second, so when both players are in range the target ends
                // up being player two.
                if (Game1.IsCoop) if ((Game1.PlayerTwo.Center - Center).Length() < SIGHT_RADIUS)
                    {
                        isActive = true;
                        SetPlayerTarget(Game1.PlayerTwo);
                    }
            }
            else
            {
                // The timer keeps falling below zero while the target is behind. The throw then
                // comes on the first update the target is back in front.
                throwTimer -= elapsedTimeMilliseconds;
                if (throwTimer <= 0 && playerInFront)
                {
                    throwBarrel();
                    throwTimer = MIRIZODifficultyEngine.GetValue(_throwCooldown);
                    animFrameX = 1;
                    animTimer = 0;
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // The throw pose holds for a moment, then it sits back down.
            if (animFrameX > 0)
            {
                animTimer += elapsedTimeMilliseconds;
                if (animTimer >= 250)
                {
                    animFrameX = 0;
                    animTimer = 0;
                }
            }
        }

        private void throwBarrel()
        {
            float dir = isFacingRight ? 1 : -1;
            // The barrel appears 96 pixels ahead of the centre and 24 above it, moving forward
            // with an upward push of 4, since negative Y is up in screen space.
            MIRIZOEntityEngine.MakeGenericEntity<E_ManorBarrel>(Center + new Vector2(dir * 96, -24), new Vector2(dir * MIRIZODifficultyEngine.GetValue(_barrelSpeed), -4));
            MIRIZOAudioEngine.PlaySound("Barrel hit ground", Center, 0.6f);
        }

        protected override void die(bool killedByPlayer = true)
        {
            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 1, 4);
            MIRIZOAudioEngine.PlaySound("Barrel break", Center);
            base.die(killedByPlayer);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Only the kitty layer flips with the facing; the barrel layer is always drawn
            // unflipped.
            SpriteEffects effects = isFacingRight ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
            // The barrel it sits on, then the kitty on top.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center + FlinchVector + new Vector2(0, 24), new Rectangle(718, 938, 42, 42), Color.White, 0f, new Vector2(21, 21), 3, SpriteEffects.None, 0);
            // The frame column is animFrameX * 40 on the row at 9 * 44 = 396. Column 1 is the
            // throw pose set in Update, scaled 3 times and raised 40 pixels above the centre.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center + FlinchVector + new Vector2(0, -40), new Rectangle(animFrameX * 40, 9 * 44, 40, 40), Color.White, 0f, new Vector2(20f, 25f), 3f, effects, 0);
            base.Draw(spriteBatch);
        }
    }
}
