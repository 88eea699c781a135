/*
 * Serves as the base for enemy projectiles: each one is a 64×64 damaging entity that is updated
 * even when off screen. It dies on touching any tile except tile 6. It is removed once it passes a
 * camera edge it is moving toward. Absorbing one heals 5 unless a subclass changes
 * absorbHealAmount.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;



namespace Bleed_II
{
    public abstract class EnemyBullet : DamagingEntity
    {
        /// <summary>
        /// Holds the amount returned by AbsorbHealAmount to whatever absorbs the bullet.
        /// </summary>
        protected int absorbHealAmount;

        public EnemyBullet()
        {
            this.Width = 64;
            this.Height = 64;

            this.absorbHealAmount = 5;
            this.alwaysUpdate = true;
        }

        public override int GetDrawOrder()
        {
            // Drawn at order 540, above EnemyBullet_Explosion's 520.
            return 540;
        }

        public void KillMe()
        {
            die();
        }

        /// <summary>
        /// Virtual so subclasses can react to absorption; by default it just dies.
        /// </summary>
        public virtual void WasAbsorbed()
        {
            die();
        }

        public int AbsorbHealAmount
        {
            get
            {
                return absorbHealAmount;
            }
        }

        protected virtual void die()
        {
            alive = false;
        }

        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            // Tile 6 does not stop bullets on this or the other three sides.
            if (tileNumber == 6)
                return;

            die();
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6)
                return;

            die();
        }


        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6)
                return;

            die();
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6)
                return;

            die();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);

            // Each line pairs an edge with a direction, so a bullet is culled only past an edge it
            // is moving toward or still on. For example, one right of the view but moving left
            // survives.
            if (Velocity.X >= 0f && Center.X > GameState_Playing.Camera.ViewArea.Right ||
                Velocity.X <= 0f && Center.X < GameState_Playing.Camera.ViewArea.Left ||
                Velocity.Y >= 0f && Center.Y > GameState_Playing.Camera.ViewArea.Bottom ||
                Velocity.Y <= 0f && Center.Y < GameState_Playing.Camera.ViewArea.Top)
                alive = false;
        }
    }
}
