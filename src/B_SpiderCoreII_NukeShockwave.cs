/*
 * Spawns a pair of explosion bullets every 64 ms, each pair 224 px further up and down from its
 * own position than the last, until both fronts are past the camera view.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_SpiderCoreII_NukeShockwave : Boss
    {
        #region Constants & Fields
        //FIELDS
        private int attackPhase = 0;
        private float attackTimer = 0;
        #endregion

        #region Initialization Methods
        public B_SpiderCoreII_NukeShockwave()
            : base()
        {
            Width = 64;
            Height = 64;

            weight = 0f;
            maxHealth = 9999;

            invincible = true;
            ignoreAllCollisions = true; //Must do Nuke blast logic manually
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        public override void Initialize()
        {
            attackPhase = 0;
            attackTimer = 0f;

            base.Initialize(); //Base Implementation
        }
        #endregion

        #region Update Methods
        public override void Update(float elapsedTimeMilliseconds)
        {
            attackTimer += elapsedTimeMilliseconds;
            // The timer resets to 0 instead of carrying leftover time, so steps come every 64 ms
            // or slightly more.
            if (attackTimer >= 64f)
            {
                #region Do Blasts
                // Step 0 places both blasts on the center; step n places them n * 224 px above and
                // below it.
                float blastUpY = Center.Y - (attackPhase * 224);
                float blastDownY = Center.Y + (attackPhase * 224);
                EnemyBullet_Explosion blast_Up = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(
                    new Vector2(Center.X, blastUpY),
                    Vector2.Zero);
                blast_Up.SetParameters(256, 256, 10, true, 1f);
                EnemyBullet_Explosion blast_Down = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(
                    new Vector2(Center.X, blastDownY),
                    Vector2.Zero);
                blast_Down.SetParameters(256, 256, 10, true, 1f);

                // Removal needs both fronts past the view. For example, with the shockwave 540 px
                // from each edge, step 3 (672 px) is the first that qualifies, 256 ms after
                // spawning.
                if (blastUpY < Game1.Camera.ViewArea.Top &&
                    blastDownY > Game1.Camera.ViewArea.Bottom)
                {
                    alive = false;
                }
                #endregion

                attackTimer = 0;
                attackPhase++;
            }

            base.Update(elapsedTimeMilliseconds); //Base Implementation
        }

        public void KillMe()
        {
            alive = false;
        }
        #endregion
    }
}
