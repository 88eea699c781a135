/*
 * Debris that the shuttle spawns when it dies. It spins at a random rate and becomes a 256×256
 * explosion bullet the moment it touches a tile on any side. Initialize picks one of three sprite
 * frames, a spin speed and a start angle. Update turns it, then calls the base Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II {
    public class E_RoboBunny_ShuttleDebris : Enemy {

        private Texture2D spriteSheet;
        private float rotation_Deg;
        private int debrisFrameX;
        private int rotationSpeed;

        public E_RoboBunny_ShuttleDebris()
            : base() {
            Width = 150;
            Height = 150;
            weight = 1.75f;
            maxHealth = 999;
            damage = 10;
            knockback = 25;
            // Unlike the grenade, this piece blocks big shots. It is also invincible.
            blocksBigShots = true;
            alwaysUpdate = true;
            invincible = true;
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
            // Next excludes its upper bound, so the frame is 0 to 2 and the spin is -6 to 6
            // degrees per update. A spin of 0 leaves the piece unturned.
            debrisFrameX = Game1.RandomNumber.Next(0, 3);
            rotationSpeed = Game1.RandomNumber.Next(-6, 7);
            Rotation_Deg = Game1.RandomNumber.Next(0, 360);
            base.Initialize(); 
        }

        public override void Update(float elapsedTimeMilliseconds) {
            
            Rotation_Deg += rotationSpeed * MIRIZOTimeEngine.TimeSpeed;
            
            base.Update(elapsedTimeMilliseconds);

        }

        /// <summary>
        /// Tile contact on any side detonates the piece through die.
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

        /// <summary>
        /// Ends the piece with a particle explosion only, without the explosion bullet that die
        /// spawns.
        /// </summary>
        public void KillMe() {
            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 7, 6, false);
            alive = false;
        }

        public override void Draw(SpriteBatch spriteBatch) {
            // Frame k is read from x = 256 + 80k at y = 238, so frame 2 starts at x = 416. It is
            // drawn at scale 4 around the frame's centre.
            spriteBatch.Draw(spriteSheet,
                 Center,
                 new Rectangle(256 + debrisFrameX * 80, 238, 80, 80),
                 Color.White,
                 MathHelper.ToRadians(Rotation_Deg),
                 new Vector2(80 / 2, 80 / 2),
                 4,
                 SpriteEffects.None,
                 0f);
            base.Draw(spriteBatch);
        }

    }
}
