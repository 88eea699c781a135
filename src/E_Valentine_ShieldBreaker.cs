/*
 * Checks, on its Update, every active B_Valentine_PIV and notifies each one whose shield overlaps
 * it. It then plays one hit sound if any shield was hit, or else a miss sound chosen by the trash
 * type. It sets alive to false at the end of every Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class E_Valentine_ShieldBreaker : Entity
    {
        private int trash_X;

        public E_Valentine_ShieldBreaker()
        {
            Width = 64;
            Height = 64;
            weight = 0f;
            alwaysUpdate = true;
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        /// <summary>
        /// 0 selects the tomato miss sound, 1 the can sound and any other value the fish sound; the
        /// default 0 applies if this is never called.
        /// </summary>
        public void SetTrash(int trashType) { trash_X = trashType; }

        public override void Update(float elapsedTimeMilliseconds)
        {
            bool breaksShield = false;
            float dist = 0;
            foreach (var shield in MIRIZOEntityEngine.FindAllActive<B_Valentine_PIV>())
            {
                dist = (Center - shield.Center).Length();
                // Overlap means the centre distance is under the sum of both radii. Every
                // overlapping shield is notified, not just the first.
                if (dist < Radius + shield.ShieldRadius)
                {
                    shield.WasHitByShieldBreaker();
                    breaksShield = true;
                }
            }

            if (breaksShield)
            {
                MIRIZOAudioEngine.PlaySound("Valentine Fish Can Tomato Hit", Center, 1, -99, true);
            }
            else
            {
                if(trash_X == 0)
                {
                    //tomato
                    MIRIZOAudioEngine.PlaySound("Valentine Tomato bounce not hitting", Center);
                }
                else if(trash_X == 1)
                {
                    //can
                    MIRIZOAudioEngine.PlaySound("Valentine Cans bouncing not hitting", Center);
                }
                else
                {
                    //fish
                    MIRIZOAudioEngine.PlaySound("Valentine Fish Can Tomato Hit", Center);
                }
            }

            alive = false;
        }
    }
}
