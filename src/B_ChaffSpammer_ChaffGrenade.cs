/*
 * Drives a grenade thrown by the chaff-spammer boss. It glides toward a point set through
 * SetTargetPosition, settles there, shows a warning symbol, then explodes after a delay set by
 * difficulty. On explosion, die creates an explosion entity, debris particles and a one-update
 * chaff pusher, and spawns new chaff unless it was called with killedByPlayer true. A perfect
 * reflect sends the grenade off at a fixed speed with tile and entity collisions on. Hitting the
 * boss reports the hit and explodes without chaff, while hitting a tile explodes with chaff.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class B_ChaffSpammer_ChaffGrenade : Boss
    {
        // constants-------------------------------
        private int EXPLOSION_RADIUS
        {
            // 48 * 8 = 384 px, used as both width and height of the explosion and as the span that
            // debris particles scatter over.
            get { return 48 * 8; }
        }
        /// <summary>
        /// Speed after a perfect reflect, applied as the length of the normalized flight direction.
        /// </summary>
        private const int REFLECTED_MOVE_SPEED = 20;
        // Engine variables----------------------------
        private Microsoft.Xna.Framework.Vector2 targetPosition = Microsoft.Xna.Framework.Vector2.Zero;
        private Texture2D spriteSheet;
        private B_ChaffSpammer_Chaff chaffHelper;
        private Vector2 chaffRotationhelper = Microsoft.Xna.Framework.Vector2.Zero;
        /// <summary>
        /// 0 while flying to the target, 1 for the single arrival update, 2 while counting down to
        /// the explosion.
        /// </summary>
        private int grenadePhase;
        /// <summary>
        /// Milliseconds spent in the current phase; only phase 2 reads it.
        /// </summary>
        private float grenadeTimer;
        /// <summary>
        /// Once set, Update skips the phase logic, so the grenade only ends through a collision or
        /// by leaving the room.
        /// </summary>
        private bool wasReflected;
        private int animFrameX;
        private float animTimer;
        private float rotationRad;
        public B_ChaffSpammer_ChaffGrenade()
        {
            // 8 * 60 / 8 gives a 60 x 60 px hitbox.
            this.Width = 8 * 60 / 8;
            this.Height = 8 * 60 / 8;
            this.weight = 0.0f;
            this.maxHealth = 9999;
            this.invincible = true;
            this.alwaysUpdate = true;
            this.blocksBigShots = false;
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
        }
        public override int GetDrawOrder()
        {
            return 6000;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_chaffSpammer");
            base.loadContent();
        }

        /// <summary>
        /// Initialize resets the target to zero, so a target set before Initialize runs is lost.
        /// </summary>
        public void SetTargetPosition(Vector2 targetPosition)
        {
            this.targetPosition = targetPosition;
        }
        private int MAX_MOVE_SPEED
        {
            // Difficulty-dependent cap on how far the grenade moves per update while approaching
            // or holding its target.
            get { return MIRIZODifficultyEngine.GetValue(B_ChaffSpammer._grenadeMoveSpeed); }
        }
        private bool ALWAYS_COLLIDES_WITH_TILES
        {
            get { return true; }
        }

        public override void Initialize()
        {
            targetPosition = Vector2.Zero;
            grenadePhase = 0;
            grenadeTimer = 0.0f;
            wasReflected = false;
            
            // Only the reflected branch of Update turns entity collisions on, so before a reflect
            // the grenade can only hit tiles.
            this.collidesWithTiles = ALWAYS_COLLIDES_WITH_TILES;
            this.collidesWithEntities = false;

            //other
            this.rotationRad = MathHelper.ToRadians((float)Game1.RandomNumber.Next(0, 360));

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (wasReflected)
            {
                this.collidesWithTiles = true;
                this.collidesWithEntities = true;

                //kill if we get lost
                if (Center.X < BossRoom_MinX - 320 ||
                    Center.X > BossRoom_MaxX + 320 ||
                    Center.Y < BossRoom_MinY - 320 ||
                    Center.Y > BossRoom_MaxY + 256)
                {
                    // Clears alive through KillMe, so a lost grenade vanishes without exploding or
                    // spawning chaff; the bounds allow 320 px past the left, right and top edges
                    // and 256 px below.
                    this.KillMe();
                }
            }
            else if (grenadePhase == 0)
            {
                // Each update covers 5% of the remaining distance, so the grenade slows as it
                // closes in. At 1000 px away this gives 50 px, unless MAX_MOVE_SPEED is lower, in
                // which case the direction is kept and the length capped.
                Vector2 lerpPosition = Vector2.Lerp(Center, targetPosition, 0.05f);
                velocity = lerpPosition - Center;
                if (velocity.Length() > MAX_MOVE_SPEED)
                {
                    velocity = MIRIZOUtility.SafeNormalize(velocity) * MAX_MOVE_SPEED;
                }

                if (velocity.Length() > MAX_MOVE_SPEED)
                {
                    velocity = MIRIZOUtility.SafeNormalize(velocity) * MAX_MOVE_SPEED;
                }
                // Leaving the room horizontally before arrival explodes it as a non-player kill,
                // which also spawns chaff. The return skips base.Update, the spin and the
                // animation for this update.
                if (Center.X < BossRoom_MinX || Center.X > BossRoom_MaxX)
                {
                    this.die(false);
                    return;
                }

                // Within 64 px (8 * 8) of the target it can no longer be reflected and phase 1
                // begins.
                if ((center - targetPosition).Length() <= 8 * 8)
                {
                    this.ReflectType = ReflectType.Unreflectable;
                    grenadePhase++;
                    grenadeTimer = 0.0f;
                }
            }
            else if (grenadePhase == 1)
            {
                //stay at target
                Vector2 lerpPosition = Vector2.Lerp(Center, targetPosition, 0.05f);
                velocity = lerpPosition - Center;
                if (velocity.Length() > MAX_MOVE_SPEED)
                {
                    velocity = MIRIZOUtility.SafeNormalize(velocity) * MAX_MOVE_SPEED;
                }

                if (velocity.Length() > MAX_MOVE_SPEED)
                {
                    velocity = MIRIZOUtility.SafeNormalize(velocity) * MAX_MOVE_SPEED;
                }

                //make rot symbol
                MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center, Vector2.Zero, 0.0f,
                    new Rectangle(8 * 156 / 8, 8 * 104 / 8, 8 * 52 / 8, 8 * 52 / 8), null, Color.White, 255, 8.0f, 0.0f, 0.0f,
                        EXPLOSION_RADIUS / 128 * 4.0f,
                        0.95f, 0, 0, false, 0, -1, false, false);
                // The warning particle above is scaled by EXPLOSION_RADIUS / 128 * 4.0f, where the
                // integer division gives 3 and the scale is 12. Zeroing velocity here makes phase
                // 1 last one update and keeps the grenade still for the whole countdown.
                velocity = Vector2.Zero;
                grenadePhase++;
                grenadeTimer = 0.0f;
            }
            else
            {
                grenadeTimer += elapsedTimeMilliseconds;
                // Once the accumulated milliseconds reach the difficulty's warning time, the
                // grenade explodes as a non-player kill and spawns chaff.
                if (grenadeTimer >= MIRIZODifficultyEngine.GetValue(B_ChaffSpammer._grenadeExplodeWarnTime))
                {
                    this.die(false);
                }
            }

            // Reached by every branch except the out-of-room return in phase 0; the spin after it
            // adds 1.5 degrees per update, scaled by the global time speed.
            base.Update(elapsedTimeMilliseconds);

            //rot
            rotationRad += MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed;

            //anim
            animTimer += elapsedTimeMilliseconds;
            // Toggles animFrameX between 0 and 1 about every 83 ms; the timer resets to 0, so any
            // overshoot is dropped.
            if (animTimer >= 83.0f)
            {
                animFrameX++;
                if (animFrameX > 1) animFrameX = 0;
                animTimer = 0;
            }
        }

        /// <summary>
        /// Draws two 30 x 30 frames rotated about their centre (15, 15) and scaled by 4.25, about
        /// 128 px on screen. The body alternates between source x 224 and 254, and the overlay,
        /// tinted with ReflectColour, starts at x 164 offset by ReflectTextureOffset frames.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Draw normal
            spriteBatch.Draw(spriteSheet, this.Center,
                new Rectangle(8 * (224 + animFrameX * 30) / 8, 8 * 384 / 8, 8 * 30 / 8, 8 * 30 / 8), Color.White, this.rotationRad,
                    new Vector2(8 * 15 / 8, 8 * 15 / 8), 4.25f, SpriteEffects.None, 0.0f);
            //Draw reflect
            spriteBatch.Draw(spriteSheet, this.Center,
                new Rectangle(8 * (164 + ReflectTextureOffset * 30) / 8, 8 * 384 / 8, 8 * 30 / 8, 8 * 30 / 8), this.ReflectColour, this.rotationRad,
                    new Vector2(8 * 15 / 8, 8 * 15 / 8), 4.25f, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// If the grenade moves faster than 4 and the reflect direction is judged accurate, its own
        /// velocity is reversed; otherwise it flies along reflectDirection. Either way its speed
        /// becomes 20 and it cannot be reflected again. The accurate case adds 4 lag frames on top
        /// of the 4 added for every reflect, 8 in total.
        /// </summary>
        public override void WasReflected_Perfect(Microsoft.Xna.Framework.Vector2 reflectDirection, Player player)
        {
            this.ReflectType = ReflectType.Unreflectable;

            wasReflected = true;

            if (this.Velocity.Length() > 4 && MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, this.Velocity))
            {
                GameState_Playing.GetInstance().AddLagFrames(4);
                this.Velocity = MIRIZOUtility.SafeNormalize(-velocity) * REFLECTED_MOVE_SPEED;
            }
            else
            {
                this.Velocity = MIRIZOUtility.SafeNormalize(reflectDirection) * REFLECTED_MOVE_SPEED;
            }

            GameState_Playing.GetInstance().AddLagFrames(4);

            base.WasReflected_Perfect(reflectDirection, player);
        }

        protected override bool isRelevant(Entity entity)
        {
            // Only the boss counts as relevant, and only when the base check also passes.
            if (entity is B_ChaffSpammer && base.isRelevant(entity))
                return true;
            return false;
        }

        protected override void onCollision(Entity other, Microsoft.Xna.Framework.Vector2 adjVector)
        {
            // Hands its velocity to the boss and explodes as a player kill, so no chaff is
            // spawned.
            if (other is B_ChaffSpammer)
            {
                ((B_ChaffSpammer)other).WasHitByReflectedGrenade(this.Velocity);
                this.die(true);
            }
        }

        protected override void onTileCollision_Ceiling(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber)
        {
            // Tile contact on any side explodes the grenade as a non-player kill, which spawns
            // chaff.
            this.die(false);
        }

        protected override void onTileCollision_Floor(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber)
        {
            this.die(false);
        }

        protected override void onTileCollision_LeftSide(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber)
        {
            this.die(false);
        }

        protected override void onTileCollision_RightSide(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber)
        {
            this.die(false);
        }

        protected override void die(bool killedByPlayer = true)
        {
            int pushRadius = MIRIZODifficultyEngine.GetValue(B_ChaffSpammer._grenadePushRadius);

            //explosion
            EnemyBullet_Explosion explosion = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(
                Center, Vector2.Zero);
            // The explosion spans 384 x 384 px, centred on the grenade.
            explosion.SetParameters(EXPLOSION_RADIUS, EXPLOSION_RADIUS, 10, true, 1.0f);

            // Five debris particles land at random points within 192 px (half of EXPLOSION_RADIUS)
            // of the centre on each axis.
            for (int i = 0; i < 5; i++)
            {
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                     new Vector2(Game1.RandomNumber.Next((int)Center.X - EXPLOSION_RADIUS / 2,
                        (int)Center.X + EXPLOSION_RADIUS / 2),
                            Game1.RandomNumber.Next((int)Center.Y - EXPLOSION_RADIUS / 2,
                        (int)Center.Y + EXPLOSION_RADIUS / 2)), Vector2.Zero, 0.0f,
                    new Rectangle(0, 8 * 104 / 8, 8 * 52 / 8, 8 * 52 / 8), null, Color.White, 255, 0.0f, 0.0f, 0.0f, 6.0f,
                        1.0f, 24, 4, true, Game1.RandomNumber.Next(0, 150), -1, false, false);
            }

            //push chaff away
            E_ChaffSpammer_ChaffPusher pusher = MIRIZOEntityEngine.MakeGenericEntity<E_ChaffSpammer_ChaffPusher>(
                Center, Vector2.Zero);

            // The push radius replaces the pusher's default 512 x 512 size.
            pusher.Width = pushRadius;
            pusher.Height = pushRadius;

            //spawn chaffs
            if (!killedByPlayer)
            {
                // Within this class only the boss collision passes true, so only that path skips
                // new chaff.
                spawnChaff();
            }
                       
            //kill kill kill
            Game1.Camera.Shake(40.0f, 0.975f);
            base.die(killedByPlayer);
        }

        private void spawnChaff()
        {
            int newChaffSpawns = MIRIZODifficultyEngine.GetValue(B_ChaffSpammer._grenadeChaffSpawns);

            // A difficulty value of zero or less spawns no chaff.
            if (newChaffSpawns <= 0) return;

            for (int i = 0; i < newChaffSpawns; i++)
            {
                //get vector towards middle of room
                chaffRotationhelper = Vector2.Transform(MIRIZOUtility.NormalizedVectorFacingTarget(Center, new Vector2(
                    BossRoom_CenterX, BossRoom_CenterY)),
                        Matrix.CreateRotationZ(MathHelper.ToRadians((float)Game1.RandomNumber.Next(-100, 100))));

                chaffHelper = MIRIZOEntityEngine.MakeGenericEntity<B_ChaffSpammer_Chaff>(
                     Center + chaffRotationhelper * Game1.RandomNumber.Next(32, 128),
                          chaffRotationhelper * Game1.RandomNumber.Next(8, 16));

                // Each new chaff gets the same boss room bounds the grenade uses.
                chaffHelper.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            }
        }

        /// <summary>
        /// Ends the grenade without die, so no explosion, pusher or chaff is produced.
        /// </summary>
        public void KillMe()
        {
            this.alive = false;
        }
    }
}
