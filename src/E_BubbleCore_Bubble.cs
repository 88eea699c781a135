using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#if DEBUG
using Microsoft.Xna.Framework.Input;
#endif

namespace Bleed_II
{
    public class E_BubbleCore_Bubble : Enemy
    {
        float burstTimer = 0.0f;

        const int BURST_WARNING = 400;

        /// <summary>
        /// In the constructor, the values of the object are set. This MUST be called by any subclasses.
        /// </summary>
        public E_BubbleCore_Bubble()
            : base()
        {
            Width = 80;
            Height = 80;

            weight = 0;

            maxHealth = 8;
            damage = 5;

            alwaysUpdate = true;

            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        /// <summary>
        /// Bring the entity to it's default state. Subclasses should call this themselves.
        /// </summary>
        public override void Initialize()
        {
            burstTimer = 0;

            base.Initialize();
        }

        /// <summary>
        /// Update is called every frame. This is where you want to put any AI, movement checks, etc.
        /// </summary>
        /// <param name="elapsedTimeMilliseconds">How long has passed since the last update, in milliseconds.</param>
        public override void Update(float elapsedTimeMilliseconds)
        {
            Velocity += ((Velocity * 0.95f) - Velocity) * MIRIZOTimeEngine.TimeSpeed;

            // Process Burst
            if (burstTimer > 0)
            {
                burstTimer -= elapsedTimeMilliseconds;

                if (burstTimer <= 0)
                {
                    FireBullet(Center, Game1.Player.Center, true, Game1.RandomNumber.Next(15,20),
                        BulletStyle.Blast64, ReflectType, 0, "AUTO", true);
                    die(false);
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Makes the bubble pop, but waits a few seconds to attack. 
        /// </summary>
        public void Burst()
        {
            burstTimer = BURST_WARNING + Game1.RandomNumber.Next(90, 192);

            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(156, 52,
                52, 52), null, Color.White, 128, 4.0f, 0f, 0, 4f, 0.975f, 8, 1, true, 0, -1, false, false);
        }

        public void KillMe() { alive = false; }
    }
}
