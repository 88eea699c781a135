/*
 * Runs a boss missile in two phases chosen by ignoreAllCollisions. In the first phase it climbs by
 * moving center directly, drawn smaller, grey and unrotated. Once it is high enough it flips to a
 * falling phase, drawn upside down at full size, in which velocity.Y is set every update. It
 * explodes on floor contact, through die, or through KillMe. A three-frame animation runs in both
 * phases.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_KittyChopper_BGMissile : Boss
    {
        private Texture2D spriteSheet;
        private float animTimer;
        private int animFrameX;

        /// <summary>
        /// Speeds per difficulty level, read through MIRIZODifficultyEngine.GetValue.
        /// </summary>
        private int[] _riseSpeed = { 24, 28, 30, 32 };
        /// <summary>
        /// Indexed the same way as _riseSpeed. The rise value is subtracted from center.Y and
        /// scaled by TimeSpeed, while the fall value is written into velocity.Y on every update.
        /// </summary>
        private int[] _fallSpeed = { 11, 12, 14, 15 };

        public B_KittyChopper_BGMissile() : base()
        {
            Width = 40;
            Height = 128;

            weight = 0;

            maxHealth = 40;
            damage = 0;
            knockback = 0;

            alwaysUpdate = true;

            blocksBigShots = false;

            collidesWithEntities = false;
            collidesWithTiles = true;
            collidesWithPassThruTiles = true;

            ignoreAllCollisions = true;
        }

        public override int GetDrawOrder()
        {
            // Returns a fixed -7400 only during the rise phase; once falling, the missile uses the
            // ordinary boss draw order.
            if (IgnoreAllCollisions)
                return -7400;
            else
                return base.GetDrawOrder();
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_kittyChopper");

            base.loadContent();
        }

        public override void Initialize()
        {
            // Replaces the constructor's 40 with a difficulty-picked value from the table held by
            // B_KittyChopper.
            maxHealth = MIRIZODifficultyEngine.GetValue(B_KittyChopper._idleMissileHealth);

            // Puts the missile back into the rise phase with tile collisions off, so every
            // Initialize starts a new climb.
            ignoreAllCollisions = true;
            collidesWithTiles = false;

            Velocity = Vector2.Zero;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            extraUpdates = 0;

            if (ignoreAllCollisions)
            {
                collidesWithTiles = false;
                // For example, a rise speed of 24 at TimeSpeed 1 lifts the missile 24 px per
                // update.
                center.Y -= MIRIZODifficultyEngine.GetValue(_riseSpeed) * MIRIZOTimeEngine.TimeSpeed;
                
                // Switches to falling once the bottom edge is two tiles above y = 0. In endless
                // mode it also switches once it is five tiles above the room top, whichever comes
                // first.
                if (MaxY <= Game1.TileSize * -2)
                    ignoreAllCollisions = false;

                if (GameState_Playing.IsEndlessMode)
                {
                    if (MaxY <= BossRoom_MinY - 5 * Game1.TileSize)
                        ignoreAllCollisions = false;
                }
            }
            else
            {
                // Tile collisions come back only after the top edge is more than two tiles below
                // the room top, so tiles above that line don't stop the fall.
                if (!collidesWithTiles && MinY > BossRoom_MinY + Game1.TileSize * 2)
                    collidesWithTiles = true;

                // Set only while falling; the reset at the top of Update keeps it at 0 during the
                // rise.
                extraUpdates = 1;
                velocity.Y = MIRIZODifficultyEngine.GetValue(_fallSpeed);
            }

            base.Update(elapsedTimeMilliseconds);

            // Anim
            animTimer += elapsedTimeMilliseconds;

            // Frames cycle 0, 1, 2, 0 every 31 ms. The timer is zeroed rather than reduced, so any
            // time past 31 ms is dropped.
            if (animTimer >= 31)
            {
                animFrameX++;

                if (animFrameX > 2)
                    animFrameX = 0;

                animTimer = 0;
            }
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            // Landing counts as not killed by the player, so die passes true to the explosion.
            die(false);
        }

        protected override void die(bool killedByPlayer = true)
        {
            // The explosion flag is the inverse of killedByPlayer.
            Enemy.MakeMissileExplosion(Center, !killedByPlayer);

            base.die(killedByPlayer);
        }

        public void KillMe()
        {
            // Removes the missile with an explosion but skips die and base.die.
            Enemy.MakeMissileExplosion(Center, false);
            alive = false;
        }

        /// <summary>
        /// Rise phase is drawn at scale 3, unrotated and grey. The fall phase is drawn at scale 4,
        /// turned 180 degrees, in white.
        /// </summary>
        private float Scale => ignoreAllCollisions ? 3 : 4;
        private float RotationRad => ignoreAllCollisions ? 0 : MathHelper.ToRadians(180);
        private Color DrawColour => ignoreAllCollisions ? new Color(192, 192, 192) : Color.White;

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Frame x is 202 + frame * 22, so frame 2 reads from x 246. Origin (11, 26) is the
            // pivot for both scale and the 180 degree turn.
            spriteBatch.Draw(spriteSheet, Center, new Rectangle(202 + animFrameX * 22, 258, 22, 70), DrawColour, RotationRad, new Vector2(11, 26), Scale, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
    }
}
