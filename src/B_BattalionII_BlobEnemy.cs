/*
 * Short-lived blob projectile in the B_BattalionII fight. It reads its health and damage from
 * MIRIZODifficultyEngine both when constructed and again in Initialize. It then counts down a 3000
 * ms life while cycling a four-frame animation. Update kills it when the timer runs out or when it
 * moves past a boss-room edge. Every death goes through die, which spawns particles and plays a
 * sound before the base death; KillMe takes the same path without crediting the player.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_BattalionII_BlobEnemy : Boss
    {
        private Texture2D spriteSheet;
        private float lifeTimer;

        private float animTimer;
        private int animFrameX;

        public B_BattalionII_BlobEnemy()
            : base()
        {
            Width = 62;
            Height = 62;

            maxHealth = MIRIZODifficultyEngine.GetValue(B_BattalionII._blobHealth);
            damage = MIRIZODifficultyEngine.GetValue(B_BattalionII._blobDamage);
            knockback = 20;
            alwaysUpdate = true;
            blocksBigShots = false;

            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        public override int GetDrawOrder()
        {
            return 250;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_battalion");
            base.loadContent();
        }

        public void SetParameters(float weight, int extraUpdates)
        {
            this.weight = weight;
            this.extraUpdates = extraUpdates;
        }

        private int LIFE_DURATION
        {
            get { return 3000; }
        }

        public override void Initialize()
        {
            lifeTimer = LIFE_DURATION;

            // Next has an exclusive upper bound, so the starting frame is 0 to 3, which keeps
            // blobs spawned together out of step.
            animFrameX = Game1.RandomNumber.Next(0, 4);

            maxHealth = MIRIZODifficultyEngine.GetValue(B_BattalionII._blobHealth);
            // Valentine and Plucky get a cap of 48 health: a difficulty value of 60 becomes 48,
            // while 30 stays 30.
            if (Game1.Player is Player_Valentine || Game1.Player is Player_Plucky)
            {
                if (maxHealth > 48)
                {
                    maxHealth = 48;
                }
            }
            damage = MIRIZODifficultyEngine.GetValue(B_BattalionII._blobDamage);

            // Zeroes weight and extraUpdates, overwriting anything passed to SetParameters before
            // Initialize ran.
            SetParameters(0.0f, 0);

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);

            lifeTimer -= elapsedTimeMilliseconds;
            if(lifeTimer <= 0.0f)
            {
                die(false);
                return;
            }

            // Only the edge the blob is heading toward counts, so a blob past BossRoom_MaxX but
            // moving left survives. Unlike the expiry check, this one does not return, so the
            // animation still advances this frame.
            if (
                (Velocity.X > 0.0f && MaxX > BossRoom_MaxX) ||
                (Velocity.X < 0.0f && MinX < BossRoom_MinX) ||
                (Velocity.Y > 0.0f && MaxY > BossRoom_MaxY) ||
                (Velocity.Y < 0.0f && MinY < BossRoom_MinY)
                )
            {
                die(false);
            }

            animTimer += elapsedTimeMilliseconds;
            // Advances one frame every 62 ms and wraps from 3 to 0; time beyond 62 ms is dropped
            // rather than carried over.
            if (animTimer >= 62.0f)
            {
                animFrameX++;
                if (animFrameX > 3)
                {
                    animFrameX = 0;
                }
                animTimer = 0.0f;
            }
        }

        private static void makeDeathParticles(Vector2 center)
        {
            Vector2 velocity = Vector2.Zero;
            // Three particles. Each takes a random vector, flips its X half the time, starts at 24
            // times that vector from the centre and moves at 7 to 13 times it.
            for (int i = 0; i < 3; i++)
            {
                velocity = MIRIZOUtility.GetRandomVector2(30, 120);
                if (MIRIZOUtility.GetRandomBool())
                {
                    velocity.X = velocity.X * -1;
                }
                MIRIZOParticleEngine.GetInstance().MakeParticle(center + (velocity*24.0f), velocity * (float)Game1.RandomNumber.Next(7, 14), 1.25f,
                                                                new Rectangle(670, 30, 30, 30), null, Color.White, 255, 0, 0, 0, Game1.RandomNumber.Next(30, 50) * 0.1f,
                                                                1, Game1.RandomNumber.Next(22, 27), 3, true, 0, -1, true, false);
            }
        }

        protected override void die(bool killedByPlayer = true)
        {
            makeDeathParticles(Center);
            MIRIZOAudioEngine.PlaySound("Small Blob Die", Center, 0.95f, -99, false);
            base.die(killedByPlayer);
        }

        public void KillMe()
        {
            die(false);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Uses a 40x40 cell at x = 400 + 40·frame, centred and drawn at scale 4, so 160 pixels
            // across over a 62-pixel body.
            spriteBatch.Draw(spriteSheet, Center + FlinchVector, new Rectangle(400 + animFrameX*40, 412, 40, 40), Color.White, 0.0f, new Vector2(20.0f), 4.0f, SpriteEffects.None, 0.0f);
            base.Draw(spriteBatch);
        }
    }
}
