/*
 * Serves as a short-lived damage area: it ignores tiles and entity collisions and clears itself
 * after three updates. SetParameters sizes it and sets its damage. It also plays the sound, spawns
 * particles and may shake the camera, all at Center, so the position has to be set before that
 * call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;



namespace Bleed_II
{
    public class EnemyBullet_Explosion : EnemyBullet
    {
        private int framesToLive;

        public EnemyBullet_Explosion()
        {
            this.Width = 64;
            this.Height = 64;

            this.alwaysUpdate = true;

            this.collidesWithTiles = false;
            this.collidesWithEntities = false;
        }

        public override int GetDrawOrder()
        {
            // Drawn at order 520, below ordinary enemy bullets.
            return 520;
        }

        public void SetParameters(int width, int height, int damage = 10, bool playSound=true, float volumeModifier=1f)
        {
            this.Width = width;
            this.Height = height;
            this.damage = damage;

            if (playSound)
            {
                // At full volume, the common small-explosion sound plays; any lower modifier plays
                // the named sound scaled by volumeModifier.
                if (volumeModifier >= 1f)
                    MIRIZOAudioEngine.PlayCommonSound_ExplosionSmall(Center);
                else
                    MIRIZOAudioEngine.PlaySound("Explosion Small", Center, volumeModifier, -99f, true);
            }

            // Particle size follows the area: Radius / 160 * 6, so a Radius of 160 gives 6.
            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 5, Radius / 160f * 6);

            // The camera shakes only if the blast lies within 0.75 of the view width from the
            // camera centre.
            if ((Center - Game1.Camera.Center).Length() < Game1.Camera.ViewArea.Width * 0.75f)
                GameState_Playing.Camera.Shake(32, 0.95f);
        }

        public override void Initialize()
        {
            // Sets the lifetime as a count of updates, not milliseconds, so it lasts the same
            // number of frames at any frame rate.
            framesToLive = 3;
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Counts down before base.Update: 3 becomes 2, then 1, then 0, and the third update
            // marks it dead.
            framesToLive--;

            if (framesToLive <= 0)
                alive = false;

            base.Update(elapsedTimeMilliseconds);
        }
    }
}
