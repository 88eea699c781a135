/*
 * A spinning grenade with weight. Touching a tile on any side makes die spawn a 256×256 explosion
 * bullet in its place. A perfect reflection turns it weightless and lets it collide with entities,
 * but isRelevant limits that to B_RoboBunny. Hitting one passes the grenade's velocity and colour
 * to the boss, spawns explosions and sets alive to false. A reflected grenade that hits nothing
 * sets alive to false 3200 ms later without exploding.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II {
    public class E_RoboBunny_Grenade : Enemy {

        private Texture2D spriteSheet;
        private float rotation_Deg;
        private int animFrameY;
        private int yOffset;
        private float animTimer;
        private float wasReflectedTimer;
        /// <summary>
        /// Holds the last reflectable colour. Reflection sets ReflectType to Unreflectable, yet the
        /// boss still needs the colour on impact.
        /// </summary>
        private ReflectType preservedReflectType = ReflectType.Unreflectable;

        public E_RoboBunny_Grenade()
            : base() {
            Width = 80;
            Height = 80;
            weight = 1.5f;
            maxHealth = 999;
            damage = 10;
            knockback = 10;
            alwaysUpdate = true;
            invincible = true;
            blocksBigShots = false;
            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        protected override void loadContent() {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboBunny");
            base.loadContent();
        }

        private float Rotation_Deg {
            get { return rotation_Deg; }
            set {
                rotation_Deg = value;
                if (rotation_Deg > 360)
                    rotation_Deg -= 360;
                if (rotation_Deg < 0)
                    rotation_Deg += 360;
            }
        }

        public override void Initialize() {
            weight = 1.5f;
            extraUpdates = 0;
            collidesWithEntities = false;
            Rotation_Deg = Game1.RandomNumber.Next(0, 360);
            ReflectType = ReflectType.Yellow;
            wasReflectedTimer = 0;
            preservedReflectType = ReflectType.Unreflectable;
            base.Initialize();
        }

        /// <summary>
        /// Initialize resets weight to 1.5 and extraUpdates to 0, so values set here hold only when
        /// set after Initialize has run.
        /// </summary>
        public void OverrideAttributes(float newWeight, int newExtraUpdates) {
            weight = newWeight;
            extraUpdates = newExtraUpdates;
        }

        public override void Update(float elapsedTimeMilliseconds) {

            Rotation_Deg += 6f * MIRIZOTimeEngine.TimeSpeed;

            // Figure out what colour we're drawing.
            if (ReflectType != ReflectType.Unreflectable) {
                // This block is skipped while ReflectType is Unreflectable, so yOffset and
                // preservedReflectType keep the colour from before the reflection. Types other
                // than Yellow and White leave yOffset unchanged.
                preservedReflectType = ReflectType;
                if (ReflectType == ReflectType.Yellow)
                    yOffset = 0;
                if (ReflectType == ReflectType.White)
                    yOffset = 64;
            }

            animTimer += elapsedTimeMilliseconds;
            // Toggles animFrameY between 0 and 1 every 66 ms. Together with yOffset it picks the
            // source row: White on frame 1 reads y = 64 + 32 = 96.
            if (animTimer >= 66f) {
                animTimer = 0;
                animFrameY++;
                if (animFrameY > 1)
                    animFrameY = 0;
            }

            base.Update(elapsedTimeMilliseconds);

            // Counts down only once a reflection has started it. Reaching zero sets alive to false
            // without calling die, so no explosion bullet spawns.
            if (wasReflectedTimer > 0) {
                wasReflectedTimer -= elapsedTimeMilliseconds;
                if (wasReflectedTimer <= 0)
                    alive = false;
            }

        }

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player) {

            ReflectType = ReflectType.Unreflectable;
            wasReflectedTimer = 3200f;

            // An accurate reflection sends the grenade straight back and adds 4 lag frames.
            // Otherwise it keeps its speed along the reflect direction: velocity (10, 0) with
            // direction (0, -3) becomes (0, -10).
            if (MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, Velocity)) {
                GameState_Playing.GetInstance().AddLagFrames(4);
                velocity *= -1;
            } else {
                float oldSpeed = Velocity.Length();
                Velocity = MIRIZOUtility.SafeNormalize(reflectDirection) * oldSpeed;
            }

            // After the new velocity is set, the grenade gets no weight and one extra update, and
            // can now collide with entities.
            weight = 0f;
            extraUpdates = 1;
            collidesWithEntities = true;
            base.WasReflected_Perfect(reflectDirection, player);
        }

        protected override bool isRelevant(Entity entity) {
            // Only B_RoboBunny instances that the base check also accepts count as collision
            // targets.
            if (entity is B_RoboBunny && base.isRelevant(entity)) {
                return true;
            }
            return false;
        }

        protected override void onCollision(Entity other, Vector2 adjVector) {
            // Passes the current velocity and the colour held before reflection. It then spawns 2
            // big and 4 little explosions within a box reaching 32 pixels beyond the grenade's
            // bounds.
            if (other is B_RoboBunny) {
                ((B_RoboBunny)other).WasHitByReflectedGrenade(velocity, preservedReflectType);
                for (int i = 0; i < 2; i++) {
                    Boss.MakeParticle_BigExplosion((int)MinX - 32, (int)MaxX + 32, (int)MinY - 32, (int)MaxY + 32, -1);
                }
                for (int i = 0; i < 4; i++) {
                    Boss.MakeParticle_LittleExplosion((int)MinX - 32, (int)MaxX + 32, (int)MinY - 32, (int)MaxY + 32);
                }
                alive = false;
            }
        }

        /// <summary>
        /// Ends the grenade with a particle explosion only, skipping the explosion bullet that die
        /// spawns.
        /// </summary>
        public void KillMe() {
            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 2, 4, false);
            alive = false;
        }

        /// <summary>
        /// Contact with a tile on any of the four sides goes through die.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber) {
            die();
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber) {
            die();
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber) {
            die();
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber) {
            die();
        }

        protected override void die(bool killedByPlayer = true) {
            EnemyBullet_Explosion grenadeExplosion = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(Center, Vector2.Zero);
            grenadeExplosion.SetParameters(256, 256, 10, true, 1);
            alive = false;
        }

        public override void Draw(SpriteBatch spriteBatch) {
            spriteBatch.Draw(spriteSheet,
                 Center,
                 new Rectangle(432, yOffset + animFrameY * 32, 32, 32),
                 Color.White,
                 MathHelper.ToRadians(Rotation_Deg),
                 new Vector2(32/2, 32/2),
                 4,
                 SpriteEffects.None,
                 0f);
            // An overlay drawn over the body. Its row is picked by ReflectTextureOffset and it is
            // tinted by ReflectColour, with the same rotation and scale 4.
            spriteBatch.Draw(spriteSheet,
                             Center,
                             new Rectangle(432, 128 + ReflectTextureOffset * 32, 32, 32),
                             ReflectColour,
                             MathHelper.ToRadians(Rotation_Deg),
                             new Vector2(32 / 2, 32 / 2),
                             4,
                             SpriteEffects.None,
                             0f);
            base.Draw(spriteBatch);
        }

    }
}
