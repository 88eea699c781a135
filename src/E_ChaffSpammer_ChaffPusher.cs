/*
 * Pushes every active chaff near it away from its centre for a single update, then removes itself.
 * The grenade's die creates it at the blast centre and sets its size to the push radius.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class E_ChaffSpammer_ChaffPusher : Enemy
    {
        public E_ChaffSpammer_ChaffPusher()
        {
            this.Width = 8 * 64;
            this.Height = 8 * 64;
            this.weight = 0;
            this.maxHealth = 9999;
            this.damage = 0;
            this.knockback = 0;
            this.invincible = true;
            this.alwaysUpdate = true;
            this.ignoreAllCollisions = true;
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            float distance = 0.0f;
            foreach (B_ChaffSpammer_Chaff enemy in MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Chaff>())
            {
                distance = (Center - enemy.Center).Length();

                //kill
                if (distance <= 0.0f)
                {
                    // A chaff exactly at the centre has no direction to be pushed along, so it is
                    // killed instead.
                    enemy.KillMe(false);
                    continue;
                }

                // Inside the combined radii a chaff gets the full difficulty push value as the
                // second argument, and within a further 128 px it gets 0.65 of it. The push length
                // is Lerp(20, 10, 1 - distance / Radius): 10 at the centre, 15 at half Radius and
                // 20 at Radius.
                if (distance < Radius + enemy.Radius)
                {
                    enemy.PushMe(MIRIZOUtility.SafeNormalize(enemy.Center - Center) *
                            MathHelper.Lerp(20.0f, 10.0f, 1.0f - (float)(distance) / (float)(Radius)),
                                    MIRIZODifficultyEngine.GetValue(B_ChaffSpammer._grenadeChaffPushSpeed));
                }
                else if (distance < Radius + enemy.Radius + 128)
                {
                    enemy.PushMe(MIRIZOUtility.SafeNormalize(enemy.Center - Center) *
                            MathHelper.Lerp(20.0f, 10.0f, 1.0f - (float)(distance) / (float)(Radius)),
                                    MIRIZODifficultyEngine.GetValue(B_ChaffSpammer._grenadeChaffPushSpeed) * 0.65f);
                }
            }

            // Clearing alive makes the pusher act for exactly one update.
            alive = false;
        }
    }
}
