/*
 * Drives a boss swarm: one invisible controller entity owns sixteen small flying objects that
 * circle its center, and a matching hitbox for each. Initialize spawns the objects and hitboxes in
 * two index-aligned lists. Every controller Update pushes its Scale and Alpha to each object,
 * updates it, then moves that object's hitbox onto it or parks it far away while the swarm is
 * intangible. A well-aimed perfect reflect stops the controller, hides the hitboxes and scatters
 * the swarm outward. Drawing happens only through ManualDraw, so the owner decides when the swarm
 * is drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Bleed_II;
using System.Collections.Generic;
using System.Linq;

namespace Bleed_II
{
    public class E_GuppyCommander_SwarmController : Enemy
    {
        Texture2D spriteSheet;

        /// <summary>
        /// One swarm member. It keeps an offset from the parent's center instead of a world
        /// position, and steers that offset toward a moving target point around the parent.
        /// </summary>
        private class E_SwarmObject : Enemy
        {
            bool isTough = false;
            Enemy parent;
            Vector2 offset = Vector2.Zero;
            Vector2 targetOffset = Vector2.Zero;
            float animTimerBody = 0;
            float animTimerWings = 0;
            int bodyFrameX = 0;
            int wingFrameX = 0;
            float fakeFlinchTimer = 0;
            Vector2 fakeFlinchVector = Vector2.Zero;
            int alpha = 255;
            public float Scale = 1;
            float deadTimer = 0;

            SpriteEffects spriteFlip = SpriteEffects.None;

            public E_SwarmObject()
            {
                maxHealth = 8;

                // The member itself never collides; the controller places a separate hitbox on it
                // each frame.
                this.collidesWithEntities = false;
                this.collidesWithTiles = false;
                this.ignoreAllCollisions = true;
            }

            /// <summary>
            /// Picks the sprite row: 30 pixels down for the tough variant, the top row otherwise.
            /// </summary>
            int yOffset
            {
                get
                {
                    if (isTough)
                    {
                        return 30;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// Raises health to 50 and selects the tough sprite row; maxHealth stays 8, so after a
            /// die cycle health returns to MaxHealth.
            /// </summary>
            public void MarkTough()
            {
                this.isTough = true;
                health = 50;
            }

            public override void Initialize()
            {
                isTough = false;
                maxHealth = 8;
                fakeFlinchTimer = 0;
                fakeFlinchVector = Vector2.Zero;

                base.Initialize();
            }

            /// <summary>
            /// Starts the offset at random integers inside the parent's MinX..MaxX and MinY..MaxY
            /// range, and aims at a random vector scaled by the parent's Radius.
            /// </summary>
            public void SetParent(Enemy parent)
            {
                this.parent = parent;
                this.offset = new Vector2(Game1.RandomNumber.Next((int)this.parent.MinX, (int)this.parent.MaxX), Game1.RandomNumber.Next((int)this.parent.MinY, (int)this.parent.MaxY)); ;
                this.targetOffset = MIRIZOUtility.GetRandomVector2() * parent.Radius;
            }

            public void Reset()
            {
                this.offset = Vector2.Zero;
            }

            /// <summary>
            /// Sends the member straight out along its current direction to the edge of the radius,
            /// setting full speed 20 at once instead of easing into it.
            /// </summary>
            public void MoveOutward()
            {
                targetOffset = MIRIZOUtility.SafeNormalize(this.offset) * parent.Radius;
                this.velocity = MIRIZOUtility.SafeNormalize(targetOffset) * 20;
            }

            public override void Update(float elapsedTimeMilliseconds)
            {
                // Respawn delay after death: the offset stays at -9999 so the member and its
                // hitbox sit far off screen. When the timer runs out it reappears at the parent's
                // center with a new random target.
                if (deadTimer > 0)
                {
                    this.offset = new Vector2(-9999);
                    deadTimer -= elapsedTimeMilliseconds;
                    if (deadTimer <= 0)
                    {
                        this.offset = Vector2.Zero;
                        targetOffset = MIRIZOUtility.GetRandomVector2() * parent.Radius;
                    }
                }
                else
                {
                    // Eases velocity 10% per frame (scaled by time speed) toward a speed-20
                    // heading at the target. Past 1.5 times the radius a second, stronger 15% pull
                    // is added so members that drift far are drawn back.
                    velocity = Vector2.Lerp(velocity, MIRIZOUtility.NormalizedVectorFacingTarget(offset, targetOffset) * 20, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                    if (offset.Length() > parent.Radius * 1.5f)
                    {
                        velocity = Vector2.Lerp(velocity, MIRIZOUtility.NormalizedVectorFacingTarget(offset, targetOffset) * 20, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                    }

                    offset += velocity * MIRIZOTimeEngine.TimeSpeed;

                    // Within 40 units of the target, a new one is chosen on the far side. Example:
                    // offset (100, 0) with radius 160 gives a base target of (-160, 0), which is
                    // then rotated by a random angle from -90 up to 89 degrees.
                    if ((offset - targetOffset).Length() < 40)
                    {
                        targetOffset = Vector2.Transform(MIRIZOUtility.SafeNormalize(-offset) * parent.Radius, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-90, 90))));
                    }
                }
                
                // Per-frame damage tallies are cleared on every update.
                this.damageTakenThisFrame_P1 = 0;
                this.damageTakenThisFrame_P2 = 0;
                this.damageTakenThisFrame_Other = 0;

                animTimerWings += elapsedTimeMilliseconds;
                // 1000 / 32 is integer division, so a wing frame advances after more than 31 ms,
                // cycling frames 0 to 3. Timers reset to 0 rather than subtracting, so leftover
                // time is dropped.
                if (animTimerWings > 1000 / 32)
                {
                    wingFrameX++;
                    if (wingFrameX > 3)
                    {
                        wingFrameX = 0;
                    }
                    animTimerWings = 0;
                }

                animTimerBody += elapsedTimeMilliseconds;
                // The body toggles between two frames every 125 ms.
                if (animTimerBody > 1000 / 8f)
                {
                    bodyFrameX++;
                    if (bodyFrameX > 1)
                    {
                        bodyFrameX = 0;
                    }
                    animTimerBody = 0;
                }

                // The facing only changes when horizontal speed passes 1 either way, so a member
                // that is nearly still keeps its last facing instead of flickering.
                if (velocity.X > 1)
                {
                    spriteFlip = SpriteEffects.None;
                }
                else if(velocity.X < -1)
                {
                    spriteFlip = SpriteEffects.FlipHorizontally;
                }

                // While the 250 ms flinch timer set by onTakeDamage runs, a new random jitter of
                // length 5 is picked each frame to shake the sprite.
                fakeFlinchTimer -= elapsedTimeMilliseconds;
                if (fakeFlinchTimer <= 0)
                {
                    fakeFlinchTimer = 0;
                    fakeFlinchVector = Vector2.Zero;
                }
                else
                {
                    fakeFlinchVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
                    fakeFlinchVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                    fakeFlinchVector = MIRIZOUtility.SafeNormalize(fakeFlinchVector);
                    fakeFlinchVector *= 5;
                }
            }
            public void KillMe()
            {
                this.alive = false;
            }
            /// <summary>
            /// Death does not remove the member: it starts a 25 ms respawn delay and refills
            /// health, so the swarm always keeps its full count while the controller lives.
            /// </summary>
            protected override void die(bool killedByPlayer = true)
            {
                if (killedByPlayer)
                {
                    MIRIZOStyleEngine.Alert_KilledEnemy();
                }
                deadTimer = 25;
                health = this.MaxHealth;
            }
            protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
            {
                fakeFlinchTimer = 250;
                base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
            }

            /// <summary>
            /// True only during the respawn delay.
            /// </summary>
            public bool IsDead
            {
                get
                {
                    if (deadTimer > 0)
                    {
                        return true;
                    }
                    return false;
                }
            }

            /// <summary>
            /// Wing anchor 36 px behind the body and 56 px above it, mirrored with the facing.
            /// </summary>
            Vector2 wingCenter
            {
                get
                {
                    if (spriteFlip == SpriteEffects.None)
                    {
                        return this.SwarmObjectCenter + new Vector2(-36, -14 * 4);
                    }
                    else
                    {
                        return this.SwarmObjectCenter + new Vector2(36, -14 * 4);
                    }
                }
            }
            Vector2 eyeCenter
            {
                get
                {
                    // The eye sits 6 px forward and 6 px up from the body center, mirrored when
                    // flipped, and is pushed 8 px along the velocity so it looks where the member
                    // moves.
                    Vector2 result = new Vector2(6, -6);
                    if (spriteFlip != SpriteEffects.None)
                    {
                        result.X *= -1;
                    }
                    return this.SwarmObjectCenter + result + MIRIZOUtility.SafeNormalize(velocity) * 8;
                }
            }

            /// <summary>
            /// Frame 1 is the flinch eye, used while a jitter is active.
            /// </summary>
            int eyeFrameX
            {
                get
                {
                    if (fakeFlinchVector == Vector2.Zero)
                        return 0;
                    return 1;
                }
            }

            public int Alpha
            {
                get
                {
                    return alpha;
                }
                set
                {
                    alpha = (int)MathHelper.Clamp(value, 0, 255);
                }
            }

            /// <summary>
            /// Offset is scaled by Scale before adding the parent's center, so a smaller Scale
            /// pulls the whole swarm inward.
            /// </summary>
            public Vector2 SwarmObjectCenter
            {
                get
                {
                    return this.parent.Center + offset * this.Scale;
                }
            }

            Color drawColour
            {
                get
                {
                    return new Color(255, 255, 255, Alpha);
                }
            }

            /// <summary>
            /// All three parts are drawn at 4x scale with their origins at the frame centers, each
            /// shifted by the same flinch jitter.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch, Texture2D spriteSheet)
            {
                //Hitbox from Center: 64 x 64 (16 x 16 real sprite res)

                //Wings: Sprite Size: 34  x 30
                spriteBatch.Draw(spriteSheet, wingCenter + fakeFlinchVector, 
                    new Rectangle(240 + 34 * wingFrameX, yOffset, 34, 30), this.drawColour,
                    0, new Vector2(17, 15), 4, spriteFlip, 0);

                //Body: Sprite Size: 30 x 30
                spriteBatch.Draw(spriteSheet, SwarmObjectCenter + fakeFlinchVector,
                    new Rectangle(120 + bodyFrameX * 30, yOffset, 30, 30), this.drawColour,
                    0, new Vector2(15, 15), 4, spriteFlip, 0);

                //Eye: Sprite Size: 11 x 9
                spriteBatch.Draw(spriteSheet, eyeCenter + fakeFlinchVector, new Rectangle(376, yOffset + 6 + eyeFrameX * 9, 11, 9), this.drawColour,
                    0, new Vector2(5, 4), 4, spriteFlip, 0);
            }

            /// <summary>
            /// A perfect reflect on any member is forwarded to the controller, which decides
            /// whether the whole swarm reacts.
            /// </summary>
            public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
            {
                if (parent == null) return;
                parent.WasReflected_Perfect(reflectDirection, player);

                base.WasReflected_Perfect(reflectDirection, player);
            }
        }

        /// <summary>
        /// Stored as a float but clamped to 0..255; it is cast to int when handed to each member.
        /// </summary>
        public float Alpha
        {
            get
            {
                return alpha;
            }
            set
            {
                alpha = (int)MathHelper.Clamp(value, 0, 255);
            }
        }

        public bool IsIntangible { get { return this.ignoreAllCollisions; } set { this.ignoreAllCollisions = value; } }
        public bool IsSwarmIntangible { get { return isSwarmIntangible; } set { isSwarmIntangible = value; } }
        bool isSwarmIntangible = false;
        public int ExtraUpdates { get { return extraUpdates; } set { extraUpdates = value; } }
        public float Scale = 1;
        float alpha = 255;

        /// <summary>
        /// Fixed member count; Update and Initialize index both lists up to this value.
        /// </summary>
        const int SWARM_COUNT = 16;

        public E_GuppyCommander_SwarmController()
            : base()
        {
            // The controller's box starts at 320 x 320 and grows to 512 x 512 when the swarm
            // disperses.
            Width = 64 * 5;
            Height = 64 * 5;

            weight = 0;

            this.alwaysUpdate = true;

            // The controller takes no hits itself; damage lands on the member hitboxes.
            invincible = true;
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }
        public override void Initialize()
        {
            this.IsIntangible = true;
            this.IsSwarmIntangible = false;
            this.ExtraUpdates = 0;
            this.wasReflected = false;
            // Each member is spawned off screen with zero velocity, bound to this controller, and
            // paired with a 64 x 64 hitbox at the same index in hitboxList.
            for (int i = 0; i < SWARM_COUNT; i++)
            {
                E_SwarmObject e = MIRIZOEntityEngine.MakeGenericEntity<E_SwarmObject>(new Vector2(-9999), Vector2.Zero);
                e.SetParent(this);
                swarmObjectList.Add(e);
                hitboxList.Add(MIRIZOEntityEngine.Make_EnemyHitbox(4 * 16, 4 * 16, e, false));
            }
            base.Initialize();
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/0_guppyCommander");

            base.loadContent();
        }

        List<E_SwarmObject> swarmObjectList = new List<E_SwarmObject>();
        List<EnemyHitbox> hitboxList = new List<EnemyHitbox>();
        public override void Update(float elapsedTimeMilliseconds)
        {
            // The base update runs first so the parent's Center is current before members compute
            // their positions from it.
            base.Update(elapsedTimeMilliseconds);

            for (int i = 0; i < SWARM_COUNT; i++)
            {
                swarmObjectList[i].Scale = this.Scale;
                swarmObjectList[i].Alpha = (int)this.Alpha;
                swarmObjectList[i].Update(elapsedTimeMilliseconds);
                // While the swarm is intangible the hitboxes are moved to (-999, -999), out of
                // reach, instead of being removed.
                if (IsSwarmIntangible)
                {
                    hitboxList[i].Teleport(new Vector2(-999));
                }
                else
                {
                    hitboxList[i].Teleport(swarmObjectList[i].SwarmObjectCenter);
                }
            }
            // The hitboxes copy the controller's ReflectType every frame, so one change on the
            // controller reaches all sixteen.
            foreach (EnemyHitbox h in hitboxList)
            {
                h.ReflectType = this.ReflectType;
            }
        }

        public bool WasReflected { get { return wasReflected; } set { wasReflected = value; } }
        bool wasReflected = false;

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {            
            // The controller and every hitbox become unreflectable before any check, so even a
            // failed attempt uses up the reflect.
            this.ReflectType = ReflectType.Unreflectable;
            foreach (EnemyHitbox h in hitboxList)
            {
                h.ReflectType = ReflectType.Unreflectable;
            }

            // The reflect only counts if the controller is moving (speed at least 1) and the
            // reflect direction is accurate enough against that velocity.
            if (this.Velocity.Length() < 1) return;

            if (!MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, this.Velocity)) return;

            wasReflected = true;
            this.Velocity = Vector2.Zero;
            this.IsIntangible = true;

            // Hides the hitboxes from the next Update on and scatters the members; the 3 lag
            // frames add a short hit-stop.
            this.IsSwarmIntangible = true;
            this.DisperseSwarm();

            GameState_Playing.GetInstance().AddLagFrames(3);
            base.WasReflected_Perfect(reflectDirection, player);
        }
        

        /// <summary>
        /// The box is enlarged before each member is sent outward to the radius.
        /// </summary>
        public void DisperseSwarm()
        {
            Width = 8 * 64;
            Height = 8 * 64;

            foreach (E_SwarmObject e in swarmObjectList)
            {
                e.MoveOutward();
            }
        }

        /// <summary>
        /// Marks every member not alive, then the controller.
        /// </summary>
        public void KillMe()
        {
            foreach (E_SwarmObject e in swarmObjectList)
            {
                e.KillMe();
            }
            alive = false;
        }

        /// <summary>
        /// Left empty so the normal draw pass skips the swarm; ManualDraw does the drawing.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
        }
        /// <summary>
        /// Draws the controller, then every member from the shared boss sprite sheet, then the
        /// hitboxes when the debug hitbox flag is on.
        /// </summary>
        public void ManualDraw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
            foreach (E_SwarmObject o in swarmObjectList)
            {
                o.Draw(spriteBatch, spriteSheet);
            }

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                foreach (EnemyHitbox h in hitboxList)
                {
                    h.Draw(spriteBatch);
                }
            }
        }
    }
}
